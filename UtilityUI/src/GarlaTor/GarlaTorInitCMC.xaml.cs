using System.Windows.Controls;

namespace UtilityUI.GarlaTor
{
    /// <summary>
    /// GarlaTorInitCMC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class GarlaTorInitCMC : UserControl
    {
        public GarlaTorInitCMC()
        {
            this.InitializeComponent();
        }

        private void AuthorizedProducts_PreviewMouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            System.Windows.Input.MouseWheelEventArgs e2 = new System.Windows.Input.MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            e2.RoutedEvent = UserControl.MouseWheelEvent;
            e2.Source = sender;
            UserControl c = (sender as UserControl);
            // The original is marked handled, so only the forwarded event scrolls.
            e.Handled = true;
            // Raised on the panel itself, so only ancestors receive it; the inner ScrollViewer,
            // being a descendant, does not.
            c.RaiseEvent(e2);
        }
    }
}
