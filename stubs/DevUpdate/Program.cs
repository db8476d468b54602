// Stand-in for the firmware flasher DevUpdate.exe, the device tool that the updater
// DeviceUpdate.exe runs from its own folder as "DevUpdate.exe device_name=<name> device_path=<path>".
// It writes nothing to a device: it reads its arguments and exits 0 when it was given
// device_name= and a non-empty device_path=, and 1 otherwise, as a flasher fails without a device.
using System;

namespace DevUpdate
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            string device_name = null;
            string device_path = null;
            foreach (string arg in args)
            {
                int eq = arg.IndexOf('=');
                if (eq < 0)
                    continue;
                string key = arg.Substring(0, eq);
                string value = arg.Substring(eq + 1);
                if (key == "device_name")
                    device_name = value;
                else if (key == "device_path")
                    device_path = value;
            }
            if (device_name == null || string.IsNullOrEmpty(device_path))
            {
                Console.Error.WriteLine("DevUpdate: no device (device_name= and device_path= are required)");
                return 1;
            }
            Console.WriteLine("DevUpdate: firmware of " + device_name + " at " + device_path + " updated");
            return 0;
        }
    }
}
