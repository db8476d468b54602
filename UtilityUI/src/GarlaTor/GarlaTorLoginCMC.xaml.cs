using System.Windows.Controls;

namespace UtilityUI.GarlaTor
{
    /// <summary>
    /// GarlaTorLoginCMC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class GarlaTorLoginCMC : UserControl
    {
        public MainWindow g_wpfMainWindow;
        public GarlaTorLoginCMC()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Forwards the wheel as a new MouseWheel event that bubbles outward from this panel, so
        /// the enclosing page scrolls.
        /// </summary>
        private void UserControl_PreviewMouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            System.Windows.Input.MouseWheelEventArgs e2 = new System.Windows.Input.MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            e2.RoutedEvent = UserControl.MouseWheelEvent;
            e2.Source = sender;
            // Null unless sender is a UserControl.
            UserControl c = (sender as UserControl);
            // The original is marked handled, so only the forwarded event scrolls.
            e.Handled = true;
            c.RaiseEvent(e2);
        }
    }
}
