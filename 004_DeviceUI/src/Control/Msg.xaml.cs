using System.Windows;
using System.Windows.Controls;

namespace DeviceUI.Control
{
    /// <summary>
    /// Msg.xaml 的交互逻辑
    /// </summary>
    public partial class Msg : Window
    {
        /// <summary>
        /// Import confirmation; all of its texts are looked up through Internationalization when it
        /// is built.
        /// </summary>
        public Msg()
        {
            InitializeComponent();
            lb_ConfigOutputTip.Text = Internationalization.FindString("Utility.Profile.Import");
            lb_OutputMsg.Text = Internationalization.FindString("Utility.Profile.ImportTitile");


            btnCancel.Content = Internationalization.FindString("Utility.Main.Cancel");
            btnOK.Content = Internationalization.FindString("Utility.Main.Apply");

        }

        /// <summary>
        /// The Txt argument is never used, so this dialog keeps the texts from the XAML.
        /// </summary>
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
            // Setting DialogResult already closes a window opened with ShowDialog; Close is still
            // called after it.
            this.DialogResult = true;
            this.Close();
        }
    }
}
