/*
 * A modal notice window whose only button closes it; MainWindow shows it with ShowDialog when the
 * battery is too low, and the update click then returns.
 */
using System.Windows;

namespace DevicesUpdate
{
    /// <summary>
    /// ConfirmDialog.xaml 的交互逻辑
    /// </summary>
    public partial class ConfirmDialog : Window
    {
        public ConfirmDialog()
        {
            InitializeComponent();
        }

        // 点击关闭按钮
        private void BtnYes_Click(object sender, RoutedEventArgs e)
        {
            CloseWindow();
        }

        private void CloseWindow()
        {
            var currentWindow = Window.GetWindow(this);
            currentWindow.Close();
        }
    }
}
