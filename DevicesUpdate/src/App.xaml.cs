/*
 * Sets up the application's startup: it loads localized strings and uses a system-wide named mutex
 * so only one instance keeps running. It then parses command-line arguments into the static fields
 * of CheckVersion, which the update window reads later. It can also veto a Windows session end
 * while CheckVersion.ShutdownEnable is false. When the static test flag is set, it fills those
 * fields with fixed sample values instead of reading arguments.
 */
using DevicesUpdate.SDK;
using System;
using System.Threading;
using System.Windows;

namespace DevicesUpdate
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// When true, argument parsing is replaced by fixed sample device values.
        /// </summary>
        public static bool test;
        // Held for the app's life, so the collector cannot close its handle and let a second
        // instance in.
        private static Mutex mutex;
        protected override void OnStartup(StartupEventArgs e)
        {
            // Strings are initialized first so any window created afterwards can look up localized
            // text.
            Internationalization.Instance.Initialize();
            bool createdNew;
            const string appName = "DeviceUpdate";
            // With initial ownership requested, the process that creates the mutex already owns
            // it, so its WaitOne below succeeds at once. A later instance finds it owned
            // elsewhere, gets false from the zero-timeout wait, and shuts down.
            mutex = new Mutex(true, appName, out createdNew);
            if (!mutex.WaitOne(0, false))
            {
                Current.Shutdown();
            }
            base.OnStartup(e);
        }

        private void App_SessionEnding(object sender, SessionEndingCancelEventArgs e)
        {
            // Cancels logoff or shutdown for as long as CheckVersion reports shutdown is not
            // allowed.
            if (CheckVersion.ShutdownEnable == false)
                e.Cancel = true;
        }

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            try
            {
                // Any exception escaping the parser is discarded, so startup continues with
                // whatever fields were already set.
                ReadArguments(e.Args);
            }
            catch (Exception)
            {
            }
        }

        private static void ReadArguments(string[] Args)
        {
            if (test)
            {
                CheckVersion.device_type = "Magnetic wired keyboard";
                CheckVersion.device_path = "\\\\?\\hid#vid_1a81&pid_206f&mi_02#7&58ff657&0&0000#{4d1e55b2-f16f-11cf-88cb-001111000030}";
                CheckVersion.extra = "wireless";
                CheckVersion.fw_update_elapsed_time = "16";
                CheckVersion.pair = false;
            }
            else
            {
                string data = "";
                try
                {
                    // Each argument is expected as "--name=value". For example, "--pair=0" becomes
                    // name "pair" and value "0", so pair is false. Every "--" is removed wherever
                    // it appears. A value containing another '=' is cut at it, so "--extra=a=b"
                    // gives "a". Unknown names are ignored.
                    for (int i = 0; i < Args.Length; i++)
                    {
                        string argName = Args[i].Replace("--", "").Split('=')[0];
                        // An argument with no '=' throws here, which ends parsing of all later
                        // arguments and shows the exception text.
                        string argValue = Args[i].Replace("--", "").Split('=')[1];
                        if (argName == "device")
                        {
                            CheckVersion.device_type = argValue;
                        }
                        else if (argName == "device_path")
                        {
                            CheckVersion.device_path = argValue;
                        }
                        else if (argName == "extra")
                        {
                            CheckVersion.extra = argValue;
                        }
                        else if (argName == "TestDeviceUIFlag")
                        {
                            CheckVersion.TestDeviceUIFlag = argValue;
                        }
                        else if (argName == "time")
                        {
                            CheckVersion.fw_update_elapsed_time = argValue;
                        }
                        else if (argName == "pair")
                        {
                            // Any value other than "0" means true.
                            CheckVersion.pair = argValue != "0";
                        }
                        else if (argName == "RunPath")
                        {
                            CheckVersion.RunPath = argValue;
                        }
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.ToString() + "  " + data);
                }
            }
        }

        private void Application_Activated(object sender, EventArgs e)
        {

        }
    }
}
