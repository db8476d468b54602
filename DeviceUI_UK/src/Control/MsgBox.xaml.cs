/*
 * Modal message box that shows a caller-supplied text with a localized OK caption. OK makes
 * ShowDialog return true, and the other handler returns false.
 */
using System.Windows;

namespace DeviceUI.Control
{
    /// <summary>
    /// MsgBox.xaml 的互動邏輯
    /// </summary>
    public partial class MsgBox : Window
    {
        public MsgBox()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// The message is shown as given. The parameterless constructor keeps the caption and text
        /// defined in XAML.
        /// </summary>
        public MsgBox(string strMessage)
        {
            this.InitializeComponent();
            btnOK.Content = Internationalization.FindString("Utility.SwUpdate.OK");
            txbMessage.Text = strMessage;
        }

        private void btnNG_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }
    }
}
