/*
 * Handles the device page's rapid-trigger, lighting, macro, reset and updater controls by sending
 * each setting to the device through Device_SDK. For key settings, the device is written first and
 * the cached profile in mPROFILE_TYPE is updated only when that call succeeds. The cache is
 * indexed by mPROFILE_TYPE.cbCurrentTriggerLayer, which ckLowTime_Click reads back from the
 * device. Lighting controls all end in LightSetting. radiosSpeed and radiosBrightness must be
 * filled by G_Loaded before the speed and brightness boxes do anything. Key labels (KeySettingList
 * tags) show the cached trigger values.
 */
using DeviceUI.Control;
using DeviceUI.Function;
using DeviceUI.SDK;
using MacroUI;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace DeviceUI
{
    public partial class DeviceSOCD_1K : UserControl, DeviceUILibrary.IDeviceAction
    {
        /// <summary>
        /// Pushes the make and break distance sliders to the device, for either the checked keys or
        /// every key, depending on ckSetting. It does nothing while ckSetting is null.
        /// </summary>
        private void cbMakeDistance_PreviewMouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            List<CheckBox> tempList = new List<CheckBox>();
            if (ckSetting != null)
            {
                if (ckSetting.IsChecked == true)
                {
                    // In per-key mode the write happens only while the make slider has focus, so a
                    // mouse-up that leaves focus elsewhere sends nothing.
                    if (cbMakeDistance.IsFocused)
                    {
                        // Each entry's cbIndex is the key's position in KeySettingList, which is
                        // also its index into KEY_MAGNETISMs. Only the first tempList.Count
                        // entries of the 68-entry array are filled, and that count is passed with
                        // the array. With keys 2 and 5 checked, entries 0 and 1 get cbIndex 2 and
                        // 5, and the count is 2.
                        tempList = KeySettingList.FindAll(v => v.IsChecked == true);
                        Device_SDK.RAPID_TRIGGER_TRANSLATE_INFO[] translateInfos = new Device_SDK.RAPID_TRIGGER_TRANSLATE_INFO[68];
                        for (int i = 0; i < tempList.Count; i++)
                        {
                            translateInfos[i].Data.cbMakeDistance = (byte)cbMakeDistance.Value;
                            translateInfos[i].Data.cbBreakDistance = (byte)cbBreakDistance.Value;
                            translateInfos[i].cbIndex = (byte)KeySettingList.FindIndex(v => v == tempList[i]);
                        }

                        if (Device_SDK.SetTRIGGER_TRANSLATE(mDeviceCLS.DEVICE_ID, translateInfos, (byte)tempList.Count, (bool)ckLowTime.IsChecked))
                        {
                            // Runs only when the device accepts the write. Each checked key's
                            // label tag and its cached make and break distances for the current
                            // trigger layer then take the slider values.
                            foreach (var item in tempList)
                            {
                                item.Tag = cbMakeDistance.Value.ToString();
                                var index = (byte)KeySettingList.FindIndex(v => v == item);
                                mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[index].cbMakeDistance = (byte)cbMakeDistance.Value;
                                mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[index].cbBreakDistance = (byte)cbBreakDistance.Value;
                            }
                        }
                    }
                }
                else
                {
                    // With per-key mode off, one call sets both distances for all keys. On success
                    // every cached key in the current layer and every label tag is updated to
                    // match.
                    if (Device_SDK.SetAllRapidTriggle(mDeviceCLS.DEVICE_ID, (byte)cbMakeDistance.Value, (byte)cbBreakDistance.Value, (Boolean)ckLowTime.IsChecked))
                    {
                        for (int i = 0; i < KeySettingList.Count; i++)
                        {
                            mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[i].cbMakeDistance = (byte)cbMakeDistance.Value;
                            mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[i].cbBreakDistance = (byte)cbBreakDistance.Value;
                            KeySettingList[i].Tag = cbMakeDistance.Value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Despite its name, this handler sends the position from cbRTKey as both make and break
        /// position. With ckSetting unchecked it writes one struct for all keys. Otherwise it
        /// writes one struct per checked key.
        /// </summary>
        private void cbBreakDistance_PreviewMouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            List<CheckBox> tempList = new List<CheckBox>();
            if (ckSetting.IsChecked == false)
            {

                DeviceApi_KeyCollaboration_Case.RapidTriggersStruct rapidTrigger = new DeviceApi_KeyCollaboration_Case.RapidTriggersStruct();
                // The global write uses index 0xff rather than a key index. Its trigger distance
                // is taken from key 0 of the cached layer.
                rapidTrigger.cbIndex = 0xff;
                rapidTrigger.Data.cbMakeDistance = (byte)cbMakeDistance.Value;
                rapidTrigger.Data.cbBreakDistance = (byte)cbBreakDistance.Value;
                rapidTrigger.Data.cbMakePos = (byte)cbRTKey.Value;
                rapidTrigger.Data.cbBreakPos = (byte)cbRTKey.Value;
                rapidTrigger.Data.cbTriggerDistance = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[0].cbTriggerDistance;
                // Bit 0 of cbFlag follows msRTSwitch (0x03 on, 0x02 off), the same bit
                // ckLowTime_Click reads back to set the switch.
                rapidTrigger.Data.cbFlag = (msRTSwitch.IsChecked == true ? (byte)0x03 : (byte)0x02);

                var structBytes = SDK.kmp_SDK.StructToBytes(rapidTrigger);

                // On success all keys' cached make and break positions and label tags take the
                // slider value, and ReleaseKeyRTValue runs. The early return happens whether or
                // not the device accepted the write.
                if (Device_SDK.DeviceApi_SetRapidTriggle(new StringBuilder(mDeviceCLS.DEVICE_ID), structBytes, structBytes.Length, ckLowTime.IsChecked == true))
                {
                    for (int i = 0; i < KeySettingList.Count; i++)
                    {
                        KeySettingList[i].Tag = cbRTKey.Value.ToString();
                        mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[i].cbBreakPos = (byte)cbRTKey.Value;
                        mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[i].cbMakePos = (byte)cbRTKey.Value;
                    }
                    ReleaseKeyRTValue(cbRTKey);
                }
                return;

            }
            // In per-key mode only the position comes from the slider. Make and break distances
            // and trigger distance are copied from each key's cached entry, so the distance
            // sliders are not sent here.
            tempList = KeySettingList.FindAll(v => v.IsChecked == true);
            DeviceApi_KeyCollaboration_Case.RapidTriggersStruct[] rapidTriggers = new DeviceApi_KeyCollaboration_Case.RapidTriggersStruct[tempList.Count];
            // Each struct takes structSize bytes of unmanaged layout and the buffer packs them back to
            // back, key i at offset i * structSize. With three checked keys and structSize of 8 the buffer is 24
            // bytes and the third key starts at 16.
            int structSize = Marshal.SizeOf(typeof(DeviceApi_KeyCollaboration_Case.RapidTriggersStruct));
            int Length = structSize * rapidTriggers.Length;
            byte[] byteArray = new byte[Length];
            // One unmanaged buffer of a single struct's size is reused for every key. Each struct
            // is marshalled into it and copied into byteArray at its own offset, and the buffer is
            // freed once after the loop.
            IntPtr ptrStruct = Marshal.AllocHGlobal(structSize);
            for (int i = 0; i < tempList.Count; i++)
            {
                rapidTriggers[i].cbIndex = (byte)KeySettingList.FindIndex(v => v == tempList[i]);
                rapidTriggers[i].Data.cbMakeDistance = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[rapidTriggers[i].cbIndex].cbMakeDistance;
                rapidTriggers[i].Data.cbBreakDistance = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[rapidTriggers[i].cbIndex].cbBreakDistance;
                rapidTriggers[i].Data.cbMakePos = (byte)cbRTKey.Value;
                rapidTriggers[i].Data.cbBreakPos = (byte)cbRTKey.Value;
                rapidTriggers[i].Data.cbTriggerDistance = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[rapidTriggers[i].cbIndex].cbTriggerDistance;
                rapidTriggers[i].Data.cbFlag = (msRTSwitch.IsChecked == true ? (byte)0x03 : (byte)0x02);
                Marshal.StructureToPtr(rapidTriggers[i], ptrStruct, false);
                Marshal.Copy(ptrStruct, byteArray, i * structSize, structSize);
            }
            Marshal.FreeHGlobal(ptrStruct);

            // A failed write shows an error message and leaves the cache and labels unchanged.
            if (Device_SDK.DeviceApi_SetRapidTriggle(new StringBuilder(mDeviceCLS.DEVICE_ID), byteArray, Length, ckLowTime.IsChecked == true) == false)
            {

                System.Windows.MessageBox.Show("RT设置失败");
            }
            else
            {
                // The cache and labels take the new positions only once the device accepts them.
                for (int i = 0; i < tempList.Count; i++)
                {
                    tempList[i].Tag = cbRTKey.Value.ToString();
                    mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[rapidTriggers[i].cbIndex].cbBreakPos = (byte)cbRTKey.Value;
                    mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[rapidTriggers[i].cbIndex].cbMakePos = (byte)cbRTKey.Value;
                }
            }
            // In per-key mode ReleaseKeyRTValue runs whether the write succeeded or failed.
            ReleaseKeyRTValue(cbRTKey);
        }




        /// <summary>
        /// Closing the effect list applies the lighting only when an effect is selected.
        /// </summary>
        private void comLightEff_DropDownClosed(object sender, EventArgs e)
        {
            if (comLightEff.SelectedIndex >= 0)
            {
                LightSetting();
            }
        }

        /// <summary>
        /// The light switch, speed slider, brightness slider and colour thumb each apply the
        /// lighting with their current values when used.
        /// </summary>
        private void ckSwitchLight_Click(object sender, RoutedEventArgs e)
        {
            LightSetting();

        }

        private void sldLightSpeed_PreviewMouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            LightSetting();
        }

        private void sldLightBrighines_PreviewMouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            LightSetting();
        }

        private void thumb1_PreviewMouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            LightSetting();

        }

        /// <summary>
        /// Moves the colour thumb to the click point and takes the colour under it from the Map
        /// bitmap. Left and top are clamped to at least -7 and at most the map's size minus half
        /// the thumb. The pixel is read 7 pixels further in. For a thumb 14 wide and a click at x =
        /// 3, left is max(-7, min(-4, …)) = -4 and the pixel column is 3.
        /// </summary>
        private void ii_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            var m = e.GetPosition(ii);
            double x = m.X;
            double y = m.Y;
            double left = Math.Max(-7, Math.Min(x - thumb1.Width / 2, Map.Width - thumb1.Width / 2));
            // The lower clamp uses half the thumb's width and the upper clamp half its height.
            double top = Math.Max(-7, Math.Min(y - thumb1.Width / 2, Map.Height - thumb1.Height / 2));
            System.Drawing.Color c = Map.GetPixel((int)left + 7, (int)top + 7);
            settingColorBar(System.Windows.Media.Color.FromArgb(c.A, c.R, c.G, c.B));
            SetRGBText(c.R, c.G, c.B, true, false);
            Canvas.SetLeft(thumb1, left);
            Canvas.SetTop(thumb1, top);
            // The brightness thumb is reset so it is centred on the left edge of its track.
            Canvas.SetLeft(BrightnessThumb, -(BrightnessThumb.Width / 2));
        }


        /// <summary>
        /// Stores the level in the profile and in btnBrightness.Tag. It then checks every
        /// brightness box whose tag is at or below the level, so boxes fill from the lowest up.
        /// With tags 1 to 5 and level 3, boxes 1, 2 and 3 are checked.
        /// </summary>
        public void settingLightBrightness(byte lv)
        {
            mPROFILE_TYPE.LightInfo.cbLightBrightness = lv;
            btnBrightness.Tag = lv;
            if (radiosBrightness.Count > 0)
            {
                foreach (CheckBox item in radiosBrightness)
                {
                    if (Convert.ToInt16(item.Tag) <= lv)
                    {
                        item.IsChecked = true;
                    }
                    else
                    {
                        item.IsChecked = false;
                    }
                }
            }
        }
        /// <summary>
        /// Speed boxes fill the other way from brightness: a box is checked when its tag is at or
        /// above the level. With tags 1 to 5 and level 3, boxes 3, 4 and 5 are checked. The level
        /// is kept in the profile and btnSpeed.Tag.
        /// </summary>
        public void settingLightSpeed(byte lv)
        {
            mPROFILE_TYPE.LightInfo.cbLightSpeed = lv;
            btnSpeed.Tag = lv;
            if (radiosSpeed.Count > 0)
            {
                foreach (CheckBox item in radiosSpeed)
                {
                    if (Convert.ToInt16(item.Tag) >= lv)
                    {
                        item.IsChecked = true;
                    }
                    else
                    {
                        item.IsChecked = false;
                    }
                }
            }
        }


        /// <summary>
        /// The grid named "g" holds the speed boxes, and any other grid holds the brightness boxes.
        /// The list is cleared and each box's handler removed first, so a repeated Loaded does not
        /// add boxes or handlers twice.
        /// </summary>
        private void G_Loaded(object sender, RoutedEventArgs e)
        {
            if ((sender as Grid).Name == "g")
            {
                radiosSpeed.Clear();
                foreach (var item in (sender as Grid).Children)
                {
                    if (item is CheckBox)
                    {
                        CheckBox levelBox = item as CheckBox;
                        levelBox.Click -= SpeedBox_Click;
                        levelBox.Click += SpeedBox_Click;
                        radiosSpeed.Add(levelBox);
                    }
                }
            }
            else
            {
                radiosBrightness.Clear();
                foreach (var item in (sender as Grid).Children)
                {
                    if (item is CheckBox)
                    {
                        CheckBox levelBox = item as CheckBox;
                        levelBox.Click -= BrightnessBox_Click;
                        levelBox.Click += BrightnessBox_Click;
                        radiosBrightness.Add(levelBox);
                    }
                }
            }

            // Reapplies the cached levels after each grid loads. Whichever grid loads second
            // therefore sees both lists filled.
            InitLightSpeedBright(mPROFILE_TYPE.LightInfo.cbLightSpeed, mPROFILE_TYPE.LightInfo.cbLightBrightness);
        }

        /// <summary>
        /// Clearing every box first and then checking those with tags at or above the clicked tag
        /// makes the clicked box the lower bound of the checked run. The level is stored in
        /// btnSpeed.Tag before LightSetting runs.
        /// </summary>
        private void SpeedBox_Click(object sender, RoutedEventArgs e)
        {
            int it = Convert.ToInt16((sender as CheckBox).Tag);
            btnSpeed.Tag = it;
            for (int i = 0; i < radiosSpeed.Count; i++)
            {
                radiosSpeed[i].IsChecked = false;
            }
            for (int i = 0; i < radiosSpeed.Count; i++)
            {
                int j = Convert.ToInt16(radiosSpeed[i].Tag);
                if (it <= j)
                {
                    radiosSpeed[i].IsChecked = true;
                }
            }
            LightSetting();
        }
        /// <summary>
        /// Mirrors SpeedBox_Click for brightness, but checks boxes whose tags are at or below the
        /// clicked tag.
        /// </summary>
        private void BrightnessBox_Click(object sender, RoutedEventArgs e)
        {
            int it = Convert.ToInt16((sender as CheckBox).Tag);
            btnBrightness.Tag = it;
            for (int i = 0; i < radiosBrightness.Count; i++)
            {
                radiosBrightness[i].IsChecked = false;
            }
            for (int i = 0; i < radiosBrightness.Count; i++)
            {
                int j = Convert.ToInt16(radiosBrightness[i].Tag);
                if (it >= j)
                {
                    radiosBrightness[i].IsChecked = true;
                }
            }
            LightSetting();
        }

        /// <summary>
        /// Applies the same fill rules as settingLightSpeed and settingLightBrightness without
        /// writing the profile. It parses box tags as bytes, so each tag must fit in 0 to 255.
        /// </summary>
        public void InitLightSpeedBright(byte speed, byte bright)
        {
            for (int i = 0; i < radiosSpeed.Count; i++)
            {
                radiosSpeed[i].IsChecked = false;
            }
            for (int i = 0; i < radiosBrightness.Count; i++)
            {
                radiosBrightness[i].IsChecked = false;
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

        /// <summary>
        /// The selected item's tag picks the layout. Tag "0" shows speed only, with wide buttons
        /// and no RGB panel. Tag "1" shows speed and RGB with narrow buttons. Tag "2" hides speed
        /// and shows RGB. The speed label follows btnSpeed's visibility.
        /// </summary>
        private void comLightEff_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            if (comLightEff.SelectedIndex >= 0)
            {
                if ((comLightEff.SelectedItem as ListBoxItem).Tag.ToString() == "0")
                {
                    btnSpeed.Visibility = Visibility.Visible;
                    SpRGB.Visibility = Visibility.Hidden;
                    btnSpeed.Width = 400;
                    btnBrightness.Width = 400;
                }
                if ((comLightEff.SelectedItem as ListBoxItem).Tag.ToString() == "1")
                {
                    btnSpeed.Visibility = Visibility.Visible;
                    btnSpeed.Width = 120;
                    btnBrightness.Width = 120;
                    SpRGB.Visibility = Visibility.Visible;
                    InitColorRGBText();
                }
                if ((comLightEff.SelectedItem as ListBoxItem).Tag.ToString() == "2")
                {
                    btnSpeed.Visibility = Visibility.Hidden;
                    btnSpeed.Width = 120;
                    btnBrightness.Width = 120;
                    SpRGB.Visibility = Visibility.Visible;
                    InitColorRGBText();
                }

                tbl_Speed.Visibility = btnSpeed.Visibility;
            }
            // The lighting is sent only when the mouse is over the list, so a selection made from
            // code just changes the layout.
            if (comLightEff.IsMouseOver)
                LightSetting();
        }

        /// <summary>
        /// Fills the RGB text from the background colour of the checked colour label. It expects
        /// one checked label whose background is a SolidColorBrush.
        /// </summary>
        private void InitColorRGBText()
        {
            var currentRadio = LabelsList.ToList().Find(v => v.IsChecked == true);
            var currentColor = (currentRadio.Background as System.Windows.Media.SolidColorBrush).Color;

            SetRGBText(currentColor.R, currentColor.G, currentColor.B, false, true);
        }

        /// <summary>
        /// Writes the selected macro to the key held in Applybtn, found by its index in
        /// KeyFunctionList, on the layer chosen in list_KeyModel. Nothing happens without a button,
        /// keys or a selected macro.
        /// </summary>
        private void lb_ApplyMacro_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (Applybtn != null)
            {
                if (KeyFunctionList.Count > 0)
                {
                    byte btnid = Convert.ToByte(KeyFunctionList.ToList().FindIndex(v => v == Applybtn));
                    if (lb_ApplyMacro.SelectedIndex >= 0)
                    {
                        MacroData NowMacroData = (lb_ApplyMacro.SelectedItem as MacroData);
                        string selectedMacroId = NowMacroData.ID.ToString();
                        MacroAPI.MACRO_DATA_EX targetMacroD = macroSDK.Get_MACRO_DATA_EX(selectedMacroId);
                        // If the key's cached function index is already 0x98, the macro on the
                        // device is read back and rewritten only when CheckMacro finds a
                        // difference. Otherwise the write happens straight away.
                        if (mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[btnid].cbFunctionIndex == 0x98)
                        {
                            MacroAPI.MACRO_DATA_EX deviceMacroD = Device_SDK.GetKeyFunction(mDeviceCLS.DEVICE_ID, list_KeyModel.SelectedIndex, btnid, mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[btnid].cbFunctionIndex);
                            if (CheckMacro(deviceMacroD, targetMacroD))
                            {
                                // After a successful write the macro option is selected, the
                                // button is highlighted and given the macro name as tooltip, the
                                // cached function index becomes 0x98, and the macro's steps are
                                // shown.
                                if (Device_SDK.SetMacro(mDeviceCLS.DEVICE_ID, list_KeyModel.SelectedIndex, btnid, 0x98, targetMacroD))
                                {
                                    rbMacro.IsChecked = true;
                                    unCheck(rbMacro);
                                    Applybtn.Background = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#99FDC415"));
                                    Applybtn.ToolTip = NowMacroData.Name;
                                    mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[btnid].cbFunctionIndex = 0x98;
                                    ShowMacroList(targetMacroD);
                                }
                            }

                        }
                        else
                        {
                            if (Device_SDK.SetMacro(mDeviceCLS.DEVICE_ID, list_KeyModel.SelectedIndex, btnid, 0x98, targetMacroD))
                            {
                                rbMacro.IsChecked = true;
                                unCheck(rbMacro);
                                Applybtn.Background = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#99FDC415"));
                                Applybtn.ToolTip = NowMacroData.Name;
                                mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[btnid].cbFunctionIndex = 0x98;
                                ShowMacroList(targetMacroD);
                            }
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Returns false only when size, name bytes, macro ID, flag and key table all match, and
        /// true when any of them differs. Callers use true to mean the device needs the macro
        /// written.
        /// </summary>
        public bool CheckMacro(MacroAPI.MACRO_DATA_EX localMacro, MacroAPI.MACRO_DATA_EX DeviceMacro)
        {
            Boolean result = true;
            if (localMacro.MacroData.Head.wSize == DeviceMacro.MacroData.Head.wSize && localMacro.MacroData.Head.chName.SequenceEqual(DeviceMacro.MacroData.Head.chName) && localMacro.Head.szMacroID.SequenceEqual(DeviceMacro.Head.szMacroID) &&
                localMacro.MacroData.Data.cbFlag == DeviceMacro.MacroData.Data.cbFlag && localMacro.MacroData.Data.KeyTable.SequenceEqual(DeviceMacro.MacroData.Data.KeyTable))
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// After the device restores the lighting area it pauses half a second on the UI thread
        /// before reloading the profile and the lighting controls.
        /// </summary>
        private void btnLightReset_Click(object sender, RoutedEventArgs e)
        {
            if (Device_SDK.All_RestoreFactory(mDeviceCLS.DEVICE_ID, Device_SDK.AREA_LIGHT))
            {
                Thread.Sleep(500);
                SwitchProfile();
                InitLight();
            }
        }

        /// <summary>
        /// After the key area is restored, the profile is reloaded and the layout for the selected
        /// layer is rebuilt. Index 0 uses Normal_Layout and any other index uses FN_Layout. Key
        /// functions and the function controls are then reset.
        /// </summary>
        private void btnDIYReset_Click(object sender, RoutedEventArgs e)
        {
            if (Device_SDK.All_RestoreFactory(mDeviceCLS.DEVICE_ID, Device_SDK.AREA_KEYS))
            {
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
                ResetBtnControl();
            }
        }

        /// <summary>
        /// Clears the macro selection, selects the key-reset option and sets the function list to
        /// entry 4.
        /// </summary>
        public void ResetBtnControl()
        {
            lb_ApplyMacro.SelectedIndex = -1;
            rbMacro.IsChecked = false;
            rbKeyReset.IsChecked = true;
            unCheck(rbKeyReset);
            list_Functon.SelectedIndex = 4;
        }

        /// <summary>
        /// Starts DeviceUpdate.exe with the device name (quoted when it contains a space), the
        /// device path with NULs removed, and the host executable path. Since wired is false, extra
        /// is always "wireless". OnExit runs before the updater starts, and any exception shows an
        /// error message.
        /// </summary>
        private void lbShow_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                bool wired = false;
                string devicename = mDeviceCLS.DEVICE_NAME;
                string devicePath = mDeviceCLS.DEVICE_ID.Replace("\0", "");
                if (devicename.Contains(" "))
                {
                    devicename = '\"' + devicename + '\"';
                }
                string fileName = AppDomain.CurrentDomain.BaseDirectory + @"Tools\DeviceUpdate.exe";

                string commonDocPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                // The first choice is the updater under the common application data folder. It is
                // used when that file exists.
                fileName = string.Format(@"{0}\\Fabrikam\\GamingUtility\\{1}", commonDocPath, @"Tools\DeviceUpdate.exe");
                string curPath = '\"' + System.Windows.Forms.Application.ExecutablePath.Replace("FABRIKAM.exe", "GamingUtility.exe");
                string param = string.Format("device={0} device_path={1} extra={2} time={3} pair={4} RunPath={5}", devicename, devicePath, wired ? "wired" : "wireless", MyXml.int_elapsed_time, "1", curPath);
                if (File.Exists(fileName))
                {
                    Process p = new Process();
                    ProcessStartInfo psi = new ProcessStartInfo(fileName, param);
                    p.StartInfo = psi;
                    p.StartInfo.UseShellExecute = true;
                    p.StartInfo.WorkingDirectory = Path.GetDirectoryName(fileName);
                    OnExit();
                    p.Start();
                    p.Dispose();
                }
                else
                {
                    string programData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                    // Falls back to the updater in the host's own Tools folder.
                    fileName = AppDomain.CurrentDomain.BaseDirectory + @"Tools\DeviceUpdate.exe";

                    Process p = new Process();
                    ProcessStartInfo psi = new ProcessStartInfo(fileName, param);
                    p.StartInfo = psi;
                    p.StartInfo.UseShellExecute = true;
                    p.StartInfo.WorkingDirectory = Path.GetDirectoryName(fileName);
                    OnExit();
                    p.Start();
                    p.Dispose();
                }
            }
            catch (Exception)
            {
                System.Windows.MessageBox.Show("调用DeviceUpdate.exe失败");

            }

        }

        /// <summary>
        /// Marks every key as handled so the keyboard cannot change the profile box.
        /// </summary>
        private void comPofile_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Opens the key picker and stores the chosen key code in the button's Tag. The button's
        /// text shows the key name, or is cleared when the code is 0. A cancelled dialog leaves the
        /// button unchanged.
        /// </summary>
        private void btnDKS1_Click(object sender, RoutedEventArgs e)
        {
            SelectKeyBoard skb = new SelectKeyBoard();
            if (skb.ShowDialog() == true)
            {
                (sender as Button).Tag = skb.KeyCode;
                if (skb.KeyCode != 0)
                {
                    (sender as Button).Content = skb.KeyStr;
                    return;
                }
                (sender as Button).Content = string.Empty;
            }
        }

        /// <summary>
        /// Switches low-latency mode on the device and sets all three sliders to step by 4 when it
        /// is on and by 1 when it is off.
        /// </summary>
        private void ckLowTime_Click(object sender, RoutedEventArgs e)
        {


            if (ckLowTime.IsChecked == true)
            {
                Device_SDK.SetLowLatency(mDeviceCLS.DEVICE_ID, 1);
                cbMakeDistance.TickFrequency = 4;
                cbBreakDistance.TickFrequency = 4;
                cbRTKey.TickFrequency = 4;

                cbBreakDistance.LargeChange = 4;
                cbMakeDistance.LargeChange = 4;
                cbRTKey.LargeChange = 4;
                cbBreakDistance.SmallChange = 4;
                cbMakeDistance.SmallChange = 4;
                cbRTKey.SmallChange = 4;
            }
            else
            {
                Device_SDK.SetLowLatency(mDeviceCLS.DEVICE_ID, 0);
                cbMakeDistance.TickFrequency = 1;
                cbBreakDistance.TickFrequency = 1;
                cbRTKey.TickFrequency = 1;

                cbBreakDistance.LargeChange = 1;
                cbMakeDistance.LargeChange = 1;
                cbRTKey.LargeChange = 1;
                cbBreakDistance.SmallChange = 1;
                cbMakeDistance.SmallChange = 1;
                cbRTKey.SmallChange = 1;

            }

            // The trigger layer is read back from the device after the switch, so every later
            // cache access uses the layer the device reports.
            mPROFILE_TYPE.cbCurrentTriggerLayer = Device_SDK.GetLowLatency(mDeviceCLS.DEVICE_ID);

            // The sliders and RT switch show the first checked key's cached values, or key 0's
            // when none is checked. The switch is on when bit 0 of that key's cbFlag is set.
            var currentIndex = KeySettingList.FindIndex(v => v.IsChecked == true);
            currentIndex = currentIndex == -1 ? 0 : currentIndex;
            cbRTKey.Value = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[currentIndex].cbMakePos;
            cbBreakDistance.Value = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[currentIndex].cbBreakDistance;
            cbMakeDistance.Value = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[currentIndex].cbMakeDistance;
            if (kmp_SDK.getIntegerSomeBit(mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[currentIndex].cbFlag, 0) == 0x01)
            {
                msRTSwitch.IsChecked = true;
            }
            else
            {
                msRTSwitch.IsChecked = false;
            }

            // In per-key mode with no key checked, the method returns here. The distance sliders'
            // enabled state and the key labels are then left unchanged.
            if (ckSetting.IsChecked == true)
            {
                if (KeySettingList.Exists(v => v.IsChecked == true) == false)
                {
                    return;
                }
            }

            // The distance sliders are usable only while the RT switch is on.
            cbBreakDistance.IsEnabled = (bool)msRTSwitch.IsChecked;
            cbMakeDistance.IsEnabled = (bool)msRTSwitch.IsChecked;



            ShowTriggersValue();
        }

        /// <summary>
        /// Rewrites every key label from the current layer's cache. With the RT switch on it shows
        /// position, make and break distance at size 8, for example "20 3 5". Otherwise it shows
        /// only the position at size 9.5. It assumes KEY_MAGNETISMs has at least as many entries as
        /// KeySettingList.
        /// </summary>
        private void ShowTriggersValue()
        {
            DeviceApi_KeyCollaboration_Case.KEY_MAGNETISM_RT4_INFO[] rapidTriggers = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs;
            for (int i = 0; i < KeySettingList.Count; i++)
            {
                if (msRTSwitch.IsChecked == true)
                {
                    KeySettingList[i].Tag = rapidTriggers[i].cbMakePos.ToString() + " " + rapidTriggers[i].cbMakeDistance.ToString() + " " + rapidTriggers[i].cbBreakDistance.ToString();
                    KeySettingList[i].FontSize = 8;
                }
                else
                {
                    KeySettingList[i].Tag = rapidTriggers[i].cbMakePos.ToString();
                    KeySettingList[i].FontSize = 9.5;
                }

            }
        }
    }
}
