/*
 * Shows and applies the per-key function assignments, lighting, macros, control visibility and
 * profile list for this device control. It works on the profile held in mPROFILE_TYPE, always on
 * the layer picked in list_KeyModel. InitKeyFunction marks every key whose function differs from
 * its default. RadioButton_Click records the clicked key in Applybtn and opens the function page
 * that matches its assignment. btnStartMacro_Click later writes the MACRO_DATA field, which
 * ShowMacroList fills, to that same key. Light, macro and profile changes are sent through
 * Device_SDK, and the local profile or list is updated only when the device call reports success.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using DeviceUI.SDK;
using DeviceUI.Control;
using MacroUI;
using DeviceUILibrary;
using UNI.AppCommon5;
using DeviceUI.Function;

namespace DeviceUI
{
    /// <summary>
    /// DeviceSOCD_1K.xaml 的互動邏輯
    /// </summary>
    public partial class DeviceSOCD_1K : UserControl, IDeviceAction
    {
        /// <summary>
        /// Rebuilds the key grid for the selected layer. Each key's check state, tooltip and
        /// background are reset, and then only the keys whose stored function index differs from
        /// their default are highlighted and given a tooltip naming the function. KeyTable for the
        /// layer must have at least KeyFunctionList.Count entries.
        /// </summary>
        private void InitKeyFunction()
        {
            try
            {
                for (int i = 0; i < KeyFunctionList.Count; i++)
                {
                    // The key currently in Applybtn keeps its check, so running this again after
                    // an edit does not drop the user's selection. With no key selected, every key
                    // is unchecked.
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

                    // A key's Tag holds its default function index. If the stored index equals the
                    // Tag, the key keeps the plain background and has no tooltip. For example, Tag
                    // 4 with stored index 4 stays plain, while a stored index of 0x98 takes the
                    // macro branch.
                    if (mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[i].cbFunctionIndex != Convert.ToByte(KeyFunctionList[i].Tag))
                    {
                        if (mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[i].cbFunctionIndex == 0x98)
                        {
                            // This overwrites the MACRO_DATA field, so after the loop it holds the
                            // macro of the last macro-assigned key scanned, until ShowMacroList
                            // stores the selected key's macro there for btnStartMacro_Click.
                            MACRO_DATA = Device_SDK.GetKeyFunction(mDeviceCLS.DEVICE_ID, (byte)list_KeyModel.SelectedIndex, (byte)i, mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[i].cbFunctionIndex);
                            // 宏
                            KeyFunctionList[i].Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#99FDC415"));
                            // The tooltip is the macro's name, decoded from the header returned by
                            // GetKeyFunction.
                            KeyFunctionList[i].ToolTip = BitCalc.GetStrID(MACRO_DATA.MacroData.Head.chName);
                        }
                        if (mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[i].cbFunctionIndex == 218)
                        {
                            // DKS
                            KeyFunctionList[i].Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#99FDC415"));
                            KeyFunctionList[i].ToolTip = "DKS";
                        }
                        string FunctionName = string.Empty;
                        // A match in FunctionNames takes precedence over the key-setting lookup
                        // below. The macro and DKS branches above can also be overwritten here if
                        // their index appears in that dictionary.
                        if (FunctionClass.FunctionNames.TryGetValue(mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[i].cbFunctionIndex, out FunctionName))
                        {
                            // 媒體熱鍵、燈光設置、鍵鼠設置
                            KeyFunctionList[i].Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#99FDC415"));
                            KeyFunctionList[i].ToolTip = FunctionClass.FunctionNames[mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[i].cbFunctionIndex];
                        }
                        else
                        {
                            // 按鍵設置
                            RadioButton radioButton = RabKeySetting.ToList<RadioButton>().Find(v => v.Tag.ToString() == mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[i].cbFunctionIndex.ToString());
                            // If no key-setting button carries this index and FunctionNames has no
                            // entry for it, the key stays plain and has no tooltip, even though
                            // its function is not the default.
                            if (radioButton != null)
                            {
                                KeyFunctionList[i].Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#99FDC415"));
                                KeyFunctionList[i].ToolTip = radioButton.Content.ToString();
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any exception is rethrown unchanged, so the caller sees every failure from the
                // loop.
                throw;
            }

        }
        //初始化灯光
        private void InitLight()
        {
            // 開燈設置
            ckSwitchLight.IsChecked = mPROFILE_TYPE.LightInfo.cbLightOn == 0x01;
            // 切換燈色
            for (int i = 0; i < LabelsList.Count; i++)
            {
                // Label i shows LedColor[i] at full opacity. LightSetting reads these same brushes
                // back, so the two methods must walk LabelsList in the same order.
                LabelsList[i].Background = new SolidColorBrush(Color.FromArgb(255, mPROFILE_TYPE.LightInfo.LedColor[i].cbRed, mPROFILE_TYPE.LightInfo.LedColor[i].cbGreen, mPROFILE_TYPE.LightInfo.LedColor[i].cbBlue));
            }
            // A radio button whose Tag equals the stored colour index must exist, because Find
            // returns null and IsChecked is then set on it.
            LabelsList.ToList<RadioButton>().Find(v => v.Tag.ToString() == mPROFILE_TYPE.LightInfo.cbCurrentledColorIndexe.ToString()).IsChecked = true;
            // 燈光效果
            comLightEff.SelectedIndex = mPROFILE_TYPE.LightInfo.cbLightEffect;
            // 燈光亮度
            settingLightBrightness(mPROFILE_TYPE.LightInfo.cbLightBrightness);
            // 燈光速度
            settingLightSpeed(mPROFILE_TYPE.LightInfo.cbLightSpeed);
        }
        // 燈光設置
        private void LightSetting()
        {
            #region 燈光設置
            // Convert.ToBoolean of a null (indeterminate) check state gives false, so that state
            // is stored as 0x00.
            mPROFILE_TYPE.LightInfo.cbLightOn = (Convert.ToBoolean(ckSwitchLight.IsChecked) == true) ? (byte)0x01 : (byte)0x00;
            mPROFILE_TYPE.LightInfo.cbLightEffect = (byte)comLightEff.SelectedIndex;
            // Speed and brightness are taken from the buttons' Tags. InitLight passes the stored
            // values to settingLightSpeed and settingLightBrightness.
            mPROFILE_TYPE.LightInfo.cbLightSpeed = Convert.ToByte(btnSpeed.Tag);
            mPROFILE_TYPE.LightInfo.cbLightBrightness = Convert.ToByte(btnBrightness.Tag);
            // Exactly one colour button is expected to be checked. If none is checked, Find
            // returns null and reading Tag throws.
            string CurrentColor = LabelsList.ToList<RadioButton>().Find(v => v.IsChecked == true).Tag.ToString();
            mPROFILE_TYPE.LightInfo.cbCurrentledColorIndexe = Convert.ToByte(CurrentColor);
            for (int i = 0; i < LabelsList.Count; i++)
            {
                // The cast needs a SolidColorBrush background, which is the kind InitLight
                // assigns.
                SolidColorBrush B = (SolidColorBrush)LabelsList[i].Background;
                mPROFILE_TYPE.LightInfo.LedColor[i].cbRed = B.Color.R;
                mPROFILE_TYPE.LightInfo.LedColor[i].cbGreen = B.Color.G;
                mPROFILE_TYPE.LightInfo.LedColor[i].cbBlue = B.Color.B;
            }
            // LightInfo has already been edited in place above, and the whole profile is handed to
            // the device in one call.
            Device_SDK.SettingLight(mDeviceCLS.DEVICE_ID, mPROFILE_TYPE);
            #endregion
        }
        /// <summary>
        /// Handles a click on a key. It stores the key in Applybtn and enables the macro and DKS
        /// panels, but disables them for the key indexes held in the two SOCD slots. It then
        /// switches list_Functon to the page for the key's current function and checks the matching
        /// option.
        /// </summary>
        private void RadioButton_Click(object sender, RoutedEventArgs e)
        {
            Applybtn = sender as RadioButton;
            lb_MacroItem.IsEnabled = true;
            lb_DKS.IsEnabled = true;
            // The sender must be in KeyFunctionList. Otherwise FindIndex returns -1 and
            // Convert.ToByte throws an OverflowException.
            byte keyIndex = Convert.ToByte(KeyFunctionList.ToList<RadioButton>().FindIndex(v => v == Applybtn));

            // A non-null Tag on btnSOCD1 or btnSOCD2 marks that slot as in use. Only then is the
            // clicked key compared with the slot's stored key index.
            if (btnSOCD1.Tag != null && keyIndex == mPROFILE_TYPE.cbSocdMode.SocdXunJieMode.cbKeyIndex[0])
            {
                lb_MacroItem.IsEnabled = false;
                lb_DKS.IsEnabled = false;
            }
            if (btnSOCD2.Tag != null && keyIndex == mPROFILE_TYPE.cbSocdMode.SocdXunJieMode.cbKeyIndex[1])
            {
                lb_MacroItem.IsEnabled = false;
                lb_DKS.IsEnabled = false;
            }

            // This uses the same default test as InitKeyFunction. A key still on its default
            // function goes to the reset page in the final else.
            if (mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex != Convert.ToByte(KeyFunctionList[keyIndex].Tag))
            {
                if (mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex == 0x98)
                {
                    // 点击到宏的按键
                    try
                    {
                        // The page is switched before the macro is read. Because exceptions are
                        // swallowed, a failed device read leaves the macro page showing without
                        // this key's data.
                        list_Functon.SelectedIndex = 1;
                        ShowMacroList(Device_SDK.GetKeyFunction(mDeviceCLS.DEVICE_ID, (byte)list_KeyModel.SelectedIndex, keyIndex, mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex));
                    }
                    catch (Exception)
                    {
                    }
                }
                else if(mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex == 218)
                {
                    // DKS
                    try
                    {
                        // Old DKS values are cleared before the read, so a failure after this
                        // point does not leave the previous key's values on screen.
                        DKSEnabled();
                        ClearDKS();
                        // The four Full.Key slots fill dks1 to dks4 and btnDKS1 to btnDKS4 in
                        // order. Each control is reset to its default before Setting applies the
                        // slot's wStatus.
                        Device_SDK.KEY_MAGNETISM_INFO DKS = Device_SDK.GetKeyDKSFunction(mDeviceCLS.DEVICE_ID, (byte)list_KeyModel.SelectedIndex, keyIndex);
                        list_Functon.SelectedIndex = 5;
                        rbDKS.IsChecked = true;
                        dks1.defaultDKS();
                        dks2.defaultDKS();
                        dks3.defaultDKS();
                        dks4.defaultDKS();
                        dks1.Setting(DKS.Full.Key[0].wStatus);
                        dks2.Setting(DKS.Full.Key[1].wStatus);
                        dks3.Setting(DKS.Full.Key[2].wStatus);
                        dks4.Setting(DKS.Full.Key[3].wStatus);
                        // Each button's Tag keeps the raw function index, and its Content shows
                        // the caption for that index.
                        btnDKS1.Tag = DKS.Full.Key[0].FunData.cbFunctionIndex;
                        btnDKS2.Tag = DKS.Full.Key[1].FunData.cbFunctionIndex;
                        btnDKS3.Tag = DKS.Full.Key[2].FunData.cbFunctionIndex;
                        btnDKS4.Tag = DKS.Full.Key[3].FunData.cbFunctionIndex;
                        // KeyCaptions must contain every function index the device can return here. A
                        // missing key throws and is swallowed by the catch, which leaves the panel
                        // half filled.
                        btnDKS1.Content = FunctionClass.KeyCaptions[DKS.Full.Key[0].FunData.cbFunctionIndex];
                        btnDKS2.Content = FunctionClass.KeyCaptions[DKS.Full.Key[1].FunData.cbFunctionIndex];
                        btnDKS3.Content = FunctionClass.KeyCaptions[DKS.Full.Key[2].FunData.cbFunctionIndex];
                        btnDKS4.Content = FunctionClass.KeyCaptions[DKS.Full.Key[3].FunData.cbFunctionIndex];
                        unCheck(rbDKS);
                    }
                    catch (Exception)
                    {
                    }
                }
                else
                {
                    int Index = 0;
                    // FunctionPage maps a function index to its page. The three lists below are
                    // then searched for a button with that index. Their Tags are parsed as
                    // hexadecimal, so a Tag of "1A" matches index 26.
                    if (FunctionClass.FunctionPage.TryGetValue(mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex, out Index))
                    {
                        list_Functon.SelectedIndex = Index;
                        // 媒體熱鍵設置
                        if (RabMediaList.Exists(v => Convert.ToByte(v.Tag.ToString(), 16) == mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex))
                        {
                            // The matching button is found twice, once for unCheck and once to set
                            // IsChecked. This is the same order used in every branch here.
                            unCheck(RabMediaList.ToList<RadioButton>().Find(v => Convert.ToByte(v.Tag.ToString(), 16) == mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex));
                            RabMediaList.Find(v => Convert.ToByte(v.Tag.ToString(), 16) == mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex).IsChecked = true;
                        }
                        // 燈光設置
                        if (RabLightSetting.Exists(v => Convert.ToByte(v.Tag.ToString(), 16) == mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex))
                        {
                            unCheck(RabLightSetting.ToList<RadioButton>().Find(v => Convert.ToByte(v.Tag.ToString(), 16) == mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex));
                            RabLightSetting.Find(v => Convert.ToByte(v.Tag.ToString(), 16) == mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex).IsChecked = true;
                        }
                        // 鍵鼠設置
                        if (RabMouseList.Exists(v => Convert.ToByte(v.Tag.ToString(), 16) == mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex))
                        {
                            unCheck(RabMouseList.ToList<RadioButton>().Find(v => Convert.ToByte(v.Tag.ToString(), 16) == mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex));
                            RabMouseList.Find(v => Convert.ToByte(v.Tag.ToString(), 16) == mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex).IsChecked = true;
                        }
                    }
                    else if (RabKeySetting.ToList<RadioButton>().Exists(v => v.Tag.ToString() == mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex.ToString()))
                    {
                        // 按鍵設置
                        list_Functon.SelectedIndex = 2;
                        // Key-setting Tags are compared as decimal strings, not hex. Stored index
                        // 4 matches a Tag of "4".
                        unCheck(RabKeySetting.ToList<RadioButton>().Find(v => v.Tag.ToString() == mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex.ToString()));
                        RabKeySetting.ToList<RadioButton>().Find(v => v.Tag.ToString() == mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex.ToString()).IsChecked = true;
                    }
                }
            }
            else
            {
                // 初始化
                list_Functon.SelectedIndex = 4;
                // Page 4 with rbKeyReset checked represents a key left on its default. The DKS
                // fields are also cleared so no stale assignment shows.
                unCheck(rbKeyReset);
                rbKeyReset.IsChecked = true;
                ClearDKS();
            }
        }

        /// <summary>
        /// Empties all four DKS slots, removing each button's index and caption and resetting each
        /// slot control to its default. It is called before a key's DKS data is loaded and when a
        /// key is on its default function.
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
        /// Looks at the same key on the other layer, index 0 against 1, and shows dksEnabled only
        /// if that key holds index 218. For example, with layer 0 and keyIndex 3 it checks
        /// KeyTableFN[1].KeyTable[3]. Any other layer leaves the visibility unchanged.
        /// </summary>
        private void DKS_Switch(byte keyIndex)
        {
            if (list_KeyModel.SelectedIndex == 0)
            {
                if (mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex + 1].KeyTable[keyIndex].cbFunctionIndex == 218)
                {
                    dksEnabled.Visibility = Visibility.Visible;
                }
                else
                {
                    dksEnabled.Visibility = Visibility.Hidden;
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
                    dksEnabled.Visibility = Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// Stores the macro in the MACRO_DATA field, which is what btnStartMacro_Click later sends.
        /// If the macro has entries, it also fills the name, ID, repeat mode, selection in
        /// lb_ApplyMacro and the step list. With an empty KeyTable, only the field is updated.
        /// </summary>
        public void ShowMacroList(MacroAPI.MACRO_DATA_EX MACRO_DATA)
        {
            this.MACRO_DATA = MACRO_DATA;
            if (MACRO_DATA.MacroData.Data.KeyTable.Length > 0)
            {
                unCheck(rbMacro);
                rbMacro.IsChecked = true;
                // The run count is reset to "1" first. Only the count branch below replaces it.
                labRunCount.Text = "1";
                Macro macro = new Macro();
                lbMacroName.Text = BitCalc.GetStrID(MACRO_DATA.MacroData.Head.chName);
                lbMacroName.Tag = BitCalc.GetStrID(MACRO_DATA.Head.szMacroID);
                // The Macro object stays local, and only its item collection reaches the screen
                // through lb_Macro.ItemsSource.
                macro.MacroID = lbMacroName.Tag.ToString();
                macro.Name = lbMacroName.Text;
                // cbFlag 0xFE checks ck1 and 0xFF checks ck2. Any other value is a run count, so
                // cbFlag 3 checks ckRunCoun and shows "3". btnStartMacro_Click maps the checkboxes
                // back to these same values.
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
                macro.MacroItemList = new System.Collections.ObjectModel.ObservableCollection<Macro.MacroUIItem>();

                // The collection is bound before it is filled. Being an ObservableCollection, each
                // Add below appears in the list.
                lb_Macro.ItemsSource = macro.MacroItemList;
                for (int i = 0; i < lb_ApplyMacro.Items.Count; i++)
                {
                    // The saved macro is matched by display name, and the first entry with that
                    // name is selected.
                    if ((lb_ApplyMacro.Items[i] as MacroData).Name == lbMacroName.Text)
                    {
                        lb_ApplyMacro.SelectedIndex = i;
                        break;
                    }
                }

                for (int i = 0; i < MACRO_DATA.MacroData.Data.KeyTable.Length; i++)
                {
                    // Entries with code 0 are skipped and add no step.
                    if (MACRO_DATA.MacroData.Data.KeyTable[i].cbVkCode > 0)
                    {
                        byte KeyCode = MACRO_DATA.MacroData.Data.KeyTable[i].cbVkCode;
                        // The key name is read from the first row of WinSDK.DataTable, in the
                        // column "CODE_" plus the code as two upper-case hex digits. Code 0x41
                        // reads column "CODE_41".
                        string KeyName = KeyCode == 0x00 ? "" : WinSDK.DataTable.Rows[0]["CODE_" + KeyCode.ToString("X2")].ToString();
                        // The 16-bit field is packed. Bits 0 to 14 hold the delay in steps of 5
                        // ms, and bit 15 is the key state, where 1 is down and 0 is up. For
                        // example, 0x8064 gives state 1 and 100 × 5 = 500 ms.
                        int Delay = (int)((ushort)(MACRO_DATA.MacroData.Data.KeyTable[i].wHeigSpanTime_LowKeyState & 0x7FFF) * 5);
                        byte KeyState = (byte)(MACRO_DATA.MacroData.Data.KeyTable[i].wHeigSpanTime_LowKeyState >> 15 & 1);
                        if (KeyState == 0x01)
                        {
                            macro.MacroItemList.Add(new Macro.MacroUIItem() { ID = macro.MacroItemList.Count, ItemAction = "KeyDown", ItemType = "按下", KeyCode = KeyCode, ItemTxt = KeyName });
                            // A raw delay of 1 gives 5, which adds no delay step. Only a raw value
                            // of 2 or more (10 ms or more) adds a Delay item after the key event.
                            if (Delay > 5)
                            {
                                macro.MacroItemList.Add(new Macro.MacroUIItem() { ID = macro.MacroItemList.Count, ItemAction = "Delay", ItemType = "毫秒", ItemTxt = Delay.ToString(), Delay = Delay });
                            }

                        }
                        if (KeyState == 0x00)
                        {
                            macro.MacroItemList.Add(new Macro.MacroUIItem() { ID = macro.MacroItemList.Count, ItemAction = "KeyUp", ItemType = "抬起", KeyCode = KeyCode, ItemTxt = KeyName });
                            if (Delay > 5)
                            {
                                macro.MacroItemList.Add(new Macro.MacroUIItem() { ID = macro.MacroItemList.Count, ItemAction = "Delay", ItemType = "毫秒", ItemTxt = Delay.ToString(), Delay = Delay });
                            }

                        }

                    }
                }
            }
        }

        // 设置宏
        private void btnStartMacro_Click(object sender, RoutedEventArgs e)
        {
            // The three checks run in order, so if several are checked the last one wins. The run
            // count must parse as 0 to 255 or Convert.ToByte throws. The flag is changed in
            // MACRO_DATA even when no key is selected.
            if (ck1.IsChecked == true)
            {
                MACRO_DATA.MacroData.Data.cbFlag = 0xFE;
            }
            if (ck2.IsChecked == true)
            {
                MACRO_DATA.MacroData.Data.cbFlag = 0xFF;
            }
            if (ckRunCoun.IsChecked == true)
            {
                MACRO_DATA.MacroData.Data.cbFlag = Convert.ToByte(labRunCount.Text);
            }
            // With no key selected, nothing is sent to the device.
            if (Applybtn == null)
            {
                return;
            }
            byte keyIndex = Convert.ToByte(KeyFunctionList.ToList<RadioButton>().FindIndex(v => v == Applybtn));
            // The key is assigned index 0x98, the same value InitKeyFunction treats as a macro.
            // The local profile and highlight change only if the device accepts the macro, which
            // keeps the grid matching the device.
            if (Device_SDK.SetMacro(mDeviceCLS.DEVICE_ID, (byte)list_KeyModel.SelectedIndex, keyIndex, 0x98, MACRO_DATA))
            {
                Applybtn.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#99FDC415"));
                mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex = 0x98;
                MessageBox.Show("修改成功");
            }
            else
            {
                MessageBox.Show("修改失败");
            }
        }

        //初始化宏
        private void InitMacro()
        {
            // The list bound here is what ShowMacroList searches by name to select the key's
            // macro.
            macroSDK = new MacroSDK();
            lb_ApplyMacro.ItemsSource = macroSDK.Get_MACRO_DATA_EX_All();
        }
        /// <summary>
        /// Each panel is shown only when its config value is exactly "True". Any other value hides
        /// it with Hidden, which keeps its layout space. A device ID containing "pid_5036" hides
        /// LowTime_Flag whatever the config says.
        /// </summary>
        public void InitControl()
        {
            if (Config_Common.Get_KeyValue("FWProgram") == "True")
            {
                lbShow.Visibility = Visibility.Visible;
            }
            else
            {
                lbShow.Visibility = Visibility.Hidden;
            }
            if (Config_Common.Get_KeyValue("Macro_Flag") == "True")
            {
                lb_MacroItem.Visibility = Visibility.Visible;
            }
            else
            {
                lb_MacroItem.Visibility = Visibility.Hidden;
            }
            if (mDeviceCLS.DEVICE_ID.Contains("pid_5036"))
            {
                LowTime_Flag.Visibility = Visibility.Hidden;
            }
            else if (Config_Common.Get_KeyValue("LowTime_Flag") == "True")
            {
                LowTime_Flag.Visibility = Visibility.Visible;
            }
            else
            {
                LowTime_Flag.Visibility = Visibility.Hidden;
            }
            if (Config_Common.Get_KeyValue("DKS_Flag") == "True")
            {
                lb_DKS.Visibility = Visibility.Visible;
            }
            else
            {
                lb_DKS.Visibility = Visibility.Hidden;
            }
        }
        /// <summary>
        /// Runs when the control loads. It applies the config visibility and loads the macro list,
        /// hooks the DPI handler and copies the image in ii into a GDI+ bitmap kept in Map. Any
        /// exception from these steps is shown in a message box starting with "LoadMap:".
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
                // If ii.Source is not a BitmapSource, h is null and the next line throws, and the
                // catch below handles it.
                var h = ii.Source as BitmapSource;
                // The bitmap is created at the same pixel size, 32-bit premultiplied ARGB, and
                // locked for writing. CopyPixels with Int32Rect.Empty then copies the whole source
                // into Scan0, with a buffer of Height × Stride bytes.
                System.Drawing.Bitmap _bitmap = new System.Drawing.Bitmap(h.PixelWidth, h.PixelHeight, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
                System.Drawing.Imaging.BitmapData data = _bitmap.LockBits(new System.Drawing.Rectangle(System.Drawing.Point.Empty, _bitmap.Size), System.Drawing.Imaging.ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
                h.CopyPixels(System.Windows.Int32Rect.Empty, data.Scan0, data.Height * data.Stride, data.Stride);
                _bitmap.UnlockBits(data);
                // The previous bitmap is disposed before being replaced, so loading again does not
                // keep the old one alive.
                Map?.Dispose();
                Map = _bitmap;
            }
            catch (Exception ex)
            {
                MessageBox.Show("LoadMap:" + ex.ToString());
            }
        }

        /// <summary>
        /// Shared handler for the edit and delete buttons, where the button's Tag carries the
        /// profile name. Edit opens a modal rename dialog and then reselects the profile with the
        /// returned name. Delete removes the profile, but refuses if it is the one currently
        /// selected.
        /// </summary>
        void edit_Click(object sender, RoutedEventArgs e)
        {
            Button bt = sender as Button;
            if (bt.Name == "edit")
            {
                EditProfileName Dialog = new EditProfileName(comPofile, mDeviceCLS.DEVICE_ID, bt.Tag.ToString(), (ObservableCollection<ProfileName>)comPofile.ItemsSource);
                Dialog.Owner = Application.Current.MainWindow;
                Dialog.ShowDialog();
                // If no profile has the dialog's returned name, Find gives null and the selection
                // is cleared.
                ProfileName name = ((ObservableCollection<ProfileName>)comPofile.ItemsSource).ToList<ProfileName>().Find(v => v.Name == Dialog.GetProfile.Name.ToString());
                comPofile.SelectedItem = name;
            }
            else
            {
                ProfileName profileName = comPofile.SelectedItem as ProfileName;
                // Deletion goes ahead when the button's profile differs from the selected one.
                // Deleting the selected profile shows a message instead.
                if (profileName.Name != bt.Tag.ToString() || profileName.Name == null)
                {
                    ObservableCollection<ProfileName> list = (ObservableCollection<ProfileName>)comPofile.ItemsSource;
                    ProfileName profile = list.ToList<ProfileName>().Find(v => v.Name == bt.Tag.ToString());
                    // The entry is removed from the list only after the device deletes it.
                    if (Device_SDK.DeleteProfile(mDeviceCLS.DEVICE_ID, bt.Tag.ToString()))
                    {
                        list.Remove(profile);
                    }
                }
                else
                {
                    // The message text is looked up by its resource key.
                    MsgBox msgBox = new MsgBox(Internationalization.FindString("Utility.Profile.NoCanTitile"));
                    msgBox.ShowDialog();
                }

            }

        }

        /// <summary>
        /// Adds a profile using the first localized name, for numbers 1 to 100, that no entry's
        /// ConvertName uses, and the lowest Index from 0 to 99 not yet taken. If names 1 and 2
        /// exist, number 3 is used. If all 100 names are taken, nothing happens. If every index is
        /// taken, _Index stays 0.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            ObservableCollection<ProfileName> _ProfileList = (ObservableCollection<ProfileName>)comPofile.ItemsSource;
            for (int i = 1; i <= 100; i++)
            {
                // The localized pattern is formatted with i to produce the candidate name.
                string ProfileNameNew = string.Format(Internationalization.FindString("Utility.Profile.Profile"), i);
                if (!_ProfileList.ToList().Exists(v => v.ConvertName == ProfileNameNew))
                {
                    int _Index = 0;
                    for (int j = 0; j < 100; j++)
                    {
                        if (!_ProfileList.ToList().Exists(v => v.Index == j))
                        {
                            _Index = j;
                            break;
                        }
                    }
                    ProfileName _Profile = new ProfileName()
                    {
                        Index = _Index,
                        Name = ProfileNameNew,
                        ConvertName = ProfileNameNew,
                        Add = Visibility.Collapsed,
                        ShowTxt = Visibility.Visible,
                        Edit = Visibility.Visible,
                        Delete = Visibility.Visible
                    };

                    if (Device_SDK.AddProfile(mDeviceCLS.DEVICE_ID, _Profile.Name))
                    {
                        // The new entry goes before the last item, so the list must not be empty,
                        // and its final entry stays last.
                        _ProfileList.Insert(_ProfileList.Count - 1, _Profile);
                        comPofile.ItemsSource = _ProfileList;
                    }
                    else
                    {
                        MessageBox.Show("新增失败");
                    }
                    // The loop stops after the first free name whether or not the device accepted
                    // it, so a failure does not try the next name.
                    break;
                }
            }
        }
    }

}
