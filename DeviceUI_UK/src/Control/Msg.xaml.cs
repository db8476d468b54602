/*
 * Modal confirmation dialog. The parameterless constructor fills its tip, title and both button
 * captions from localized strings. OK closes it with DialogResult true, so ShowDialog returns
 * true. The other handler closes it without a result, so ShowDialog returns false.
 */
using System.Windows;

namespace DeviceUI.Control
{
    /// <summary>
    /// Msg.xaml 的互動邏輯
    /// </summary>
    public partial class Msg : Window
    {
        public Msg()
        {
            InitializeComponent();
            lb_ConfigOutputTip.Text = Internationalization.FindString("Utility.Profile.Import");
            lb_OutputMsg.Text = Internationalization.FindString("Utility.Profile.ImportTitile");
            btnCancel.Content = Internationalization.FindString("Utility.Main.Cancel");
            btnOK.Content = Internationalization.FindString("Utility.Main.Apply");
        }

        public Msg(string Txt)
        {
            InitializeComponent();
        }

        private void btnNG_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            this.Close();
        }
    }
}
