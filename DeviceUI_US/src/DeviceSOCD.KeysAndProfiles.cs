/*
 * Part of the DeviceSOCD control that moves a keyboard profile held in mPROFILE_TYPE between the
 * device SDK and the on-screen controls. The lighting, macro, DKS and key-function pages read that
 * profile into the UI, and write it back when the user applies a change. RadioButton_Click records
 * the clicked key in Applybtn, and btnStartMacro_Click later needs that value to know which key
 * gets the macro. The Loaded handler runs the config-driven setup. The rest of the handlers add,
 * rename and delete profiles, or show per-key trigger values of the current trigger layer on
 * hover.
 */
using MacroUI;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using DeviceUI.Control;
using DeviceUI.Function;
using DeviceUI.SDK;
using DeviceUILibrary;
using UNI.AppCommon5;

namespace DeviceUI
{
    public partial class DeviceSOCD : UserControl, IDeviceAction
    {
        /// <summary>
        /// Copies the light section of the profile into the lighting controls, and is the reverse
        /// of LightSetting; label i shows LedColor[i], so the label list and the colour array must
        /// line up by position.
        /// </summary>
        private void InitLight()
        {
            // Only the value 1 counts as on; 0 or any other stored value leaves the switch
            // unchecked.
            ckSwitchLight.IsChecked = mPROFILE_TYPE.LightInfo.cbLightOn == 1;
            // Alpha is always forced to 255, so the colour drawn is opaque whatever the device
            // holds.
            for (var i = 0; i < LabelsList.Count; i++)
                LabelsList[i].Background = new SolidColorBrush(System.Windows.Media.Color.FromArgb(byte.MaxValue,
                    mPROFILE_TYPE.LightInfo.LedColor[i].cbRed, mPROFILE_TYPE.LightInfo.LedColor[i].cbGreen,
                    mPROFILE_TYPE.LightInfo.LedColor[i].cbBlue));

            var source = LabelsList.ToList();
            // The byte is matched against each label Tag as a decimal string (index 3 matches Tag
            // "3"), and exactly one label is expected to match, since IsChecked is set on the
            // result directly.
            source.Find(v => v.Tag.ToString() == mPROFILE_TYPE.LightInfo.cbCurrentledColorIndexe.ToString())
                .IsChecked = true;
            // The stored effect number is used as the combo box position without any mapping, so
            // the item order must follow the device numbering.
            comLightEff.SelectedIndex = mPROFILE_TYPE.LightInfo.cbLightEffect;
            settingLightBrightness(mPROFILE_TYPE.LightInfo.cbLightBrightness);
            settingLightSpeed(mPROFILE_TYPE.LightInfo.cbLightSpeed);
        }

        /// <summary>
        /// Gathers the lighting controls back into the profile and only then sends the whole
        /// profile to the device, so the SDK call sees every field updated together.
        /// </summary>
        private void LightSetting()
        {
            // Convert.ToBoolean turns a null IsChecked into false, so an indeterminate switch is
            // stored as 0.
            mPROFILE_TYPE.LightInfo.cbLightOn = (byte)(Convert.ToBoolean(ckSwitchLight.IsChecked) ? 1 : 0);
            mPROFILE_TYPE.LightInfo.cbLightEffect = (byte)comLightEff.SelectedIndex;
            // Speed and brightness are read back from the button Tags, so those Tags must already
            // hold numbers within byte range.
            mPROFILE_TYPE.LightInfo.cbLightSpeed = Convert.ToByte(btnSpeed.Tag);
            mPROFILE_TYPE.LightInfo.cbLightBrightness = Convert.ToByte(btnBrightness.Tag);
            var source = LabelsList.ToList();
            // A checked colour label is required here; its Tag is parsed as a decimal byte and
            // stored as the current colour index.
            var strings = source.Find(v => v.IsChecked.GetValueOrDefault()).Tag.ToString();
            mPROFILE_TYPE.LightInfo.cbCurrentledColorIndexe = Convert.ToByte(strings);
            for (var i = 0; i < LabelsList.Count; i++)
            {
                // The cast relies on InitLight having given every label a SolidColorBrush
                // background.
                var solidColorBrush = (SolidColorBrush)LabelsList[i].Background;
                // The ref local aliases the array element, so the three assignments below change
                // the profile itself and not a copy of the entry.
                ref var ledColor = ref mPROFILE_TYPE.LightInfo.LedColor[i];
                ledColor.cbRed = solidColorBrush.Color.R;
                ledColor.cbGreen = solidColorBrush.Color.G;
                ledColor.cbBlue = solidColorBrush.Color.B;
            }

            Device_SDK.SettingLight(mDeviceCLS.DEVICE_ID, mPROFILE_TYPE);
        }

        /// <summary>
        /// Loads the stored function of the clicked key and opens the matching function page,
        /// selecting the right option on it. It also keeps the clicked button in Applybtn for
        /// btnStartMacro_Click.
        /// </summary>
        private void RadioButton_Click(object sender, RoutedEventArgs e)
        {
            Applybtn = sender as RadioButton;
            // Both pages are re-enabled first, and are then disabled again only when the key is
            // one of the SOCD keys.
            lb_MacroItem.IsEnabled = true;
            lb_DKS.IsEnabled = true;
            // The key index is the button's position in KeyFunctionList; a button missing from
            // that list gives -1, which Convert.ToByte rejects with an OverflowException.
            var keyIndex = Convert.ToByte(KeyFunctionList.ToList().FindIndex(v => v == Applybtn));
            // A SOCD slot is compared only when its button Tag is set, so an unassigned slot never
            // blocks a key.
            if (btnSOCD1.Tag != null)
                if (keyIndex == mPROFILE_TYPE.cbSocdMode.SocdXunJieMode.cbKeyIndex[0])
                {
                    lb_MacroItem.IsEnabled = false;
                    lb_DKS.IsEnabled = false;
                }

            if (btnSOCD2.Tag != null)
                if (keyIndex == mPROFILE_TYPE.cbSocdMode.SocdXunJieMode.cbKeyIndex[1])
                {
                    lb_MacroItem.IsEnabled = false;
                    lb_DKS.IsEnabled = false;
                }

            // A stored function equal to the key button's own Tag goes to the else branch at the
            // end, which opens the reset page.
            if (mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex !=
                Convert.ToByte(KeyFunctionList[keyIndex].Tag))
            {
                // 152 is the same value btnStartMacro_Click stores after a successful SetMacro, so
                // such keys reopen on the macro page with the macro read back from the device.
                if (mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex == 152)
                    try
                    {
                        list_Functon.SelectedIndex = 1;
                        // Any failure while reading or showing the macro is swallowed, and the
                        // page is left as it stood.
                        ShowMacroList(Device_SDK.GetKeyFunction(mDeviceCLS.DEVICE_ID, list_KeyModel.SelectedIndex,
                            keyIndex,
                            mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex));
                    }
                    catch (Exception)
                    {
                    }
                else if (mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex ==
                         218)
                    try
                    {
                        // 218 is the value DKS_Switch also tests; the four stage controls and
                        // buttons are cleared first, so only data read from the device is shown.
                        DKSEnabled();
                        ClearDKS();
                        Device_SDK.KEY_MAGNETISM_INFO keyDkSfunction =
                            Device_SDK.GetKeyDKSFunction(mDeviceCLS.DEVICE_ID, list_KeyModel.SelectedIndex,
                                keyIndex);
                        list_Functon.SelectedIndex = 5;
                        rbDKS.IsChecked = true;
                        // Each stage is reset before its status word is applied, so Setting starts
                        // from the default state and not from the previous key.
                        dks1.defaultDKS();
                        dks2.defaultDKS();
                        dks3.defaultDKS();
                        dks4.defaultDKS();
                        dks1.Setting(keyDkSfunction.Full.Key[0].wStatus);
                        dks2.Setting(keyDkSfunction.Full.Key[1].wStatus);
                        dks3.Setting(keyDkSfunction.Full.Key[2].wStatus);
                        dks4.Setting(keyDkSfunction.Full.Key[3].wStatus);
                        // The Tags keep the raw function index of each of the four stages, and the
                        // captions below are looked up from it.
                        btnDKS1.Tag = keyDkSfunction.Full.Key[0].FunData.cbFunctionIndex;
                        btnDKS2.Tag = keyDkSfunction.Full.Key[1].FunData.cbFunctionIndex;
                        btnDKS3.Tag = keyDkSfunction.Full.Key[2].FunData.cbFunctionIndex;
                        btnDKS4.Tag = keyDkSfunction.Full.Key[3].FunData.cbFunctionIndex;
                        // KeyCaptions is indexed by the stage's function index, so an index outside
                        // its range throws and the empty catch drops the rest of the load.
                        btnDKS1.Content = FunctionClass.KeyCaptions[
                            keyDkSfunction.Full.Key[0].FunData.cbFunctionIndex];
                        btnDKS2.Content = FunctionClass.KeyCaptions[
                            keyDkSfunction.Full.Key[1].FunData.cbFunctionIndex];
                        btnDKS3.Content = FunctionClass.KeyCaptions[
                            keyDkSfunction.Full.Key[2].FunData.cbFunctionIndex];
                        btnDKS4.Content = FunctionClass.KeyCaptions[
                            keyDkSfunction.Full.Key[3].FunData.cbFunctionIndex];
                        unCheck(rbDKS);
                    }
                    catch (Exception)
                    {
                    }
                else
                {
                    // page only serves as the out target of TryGetValue and is used only when the
                    // lookup succeeds.
                    var page = 0;
                    // FunctionPage maps a function index to the function-page tab; only indices in
                    // the map reach the media, lighting and mouse checks below.
                    if (FunctionClass.FunctionPage.TryGetValue(
                            mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex,
                            out page))
                    {
                        // The page comes from the map, and then at most one option in each of the
                        // three hex-tagged lists is checked if its Tag equals the function index.
                        list_Functon.SelectedIndex = page;
                        // Tags in these lists are hex strings, so Convert.ToByte uses base 16.
                        if (RabMediaList.Exists(v => Convert.ToByte(v.Tag.ToString(), 16) ==
                                                     mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex]
                                                         .KeyTable[keyIndex].cbFunctionIndex))
                        {
                            // unCheck is given the matching option before it is checked, and the
                            // same order is used in the lighting and mouse blocks below.
                            unCheck(RabMediaList.ToList().Find(v => Convert.ToByte(v.Tag.ToString(), 16) ==
                                                                    mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex]
                                                                        .KeyTable[keyIndex].cbFunctionIndex));
                            RabMediaList.Find(
                                    v => Convert.ToByte(v.Tag.ToString(), 16) ==
                                         mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex]
                                             .cbFunctionIndex)
                                .IsChecked = true;
                        }

                        if (RabLightSetting.Exists(v => Convert.ToByte(v.Tag.ToString(), 16) ==
                                                        mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex]
                                                            .KeyTable[keyIndex].cbFunctionIndex))
                        {
                            unCheck(RabLightSetting.ToList().Find(v => Convert.ToByte(v.Tag.ToString(), 16) ==
                                                                    mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex]
                                                                        .KeyTable[keyIndex].cbFunctionIndex));
                            RabLightSetting.Find(
                                    v => Convert.ToByte(v.Tag.ToString(), 16) ==
                                         mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex]
                                             .cbFunctionIndex)
                                .IsChecked = true;
                        }

                        if (RabMouseList.Exists(v => Convert.ToByte(v.Tag.ToString(), 16) ==
                                                     mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex]
                                                         .KeyTable[keyIndex].cbFunctionIndex))
                        {
                            unCheck(RabMouseList.ToList().Find(v => Convert.ToByte(v.Tag.ToString(), 16) ==
                                                                    mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex]
                                                                        .KeyTable[keyIndex].cbFunctionIndex));
                            RabMouseList.Find(
                                    v => Convert.ToByte(v.Tag.ToString(), 16) ==
                                         mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex]
                                             .cbFunctionIndex)
                                .IsChecked = true;
                            return;
                        }
                    }
                    else if (RabKeySetting.ToList().Exists(v => v.Tag.ToString() ==
                                                                mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex]
                                                                    .KeyTable[keyIndex].cbFunctionIndex.ToString()))
                    {
                        list_Functon.SelectedIndex = 2;
                        unCheck(RabKeySetting.ToList().Find(v =>
                            v.Tag.ToString() ==
                            mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex
                                .ToString()));
                        RabKeySetting.ToList().Find(v =>
                                v.Tag.ToString() ==
                                mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex]
                                    .cbFunctionIndex.ToString())
                            .IsChecked = true;
                    }
                }
            }
            else
            {
                // An unchanged key shows the reset option on page 4 and also empties the DKS
                // buttons, so no stage data from an earlier key remains visible.
                list_Functon.SelectedIndex = 4;
                unCheck(rbKeyReset);
                rbKeyReset.IsChecked = true;
                ClearDKS();
            }
        }

        /// <summary>
        /// Empties all four DKS buttons, both Tag and caption, and returns their stage controls to
        /// the default; RadioButton_Click calls it before it loads DKS data and when it shows the
        /// reset page.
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
        /// Looks at the same key in the other of the two key layers: layer 0 checks layer 1 and
        /// layer 1 checks layer 0. It shows dksEnabled only when that entry holds 218; any other
        /// selected layer leaves the visibility as it is.
        /// </summary>
        private void DKS_Switch(byte keyIndex)
        {
            if (list_KeyModel.SelectedIndex == 0)
            {
                if (mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex + 1].KeyTable[keyIndex].cbFunctionIndex ==
                    218)
                    dksEnabled.Visibility = Visibility.Visible;
                else
                    dksEnabled.Visibility = Visibility.Collapsed;
            }
            else if (list_KeyModel.SelectedIndex == 1)
            {
                if (mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex - 1].KeyTable[keyIndex].cbFunctionIndex ==
                    218)
                    dksEnabled.Visibility = Visibility.Visible;
                else
                    dksEnabled.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Keeps the macro in MACRO_DATA for btnStartMacro_Click and rebuilds the macro page from
        /// it. With an empty KeyTable only the stored copy changes and the UI is left as it was.
        /// </summary>
        public void ShowMacroList(MacroAPI.MACRO_DATA_EX MACRO_DATA)
        {
            this.MACRO_DATA = MACRO_DATA;
            if (MACRO_DATA.MacroData.Data.KeyTable.Length != 0)
            {
                unCheck(rbMacro);
                rbMacro.IsChecked = true;
                // The run count is reset to "1" first, so a macro that uses flag 254 or 255 does
                // not show an older count.
                labRunCount.Text = "1";
                var macro = new Macro();
                lbMacroName.Text = BitCalc.GetStrID(MACRO_DATA.MacroData.Head.chName);
                lbMacroName.Tag = BitCalc.GetStrID(MACRO_DATA.Head.szMacroID);
                macro.MacroID = lbMacroName.Tag.ToString();
                macro.Name = lbMacroName.Text;
                // The flag byte follows the same encoding that btnStartMacro_Click writes: 254
                // checks ck1, 255 checks ck2, and any other value is a repeat count, so 3 shows
                // "3" beside ckRunCoun.
                if (MACRO_DATA.MacroData.Data.cbFlag == 254)
                    ck1.IsChecked = true;
                else if (MACRO_DATA.MacroData.Data.cbFlag == 255)
                {
                    ck2.IsChecked = true;
                }
                else
                {
                    ckRunCoun.IsChecked = true;
                    labRunCount.Text = MACRO_DATA.MacroData.Data.cbFlag.ToString();
                }

                // A new observable collection is bound to lb_Macro before it is filled, so the
                // list box shows each item as it is added.
                macro.MacroItemList = new ObservableCollection<Macro.MacroUIItem>();
                lb_Macro.ItemsSource = macro.MacroItemList;
                // The first entry of lb_ApplyMacro whose Name equals the macro name is selected;
                // if none matches, the selection stays as it was.
                for (var j = 0; j < lb_ApplyMacro.Items.Count; j++)
                    if ((lb_ApplyMacro.Items[j] as MacroData).Name == lbMacroName.Text)
                    {
                        lb_ApplyMacro.SelectedIndex = j;
                        break;
                    }

                // Entries whose key code is 0 are skipped, so they add neither a key item nor a
                // delay.
                for (var i = 0; i < MACRO_DATA.MacroData.Data.KeyTable.Length; i++)
                    if (MACRO_DATA.MacroData.Data.KeyTable[i].cbVkCode > 0)
                    {
                        var cbVkCode = MACRO_DATA.MacroData.Data.KeyTable[i].cbVkCode;
                        // The column name is "CODE_" plus the key code as two upper-case hex
                        // digits, so code 27 reads column "CODE_1B" from the first row of
                        // WinSDK.DataTable.
                        var empty = cbVkCode != 0
                            ? WinSDK.DataTable.Rows[0]["CODE_" + cbVkCode.ToString("X2")].ToString()
                            : "";
                        // The low 15 bits hold the delay in units of 5 ms: a word of 0x8014 has 20
                        // in those bits, giving 100. Raw values above 13107 give more than 65535,
                        // so the ushort casts wrap them.
                        var delay = (ushort)((ushort)(MACRO_DATA.MacroData.Data.KeyTable[i].wHeigSpanTime_LowKeyState &
                                                    32767) * 5);
                        // Bit 15 is the key state: 1 adds a press item and 0 adds a release item,
                        // e.g. 0x8014 is a press followed by a 100 ms delay.
                        var b = (byte)((MACRO_DATA.MacroData.Data.KeyTable[i].wHeigSpanTime_LowKeyState >> 15) & 1);
                        if (b == 1)
                        {
                            // Each ID is the item count before the Add, so IDs run 0, 1, 2 in list
                            // order.
                            macro.MacroItemList.Add(new Macro.MacroUIItem
                            {
                                ID = macro.MacroItemList.Count,
                                ItemAction = "KeyDown",
                                ItemType = "按下",
                                KeyCode = cbVkCode,
                                ItemTxt = empty
                            });

                            // A delay of 5 or less, which comes from raw values 0 and 1, adds no
                            // delay item.
                            if (delay > 5)
                                macro.MacroItemList.Add(new Macro.MacroUIItem
                                {
                                    ID = macro.MacroItemList.Count,
                                    ItemAction = "Delay",
                                    ItemType = "毫秒",
                                    ItemTxt = delay.ToString(),
                                    Delay = delay
                                });
                        }

                        if (b == 0)
                        {
                            macro.MacroItemList.Add(new Macro.MacroUIItem
                            {
                                ID = macro.MacroItemList.Count,
                                ItemAction = "KeyUp",
                                ItemType = "抬起",
                                KeyCode = cbVkCode,
                                ItemTxt = empty
                            });

                            if (delay > 5)
                                macro.MacroItemList.Add(new Macro.MacroUIItem
                                {
                                    ID = macro.MacroItemList.Count,
                                    ItemAction = "Delay",
                                    ItemType = "毫秒",
                                    ItemTxt = delay.ToString(),
                                    Delay = delay
                                });
                        }
                    }
            }
        }

        /// <summary>
        /// Encodes the run mode into cbFlag and writes the macro to the key held in Applybtn under
        /// function index 152. After a successful write it also updates the profile copy, so
        /// RadioButton_Click reopens this key on the macro page.
        /// </summary>
        private void btnStartMacro_Click(object sender, RoutedEventArgs e)
        {
            // The three checks run in order, so if more than one option is checked the last one
            // wins; a count that is not a number from 0 to 255 makes Convert.ToByte throw.
            if (ck1.IsChecked.GetValueOrDefault())
                MACRO_DATA.MacroData.Data.cbFlag = 254;
            if (ck2.IsChecked.GetValueOrDefault())
                MACRO_DATA.MacroData.Data.cbFlag = 255;
            if (ckRunCoun.IsChecked.GetValueOrDefault())
                MACRO_DATA.MacroData.Data.cbFlag = Convert.ToByte(labRunCount.Text);
            // Applybtn must already be set by RadioButton_Click, because the key index is taken
            // from its position in KeyFunctionList.
            var keyIndex = Convert.ToByte(KeyFunctionList.ToList().FindIndex(v => v == Applybtn));
            if (Device_SDK.SetMacro(mDeviceCLS.DEVICE_ID, list_KeyModel.SelectedIndex, keyIndex, 152, MACRO_DATA))
            {
                // The tint marks the key as holding a macro; the profile is changed only after the
                // device accepts the write.
                Applybtn.Background = new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#99FDC415"));
                mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex = 152;
                System.Windows.MessageBox.Show("修改成功");
            }
            else
            {
                System.Windows.MessageBox.Show("修改失败");
            }
        }

        /// <summary>
        /// Builds a new MacroSDK and binds all stored macros to lb_ApplyMacro, which ShowMacroList
        /// later searches by name.
        /// </summary>
        private void InitMacro()
        {
            macroSDK = new MacroSDK();
            lb_ApplyMacro.ItemsSource = macroSDK.Get_MACRO_DATA_EX_All();
        }

        /// <summary>
        /// Each panel is shown only when its config value is exactly the string "True"; a missing
        /// or differently spelled value hides it.
        /// </summary>
        public void InitControl()
        {
            if (Config_Common.Get_KeyValue("FWProgram") == "True")
                lbShow.Visibility = Visibility.Visible;
            else
                lbShow.Visibility = Visibility.Collapsed;
            if (Config_Common.Get_KeyValue("Macro_Flag") == "True")
                lb_MacroItem.Visibility = Visibility.Visible;
            else
                lb_MacroItem.Visibility = Visibility.Collapsed;
            // Devices whose ID contains "pid_5036" (or the UK board's "pid_5035") always hide
            // LowTime_Flag, whatever the config says.
            if (mDeviceCLS.DEVICE_ID.Contains("pid_5036") || mDeviceCLS.DEVICE_ID.Contains("pid_5035"))
                LowTime_Flag.Visibility = Visibility.Collapsed;
            else if (Config_Common.Get_KeyValue("LowTime_Flag") == "True")
                LowTime_Flag.Visibility = Visibility.Visible;
            else
                LowTime_Flag.Visibility = Visibility.Collapsed;
            if (Config_Common.Get_KeyValue("DKS_Flag") == "True")
                lb_DKS.Visibility = Visibility.Visible;
            else
                lb_DKS.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Runs the config and macro setup, hooks the DPI handler, and then copies the pixels into
        /// a new GDI+ bitmap held in Map. Any exception along the way is shown in a message box and
        /// ends the method.
        /// </summary>
        private void ucDeviceUI_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                InitControl();
                InitMacro();
                // Removed before it is added, so loading the control again does not subscribe
                // it twice.
                System.Windows.Application.Current.MainWindow.DpiChanged -= MainWindow_DpiChanged;
                System.Windows.Application.Current.MainWindow.DpiChanged += MainWindow_DpiChanged;
                // The cast expects the image to hold a BitmapSource.
                var bitmapSource = (BitmapSource)ii.Source;
                var bitmap = new System.Drawing.Bitmap(bitmapSource.PixelWidth, bitmapSource.PixelHeight,
                    System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
                // The bitmap is locked for writing in the same 32-bit format it was created with,
                // so its Scan0 buffer can take the copied pixels.
                var bitmapData = bitmap.LockBits(new System.Drawing.Rectangle(System.Drawing.Point.Empty, bitmap.Size),
                    System.Drawing.Imaging.ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
                // Int32Rect.Empty copies the whole image, and the buffer size given is the locked
                // height times the stride.
                bitmapSource.CopyPixels(Int32Rect.Empty, bitmapData.Scan0, bitmapData.Height * bitmapData.Stride,
                    bitmapData.Stride);
                bitmap.UnlockBits(bitmapData);
                // The old bitmap is disposed before it is replaced, so a reload does not keep the
                // earlier copy alive.
                Map?.Dispose();
                Map = bitmap;
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show("LoadMap:" + ex);
            }
        }

        /// <summary>
        /// One handler serves two buttons. The button named "edit" opens the rename dialog and then
        /// reselects the profile by its new name; any other button deletes the profile named in its
        /// Tag.
        /// </summary>
        private void edit_Click(object sender, RoutedEventArgs e)
        {
            var button = sender as System.Windows.Controls.Button;
            if (button.Name == "edit")
            {
                var editProfileName = new EditProfileName(comPofile, mDeviceCLS.DEVICE_ID, button.Tag.ToString(),
                    (ObservableCollection<ProfileName>)comPofile.ItemsSource);
                editProfileName.Owner = System.Windows.Application.Current.MainWindow;
                editProfileName.ShowDialog();
                var profileName = comPofile.ItemsSource.Cast<ProfileName>().ToList()
                    .Find(v => v.Name == editProfileName.GetProfile.Name);
                comPofile.SelectedItem = profileName;
            }
            else
            {
                var profileName = comPofile.SelectedItem as ProfileName;
                // The selected profile cannot be deleted; that case only shows a message.
                // Otherwise the entry is removed from the list first, and the device delete
                // follows without its result being checked.
                if (profileName.Name != button.Tag.ToString() || profileName.Name == null)
                {
                    var observableCollection = (ObservableCollection<ProfileName>)comPofile.ItemsSource;
                    var profileName2 = observableCollection.ToList()
                        .Find(v => v.Name == button.Tag.ToString());
                    observableCollection.Remove(profileName2);
                    Device_SDK.DeleteProfile(mDeviceCLS.DEVICE_ID, button.Tag.ToString());
                }
                else
                {
                    var msgBox = new MsgBox(Internationalization.FindString("Utility.Profile.NoCanTitile"));
                    msgBox.ShowDialog();
                }
            }
        }

        /// <summary>
        /// Adds a profile with the first numbered name from 1 to 100 that no entry uses yet. If
        /// names 1 and 2 exist, number 3 is used; if all 100 are taken, nothing happens.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {

            var observableCollection = (ObservableCollection<ProfileName>)comPofile.ItemsSource;
            for (var i = 1; i <= 100; i++)
            {
                var ProfileNameNew = string.Format(Internationalization.FindString("Utility.Profile.Profile"), i);
                if (!observableCollection.ToList().Exists(v => v.ConvertName == ProfileNameNew))
                {
                    // The new Index is the lowest value from 0 to 99 that no entry holds, and
                    // stays 0 if every value is taken.
                    var index = 0;
                    for (var j = 0; j < 100; j++)
                        if (!observableCollection.ToList().Exists(v => v.Index == j))
                        {
                            index = j;
                            break;
                        }

                    var profileName = new ProfileName
                    {
                        Index = index,
                        Name = ProfileNameNew,
                        ConvertName = ProfileNameNew,
                        Add = Visibility.Collapsed,
                        ShowTxt = Visibility.Visible,
                        Edit = Visibility.Visible,
                        Delete = Visibility.Visible
                    };
                    if (Device_SDK.AddProfile(mDeviceCLS.DEVICE_ID, profileName.Name))
                    {
                        // The new profile is inserted before the current last entry, so that entry
                        // stays at the end of the list; it is added only if the device add
                        // succeeds.
                        observableCollection.Insert(observableCollection.Count - 1, profileName);
                        comPofile.ItemsSource = observableCollection;
                    }
                    else
                    {
                        System.Windows.MessageBox.Show("新增失败");
                    }

                    break;
                }
            }
        }

        /// <summary>
        /// While ckSetting is unchecked, every key box shows its make distance from the current
        /// trigger layer and is disabled. The MouseLeave handlers enable them again.
        /// </summary>
        private void cbMakeDistance_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (ckSetting.IsChecked == false)
            {
                for (var i = 0; i < KeySettingList.Count; i++)
                {
                    KeySettingList[i].Tag = mPROFILE_TYPE
                        ._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[i]
                        .cbMakeDistance;
                    KeySettingList[i].IsEnabled = false;
                }
            }
        }

        private void cbBreakDistance_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (ckSetting.IsChecked == false)
                ShowRTValue();
        }

        /// <summary>
        /// Bit 0 of each key's flag picks the display. When it is set, the box shows position, make
        /// and break distance at font size 8, e.g. "20 5 3"; when it is clear, it shows only the
        /// position at 9.5. Every box is left disabled.
        /// </summary>
        private void ShowRTValue()
        {
            for (var i = 0; i < KeySettingList.Count; i++)
                if (kmp_SDK.getIntegerSomeBit(
                        mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[i]
                            .cbFlag, 0) == 1)
                {
                    KeySettingList[i].FontSize = 8.0;
                    KeySettingList[i].Tag =
                        mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[i]
                            .cbMakePos +
                        " " +
                        mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[i]
                            .cbMakeDistance + " " +
                        mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[i]
                            .cbBreakDistance;
                    KeySettingList[i].IsEnabled = false;
                }
                else
                {
                    KeySettingList[i].FontSize = 9.5;
                    KeySettingList[i].Tag =
                        mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[i]
                            .cbMakePos.ToString();
                    KeySettingList[i].IsEnabled = false;
                }
        }

        /// <summary>
        /// Enables every key box again after the hover display, and does not restore the earlier
        /// Tags.
        /// </summary>
        private void cbMakeDistance_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            foreach (var checkBox in KeySettingList)
                checkBox.IsEnabled = true;
        }

        private void cbBreakDistance_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            foreach (var checkBox in KeySettingList)
                checkBox.IsEnabled = true;
        }

        /// <summary>
        /// The event is marked handled so it goes no further; if setting mode was on, it is turned
        /// off and every key box is unchecked.
        /// </summary>
        private void Grid_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            e.Handled = true;

            if (ckSetting.IsChecked.GetValueOrDefault())
            {
                ckSetting.IsChecked = false;
                foreach (var checkBox in KeySettingList)
                    checkBox.IsChecked = false;
            }
        }
    }
}
