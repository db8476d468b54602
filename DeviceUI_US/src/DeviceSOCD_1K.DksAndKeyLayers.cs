/*
 * Handles the events for the keyboard settings view. It collects up to four DKS key bindings and
 * writes them to the device for the selected key. It keeps the rapid-trigger sliders and key
 * labels in step with the cached rapid-trigger table of the current trigger layer, switches
 * between the normal and FN key layouts, and toggles or prepares SOCD editing. Shared state lives
 * in mPROFILE_TYPE (per-layer key tables, per-trigger-layer magnetism tables, SOCD mode), in
 * Applybtn (the key being configured) and in KeyFunctionList, whose order gives the key index sent
 * to the device. The DKS, SOCD, preset and RT-switch handlers change the cached profile only after
 * their Device_SDK call reports success.
 */
using DeviceUI.Control;
using DeviceUI.SDK;
using DeviceUILibrary;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using static DeviceUI.SDK.DeviceApi_KeyCollaboration_Case;

namespace DeviceUI
{
    /// <summary>
    /// DeviceSOCD_1K.xaml 的交互逻辑
    /// </summary>
    public partial class DeviceSOCD_1K : UserControl, IDeviceAction
    {
        /// <summary>
        /// Uses sender rather than a fixed button, so any DKS binding button can share it. The
        /// picked KeyCode goes into Tag, which btnDKS_Save_Click later converts to the slot's
        /// function index, and KeyStr becomes the caption.
        /// </summary>
        private void btnDKS1_Click(object sender, RoutedEventArgs e)
        {

            SelectKeyBoard selectKey = new SelectKeyBoard();
            var dialogResult = selectKey.ShowDialog();
            // ShowDialog returns a nullable bool, so null and false both count as cancel and leave
            // Tag and Content untouched.
            if (dialogResult!=null&&(bool)dialogResult)
            {
                (sender as Button).Tag = selectKey.KeyCode;
                // A code of 0 is still stored in Tag, so the slot is later saved with function
                // index 0 instead of being skipped; only the caption is blanked.
                if (selectKey.KeyCode != 0)
                {
                    (sender as Button).Content = selectKey.KeyStr;
                }
                else
                {
                    (sender as Button).Content = string.Empty;
                }
            }





        }

        /// <summary>
        /// Does nothing until a key has been selected into Applybtn. It fills one
        /// KEY_MAGNETISM_INFO from the four binding buttons and dks controls and sends it with
        /// SetDKS for the selected layer and key. On success it marks that key as DKS in the view
        /// and in the cached key table.
        /// </summary>
        private void btnDKS_Save_Click(object sender, RoutedEventArgs e)
        {

            if (Applybtn != null)
            {
                // Each dks control's calcValue runs before its value is read into wStatus below.
                dks1.calcValue();
                dks2.calcValue();
                dks3.calcValue();
                dks4.calcValue();
                // default leaves the array fields null, so both arrays are allocated below with
                // four entries, one per DKS slot.
                Device_SDK.KEY_MAGNETISM_INFO DKS_DATA = default;
                DKS_DATA.cbDKSMode = 0x03;
                DKS_DATA.Full.cbTriggerPosition = new byte[4];
                DKS_DATA.Full.Key = new Device_SDK.KEY_BUTTON_FUNCTION_INFO[4];
                // The trigger positions are fixed here and not read from the view: the outer slots
                // get 0x14 and the inner slots 0x24.
                DKS_DATA.Full.cbTriggerPosition[0] = 0x14;
                DKS_DATA.Full.cbTriggerPosition[1] = 0x24;
                DKS_DATA.Full.cbTriggerPosition[2] = 0x24;
                DKS_DATA.Full.cbTriggerPosition[3] = 0x14;
                // A slot whose button Tag is null stays as default left it, with wStatus 0 and
                // function index 0. Convert.ToByte throws OverflowException for a stored code
                // above 255.
                if (btnDKS1.Tag != null)
                {
                    DKS_DATA.Full.Key[0].wStatus = dks1.value;
                    DKS_DATA.Full.Key[0].FunData.cbFunctionIndex = Convert.ToByte(btnDKS1.Tag.ToString());
                    DKS_DATA.Full.Key[0].FunData.cbFunctionParam = 0;
                }
                if (btnDKS2.Tag != null)
                {
                    DKS_DATA.Full.Key[1].wStatus = dks2.value;
                    DKS_DATA.Full.Key[1].FunData.cbFunctionIndex = Convert.ToByte(btnDKS2.Tag.ToString());
                    DKS_DATA.Full.Key[1].FunData.cbFunctionParam = 0;

                }

                if (btnDKS3.Tag != null)
                {
                    DKS_DATA.Full.Key[2].wStatus = dks3.value;
                    DKS_DATA.Full.Key[2].FunData.cbFunctionIndex = Convert.ToByte(btnDKS3.Tag.ToString());
                    DKS_DATA.Full.Key[2].FunData.cbFunctionParam = 0;

                }
                if (btnDKS4.Tag != null)
                {
                    DKS_DATA.Full.Key[3].wStatus = dks4.value;
                    DKS_DATA.Full.Key[3].FunData.cbFunctionIndex = Convert.ToByte(btnDKS4.Tag.ToString());
                    DKS_DATA.Full.Key[3].FunData.cbFunctionParam = 0;
                }



                // The key index is Applybtn's position in KeyFunctionList, so the list must hold
                // the current layer's buttons. SetDKS's result is stored in rbDKS.IsChecked and
                // tested on the next line.
                rbDKS.IsChecked = Device_SDK.SetDKS(DKS_DATA, list_KeyModel.SelectedIndex, mDeviceCLS.DEVICE_ID, Convert.ToByte(KeyFunctionList.ToList().FindIndex(v => v == Applybtn)), 0xDA);
                if ((bool)rbDKS.IsChecked)
                {
                    // The highlight colour and the "DKS" tooltip are what DKSEnabled counts when
                    // it limits how many keys may hold DKS.
                    KeyFunctionList[KeyFunctionList.ToList().FindIndex(v => v == Applybtn)].Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#99FDC415"));
                    KeyFunctionList[KeyFunctionList.ToList().FindIndex(v => v == Applybtn)].ToolTip = "DKS";

                    // Marking the slot 0xDA in the cached key table is what DKSEnabled and the
                    // SOCD editor later test to treat this key as DKS.
                    mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[KeyFunctionList.ToList().FindIndex(v => v == Applybtn)].cbFunctionIndex = 0xDA;
                    unCheck(rbDKS);


                }
            }

        }

        /// <summary>
        /// Reset handler for one DKS slot: the sender's Tag "0" to "3" picks the slot. It restores
        /// that dks control with defaultDKS and clears the binding button, so a later save leaves
        /// the slot zeroed. Any other Tag does nothing, and a null Tag throws on ToString.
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
                default:
                    break;
            }
        }
        #region Key setting

        /// <summary>
        /// Sends the low-latency flag and sets the slider steps to 4 when checked or 1 when not. It
        /// then reads the flag back as the trigger layer and reloads the sliders and RT switch from
        /// that layer's table.
        /// </summary>
        private void LowTime_Flag_Click(object sender, RoutedEventArgs e)
        {
            if ((sender as CheckBox).IsChecked == true)
            {
                Device_SDK.SetLowLatency(mDeviceCLS.DEVICE_ID, 1);
                cbMakeDistance.TickFrequency = 4;
                cbBreakDistance.TickFrequency = 4;
                cbRTKey.TickFrequency = 4;
                
                /// <summary>
                /// 当鼠标点击滑块两边内内容区域，调整滑块跟着增减的值，默认支持 1 个value, 也可能被设置成想要的 value
                /// </summary>
               
                cbBreakDistance.LargeChange = 4;
                cbMakeDistance.LargeChange = 4;
                cbRTKey.LargeChange = 4;
                /// <summary>
                /// 当滑块处于获得焦点的状态下，上/下右/左键按下，调整滑块左/右移动的步伐，默认1个value, 也可能被设置成想要的 value
                /// </summary>
               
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

                /// <summary>
                /// 当鼠标点击滑块两边内内容区域，调整滑块跟着增减的值，默认支持 1 个value, 也可能被设置成想要的 value
                /// </summary>

                cbBreakDistance.LargeChange = 1;
                cbMakeDistance.LargeChange = 1;
                cbRTKey.LargeChange = 1;
                /// <summary>
                /// 当滑块处于获得焦点的状态下，上/下右/左键按下，调整滑块左/右移动的步伐，默认1个value, 也可能被设置成想要的 value
                /// </summary>
                cbBreakDistance.SmallChange = 1;
                cbMakeDistance.SmallChange = 1;
                cbRTKey.SmallChange = 1;
            }
            // The value read back from the device, not the requested one, selects the table. For
            // example, if the device reports 1, _RapidTriggersTableData[1] is used from here on.
            mPROFILE_TYPE.cbCurrentTriggerLayer = Device_SDK.GetLowLatency(mDeviceCLS.DEVICE_ID);

            // The first checked key supplies the slider values. With none checked, -1 becomes 0 on
            // the next line, so key 0 is shown as the sample.
            int index = KeySettingList.FindIndex(v => (bool)v.IsChecked);

            index = index == -1 ? 0 : index;




            // cbRTKey shows the key's cbMakePos, while the two distance sliders show
            // cbBreakDistance and cbMakeDistance.
            cbRTKey.Value = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[index].cbMakePos;
            cbBreakDistance.Value = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[index].cbBreakDistance;
            cbMakeDistance.Value = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[index].cbMakeDistance;

            // Bit 0 of cbFlag drives the RT switch. msRTSwitch_Click writes 3 for on and 2 for
            // off, and those two values differ only in bit 0.
            if (kmp_SDK.getIntegerSomeBit(mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[index].cbFlag, 0) == 1)
            {
                msRTSwitch.IsChecked = true;
            }
            else
            {
                msRTSwitch.IsChecked = false;
            }


            // In per-key mode with no key checked, it stops here. The slider values were already
            // loaded, but their enabled state and the key labels are left as they were.
            if (ckSetting.IsChecked == true && KeySettingList.Exists(v => (bool)v.IsChecked) == false)
            {
                return;
            }
            // Only the two distance sliders follow the RT switch here; cbRTKey's enabled state is
            // not touched.
            cbBreakDistance.IsEnabled = msRTSwitch.IsChecked.Value;
            cbMakeDistance.IsEnabled = msRTSwitch.IsChecked.Value;


            ShowTriggersValue();
        }

        /// <summary>
        /// Rewrites every key checkbox's Tag from the current trigger layer. With the RT bit set it
        /// shows "makePos makeDistance breakDistance" (for example "20 4 4") at font size 8;
        /// otherwise it shows only makePos at 9.5. It reads one magnetism entry per entry of
        /// KeySettingList, by position.
        /// </summary>
        private void ShowTriggersValue()
        {
            var magnetism = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs;
            for (int i = 0; i < KeySettingList.Count; i++)
            {
                if (kmp_SDK.getIntegerSomeBit(magnetism[i].cbFlag, 0) == 1)
                {
                    KeySettingList[i].Tag = magnetism[i].cbMakePos.ToString() + " " + magnetism[i].cbMakeDistance.ToString() + " " + magnetism[i].cbBreakDistance.ToString();
                    KeySettingList[i].FontSize = 8;
                }
                else
                {
                    KeySettingList[i].Tag = magnetism[i].cbMakePos.ToString();
                    KeySettingList[i].FontSize = 9.5;
                }
            }
        }

        /// <summary>
        /// Restores the normal range of 1 to 40 in steps of 1. Break and RT sliders copy the make
        /// slider's range, so that range must be set first.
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

            cbRTKey.Minimum = cbMakeDistance.Minimum;
            cbRTKey.Maximum = cbMakeDistance.Maximum;
            cbMakeDistance.UpdateLayout();
            cbBreakDistance.UpdateLayout();
            cbRTKey.UpdateLayout();
        }

        /// <summary>
        /// Low-latency range is 4 to 40 in steps of 4. Raising Minimum to 4 makes WPF coerce any
        /// current value below 4 up to 4.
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

            cbRTKey.Minimum = cbMakeDistance.Minimum;
            cbRTKey.Maximum = cbMakeDistance.Maximum;
            cbMakeDistance.UpdateLayout();
            cbBreakDistance.UpdateLayout();
            cbRTKey.UpdateLayout();
        }
        #endregion

        /// <summary>
        /// Ignored while Key_1 is null. The checked key's position is captured before the layout
        /// list is rebuilt, so SwitchBtn(index) can reselect the same position in the new layer.
        /// </summary>
        private void list_KeyModel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (Key_1 != null)
            {
                int index = KeyFunctionList.ToList().FindIndex(v => (bool)v.IsChecked);
                // Index 0 shows the normal panel and 1 the FN panel, and each rebuilds
                // KeyFunctionList from its panel. Any other index keeps the previous list.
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
                // DKS bindings belong to the layer that was shown, so all four buttons and dks
                // controls are cleared before the new layer's profile is loaded.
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
                SwitchBtn(index);
            }
        }
        /// <summary>
        /// A negative index means no key was checked, and then nothing is selected. Otherwise the
        /// radio is checked and its click handler is replayed with null event args.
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
        /// 按键按钮队列
        /// </summary>
        public void Normal_Layout()
        {
            // The order of RadioButtons among the panel's children fixes the key indexes used for
            // KeyTable lookups and device writes. Other child types are skipped and do not shift
            // the indexes.
            KeyFunctionList.Clear();
            foreach (var item in rabKeyPanel.Children)
            {
                if (item is RadioButton)
                {
                    KeyFunctionList.Add((RadioButton)item);
                }
            }
        }
        /// <summary>
        /// Same as Normal_Layout but for the FN panel, so indexes refer to FN-layer keys after this
        /// runs.
        /// </summary>
        public void FN_Layout()
        {
            KeyFunctionList.Clear();

            foreach (var item in rabKey_FN.Children)
            {
                if (item is RadioButton)
                {
                    KeyFunctionList.Add((RadioButton)item);
                }
            }
        }

        /// <summary>
        /// Re-derives Applybtn from the checked radio. With none checked it becomes null, which
        /// makes the DKS save and DKSEnabled do nothing.
        /// </summary>
        public void SwitchBtn()
        {
            Applybtn = KeyFunctionList.ToList().Find(v => (bool)v.IsChecked);
            if (Applybtn != null)
            { RadioButton_Click(Applybtn, null); }
        }

        private void list_Functon_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {


            DKSEnabled();
        }
        /// <summary>
        /// Acts only when a key is selected and function entry 5 is chosen in list_Functon. A key
        /// already marked 0xDA goes straight to ControlDKS; otherwise the DKS limit is checked
        /// first.
        /// </summary>
        private void DKSEnabled()
        {

            if (Applybtn != null && list_Functon.SelectedIndex == 5)
            {
                Byte keyIndex = Convert.ToByte(KeyFunctionList.ToList().FindIndex(v => v == Applybtn));
                if (mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[keyIndex].cbFunctionIndex == 0xDA)
                {
                    ControlDKS(keyIndex);
                }
                else
                {
                    // Only keys that have a tooltip are scanned, so ToString below never sees a
                    // null ToolTip.
                    var radioBtnList = KeyFunctionList.ToList().FindAll(v => v.ToolTip != null);
                    // Hidden first, so the limit notice appears only when the count below reaches
                    // DKSCount. For example, with DKSCount 4 and four keys tooltipped "DKS", a
                    // fifth key shows the notice and stops.
                    dksEnabled.Visibility = Visibility.Collapsed;
                    if (radioBtnList.Count > 0)
                    {

                        if (radioBtnList.FindAll(v => v.ToolTip.ToString() == "DKS").Count >= DKSCount)
                        {
                            dksEnabled.Visibility = Visibility.Visible;
                            return;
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

        private void ControlDKS(byte keyIndex)
        {
        }
        /// <summary>
        /// While per-key mode is off, Up and Down are swallowed so they cannot move this slider;
        /// Left and Right still reach it.
        /// </summary>
        private void cbMakeDistance_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if ((e.Key == Key.Up || e.Key == Key.Down) && ckSetting.IsChecked == false)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Same arrow-key rule as the make-distance slider.
        /// </summary>
        private void cbBreakDistance_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if ((e.Key == Key.Up || e.Key == Key.Down) && ckSetting.IsChecked == false)
            {
                e.Handled = true;
            }
        }
        private void KeyValueMode()
        {
        }
        /// <summary>
        /// Game preset sets make and break distance to 4 for every key in one call. The cache and
        /// labels change only if the device accepts it. The label becomes the plain distance,
        /// replacing any three-part RT label, and the font size is left as it was.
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
        /// Office preset: the same flow as the game preset with distances of 16.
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
        /// The check flag is set on the local socdMode, serialized with StructToBytes and sent. The
        /// profile's own flag is assigned only after the device call returns true.
        /// </summary>
        private void msSOCD_Click(object sender, RoutedEventArgs e)
        {
            GAMING_SOCD_XUN_JIE_MODE_DATA socdMode = mPROFILE_TYPE.cbSocdMode;
            socdMode.SocdXunJieMode.cbCheckFlag = (byte)(msSOCD.IsChecked == true ? 1 : 0);
            byte[] bytes = kmp_SDK.StructToBytes(socdMode);
            if (Device_SDK.DeviceApi_SetKeyCollaboration(new StringBuilder(mDeviceCLS.DEVICE_ID), bytes, bytes.Length))
            {
                mPROFILE_TYPE.cbSocdMode.SocdXunJieMode.cbCheckFlag = socdMode.SocdXunJieMode.cbCheckFlag;
            }
        }

        /// <summary>
        /// Enters SOCD edit mode: it swaps the edit and cancel buttons and resets both assignment
        /// buttons to Tag 0 with the localized caption. Each key checkbox lines up by index with
        /// the selected layer's KeyTable. Keys holding 0x98 or the DKS marker 0xDA are disabled and
        /// tagged "1" without clearing their check, and all others are unchecked and enabled.
        /// </summary>
        private void btnsocdedit_Click(object sender, RoutedEventArgs e)
        {
            btnsocdedit.IsEnabled = false;
            btnsocdCacel.IsEnabled = true;
            btnSOCD2.Tag = 0;
            btnSOCD1.Tag = 0;
            btnSOCD2.Content = Internationalization.FindString("Utility.SOCD.Assign");
            btnSOCD1.Content = Internationalization.FindString("Utility.SOCD.Assign");
            for (int i = 0; i < ckSOCDList.Count; i++)
            {
                ckSOCDList[i].ToolTip = null;
                if (mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[i].cbFunctionIndex == 0x98)
                {
                    ckSOCDList[i].IsEnabled = false;
                    ckSOCDList[i].ToolTip = "1";

                }
                else if (mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[i].cbFunctionIndex == 0xDA)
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
        /// Applies the RT switch to the checked keys in per-key mode, or to every key otherwise.
        /// Each key is packed as one RapidTriggersStruct with flag 3 (on) or 2 (off) plus its
        /// cached values. The structs are laid end to end in a byte buffer for
        /// DeviceApi_SetRapidTriggle.
        /// </summary>
        private void msRTSwitch_Click(object sender, RoutedEventArgs e)
        {
            
            List<CheckBox> tempList;
            if (ckSetting.IsChecked == true)
            {
                tempList = KeySettingList.FindAll(v => (bool)v.IsChecked);
            }
            else
            {
                tempList = KeySettingList;
            }
            // In per-key mode with nothing checked, the array is empty and a zero-length buffer is
            // still passed to the device call.
            RapidTriggersStruct[] structArray = new RapidTriggersStruct[tempList.Count];


            int size_array = Marshal.SizeOf(typeof(RapidTriggersStruct));
            int size = size_array * structArray.Length;
            byte[] bytes = new byte[size];

            // One unmanaged buffer, one struct in size, is reused for every key. Each struct is
            // copied out to offset i * size_array, so with n-byte structs the third key starts at
            // byte 2n.
            IntPtr structPtr = Marshal.AllocHGlobal(size_array);

            for (int i = 0; i < tempList.Count; i++)
            {

                structArray[i].Data.cbFlag = (bool)msRTSwitch.IsChecked ? (byte)3 : (byte)2;
                // cbIndex is the key's position in KeySettingList and selects its cached magnetism
                // entry.
                structArray[i].cbIndex = (byte)KeySettingList.FindIndex(v => v == tempList[i]);
                structArray[i].Data.cbMakeDistance = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[structArray[i].cbIndex].cbMakeDistance;
                structArray[i].Data.cbBreakDistance = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[structArray[i].cbIndex].cbBreakDistance;
                structArray[i].Data.cbBreakPos = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[structArray[i].cbIndex].cbBreakPos;
                structArray[i].Data.cbMakePos = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[structArray[i].cbIndex].cbMakePos;
                structArray[i].Data.cbTriggerDistance = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[structArray[i].cbIndex].cbTriggerDistance;
                structArray[i].Data.wDeadZone = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[structArray[i].cbIndex].wDeadZone;



                // fDeleteOld is false because the buffer holds raw bytes from AllocHGlobal or from
                // the previous copy, not a struct whose fields need releasing.
                Marshal.StructureToPtr(structArray[i], structPtr, false);
                Marshal.Copy(structPtr, bytes, i * size_array, size_array);
            }
            Marshal.FreeHGlobal(structPtr);

            if (!Device_SDK.DeviceApi_SetRapidTriggle(new StringBuilder(mDeviceCLS.DEVICE_ID), bytes, size, (bool)LowTime_Flag.IsChecked))
            {
                // On failure, the cache and labels keep their old values, but the slider enabling
                // below still follows the switch.
                MessageBox.Show("RT设置失败");
            }
            else
            {
                // The profile copy and the key labels take the new RT flag only once the device
                // accepts the write.
                for (int i = 0; i < tempList.Count; i++)
                {
                    // Cache and label take the new flag, so ShowTriggersValue and
                    // LowTime_Flag_Click see the same RT state later.
                    mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[structArray[i].cbIndex].cbFlag = structArray[i].Data.cbFlag;
                    if ((bool)msRTSwitch.IsChecked)
                    {
                        tempList[i].Tag = structArray[i].Data.cbMakePos + " " + structArray[i].Data.cbMakeDistance + " " + structArray[i].Data.cbBreakDistance;
                        tempList[i].FontSize = 8;
                    }
                    else
                    {
                        tempList[i].Tag = structArray[i].Data.cbMakePos;
                        tempList[i].FontSize = 9.5;
                    }
                }
            }

            // With RT on, all three sliders are enabled unless per-key mode has no key checked.
            // With RT off, the distance sliders are disabled and cbRTKey stays enabled unless
            // per-key mode has no key checked.
            if ((bool)msRTSwitch.IsChecked)
            {
                if (ckSetting.IsChecked == false)
                {
                    cbRTKey.IsEnabled = true;
                    cbMakeDistance.IsEnabled = true;
                    cbBreakDistance.IsEnabled = true;
                }
                else
                {
                    if (KeySettingList.Exists(v => (bool)v.IsChecked))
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
                    if (KeySettingList.Exists(v => (bool)v.IsChecked))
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
        /// Hovering calls ShowRTValue only in all-keys mode; with per-key mode on, it does nothing.
        /// </summary>
        private void cbMakeDistance_MouseEnter_1(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (ckSetting.IsChecked == false)
            {
                ShowRTValue();
            }
        }

        /// <summary>
        /// Same hover rule as the make-distance slider.
        /// </summary>
        private void cbBreakDistance_MouseEnter_1(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (ckSetting.IsChecked == false)
            {
                ShowRTValue();
            }
        }
    }
}
