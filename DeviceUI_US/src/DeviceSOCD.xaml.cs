/*
 * Sets up a device settings control whose constructor first fills every visible label from the
 * localized string table, then gathers its radios and checkboxes into lists and attaches handlers
 * to them. Key remapping depends on Applybtn as the currently chosen key: a function radio turns
 * its Tag into a code and sends it with Device_SDK.SetKeyFunction for that key's position in
 * KeyFunctionList and the layer selected in list_KeyModel. The cached table in mPROFILE_TYPE and
 * the key's colour change only when the device accepts the write. The actuation checkboxes read
 * per-key rapid-trigger data to fill three sliders, and profile import and export go through file
 * dialogs and Device_SDK.
 */
#region Using Directives

using DeviceUI.Function;
using DeviceUI.SDK;
using DeviceUILibrary;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

#endregion Using Directives

namespace DeviceUI
{
    /// <summary>
    /// DeviceSOCD.xaml 的交互逻辑
    /// </summary>
    public partial class DeviceSOCD : UserControl, IDeviceAction
    {

        /// <summary>
        /// Public count with a starting value of 20; nothing in this constructor reads or changes
        /// it.
        /// </summary>
        public int DKSCount = 20;
        /// <summary>
        /// Actuation checkboxes taken from ckWPSetting, so a checkbox's position here is the key
        /// number used by the MouseEnter and preview handlers.
        /// </summary>
        List<CheckBox> KeySettingList = new List<CheckBox>();
        /// <summary>
        /// SOCD checkboxes taken from ckSOCD, each with Ck_Click attached; the list is cleared
        /// before the loop so a second fill does not hold the same box twice.
        /// </summary>
        List<CheckBox> ckSOCDList = new List<CheckBox>();
        /// <summary>
        /// Media, mouse, keyboard and lighting function radios are each kept in their own category
        /// list and are also added to radiosAll.
        /// </summary>
        List<RadioButton> RabMediaList = new List<RadioButton>();
        List<RadioButton> RabMouseList = new List<RadioButton>();
        List<RadioButton> RabKeySetting = new List<RadioButton>();
        List<RadioButton> RabLightSetting = new List<RadioButton>();
        int m_iAbbr_DeviceName = 30;
        public string ConfigReadDe_SupportVersion = string.Empty;
        public string ConfigReadDe_Version = string.Empty;
        public string fw_update_elapsed_time = string.Empty;
        public string ConfigReadDePath = string.Empty;
        public string DeviceReadVersion = string.Empty;
        /// <summary>
        /// Filled with the seven radios c1 to c7, in that order; each one calls LightSetting once
        /// it ends up checked.
        /// </summary>
        public List<RadioButton> LabelsList = new List<RadioButton>();
        /// <summary>
        /// Key radios from rabKeyPanel, in child order; Applybtn is found here by FindIndex to get
        /// the byte key index sent to the device.
        /// </summary>
        public List<RadioButton> KeyFunctionList = new List<RadioButton>();
        /// <summary>
        /// Starts with rbKeyReset, rbMacro and rbDKS at positions 0 to 2, followed by each category
        /// radio in the order the loops below add them: keyboard, mouse, media, then lighting.
        /// </summary>
        public List<RadioButton> radiosAll = new List<RadioButton>();
        private ObservableCollection<DeviceUI.SDK.ProfileNameEditClass> profileNameEdit = new ObservableCollection<DeviceUI.SDK.ProfileNameEditClass>();
        List<CheckBox> radiosSpeed = new List<CheckBox>();
        List<CheckBox> radiosBrightness = new List<CheckBox>();
        int backCode = -1;
        /// <summary>
        /// The current colour is held as three decimal strings, each starting at "255", matching
        /// the opaque white that g_startColor starts with.
        /// </summary>
        string currentColorR = "255";
        string currentColorG = "255";
        string currentColorB = "255";
        Color g_startColor = Color.FromArgb(255, 255, 255, 255);
        bool g_bIsGetColorForImg = true;
        bool g_bIsColorTextSetting = true;

        /// <summary>
        /// Steps run in a fixed order: localized text first, then the lists are built and handlers
        /// attached inside one try block, and the later handlers index into those lists.
        /// </summary>
        public DeviceSOCD()
        {
            // Must come first, because every named control used below is created by the XAML load.
            this.InitializeComponent();
            // Each text is looked up by a fixed resource key, so renaming a key in the string
            // table also requires changing the matching key here.
            btnDKS_Save.Content = Internationalization.FindString("Utility.DKS.Save");

            // Tab headers for the settings, SOCD, lighting and advanced tabs.
            tab_function.Header = Internationalization.FindString("Utility.KB.Settings");
            tab_socd.Header = Internationalization.FindString("Utility.SOCD.Tappy");
            tab_lighs.Header = Internationalization.FindString("Utility.KB.LightEffect");
            tab_Advanced.Header = Internationalization.FindString("Utility.KB.Advanced");

            // Texts for the SOCD tab: the on switch, the two key slots and the edit, cancel and
            // confirm buttons.
            msSOCD.Content = Internationalization.FindString("Utility.SOCD.TappyOpen");
            tbk_select.Text = Internationalization.FindString("Utility.SOCD.Select");
            lbk_key1.Text = Internationalization.FindString("Utility.SOCD.Key1");
            lbk_key2.Text = Internationalization.FindString("Utility.SOCD.Key2");
            btnsocdedit.Content = Internationalization.FindString("Utility.SOCD.Editing");
            btnsocdCacel.Content = Internationalization.FindString("Utility.SOCD.Cacel");
            btnSocdSetting.Content = Internationalization.FindString("Utility.SOCD.Confirm");
            lb_socdtitle.Text = Internationalization.FindString("Utility.SOCD.Keys");
            // Texts for the actuation and rapid-trigger area, including the press and release
            // labels.
            tbk_setting.Text = Internationalization.FindString("Utility.RT.Point");
            msRTSwitch.Content = Internationalization.FindString("Utility.RT.Trigger");
            tbk_Tips1.Text = Internationalization.FindString("Utility.RT.Tips1");
            tbk_tips2.Text = Internationalization.FindString("Utility.RT.Tips2");
            tbk_anxia.Text = Internationalization.FindString("Utility.RT.Press");
            tbk_taiqi.Text = Internationalization.FindString("Utility.RT.Release");
            // The English string table is detected by the "Low" lookup returning the literal
            // "Low"; the three sliders get Tag "1" in that case and "0" for any other language.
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

            // Texts for the function categories and the preset buttons on the key settings tab.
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

            // Texts for the lighting, media and mouse function radios; the radios are found later
            // through their panels, not by these names.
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

            // Texts for the lighting effect names and the speed and brightness labels.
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

            // ckSetting is the switch that the actuation checkbox handlers below test before they
            // allow any change.
            ckSetting.Content = Internationalization.FindString("Utility.Main.SetRelaxKey");
            // The reset buttons on each tab all share the same "Restore" text.
            btnKeyReset.Content = Internationalization.FindString("Utility.Main.Restore");
            btnSOCDReset.Content = Internationalization.FindString("Utility.Main.Restore");
            btnDIYReset.Content = Internationalization.FindString("Utility.Main.Restore");
            btnLightReset.Content = Internationalization.FindString("Utility.Main.Restore");
            LowTime_Flag.Content = Internationalization.FindString("Utility.Main.LowLatency");
            lb_1.Content = Internationalization.FindString("Utility.Main.Normal");


            try
            {   
                // These three radios are in no category list, so the keyboard, mouse, media and
                // light radios begin at index 3 of radiosAll.
                radiosAll.Add(rbKeyReset);
                radiosAll.Add(rbMacro);
                radiosAll.Add(rbDKS);
                // Only tab indices 0 and 1 are handled here; selecting any other tab changes
                // nothing in this handler.
                tbFunction.SelectionChanged += (s, e) =>
                {
                    // Macro and DKS are only ever disabled here, never enabled again, so a later
                    // step has to turn them back on.
                    if (tbFunction.SelectedIndex == 0)
                    {
                        if (btnSOCD1.Tag != null)
                        {
                            // When the selected key is the first SOCD key, macro and DKS are
                            // disabled because that key already belongs to an SOCD pair.
                            if (KeyFunctionList.ToList().FindIndex(v => v.IsChecked.GetValueOrDefault()) == mPROFILE_TYPE.cbSocdMode.SocdXunJieMode.cbKeyIndex[0])
                            {
                                lb_MacroItem.IsEnabled = false;
                                lb_DKS.IsEnabled = false;
                            }
                        }
                        if (btnSOCD2.Tag != null)
                        {

                            // The same rule applies to the second SOCD key, checked separately
                            // because either slot may be empty (Tag null).
                            if (KeyFunctionList.ToList().FindIndex(v => v.IsChecked.GetValueOrDefault()) == mPROFILE_TYPE.cbSocdMode.SocdXunJieMode.cbKeyIndex[1])
                            {
                                lb_MacroItem.IsEnabled = false;
                                lb_DKS.IsEnabled = false;
                            }
                        }
                    }
                    // Switching to the SOCD tab re-reads the SOCD state, so the tab always shows
                    // current pairs.
                    if (tbFunction.SelectedIndex == 1)
                    {
                        GetSOCD();
                    }
                };
                // Reset writes the key's own code back instead of a code taken from a function
                // radio, so it has its own handler.
                rbKeyReset.Click += (s, e) =>
                {
                    // Without a selected key there is nothing to assign, so the radio is unchecked
                    // again instead of showing a choice that was never applied.
                    if (Applybtn != null)
                    {
                        unCheck(s as RadioButton);
                        // The device is written only when the radio is still checked after unCheck
                        // returns.
                        if ((s as RadioButton).IsChecked.GetValueOrDefault())
                        {
                            // Applybtn must be in KeyFunctionList. FindIndex returns -1 otherwise,
                            // and Convert.ToByte(-1) throws OverflowException.
                            byte index = Convert.ToByte(KeyFunctionList.ToList().FindIndex(v => v == Applybtn));
                            // Applybtn.Tag holds the key's own function code, so reset writes that
                            // code back instead of a fixed value.
                            int cbfun = Convert.ToInt16(Applybtn.Tag);
                            // Arguments are the device id, the layer from list_KeyModel, the key's
                            // position in KeyFunctionList and the one-byte code. For example, Tag
                            // "4" gives cbfun 4, which is sent as byte 4.
                            if (Device_SDK.SetKeyFunction(mDeviceCLS.DEVICE_ID,
                                               list_KeyModel.SelectedIndex,
                                               index,
                                               (byte)cbfun))
                            {
                                // The cached key table is updated only after the device accepts
                                // the write, which keeps the cache and the hardware in step.
                                mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[index].cbFunctionIndex = (byte)cbfun;
                                // Grey marks a key at its default function, and the tooltip and
                                // macro label are cleared to match.
                                Applybtn.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#555562"));
                                // Clearing the tooltip and the macro label Text and Tag removes
                                // any earlier mapping or macro name that was shown for this key.
                                Applybtn.ToolTip = null;
                                lbMacroName.Text = string.Empty;
                                lbMacroName.Tag = null;
                            }
                        }
                    }
                    else {
                        (s as RadioButton).IsChecked = false;
                    }
                };
                // The SOCD checkboxes start disabled and are enabled only by the editing flow.
                ckSOCDList.Clear();
                // Only direct CheckBox children of ckSOCD are collected; other elements in that
                // panel are skipped.
                foreach (var item in ckSOCD.Children)
                {
                    if (item is CheckBox)
                    {
                        var ckbox = (CheckBox)item;
                        ckbox.IsEnabled = false;
                        // Ck_Click is removed before it is added, so each box holds it once even
                        // if this loop runs again on the same boxes.
                        ckbox.Click -= Ck_Click;
                        ckbox.Click += Ck_Click;
                        ckSOCDList.Add(ckbox);
                    }


                }
                // Keyboard radios sit one level deeper, inside WrapPanels, so only RadioButtons
                // found there are collected.
                foreach (var item in spKeyBoard.Children)
                {
                    if (item is WrapPanel)
                    {
                        foreach (var rab in ((WrapPanel)item).Children)
                        {
                            if (rab is RadioButton)
                            {
                                var rabKeys = rab as RadioButton;
                                RabKeySetting.Add(rabKeys);
                                radiosAll.Add(rabKeys);
                                // Each keyboard radio sends its own Tag as the new code for the
                                // key in Applybtn.
                                rabKeys.Click += (s, e) =>
                                {

                                    if (Applybtn != null)
                                    {
                                        unCheck(s as RadioButton);
                                        // The key index is the position of Applybtn in
                                        // KeyFunctionList, taken at the time of the click, not
                                        // when the handler is attached.
                                        byte index = Convert.ToByte(KeyFunctionList.ToList().FindIndex(v => v == Applybtn));
                                        // Keyboard Tags are parsed as decimal, for example "26"
                                        // gives 26. The mouse, media and light Tags below are
                                        // parsed as hex instead.
                                        int cbfun = Convert.ToByte((s as RadioButton).Tag.ToString());
                                        // When the device refuses the write, the cache, background
                                        // and tooltip all keep their old values.
                                        if (Device_SDK.SetKeyFunction(mDeviceCLS.DEVICE_ID,
                                                                    list_KeyModel.SelectedIndex,
                                                                    index,
                                                                    (byte)cbfun))
                                        {
                                            mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[index].cbFunctionIndex = (byte)cbfun;
                                            // Translucent amber marks a key remapped away from its
                                            // default.
                                            Applybtn.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#99FDC415"));
                                            // Keyboard keys show the radio's own display text as
                                            // the tooltip, while the mouse, media and light
                                            // handlers look the name up in
                                            // FunctionClass.FunctionNames.
                                            Applybtn.ToolTip = (s as RadioButton).Content.ToString();
                                        }
                                    }
                                    else {
                                        (s as RadioButton).IsChecked = false;
                                    }
                                };
                            }
                        }
                    }
                }

                // Mouse radios are direct children of wpMouse, so unlike the keyboard loop there
                // is no nested WrapPanel to search.
                foreach (var item in wpMouse.Children)
                {
                    if (item is RadioButton)
                    {
                        var rabMouse = item as RadioButton;
                        RabMouseList.Add(rabMouse);
                        radiosAll.Add(rabMouse);
                        // Same flow as the keyboard handler except for the hex Tag and the tooltip
                        // taken from FunctionNames.
                        rabMouse.Click += (s, e) =>
                        {
                            if (Applybtn != null)
                            {
                                unCheck(s as RadioButton);
                                byte index = Convert.ToByte(KeyFunctionList.ToList().FindIndex(v => v == Applybtn));
                                // Here the Tag is hex, so "1A" gives 26. A Tag above "FF" or one
                                // that is not hex throws during the click.
                                int cbfun = Convert.ToByte((s as RadioButton).Tag.ToString(), 16);
                                // The written code is the parsed Tag byte, and the same value is
                                // then used both in the cache and as the FunctionNames index.
                                if (Device_SDK.SetKeyFunction(mDeviceCLS.DEVICE_ID,
                                                           list_KeyModel.SelectedIndex,
                                                            index,
                                                            (byte)cbfun))
                                {
                                    mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[index].cbFunctionIndex = (byte)cbfun;
                                    Applybtn.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#99FDC415"));
                                    // The tooltip name is looked up by the same code that was sent
                                    // to the device.
                                    Applybtn.ToolTip = FunctionClass.FunctionNames[cbfun];
                                }
                            }
                            else {
                                (s as RadioButton).IsChecked = false;
                            }

                        };
                    }
                }
                // Media radios follow the mouse pattern: hex Tag, device write, then on success
                // cache, colour and tooltip.
                foreach (var item in wpMedia.Children)
                {
                    if (item is RadioButton)
                    {
                        var rabMedia = item as RadioButton;
                        RabMediaList.Add(rabMedia);
                        radiosAll.Add(rabMedia);
                        rabMedia.Click += (s, e) =>
                        {
                            if (Applybtn != null)
                            {
                                unCheck(s as RadioButton);
                                byte index = Convert.ToByte(KeyFunctionList.ToList().FindIndex(v => v == Applybtn));
                                // For example, Tag "E9" parses as hex to 233, so 233 is written
                                // and FunctionNames[233] is read; the list needs an entry at every
                                // code a Tag can produce.
                                int cbfun = Convert.ToByte((s as RadioButton).Tag.ToString(), 16);
                                if (Device_SDK.SetKeyFunction(mDeviceCLS.DEVICE_ID,
                                                                 list_KeyModel.SelectedIndex,
                                                                 index,
                                                                 (byte)cbfun))
                                {
                                    mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[index].cbFunctionIndex = (byte)cbfun;
                                    Applybtn.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#99FDC415"));
                                    // Indexing FunctionNames throws if the code is beyond its
                                    // length, and that happens after the device and cache have
                                    // already been updated.
                                    Applybtn.ToolTip = FunctionClass.FunctionNames[cbfun];
                                }
                            }
                            else {
                                (s as RadioButton).IsChecked = false;
                            }

                        };
                    }
                }
                // Lighting function radios follow the same hex-Tag pattern as the mouse and media
                // radios.
                foreach (var item in wpLight.Children)
                {         
                    if (item is RadioButton)
                    {
                        var rabLight = item as RadioButton;
                        RabLightSetting.Add(rabLight);
                        radiosAll.Add(rabLight);
                        rabLight.Click += (s, e) =>
                        {
                            if (Applybtn != null)
                            {
                                unCheck(s as RadioButton);
                                // As in every category handler, Applybtn must be in
                                // KeyFunctionList for this byte conversion to succeed.
                                byte index = Convert.ToByte(KeyFunctionList.ToList().FindIndex(v => v == Applybtn));
                                int cbfun = Convert.ToByte((s as RadioButton).Tag.ToString(), 16);
                                if (Device_SDK.SetKeyFunction(mDeviceCLS.DEVICE_ID,
                                                           list_KeyModel.SelectedIndex,
                                                            index,
                                                            (byte)cbfun))
                                {
                                    mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[index].cbFunctionIndex = (byte)cbfun;
                                    Applybtn.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#99FDC415"));
                                     // On success the tooltip shows the name stored for this code
                                     // in FunctionClass.FunctionNames.
                                     Applybtn.ToolTip = FunctionClass.FunctionNames[cbfun];
                                }

                            }
                            else {
                                (s as RadioButton).IsChecked = false;
                            }


                        };
                    }
                }
                // The order of KeyFunctionList follows the child order of rabKeyPanel. A position
                // in this list is the key index sent to SetKeyFunction, so reordering the XAML
                // changes which key is written.
                foreach (var item in rabKeyPanel.Children)
                {
                    // Only RadioButton children of rabKeyPanel are counted, so other elements in
                    // the panel do not shift the key indices.
                    if (item is RadioButton)
                    {
                        var rabKey = item as RadioButton;
                        KeyFunctionList.Add(rabKey);
                    }
                }
                // The actuation checkboxes may only change state while ckSetting is on. Both
                // Checked and Click revert the box and mark the event handled.
                foreach (var item in ckWPSetting.Children)
                {
                    // Each actuation CheckBox gets four handlers: Checked and Click act as guards,
                    // MouseEnter handles drag selection and PreviewMouseLeftButtonDown handles
                    // single clicks.
                    if (item is CheckBox)
                    {
                        var ck = (CheckBox)item;

                        ck.Checked += (s, e) =>
                        {
                            if (ckSetting.IsChecked == false)
                            {
                                (s as CheckBox).IsChecked = false;
                                e.Handled = true;
                            }
                        };
                        ck.Click += (s, e) =>
                        {
                            if (ckSetting.IsChecked == false)
                            {
                                (s as CheckBox).IsChecked = false;
                                e.Handled = true;
                            }
                        };
                        // Entering a box with the left button held selects it, so the user can
                        // drag across keys to pick several.
                        ck.MouseEnter += (s, e) =>
                        {
                            // Only movement with the left button held has an effect; hovering
                            // alone does nothing.
                            if (e.LeftButton == MouseButtonState.Pressed)
                            {
                                // When ckSetting is off, the entered box is unchecked again, so a
                                // drag cannot select keys.
                                if (ckSetting.IsChecked.GetValueOrDefault())
                                {
                                    (s as CheckBox).IsChecked = true;

                                    // The position in KeySettingList is the device key index. If
                                    // the box is not found, find is -1, which becomes 255 when
                                    // cast to byte and throws when used as a list index.
                                    var find = KeySettingList.FindIndex(v => v == (s as CheckBox));
                                    // The slider values come from this device read, while whether
                                    // rapid trigger is on comes from the cached table, so both are
                                    // looked up with the same key index.
                                    var keyRapidTrigger = Device_SDK.GetRapidTriggersStruct(mDeviceCLS.DEVICE_ID, (byte)find, false);
                                        
                                    // Bit 0 of the key's flag in the current trigger layer decides
                                    // rapid trigger. When it is set, all three distances are shown
                                    // and the switch is turned on.
                                    if (kmp_SDK.getIntegerSomeBit(mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[find].cbFlag, 0) == 1)
                                    {
                                        // In the rapid-trigger branch all three sliders are
                                        // enabled before their values are set.
                                        msRTSwitch.IsChecked = true;
                                        cbBreakDistance.IsEnabled = true;
                                        cbMakeDistance.IsEnabled = true;
                                        cbRTKey.IsEnabled = true;
                                        // Slider values are the raw byte fields from the device;
                                        // for example, a make position of 20 shows as 20 on
                                        // cbRTKey.
                                        cbBreakDistance.Value = keyRapidTrigger.Data.cbBreakDistance;
                                        cbMakeDistance.Value = keyRapidTrigger.Data.cbMakeDistance;
                                        cbRTKey.Value = keyRapidTrigger.Data.cbMakePos;
                                        // With rapid trigger on, the Tag holds "makePos
                                        // makeDistance breakDistance". For example, "20 3 3" uses
                                        // a smaller font (8) so the three numbers fit.
                                        KeySettingList[find].Tag = keyRapidTrigger.Data.cbMakePos.ToString() + " " + keyRapidTrigger.Data.cbMakeDistance.ToString() + " " + keyRapidTrigger.Data.cbBreakDistance.ToString();
                                        KeySettingList[find].FontSize = 8;
                                    }
                                    else
                                    {
                                        msRTSwitch.IsChecked = false;
                                        // cbRTKey is enabled in both branches, so the actuation
                                        // point can always be edited for a selected key.
                                        cbRTKey.IsEnabled = true;
                                        // The break and make values are still loaded here, so the
                                        // sliders hold the key's stored values if rapid trigger is
                                        // turned on later.
                                        cbRTKey.Value = keyRapidTrigger.Data.cbMakePos;
                                        cbBreakDistance.Value = keyRapidTrigger.Data.cbBreakDistance;
                                        cbMakeDistance.Value = keyRapidTrigger.Data.cbMakeDistance;
                                        // Without rapid trigger, only the actuation point is
                                        // shown, at font 9.5.
                                        KeySettingList[find].Tag = keyRapidTrigger.Data.cbMakePos.ToString();
                                        KeySettingList[find].FontSize = 9.5;
                                    }
                                    // The break and make sliders are editable only while rapid
                                    // trigger is on.
                                    cbBreakDistance.IsEnabled = msRTSwitch.IsChecked.GetValueOrDefault();
                                    cbMakeDistance.IsEnabled = msRTSwitch.IsChecked.GetValueOrDefault();
                                }
                                else
                                {
                                    (s as CheckBox).IsChecked = false;
                                }
                            }
                        };
                        // The preview handler toggles the box itself and sets Handled. This stops
                        // the normal click toggle from flipping it a second time.
                        ck.PreviewMouseLeftButtonDown += (s, e) =>
                        {

                            // A click works only while ckSetting is on; otherwise the else branch
                            // forces the box off and handles the event.
                            if (ckSetting.IsChecked.GetValueOrDefault())
                            {
                                // ckSetting is already true in this branch, so this assignment
                                // does not change its state.
                                ckSetting.IsChecked = true;
                                // Clicking a box that is already checked only clears it, without
                                // reading the device again.
                                if ((s as CheckBox).IsChecked.GetValueOrDefault())
                                {
                                    (s as CheckBox).IsChecked = false;
                                }
                                else
                                {
                                    (s as CheckBox).IsChecked = true;
                                    // Only a box that is newly checked loads its key's trigger
                                    // data, using the same index rules as the MouseEnter path.
                                    var find = KeySettingList.FindIndex(v => v == (s as CheckBox));
                                    var keyRapidTrigger = Device_SDK.GetRapidTriggersStruct(mDeviceCLS.DEVICE_ID, (byte)find, false);
                                        
                                    // This tests the same flag bit as the drag path, on the cached
                                    // table for the current trigger layer.
                                    if (kmp_SDK.getIntegerSomeBit(mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[find].cbFlag, 0) == 1)
                                    {
                                        msRTSwitch.IsChecked = true;
                                        // Unlike the drag path, this branch does not enable break
                                        // and make here; the two lines after the if/else enable
                                        // them from msRTSwitch.
                                        cbRTKey.IsEnabled = true;
                                        cbBreakDistance.Value = keyRapidTrigger.Data.cbBreakDistance;
                                        cbMakeDistance.Value = keyRapidTrigger.Data.cbMakeDistance;
                                        cbRTKey.Value = keyRapidTrigger.Data.cbMakePos;
                                        // The Tag uses the same "makePos makeDistance
                                        // breakDistance" format and the same font size 8 as the
                                        // drag path, so both ways of selecting look the same.
                                        KeySettingList[find].Tag = keyRapidTrigger.Data.cbMakePos.ToString() + " " + keyRapidTrigger.Data.cbMakeDistance.ToString() + " " + keyRapidTrigger.Data.cbBreakDistance.ToString();
                                        KeySettingList[find].FontSize = 8;


                                    }
                                    else
                                    {
                                        // Rapid trigger off: the switch is cleared and only the
                                        // actuation point is shown in the Tag.
                                        msRTSwitch.IsChecked = false;
                                        cbRTKey.IsEnabled = true;
                                        cbRTKey.Value = keyRapidTrigger.Data.cbMakePos;
                                        cbBreakDistance.Value = keyRapidTrigger.Data.cbBreakDistance;
                                        cbMakeDistance.Value = keyRapidTrigger.Data.cbMakeDistance;
                                        KeySettingList[find].Tag = keyRapidTrigger.Data.cbMakePos.ToString();
                                        KeySettingList[find].FontSize = 9.5;
                                    }
                                    // Both sliders follow the switch, so here they are enabled
                                    // only when the flag bit was 1.
                                    cbBreakDistance.IsEnabled = msRTSwitch.IsChecked.GetValueOrDefault();
                                    cbMakeDistance.IsEnabled = msRTSwitch.IsChecked.GetValueOrDefault();
                                }
                                // Marking the event handled is what stops the normal click toggle
                                // from running after this handler.
                                e.Handled = true;
                            }
                            else
                            {
                                (s as CheckBox).IsChecked = false;
                                // Without ckSetting the box is forced off and the click is
                                // swallowed, so neither toggle runs.
                                e.Handled = true;
                            }
                        };
                        // Boxes are added in the child order of ckWPSetting. This list index is
                        // what the handlers above pass to the device as the key number.
                        KeySettingList.Add(ck);
                    }
                }
                // The lighting key radios are display only: any click unchecks them at once.
                foreach (var item in lightKey.Children)
                {
                    // Only RadioButton children of lightKey get this handler.
                    if (item is RadioButton)
                    {
                        (item as RadioButton).Click += (s, e) =>
                        {
                            (s as RadioButton).IsChecked = false;
                        };
                    }
                }
                // Import asks for a .profile file and uses its file name as the profile name.
                btnProfileIn.Click += (s, e) =>
                {
                    var openFileDialog = new OpenFileDialog();
                    openFileDialog.Title = Internationalization.FindString("Utility.Profile.Import");
                    openFileDialog.DefaultExt = ".profile";
                    openFileDialog.Filter = "profile files(.profile)|*.profile";
                    // Cancelling the dialog returns false, so nothing is imported.
                    if (openFileDialog.ShowDialog().GetValueOrDefault())
                    {
                        // For example, choosing "Game.profile" gives the name "Game", which is
                        // compared with the Name of each entry in ProfileList.
                        string name = Path.GetFileNameWithoutExtension(openFileDialog.FileName);
                        // An import whose file name does not match an existing profile goes
                        // straight in, and the list is reloaded only when the import succeeds.
                        if (!ProfileList.ToList().Exists(v => v.Name == name))
                        {
                            // ImportProfile gets the full path and the derived name; InitProfile
                            // runs only when it returns true.
                            if (Device_SDK.ImportProfile(mDeviceCLS.DEVICE_ID, openFileDialog.FileName, name))
                            {

                                InitProfile();
                            }
                        }
                        else
                        {
                            // A name clash asks for confirmation first. On confirmation, the file
                            // is imported under the same name.
                            DeviceUI.Control.Msg msg = new DeviceUI.Control.Msg();
                            // If the confirmation dialog returns false or null, the file is not
                            // imported and the profile list stays as it is.
                            if (msg.ShowDialog().GetValueOrDefault())
                            {
                                if (Device_SDK.ImportProfile(mDeviceCLS.DEVICE_ID, openFileDialog.FileName, name))
                                {
                                    InitProfile();
                                }
                            }
                        }
                    }
                };
                // Export writes the profile named in comPofile to a file the user chooses.
                btnProfileOut.Click += (s, e) =>
                {
                    // The exported profile is chosen by the name in the combo box text, which is
                    // also the default file name.
                    string strName = comPofile.Text;//获取Profile名字
                    var saveFileDialog = new SaveFileDialog();

                    saveFileDialog.Title = Internationalization.FindString("Utility.Profile.Export");
                    // RestoreDirectory puts the process's current directory back after the dialog
                    // closes.
                    saveFileDialog.RestoreDirectory = true;
                    saveFileDialog.FileName = strName;
                    saveFileDialog.Filter = "profile files (*.profile)|*.profile";
                    // The export call runs only when the user confirms the save dialog.
                    if (saveFileDialog.ShowDialog().GetValueOrDefault())
                    {
                        // The chosen path can differ from the profile name, because only strName
                        // picks which profile is exported.
                        Device_SDK.ExportProfile(mDeviceCLS.DEVICE_ID, saveFileDialog.FileName, strName);
                    }
                };

                // The seven radios are added in a fixed order, c1 to c7, and each one gets the
                // same Click handler below.
                LabelsList.Add(c1);
                LabelsList.Add(c2);
                LabelsList.Add(c3);
                LabelsList.Add(c4);
                LabelsList.Add(c5);
                LabelsList.Add(c6);
                LabelsList.Add(c7);
                // Every radio in LabelsList gets the same handler, which depends on its checked
                // state and not on which radio it is.
                foreach (var item in LabelsList)
                {
                    item.Click += (s, e) =>
                    {
                        // Clicking an already-selected color still fires Click, so lighting is
                        // applied only when the radio ends up checked.
                        if ((s as RadioButton).IsChecked.GetValueOrDefault()) LightSetting();
                    };
                }
            }
            catch (Exception e)
            {
                // Any exception during setup is shown to the user. Handlers that come after the
                // failing step are never attached.
                MessageBox.Show(e.ToString());
            }
        }

    }      
}
