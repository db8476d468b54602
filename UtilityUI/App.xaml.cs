using System;
using System.Windows;

namespace UtilityUI
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// The updater starts the host's exe with "--exit" or "--show": that start loads no plug-in
        /// and ends; any other start shows the main window.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            if (e.Args.Length > 0 && e.Args[0].StartsWith("--"))
                Shutdown();
            else
                StartupUri = new Uri("MainWindow.xaml", UriKind.Relative);
        }
    }
}
