using DeviceUI.Function;
using DeviceUI.SDK;
using DeviceUILibrary;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using static DeviceUI.SDK.DeviceApi_KeyCollaboration_Case;

namespace DeviceUI
{
    /// <summary>
    /// DeviceSOCD_1K.xaml 的互動邏輯
    /// </summary>
    public partial class DeviceSOCD_1K : UserControl, DeviceUILibrary.IDeviceAction
    {
        #region Socd 

        /// <summary>
        /// Socd 获取当前profile
        /// </summary>
        private void GetSOCD()
        {
            byte[] SOCDSend = kmp_SDK.StructToBytes(new GAMING_SOCD_XUN_JIE_MODE_DATA());
            byte[] buf = new byte[1] { (byte)SOCDSend.Length };

            // SOCDSend is read back after this call, so it doubles as the reply buffer; buf
            // carries its length in one byte, which holds only sizes up to 255.
            Device_SDK.DeviceApi_GetKeyCollaboration(new StringBuilder(mDeviceCLS.DEVICE_ID), SOCDSend, buf);
            this.mPROFILE_TYPE.cbSocdMode = (GAMING_SOCD_XUN_JIE_MODE_DATA)(kmp_SDK.ByteToStruct(SOCDSend, typeof(DeviceApi_KeyCollaboration_Case.GAMING_SOCD_XUN_JIE_MODE_DATA)));
            InitSocdFunction();
        }

        /// <summary>
        /// 选定单元格
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Ck_Click(object sender, RoutedEventArgs e)
        {
            CheckBox ck = sender as CheckBox;

            if (ck.IsChecked == true)
            {
                // A Tag of 0 marks a free slot. Tags hold an int 0 after InitSocdFunction and the
                // string "0" after a release here; Convert.ToInt16 and the ToString check below
                // treat both alike.
                if (Convert.ToInt16(btnSOCD1.Tag) == 0)//如果btnSOCD1未设置
                {
                    btnSOCD1.Tag = ck.Tag;
                    btnSOCD1.Content = ck.Content;
                }
                else if (Convert.ToInt16(btnSOCD2.Tag) == 0)//如果btnSOCD2未设置
                {
                    btnSOCD2.Tag = ck.Tag;
                    btnSOCD2.Content = ck.Content;
                }

                //如果2个都设置完毕，除了设定的缓存，都变成不可选

                if (Convert.ToInt16(btnSOCD1.Tag) != 0 && Convert.ToInt16(btnSOCD2.Tag) != 0)
                {
                    // With both slots taken only the two chosen boxes stay enabled, so the only
                    // possible next click releases one of them.
                    foreach (CheckBox v in ckSOCDList)
                    {
                        v.IsEnabled = false;

                        if(Convert.ToInt16(btnSOCD1.Tag) == Convert.ToInt16(v.Tag))
                        {
                            v.IsEnabled = true;
                        }

                        if (Convert.ToInt16(btnSOCD2.Tag) == Convert.ToInt16(v.Tag))
                        {
                            v.IsEnabled = true;
                        }    
                   }
                }

                if(btnSOCD1.Tag.ToString() != "0" && btnSOCD2.Tag.ToString() != "0")
                {
                    btnsocdedit.IsEnabled = false;
                    btnSocdSetting.IsEnabled = true;
                }

                //至少有1个选中

                lb_socdtitle.Text = Internationalization.FindString("Utility.SOCD.Keys");
            }
            else 
            {
                // With a slot free again there is no pair to confirm (Confirm would look up a missing key).
                btnSocdSetting.IsEnabled = false;
                if (Convert.ToInt16(btnSOCD1.Tag) == Convert.ToInt16(ck.Tag))//如果btnSOCD1与当前选中相同
                {
                    btnSOCD1.Tag = "0";
                    btnSOCD1.Content = Internationalization.FindString("Utility.SOCD.Assign");

                    // Boxes with a ToolTip are keys InitSocdFunction marked as bound to function
                    // 0x98 or 0xDA; they stay disabled.
                    foreach(var v in ckSOCDList)
                    {
                        if(v.ToolTip == null)//不是隐藏功能时才置灰处理，隐藏control掉
                        {
                            v.IsEnabled = true;
                        }
                    }
                }
                else if (Convert.ToInt16(btnSOCD2.Tag) == Convert.ToInt16(ck.Tag))//如果btnSOCD2与当前选中相同
                {
                    btnSOCD2.Tag = "0";
                    btnSOCD2.Content = Internationalization.FindString("Utility.SOCD.Assign");

                    foreach (var v in ckSOCDList)
                    {
                        if (v.ToolTip == null)//不是隐藏功能时才置灰处理，隐藏control掉
                        {
                            v.IsEnabled = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 保存声明
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSocdSetting_Click(object sender, RoutedEventArgs e)
        {
            GAMING_SOCD_XUN_JIE_MODE_DATA socd = this.mPROFILE_TYPE.cbSocdMode;
            socd.SocdXunJieMode.cbCheckFlag = msSOCD.IsChecked == true ? (byte)1 : (byte)0;
            // Saving always writes mode 1, whatever mode was read from the device.
            socd.SocdXunJieMode.cbMode = 1;
            // Tags are compared as object references, so this matches only because btnSOCD1.Tag
            // was copied from a checkbox's own Tag. With no match FindIndex returns -1 and
            // Convert.ToByte throws OverflowException.
            socd.SocdXunJieMode.cbKeyIndex[0] = Convert.ToByte(ckSOCDList.FindIndex(new Predicate<CheckBox>(v => v.Tag == btnSOCD1.Tag)));
            socd.SocdXunJieMode.cbKeyIndex[1] = Convert.ToByte(ckSOCDList.FindIndex(new Predicate<CheckBox>(v => v.Tag == btnSOCD2.Tag)));

            byte[] SOCDSend = kmp_SDK.StructToBytes(socd);

            // On success every box is locked and editing starts again from btnsocdedit; on failure
            // the UI keeps its state so the save can be retried.
            if (Device_SDK.DeviceApi_SetKeyCollaboration(new StringBuilder(mDeviceCLS.DEVICE_ID), SOCDSend, SOCDSend.Length))
            {
                lb_socdtitle.Text = Internationalization.FindString("Utility.SOCD.Tips");

                //—套用後，選擇的checkbox需變灰色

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
        #endregion

        #region 低延迟开关
        public void UncheckAllKeys()
        {
            for (int i = 0; i < KeySettingList.Count; i++)
            {
                KeySettingList[i].IsChecked = false;
            }
        }
        #endregion

        #region 灯光单选事件

        /// <summary>
        /// 灯光单選控制顏色設定器
        /// </summary>
        /// <param name="radio"></param>
        private void unCheck(RadioButton radio)
        {
            // The radio buttons are kept exclusive by hand: every other button in radiosAll is
            // cleared.
            foreach (RadioButton radioItem in radiosAll)
            {
                if (radioItem != radio)
                {
                    radioItem.IsChecked = false;
                }
            }
            // Changing the lighting choice also clears the macro list and its selection.
            lb_Macro.ItemsSource = null;
            lb_ApplyMacro.SelectedIndex = -1;
        }
        #endregion

        #region Computer DPI Switch

        private void MainWindow_DpiChanged(object sender, DpiChangedEventArgs e)
        {
            double curDPI = e.NewDpi.DpiScaleX;
        }
        #endregion

        #region 公用方法

        public void OnCopyData(DeviceUILibrary.COPYDATASTRUCT stuCopyData, IntPtr lParam)
        {
            string strMsgContent = string.Empty;

            try
            {
                // Size bytes of zero padding lead the buffer and are skipped again below, so only
                // the cbData payload is decoded. With cbData 10 the last 10 bytes become 5 UTF-16
                // characters; with cbData 0 the text is empty.
                int Size = Marshal.SizeOf(stuCopyData) * 2, DataSize = stuCopyData.cbData + Size;
                byte[] arr = new byte[DataSize];

                if (stuCopyData.cbData > 0)
                    Marshal.Copy(stuCopyData.lpData, arr, Size, stuCopyData.cbData);
                strMsgContent = System.Text.Encoding.Unicode.GetString(arr.Skip(Size).Take((DataSize - Size)).ToArray());

                Int32 iDevice = (Int32)stuCopyData.dwData;

                if (mDeviceCLS.TestDeviceUIFlag == true)
                {
                    MessageBox.Show("消息处理通知：" + stuCopyData.ToString() + "\n" +
                        "dwData：" + stuCopyData.dwData.ToString() + "\n" + "cbData：" + stuCopyData.cbData.ToString() + "\n" + "lpData：" + stuCopyData.lpData + "\n" +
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
            // The cast sits outside the try and throws InvalidCastException for any other object.
            mDeviceCLS = (DeviceUILibrary.DeviceCLS)objJson;
            bool bRet = false;
            String strNewCaption = String.Empty;
            try
            {
                if (mDeviceCLS.ConnectModel == DeviceUILibrary.Enum_ConnectModel.Driver.ToString())
                {

                }
                else if (mDeviceCLS.ConnectModel == DeviceUILibrary.Enum_ConnectModel.Dongle.ToString())
                {
                    DeviceCLS.DongleFlag = false;
                }

                if (mDeviceCLS.TestDeviceUIFlag == true)
                {

                    strNewCaption = "[v3.4] " + mDeviceCLS.DEVICE_NAME + "：完成初始化处理";
                    this.txbDeviceUI.ToolTip = strNewCaption;
                }
                else
                {
                    strNewCaption = mDeviceCLS.DEVICE_NAME;
                    this.txbDeviceUI.ToolTip = strNewCaption;
                }

                // Captions up to m_iAbbr_DeviceName characters show DEVICE_NAME whole; longer ones
                // are cut and get "...". With a limit of 10, "ABCDEFGHIJKL" becomes
                // "ABCDEFGHIJ...". The tooltip keeps the full caption.
                if (strNewCaption.Length <= m_iAbbr_DeviceName)
                {
                    strNewCaption = mDeviceCLS.DEVICE_NAME;
                }
                else
                {
                    strNewCaption = strNewCaption.Substring(0, m_iAbbr_DeviceName) + "...";
                }
                m_strAbbr_DeviceName = strNewCaption;
                bRet = true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            
            return bRet;
        }

        public void OnExit()
        {
            try
            {
                Device_SDK.DeviceApi_CloseDevice(new StringBuilder(mDeviceCLS.DEVICE_ID));
                // Removing a new delegate instance works because delegates compare equal by target
                // and method.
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
                if (mDeviceCLS.TestDeviceUIFlag == true)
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
                // Blocks the calling thread for 500 ms before the device is queried.
                System.Threading.Thread.Sleep(500);

                Init();
                InitName();
                Check();
            }
            catch (Exception ex)
            {
                throw ex;
            }

            // Returns bFlag, which InitProfile sets only after the profile list loaded; if loading
            // failed first, the earlier value is returned.
            return bFlag;
        }

        /// <summary>
        /// 一開啟就去做確認該鍵盤是否需要升級
        /// 根據XML表
        /// </summary>
        public void Check()
        {
            this.imgUpdateLogo.Visibility = Visibility.Collapsed;

            // Only the exact text "True" enables the firmware check.
            if (UNI.AppCommon5.Config_Common.Get_KeyValue("FWProgram") == "True")
            {
                #region POC使用

                //读xml中的值
                MyXml.ReadXml(mDeviceCLS.DEVICE_ID);

                // DeviceVer is set by ShowFirmwareVersion during Init, so Check must run after
                // Init.
                if (DeviceVer >= MyXml.int_support_ver)
                {
                    if (DeviceVer < MyXml.int_version)
                    {
                        //判断是否 需要升级

                        this.imgUpdateLogo.Visibility = Visibility.Visible;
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
                #endregion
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

        
        /// <summary>
        /// 显示固件版本
        /// </summary>
        public void ShowFirmwareVersion()
        {
            DeviceVer = Device_SDK.GetFirmwareVersion(mDeviceCLS.DEVICE_ID);
            // X3 pads to at least three hex digits and the first three are shown as major.minor:
            // 0x123 gives "v1.23", 0x5 gives "v0.05".
            string strVer = DeviceVer.ToString("X3");
            this.txbDeviceVer.Text = string.Format(Internationalization.FindString("Utility.FW.Version"), "v" + strVer[0] + "." + strVer[1] + "" + strVer[2]);
        }

        
        /// <summary>
        /// 初始化最后设定的profile
        /// </summary>
        private void InitProfile()
        {
            try
            {
                WinSDK.ConvertXMLToDataSet();

                //固件版本号
                ShowFirmwareVersion();

                //2.当前设备Profile
                comPofile.SelectedIndex = -1;
                ProfileList = Device_SDK.GetProfileName(mDeviceCLS.DEVICE_ID);
                this.comPofile.ItemsSource = ProfileList;
                var CurrentPro = Device_SDK.GetCurrentProfile(mDeviceCLS.DEVICE_ID);

                CurrentPro = FindOnBoard(CurrentPro);
                // bFlag goes true before the selection is set, so comPofile_SelectionChanged runs,
                // sends that profile to the device and loads every panel from it; this is the path
                // that fills the UI on arrival.
                bFlag = true;
                // FindIndex gives -1 when no listed name matches, which leaves the box empty and
                // loads nothing.
                comPofile.SelectedIndex = ProfileList.ToList<ProfileName>().FindIndex(new Predicate<ProfileName>(v => v.Name == CurrentPro));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 初始化板载设置
        /// </summary>
        /// <param name="CurrentPro"></param>
        /// <returns></returns>
        private static string FindOnBoard(string CurrentPro)
        {
            // The device reports the onboard profile under a fixed name; it is swapped for the
            // localized text that the ProfileList lookups compare against.
            if (CurrentPro == "板载配置")
            {
                CurrentPro = Internationalization.FindString("Utility.Profile.Onboard");
            }

            return CurrentPro;
        }

        /// <summary>
        /// 回调函数，信息处理
        /// </summary>
        /// <param name="_dwCode"></param>
        /// <param name="_lpszDevicePath"></param>
        /// <param name="_lpcbData"></param>
        /// <param name="_dwDataBytes"></param>
        public void Device__lpfnDeviceDataProc([MarshalAs(UnmanagedType.LPWStr)] System.Text.StringBuilder _lpszDevicePath, uint _dwCode, IntPtr _lpcbData, uint _dwDataBytes)
        {
            try
            {
                // Invoke runs the handler on the dispatcher thread and waits for it; anything it
                // throws comes back out of Invoke to the catch below.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    int dataLength = (int)_dwDataBytes;
                    byte[] receiveData = new byte[dataLength];
                    Marshal.Copy(_lpcbData, receiveData, 0, dataLength);
                    // Byte 1 is the event code and byte 3 its value, so a packet shorter than 4
                    // bytes throws for the value cases and ends in the message box.
                    switch (receiveData[1])
                    {
                        case 0x9c:
                           GetSOCD();
                            break;
                        case 0x94:
                            comLightEff.SelectedIndex = receiveData[3];
                            comLightEff.ScrollIntoView(comLightEff.SelectedItem);
                            break;
                        case 0x95:
                            // The byte from the device indexes LabelsList directly; out of range
                            // it throws and the callback's catch reports it.
                            settingColorGrid(receiveData[3]);
                            break;
                        case 0x96:
                            settingLightBrightness(receiveData[3]);
                            break;
                        case 0x97:
                            settingLightSpeed(receiveData[3]);
                            break;
                        case 0x9e:
                            // This sleep blocks the UI thread for 200 ms before the device is
                            // asked for its current profile.
                            System.Threading.Thread.Sleep(200);
                            // Select the device's new profile first, with bFlag off so it is not sent back.
                            bFlag = false;
                            comPofile.SelectedIndex = ProfileList.ToList<ProfileName>().FindIndex(new Predicate<ProfileName>(v => v.Name == FindOnBoard(Device_SDK.GetCurrentProfile(mDeviceCLS.DEVICE_ID))));
                            bFlag = true;
                            SwitchProfile();
                            InitKeyFunction();
                            this.InitLight();
                            this.UncheckAllKeys();
                            InitLowLatencyMode();
                            this.InitDistance();
                            InitRTControl();
                            InitSocdFunction();
                            ResetBtnControl();
                            break;
                        case 0x9F:
                            SwitchProfile();
                            UncheckAllKeys();
                            InitDistance();
                            UpdateDistance();
                            break;
                        default:
                            break;
                    }
                }));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }

        public void UpdateDistance()
        {
            for (int i = 0; i < KeySettingList.Count; ++i)
            {
                if (KeySettingList[i].IsChecked == true)
                {
                    // i is the key's position in KeySettingList and goes to the device as a byte;
                    // the low-latency flag selects the layer.
                    var keyInfo = Device_SDK.GetKEY_RAPID_TRIGGER_INFO(mDeviceCLS.DEVICE_ID, (byte)i, (bool)LowTime_Flag.IsChecked == true);
                    cbBreakDistance.Value = keyInfo.Data.cbBreakDistance;
                    cbMakeDistance.Value = keyInfo.Data.cbMakeDistance;
                    // The key's Tag keeps its make distance as text.
                    KeySettingList[i].Tag = cbMakeDistance.Value.ToString();
                }
            }
        }
        public void settingColorGrid(int index)
        {
            //灯效积极响应
            LabelsList[index].IsChecked = true;
            return;

        }
        private void InitName()
        {
            this.txbDeviceUI.Text = m_strAbbr_DeviceName;

        }
        public bool OnDeviceRemoved(string strDevicePath)
        {
            bool bRet = false;
            try
            {
                Device_SDK.DeviceApi_CloseDevice(new StringBuilder(mDeviceCLS.DEVICE_ID));

                bRet = true;
                

            }
            catch (Exception ex)
            {
                throw ex;
            }

            return bRet;

        }

        public void OnShow(bool bShow, string strContext)
        {
            try
            {
                if ((bShow == true) && (strContext == "InitMacro"))
                {
                   InitMacro();
                }

                
                if (strContext == "隐藏设备UI")
                {
                    Device_SDK.DeviceApi_CloseDevice(new StringBuilder(mDeviceCLS.DEVICE_ID));
                    _lpfnDeviceDataProc -= new Device_SDK.LPFN_FW_UPDATE_PROGRESS(Device__lpfnDeviceDataProc);
                }
                else if (strContext == "显示设备UI")
                {
                    // Subscribing before opening puts the handler in place before the device can
                    // report anything.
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
                if (mDeviceCLS.TestDeviceUIFlag == true)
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
                if (mDeviceCLS.TestDeviceUIFlag == true)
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
                if (mDeviceCLS.TestDeviceUIFlag == true)
                {
                    MessageBox.Show(mDeviceCLS.DEVICE_NAME + "：Macro修改变更的处理。\n" + "Macro内容：" + strMacro);
                }
            }
            catch (Exception ex)
            {
                throw ex;

            }
        }
        #endregion

        #region 新接口

        private void linkUpdateFW_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                bool bWired = false;

                string str_device_name = mDeviceCLS.DEVICE_NAME;


                // Embedded NUL characters are removed so they do not end up in the command line.
                string str_device_path = mDeviceCLS.DEVICE_ID.Replace("\0", "");


                // Quotes are stripped and the name re-quoted when it has a space, so it stays one
                // argument.
                str_device_name = str_device_name.Replace("\"", "");

                if (str_device_name.Contains(" "))
                {
                    str_device_name = "\"" + str_device_name + "\"";
                }



                string workingDirectory = AppDomain.CurrentDomain.BaseDirectory + "\\POC_KMP";
                // c#调用时方法
                string str_CommandLines = String.Format("device={0} device_path={1} extra={2} time={3}",
                                            str_device_name,
                                            str_device_path,
                                            bWired ? "wired" : "wireless",
                                            fw_update_elapsed_time,
                                            "1"
                                            );

                System.Diagnostics.Process p1 = new System.Diagnostics.Process();

                System.Diagnostics.ProcessStartInfo startInfo = new System.Diagnostics.ProcessStartInfo(workingDirectory + "\\DeviceUpdate.exe", str_CommandLines);

                p1.StartInfo = startInfo;

                p1.StartInfo.UseShellExecute = true; // 使用 Shell 执行
                p1.StartInfo.WorkingDirectory = workingDirectory;
                p1.Start();
                // Dispose releases only the Process object; the started updater keeps running.
                p1.Dispose();
            }
            catch (Exception)
            {
                System.Windows.MessageBox.Show("调用DeviceUpdate.exe失败");
            }


        }

        #endregion
        private void Thumb_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {

        }
        private void Macro_control_Macro_Data_Event(int MacroId)
        {
            MessageBox.Show("add:" + MacroId.ToString());
        }
        private void Macro_control_macroGetData_Event(JObject Info, JArray Data)
        {
        }

        private void DragDelta(object sender, DragDeltaEventArgs e)
        {
            double thumb1Width = thumb1.ActualWidth;
            double thumb1Height = thumb1.ActualHeight;
            double maxRight = SpRGB.ActualWidth;
            double maxDown = SpRGB.ActualHeight;
            var point = Mouse.GetPosition(SpRGB);
            double xx = point.X - (thumb1.ActualWidth / 2);
            double yy = point.Y - (thumb1.ActualHeight / 2);
            // The thumb is kept between -7 and half its size short of the far edge. With a 14-wide
            // thumb on a 200-wide panel, a mouse x of 250 gives 193 and an x of 3 gives -4.
            double newLeft = Math.Max(-7, Math.Min(xx, maxRight - thumb1Width / 2));
            double newTop = Math.Max(-7, Math.Min(yy, maxDown - thumb1Height / 2));

            Canvas.SetLeft(thumb1, newLeft);
            Canvas.SetTop(thumb1, newTop);
            // Negative positions are sampled at 0, since pixels cannot be read at negative
            // coordinates.
            var c = Map.GetPixel((int)(newLeft < 0 ? 0 : newLeft), (int)(newTop < 0 ? 0 : newTop));
            settingColorBar(System.Windows.Media.Color.FromArgb(c.A, c.R, c.G, c.B));
            SetRGBText(c.R, c.G, c.B, false, false);

            var item = comLightEff.SelectedItem as System.Windows.Controls.ListBoxItem;
            if (item != null)
            {
                if (item.Tag != null)
                {
                    if (item.Tag.ToString() == "1" || item.Tag.ToString() == "2")
                    {
                        // Effects tagged "1" or "2" also paint the checked label; this needs one
                        // label checked, otherwise Find returns null and this throws.
                        LabelsList.Find(v => v.IsChecked == true).Background = new SolidColorBrush(g_startColor);
                    }
                }
            }
        }

        public void InitSocdFunction() 
        {
            int keyIndex = 0;
            foreach (var sd in ckSOCDList)
            {

                // Every box starts disabled, even the assigned ones, so after a load nothing can
                // be picked until the boxes are enabled again.
                sd.IsChecked = false;
                sd.IsEnabled = false;
                sd.ToolTip = null;

                // KeyTable is indexed by position in ckSOCDList, so both must keep the same key
                // order; the layer is list_KeyModel.SelectedIndex, which must be a valid index
                // here.
                if (mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex == 0x98)
                {
                    // The ToolTip "1" is the marker Ck_Click checks to keep this key from being
                    // re-enabled.
                    sd.ToolTip = "1";
                    sd.IsEnabled = false;
                }
                else if (mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex == 0xDA)
                {
                    sd.ToolTip = "1";
                    sd.IsEnabled = false;
                }

                keyIndex++;
            }

            // An index of ckSOCDList.Count or higher means the slot is empty; valid indices are
            // the list positions btnSocdSetting_Click writes.
            if (mPROFILE_TYPE.cbSocdMode.SocdXunJieMode.cbKeyIndex[0] < this.ckSOCDList.Count)
            {
                ckSOCDList[mPROFILE_TYPE.cbSocdMode.SocdXunJieMode.cbKeyIndex[0]].IsChecked = true;
                btnSOCD1.Content = ckSOCDList[mPROFILE_TYPE.cbSocdMode.SocdXunJieMode.cbKeyIndex[0]].Content;
                btnSOCD1.Tag = ckSOCDList[mPROFILE_TYPE.cbSocdMode.SocdXunJieMode.cbKeyIndex[0]].Tag;
            }
            else
            {
                btnSOCD1.Tag = 0;
                btnSOCD1.Content = Internationalization.FindString("Utility.SOCD.Assign");
            }
            if (mPROFILE_TYPE.cbSocdMode.SocdXunJieMode.cbKeyIndex[1] < this.ckSOCDList.Count)
            {
                ckSOCDList[mPROFILE_TYPE.cbSocdMode.SocdXunJieMode.cbKeyIndex[1]].IsChecked = true;
                btnSOCD2.Content = ckSOCDList[mPROFILE_TYPE.cbSocdMode.SocdXunJieMode.cbKeyIndex[1]].Content;
                btnSOCD2.Tag = ckSOCDList[mPROFILE_TYPE.cbSocdMode.SocdXunJieMode.cbKeyIndex[1]].Tag; 
            }
            else
            {
                btnSOCD2.Tag = 0;
                btnSOCD2.Content = Internationalization.FindString("Utility.SOCD.Assign");
            }
            // Only a flag of exactly 1 switches SOCD on.
            msSOCD.IsChecked = (mPROFILE_TYPE.cbSocdMode.SocdXunJieMode.cbCheckFlag == 1);
        }
        #region 初始化MAcro按鈕
        private void comPofile_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            // bFlag gates the write to the device, so code that selects a profile only to mirror
            // the device turns it off first.
            if (comPofile.SelectedItem != null && bFlag)
            {
                // The UI is reloaded only when the device accepts the profile; on failure the box
                // still shows the new choice.
                if (Device_SDK.SetCurrentProfile(mDeviceCLS.DEVICE_ID, (comPofile.SelectedItem as ProfileName).Name) )
                {
    
                    try
                    {

                        // SwitchProfile must come first: the calls after it read the mPROFILE_TYPE
                        // it loads.
                        SwitchProfile();
                        InitKeyFunction();
                        this.InitLight();
                        this.UncheckAllKeys();
                        InitLowLatencyMode();
                        this.InitDistance();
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
            mPROFILE_TYPE.cbCurrentTriggerLayer = Device_SDK.GetLowLatency(mDeviceCLS.DEVICE_ID);
            LowTime_Flag.IsChecked = mPROFILE_TYPE.cbCurrentTriggerLayer == 0 ? false : true;
            // A non-zero layer means low-latency mode, where the sliders move in steps of 4
            // starting at 4; otherwise in steps of 1 from 1.
            if ((bool)(LowTime_Flag.IsChecked))
            {
                this.cbMakeDistance.TickFrequency = 4;
                this.cbBreakDistance.TickFrequency = 4;
                this.cbRTKey.TickFrequency = 4;
                this.cbBreakDistance.LargeChange = 4;
                this.cbMakeDistance.LargeChange = 4;
                this.cbRTKey.LargeChange = 4;
                this.cbBreakDistance.SmallChange = 4;
                this.cbMakeDistance.SmallChange = 4;
                this.cbRTKey.SmallChange = 4;
                this.cbMakeDistance.Minimum = 4;
                this.cbBreakDistance.Minimum = 4;
                this.cbRTKey.Minimum = 4;

            }
            else
            {
                this.cbMakeDistance.TickFrequency = 1;
                this.cbBreakDistance.TickFrequency = 1;
                this.cbRTKey.TickFrequency = 1;
                this.cbBreakDistance.LargeChange = 1;
                this.cbMakeDistance.LargeChange = 1;
                this.cbRTKey.LargeChange = 1;
                this.cbBreakDistance.SmallChange = 1;
                this.cbMakeDistance.SmallChange = 1;
                this.cbRTKey.SmallChange = 1;
                this.cbMakeDistance.Minimum = 1;
                this.cbBreakDistance.Minimum = 1;
                this.cbRTKey.Minimum = 1;


            }
            cbMakeDistance.UpdateLayout();
            cbBreakDistance.UpdateLayout();
            cbRTKey.UpdateLayout();

        }
        public void InitDistance()
        {
            // The layer index is set by InitLowLatencyMode, so that must run first; all three
            // sliders show the first key's entry.
            this.cbRTKey.Value = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[0].cbMakePos;
            this.cbBreakDistance.Value = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[0].cbBreakDistance;
            this.cbMakeDistance.Value = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[0].cbMakeDistance;
            ckSetting.IsChecked = false;//折断距离与反弹距离
            cbRTKey.IsEnabled = true;//触发距离
            // Bit 0 of cbFlag is the rapid-trigger switch; the break and make sliders are enabled
            // only while it is on.
            if (DeviceUI.SDK.kmp_SDK.getIntegerSomeBit(mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[0].cbFlag, 0) == 1)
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
        #endregion
        private void SwitchProfile()
        {
            var profile = comPofile.SelectedItem as ProfileName;
            // Needs a selected item; with none, profile is null and this throws
            // NullReferenceException.
            mPROFILE_TYPE = Device_SDK.GetProfileSOCD(mDeviceCLS.DEVICE_ID, profile.Name);

        }
        public void GetDefaultRT()
        {
        }
    }
}
