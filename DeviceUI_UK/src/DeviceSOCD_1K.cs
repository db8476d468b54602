/*
 * Builds the settings page for one device: it sets every caption from translation keys, then
 * collects the child controls of each panel into lists and wires their handlers. When a key slot
 * is held in Applybtn, clicking a function button sends the slot's index in KeyFunctionList, the
 * layer chosen in list_KeyModel and a function code to Device_SDK.SetKeyFunction. Only on success
 * does it copy that code into the mPROFILE_TYPE cache and recolour the slot. The rapid-trigger key
 * checkboxes read each key's values from the device as they are picked. The constructor also wires
 * profile import and export through file dialogs and the light effect buttons that call
 * LightSetting.
 */
using DeviceUI.Control;
using DeviceUI.SDK;
using DeviceUILibrary;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace DeviceUI
{
    /// <summary>
    /// DeviceSOCD_1K.xaml 的交互逻辑
    /// </summary>
    public partial class DeviceSOCD_1K : UserControl, IDeviceAction
    {
        public int DKSCount = 20;
        /// <summary>
        /// Checkboxes taken from ckSOCD, in panel order, each wired to Ck_Click.
        /// </summary>
        private List<CheckBox> ckSOCDList = new List<CheckBox>();
        /// <summary>
        /// Rapid-trigger key checkboxes from ckWPSetting; a checkbox's position here is the key
        /// index passed to GetRapidTriggersStruct and used in KEY_MAGNETISMs.
        /// </summary>
        private List<CheckBox> KeySettingList = new List<CheckBox>();
        /// <summary>
        /// The next four lists hold the function buttons of the media, mouse, keyboard and light
        /// panels; each of those buttons also goes into radiosAll.
        /// </summary>
        private List<RadioButton> RabMediaList = new List<RadioButton>();
        private List<RadioButton> RabMouseList = new List<RadioButton>();
        private List<RadioButton> RabKeySetting = new List<RadioButton>();
        private List<RadioButton> RabLightSetting = new List<RadioButton>();
        private int m_iAbbr_DeviceName = 30;
        /// <summary>
        /// The name as OnInitialize cut it, which InitName shows.
        /// </summary>
        private string m_strAbbr_DeviceName = string.Empty;
        public string ConfigReadDe_SupportVersion = string.Empty;
        public string ConfigReadDe_Version = string.Empty;
        public string fw_update_elapsed_time = string.Empty;
        public string ConfigReadDePath = string.Empty;
        public string DeviceReadVersion = string.Empty;
        /// <summary>
        /// Holds the seven buttons added in the light effect region, in the order c1 to c7.
        /// </summary>
        public List<RadioButton> LabelsList = new List<RadioButton>();
        /// <summary>
        /// Key slots from rabKeyPanel; a slot's position in this list is the key index sent to the
        /// device and used in the KeyTable cache.
        /// </summary>
        public List<RadioButton> KeyFunctionList = new List<RadioButton>();
        /// <summary>
        /// Starts with rbKeyReset and rbMacro, then gets the keyboard, mouse, media and light
        /// function buttons in the order the constructor visits those panels.
        /// </summary>
        public List<RadioButton> radiosAll = new List<RadioButton>();
        private ObservableCollection<ProfileNameEditClass> profileNameEdit = new ObservableCollection<ProfileNameEditClass>();
        private List<CheckBox> radiosSpeed = new List<CheckBox>();
        private List<CheckBox> radiosBrightness = new List<CheckBox>();
        private int backCode = -1;
        /// <summary>
        /// The three channel strings and g_startColor all start at 255, so the initial colour is
        /// opaque white.
        /// </summary>
        private string currentColorR = "255";
        private string currentColorG = "255";
        private string currentColorB = "255";
        private Color g_startColor = Color.FromArgb(255, 255, 255, 255);
        private bool g_bIsGetColorForImg = true;
        private bool g_bIsColorTextSetting = true;

        #region 初始化
        /// <summary>
        /// Wiring happens only here, so every list above is filled once, when the control is
        /// created.
        /// </summary>
        public DeviceSOCD_1K()
        {
            // Must run first: the named XAML elements used below are null until
            // InitializeComponent has loaded them.
            InitializeComponent();
            
            // Gets fixed text rather than a translated string.
            rb105.Content = "< >";


            #region 翻译
            // Each caption is looked up by key through Internationalization.FindString; the key is
            // the only link between a control and its text.
            btnDKS_Save.Content = Internationalization.FindString("Utility.DKS.Save");
            tab_function.Header = Internationalization.FindString("Utility.KB.Settings");
            tab_socd.Header = Internationalization.FindString("Utility.SOCD.Tappy");
            tab_lighs.Header = Internationalization.FindString("Utility.KB.LightEffect");
            tab_Advanced.Header = Internationalization.FindString("Utility.KB.Advanced");

            msSOCD.Content = Internationalization.FindString("Utility.SOCD.TappyOpen");
            tbk_select.Text = Internationalization.FindString("Utility.SOCD.Select");
            lbk_key1.Text = Internationalization.FindString("Utility.SOCD.Key1");
            lbk_key2.Text = Internationalization.FindString("Utility.SOCD.Key2");
            btnsocdedit.Content = Internationalization.FindString("Utility.SOCD.Editing");
            btnsocdCacel.Content = Internationalization.FindString("Utility.SOCD.Cacel");
            btnSocdSetting.Content = Internationalization.FindString("Utility.SOCD.Confirm");
            lb_socdtitle.Text = Internationalization.FindString("Utility.SOCD.Keys");
            tbk_setting.Text = Internationalization.FindString("Utility.RT.Point");
            msRTSwitch.Content = Internationalization.FindString("Utility.RT.Trigger");
            tbk_Tips1.Text = Internationalization.FindString("Utility.RT.Tips1");
            tbk_tips2.Text = Internationalization.FindString("Utility.RT.Tips2");
            tbk_anxia.Text = Internationalization.FindString("Utility.RT.Press");
            tbk_taiqi.Text = Internationalization.FindString("Utility.RT.Release");
            // The three sliders get Tag "1" only when the lookup returns exactly "Low"; any other
            // text for that key gives "0". The same tag is written to all three.
            if (Internationalization.FindString("Utility.Main.Low") == "Low")
            {
                cbBreakDistance.Tag = "1";
                cbMakeDistance.Tag = "1";
                cbRTKey.Tag = "1";
            }
            else
            {
                cbBreakDistance.Tag = "0";
                cbMakeDistance.Tag = "0";
                cbRTKey.Tag = "0";
            }
            #region 辅助
            // The keyboard function categories, the media and mouse buttons and the reset buttons.
            labPresets.Text = Internationalization.FindString("Utility.Main.Presets");
            btnKeyGame.Content = Internationalization.FindString("Utility.Main.GameMode");
            btnKeyOffice.Content = Internationalization.FindString("Utility.Main.OfficeMode");
            tbl_select.Text = Internationalization.FindString("Utility.Main.Select");
            tbl_FunctionType.Text = Internationalization.FindString("Utility.Main.Category");
            lb_Multimedia.Content = Internationalization.FindString("Utility.Main.Multimedia");
            lb_MacroItem.Content = Internationalization.FindString("Utility.Main.Macro");
            lb_KeyBoard.Content = Internationalization.FindString("Utility.Main.Keyboard");
            lb_Mouse.Content = Internationalization.FindString("Utility.Main.Mouse");
            lb_Defult.Content = Internationalization.FindString("Utility.Main.Default");
            lb_Light.Content = Internationalization.FindString("Utility.Main.Lightsetting");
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

            // Light effect captions and the Restore buttons.
            tbl_LightType.Text = Internationalization.FindString("Utility.Light.Effect");
            ckSwitchLight.Content = Internationalization.FindString("Utility.Light.EffectOn");
            lb_SpectralCycle.Content = Internationalization.FindString("Utility.Light.SpectralCycle");
            lb_AlwaysOn.Content = Internationalization.FindString("Utility.Light.AlwaysOn");
            lb_Magnetic.Content = Internationalization.FindString("Utility.Light.Magnetic");
            tbl_Setlight.Text = Internationalization.FindString("Utility.Light.LightSettings");
            tbl_Speed.Text = Internationalization.FindString("Utility.Light.Speed");
            tbl_Brightness.Text = Internationalization.FindString("Utility.Light.Brightness");
            ckSetting.Content = Internationalization.FindString("Utility.Main.SetRelaxKey");
            btnKeyReset.Content = Internationalization.FindString("Utility.Main.Restore");
            btnSOCDReset.Content = Internationalization.FindString("Utility.Main.Restore");
            btnDIYReset.Content = Internationalization.FindString("Utility.Main.Restore");
            btnLightReset.Content = Internationalization.FindString("Utility.Main.Restore");
            ckLowTime.Content = Internationalization.FindString("Utility.Main.LowLatency");
            lb_1.Content = Internationalization.FindString("Utility.Main.Normal");
            #endregion
            #endregion
            
            // Any exception thrown while wiring is caught below, and every step after the throwing
            // one is skipped, so later lists stay empty or only partly filled.
            try
            {
                #region 重置事件
                // These two go into radiosAll before any panel button.
                radiosAll.Add(rbKeyReset);
                radiosAll.Add(rbMacro);
                // SelectionChanged is a routed event, so selectors inside the tab control can also
                // raise this handler; it acts only on the value of tbFunction.SelectedIndex at
                // that moment.
                tbFunction.SelectionChanged += delegate
                {
                    if (tbFunction.SelectedIndex == 0)
                    {
                        // The macro and DKS categories are disabled when the checked key slot is
                        // the first SOCD key. FindIndex returns -1 when no slot is checked, so
                        // that case never matches a valid key index.
                        if (btnSOCD1.Tag != null && mPROFILE_TYPE.cbSocdMode.SocdXunJieMode.cbKeyIndex[0] == KeyFunctionList.ToList().FindIndex(v => v.IsChecked == true))
                        {
                            lb_MacroItem.IsEnabled = false;
                            lb_DKS.IsEnabled = false;
                        }
                        if (btnSOCD2.Tag != null && mPROFILE_TYPE.cbSocdMode.SocdXunJieMode.cbKeyIndex[1] == KeyFunctionList.ToList().FindIndex(v => v.IsChecked == true))
                        {
                            lb_MacroItem.IsEnabled = false;
                            lb_DKS.IsEnabled = false;
                        }
                    }
                    // Selecting the second tab calls GetSOCD each time that tab is shown.
                    if (tbFunction.SelectedIndex == 1)
                        GetSOCD();
                };
                // Resets the selected slot to its own default function; with no slot selected, the
                // button only unchecks itself.
                rbKeyReset.Click += (s, e) =>
                {
                    if (Applybtn != null)
                    {
                        unCheck(s as RadioButton);
                        // The device is called only if the button is still checked after unCheck
                        // has run.
                        if ((s as RadioButton).IsChecked == true)
                        {
                            // keyIndex is the position of Applybtn in KeyFunctionList. If Applybtn is
                            // not in that list, FindIndex gives -1 and Convert.ToByte throws
                            // OverflowException.
                            byte keyIndex = Convert.ToByte(KeyFunctionList.ToList().FindIndex(v => v == Applybtn));
                            // The slot's own Tag is the default function code, read as a decimal
                            // number; a null Tag gives 0. For example, a Tag of "41" sends 41.
                            int index1 = Convert.ToInt16(Applybtn.Tag);

                            // On success the cache takes the default code, and the slot gets the
                            // background used for an unassigned key, no tooltip and an empty macro
                            // name with a null Tag.
                            if (Device_SDK.SetKeyFunction(mDeviceCLS.DEVICE_ID, list_KeyModel.SelectedIndex, keyIndex, (byte)index1))
                            {
                                mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex = (byte)index1;
                                Applybtn.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#555562"));
                                Applybtn.ToolTip = null;
                                this.lbMacroName.Text = string.Empty;
                                this.lbMacroName.Tag = null;
                            }
                        }
                    }
                    else
                        (s as RadioButton).IsChecked = false;
                };
                #endregion
                #region 键盘区域 
                // Only radio buttons that are direct children of a WrapPanel directly inside
                // spKeyBoard are collected; buttons nested any deeper get no handler.
                foreach (var t in spKeyBoard.Children)
                {
                    if (t is WrapPanel)
                    {
                        foreach (var r in (t as WrapPanel).Children)
                        {
                            if (r is RadioButton)
                            {
                                var p = r as RadioButton;
                                RabKeySetting.Add(p);
                                radiosAll.Add(p);
                                p.Click += (s, e) =>
                                {
                                    if (Applybtn != null)
                                    {
                                        unCheck(s as RadioButton);

                                        byte keyIndex = Convert.ToByte(KeyFunctionList.ToList().FindIndex(v => v == Applybtn));
                                        // Keyboard tags are parsed as decimal, unlike the hex tags
                                        // of the mouse, media and light panels: a Tag of "30"
                                        // gives 30 here but would give 48 there. A Tag above 255
                                        // makes Convert.ToByte throw.
                                        int index1 = Convert.ToByte((s as RadioButton).Tag.ToString());

                                        // The device receives the layer, the key index
                                        // and the function code, and the cache mirrors the change
                                        // only on success.
                                        if (Device_SDK.SetKeyFunction(mDeviceCLS.DEVICE_ID, list_KeyModel.SelectedIndex, keyIndex, Convert.ToByte(index1)))
                                        {
                                            mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex = (byte)index1;
                                            Applybtn.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#99FDC415"));
                                            // Keyboard functions show the button's own caption as
                                            // the slot tooltip, while the other panels look the
                                            // text up in FunctionNames.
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
                #endregion
                #region socd
                // Each SOCD checkbox starts disabled, so a click reaches Ck_Click only after the
                // checkbox has been enabled.
                ckSOCDList.Clear();
                foreach (var k in ckSOCD.Children)
                {
                    if (k is CheckBox)
                    {
                        var p = (CheckBox)k;
                        p.IsEnabled = false;
                        p.Click += Ck_Click;
                        ckSOCDList.Add(p);
                    }
                }
                #endregion
                #region 鼠标区域
                // Mouse function buttons follow the same pattern as the keyboard ones, but with
                // hex tags and FunctionNames tooltips.
                foreach (var k in wpMouse.Children)
                {
                    if (k is RadioButton)
                    {
                        var p = k as RadioButton;
                        RabMouseList.Add(p);
                        radiosAll.Add(p);
                        p.Click += (s, e) =>
                        {
                            if (Applybtn != null)
                            {
                                unCheck(s as RadioButton);
                                byte keyIndex = Convert.ToByte(KeyFunctionList.ToList().FindIndex(v => v == Applybtn));
                                // Tags here are hex strings, for example "1A" gives 26. The same
                                // number is used both as the function code sent to the device and
                                // as the index into FunctionNames.
                                int index = Convert.ToByte((s as RadioButton).Tag.ToString(), 16);

                                // The cache and the slot's look change only when the device
                                // accepts the change; on failure the slot keeps its old function
                                // and look.
                                if (Device_SDK.SetKeyFunction(mDeviceCLS.DEVICE_ID, list_KeyModel.SelectedIndex, keyIndex, Convert.ToByte(index)))
                                {
                                    mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex = (byte)index;
                                    Applybtn.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#99FDC415"));
                                    // The function code must be a valid index into
                                    // FunctionNames, or this lookup throws.
                                    Applybtn.ToolTip = (DeviceUI.Function.FunctionClass.FunctionNames)[index];
                                }
                            }
                            else
                                (s as RadioButton).IsChecked = false;
                        };
                    }
                }
                #endregion
                #region 多媒体区域
                // Media buttons use the same hex-tag and FunctionNames pattern as the mouse
                // buttons.
                foreach (var k in wpMedia.Children)
                {
                    if (k is RadioButton)
                    {
                        var p = k as RadioButton;
                        RabMediaList.Add(p);
                        radiosAll.Add(p);
                        p.Click += (s, e) =>
                        {
                            if (Applybtn != null)
                            {
                                unCheck(s as RadioButton);
                                byte keyIndex = Convert.ToByte(KeyFunctionList.ToList().FindIndex(v => v == Applybtn));
                                int index = Convert.ToByte((s as RadioButton).Tag.ToString(), 16);

                                if (Device_SDK.SetKeyFunction(mDeviceCLS.DEVICE_ID, list_KeyModel.SelectedIndex, keyIndex, Convert.ToByte(index)))
                                {
                                    mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex = (byte)index;
                                    Applybtn.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#99FDC415"));
                                    Applybtn.ToolTip = (DeviceUI.Function.FunctionClass.FunctionNames)[index];
                                }
                            }
                            else
                                (s as RadioButton).IsChecked = false;
                        };
                    }
                }
                #endregion
                #region 功能列表
                // KeyFunctionList is filled after the handlers above are attached. That order is
                // harmless because the handlers only read the list when clicked. A slot's position
                // in the list is the key index sent to the device.
                foreach (var k in rabKeyPanel.Children)
                {
                    if (k is RadioButton)
                    {
                        var p = k as RadioButton;
                        KeyFunctionList.Add(p);
                    }
                }
                #endregion
                #region 单键rapid
                // Each rapid-trigger key checkbox can be checked only while ckSetting is on. A
                // click toggles it, and dragging over it with the left button pressed checks it.
                // Each time a key is checked, its values are read from the device into the three
                // sliders.
                foreach (var k in ckWPSetting.Children)
                {
                    if (k is CheckBox)
                    {
                        var p = (CheckBox)k;
                        // Any route that checks the box while ckSetting is off is reverted right
                        // away.
                        p.Checked += (s, e) =>
                        {
                            if (ckSetting.IsChecked == false)
                                (s as CheckBox).IsChecked = false;
                        };
                        // Lets the user check several keys by dragging: the checkbox reacts only
                        // if the left button is already down when the pointer enters it.
                        p.MouseEnter += (s, e) =>
                        {
                            if (e.LeftButton == MouseButtonState.Pressed)
                            {
                                if (ckSetting.IsChecked == true)
                                {
                                    (s as CheckBox).IsChecked = true;
                                    // The sender's position in KeySettingList is its key index.
                                    // The list is complete by the time this runs, because each
                                    // checkbox is added at the end of its own loop pass.
                                    int index = KeySettingList.FindIndex(v => v == (s as CheckBox));
                                    // The last argument passes the state of the low-latency
                                    // checkbox, so the values returned depend on that setting.
                                    var val = Device_SDK.GetRapidTriggersStruct(mDeviceCLS.DEVICE_ID, (byte)index, ckLowTime.IsChecked == true);
                                    // Bit 0 of the key's flag in the cached table for the current
                                    // trigger layer decides which layout is used, while the slider
                                    // values come from the fresh device read.
                                    if (kmp_SDK.getIntegerSomeBit(mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[index].cbFlag, 0) == 1)
                                    {
                                        msRTSwitch.IsChecked = true;
                                        cbBreakDistance.IsEnabled = true;
                                        cbMakeDistance.IsEnabled = true;
                                        cbRTKey.IsEnabled = true;

                                        cbBreakDistance.Value = val.Data.cbBreakDistance;
                                        cbMakeDistance.Value = val.Data.cbMakeDistance;
                                        cbRTKey.Value = val.Data.cbMakePos;
                                        // With rapid trigger on, the tag shows the make position,
                                        // make distance and break distance joined by spaces: 20, 5
                                        // and 3 give "20 5 3". The font is set to 8 here, against
                                        // 9.5 when only the single make position is shown.
                                        KeySettingList[index].Tag = val.Data.cbMakePos.ToString() + " " + val.Data.cbMakeDistance.ToString() + " " + val.Data.cbBreakDistance.ToString();
                                        KeySettingList[index].FontSize = 8;
                                    }
                                    else
                                    {
                                        msRTSwitch.IsChecked = false;
                                        cbRTKey.IsEnabled = true;
                                        cbRTKey.Value = val.Data.cbMakePos;
                                        KeySettingList[index].Tag = val.Data.cbMakePos.ToString();
                                        KeySettingList[index].FontSize = 9.5;
                                    }
                                    // These two lines set the distance sliders' enabled state from
                                    // the switch on both branches, so the sliders follow whatever
                                    // the last checked key uses.
                                    cbBreakDistance.IsEnabled = msRTSwitch.IsChecked == true;
                                    cbMakeDistance.IsEnabled = msRTSwitch.IsChecked == true;

                                }
                                else
                                    (s as CheckBox).IsChecked = false;
                            }
                        };

                        // Toggles the checkbox by hand and marks the event handled, so the
                        // CheckBox's own click handling never runs and the state is not flipped a
                        // second time.
                        p.PreviewMouseLeftButtonDown += (s, e) =>
                        {
                            if (ckSetting.IsChecked == true)
                            {
                                // Unchecking a key does not read from or write to the device, and
                                // it leaves the sliders and the key's tag unchanged.
                                if ((s as CheckBox).IsChecked == true)
                                    (s as CheckBox).IsChecked = false;
                                else
                                {
                                    (s as CheckBox).IsChecked = true;
                                    int index = KeySettingList.FindIndex(v => v == (s as CheckBox));
                                    var val = Device_SDK.GetRapidTriggersStruct(mDeviceCLS.DEVICE_ID, (byte)index, ckLowTime.IsChecked == true);
                                    if (kmp_SDK.getIntegerSomeBit(mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[index].cbFlag, 0) == 1)
                                    {
                                        msRTSwitch.IsChecked = true;
                                        cbRTKey.IsEnabled = true;
                                        cbBreakDistance.Value = val.Data.cbBreakDistance;
                                        cbMakeDistance.Value = val.Data.cbMakeDistance;
                                        cbRTKey.Value = val.Data.cbMakePos;
                                        KeySettingList[index].Tag = val.Data.cbMakePos.ToString() + " " + val.Data.cbMakeDistance.ToString() + " " + val.Data.cbBreakDistance.ToString();
                                        KeySettingList[index].FontSize = 8;
                                    }
                                    else
                                    {
                                        msRTSwitch.IsChecked = false;
                                        cbRTKey.IsEnabled = true;
                                        cbRTKey.Value = val.Data.cbMakePos;
                                        KeySettingList[index].Tag = val.Data.cbMakePos.ToString();
                                        KeySettingList[index].FontSize = 9.5;
                                    }
                                    cbBreakDistance.IsEnabled = msRTSwitch.IsChecked == true;
                                    cbMakeDistance.IsEnabled = msRTSwitch.IsChecked == true;
                                }
                                // Set on both branches, so a press never reaches the CheckBox's
                                // built-in toggle, even while ckSetting is off.
                                e.Handled = true;
                            }
                            else
                            {
                                (s as CheckBox).IsChecked = false;
                                e.Handled = true;
                            }
                        };
                        KeySettingList.Add(p);
                    }
                }
                #endregion
                #region 灯光
                // Light function buttons use the same hex-tag assignment as the mouse and media
                // buttons.
                foreach (var k in wpLight.Children)
                {
                    if (k is RadioButton)
                    {
                        var p = k as RadioButton;
                        RabLightSetting.Add(p);
                        radiosAll.Add(p);
                        p.Click += (s, e) =>
                        {
                            if (Applybtn != null)
                            {
                                unCheck(s as RadioButton);
                                byte keyIndex = Convert.ToByte(KeyFunctionList.ToList().FindIndex(v => v == Applybtn));
                                int index = Convert.ToByte((s as RadioButton).Tag.ToString(), 16);

                                if (Device_SDK.SetKeyFunction(mDeviceCLS.DEVICE_ID, list_KeyModel.SelectedIndex, keyIndex, Convert.ToByte(index)))
                                {
                                    mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex = (byte)index;
                                    Applybtn.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#99FDC415"));
                                    Applybtn.ToolTip = (DeviceUI.Function.FunctionClass.FunctionNames)[index];
                                }
                            }
                            else
                                (s as RadioButton).IsChecked = false;
                        };
                    }
                }
                // Each click clears the check at once, so these buttons never stay selected after
                // a click.
                foreach (var k in lightKey.Children)
                {
                    if (k is RadioButton)
                    {
                        (k as RadioButton).Click += (s, e) =>
                        {
                            (s as RadioButton).IsChecked = false;
                        };
                    }
                }
                #endregion
                #region 保存导入配置
                // Imports a .dat profile and names it after the file, so "Game.dat" becomes
                // profile "Game". If a profile with that name already exists, the import runs only
                // after the Msg dialog returns true.
                btnProfileIn.Click += (s, e) =>
                {
                    OpenFileDialog openFile = new OpenFileDialog();
                    openFile.Title = Internationalization.FindString("Utility.Profile.Import");
                    openFile.DefaultExt = ".dat";
                    openFile.Filter = "dat files(.dat)|*.dat";
                    // ShowDialog returns a nullable bool; a null result counts as a cancel.
                    if (openFile.ShowDialog() ?? false)
                    {
                        var nameExists = ProfileList.ToList().Exists(v => v.Name == System.IO.Path.GetFileNameWithoutExtension(openFile.FileName));
                        if (!nameExists)
                        {
                            var profileName = System.IO.Path.GetFileNameWithoutExtension(openFile.FileName);
                            if (Device_SDK.ImportProfile(mDeviceCLS.DEVICE_ID, openFile.FileName, profileName))
                            {
                                // The profile list is reloaded before the new name is looked up.
                                // If the name is not found, FindIndex gives -1 and the combo box
                                // is left with no selection.
                                InitProfile();
                                int t = ProfileList.ToList().FindIndex(v => v.Name == profileName);
                                comPofile.SelectedIndex = t;
                            }
                        }
                        else
                        {
                            Msg msg = new Msg();
                            if (msg.ShowDialog() == true)
                            {
                                var profileName2 = System.IO.Path.GetFileNameWithoutExtension(openFile.FileName);
                                if (Device_SDK.ImportProfile(mDeviceCLS.DEVICE_ID, openFile.FileName, profileName2))
                                {
                                    InitProfile();
                                    int t = ProfileList.ToList().FindIndex(v => v.Name == profileName2);
                                    comPofile.SelectedIndex = t;
                                }
                            }
                        }
                    }
                };
                // The text shown in comPofile is both the default file name and the name of the
                // profile that is exported. The result of ExportProfile is not checked, so the
                // user gets no message on failure.
                btnProfileOut.Click += (s, e) =>
                {
                    string profileName = comPofile.Text;
                    Microsoft.Win32.SaveFileDialog savefile = new Microsoft.Win32.SaveFileDialog();
                    savefile.Title = Internationalization.FindString("Utility.Profile.Export");
                    savefile.RestoreDirectory = true;
                    savefile.FileName = profileName;
                    savefile.Filter = "dat files (*.dat)|*.dat";
                    if (savefile.ShowDialog() == true)
                    {
                        Device_SDK.ExportProfile(mDeviceCLS.DEVICE_ID, savefile.FileName, profileName);
                    }
                };
                #endregion
                #region light effect 
                // These seven buttons are the only entries LabelsList gets in the constructor.
                LabelsList.Add(c1);
                LabelsList.Add(c2);
                LabelsList.Add(c3);
                LabelsList.Add(c4);
                LabelsList.Add(c5);
                LabelsList.Add(c6);
                LabelsList.Add(c7);
                foreach (var l in LabelsList)
                {
                    // Clicking a radio button that is already checked still raises Click and
                    // leaves it checked, so LightSetting also runs when the same effect is clicked
                    // again.
                    l.Click += (s, e) =>
                    {
                        if ((s as RadioButton).IsChecked == true)
                        {
                            LightSetting();
                        }
                    };
                }
                #endregion
            }
            catch (Exception err)
            {
                // ToString includes the exception type and stack trace, not just the message.
                MessageBox.Show(err.ToString());
            }
        }
        #endregion

    }
}
