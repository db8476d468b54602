// Stand-in for the host's plug-in library DeviceUILibrary: the contract between the host
// program and a device plug-in, with only the members the plug-ins use.
using System;
using System.Runtime.InteropServices;

namespace DeviceUILibrary
{
    /// <summary>What the host calls on a device plug-in.</summary>
    public interface IDeviceAction
    {
        void OnCopyData(COPYDATASTRUCT stuCopyData, IntPtr lParam);
        bool OnInitialize(object objJson, string strTheme, string strLanguage);
        void OnExit();
        void OnUpdateData(string strContext);
        bool OnDeviceArrival(string strDevicePath);
        bool OnDeviceRemoved(string strDevicePath);
        void OnShow(bool bShow, string strContext);
        void OnThemeChanged(string strNewTheme);
        void OnLanguageChanged(string strNewLanguage);
        void OnMacroChanged(string strMacro);
    }

    /// <summary>The device the host hands to a plug-in in OnInitialize.</summary>
    public class DeviceCLS
    {
        public static bool DongleFlag;
        public string DEVICE_ID;
        public string DEVICE_NAME;
        public string DEVICE_WORKSAPCE_PATH;
        public string ConnectModel;
        public bool TestDeviceUIFlag;
    }

    /// <summary>How the device is connected; DeviceCLS.ConnectModel holds a member's name.</summary>
    public enum Enum_ConnectModel
    {
        Driver,
        Dongle
    }

    /// <summary>Win32 WM_COPYDATA payload relayed by the host.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct COPYDATASTRUCT
    {
        public IntPtr dwData;
        public int cbData;
        public IntPtr lpData;
    }

    /// <summary>The host's configuration: the XPath of the product's node in Configs.xml.</summary>
    public static class XmlConfigInfo
    {
        public static string ProductNode;
    }
}
