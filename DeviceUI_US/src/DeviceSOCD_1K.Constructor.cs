/*
 * Builds a keyboard settings control: the constructor localizes captions, then collects controls
 * from named panels into lists and wires their events in one try block. Remapping handlers share
 * one shape: the key button in Applybtn is located in KeyFunctionList, its position and the chosen
 * function code go to Device_SDK.SetKeyFunction for the layer selected in list_KeyModel, and only
 * on success is mPROFILE_TYPE.KeyTableFN updated and the key recoloured. Magnetic-switch
 * checkboxes respond only while ckSetting is checked and load per-key rapid-trigger data. Profile
 * buttons import and export files through Device_SDK, and exceptions during wiring go to a message
 * box.
 */
using DeviceUI.SDK;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DeviceUILibrary;
using DeviceUI.Control;
using System.Collections.ObjectModel;
using DeviceUI.Function;
using Color = System.Windows.Media.Color;
using MessageBox = System.Windows.MessageBox;
using UserControl = System.Windows.Controls.UserControl;

namespace DeviceUI
{
    public partial class DeviceSOCD_1K : UserControl, IDeviceAction
    {
        #region 全局
        public int DKSCount = 20;

        /// <summary>
        /// KEY
        /// </summary>
        private List<CheckBox> KeySettingList = new List<CheckBox>();

        /// <summary>
        /// SOCD
        /// </summary>
        private List<CheckBox> ckSOCDList = new List<CheckBox>();

        /// <summary>
        /// 媒体
        /// </summary>
        private List<RadioButton> RabMediaList = new List<RadioButton>();

        /// <summary>
        /// 鼠标
        /// </summary>
        private List<RadioButton> RabMouseList = new List<RadioButton>();

        /// <summary>
        /// 按键
        /// </summary>
        private List<RadioButton> RabKeySetting = new List<RadioButton>();

        /// <summary>
        /// 灯光
        /// </summary>
        private List<RadioButton> RabLightSetting = new List<RadioButton>();

        private int m_iAbbr_DeviceName = 30;
        /// <summary>
        /// The name as OnInitialize cut it, which InitName shows.
        /// </summary>
        private string m_strAbbr_DeviceName = string.Empty;
        public string ConfigReadDe_SupportVersion = string.Empty;
        public string ConfigReadDe_Version = string.Empty;

        public string fw_update_elapsed_time = string.Empty;

        /// <summary>
        /// 配置路径
        /// </summary>
        public string ConfigReadDePath = string.Empty;

        /// <summary>
        /// 设备版本
        /// </summary>
        public string DeviceReadVersion = string.Empty;

        /// <summary>
        /// 板子灯光按键
        /// </summary>
        public List<RadioButton> LabelsList = new List<RadioButton>();

        /// <summary>
        /// 按键功能CheckBox
        /// </summary>
        public List<RadioButton> KeyFunctionList = new List<RadioButton>();

        /// <summary>
        /// RadioButton
        /// </summary>
        public List<RadioButton> radiosAll = new List<RadioButton>();

        /// <summary>
        /// 配置集合
        /// </summary>
        private ObservableCollection<ProfileNameEditClass> profileNameEdit = new ObservableCollection<ProfileNameEditClass>();

        /// <summary>
        /// 速度集合
        /// </summary>
        private List<CheckBox> radiosSpeed = new List<CheckBox>();

        /// <summary>
        /// 亮度集合
        /// </summary>
        private List<CheckBox> radiosBrightness = new List<CheckBox>();

        /// <summary>
        /// 上一个功能码
        /// </summary>
        private int backCode = -1;

        /// <summary>
        /// The three channel strings and g_startColor all describe the same opaque white (255, 255,
        /// 255) at start.
        /// </summary>
        private string currentColorR = "255";
        private string currentColorG = "255";
        private string currentColorB = "255";
        private Color g_startColor = System.Windows.Media.Color.FromArgb(255, 255, 255, 255);
        private bool g_bIsGetColorForImg = true;
        private bool g_bIsColorTextSetting = true;

        #endregion 全局

        public DeviceSOCD_1K()
        {
            // Must run first: it creates every named control that the captions and the event
            // wiring below refer to.
            InitializeComponent();
            #region
            #region 语言

            // Each caption is looked up by key through Internationalization.FindString, so the
            // texts follow the language loaded when the control is built and are not refreshed
            // here afterwards.
            this.btnDKS_Save.Content = Internationalization.FindString("Utility.DKS.Save");
            this.tab_function.Header = Internationalization.FindString("Utility.KB.Settings");
            this.tab_socd.Header = Internationalization.FindString("Utility.SOCD.Tappy");
            this.tab_lighs.Header = Internationalization.FindString("Utility.KB.LightEffect");
            this.tab_Advanced.Header = Internationalization.FindString("Utility.KB.Advanced");
            // SOCD
            this.msSOCD.Content = Internationalization.FindString("Utility.SOCD.TappyOpen"); //WASD最后输入有效
            this.tbk_select.Text = Internationalization.FindString("Utility.SOCD.Select");
            this.lbk_key1.Text = Internationalization.FindString("Utility.SOCD.Key1");
            this.lbk_key2.Text = Internationalization.FindString("Utility.SOCD.Key2");
            this.btnsocdedit.Content = Internationalization.FindString("Utility.SOCD.Editing");
            this.btnsocdCacel.Content = Internationalization.FindString("Utility.SOCD.Cacel");
            this.btnSocdSetting.Content = Internationalization.FindString("Utility.SOCD.Confirm");
            this.lb_socdtitle.Text = Internationalization.FindString("Utility.SOCD.Keys");
            // 磁轴
            this.tbk_setting.Text = Internationalization.FindString("Utility.RT.Point"); // 设置RT   点发起点
            this.msRTSwitch.Content = Internationalization.FindString("Utility.RT.Trigger"); // 磁轴跟踪开关
            this.tbk_Tips1.Text = Internationalization.FindString("Utility.RT.Tips1"); // 设置为Default将使用上次的值
            this.tbk_tips2.Text = Internationalization.FindString("Utility.RT.Tips2");// 按键
            this.tbk_anxia.Text = Internationalization.FindString("Utility.RT.Press"); // 按下距离
            this.tbk_taiqi.Text = Internationalization.FindString("Utility.RT.Release"); // 抬起距离
            // The three distance controls get Tag "1" only when FindString returns exactly "Low"
            // for Utility.Main.Low. The comparison is ordinal and case-sensitive, so "low" or any
            // translated text gives "0".
            if (Internationalization.FindString("Utility.Main.Low") == "Low")
            {
                this.cbBreakDistance.Tag = "1";
                this.cbMakeDistance.Tag = "1";
                this.cbRTKey.Tag = "1";
            }
            else
            {
                this.cbBreakDistance.Tag = "0";
                this.cbMakeDistance.Tag = "0";
                this.cbRTKey.Tag = "0";
            }

            // 键盘按键
            //设置按键功能
            this.tbl_select.Text = Internationalization.FindString("Utility.Main.Select");
            this.tbl_FunctionType.Text = Internationalization.FindString("Utility.Main.Category");
            this.lb_Multimedia.Content = Internationalization.FindString("Utility.Main.Multimedia");
            this.lb_MacroItem.Content = Internationalization.FindString("Utility.Main.Macro");
            this.lb_KeyBoard.Content = Internationalization.FindString("Utility.Main.Keyboard");
            this.lb_Mouse.Content = Internationalization.FindString("Utility.Main.Mouse");
            this.lb_Defult.Content = Internationalization.FindString("Utility.Main.Default");
            this.lb_Light.Content = Internationalization.FindString("Utility.Main.Lightsetting");
            this.labPresets.Text = Internationalization.FindString("Utility.Main.Presets");
            this.btnKeyGame.Content = Internationalization.FindString("Utility.Main.GameMode");
            this.btnKeyOffice.Content = Internationalization.FindString("Utility.Main.OfficeMode");
            this.rdo_LightInc.Content = Internationalization.FindString("Utility.Main.BrigInc");
            this.rdo_LightDec.Content = Internationalization.FindString("Utility.Main.BrigDec");
            this.rdo_SpeedInc.Content = Internationalization.FindString("Utility.Main.SpeedInc");
            this.rdo_SpeedDec.Content = Internationalization.FindString("Utility.Main.SpeedDec");
            this.rdo_LightMode.Content = Internationalization.FindString("Utility.Main.Lampeffect");
            this.rdo_LightColor.Content = Internationalization.FindString("Utility.Main.LightColor");
            this.rdo_MediaPlayer.Content = Internationalization.FindString("Utility.Main.MediaPlayer");
            this.rdo_PlayPause.Content = Internationalization.FindString("Utility.Main.PlayPause");
            this.rdo_Previous.Content = Internationalization.FindString("Utility.Main.Previous");
            this.rdo_Next.Content = Internationalization.FindString("Utility.Main.Next");
            this.rdo_VolUp.Content = Internationalization.FindString("Utility.Main.VolUp");
            this.rdo_VolDown.Content = Internationalization.FindString("Utility.Main.VolDown");
            this.rdo_Mute.Content = Internationalization.FindString("Utility.Main.Mute");
            this.rdo_LeftButton.Content = Internationalization.FindString("Utility.Main.LeftButton");
            this.rdo_MidButton.Content = Internationalization.FindString("Utility.Main.MidButton");
            this.rdo_RightButton.Content = Internationalization.FindString("Utility.Main.RightButton");
            this.rdo_Forward.Content = Internationalization.FindString("Utility.Main.Forward");
            this.rdo_Backward.Content = Internationalization.FindString("Utility.Main.Backward");

            this.rbKeyReset.Content = Internationalization.FindString("Utility.Main.DefaultSetting");

            //手动按键设置
            this.btnDIYReset.Content = Internationalization.FindString("Utility.Main.Restore");

            // LIGHT

            this.tbl_LightType.Text = Internationalization.FindString("Utility.Light.Effect");
            this.ckSwitchLight.Content = Internationalization.FindString("Utility.Light.EffectOn");
            this.lb_SpectralCycle.Content = Internationalization.FindString("Utility.Light.SpectralCycle");
            this.lb_AlwaysOn.Content = Internationalization.FindString("Utility.Light.AlwaysOn");

            lb_Magnetic.Content = Internationalization.FindString("Utility.Light.Magnetic");

            this.tbl_Setlight.Text = Internationalization.FindString("Utility.Light.LightSettings");
            this.tbl_Speed.Text = Internationalization.FindString("Utility.Light.Speed");
            this.tbl_Brightness.Text = Internationalization.FindString("Utility.Light.Brightness");

            this.ckSetting.Content = Internationalization.FindString("Utility.Main.SetRelaxKey");

            btnKeyReset.Content = Internationalization.FindString("Utility.Main.Restore");
            btnSOCDReset.Content = Internationalization.FindString("Utility.Main.Restore");
            btnDIYReset.Content = Internationalization.FindString("Utility.Main.Restore");
            btnLightReset.Content = Internationalization.FindString("Utility.Main.Restore");

            this.LowTime_Flag.Content = Internationalization.FindString("Utility.Main.LowLatency");
            this.lb_1.Content = Internationalization.FindString("Utility.Main.Normal");

            #endregion 语言

            // Everything below is wrapped in one try block. If a step throws, the steps after it
            // are skipped and the control is still built, with the lists and handlers that come
            // after the failing step left empty or unwired.
            try
            {
                // 页面集合
                this.radiosAll.Add(this.rbKeyReset); //1添加恢复按钮
                this.radiosAll.Add(this.rbMacro);
                this.radiosAll.Add(this.rbDKS);

                #region 选项TABChanged

                // Runs on tab changes of tbFunction. SelectionChanged is a bubbling routed event,
                // so a selection change in any Selector nested inside tbFunction also reaches this
                // handler, with the tab index unchanged.
                tbFunction.SelectionChanged += new SelectionChangedEventHandler((s, e) =>
                {
                    TabControl tc = (TabControl)s;
                    // On the settings tab, the macro and DKS categories are disabled when the key
                    // checked in KeyFunctionList is one of the two SOCD keys. FindIndex gives -1
                    // when no key is checked. This handler only disables these two categories and
                    // never enables them again.
                    if (tc.SelectedIndex == 0) // 设置
                    {
                        if (this.btnSOCD1.Tag != null)
                        {
                            // SOCD slot 0 is checked only when btnSOCD1 has a Tag. Slot 1 is
                            // paired the same way with btnSOCD2.
                            int idx = mPROFILE_TYPE.cbSocdMode.SocdXunJieMode.cbKeyIndex[0];
                            int _KeyIndex = this.KeyFunctionList.ToList<RadioButton>().FindIndex(v => v.IsChecked.GetValueOrDefault());
                            if (idx == _KeyIndex)
                            {
                                this.lb_MacroItem.IsEnabled = false;
                                this.lb_DKS.IsEnabled = false;
                            }
                        }
                        if (this.btnSOCD2.Tag != null)
                        {
                            int idx = mPROFILE_TYPE.cbSocdMode.SocdXunJieMode.cbKeyIndex[1];
                            int _KeyIndex = this.KeyFunctionList.ToList<RadioButton>().FindIndex(v => v.IsChecked.GetValueOrDefault());
                            if (idx == _KeyIndex)
                            {
                                this.lb_MacroItem.IsEnabled = false;
                                this.lb_DKS.IsEnabled = false;
                            }
                        }
                    }
                    // The SOCD tab reloads its state through GetSOCD each time the handler runs
                    // with index 1. Other tab indexes do nothing here.
                    if (tc.SelectedIndex == 1) //SOCD
                    {
                        GetSOCD();
                    }
                });
                #endregion 选项TABChanged
                #region 恢复默认按键
                // Restores the selected key to the function code stored in the key button's own
                // Tag. With no key selected (Applybtn null), the click only unchecks the reset
                // button and returns.
                this.rbKeyReset.Click += new RoutedEventHandler((s, e) =>
                {
                    if (this.Applybtn == null)
                    {
                        (s as RadioButton).IsChecked = false;
                        return;
                    }
                    this.unCheck(s as RadioButton);
                    // The device write happens only if the reset button is still checked after
                    // unCheck has run.
                    if ((s as RadioButton).IsChecked == true)
                    {
                        int _oldIndex = this.KeyFunctionList.ToList<RadioButton>().FindIndex(v => v == this.Applybtn);
                        byte keyIndex = Convert.ToByte(_oldIndex);
                        // Convert.ToInt16 reads the Tag as a decimal number, so a Tag of "4" gives
                        // code 4. The value is then narrowed to a byte for the device call.
                        int functionIndex = Convert.ToInt16(this.Applybtn.Tag);
                        // Arguments are the device id, the layer selected in list_KeyModel, the
                        // key's position and the code. SelectedIndex must be a valid KeyTableFN
                        // index, or the array write below throws.
                        bool result = Device_SDK.SetKeyFunction(mDeviceCLS.DEVICE_ID, this.list_KeyModel.SelectedIndex, keyIndex, (byte)functionIndex);
                        if (result)
                        {
                            // The cached profile changes only after the device accepts the write,
                            // so mPROFILE_TYPE stays in step with what the device reported as set.
                            mPROFILE_TYPE.KeyTableFN[this.list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex = (byte)functionIndex; // 数据保存
                            // The plain "#555562" background marks a key back on its default,
                            // against the "#99FDC415" tint that remapped keys get.
                            this.Applybtn.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#555562"));
                            this.Applybtn.ToolTip = null;
                            this.lbMacroName.Text = string.Empty;
                            this.lbMacroName.Tag = null;
                        }
                    }
                });
                #endregion 恢复默认按键


                #region SOCD--
                // Cleared first so the list holds only the current children of ckSOCD, in panel
                // order.
                this.ckSOCDList.Clear();
                foreach (var obj in this.ckSOCD.Children)
                {
                    if (obj is CheckBox)
                    {
                        CheckBox ck = (CheckBox)obj;
                        ck.IsEnabled = false;
                        ck.Click += new RoutedEventHandler(this.Ck_Click);
                        this.ckSOCDList.Add(ck);
                    }
                }
                #endregion SOCD--

                #region 按键功能RadioButton

                // Only RadioButtons placed directly inside a WrapPanel that is itself a direct
                // child of spKeyBoard are collected. Buttons nested deeper, or placed straight in
                // spKeyBoard, get no handler.
                foreach (var child in this.spKeyBoard.Children) //按键功能
                {
                    if (child is WrapPanel)
                    {
                        foreach (var wpChild in ((WrapPanel)child).Children)
                        {
                            if (wpChild is RadioButton)
                            {
                                RadioButton rb = wpChild as RadioButton;
                                this.RabKeySetting.Add(rb);//2添加按键
                                this.radiosAll.Add(rb);

                                // Same flow as the reset button, except the code comes from the
                                // clicked button and the cached entry and tint are set without
                                // checking IsChecked after unCheck.
                                rb.Click += new RoutedEventHandler((s, e) =>
                                {
                                    if (this.Applybtn == null)
                                    {
                                        (s as RadioButton).IsChecked = false;
                                        return;
                                    }
                                    this.unCheck(s as RadioButton);
                                    int _oldIndex = this.KeyFunctionList.ToList<RadioButton>().FindIndex(v => v == this.Applybtn);
                                    byte keyIndex = Convert.ToByte(_oldIndex);
                                    // Keyboard codes are parsed as decimal: a Tag of "41" gives
                                    // 41. Any Tag above 255 makes Convert.ToByte throw an
                                    // OverflowException.
                                    int functionIndex = Convert.ToByte((s as RadioButton).Tag.ToString());
                                    bool result = Device_SDK.SetKeyFunction(mDeviceCLS.DEVICE_ID, this.list_KeyModel.SelectedIndex, keyIndex, (byte)functionIndex);
                                    if (result)
                                    {
                                        mPROFILE_TYPE.KeyTableFN[this.list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex = (byte)functionIndex; // 数据保存
                                        // The semi-transparent amber tint marks a key whose
                                        // function differs from its default.
                                        this.Applybtn.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#99FDC415"));
                                        // Keyboard keys show their button caption as the tooltip.
                                        // The other categories look the name up in
                                        // FunctionClass.FunctionNames by code.
                                        this.Applybtn.ToolTip = (s as RadioButton).Content.ToString();
                                    }

                                });
                            }
                        }
                    }
                }
                #endregion 按键功能RadioButton

                #region 鼠标按键和媒体按键

                // Mouse buttons are taken only from the direct RadioButton children of wpMouse.
                foreach (var child in this.wpMouse.Children) //鼠标功能
                {
                    if (child is RadioButton)
                    {
                        RadioButton rb = child as RadioButton;
                        this.RabMouseList.Add(rb); //3添加鼠标
                        this.radiosAll.Add(rb);

                        rb.Click += new RoutedEventHandler((s, e) =>
                        {
                            if (this.Applybtn == null)
                            {
                                (s as RadioButton).IsChecked = false;
                                return;
                            }
                            this.unCheck(s as RadioButton);
                            int _oldIndex = this.KeyFunctionList.ToList<RadioButton>().FindIndex(v => v == this.Applybtn);
                            byte keyIndex = Convert.ToByte(_oldIndex);
                            // Mouse codes are parsed as hexadecimal: a Tag of "29" gives 0x29,
                            // which is 41. The same text read by the keyboard handler would give
                            // 29.
                            int functionIndex = Convert.ToByte((s as RadioButton).Tag.ToString(), 16);
                            bool result = Device_SDK.SetKeyFunction(mDeviceCLS.DEVICE_ID, this.list_KeyModel.SelectedIndex, keyIndex, (byte)functionIndex);
                            if (result)
                            {
                                mPROFILE_TYPE.KeyTableFN[this.list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex = (byte)functionIndex; // 数据保存
                                this.Applybtn.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#99FDC415"));
                                // The tooltip is looked up by the numeric code, so
                                // FunctionClass.FunctionNames must hold an entry for every code a
                                // mouse, media or light Tag can produce.
                                this.Applybtn.ToolTip = FunctionClass.FunctionNames[functionIndex];
                            }

                        });
                    }
                }

                // Media buttons follow the mouse flow exactly: a hexadecimal Tag, the same device
                // call and the same cache update, tint and tooltip lookup.
                foreach (var child in this.wpMedia.Children) //媒体功能
                {
                    if (child is RadioButton)
                    {
                        RadioButton rb = child as RadioButton;
                        this.RabMediaList.Add(rb); //4添加媒体
                        this.radiosAll.Add(rb);

                        rb.Click += new RoutedEventHandler((s, e) =>
                        {

                            if (this.Applybtn == null)
                            {
                                (s as RadioButton).IsChecked = false;
                                return;
                            }
                            this.unCheck(s as RadioButton);
                            int _oldIndex = this.KeyFunctionList.ToList<RadioButton>().FindIndex(v => v == this.Applybtn);
                            byte keyIndex = Convert.ToByte(_oldIndex);
                            int functionIndex = Convert.ToByte((s as RadioButton).Tag.ToString(), 16);
                            bool result = Device_SDK.SetKeyFunction(mDeviceCLS.DEVICE_ID, this.list_KeyModel.SelectedIndex, keyIndex, (byte)functionIndex);
                            if (result)
                            {
                                mPROFILE_TYPE.KeyTableFN[this.list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex = (byte)functionIndex; // 数据保存
                                this.Applybtn.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#99FDC415"));
                                this.Applybtn.ToolTip = FunctionClass.FunctionNames[functionIndex];
                            }
                        });
                    }
                }
                #endregion 鼠标按键和媒体按键

                #region 灯光功能RadioButton

                // Light-function buttons follow the same hexadecimal-code flow as mouse and media,
                // so a key can be mapped to a lighting action.
                foreach (var child in this.wpLight.Children) //灯光功能
                {
                    if (child is RadioButton)
                    {
                        RadioButton rb = child as RadioButton;
                        this.RabLightSetting.Add(rb);//5添加灯光
                        this.radiosAll.Add(rb);

                        rb.Click += new RoutedEventHandler((s, e) =>
                        {
                            if (this.Applybtn == null)
                            {
                                (s as RadioButton).IsChecked = false;
                                return;
                            }
                            this.unCheck(s as RadioButton);
                            int _oldIndex = this.KeyFunctionList.ToList<RadioButton>().FindIndex(v => v == this.Applybtn);
                            byte keyIndex = Convert.ToByte(_oldIndex);
                            int functionIndex = Convert.ToByte((s as RadioButton).Tag.ToString(), 16);
                            bool result = Device_SDK.SetKeyFunction(mDeviceCLS.DEVICE_ID, this.list_KeyModel.SelectedIndex, keyIndex, (byte)functionIndex);
                            if (result)
                            {
                                mPROFILE_TYPE.KeyTableFN[this.list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex = (byte)functionIndex; // 数据保存
                                this.Applybtn.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#99FDC415"));
                                this.Applybtn.ToolTip = FunctionClass.FunctionNames[functionIndex];
                            }
                        });
                    }
                }
                #endregion 灯光功能RadioButton

                #region 按键设置的WrapPanl集合
                // Filled after the category handlers are attached. Those handlers read
                // KeyFunctionList only when clicked, so this order works, but any code run earlier
                // in the constructor would see an empty list.
                foreach (var child in this.rabKeyPanel.Children) //1添加键
                {
                    if (child is RadioButton)
                    {
                        RadioButton rb = child as RadioButton;
                        this.KeyFunctionList.Add(rb);
                    }
                }
                #endregion

                #region 磁轴设置RadioButton

                // Each magnetic-key checkbox gets four handlers. Checked and Click undo any check
                // while ckSetting is off. MouseEnter lets a drag with the left button held check
                // every key it passes over. PreviewMouseLeftButtonDown performs the toggle itself.
                foreach (var child in this.ckWPSetting.Children) //6添加磁轴功能
                {
                    if (child is CheckBox)
                    {
                        CheckBox rb = (CheckBox)child;

                        #region --
                        // 选中
                        rb.Checked += new RoutedEventHandler((s, e) =>
                        {
                            // Checked can be raised by code as well as by clicks, so this guard
                            // also undoes programmatic checks while ckSetting is off.
                            if (this.ckSetting.IsChecked == false)
                            {
                                (s as CheckBox).IsChecked = false;
                                e.Handled = true;
                            }
                        });
                        // 点击
                        rb.Click += new RoutedEventHandler((s, e) =>
                        {
                            if (this.ckSetting.IsChecked == false)
                            {
                                (s as CheckBox).IsChecked = false;
                                e.Handled = true;
                            }
                        });
                        // 鼠标移入
                        rb.MouseEnter += new MouseEventHandler((s, e) =>
                        {
                            // Only fires while the left button is held, which turns a
                            // press-and-drag across the keys into a multi-select. Each key entered
                            // is checked and its trigger values are loaded into the shared
                            // controls, so the last key passed over is the one shown.
                            if (e.LeftButton == MouseButtonState.Pressed)
                            {
                                if (this.ckSetting.IsChecked == true)
                                {
                                    (s as CheckBox).IsChecked = true;

                                    // Looks up the checkbox's position in KeySettingList, and the
                                    // same number serves as the device key index and the
                                    // KEY_MAGNETISMs index. A checkbox missing from the list would
                                    // give -1, which the byte cast turns into 255.
                                    int CheckIndex = this.KeySettingList.FindIndex((v) => v == (s as CheckBox));

                                    // The device read uses the current LowTime_Flag state, with a
                                    // null IsChecked treated as false.
                                    DeviceApi_KeyCollaboration_Case.RapidTriggersStruct RapidTriggersData = Device_SDK.GetRapidTriggersStruct(mDeviceCLS.DEVICE_ID, ((byte)CheckIndex), this.LowTime_Flag.IsChecked.GetValueOrDefault());
                                    // Whether the rapid-trigger switch shows as on comes from the
                                    // cached flag in the current trigger layer, not from the
                                    // device data read above. Only the distance values come from
                                    // the device.
                                    if (kmp_SDK.getIntegerSomeBit(mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[CheckIndex].cbFlag, 0) == 1)
                                    {
                                        this.msRTSwitch.IsChecked = true;
                                        this.cbBreakDistance.IsEnabled = true;
                                        this.cbMakeDistance.IsEnabled = true;
                                        this.cbRTKey.IsEnabled = true;
                                        this.cbBreakDistance.Value = RapidTriggersData.Data.cbBreakDistance;
                                        this.cbMakeDistance.Value = RapidTriggersData.Data.cbMakeDistance;
                                        this.cbRTKey.Value = RapidTriggersData.Data.cbMakePos;

                                        // The tag text is make position, make distance and break
                                        // distance separated by single spaces: values 20, 5 and 3
                                        // give "20 5 3". The font drops to 8.0 for this
                                        // three-number tag, against 9.5 for the one-number tag
                                        // below.
                                        this.KeySettingList[CheckIndex].Tag =
                                            RapidTriggersData.Data.cbMakePos.ToString() + " "
                                            + RapidTriggersData.Data.cbMakeDistance.ToString() + " "
                                            + RapidTriggersData.Data.cbBreakDistance.ToString();
                                        this.KeySettingList[CheckIndex].FontSize = 8.0;
                                    }
                                    else
                                    {
                                        this.msRTSwitch.IsChecked = false;
                                        this.cbRTKey.IsEnabled = true;
                                        this.cbRTKey.Value = RapidTriggersData.Data.cbMakePos;

                                        // With rapid trigger off, only the make position is kept,
                                        // so the Tag holds a single number.
                                        this.KeySettingList[CheckIndex].Tag = RapidTriggersData.Data.cbMakePos.ToString();
                                        this.KeySettingList[CheckIndex].FontSize = 9.5;
                                    }
                                    // msRTSwitch was set in either branch just above, so IsChecked
                                    // has a value and the cast cannot meet null. In the off branch
                                    // this is what disables the two distance controls.
                                    this.cbBreakDistance.IsEnabled = (bool)this.msRTSwitch.IsChecked;
                                    this.cbMakeDistance.IsEnabled = (bool)this.msRTSwitch.IsChecked;
                                }
                                else
                                    (s as CheckBox).IsChecked = false;
                            }
                        });
                        // Handles the press before CheckBox does. When ckSetting is on, a checked
                        // box becomes unchecked without any device read, and an unchecked box
                        // becomes checked and loads its data the same way as MouseEnter.
                        rb.PreviewMouseLeftButtonDown += new MouseButtonEventHandler((s, e) =>
                        {
                            if (this.ckSetting.IsChecked == true)
                            {
                                this.ckSetting.IsChecked = true;
                                if ((bool)(s as CheckBox).IsChecked)
                                {
                                    (s as CheckBox).IsChecked = false;
                                }
                                else
                                {
                                    (s as CheckBox).IsChecked = true;

                                    int CheckIndex = this.KeySettingList.FindIndex((v) => v == (s as CheckBox));

                                    DeviceApi_KeyCollaboration_Case.RapidTriggersStruct RapidTriggersData = Device_SDK.GetRapidTriggersStruct(mDeviceCLS.DEVICE_ID, ((byte)CheckIndex), this.LowTime_Flag.IsChecked.GetValueOrDefault());
                                    if (kmp_SDK.getIntegerSomeBit(mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[CheckIndex].cbFlag, 0) == 1)
                                    {
                                        this.msRTSwitch.IsChecked = true;
                                        this.cbBreakDistance.IsEnabled = true;
                                        this.cbMakeDistance.IsEnabled = true;
                                        this.cbRTKey.IsEnabled = true;
                                        this.cbBreakDistance.Value = RapidTriggersData.Data.cbBreakDistance;
                                        this.cbMakeDistance.Value = RapidTriggersData.Data.cbMakeDistance;
                                        this.cbRTKey.Value = RapidTriggersData.Data.cbMakePos;

                                        this.KeySettingList[CheckIndex].Tag =
                                            RapidTriggersData.Data.cbMakePos.ToString() + " "
                                            + RapidTriggersData.Data.cbMakeDistance.ToString() + " "
                                            + RapidTriggersData.Data.cbBreakDistance.ToString();
                                        this.KeySettingList[CheckIndex].FontSize = 8.0;
                                    }
                                    else
                                    {
                                        this.msRTSwitch.IsChecked = false;
                                        this.cbRTKey.IsEnabled = true;
                                        this.cbRTKey.Value = RapidTriggersData.Data.cbMakePos;

                                        this.KeySettingList[CheckIndex].Tag = RapidTriggersData.Data.cbMakePos.ToString();
                                        this.KeySettingList[CheckIndex].FontSize = 9.5;
                                    }
                                    this.cbBreakDistance.IsEnabled = (bool)this.msRTSwitch.IsChecked;
                                    this.cbMakeDistance.IsEnabled = (bool)this.msRTSwitch.IsChecked;
                                }
                                // Marking the event handled keeps CheckBox from toggling again, so
                                // the manual toggle above is the only state change a press makes.
                                e.Handled = true; //用户不需要点击设置直接点击checkbox
                            }
                            else
                            {
                                (s as CheckBox).IsChecked = false;
                                // While ckSetting is off, the press is swallowed and the box stays
                                // unchecked.
                                e.Handled = true; //用户不需要点击设置直接点击checkbox
                            }
                        });
                        #endregion
                        // Added after its handlers are attached. Those handlers look the box up by
                        // position only when they run, so the list is complete by then.
                        this.KeySettingList.Add(rb);
                    }
                }
                #endregion 磁轴设置RadioButton

                #region 设置灯光
                // A click on any direct RadioButton child of lightKey unchecks it straight away,
                // so these buttons cannot be left selected by clicking.
                foreach (var child in this.lightKey.Children) //7添加灯光
                {
                    if (child is RadioButton)
                    {
                        (child as RadioButton).Click += new RoutedEventHandler((s, e) =>
                        {
                            (s as RadioButton).IsChecked = false;
                        });
                    }
                }
                #endregion 设置灯光

                #region 方案设置
                // The profile name is the file name without its extension, so "Game.profile" is
                // imported as "Game". The name is compared with ProfileList by exact,
                // case-sensitive match.
                this.btnProfileIn.Click += (s, e) =>
            {
                Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
                openFileDialog.Title = Internationalization.FindString("Utility.Profile.Import");
                openFileDialog.DefaultExt = ".profile";
                openFileDialog.Filter = "profile files(.profile)|*.profile";
                // ShowDialog returns a nullable bool, so a false or null result is treated as a
                // cancelled dialog.
                if (openFileDialog.ShowDialog() == true)
                {
                    string filename = System.IO.Path.GetFileNameWithoutExtension(openFileDialog.FileName);
                    // A new name is imported directly. A name that already exists first asks for
                    // confirmation through Msg and then imports under the same name. InitProfile
                    // reloads the list only if the import succeeds.
                    if (!this.ProfileList.ToList<ProfileName>().Exists(v => v.Name == filename))
                    {
                        string profileName = System.IO.Path.GetFileNameWithoutExtension(openFileDialog.FileName);
                        if (Device_SDK.ImportProfile(mDeviceCLS.DEVICE_ID, openFileDialog.FileName, profileName))
                        {
                            this.InitProfile();
                        }
                    }
                    else
                    {
                        Msg w = new Msg();
                        if (w.ShowDialog() == true)
                        {
                            string profileName = System.IO.Path.GetFileNameWithoutExtension(openFileDialog.FileName);

                            if (Device_SDK.ImportProfile(mDeviceCLS.DEVICE_ID, openFileDialog.FileName, profileName))
                            {
                                this.InitProfile();
                            }

                        }
                    }
                }
            };

                // The text in comPofile serves both as the suggested file name and as the name of
                // the profile that ExportProfile writes out.
                this.btnProfileOut.Click += (s, e) =>
            {

                string profile = this.comPofile.Text;
                Microsoft.Win32.SaveFileDialog saveFile = new Microsoft.Win32.SaveFileDialog();
                saveFile.Title = Internationalization.FindString("Utility.Profile.Export");
                saveFile.RestoreDirectory = true;
                saveFile.FileName = profile;
                saveFile.Filter = "profile files (*.profile)|*.profile";
                // The nullable result is cast to bool, so the file is written only when the user
                // confirms a path in the dialog.
                if ((bool)saveFile.ShowDialog())
                {

                    Device_SDK.ExportProfile(mDeviceCLS.DEVICE_ID, saveFile.FileName, profile);
                }
            };
                #endregion 方案设置
                #region 灯光快捷键设置

                // The seven lighting quick buttons are listed by hand in this order, not collected
                // from a panel.
                this.LabelsList.Add(this.c1);
                this.LabelsList.Add(this.c2);
                this.LabelsList.Add(this.c3);
                this.LabelsList.Add(this.c4);
                this.LabelsList.Add(this.c5);
                this.LabelsList.Add(this.c6);
                this.LabelsList.Add(this.c7);

                foreach (var child in LabelsList)
                {
                    if (child is RadioButton)
                    {
                        RadioButton rb = child as RadioButton;
                        // LightSetting is called only when the click leaves the button checked, so
                        // a click that unchecks it changes nothing.
                        rb.Click += new RoutedEventHandler((s, e) =>
                        {
                            if ((s as RadioButton).IsChecked == true)
                            {
                                this.LightSetting();
                            }
                        });
                    }
                }
                #endregion 灯光快捷键设置
            }
            catch (Exception ex)
            {
                // ex.ToString() shows the exception type, message and stack trace to the user. The
                // constructor then returns normally, with the handlers wired before the failure
                // still in place.
                MessageBox.Show(ex.ToString());
            }
            #endregion
        }
    }
}
