/*
 * Two WPF value converters turn bound values into display text, and this part of the DeviceSOCD_1K
 * control opens the colour window from its settings button.
 */
using System;
using System.Windows;
using System.Windows.Data;
using DeviceUILibrary;
using System.Globalization;

namespace DeviceUI
{
    public class KeyValueConverter : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return System.Convert.ToDouble(value).ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }

    public class KeyShowValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string nStr = string.Empty;
            if(value ==  null)
            {
                // Null shows as "0"; any other value uses its own ToString, so the string "12"
                // passes through unchanged.
                nStr = "0";
            }
            else
            {
                nStr = value.ToString();
            }
            return nStr.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
    /// <summary>
    /// DeviceSOCD_1K.xaml 的交互逻辑
    /// </summary>
    public partial class DeviceSOCD_1K : System.Windows.Controls.UserControl, IDeviceAction
    {
        private void ucBudStyle_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void btnSettingColor_Click(object sender, RoutedEventArgs e)
        {
            SettingColor keyBoardColor = new SettingColor();
            // ShowDialog is modal, so this handler returns only after the colour window closes.
            keyBoardColor.ShowDialog();
        }
    }
}
