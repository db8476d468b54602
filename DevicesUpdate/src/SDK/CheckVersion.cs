using System;
using System.Diagnostics;
using System.Threading;

namespace DevicesUpdate.SDK
{
    /// <summary>
    /// What the command line tells the updater (App.ReadArguments fills it), the state the windows share,
    /// and the firmware flash itself (Fw_Update).
    /// </summary>
    public class CheckVersion
    {
        public static string device_type;
        public static string device_path;
        public static string extra;
        public static string TestDeviceUIFlag;
        public static string fw_update_elapsed_time;
        public static bool pair;
        public static string RunPath;
        // The session may end unless an update is running: Upgrade clears it, ChangeStatus sets it
        // again.
        public static bool ShutdownEnable = true;
        // The only tab MainWindow's tab control may show.
        public static int cur_select_index = 0;
        // Note shown after a successful update; "err" means none.
        public static string post_update_desc = "err";
        // True while the flasher runs.
        public static bool action = false;
        // The flasher, in the app folder.
        public static string fw_update_app = "DevUpdate.exe";

        public event Action<int> ActionUpdate_Event;
        public event Action<int> Update_Event;

        /// <summary>
        /// Runs the flasher fw_update_app from the app folder with the given arguments on a worker
        /// thread, so the calling (UI) thread is not blocked. Once the flasher has started,
        /// ActionUpdate_Event gets the expected time in seconds (fw_update_elapsed_time). When it
        /// ends, Update_Event gets 1 for exit code 0, and -1 for any other code or a flasher that
        /// cannot be started.
        /// </summary>
        public void Fw_Update(string arguments)
        {
            Thread thread_fw_update = new Thread(() =>
            {
                int update_flag = -1;
                try
                {
                    int seconds = Convert.ToInt32(fw_update_elapsed_time);
                    using Process process = new Process();
                    process.StartInfo.FileName = AppDomain.CurrentDomain.BaseDirectory + fw_update_app;
                    process.StartInfo.Arguments = arguments;
                    process.Start();
                    action = true;
                    ActionUpdate_Event?.Invoke(seconds);
                    process.WaitForExit();
                    // ExitCode is valid only after WaitForExit has returned.
                    update_flag = process.ExitCode == 0 ? 1 : -1;
                }
                catch (Exception)
                {
                }
                action = false;
                Update_Event?.Invoke(update_flag);
            });
            thread_fw_update.Start();
        }
    }
}
