using AduSkin.Controls.Metro;
using DeviceUI.Control;
using DeviceUI.SDK;
using DeviceUI.Tools;
using DeviceUILibrary;
using MacroUI;
using MacroUI.MacroAPI;
using MacroUI.Tools;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Timer = System.Timers.Timer;

namespace DeviceUI
{
    /// <summary>
    /// SOCD devices
    /// </summary>
    public partial class DeviceSOCD_1K : UserControl, IDeviceAction
    {
        public int btnIndex;
        public bool OneKey = false;
        public bool KeyHandled = false;

        public System.Drawing.Bitmap Map;
        private MacroSDK macroSDK;
        #region Send Data Command
        private const int WM_COPYDATA = 74;
        #endregion

        public DeviceCLS mDeviceCLS;

        public MacroAPI.MACRO_DATA_EX MACRO_DATA;
        public DataTable table;
        private System.Drawing.Bitmap g_lightBmp = null;

        private bool bFlag = false;
        private int DeviceVer = 0;
        private ObservableCollection<ProfileName> ProfileList;
        public Device_SDK.PROFILE_TYPE_SOCD mPROFILE_TYPE;


        [DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);

        [DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool SendMessage(IntPtr hWnd, int Msg, uint wParam, uint lParam);

        [DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", EntryPoint = "PostMessage", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool PostMessage(IntPtr hWnd, int Msg, int wParam, int lParam);

        [DllImport("user32.dll", EntryPoint = "PostMessage", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool PostMessage(IntPtr hWnd, int Msg, uint wParam, uint lParam);

        [DllImport("user32.dll", EntryPoint = "PostMessage", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool PostMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// 函数功能：获取指定窗体的句柄
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "FindWindow", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll", EntryPoint = "RegisterWindowMessage", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern int RegisterWindowMessage(string lpString);

        public static event Device_SDK.LPFN_FW_UPDATE_PROGRESS _lpfnDeviceDataProc;

        private RadioButton? Applybtn = null;

        private bool updateEnd = true;
        public DeviceSOCD_1K()
        {
            InitializeComponent();

            this.Loaded += DeviceUI_Loaded;
            this.Unloaded += DeviceUI_Unloaded;
        }

        private void DeviceUI_Unloaded(object sender, RoutedEventArgs e)
        {
            // Precondition: DeviceInit has run on Loaded, so mDeviceCLS is set. The handler is
            // removed before the device is closed.
            mDeviceCLS.SetDeviceUIEvent -= MDeviceCLS_SetDeviceUIEvent;
            mDeviceCLS.CloseDevice();

            // After the first unload, a later Loaded does not run DeviceInit again, so the device
            // is not reopened by this control.
            this.Loaded -= DeviceUI_Loaded;
        }

        private void DeviceUI_Loaded(object sender, RoutedEventArgs e)
        {
            lb_MacroItem.Tag = ToolSet.LightYellow;
            Trace.WriteLine("DeviceUILoad_666");

            #region 保存序列按键...
            macroSDK = new MacroSDK();
            // The handler is attached before Login so events raised during login are received.
            macroSDK.OnReceiveEvent += MacroSDK_OnReceiveEvent;
            macroSDK.Login();
            #endregion
            DeviceInit();
        }

        public void bind(List<KKAdvance.ImagePart> currdatas)
        {

        }

        #region 刷新回报...
        /// <summary>
        /// A null list skips the apply-list refresh but still clears lb_Macro, because ItemsSource
        /// is set to null.
        /// </summary>
        private void MacroSDK_OnReceiveEvent(object? sender, EventArgs e)
        {
            List<MacroData> macroDatas = macroSDK.GetCacheMacroData();
            updatePlayMacroData(macroDatas);
            lb_Macro.ItemsSource = macroDatas;
        }

        // 刷新按键配置..
        private void updatePlayMacroData(List<MacroData> macroDatas)
        {
            if (macroDatas == null)
                return;

            // Every item in lb_ApplyMacro must be a MacroPlay. Item 0 must also be a MacroKeys,
            // and the list must not be empty.
            foreach (var item in lb_ApplyMacro.Items)
            {
                MacroPlay md = (MacroPlay)item;
                md.setmacroDatas(macroDatas);
            }

            MacroKeys md1 = (MacroKeys)lb_ApplyMacro.Items[0];
            md1.setmacroDatas(macroDatas);
        }
        #endregion...

        #region  登录服务器..
        private void DeviceInit()
        {

            #region DeviceClass
            DeviceInfo.RefrechDevices();
            // Until ActiveDeviceSN is set again, the profile methods use the serial "N/A".
            DeviceInfo.ActiveDeviceSN = null;

            mDeviceCLS = new DeviceCLS();
            mDeviceCLS.OpenDevice(Device_SDK.DeviceType_SOCD, this, "UI");
            // Subscribing before GetDeviceInfo lets the reply to that request reach
            // MDeviceCLS_SetDeviceUIEvent.
            mDeviceCLS.SetDeviceUIEvent += MDeviceCLS_SetDeviceUIEvent;
            mDeviceCLS.GetDeviceInfo();
            #endregion
            #region Debounce Text
            ckLowTime.Content = UIMultiLang.GetText("tbk_neterror_Tips4");
            ckLowTime.Content = UIMultiLang.GetText("tbk_neterror_Tips5");
            #endregion
            rabKey_1(null, null);

        }

        private void MDeviceCLS_SetDeviceUIEvent(object? sender, EventArgs e)
        {
            if (mDeviceCLS.GetConnectDongle())
                CreateMenu();

            // Invoke blocks until PlayDEMO has run on the UI thread.
            this.Dispatcher.Invoke(() =>
            {
                PlayDEMO("-1");
            });

            Prfile_Reflashs();
        }

        // 创建菜单...
        private void CreateMenu()
        {
            // Preset buttons are shown only when Device0 equals MY_DIVICE_DONGLE.
            if (DeviceInfo.mUIConfig.Device0 == Device_SDK.MY_DIVICE_DONGLE)
            {
                labPresets.Visibility = Visibility.Visible;
                btnKeyGame.Visibility = Visibility.Visible;
                btnKeyOffice.Visibility = Visibility.Visible;
            }
            else
            {
                labPresets.Visibility = Visibility.Collapsed;
                btnKeyGame.Visibility = Visibility.Collapsed;
                btnKeyOffice.Visibility = Visibility.Collapsed;
            }
        }

        #endregion 登录服务器..

        #region 选择按键...
        public void rabKey_1(object sender, RoutedEventArgs e)
        {
            btnIndex = 151;
        }

        #endregion 选择按键...

        // 选择分类...
        private void list_KeyModel_Loaded(object sender, RoutedEventArgs e)
        {
            list_KeyModel.SelectedIndex = 0;
        }

        private void list_KeyModel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (list_KeyModel.SelectedItem == null)
                return;

            string strName = (list_KeyModel.SelectedItem as ListBoxItem).Name;
            switch (strName)
            {
                case "lb_1":
                    break;
                case "lb_2":
                    break;
                default:
                    break;
            }
            // Marking the event handled stops it from bubbling up to
            // tbFunction_SelectionChanged_1.
            e.Handled = true;

        }

        public void StartRun()
        {
            Trace.WriteLine("DeviceSOCD_1K_StartRun:Start");
            PlayDEMO("-1");
            // bFlag is reset before GetDeviceInfo, and bFunction is set only after the request is
            // issued.
            mDeviceCLS.bFlag = false;
            mDeviceCLS.GetDeviceInfo();
            mDeviceCLS.bFunction = true;
            CreateMenu();
        }

        public void BeClosed()
        {
            mDeviceCLS.bFunction = false;
        }

        public void Selected()
        {
        }

        public void UnSelected()
        {
        }


        #region 公共方法， 增加。删除，修改更新数据...

        #endregion ..

        #region 选项卡切换...
        private void tbFunction_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            if (e.OriginalSource == null)
                return;

            // SelectionChanged is a bubbling routed event, so selections in ListBoxes and
            // ComboBoxes inside the tabs also reach this handler. Only a change raised by the
            // TabControl itself is acted on.
            if ((e.OriginalSource is TabControl) == false)
                return;

            if (list_Functon == null)
                return;

            list_Functon.SelectedIndex = -1;
            // Going through -1 makes the assignment a real change even when the index is
            // unchanged, so list_Functon's selection handlers always run again.
            list_Functon.SelectedIndex = this.tbFunction.SelectedIndex;
        }

        private void tab_function_GotFocus(object sender, RoutedEventArgs e)
        {
            tab_Drivelight();
        }
        private void tabPerkey_GotFocus(object sender, RoutedEventArgs e)
        {

            Debug.WriteLine("---MyCount1:");
            ckPageIndex.IsChecked = false;
            CloseNotify();
            tab_PressKey();
            // bStartRead is cleared before every GetProfileRaw request. Each tab asks for its own
            // argument pair, and the SOCD tab asks for (0, 10) and then (10, 26).
            mDeviceCLS.bStartRead = false;
            mDeviceCLS.GetProfileRaw(0, 100);
        }
        private void tabTravel_GotFocus(object sender, RoutedEventArgs e)
        {

            Debug.WriteLine("---MyCount2:");
            ckPageIndex.IsChecked = false;
            CloseNotify();
            tab_Travel();
            mDeviceCLS.bStartRead = false;
            mDeviceCLS.GetProfileRaw(0, 10);
        }
        private void tabSocd_GotFocus(object sender, RoutedEventArgs e)
        {
            ckPageIndex.IsChecked = false;
            CloseNotify();
            tab_Socd(null, null);
            mDeviceCLS.bStartRead = false;
            mDeviceCLS.GetProfileRaw(0, 10);
            mDeviceCLS.GetProfileRaw(10, 26);
        }
        private void tbAdvanced_GotFocus(object sender, RoutedEventArgs e)
        {
            ckPageIndex.IsChecked = false;
            CloseNotify();
            tab_AdvancedSelect(null, null);
            mDeviceCLS.bStartRead = false;
            mDeviceCLS.GetProfileRaw(0, 10);
        }

        private void tab_Socd(object sender, RoutedEventArgs e)
        {
            btnIndex = 250;
            // list_Functon must hold at least 10 items. Item 9 is selected before PlayDEMO because
            // PlayDEMO reads SelectedItem.
            ListBoxItem lite = (ListBoxItem)list_Functon.Items[9];
            lite.IsSelected = true;
            tbl_select.Text = UIMultiLang.GetText("lb_Light");
            PlayDEMO("-1");
            Prfile_Reflashs();
        }
        #endregion 选项卡切换...

        #region DIY-SECD Reset
        public void Reset_DIY(object sender, RoutedEventArgs e)
        {
        }
        #endregion

        #region Light Efficacy...
        public void Apply_Event()
        {
            PlayDEMO("-1");
        }
        #endregion...

        #region 屏幕回馈...

        private void PlayDEMO(string str, Byte[,]? byte1 = null)
        {
            // Precondition: list_Functon must have a selected ListBoxItem, or this cast throws.
            // Callers such as tab_Socd and tab_AdvancedSelect select an item before calling here.
            string strName = (list_Functon.SelectedItem as ListBoxItem).Name;

            // The key index defaults to btnIndex. int.TryParse sets it to 0 when the text does not
            // parse, and lb_socd with "-1" yields -1.
            int indexes = btnIndex;
            switch (strName)
            {
                case "lb_Macro":
                    indexes = 2393;
                    break;
                case "lb_Multimedia":
                    int.TryParse((rabKey_FN.Children[0] as RadioButton).Tag.ToString(), out indexes);
                    break;
                case "lb_KeyBoard":
                    KeyBoardOption json = new KeyBoardOption();
                    json = JsonConvert.DeserializeObject<KeyBoardOption>(str);
                    str = json.Index;
                    break;
                case "lb_Mouse":
                    str = (wpMouse.Children[0] as RadioButton).Tag.ToString();
                    break;
                case "lb_DKS":
                    // Clearing the selection here makes SelectedItem null for the next PlayDEMO
                    // call.
                    list_Functon.SelectedIndex = -1;
                    break;
                case "lb_socd":
                    int.TryParse(str, out indexes);
                    break;
                default:
                    break;
            }



            BitmapSource? headerBitmapSource = PNGControl.UpdateKeyImages(indexes.ToString(), OneKey, 0, byte1);
            if (byte1 != null)
            {
                byte[] arrKey = new byte[10];
                // BlockCopy treats the two-dimensional array as its flat bytes and copies at most
                // 10 of them. If byte1[0,0] is 3, the target becomes "myRotate_3". Fewer than 10
                // bytes leave the rest zero.
                Buffer.BlockCopy(byte1, 0, arrKey, 0, Math.Min(10, byte1.Length));
                wpMacroKeys.seaRotate.TargetName = "myRotate_" + arrKey[0];
            }


            headerBitmapSource = PNGControl.RefreshLightEff();

            BtnHWND.Source = headerBitmapSource;
        }
        #endregion


        #region comboBox
        public void Prfile_Init(object? sender = null, EventArgs? e = null)
        {
            string SN = "N/A";
            if (DeviceInfo.ActiveDeviceSN != null)
                SN = DeviceInfo.ActiveDeviceSN.SerialNumber;

            ProfileList = ToolSet.LoadProfileListBySN(SN);
            comPofile.ItemsSource = ProfileList;
            // ProfileIndex is one-based. ProfileIndex 3 selects item 2, and ProfileIndex 0 gives
            // -1, which leaves nothing selected.
            comPofile.SelectedIndex = DeviceInfo.mAppConfigure.ProfileIndex - 1;
        }

        public void Prfile_Reflashs()
        {
            string SN = "N/A";
            if (DeviceInfo.ActiveDeviceSN != null)
                SN = DeviceInfo.ActiveDeviceSN.SerialNumber;

            ProfileList = ToolSet.LoadProfileListBySN(SN);
            int nIndex3 = comPofile.SelectedIndex;
            // Clearing ItemsSource resets SelectedIndex to -1, which comPofile_SelectionChanged
            // ignores. Restoring the saved index then raises SelectionChanged again, so
            // SetProfileIndex is sent to the device once more.
            comPofile.ItemsSource = null;
            comPofile.ItemsSource = ProfileList;

            comPofile.SelectedIndex = nIndex3;
        }

        private void comPofile_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The -1 raised while ItemsSource is swapped must not reach the device.
            if (comPofile.SelectedIndex == -1)
                return;

            ProfileName pn = (ProfileName)comPofile.SelectedItem;
            // The combo box index is zero-based and the device profile index is one-based:
            // SelectedIndex 2 becomes profile 3.
            int index = comPofile.SelectedIndex + 1;
            DeviceInfo.mAppConfigure.ProfileIndex = index;
            mDeviceCLS.SetProfileIndex(index);
        }


        private void btnProfileIn_Click(object sender, RoutedEventArgs e)
        {
            mDeviceCLS.bStartRead = false;
            mDeviceCLS.GetProfileRaw(0, 26);
        }

        private void btnProfileOut_Click(object sender, RoutedEventArgs e)
        {
            string SN = "N/A";
            if (DeviceInfo.ActiveDeviceSN != null)
                SN = DeviceInfo.ActiveDeviceSN.SerialNumber;


            // The prompt shows the zero-based SelectedIndex. A result of -1 cancels the save.
            int Dex = ToolSet.ADUMessageBox(this, "Save Device Preset", UIMultiLang.GetText("msgProfileOut") + comPofile.SelectedIndex.ToString() + " ?", MessageBoxButton.OKCancel, "Yes");
            if (Dex == -1)
                return;

            if (DeviceInfo.ActiveDeviceSN != null)
                SN = DeviceInfo.ActiveDeviceSN.SerialNumber;


            // SOCD settings are written to the device before the profile file, and only when both
            // SOCD objects exist.
            if (DeviceInfo.mKGSocd != null && DeviceInfo.mKGSocd.cur_SOCDKeys != null)
                mDeviceCLS.SaveSocdSettingProfile(DeviceInfo.mKGSocd.cur_SOCDKeys, DeviceInfo.mKGSocd.MyCount);

            // For serial 123 and index 1, this gives "Profile_123_1" plus the profile extension
            // under PathConfig.
            string fileName = PathHelper.CreatePath(DeviceInfo.PathConfig) + "Profile_" + SN + "_" + comPofile.SelectedIndex + PathHelper.Def_Profile_Extname;
            mDeviceCLS.SaveProfile(comPofile.SelectedIndex, fileName);
            Perkey perKey;
            streamColor.TryGetValue("K_"+ DeviceInfo.mKGSocd.cur_SOCDKeys.Esc.ToString(), out perKey);
            int ? colorNumber = perKey.ColorNumber;
            // Only color numbers 0 to 8 are stored in ProfileThree and saved to the config.
            if (colorNumber != null && colorNumber <= 8 && colorNumber >= 0)
            {
                DeviceInfo.mUIConfig.ProfileThree = (byte)colorNumber;
                DeviceInfo.mUIConfig.SaveConfig();
            }
            // The profile is read back after saving.
            mDeviceCLS.bStartRead = false;
            mDeviceCLS.GetProfileRaw(0, 26);
        }

        private void comPofile_PrefilebtnClickEvent(object sender, string e)
        {
            if (e is null)
                return;

            switch (e)
            {
                case "Init":
                    Prfile_Init();
                    break;
                case "Reflash":
                    Prfile_Reflashs();
                    break;
            }
        }
        #endregion



        #region Light Efficacy

        /// <summary>
        /// 一键设置/取消 整个键盘
        /// </summary>
        private void SetKeyBoardStatus(object sender, RoutedEventArgs e)
        {
            try
            {
                RadioButton _content = sender as RadioButton;
                if (_content == null)
                    return;

                int dex = 0;
                Debug.Assert(_content.Tag != null, "_content.Tag != null");
                // Tag holds either one integer or a comma list. A single integer only reaches the
                // final PlayDEMO. For "1,2, 3", the entry " 3" is skipped because it contains a
                // space, so PlayDEMO runs twice with 200 ms pauses and then once more.
                string[] indexs = _content.Tag.ToString()!.Split(',');

                if (int.TryParse(_content.Tag.ToString(), out dex))
                {
                }
                else
                {
                    foreach (var index in indexs)
                    {
                        if (index.Contains(' '))
                            continue;

                        if (!int.TryParse(index, out dex))
                            continue;

                        PlayDEMO("-1");
                        // Sleep blocks the calling thread for 200 ms per list entry.
                        Thread.Sleep(200);
                    }
                }


                PlayDEMO("-1");
            }
            catch (Exception ex)
            {
                // Any exception is only written to the debug output and goes no further.
                Debug.WriteLine(ex.StackTrace);
            }
        }


        public void SetProFlieRadio(int ext)
        {
            DeviceInfo.mAppConfigure.ProfileIndex = ext;
            // Setting SelectedIndex raises comPofile_SelectionChanged when the index changes, and
            // that forwards the profile to the device.
            comPofile.SelectedIndex = ext - 1;
        }

        #endregion


        private void rab_close_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            CaptureRGB.CloseCapture();
            while (updateEnd == false)
            {

            }

            // Win32 WM_CLOSE, sent to the host window after screen capture is closed. SendMessage
            // waits until the window has processed it.
            SendMessage(DeviceInfo.HWND, 0x0010, 0, 0);
        }

        private void rab_max_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Win32 WM_SYSCOMMAND with SC_MAXIMIZE.
            SendMessage(DeviceInfo.HWND, 274, 61490, 0);
        }

        private void Rab_Min_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Win32 WM_SYSCOMMAND with SC_MINIMIZE.
            SendMessage(DeviceInfo.HWND, 274, 61472, 0);
        }

        #region Keyboard product permission control 
        private void tab_function_Selected(object sender, RoutedEventArgs e)
        {
            int DevVer = DeviceInfo.mUIConfig.Version;
            // Only bit 0x100 of Version is kept. 0x1A5 keeps 0x100, and 0x0A5 gives 0 and returns.
            DevVer &= 0x100;

            if (DevVer <= 0)
            {
                return;
            }
        }
        #endregion

        #region Keyboard Light Effect

        private void SetLightEff(object? sender = null)
        {
            Device_SDK.LIGHTS_DATA lightData = new Device_SDK.LIGHTS_DATA();
            lightData.Mode = DeviceInfo.mUIConfig.NewLightMode;
            lightData.OneKey = 0;

            if (DeviceInfo.mUIConfig.NewLightMode == 3)
                lightData.OneKey = 85;
            lightData.DazzleBitFlag = 0;
            lightData.Speed = DeviceInfo.mUIConfig.LightSpeed;

            // 发送常规光效时不需要变色选项
            if (DeviceInfo.mUIConfig.NewLightMode == 35)
                lightData.DazzleColors = DeviceInfo.sldDazzleColor;

            lightData.Brightness = DeviceInfo.mUIConfig.LightBrines;
            Color c = Color.FromRgb(DeviceInfo.mUIConfig.LightColorR, DeviceInfo.mUIConfig.LightColorG, DeviceInfo.mUIConfig.LightColorB);
            // The color number is always 8 here. The RGB color built above is not passed on.
            lightData.ColorNumber = 8;
            lightData.RandomFlag = 0;
            mDeviceCLS.SetLight(lightData);
        }
        #endregion

        private void msRTSwitch_ClickEvent(object? sender = null, EventArgs? e = null)
        {
            try
            {
                float.TryParse(lbRT_Heightdown.Text, out float ext);
                PlayDEMO("-1");
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.StackTrace);
            }
        }

        private void tab_AdvancedSelect(object? sender, RoutedEventArgs? e)
        {
  
            btnIndex = 610;
            // list_Functon must hold at least 12 items. Item 11 is selected before PlayDEMO for
            // the same reason.
            ListBoxItem lite = (ListBoxItem)list_Functon.Items[11];
            lite.IsSelected = true;
            tbl_select.Text = UIMultiLang.GetText("lb_AdvancedMode");

            PlayDEMO("-1");
        }

        private void cbRTKey_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The text keeps one decimal, so 1.26 shows as "1.3". Formatting and parsing both use
            // the current culture.
            lbRT_Heightdown.Text = String.Format("{0:0.0}", cbRTKey.Value);
            msRTSwitch_ClickEvent();
        }

        private void ckLowTime_Checked(object sender, RoutedEventArgs e)
        {
            // Checked selects debounce mode 1, and unchecked selects mode 2.
            mDeviceCLS.SetRTDebounceMode(1);
        }

        private void ckLowTime_Unchecked(object sender, RoutedEventArgs e)
        {
            mDeviceCLS.SetRTDebounceMode(2);
        }


        private void cbMakeDistance_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {

        }

        private void cbBreakDistance_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {

        }

        private void ckSetting_Checked(object sender, RoutedEventArgs e)
        {
        }

        private void ckSetting_Unchecked(object sender, RoutedEventArgs e)
        {
        }

        private void btnKeyReset_Click(object sender, RoutedEventArgs e)
        {
            // A fresh zeroed 520-byte MessageHid is set before the factory reset. Settings and
            // profile data are then read again.
            DeviceInfo.MessageHid = new byte[520];
            mDeviceCLS.SetFactoryReset(1);
            mDeviceCLS.ReadMyProect();
            mDeviceCLS.bStartRead = false;
            mDeviceCLS.GetProfileRaw(0, 26);
        }

        #region Low Latency
        private void InitLowLatencyCheckedState()
        {


        }

        public void UpdateDissectorSwitchCheckedState(bool is_on)
        {

        }

        public void ResetDissector()
        {

        }
        #endregion
    }
}
