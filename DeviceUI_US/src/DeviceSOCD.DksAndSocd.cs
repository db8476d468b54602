/*
 * Handles the settings panel's events for DKS stage keys, switching between the normal and Fn key
 * layers, rapid-trigger distances and SOCD editing. Each change is written to the device through
 * Device_SDK and mirrored into mPROFILE_TYPE. The current layer's key radio buttons are gathered
 * into KeyFunctionList, and a key's position in that list is the key index sent to the device and
 * used in KeyTable, while Applybtn holds the selected key. Rapid-trigger handlers read and write
 * the table at mPROFILE_TYPE.cbCurrentTriggerLayer, which the low-latency toggle refreshes from
 * the device. The DKS, preset, SOCD and rapid-trigger writes update local tables only after the
 * SDK call reports success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DeviceUI.SDK;
using static DeviceUI.SDK.DeviceApi_KeyCollaboration_Case;

using DeviceUILibrary;

namespace DeviceUI
{
    /// <summary>
    /// Interaction logic for DeviceSOCD.xaml
    /// </summary>
    public partial class DeviceSOCD : UserControl, IDeviceAction
    {
        /// <summary>
        /// Builds a four-stage DKS record from the dks1–dks4 editors and the functions assigned to
        /// btnDKS1–btnDKS4, then writes it to the selected key in the layer chosen by
        /// list_KeyModel. Nothing happens while no key is selected. Applybtn must be in
        /// KeyFunctionList, because its position there is the key index, and Convert.ToByte throws
        /// on the -1 that FindIndex returns otherwise.
        /// </summary>
        private void btnDKS_Save_Click(object sender, RoutedEventArgs e)
        {
            if (Applybtn != null)
            {
                // calcValue is called on all four editors before any value field is copied into
                // the record, including editors whose slot is skipped below.
                dks1.calcValue();
                dks2.calcValue();
                dks3.calcValue();
                dks4.calcValue();
                Device_SDK.KEY_MAGNETISM_INFO mData = new Device_SDK.KEY_MAGNETISM_INFO();
                mData.cbDKSMode = 3;//Normal
                // Both arrays are allocated here. The trigger positions are fixed at 20, 36, 36
                // and 20 for the four stages and do not come from the UI.
                mData.Full.cbTriggerPosition = new byte[4];
                mData.Full.Key = new Device_SDK.KEY_BUTTON_FUNCTION_INFO[4];
                mData.Full.cbTriggerPosition[0] = 20;
                mData.Full.cbTriggerPosition[1] = 36;
                mData.Full.cbTriggerPosition[2] = 36;
                mData.Full.cbTriggerPosition[3] = 20;
                // A slot whose button Tag is null is skipped, and its Key entry stays as
                // allocated. That happens after Button_Click_1 or a layer change. A set Tag must
                // be a numeric string from 0 to 255, because Convert.ToByte parses it into the
                // function index.
                if (btnDKS1.Tag != null)
                {
                    mData.Full.Key[0].wStatus = dks1.value;
                    mData.Full.Key[0].FunData.cbFunctionIndex = Convert.ToByte(btnDKS1.Tag.ToString());
                    mData.Full.Key[0].FunData.cbFunctionParam = 0;
                }
                if (btnDKS2.Tag != null)
                {
                    mData.Full.Key[1].wStatus = dks2.value;
                    mData.Full.Key[1].FunData.cbFunctionIndex = Convert.ToByte(btnDKS2.Tag.ToString());
                    mData.Full.Key[1].FunData.cbFunctionParam = 0;
                }
                if (btnDKS3.Tag != null)
                {
                    mData.Full.Key[2].wStatus = dks3.value;
                    mData.Full.Key[2].FunData.cbFunctionIndex = Convert.ToByte(btnDKS3.Tag.ToString());
                    mData.Full.Key[2].FunData.cbFunctionParam = 0;
                }
                if (btnDKS4.Tag != null)
                {
                    mData.Full.Key[3].wStatus = dks4.value;
                    mData.Full.Key[3].FunData.cbFunctionIndex = Convert.ToByte(btnDKS4.Tag.ToString());
                    mData.Full.Key[3].FunData.cbFunctionParam = 0;
                }
                // Writes the four stages to the key at Applybtn's index in the selected layer. 218
                // is the function code saved in the local key table when the write succeeds, so
                // DKSEnabled can later recognise the key as DKS.
                rbDKS.IsChecked = Device_SDK.SetDKS(mData, list_KeyModel.SelectedIndex, mDeviceCLS.DEVICE_ID, Convert.ToByte(KeyFunctionList.ToList().FindIndex(v => v == Applybtn)), 218);
                // IsChecked is a bool? but holds the SDK result assigned just above, so this cast
                // never meets null.
                if ((bool)rbDKS.IsChecked)
                {
                    // The local key table and the button's look change only after the device
                    // accepted the write. The "DKS" ToolTip is what DKSEnabled counts toward
                    // DKSCount.
                    KeyFunctionList[KeyFunctionList.ToList().FindIndex(v => v == Applybtn)].Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#99FDC415"));
                    KeyFunctionList[KeyFunctionList.ToList().FindIndex(v => v == Applybtn)].ToolTip = "DKS";
                    mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[KeyFunctionList.ToList().FindIndex(v => v == Applybtn)].cbFunctionIndex = 218;
                    unCheck(rbDKS);
                }
            }
        }
        /// <summary>
        /// Clears one DKS slot, chosen by the sender's Tag "0" to "3". The stage editor is reset
        /// and the assigned function removed, so the next save skips that slot. Any other Tag
        /// matches no case and changes nothing.
        /// </summary>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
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
            }
        }
        
        /// <summary>
        /// Writes the low-latency setting to the device, 1 when checked and 0 when not, and sets
        /// the slider tick steps to 4 or 1 to match. It then reads the setting back from the device
        /// and stores it as cbCurrentTriggerLayer. This means the rapid-trigger table the other
        /// handlers use follows what the device reports rather than the box. InitDistance is called
        /// only after that index is updated.
        /// </summary>
        private void LowTime_Flag_Click(object sender, RoutedEventArgs e)
        {
            if (LowTime_Flag.IsChecked == true)
            {
                Device_SDK.SetLowLatency(mDeviceCLS.DEVICE_ID, 1);
                cbMakeDistance.TickFrequency = 4;
                cbBreakDistance.TickFrequency = 4;
                cbRTKey.TickFrequency = 4;
            }
            else
            {
                Device_SDK.SetLowLatency(mDeviceCLS.DEVICE_ID, 0);
                cbMakeDistance.TickFrequency = 1;
                cbBreakDistance.TickFrequency = 1;
                cbRTKey.TickFrequency = 1;
            }
            mPROFILE_TYPE.cbCurrentTriggerLayer = Device_SDK.GetLowLatency(mDeviceCLS.DEVICE_ID);
            InitDistance();
        }
        /// <summary>
        /// Restores the normal range of 1 to 40 in steps of 1. Unlike Click, the Checked and
        /// Unchecked events also fire when IsChecked is set from code, so the range follows the box
        /// without a device write. The break slider copies the make slider's bounds. cbRTKey gets
        /// only its tick step and a layout refresh.
        /// </summary>
        private void LowTime_Flag_Unchecked(object sender, RoutedEventArgs e)
        {
            cbMakeDistance.TickFrequency = 1;
            cbBreakDistance.TickFrequency = 1;
            cbRTKey.TickFrequency = 1;
            cbMakeDistance.Minimum = 1;
            cbMakeDistance.Maximum = 40;
            cbBreakDistance.Minimum = cbMakeDistance.Minimum;
            cbBreakDistance.Maximum = cbMakeDistance.Maximum;
            cbMakeDistance.UpdateLayout();
            cbBreakDistance.UpdateLayout();
            cbRTKey.UpdateLayout();
        }
        /// <summary>
        /// In low-latency mode the minimum rises from 1 to 4 and ticks fall at 4, 8, … 40, while
        /// the maximum stays 40.
        /// </summary>
        private void LowTime_Flag_Checked(object sender, RoutedEventArgs e)
        {
            cbMakeDistance.TickFrequency = 4;
            cbBreakDistance.TickFrequency = 4;
            cbRTKey.TickFrequency = 4;
            cbMakeDistance.Minimum = 4;
            cbMakeDistance.Maximum = 40;
            cbBreakDistance.Minimum = cbMakeDistance.Minimum;
            cbBreakDistance.Maximum = cbMakeDistance.Maximum;
            cbMakeDistance.UpdateLayout();
            cbBreakDistance.UpdateLayout();
            cbRTKey.UpdateLayout();
        }

        /// <summary>
        /// Switches the layer being edited. The Key_1 check skips the handler while that named
        /// element is still unset, as during loading.
        /// </summary>
        private void list_KeyModel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (Key_1 != null)
            {
                // Captures the checked key's position in the old layer's list before the list is
                // rebuilt. SwitchBtn later checks the button at the same position in the new
                // layer, so the third normal-layer key maps to the third Fn-layer key. A value of
                // -1, meaning no key is checked, selects nothing. The new layer needs at least i+1
                // buttons.
                int i = KeyFunctionList.ToList<RadioButton>().FindIndex(v => v.IsChecked == true);

                // Only indexes 0 and 1 are handled. Any other index leaves KeyFunctionList and the
                // panel visibility as they were.
                switch (list_KeyModel.SelectedIndex)
                {
                    case 0://——常规层
                        rabKey_FN.Visibility = Visibility.Hidden;
                        rabKeyPanel.Visibility = Visibility.Visible;
                        Normal_Layout();
                        break;
                    case 1://——FN层
                        rabKey_FN.Visibility = Visibility.Visible;
                        rabKeyPanel.Visibility = Visibility.Hidden;
                        FN_Layout();
                        break;

                }
                // The four DKS slots are cleared so that no assignment made for a key in the
                // previous layer carries into the new one.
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
                SwitchProfile();
                InitKeyFunction();
                SwitchBtn(i);
            }
        }
        /// <summary>
        /// Checks the key at position i and runs RadioButton_Click for it as a user click would. A
        /// negative i does nothing, and an i past the end of the list throws.
        /// </summary>
        public void SwitchBtn(int i)
        {
            if (i >= 0)
            {
                KeyFunctionList[i].IsChecked = true;
                RadioButton_Click(KeyFunctionList[i], null);
            }
        }
        /// <summary>
        /// Rebuilds KeyFunctionList from the direct RadioButton children of the normal-layer panel,
        /// in child order. Other child types are skipped, so list positions count only radio
        /// buttons, and these positions are the key indexes used for KeyTable and the device.
        /// </summary>
        public void Normal_Layout()
        {
            KeyFunctionList.Clear();
            foreach (var child in rabKeyPanel.Children)
            {
                if (child is RadioButton)
                {
                    KeyFunctionList.Add(((RadioButton)child));
                }
            }
        }
        /// <summary>
        /// Same as Normal_Layout, but reads from the Fn-layer panel.
        /// </summary>
        public void FN_Layout()
        {
            KeyFunctionList.Clear();
            foreach (var child in rabKey_FN.Children)
            {
                if (child is RadioButton)
                {
                    KeyFunctionList.Add(((RadioButton)child));
                }
            }
        }
        /// <summary>
        /// Sets Applybtn to the first checked key in the current list and replays its click. With
        /// no key checked, Applybtn becomes null, and then btnDKS_Save_Click and DKSEnabled do
        /// nothing.
        /// </summary>
        public void SwitchBtn()
        {
            Applybtn = KeyFunctionList.ToList<RadioButton>().Find(v => v.IsChecked == true);
            if (Applybtn != null)
            {
                RadioButton_Click(Applybtn, null);
            }
        }
        private void list_Functon_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            DKSEnabled();
        }

        /// <summary>
        /// Acts only when the function list is at index 5, and decides whether the selected key
        /// reaches ControlDKS. A key already stored with code 218 always does. Any other key is
        /// blocked once the current layer's keys with ToolTip "DKS" number DKSCount or more, and
        /// dksEnabled is shown instead. For example, with DKSCount 4 and four DKS keys, a fifth key
        /// is blocked while those four still pass.
        /// </summary>
        private void DKSEnabled()
        {
            if (Applybtn != null && list_Functon.SelectedIndex == 5)
            {
                byte Index = Convert.ToByte(KeyFunctionList.ToList().FindIndex(v => v == Applybtn));
                if (mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[Index].cbFunctionIndex == 218)//判断该位置【当前设置的】按键是否为DKS
                {
                    ControlDKS(Index);
                }
                else
                {
                    // Keys with a null ToolTip are dropped here, before ToString is called on the
                    // rest.
                    List<RadioButton> trueDKSList = KeyFunctionList.FindAll(v => v.ToolTip != null);//找到已经设置的其他键位
                    // Hidden first, so a warning left from an earlier key disappears when the new
                    // key is within the limit.
                    dksEnabled.Visibility = Visibility.Hidden;
                    if (trueDKSList.Count > 0)
                    {
                        if (trueDKSList.FindAll(v => v.ToolTip.ToString() == "DKS").Count >= DKSCount)//判断其他DKS键位的数量是否达到上限
                        {
                            dksEnabled.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            ControlDKS(Index);
                        }
                    }
                    else
                    {
                        ControlDKS(Index);
                    }
                }
            }
        }

        private void ControlDKS(byte keyIndex)
        {
            switch (list_KeyModel.SelectedIndex)
            {
                case 0://“常规层”下
                    break;

                case 1://“Fn层”下
                    break;
            }
        }
        /// <summary>
        /// While ckSetting is unchecked, Up and Down are marked handled in this tunnelling preview
        /// phase. That stops the keys before the slider's own KeyDown handling can step its value.
        /// </summary>
        private void cbMakeDistance_PreviewKeyDown(object sender, KeyEventArgs e)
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
        /// Applies the same arrow-key rule to the break-distance slider.
        /// </summary>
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
        private void KeyValueMode()
        {
        }
        /// <summary>
        /// Game preset: sets make and break to 4 for every key in one SDK call, passing the
        /// low-latency state. On success, the current trigger layer's table is updated for as many
        /// entries as KeySettingList holds, and each key's Tag becomes the make distance. The
        /// sliders keep 4 even if the write fails.
        /// </summary>
        private void btnKeyGame_Click(object sender, RoutedEventArgs e)
        {
            cbMakeDistance.Value = 4;
            cbBreakDistance.Value = 4;
            if (Device_SDK.SetAllRapidTriggle(mDeviceCLS.DEVICE_ID, (byte)cbMakeDistance.Value, (byte)cbBreakDistance.Value, (bool)LowTime_Flag.IsChecked))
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
        /// Office preset, with the same steps as the game preset but 16 for both distances.
        /// </summary>
        private void btnKeyOffice_Click(object sender, RoutedEventArgs e)
        {
            cbMakeDistance.Value = 16;
            cbBreakDistance.Value = 16;
            if (Device_SDK.SetAllRapidTriggle(mDeviceCLS.DEVICE_ID, (byte)cbMakeDistance.Value, (byte)cbBreakDistance.Value, (bool)LowTime_Flag.IsChecked))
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
        /// Sets the SOCD check flag to 1 or 0 from the toggle, serialises the profile's SOCD record
        /// with it and sends it. The profile's own flag is written only after the device accepts
        /// the record, so a failed write leaves the flag unchanged.
        /// </summary>
        private void msSOCD_Click(object sender, RoutedEventArgs e)
        {
            GAMING_SOCD_XUN_JIE_MODE_DATA mdata = mPROFILE_TYPE.cbSocdMode;
            mdata.SocdXunJieMode.cbCheckFlag = (byte)(msSOCD.IsChecked.Value ? 1 : 0);
            byte[] byteData = kmp_SDK.StructToBytes(mdata);
            if (Device_SDK.DeviceApi_SetKeyCollaboration(new System.Text.StringBuilder(mDeviceCLS.DEVICE_ID), byteData, byteData.Length))
            {
                mPROFILE_TYPE.cbSocdMode.SocdXunJieMode.cbCheckFlag = mdata.SocdXunJieMode.cbCheckFlag;
            }
        }
        /// <summary>
        /// Enters SOCD edit mode: edit is disabled, cancel is enabled, and both slot buttons are
        /// reset to Tag 0 with the assign label. Each key box first loses its ToolTip. Keys whose
        /// function code in the current layer is 152 or 218 (the DKS code) are disabled and marked
        /// with ToolTip "1", and all others are unchecked and enabled. List position i is read as
        /// KeyTable index i, so both must list the keys in the same order.
        /// </summary>
        private void btnsocdedit_Click(object sender, RoutedEventArgs e)
        {
            btnsocdedit.IsEnabled = false;
            btnsocdCacel.IsEnabled = true;
            btnSOCD2.Tag = 0x00;
            btnSOCD1.Tag = 0x00;
            btnSOCD2.Content = Internationalization.FindString("Utility.SOCD.Assign");
            btnSOCD1.Content = Internationalization.FindString("Utility.SOCD.Assign");
            for (int i = 0; i < ckSOCDList.Count; i++)
            {
                ckSOCDList[i].ToolTip = null;
                if (mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[i].cbFunctionIndex == 152)
                {
                    ckSOCDList[i].IsEnabled = false;
                    ckSOCDList[i].ToolTip = "1";
                }
                else if(mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[i].cbFunctionIndex == 218)
                {
                    ckSOCDList[i].IsEnabled = false;
                    ckSOCDList[i].ToolTip = "1";
                }
                else
                {
                    ckSOCDList[i].IsChecked = false;
                    ckSOCDList[i].IsEnabled = true;
                }
            }
        }
        /// <summary>
        /// Turns rapid trigger on, writing flag 3, or off, writing flag 2. With ckSetting checked,
        /// one record is sent per checked key. Its index is the key's position in KeySettingList,
        /// and its remaining fields are copied from the current trigger layer's table, so only the
        /// flag changes. A key that fails shows a message, and the loop moves on to the next key.
        /// </summary>
        private void msRTSwitch_Click(object sender, RoutedEventArgs e)
        {
            if (ckSetting.IsChecked == true)
            {
                List<CheckBox> tempList = KeySettingList.FindAll(v => v.IsChecked == true);
                RapidTriggersStruct[] sdkDataMode = new RapidTriggersStruct[tempList.Count];
                for (int i = 0; i < tempList.Count; i++)
                {
                    sdkDataMode[i].Data.cbFlag = (msRTSwitch.IsChecked == true ? (byte)3 : (byte)2);
                    sdkDataMode[i].cbIndex = (byte)KeySettingList.FindIndex(v => v == tempList[i]);
                    sdkDataMode[i].Data.cbMakeDistance = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[sdkDataMode[i].cbIndex].cbMakeDistance;
                    sdkDataMode[i].Data.cbBreakDistance = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[sdkDataMode[i].cbIndex].cbBreakDistance;
                    sdkDataMode[i].Data.cbBreakPos = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[sdkDataMode[i].cbIndex].cbBreakPos;
                    sdkDataMode[i].Data.cbMakePos = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[sdkDataMode[i].cbIndex].cbMakePos;
                    sdkDataMode[i].Data.cbTriggerDistance = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[sdkDataMode[i].cbIndex].cbTriggerDistance;
                    sdkDataMode[i].Data.wDeadZone = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[sdkDataMode[i].cbIndex].wDeadZone;
                    byte[] data = kmp_SDK.StructToBytes(sdkDataMode[i]);
                    if (Device_SDK.DeviceApi_SetRapidTriggle(new System.Text.StringBuilder(mDeviceCLS.DEVICE_ID), data, data.Length, false))
                    {
                        // The local flag changes only once the device accepts the write.
                        mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[sdkDataMode[i].cbIndex].cbFlag = sdkDataMode[i].Data.cbFlag;
                        // The first branch stores a three-part Tag such as "20 8 12" (make
                        // position, make distance, break distance) at font size 8. The second
                        // branch keeps only the make position, at 9.5.
                        if (kmp_SDK.getIntegerSomeBit(sdkDataMode[i].Data.cbFlag, 0) == 1)
                        {
                            tempList[i].Tag = sdkDataMode[i].Data.cbMakePos.ToString()  + " " + sdkDataMode[i].Data.cbMakeDistance.ToString()+" " +
                                sdkDataMode[i].Data.cbBreakDistance.ToString();
                            tempList[i].FontSize = 8;
                        }
                        else
                        {
                            tempList[i].Tag = sdkDataMode[i].Data.cbMakePos;
                            tempList[i].FontSize = 9.5;
                        }
                    }
                    else
                    {
                        MessageBox.Show("RT设置失败");
                    }
                }
            }
            else
            {
                // Outside per-key mode, a single record with cbIndex 255 is sent instead of one
                // per key. Both positions come from cbRTKey, and the trigger distance comes from
                // the first key's entry. On success, the new flag is copied into as many table
                // entries as KeySettingList holds.
                RapidTriggersStruct sdkDataMode = new RapidTriggersStruct();
                sdkDataMode.cbIndex = 255;
                sdkDataMode.Data.cbMakeDistance = (byte)cbMakeDistance.Value;
                sdkDataMode.Data.cbBreakDistance = (byte)cbBreakDistance.Value;
                sdkDataMode.Data.cbMakePos = (byte)cbRTKey.Value;
                sdkDataMode.Data.cbBreakPos = (byte)cbRTKey.Value;
                sdkDataMode.Data.cbTriggerDistance = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[0].cbTriggerDistance;
                sdkDataMode.Data.cbFlag = (msRTSwitch.IsChecked == true ? (byte)3 : (byte)2);
                byte[] data = kmp_SDK.StructToBytes(sdkDataMode);
                if (Device_SDK.DeviceApi_SetRapidTriggle(new System.Text.StringBuilder(mDeviceCLS.DEVICE_ID), data, data.Length, false))
                {
                    for (int i = 0; i < KeySettingList.Count; i++)
                    {
                        mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[i].cbFlag = (msRTSwitch.IsChecked == true ? (byte)3 : (byte)2);
                    }
                }
                else
                {
                    MessageBox.Show("RT设置失败");
                }
            }
            // After the switch: with rapid trigger on, all three sliders are enabled, except in
            // per-key mode with no key checked, where all are disabled. With it off, make and
            // break are disabled, and cbRTKey stays enabled except in per-key mode with no key
            // checked.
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
        /// ShowRTValue runs on hover only outside per-key mode, and the break slider below follows
        /// the same rule.
        /// </summary>
        private void cbMakeDistance_MouseEnter_1(object sender, MouseEventArgs e)
        {
            if (ckSetting.IsChecked == false)
            {
                ShowRTValue();
            }
        }
        private void cbBreakDistance_MouseEnter_1(object sender, MouseEventArgs e)
        {
            if (ckSetting.IsChecked == false)
            {
                ShowRTValue();
            }
        }
        /// <summary>
        /// Sends a new make distance for each checked key, one record per key. The flag comes from
        /// msRTSwitch and the other fields from the current trigger layer's table. On success, the
        /// table's make distance is updated and the Tag is rebuilt; for example, make position 20,
        /// distance 8 and break 12 give "20 8 12". A failure shows a message and continues with the
        /// next key, and with no key checked nothing is sent.
        /// </summary>
        public void SettingKeyRTcbMakeDistance(byte cbMakeDistance)
        {
            List<CheckBox> tempList = KeySettingList.FindAll(v => v.IsChecked == true);
            RapidTriggersStruct[] sdkDataMode = new RapidTriggersStruct[tempList.Count];
            for (int i = 0; i < tempList.Count; i++)
            {
                sdkDataMode[i].Data.cbMakeDistance = cbMakeDistance; 
                sdkDataMode[i].Data.cbFlag = (msRTSwitch.IsChecked == true ? (byte)3 : (byte)2);
                // The key's position in KeySettingList is its device index and also indexes the
                // table reads below.
                sdkDataMode[i].cbIndex = (byte)KeySettingList.FindIndex(v => v == tempList[i]);
                sdkDataMode[i].Data.cbBreakDistance = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[sdkDataMode[i].cbIndex].cbBreakDistance;
                sdkDataMode[i].Data.cbBreakPos = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[sdkDataMode[i].cbIndex].cbBreakPos;
                sdkDataMode[i].Data.cbMakePos = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[sdkDataMode[i].cbIndex].cbMakePos;
                sdkDataMode[i].Data.cbTriggerDistance = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[sdkDataMode[i].cbIndex].cbTriggerDistance;
                sdkDataMode[i].Data.wDeadZone = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[sdkDataMode[i].cbIndex].wDeadZone;
                byte[] data = kmp_SDK.StructToBytes(sdkDataMode[i]);
                if (!Device_SDK.DeviceApi_SetRapidTriggle(new System.Text.StringBuilder(mDeviceCLS.DEVICE_ID), data, data.Length, false))
                {
                    MessageBox.Show("RT设置失败");
                }
                else
                {
                    // The local table and the Tag are updated only once the device accepts the write.
                    mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[sdkDataMode[i].cbIndex].cbMakeDistance = cbMakeDistance;
                    tempList[i].Tag = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[sdkDataMode[i].cbIndex].cbMakePos.ToString() + " " + cbMakeDistance.ToString() + " " + sdkDataMode[i].Data.cbBreakDistance.ToString();
                }
            }
        }
    }
}
