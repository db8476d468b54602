/*
 * Adds a string Img dependency property to RadioButton, defaulting to empty, so styles or bindings
 * can give each button its own value.
 */
using System.Windows;
using System.Windows.Controls;

namespace DeviceUI.Control
{
    public class RadioButtonEx : RadioButton
    {
        public static DependencyProperty ImgProperty =
            DependencyProperty.Register("Img", typeof(string), typeof(RadioButtonEx), new PropertyMetadata(""));

        public string Img
        {
            get => (string)GetValue(ImgProperty);
            set => SetValue(ImgProperty, value);
        }
    }
}
