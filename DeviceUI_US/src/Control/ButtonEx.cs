using System.Windows;
using System.Windows.Controls;

namespace DeviceUI.Control
{
    /// <summary>
    /// A DKS stage button. Value holds the stage's bit as hex text ("1", "8", "40", "200"), which
    /// DKS.calcValue adds up into the stage mask.
    /// </summary>
    public class ButtonEx : Button
    {
        public static DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(string), typeof(ButtonEx), new PropertyMetadata(""));

        public string Value
        {
            get => (string)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }
    }
}
