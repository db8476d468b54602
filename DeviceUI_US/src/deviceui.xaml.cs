using DeviceUI.Control;
using DeviceUI.Function;
using MacroUI;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using UNI.AppCommon5;
using ColorConverter = System.Windows.Media.ColorConverter;
using PixelFormat = System.Drawing.Imaging.PixelFormat;

namespace DeviceUI
{
    /// <summary>
    /// Device.xaml 的交互逻辑
    /// </summary>
    public partial class Device : UserControl, DeviceUILibrary.IDeviceAction
    {

        #region 导入外部方法
        /// <summary>
        /// 导入替身
        /// </summary>
        /// <param name="hWnd"></param>
        /// <param name="Msg"></param>
        /// <param name="wParam"></param>
        /// <param name="lParam"></param>
        /// <returns></returns>
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool SendMessage(IntPtr hWnd, Int32 Msg, Int32 wParam, Int32 lParam);

        /// <summary>
        /// The overloads differ only in parameter types, so callers can pass signed, unsigned or
        /// pointer-sized values without casting. With no EntryPoint set, each one binds to the
        /// user32 function of the same name.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool SendMessage(IntPtr hWnd, Int32 Msg, UInt32 wParam, UInt32 lParam);

        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool SendMessage(IntPtr hWnd, UInt32 Msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// 发送讯息
        /// </summary>
        /// <param name="hWnd"></param>
        /// <param name="Msg"></param>
        /// <param name="wParam"></param>
        /// <param name="lParam"></param>
        /// <returns></returns>
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool PostMessage(IntPtr hWnd, Int32 Msg, Int32 wParam, Int32 lParam);

        /// <summary>
        /// These PostMessage overloads follow the same pattern as the SendMessage set above, with
        /// one overload each for signed, unsigned and pointer-sized arguments.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool PostMessage(IntPtr hWnd, Int32 Msg, UInt32 wParam, UInt32 lParam);

        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool PostMessage(IntPtr hWnd, UInt32 Msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// 取得窗口讯息
        /// </summary>
        /// <param name="lpClassName"></param>
        /// <param name="lpWindowName"></param>
        /// <returns></returns>
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        /// <summary>
        /// 注册窗口讯息
        /// </summary>
        /// <param name="lpString"></param>
        /// <returns></returns>
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern int RegisterWindowMessage(string lpString);

        /// <summary>
        /// 訊息碼
        /// </summary>
        private const int WM_COPYDATA = 0x4A;
        #endregion

        public bool OneKey = false;
        public bool KeyHandled = false;

		#region 变数宣告
		/// <summary>
		/// Assigned only in OnInitialize from the host's object. Every SDK call in this class reads
		/// its DEVICE_ID, so the other entry points and handlers need OnInitialize to have run
		/// first.
		/// </summary>
		public DeviceUILibrary.DeviceCLS mDeviceCLS;
        /// <summary>
        /// Cached copy of the current profile, filled by SwitchProfile. The key tables per layer,
        /// the light block and the rapid-trigger tables per layer are all painted from it. Setter
        /// handlers write their change into it only after the device reports success.
        /// </summary>
        private SDK.Device_SDK.PROFILE_TYPE mPROFILE_TYPE;
        /// <summary>
        /// Holds the macro last shown by ShowMacroList, or the last macro key met by
        /// InitKeyFunction. btnStartMacro_Click changes its repeat flag and writes it back to the
        /// selected key.
        /// </summary>
        public MacroAPI.MACRO_DATA_EX MACRO_DATA;
        public DataTable table;
        /// <summary>
        /// Longest title OnInitialize keeps before it cuts the text and appends an ellipsis.
        /// </summary>
        private readonly int m_iAbbr_DeviceName = 30;
        /// <summary>
        /// The name as OnInitialize cut it, which InitName shows.
        /// </summary>
        private string m_strAbbr_DeviceName = string.Empty;
        public string ConfigReadDe_SupportVersion = string.Empty;
        public string ConfigReadDe_Version = string.Empty;
        /// <summary>
        /// Passed as the time argument when linkUpdateFW_Click starts the updater.
        /// </summary>
        public string fw_update_elapsed_time = string.Empty;
        public string ConfigReadDePath = string.Empty;
        public string DeviceReadVersion = string.Empty;
        
        /// <summary>
        /// Created by InitMacro. It lists the saved macros for lb_ApplyMacro and returns one macro
        /// by its ID text in lb_ApplyMacro_SelectionChanged.
        /// </summary>
        MacroSDK macroSDK;
		private List<MacroAPI.MACRO_DATA_EX> _DATA_Exes;

        /// <summary>
        /// The seven colour slot buttons, filled in the constructor in the order c1 to c7. Position
        /// i pairs with LedColor[i] in InitLight and LightSetting. Each Tag holds the slot number
        /// that is compared with cbCurrentledColorIndexe.
        /// </summary>
        public List<RadioButton> LabelsList = new List<RadioButton>();
        /// <summary>
        /// Key buttons of the visible layer, in panel order. A button's position is the device key
        /// index used in every KeyTable access and every SetKeyFunction, SetMacro and SetDKS call.
        /// Normal_Layout and FN_Layout rebuild it when the layer changes.
        /// </summary>
        public List<RadioButton> KeyFunctionList = new List<RadioButton>();
        /// <summary>
        /// Every function button from all categories, plus Default, Macro and DKS. unCheck walks
        /// this list so that only one function button on the page is shown as selected.
        /// </summary>
        public List<RadioButton> radiosAll = new List<RadioButton>();
        /// <summary>
        /// One checkbox per key from ckWPSetting, in panel order. A checkbox's position is the key
        /// index sent with rapid-trigger reads and writes, and its Tag holds a distance for that
        /// key.
        /// </summary>
        private List<CheckBox> KeySettingList = new List<CheckBox>();
        private List<RadioButton> RabMediaList = new List<RadioButton>();
        private List<RadioButton> RabMouseList = new List<RadioButton>();
        private List<RadioButton> RabKeySetting = new List<RadioButton>();
        private List<RadioButton> RabLightSetting = new List<RadioButton>();
        /// <summary>
        /// One-pixel-high copy of the brightness gradient, rebuilt by settingColorBar. The
        /// brightness thumb handlers and FindColorPositions read colours from it.
        /// </summary>
        private Bitmap g_lightBmp;
        /// <summary>
        /// OnDeviceArrival returns this as its result. InitProfile sets it to true before it
        /// selects the current profile, and the 0x9E notification clears it around its own
        /// selection.
        /// </summary>
        private bool bFlag;
        private int backCode = -1;
        /// <summary>
        /// Upper limit on keys of the visible layer that may show the DKS tooltip before DKSEnabled
        /// shows the blocking overlay.
        /// </summary>
        public int DKSCount = 20;
        /// <summary>
        /// Last accepted value of each colour channel, stored as decimal text by RGBTestChanged. A
        /// box cleared by the user falls back to the stored text, and all three are converted to
        /// bytes to build the slot colour.
        /// </summary>
        private string currentColorR = "255";
        private string currentColorG = "255";
        private string currentColorB = "255";
        private ObservableCollection<SDK.ProfileNameEditClass> profileNameEdit = new ObservableCollection<SDK.ProfileNameEditClass>();
        /// <summary>
        /// Profile list returned by the SDK and bound to comPofile. Profiles are looked up by Name
        /// to turn the device's current profile into a combo index.
        /// </summary>
        private ObservableCollection<SDK.ProfileName> ProfileList;
        /// <summary>
        /// Level boxes found in the button templates by G_Loaded. Both lists stay empty until a
        /// template loads, so before then settingLightSpeed and settingLightBrightness only store
        /// the level and the Tag.
        /// </summary>
        private List<CheckBox> radiosSpeed = new List<CheckBox>();
        private List<CheckBox> radiosBrightness = new List<CheckBox>();

        /// <summary>
        /// Colour at the left end of the brightness bar. settingColorBar sets it,
        /// FindColorPositions replaces it with a matched target, and DragDelta paints it into the
        /// checked slot.
        /// </summary>
        System.Windows.Media.Color g_startColor = System.Windows.Media.Color.FromArgb(255, 255, 255, 255);
        /// <summary>
        /// Firmware version read by ShowFirmwareVersion and compared with the update data in Check.
        /// </summary>
        int DeviceVer;
		/// <summary>
		/// Key button the user last clicked, or null before any key is picked. While it is null,
		/// every function button unchecks itself on click and nothing is written to the device.
		/// </summary>
		RadioButton Applybtn;
        bool updateEnd = false;
        /// <summary>
        /// GDI copy of the picker image ii, built in ucDeviceUI_Loaded. DragDelta and
        /// ii_MouseLeftButtonDown read colours from this bitmap by pixel position.
        /// </summary>
        public Bitmap Map = null;
        private bool g_bIsGetColorForImg = true; //是否做获取图片的颜色
        private bool g_bIsColorTextSetting = true; //是否做调整文字颜色

		#endregion

		#region 事件
		/// <summary>
		/// Delegate passed to DeviceApi_OpenDevice as the device callback. OnShow adds
		/// Device__lpfnDeviceDataProc before opening the device, and OnExit and the hide path
		/// remove it.
		/// </summary>
		public event SDK.Device_SDK.LPFN_FW_UPDATE_PROGRESS _lpfnDeviceDataProc = null;
		#endregion

		/// <summary>
		/// Builds the control, sets the localised captions, groups the XAML buttons into lists and
		/// attaches their click logic. Each list is filled in visual order, so a button's position
		/// in its list is the index the device uses.
		/// </summary>
		public Device()
        {
			// InitializeComponent must run before anything else here, because every named element
			// used below is created by it.
			InitializeComponent();
            btnDKS_Save.Content = Internationalization.FindString("Utility.DKS.Save");
			tab_function.Header = Internationalization.FindString("Utility.KB.Settings");
			tab_lighs.Header = Internationalization.FindString("Utility.KB.LightEffect");
			tab_Advanced.Header = Internationalization.FindString("Utility.KB.Advanced");
			tbl_select.Text = Internationalization.FindString("Utility.Main.Select");
			tbl_FunctionType.Text = Internationalization.FindString("Utility.Main.Category");
			lb_Multimedia.Content = Internationalization.FindString("Utility.Main.Multimedia");
			lb_MacroItem.Content = Internationalization.FindString("Utility.Main.Macro");
			lb_KeyBoard.Content = Internationalization.FindString("Utility.Main.Keyboard");
			lb_Mouse.Content = Internationalization.FindString("Utility.Main.Mouse");
			lb_Defult.Content = Internationalization.FindString("Utility.Main.Default");
			lb_Light.Content = Internationalization.FindString("Utility.Main.Lightsetting");
			labPresets.Text = Internationalization.FindString("Utility.Main.Presets");
			btnKeyGame.Content = Internationalization.FindString("Utility.Main.GameMode");
			btnKeyOffice.Content = Internationalization.FindString("Utility.Main.OfficeMode");
			rdo_LightInc.Content = Internationalization.FindString("Utility.Main.BrigInc");
			rdo_LightDec.Content = Internationalization.FindString("Utility.Main.BrigDec");
			rdo_SpeedInc.Content = Internationalization.FindString("Utility.Main.SpeedInc");
			rdo_SpeedDec.Content = Internationalization.FindString("Utility.Main.SpeedDec");
			rdo_LightMode.Content = Internationalization.FindString("Utility.Main.Lampeffect");
			rdo_LightColor.Content = Internationalization.FindString("Utility.Main.LightColor");
			rdo_MediaPlayer.Content = Internationalization.FindString("Utility.Main.MediaPlayer");
			rdo_PlayPause.Content = Internationalization.FindString("Utility.Main.PlayPause");
			rdo_Previous.Content = Internationalization.FindString("Utility.Main.Previous");
			rdo_Next.Content = Internationalization.FindString("Utility.Main.Next");
			rdo_VolUp.Content = Internationalization.FindString("Utility.Main.VolUp");
			rdo_VolDown.Content = Internationalization.FindString("Utility.Main.VolDown");
			rdo_Mute.Content = Internationalization.FindString("Utility.Main.Mute");
			rdo_LeftButton.Content = Internationalization.FindString("Utility.Main.LeftButton");
			rdo_MidButton.Content = Internationalization.FindString("Utility.Main.MidButton");
			rdo_RightButton.Content = Internationalization.FindString("Utility.Main.RightButton");
			rdo_Forward.Content = Internationalization.FindString("Utility.Main.Forward");
			rdo_Backward.Content = Internationalization.FindString("Utility.Main.Backward");
            rbKeyReset.Content = Internationalization.FindString("Utility.Main.DefaultSetting");
			btnDIYReset.Content = Internationalization.FindString("Utility.Main.Restore");
			tbl_LightType.Text = Internationalization.FindString("Utility.Light.Effect");
			ckSwitchLight.Content = Internationalization.FindString("Utility.Light.EffectOn");
			lb_SpectralCycle.Content = Internationalization.FindString("Utility.Light.SpectralCycle");
			lb_AlwaysOn.Content = Internationalization.FindString("Utility.Light.AlwaysOn");
			lb_SurfLeft.Content = Internationalization.FindString("Utility.Light.SurfLeft");
			lb_Breathing.Content = Internationalization.FindString("Utility.Light.Breathing");
			lb_Snake.Content = Internationalization.FindString("Utility.Light.Snake");
			lb_Magnetic.Content = Internationalization.FindString("Utility.Light.Magnetic");
			lb_SurfMid.Content = Internationalization.FindString("Utility.Light.SurfMid");
			lb_Laser.Content = Internationalization.FindString("Utility.Light.Laser");
			lb_CrossSurfing.Content = Internationalization.FindString("Utility.Light.CrossSurfing");
			lb_Traffic.Content = Internationalization.FindString("Utility.Light.Traffic");
			lb_Rippling.Content = Internationalization.FindString("Utility.Light.Rippling");
			tbl_Setlight.Text = Internationalization.FindString("Utility.Light.LightSettings");
			tbl_Speed.Text = Internationalization.FindString("Utility.Light.Speed");
			tbl_Brightness.Text = Internationalization.FindString("Utility.Light.Brightness");
			tbl_SetWayDown.Text = Internationalization.FindString("Utility.Main.Pressed");
			lb_Tips.Text = Internationalization.FindString("Utility.Main.PleaseMove");
			tbl_SetWayUp.Text = Internationalization.FindString("Utility.Main.SetThreshold");
			lb_Tips_Up.Text = Internationalization.FindString("Utility.Main.RelaxThreshold");
			ckSetting.Content = Internationalization.FindString("Utility.Main.SetRelaxKey");
			btnKeyReset.Content = Internationalization.FindString("Utility.Main.Restore");
			btnDIYReset.Content = Internationalization.FindString("Utility.Main.Restore");
			btnLightReset.Content = Internationalization.FindString("Utility.Main.Restore");
			lb_Heightdown.Text = Internationalization.FindString("Utility.Main.High");
			lb_Lowdown.Text = Internationalization.FindString("Utility.Main.Low");
			lb_RightHigh.Text = Internationalization.FindString("Utility.Main.High");
			lb_RightLow.Text = Internationalization.FindString("Utility.Main.Low");
			LowTime_Flag.Content = Internationalization.FindString("Utility.Main.LowLatency");
            lb_1.Content = Internationalization.FindString("Utility.Main.Normal");
            // Any failure while wiring the lists is shown in a message box and the constructor
            // still returns, so the control can exist with only some of its lists filled.
            try
            {

                // Default, Macro and DKS are added first, so unCheck can clear them together with
                // every category button that follows.
                radiosAll.Add(rbKeyReset);
                radiosAll.Add(rbMacro);
                radiosAll.Add(rbDKS);

                // Choosing Default writes the key's own code back to the device, so the key acts
                // as it did before it was remapped.
                rbKeyReset.Click += (s, e) =>
                {
                    // With no key selected, the else branch undoes the click, so the Default
                    // button never stays checked on its own.
                    if (Applybtn != null)
                    {
                        unCheck((s as RadioButton));
                        if ((s as RadioButton).IsChecked ?? false)
                        {
                            // Default restores the key's own code, taken from its button Tag.
                            byte keyIndex = Convert.ToByte(KeyFunctionList.ToList().FindIndex(v => v == Applybtn));
                            // The Tag is read as a 16-bit number and then cast to a byte, so the
                            // key's own code must lie between 0 and 255 to be stored as it is.
                            var result = Convert.ToInt16(Applybtn.Tag);
                            // The device is written first. The cache, the key colour and the
                            // tooltip change only when SetKeyFunction returns true.
                            if (SDK.Device_SDK.SetKeyFunction(mDeviceCLS.DEVICE_ID, list_KeyModel.SelectedIndex, keyIndex, (byte)result))
                            {

                                // This keeps mPROFILE_TYPE equal to the device, so a later
                                // InitKeyFunction or RadioButton_Click sees the key as unchanged
                                // and shows the Default page.
                                mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex = (byte)result;
                                // #555562 is the same plain colour InitKeyFunction gives to
                                // unchanged keys. Remapped keys use #99FDC415 instead.
                                Applybtn.Background = new SolidColorBrush((System.Windows.Media.Color)ColorConverter.ConvertFromString("#555562"));
                                Applybtn.ToolTip = null;
                                // The macro name label and its Tag are cleared, because the key no
                                // longer holds a macro.
                                lbMacroName.Text = string.Empty;
                                lbMacroName.Tag = null;
                            }
                        }
                    }
                    else
                        (s as RadioButton).IsChecked = false;
                };
                //KeyBoard
                foreach (var obj in spKeyBoard.Children)
                {

                    // Keyboard buttons sit one level deeper, inside WrapPanels, and only those
                    // children are collected. They also go into RabKeySetting, which
                    // InitKeyFunction and RadioButton_Click search by decimal Tag text.
                    if (obj is WrapPanel)
                    {
                        foreach (var keyControl in (obj as WrapPanel).Children)
                        {
                            if (keyControl is RadioButton)
                            {
                                RadioButton rab = (keyControl as RadioButton);
                                RabKeySetting.Add(rab);
                                radiosAll.Add(rab);
                                // Every category handler follows the same steps. It clears the
                                // other buttons, finds the selected key's index, parses this
                                // button's Tag as the function code and writes it with
                                // SetKeyFunction, and on success it mirrors the code in the cache
                                // and repaints the key.
                                rab.Click += (s, e) =>
                                {
                                    if (Applybtn != null)
                                    {
                                        unCheck((s as RadioButton));
                                        byte keyIndex = Convert.ToByte(KeyFunctionList.ToList().FindIndex(v => v == Applybtn));
                                        // Keyboard Tags are decimal.
                                        var result = Convert.ToByte((s as RadioButton).Tag.ToString());
                                        if (SDK.Device_SDK.SetKeyFunction(mDeviceCLS.DEVICE_ID, list_KeyModel.SelectedIndex, keyIndex, result))
                                        {
                                            mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex = result;
                                            Applybtn.Background = new SolidColorBrush((System.Windows.Media.Color)ColorConverter.ConvertFromString("#99FDC415"));
                                            // The tooltip is this button's caption.
                                            // InitKeyFunction uses the same caption when it
                                            // reloads a keyboard code that is not in
                                            // FunctionNames.
                                            Applybtn.ToolTip = (s as RadioButton).Content.ToString();
                                        }
                                    }
                                    else
                                        (s as RadioButton).IsChecked = false;
                                };
                            }
                        }
                    }
                }
                //mouse
                foreach (var mouseBtn in wpMouse.Children)
                {
                    // Mouse buttons are direct children of wpMouse and are collected into
                    // RabMouseList. RadioButton_Click uses that list to reselect a stored mouse
                    // function.
                    if (mouseBtn is RadioButton)
                    {
                        RadioButton rab = (mouseBtn as RadioButton);
                        RabMouseList.Add(rab);
                        radiosAll.Add(rab);
                        rab.Click += (s, e) =>
                        {
                            if (Applybtn != null)
                            {
                                unCheck((s as RadioButton));
                                byte keyIndex = Convert.ToByte(KeyFunctionList.ToList().FindIndex(v => v == Applybtn));
                                // Mouse, media and light Tags are hex, so they are parsed with
                                // base 16.
                                var result = Convert.ToByte((s as RadioButton).Tag.ToString(), 16);
                                if (SDK.Device_SDK.SetKeyFunction(mDeviceCLS.DEVICE_ID, list_KeyModel.SelectedIndex, keyIndex, result))
                                {
                                    mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex = result;
                                    Applybtn.Background = new SolidColorBrush((System.Windows.Media.Color)ColorConverter.ConvertFromString("#99FDC415"));
                                    // The tooltip comes from FunctionNames by code, the same table
                                    // InitKeyFunction uses when it repaints keys after a profile
                                    // load.
                                    Applybtn.ToolTip = FunctionClass.FunctionNames[result];
                                }
                            }
                            else
                                (s as RadioButton).IsChecked = false;
                        };
                    }
                }

                //Media
                foreach (var obj in wpMedia.Children)
                {
                    if (obj is RadioButton)
                    {
                        RadioButton rab = (obj as RadioButton);
                        RabMediaList.Add(rab);
                        radiosAll.Add(rab);
                        rab.Click += (s, e) =>
                        {
                            if (Applybtn != null)
                            {
                                unCheck((s as RadioButton));
                                byte keyIndex = Convert.ToByte(KeyFunctionList.ToList().FindIndex(v => v == Applybtn));
                                var result = Convert.ToByte((s as RadioButton).Tag.ToString(), 16);
                                if (SDK.Device_SDK.SetKeyFunction(mDeviceCLS.DEVICE_ID, list_KeyModel.SelectedIndex, keyIndex, result))
                                {
                                    mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex = result;
                                    Applybtn.Background = new SolidColorBrush((System.Windows.Media.Color)ColorConverter.ConvertFromString("#99FDC415"));
                                    Applybtn.ToolTip = FunctionClass.FunctionNames[result];
                                }
                            }
                            else
                                (s as RadioButton).IsChecked = false;
                        };
                    }
                }

                // Buttons in wpLight are assigned to keys like media and mouse buttons, with hex
                // Tags. They are collected in RabLightSetting so RadioButton_Click can reselect
                // them.
                foreach (var obj in wpLight.Children)
                {
                    if (obj is RadioButton)
                    {
                        RadioButton rab = (obj as RadioButton);
                        RabLightSetting.Add(rab);
                        radiosAll.Add(rab);
                        rab.Click += (s, e) =>
                        {
                            if (Applybtn != null)
                            {
                                unCheck((s as RadioButton));
                                byte keyIndex = Convert.ToByte(KeyFunctionList.ToList().FindIndex(v => v == Applybtn));
                                var result = Convert.ToByte((s as RadioButton).Tag.ToString(), 16);
                                if (SDK.Device_SDK.SetKeyFunction(mDeviceCLS.DEVICE_ID, list_KeyModel.SelectedIndex, keyIndex, result))
                                {
                                    mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex = result;
                                    Applybtn.Background = new SolidColorBrush((System.Windows.Media.Color)ColorConverter.ConvertFromString("#99FDC415"));
                                    Applybtn.ToolTip = FunctionClass.FunctionNames[result];
                                }
                            }
                            else
                                (s as RadioButton).IsChecked = false;
                        };
                    }
                }

                // KeyFunctionList starts with the normal-layer panel.
                // list_KeyModel_SelectionChanged rebuilds it from the Fn panel when layer 1 is
                // chosen.
                foreach (var obj in rabKeyPanel.Children)
                {
                    if (obj is RadioButton)
                    {
                        RadioButton rab = (obj as RadioButton);
                        KeyFunctionList.Add(rab);
                    }
                }

        
                //UI ckbox set
                foreach (var obj in ckWPSetting.Children)
                {
                    // Each key checkbox gets three handlers and is then appended to
                    // KeySettingList. The order of appending sets the key index sent with
                    // rapid-trigger calls.
                    if (obj is CheckBox)
                    {
                        CheckBox ckbox = (CheckBox)obj;
                        // Any programmatic check made while global mode is on is undone at once,
                        // so no key appears selected in that mode.
                        ckbox.Checked += (s, e) =>
                        {
                            // A key box can be checked only in per-key mode.
                            if (ckSetting.IsChecked == false)
                            {
                                (s as CheckBox).IsChecked = false;
                            }
                        };
                        ckbox.MouseEnter += (s, e) =>
                        {
                            // Dragging with the left button held selects each key passed over and
                            // loads that key's distances onto the sliders.
                            if (e.LeftButton == MouseButtonState.Pressed)
                            {
                                if ((ckSetting.IsChecked ?? false))
                                {
                                    (s as CheckBox).IsChecked = true;
                                    // The checkbox's position in KeySettingList is passed to the
                                    // device as the key index.
                                    var index = KeySettingList.FindIndex(v => v == (s as CheckBox));
                                    // The distances come from the device for the current
                                    // low-latency setting, not from the cached table, so the
                                    // sliders show what the keyboard holds now.
                                    var keyDistance = SDK.Device_SDK.GetKEY_RAPID_TRIGGER_INFO(mDeviceCLS.DEVICE_ID, (byte)index, LowTime_Flag.IsChecked.Value);
                                    cbBreakDistance.Value = keyDistance.Data.cbBreakDistance;
                                    cbMakeDistance.Value = keyDistance.Data.cbMakeDistance;
                                    // The Tag records this key's actuation distance as text after
                                    // the slider has been set.
                                    KeySettingList[index].Tag = cbMakeDistance.Value.ToString();
                                }
                            }
                        };
                        // In per-key mode a left press toggles the box by hand. In global mode the
                        // first press switches to per-key mode and selects the pressed key.
                        ckbox.PreviewMouseLeftButtonDown += (s, e) =>
                        {
                            if ((ckSetting.IsChecked ?? false))
                            {
                                if ((s as CheckBox).IsChecked ?? false)
                                {
                                    (s as CheckBox).IsChecked = false;
                                }
                                else
                                {
                                    (s as CheckBox).IsChecked = true;
                                    var index = KeySettingList.FindIndex(v => v == (s as CheckBox));
                                    var keyDistance = SDK.Device_SDK.GetKEY_RAPID_TRIGGER_INFO(mDeviceCLS.DEVICE_ID, (byte)index, LowTime_Flag.IsChecked.Value);
                                    cbBreakDistance.Value = keyDistance.Data.cbBreakDistance;
                                    cbMakeDistance.Value = keyDistance.Data.cbMakeDistance;
                                    KeySettingList[index].Tag = cbMakeDistance.Value.ToString();
                                }
                                // Marking the event handled stops the CheckBox's own click toggle,
                                // which would otherwise reverse the state set just above.
                                e.Handled = true;
                            }
                            else
                            {
                                // In global mode, clicking a key switches to per-key mode and
                                // selects that key.
                                if (ckSetting.IsChecked == false)
                                {
                                    // Per-key mode is turned on before the box is checked. If the
                                    // order were reversed, the Checked handler above would see
                                    // global mode and clear the box again.
                                    ckSetting.IsChecked = true;
                                    (s as CheckBox).IsChecked = true;

                                    var index = KeySettingList.FindIndex(v => v == (s as CheckBox));
                                    var keyDistance = SDK.Device_SDK.GetKEY_RAPID_TRIGGER_INFO(mDeviceCLS.DEVICE_ID, (byte)index, LowTime_Flag.IsChecked.Value);
                                    cbBreakDistance.Value = keyDistance.Data.cbBreakDistance;
                                    cbMakeDistance.Value = keyDistance.Data.cbMakeDistance;
                                    KeySettingList[index].Tag = cbMakeDistance.Value.ToString();

                                    e.Handled = true;
                                }
                            }
                        };
                        KeySettingList.Add(ckbox);
      
                    }
                }

          

                // Buttons in lightKey are unchecked after every click, so they work as momentary
                // buttons and keep no selection.
                foreach (var obj in lightKey.Children)
                {
                    if (obj is RadioButton)
                    {
                        (obj as RadioButton).Click += (s, e) =>
                        {
                            (s as RadioButton).IsChecked = false;
                        };
                    }
                }



                //profile sample 
                btnProfileIn.Click += (s, e) =>
                {
                    // 要將選取過後的檔案路徑及檔名回傳給 控制項
                    // openFileDialog.FileName 路徑 + 檔名
                    OpenFileDialog openFileDialog = new OpenFileDialog();
                    openFileDialog.Title = Internationalization.FindString("Utility.Profile.Import");

                    // 設置檔案類型
                    openFileDialog.DefaultExt = ".profile";
                    openFileDialog.Filter = "profile files(.profile)|*.profile";
                    if (openFileDialog.ShowDialog() == true)
                    {
                        // The file name without its extension becomes the profile name on the
                        // device and is used to find the new entry afterwards.
                        string profileName = Path.GetFileNameWithoutExtension(openFileDialog.FileName);
                        // A new name is imported directly. An existing name is imported only after
                        // the Msg dialog returns true.
                        if (!ProfileList.ToList().Exists(v => v.Name == profileName))
                        {
                            // After a successful import, InitProfile reloads the list and sets
                            // bFlag. Selecting the imported profile then also makes
                            // comPofile_SelectionChanged switch the device to it and load every
                            // panel.
                            if (SDK.Device_SDK.ImportProfile(mDeviceCLS.DEVICE_ID, openFileDialog.FileName, profileName))
                            {
                                // If the name is not found after the reload, FindIndex gives -1
                                // and the combo is left with no selection.
                                InitProfile();
                                var result = ProfileList.ToList().FindIndex(v => v.Name == profileName);
                                comPofile.SelectedIndex = result;
                            }
                        }
                        else
                        {
                            // An existing name needs confirmation through the Msg dialog. Any
                            // result other than true skips the import, and the existing profile
                            // stays as it was.
                            Msg d = new Msg();

                            // Once confirmed, the same import, reload and select steps run as for
                            // a new name.
                            if (d.ShowDialog() == true)
                            {
                                if (SDK.Device_SDK.ImportProfile(mDeviceCLS.DEVICE_ID, openFileDialog.FileName, profileName))
                                {
                                    InitProfile();
                                    var result = ProfileList.ToList().FindIndex(v => v.Name == profileName);
                                    comPofile.SelectedIndex = result;
                                }
                            }
                        }

                    }
                };

                // The profile named in the combo's text is written to the path the user picks. No
                // message follows the export.
                btnProfileOut.Click += (s, e) =>
                {
                    var profileName = comPofile.Text;
                    // The Microsoft.Win32.SaveFileDialog class is used in WPF instead of SaveFileDialog.
                    Microsoft.Win32.SaveFileDialog saveFileDialog = new Microsoft.Win32.SaveFileDialog();
                    saveFileDialog.Title = Internationalization.FindString("Utility.Profile.Export");
                    saveFileDialog.RestoreDirectory = true;
                    saveFileDialog.FileName = profileName;
                    saveFileDialog.Filter = "profile files (*.profile)|*.profile";
                    if (saveFileDialog.ShowDialog() == true)
                    {

                        // The file name chosen in the dialog is the target, and profileName
                        // chooses which device profile is written to it.
                        SDK.Device_SDK.ExportProfile(mDeviceCLS.DEVICE_ID, saveFileDialog.FileName, profileName);
                    }
                };

				//Light

				
				LabelsList.Add(c1);
                // The order c1 to c7 sets each slot's position, which must match the LedColor
                // entries read in InitLight and written in LightSetting.
                LabelsList.Add(c2);
                LabelsList.Add(c3);
                LabelsList.Add(c4);
                LabelsList.Add(c5);
                LabelsList.Add(c6);
                LabelsList.Add(c7);

                foreach (var c in LabelsList)
                {
                    // Checking a slot sends the whole light block. Because LightSetting reads the
                    // checked slot's Tag, the device's current colour index becomes this slot.
                    c.Click += (s, e) =>
                    {
                        if ((s as RadioButton).IsChecked ?? false)
                        {
                            LightSetting();
                        }
                    };
                }


            }
            catch (Exception ex)
            {
                // The full exception text is shown, and construction continues with whatever was
                // wired before the failure.
                MessageBox.Show(ex.ToString());
            }
        }




        /// <summary>
        ///  重置DKS距離值
        /// </summary>
        public void UncheckAllKeys()
        {
            // Puts both sliders at 10 and clears every key selection. Only the UI changes here,
            // and nothing is written to the device.
            cbMakeDistance.Value = 10;
            cbBreakDistance.Value = 10;
            for (int i = 0; i < KeySettingList.Count; i++)
            {
                KeySettingList[i].IsChecked = false;
            }
        }

        /// <summary>
        /// Clears every function button except the one passed in, empties the macro step list and
        /// clears the saved-macro selection. Setting SelectedIndex to -1 raises
        /// lb_ApplyMacro_SelectionChanged, which returns early for -1, so no macro is written.
        /// </summary>
        private void unCheck(RadioButton radio)
        {
            foreach (RadioButton rab in radiosAll)
            {
                if (rab != radio)
                {
                    rab.IsChecked = false;
                }
            }
            // Passing null for radio would uncheck every button, because no button equals null.
            lb_Macro.ItemsSource = null;
            lb_ApplyMacro.SelectedIndex = -1;
        }



        /// <summary>
        /// Attached in ucDeviceUI_Loaded. The body is empty, so DPI changes need no work here.
        /// </summary>
        private void MainWindow_DpiChanged(object sender, DpiChangedEventArgs e)
        {
        }

        /// <summary>
        /// 开放消息处理的函数
        /// </summary>
        /// <returns></returns>
        public void OnCopyData(DeviceUILibrary.COPYDATASTRUCT stuCopyData, IntPtr lParam)
        {
            // Copies the WM_COPYDATA payload into a buffer after a leading gap and decodes that
            // part as UTF-16. The text is used only in the debug message box below.
            string strMsgContent = string.Empty;

            try
            {
                //获取完整数据内容
                int intStructSize = Marshal.SizeOf(stuCopyData) * 2;//因使用@"bytes\u0000\u0000lpData",所以内存大小需*2
                // Example: if the struct size is 24, the gap is 48 bytes. With cbData 10 the
                // buffer is 58 bytes, and the decoded part is the last 10 bytes, which are five
                // UTF-16 characters.
                int intBuffSize = intStructSize + stuCopyData.cbData;
                byte[] data = new byte[intBuffSize];
                // When cbData is 0 nothing is copied and strMsgContent ends empty.
                if (stuCopyData.cbData > 0)
                    Marshal.Copy(stuCopyData.lpData, data, intStructSize, stuCopyData.cbData);//lpData 的数据

                //获取实际字符串数据
                strMsgContent = Encoding.Unicode.GetString(data.Skip(intStructSize).Take(intBuffSize - intStructSize).ToArray());

                // The message box appears only when the host marks the device for UI testing.
                if (mDeviceCLS.TestDeviceUIFlag)
                {
                    MessageBox.Show("消息处理通知：" + stuCopyData.ToString()
                        + "\ndwData：" + stuCopyData.dwData.ToString()
                        + "\ncbData：" + stuCopyData.cbData.ToString()
                        + "\nlpData：" + stuCopyData.lpData
                        + "\nstrMsgContent：" + strMsgContent);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// **开放初始化的处理函数。
        /// 设备左侧列表栏点击时，[menu.Checked]会调用此处理。
        /// 需要独自实现设备的初始化处理。
        /// - 比如核对【绑定Key】是否存在，
        /// - 不存在就进行相应的初始化处理；
        /// - 若已处理过相应【绑定Key】的初始化，则返回True就好。
        /// 当OnInitialize初始化失败返回False时，【右侧区域】与左侧列表间将不做跳转，原地不动。
        /// 故可用于设备的初始化是否可行的判定。
        /// </summary>
        /// <param name="strDEVICE_INFO">
        /// **设备信息(JSON格式化信息)：
        /// [
        /// {
        /// "DEVICE_ID":"设备ID",
        /// "DEVICE_NAME":"设备名称",
        /// "DEV_TYPE":"设备类型",
        /// "MAX_RESOLUTION":"最大分辨率",
        /// "EP_AMOUNT":"支持端點數量",
        /// "TestDeviceUIFlag":"Debug调式标识(Yes or No)",
        /// "USED_COUNT":"表示设备的插拔次数",
        /// "MESSAGE":"表示与设备ID关联的消息"
        /// },
        /// {
        /// "DEVICE_ID":"设备ID",
        /// "DEVICE_NAME":"设备名称",
        /// "DEV_TYPE":"设备类型",
        /// "MAX_RESOLUTION":"最大分辨率",
        /// "EP_AMOUNT":"支持端點數量",
        /// "TestDeviceUIFlag":"Debug调式标识(Yes or No)",
        /// "USED_COUNT":"表示设备的插拔次数",
        /// "MESSAGE":"表示与设备ID关联的消息"
        /// },
        /// ]
        /// </param>
        /// <returns></returns>
        public bool OnInitialize(object objJson, string strTheme, string strLanguage)
        {
            // objJson is cast directly to DeviceCLS rather than parsed as JSON. An object of
            // another type throws InvalidCastException here, before the try block.
            mDeviceCLS = (DeviceUILibrary.DeviceCLS)objJson;

            //
            bool flag = false;
            string strTitle = string.Empty;
            //
            try
            {
				// For dongle connections this clears DongleFlag, which is static on DeviceCLS and
				// so is shared by every device control.
				if (mDeviceCLS.ConnectModel == DeviceUILibrary.Enum_ConnectModel.Dongle.ToString())
				{
					DeviceUILibrary.DeviceCLS.DongleFlag = false;
				}

                //设错误入口的debug处理(v3.4)
                if (mDeviceCLS.TestDeviceUIFlag)
                {
                    strTitle = "[v3.4] " + mDeviceCLS.DEVICE_NAME + "：完成初始化处理";
                    txbDeviceUI.ToolTip = strTitle;
                }
                else
                {
                    strTitle = mDeviceCLS.DEVICE_NAME;
                    txbDeviceUI.ToolTip = strTitle;
                }

                //设备名过长时加”...”显示(v3.4)
                if (strTitle.Length <= m_iAbbr_DeviceName)
                {
                    strTitle = mDeviceCLS.DEVICE_NAME;
                }
                else
                {
                    // The length check uses strTitle, which includes the debug prefix when
                    // TestDeviceUIFlag is set. Example: a 40-character title becomes its first 30
                    // characters followed by "...". A title of 30 characters or fewer is replaced
                    // by the bare device name.
                    strTitle = strTitle.Substring(0, m_iAbbr_DeviceName) + "...";
                }
                // InitName later copies this stored text into txbDeviceUI, while the full title
                // stays in the tooltip.
                m_strAbbr_DeviceName = strTitle;

                //
                flag = true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            // True whenever no exception occurs. Every exception is rethrown, so this method never
            // returns false.
            return flag;
        }

        /// <summary>
        /// **开放退出处理的函数。
        /// 用于退出此UI,或者关闭软件时的处理。
        /// </summary>
        public void OnExit()
        {
            try
            {
                // The device ID is wrapped in a new StringBuilder for the native call, and the
                // handle is closed before the callback is unsubscribed.
                SDK.Device_SDK.DeviceApi_CloseDevice(new StringBuilder(mDeviceCLS.DEVICE_ID));
                // A newly created delegate can remove the earlier one, because delegate equality
                // compares the target object and the method.
                _lpfnDeviceDataProc -= new SDK.Device_SDK.LPFN_FW_UPDATE_PROGRESS(Device__lpfnDeviceDataProc);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 开放更新数据显示在UI上的函数。
        /// </summary>
        /// <param name="strContext"></param>
        public void OnUpdateData(string strContext)
        {
            // Does nothing unless TestDeviceUIFlag is set, in which case it only shows the update
            // text. The same pattern is used by OnThemeChanged, OnLanguageChanged and
            // OnMacroChanged.
            try
            {
                //可以不作为开放函数。
                //通过设备信息中的【TestDeviceUIFlag】标识，
                //设备软件的调试时使用。

                //v3.6 modi
                if (mDeviceCLS.TestDeviceUIFlag)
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
        /// 开放设备接续接后的函数
        /// </summary>
        /// <param name="strDevicePath"></param>
        /// <returns></returns>
        public bool OnDeviceArrival(string strDevicePath)
        {
			try
			{
				// Waits half a second, then loads the profiles and firmware version, shows the
				// name and checks for updates. InitProfile's selection also runs the full profile
				// load through comPofile_SelectionChanged.
				Thread.Sleep(500);
                Init();
                InitName();
                Check();
			}
			catch (Exception ex)
			{
				throw ex;
			}
			// bFlag is true once InitProfile gets past reading the current profile. If it fails
			// earlier, its catch shows a message and bFlag keeps its previous value.
			return bFlag;
        }

        /// <summary>
        /// Shows the update badge only when FWProgram is "True" and the firmware is at least
        /// int_support_ver but below int_version. Example: with support 0x100 and latest 0x105, a
        /// device at 0x103 shows Upgradeable with Tag "1", while a device at 0x105 shows Newest and
        /// disables the label. DeviceVer must be read first, which Init does through
        /// ShowFirmwareVersion.
        /// </summary>
        public void Check()
        {
            // The badge is hidden first, so it stays hidden whenever any of the conditions below
            // fails.
            imgUpdateLogo.Visibility = Visibility.Collapsed;
            if (Config_Common.Get_KeyValue("FWProgram") == "True")
            {
                // The update data for this device ID is read into MyXml before its version fields
                // are compared.
                MyXml.ReadXml(mDeviceCLS.DEVICE_ID);
                if (DeviceVer >= MyXml.int_support_ver)
                {
                    if (DeviceVer < MyXml.int_version)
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
            }
        }

        /// <summary>
        /// Only InitProfile runs here, and it also reads the firmware version that Check needs.
        /// </summary>
        private void Init()
        {
            InitProfile();
        }

        public void ShowFirmwareVersion()
        {

            DeviceVer = SDK.Device_SDK.GetFirmwareVersion(mDeviceCLS.DEVICE_ID);
            // The version is printed as three hex digits and split as major.minor. For example, a
            // version value of 0x105 gives "105", shown as "v1.05".
            string version = DeviceVer.ToString("X3");
            // The localised format string receives the "vX.YY" text as its single argument.
            txbDeviceVer.Text = string.Format(Internationalization.FindString("Utility.FW.Version"), "v" + version[0] + "." + version[1] + version[2]);
        }

        /// <summary>
        /// Loads the code table, firmware version, profile list and current profile, then selects
        /// that profile in the combo. Errors are shown in a message box rather than passed to the
        /// caller.
        /// </summary>
        private void InitProfile()
        {
            try
            {
                SDK.WinSDK.ConvertXMLToDataSet();
                ShowFirmwareVersion();
                // Clearing the selection first keeps the combo from holding a stale item while
                // ItemsSource is replaced.
                comPofile.SelectedIndex = -1;
                // The list is replaced while the selection is -1. Assigning ItemsSource then
                // raises no profile switch for an old item.
                ProfileList = SDK.Device_SDK.GetProfileName(mDeviceCLS.DEVICE_ID);
                comPofile.ItemsSource = ProfileList;
                string CurrentPro = SDK.Device_SDK.GetCurrentProfile(mDeviceCLS.DEVICE_ID);
                // The onboard profile name is compared in its localised form, because the list
                // shows localised names.
                CurrentPro = FindOnBoard(CurrentPro);
                // bFlag is set before the selection below. A match therefore makes
                // comPofile_SelectionChanged call SetCurrentProfile and load every panel from the
                // device.
                bFlag = true;
                // If the current name is not in the list, FindIndex gives -1 and the combo stays
                // empty.
                comPofile.SelectedIndex = ProfileList.ToList().FindIndex(v => v.Name == CurrentPro);

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Turns the device's fixed name for that profile into its localised caption, and returns
        /// any other name unchanged, so it can be compared with the names in ProfileList.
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
        /// Receives notifications from the SDK. Dispatcher.Invoke blocks the calling thread until
        /// the UI work below has finished.
        /// </summary>
        public void Device__lpfnDeviceDataProc([MarshalAs(UnmanagedType.LPWStr)] StringBuilder _lpszDevicePath, uint _dwCode, IntPtr _lpcbData, uint _dwDataBytes)
        {
            // An exception thrown on the dispatcher is passed back through Invoke and shown in the
            // message box below.
            try
            {
                // The SDK calls back on its own thread, so all UI work is marshalled to the
                // dispatcher.
                this.Dispatcher.Invoke(() =>
                {

                    // The switch reads bytes 1 and 3, so a notification needs at least 4 data
                    // bytes.
                    int Length = (int)_dwDataBytes;
                    byte[] result = new byte[Length];
                    Marshal.Copy(_lpcbData, result, 0, Length);
                    // Byte 1 of the device report is the event code and byte 3 carries its value.
                    switch (result[1])
                    {
                        // The effect index selects the matching effect entry.
                        // comLightEff_SelectionChanged_1 writes back only when the mouse is over
                        // the list, so this update is not echoed to the device.
                        case 0x94:

                            comLightEff.SelectedIndex = result[3];
                            comLightEff.ScrollIntoView(comLightEff.SelectedItem);

                            break;
                        //顏色
                        case 0x95:
                            // The value is a colour slot index from 0 to 6. Setting IsChecked in
                            // code does not raise Click, so LightSetting is not called.
                            settingColorGrid(result[3]);
                            break;
                        case 0x96:
                            // Only the cache, the Tag and the level boxes change here, and nothing
                            // is sent back to the device.
                            settingLightBrightness(result[3]);
                            break;
                        case 0x97:
                            // As with brightness, this updates the speed display without writing
                            // to the device.
                            settingLightSpeed(result[3]);
                            break;
                        case 0x9E:

                            // The short wait gives the device time before the profile is reread. The
                            // combo box is first moved to the device's new current profile, with bFlag
                            // off so the selection is not sent back to the device.
                            System.Threading.Thread.Sleep(200);
                            bFlag = false;
                            comPofile.SelectedIndex = ProfileList.ToList().FindIndex(v => v.Name == FindOnBoard(SDK.Device_SDK.GetCurrentProfile(mDeviceCLS.DEVICE_ID)));
                            bFlag = true;
                            SwitchProfile();
                            InitKeyFunction();
                            InitLight();
                            InitLowLatencyMode();
                            InitDistance();
                            // ResetBtnControl moves the function panel back to Default, because
                            // the selected key's function may differ in the profile just loaded.
                            ResetBtnControl();
                            break;
                        //resetDistance
                        case 0x9F:

                            // After a distance reset, the profile is reread and the sliders are
                            // refreshed from the table and from any checked keys on the device.
                            SwitchProfile();
                            InitDistance();
                            UpdateDistance();

                            break;

                        default:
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
        /// Loads each checked key's distances from the device into the sliders. With several keys
        /// checked, the sliders end up showing the last one in panel order.
        /// </summary>
        public void UpdateDistance()
        {
            for (int i = 0; i < KeySettingList.Count; i++)
            {

                if (KeySettingList[i].IsChecked ?? false)
                {
                    var keyDistance = SDK.Device_SDK.GetKEY_RAPID_TRIGGER_INFO(mDeviceCLS.DEVICE_ID, (byte)i, LowTime_Flag.IsChecked.Value);
                    cbBreakDistance.Value = keyDistance.Data.cbBreakDistance;
                    cbMakeDistance.Value = keyDistance.Data.cbMakeDistance;
                    KeySettingList[i].Tag = cbMakeDistance.Value.ToString();
                }
            }
        }

        /// <summary>
        /// 设定颜色值
        /// </summary>
        /// <param name="index"></param>
        public void settingColorGrid(int index)
        {
            // The index must be 0 to 6. Any other value is outside LabelsList and throws
            // ArgumentOutOfRangeException.
            LabelsList[index].IsChecked = true;
        }


        private void InitName()
        {
            txbDeviceUI.Text = m_strAbbr_DeviceName;
        }

        /// <summary>
        /// 开放设备线路拔除后的处理函数
        /// </summary>
        /// <returns></returns>
        public bool OnDeviceRemoved(string strDevicePath)
        {
            // Only the device handle is closed here, and the callback subscription is left as it
            // is. The method returns true unless the close throws.
            bool flag = false;
            try
            {
                SDK.Device_SDK.DeviceApi_CloseDevice(new StringBuilder(mDeviceCLS.DEVICE_ID));
                flag = true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return flag;
        }

        /// <summary>
        /// 開放設備Show的應用處理函數
        /// 右侧区域中此UI已显示的场合时重复被[Show]被调用的情况存在
        /// OesDeviceUILibrary.OesDeviceUserControl.DataRefresh(bool bShow, string strContext)
        /// <param name="bShow">
        /// 设备的左侧列表点击时，
        /// * 【bShow】显示标识为True，
        /// * [ucDevice.DataRefresh(true, "...")] 左侧列表上没有设备点击时，
        /// * 右键菜单【显示设备UI】 或 配置文件[DeviceUI.xml]中【DEVICE_DISPLAY】设定为1的场合，
        /// * 
        /// 设备的左侧列表点击时，
        /// * 【bShow】显示标识为False，
        /// * [ucDevice.DataRefresh(false, "...")] 左侧列表上没有设备点击时，
        /// * 右键菜单【隐藏设备UI】 或 配置文件[DeviceUI.xml]中【DEVICE_DISPLAY】设定为0的场合，
        /// </param>
        /// <param name="strContext">自定义Message讯息</param>
        public void OnShow(bool bShow, string strContext)
        {
            try
            {

                // strContext selects the action. The texts compared below must match exactly what
                // the host sends, and any other text with bShow false does nothing.
                if (bShow && (strContext == "InitMacro"))
                {
                    InitMacro();
                }

                //右键菜单[隐藏设备UI] 或 配置文件中[DEVICE_DISPLAY]设定为0的场合
                if (strContext == "隐藏设备UI")
                {
                    //Add by 2017-0309
                    SDK.Device_SDK.DeviceApi_CloseDevice(new StringBuilder(mDeviceCLS.DEVICE_ID));
                    // Hiding closes the device first and then removes the callback, the same order
                    // OnExit uses.
                    _lpfnDeviceDataProc -= new SDK.Device_SDK.LPFN_FW_UPDATE_PROGRESS(Device__lpfnDeviceDataProc);
                }

                //右键菜单[显示设备UI] 或 配置文件中[DEVICE_DISPLAY]设定为1的场合
                if (strContext == "显示设备UI")
                {
                    //Add by 2017-0309
                    _lpfnDeviceDataProc += new SDK.Device_SDK.LPFN_FW_UPDATE_PROGRESS(Device__lpfnDeviceDataProc);
                    // The event field itself is passed to the SDK as the callback, so the handler
                    // must be added before OpenDevice is called.
                    SDK.Device_SDK.DeviceApi_OpenDevice(new StringBuilder(mDeviceCLS.DEVICE_ID), _lpfnDeviceDataProc);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 开放界面风格变化的Event
        /// </summary>
        /// <param name="strNewTheme"></param>
        public void OnThemeChanged(string strNewTheme)
        {
            // Shows a debug message only when TestDeviceUIFlag is set, and otherwise does nothing.
            try
            {
                //可以不作为开放函数。
                //通过设备信息中的【TestDeviceUIFlag】标识，
                //设备软件的调试时使用。

                //v3.6 modi
                if (mDeviceCLS.TestDeviceUIFlag)
                {
                    MessageBox.Show(mDeviceCLS.DEVICE_NAME + "：UI风格切换的处理。" +
                  "\n切换的新风格：" + strNewTheme);

                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        ///  开放语言种类变更的Event Add v3.2
        /// </summary>
        /// <param name="strNewLanguage">切换的新语言</param>
        public void OnLanguageChanged(string strNewLanguage)
        {
            try
            {
                //可以不作为开放函数。
                //通过设备信息中的【TestDeviceUIFlag】标识，
                //设备软件的调试时使用。

                //v3.6 modi
                if (mDeviceCLS.TestDeviceUIFlag)
                {
                    MessageBox.Show(mDeviceCLS.DEVICE_NAME + "：UI语言切换的处理。" +
                  "\n切换的新语言：" + strNewLanguage);
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 開放Macro在UI上修改事件的处理
        /// </summary>
        /// <param name="strMacro"></param>
        public void OnMacroChanged(string strMacro)
        {
            try
            {
                //可以不作为开放函数。
                //通过设备信息中的【TestDeviceUIFlag】标识，
                //设备软件的调试时使用。

                //v3.6 modi
                if (mDeviceCLS.TestDeviceUIFlag)
                {
                    MessageBox.Show(mDeviceCLS.DEVICE_NAME + "：Macro修改变更的处理。" +
               "\nMacro内容：" + strMacro);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Starts DeviceUpdate.exe from the POC_KMP folder under the application directory with
        /// device name, path, connection type and time arguments. Any failure to start shows a
        /// fixed message.
        /// </summary>
        private void linkUpdateFW_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // flag is never set, so extra is passed as "wireless".
                bool flag = false;
                string device_name = this.mDeviceCLS.DEVICE_NAME;

                //key為DEVICE_ID時
                string device_path = this.mDeviceCLS.DEVICE_ID.Replace("\0", "");

                // A name containing spaces is quoted, so the updater receives it as one argument.
                if (device_name.Contains(" "))
                {
                    device_name = "\"" + device_name + "\"";
                }

                // The updater path is built from the application base directory.
                string exe_path = AppDomain.CurrentDomain.BaseDirectory + "\\POC_KMP";

                string arguments = string.Format("device={0} device_path={1} extra={2} time={3}", device_name, device_path, flag == true ? "wired" : "wireless", fw_update_elapsed_time, "1");

                /* 開啟檔案 */
                Process cmd = new Process();
                ProcessStartInfo pstart = new ProcessStartInfo(exe_path + "\\DeviceUpdate.exe", arguments);
                cmd.StartInfo = pstart;
                cmd.StartInfo.UseShellExecute = true;
                cmd.StartInfo.WorkingDirectory = exe_path;
                cmd.Start();
                // Dispose releases only this Process object, and the started updater keeps
                // running.
                cmd.Dispose();

            }
            catch (Exception)
            {
                MessageBox.Show("调用DeviceUpdate.exe失败");
            }
        }

        private void Thumb_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {

        }












        /*For Macro*/
        private void Macro_control_Macro_Data_Event(int MacroId)
        {
            // Shows the new macro's ID in a message box and does nothing else.
            MessageBox.Show("add:" + MacroId.ToString());
        }

        private void Macro_control_macroGetData_Event(Newtonsoft.Json.Linq.JObject Info, Newtonsoft.Json.Linq.JArray Data)
        {
        }
        #region RGBThumb

        /// <summary>
        /// Moves the picker thumb to the pointer, reads the colour under it from Map, rebuilds the
        /// brightness bar from that colour and fills the RGB boxes. Nothing is written to the
        /// device during the drag, because thumb1_PreviewMouseUp sends the colour when the button
        /// is released.
        /// </summary>
        private void DragDelta(object sender, DragDeltaEventArgs e)
        {
            double thumbWidth = thumb1.ActualWidth;
            double thumbHeight = thumb1.ActualHeight;
            double colorRectWidth = SpRGB.ActualWidth;
            double colorRectHeight = SpRGB.ActualHeight;

            // The pointer position is used instead of the drag delta, so the thumb centre follows
            // the pointer even after it has been clamped at an edge.
            var newPos = Mouse.GetPosition(SpRGB);
            double thumbPosX = newPos.X - thumb1.ActualWidth / 2;
            double thumbPosY = newPos.Y - thumb1.ActualHeight / 2;
            // The thumb's top-left may go as low as -7, so its centre can sit on the image edge.
            // Negative values are clamped to 0 before the pixel read.
            double setPosX = Math.Max(-7, Math.Min(thumbPosX, colorRectWidth - thumbWidth / 2));
            double setPosY = Math.Max(-7, Math.Min(thumbPosY, colorRectHeight - thumbHeight / 2));

            Canvas.SetLeft(thumb1, setPosX);
            Canvas.SetTop(thumb1, setPosY);
            // The clamped canvas position is used directly as a Map pixel index, so SpRGB's
            // displayed size and Map's pixel size need to agree.
            var pixel = Map.GetPixel((int)setPosX < 0 ? 0 : (int)setPosX, (int)setPosY < 0 ? 0 : (int)setPosY);
            settingColorBar(System.Windows.Media.Color.FromArgb(pixel.A, pixel.R, pixel.G, pixel.B));
            // Passing false for _IsSetting keeps the drag from sending one light write for every
            // mouse move. The checked slot's background is still updated by RGBTestChanged.
            SetRGBText(pixel.R, pixel.G, pixel.B, false, false);

            if (comLightEff.SelectedItem is ListBoxItem)
            {
                    // For effects with colour (Tag 1 or 2), dragging tints the checked slot live
                    // with the start colour.
                    if ((comLightEff.SelectedItem as ListBoxItem).Tag!=null)
                        if ((comLightEff.SelectedItem as ListBoxItem).Tag.ToString() == "1" || (comLightEff.SelectedItem as ListBoxItem).Tag.ToString() == "2")
                            {
                            var result = LabelsList.ToList().Find(v => v.IsChecked ?? false);
                                result.Background = new SolidColorBrush(g_startColor);
                            }
            }


        }
        #endregion

        /// <summary>
        /// Switches profile: the device is told first, then SwitchProfile rereads the whole profile
        /// and each panel is redrawn from it. A failure while loading is shown in a message box
        /// after the device has already switched.
        /// </summary>
        private void comPofile_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (comPofile.SelectedItem != null)
            {
                // bFlag stays false until the first profile list has loaded, so selection changes
                // before that do not switch the device profile.
                if (bFlag)
                {
                    // The selected item is cast to ProfileName, and its Name is sent as the new
                    // current profile.
                    if (SDK.Device_SDK.SetCurrentProfile(mDeviceCLS.DEVICE_ID, (comPofile.SelectedItem as SDK.ProfileName).Name))
                    {
                        try
                        {
                             // SwitchProfile must run first, because each Init method reads
                             // mPROFILE_TYPE. InitDistance also needs the trigger layer that
                             // InitLowLatencyMode sets.
                             SwitchProfile();
                            InitKeyFunction();
                            InitLight();
                            InitLowLatencyMode();
                            InitDistance();
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show("Loadprofile :" + ex.ToString());
                        }
                    }

                }
            }
        }

        public void InitLowLatencyMode()
        {
            // The layer read here also sets LowTime_Flag below. That raises LowTime_Flag_Checked
            // or LowTime_Flag_Unchecked, which reset the slider range before the step sizes are
            // set here.
            mPROFILE_TYPE.cbCurrentTriggerLayer = SDK.Device_SDK.GetLowLatency(mDeviceCLS.DEVICE_ID);
            // A nonzero trigger layer means low-latency mode, and the same value selects which
            // rapid-trigger table is used.
            LowTime_Flag.IsChecked = mPROFILE_TYPE.cbCurrentTriggerLayer != 0;

            // On this product ID, low-latency mode moves the sliders in steps of 4.
            if (mDeviceCLS.DEVICE_ID.Contains("pid_5036"))
            {
                if (LowTime_Flag.IsChecked ?? false)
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
                // Every other product ID keeps steps of 1 in both modes.
                cbMakeDistance.TickFrequency = 1;
                cbBreakDistance.TickFrequency = 1;

                cbBreakDistance.LargeChange = 1;
                cbMakeDistance.LargeChange = 1;

                cbBreakDistance.SmallChange = 1;
                cbMakeDistance.SmallChange = 1;
            }
 
            // UpdateLayout applies the new tick and step settings to the sliders straight away.
            cbMakeDistance.UpdateLayout();
            cbBreakDistance.UpdateLayout();
		}
        /// <summary>
        /// Reads the table for cbCurrentTriggerLayer, so that layer must already be set, as
        /// InitLowLatencyMode and LowTime_Flag_Click do. Only the sliders change, and the table is
        /// left as it is.
        /// </summary>
        public void InitDistance()
        {
            int makeTemp = 0, makeCount = 0;
            // makeTemp is the first entry's distance, and makeCount counts how many entries
            // anywhere in the table equal it. For example, 68 entries with 50 at 10 and the first
            // at 10 give 50 > 10, so the slider shows 10. If fewer than 11 entries share the first
            // value, the slider keeps its current value.
            for (int i = 0; i < mPROFILE_TYPE.RapidTriggerTable[mPROFILE_TYPE.cbCurrentTriggerLayer].RapidTriggerTable.Length; i++)
            {
                // makeCount is 0 only on the first pass. From then on the first entry has counted
                // itself, so makeTemp stays the first entry's distance.
                if (makeCount == 0)
                {
                    makeTemp = Convert.ToInt16(mPROFILE_TYPE.RapidTriggerTable[mPROFILE_TYPE.cbCurrentTriggerLayer].RapidTriggerTable[i].cbMakeDistance);
                }
                if (makeCount >= 0)
                {
                    if (Convert.ToInt16(mPROFILE_TYPE.RapidTriggerTable[mPROFILE_TYPE.cbCurrentTriggerLayer].RapidTriggerTable[i].cbMakeDistance) == makeTemp)
                    {
                        makeCount++;
                    }
                }

            }

            // At least 11 equal entries are needed before the slider takes the value, so a table
            // where few keys share the first value leaves the slider where it was.
            if (makeCount > 10)
            {
                cbMakeDistance.Value = makeTemp;
            }


            // This uses the same majority rule as the actuation distance above, applied to the
            // release distance.
            int breakTemp = 0, breakCount = 0;
            for (int i = 0; i < mPROFILE_TYPE.RapidTriggerTable[mPROFILE_TYPE.cbCurrentTriggerLayer].RapidTriggerTable.Length; i++)
            {
                if (breakCount == 0)
                {
                    breakTemp = Convert.ToInt16(mPROFILE_TYPE.RapidTriggerTable[mPROFILE_TYPE.cbCurrentTriggerLayer].RapidTriggerTable[i].cbBreakDistance);
                }
                if (breakCount >= 0)
                {
                    if (Convert.ToInt16(mPROFILE_TYPE.RapidTriggerTable[mPROFILE_TYPE.cbCurrentTriggerLayer].RapidTriggerTable[i].cbBreakDistance) == breakTemp)
                    {
                        breakCount++;
                    }
                }
            }

            if (breakCount > 10)
            {
                cbBreakDistance.Value = breakTemp;
            }

        }

        /// <summary>
        /// Rereads the selected profile from the device into mPROFILE_TYPE and replaces any cached
        /// edits. A profile must be selected, because with none the Name access throws.
        /// </summary>
        private void SwitchProfile()
        {
            var profileName = comPofile.SelectedItem as SDK.ProfileName;
            mPROFILE_TYPE = SDK.Device_SDK.GetProfile(mDeviceCLS.DEVICE_ID, profileName.Name);
        }

        /// <summary>
        /// Repaints every key of the current layer from the cache. Each key's colour and tooltip
        /// are reset, and then only keys whose stored function differs from their own Tag are
        /// highlighted and labelled.
        /// </summary>
        private void InitKeyFunction()
        {
            try
            {
                for (int i = 0; i < KeyFunctionList.Count; i++)
                {
                    // The selected key keeps its checked state across the redraw, and every other
                    // key is unchecked.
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
                    // Colour and tooltip are reset for every key, Applybtn included, before the
                    // stored function decides the highlight.
                    KeyFunctionList[i].ToolTip = null;
                    KeyFunctionList[i].Background = new SolidColorBrush((System.Windows.Media.Color)ColorConverter.ConvertFromString("#555562"));
                    // Only keys whose stored function differs from their default Tag are
                    // highlighted and given a tooltip.
                    if (mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[i].cbFunctionIndex != Convert.ToByte(KeyFunctionList[i].Tag))
                    {
                        //macro
                        if (mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[i].cbFunctionIndex == 152)
                        {
                            // Macro keys need a separate read to get the macro name. MACRO_DATA
                            // ends up holding the last macro key on the layer.
                            MACRO_DATA = SDK.Device_SDK.GetKeyFunction(mDeviceCLS.DEVICE_ID, list_KeyModel.SelectedIndex, (byte)i, mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[i].cbFunctionIndex);
                            KeyFunctionList[i].Background = new SolidColorBrush((System.Windows.Media.Color)ColorConverter.ConvertFromString("#99FDC415"));
                            KeyFunctionList[i].ToolTip = SDK.BitCalc.GetStrID(MACRO_DATA.MacroData.Head.chName);
                        }
                        //dks
                        if (mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[i].cbFunctionIndex == 218)
                        {
                            // The lookups below still run for codes 152 and 218, so a
                            // FunctionNames entry or a keyboard button with the same code would
                            // replace this tooltip.
                            KeyFunctionList[i].Background = new SolidColorBrush((System.Windows.Media.Color)ColorConverter.ConvertFromString("#99FDC415"));
                            KeyFunctionList[i].ToolTip = "DKS";
                        }

                        string strValue = string.Empty;


                        // Named functions take priority. Otherwise the tooltip uses the matching
                        // keyboard button's label, and a code with no match keeps the default
                        // look.
                        if (FunctionClass.FunctionNames.TryGetValue(mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[i].cbFunctionIndex, out strValue))
                        {
                            KeyFunctionList[i].Background = new SolidColorBrush((System.Windows.Media.Color)ColorConverter.ConvertFromString("#99FDC415"));
                            KeyFunctionList[i].ToolTip = FunctionClass.FunctionNames[mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[i].cbFunctionIndex];

                        }
                        else
                        {

                            RadioButton keyButton = RabKeySetting.ToList().Find(v => v.Tag.ToString() == mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[i].cbFunctionIndex.ToString());
                            if (keyButton != null)
                            {
                                KeyFunctionList[i].Background = new SolidColorBrush((System.Windows.Media.Color)ColorConverter.ConvertFromString("#99FDC415"));
                                KeyFunctionList[i].ToolTip = keyButton.Content.ToString();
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

        /// <summary>
        /// Applies the cached light block: the on/off switch, the seven slot colours, the checked
        /// slot, the effect, the brightness and the speed.
        /// </summary>
        private void InitLight()
        {
            ckSwitchLight.IsChecked = mPROFILE_TYPE.LightInfo.cbLightOn == 1;
            // LedColor needs at least as many entries as LabelsList, which has seven.
            for (int i = 0; i < LabelsList.Count; i++)
            {


                LabelsList[i].Background = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, mPROFILE_TYPE.LightInfo.LedColor[i].cbRed,
                    mPROFILE_TYPE.LightInfo.LedColor[i].cbGreen, mPROFILE_TYPE.LightInfo.LedColor[i].cbBlue));

            }
            // A cached colour index with no matching slot Tag (0 to 6) makes Find return null,
            // which throws here.
            LabelsList.ToList().Find(v => v.Tag.ToString() == mPROFILE_TYPE.LightInfo.cbCurrentledColorIndexe.ToString()).IsChecked = true;
           
            // Setting the index raises comLightEff_SelectionChanged_1, which switches the colour
            // picker and the speed bar for the effect's Tag. It writes to the device only when the
            // mouse is over the list.
            comLightEff.SelectedIndex = mPROFILE_TYPE.LightInfo.cbLightEffect;

            // These two also set the Tags that LightSetting reads, so any later light edit sends
            // the stored speed and brightness with it.
            settingLightBrightness(mPROFILE_TYPE.LightInfo.cbLightBrightness);
            settingLightSpeed(mPROFILE_TYPE.LightInfo.cbLightSpeed);
        }

        /// <summary>
        /// Builds the whole light block from the current controls, writes it into mPROFILE_TYPE and
        /// sends the full profile to SettingLight. Every lighting control calls this after a
        /// change.
        /// </summary>
        private void LightSetting()
        {
            // Every lighting change sends the whole light block, built from the current UI state.
            mPROFILE_TYPE.LightInfo.cbLightOn = (Convert.ToBoolean(ckSwitchLight.IsChecked) == true ? (byte)1 : (byte)0);
            mPROFILE_TYPE.LightInfo.cbLightEffect = (byte)comLightEff.SelectedIndex;
            // Speed and brightness come from the Tags on btnSpeed and btnBrightness, which the
            // level boxes and the load methods set. A null Tag gives 0 through Convert.ToByte.
            mPROFILE_TYPE.LightInfo.cbLightSpeed = Convert.ToByte(this.btnSpeed.Tag);
            mPROFILE_TYPE.LightInfo.cbLightBrightness = Convert.ToByte(this.btnBrightness.Tag);
            // Exactly one colour slot must be checked, or Find returns null and the lookup throws.
            string result = LabelsList.ToList().Find(v => v.IsChecked ?? false).Tag.ToString();
            mPROFILE_TYPE.LightInfo.cbCurrentledColorIndexe = Convert.ToByte(result);
            // The seven slot backgrounds are the source of truth for the LED colours written to
            // the device.
            for (int i = 0; i < LabelsList.Count; i++)
            {
                // The cast needs every slot background to be a SolidColorBrush, which InitLight
                // and RGBTestChanged assign.
                var color = (SolidColorBrush)LabelsList[i].Background;

                mPROFILE_TYPE.LightInfo.LedColor[i].cbRed = color.Color.R;
                mPROFILE_TYPE.LightInfo.LedColor[i].cbGreen = color.Color.G;
                mPROFILE_TYPE.LightInfo.LedColor[i].cbBlue = color.Color.B;
            }
            // The SDK result is not used, so the cache keeps the new values whether or not the
            // device accepts them.
            SDK.Device_SDK.SettingLight(mDeviceCLS.DEVICE_ID, mPROFILE_TYPE);
        }

        /// <summary>
        /// Handles a click on a key button. It makes the button Applybtn, opens the function page
        /// that matches the stored function and checks the matching button. SwitchBtn also calls it
        /// with null event arguments, which it never reads.
        /// </summary>
        private void RadioButton_Click(object sender, RoutedEventArgs e)
        {

            // Applybtn is set before the lookup, and every later function, macro or DKS write goes
            // to this key.
            Applybtn = sender as RadioButton;
            // The key index is the button's position in KeyFunctionList. It must match the device
            // key table order for the current layer, and Convert.ToByte throws if the button is
            // not found (-1).
            byte keyIndex = Convert.ToByte(KeyFunctionList.ToList().FindIndex(v => v == Applybtn));
            // A function equal to the button's own Tag means the key has its default code, so the
            // Default page is shown.
            if (mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex != Convert.ToByte(KeyFunctionList[keyIndex].Tag))
            {
                // The SDK reads the macro body only for the value this file uses for macros (152).
                if (mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex == 152)
                {

                    try
                    {
                        // Page 1 is the macro category, and ShowMacroList then fills the step
                        // list. A read failure is swallowed, so the page stays empty.
                        list_Functon.SelectedIndex = 1;
                        ShowMacroList(SDK.Device_SDK.GetKeyFunction(mDeviceCLS.DEVICE_ID, list_KeyModel.SelectedIndex, keyIndex, mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex));
                    }
                    catch (Exception)
                    {

                    }
                }
                else if (mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex == 218)//dks
                {
                    try
                    {
                        // DKSEnabled runs here while the previous page is still selected. Setting
                        // the page to 5 below raises list_Functon_SelectionChanged, which runs it
                        // again on the DKS page.
                        DKSEnabled();
                        ClearDKS();
                        var dksData = SDK.Device_SDK.GetKeyDKSFunction(mDeviceCLS.DEVICE_ID, list_KeyModel.SelectedIndex, keyIndex);
                        // The page index must match the category order in list_Functon: 0
                        // Multimedia, 1 Macro, 2 Keyboard, 3 Mouse, 4 Default, 5 DKS, 6 Light.
                        list_Functon.SelectedIndex = 5;
                        rbDKS.IsChecked = true;
                        dks1.defaultDKS();
                        dks2.defaultDKS();
                        dks3.defaultDKS();
                        dks4.defaultDKS();
                        // The four stages map to the four DKS rows in order.
                        dks1.Setting(dksData.Full.Key[0].wStatus);
                        dks2.Setting(dksData.Full.Key[1].wStatus);
                        dks3.Setting(dksData.Full.Key[2].wStatus);
                        dks4.Setting(dksData.Full.Key[3].wStatus);
                        // The button Tags keep the device's function codes, so btnDKS_Save_Click
                        // can write unchanged stages back as they were.
                        btnDKS1.Tag = dksData.Full.Key[0].FunData.cbFunctionIndex;
                        btnDKS2.Tag = dksData.Full.Key[1].FunData.cbFunctionIndex;
                        btnDKS3.Tag = dksData.Full.Key[2].FunData.cbFunctionIndex;
                        btnDKS4.Tag = dksData.Full.Key[3].FunData.cbFunctionIndex;
                        btnDKS1.Content = FunctionClass.KeyCaptions[dksData.Full.Key[0].FunData.cbFunctionIndex];
                        btnDKS2.Content = FunctionClass.KeyCaptions[dksData.Full.Key[1].FunData.cbFunctionIndex];
                        btnDKS3.Content = FunctionClass.KeyCaptions[dksData.Full.Key[2].FunData.cbFunctionIndex];
                        btnDKS4.Content = FunctionClass.KeyCaptions[dksData.Full.Key[3].FunData.cbFunctionIndex];
                        // rbDKS is checked before unCheck, so it is the one button kept while all
                        // others are cleared.
                        unCheck(rbDKS);
                    }
                    catch (Exception)
                    {

                    }
                }
                else//media mouse keyboard
                {


                    // functionPage starts at 0 but is used only when TryGetValue succeeds.
                    int functionPage = 0;
                    // FunctionPage maps a function code to its category page. Codes not in it are
                    // looked up among the keyboard buttons below.
                    if (FunctionClass.FunctionPage.TryGetValue(mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex, out functionPage))
                    {
                        list_Functon.SelectedIndex = functionPage;
                        // Media, mouse and light button Tags are hex strings, so they are parsed
                        // with base 16 before comparing.
                        if (RabMediaList.Exists(v => Convert.ToByte(v.Tag.ToString(), 16) == mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex))
                        {
                            unCheck(RabMediaList.ToList().Find(v => Convert.ToByte(v.Tag.ToString(), 16) == mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex));
                            RabMediaList.ToList().Find(v => Convert.ToByte(v.Tag.ToString(), 16) == mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex).IsChecked = true;

                        }

                        if (RabLightSetting.Exists(v => Convert.ToByte(v.Tag.ToString(), 16) == mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex))
                        {
                            unCheck(RabLightSetting.ToList().Find(v => Convert.ToByte(v.Tag.ToString(), 16) == mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex));
                            RabLightSetting.ToList().Find(v => Convert.ToByte(v.Tag.ToString(), 16) == mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex).IsChecked = true;

                        }
                        if (RabMouseList.Exists(v => Convert.ToByte(v.Tag.ToString(), 16) == mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex))
                        {
                            unCheck(RabMouseList.ToList().Find(v => Convert.ToByte(v.Tag.ToString(), 16) == mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex));
                            RabMouseList.ToList().Find(v => Convert.ToByte(v.Tag.ToString(), 16) == mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex).IsChecked = true;
                        }
                    }
                    else//keyboard
                    {

                        // Keyboard Tags are compared as decimal text with the code. For example,
                        // code 4 matches Tag "4" and code 40 matches Tag "40".
                        if (RabKeySetting.ToList().Exists(v => v.Tag.ToString() == mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex.ToString()))
                        {
                            list_Functon.SelectedIndex = 2;
                            unCheck(RabKeySetting.ToList().Find(v => v.Tag.ToString() == mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex.ToString()));
                            RabKeySetting.ToList().Find(v => v.Tag.ToString() == mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex.ToString()).IsChecked = true;
                        }



                    }
                }
            }
            else
            {
                // The stored function equals the key's own code, so Default is shown and checked
                // for this key.
                list_Functon.SelectedIndex = 4;
                unCheck(rbKeyReset);
                rbKeyReset.IsChecked = true;
                // The DKS rows are emptied because this key has no DKS binding to show.
                ClearDKS();
            }


        }

        /// <summary>
        /// Empties the four DKS key buttons and resets their rows. btnDKS_Save_Click then skips
        /// every stage whose Tag is null.
        /// </summary>
        private void ClearDKS()
        {


            btnDKS1.Tag = null;
            btnDKS2.Tag = null;
            btnDKS3.Tag = null;
            btnDKS4.Tag = null;
            btnDKS1.Content = null;
            btnDKS2.Content = null;
            btnDKS3.Content = null;
            btnDKS4.Content = null;
            dks1.defaultDKS();
            dks2.defaultDKS();
            dks3.defaultDKS();
            dks4.defaultDKS();
        }

        /// <summary>
        /// Shows the dksEnabled overlay when the same key on the other layer already has a DKS
        /// binding. Only layers 0 and 1 are handled, and any other index leaves the overlay as it
        /// is.
        /// </summary>
        private void DKS_Switch(byte keyIndex)
        {
            if (list_KeyModel.SelectedIndex == 0)
            {

                // On layer 0 this checks the Fn layer (index 1) for a DKS binding on the same key,
                // and on layer 1 it checks layer 0.
                if (mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex + 1].KeyTable[keyIndex].cbFunctionIndex == 218)
                {
                    dksEnabled.Visibility = Visibility.Visible;
                }
                else
                {
                    dksEnabled.Visibility = Visibility.Collapsed;
                }

            }
            else if (list_KeyModel.SelectedIndex == 1)
            {

                if (mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex - 1].KeyTable[keyIndex].cbFunctionIndex == 218)
                {
                    dksEnabled.Visibility = Visibility.Visible;
                }
                else
                {
                    dksEnabled.Visibility = Visibility.Collapsed;
                }
            }


        }

        /// <summary>
        /// Shows a macro: it selects the Macro button, fills in the name, ID and repeat mode,
        /// selects the saved macro with the same name and builds the step list. A macro with no key
        /// entries leaves the page unchanged.
        /// </summary>
        public void ShowMacroList(MacroAPI.MACRO_DATA_EX MACRO_DATA)
        {
            // Stored so that btnStartMacro_Click can rewrite this macro with a new repeat flag.
            this.MACRO_DATA = MACRO_DATA;
            if (MACRO_DATA.MacroData.Data.KeyTable.Length != 0)
            {
                // unCheck also clears lb_Macro and the saved-macro selection. That happens before
                // both are filled again below.
                unCheck(rbMacro);
                rbMacro.IsChecked = true;
                // The count box starts at 1 and is overwritten only when the flag holds a repeat
                // count.
                labRunCount.Text = "1";
                // m backs only the step list shown in lb_Macro. Nothing here writes it back to the
                // device.
                SDK.Macro m = new SDK.Macro();
                lbMacroName.Text = SDK.BitCalc.GetStrID(MACRO_DATA.MacroData.Head.chName);
                lbMacroName.Tag = SDK.BitCalc.GetStrID(MACRO_DATA.Head.szMacroID);
                m.MacroID = lbMacroName.Tag.ToString();
                m.Name = lbMacroName.Text;
                // A flag of 254 or 255 selects one of the two repeat modes. Any other value is
                // shown as a repeat count.
                if (MACRO_DATA.MacroData.Data.cbFlag == 254)
                {
                    ck1.IsChecked = true;
                }
                else if (MACRO_DATA.MacroData.Data.cbFlag == 255)
                {
                    ck2.IsChecked = true;
                }
                else
                {
                    ckRunCoun.IsChecked = true;
                    labRunCount.Text = MACRO_DATA.MacroData.Data.cbFlag.ToString();

                }
                m.MacroItemList = new ObservableCollection<SDK.Macro.MacroUIItem>();
                // ItemsSource is bound before the steps are added, and the ObservableCollection
                // shows each Add in the list as it happens.
                lb_Macro.ItemsSource = m.MacroItemList;

				for (int j = 0; j < lb_ApplyMacro.Items.Count; j++)
				{
					if ((lb_ApplyMacro.Items[j] as MacroUI.MacroData).Name == lbMacroName.Text)
					{
						// Selecting the entry raises lb_ApplyMacro_SelectionChanged. When the key
						// already holds a macro, that handler writes the saved macro only if
						// CheckMacro reports a difference from the device copy.
						lb_ApplyMacro.SelectedIndex = j;
						break;
					}
				}
				for (int i = 0; i < MACRO_DATA.MacroData.Data.KeyTable.Length; i++)
                {
                    // Entries with a zero key code are skipped, so only real key events reach the
                    // list.
                    if (MACRO_DATA.MacroData.Data.KeyTable[i].cbVkCode > 0)
                    {
                        byte keycode = MACRO_DATA.MacroData.Data.KeyTable[i].cbVkCode;
                        // The key text comes from the first row of the code table, under the
                        // column "CODE_" plus the code as two hex digits. For example, code 4
                        // reads column CODE_04.
                        string txt = keycode == 0 ? "" : SDK.WinSDK.DataTable.Rows[0]["CODE_" + keycode.ToString("X2")].ToString();
                        // The low 15 bits hold the delay in 5 ms units. For example, a state word
                        // of 0x8064 has low bits 0x64 = 100, so the delay is 100 × 5 = 500 ms.
                        int delay = (int)((MACRO_DATA.MacroData.Data.KeyTable[i].wHeigSpanTime_LowKeyState & 0x7FFFu) * 5);
                        // Bit 15 is the key direction: 1 adds a KeyDown item, 0 adds a KeyUp item.
                        // For 0x8064 this bit is 1, so the entry is a key press.
                        byte action = (byte)(MACRO_DATA.MacroData.Data.KeyTable[i].wHeigSpanTime_LowKeyState >> 15 & 1);

                        // Both branches add the key row first and any Delay row after it, so each
                        // delay belongs to the step above it.
                        if (action == 1)
                        {
                            m.MacroItemList.Add(new SDK.Macro.MacroUIItem()
                            {
                                ID = m.MacroItemList.Count,
                                ItemAction = "KeyDown",
                                ItemType = "按下",
                                KeyCode = keycode,
                                ItemTxt = txt
                            });
                            // A delay of 5 ms or less, which is one unit or none, gets no separate
                            // Delay row in the list.
                            if (delay > 5)
                            {
                                m.MacroItemList.Add(new SDK.Macro.MacroUIItem()
                                {
                                    ID = m.MacroItemList.Count,
                                    ItemAction = "Delay",
                                    ItemType = "毫秒",
                                    ItemTxt = delay.ToString(),
                                    Delay = delay
                                });
                            }
                        }
                        if (action == 0)
                        {
                            m.MacroItemList.Add(new SDK.Macro.MacroUIItem()
                            {
                                ID = m.MacroItemList.Count,
                                ItemAction = "KeyUp",
                                ItemType = "抬起",
                                KeyCode = keycode,
                                ItemTxt = txt
                            });
                            if (delay > 5)
                            {
                                m.MacroItemList.Add(new SDK.Macro.MacroUIItem()
                                {
                                    ID = m.MacroItemList.Count,
                                    ItemAction = "Delay",
                                    ItemType = "毫秒",
                                    ItemTxt = delay.ToString(),
                                    Delay = delay
                                });
                            }
                        }

                    }
                }



            }
        }

        /// <summary>
        /// Sets the repeat flag from whichever option is checked. If several are checked, the last
        /// test wins.
        /// </summary>
        private void btnStartMacro_Click(object sender, RoutedEventArgs e)
        {
            if (ck1.IsChecked ?? false)
            {
                MACRO_DATA.MacroData.Data.cbFlag = 254;
            }
            if (ck2.IsChecked ?? false)
            {
                MACRO_DATA.MacroData.Data.cbFlag = 255;
            }
            if (ckRunCoun.IsChecked ?? false)
            {
                // Convert.ToByte throws unless the text is a whole number from 0 to 255.
                MACRO_DATA.MacroData.Data.cbFlag = Convert.ToByte(labRunCount.Text);
            }
            // With no key selected the method returns here, and MACRO_DATA keeps the new flag
            // without it being sent.
            if (Applybtn == null)
            {
                return;
            }
            var result = Convert.ToByte(KeyFunctionList.ToList().FindIndex(v => v == Applybtn));
            // The macro is written with function code 152 for the selected key. The key colour and
            // the cache change only on success.
            if (SDK.Device_SDK.SetMacro(mDeviceCLS.DEVICE_ID, list_KeyModel.SelectedIndex, result, 152, MACRO_DATA))
            {
                Applybtn.Background = new SolidColorBrush((System.Windows.Media.Color)ColorConverter.ConvertFromString("#99FDC415"));
                mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[result].cbFunctionIndex = 152;
                MessageBox.Show("修改成功");
            }
            else
            {
                MessageBox.Show("修改失败");
            }

        }

        /// <summary>
        /// Creates a new MacroSDK and rebinds the saved-macro list. It runs on every load and when
        /// OnShow receives "InitMacro".
        /// </summary>
        private void InitMacro()
        {
            macroSDK = new MacroSDK();
            lb_ApplyMacro.ItemsSource = macroSDK.Get_MACRO_DATA_EX_All();
        }

        /// <summary>
        /// Shows or hides features according to configuration keys. Only the exact text "True"
        /// enables a feature, and any other value hides it.
        /// </summary>
        public void InitControl()
        {
            if (Config_Common.Get_KeyValue("FWProgram") == "True")
            {
                lbShow.Visibility = Visibility.Visible;
            }
            else
            {
                lbShow.Visibility = Visibility.Collapsed;
            }
            if (Config_Common.Get_KeyValue("Macro_Flag") == "True")
            {
                lb_MacroItem.Visibility = Visibility.Visible;
            }
            else
            {
                lb_MacroItem.Visibility = Visibility.Collapsed;
            }

            if (Config_Common.Get_KeyValue("LowTime_Flag") == "True")
            {
                // For this product ID the low-latency switch stays hidden even when the option is
                // enabled.
                if (mDeviceCLS.DEVICE_ID.Contains("pid_5036"))
                {
                    LowTime_Flag.Visibility = Visibility.Collapsed;
                }
                else
                {
                    LowTime_Flag.Visibility = Visibility.Visible;
                }
            }
            else
            {
                LowTime_Flag.Visibility = Visibility.Collapsed;
            }
            if (Config_Common.Get_KeyValue("DKS_Flag") == "True")
            {
                lb_DKS.Visibility = Visibility.Visible;
            }
            else
            {
                lb_DKS.Visibility = Visibility.Collapsed;
            }

        }


        /// <summary>
        /// Runs every time the control is loaded. It applies the configuration, loads the macros,
        /// attaches the DPI handler and rebuilds Map from the picker image.
        /// </summary>
        private void ucDeviceUI_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                InitControl();
                InitMacro();
                // Removed before it is added, so loading the control again does not subscribe it twice.
                Application.Current.MainWindow.DpiChanged -= MainWindow_DpiChanged;
                Application.Current.MainWindow.DpiChanged += MainWindow_DpiChanged;
                #region LoadMap
                // ii.Source must be a BitmapSource. Otherwise the cast throws and the message box
                // reports LoadMap.
                BitmapSource source = (BitmapSource)ii.Source;
                //建立顧點，可自定義以此為主，所以再引用voidCopyPixel
                Bitmap _map = new Bitmap(source.PixelWidth, source.PixelHeight, PixelFormat.Format32bppPArgb);
                // CopyPixels writes the whole image into the locked buffer using the bitmap's
                // stride. Int32Rect.Empty selects the full source.
                BitmapData m = _map.LockBits(new System.Drawing.Rectangle(System.Drawing.Point.Empty, _map.Size), ImageLockMode.WriteOnly, PixelFormat.Format32bppPArgb);
                source.CopyPixels(System.Windows.Int32Rect.Empty, m.Scan0, (m.Height * m.Stride), m.Stride);
                _map.UnlockBits(m);
                // The previous Map is disposed before it is replaced, so loading again does not
                // keep the old bitmap.
                Map?.Dispose();
                Map = _map; 
            #endregion

            }
            catch (Exception ex)
            {
                MessageBox.Show("LoadMap:" + ex.ToString());
            }

        }



        /// <summary>
        /// Shared by the edit and delete buttons of the profile list. Each button's Tag holds the
        /// name of the profile it acts on.
        /// </summary>
        private void edit_Click(object sender, RoutedEventArgs e)
        {
            var btn = sender as Button;
            if (btn.Name == "edit")
            {
                // The dialog receives the combo and its list. After it closes, the entry is found
                // by the name the dialog returns and selected again.
                EditProfileName d = new EditProfileName(comPofile, mDeviceCLS.DEVICE_ID, btn.Tag.ToString(), (ObservableCollection<SDK.ProfileName>)comPofile.ItemsSource);
                d.Owner = Application.Current.MainWindow;
                d.ShowDialog();
                //
                var profile = (ObservableCollection<SDK.ProfileName>)comPofile.ItemsSource;
                var result = profile.ToList().Find(v => v.Name == d.GetProfile.Name.ToString());
                comPofile.SelectedItem = result;
            }
            else
            {
                var selectedProfile = comPofile.SelectedItem as SDK.ProfileName;
                // The profile currently selected cannot be deleted, and a message is shown
                // instead.
                if (selectedProfile.Name != btn.Tag.ToString() || selectedProfile.Name == null)
                {
                    ObservableCollection<SDK.ProfileName> profiles = (ObservableCollection<SDK.ProfileName>)comPofile.ItemsSource;
                    SDK.ProfileName profileToDelete = profiles.ToList().Find(v => v.Name == btn.Tag.ToString());
                    // The list entry is removed only after the device reports that the profile was
                    // deleted.
                    if (SDK.Device_SDK.DeleteProfile(mDeviceCLS.DEVICE_ID, btn.Tag.ToString()))
                    {
                        profiles.Remove(profileToDelete);
                    }

                   

                }
                else
                {
                    var dialog = new MsgBox(Internationalization.FindString("Utility.Profile.NoCanTitile"));
                    dialog.ShowDialog();
                }

            }




        }

        /// <summary>
        /// Adds a new profile with the first free numbered name. Example: with names 1, 2 and 4 in
        /// use, i = 3 is chosen, and with Index values 0, 1 and 3 in use, insertIndex is 2.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            ObservableCollection<SDK.ProfileName> ItemsSource = (ObservableCollection<SDK.ProfileName>)comPofile.ItemsSource;

            // The first unused localised name from 1 to 100 is chosen, and insertIndex is the
            // smallest Index from 0 to 99 not yet in use.
            for (int i = 1; i <= 100; i++)
            {
                string ProfileNameNew = string.Format(Internationalization.FindString("Utility.Profile.Profile"), i);
                if (!ItemsSource.ToList().Exists(v => v.ConvertName == ProfileNameNew))
                {
                    // If every Index from 0 to 99 is taken, insertIndex stays 0.
                    int insertIndex = 0;
                    for (int j = 0; j < 100; j++)
                    {
                        if (!ItemsSource.ToList().Exists(v => v.Index == j))
                        {
                            insertIndex = j;
                            break;
                        }
                    }
                    SDK.ProfileName newProfile = new SDK.ProfileName()
                    {
                        Index = insertIndex,
                        Name = ProfileNameNew,
                        ConvertName = ProfileNameNew,
                        Add = Visibility.Collapsed,
                        ShowTxt = Visibility.Visible,
                        Edit = Visibility.Visible,
                        Delete = Visibility.Visible
                    };
                    if (SDK.Device_SDK.AddProfile(mDeviceCLS.DEVICE_ID, newProfile.Name))
                    {
                        // The item is inserted before the last entry, which keeps the last entry
                        // at the end of the list.
                        ItemsSource.Insert(ItemsSource.Count - 1, newProfile);
                        comPofile.ItemsSource = ItemsSource;
                    }
                    else
                    {
                        MessageBox.Show("新增失败");
                    }
                    // The loop ends after the first free name whether or not the add succeeded. If
                    // all 100 names are taken, nothing is added.
                    break;
                }
            }

        }


        #region DKS
        private void cbMakeDistance_MouseEnter(object sender, MouseEventArgs e)
        {
            if (ckSetting.IsChecked == false)
            {
                for (int i = 0; i < KeySettingList.Count; i++)
                {
                    // When the mouse enters the slider in global mode, each key box shows its own
                    // stored distance and is disabled.
                    KeySettingList[i].Tag = mPROFILE_TYPE.RapidTriggerTable[mPROFILE_TYPE.cbCurrentTriggerLayer].RapidTriggerTable[i].cbMakeDistance;
                    KeySettingList[i].IsEnabled = false;
                }
            }
        }

        private void cbBreakDistance_MouseEnter(object sender, MouseEventArgs e)
        {
            if (ckSetting.IsChecked == false)
            {
                for (int i = 0; i < KeySettingList.Count; i++)
                {
                    KeySettingList[i].Tag = mPROFILE_TYPE.RapidTriggerTable[mPROFILE_TYPE.cbCurrentTriggerLayer].RapidTriggerTable[i].cbBreakDistance;
                    KeySettingList[i].IsEnabled = false;
                }
            }
        }

        /// <summary>
        /// Enables the key boxes again after the MouseEnter handlers disabled them. In per-key mode
        /// neither handler touches them.
        /// </summary>
        private void cbMakeDistance_MouseLeave(object sender, MouseEventArgs e)
        {
            if (ckSetting.IsChecked == false)
            {
                foreach (var item in KeySettingList)
                {
                    item.IsEnabled = true;
                }
            }
        }

        private void cbBreakDistance_MouseLeave(object sender, MouseEventArgs e)
        {
            if (ckSetting.IsChecked == false)
            {
                foreach (var item in KeySettingList)
                {
                    item.IsEnabled = true;
                }
            }
        }

        //單鍵checkbox
        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {

            // A click on the background toggles per-key mode. Turning it off also clears all key
            // selections.
            e.Handled = true;
            // Setting IsChecked in code does not raise Click, so ckSetting_Click does not run from
            // here.
            if (ckSetting.IsChecked ?? false)
            {
                ckSetting.IsChecked = false;
                foreach (var item in KeySettingList)
                {
                    item.IsChecked = false;
                }
            }
            else
            {
                ckSetting.IsChecked = true;
            }

        }

        /// <summary>
        /// Leaving per-key mode clears every key box. Both branches set the same caption.
        /// </summary>
        private void ckSetting_Click(object sender, RoutedEventArgs e)
        {
            if (ckSetting.IsChecked == false)
            {
                ckSetting.Content = Internationalization.FindString("Utility.Main.SetRelaxKey");
                foreach (var item in KeySettingList)
                {
                    item.IsChecked = false;
                }
            }
            else
            {
                ckSetting.Content = Internationalization.FindString("Utility.Main.SetRelaxKey");
            }
        }

        /// <summary>
        /// Restores the factory rapid-trigger settings, waits, rereads the profile, reapplies the
        /// latency mode and puts the sliders back at 10 with no key selected.
        /// </summary>
        private void btnallnocheck_Click(object sender, RoutedEventArgs e)
        {

            if (SDK.Device_SDK.All_RestoreFactory(mDeviceCLS.DEVICE_ID, SDK.Device_SDK.AREA_TRIGGER))
            {
                // The wait gives the device time before the profile is reread.
                Thread.Sleep(500);
                SwitchProfile();
                InitLowLatencyMode();
                UncheckAllKeys();
            }

        }

        /// <summary>
        /// Writes distances when the actuation slider is released. Per-key mode writes only to
        /// checked keys, and global mode writes to every key.
        /// </summary>
        private void cbMakeDistance_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (ckSetting != null)
            {
                if (ckSetting.IsChecked ?? false)
                {
                    // The write happens only while the slider has focus, so a release elsewhere in
                    // per-key mode sends nothing.
                    if (cbMakeDistance.IsFocused)
                    {
                        // With no key checked, the count sent is 0.
                        var tempList = KeySettingList.FindAll(v => v.IsChecked ?? false);
                        // The array has a fixed 68 slots. Only the first tempList.Count slots are
                        // filled, and that count is passed to the device so the remaining zero
                        // slots are ignored.
                        var keyDistances = new SDK.Device_SDK.RAPID_TRIGGER_TRANSLATE_INFO[68];
                        for (int i = 0; i < tempList.Count; i++)
                        {
                            keyDistances[i].Data.cbMakeDistance = (byte)cbMakeDistance.Value;
                            keyDistances[i].Data.cbBreakDistance = (byte)cbBreakDistance.Value;
                            // cbIndex is the key's position in the checkbox panel. The device
                            // applies the setting to that key, so the panel order must match the
                            // device's key order.
                            keyDistances[i].cbIndex = (byte)KeySettingList.FindIndex(v => v == tempList[i]);

                        }
                        // Both distances go to each checked key, but only the actuation distance
                        // is copied into the cache here.
                        if (SDK.Device_SDK.SetTRIGGER_TRANSLATE(mDeviceCLS.DEVICE_ID, keyDistances, (byte)tempList.Count, LowTime_Flag.IsChecked.Value))
                        {
                            foreach (var item in tempList)
                            {
                                item.Tag = cbMakeDistance.Value.ToString();
                                var csIndex = (byte)KeySettingList.FindIndex(v => v == item);
                                // The cached profile is updated only after the device accepts the
                                // change, so the cache stays in step with the device.
                                mPROFILE_TYPE.RapidTriggerTable[mPROFILE_TYPE.cbCurrentTriggerLayer].RapidTriggerTable[csIndex].cbMakeDistance = (byte)cbMakeDistance.Value;
                            }
                        }

                    }
                }
                else
                {
                    // With no individual keys selected, the distances are written to every key at
                    // once.
                    if (SDK.Device_SDK.SetAllRapidTriggle(mDeviceCLS.DEVICE_ID, (byte)cbMakeDistance.Value, (byte)cbBreakDistance.Value, LowTime_Flag.IsChecked.Value))
                    {
                        for (int i = 0; i < KeySettingList.Count; i++)
                        {
                            mPROFILE_TYPE.RapidTriggerTable[mPROFILE_TYPE.cbCurrentTriggerLayer].RapidTriggerTable[i].cbMakeDistance = (byte)cbMakeDistance.Value;
                            mPROFILE_TYPE.RapidTriggerTable[mPROFILE_TYPE.cbCurrentTriggerLayer].RapidTriggerTable[i].cbBreakDistance = (byte)cbBreakDistance.Value;
                            // Global mode stores the number itself in each Tag, while per-key mode
                            // stores its text.
                            KeySettingList[i].Tag = cbMakeDistance.Value;
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Release-slider version of the upload above. In per-key mode only the release distance is
        /// copied into the cache.
        /// </summary>
        private void cbBreakDistance_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (ckSetting != null)
            {
                if (ckSetting.IsChecked ?? false)
                {
                    if (cbBreakDistance.IsFocused)
                    {
                        var tempList = KeySettingList.FindAll(v => v.IsChecked ?? false);
                        var keyDistances = new SDK.Device_SDK.RAPID_TRIGGER_TRANSLATE_INFO[68];
                        // This mirrors the actuation-slider handler but is triggered by the
                        // release slider.
                        for (int i = 0; i < tempList.Count; i++)
                        {
                            keyDistances[i].Data.cbMakeDistance = (byte)cbMakeDistance.Value;
                            keyDistances[i].Data.cbBreakDistance = (byte)cbBreakDistance.Value;
                            keyDistances[i].cbIndex = (byte)KeySettingList.FindIndex(v => v == tempList[i]);

                        }
                        if (SDK.Device_SDK.SetTRIGGER_TRANSLATE(mDeviceCLS.DEVICE_ID, keyDistances, (byte)tempList.Count, LowTime_Flag.IsChecked.Value))
                        {
                            foreach (var item in tempList)
                            {
                                item.Tag = cbBreakDistance.Value.ToString();
                                var csIndex = (byte)KeySettingList.FindIndex(v => v == item);
                                // The key's position in KeySettingList is its row in the
                                // rapid-trigger table for the current layer.
                                mPROFILE_TYPE.RapidTriggerTable[mPROFILE_TYPE.cbCurrentTriggerLayer].RapidTriggerTable[csIndex].cbBreakDistance = (byte)cbBreakDistance.Value;
                            }
                        }
                    }
                }
                else
                {
                    if (SDK.Device_SDK.SetAllRapidTriggle(mDeviceCLS.DEVICE_ID, (byte)cbMakeDistance.Value, (byte)cbBreakDistance.Value, LowTime_Flag.IsChecked.Value))
                    {
                        for (int i = 0; i < KeySettingList.Count; i++)
                        {
                            mPROFILE_TYPE.RapidTriggerTable[mPROFILE_TYPE.cbCurrentTriggerLayer].RapidTriggerTable[i].cbMakeDistance = (byte)cbMakeDistance.Value;
                            mPROFILE_TYPE.RapidTriggerTable[mPROFILE_TYPE.cbCurrentTriggerLayer].RapidTriggerTable[i].cbBreakDistance = (byte)cbBreakDistance.Value;
                            KeySettingList[i].Tag = cbBreakDistance.Value;
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Writes the light block when the drop-down closes with an effect chosen.
        /// comLightEff_SelectionChanged_1 also writes when the mouse is over the list, so one
        /// choice can send the block twice.
        /// </summary>
        private void comLightEff_DropDownClosed(object sender, EventArgs e)
        {
            if (comLightEff.SelectedIndex >= 0)
            {
                LightSetting();
            }
        }

        private void ckSwitchLight_Click(object sender, RoutedEventArgs e)
        {
            LightSetting();
        }

        private void sldLightSpeed_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            LightSetting();
        }
        #endregion
        private void sldLightBrighines_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            LightSetting();
        }

		/// <summary>
		/// Dragging the picker only updates the checked slot's background. Releasing the thumb
		/// sends that colour to the device.
		/// </summary>
		private void thumb1_PreviewMouseUp(object sender, MouseButtonEventArgs e)
		{
			LightSetting();
		}


        /// <summary>
        /// Handles a click on the picker. It reads the colour under the click, rebuilds the
        /// brightness bar and fills the RGB boxes with _IsSetting true, so the device is written at
        /// once. The brightness thumb then returns to the bright left end.
        /// </summary>
        private void ii_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var pos = e.GetPosition(ii);
            var posX = pos.X;
            var posY = pos.Y;
            // Example: with a thumb width of 14 and a click at x = 3, the left edge becomes
            // max(-7, 3 - 7) = -7, and the pixel read is at x = 0.
            double setPosX = Math.Max(-7, Math.Min((posX - thumb1.Width / 2), Map.Width - thumb1.Width / 2));
            double setPosY = Math.Max(-7, Math.Min((posY - thumb1.Width / 2), Map.Height - thumb1.Height / 2));
            // Adding 7 turns the clamped top-left corner back into a pixel position near the thumb
            // centre. Because the lower bound is -7, this index is never negative.
            var color = Map.GetPixel((int)setPosX + 7, (int)setPosY + 7);
            settingColorBar(System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B));
            SetRGBText(color.R, color.G, color.B, true, false);
            Canvas.SetLeft(thumb1, setPosX);
            Canvas.SetTop(thumb1, setPosY);
            // Placing the thumb's left edge at minus half its width puts its centre on pixel 0,
            // which holds the start colour.
            Canvas.SetLeft(BrightnessThumb, -(BrightnessThumb.Width / 2));
        }


        /// <summary>
        /// 背光调整亮度
        /// </summary>
        /// <param name="lv"></param>
        public void settingLightBrightness(byte lv)
        {
            mPROFILE_TYPE.LightInfo.cbLightBrightness = lv;
            // LightSetting reads this Tag, so the next light write sends this level.
            btnBrightness.Tag = lv;
            // This marks the saved level on the brightness boxes.
            if (radiosBrightness.Count > 0)
            {
                foreach (var ck in radiosBrightness)
                {
                    // Brightness fills from the left: boxes with a Tag up to the level are
                    // checked. For example, level 2 checks boxes 0, 1 and 2.
                    if (Convert.ToInt16(ck.Tag) <= lv)
                    {
                        ck.IsChecked = true;
                    }
                    else
                    {
                        ck.IsChecked = false;
                    }
                }
            }
        }

		/// <summary>
		/// 背光調整速度
		/// </summary>
		/// <param name="lv"></param>
		public void settingLightSpeed(byte lv)
        {
            mPROFILE_TYPE.LightInfo.cbLightSpeed = lv;
            // Like brightness, the Tag is what LightSetting sends as the speed.
            btnSpeed.Tag = lv;
            if (radiosSpeed.Count > 0)
            {
                foreach (var ck in radiosSpeed)
                {
                    // Speed fills from the right: boxes with a Tag at or above the level are
                    // checked. For example, level 2 checks boxes 2, 3 and 4.
                    if (Convert.ToInt16(ck.Tag) >= lv)
                    {
                        ck.IsChecked = true;
                    }
                    else
                    {

                        ck.IsChecked = false;

                    }

                }
            }
        }



        private void G_Loaded(object sender, RoutedEventArgs e)
        {
            // Both button templates share this handler. The template grid named "g" is the speed
            // bar, and any other grid is brightness.
            if ((sender as Grid).Name == "g")
            {
                radiosSpeed.Clear();
                foreach (var btn in (sender as Grid).Children)
                {
                    if (btn is CheckBox)
                    {
                        CheckBox levelBox = (btn as CheckBox);
                        // Removing the handler before adding it keeps a single subscription when
                        // the template loads again, and the list is cleared for the same reason.
                        levelBox.Click -= SpeedBox_Click;
                        levelBox.Click += SpeedBox_Click;
                        radiosSpeed.Add(levelBox);
                    }
                }
            }
            else
            {
                radiosBrightness.Clear();
                foreach (var btn in (sender as Grid).Children)
                {
                    if (btn is CheckBox)
                    {
                        CheckBox levelBox = (btn as CheckBox);
                        levelBox.Click -= BrightnessBox_Click;
                        levelBox.Click += BrightnessBox_Click;
                        radiosBrightness.Add(levelBox);
                    }
                }
            }

            // The template loads after the profile may already be set, so the stored speed and
            // brightness are reapplied once the boxes exist.
            InitLightSpeedBright(mPROFILE_TYPE.LightInfo.cbLightSpeed, mPROFILE_TYPE.LightInfo.cbLightBrightness);
        }

        /// <summary>
        /// A click selects that level: all boxes are cleared, boxes with a Tag at or above the
        /// level are checked, and the light block is sent. Example: clicking the box tagged 3 in a
        /// row tagged 0 to 4 checks 3 and 4.
        /// </summary>
        private void SpeedBox_Click(object sender, RoutedEventArgs e)
        {
            // The level is stored as an Int16 in the Tag, and LightSetting converts it back with
            // Convert.ToByte.
            var lv = Convert.ToInt16((sender as CheckBox).Tag);
            btnSpeed.Tag = lv;
            for (int i = 0; i < this.radiosSpeed.Count; i++)
            {

                radiosSpeed[i].IsChecked = false;


            }
            for (int i = 0; i < this.radiosSpeed.Count; i++)
            {

                var temp = Convert.ToInt16(radiosSpeed[i].Tag);
                if (lv <= temp)
                {
                    radiosSpeed[i].IsChecked = true;
                }
            }
            LightSetting();
        }

        /// <summary>
        /// Brightness works the other way round: the boxes with a Tag up to the clicked level are
        /// checked. For example, level 1 checks boxes 0 and 1, and the block is then sent.
        /// </summary>
        private void BrightnessBox_Click(object sender, RoutedEventArgs e)
        {
            var lv = Convert.ToInt16((sender as CheckBox).Tag);
            btnBrightness.Tag = lv;
            for (int i = 0; i < this.radiosBrightness.Count; i++)
            {

                radiosBrightness[i].IsChecked = false;


            }
            for (int i = 0; i < this.radiosBrightness.Count; i++)
            {

                var temp = Convert.ToInt16(radiosBrightness[i].Tag);
                if (lv >= temp)
                {
                    radiosBrightness[i].IsChecked = true;
                }
            }
            LightSetting();
        }


        /// <summary>
        /// 初始化的時候將強弱燈設下來
        /// </summary>
        /// <param name="speed"></param>
        /// <param name="bright"></param>
        public void InitLightSpeedBright(byte speed, byte bright)
        {
            // Applies the same fill rules as the click handlers but writes nothing to the device.
            // Both Tags end up holding Int16 values.
            foreach (var btn in radiosSpeed)
            {
                btn.IsChecked = false;
            }
            foreach (var btn in radiosBrightness)
            {
                btn.IsChecked = false;
            }
            for (int i = 0; i < radiosSpeed.Count; i++)
            {
                if (Convert.ToByte(radiosSpeed[i].Tag) >= speed)
                {
                    radiosSpeed[i].IsChecked = true;
                }
            }
            for (int i = 0; i < radiosBrightness.Count; i++)
            {
                if (Convert.ToByte(radiosBrightness[i].Tag) <= bright)
                {
                    radiosBrightness[i].IsChecked = true;
                }
            }
            btnSpeed.Tag = Convert.ToInt16(speed);
            btnBrightness.Tag = Convert.ToInt16(bright);
        }
        private void comLightEff_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            if (comLightEff.SelectedIndex >= 0)
            {
                // Effect Tag 0 hides the colour picker, Tag 1 shows the picker and speed, and Tag
                // 2 shows the picker but hides speed.
                if ((comLightEff.SelectedItem as ListBoxItem).Tag.ToString() == "0")
                {
                    this.btnSpeed.Visibility = Visibility.Visible;
                    SpRGB.Visibility = Visibility.Collapsed;
                    // The level bars are 400 wide while the colour picker is hidden and 120 wide
                    // while it is shown.
                    this.btnSpeed.Width = 400;
                    this.btnBrightness.Width = 400;

                }
                if ((comLightEff.SelectedItem as ListBoxItem).Tag.ToString() == "1")
                {
                    this.btnSpeed.Visibility = Visibility.Visible;
                    this.btnSpeed.Width = 120;
                    this.btnBrightness.Width = 120;
                    SpRGB.Visibility = Visibility.Visible;
                    // InitColorRGBText shows the checked slot's colour and moves both picker
                    // thumbs to it, without writing to the device.
                    InitColorRGBText();
                }

                if ((comLightEff.SelectedItem as ListBoxItem).Tag.ToString() == "2")
                {
                    this.btnSpeed.Visibility = Visibility.Collapsed;
                    this.btnSpeed.Width = 120;
                    this.btnBrightness.Width = 120;
                    SpRGB.Visibility = Visibility.Visible;
                    InitColorRGBText();
                }

                // The speed caption follows the speed bar, so both are hidden for Tag 2.
                tbl_Speed.Visibility = btnSpeed.Visibility;
            }
            // Only a selection made with the mouse over the list writes to the device.
            // Programmatic selection during a profile load does not.
            if (comLightEff.IsMouseOver)
            {
                LightSetting();
            }
        }


        

        private void InitColorRGBText()
        {
            // A slot must be checked. With none checked, Find returns null and the Background
            // access throws.
            var RGB_Color = (((LabelsList.Find(v => v.IsChecked ?? false)).Background as SolidColorBrush)).Color;
            SetRGBText(RGB_Color.R, RGB_Color.G, RGB_Color.B, false, true);
        }

        /// <summary>
        /// Assigns the chosen saved macro to the selected key and shows its steps. Nothing happens
        /// when no key is selected or when the selection is cleared.
        /// </summary>
        private void lb_ApplyMacro_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            if (Applybtn != null)
            {
                if (KeyFunctionList.Count > 0)
                {
                    var keyIndex = Convert.ToByte(KeyFunctionList.ToList().FindIndex(v => v == Applybtn));

                    if (lb_ApplyMacro.SelectedIndex >= 0)
                    {
                        MacroData macroItem = (lb_ApplyMacro.SelectedItem as MacroData);
                        string str = macroItem.ID.ToString();
                        // The saved macro is fetched from MacroSDK by the ID as text.
                        MacroAPI.MACRO_DATA_EX chosenMacro = macroSDK.Get_MACRO_DATA_EX(str);
                        if (mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex == 152)
                        {
                            var deviceMacro = SDK.Device_SDK.GetKeyFunction(mDeviceCLS.DEVICE_ID, list_KeyModel.SelectedIndex, keyIndex, mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex);

                            // CheckMacro returns true when the two macros differ, so the key is
                            // rewritten only if the chosen macro is not already the one on the
                            // device.
                            if (CheckMacro(deviceMacro, chosenMacro))
                            {
                                if (SDK.Device_SDK.SetMacro(mDeviceCLS.DEVICE_ID, list_KeyModel.SelectedIndex, keyIndex, 152, chosenMacro))
                                {
                                    // rbMacro is checked before unCheck, so it is the one button
                                    // kept.
                                    rbMacro.IsChecked = true;
                                    unCheck(rbMacro);
                                    Applybtn.Background = new SolidColorBrush((System.Windows.Media.Color)ColorConverter.ConvertFromString("#99FDC415"));
                                    Applybtn.ToolTip = macroItem.Name;

                                    mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex = 152;
                                    // unCheck cleared the saved-macro selection, and ShowMacroList
                                    // selects the entry again by name. That raises this handler
                                    // once more, and it takes the 152 branch and writes only if
                                    // CheckMacro finds a difference.
                                    ShowMacroList(chosenMacro);
                                }
                            }
                        }
                        else if (SDK.Device_SDK.SetMacro(mDeviceCLS.DEVICE_ID, list_KeyModel.SelectedIndex, keyIndex, 152, chosenMacro))
                        {
                            rbMacro.IsChecked = true;
                            unCheck(rbMacro);
                            Applybtn.Background = new SolidColorBrush((System.Windows.Media.Color)ColorConverter.ConvertFromString("#99FDC415"));
                            Applybtn.ToolTip = macroItem.Name;
                            mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex = 152;
                            ShowMacroList(chosenMacro);
                        }
                    }
                }
            }

        }

        /// <summary>
        /// The comparison is symmetric, so swapping the two arguments does not change the result.
        /// </summary>
        public bool CheckMacro(MacroAPI.MACRO_DATA_EX localMacro, MacroAPI.MACRO_DATA_EX DeviceMacro)
        {
            bool finalResult = true;
            // The result is false only when size, name, ID, repeat flag and every key entry all
            // match. Any difference gives true.
            if (localMacro.MacroData.Head.wSize == DeviceMacro.MacroData.Head.wSize
                && localMacro.MacroData.Head.chName.SequenceEqual(DeviceMacro.MacroData.Head.chName)
                && localMacro.Head.szMacroID.SequenceEqual(DeviceMacro.Head.szMacroID)
                && localMacro.MacroData.Data.cbFlag == DeviceMacro.MacroData.Data.cbFlag
                && localMacro.MacroData.Data.KeyTable.SequenceEqual(DeviceMacro.MacroData.Data.KeyTable))
            {
                finalResult = false;
            }


            return finalResult;
        }

        /// <summary>
        /// Restores the factory lighting, waits, rereads the profile and redraws only the light
        /// panel.
        /// </summary>
        private void btnLightReset_Click(object sender, RoutedEventArgs e)
        {
            if (SDK.Device_SDK.All_RestoreFactory(mDeviceCLS.DEVICE_ID, SDK.Device_SDK.AREA_LIGHT))
            {
                Thread.Sleep(500);
                SwitchProfile();
                InitLight();
            }
        }

        /// <summary>
        /// Restores the factory key functions, rebuilds the key list for the current layer,
        /// repaints the keys and returns the panel to Default.
        /// </summary>
        private void btnDIYReset_Click(object sender, RoutedEventArgs e)
        {
            if (SDK.Device_SDK.All_RestoreFactory(mDeviceCLS.DEVICE_ID, SDK.Device_SDK.AREA_KEYS))
            {
                // The layer list is rebuilt before the key functions are redrawn.
                SwitchProfile();
                if (list_KeyModel.SelectedIndex == 0)
                {
                    Normal_Layout();
                }
                else
                {
                    FN_Layout();
                }
                InitKeyFunction();
                // ResetBtnControl shows the Default page for the selected key, which now holds its
                // factory function.
                ResetBtnControl();
            }
        }

        /// <summary>
        /// Clears the macro selection, checks Default and shows page 4. Setting SelectedIndex to -1
        /// first lets lb_ApplyMacro_SelectionChanged return without writing anything.
        /// </summary>
        public void ResetBtnControl()
        {
            // The -1 index raises the macro list's SelectionChanged, which ignores negative
            // indexes.
            lb_ApplyMacro.SelectedIndex = -1;
            rbMacro.IsChecked = false;
            rbKeyReset.IsChecked = true;
            unCheck(rbKeyReset);
            list_Functon.SelectedIndex = 4;
        }

        /// <summary>
        /// Starts the firmware updater. It tries a fixed path under the common application data
        /// folder and otherwise the Tools folder under the application directory. Before starting,
        /// it closes the device with OnExit and passes the device name, path, connection type,
        /// elapsed time, a pair flag and the host's executable path.
        /// </summary>
        private void lbShow_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                bool flag = false;
                string device_name = this.mDeviceCLS.DEVICE_NAME;
                //key為DEVICE_ID時
                string device_path = this.mDeviceCLS.DEVICE_ID.Replace("\0", "");



                if (device_name.Contains(" "))
                {
                    device_name = "\"" + device_name + "\"";
                }

                // This value is replaced two lines below and is built again only in the fallback
                // branch.
                string exe_path = AppDomain.CurrentDomain.BaseDirectory + "Tools\\DeviceUpdate.exe";


                string commonAppData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                exe_path = $"{commonAppData}\\Fabrikam\\GamingUtility\\{@"Tools\DeviceUpdate.exe"}";
                // The running executable's path, with its file name replaced, is passed in quotes
                // as RunPath.
                string real_path = "\"" + System.Windows.Forms.Application.ExecutablePath.Replace("FABRIKAM DEVICES.exe", "GamingUtility.exe") + "\"";

                // The format has six placeholders, and the literal "1" fills pair. flag stays
                // false, so extra is "wireless".
                string arguments = string.Format("device={0} device_path={1} extra={2} time={3} pair={4} RunPath={5} ", device_name, device_path, flag == true ? "wired" : "wireless", MyXml.int_elapsed_time , "1", real_path);

                if (File.Exists(exe_path))
                {
                    /* 開啟檔案 */
                    Process cmd = new Process();
                    ProcessStartInfo pstart = new ProcessStartInfo(exe_path, arguments);
                    cmd.StartInfo = pstart;
                    cmd.StartInfo.UseShellExecute = true;
                    cmd.StartInfo.WorkingDirectory = Path.GetDirectoryName(exe_path);
                    // The device is closed before the updater process starts.
                    this.OnExit();
                    cmd.Start();
                    cmd.Dispose();
                }
                else
                {
                    exe_path = AppDomain.CurrentDomain.BaseDirectory + "Tools\\DeviceUpdate.exe";
                    Process cmd = new Process();
                    ProcessStartInfo pstart = new ProcessStartInfo(exe_path, arguments);
                    cmd.StartInfo = pstart;
                    cmd.StartInfo.UseShellExecute = true;
                    cmd.StartInfo.WorkingDirectory = Path.GetDirectoryName(exe_path);
                    // In both branches OnExit runs before Start, so the device is closed even if
                    // the process then fails to start and the catch shows its message.
                    this.OnExit();
                    cmd.Start();
                    cmd.Dispose();
                    
                }


            }
            catch (Exception)
            {
                MessageBox.Show("调用DeviceUpdate.exe失败");
            }
        }

        private void comPofile_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Every key press is swallowed, so the profile combo changes only through the mouse or
            // through code.
            e.Handled = true;
        }

        /// <summary>
        /// Shared by the four DKS key buttons. The chosen key code goes into the clicked button's
        /// Tag, which btnDKS_Save_Click reads.
        /// </summary>
        private void btnDKS1_Click(object sender, RoutedEventArgs e)
        {
            SelectKeyBoard d = new SelectKeyBoard();
            if (d.ShowDialog() == true)
            {
                (sender as Button).Tag = d.KeyCode;
                // Key code 0 means no key, so the button label is cleared.
                if (d.KeyCode != 0)
                {

                    (sender as Button).Content = d.KeyStr;
                }
                else
                {
                    (sender as Button).Content = string.Empty;
                }
            }
        }

        /// <summary>
        /// Builds a DKS record from the four rows and their key buttons and writes it to the
        /// selected key. calcValue runs first so that each row's value is up to date.
        /// </summary>
        private void btnDKS_Save_Click(object sender, RoutedEventArgs e)
        {
            if (Applybtn != null)
            {
                dks1.calcValue();
                dks2.calcValue();
                dks3.calcValue();
                dks4.calcValue();
                SDK.Device_SDK.KEY_MAGNETISM_INFO d = new SDK.Device_SDK.KEY_MAGNETISM_INFO();
                // 0x03 is the only mode value this class writes.
                d.cbDKSMode = 0x03;

                // Both arrays hold exactly four entries, one for each stage.
                d.Full.cbTriggerPosition = new byte[4];
                d.Full.Key = new SDK.Device_SDK.KEY_BUTTON_FUNCTION_INFO[4];


                // Trigger positions are fixed for the four stages, with the outer two at 20 and
                // the inner two at 36.
                d.Full.cbTriggerPosition[0] = 20;
                d.Full.cbTriggerPosition[1] = 36;
                d.Full.cbTriggerPosition[2] = 36;
                d.Full.cbTriggerPosition[3] = 20;

                // A stage with no key assigned keeps a zeroed entry.
                if (btnDKS1.Tag != null)
                {

                    d.Full.Key[0].wStatus = dks1.value;
                    // The Tag can hold a device code or a code from SelectKeyBoard. ToString
                    // followed by ToByte accepts either, as long as its text is a whole number
                    // from 0 to 255.
                    d.Full.Key[0].FunData.cbFunctionIndex = Convert.ToByte(btnDKS1.Tag.ToString());
                    d.Full.Key[0].FunData.cbFunctionParam = 0;
                }
                if (btnDKS2.Tag != null)
                {

                    d.Full.Key[1].wStatus = dks2.value;
                    d.Full.Key[1].FunData.cbFunctionIndex = Convert.ToByte(btnDKS2.Tag.ToString());
                    d.Full.Key[1].FunData.cbFunctionParam = 0;
                }

                if (btnDKS3.Tag != null)
                {

                    d.Full.Key[2].wStatus = dks3.value;
                    d.Full.Key[2].FunData.cbFunctionIndex = Convert.ToByte(btnDKS3.Tag.ToString());
                    d.Full.Key[2].FunData.cbFunctionParam = 0;
                }

                if (btnDKS4.Tag != null)
                {

                    d.Full.Key[3].wStatus = dks4.value;
                    d.Full.Key[3].FunData.cbFunctionIndex = Convert.ToByte(btnDKS4.Tag.ToString());
                    d.Full.Key[3].FunData.cbFunctionParam = 0;
                }


                // result is the key's index, not the result of the write.
                var result = Convert.ToByte(KeyFunctionList.ToList().FindIndex(v => v == Applybtn));

                // 0xda is 218, the same value the rest of the file treats as a DKS binding.
                rbDKS.IsChecked = SDK.Device_SDK.SetDKS(d, list_KeyModel.SelectedIndex, mDeviceCLS.DEVICE_ID, result, 0xda);
                // The SDK result is kept as rbDKS's check state and then tested. On failure rbDKS
                // stays unchecked and the key is left as it was.
                if (rbDKS.IsChecked ?? false)
                {
                    KeyFunctionList[KeyFunctionList.ToList().FindIndex(v => v == Applybtn)].Background = new SolidColorBrush((System.Windows.Media.Color)ColorConverter.ConvertFromString("#99FDC415"));
                    KeyFunctionList[KeyFunctionList.ToList().FindIndex(v => v == Applybtn)].ToolTip = "DKS";
                    mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[KeyFunctionList.ToList().FindIndex(v => v == Applybtn)].cbFunctionIndex = 0xda;
                    unCheck(rbDKS);
                }

            }


        }

        /// <summary>
        /// Clears one DKS stage, with the button's Tag from "0" to "3" choosing the row. Any other
        /// Tag does nothing.
        /// </summary>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            var tagValue = (sender as Button).Tag.ToString();
            switch (tagValue)
            {
                case "0":
                    dks1.defaultDKS();
                    btnDKS1.Tag = null;
                    btnDKS1.Content = null;
                    break;
                case "1":
                    dks2.defaultDKS();
                    btnDKS2.Tag = null;
                    btnDKS2.Content = null;
                    break;
                case "2":
                    dks3.defaultDKS();
                    btnDKS3.Tag = null;
                    btnDKS3.Content = null;
                    break;
                case "3":
                    dks4.defaultDKS();
                    btnDKS4.Tag = null;
                    btnDKS4.Content = null;
                    break;
            }
        }

        /// <summary>
        /// Writes the latency mode, 1 for on and 0 for off. The Checked and Unchecked handlers have
        /// already set the slider range, because they run before Click.
        /// </summary>
        private void LowTime_Flag_Click(object sender, RoutedEventArgs e)
        {
            if (LowTime_Flag.IsChecked ?? false)
            {
                SDK.Device_SDK.SetLowLatency(mDeviceCLS.DEVICE_ID, 0x01);
                cbMakeDistance.TickFrequency = 4;
                cbBreakDistance.TickFrequency = 4;
            }
            else
            {
                SDK.Device_SDK.SetLowLatency(mDeviceCLS.DEVICE_ID, 0x00);
                cbMakeDistance.TickFrequency = 1;
                cbBreakDistance.TickFrequency = 1;
            }

            // The layer is reread from the device after the change, so InitDistance reads the
            // matching table.
            mPROFILE_TYPE.cbCurrentTriggerLayer = SDK.Device_SDK.GetLowLatency(mDeviceCLS.DEVICE_ID);
            InitDistance();
        }




        /// <summary>
        /// Normal mode gives both sliders steps of 1 and a range of 1 to 40. A current value
        /// outside the range is coerced by the slider.
        /// </summary>
        private void LowTime_Flag_Unchecked(object sender, RoutedEventArgs e)
        {
            cbMakeDistance.TickFrequency = 1;
            cbBreakDistance.TickFrequency = 1;

            cbMakeDistance.Minimum = 1;
            cbMakeDistance.Maximum = 40;

            cbBreakDistance.Minimum = cbMakeDistance.Minimum;
            cbBreakDistance.Maximum = cbMakeDistance.Maximum;

            cbMakeDistance.UpdateLayout();
            cbBreakDistance.UpdateLayout();
        }

        private void LowTime_Flag_Checked(object sender, RoutedEventArgs e)
        {
            cbMakeDistance.TickFrequency = 4;
            cbBreakDistance.TickFrequency = 4;

            // In low-latency mode both sliders run from 4 to 40. Otherwise they run from 1 to 40.
            cbMakeDistance.Minimum = 4;
            cbMakeDistance.Maximum = 40;

            // The release slider copies the actuation slider's limits, so both ranges match.
            cbBreakDistance.Minimum = cbMakeDistance.Minimum;
            cbBreakDistance.Maximum = cbMakeDistance.Maximum;

            cbMakeDistance.UpdateLayout();
            cbBreakDistance.UpdateLayout();
        }

        /// <summary>
        /// Switches between the normal layer (0) and the Fn layer (1). It swaps the visible panel,
        /// rebuilds KeyFunctionList, clears the DKS editors, reloads the profile and keys, and
        /// selects the key at the same position again.
        /// </summary>
        private void list_KeyModel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (Key_1 != null)
            {
                // The checked key's index is captured before the list is rebuilt, so the same
                // position can be reselected on the new layer.
                int checkedKeyIndex = KeyFunctionList.ToList().FindIndex(v => v.IsChecked ?? false);

                switch (list_KeyModel.SelectedIndex)
                {
                    case 0:
                        rabKey_FN.Visibility = Visibility.Collapsed;
                        rabKeyPanel.Visibility = Visibility.Visible;
                        Normal_Layout();
                        break;
                    case 1:
                        rabKey_FN.Visibility = Visibility.Visible;
                        rabKeyPanel.Visibility = Visibility.Collapsed;
                        FN_Layout();
                        break;
                }
                // The DKS editors are emptied because they belonged to a key on the previous
                // layer.
                btnDKS1.Tag = null;
                btnDKS2.Tag = null;
                btnDKS3.Tag = null;
                btnDKS4.Tag = null;
                btnDKS1.Content = null;
                btnDKS2.Content = null;
                btnDKS3.Content = null;
                btnDKS4.Content = null;
                dks1.defaultDKS();
                dks2.defaultDKS();
                dks3.defaultDKS();
                dks4.defaultDKS();
                // The profile is reread before InitKeyFunction, so the key table reflects the
                // layer just selected.
                SwitchProfile();
                InitKeyFunction();
                // Reselects the key at the same position and reloads its function panel for the
                // new layer.
                SwitchBtn(checkedKeyIndex);




            }

        }


        /// <summary>
        /// Checks the key at position i and opens its function page. A value of -1, meaning no key
        /// was checked, does nothing, and i must be below the new list's count.
        /// </summary>
        public void SwitchBtn(int i)
        {
            if (i >= 0)
            {
                KeyFunctionList[i].IsChecked = true;
                // RadioButton_Click never reads its event arguments, so null is passed.
                RadioButton_Click(KeyFunctionList[i], null);
            }

        }

        public void Normal_Layout()
        {
            // KeyFunctionList is rebuilt from the visible layer panel, so the same index refers to
            // the same physical key on both layers.
            KeyFunctionList.Clear();

            foreach (var obj in rabKeyPanel.Children)
            {
                if (obj is RadioButton)
                {

                    KeyFunctionList.Add(obj as RadioButton);
                }
            }
        }
        /// <summary>
        /// Rebuilds KeyFunctionList from the Fn panel in visual order, matching the normal layer
        /// position for position.
        /// </summary>
        public void FN_Layout()
        {
            KeyFunctionList.Clear();

            foreach (var obj in rabKey_FN.Children)
            {
                if (obj is RadioButton)
                {

                    KeyFunctionList.Add(obj as RadioButton);
                }
            }
        }

        /// <summary>
        /// Makes the checked key Applybtn again and reloads its page. With no checked key, Applybtn
        /// becomes null and nothing else happens.
        /// </summary>
        public void SwitchBtn()
        {
            Applybtn = KeyFunctionList.ToList().Find(v => v.IsChecked ?? false);
            if (Applybtn != null)
            {
                RadioButton_Click(Applybtn, null);

            }
        }

        /// <summary>
        /// Every page change checks the DKS limit again for the selected key.
        /// </summary>
        private void list_Functon_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            DKSEnabled();
        }

        /// <summary>
        /// Runs only on page 5 with a key selected. A key that already has DKS goes straight to
        /// ControlDKS, and for any other key the number of DKS keys decides whether the overlay
        /// blocks the page.
        /// </summary>
        private void DKSEnabled()
        {

            if (Applybtn != null)
            {
                if (list_Functon.SelectedIndex == 5)
                {
                    var keyIndex = Convert.ToByte(KeyFunctionList.ToList().FindIndex(v => v == Applybtn));

                    if (mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex == 218)
                    {
                        ControlDKS(keyIndex);
                    }
                    else
                    {
                        // Only keys of the visible layer are counted, because KeyFunctionList
                        // holds just that layer.
                        var keysWithTooltip = KeyFunctionList.ToList().FindAll(v => v.ToolTip != null);
                        dksEnabled.Visibility = Visibility.Collapsed;
                        if (keysWithTooltip.Count > 0)
                        {
                            // When DKSCount or more keys already show the DKS tooltip, the overlay
                            // blocks adding DKS to another key. A key that already has DKS stays
                            // editable.
                            if (keysWithTooltip.FindAll(v => v.ToolTip.ToString() == "DKS").Count >= DKSCount)
                            {
                                dksEnabled.Visibility = Visibility.Visible;
                            }
                            else
                            {
                                ControlDKS(keyIndex);
                            }
                        }
                        else
                        {
                            ControlDKS(keyIndex);
                        }

                    }
                }
            }
        }


        /// <summary>
        /// The body is empty, so calling it changes nothing.
        /// </summary>
        private void ControlDKS(byte keyIndex)
        {
        }

        private void cbMakeDistance_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            // Only arrow keys move the slider. PreviewKeyDown blocks them when per-key mode is
            // off, so this upload runs only in per-key mode.
            if (e.Key == Key.Up || e.Key == Key.Down)
            {
                if (ckSetting != null)
                {
                    if (ckSetting.IsChecked ?? false)
                    {
                        if (cbMakeDistance.IsFocused)
                        {
                            var tempList = KeySettingList.FindAll(v => v.IsChecked ?? false);
                            var keyDistances = new SDK.Device_SDK.RAPID_TRIGGER_TRANSLATE_INFO[68];
                            for (int i = 0; i < tempList.Count; i++)
                            {
                                keyDistances[i].Data.cbMakeDistance = (byte)cbMakeDistance.Value;
                                keyDistances[i].Data.cbBreakDistance = (byte)cbBreakDistance.Value;
                                keyDistances[i].cbIndex = (byte)KeySettingList.FindIndex(v => v == tempList[i]);


                            }
                            // As with the mouse release, only the actuation distance is copied
                            // into the cache.
                            if (SDK.Device_SDK.SetTRIGGER_TRANSLATE(mDeviceCLS.DEVICE_ID, keyDistances, (byte)tempList.Count, LowTime_Flag.IsChecked.Value))
                            {
                                foreach (var item in tempList)
                                {
                                    item.Tag = cbMakeDistance.Value.ToString();
                                    var csIndex = (byte)KeySettingList.FindIndex(v => v == item);
                                    mPROFILE_TYPE.RapidTriggerTable[mPROFILE_TYPE.cbCurrentTriggerLayer].RapidTriggerTable[csIndex].cbMakeDistance = (byte)cbMakeDistance.Value;
                                }
                            }

                        }
                    }
                }
            }


        }

        private void cbMakeDistance_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Up || e.Key == Key.Down)
            {
                if (ckSetting.IsChecked == false)
                {
                    // This swallows the arrow key when per-key mode is off, so the keyboard cannot
                    // change a global value without an upload.
                    e.Handled = true;
                }
            }
        }

        private void cbBreakDistance_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Up || e.Key == Key.Down)
            {
                if (ckSetting.IsChecked == false)
                {
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Arrow-key version of the release-distance upload. Unlike the actuation handler it does
        /// not test which key was released, so any key up while the slider has focus in per-key
        /// mode sends the values.
        /// </summary>
        private void cbBreakDistance_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            if (ckSetting != null)
            {
                if (ckSetting.IsChecked ?? false)
                {
                    if (cbBreakDistance.IsFocused)
                    {
                        var tempList = KeySettingList.FindAll(v => v.IsChecked ?? false);
                        var keyDistances = new SDK.Device_SDK.RAPID_TRIGGER_TRANSLATE_INFO[68];
                        for (int i = 0; i < tempList.Count; i++)
                        {
                            keyDistances[i].Data.cbMakeDistance = (byte)cbMakeDistance.Value;
                            keyDistances[i].Data.cbBreakDistance = (byte)cbBreakDistance.Value;
                            keyDistances[i].cbIndex = (byte)KeySettingList.FindIndex(v => v == tempList[i]);

                        }
                        if (SDK.Device_SDK.SetTRIGGER_TRANSLATE(mDeviceCLS.DEVICE_ID, keyDistances, (byte)tempList.Count, LowTime_Flag.IsChecked.Value))
                        {
                            foreach (var item in tempList)
                            {
                                item.Tag = cbBreakDistance.Value.ToString();
                                var csIndex = (byte)KeySettingList.FindIndex(v => v == item);
                                mPROFILE_TYPE.RapidTriggerTable[mPROFILE_TYPE.cbCurrentTriggerLayer].RapidTriggerTable[csIndex].cbBreakDistance = (byte)cbBreakDistance.Value;
                            }
                        }
                    }
                }
            }
        }

        private void KeyValueMode()
        {
        }

        private void btnKeyGame_Click(object sender, RoutedEventArgs e)
        {
            // The game preset sets both distances to 4 on every key.
            cbMakeDistance.Value = 4;
            cbBreakDistance.Value = 4;
            // The sliders are set before the write, so they show the preset even if the device
            // rejects it.
            if (SDK.Device_SDK.SetAllRapidTriggle(mDeviceCLS.DEVICE_ID, (byte)cbMakeDistance.Value, (byte)cbBreakDistance.Value, LowTime_Flag.IsChecked.Value))
            {
                for (int i = 0; i < KeySettingList.Count; i++)
                {
                    mPROFILE_TYPE.RapidTriggerTable[mPROFILE_TYPE.cbCurrentTriggerLayer].RapidTriggerTable[i].cbMakeDistance = (byte)cbMakeDistance.Value;
                    mPROFILE_TYPE.RapidTriggerTable[mPROFILE_TYPE.cbCurrentTriggerLayer].RapidTriggerTable[i].cbBreakDistance = (byte)cbBreakDistance.Value;
                    KeySettingList[i].Tag = cbMakeDistance.Value;
                }
            }
        }

        private void btnKeyOffice_Click(object sender, RoutedEventArgs e)
        {
            // The office preset sets both distances to 16 on every key.
            cbMakeDistance.Value = 16;
            cbBreakDistance.Value = 16;
            if (SDK.Device_SDK.SetAllRapidTriggle(mDeviceCLS.DEVICE_ID, (byte)cbMakeDistance.Value, (byte)cbBreakDistance.Value, LowTime_Flag.IsChecked.Value))
            {
                for (int i = 0; i < KeySettingList.Count; i++)
                {
                    mPROFILE_TYPE.RapidTriggerTable[mPROFILE_TYPE.cbCurrentTriggerLayer].RapidTriggerTable[i].cbMakeDistance = (byte)cbMakeDistance.Value;
                    mPROFILE_TYPE.RapidTriggerTable[mPROFILE_TYPE.cbCurrentTriggerLayer].RapidTriggerTable[i].cbBreakDistance = (byte)cbBreakDistance.Value;
                    KeySettingList[i].Tag = cbMakeDistance.Value;
                }
            }
        }

        /// <summary>
        /// RGBTextBox傳值
        /// </summary>
        /// <param name="_R">R颜色值</param>
        /// <param name="_G">G颜色值</param>
        /// <param name="_B">B颜色值</param>
        /// <param name="_IsSetting">是否要做光效设定 true为做</param>
        /// <param name="_IsGetPostion">是否要做调整滑块位置颜色 true为做</param>
        public void SetRGBText(byte _R, byte _G, byte _B, bool _IsSetting, bool _IsGetPostion)
        {
            // The flags are set before the three Text assignments because each assignment raises
            // TextChanged synchronously, and the handler reads these flags. They are restored to
            // true afterwards, so typed input keeps both behaviours.
            g_bIsGetColorForImg = _IsGetPostion;
            g_bIsColorTextSetting = _IsSetting;
            // Each assignment runs RGBTestChanged, which rebuilds the slot colour from all three
            // stored channels. The slot is set up to three times, and only the last pass has every
            // new value. With _IsSetting true, LightSetting can run up to three times.
            txt1.Text = _R.ToString();
            txt2.Text = _G.ToString();
            txt3.Text = _B.ToString();
            g_bIsGetColorForImg = true;
            g_bIsColorTextSetting = true;
        }

        /// <summary>
        /// RBG值3个文本框变动后要做的
        /// </summary>
        /// <param name="sender">3个文本框物件委托</param>
        /// <param name="e">3个文本框物件事件</param>
        private void RGBTestChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            // Cleans the typed value, stores it as the channel's current value, writes the cleaned
            // text back and then paints the checked slot from all three stored channels. Depending
            // on the flags set by SetRGBText, it also moves the picker thumbs and writes the light
            // block.
            TextBox tb = (TextBox)sender;
            //取得变更后的内容
            string strValue = tb.Text;
            // The Tag selects the channel: 0 for R, 1 for G, 2 for B. It must match the XAML Tag
            // on txt1 to txt3.
            int colorChannel = Convert.ToUInt16(tb.Tag);

            // Only digits are kept. An empty result keeps the last stored value for that channel,
            // so clearing a box never leaves an empty channel.
            string strNewText = new string(strValue.Where(Char.IsDigit).ToArray());

            // A Tag outside 0 to 2 keeps the typed digits and stores no channel.
            switch (colorChannel)
            {
                case 0:
                    if (string.IsNullOrEmpty(strNewText))
                    {
                        strNewText = currentColorR;
                    }
                    else
                    {
                        // Example: typing 300 gives 255, which is stored and written back to the
                        // box.
                        strNewText = currentColorR = LimitMax_Min(strNewText);
                    }
                    break;
                case 1:
                    if (string.IsNullOrEmpty(strNewText))
                    {
                        strNewText = currentColorG;
                    }
                    else
                    {
                        strNewText = currentColorG = LimitMax_Min(strNewText);
                    }
                    break;
                case 2:
                    if (string.IsNullOrEmpty(strNewText))
                    {
                        strNewText = currentColorB;
                    }
                    else
                    {
                        strNewText = currentColorB = LimitMax_Min(strNewText);
                    }
                    break;
            }

            // Writing the cleaned text raises TextChanged again. The second pass sees the same
            // digits, so it ends without further changes.
            tb.Text = strNewText;


            // Each stored value is digits capped at 255, so these conversions succeed.
            byte theR = Convert.ToByte(currentColorR);
            byte theG = Convert.ToByte(currentColorG);
            byte theB = Convert.ToByte(currentColorB);

            // Colour edits apply to the checked colour slot. With no slot checked, only the text
            // changes.
            var checkedSlot = LabelsList.ToList().Find(v => v.IsChecked ?? false);
            if (checkedSlot != null)
            {
                checkedSlot.Background = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, theR, theG, theB));
                // Typed input, and SetRGBText with _IsGetPostion true, move the picker thumbs to
                // match the colour. Drags pass false, so the thumb under the pointer stays put.
                if (g_bIsGetColorForImg)
                {
                    FindColorPositions(theR, theG, theB);
                }
                if (g_bIsColorTextSetting)
                {
                    // Typed input writes to the device on every accepted change.
                    LightSetting();

                }

            }
        }



        /// <summary>
        /// 取回的颜色值依比例换算，找出color bar第一个匹配的颜色
        /// </summary>
        /// <param name="_targetR">目标颜色R</param>
        /// <param name="_targetG">目标颜色G</param>
        /// <param name="_targetB">目标颜色B</param>
        private void FindColorPositions(byte _targetR, byte _targetG, byte _targetB)
        {
            System.Drawing.Color _targetColor = System.Drawing.Color.FromArgb(255, _targetR, _targetG, _targetB); //目标颜色
            double maxValue = Math.Max(_targetColor.R, Math.Max(_targetColor.G, _targetColor.B));
            // Using at least 1 avoids a division by zero for black. For (0,0,0) the factor is
            // 1/255, and the colour stays (0,0,0).
            double scaleFactor = Math.Max(maxValue, 1) / 255;
            // Each channel is divided by max/255, so the brightest channel becomes 255 and the
            // ratios are kept. For example, (100,50,0) has max 100 and factor 0.392, giving
            // (255,127,0), which is then looked up on the colour picker image.
            System.Drawing.Color newColor = System.Drawing.Color.FromArgb(255, (byte)(_targetR / scaleFactor), (byte)(_targetG / scaleFactor), (byte)(_targetB / scaleFactor));
            // settingColorBar must run before the scan below, because it rebuilds g_lightBmp as a
            // gradient from newColor to black.
            settingColorBar(System.Windows.Media.Color.FromArgb(255, newColor.R, newColor.G, newColor.B));
            // The full-brightness colour is matched with a tolerance of 15 per channel. The first
            // matching pixel, scanned row by row from the top left, sets the picker thumb.
            GetColorPosition(newColor, 15);

            // The bar is scanned from the dark right end toward the bright left end. The first
            // pixel within 5 per channel of the target places the brightness thumb, so when
            // several pixels match, the darkest position wins.
            for (int i = g_lightBmp.Width - 1; i >= 0; i--)
            {
                System.Drawing.Color currentColor = g_lightBmp.GetPixel(i, 0);

                // If no pixel lies within 5 on each channel, the loop ends with the thumb and
                // g_startColor unchanged.
                if (AreRgbEqual(currentColor, _targetColor, 5))
                {
                    Canvas.SetLeft(BrightnessThumb, i - BrightnessThumb.Width / 2);

                    // g_startColor now holds the target colour rather than the bar's start colour,
                    // until settingColorBar runs again.
                    g_startColor = System.Windows.Media.Color.FromArgb(_targetColor.A, _targetColor.R, _targetColor.G, _targetColor.B); ;

                    break;
                }
            }

        }

        /// <summary>
        /// 设定色块位置
        /// </summary>
        /// <param name="targetColor">目标色块</param>
        public void GetColorPosition(System.Drawing.Color targetColor,int _epsilon)
        {

            // Scans the picker image for the first pixel within _epsilon of targetColor and moves
            // thumb1 there. If no pixel matches, the thumb stays where it was.
            BitmapSource source = (BitmapSource)ii.Source;
            // Converting to Bgra32 makes every pixel 4 bytes in B, G, R, A order, which the index
            // arithmetic below relies on.
            if (source.Format != PixelFormats.Bgra32) 
            {
                source = new FormatConvertedBitmap(source, PixelFormats.Bgra32, null, 0);    
            }

            int width = source.PixelWidth;
            int height = source.PixelHeight;
            // After the conversion each row is width × 4 bytes. For example, a 200-pixel-wide
            // image gives 800 bytes per row, and pixels holds height × 800 bytes.
            int stride = source.PixelWidth * (source.Format.BitsPerPixel / 8);
            byte[] pixels = new byte[height * stride];
            source.CopyPixels(pixels, stride, 0);

            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    int index = y * stride + x * 4;
                    byte r = pixels[index + 2]; // R
                    byte g = pixels[index + 1]; // G
                    byte b = pixels[index + 0]; // B

                    // Alpha is ignored, and only R, G and B are compared.
                    System.Drawing.Color color = System.Drawing.Color.FromArgb(255, r, g, b);
                    if (AreRgbEqual(color, targetColor,_epsilon))
                    {
                        // Pixel coordinates are scaled to the displayed image size before the
                        // thumb is positioned.
                        double scaleX = ii.Width / width;
                        double scaleY = ii.Height / height;

                        // Example: a 400-pixel image shown 200 wide gives a scaleX of 0.5, so
                        // pixel x = 100 maps to 50.
                        double imageX = x * scaleX;
                        double imageY = y * scaleY;

                        // The thumb is clamped so its centre stays inside the canvas. The lower
                        // limits of -6 and -5.5 let it reach the very edge.
                        double setPosX = Math.Max(-6, Math.Min(imageX - thumb1.Width / 2, SpRGB.Width - thumb1.Width / 2));
                        double setPosY = Math.Max(-5.5, Math.Min(imageY - thumb1.Width / 2, SpRGB.Height - thumb1.Height / 2));

                        Canvas.SetLeft(thumb1, setPosX);
                        Canvas.SetTop(thumb1, setPosY);

                        return;


                    }
                }
            }
        }


        /// <summary>
        /// 判斷是否RGB值是否有超過epsilon
        /// </summary>
        /// <param name="color1"></param>
        /// <param name="color2"></param>
        /// <param name="epsilon"></param>
        /// <returns></returns>
        public bool AreRgbEqual(System.Drawing.Color color1, System.Drawing.Color color2, int _epsilon)
        {
            // Example: (100,50,0) and (110,45,3) differ by 10, 5 and 3, so they count as equal
            // with epsilon 15. With epsilon 5 the R difference of 10 fails.
            return Math.Abs(color1.R - color2.R) <= _epsilon && Math.Abs(color1.G - color2.G) <= _epsilon && Math.Abs(color1.B - color2.B) <= _epsilon;
        }


        /// <summary>
        /// 限定值最大最小值0-255
        /// </summary>
        /// <param name="_newText"></param>
        /// <returns></returns>
        private string LimitMax_Min(string _newText)
        {
            // The input holds only digits and at most 3 characters, so values from 256 to 999 are
            // capped at 255. A text int cannot parse is clamped the same way instead of throwing.
            // The negative branch cannot be reached from the text boxes.
            int finalVal = int.TryParse(_newText, out int _parsed) ? _parsed : int.MaxValue;
            if (finalVal > 255)
            {
                _newText = "255";
            }
            else if (finalVal < 0)
            {
                _newText = "0";
            }
            // A value in range is returned exactly as typed, so leading zeros such as "007" remain
            // in the box.
            return _newText;
        }


        /// <summary>
        /// 限制输入值只能为数字
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            // Rejects typed text that contains any non-digit. RGBTestChanged also strips
            // non-digits, so text that reaches the box another way is filtered as well.
            Regex regex = new Regex("[^0-9]+");
            e.Handled = regex.IsMatch(e.Text);
        }

        /// <summary>
        /// 设定bar颜色
        /// </summary>
        /// <param name="_startColor">设定颜色</param>
        private void settingColorBar(System.Windows.Media.Color _startColor)
        {
            // Stores the start colour, fills BrightnessBar with a gradient from that colour on the
            // left to black on the right and rebuilds g_lightBmp to match.
            g_startColor = _startColor;
            System.Windows.Media.Color _endColor = new System.Windows.Media.Color();
            _endColor.A = 255; _endColor.R = 0; _endColor.G = 0; _endColor.B = 0;
            BrightnessBar.Fill = new LinearGradientBrush(new GradientStopCollection()
            {
                new GradientStop(_startColor, 0), new GradientStop(_endColor, 1)
            }, new System.Windows.Point(0, .5), new System.Windows.Point(1, .5));
            // The one-pixel-high bitmap mirrors the gradient pixel for pixel. The drag and click
            // handlers read colours from it instead of from the brush.
            g_lightBmp?.Dispose();
            // The bitmap is as wide as BrightnessBar.Width, so that width must be set to a
            // positive number.
            g_lightBmp = new Bitmap((int)BrightnessBar.Width, 1);
            for (int x = 0; x < BrightnessBar.Width; x++)
            {
                // The factor runs from 0 at the left edge to 1 at the right edge. For example,
                // with a width of 200, x = 100 gives 100/199 ≈ 0.503, so each channel is about
                // half the start colour.
                double factor = x / ((double)BrightnessBar.Width - 1);
                System.Windows.Media.Color _newcolor = System.Windows.Media.Color.FromRgb((byte)(_startColor.R * (1 - factor) + _endColor.R * factor), (byte)(_startColor.G * (1 - factor) + _endColor.G * factor), (byte)(_startColor.B * (1 - factor) + _endColor.B * factor));
                // FromRgb always sets alpha to 255, so every pixel in the bitmap is opaque.
                g_lightBmp.SetPixel(x, 0, System.Drawing.Color.FromArgb(_newcolor.A, _newcolor.R, _newcolor.G, _newcolor.B));
            }

        }

        /// <summary>
        /// 亮度条拖曳
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BrightnessThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            // Moves the brightness thumb by the drag amount within the bar and shows the colour
            // under it, without writing to the device.
            double halfThumbWidth = this.BrightnessThumb.Width / 2;
            double leftThumb = Canvas.GetLeft(BrightnessThumb); //这个值可以为NaN，所以需要做剪裁
            // When Canvas.Left has not been set yet, the thumb is first placed with its centre on
            // the left edge.
            if (double.IsNaN(leftThumb)) { Canvas.SetLeft(BrightnessThumb, -(BrightnessThumb.Width / 2)); }
            double currLeft = leftThumb + e.HorizontalChange;
            double maxX = BrightnessBar.Width - halfThumbWidth; //滑块中心后面是数值区域的边缘
            // Example: a bar 200 wide with a 14-wide thumb gives limits of -7 and 193. A left edge
            // of 250 becomes 193 and reads pixel 193.
            int cursorPosX = (int)(currLeft);

            if (cursorPosX > maxX) { cursorPosX = (int)maxX; }  //防止滑块超过滑动区域
             if (cursorPosX < -(int)halfThumbWidth) { cursorPosX = -(int)halfThumbWidth; } //防止滑块超过滑动区域

            // Positions at or left of 0 read pixel 0, because the thumb may sit half its width
            // past the left edge.
            System.Drawing.Color currentColor = g_lightBmp.GetPixel((cursorPosX<= 0 ? 0:cursorPosX), 0);
            Canvas.SetLeft(this.BrightnessThumb, cursorPosX);
            SetRGBText(currentColor.R, currentColor.G, currentColor.B, false, false);
        }

        /// <summary>
        /// 亮度条点击可設定位置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ColorBrightBar_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Click version of the drag: the thumb's left edge moves to the click point, the
            // colour at that x is read, and _IsSetting true writes it to the device at once.
            double halfThumbWidth = BrightnessThumb.Width / 2;
            double maxX = BrightnessBar.Width - halfThumbWidth; //滑块中心后面是数值区域的边缘
            int cursorPosX = (int)(e.GetPosition(BrightnessBar).X);

            if (cursorPosX > maxX) { cursorPosX = (int)maxX; }                                      //防止滑块超过滑动区域
            if (cursorPosX < -halfThumbWidth) { cursorPosX = -(int)halfThumbWidth; }                           //防止滑块超过滑动区域

            System.Drawing.Color currentColor = g_lightBmp.GetPixel((cursorPosX <= 0 ? 0 : cursorPosX), 0); 
            Canvas.SetLeft(BrightnessThumb, cursorPosX);
            SetRGBText(currentColor.R, currentColor.G, currentColor.B, true, false);
        }



	}
}
