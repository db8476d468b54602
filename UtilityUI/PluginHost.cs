using System.Reflection;
using System.Text.RegularExpressions;
using DeviceUILibrary;

namespace UtilityUI
{
    /// <summary>
    /// The host's part of the plug-in contract, kept apart from the window.
    /// </summary>
    public static class PluginHost
    {
        /// <summary>
        /// Loads the plug-in and shows the device to it.
        /// </summary>
        /// <param name="args">the plug-in assembly's path, the device id (the device path holding vid_…&amp;pid_…), the device name</param>
        public static IDeviceAction Open(string[] args)
        {
            IDeviceAction deviceAction = (IDeviceAction)Assembly.LoadFrom(args[0]).CreateInstance("DeviceUI.ParentUI");
            DeviceCLS deviceCls = new DeviceCLS();
            deviceCls.DEVICE_ID = args[1];
            deviceCls.DEVICE_NAME = args[2];
            deviceCls.DEVICE_WORKSAPCE_PATH = args[1];
            deviceCls.ConnectModel = Enum_ConnectModel.Driver.ToString();
            // The product's node in Configs.xml, e.g. "vid_3367-pid_5036" for a path holding vid_3367&pid_5036.
            XmlConfigInfo.ProductNode = Regex.Match(args[1], @"vid_\w+&pid_\w{4}", RegexOptions.IgnoreCase).Value.Replace('&', '-');
            deviceAction.OnInitialize(deviceCls, "DarkTheme", "zh-Hans");
            deviceAction.OnShow(true, "显示设备UI");
            deviceAction.OnDeviceArrival(deviceCls.DEVICE_WORKSAPCE_PATH);
            return deviceAction;
        }

        /// <summary>
        /// Hides the device from the plug-in and unloads it.
        /// </summary>
        public static void Close(IDeviceAction deviceAction)
        {
            deviceAction.OnShow(false, "隐藏设备UI");
            deviceAction.OnExit();
        }
    }
}
