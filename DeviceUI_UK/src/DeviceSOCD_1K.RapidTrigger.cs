/*
 * Lets the user set up a magnetic-key device from this control: the per-key DKS slots,
 * rapid-trigger distances and positions, and the normal or FN key layer. The DKS handlers read
 * four `dks` editors and four slot buttons, whose `Tag` holds a function index. They send one
 * `KEY_MAGNETISM_INFO` through `Device_SDK.SetDKS` for the key `Applybtn`. The rapid-trigger
 * handlers take each key's record from the current trigger layer of
 * `mPROFILE_TYPE._RapidTriggersTableData`, change the fields being set, and send the records
 * through `DeviceApi_SetRapidTriggle`. The profile and the key labels (`Tag` on the
 * `KeySettingList` checkboxes) are updated only after a successful write. `ckSetting` picks
 * whether a write goes to the checked keys only or to every key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DeviceUI.SDK;
using DeviceUILibrary;
using static DeviceUI.SDK.DeviceApi_KeyCollaboration_Case;

namespace DeviceUI
{
    public partial class DeviceSOCD_1K : UserControl, IDeviceAction
    {
        /// <summary>
        /// Resets one of the four DKS slots, chosen by the clicked button's Tag "0" to "3".
        /// Clearing the slot button's Tag matters because btnDKS_Save_Click only fills a slot whose
        /// button Tag is not null. A reset slot is therefore sent with its key entry left at its
        /// default.
        /// </summary>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            // Throws if the sender is not a Button or its Tag is null. Any Tag other than "0" to
            // "3" does nothing.
            switch ((sender as Button).Tag.ToString())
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
                default:
                    break;
            }

        }
        /// <summary>
        /// With no key chosen as Applybtn, nothing is computed or sent.
        /// </summary>
        private void btnDKS_Save_Click(object sender, RoutedEventArgs e)
        {
            if (Applybtn != null)
            {
                // calcValue runs on every editor before anything is read, so each dks.value
                // reflects the editor's current state when it is copied into wStatus.
                dks1.calcValue();
                dks2.calcValue();
                dks3.calcValue();
                dks4.calcValue();

                Device_SDK.KEY_MAGNETISM_INFO DKS = new Device_SDK.KEY_MAGNETISM_INFO();
                DKS.cbDKSMode = 3;

                // Both arrays hold four entries, one per DKS slot. The trigger positions are fixed
                // per slot and do not come from the editors.
                DKS.Full.cbTriggerPosition = new byte[4];
                DKS.Full.Key = new Device_SDK.KEY_BUTTON_FUNCTION_INFO[4];
                DKS.Full.cbTriggerPosition[0] = 20;
                DKS.Full.cbTriggerPosition[1] = 36;
                DKS.Full.cbTriggerPosition[2] = 36;
                DKS.Full.cbTriggerPosition[3] = 20;

                // A slot is written only when a function was assigned to its button.
                // Convert.ToByte parses the Tag text and throws on anything that is not a number
                // from 0 to 255.
                if (btnDKS1.Tag != null)
                {
                    DKS.Full.Key[0].wStatus = dks1.value;

                    DKS.Full.Key[0].FunData.cbFunctionIndex = Convert.ToByte(btnDKS1.Tag.ToString());
                    DKS.Full.Key[0].FunData.cbFunctionParam = 0;
                }
                if (btnDKS2.Tag != null)
                {
                    DKS.Full.Key[1].wStatus = dks2.value;

                    DKS.Full.Key[1].FunData.cbFunctionIndex = Convert.ToByte(btnDKS2.Tag.ToString());
                    DKS.Full.Key[1].FunData.cbFunctionParam = 0;
                }
                if (btnDKS3.Tag != null)
                {
                    DKS.Full.Key[2].wStatus = dks3.value;

                    DKS.Full.Key[2].FunData.cbFunctionIndex = Convert.ToByte(btnDKS3.Tag.ToString());
                    DKS.Full.Key[2].FunData.cbFunctionParam = 0;
                }
                if (btnDKS4.Tag != null)
                {
                    DKS.Full.Key[3].wStatus = dks4.value;

                    DKS.Full.Key[3].FunData.cbFunctionIndex = Convert.ToByte(btnDKS4.Tag.ToString());
                    DKS.Full.Key[3].FunData.cbFunctionParam = 0;
                }
                // Applybtn's position in KeyFunctionList is the key index sent to the device, so
                // Applybtn must be in that list. Otherwise FindIndex gives -1 and Convert.ToByte
                // throws. The boolean result of SetDKS becomes the checked state of rbDKS, which
                // the next step tests.
                rbDKS.IsChecked = Device_SDK.SetDKS(DKS, list_KeyModel.SelectedIndex, mDeviceCLS.DEVICE_ID, Convert.ToByte(KeyFunctionList.ToList().FindIndex(v => v == Applybtn)), 0xDA);

                if (rbDKS.IsChecked==true)
                {
                    // On success the key is marked on screen with a background and the tooltip
                    // "DKS". Function code 0xDA is stored in the profile's key table for the
                    // selected layer, so the profile matches what was sent to the device.
                    KeyFunctionList[KeyFunctionList.ToList().FindIndex(v=> v == Applybtn)].Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#99FDC415"));
                    KeyFunctionList[KeyFunctionList.ToList().FindIndex(v => v == Applybtn)].ToolTip = "DKS";
                    mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[KeyFunctionList.ToList().FindIndex(v => v == Applybtn)].cbFunctionIndex = 0xDA;
                    this.unCheck(rbDKS);
                }

            }
        }


        /// <summary>
        /// Low-time mode moves all three sliders to steps of 4 with a range of 4 to 40. Raising
        /// Minimum makes the WPF Slider coerce a smaller Value upward, so a value of 1 becomes 4.
        /// </summary>
        private void ckLowTime_Checked(object sender, RoutedEventArgs e)
        {
            cbMakeDistance.TickFrequency = 4;
            cbBreakDistance.TickFrequency = 4;
            cbRTKey.TickFrequency = 4;

            cbMakeDistance.Minimum = 4;
            cbMakeDistance.Maximum = 40;

            cbBreakDistance.Minimum = 4;
            cbBreakDistance.Maximum = 40;

            cbRTKey.Minimum = 4;
            cbRTKey.Maximum = 40;


            cbMakeDistance.UpdateLayout();
            cbBreakDistance.UpdateLayout();
            cbRTKey.UpdateLayout();
        }

        /// <summary>
        /// Leaving low-time mode restores steps of 1 and a range of 1 to 40. Values already on the
        /// sliders stay, since they are still in range.
        /// </summary>
        private void ckLowTime_Unchecked(object sender, RoutedEventArgs e)
        {
            cbMakeDistance.TickFrequency = 1;
            cbBreakDistance.TickFrequency = 1;
            cbRTKey.TickFrequency = 1;

            cbMakeDistance.Minimum = 1;
            cbMakeDistance.Maximum = 40;

            cbBreakDistance.Minimum = 1;
            cbBreakDistance.Maximum = 40;

            cbRTKey.Minimum = 1;
            cbRTKey.Maximum = 40;


            cbMakeDistance.UpdateLayout();
            cbBreakDistance.UpdateLayout();
            cbRTKey.UpdateLayout();
        }

        private void list_KeyModel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A null Key_1 means the named controls are not yet set up, since SelectionChanged can
            // fire while the XAML loads. The handler then does nothing.
            if (Key_1 != null)
            {
                // The position of the checked key is saved before the key list is rebuilt, so the
                // key at the same position is reselected in the new layer. With no checked key
                // this is -1, and SwitchBtn ignores it.
                int i = KeyFunctionList.ToList().FindIndex(v => v.IsChecked == true) ;

                // Index 0 shows the normal key panel and 1 shows the FN panel, each rebuilding
                // KeyFunctionList from its own panel. Any other index leaves the panels and the
                // list unchanged.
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

                // DKS slot assignments are not carried across a layer change. Every slot button
                // and editor is cleared.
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

                // This order is needed: the profile and key functions are loaded for the new layer
                // before SwitchBtn reselects a key from the rebuilt KeyFunctionList.
                SwitchProfile();
                InitKeyFunction();
                SwitchBtn(i);

            }
        }
        /// <summary>
        /// Out-of-range indexes, including -1, are ignored. RadioButton_Click is called directly,
        /// with a null event argument, because setting IsChecked in code does not raise Click.
        /// </summary>
        public void SwitchBtn(int i)
        {
            if (i >= 0 && i < KeyFunctionList.Count)
            {
                KeyFunctionList[i].IsChecked = true;
                RadioButton_Click(KeyFunctionList[i], null);
            }
        }
        /// <summary>
        /// KeyFunctionList is rebuilt in the panel's child order, skipping children that are not
        /// RadioButtons. A key's position in this list is the index used by SetDKS and by the
        /// profile key table.
        /// </summary>
        public void Normal_Layout()
        {
            KeyFunctionList.Clear();
            foreach (var i in rabKeyPanel.Children)
                if (i is RadioButton)
                    KeyFunctionList.Add(i as RadioButton);
        }
        public void FN_Layout()
        {
            KeyFunctionList.Clear();
            foreach (var i in rabKey_FN.Children)
                if (i is RadioButton)
                    KeyFunctionList.Add(i as RadioButton);


        }
        private void list_Functon_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            DKSEnabled();
        }

        /// <summary>
        /// Game preset: sets make and break distance to 4 on the sliders, then writes those slider
        /// values to every key at once. The profile and labels change only if SetAllRapidTriggle
        /// succeeds. The sliders keep the preset either way.
        /// </summary>
        private void btnKeyGame_Click(object sender, RoutedEventArgs e)
        {
            cbMakeDistance.Value = 4;
            cbBreakDistance.Value = 4;
            if (Device_SDK.SetAllRapidTriggle(mDeviceCLS.DEVICE_ID, (byte)cbMakeDistance.Value, (byte)cbBreakDistance.Value, (bool)ckLowTime.IsChecked))
            {
                for (int i = 0; i < KeySettingList.Count; i++)
                {
                    // This loop assumes KEY_MAGNETISMs has at least as many entries as
                    // KeySettingList has keys. Each key's label becomes the bare make distance.
                    mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[i].cbMakeDistance = (byte)cbMakeDistance.Value;
                    mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[i].cbBreakDistance = (byte)cbBreakDistance.Value;

                    KeySettingList[i].Tag = cbMakeDistance.Value;
                }
            }
        }

        /// <summary>
        /// Office preset: the same as the game preset but with 16 for both distances.
        /// </summary>
        private void btnKeyOffice_Click(object sender, RoutedEventArgs e)
        {
            cbMakeDistance.Value = 16;
            cbBreakDistance.Value = 16;
            if (Device_SDK.SetAllRapidTriggle(mDeviceCLS.DEVICE_ID, (byte)cbMakeDistance.Value, (byte)cbBreakDistance.Value, (bool)ckLowTime.IsChecked))
            {
                for (int i = 0; i < KeySettingList.Count; i++)
                {
                    mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[i].cbMakeDistance = (byte)cbMakeDistance.Value;
                    mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[i].cbBreakDistance = (byte)cbBreakDistance.Value;

                    KeySettingList[i].Tag = cbMakeDistance.Value;
                }
            }
        }

        /// <summary>
        /// Hovering refreshes the shown values only in all-keys mode, when ckSetting is unchecked.
        /// </summary>
        private void cbMakeDistance_MouseEnter_1(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (ckSetting.IsChecked == false)
            {
                ShowRTValue();
            }
        }

        private void cbBreakDistance_MouseEnter_1(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (ckSetting.IsChecked == false)
            {
                ShowRTValue();
            }

        }

        /// <summary>
        /// On release, per-key mode sends only the new make distance to the checked keys. All-keys
        /// mode sends every slider value to all keys. The labels are then refreshed from the
        /// profile.
        /// </summary>
        private void cbMakeDistance_PreviewMouseUp_1(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (ckSetting.IsChecked == true)
                SettingKeyRTcbMakeDistance((byte)cbMakeDistance.Value);
            else
            {
                SettingKeyRTAllPos();
            }
            ReleaseKeyRTValue(cbMakeDistance);

        }

        /// <summary>
        /// Mirrors the make-distance handler for the break-distance slider.
        /// </summary>
        private void cbBreakDistance_PreviewMouseUp_1(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (ckSetting.IsChecked == true)
                SettingKeyRTcbBreakDistance((byte)cbBreakDistance.Value);
            else
                SettingKeyRTAllPos();
            ReleaseKeyRTValue(cbBreakDistance);
        }

        /// <summary>
        /// Turns rapid trigger on or off for the checked keys in per-key mode, or for every key
        /// otherwise. Each key's stored settings are sent unchanged apart from the flag.
        /// </summary>
        private void msRTSwitch_Click(object sender, RoutedEventArgs e)
        {

            List<System.Windows.Controls.CheckBox> tempList;
            if (ckSetting.IsChecked == true)
            {
                tempList = KeySettingList.FindAll(v => v.IsChecked == true);
            }
            else
            {
                tempList = KeySettingList;
            }


            // The records are packed back to back in data, record i at byte offset i * count. For
            // example, with a 10-byte record, three keys give a 30-byte buffer and the third
            // record starts at byte 20.
            RapidTriggersStruct[] arr = new RapidTriggersStruct[tempList.Count];
            int count = Marshal.SizeOf(typeof(RapidTriggersStruct));
            // 2. 创建字节数组并复制数据
            int totalSize = count * arr.Length;
            byte[] data = new byte[totalSize];

            // 分配非托管内存用于单个结构体转换
            IntPtr ptr = Marshal.AllocHGlobal(count);

            for (int i = 0; i < tempList.Count; i++)
            {
                // Flag 3 sends rapid trigger on and 2 sends it off. The same flag is written back
                // into the profile below once the device accepts the write.
                arr[i].Data.cbFlag = msRTSwitch.IsChecked == true ? (byte)3 : (byte)2;
                // cbIndex is the key's position in the full KeySettingList, not in tempList. It is
                // used both as the key index sent to the device and as the index into the
                // profile's key records.
                arr[i].cbIndex = (byte)KeySettingList.FindIndex(v => v == tempList[i]);
                arr[i].Data.cbMakeDistance = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[arr[i].cbIndex].cbMakeDistance;
                arr[i].Data.cbBreakDistance = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[arr[i].cbIndex].cbBreakDistance;
                arr[i].Data.cbBreakPos = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[arr[i].cbIndex].cbBreakPos;
                arr[i].Data.cbMakePos = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[arr[i].cbIndex].cbMakePos;
                arr[i].Data.cbTriggerDistance = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[arr[i].cbIndex].cbTriggerDistance;
                arr[i].Data.wDeadZone = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[arr[i].cbIndex].wDeadZone;

                // 转换结构体为字节数组
                Marshal.StructureToPtr(arr[i], ptr, false);
                // 复制到目标位置
                Marshal.Copy(ptr, data, i * count, count);
            }
            Marshal.FreeHGlobal(ptr);
            // The device id is passed as a StringBuilder, and the low-time state goes with every
            // write.
            if (Device_SDK.DeviceApi_SetRapidTriggle(new StringBuilder(mDeviceCLS.DEVICE_ID), data, totalSize, ckLowTime.IsChecked == true) == false)
            {
                MessageBox.Show("RT设置失败");
            }
            else
            {
                // The profile's flag and the key labels change only once the device has the write.
                for (int i = 0; i < tempList.Count; i++)
                {
                    mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[arr[i].cbIndex].cbFlag = arr[i].Data.cbFlag;
                    if (msRTSwitch.IsChecked == true)
                    {
                        // Labels show "makePos makeDistance breakDistance" at size 8 when rapid
                        // trigger is on, and only makePos at size 9.5 when it is off.
                        // ReleaseKeyRTValue uses the same two formats.
                        tempList[i].Tag = arr[i].Data.cbMakePos + " " + arr[i].Data.cbMakeDistance + " " + arr[i].Data.cbBreakDistance;
                        tempList[i].FontSize = 8;
                    }
                    else
                    {
                        tempList[i].Tag = arr[i].Data.cbMakePos;
                        tempList[i].FontSize = 9.5;
                    }
                }
            }

            // When rapid trigger is on, all three sliders are enabled in all-keys mode, or in
            // per-key mode while some key is checked. When it is off, only the position slider
            // cbRTKey can be enabled. In per-key mode with no key checked, all three are disabled.
            if (msRTSwitch.IsChecked == true)
            {
                if (ckSetting.IsChecked == false)
                {
                    cbRTKey.IsEnabled = true;
                    cbMakeDistance.IsEnabled = true;
                    cbBreakDistance.IsEnabled = true;
                }
                else
                {
                    if (KeySettingList.Exists(v => v.IsChecked == true))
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
            else
            {
                if (ckSetting.IsChecked == true)
                {
                    if (KeySettingList.Exists(v => v.IsChecked == true))
                    {
                        cbBreakDistance.IsEnabled = false;
                        cbMakeDistance.IsEnabled = false;
                        cbRTKey.IsEnabled = true;
                    }
                    else
                    {
                        cbBreakDistance.IsEnabled = false;
                        cbMakeDistance.IsEnabled = false;
                        cbRTKey.IsEnabled = false;
                    }
                }
                else
                {
                    cbBreakDistance.IsEnabled = false;
                    cbMakeDistance.IsEnabled = false;
                    cbRTKey.IsEnabled = true;
                }
            }

        }

        /// <summary>
        /// Sends a new make distance to the checked keys only. With none checked, a zero-length
        /// buffer is still sent. Labels are changed here but font size is not.
        /// </summary>
        public void SettingKeyRTcbMakeDistance(byte newMakeDistance)
        {

            List<System.Windows.Controls.CheckBox> tempList;
            tempList = KeySettingList.FindAll(v => v.IsChecked == true);
            RapidTriggersStruct[] arr = new RapidTriggersStruct[tempList.Count];
            int count = Marshal.SizeOf(typeof(RapidTriggersStruct));
            // 2. 创建字节数组并复制数据
            int totalSize = count * arr.Length;
            byte[] data = new byte[totalSize];

            // 分配非托管内存用于单个结构体转换
            IntPtr ptr = Marshal.AllocHGlobal(count);

            for (int i = 0; i < tempList.Count; i++)
            {
                // The new press distance is sent while every other field is taken from the stored
                // profile, so the keys keep their own release distance and positions. The profile
                // and the labels are updated only once the device accepts the change.
                arr[i].Data.cbMakeDistance = newMakeDistance;
                arr[i].Data.cbFlag = msRTSwitch.IsChecked == true ? (byte)3 : (byte)2;
                // cbIndex is the position in the full KeySettingList, used for both the device and
                // the profile records.
                arr[i].cbIndex = (byte)KeySettingList.FindIndex(v => v == tempList[i]);
                arr[i].Data.cbBreakDistance = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[arr[i].cbIndex].cbBreakDistance;
                arr[i].Data.cbBreakPos = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[arr[i].cbIndex].cbBreakPos;
                arr[i].Data.cbMakePos = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[arr[i].cbIndex].cbMakePos;
                arr[i].Data.cbTriggerDistance = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[arr[i].cbIndex].cbTriggerDistance;
                arr[i].Data.wDeadZone = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[arr[i].cbIndex].wDeadZone;

                // 转换结构体为字节数组
                Marshal.StructureToPtr(arr[i], ptr, false);
                // 复制到目标位置
                Marshal.Copy(ptr, data, i * count, count);
            }
            Marshal.FreeHGlobal(ptr);
            if (Device_SDK.DeviceApi_SetRapidTriggle(new StringBuilder(mDeviceCLS.DEVICE_ID), data, totalSize, ckLowTime.IsChecked == true) == false)
            {
                MessageBox.Show("RT设置失败");
            }
            else
            {
                for (int i = 0; i < tempList.Count; i++)
                {
                    mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[arr[i].cbIndex].cbMakeDistance = newMakeDistance;
                    // The label is rebuilt from the stored make position, the new make distance
                    // and the release distance that was just sent.
                    tempList[i].Tag = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[arr[i].cbIndex].cbMakePos + " " + newMakeDistance + " " + arr[i].Data.cbBreakDistance;
                }
            }

        }
        /// <summary>
        /// Sends one record with key index 0xFF. After a successful write the profile is updated
        /// for every key.
        /// </summary>
        private void SettingKeyRTAllPos()
        {
            //字节
            RapidTriggersStruct arr = new RapidTriggersStruct();
            arr.cbIndex = 0xFF;
            // The make and break positions both take the single cbRTKey slider value. The trigger
            // distance is copied from key 0 of the current layer, and wDeadZone keeps its default.
            arr.Data.cbMakeDistance = (byte)cbMakeDistance.Value;
            arr.Data.cbBreakDistance = (byte)cbBreakDistance.Value;
            arr.Data.cbMakePos = (byte)cbRTKey.Value;
            arr.Data.cbBreakPos = (byte)cbRTKey.Value;
            arr.Data.cbTriggerDistance = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[0].cbTriggerDistance;
            arr.Data.cbFlag = msRTSwitch.IsChecked == true ? (byte)3 : (byte)2;

            // The single record is converted to bytes by kmp_SDK.StructToBytes, so the length sent
            // is that buffer's length.
            var data = kmp_SDK.StructToBytes(arr);

            if (Device_SDK.DeviceApi_SetRapidTriggle(new StringBuilder(mDeviceCLS.DEVICE_ID), data, data.Length, ckLowTime.IsChecked == true))
            {
                // The profile is updated only after the device accepts the change, with the
                // distances and the make/break position that were sent.
                for (int i = 0; i < KeySettingList.Count; i++)
                {
                    // The profile is written only when ckSetting is unchecked, the only case in
                    // which the callers shown use this method.
                    if (ckSetting.IsChecked == false)
                    {
                        mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[i].cbMakeDistance = (byte)cbMakeDistance.Value;
                        mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[i].cbBreakDistance = (byte)cbBreakDistance.Value;
                        mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[i].cbMakePos = (byte)cbRTKey.Value;
                        mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[i].cbBreakPos = (byte)cbRTKey.Value;
                    }
                }
            }
        }
        /// <summary>
        /// Refreshes key labels from the stored profile, only while the released slider has
        /// keyboard focus. Because the profile changes only after a successful write, a failed
        /// write leaves the labels showing the previous values.
        /// </summary>
        public void ReleaseKeyRTValue(Slider slider)
        {
            if (slider.IsFocused)
            {
                // In per-key mode only the checked keys are relabelled. In all-keys mode every key
                // is.
                if (ckSetting.IsChecked == true)
                {
                    for (int i = 0; i < KeySettingList.Count; i++)
                    {
                        if (msRTSwitch.IsChecked == true)
                        {
                            if (KeySettingList[i].IsChecked == true)
                            {
                                KeySettingList[i].Tag = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[i].cbMakePos + " " + mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[i].cbMakeDistance + " " + mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[i].cbBreakDistance;
                                KeySettingList[i].FontSize = 8;
                            }
                        }
                        else
                        {
                            if (KeySettingList[i].IsChecked == true)
                            {
                                KeySettingList[i].Tag = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[i].cbMakePos;
                                KeySettingList[i].FontSize = 9.5;
                            }
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < KeySettingList.Count; i++)
                    {
                        if (msRTSwitch.IsChecked == true)
                        {
                            KeySettingList[i].Tag = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[i].cbMakePos + " " + mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[i].cbMakeDistance + " " + mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[i].cbBreakDistance;
                            KeySettingList[i].FontSize = 8;
                        }
                        else
                        {
                            KeySettingList[i].Tag = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[i].cbMakePos;
                            KeySettingList[i].FontSize = 9.5;
                        }


                    }
                }
            }

        }
    }
}
