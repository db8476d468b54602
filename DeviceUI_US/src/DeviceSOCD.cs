/*
 * A partial WPF device page that implements the IDeviceAction callbacks a host program calls. It
 * shows SOCD key pairs, rapid-trigger distances, key functions and lighting state, and it writes
 * SOCD pairs and the profile selection to the connected device through Device_SDK. OnShow opens
 * the device and subscribes Device__lpfnDeviceDataProc for native notifications, while OnExit,
 * OnShow with the hide context and OnDeviceRemoved close it; OnDeviceArrival loads the profile
 * list, firmware version and update badge. Each notification is copied into a byte array on the UI
 * thread and routed by its second byte to SOCD, lighting or profile reloads. mPROFILE_TYPE holds
 * the loaded profile: SwitchProfile replaces it and the Init methods read it to rebuild the
 * controls, so SwitchProfile must run before them, and the field bFlag decides whether a profile
 * combo selection is sent to the device.
 */
using DeviceUILibrary;
using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using UNI.AppCommon5;
using DeviceUI.SDK;
using System.Windows.Media;

namespace DeviceUI
{
    /// <summary>
    /// DeviceSOCD.xaml 的互動邏輯
    /// </summary>
    public partial class DeviceSOCD : IDeviceAction
    {

        /// <summary>
        /// Reloads the SOCD settings from the device and redraws the SOCD controls. An empty struct
        /// is serialized only to get a buffer of the right size; DeviceApi_GetKeyCollaboration
        /// fills that buffer, and ByteToStruct turns it back into the struct stored in
        /// mPROFILE_TYPE.cbSocdMode. Runs from the notification handler.
        /// </summary>
        private void GetSOCD()
        {
            DeviceApi_KeyCollaboration_Case.GAMING_SOCD_XUN_JIE_MODE_DATA MODE_Object = new DeviceApi_KeyCollaboration_Case.GAMING_SOCD_XUN_JIE_MODE_DATA();
            byte[] gamingsocd = kmp_SDK.StructToBytes(MODE_Object);
            // The buffer length travels as a single byte, so it matches the buffer only while
            // StructToBytes yields at most 255 bytes; a 260-byte buffer would be described as 4.
            byte[] objLength = { (byte)gamingsocd.Length };
            Device_SDK.DeviceApi_GetKeyCollaboration(new StringBuilder(mDeviceCLS.DEVICE_ID), gamingsocd, objLength);

            mPROFILE_TYPE.cbSocdMode = (DeviceApi_KeyCollaboration_Case.GAMING_SOCD_XUN_JIE_MODE_DATA)kmp_SDK.ByteToStruct(gamingsocd, typeof(DeviceApi_KeyCollaboration_Case.GAMING_SOCD_XUN_JIE_MODE_DATA));

            // InitSocdFunction reads the cbSocdMode just stored, so it has to run after the
            // assignment above.
            InitSocdFunction();

        }

        /// <summary>
        /// Handles a key checkbox in the assignment list. Checking a key fills the first free slot,
        /// btnSOCD1 and then btnSOCD2, where a Tag of 0 means the slot is free. Once both slots are
        /// filled, every other checkbox is disabled. Unchecking a key frees its slot and re-enables
        /// only checkboxes without a ToolTip, because InitSocdFunction sets a ToolTip to mark keys
        /// that cannot be used here.
        /// </summary>
        private void Ck_Click(object sender, RoutedEventArgs e)
        {
            CheckBox ck_sender = sender as CheckBox;
            if (ck_sender.IsChecked == true)
            {

                // Slots are tried in order, so a newly checked key goes to btnSOCD1 whenever that
                // slot is free, even if btnSOCD2 already holds a key. If both slots are full
                // nothing is stored, though by then the block below has disabled the other
                // checkboxes.
                if (Convert.ToInt16(btnSOCD1.Tag) == 0)
                {
                    btnSOCD1.Tag = ck_sender.Tag;
                    btnSOCD1.Content = ck_sender.Content;
                }
                else if (Convert.ToInt16(btnSOCD2.Tag) == 0)
                {
                    btnSOCD2.Tag = ck_sender.Tag;
                    btnSOCD2.Content = ck_sender.Content;
                }

                // Compares by numeric value because Tag can hold a string from a checkbox or the
                // int 0 from btnsocdedit_Click.
                if (Convert.ToInt16(btnSOCD1.Tag) != 0 && Convert.ToInt16(btnSOCD2.Tag) != 0)
                {
                    // Every checkbox except the two chosen ones is disabled, so the only possible
                    // action is unchecking one of the pair.
                    foreach (CheckBox item in ckSOCDList)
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

                // Tag.ToString() turns both the string "0" and the int 0 into "0", so this agrees
                // with the numeric test above; with both slots filled, editing closes and the
                // confirm button opens.
                if (btnSOCD1.Tag.ToString() != "0" && btnSOCD2.Tag.ToString() != "0")
                {
                    btnsocdedit.IsEnabled = false;
                    btnSocdSetting.IsEnabled = true;
                }
                lb_socdtitle.Text = Internationalization.FindString("Utility.SOCD.Keys");
            }
            else
            {
                // With a slot free again there is no pair to confirm (Confirm would look up a missing key).
                btnSocdSetting.IsEnabled = false;
                // The unchecked key is matched to the slot that holds it; Convert.ToInt16 needs
                // every checkbox Tag to parse as a 16-bit number.
                if (Convert.ToInt16(btnSOCD1.Tag) == Convert.ToInt16(ck_sender.Tag))
                {
                    btnSOCD1.Tag = "0";
                    btnSOCD1.Content = Internationalization.FindString("Utility.SOCD.Assign");
                    foreach (CheckBox item in ckSOCDList)
                    {
                        // Reopening every checkbox without a ToolTip also re-enables the key still
                        // held in the other slot, so it can be unchecked as well; keys
                        // InitSocdFunction marked stay disabled.
                        if (item.ToolTip == null)
                        {
                            item.IsEnabled = true;
                        }
                    }

                }
                else if (Convert.ToInt16(btnSOCD2.Tag) == Convert.ToInt16(ck_sender.Tag))
                {
                    btnSOCD2.Tag = "0";
                    btnSOCD2.Content = Internationalization.FindString("Utility.SOCD.Assign");
                    foreach (CheckBox item in ckSOCDList)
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
        /// Writes the chosen pair to the device. The current cbSocdMode is the base, so fields not
        /// set here keep what GetSOCD or SwitchProfile loaded; cbMode is set to 1 and cbCheckFlag
        /// follows msSOCD. On success the checkboxes lock and editing can be started again; on
        /// failure the controls are left as they were.
        /// </summary>
        private void btnSocdSetting_Click(object sender, RoutedEventArgs e)
        {

            DeviceApi_KeyCollaboration_Case.GAMING_SOCD_XUN_JIE_MODE_DATA MODE_Object = mPROFILE_TYPE.cbSocdMode;
            MODE_Object.SocdXunJieMode.cbCheckFlag = (byte)(msSOCD.IsChecked.Value ? 1 : 0);
            MODE_Object.SocdXunJieMode.cbMode = 1;

            // FindIndex compares Tag references, not values; they match because Ck_Click and
            // InitSocdFunction copy the checkbox's own Tag object into the slot button. The stored
            // value is the key's position in ckSOCDList, e.g. keys at positions 3 and 7 give
            // cbKeyIndex {3, 7}, which InitSocdFunction reads back. A free slot would give -1,
            // which Convert.ToByte rejects with an OverflowException.
            MODE_Object.SocdXunJieMode.cbKeyIndex[0] = Convert.ToByte(ckSOCDList.FindIndex(v => v.Tag == btnSOCD1.Tag));
            MODE_Object.SocdXunJieMode.cbKeyIndex[1] = Convert.ToByte(ckSOCDList.FindIndex(v => v.Tag == btnSOCD2.Tag));

            byte[] gamingsocd = kmp_SDK.StructToBytes(MODE_Object);

            if (Device_SDK.DeviceApi_SetKeyCollaboration(new StringBuilder(mDeviceCLS.DEVICE_ID), gamingsocd, gamingsocd.Length))
            {
                lb_socdtitle.Text = Internationalization.FindString("Utility.SOCD.Tips");
                foreach (CheckBox item in ckSOCDList)
                {
                    item.IsEnabled = false;
                }
                btnsocdedit.IsEnabled = true;
                btnSocdSetting.IsEnabled = false;
            }
            else
            {
                MessageBox.Show("保存失败");
            }


        }

        /// <summary>
        /// Clears every key in KeySettingList; UpdateDistance only reads keys that are checked.
        /// </summary>
        public void UncheckAllKeys()
        {
            for (int i = 0; i < KeySettingList.Count; i++)
            {

                KeySettingList[i].IsChecked = false;

            }
        }
        /// <summary>
        /// Works as a manual radio group: every button in radiosAll except the given one is
        /// unchecked, then the macro list is emptied and the apply-macro selection cleared.
        /// </summary>
        private void unCheck(RadioButton radio)
        {
            foreach (RadioButton rb in radiosAll)
            {
                if (rb == radio) continue;
                else rb.IsChecked = false;
            }
            lb_Macro.ItemsSource = null;
            lb_ApplyMacro.SelectedIndex = -1;
        }

        private void MainWindow_DpiChanged(object sender, DpiChangedEventArgs e)
        {
            double dpiX = e.NewDpi.DpiScaleX;
        }

        #region IDeviceAction 介面實作

        /// <summary>
        /// Handles a WM_COPYDATA message. The cbData payload bytes at lpData are read as UTF-16,
        /// placed after twice the struct size in the array. The text is only shown in test mode.
        /// </summary>
        public void OnCopyData(COPYDATASTRUCT stuCopyData, IntPtr lParam)
        {
            string strMsgContent = string.Empty;


            try
            {
                // 取得 stuCopyData 這個 Structure 大小的兩倍
                int iStuCopyDataSize = Marshal.SizeOf(stuCopyData) * 2;

                // 依據 stuCopyData 的大小取得完整資訊的陣列大小
                int iStuCopyDataFullSize = iStuCopyDataSize + stuCopyData.cbData;
                // Worked size: if Marshal.SizeOf returns 24, the payload is copied to offset 48
                // and a cbData of 10 makes a 58-byte array; the Skip/Take below returns just those
                // 10 bytes, which decode to five UTF-16 characters. With a cbData of 0 nothing is
                // copied and the text is empty.
                byte[] bStuCopyDataInfo = new byte[iStuCopyDataFullSize];

                // 把 COPYDATASTRUCT.lpData 的內容，M存到  bStuCopyDataInfo 這個陣列內
                if (stuCopyData.cbData > 0)
                    Marshal.Copy(stuCopyData.lpData, bStuCopyDataInfo, iStuCopyDataSize, stuCopyData.cbData);

                // 重 bStuCopyDataInfo 陣列內取得配  COPYDATASTRUCT.lpData 的 byte[] 陣列
                // 並且用實用的資料 restore 成 string type
                strMsgContent = System.Text.UnicodeEncoding.Unicode.GetString(bStuCopyDataInfo.Skip(iStuCopyDataSize).Take(iStuCopyDataFullSize - iStuCopyDataSize).ToArray());

                int iDataType = (int)stuCopyData.dwData;

                if (mDeviceCLS.TestDeviceUIFlag == true)
                {
                    MessageBox.Show("消息处理通知：" + stuCopyData.ToString() + "\ndwData：" + stuCopyData.dwData.ToString() + "\ncbData：" + stuCopyData.cbData.ToString() + "\nlpData：" + stuCopyData.lpData + "\nstrMsgContent：" + strMsgContent);
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// Stores the device descriptor and builds the display name. Names longer than
        /// m_iAbbr_DeviceName are cut and given "..."; InitName shows the shortened value.
        /// </summary>
        public bool OnInitialize(object objJson, string strTheme, string strLanguage)
        {
            bool bFlag = false;
            mDeviceCLS = (DeviceCLS)objJson;

            // DongleFlag is static on DeviceCLS, so clearing it here affects every DeviceCLS, not
            // just this device.
            if (mDeviceCLS.ConnectModel == Enum_ConnectModel.Dongle.ToString())
                DeviceCLS.DongleFlag = false;
            string strName = string.Empty;


            try
            {
                if (mDeviceCLS.TestDeviceUIFlag == true)
                {
                    strName = "[v3.4] " + mDeviceCLS.DEVICE_NAME + "：完成初始化处理";

                    txbDeviceUI.ToolTip = strName;
                }
                else
                {
                    strName = mDeviceCLS.DEVICE_NAME;
                    txbDeviceUI.ToolTip = strName;
                }

                // The length test runs on strName, which in test mode carries the prefix. If it
                // fits, the plain DEVICE_NAME is shown without the prefix; if not, the prefixed
                // string is cut. With a limit of 10, "ABCDEFGHIJKL" (12 characters) becomes
                // "ABCDEFGHIJ...", and the full text stays in the ToolTip.
                if (strName.Length <= m_iAbbr_DeviceName)
                {
                    strName = mDeviceCLS.DEVICE_NAME;
                }
                else
                {
                    strName = strName.Substring(0, m_iAbbr_DeviceName) + "...";
                }
                m_strAbbr_DeviceName = strName;

            }
            catch (Exception ex)
            {
                throw ex;
            }

            // Returns true whenever no exception escapes; failures are rethrown, not reported
            // through the return value.
            bFlag = true;
            return bFlag;
        }

        /// <summary>
        /// Closes the device before unsubscribing from notifications, so native code no longer
        /// holds this page's delegate when it is removed.
        /// </summary>
        public void OnExit()
        {
            try
            {
                Device_SDK.DeviceApi_CloseDevice(new StringBuilder(mDeviceCLS.DEVICE_ID));
                _lpfnDeviceDataProc -= Device__lpfnDeviceDataProc;
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// Only acts in test mode, where it shows the pushed context; otherwise the call changes
        /// nothing.
        /// </summary>
        public void OnUpdateData(string strContext)
        {
            try
            {
                if (mDeviceCLS.TestDeviceUIFlag == true)
                {
                    MessageBox.Show(mDeviceCLS.DEVICE_NAME + "：重新刷新 UI 上的数据 (应用到所有设备)\n更新内容：" + strContext);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// 只有當「設備配合專案」沒有實作時，才會執行此方法
        /// </summary>
        /// <returns>回傳 true 代表啟動成功</returns>
        public bool OnDeviceArrival(string strDevicePath)
        {
            try
            {
                // Blocks the calling thread for 500 ms before the device is read. The order
                // matters: Init reaches ShowFirmwareVersion, which sets DeviceVer, and Check
                // compares DeviceVer; InitName shows the name OnInitialize shortened.
                Thread.Sleep(500);
                Init();
                InitName();
                Check();

            }
            catch (Exception ex)
            {
                throw ex;
            }
            // Returns the field bFlag, which InitProfile sets to true before it selects the current
            // profile.
            return bFlag;
        }

        /// <summary>
        /// Sets the firmware-update label from DeviceVer and the versions Function.MyXml reads for
        /// this device, and only an exact "True" for FWProgram enables the check. A device
        /// qualifies when int_support_ver &lt;= DeviceVer &lt; int_version: with 0x100 and 0x105,
        /// DeviceVer 0x103 shows Upgradeable, Tag "1" and the logo, while 0x105 or 0x0FF shows
        /// Newest, Tag "0" and a disabled label.
        /// </summary>
        public void Check()
        {
            // Hidden first, so a badge left from an earlier check disappears unless the upgrade
            // branch shows it again.
            imgUpdateLogo.Visibility = Visibility.Hidden;
            if (Config_Common.Get_KeyValue("FWProgram") == "True")
            {

                Function.MyXml.ReadXml(mDeviceCLS.DEVICE_ID);
                if (DeviceVer >= Function.MyXml.int_support_ver)
                {
                    if (DeviceVer < Function.MyXml.int_version)
                    {
                        imgUpdateLogo.Visibility = Visibility.Visible;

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
            // Kept in a field because Check compares DeviceVer after this method has run.
            DeviceVer = Device_SDK.GetFirmwareVersion(mDeviceCLS.DEVICE_ID);

            // Printed as at least three hex digits, with the first digit as the major part and the
            // next two as the minor part: 0x123 shows "v1.23" and 0x5 shows "v0.05". A value above
            // 0xFFF yields more digits and only the first three are shown, so 0x1234 also shows
            // "v1.23".
            string vID = DeviceVer.ToString("X3");
            txbDeviceVer.Text = string.Format(Internationalization.FindString("Utility.FW.Version"), "v" + vID[0].ToString() + "." + vID[1].ToString() + vID[2].ToString());

        }
        private void InitProfile()
        {
            try
            {
                WinSDK.ConvertXMLToDataSet();
                ShowFirmwareVersion();
                // Clearing the selection first raises SelectionChanged with no item, which
                // comPofile_SelectionChanged ignores.
                comPofile.SelectedIndex = -1;
                ProfileList = Device_SDK.GetProfileName(mDeviceCLS.DEVICE_ID);
                comPofile.ItemsSource = ProfileList;

                string CurrentPro = Device_SDK.GetCurrentProfile(mDeviceCLS.DEVICE_ID);
                CurrentPro = FindOnBoard(CurrentPro);
                // bFlag is raised before the selection below, so that selection goes through
                // comPofile_SelectionChanged, which sets the profile on the device and loads
                // mPROFILE_TYPE. If the name is not in ProfileList, FindIndex gives -1, nothing is
                // selected and no profile is loaded.
                bFlag = true;
                comPofile.SelectedIndex = ProfileList.ToList().FindIndex(v => v.Name == CurrentPro);
            }
            catch (Exception ex)
            {

                // Errors are shown and swallowed, so OnDeviceArrival still goes on to InitName and
                // Check.
                MessageBox.Show(ex.Message);
            }

        }

        /// <summary>
        /// The device reports its onboard profile under one fixed name; that name is swapped for
        /// the localized onboard string before it is compared with ProfileList entries, and any
        /// other name is returned unchanged.
        /// </summary>
        private static string FindOnBoard(string CurrentPro)
        {
            if (CurrentPro == "板载配置")
            {
                CurrentPro = Internationalization.FindString("Utility.Profile.Onboard");
            }

            return CurrentPro;
        }



        /// <summary>
        /// Receives device notifications from native code once OnShow has registered it.
        /// Dispatcher.Invoke runs the body synchronously on the UI thread, so the native caller
        /// waits until the controls are updated, and an exception inside the body comes back here
        /// and is shown in a message box.
        /// </summary>
        public void Device__lpfnDeviceDataProc([MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszDevicePath, UInt32 _dwCode, IntPtr _lpcbData, UInt32 _dwDataBytes)
        {

            try
            {

                this.Dispatcher.Invoke(() =>
                {

                    // A payload shorter than two bytes fails at the switch, and one shorter than
                    // four fails in the cases that read buffer[3]; both end in the outer catch.
                    int size = (int)_dwDataBytes;
                    byte[] buffer = new byte[size];
                    //將指標 IntPtr 的資料封送到 byte[] 陣列
                    Marshal.Copy(_lpcbData, buffer, 0, size);
                    // buffer[1] selects the event and buffer[3] carries its value, which goes to
                    // the effect list, settingColorGrid, settingLightBrightness or
                    // settingLightSpeed. Codes not listed are ignored.
                    switch (buffer[1])
                    {
                        case 0x9c:
                            this.GetSOCD();
                            break;
                        case 0x94:
                            // The device's value is used directly as the combo-box index, so the
                            // item order must follow the device's numbering.
                            comLightEff.SelectedIndex = buffer[3];
                            comLightEff.ScrollIntoView(comLightEff.SelectedItem);
                            break;
                        case 0x95:

                            settingColorGrid(buffer[3]);

                            break;
                        case 0x96:

                            settingLightBrightness(buffer[3]);

                            break;
                        case 0x97:
                            settingLightSpeed(buffer[3]);
                            break;
                        case 0x9e:

                            // Sleeps 200 ms on the UI thread before asking the device for its
                            // current profile.
                            Thread.Sleep(200);

                            // The combo box is first moved to the device's new current profile,
                            // with bFlag off so the selection is not sent back to the device.
                            bFlag = false;
                            comPofile.SelectedIndex = ProfileList.ToList().FindIndex(v => v.Name == FindOnBoard(Device_SDK.GetCurrentProfile(mDeviceCLS.DEVICE_ID)));
                            bFlag = true;

                            // Full reload for this event. SwitchProfile must run first because
                            // every Init step below reads the mPROFILE_TYPE it replaces.
                            // InitLowLatencyMode must run before InitDistance because it sets
                            // cbCurrentTriggerLayer, which indexes the trigger table.
                            SwitchProfile();
                            InitKeyFunction();
                            InitLight();
                            UncheckAllKeys();
                            InitLowLatencyMode();
                            InitDistance();
                            InitRTControl();
                            InitSocdFunction();
                            ResetBtnControl();
                            break;
                        case 0x9f:

                            // Lighter reload: the profile data and the rapid-trigger controls are
                            // refreshed, while the key-function, lighting and SOCD views keep what
                            // they showed.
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
        /// Loads the per-key rapid-trigger values from the device for each checked key, using the
        /// layer LowTime_Flag selects. Each checked key overwrites the sliders, so with keys 2 and
        /// 5 checked they end on key 5's values; each key's Tag keeps its own make distance as the
        /// slider holds it after its range limits.
        /// </summary>
        public void UpdateDistance()
        {
            for (int i = 0; i < KeySettingList.Count; i++)
            {
                if (KeySettingList[i].IsChecked == true)
                {
                    Device_SDK.RAPID_TRIGGER_TRANSLATE_INFO data = Device_SDK.GetKEY_RAPID_TRIGGER_INFO(mDeviceCLS.DEVICE_ID, (byte)i, (bool)LowTime_Flag.IsChecked);
                    cbBreakDistance.Value = data.Data.cbBreakDistance;
                    cbMakeDistance.Value = data.Data.cbMakeDistance;
                    KeySettingList[i].Tag = cbMakeDistance.Value.ToString();
                }
            }
        }

        /// <summary>
        /// Checks the colour label at the index the device sent; an index outside LabelsList
        /// throws, and the notification handler shows the error.
        /// </summary>
        public void settingColorGrid(int index)
        {
            LabelsList[index].IsChecked = true;
        }

        private void InitName()
        {
            txbDeviceUI.Text = m_strAbbr_DeviceName;
        }

        /// <summary>
        /// Closes the device and reports true; the notification handler stays subscribed until
        /// OnShow with the hide context or OnExit removes it.
        /// </summary>
        public bool OnDeviceRemoved(string strDevicePath)
        {
            bool bFlag = false;
            try
            {
                Device_SDK.DeviceApi_CloseDevice(new StringBuilder(mDeviceCLS.DEVICE_ID));
                bFlag = true;
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            return bFlag;
        }

        /// <summary>
        /// 此方法-僅在UI視窗每選取顯示時被呼叫。(重複選取時不會重複呼叫)
        /// 使用時機：記錄UI關閉/顯示之前的工作設定。
        /// </summary>
        /// <param name="bShow">bool型態，true代表UI顯示、false代表隱藏</param>
        /// <param name="strContext">string型態 ， 傳送自主程式的文字內容(不同主程式內容不同，請視您的主程式)</param>
        public void OnShow(bool bShow, string strContext)
        {
            try
            {
                if (bShow == true && strContext == "InitMacro")
                {
                    InitMacro();
                }

                // The hide and show contexts act whatever bShow is. Hide closes the device before
                // unsubscribing, in the same order as OnExit.
                if (strContext == "隐藏设备UI")
                {
                    Device_SDK.DeviceApi_CloseDevice(new StringBuilder(mDeviceCLS.DEVICE_ID));
                    _lpfnDeviceDataProc -= Device__lpfnDeviceDataProc;
                }
                if (strContext == "显示设备UI")
                {
                    // The handler is added before the delegate is passed to DeviceApi_OpenDevice,
                    // so the device gets a delegate that already calls it. A second show without a
                    // hide in between adds the handler again, and each notification then runs it
                    // twice.
                    _lpfnDeviceDataProc += Device__lpfnDeviceDataProc;
                    Device_SDK.DeviceApi_OpenDevice(new StringBuilder(mDeviceCLS.DEVICE_ID), _lpfnDeviceDataProc);
                }
            }
            catch (Exception ex)
            {

                throw ex;
            }
        }

        /// <summary>
        /// APP 主程式進行風格切換時會同時呼叫所有的 DeviceUI 的接口方法
        /// </summary>
        /// <param name="strNewTheme">切換的新風格檔名</param>
        public void OnThemeChanged(string strNewTheme)
        {
            try
            {

                // Like OnLanguageChanged and OnMacroChanged, this only reacts in test mode, by
                // showing what the host sent.
                if (mDeviceCLS.TestDeviceUIFlag == true)
                {
                    MessageBox.Show(mDeviceCLS.DEVICE_NAME + "：UI风格切换的处理。\n切换的新风格：" + strNewTheme);
                }
            }
            catch (Exception ex)
            {

                throw ex;
            }
        }

        /// <summary>
        /// APP 主程式進行語言切換時會同時呼叫所有的 DeviceUI 的接口方法
        /// </summary>
        /// <param name="strNewLanguage">切換的新語言</param>
        public void OnLanguageChanged(string strNewLanguage)
        {
            try
            {

                if (mDeviceCLS.TestDeviceUIFlag == true)
                {
                    MessageBox.Show(mDeviceCLS.DEVICE_NAME + "：UI语言切换的处理。\n切换的新语言：" + strNewLanguage);
                }
            }
            catch (Exception ex)
            {

                throw ex;
            }
        }

        /// <summary>
        /// APP 主程式進行Macro切換時會同時呼叫所有的 DeviceUI 的接口方法
        /// </summary>
        /// <param name="strMacro">Macro XML格式字串</param>
        public void OnMacroChanged(string strMacro)
        {
            try
            {

                if (mDeviceCLS.TestDeviceUIFlag == true)
                {
                    MessageBox.Show(mDeviceCLS.DEVICE_NAME + "：Macro修改变更的处理。\nMacro内容：" + strMacro);
                }
            }
            catch (Exception ex)
            {

                throw ex;
            }
        }



        #endregion


        /// <summary>
        /// Starts DeviceUpdate.exe from the POC_KMP folder under the application directory, passing
        /// the device name, path, connection kind and elapsed time as key=value arguments. The
        /// updater is not awaited; Dispose only releases the process handle and the updater keeps
        /// running. Any failure, such as a missing executable, ends in a message box.
        /// </summary>
        private void linkUpdateFW_Click(object sender, RoutedEventArgs e)
        {

            try
            {
                // Stays false, so the extra argument is always "wireless".
                bool flag_DeviceUpdateVersion = false;
                string strDeviceUpdate_name = mDeviceCLS.DEVICE_NAME;
                // NUL characters are removed before the path is put on the command line.
                string strDevicePath = mDeviceCLS.DEVICE_ID.Replace("\0", "");

                // 處理設備名稱有空白 且 沒 " 符號 的字串
                if (strDeviceUpdate_name.Contains(" ")) strDeviceUpdate_name = "\"" + strDeviceUpdate_name + "\"";

                // DeviceUpdate.exe 的 folder
                string strExeFilePath = AppDomain.CurrentDomain.BaseDirectory + @"\POC_KMP";

                string arg = string.Format("device={0} device_path={1} extra={2} time={3}", strDeviceUpdate_name, strDevicePath, flag_DeviceUpdateVersion ? "wired" : "wireless", fw_update_elapsed_time.ToString(), "1");
                Process p = new Process();
                var proc = new ProcessStartInfo(strExeFilePath + @"\DeviceUpdate.exe", arg);
                p.StartInfo = proc;
                p.StartInfo.UseShellExecute = true;
                p.StartInfo.WorkingDirectory = strExeFilePath;
                p.Start();
                p.Dispose();

            }
            catch (Exception)
            {

                MessageBox.Show("调用DeviceUpdate.exe失败");
            }

        }


        private void Thumb_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {

        }

        /// <summary>
        /// Shows the macro id it receives.
        /// </summary>
        private void Macro_control_Macro_Data_Event(int MacroId)
        {
            MessageBox.Show("add:" + MacroId);
        }

        private void Macro_control_macroGetData_Event(Newtonsoft.Json.Linq.JObject Info, Newtonsoft.Json.Linq.JArray Data)
        {

        }

        /// <summary>
        /// Moves the colour-picker thumb to follow the mouse inside SpRGB and applies the colour
        /// found under it.
        /// </summary>
        private void DragDelta(object sender, DragDeltaEventArgs e)
        {
            var canWidth = thumb1.ActualWidth;
            var canHeight = thumb1.ActualHeight;
            var boxWidth = SpRGB.ActualWidth;
            var boxHeight = SpRGB.ActualHeight;
            var pos = Mouse.GetPosition(SpRGB);
            // Centres the thumb on the pointer, then clamps it between -7 and half a thumb short
            // of the far edge. With a 20×20 thumb in a 200×100 box, a pointer at (250, 40) gives
            // left 240, clamped to 190, and top 30; a pointer at (2, 40) gives left -8, clamped to
            // -7.
            var left = pos.X - thumb1.ActualWidth / 2;
            var top = pos.Y - thumb1.ActualHeight / 2;
            var maxWidth = Math.Max(-7, Math.Min(left, boxWidth - canWidth / 2));
            var maxHeight = Math.Max(-7, Math.Min(top, boxHeight - canHeight / 2));

            Canvas.SetLeft(thumb1, maxWidth);
            Canvas.SetTop(thumb1, maxHeight);

            // Negative positions are sampled at 0, and the sample is taken at the thumb's clamped
            // top-left position, not its centre; in the example above the colour comes from (190,
            // 30) and (0, 30).
            var color = Map.GetPixel((int)(maxWidth < 0 ? 0 : maxWidth), (int)(maxHeight < 0 ? 0 : maxHeight));
            settingColorBar(Color.FromArgb(color.A, color.R, color.G, color.B));
            SetRGBText(color.R, color.G, color.B, false, false);

            var combBoxType = comLightEff.SelectedItem as ListBoxItem;


            if (combBoxType != null && combBoxType.Tag != null)
            {
                // For effects whose item Tag is "1" or "2", the checked colour label is repainted
                // with g_startColor, so a label has to be checked at that point.
                if (combBoxType.Tag.ToString() == "1" || combBoxType.Tag.ToString() == "2")
                {
                    LabelsList.ToList().Find(v => v.IsChecked == true).Background = new SolidColorBrush(g_startColor);
                }
            }

        }

        /// <summary>
        /// Rebuilds the SOCD checkboxes and slot buttons from mPROFILE_TYPE. Checkbox i stands for
        /// KeyTable entry i of the layer selected in list_KeyModel, so ckSOCDList must not be
        /// longer than that table. Every checkbox ends disabled; the two stored keys are only shown
        /// as checked.
        /// </summary>
        public void InitSocdFunction()
        {

            int cnt = 0;
            foreach (CheckBox item in ckSOCDList)
            {
                item.IsChecked = false;
                item.IsEnabled = false;
                item.ToolTip = null;
                // Function index 152 (0x98) is the one InitKeyFunction shows as a macro, and 218
                // the one it labels DKS; such keys get the ToolTip marker that keeps Ck_Click from
                // re-enabling them.
                if (mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[cnt].cbFunctionIndex == 152)
                {
                    item.ToolTip = "1";
                    item.IsEnabled = false;
                }
                else if (mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[cnt].cbFunctionIndex == 218)
                {
                    //DKS
                    item.ToolTip = "1";
                    item.IsEnabled = false;

                }

                cnt++;
            }
            // Stored indices outside the list, such as 0xFF, leave that slot free.
            if (mPROFILE_TYPE.cbSocdMode.SocdXunJieMode.cbKeyIndex[0] < ckSOCDList.Count)
            {
                // Setting IsChecked from code does not raise Click, so Ck_Click does not run and
                // the slot is filled directly. For cbKeyIndex {3, 0xFF}, checkbox 3 is checked and
                // shown in btnSOCD1 while btnSOCD2 stays free.
                ckSOCDList[mPROFILE_TYPE.cbSocdMode.SocdXunJieMode.cbKeyIndex[0]].IsChecked = true;
                btnSOCD1.Content = ckSOCDList[mPROFILE_TYPE.cbSocdMode.SocdXunJieMode.cbKeyIndex[0]].Content;
                // Tag takes the checkbox's Tag, as Ck_Click stores it, so Confirm finds the key.
                btnSOCD1.Tag = ckSOCDList[mPROFILE_TYPE.cbSocdMode.SocdXunJieMode.cbKeyIndex[0]].Tag;
            }
            else
            {
                btnSOCD1.Tag = "0";
                btnSOCD1.Content = Internationalization.FindString("Utility.SOCD.Assign");
            }
            if (mPROFILE_TYPE.cbSocdMode.SocdXunJieMode.cbKeyIndex[1] < ckSOCDList.Count)
            {
                ckSOCDList[mPROFILE_TYPE.cbSocdMode.SocdXunJieMode.cbKeyIndex[1]].IsChecked = true;
                btnSOCD2.Content = ckSOCDList[mPROFILE_TYPE.cbSocdMode.SocdXunJieMode.cbKeyIndex[1]].Content;
                btnSOCD2.Tag = ckSOCDList[mPROFILE_TYPE.cbSocdMode.SocdXunJieMode.cbKeyIndex[1]].Tag;
            }
            else
            {
                btnSOCD2.Tag = "0";
                btnSOCD2.Content = Internationalization.FindString("Utility.SOCD.Assign");
            }
            // Any flag value other than 1 leaves the SOCD switch off.
            msSOCD.IsChecked = mPROFILE_TYPE.cbSocdMode.SocdXunJieMode.cbCheckFlag == 1;

        }
        /// <summary>
        /// Ignored until InitProfile has finished. After the device accepts the switch, the profile
        /// is reloaded, and then every control that reads it.
        /// </summary>
        private void comPofile_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (comPofile.SelectedItem != null && bFlag)
            {

                // If SetCurrentProfile returns false, nothing is reloaded and the combo box still
                // shows the new selection.
                if (Device_SDK.SetCurrentProfile(mDeviceCLS.DEVICE_ID, (comPofile.SelectedItem as ProfileName).Name))
                {
                    try
                    {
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

        /// <summary>
        /// Reads the current trigger layer from the device and ties the low-latency checkbox to it.
        /// On pid_5036 (pid_5035 on UK) with low latency on, both distance sliders move in steps of 4; otherwise
        /// they move in steps of 1.
        /// </summary>
        public void InitLowLatencyMode()
        {

            // Any non-zero layer counts as low latency; the value also stays in mPROFILE_TYPE as
            // the trigger-table index InitDistance uses.
            mPROFILE_TYPE.cbCurrentTriggerLayer = Device_SDK.GetLowLatency(mDeviceCLS.DEVICE_ID);
            LowTime_Flag.IsChecked = mPROFILE_TYPE.cbCurrentTriggerLayer != 0;


            if (mDeviceCLS.DEVICE_ID.Contains("pid_5036") || mDeviceCLS.DEVICE_ID.Contains("pid_5035"))
            {

                if (LowTime_Flag.IsChecked == true)
                {
                    cbMakeDistance.TickFrequency = 4;
                    cbBreakDistance.TickFrequency = 4;
                    cbBreakDistance.LargeChange = 4;
                    cbMakeDistance.LargeChange = 4;
                    cbBreakDistance.SmallChange = 4;
                    cbMakeDistance.SmallChange = 4;
                }
                else
                {
                    cbMakeDistance.TickFrequency = 1;
                    cbBreakDistance.TickFrequency = 1;
                    cbBreakDistance.LargeChange = 1;
                    cbMakeDistance.LargeChange = 1;
                    cbBreakDistance.SmallChange = 1;
                    cbMakeDistance.SmallChange = 1;
                }
            }
            else
            {
                cbMakeDistance.TickFrequency = 1;
                cbBreakDistance.TickFrequency = 1;
                cbBreakDistance.LargeChange = 1;
                cbMakeDistance.LargeChange = 1;
                cbBreakDistance.SmallChange = 1;
                cbMakeDistance.SmallChange = 1;
            }


            cbMakeDistance.UpdateLayout();
            cbBreakDistance.UpdateLayout();
        }

        /// <summary>
        /// Shows the rapid-trigger settings of the current trigger layer, taken only from its first
        /// key entry, KEY_MAGNETISMs[0]. cbCurrentTriggerLayer must be a valid index into
        /// _RapidTriggersTableData, which is why InitLowLatencyMode runs first in the full reload
        /// paths.
        /// </summary>
        public void InitDistance()
        {
            cbRTKey.Value = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[0].cbMakePos;
            cbBreakDistance.Value = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[0].cbBreakDistance;
            cbMakeDistance.Value = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[0].cbMakeDistance;

            ckSetting.IsChecked = false;

            cbRTKey.IsEnabled = true;
            // Position 0 of cbFlag, as getIntegerSomeBit reads it, drives msRTSwitch; the break
            // and make sliders can only be changed while it is on, and cbRTKey stays enabled
            // either way.
            if (kmp_SDK.getIntegerSomeBit(mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[0].cbFlag, 0) == 1)
            {
                msRTSwitch.IsChecked = true;
            }
            else
            {
                msRTSwitch.IsChecked = false;
            }


            cbBreakDistance.IsEnabled = (bool)msRTSwitch.IsChecked;
            cbMakeDistance.IsEnabled = (bool)msRTSwitch.IsChecked;
        }

        /// <summary>
        /// Replaces all of mPROFILE_TYPE, cbSocdMode and cbCurrentTriggerLayer included, with what
        /// GetProfileSOCD returns for the selected name. A ProfileName must be selected; with none,
        /// reading Name throws.
        /// </summary>
        private void SwitchProfile()
        {
            ProfileName item = comPofile.SelectedItem as ProfileName;
            mPROFILE_TYPE = Device_SDK.GetProfileSOCD(mDeviceCLS.DEVICE_ID, item.Name);
        }

        public void GetDefaultRT()
        {
        }


        /// <summary>
        /// Marks each key button whose function in the selected key layer differs from the index in
        /// its Tag. Button i pairs with KeyTable entry i, and every Tag must convert to a byte for
        /// the comparison. Remapped keys can get a highlight brush and a ToolTip naming the new
        /// function; the others keep the plain brush and no ToolTip.
        /// </summary>
        private void InitKeyFunction()
        {

            try
            {

                for (int i = 0; i < KeyFunctionList.Count; i++)
                {
                    // When Applybtn is set, that button keeps its checked state; every other
                    // button is unchecked.
                    if (Applybtn != null)
                    {
                        if (Applybtn != KeyFunctionList[i])
                            KeyFunctionList[i].IsChecked = false;
                    }
                    else KeyFunctionList[i].IsChecked = false;


                    KeyFunctionList[i].ToolTip = null;
                    KeyFunctionList[i].Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#555562"));  //"#555562"
                    if (mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[i].cbFunctionIndex != Convert.ToByte(KeyFunctionList[i].Tag))
                    {

                        // For function index 0x98 the key's function data is read from the device
                        // to show its macro name, and MACRO_DATA keeps the last one read.
                        if (mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[i].cbFunctionIndex == 0x98)
                        {
                            MACRO_DATA = Device_SDK.GetKeyFunction(mDeviceCLS.DEVICE_ID, (byte)list_KeyModel.SelectedIndex, ((byte)i), mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[i].cbFunctionIndex);
                            KeyFunctionList[i].Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#99FDC415"));
                            KeyFunctionList[i].ToolTip = BitCalc.GetStrID(MACRO_DATA.MacroData.Head.chName);
                        }
                        if (mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[i].cbFunctionIndex == 218)
                        {
                            KeyFunctionList[i].Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#99FDC415"));
                            KeyFunctionList[i].ToolTip = "DKS";
                        }
                        string showname = string.Empty;
                        // ToolTip sources are applied in order and later ones overwrite earlier
                        // ones: a FunctionNames entry wins, otherwise a RabKeySetting radio button
                        // whose Tag text equals the index. A key remapped to 218 shows "DKS"
                        // unless one of those has 218. A key with any other index that matches
                        // neither keeps the plain brush and no ToolTip.
                        if (DeviceUI.Function.FunctionClass.FunctionNames.TryGetValue(mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[i].cbFunctionIndex, out showname))
                        {
                            KeyFunctionList[i].Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#99FDC415"));
                            KeyFunctionList[i].ToolTip = DeviceUI.Function.FunctionClass.FunctionNames[mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[i].cbFunctionIndex];
                        }
                        else
                        {
                            RadioButton item = RabKeySetting.ToList().Find(v => v.Tag.ToString() == mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[i].cbFunctionIndex.ToString());
                            if (item != null)
                            {
                                KeyFunctionList[i].Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#99FDC415"));
                                KeyFunctionList[i].ToolTip = item.Content.ToString();
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {

                throw;
            }
        }
    }
}
