/*
 * Runs the firmware-update window for the device described by CheckVersion's static fields. Its
 * tab pages serve as steps: tab 2 shows the update in progress, tab 3 shows success and tab 1
 * shows failure. On load it checks for the program at CheckVersion.RunPath and starts it with
 * "--exit", and it enables Update only if that file exists. Update first checks power, then runs
 * the update executable on a worker thread and waits for it there. The exit code chooses the
 * result tab, marshalled back through the Dispatcher. OK restarts the RunPath program with
 * "--show" and ends the application. Keyboard handlers stop tab switching and Alt+F4.
 */
using System;
using System.IO;
using System.Threading;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using DevicesUpdate.SDK;

namespace DevicesUpdate
{
    /// <summary>
    /// UpFirmwareUI.xaml 的交互逻辑
    /// </summary>
    public partial class UpFirmwareUI : Window
    {
        private AutoResetEvent myEvent;
        /// <summary>
        /// Compared with PowerStatusHelper.GetBatteryLevel() only when AC power is off.
        /// </summary>
        public int MinBattery = 30;
        private bool End = false;
        private int code = 0;
        public UpFirmwareUI()
        {
            InitializeComponent();
            try
            {
                // Localized strings use "#" as a placeholder, filled with the device type or, for
                // the time text, "1".
                lbUpdateclick.Text = Internationalization.FindString("Utility.FwUpdate.ClickUpdate").Replace("#", CheckVersion.device_type);
                lbUpdateTime.Text = Internationalization.FindString("Utility.FwUpdate.Take").Replace("#", "1");
                lbUpdatePass.Text = Internationalization.FindString("Utility.FwUpdate.success").Replace("#", CheckVersion.device_type);
                lb_Tips.Text = Internationalization.FindString("Utility.FwUpdate.Tips");
                btnUpdate.Content = Internationalization.FindString("Utility.FwUpdate.UpdateBtn");
                lb_UpdateTips.Text = Internationalization.FindString("Utility.FwUpdate.Warning");
                btnOK.Content = Internationalization.FindString("Utility.FwUpdate.OK");
                lb_NGTips.Text = Internationalization.FindString("Utility.FwUpdate.Fail");
                btnRetry.Content = Internationalization.FindString("Utility.FwUpdate.Retry");
                btnExit.Content = Internationalization.FindString("Utility.FwUpdate.Exit");
                lbTips.Text = Internationalization.FindString("Utility.FW.UpResetTips");
                tbl_warning.Text = Internationalization.FindString("Utility.Main.WarningStr");

                switch (Internationalization.FindString("CultureName"))
                {
                    case "en":
                        lb_UpdateTips.Margin = new Thickness(20, 5, 20, 0);
                        aduLoad.Margin = new Thickness(0, 5, 0, 0);
                        break;
                    case "zh-Hans":
                        lb_UpdateTips.Margin = new Thickness(20, 10, 20, 0);
                        aduLoad.Margin = new Thickness(0, 10, 0, 0);
                        break;
                }
                // The warning text is hidden for device types containing "Bootloader" and shown
                // for all others. If anything above throws, the remaining texts keep their XAML
                // defaults.
                if (CheckVersion.device_type.Contains("Bootloader"))
                {
                    tbl_warning.Visibility=Visibility.Hidden;
                }
                else
                    tbl_warning.Visibility = Visibility.Visible;
            }
            catch (Exception)
            {

            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Closing the window follows the same path as OK, including restarting the RunPath
            // program.
            btnOK_Click(sender, e);
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // In test mode only the window closes. Otherwise the RunPath program is started
                // with "--show" when present, and the whole application shuts down.
                if (!App.test)
                {
                    string exe_path = CheckVersion.RunPath;
                    if (File.Exists(exe_path))
                    {
                        using Process process = Process.Start(exe_path, "--show");
                    }
                    Close();
                    System.Windows.Application.Current.Shutdown();
                }
                else
                {
                    Close();
                }
            }
            catch (Exception)
            {

            }
        }

        private IntPtr MainWindowProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            switch (msg)
            {
                case 0x0465: //接收目标窗口响应消息。   
                    if (lParam.ToInt32() == 101) //101代表成功，成功则关闭当前窗口。
                    {
                        Close();
                    }
                    break;
            }
            // Returning zero and leaving handled false lets every message continue to normal
            // processing.
            return IntPtr.Zero;
        }

        private void up_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Set here so UpgradeNew builds its executable path from this name.
                CheckVersion.fw_update_app = "DevUpdate.exe";
                HwndSource _source;
                WindowInteropHelper wih = new WindowInteropHelper(this);
                //获取窗口句柄
                _source = HwndSource.FromHwnd(wih.Handle);
                //添加处理程序
                _source.AddHook(new HwndSourceHook(MainWindowProc));
                
                string exe_path = CheckVersion.RunPath;
                if (File.Exists(exe_path))
                {
                    btnUpdate.IsEnabled = true;
                    using Process process = Process.Start(exe_path, "--exit");
                }
                else
                {
                    btnUpdate.IsEnabled = false;
                }

                Activate();
                Show();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// For example, with no AC power and a battery level of 25 against MinBattery 30, only the
        /// confirm dialog is shown. On AC power, the update proceeds at any level.
        /// </summary>
        private void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            if (!PowerStatusHelper.CheckIfACOn() && PowerStatusHelper.GetBatteryLevel() < MinBattery)
            {
                ConfirmDialog dialog = new ConfirmDialog();
                dialog.ShowDialog();
                return;
            }
            else
            {
                try
                {
                    Show();                    
                    UpgradeNew();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.ToString());
                }
            }
        }

        public Process CreateProcessTasks(string exe_path, string str_arguments, bool b_create_win = false)
        {
            // Returns an unstarted Process, so the caller can set further StartInfo options before
            // starting it.
            Process proc = new Process();
            proc.StartInfo.FileName = exe_path;
            proc.StartInfo.Arguments = str_arguments;
            return proc;
        }

        public void UpgradeNew()
        {
            // The wait for the updater runs off the UI thread, so the window stays responsive. UI
            // changes therefore go through the Dispatcher.
            Thread thread_upgrade = new Thread(() => {
                try
                {
                    // A name with spaces is quoted so it stays one argument, e.g. Magnetic wired
                    // keyboard becomes "Magnetic wired keyboard". The device path is passed
                    // unquoted.
                    string device_name = CheckVersion.device_type.Contains(" ") ? "\"" + CheckVersion.device_type + "\"" : CheckVersion.device_type;
                    string device_path = CheckVersion.device_path;
                    string str_arguments = String.Format("device_name={0} device_path={1}  ", device_name, device_path);
                    using Process process = CreateProcessTasks(AppDomain.CurrentDomain.BaseDirectory + CheckVersion.fw_update_app, str_arguments, true);
                    process.StartInfo.UseShellExecute = true;
                    process.Start();
                    // The progress tab is shown only after the updater process has started, so a
                    // start failure goes straight to the message box.
                    LoadUpdate();
                    process.WaitForExit();
                    // The exit code alone chooses the result tab.
                    Result(process.ExitCode);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.ToString());
                }
            });
            thread_upgrade.Start();
        }
        private void LoadUpdate()
        {
            Dispatcher.Invoke(new System.Action(() =>
            {
                tbControl.SelectedIndex = 2;
                // Close stays disabled during the update, so OK's relaunch-and-shutdown path
                // cannot run mid-update. Result turns it back on.
                btnClose.IsEnabled = false;
            }));
        }

        public void Result(int code)
        {
            if (code > 0)
            {
                // A positive exit code delays the failure tab by 5 seconds on the worker thread. A
                // negative code shows it at once, and only 0 leads to the success tab.
                System.Threading.Thread.Sleep(5000);
            }
            Dispatcher.Invoke(new System.Action(() =>
            {
                btnClose.IsEnabled = true;
                if (code == 0)
                {
                    tbControl.SelectedIndex = 3;
                }
                else
                {
                    tbControl.SelectedIndex = 1;
                }
            }));
        }


        private void tbControl_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Swallows every key inside the tab control, so tabs cannot be changed from the
            // keyboard.
            e.Handled = true;
        }
        private void tbControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            foreach (TabItem tb in tbControl.Items)
            {
                if (tb == tbControl.SelectedItem)
                {
                    // Only the selected tab stays enabled, so clicking another header cannot
                    // switch steps. Navigation happens only by setting SelectedIndex in code.
                    tb.IsEnabled = true;
                }
                else
                {
                    tb.IsEnabled = false;
                }
            }
        }

        private void up_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Marks the key handled when the event's key states match F4's and Alt is held,
            // blocking Alt+F4 from closing the window.
            if (e.KeyStates == System.Windows.Input.Keyboard.GetKeyStates(System.Windows.Input.Key.F4)
                && (System.Windows.Input.Keyboard.Modifiers & System.Windows.Input.ModifierKeys.Alt) > 0)
            {
                e.Handled = true;
            }
        }
    }
}
