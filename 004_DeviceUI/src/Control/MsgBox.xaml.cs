using System.Windows;
using System.Windows.Controls;

namespace DeviceUI.Control
{
    /// <summary>
    /// MsgBox.xaml 的交互逻辑
    /// </summary>
    public partial class MsgBox : Window
    {
        public MsgBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Notice dialog that shows st2. Only the OK button text is localized here.
        /// </summary>
        public MsgBox(string st2)
        {
            InitializeComponent();
            btnOK.Content = Internationalization.FindString("Utility.SwUpdate.OK");
            str2.Text = st2;
        }

        /// <summary>
        /// Closes without setting DialogResult, so ShowDialog returns false.
        /// </summary>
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
