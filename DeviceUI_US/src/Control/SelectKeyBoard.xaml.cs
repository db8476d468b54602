using System.Collections.Generic;
using System.Windows;
using DeviceUI.Function;

namespace DeviceUI.Control
{
    /// <summary>
    /// Picks the key or function of one DKS stage from the captions the stage buttons show.
    /// </summary>
    public partial class SelectKeyBoard : Window
    {
        /// <summary>
        /// The chosen function code; 0 is no key.
        /// </summary>
        public byte KeyCode;
        public string KeyStr;

        public SelectKeyBoard()
        {
            InitializeComponent();
            lbKeys.ItemsSource = FunctionClass.KeyCaptions;
            btnCancel.Content = Internationalization.FindString("Utility.Main.Cancel");
            btnOK.Content = Internationalization.FindString("Utility.Main.Apply");
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            if (lbKeys.SelectedItem == null)
            {
                return;
            }
            var item = (KeyValuePair<int, string>)lbKeys.SelectedItem;
            KeyCode = (byte)item.Key;
            KeyStr = item.Value;
            DialogResult = true;
        }
    }
}
