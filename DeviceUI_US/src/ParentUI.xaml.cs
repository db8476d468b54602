using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace DeviceUI
{
    /// <summary>
    /// ParentUI.xaml 的交互逻辑
    /// </summary>
    public partial class ParentUI : UserControl,DeviceUILibrary.IDeviceAction
    {
        const int WM_COPYDATA = 0x004A;

        #region 设备API启动

        public DeviceUILibrary.DeviceCLS mDeviceCLS;
        public ParentUI()
        {
            InitializeComponent();
        }

        public void OnCopyData(DeviceUILibrary.COPYDATASTRUCT stuCopyData, IntPtr lParam)
        {
            string strCmd = string.Empty;
            try
            {
                // The cbData command bytes at lpData are placed after twice the marshalled size of
                // COPYDATASTRUCT in the array. With a size of 24, bytes 48 to 48 + cbData − 1
                // are decoded as UTF-16.
                int structSize = Marshal.SizeOf(stuCopyData);
                int dataOffset = structSize * 2;
                int iLen = dataOffset + stuCopyData.cbData;
                byte[] bReceivedData = new byte[iLen];
                if (stuCopyData.cbData > 0)
                    Marshal.Copy(stuCopyData.lpData, bReceivedData, dataOffset, stuCopyData.cbData);
                strCmd = System.Text.Encoding.Unicode.GetString(bReceivedData.Skip(dataOffset).Take(iLen - dataOffset).ToArray());
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 加载 设备UI 的初始化处理
        /// </summary>
        /// <param name="objJson">传入设备信息， JSON 格式对象</param>
        /// <param name="strTheme">界面的风格</param>
        /// <param name="strLanguage">语言</param>
        /// <returns></returns>
        public bool OnInitialize(object objJson, string strTheme, string strLanguage)
        {
            // objJson must be a DeviceCLS, or the cast throws before anything else runs.
            mDeviceCLS = (DeviceUILibrary.DeviceCLS)objJson;
            bool bReturn = false;
            try
            {
                if (mDeviceCLS.ConnectModel == DeviceUILibrary.Enum_ConnectModel.Driver.ToString())
                {
                }
                else if (mDeviceCLS.ConnectModel == DeviceUILibrary.Enum_ConnectModel.Dongle.ToString())
                {
                    // DongleFlag is static, so clearing it here affects every DeviceCLS.
                    DeviceUILibrary.DeviceCLS.DongleFlag = false;
                }
                if (mDeviceCLS.TestDeviceUIFlag)
                {
                    MessageBox.Show(mDeviceCLS.DEVICE_NAME + "：" + "加载 设备UI 的初始化处理。\n界面的风格：" + strTheme + "\n语言：" + strLanguage);
                }
                bReturn = true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return bReturn;
        }

        /// <summary>
        /// 卸载 设备UI 时的处理
        /// </summary>
        public void OnExit()
        {
            try
            {
                // Release and remove the page a show added, then close before unsubscribing, so
                // native code no longer holds this panel's delegate when it is removed.
                foreach (DeviceUILibrary.IDeviceAction page in gdParent.Children) page.OnExit();
                gdParent.Children.Clear();
                SDK.Device_SDK.DeviceApi_CloseDevice(new StringBuilder(mDeviceCLS.DEVICE_ID));
                _lpfnDeviceDataProc -= new SDK.Device_SDK.LPFN_FW_UPDATE_PROGRESS(Device__lpfnDeviceDataProc);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 重新刷新 设备UI 上的数据
        /// </summary>
        /// <param name="strContext">更新内容(预留) </param>
        public void OnUpdateData(string strContext)
        {
            try
            {
                if (mDeviceCLS.TestDeviceUIFlag)
                {
                    MessageBox.Show(mDeviceCLS.DEVICE_NAME + "：" + "重新刷新 UI 上的数据 (应用到所有设备)\n更新内容：" + strContext);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 插入设备时的处理
        /// </summary>
        /// <param name="strDevicePath"></param>
        /// <returns></returns>
        public bool OnDeviceArrival(string strDevicePath)
        {
            bool bReturn = false;
            try
            {
                if (mDeviceCLS.TestDeviceUIFlag)
                {
                    MessageBox.Show(mDeviceCLS.DEVICE_NAME + "：" + "插入设备时的处理。\n设备路径：" + strDevicePath);
                }
                bReturn = true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return bReturn;
        }

        /// <summary>
        /// 拔出设备时的处理
        /// </summary>
        /// <param name="strDevicePath"></param>
        /// <returns></returns>
        public bool OnDeviceRemoved(string strDevicePath)
        {
            bool bReturn = false;
            try
            {
                // Only the device is closed here. The callback stays subscribed until the panel is
                // hidden or exited.
                SDK.Device_SDK.DeviceApi_CloseDevice(new StringBuilder(mDeviceCLS.DEVICE_ID));
                bReturn = true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return bReturn;
        }

        /// <summary>
        /// 0 means the firmware version is not known yet. The selection tests in OnShow compare
        /// against this value.
        /// </summary>
        public int DeviceVer = 0;

        public event SDK.Device_SDK.LPFN_FW_UPDATE_PROGRESS _lpfnDeviceDataProc;
        public DeviceSOCD ucDeviceSOCD;
        public Device ucDevice;
        public DeviceSOCD_1K ucDeviceSOCD_1K;

        public void OnShow(bool bShow, string strContext)
        {
            try
            {
                // "InitMacro" goes to the page chosen by the same tests as in the "显示设备UI" branch.
                // Only the field of the page that was created is set. If this runs before a page
                // exists, the target field is null and nothing is forwarded. IDs other than
                // pid_5036 and pid_5026 are not forwarded here.
                if (strContext == "InitMacro")
                {
                    if (mDeviceCLS.DEVICE_ID.Contains(@"pid_5036"))
                    {
                        if(mDeviceCLS.DEVICE_ID.Contains(@"pid_5036") && DeviceVer >= 5)
                        {
                            ucDeviceSOCD?.OnShow(bShow, strContext);
                        }
                        else
                        {
                            ucDevice?.OnShow(bShow, strContext);
                        }
                    }
                    else if (mDeviceCLS.DEVICE_ID.Contains(@"pid_5026"))
                    {
                        if (mDeviceCLS.DEVICE_ID.Contains(@"pid_5026") && DeviceVer >= 551)
                        {
                            ucDeviceSOCD_1K?.OnShow(bShow, strContext);
                        }
                        else
                        {
                            ucDevice?.OnShow(bShow, strContext);
                        }
                    }
                }
                if (strContext == @"隐藏设备UI")
                {
                    // Removing a new delegate for the same method and target takes off the one
                    // added when shown. The event is per ParentUI instance, and it is removed only
                    // after the device is closed. The page the show added is released and removed first.
                    foreach (DeviceUILibrary.IDeviceAction page in gdParent.Children) page.OnExit();
                    gdParent.Children.Clear();
                    SDK.Device_SDK.DeviceApi_CloseDevice(new StringBuilder(mDeviceCLS.DEVICE_ID));
                    _lpfnDeviceDataProc -= new SDK.Device_SDK.LPFN_FW_UPDATE_PROGRESS(Device__lpfnDeviceDataProc);
                }
                if (strContext == @"显示设备UI")
                {
                    // A page from an earlier show is released and replaced, not stacked, and a
                    // repeated show replaces the subscription; the hide branch or OnExit removes it.
                    foreach (DeviceUILibrary.IDeviceAction page in gdParent.Children) page.OnExit();
                    gdParent.Children.Clear();
                    _lpfnDeviceDataProc -= new SDK.Device_SDK.LPFN_FW_UPDATE_PROGRESS(Device__lpfnDeviceDataProc);
                    _lpfnDeviceDataProc += new SDK.Device_SDK.LPFN_FW_UPDATE_PROGRESS(Device__lpfnDeviceDataProc);
                    // The callback is subscribed first so this panel's event delegate can be
                    // passed to the open call. The device is opened only long enough to read the
                    // firmware version, then closed again just below.
                    if (SDK.Device_SDK.DeviceApi_OpenDevice(new StringBuilder(mDeviceCLS.DEVICE_ID), _lpfnDeviceDataProc))
                    {
                        // Wait 20 ms after a successful open before asking for the firmware
                        // version.
                        System.Threading.Thread.Sleep(20);
                        // The version is read only while it is still 0 or below, so one positive
                        // read is kept for the life of this panel. A 0 or negative (failed) result
                        // is read again on the next show.
                        if (DeviceVer <= 0)
                        {
                            DeviceVer = SDK.Device_SDK.GetFirmwareVersion(mDeviceCLS.DEVICE_ID);
                        }
                        SDK.Device_SDK.DeviceApi_CloseDevice(new StringBuilder(mDeviceCLS.DEVICE_ID));

                        // A version of 0 means the read failed or gave nothing, and then no
                        // settings page is added, so the panel stays empty. Nothing is added
                        // either when the open call returns false.
                        if (DeviceVer > 0)
                        {
                            // The page depends on the product ID in DEVICE_ID and on the firmware
                            // version. pid_5036 with version 5 or higher gets DeviceSOCD, so
                            // version 4 gets Device. pid_5026 with version 551 or higher gets
                            // DeviceSOCD_1K, so 550 gets Device. Any other ID gets Device.
                            if (mDeviceCLS.DEVICE_ID.Contains(@"pid_5036"))
                            {
                                if (mDeviceCLS.DEVICE_ID.Contains(@"pid_5036") && DeviceVer >= 5)
                                {
                                    ucDeviceSOCD = new DeviceSOCD();
                                    ucDeviceSOCD.OnInitialize(mDeviceCLS, "DarkTheme", "zh-Hans");
                                    ucDeviceSOCD.OnShow(bShow, strContext);
                                    ucDeviceSOCD.OnDeviceArrival(mDeviceCLS.DEVICE_WORKSAPCE_PATH);
                                    gdParent.Children.Add(ucDeviceSOCD);
                                }
                                else
                                {
                                    ucDevice = new Device();
                                    ucDevice.OnInitialize(mDeviceCLS, "DarkTheme", "zh-Hans");
                                    ucDevice.OnShow(bShow, strContext);
                                    ucDevice.OnDeviceArrival(mDeviceCLS.DEVICE_WORKSAPCE_PATH);
                                    gdParent.Children.Add(ucDevice);
                                }
                            }
                            else if (mDeviceCLS.DEVICE_ID.Contains(@"pid_5026") && DeviceVer >= 551)
                            {
                                ucDeviceSOCD_1K = new DeviceSOCD_1K();
                                ucDeviceSOCD_1K.OnInitialize(mDeviceCLS, "DarkTheme", "zh-Hans");
                                ucDeviceSOCD_1K.OnShow(bShow, strContext);
                                ucDeviceSOCD_1K.OnDeviceArrival(mDeviceCLS.DEVICE_WORKSAPCE_PATH);
                                gdParent.Children.Add(ucDeviceSOCD_1K);
                            }
                            else
                            {
                                ucDevice = new Device();
                                ucDevice.OnInitialize(mDeviceCLS, "DarkTheme", "zh-Hans");
                                ucDevice.OnShow(bShow, strContext);
                                ucDevice.OnDeviceArrival(mDeviceCLS.DEVICE_WORKSAPCE_PATH);
                                gdParent.Children.Add(ucDevice);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Unlike the other handlers, errors here are shown in a message box and not thrown
                // to the host.
                MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// 设备通知消息
        /// </summary>
        /// <param name="_lpszDevicePath"></param>
        /// <param name="_dwCode"></param>
        /// <param name="_lpcbData"></param>
        /// <param name="_dwDataBytes"></param>
        private void Device__lpfnDeviceDataProc(
               [MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszDevicePath,
               uint _dwCode,
               IntPtr _lpcbData,
               uint _dwDataBytes
               )
        {
        }

        /// <summary>
        /// 界面风格改变时的处理 传值 ： DarkTheme , WhiteTheme
        /// </summary>
        /// <param name="strNewTheme">传值 ： DarkTheme , WhiteTheme</param>
        public void OnThemeChanged(string strNewTheme)
        {
            try
            {
                if (mDeviceCLS.TestDeviceUIFlag)
                {
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 语言改变时的处理 传值 ： zh-Hans , en-us      
        /// </summary>
        /// <param name="strNewLanguage">语言改变时的处理 传值 ： zh-Hans ， en-us  </param>
        public void OnLanguageChanged(string strNewLanguage)
        {
            try
            {
                if (mDeviceCLS.TestDeviceUIFlag)
                {
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 宏发生改变时的处理
        /// </summary>
        public void OnMacroChanged(string strMacro)
        {
            try
            {
                if (mDeviceCLS.TestDeviceUIFlag)
                {
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion
    }
}
