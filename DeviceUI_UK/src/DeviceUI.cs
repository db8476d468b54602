/*
 * A WPF panel for one device that the host drives through IDeviceAction callbacks. OnInitialize
 * must come first, because it stores the DeviceCLS descriptor that nearly every other method
 * reads, and it cuts the display name. OnDeviceArrival then reads the firmware version, shows the
 * name, and shows an update badge when the version lies in the range MyXml holds. OnShow opens or
 * closes the native device channel with Device__lpfnDeviceDataProc as its callback; that callback
 * copies each report and, on the UI thread, checks a LabelsList entry for report code 0x95. Two
 * buttons start an external DeviceUpdate.exe with a command line built from the device name, a
 * device path and MyXml's elapsed time, and the theme, language, macro and data callbacks only
 * show message boxes when TestDeviceUIFlag is set.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.IO;
using static DeviceUI.SDK.Device_SDK;
using DeviceUI.SDK;
using DeviceUI.Function;
using System.Drawing;
using UNI.AppCommon5;
using System.Data;
using MacroUI;
using System.Diagnostics;

namespace DeviceUI
{
    public partial class Device : UserControl, DeviceUILibrary.IDeviceAction
    {
        public bool OneKey = false;
        public bool KeyHandled = false;
        public Bitmap Map = null;

        /// <summary>
        /// InitDistance reads the rapid-trigger table of the layer named by this value's
        /// cbCurrentTriggerLayer.
        /// </summary>
        private SDK.Device_SDK.PROFILE_TYPE mPROFILE_TYPE;
        /// <summary>
        /// UncheckAllKeys clears every box in this list.
        /// </summary>
        private List<CheckBox> KeySettingList = new List<CheckBox>();
        private List<RadioButton> RabMediaList = new List<RadioButton>();
        private List<RadioButton> RabMouseList = new List<RadioButton>();
        private List<RadioButton> RabKeySetting = new List<RadioButton>();

        private MacroSDK macroSDK;
        private List<MacroAPI.MACRO_DATA_EX> _DATA_Exes;

        private const int WM_COPYDATA = 0x004A;

        /// <summary>
        /// Each panel has its own, so OnShow passes only this panel's handler to
        /// DeviceApi_OpenDevice, and the field keeps that delegate alive until the device is closed.
        /// </summary>
        public event SDK.Device_SDK.LPFN_FW_UPDATE_PROGRESS _lpfnDeviceDataProc;

        /// <summary>
        /// Win32 message and window-lookup imports; SetLastError lets Marshal.GetLastWin32Error
        /// report why a call failed.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern bool SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);
        [DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern bool SendMessage(IntPtr hWnd, int Msg, uint wParam, uint lParam);
        [DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern bool SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);
        [DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern bool PostMessage(IntPtr hWnd, int Msg, int wParam, int lParam);
        [DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern bool PostMessage(IntPtr hWnd, int Msg, uint wParam, uint lParam);
        [DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern bool PostMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);
        [DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);
        [DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern int RegisterWindowMessage(string lpString);

        /// <summary>
        /// Set only by OnInitialize; every other handler that reads the device ID, name or test
        /// flag dereferences it, so calling one of them first throws a NullReferenceException.
        /// </summary>
        public DeviceUILibrary.DeviceCLS mDeviceCLS;
        public MacroUI.MacroAPI.MACRO_DATA_EX MACRO_DATA;

        /// <summary>
        /// Longest display name in characters; OnInitialize keeps this many characters and appends
        /// "..." to anything longer.
        /// </summary>
        int m_iAbbr_DeviceName = 30;
        /// <summary>
        /// The name as OnInitialize cut it, which InitName shows.
        /// </summary>
        string m_strAbbr_DeviceName = string.Empty;

        public string ConfigReadDe_SupportVersion = string.Empty;
        public string ConfigReadDe_Version = string.Empty;
        public string fw_update_elapsed_time = string.Empty;
        public string ConfigReadDePath = string.Empty;
        public DataTable table = null;

        bool bFlag = false;
        public string DeviceReadVersion = string.Empty;

        /// <summary>
        /// Firmware version stored by ShowFirmwareVersion and compared by Check against the MyXml
        /// range.
        /// </summary>
        int DeviceVer;

        /// <summary>
        /// settingColorGrid checks the entry whose index arrives in a device report, so the list
        /// needs more entries than the largest index the device sends.
        /// </summary>
        public List<RadioButton> LabelsList = new List<RadioButton>();
        public List<RadioButton> KeyFunctionList = new List<RadioButton>(); //key function mapping list;

        /// <summary>
        /// unCheck clears every entry here except the one passed in.
        /// </summary>
        public List<RadioButton> radiosAll = new List<RadioButton>();

        ObservableCollection<ProfileName> ProfileList;
        ObservableCollection<ProfileNameEditClass> profileNameEdit = new ObservableCollection<ProfileNameEditClass>();
        /// <summary>
        /// Filled by G_Loaded from the CheckBoxes of the grid named "g"; radiosBrightness takes
        /// those of any other grid that handler receives.
        /// </summary>
        private List<CheckBox> radiosSpeed = new List<CheckBox>();
        private List<CheckBox> radiosBrightness = new List<CheckBox>();
        private int backCode = -1;
        bool updateEnd;
        /// <summary>
        /// Device-path fragment chosen by rdo_648_Checked; btnDIYReset_Click does nothing while it
        /// is empty, and linkUpdateFW_Click uses a local of the same name taken from DEVICE_ID
        /// instead.
        /// </summary>
        private string device_path = "";
        public Device()
        {
            InitializeComponent();
            // The labels for the two layout choices and the reset button come from the localized
            // string table, not from the markup.
            rdo_648_US.Content = Internationalization.FindString("Utility.FW.UpResetUS");
            rdo_648_UK.Content = Internationalization.FindString("Utility.FW.UpResetUK");
            btnDIYReset.Content = Internationalization.FindString("Utility.FW.UpResetBtn");
        }

        public void UncheckAllKeys()
        {
            for (int i = 0; i < KeySettingList.Count; i++)
            {
                KeySettingList[i].IsChecked = false;
            }
        }

        /// <summary>
        /// Compares by reference, so a radio that is not in radiosAll leaves every entry unchecked.
        /// </summary>
        private void unCheck(RadioButton radio)
        {
            foreach (RadioButton tmp in radiosAll)
            {
                if (tmp != radio)
                    tmp.IsChecked = false;
            }
        }


        private void MainWindow_DpiChanged(object sender, DpiChangedEventArgs e)
        {
            var dpiScaleX = e.NewDpi.DpiScaleX;
          
        }

        public void OnCopyData(DeviceUILibrary.COPYDATASTRUCT stuCopyData, IntPtr lParam)
        {
            string txt = string.Empty;
       
            try
            {
                // The cbData bytes at lpData (none without a payload) are placed after a header of
                // twice the marshalled struct size and decoded as UTF-16.
                int cbHdr = System.Runtime.InteropServices.Marshal.SizeOf(stuCopyData) * 2;
                int length = cbHdr + stuCopyData.cbData;
                byte[] pDataRaw = new byte[length];
                if (stuCopyData.cbData > 0)
                    Marshal.Copy(stuCopyData.lpData, pDataRaw, cbHdr, stuCopyData.cbData);

                // Skipping the header and taking length minus cbHdr bytes yields exactly the
                // cbData copied bytes, so an empty payload decodes to an empty string.
                txt = Encoding.Unicode.GetString(pDataRaw.Skip(cbHdr).Take(length - cbHdr).ToArray());

                int iMsgCode = (int)stuCopyData.dwData;
                // Only the diagnostic mode uses the decoded text, showing it in a message box with
                // the raw struct fields.
                if (mDeviceCLS.TestDeviceUIFlag)
                {
                    System.Windows.MessageBox.Show("消息处理通知：" + stuCopyData.ToString()
                        + "\ndwData：" + stuCopyData.dwData.ToString()
                        + "\ncbData：" + stuCopyData.cbData.ToString()
                        + "\nlpData：" + stuCopyData.lpData
                        + "\nstrMsgContent：" + txt);
                }


            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public bool OnInitialize(object objJson, string strTheme, string strLanguage)
        {
            // The host passes its device descriptor as an object; anything other than a DeviceCLS
            // fails this cast with an InvalidCastException.
            mDeviceCLS = (DeviceUILibrary.DeviceCLS)objJson;
            bool bResult = false;
            string strAbbr_Device = string.Empty;
            try
            {
                #region  初始化配置

                if (mDeviceCLS.ConnectModel == DeviceUILibrary.Enum_ConnectModel.Driver.ToString())
                {
                }
                else if (mDeviceCLS.ConnectModel == DeviceUILibrary.Enum_ConnectModel.Dongle.ToString())
                {
                    // DongleFlag is static, so clearing it for a dongle-connected device affects
                    // every panel that reads it.
                    DeviceUILibrary.DeviceCLS.DongleFlag = false;
                }
                #endregion

                // In diagnostic mode the tooltip carries a tagged status text, otherwise just the
                // device name; the tooltip itself is never cut.
                if (mDeviceCLS.TestDeviceUIFlag)
                {
                    strAbbr_Device = "[v3.4] " + mDeviceCLS.DEVICE_NAME + "：完成初始化处理";
                    txbDeviceUI.ToolTip = strAbbr_Device;
                }
                else
                {
                    strAbbr_Device = mDeviceCLS.DEVICE_NAME;
                    txbDeviceUI.ToolTip = strAbbr_Device;
                }

                // Only a string over 30 characters is cut, and a short one is replaced by the
                // plain name. A 40-character name becomes its first 30 characters plus "...", 33
                // in all. In diagnostic mode a 10-character name makes a 25-character tagged text
                // and shows plainly, but a 16-character one makes 31, so the label shows the first
                // 30 characters of the tagged text.
                if (strAbbr_Device.Length <= m_iAbbr_DeviceName)
                {
                    strAbbr_Device = mDeviceCLS.DEVICE_NAME;
                }
                else
                {
                    strAbbr_Device = strAbbr_Device.Substring(0, m_iAbbr_DeviceName) + "...";
                }
                m_strAbbr_DeviceName = strAbbr_Device;

                // The method returns true or rethrows; it never returns false.
                bResult = true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return bResult;

        }


        public void OnExit()
        {
            try
            {
                // Removing a handler that was never added is a no-op, so calling this after the
                // panel was hidden leaves the event unchanged. The device is closed first, so
                // native code no longer holds the delegate when it is removed.
                SDK.Device_SDK.DeviceApi_CloseDevice(new StringBuilder(mDeviceCLS.DEVICE_ID));
                _lpfnDeviceDataProc -= Device__lpfnDeviceDataProc;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        public void OnUpdateData(string strContext)
        {
            try
            {
                // Only the diagnostic mode reacts, by showing the pushed text.
                if (mDeviceCLS.TestDeviceUIFlag)
                {
                    System.Windows.MessageBox.Show(mDeviceCLS.DEVICE_NAME + "：重新刷新 UI 上的数据 (应用到所有设备)\n更新内容：" + strContext);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        private void Device__lpfnDeviceDataProc([MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszDevicePath, UInt32 _dwCode, IntPtr _lpcbData, UInt32 _dwDataBytes)
        {
            // The native buffer is copied into a managed array first, so the UI-thread lambda
            // below reads the copy rather than the unmanaged pointer.
            int iSendLength = (int)_dwDataBytes;
            byte[] sendDataRaw = new byte[iSendLength];
            // 在托管代码中分配空间以保存 unsigned_char 
            Marshal.Copy(_lpcbData, sendDataRaw, 0, iSendLength);

            #region 
            // Dispatcher.Invoke is synchronous: the calling thread waits until the UI thread has
            // run the switch, and an exception raised there comes back to that thread.
            this.Dispatcher.Invoke(new System.Action(() =>
            {
                // Byte 1 holds the report code, and code 0x95 checks the LabelsList entry named by
                // byte 3. Such a report therefore needs at least four bytes, and a report under
                // two bytes throws before any code is read.
                switch (sendDataRaw[1])
                {
                    case 0x95:
                        settingColorGrid(sendDataRaw[3]);
                        break;
                }
            }));
            #endregion
        }


        public bool OnDeviceArrival(string strDevicePath)
        {
            try
            {
                // Order matters here: Init stores the firmware version that Check compares, and
                // InitName shows the name OnInitialize cut.
                Init();
                InitName();
                Check();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return bFlag;
        }

        public void Check()
        {
            // The badge is hidden first, so a later arrival with current firmware clears it.
            imgUpdateLogo.Visibility = System.Windows.Visibility.Hidden;

            // Only the exact text "True" enables the check; any other value or casing leaves the
            // badge hidden.
            string sFWProgram = Config_Common.Get_KeyValue("FWProgram");

            if (sFWProgram == "True")
            {
                MyXml.ReadXml(mDeviceCLS.DEVICE_ID);
                // The range is half-open. With a supported minimum of 100 and a latest version of
                // 105, a device at 103 shows the badge, one at 105 is current, and one at 99 is
                // below the supported minimum.
                if (DeviceVer >= MyXml.int_support_ver && DeviceVer < MyXml.int_version)
                {
                    imgUpdateLogo.Visibility = System.Windows.Visibility.Visible;
                }
            }
        }


        private void Init()
        {
            ShowFirmwareVersion();
        }

        /// <summary>
        /// Only stores the version in DeviceVer; no control is updated here.
        /// </summary>
        public void ShowFirmwareVersion()
        {
            DeviceVer = SDK.Device_SDK.GetFirmwareVersion(mDeviceCLS.DEVICE_ID);
        }

        /// <summary>
        /// Swaps the fixed onboard profile name for its localized text; any other name comes back
        /// unchanged.
        /// </summary>
        private static string FindOnBoard(string CurrentPro)
        {
            if (CurrentPro == "板载配置")
            {
                CurrentPro = Internationalization.FindString("Utility.Profile.Onboard");
            }

            return CurrentPro;
        }

        public void settingColorGrid(int index)
        {
            // Throws ArgumentOutOfRangeException when index is not below LabelsList.Count.
            LabelsList[index].IsChecked = true;
        }


        private void InitName()
        {
            txbDeviceUI.Text = m_strAbbr_DeviceName;


        }

        public bool OnDeviceRemoved(string strDevicePath)
        {
            bool bResult = false;
            try
            {
                // Closes the channel but leaves this panel's handler on its event.
                SDK.Device_SDK.DeviceApi_CloseDevice(new StringBuilder(mDeviceCLS.DEVICE_ID));
                // Like OnInitialize, this returns true or rethrows.
                bResult = true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return bResult;
        }

        public void OnShow(bool bShow, string strContext)
        {
            try
            {
                // Only strContext decides what happens; bShow is not read, and any context other
                // than the two fixed texts does nothing.
                if (strContext == "隐藏设备UI")
                {
                    // On hide, the device is closed before the handler is removed, the reverse of
                    // the show order below.
                    SDK.Device_SDK.DeviceApi_CloseDevice(new StringBuilder(mDeviceCLS.DEVICE_ID));
                    _lpfnDeviceDataProc -= Device__lpfnDeviceDataProc;

                }

                if (strContext == "显示设备UI")
                {
                    // The handler is added before opening, so the delegate given to native code
                    // already includes it. Showing twice without a hide in between adds it twice,
                    // and each report is then handled twice.
                    _lpfnDeviceDataProc += Device__lpfnDeviceDataProc;
                    SDK.Device_SDK.DeviceApi_OpenDevice(new StringBuilder(mDeviceCLS.DEVICE_ID), _lpfnDeviceDataProc);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// Theme, language and macro changes only show a message box in diagnostic mode; nothing
        /// else in the panel changes.
        /// </summary>
        public void OnThemeChanged(string strNewTheme)
        {
            try
            {
                if (mDeviceCLS.TestDeviceUIFlag)
                {
                    System.Windows.MessageBox.Show(mDeviceCLS.DEVICE_NAME + "：UI风格切换的处理。\n切换的新风格：" + strNewTheme);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void OnLanguageChanged(string strNewLanguage)
        {
            try
            {
                if (mDeviceCLS.TestDeviceUIFlag)
                {
                    System.Windows.MessageBox.Show(mDeviceCLS.DEVICE_NAME + "：UI语言切换的处理。\n切换的新语言：" + strNewLanguage);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void OnMacroChanged(string strMacro)
        {
            try
            {
                if (mDeviceCLS.TestDeviceUIFlag)
                {
                    System.Windows.MessageBox.Show(mDeviceCLS.DEVICE_NAME + "：Macro修改变更的处理。\nMacro内容：" + strMacro);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        private void linkUpdateFW_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // wired is fixed at false, so extra is always "wireless".
                bool wired = false;
                string deviceName = mDeviceCLS.DEVICE_NAME;
                string device_path = mDeviceCLS.DEVICE_ID;
                // Embedded NUL characters are removed so the path goes onto the command line as
                // plain text.
                device_path = device_path.Replace("\0", "");
                // Quotes are stripped, and the name is wrapped in quotes only if it has a space,
                // so the tool reads a multi-word name as one argument; for example, My Board is
                // passed as "My Board".
                deviceName = deviceName.Replace("\"", "");
                if (deviceName.Contains(" "))
                {
                    deviceName = "\"" + deviceName + "\"";
                }
                // The updater is taken from the POC_KMP folder under the application's base
                // directory and is started with that folder as its working directory.
                string path = System.AppDomain.CurrentDomain.BaseDirectory + "\\POC_KMP";
                // runPath is this host's executable path with its file name swapped for another
                // executable in the same folder, passed as the RunPath argument.
                string runPath = "\"" + System.Windows.Forms.Application.ExecutablePath.Replace("LANLAFEN GEAR.exe", "GamingUtility.exe");
                // Example command: device="My Board", device_path set to the ID, extra=wireless,
                // time from MyXml.int_elapsed_time, pair=1, and RunPath as built above.
                string strCommand = String.Format("device={0} device_path={1} extra={2} time={3} pair={4} RunPath={5}", deviceName, device_path, (wired ? "wired" : "wireless"), MyXml.int_elapsed_time, "1", runPath);
                Process proc = new Process();
                ProcessStartInfo info = new ProcessStartInfo(path + "\\DeviceUpdate.exe", strCommand);
                proc.StartInfo = info;
                proc.StartInfo.UseShellExecute = true;
                proc.StartInfo.WorkingDirectory = path;
                proc.Start();
                // Dispose releases only this Process object; the started updater keeps running.
                proc.Dispose();
            }
            catch (Exception ex)
            {
                // Any failure, including a missing updater, ends in this message box and is not
                // rethrown.
                MessageBox.Show("调用DeviceUpdate.exe失败");
            }
        }

        private void Thumb_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {

        }


        private void Macro_control_Macro_Data_Event(int MacroId)
        {
            // Shows the macro id in a message box and does nothing more.
            MessageBox.Show("add:" + MacroId);
        }


        private void Macro_control_macroGetData_Event(JObject Info, JArray Data)
        {


        }




        /// <summary>
        /// For the current trigger layer, each loop takes the first entry's distance as its
        /// reference and counts the entries equal to it: make distances first, then break
        /// distances. An empty table skips both loops, and cbCurrentTriggerLayer must be a valid
        /// index into RapidTriggerTable.
        /// </summary>
        public void InitDistance()
        {
            Int16 ivalue = 0;

            int count = 0;
            for (int i = 0; i < mPROFILE_TYPE.RapidTriggerTable[mPROFILE_TYPE.cbCurrentTriggerLayer].RapidTriggerTable.Length; i++)
            {
                if (count == 0)
                {
                    ivalue = Convert.ToInt16(mPROFILE_TYPE.RapidTriggerTable[mPROFILE_TYPE.cbCurrentTriggerLayer].RapidTriggerTable[i].cbMakeDistance);
                }

                if (count >= 0)
                {
                    if (Convert.ToInt16(mPROFILE_TYPE.RapidTriggerTable[mPROFILE_TYPE.cbCurrentTriggerLayer].RapidTriggerTable[i].cbMakeDistance) == ivalue)
                    {
                        count++;
                    }
                }
            }

            ivalue = 0;

            count = 0;
            for (int i = 0; i < mPROFILE_TYPE.RapidTriggerTable[mPROFILE_TYPE.cbCurrentTriggerLayer].RapidTriggerTable.Length; i++)
            {
                if (count == 0)
                {
                    ivalue = Convert.ToInt16(mPROFILE_TYPE.RapidTriggerTable[mPROFILE_TYPE.cbCurrentTriggerLayer].RapidTriggerTable[i].cbBreakDistance);
                }

                if (count >= 0)
                {
                    if (Convert.ToInt16(mPROFILE_TYPE.RapidTriggerTable[mPROFILE_TYPE.cbCurrentTriggerLayer].RapidTriggerTable[i].cbBreakDistance) == ivalue)
                    {
                        count++;
                    }
                }
            }
        }


        public void InitControl()
        {

            string sFWProgram = Config_Common.Get_KeyValue("FWProgram");

            // lbShow, which starts the same updater as linkUpdateFW_Click, is visible only when
            // FWProgram is exactly "True"; Hidden keeps its layout space.
            if (sFWProgram == "True")
            {
                lbShow.Visibility = Visibility.Visible;
            }
            else
            {
                lbShow.Visibility = Visibility.Hidden;
            }
        }
        private void ucDeviceUI_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {

                InitControl();
                // The handler is attached to the application's main window, not to this control;
                // it is removed first so a reload does not add it again.
                System.Windows.Application.Current.MainWindow.DpiChanged -= MainWindow_DpiChanged;
                System.Windows.Application.Current.MainWindow.DpiChanged += MainWindow_DpiChanged;
            }
            catch (Exception ex)
            {
                // Load errors are shown rather than rethrown, so the control still appears.
                System.Windows.MessageBox.Show("LoadMap:" + ex.ToString());
            }
        }

        private void G_Loaded(object sender, RoutedEventArgs e)
        {
            // One handler serves both grids: the grid named "g" feeds radiosSpeed and any other
            // grid feeds radiosBrightness. A sender that is not a Grid throws a
            // NullReferenceException.
            if ((sender as Grid).Name == "g")
            {
                // The list is cleared first because Loaded can fire again when the control
                // re-enters the visual tree, which would otherwise duplicate entries; only direct
                // CheckBox children are taken.
                radiosSpeed.Clear();
                foreach (object o in (sender as Grid).Children)
                {
                    if (o is CheckBox)
                    {
                        CheckBox c = o as CheckBox;
                        radiosSpeed.Add(c);
                    }
                }
            }
            else
            {
                radiosBrightness.Clear();
                foreach (object o in (sender as Grid).Children)
                {
                    if (o is CheckBox)
                    {
                        CheckBox c = o as CheckBox;
                        radiosBrightness.Add(c);
                    }
                }
            }


        }

        private void btnLightReset_Click(object sender, RoutedEventArgs e)
        {
            // All_RestoreFactory comes from the static import of Device_SDK; after a successful
            // light reset, the UI thread pauses for half a second.
            if (All_RestoreFactory(mDeviceCLS.DEVICE_ID, AREA_LIGHT))
            {
                System.Threading.Thread.Sleep(500);
            }
        }

        private void btnDIYReset_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Nothing happens until a layout radio has set device_path.
                if (device_path == "" || device_path.Length < 1)
                {
                    return;
                }
                // Unlike linkUpdateFW_Click, the device_path sent here is the layout fragment from
                // the radio, not DEVICE_ID.
                bool wired = false;
                string deviceName = mDeviceCLS.DEVICE_NAME;
                string deviceUpdateStr = System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                // The tool is looked up under the machine-wide application data folder, else in the
                // host folder's Tools.
                string path = string.Format("{0}\\Lanlafen\\GamingUtility\\{1}", deviceUpdateStr, "Tools\\DeviceUpdate.exe");
                
                deviceName = deviceName.Replace("\"", "");
                if (deviceName.Contains(" "))
                {
                    deviceName = "\"" + deviceName + "\"";
                }

                string runPath = "\"" + System.Windows.Forms.Application.ExecutablePath.Replace("LANLAFEN GEAR.exe", "GamingUtility.exe");

                string strCommand = String.Format("device={0} device_path={1} extra={2} time={3} pair={4} RunPath={5}",
                    deviceName,
                    device_path,
                    (wired ? "wired" : "wireless"),
                    MyXml.int_elapsed_time, "1",
                    runPath
                    );

                // Only the first location is checked. The fallback is started without a check, so
                // a missing file fails in Start and reaches the catch below.
                if (File.Exists(path))
                {
                    Process proc = new Process();
                    ProcessStartInfo info = new ProcessStartInfo(path, strCommand);
                    proc.StartInfo = info;
                    proc.StartInfo.UseShellExecute = true;
                    proc.StartInfo.WorkingDirectory = Path.GetDirectoryName(path);
                    // OnExit closes the device channel and removes the handler before the updater
                    // starts; if it throws, the catch shows the failure and no updater runs.
                    OnExit();
                    proc.Start();
                    proc.Dispose();
                }
                else
                {
                    path = AppDomain.CurrentDomain.BaseDirectory + "Tools\\DeviceUpdate.exe";

                    Process proc = new Process();
                    ProcessStartInfo info = new ProcessStartInfo(path, strCommand);
                    proc.StartInfo = info;
                    proc.StartInfo.UseShellExecute = true;
                    proc.StartInfo.WorkingDirectory = Path.GetDirectoryName(path);
                    OnExit();
                    proc.Start();
                    proc.Dispose();
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show("调用DeviceUpdate.exe失败");
            }
        }

        private void lbShow_Click(object sender, RoutedEventArgs e)
        {
            // Reuses linkUpdateFW_Click, so the link and this label start the same updater.
            linkUpdateFW_Click(sender, e);



        }

        private void comPofile_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Runs in the tunneling preview phase, before the combo box's own key handling, so
            // keyboard input never reaches it.
            e.Handled = true;//禁止使用键盘操作

        }


        private void rdo_648_Checked(object sender, RoutedEventArgs e)
        {
            if (sender != null)
            {
                RadioButton btn = (RadioButton)sender;
                // A name containing "US" wins over "UK", and any other name leaves device_path
                // unchanged; btnDIYReset_Click passes the chosen fragment on to the updater.
                if (btn.Name.Contains("US"))
                {
                    device_path = "vid_3367&pid_5026&mi_02";
                }
                else if (btn.Name.Contains("UK"))
                {
                    device_path = "vid_3367&pid_5025&mi_02";
                }
            }
            return;
        }
    }
}
