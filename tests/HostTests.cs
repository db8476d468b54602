/*
 * Loads the test's own assembly as a plug-in through PluginHost.Open, passing the assembly path, a
 * HID device path and a device name as its arguments, then closes it. The ParentUI class records
 * each IDeviceAction callback as a string, so the test can check the order the host calls it in
 * and the DeviceCLS it receives.
 */
using System.Collections.Generic;
using DeviceUILibrary;
using UtilityUI;
using Xunit;

namespace DeviceUI
{
    /// <summary>A plug-in for the host test: the host creates DeviceUI.ParentUI from the assembly it loads.</summary>
    public class ParentUI : IDeviceAction
    {
        public DeviceCLS mDeviceCLS;
        public List<string> Calls = new List<string>();

        public void OnCopyData(COPYDATASTRUCT stuCopyData, System.IntPtr lParam) { Calls.Add("OnCopyData"); }
        public bool OnInitialize(object objJson, string strTheme, string strLanguage)
        {
            // The cast throws InvalidCastException if the host passes anything other than a
            // DeviceCLS.
            mDeviceCLS = (DeviceCLS)objJson;
            Calls.Add("OnInitialize " + strTheme + " " + strLanguage);
            return true;
        }
        public void OnExit() { Calls.Add("OnExit"); }
        public void OnUpdateData(string strContext) { Calls.Add("OnUpdateData"); }
        public bool OnDeviceArrival(string strDevicePath) { Calls.Add("OnDeviceArrival " + strDevicePath); return true; }
        public bool OnDeviceRemoved(string strDevicePath) { Calls.Add("OnDeviceRemoved"); return true; }
        public void OnShow(bool bShow, string strContext) { Calls.Add("OnShow " + bShow + " " + strContext); }
        public void OnThemeChanged(string strNewTheme) { Calls.Add("OnThemeChanged"); }
        public void OnLanguageChanged(string strNewLanguage) { Calls.Add("OnLanguageChanged"); }
        public void OnMacroChanged(string strMacro) { Calls.Add("OnMacroChanged"); }
    }
}

/// <summary>
/// The collection keeps this test from running in parallel with others that set the static
/// XmlConfigInfo.ProductNode.
/// </summary>
[Collection("XmlConfigInfo")]
public class HostTests
{
    [Fact]
    public void HostLoadsPluginFromCommandLineAndDrivesIt()
    {
        string path = @"\\?\hid#vid_3367&pid_5036&mi_02#7&1a2b3c4d&0&0000#{4d1e55b2-f16f-11cf-88cb-001111000030}";
        IDeviceAction deviceAction = PluginHost.Open(new[] { typeof(HostTests).Assembly.Location, path, "Keyboard" });
        // Close runs before the checks, so Calls already holds the hide and OnExit entries.
        PluginHost.Close(deviceAction);

        DeviceUI.ParentUI plugin = (DeviceUI.ParentUI)deviceAction;
        Assert.Equal(new[] { "OnInitialize DarkTheme zh-Hans", "OnShow True 显示设备UI", "OnDeviceArrival " + path,
                             "OnShow False 隐藏设备UI", "OnExit" }, plugin.Calls);
        Assert.Equal(path, plugin.mDeviceCLS.DEVICE_ID);
        Assert.Equal(path, plugin.mDeviceCLS.DEVICE_WORKSAPCE_PATH);
        Assert.Equal("Keyboard", plugin.mDeviceCLS.DEVICE_NAME);
        Assert.Equal("Driver", plugin.mDeviceCLS.ConnectModel);
        // The vid and pid in the path, "vid_3367&pid_5036", are expected joined with a hyphen.
        Assert.Equal("vid_3367-pid_5036", XmlConfigInfo.ProductNode);
    }
}
