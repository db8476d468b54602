/*
 * Hosts one device screen inside the gdParent grid and routes the host's lifecycle calls to it.
 * OnInitialize stores the DeviceCLS that every other method reads, so it has to run first. Showing
 * with "显示设备UI" opens the device with this panel's callback, reads the firmware version once,
 * closes the device, then builds a DeviceSOCD, DeviceSOCD_1K or Device screen chosen from the PID
 * in DEVICE_ID and that version, and adds it to the grid. Hiding or exit releases that screen,
 * closes the device and drops the callback; most other hooks only show diagnostic message boxes
 * when TestDeviceUIFlag is set.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Controls;
using DeviceUI.SDK;
using DeviceUILibrary;
using static DeviceUI.SDK.Device_SDK;

namespace DeviceUI
{
    /// <summary>
    /// ParentUI.xaml 的交互逻辑
    /// </summary>
    public partial class ParentUI : UserControl, IDeviceAction
    {
        private const int WM_COPYDATA = 0x4A;

        /// <summary>
        /// 设备的信息
        /// </summary>
        public DeviceCLS mDeviceCLS;

        /// <summary>
        /// 设备的UI
        /// </summary>
        public DeviceSOCD ucDeviceSOCD;

        /// <summary>
        /// Generic screen, used whenever neither SOCD rule matches; like the two screen fields
        /// around it, it keeps the last screen built and is not cleared when the grid is emptied.
        /// </summary>
        public Device ucDevice;

        public DeviceSOCD_1K ucDeviceSOCD_1K;

        /// <summary>
        /// Firmware version cached across shows, where 0 means none read yet. The PID rules compare
        /// against it: pid_5035 needs 5 or more and pid_5025 needs 551 or more for the SOCD
        /// screens.
        /// </summary>
        public int DeviceVer=0;
        public ParentUI()
        {
            InitializeComponent();
        }

        public void OnCopyData(COPYDATASTRUCT stuCopyData, nint lParam)
        {
            string strText = string.Empty;
            try
            {
                // The cbData bytes at lpData are placed after the first two structure sizes of the
                // array (for example, 48 bytes for a 24-byte structure) and decoded as UTF-16.
                int nStructureSize = Marshal.SizeOf(stuCopyData) * 2;
                int nTotalSize = nStructureSize + stuCopyData.cbData;
                byte[] btData = new byte[nTotalSize];
                // With cbData 0 nothing is copied and the decoded text is empty.
                if (stuCopyData.cbData > 0)
                    Marshal.Copy(stuCopyData.lpData, btData, nStructureSize, stuCopyData.cbData);
                strText = System.Text.Encoding.Unicode.GetString(btData.Skip(nStructureSize).Take(nTotalSize - nStructureSize).ToArray());
            }
            catch (Exception error)
            {
                throw error;
            }
        }
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="objJson"></param>
        /// <param name="strTheme"></param>
        /// <param name="strLanguage"></param>
        /// <returns></returns>
        public bool OnInitialize(object objJson, string strTheme, string strLanguage)
        {
            // The cast runs outside the try block, so an object of another type throws
            // InvalidCastException here; a null casts fine and the later property read throws
            // NullReferenceException.
            mDeviceCLS = (DeviceCLS)objJson;

            bool bResult = false;

            try
            {
                // ConnectModel is a string compared with the enum member's name, so only the exact
                // text "Dongle" matches.
                if (mDeviceCLS.ConnectModel == Enum_ConnectModel.Dongle.ToString())
                {
                    // DongleFlag is set through the type, so clearing it affects every DeviceCLS,
                    // not just this device.
                    DeviceCLS.DongleFlag = false;
                }

                if (mDeviceCLS.TestDeviceUIFlag)
                {
                    System.Windows.MessageBox.Show($"{mDeviceCLS.DEVICE_NAME}：加载 设备UI 的初始化处理。\n界面的风格：{strTheme}\n语言：{strLanguage}");
                }
                // The method never returns false: any failure leaves through the rethrown
                // exception.
                bResult = true;
            }
            catch (Exception error)
            {
                throw error;
            }

            return bResult;
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public void OnExit()
        {
            try
            {
                // Same teardown as the "隐藏设备UI" branch of OnShow: release and remove the screen,
                // close the device, then detach the handler.
                foreach (IDeviceAction page in this.gdParent.Children) page.OnExit();
                this.gdParent.Children.Clear();
                Device_SDK.DeviceApi_CloseDevice(new StringBuilder(mDeviceCLS.DEVICE_ID));
                _lpfnDeviceDataProc -= Device__lpfnDeviceDataProc;
            }
            catch (Exception error)
            {
                throw error;
            }
        }

        /// <summary>
        /// 更新数据
        /// </summary>
        /// <param name="strContext"></param>
        /// <returns></returns>
        public void OnUpdateData(string strContext)
        {
            try
            {
                // Only in test mode does this show anything; otherwise the update is accepted with
                // no effect.
                if (mDeviceCLS.TestDeviceUIFlag)
                {
                    System.Windows.MessageBox.Show($"{mDeviceCLS.DEVICE_NAME}：重新刷新 UI 上的数据 (应用到所有设备){"\n"}更新内容：{strContext}");
                }
            }
            catch (Exception error)
            {

                throw error;
            }
        }

        /// <summary>
        /// 插入设备
        /// </summary>
        /// <param name="strDevicePath"></param>
        /// <returns></returns>
        public bool OnDeviceArrival(string strDevicePath)
        {
            bool bResult = false;
            try
            {
                if (mDeviceCLS.TestDeviceUIFlag)
                {
                    System.Windows.MessageBox.Show($"{mDeviceCLS.DEVICE_NAME}：插入设备时的处理。\n设备路径：{strDevicePath}");
                }
                bResult = true;
            }
            catch (Exception error)
            {
                throw error;
            }
            return bResult;
        }

        /// <summary>
        /// 移除设备
        /// </summary>
        /// <param name="strDevicePath"></param>
        /// <returns></returns>
        public bool OnDeviceRemoved(string strDevicePath)
        {
            bool bResult = false;
            try
            {
                // Closes by the stored DEVICE_ID rather than strDevicePath, and leaves the child
                // screen and the callback in place; only a hide or exit removes them.
                Device_SDK.DeviceApi_CloseDevice(new StringBuilder(mDeviceCLS.DEVICE_ID));
                bResult = true;
            }
            catch (Exception error)
            {
                throw error;
            }
            return bResult;
        }

        /// <summary>
        /// Per instance, so DeviceApi_OpenDevice gets only this panel's handler. "显示设备UI" adds it
        /// once (a repeated show replaces it), and a hide or exit removes it after closing.
        /// </summary>
        public event LPFN_FW_UPDATE_PROGRESS _lpfnDeviceDataProc;

        public void OnShow(bool bShow, string strContext)
        {
            try
            {
                // Forwards to the screen chosen by the same PID and version rule used when it was
                // built. The target field is only set once "显示设备UI" has created it; until then
                // nothing is forwarded. Devices with neither PID ignore this context.
                if (strContext == "InitMacro")
                {
                    // pid_5035 is tested first, so an ID containing both PIDs follows the pid_5035
                    // rule.
                    if(mDeviceCLS.DEVICE_ID.Contains("pid_5035"))
                    {
                        // Example: DeviceVer 5 or higher goes to the DeviceSOCD screen, while 4
                        // falls back to Device.
                        if (mDeviceCLS.DEVICE_ID.Contains("pid_5035") && DeviceVer >= 5)
                        {
                            ucDeviceSOCD?.OnShow(bShow, strContext);
                        }
                        else
                        {
                            ucDevice?.OnShow(bShow, strContext);
                        }
                    }
                    else if (mDeviceCLS.DEVICE_ID.Contains("pid_5025"))
                    {
                        // DeviceVer 551 reaches DeviceSOCD_1K, while 550 falls back to Device.
                        if (mDeviceCLS.DEVICE_ID.Contains("pid_5025") && DeviceVer >= 551)
                        {
                            ucDeviceSOCD_1K?.OnShow(bShow, strContext);
                        }
                        else
                        {
                            ucDevice?.OnShow(bShow, strContext);
                        }
                    }
                }
                // Releases and removes the screen the show added, closes the device, then
                // reverses its subscription, so the handler count stays balanced.
                if (strContext == "隐藏设备UI")
                {
                    // Runs even if nothing was shown: with an empty grid the loop and Clear do
                    // nothing, and removing an unsubscribed handler is a no-op.
                    foreach (IDeviceAction page in this.gdParent.Children) page.OnExit();
                    this.gdParent.Children.Clear();
                    Device_SDK.DeviceApi_CloseDevice(new StringBuilder(mDeviceCLS.DEVICE_ID));
                    _lpfnDeviceDataProc -= Device__lpfnDeviceDataProc;
                }
                if (strContext == "显示设备UI")
                {
                    // A screen from an earlier show is released and replaced, not stacked.
                    foreach (IDeviceAction page in this.gdParent.Children) page.OnExit();
                    this.gdParent.Children.Clear();
                    // Removing first is harmless on the first show, because removing a handler
                    // that is not subscribed changes nothing.
                    _lpfnDeviceDataProc -= Device__lpfnDeviceDataProc;
                    _lpfnDeviceDataProc += Device__lpfnDeviceDataProc;
                    // Inside the class the event name is its delegate, so the native open receives
                    // the combined callback; if the open fails, nothing is read or added and the
                    // panel stays empty.
                    if (Device_SDK.DeviceApi_OpenDevice(new StringBuilder(mDeviceCLS.DEVICE_ID), _lpfnDeviceDataProc))
                    {
                        // Blocks the calling thread for 20 ms between the open and the version
                        // read.
                        Thread.Sleep(20);
                        // The version is read only while DeviceVer is 0 or below (none read yet, or
                        // a failed read). After one successful read, later shows reuse it.
                        if (DeviceVer <= 0)
                            DeviceVer = Device_SDK.GetFirmwareVersion(mDeviceCLS.DEVICE_ID);
                        // Closed again as soon as the version read returns, successful or not, so
                        // this panel does not keep the device open; the close happens before any
                        // screen is built.
                        Device_SDK.DeviceApi_CloseDevice(new StringBuilder(mDeviceCLS.DEVICE_ID));
                        // With no positive version no screen is built, so the grid stays empty
                        // after a failed read.
                        if (DeviceVer > 0)
                        {
                            if (mDeviceCLS.DEVICE_ID.Contains("pid_5035"))
                            {
                                if (mDeviceCLS.DEVICE_ID.Contains("pid_5035") && DeviceVer >= 5)
                                {
                                    // Each branch runs the same sequence on its new screen:
                                    // initialize with the fixed values DarkTheme and zh-Hans
                                    // rather than those given to this panel, forward this show,
                                    // report arrival with the workspace path, then add it to the
                                    // grid. Replacing the field releases nothing itself; the
                                    // OnExit loop above already did that for the previous screen.
                                    ucDeviceSOCD = new DeviceSOCD();
                                    ucDeviceSOCD.OnInitialize(mDeviceCLS, "DarkTheme", "zh-Hans");
                                    ucDeviceSOCD.OnShow(bShow, strContext);
                                    ucDeviceSOCD.OnDeviceArrival(mDeviceCLS.DEVICE_WORKSAPCE_PATH);
                                    this.gdParent.Children.Add(ucDeviceSOCD);
                                }
                                else
                                {
                                    ucDevice = new Device();
                                    ucDevice.OnInitialize(mDeviceCLS, "DarkTheme", "zh-Hans");
                                    ucDevice.OnShow(bShow, strContext);
                                    ucDevice.OnDeviceArrival(mDeviceCLS.DEVICE_WORKSAPCE_PATH);
                                    this.gdParent.Children.Add(ucDevice);
                                }
                            }
                            else if (mDeviceCLS.DEVICE_ID.Contains("pid_5025") && DeviceVer >= 551)
                            {
                                ucDeviceSOCD_1K = new DeviceSOCD_1K();
                                ucDeviceSOCD_1K.OnInitialize(mDeviceCLS, "DarkTheme", "zh-Hans");
                                ucDeviceSOCD_1K.OnShow(bShow, strContext);
                                ucDeviceSOCD_1K.OnDeviceArrival(mDeviceCLS.DEVICE_WORKSAPCE_PATH);
                                this.gdParent.Children.Add(ucDeviceSOCD_1K);
                            }
                            else
                            {
                                ucDevice = new Device();
                                ucDevice.OnInitialize(mDeviceCLS, "DarkTheme", "zh-Hans");
                                ucDevice.OnShow(bShow, strContext);
                                ucDevice.OnDeviceArrival(mDeviceCLS.DEVICE_WORKSAPCE_PATH);
                                this.gdParent.Children.Add(ucDevice);
                            }
                        }
                    }
                }
            }
            catch (Exception error)
            {

                throw error;
            }
        }

        private void Device__lpfnDeviceDataProc(StringBuilder _lpszDevicePath, uint _dwCode, IntPtr _lpcbData, uint _dwDataBytes)
        {

        }

        public void OnThemeChanged(string strNewTheme)
        {
            try
            {
                if (mDeviceCLS.TestDeviceUIFlag)
                {
                }
            }
            catch (Exception error)
            {
                throw error;
            }
        }

        public void OnLanguageChanged(string strNewLanguage)
        {
            try
            {
                if (mDeviceCLS.TestDeviceUIFlag)
                {
                }
            }
            catch (Exception error)
            {
                throw error;
            }
        }

        public void OnMacroChanged(string strMacro)
        {
            try
            {
                if (mDeviceCLS.TestDeviceUIFlag)
                {
                }
            }
            catch (Exception error)
            {

                throw error;
            }
        }
    }
}
