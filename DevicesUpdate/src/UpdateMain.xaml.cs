/*
 * The updater's main window: loading it loads the texts of the current UI language, and the update
 * button shows a confirmation dialog when the power check fails.
 */
using DevicesUpdate.SDK;
using System.Windows;

namespace DevicesUpdate
{
    /// <summary>
    /// UpdateMain.xaml 的交互逻辑
    /// </summary>
    public partial class UpdateMain : Window
    {
        public UpdateMain()
        {
            InitializeComponent();
        }

        private void upMain_Loaded(object sender, RoutedEventArgs e)
        {
            Lan.init();
        }

        private void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            if (!CheckPowerStatus(30))
            {
                ConfirmDialog messageBox = new ConfirmDialog();
                messageBox.ShowDialog();
            }
            return;
        }

        /// <summary>
        /// False only when the machine is off mains power and the battery is under MinBattery: with
        /// 30, a battery at 25 percent gives false, while mains power gives true at any charge.
        /// </summary>
        public bool CheckPowerStatus(int MinBattery)
        {
            if (!PowerStatusHelper.CheckIfACOn() && PowerStatusHelper.GetBatteryLevel() < MinBattery)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        public void Update()
        {
            if (CheckVersion.device_type != null && CheckVersion.device_path != null) 
            {
                // A name with a space is quoted so it stays one argument: My Board becomes "My
                // Board".
                string type_update = CheckVersion.device_type.Contains(" ") ? $"\"{CheckVersion.device_type}\"" : CheckVersion.device_type;
                string path_update = CheckVersion.device_path;
                string args = $"device_name={type_update} device_path={path_update}  ";

            }

        }
    }
}
