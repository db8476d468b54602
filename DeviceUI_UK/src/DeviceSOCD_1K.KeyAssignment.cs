/*
 * Works out which editor to open for a clicked key and loads that key's data. Clicking a button in
 * KeyFunctionList makes it Applybtn and reads the function index stored for it in mPROFILE_TYPE on
 * the layer chosen in list_KeyModel. It then switches list_Functon to the matching tab, loading
 * DKS or macro data from Device_SDK when needed. Macros are shown from and written back through
 * the shared MACRO_DATA field, so btnStartMacro_Click sends whatever ShowMacroList last stored.
 * Other handlers load the macro list and key map image, add or delete device profiles, and show or
 * reset rapid-trigger values for the current trigger layer. Key indexes are positions in
 * KeyFunctionList and must line up with the KeyTable and KEY_MAGNETISMs entries.
 */
using DeviceUI.Control;
using DeviceUI.Function;
using DeviceUI.SDK;
using DeviceUILibrary;
using MacroUI;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using UNI.AppCommon5;

namespace DeviceUI
{
    public partial class DeviceSOCD_1K : UserControl, IDeviceAction
    {
        /// <summary>
        /// Acts only while the function tab at index 5 is selected. A key already holding function
        /// index 218 goes straight to ControlDKS. For any other key, dksEnabled is shown once the
        /// number of keys whose ToolTip reads "DKS" reaches DKSCount, for example three such keys
        /// with DKSCount 3; otherwise ControlDKS runs.
        /// </summary>
        private void DKSEnabled()
        {
            if (Applybtn != null)
            {
                if ((list_Functon.SelectedIndex == 5))
                {
                    // FindIndex gives -1 when Applybtn is not in KeyFunctionList, and
                    // Convert.ToByte throws OverflowException on -1, so Applybtn must be one of
                    // those buttons.
                    byte keyIndex = Convert.ToByte(KeyFunctionList.ToList().FindIndex(v => v == Applybtn));
                    if ((mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex == 218))
                    {
                        ControlDKS(keyIndex);
                    }
                    else
                    {
                        List<RadioButton> keysWithToolTip = KeyFunctionList.ToList().FindAll(v => v.ToolTip != null);
                        // Hidden first, so it stays visible only while the count below is at or
                        // over the limit.
                        dksEnabled.Visibility = Visibility.Hidden;
                        if ((keysWithToolTip.Count > 0))
                        {
                            // Exact, case-sensitive match on the ToolTip text.
                            var dksKeyCount = keysWithToolTip.ToList().FindAll(v => v.ToolTip.ToString() == "DKS").Count;
                            if ((dksKeyCount >= DKSCount))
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
        private void ControlDKS(byte keyIndex)
        {
            if (list_KeyModel.SelectedIndex == 0)
            {
                switch (keyIndex)
                {
                    default:
                        {
                            break;
                        }
                }
            }
            else
            {
                switch (keyIndex)
                {
                    default:
                        {
                            break;
                        }
                }
            }
        }
        /// <summary>
        /// Makes the clicked key the target for later apply actions and opens the editor for its
        /// stored function. The stored index for the current layer is compared with the button's
        /// Tag. A match opens the reset tab; 218 loads DKS data, 152 loads the macro, and other
        /// values are looked up through FunctionClass.FunctionPage or RabKeySetting.
        /// </summary>
        private void RadioButton_Click(object sender, RoutedEventArgs e)
        {
            // Applybtn is shared with DKSEnabled and btnStartMacro_Click, which both locate the
            // key again from it.
            Applybtn = sender as RadioButton;

            byte keyIndex = Convert.ToByte(KeyFunctionList.ToList().FindIndex(v => v == Applybtn));

            // Both tabs are re-enabled on every click, so a key from the SOCD pair does not leave
            // them disabled for other keys.
            lb_MacroItem.IsEnabled = true;
            lb_DKS.IsEnabled = true;
            // When a SOCD button has a Tag, the paired key index comes from cbKeyIndex, slot 0 for
            // btnSOCD1 and slot 1 for btnSOCD2. A key in that pair can take neither a macro nor
            // DKS.
            if (btnSOCD1.Tag != null)
            {
                if (keyIndex == mPROFILE_TYPE.cbSocdMode.SocdXunJieMode.cbKeyIndex[0])
                {
                    lb_MacroItem.IsEnabled = false;
                    lb_DKS.IsEnabled = false;
                }
            }

            if (btnSOCD2.Tag != null)
            {
                if (keyIndex == mPROFILE_TYPE.cbSocdMode.SocdXunJieMode.cbKeyIndex[1])
                {
                    lb_MacroItem.IsEnabled = false;
                    lb_DKS.IsEnabled = false;
                }
            }

            // KeyFunctionList[keyIndex].Tag must convert to a byte; it is the value the stored
            // function index is compared against.
            if (mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex != Convert.ToByte(KeyFunctionList[keyIndex].Tag))
            {
                if (mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex == 218)
                {

                    // An exception from the SDK read or the caption lookup ends this block
                    // silently, leaving the controls as far as they got.
                    try
                    {
                        // Runs before list_Functon is switched to 5 below, so it acts only if that
                        // tab was already open.
                        DKSEnabled();
                        //DKS
                        ClearDKS();
                        // Reads this key's DKS record on the selected layer. Full.Key must hold at
                        // least four entries, one per dks control and btnDKS button.
                        Device_SDK.KEY_MAGNETISM_INFO data = Device_SDK.GetKeyDKSFunction(mDeviceCLS.DEVICE_ID, list_KeyModel.SelectedIndex, keyIndex);
                        list_Functon.SelectedIndex = 5;
                        rbDKS.IsChecked = true;
                        dks1.defaultDKS();
                        dks2.defaultDKS();
                        dks3.defaultDKS();
                        dks4.defaultDKS();
                        dks1.Setting(data.Full.Key[0].wStatus);
                        dks2.Setting(data.Full.Key[1].wStatus);
                        dks3.Setting(data.Full.Key[2].wStatus);
                        dks4.Setting(data.Full.Key[3].wStatus);
                        // Each button's Tag keeps its slot's function index. Content is filled
                        // only for a non-zero index, so a slot with index 0 keeps the null Content
                        // set by ClearDKS.
                        btnDKS1.Tag = data.Full.Key[0].FunData.cbFunctionIndex;
                        btnDKS2.Tag = data.Full.Key[1].FunData.cbFunctionIndex;
                        btnDKS3.Tag = data.Full.Key[2].FunData.cbFunctionIndex;
                        btnDKS4.Tag = data.Full.Key[3].FunData.cbFunctionIndex;

                        if ((data.Full.Key[0].FunData.cbFunctionIndex) > 0)
                        {
                            btnDKS1.Content = FunctionClass.KeyCaptions[data.Full.Key[0].FunData.cbFunctionIndex];
                        }
                        if ((data.Full.Key[1].FunData.cbFunctionIndex) > 0)
                        {
                            btnDKS2.Content = FunctionClass.KeyCaptions[data.Full.Key[1].FunData.cbFunctionIndex];
                        }
                        if ((data.Full.Key[2].FunData.cbFunctionIndex) > 0)
                        {
                            btnDKS3.Content = FunctionClass.KeyCaptions[data.Full.Key[2].FunData.cbFunctionIndex];
                        }
                        if ((data.Full.Key[3].FunData.cbFunctionIndex) > 0)
                        {
                            btnDKS4.Content = FunctionClass.KeyCaptions[data.Full.Key[3].FunData.cbFunctionIndex];
                        }
                        unCheck(rbDKS);
                    }
                    catch (Exception)
                    {

                    }

                }
                else if (mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex == 152)
                {

                    try
                    {
                        // Tab 1 holds the macro editor. The stored function index, 152, is passed
                        // to GetKeyFunction and the result is drawn by ShowMacroList.
                        list_Functon.SelectedIndex = 1;
                        ShowMacroList(Device_SDK.GetKeyFunction(mDeviceCLS.DEVICE_ID, list_KeyModel.SelectedIndex, keyIndex,
                        mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex));
                    }
                    catch (Exception)
                    {
                    }

                }
                else
                {
                    // Receives the tab index from FunctionPage and is used only when the lookup
                    // succeeds.
                    int value = 0;
                    // FunctionPage maps a function index to the tab index to select. Keys it does not
                    // map fall through to the key-setting list below.
                    if (FunctionClass.FunctionPage.TryGetValue(mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex, out value))
                    {

                        list_Functon.SelectedIndex = value;
                        // Media, light and mouse buttons are matched by parsing Tag as
                        // hexadecimal, so Tag "1A" matches function index 26. Each list is checked
                        // separately, so more than one list can match.
                        if (RabMediaList.Exists(v => Convert.ToByte(v.Tag.ToString(), 16) == mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex))
                        {
                            unCheck(RabMediaList.ToList().Find(v => v.Tag.ToString() == mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex.ToString()));
                            RabMediaList.ToList().Find(v => Convert.ToByte(v.Tag.ToString(), 16) == mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex).IsChecked = true;
                        }
                        if (RabLightSetting.Exists(v => Convert.ToByte(v.Tag.ToString(), 16) == mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex))
                        {
                            unCheck(RabLightSetting.ToList().Find(v => v.Tag.ToString() == mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex.ToString()));
                            RabLightSetting.ToList().Find(v => Convert.ToByte(v.Tag.ToString(), 16) == mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex).IsChecked = true;
                        }
                        if (RabMouseList.Exists(v => Convert.ToByte(v.Tag.ToString(), 16) == mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex))
                        {
                            unCheck(RabMouseList.ToList().Find(v => v.Tag.ToString() == mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex.ToString()));
                            RabMouseList.ToList().Find(v => Convert.ToByte(v.Tag.ToString(), 16) == mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex).IsChecked = true;
                        }
                    }
                    else if (RabKeySetting.ToList().Exists(v => v.Tag.ToString() == mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex.ToString()))
                    {
                        // Keys not in FunctionPage but present in RabKeySetting open tab 2, with
                        // Tags compared as decimal text, so index 26 matches Tag "26". If neither
                        // lookup matches, the tab selection is left as it was.
                        list_Functon.SelectedIndex = 2;
                        unCheck(RabKeySetting.ToList().Find(v => v.Tag.ToString() == mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex.ToString()));
                        RabKeySetting.ToList().Find(v => v.Tag.ToString() == mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex.ToString()).IsChecked = true;
                    }
                }
            }
            else
            {
                // The stored index equals the button's own Tag, so rbKeyReset on tab 4 is selected
                // and DKS values shown for an earlier key are cleared.
                list_Functon.SelectedIndex = 4;
                unCheck(rbKeyReset);
                rbKeyReset.IsChecked = true;
                ClearDKS();
            }

        }
        /// <summary>
        /// Empties the four DKS slot buttons and returns the four dks controls to their defaults.
        /// RadioButton_Click calls it before loading a DKS record and when a key matches its own
        /// Tag.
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
        /// Stores the record in MACRO_DATA first, so btnStartMacro_Click uses it even when the
        /// empty key table triggers the early return. Otherwise it sets the repeat option from
        /// cbFlag and selects the first lb_ApplyMacro entry with the same name. It then rebuilds
        /// lb_Macro with one press or release item per key-table entry with a non-zero key code,
        /// followed by a delay item when the delay exceeds 5.
        /// </summary>
        public void ShowMacroList(MacroAPI.MACRO_DATA_EX MACRO_DATA)
        {
            this.MACRO_DATA = MACRO_DATA;
            if (MACRO_DATA.MacroData.Data.KeyTable.Length == 0)
            {
                return;
            }
            unCheck(rbMacro);
            rbMacro.IsChecked = true;
            // Reset to 1 so a run count from a previously shown macro does not carry over; only
            // the run-count branch below overwrites it.
            labRunCount.Text = "1";
            Macro macroList = new Macro();
            lbMacroName.Text = BitCalc.GetStrID(MACRO_DATA.MacroData.Head.chName);
            lbMacroName.Tag = BitCalc.GetStrID(MACRO_DATA.Head.szMacroID);
            macroList.MacroID = lbMacroName.Tag.ToString();
            macroList.Name = lbMacroName.Text;
            // cbFlag 0xFE checks ck1 and 0xFF checks ck2. Any other value, such as 3, is taken as
            // a run count and shown in labRunCount.
            if (MACRO_DATA.MacroData.Data.cbFlag == 0xFE)
            {
                ck1.IsChecked = true;
            }
            else if (MACRO_DATA.MacroData.Data.cbFlag == 0xFF)
            {
                ck2.IsChecked = true;
            }
            else
            {
                ckRunCoun.IsChecked = true;
                labRunCount.Text = MACRO_DATA.MacroData.Data.cbFlag.ToString();
            }

            macroList.MacroItemList = new System.Collections.ObjectModel.ObservableCollection<Macro.MacroUIItem>();
            // lb_Macro is bound to the new collection before items are added, and
            // ObservableCollection notifies the list box of each Add.
            lb_Macro.ItemsSource = macroList.MacroItemList;
            // Matching is by display name, and the loop stops at the first hit.
            for (int index = 0; index < lb_ApplyMacro.Items.Count; index++)
            {
                if ((lb_ApplyMacro.Items[index] as MacroData).Name == lbMacroName.Text)
                {
                    lb_ApplyMacro.SelectedIndex = index;
                    break;
                }
            }
            for (int i = 0; i < MACRO_DATA.MacroData.Data.KeyTable.Length; i++)
            {
                if (MACRO_DATA.MacroData.Data.KeyTable[i].cbVkCode > 0)
                {
                    Macro.MacroUIItem macroItem = new Macro.MacroUIItem();
                    byte keyCode = MACRO_DATA.MacroData.Data.KeyTable[i].cbVkCode;
                    // The caption comes from row 0 of WinSDK.DataTable, in column CODE_ plus the
                    // key code as two upper-case hex digits; key code 0x41 reads column CODE_41.
                    string txt = keyCode == 0 ? "" : WinSDK.DataTable.Rows[0]["CODE_" + keyCode.ToString("X2")].ToString();
                    // Bits 0 to 14 of wHeigSpanTime_LowKeyState, multiplied by 5, give the delay,
                    // and bit 15 gives the key state. Raw 0x8014 gives state 1 and delay 20 × 5 =
                    // 100, producing a KeyDown item followed by a Delay item of 100.
                    ushort low = (ushort)((MACRO_DATA.MacroData.Data.KeyTable[i].wHeigSpanTime_LowKeyState & 0x7FFF) * 5);
                    byte keyStatus = (byte)((MACRO_DATA.MacroData.Data.KeyTable[i].wHeigSpanTime_LowKeyState >> 0xF) & 1);
                    if (keyStatus == 1)
                    {
                        macroList.MacroItemList.Add(new Macro.MacroUIItem() { ID = macroList.MacroItemList.Count, ItemAction = "KeyDown", ItemType = "按下", KeyCode = keyCode, ItemTxt = txt }); ;
                        // A delay of 5 or less, from raw values 0 or 1, adds no Delay item. IDs
                        // follow the running count, so they stay 0, 1, 2 in list order.
                        if (low > 5)
                        {
                            macroList.MacroItemList.Add(new Macro.MacroUIItem() { ID = macroList.MacroItemList.Count, ItemAction = "Delay", ItemType = "毫秒", ItemTxt = low.ToString(), Delay = low });
                        }
                    }
                    if (keyStatus == 0)
                    {
                        macroList.MacroItemList.Add(new Macro.MacroUIItem() { ID = macroList.MacroItemList.Count, ItemAction = "KeyUp", ItemType = "抬起", KeyCode = keyCode, ItemTxt = txt });
                        if (low > 5)
                        {
                            macroList.MacroItemList.Add(new Macro.MacroUIItem() { ID = macroList.MacroItemList.Count, ItemAction = "Delay", ItemType = "毫秒", ItemTxt = low.ToString(), Delay = low });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes the repeat option back into cbFlag and sends MACRO_DATA to the key in Applybtn on
        /// the selected layer. The checks run in order, so if several boxes are checked the last
        /// one wins. The labRunCount text must parse to 0–255, or Convert.ToByte throws.
        /// </summary>
        private void btnStartMacro_Click(object sender, RoutedEventArgs e)
        {
            if (ck1.IsChecked.GetValueOrDefault())
                MACRO_DATA.MacroData.Data.cbFlag = 0xFE;
            if (ck2.IsChecked.GetValueOrDefault())
                MACRO_DATA.MacroData.Data.cbFlag = 0xFF;
            if (ckRunCoun.IsChecked.GetValueOrDefault())
                MACRO_DATA.MacroData.Data.cbFlag = Convert.ToByte(labRunCount.Text);
            byte keyIndex = Convert.ToByte(KeyFunctionList.ToList().FindIndex(v => v == Applybtn));

            // 0x98 equals 152, the index stored below on success; RadioButton_Click later
            // recognises that value to reopen the macro tab. When SetMacro returns false, the
            // stored profile and the key's background stay unchanged.
            if (Device_SDK.SetMacro(mDeviceCLS.DEVICE_ID, list_KeyModel.SelectedIndex, keyIndex, 0x98, MACRO_DATA))
            {
                Applybtn.Background = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#99FDC415"));
                mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex = 152;
            }
        }

        /// <summary>
        /// Creates the MacroSDK kept in macroSDK and binds the list from Get_MACRO_DATA_EX_All to
        /// lb_ApplyMacro, which ShowMacroList searches by name.
        /// </summary>
        private void InitMacro()
        {
            macroSDK = new MacroSDK();
            lb_ApplyMacro.ItemsSource = macroSDK.Get_MACRO_DATA_EX_All();
        }

        /// <summary>
        /// Each option is shown only when its configuration value is the exact string "True"; any
        /// other value, including a different letter case, collapses it.
        /// </summary>
        public void InitControl()
        {
            #region------ 右键按键是否显示 ------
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

            // Device IDs containing pid_5035 hide ckLowTime regardless of LowTime_Flag.
            if (mDeviceCLS.DEVICE_ID.Contains("pid_5035"))
            {
                ckLowTime.Visibility = Visibility.Collapsed;
            }
            else
            {
                if (Config_Common.Get_KeyValue("LowTime_Flag") == "True")
                {
                    ckLowTime.Visibility = Visibility.Visible;
                }
                else
                {
                    ckLowTime.Visibility = Visibility.Collapsed;
                }
            }

            if (Config_Common.Get_KeyValue("DKS_Flag") == "True")
            {
                lb_DKS.Visibility = Visibility.Visible;
            }
            else
            {
                lb_DKS.Visibility = Visibility.Collapsed;
            }
            #endregion
        }
        private void ucDeviceUI_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                InitMacro();

                // Removed first so a reload does not add it again.
                Application.Current.MainWindow.DpiChanged -= MainWindow_DpiChanged;
                Application.Current.MainWindow.DpiChanged += MainWindow_DpiChanged;

                // ii.Source must be a BitmapSource, or the cast throws and the message box below
                // reports it. The pixels are copied into a System.Drawing bitmap of the same size;
                // the buffer length is Height × Stride of the locked bits, and Int32Rect.Empty
                // copies the whole source.
                System.Windows.Media.Imaging.BitmapSource imageSource = (System.Windows.Media.Imaging.BitmapSource)ii.Source;
                System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(imageSource.PixelWidth, imageSource.PixelHeight, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
                System.Drawing.Imaging.BitmapData data = bmp.LockBits(
                                                            new System.Drawing.Rectangle(System.Drawing.Point.Empty, bmp.Size),
                                                            System.Drawing.Imaging.ImageLockMode.WriteOnly,
                                                            System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
                imageSource.CopyPixels(System.Windows.Int32Rect.Empty,
                                            data.Scan0,
                                            data.Height * data.Stride,
                                            data.Stride);
                // The bits are unlocked before the bitmap is stored in Map, and the bitmap from an
                // earlier load is released.
                bmp.UnlockBits(data);
                Map?.Dispose();
                Map = bmp;
            }
            catch (Exception ex)
            {
                MessageBox.Show("LoadMap:" + ex.ToString());
            }
        }
        /// <summary>
        /// Handles both the edit and delete buttons of the profile list, told apart by the button
        /// Name; the Tag holds the profile name.
        /// </summary>
        private void edit_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.Button btn = sender as System.Windows.Controls.Button;
            if (btn.Name == "edit")
            {
                EditProfileName EditProfileName = new EditProfileName(comPofile, mDeviceCLS.DEVICE_ID, btn.Tag.ToString(), comPofile.ItemsSource as ObservableCollection<ProfileName>);
                EditProfileName.Owner = Application.Current.MainWindow;
                EditProfileName.ShowDialog();
                // After the modal dialog closes, the profile whose Name equals the dialog's
                // GetProfile name is selected. Find returns null when none matches.
                ProfileName profile = (comPofile.ItemsSource as ObservableCollection<ProfileName>).ToList().Find(v => v.Name == EditProfileName.GetProfile.Name.ToString());//comPofile.ItemsSource 
                comPofile.SelectedItem = profile;
            }
            else
            {
                ProfileName p = comPofile.SelectedItem as ProfileName;
                // Deletion is allowed only for a profile other than the one selected in comPofile.
                // It is removed from the bound collection first and then from the device.
                if ((p.Name != btn.Tag.ToString()) || (p.Name == null))
                {
                    ObservableCollection<ProfileName> org = comPofile.ItemsSource as ObservableCollection<ProfileName>;

                    ProfileName d = org.ToList().Find(v => v.Name == btn.Tag.ToString());//comPofile.ItemsSource
                    org.Remove(d);
                    Device_SDK.DeleteProfile(mDeviceCLS.DEVICE_ID, btn.Tag.ToString());
                }
                else
                {
                    // Selected profile: a localized message is shown instead of deleting.
                    MsgBox m = new MsgBox(Internationalization.FindString("Utility.Profile.NoCanTitile"));
                    m.ShowDialog();
                }
            }
        }
        /// <summary>
        /// Adds one profile with the first free default name and the lowest free Index. Names are
        /// built for i from 1 to 100 with the localized pattern and compared against ConvertName;
        /// with pattern "Profile {0}" and Profile 1 and 2 present, Profile 3 is chosen. The loop
        /// ends after the first free name, whether or not the device accepts it.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            ObservableCollection<ProfileName> PN = comPofile.ItemsSource as ObservableCollection<ProfileName>;
            for (int i = 1; i <= 100; i++)
            {
                string ProfileNameNew = string.Format(Internationalization.FindString("Utility.Profile.Profile"), i);
                if (!PN.ToList().Exists(v => v.ConvertName == ProfileNameNew))
                {
                    int index = 0;
                    // Searches Index 0 to 99 for the lowest unused value; if all are taken, index
                    // stays 0.
                    for (int j = 0; j < 100; j++)
                    {
                        if (!PN.ToList().Exists(v => v.Index == j))
                        {
                            index = j;
                            break;
                        }
                    }
                    ProfileName NewProfile = new ProfileName()
                    {
                        Index = index,
                        Name = ProfileNameNew,
                        ConvertName = ProfileNameNew,
                        Add = Visibility.Collapsed,
                        ShowTxt = Visibility.Visible,
                        Edit = Visibility.Visible,
                        Delete = Visibility.Visible,
                    };
                    if (Device_SDK.AddProfile(mDeviceCLS.DEVICE_ID, NewProfile.Name))
                    {
                        // Inserted before the last entry so the collection's final item stays at
                        // the end.
                        PN.Insert(PN.Count - 1, NewProfile);
                        comPofile.ItemsSource = PN;
                    }
                    else
                    {
                        MessageBox.Show("新增失败");
                    }
                    break;
                }

            }
        }

        #region------ 按键设定 ------

        /// <summary>
        /// Outside key-setting mode, each key's Tag shows its make distance for the current trigger
        /// layer, and the key is disabled while the pointer is over the control. KeySettingList[i]
        /// pairs with KEY_MAGNETISMs[i], so that array needs at least as many entries.
        /// </summary>
        private void cbMakeDistance_MouseEnter(object sender, MouseEventArgs e)
        {
            if ((ckSetting.IsChecked == false))
            {
                for (int i = 0; i < KeySettingList.Count; i++)
                {
                    KeySettingList[i].Tag = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[i].cbMakeDistance;
                    KeySettingList[i].IsEnabled = false;
                }
            }
        }
        private void cbBreakDistance_MouseEnter(object sender, MouseEventArgs e)
        {
            if ((ckSetting.IsChecked == false))
            {
                ShowRTValue();
            }
        }

        /// <summary>
        /// Puts the current trigger layer's values in each key's Tag and disables the key. When
        /// getIntegerSomeBit on cbFlag with 0 returns 1, Tag shows make position, make distance and
        /// break distance at font size 8, such as "20 10 10". Otherwise it shows only the make
        /// position at size 9.5.
        /// </summary>
        public void ShowRTValue()
        {
            for (int i = 0; i < KeySettingList.Count; i++)
            {
                if (kmp_SDK.getIntegerSomeBit(mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[i].cbFlag, 0) == 1)
                {
                    KeySettingList[i].FontSize = 8;
                    KeySettingList[i].Tag = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[i].cbMakePos + " " + mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[i].cbMakeDistance + " " + mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[i].cbBreakDistance;
                    KeySettingList[i].IsEnabled = false;
                }
                else
                {
                    KeySettingList[i].FontSize = 9.5;
                    KeySettingList[i].Tag = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[i].cbMakePos.ToString();
                    KeySettingList[i].IsEnabled = false;
                }
            }
        }

        /// <summary>
        /// Re-enables the keys only outside key-setting mode, matching the mouse-enter handler.
        /// </summary>
        private void cbMakeDistance_MouseLeave(object sender, MouseEventArgs e)
        {
            if ((ckSetting.IsChecked == false))
            {
                foreach (System.Windows.Controls.CheckBox item in KeySettingList)
                {
                    item.IsEnabled = true;
                }
            }

        }
        /// <summary>
        /// Re-enables every key whatever state ckSetting is in.
        /// </summary>
        private void cbBreakDistance_MouseLeave(object sender, MouseEventArgs e)
        {
            foreach (System.Windows.Controls.CheckBox item in KeySettingList)
            {
                item.IsEnabled = true;
            }
        }

        /// <summary>
        /// Marks the event handled so it does not bubble further, then toggles key-setting mode;
        /// leaving the mode unchecks every key. Setting IsChecked from code does not raise Click,
        /// so ckSetting_Click does not run here.
        /// </summary>
        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;

            if (ckSetting.IsChecked.GetValueOrDefault())
            {
                ckSetting.IsChecked = false;
                foreach (var item in KeySettingList)
                {
                    item.IsChecked = false;
                }
                //快速触发信息，单击退出按键设定
            }
            else
            {
                ckSetting.IsChecked = true;
            }
        }
        /// <summary>
        /// Leaving setting mode enables cbRTKey, lets the distance controls follow msRTSwitch and
        /// unchecks every key. Entering it enables the distance controls and cbRTKey only while at
        /// least one key is checked.
        /// </summary>
        private void ckSetting_Click(object sender, RoutedEventArgs e)
        {
            //快速触发信息，单击按键设定
            if ((ckSetting.IsChecked == false))
            {
                ckSetting.Content = Internationalization.FindString("Utility.Main.SetRelaxKey");
                cbRTKey.IsEnabled = true;
                if (msRTSwitch.IsChecked.GetValueOrDefault())
                {
                    cbBreakDistance.IsEnabled = true;
                    cbMakeDistance.IsEnabled = true;
                }
                else
                {
                    cbBreakDistance.IsEnabled = false;
                    cbMakeDistance.IsEnabled = false;
                }
                foreach (System.Windows.Controls.CheckBox item in KeySettingList)
                {
                    item.IsChecked = false;
                }
            }
            else
            {
                ckSetting.Content = Internationalization.FindString("Utility.Main.SetRelaxKey");
                if ((KeySettingList.Exists(v => v.IsChecked.GetValueOrDefault())))
                {
                    cbBreakDistance.IsEnabled = true;
                    cbMakeDistance.IsEnabled = true;
                    cbRTKey.IsEnabled = true;
                }
                else
                {
                    cbBreakDistance.IsEnabled = false;
                    cbMakeDistance.IsEnabled = false;
                    cbRTKey.IsEnabled = false;
                }
            }
        }

        private void btnallnocheck_Click(object sender, RoutedEventArgs e)
        {
            // The UI is refreshed only when the trigger-area restore returns true. Sleep then
            // blocks the UI thread for 500 ms before the profile is switched again. Keys,
            // low-latency mode, distances and RT controls are then reset in that order.
            if (Device_SDK.All_RestoreFactory(mDeviceCLS.DEVICE_ID, Device_SDK.AREA_TRIGGER))
            {
                System.Threading.Thread.Sleep(500);
                SwitchProfile();
                UncheckAllKeys();
                InitLowLatencyMode();
                InitDistance();
                InitRTControl();
            }
        }

        /// <summary>
        /// Resets the RT controls to RT key 15, make and break distance 10, RT switch on and
        /// key-setting mode off. Setting ckSetting.IsChecked here does not raise its Click handler.
        /// </summary>
        public void InitRTControl()
        {
            cbRTKey.IsEnabled = true;
            cbMakeDistance.IsEnabled = true;
            cbBreakDistance.IsEnabled = true;
            cbRTKey.Value = 15;
            cbMakeDistance.Value = 10;
            cbBreakDistance.Value = 10;
            msRTSwitch.IsChecked = true;
            ckSetting.IsChecked = false;
        }
        #endregion
    }
}
