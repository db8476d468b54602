using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using DeviceUILibrary;

namespace UtilityUI
{
    /// <summary>
    /// The host's window: shows the device plug-in named on the command line.
    /// </summary>
    public partial class MainWindow : Window
    {
        private IDeviceAction mDeviceAction;

        public MainWindow()
        {
            InitializeComponent();
            mDeviceAction = PluginHost.Open(Environment.GetCommandLineArgs().Skip(1).ToArray());
            this.Content = mDeviceAction;
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            PluginHost.Close(mDeviceAction);
        }
    }
}
