/*
 * Drives a firmware update screen: a click checks power, then Upgrade builds device arguments from
 * CheckVersion's static fields and calls chk.Fw_Update. chk reports back through two events:
 * Chk_ActionUpdate_Event animates the progress tab from a worker thread, and Chk_Update_Event
 * stores the result in update_flag. Either path calls ChangeStatus on seeing 1 or -1 to show the
 * success or failure tab. CheckVersion.cur_select_index decides which tab may be shown, and
 * ShutdownEnable is cleared while an update runs and set again when a result is displayed.
 * Background threads reach the controls through the Dispatcher.
 */
using System;
using System.Threading;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using DevicesUpdate.SDK;

namespace DevicesUpdate
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Update result shared between threads: 0 while pending, 1 on success, -1 on failure.
        /// </summary>
        public int update_flag = 0;
        public CheckVersion chk = new CheckVersion();
        public string pre_post_update_desc = string.Empty;
        /// <summary>
        /// Battery threshold compared with PowerStatusHelper.GetBatteryLevel(); it only matters
        /// when AC power is off.
        /// </summary>
        public int MinBattery = 30;
        private delegate void UpdateProgressBarDelegate(System.Windows.DependencyProperty dp, Object value);
        /// <summary>
        /// Assigned in Chk_ActionUpdate_Event before the progress loop; BarUpdate_Event invokes it,
        /// so it must be set before the first bar update.
        /// </summary>
        private UpdateProgressBarDelegate updatePbDelegate;

        public MainWindow()
        {
            InitializeComponent();
            Lan.init(); //多语言翻译
        }

        private void Btn_update_Click(object sender, RoutedEventArgs e)
        {
            // Example: on battery at 25 against a threshold of 30 the dialog is shown and no
            // update starts; with AC on, any level proceeds.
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
                    // Only exceptions thrown while starting the worker thread reach this catch;
                    // those inside Upgrade's thread do not.
                    Upgrade();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.ToString());
                }
            }
        }

        private void Btn_quit_launch_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The companion executable is looked up in the base directory with the "\POC_KMP"
                // segment removed. If Process.Start throws, Close and Shutdown are skipped and the
                // window stays open. Disposing the Process object releases its handle without
                // ending the started program.
                string exeName = AppDomain.CurrentDomain.BaseDirectory.Replace("\\POC_KMP", "") + "ZenviBex.exe";
                using Process process = Process.Start(exeName, "--show");
                Close();
                System.Windows.Application.Current.Shutdown();
            }
            catch (Exception)
            {

            }
        }

        private void Btn_match_Click(object sender, RoutedEventArgs e)
        {
            return;
        }

        private void Btn_retry_Click(object sender, RoutedEventArgs e)
        {
            Upgrade();
        }


        private void fail_exit(object sender, RoutedEventArgs e)
        {
            Btn_quit_launch_Click(sender, e);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // chk reports back through these two events: ActionUpdate starts the progress
            // animation and Update delivers the result flag.
            chk.ActionUpdate_Event += Chk_ActionUpdate_Event;
            chk.Update_Event += Chk_Update_Event;
            ShowUpdateTime();
            try
            {
                // Starts the companion executable with "--exit", then brings this window forward;
                // any failure is shown as exception text.
                string exeName = AppDomain.CurrentDomain.BaseDirectory.Replace("\\POC_KMP", "") + "ZenviBex.exe";
                using Process process = Process.Start(exeName, "--exit");
                
                Activate();
                Show();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }

        public void ShowUpdateTime()
        {
            try
            {
                string time = string.Empty;
                // Example: a value of 150 gives ceil(150 / 60.0) = 3 minutes, and anything under
                // 60 shows 1. A conversion failure is caught and its text shown.
                int t = Convert.ToInt16(CheckVersion.fw_update_elapsed_time);
                if ( t < 60)
                {
                    time = "1";
                }
                else
                {
                    time = Math.Ceiling(t / 60.0).ToString();
                }
                
                tbl_updatetime.Text = string.Format("固件更新可能需要{0}分钟", time);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }

        private void TabCtrl_main_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender != null)
            {
                // Any tab the user picks is reverted to CheckVersion.cur_select_index; -1 (no
                // selection) is left alone.
                if ((tabCtrl_main.SelectedIndex != CheckVersion.cur_select_index) && (tabCtrl_main.SelectedIndex != -1))
                {
                    tabCtrl_main.SelectedIndex = CheckVersion.cur_select_index;  // 确保界面按照既定的顺序，禁止任意 选择swith与update
                }
                try
                {
                    // Focus is queued at Render priority so it runs after the pending selection
                    // change rather than inside this handler.
                    Dispatcher.BeginInvoke(new System.Action(() => succ_pair.Focus()), System.Windows.Threading.DispatcherPriority.Render);
                }
                catch (Exception)
                {

                }
            }
        }

        private void ChangeStatus(bool action_flag)
        {
            // The extra thread only queues work with BeginInvoke, so the caller does not wait for
            // the UI thread.
            Thread thread_change = new Thread(delegate ()
            {
                this.Dispatcher.BeginInvoke((Action)(() =>
                {
                    if (action_flag == false)
                    {
                        tbl_fail.Text = string.Format("{0}固件更新失败，点击“重试”", CheckVersion.device_type);
                        // Tab 2 shows the failure text and tab 1 the success text;
                        // cur_select_index is set first so TabCtrl_main_SelectionChanged keeps the
                        // new tab instead of reverting it.
                        CheckVersion.cur_select_index = 2;
                        tabCtrl_main.SelectedIndex = 2;
                    }
                    else
                    {
                        CheckVersion.cur_select_index = 1;
                        tabCtrl_main.SelectedIndex = 1;
                        tbl_succ.Text = string.Format("{0}固件更新成功", CheckVersion.device_type);

                        // A description of "err" is treated as none and leaves the note empty.
                        if (CheckVersion.post_update_desc != "err")
                            tbl_succ_note.Text = CheckVersion.post_update_desc;
                        else
                            tbl_succ_note.Text = "";
                    }
                    Show();
                    // Re-allows the shutdown that Upgrade turned off at the start of the attempt.
                    CheckVersion.ShutdownEnable = true;
                }));
            });
            thread_change.Start();
        }

        private void BarUpdate_Event(ulong Data)
        {
            // Invoke blocks this worker until the bar's SetValue has run at Background priority,
            // so each step is applied before the 100 ms sleep.
            this.Dispatcher.Invoke(updatePbDelegate,
                System.Windows.Threading.DispatcherPriority.Background,
                new object[] { ProgressBar.ValueProperty, Convert.ToDouble(Data) });
        }

        private void Chk_ActionUpdate_Event(int ms)
        {
            try
            {
                Thread thread_action_update = new Thread(delegate ()
                {
                    // Only the setup runs on the UI thread; the loop below runs on this thread and
                    // moves the bar through BarUpdate_Event's dispatcher call.
                    this.Dispatcher.Invoke((Action)(() =>
                    {
                        CheckVersion.cur_select_index = 3;
                        tabCtrl_main.SelectedIndex = 3;

                        m_progressBar.Value = 0;
                        ms = ms *10;
                        m_progressBar.Maximum = ms;
                        updatePbDelegate = new UpdateProgressBarDelegate(m_progressBar.SetValue);
                    }));

                        // Because the setup used the synchronous Invoke, ms here is already ten
                        // times the event value and the delegate exists. Example: ms = 60 becomes
                        // 600 steps of 100 ms, about 60 seconds at full length.
                        for (int i = 0; i < ms; i++)
                        {
                            // Once CheckVersion.action turns false after the first 30 steps, the
                            // bar jumps to its maximum and the loop ends early.
                            if (CheckVersion.action == false && i > 30)
                            {
                                BarUpdate_Event((ulong)ms);
                                Thread.Sleep(200);
                                break;
                            }
                            BarUpdate_Event((ulong)i);
                            Thread.Sleep(100);
                        }

                        // If update_flag is still 0, nothing happens here and Chk_Update_Event
                        // calls ChangeStatus when the flag arrives.
                        if (update_flag == 1)
                        {
                            ChangeStatus(true);
                        }
                        else if (update_flag == -1)
                        {
                            ChangeStatus(false);
                        }
                });
                thread_action_update.Start();
            }
            catch (Exception)
            {

            }
        }
        private void Chk_Update_Event(int UpdateFlag)
        {
            update_flag = UpdateFlag;
            if (update_flag == 1)
            {
                ChangeStatus(true);
            }
            else if (update_flag == -1)
            {
                ChangeStatus(false);
            }
        }


        public void Upgrade()
        {
            // A result left from an earlier attempt must not end this one's animation.
            update_flag = 0;
            Thread thread_update = new Thread(() =>
            {
                // Shutdown stays disabled until ChangeStatus shows a result.
                CheckVersion.ShutdownEnable = false;
                System.Windows.Application.Current.Dispatcher.Invoke(new System.Action(() =>
                {
                    btn_quit_launch1.Visibility = Visibility.Hidden;

                    // A name with spaces is wrapped in quotes so it stays one token, e.g. My Dev
                    // becomes "My Dev"; the device path is not quoted.
                    string device_name = CheckVersion.device_type != null && CheckVersion.device_type.Contains(" ") ? "\"" + CheckVersion.device_type + "\"" : CheckVersion.device_type;
                    string device_path = CheckVersion.device_path;
                    string str_arguments = String.Format("device_name={0} device_path={1}  ", device_name, device_path);
                    // A missing device type or path reports failure straight away, which shows the
                    // failure tab.
                    if (CheckVersion.device_type != null && CheckVersion.device_path != null)
                    {
                        Thread.Sleep(50);
                        Show();
                        chk.Fw_Update(str_arguments);
                    }
                    else
                        Chk_Update_Event(-1);
                }));
            });
            thread_update.Start();
        }

    }

}
