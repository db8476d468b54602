/*
 * Implements the device-UI callbacks for one keyboard, wiring host events and native device
 * reports to a WPF panel of profiles, key remaps, lighting, trigger distances and an SOCD key
 * pair. OnInitialize stores the DeviceCLS and a shortened name. OnDeviceArrival then loads the
 * profile list and firmware state. A profile change, whether picked in the combo box or reported
 * by the device, first reloads mPROFILE_TYPE through SwitchProfile and then refreshes each panel
 * from that one shared structure. bFlag decides whether a combo-box selection is also written back
 * to the device. OnShow opens the device with the report callback, and hide, removal and exit
 * close it and detach the callback.
 */
using DeviceUI.Function;
using DeviceUI.SDK;
using DeviceUILibrary;
using Newtonsoft.Json.Linq;
using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using UNI.AppCommon5;

namespace DeviceUI
{
    /////////////////////////////////////////////////////////////////////////////
    // 這邊屬於這個設備自已定義給 UI 使用的程式碼。
    /////////////////////////////////////////////////////////////////////////////
    // 
    // 建議 UI 交談採用事件方式作為交換機制，所以不用理會下列三個參數，
    // 通常，TEST MODE才需要額外的參數傳遞處理。
    //      mDeviceCLS              // Device 層傳進來的 DeviceCLS 介面
    //      MACRO_DATA              // Device 層傳進的 MACRO_DATA (如果重新讀取時，需要指向應該一新氣的 MACRO_DATA)
    //      bFlag
    //
    /////////////////////////////////////////////////////////////////////////////

    public partial class DeviceSOCD_1K : UserControl, IDeviceAction
    {
        /// <summary>
        /// Fills two SOCD slots, btnSOCD1 then btnSOCD2, where a Tag of "0" means empty. Checking a
        /// key puts its Tag and Content into the first empty slot. For example, checking keys
        /// tagged 5 and then 9 gives slot 1 = 5 and slot 2 = 9. Unchecking a key empties whichever
        /// slot holds its Tag. Every Tag involved must convert to Int16.
        /// </summary>
        private void Ck_Click(object sender, RoutedEventArgs e)
        {
            CheckBox Ck = sender as CheckBox;
            if (Ck.IsChecked == true)
            {
                if (Convert.ToInt16(btnSOCD1.Tag) == 0)
                {
                    btnSOCD1.Tag = Ck.Tag;
                    btnSOCD1.Content = Ck.Content;
                }
                else if (Convert.ToInt16(btnSOCD2.Tag) == 0)
                {
                    btnSOCD2.Tag = Ck.Tag;
                    btnSOCD2.Content = Ck.Content;
                }

                // Once both slots are full, every checkbox except the two chosen ones is disabled,
                // so a third key cannot be picked while the pair is complete.
                if (Convert.ToInt16(btnSOCD1.Tag) != 0 && Convert.ToInt16(btnSOCD2.Tag) != 0)
                {
                    foreach (var item in ckSOCDList)
                    {
                        item.IsEnabled = false;

                        if (Convert.ToInt16(btnSOCD1.Tag) == Convert.ToInt16(item.Tag))
                        {
                            item.IsEnabled = true;
                        }

                        if (Convert.ToInt16(btnSOCD2.Tag) == Convert.ToInt16(item.Tag))
                        {
                            item.IsEnabled = true;
                        }
                    }
                }

                if (btnSOCD1.Tag.ToString() != "0" && btnSOCD2.Tag.ToString() != "0")
                {
                    btnsocdedit.IsEnabled = false;
                    btnSocdSetting.IsEnabled = true;
                }
                lb_socdtitle.Text = Internationalization.FindString("Utility.SOCD.Keys");
            }
            else
            {
                // Any uncheck disables the setting button, because the pair is no longer complete.
                btnSocdSetting.IsEnabled = false;
                if (Convert.ToInt16(btnSOCD1.Tag) == Convert.ToInt16(Ck.Tag))
                {
                    btnSOCD1.Tag = "0";
                    btnSOCD1.Content = Internationalization.FindString("Utility.SOCD.Assign");
                    // Only checkboxes without a ToolTip are re-enabled. A key that carries a
                    // ToolTip stays disabled.
                    foreach (var item in ckSOCDList)
                    {
                        if (item.ToolTip == null)
                        {
                            item.IsEnabled = true;
                        }
                    }
                }
                else if (Convert.ToInt16(btnSOCD2.Tag) == Convert.ToInt16(Ck.Tag))
                {
                    btnSOCD2.Tag = "0";
                    btnSOCD2.Content = Internationalization.FindString("Utility.SOCD.Assign");
                    foreach (var item in ckSOCDList)
                    {
                        if (item.ToolTip == null)
                        {
                            item.IsEnabled = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clears the selection on every key button so that no key stays selected across a profile
        /// reload.
        /// </summary>
        public void UncheckAllKeys()
        {
            for (int i = 0; i < KeySettingList.Count; i++)
            {
                KeySettingList[i].IsChecked = false;
            }
        }

        /// <summary>
        /// Acts as a manual radio group over radiosAll: every button except the given one is
        /// cleared, and the macro list and the applied-macro selection are reset.
        /// </summary>
        private void unCheck(RadioButton radio)
        {
            foreach (RadioButton item in radiosAll)
            {
                if (item != radio)
                    item.IsChecked = false;
            }
            lb_Macro.ItemsSource = null;
            lb_ApplyMacro.SelectedIndex = -1;
        }

        private void MainWindow_DpiChanged(object sender, DpiChangedEventArgs e)
        {
            double dpiX = e.NewDpi.DpiScaleX;
        }

        public void OnCopyData(COPYDATASTRUCT stuCopyData, IntPtr lParam)
        {
            string strMsgContent = string.Empty;

            try
            {
                // The cbData bytes at lpData are placed after twice the marshalled struct size in
                // the array (offset 48 for a 24-byte struct) and decoded as UTF-16; with cbData 10
                // that is 5 characters.
                var partialOffset = Marshal.SizeOf(stuCopyData) * 2;
                var headerSize = partialOffset + stuCopyData.cbData;
                var allBytes = new byte[headerSize];
                if (stuCopyData.cbData > 0)
                    Marshal.Copy(stuCopyData.lpData, allBytes, partialOffset, stuCopyData.cbData);
                strMsgContent = Encoding.Unicode.GetString(allBytes.Skip(partialOffset).Take(headerSize - partialOffset).ToArray());

                // dwData is truncated to Int32. The decoded text and number are only displayed, in
                // test mode.
                int myNumber = (Int32)stuCopyData.dwData;

                if (mDeviceCLS.TestDeviceUIFlag == true) // true / false，正式時請設為 false
                {
                    MessageBox.Show("消息处理通知：" + stuCopyData.ToString() + "\n" +
                                    "dwData：" + stuCopyData.dwData.ToString() + "\n" +
                                    "cbData：" + stuCopyData.cbData.ToString() + "\n" +
                                    "lpData：" + stuCopyData.lpData + "\n" +
                                    "strMsgContent：" + strMsgContent);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public bool OnInitialize(object objJson, string strTheme, string strLanguage)
        {
            // The cast sits outside the try block, so an object that is not a DeviceCLS throws
            // InvalidCastException straight to the caller.
            mDeviceCLS = (DeviceCLS)objJson;
            bool bReturn = false;
            string strDeviceName = string.Empty;

            try
            {
                // A dongle connection clears the static DeviceCLS.DongleFlag, which is shared by
                // every DeviceCLS and not only this device.
                if (mDeviceCLS.ConnectModel == Enum_ConnectModel.Dongle.ToString())
                {
                    DeviceCLS.DongleFlag = false;
                }

                if (mDeviceCLS.TestDeviceUIFlag == true) // true / false，正式時請設為 false
                {
                    strDeviceName = string.Format("[v{0}] {1}：完成初始化处理", "3.4", mDeviceCLS.DEVICE_NAME);
                    this.txbDeviceUI.ToolTip = strDeviceName;
                }
                else
                {
                    strDeviceName = mDeviceCLS.DEVICE_NAME;
                    this.txbDeviceUI.ToolTip = strDeviceName;
                }

                // The abbreviation is cut from the tooltip string. With a limit of 10, a normal
                // 12-character name keeps 10 characters plus "...". In test mode the longer
                // decorated string is the one cut, so the label starts with "[v3.4]".
                if (strDeviceName.Length <= m_iAbbr_DeviceName)
                {
                    strDeviceName = mDeviceCLS.DEVICE_NAME;
                }
                else
                {
                    strDeviceName = strDeviceName.Substring(0, m_iAbbr_DeviceName) + "...";
                }
                m_strAbbr_DeviceName = strDeviceName;

                // Reaching this line means success. Failures surface as exceptions rather than as
                // a false result.
                bReturn = true;
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return bReturn;
        }

        public void OnExit()
        {
            try
            {
                // Close the handle, then detach the notice handler, so native code no longer holds
                // it when it is removed. The same pair runs on removal and on hide, matching the
                // open in OnShow.
                Device_SDK.DeviceApi_CloseDevice(new StringBuilder(mDeviceCLS.DEVICE_ID));

                _lpfnDeviceDataProc -= new Device_SDK.LPFN_FW_UPDATE_PROGRESS(Device__lpfnDeviceDataProc);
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
                if (mDeviceCLS.TestDeviceUIFlag == true) // true / false，正式時請設為 false
                {
                    MessageBox.Show(mDeviceCLS.DEVICE_NAME + "：重新刷新 UI 上的数据 (应用到所有设备)\n" + "更新内容：" + strContext);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public bool OnDeviceArrival(string strDevicePath)
        {
            try
            {
                // Waits 500 ms before touching the device. Init must come before Check, because
                // Check compares the DeviceVer that InitProfile stores through
                // ShowFirmwareVersion.
                Thread.Sleep(500);
                InitControl();
                Init();
                InitName();
                Check();
            }
            catch (Exception ex)
            {
                throw ex;
            }

            // bFlag is true only if InitProfile reached the point of selecting the current profile.
            return bFlag;
        }

        /// <summary>
        /// Shows the upgrade logo only when the FWProgram setting is the exact string "True" and
        /// support ver ≤ DeviceVer &lt; version. For example, with DeviceVer 0x105, support 0x100
        /// and version 0x106 the firmware is upgradeable. lbShow.Tag becomes "1" only in that case
        /// and "0" otherwise.
        /// </summary>
        public void Check()
        {
            imgUpdateLogo.Visibility = System.Windows.Visibility.Collapsed;

            if (Config_Common.Get_KeyValue("FWProgram") == "True")
            {
                // Loads the XML entry for this device ID, which fills MyXml's version bounds
                // before the comparisons below.
                MyXml.ReadXml(mDeviceCLS.DEVICE_ID);

                if (DeviceVer >= MyXml.int_support_ver)
                {
                    if (DeviceVer < MyXml.int_version)
                    {
                        imgUpdateLogo.Visibility = System.Windows.Visibility.Visible;
                        lbShow.Content = Internationalization.FindString("Utility.FW.Upgradeable");
                        lbShow.Tag = "1";
                        lbShow.IsEnabled = true;
                    }
                    else
                    {
                        lbShow.Content = Internationalization.FindString("Utility.FW.Newest");
                        lbShow.Tag = "0";
                        lbShow.IsEnabled = false;
                    }
                }
                else
                {
                    lbShow.Content = Internationalization.FindString("Utility.FW.Newest");
                    lbShow.Tag = "0";
                    lbShow.IsEnabled = false;
                }
            }
            else
            {
                lbShow.Content = Internationalization.FindString("Utility.FW.Newest");
                lbShow.Tag = "0";
                lbShow.IsEnabled = false;
            }
        }

        private void Init()
        {
            InitProfile();
        }

        public void ShowFirmwareVersion()
        {
            // Formats the version as at least three hex digits, split as major.minor. For example,
            // 0x123 gives "123" and then "v1.23", and 0x5 pads to "005" and then "v0.05".
            DeviceVer = Device_SDK.GetFirmwareVersion(mDeviceCLS.DEVICE_ID);
            string str = DeviceVer.ToString("X3");
            this.txbDeviceVer.Text = string.Format(Internationalization.FindString("Utility.FW.Version"), $"v{str[0]}.{str[1]}" + $"{str[2]}");
        }

        private void InitProfile()
        {
            try
            {
                // Reads the firmware version first, then fills the profile list, then resolves the
                // device's current profile name.
                WinSDK.ConvertXMLToDataSet();
                ShowFirmwareVersion();
                // Clearing the index before swapping ItemsSource means the final assignment is a
                // real change of selection.
                comPofile.SelectedIndex = -1;
                ProfileList = Device_SDK.GetProfileName(mDeviceCLS.DEVICE_ID);

                this.comPofile.ItemsSource = ProfileList;
                string CurrentPro = Device_SDK.GetCurrentProfile(mDeviceCLS.DEVICE_ID);
                CurrentPro = FindOnBoard(CurrentPro);
                // bFlag is turned on before the index is set, so selecting the current profile
                // here is treated like a user choice: comPofile_SelectionChanged writes it to the
                // device and loads its data. If the name is not found, FindIndex gives -1 and
                // nothing stays selected.
                bFlag = true;
                comPofile.SelectedIndex = (ProfileList.ToList()).FindIndex(v => v.Name == CurrentPro);
            }
            catch (Exception ex)
            {
                // A failure is only displayed. If it happens before bFlag is set, bFlag keeps its
                // previous value.
                MessageBox.Show(ex.Message);
                return;
            }
        }

        /// <summary>
        /// Turns the SDK's fixed onboard-profile name into the localized string, so that the lookup
        /// in ProfileList compares against the localized name. Any other name passes through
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

        private void Device__lpfnDeviceDataProc([MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszDevicePath, uint _dwCode, IntPtr _lpcbData, uint _dwDataBytes)
        {
            try
            {
                // Invoke runs the handler synchronously on the UI thread, because the report
                // arrives from native code. An exception thrown inside, such as from a report too
                // short for the index being read, comes back through Invoke and is shown by the
                // catch block.
                this.Dispatcher.Invoke(() =>
                {
                    int allLength = (int)_dwDataBytes;
                    byte[] byData = new byte[allLength];

                    System.Runtime.InteropServices.Marshal.Copy(_lpcbData, byData, 0, allLength);

                    // Byte 1 of the report selects the action. The cases that read byte 3 need a
                    // report of at least four bytes. Codes not listed here are ignored.
                    switch (byData[1])
                    {
                        case 0x9C:
                            GetSOCD();
                            break;

                        case 0x94:
                            //HID_CMD_SET_LIGHTEFFECT_IDLE 灯光特效改变 (buf[3]:0~9:evenet 10:idle)
                            comLightEff.SelectedIndex = byData[3];
                            comLightEff.ScrollIntoView(comLightEff.SelectedItem);
                            break;

                        // Byte 3 is the index of the color label to check, and it must be within
                        // LabelsList.
                        case 0x95:
                            settingColorGrid(byData[3]);
                            break;

                        case 0x96:
                            settingLightBrightness(byData[3]);
                            break;

                        case 0x97:
                            settingLightSpeed(byData[3]);
                            break;

                        case 0x9E:
                            // This waits 200 ms before reading the new profile. The combo box is
                            // first moved to the device's new current profile, with bFlag off so the
                            // selection is not sent back to the device. SwitchProfile must run next,
                            // because the steps after it read mPROFILE_TYPE.
                            Thread.Sleep(200);
                            bFlag = false;
                            comPofile.SelectedIndex = (ProfileList.ToList()).FindIndex(v => v.Name == FindOnBoard(Device_SDK.GetCurrentProfile(mDeviceCLS.DEVICE_ID)));
                            bFlag = true;
                            SwitchProfile();
                            InitKeyFunction();
                            InitLight();
                            UncheckAllKeys();
                            InitLowLatencyMode();
                            InitDistance();
                            ResetBtnControl();
                            GetSOCD();
                            break;

                        // Reloads the profile and the distance sliders without moving the
                        // combo-box selection, and then rereads the values for whichever keys are
                        // checked.
                        case 0x9F:
                            SwitchProfile();
                            UncheckAllKeys();
                            InitDistance();
                            UpdateDistance();
                            break;
                    }
                });
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// For each checked key, asks the device for its rapid-trigger values on the current
        /// latency layer. If several keys are checked, the sliders end up showing the last one.
        /// Each key's Tag keeps its make distance as text.
        /// </summary>
        public void UpdateDistance()
        {
            for (int i = 0; i < KeySettingList.Count; i++)
            {
                if (KeySettingList[i].IsChecked == true)
                {
                    var cb = Device_SDK.GetKEY_RAPID_TRIGGER_INFO(mDeviceCLS.DEVICE_ID, (byte)i, ckLowTime.IsChecked.Value); ;

                    cbBreakDistance.Value = cb.Data.cbBreakDistance;
                    cbMakeDistance.Value = cb.Data.cbMakeDistance;
                    KeySettingList[i].Tag = cbMakeDistance.Value.ToString();
                }
            }
        }

        /// <summary>
        /// Checks the color label at the given index. An index outside LabelsList throws.
        /// </summary>
        public void settingColorGrid(Int32 index)
        {
            LabelsList[index].IsChecked = true;
        }

        private void InitName()
        {
            this.txbDeviceUI.Text = m_strAbbr_DeviceName;
        }

        /// <summary>
        /// Uses the same close-then-detach pair as OnExit. It returns true when no exception
        /// occurs.
        /// </summary>
        public bool OnDeviceRemoved(string strDevicePath)
        {
            bool bReturn = false;

            try
            {
                Device_SDK.DeviceApi_CloseDevice(new StringBuilder(mDeviceCLS.DEVICE_ID));

                _lpfnDeviceDataProc -= new Device_SDK.LPFN_FW_UPDATE_PROGRESS(Device__lpfnDeviceDataProc);
                bReturn = true;
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return bReturn;
        }

        public void OnShow(bool bShow, string strContext)
        {
            try
            {
                // The macro panel is rebuilt only when showing with the exact context "InitMacro".
                if (bShow == true && strContext == "InitMacro")
                {
                    InitMacro();
                }

                // The context strings are compared exactly. Hide closes the device and detaches
                // the handler; show reattaches and reopens it.
                if (strContext == "隐藏设备UI")
                {
                    Device_SDK.DeviceApi_CloseDevice(new StringBuilder(mDeviceCLS.DEVICE_ID));

                    // Removing a fresh delegate works because delegates compare equal by target
                    // and method, so the instance added in OnShow is the one taken off.
                    _lpfnDeviceDataProc -= new Device_SDK.LPFN_FW_UPDATE_PROGRESS(Device__lpfnDeviceDataProc);
                }

                if (strContext == "显示设备UI")
                {
                    // The handler is attached first so that the delegate passed to
                    // DeviceApi_OpenDevice already includes it.
                    _lpfnDeviceDataProc += new Device_SDK.LPFN_FW_UPDATE_PROGRESS(Device__lpfnDeviceDataProc);

                    Device_SDK.DeviceApi_OpenDevice(new StringBuilder(mDeviceCLS.DEVICE_ID), _lpfnDeviceDataProc);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void OnThemeChanged(string strNewTheme)
        {
            try
            {
                if (mDeviceCLS.TestDeviceUIFlag == true) // true / false，正式時請設為 false
                {
                    MessageBox.Show(mDeviceCLS.DEVICE_NAME + "：UI风格切换的处理。\n" + "切换的新风格：" + strNewTheme);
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
                if (mDeviceCLS.TestDeviceUIFlag == true) // true / false，正式時請設為 false
                {
                    MessageBox.Show(mDeviceCLS.DEVICE_NAME + "：UI语言切换的处理。\n" + "切换的新语言：" + strNewLanguage);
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
                if (mDeviceCLS.TestDeviceUIFlag == true) // true / false，正式時請設為 false
                {
                    MessageBox.Show(mDeviceCLS.DEVICE_NAME + "：Macro修改变更的处理。\n" + "Macro内容：" + strMacro);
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
                bool bUsb = false;
                string deviceName = mDeviceCLS.DEVICE_NAME;
                // NUL characters are removed from the device ID, and a name containing spaces is
                // wrapped in quotes so that it stays one argument on the command line.
                string devicePath = mDeviceCLS.DEVICE_ID.Replace("\0", "");
                if (deviceName.Contains(" "))
                    deviceName = "\"" + deviceName + "\"";

                string fullPath = AppDomain.CurrentDomain.BaseDirectory;
                string pocFolder = fullPath + @"\POC_KMP";
                // bUsb is false here, so extra is always "wireless". The format has four
                // placeholders, so the fifth argument is not used.
                string argv = string.Format("device={0} device_path={1} extra={2} time={3}", deviceName, devicePath, bUsb ? "wired" : "wireless", fw_update_elapsed_time, "1");
                Process process = new Process();
                ProcessStartInfo start = new ProcessStartInfo(pocFolder + @"\DeviceUpdate.exe", argv);
                process.StartInfo = start;
                process.StartInfo.UseShellExecute = true;
                process.StartInfo.WorkingDirectory = pocFolder;
                // Dispose releases only this Process object. The started updater keeps running on
                // its own.
                process.Start();
                process.Dispose();
            }
            catch (Exception)
            {
                // Any failure to start the updater is reported with a fixed message, and the
                // exception details are dropped.
                MessageBox.Show("调用DeviceUpdate.exe失败");
            }
        }

        private void Thumb_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {

        }

        private void Macro_control_Macro_Data_Event(int MacroId)
        {
            MessageBox.Show("add:" + MacroId.ToString());
        }

        private void Macro_control_macroGetData_Event(JObject info, JArray data)
        {
        }

        /// <summary>
        /// Centers the picker thumb on the mouse and clamps it to the range -7 through (canvas size
        /// − half the thumb). For example, a 200-wide canvas and a 14-wide thumb allow left values
        /// from -7 to 193. The clamped position is then sampled from Map, with negative coordinates
        /// raised to 0.
        /// </summary>
        private void DragDelta(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {
            double thumbWidth = thumb1.ActualWidth;
            double thumbHeight = thumb1.ActualHeight;
            double canvasWidth = SpRGB.ActualWidth;
            double canvasHeight = SpRGB.ActualHeight;
            Point mousePosition = Mouse.GetPosition(SpRGB);
            double newLeft = mousePosition.X - thumb1.ActualWidth / 2;
            double newTop = mousePosition.Y - thumb1.ActualHeight / 2;

            double left = Math.Max(-7, Math.Min(newLeft, canvasWidth - thumbWidth / 2));
            double top = Math.Max(-7, Math.Min(newTop, canvasHeight - thumbHeight / 2));
            Canvas.SetLeft(thumb1, left);
            Canvas.SetTop(thumb1, top);

            var Pixel = Map.GetPixel(left < 0 ? 0 : (int)left, top < 0 ? 0 : (int)top);
            Color pixelColor = Color.FromArgb(Pixel.A, Pixel.R, Pixel.G, Pixel.B);
            settingColorBar(pixelColor);
            SetRGBText(Pixel.R, Pixel.G, Pixel.B, false, false);
            ListBoxItem item = this.comLightEff.SelectedItem as ListBoxItem;
            if (item != null && item.Tag != null)
            {
                // For effects whose Tag is "1" or "2", the checked color label is repainted with
                // g_startColor. A label must be checked, or Find returns null and the assignment
                // throws.
                if (item.Tag.ToString() == "1" || item.Tag.ToString() == "2")
                {
                    this.LabelsList.ToList().Find(v => v.IsChecked == true).Background = new SolidColorBrush(g_startColor);
                }
            }
        }

        private void comPofile_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (comPofile.SelectedItem != null)
            {
                // bFlag keeps selection changes from reaching the device until InitProfile has
                // filled the list.
                if (bFlag)
                {
                    //切换Pofile
                    bool flag = Device_SDK.SetCurrentProfile(mDeviceCLS.DEVICE_ID, (comPofile.SelectedItem as ProfileName).Name);
                    // If the device rejects the switch, nothing is reloaded and the UI keeps
                    // showing the previous profile's data.
                    if (!flag)
                    {
                        return ;
                    }
                    try
                    {
                        // SwitchProfile must run first, because every later step reads the
                        // mPROFILE_TYPE it loads. InitLowLatencyMode must also run before
                        // InitDistance, because it sets the layer index that InitDistance reads.
                        SwitchProfile();
                        InitKeyFunction();
                        InitLight();
                        UncheckAllKeys();
                        InitLowLatencyMode();
                        InitDistance();
                        InitSocdFunction();
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("Loadprofile :" + ex.ToString());
                    }
                }
            }
        }

        public void InitLowLatencyMode()
        {
            // The device's low-latency value is stored as the current trigger layer. Any nonzero
            // value therefore both turns on low-latency mode and selects that layer for
            // InitDistance.
            mPROFILE_TYPE.cbCurrentTriggerLayer = Device_SDK.GetLowLatency(mDeviceCLS.DEVICE_ID);
            ckLowTime.IsChecked = mPROFILE_TYPE.cbCurrentTriggerLayer != 0;
            // In low-latency mode the three sliders move in steps of 4 with a minimum of 4.
            // Otherwise they use steps of 1 with a minimum of 1. UpdateLayout applies the new
            // ranges immediately.
            if (ckLowTime.IsChecked == true)
            {
                cbMakeDistance.TickFrequency = 4;
                cbBreakDistance.TickFrequency = 4;
                cbRTKey.TickFrequency = 4;

                cbBreakDistance.LargeChange = 4;
                cbMakeDistance.LargeChange = 4;
                cbRTKey.LargeChange = 4;

                cbBreakDistance.SmallChange = 4;
                cbMakeDistance.SmallChange = 4;
                cbRTKey.SmallChange = 4;

                cbMakeDistance.Minimum = 4;
                cbBreakDistance.Minimum = 4;
                cbRTKey.Minimum = 4;
            }
            else
            {
                cbMakeDistance.TickFrequency = 1;
                cbBreakDistance.TickFrequency = 1;
                cbRTKey.TickFrequency = 1;

                cbBreakDistance.LargeChange = 1;
                cbMakeDistance.LargeChange = 1;
                cbRTKey.LargeChange = 1;

                cbBreakDistance.SmallChange = 1;
                cbMakeDistance.SmallChange = 1;
                cbRTKey.SmallChange = 1;

                cbMakeDistance.Minimum = 1;
                cbBreakDistance.Minimum = 1;
                cbRTKey.Minimum = 1;
            }
            cbMakeDistance.UpdateLayout();
            cbBreakDistance.UpdateLayout();
            cbRTKey.UpdateLayout();
        }

        /// <summary>
        /// Fills the sliders from key 0 of the current trigger layer, and resets the per-key
        /// setting checkbox.
        /// </summary>
        public void InitDistance()
        {
            cbRTKey.Value = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[0].cbMakePos;
            cbBreakDistance.Value = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[0].cbBreakDistance;
            cbMakeDistance.Value = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[0].cbMakeDistance;
            ckSetting.IsChecked = false;
            cbRTKey.IsEnabled = true;

            // Bit 0 of key 0's cbFlag turns on the rapid-trigger switch. The break and make
            // sliders are editable only while that switch is on.
            if ((kmp_SDK.getIntegerSomeBit(mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[0].cbFlag, 0) == 1))
            {
                msRTSwitch.IsChecked = true;
            }
            else
            {
                msRTSwitch.IsChecked = false;
            }

            cbBreakDistance.IsEnabled = msRTSwitch.IsChecked.Value;
            cbMakeDistance.IsEnabled = msRTSwitch.IsChecked.Value;
        }

        /// <summary>
        /// Needs a selected profile: with no selection, item is null and reading its Name throws.
        /// Loads that profile's full data into the shared mPROFILE_TYPE.
        /// </summary>
        private void SwitchProfile()
        {
            ProfileName item = this.comPofile.SelectedItem as ProfileName;
            mPROFILE_TYPE = Device_SDK.GetProfileSOCD(mDeviceCLS.DEVICE_ID, item.Name);

            kmp_SDK.getSizeof(mPROFILE_TYPE);
        }

        /// <summary>
        /// Repaints every key button for the layer selected in list_KeyModel. Each button is reset
        /// to the default background with no tooltip. A key is highlighted only when its function
        /// index differs from the button's own Tag.
        /// </summary>
        private void InitKeyFunction()
        {
            try
            {
                for (int i = 0; i < KeyFunctionList.Count; i++)
                {
                    // Applybtn keeps its checked state, and every other button is unchecked.
                    if (Applybtn != null)
                    {
                        if (Applybtn != KeyFunctionList[i])
                        {
                            KeyFunctionList[i].IsChecked = false;
                        }
                    }
                    else
                    {
                        KeyFunctionList[i].IsChecked = false;
                    }

                    KeyFunctionList[i].ToolTip = null;

                    KeyFunctionList[i].Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#555562"));

                    if (mPROFILE_TYPE.KeyTableFN[this.list_KeyModel.SelectedIndex].KeyTable[i].cbFunctionIndex != Convert.ToByte(KeyFunctionList[i].Tag))
                    {
                        // A function index of 0x98 fetches the key's macro data and uses the macro
                        // name as the tooltip. 0xDA is labelled "DKS". A later match in
                        // FunctionNames or RabKeySetting overwrites these tooltips.
                        if (mPROFILE_TYPE.KeyTableFN[this.list_KeyModel.SelectedIndex].KeyTable[i].cbFunctionIndex == 0x98)
                        {
                            MACRO_DATA = Device_SDK.GetKeyFunction(mDeviceCLS.DEVICE_ID, this.list_KeyModel.SelectedIndex, (byte)i, mPROFILE_TYPE.KeyTableFN[this.list_KeyModel.SelectedIndex].KeyTable[i].cbFunctionIndex);
                            KeyFunctionList[i].Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#99FDC415"));
                            KeyFunctionList[i].ToolTip = BitCalc.GetStrID(MACRO_DATA.MacroData.Head.chName);
                        }

                        if (mPROFILE_TYPE.KeyTableFN[this.list_KeyModel.SelectedIndex].KeyTable[i].cbFunctionIndex == 0xDA)
                        {
                            KeyFunctionList[i].Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#99FDC415"));
                            KeyFunctionList[i].ToolTip = "DKS";
                        }

                        string functionName = string.Empty;
                        if (Function.FunctionClass.FunctionNames.TryGetValue(mPROFILE_TYPE.KeyTableFN[this.list_KeyModel.SelectedIndex].KeyTable[i].cbFunctionIndex, out functionName))
                        {
                            KeyFunctionList[i].Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#99FDC415"));
                            KeyFunctionList[i].ToolTip = Function.FunctionClass.FunctionNames[mPROFILE_TYPE.KeyTableFN[this.list_KeyModel.SelectedIndex].KeyTable[i].cbFunctionIndex];
                        }
                        else
                        {
                            var radio = RabKeySetting.ToList().Find(v => v.Tag.ToString() == mPROFILE_TYPE.KeyTableFN[this.list_KeyModel.SelectedIndex].KeyTable[i].cbFunctionIndex.ToString());
                            if (radio != null)
                            {
                                KeyFunctionList[i].Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#99FDC415"));
                                KeyFunctionList[i].ToolTip = radio.Content.ToString();
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Copies the lighting part of mPROFILE_TYPE into the UI. Label i takes the color of
        /// LedColor[i], which needs at least as many LED colors as labels.
        /// </summary>
        private void InitLight()
        {
            this.ckSwitchLight.IsChecked = mPROFILE_TYPE.LightInfo.cbLightOn == 1;

            for (int i = 0; i < LabelsList.Count; i++)
            {
                LabelsList[i].Background = new SolidColorBrush(Color.FromArgb(255, mPROFILE_TYPE.LightInfo.LedColor[i].cbRed, mPROFILE_TYPE.LightInfo.LedColor[i].cbGreen, mPROFILE_TYPE.LightInfo.LedColor[i].cbBlue));
            }

            // Checks the label whose Tag matches the stored color index. If no label matches, Find
            // returns null and this line throws.
            this.LabelsList.ToList().Find(v => v.Tag.ToString() == mPROFILE_TYPE.LightInfo.cbCurrentledColorIndexe.ToString()).IsChecked = true;

            comLightEff.SelectedIndex = mPROFILE_TYPE.LightInfo.cbLightEffect;
            settingLightBrightness(mPROFILE_TYPE.LightInfo.cbLightBrightness);
            settingLightSpeed(mPROFILE_TYPE.LightInfo.cbLightSpeed);
        }

        /// <summary>
        /// Does the reverse of InitLight: it collects the switch, effect, speed, brightness and
        /// label colors into mPROFILE_TYPE, then sends the whole structure with SettingLight. The
        /// Tags of btnSpeed and btnBrightness must convert to bytes.
        /// </summary>
        private void LightSetting()
        {
            mPROFILE_TYPE.LightInfo.cbLightOn = Convert.ToBoolean(this.ckSwitchLight.IsChecked) ? (byte)1 : (byte)0;
            mPROFILE_TYPE.LightInfo.cbLightEffect = (byte)comLightEff.SelectedIndex;
            mPROFILE_TYPE.LightInfo.cbLightSpeed = Convert.ToByte(this.btnSpeed.Tag);
            mPROFILE_TYPE.LightInfo.cbLightBrightness = Convert.ToByte(this.btnBrightness.Tag);

            var tag = this.LabelsList.ToList().Find(v => v.IsChecked == true).Tag.ToString();
            mPROFILE_TYPE.LightInfo.cbCurrentledColorIndexe = Convert.ToByte(tag);

            for (int i = 0; i < LabelsList.Count; i++)
            {
                // Each label background must be a SolidColorBrush. InitLight and DragDelta only
                // ever assign that brush type.
                SolidColorBrush solidColorBrush = (SolidColorBrush)LabelsList[i].Background;
                mPROFILE_TYPE.LightInfo.LedColor[i].cbRed = solidColorBrush.Color.R;
                mPROFILE_TYPE.LightInfo.LedColor[i].cbGreen = solidColorBrush.Color.G;
                mPROFILE_TYPE.LightInfo.LedColor[i].cbBlue = solidColorBrush.Color.B;
            }

            Device_SDK.SettingLight(mDeviceCLS.DEVICE_ID, mPROFILE_TYPE);
        }
    }
}
