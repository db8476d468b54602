/*
 * Handles the trigger, lighting, key-function and update-tool controls of the device page, turning
 * user actions into Device_SDK calls and keeping the profile tables in mPROFILE_TYPE in step with
 * what the device accepted. Rapid-trigger edits run in one of two modes chosen by ckSetting:
 * unchecked, every key gets the slider values in one request; checked, only the checked key boxes
 * are written, one request each. ReleaseKeyRTValue then redraws the per-key labels from the table.
 * Lighting controls all end in a call to LightSetting, and the speed and brightness boxes are
 * rebuilt from their grids on Loaded and drawn from LightInfo. Reset buttons restore one device
 * area, then reload the profile and reinitialise the matching controls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DeviceUILibrary;
using System.Diagnostics;
using System.IO;

using MacroUI;
using DeviceUI.Control;
using DeviceUI.SDK;
using DeviceUI.Function;



namespace DeviceUI
{
    /// <summary>
    /// DeviceSOCD.xaml 的交互逻辑
    /// </summary>

    // Key击穿定位快速RT
    public partial class DeviceSOCD : UserControl, IDeviceAction
    {
        #region 按键设置
        /// <summary>
        /// Switches between the two rapid-trigger modes. Unchecked means every key shares the
        /// slider values: the position slider is enabled, the distance sliders follow msRTSwitch,
        /// and every key box is cleared so no earlier selection carries into global mode. Checked
        /// means only selected keys are written: the position slider is disabled, and the distance
        /// sliders are enabled only while at least one key box is checked.
        /// </summary>
        private void ckSetting_Click(object sender, RoutedEventArgs e)
        {

            if (ckSetting.IsChecked == false)
            {
                ckSetting.Content = Internationalization.FindString("Utility.Main.SetRelaxKey");
                cbRTKey.IsEnabled = true;
                if (msRTSwitch.IsChecked == true)
                {
                    
                    cbBreakDistance.IsEnabled = true;
                    cbMakeDistance.IsEnabled = true;
                }
                else
                {
                    cbBreakDistance.IsEnabled = false;
                    cbMakeDistance.IsEnabled = false;
                }
                foreach (CheckBox item in KeySettingList)//按键清空
                {
                    item.IsChecked = false;
                }
            }
            else
            {
                ckSetting.Content = Internationalization.FindString("Utility.Main.SetRelaxKey");
                if (KeySettingList.Exists((v) => v.IsChecked == true))
                {
                    cbBreakDistance.IsEnabled = true;
                    cbMakeDistance.IsEnabled = true;
                    cbRTKey.IsEnabled = false;
                }
                else
                {
                    cbBreakDistance.IsEnabled = false;
                    cbMakeDistance.IsEnabled = false;
                    cbRTKey.IsEnabled = false;
                }
            }
        }
        #endregion
        /// <summary>
        /// Restores the trigger area to factory settings on the device. Only when that call returns
        /// true does it reread the profile and reset the latency, key selection and rapid-trigger
        /// controls; on false nothing on the page changes.
        /// </summary>
        private void btnallnocheck_Click(object sender, RoutedEventArgs e)
        {
            if (Device_SDK.All_RestoreFactory(mDeviceCLS.DEVICE_ID, Device_SDK.AREA_TRIGGER))
            {
                // The UI thread blocks for 200 ms between the restore and the profile reread.
                // InitRTControl runs last, so its slider defaults are what the page shows
                // afterwards.
                System.Threading.Thread.Sleep(200);
       
                SwitchProfile();
                InitLowLatencyMode();
                UncheckAllKeys();
                InitRTControl();
            }
        }


        #region  快速RT
        /// <summary>
        /// Puts the rapid-trigger controls back to their page defaults: position 15, both distances
        /// 10, the RT switch on and global mode selected. Only the controls change; nothing is sent
        /// to the device and the profile table is left as it is.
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

        private void cbMakeDistance_PreviewMouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {

        }

        /// <summary>
        /// Redraws each key box's Tag text from the current trigger layer of the profile table, and
        /// does nothing unless the given slider has keyboard focus. With msRTSwitch on, the text is
        /// make position, make distance and break distance joined by spaces, so 15, 10 and 10 give
        /// "15 10 10"; with it off, only the make position is shown. In per-key mode only checked
        /// boxes are redrawn and the method returns before the all-keys loop; in global mode every
        /// box is redrawn and font sizes are left alone.
        /// </summary>
        public void ReleaseKeyRTValue(Slider slider)//Key击穿定位值
        {
            if (slider.IsFocused)
            {
                if(ckSetting.IsChecked == true)
                {
                    for (int i = 0; i < KeySettingList.Count; i++)
                    {
                        if (msRTSwitch.IsChecked == true)
                        {
                            if (KeySettingList[i].IsChecked == true)
                            {
                                KeySettingList[i].Tag = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[i].cbMakePos + " " + mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[i].cbMakeDistance + " " + mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[i].cbBreakDistance;
                                // The three-value text uses a smaller font (8) than the single
                                // value (9.5).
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
                    return;

                }
                
                
                //上下行程设置
                for (int i = 0; i < KeySettingList.Count; i++)
                {
                    // Index i addresses both KeySettingList and KEY_MAGNETISMs, so both must be in
                    // the same key order, and the table needs at least as many entries as there
                    // are boxes.
                    if (msRTSwitch.IsChecked == true)
                    {
                        KeySettingList[i].Tag = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[i].cbMakePos+" "+ mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[i].cbMakeDistance+" "+mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[i].cbBreakDistance;

                
                    }
                    else
                    {
                        KeySettingList[i].Tag = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[i].cbMakePos;

                    }
                }
            }
        }

       

        /// <summary>
        /// Sends rapid-trigger settings when the distance slider is released. Slider values are
        /// cast to byte, which drops any fraction, so 10.6 is sent as 10. In both branches cbFlag
        /// is 3 when msRTSwitch is checked and 2 otherwise.
        /// </summary>
        private void cbBreakDistance_PreviewMouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {

            //执行快速RT
            if (ckSetting.IsChecked == false)
            {
                // Global mode: one request carries the same values for every key. cbIndex is 255
                // here, whereas the other branch puts a key's list position in it. Make and break
                // position both come from cbRTKey, and the trigger distance is copied from the
                // first key of the current layer.
                DeviceApi_KeyCollaboration_Case.RapidTriggersStruct Data = new DeviceApi_KeyCollaboration_Case.RapidTriggersStruct();
                Data.cbIndex = 255;
                Data.Data.cbMakeDistance = (byte)cbMakeDistance.Value;
                Data.Data.cbBreakDistance = (byte)cbBreakDistance.Value;
                Data.Data.cbMakePos = (byte)cbRTKey.Value;
                Data.Data.cbBreakPos = (byte)cbRTKey.Value;
                Data.Data.cbTriggerDistance = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[0].cbTriggerDistance;
                Data.Data.cbFlag = msRTSwitch.IsChecked == true ? (byte)3 : (byte)2;
                byte[] buffer = kmp_SDK.StructToBytes(Data);
                // The local table takes the new values for every key only when the device accepts
                // the request. A failed call leaves the table and labels as they were and shows no
                // message.
                if (Device_SDK.DeviceApi_SetRapidTriggle(new StringBuilder(mDeviceCLS.DEVICE_ID), buffer, buffer.Length, false))
                {
                    for (int i = 0; i < KeySettingList.Count; i++)
                    {
                        // Each Tag first gets the bare position number. ReleaseKeyRTValue below
                        // replaces it with the full text only if cbRTKey has focus; otherwise the
                        // bare number stays.
                        KeySettingList[i].Tag = cbRTKey.Value.ToString();
                        mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[i].cbBreakPos = (byte)cbRTKey.Value;
                        mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[i].cbMakePos = (byte)cbRTKey.Value;
                        mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[i].cbMakeDistance = (byte)cbMakeDistance.Value;
                        mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[i].cbBreakDistance = (byte)cbBreakDistance.Value;
                    }
                    
                   

                    ReleaseKeyRTValue(cbRTKey);

                }
            }
            else
            {
                // Per-key mode: one request per checked box. The key index is the box's position
                // in KeySettingList, found by reference, so checked boxes 2 and 5 give two
                // requests with cbIndex 2 and 5. Make and break distances are read back from the
                // table for that key rather than taken from the sliders, so only the position
                // changes for these keys.
                List<CheckBox> tempList = KeySettingList.FindAll((v) => v.IsChecked == true);
                DeviceApi_KeyCollaboration_Case.RapidTriggersStruct[] Data = new DeviceApi_KeyCollaboration_Case.RapidTriggersStruct[tempList.Count];

                for (int i = 0; i < tempList.Count; i++)
                {
                    Data[i].cbIndex = (byte)KeySettingList.FindIndex((v) => v == tempList[i]);
                    Data[i].Data.cbMakeDistance = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[Data[i].cbIndex].cbMakeDistance;
                    Data[i].Data.cbBreakDistance = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[Data[i].cbIndex].cbBreakDistance;
                    Data[i].Data.cbMakePos = (byte)cbRTKey.Value;
                    Data[i].Data.cbBreakPos = (byte)cbRTKey.Value;
                    Data[i].Data.cbTriggerDistance = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[Data[i].cbIndex].cbTriggerDistance;
                    Data[i].Data.cbFlag = msRTSwitch.IsChecked == true ? (byte)3 : (byte)2;
                    byte[] buffer = kmp_SDK.StructToBytes(Data[i]);
  
                    // Each selected key is sent as its own request. A failure shows a message and
                    // the loop carries on with the remaining keys; the local table takes the new
                    // position only when the device accepts it.
                    if (!Device_SDK.DeviceApi_SetRapidTriggle(new StringBuilder(mDeviceCLS.DEVICE_ID), buffer, buffer.Length, false))
                    {
                        System.Windows.MessageBox.Show("RT设置失败");

                    }
                    else
                    {
                        mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[Data[i].cbIndex].cbBreakPos = (byte)cbRTKey.Value;
                        mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[Data[i].cbIndex].cbMakePos = (byte)cbRTKey.Value;
                    }
                }
                // Runs after the loop whether or not any request failed. It redraws from the
                // table, which holds the new position only for the keys the device accepted.
                ReleaseKeyRTValue(cbRTKey);

            }

        }

        #endregion
        #region 灯效
        /// <summary>
        /// The effect is sent only when an item is selected; closing the list with no selection
        /// (index -1) sends nothing.
        /// </summary>
        private void comLightEff_DropDownClosed(object sender, EventArgs e)
        {
            if (comLightEff.SelectedIndex >= 0)
            {
                LightSetting();
            }
        }

        /// <summary>
        /// The switch, speed, brightness and picker handlers below each send the current light
        /// state through LightSetting, with no checks of their own.
        /// </summary>
        private void ckSwitchLight_Click(object sender, RoutedEventArgs e)
        {
            LightSetting();
        }

        private void sldLightSpeed_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            LightSetting();
        }

        private void sldLightBrighines_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            LightSetting();
        }

        private void thumb1_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            LightSetting();
        }

        /// <summary>
        /// Moves the colour picker thumb to the clicked point and takes the colour under it. The
        /// thumb's left/top is the click minus half the thumb width, clamped to no less than -7 and
        /// no more than the map size minus half the thumb. The pixel is then read 7 pixels right
        /// and down from that corner. For example, if thumb1.Width were 14, a click at X = 100
        /// gives left 93 and samples column 100, while a click at X = 0 gives left -7 and samples
        /// column 0.
        /// </summary>
        private void ii_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Point point = e.GetPosition(ii);  //获取相对于ii一图片的位置
            double X = point.X;
            double Y = point.Y;
            //对取色器顶部左边值进行判断；图片真正颜色顶部
            double DefaultLeft = Math.Max(-7, Math.Min(X - thumb1.Width / 2, Map.Width - thumb1.Width / 2));
            double DefaultTop = Math.Max(-7, Math.Min(Y - thumb1.Width / 2, Map.Height - thumb1.Height / 2));
            // GetPixel returns a System.Drawing.Color, so it is rebuilt as a WPF Color with the
            // same alpha, red, green and blue before it reaches the colour bar and the RGB text.
            System.Drawing.Color color = Map.GetPixel((int)DefaultLeft + 7, (int)DefaultTop + 7);
            settingColorBar(System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B));
            SetRGBText(color.R, color.G, color.B, true, false);
            Canvas.SetLeft(thumb1, DefaultLeft);
            Canvas.SetTop(thumb1, DefaultTop);

            // The brightness thumb is centred on the left end of its track by offsetting it half
            // its width to the left.
            Canvas.SetLeft(BrightnessThumb, 0 - BrightnessThumb.Width / 2);
        }

        #region 速度与亮度预设设置
        /// <summary>
        /// Stores a brightness level in the profile's LightInfo and in btnBrightness.Tag, then
        /// fills the brightness boxes upward: every box whose Tag is at or below the level is
        /// checked. With boxes tagged 1 to 5, level 3 checks 1, 2 and 3. The box loop is skipped
        /// while the list is still empty, before G_Loaded has filled it.
        /// </summary>
        public void settingLightBrightness(byte lv)
        {
            mPROFILE_TYPE.LightInfo.cbLightBrightness = lv;
            btnBrightness.Tag = lv;
            if (radiosBrightness.Count > 0)
            {

                foreach (CheckBox check in radiosBrightness)
                {
                    if (Convert.ToInt16(check.Tag) <= lv)
                    {
                        check.IsChecked = true;
                    }
                    else
                    {
                        check.IsChecked = false;

                    }

                }
            }

        }
        /// <summary>
        /// Works like the brightness setter but with the comparison reversed: boxes whose Tag is at
        /// or above the level are checked. With boxes tagged 1 to 5, level 2 checks 2, 3, 4 and 5.
        /// </summary>
        public void settingLightSpeed(byte lv)
        {
            mPROFILE_TYPE.LightInfo.cbLightSpeed = lv;
            btnSpeed.Tag = lv;
            if (radiosSpeed.Count > 0)
            {

                foreach (CheckBox check in radiosSpeed)
                {
                    if (Convert.ToInt16(check.Tag) >= lv)
                    {
                        check.IsChecked = true;
                    }
                    else
                    {
                        check.IsChecked = false;

                    }

                }
            }

        }
        private void G_Loaded(object sender, RoutedEventArgs e)
        {
            // The grid named "g" holds the speed boxes and any other grid holds the brightness
            // boxes. Clearing each list first means a second Loaded does not add duplicates, and
            // the Click handler is removed before it is attached again.
            if ((sender as Grid).Name == "g")
            {
                radiosSpeed.Clear();
                foreach (var item in (sender as Grid).Children)
                {
                    if (item is CheckBox)
                    {
                        CheckBox check = (item as CheckBox);
                        check.Click -= new RoutedEventHandler(SpeedBox_Click);
                        check.Click += new RoutedEventHandler(SpeedBox_Click);
                        radiosSpeed.Add(check);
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
                        CheckBox check = (item as CheckBox);
                        check.Click -= new RoutedEventHandler(BrightnessBox_Click);
                        check.Click += new RoutedEventHandler(BrightnessBox_Click);
                        radiosBrightness.Add(check);
                    }
                }
            }
            // Runs on the Loaded of either grid, so after the first load one list may still be
            // empty; the loops in InitLightSpeedBright then simply skip it.
            InitLightSpeedBright(mPROFILE_TYPE.LightInfo.cbLightSpeed, mPROFILE_TYPE.LightInfo.cbLightBrightness);
        }
        /// <summary>
        /// Rebuilds the speed boxes from the clicked box's Tag. All are cleared, then each box
        /// whose Tag is at or above the clicked one is checked, matching settingLightSpeed. Here
        /// the new level goes only into btnSpeed.Tag, not into LightInfo, before LightSetting runs.
        /// </summary>
        private void SpeedBox_Click(object sender, RoutedEventArgs e)
        {
            int tagnum = Convert.ToInt16((sender as CheckBox).Tag);
            btnSpeed.Tag = tagnum;
            for (int i = 0; i < radiosSpeed.Count; i++)
            {
                radiosSpeed[i].IsChecked = false;


            }
            for (int i = 0; i < radiosSpeed.Count; i++)
            {
                int i1 = Convert.ToInt16(radiosSpeed[i].Tag);
                if (tagnum <= i1)
                {
                    radiosSpeed[i].IsChecked = true;
                }
            }
            LightSetting();
        }
        /// <summary>
        /// Mirror of SpeedBox_Click for brightness: boxes whose Tag is at or below the clicked one
        /// end up checked, so clicking the box tagged 4 checks 1 to 4.
        /// </summary>
        private void BrightnessBox_Click(object sender, RoutedEventArgs e)
        {
            int tag = Convert.ToInt16((sender as CheckBox).Tag);
            btnBrightness.Tag = tag;
            for (int i = 0; i < radiosBrightness.Count; i++)
            {
                radiosBrightness[i].IsChecked = false;


            }
            for (int i = 0; i < radiosBrightness.Count; i++)
            {
                int i1 = Convert.ToInt16(radiosBrightness[i].Tag);
                if (tag >= i1)
                {

                    radiosBrightness[i].IsChecked = true;
                }
            }
            LightSetting();
        }
        /// <summary>
        /// Clears every speed and brightness box, checks them again from the given levels using the
        /// same rules as the two setters, then writes both levels into the buttons' Tags. Unlike
        /// the setters, it does not write LightInfo.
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
                // Tags are parsed with Convert.ToByte here, so every box Tag must be a whole
                // number from 0 to 255, or the conversion throws.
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


        #endregion 
        /// <summary>
        /// Lays out the light controls for the chosen effect, keyed on the selected item's Tag. "0"
        /// shows speed without the RGB panel and widens both buttons to 400. "1" shows speed and
        /// the RGB panel at width 120. "2" hides speed and shows the RGB panel. Any other Tag
        /// leaves the layout unchanged, except that tbl_Speed still follows btnSpeed's visibility.
        /// </summary>
        private void comLightEff_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            if (comLightEff.SelectedIndex >= 0)
            {


                //当灯光模式为自定义
                if ((comLightEff.SelectedItem as ListBoxItem).Tag.ToString() == "0")
                {

                    btnSpeed.Visibility = Visibility.Visible;
                    SpRGB.Visibility = Visibility.Collapsed;
                    btnSpeed.Width = 400;
                    btnBrightness.Width = 400;

                }
                //当灯光模式为静态带RGB进行操作
                if ((comLightEff.SelectedItem as ListBoxItem).Tag.ToString() == "1")
                {


                    btnSpeed.Visibility = Visibility.Visible;
                    btnSpeed.Width = 120;
                    btnBrightness.Width = 120;
                    SpRGB.Visibility = Visibility.Visible;
                    // The RGB text is refilled from the checked colour label each time the panel
                    // is shown.
                    InitColorRGBText();
                }
                //当灯光模式为关灯或常亮状态时
                if ((comLightEff.SelectedItem as ListBoxItem).Tag.ToString() == "2")
                {

                    btnSpeed.Visibility = Visibility.Collapsed;
                    btnSpeed.Width = 120;
                    btnBrightness.Width = 120;
                    SpRGB.Visibility = Visibility.Visible;
                    InitColorRGBText();
                }
                tbl_Speed.Visibility = btnSpeed.Visibility;
            }
            // LightSetting runs only when the pointer is over the list. A selection set from code
            // while the pointer is elsewhere changes the layout without sending anything.
            if (comLightEff.IsMouseOver)
            {
                LightSetting();
            }

        }
        /// <summary>
        /// Reads the colour of the first checked label in LabelsList; this needs a checked label
        /// whose Background is a SolidColorBrush.
        /// </summary>
        private void InitColorRGBText()
        {
            SolidColorBrush colorBrush = LabelsList.ToList().Find(v => v.IsChecked == true).Background as SolidColorBrush;
            System.Windows.Media.Color color = colorBrush.Color;
            SetRGBText(color.R, color.G, color.B, false, true);
        }
        #endregion 灯效

        #region Key功能

        /// <summary>
        /// Assigns the picked macro to the key button held in Applybtn. The button's position in
        /// KeyFunctionList is the key index in the table of the layer chosen in list_KeyModel. If
        /// the key already has function 152, the macro on the device is read first, and SetMacro
        /// runs only when CheckMacro reports a difference, because &amp;&amp; stops at the first
        /// false. An identical macro leaves applied false, so the UI is not touched.
        /// </summary>
        private void lb_ApplyMacro_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (Applybtn != null && KeyFunctionList.Count > 0)
            {
                byte btnIndex = Convert.ToByte(KeyFunctionList.ToList().FindIndex((v) => v == Applybtn));
                if (lb_ApplyMacro.SelectedIndex >= 0)
                {
                    MacroData macroData = lb_ApplyMacro.SelectedItem as MacroData;
                    string macroId = macroData.ID.ToString();
                    MacroAPI.MACRO_DATA_EX macro = macroSDK.Get_MACRO_DATA_EX(macroId);
                    bool applied;
                    if (mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[btnIndex].cbFunctionIndex == 152)
                    {
                        //已是宏功能时，仅在宏内容不同时写入
                        MacroAPI.MACRO_DATA_EX deviceMacro = Device_SDK.GetKeyFunction(mDeviceCLS.DEVICE_ID, list_KeyModel.SelectedIndex, btnIndex, mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[btnIndex].cbFunctionIndex);
                        applied = CheckMacro(deviceMacro, macro) && Device_SDK.SetMacro(mDeviceCLS.DEVICE_ID, list_KeyModel.SelectedIndex, btnIndex, 152, macro);
                    }
                    else
                    {
                        applied = Device_SDK.SetMacro(mDeviceCLS.DEVICE_ID, list_KeyModel.SelectedIndex, btnIndex, 152, macro);
                    }
                    // On success the button gets a tint and the macro name as its tooltip. The
                    // table entry is set to 152, so a later pick on this key takes the
                    // compare-first path.
                    if (applied)
                    {
                        rbMacro.IsChecked = true;
                        unCheck(rbMacro);
                        Applybtn.Background = new SolidColorBrush((System.Windows.Media.Color)ColorConverter.ConvertFromString("#99FDC415"));
                        Applybtn.ToolTip = macroData.Name;
                        mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[btnIndex].cbFunctionIndex = 152;
                        ShowMacroList(macro);
                    }
                }
            }
        }

        //宏内容不同返回true
        public bool CheckMacro(MacroAPI.MACRO_DATA_EX localMacro, MacroAPI.MACRO_DATA_EX DeviceMacro)
        {
            // Returns true when any compared part differs: the size and name in the macro data
            // head, the macro ID, the flag and the key table. Arrays are compared element by
            // element with SequenceEqual, so false means all five match.
            bool isSame = localMacro.MacroData.Head.wSize == DeviceMacro.MacroData.Head.wSize
                && localMacro.MacroData.Head.chName.SequenceEqual(DeviceMacro.MacroData.Head.chName)
                && localMacro.Head.szMacroID.SequenceEqual(DeviceMacro.Head.szMacroID)
                && localMacro.MacroData.Data.cbFlag == DeviceMacro.MacroData.Data.cbFlag
                && localMacro.MacroData.Data.KeyTable.SequenceEqual(DeviceMacro.MacroData.Data.KeyTable);
            return !isSame;
        }

        /// <summary>
        /// Restores the light area on the device, waits 500 ms on the UI thread, then rereads the
        /// profile and redraws the light controls; nothing happens if the restore fails.
        /// </summary>
        private void btnLightReset_Click(object sender, RoutedEventArgs e)
        {
            if (Device_SDK.All_RestoreFactory(mDeviceCLS.DEVICE_ID, Device_SDK.AREA_LIGHT))
            {
                System.Threading.Thread.Sleep(500);
                SwitchProfile();
                InitLight();
            }
        }

        /// <summary>
        /// Restores the key area, then rebuilds the layout for the chosen layer: index 0 of
        /// list_KeyModel uses Normal_Layout and any other index uses FN_Layout. Unlike the other
        /// two resets, there is no wait between the restore and the reread.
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

        //复位初始化控件
        public void ResetBtnControl()
        {
            // Puts the key-function controls back to their reset state: no macro selected, the
            // reset option checked and list_Functon on index 4. Setting SelectedIndex to -1 can
            // raise lb_ApplyMacro_SelectionChanged, which ignores a negative index.
            lb_ApplyMacro.SelectedIndex = -1;
     
            rbMacro.IsChecked = false;
            rbKeyReset.IsChecked = true;
            unCheck(rbKeyReset);
            list_Functon.SelectedIndex = 4;

        }
        #endregion key功能

        #region 调用设备升级工具
        /// <summary>
        /// Starts the external update tool with the device's name and path, after calling OnExit.
        /// Any exception, such as Start failing because the executable is absent from the fallback
        /// folder too, is caught and reported with a message box.
        /// </summary>
        private void lbShow_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                bool boolwired = false;
                string deviceName = mDeviceCLS.DEVICE_NAME;
                // Embedded NUL characters are stripped from the device ID before it is used as the
                // path argument.
                string devicePath = mDeviceCLS.DEVICE_ID.Replace("\0", "");
                // A name containing a space is wrapped in quotes so it stays one token in the
                // argument string.
                if (deviceName.Contains(" "))
                {
                    deviceName = "\"" + deviceName + "\"";
                }
                string strFilePath = System.AppDomain.CurrentDomain.BaseDirectory + "Tools\\DeviceUpdate.exe";
                string strCommonApplicationData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                // The tool is looked for under CommonApplicationData first; the path above, in
                // the host's own Tools folder, is the fallback when it is missing there.
                strFilePath = string.Format(@"{0}\Northwind\GamingUtility\{1}", strCommonApplicationData, "Tools\\DeviceUpdate.exe");
                // The run path is this executable's own path with its file name swapped for
                // another executable name, quoted as one token.
                string runPath = "\"" + System.Windows.Forms.Application.ExecutablePath.Replace("NORTHWIND.exe", "GamingUtility.exe") + "\"";
                // The arguments are space-separated key=value pairs. boolwired is false here, so
                // extra is "wireless", and pair is 1.
                string tempArg = string.Format("device={0} device_path={1} extra={2} time={3} pair={4} RunPath={5} ", deviceName, devicePath, boolwired ? "wired" : "wireless", MyXml.int_elapsed_time, 1, runPath);
                if (File.Exists(strFilePath))
                {

                    Process process = new Process();
                    ProcessStartInfo processStartInfo = new ProcessStartInfo(strFilePath, tempArg);
                    process.StartInfo = processStartInfo;
                    // With UseShellExecute on, the tool starts through the shell with its own
                    // folder as the working directory. Disposing the Process object afterwards
                    // only releases this side's handle; the started tool keeps running.
                    process.StartInfo.UseShellExecute = true;
                    process.StartInfo.WorkingDirectory = Path.GetDirectoryName(strFilePath);
                    // OnExit is called before Start in both branches, so it has already run if
                    // Start then throws.
                    OnExit();
                    process.Start();
                    process.Dispose();
                }
                else
                {
                    strFilePath = System.AppDomain.CurrentDomain.BaseDirectory + "Tools\\DeviceUpdate.exe";
                    Process process = new Process();
                    ProcessStartInfo processStartInfo = new ProcessStartInfo(strFilePath, tempArg);
                    process.StartInfo = processStartInfo;
                    process.StartInfo.UseShellExecute = true;
                    process.StartInfo.WorkingDirectory = Path.GetDirectoryName(strFilePath);
                    OnExit();
                    process.Start();
                    process.Dispose();
                }
            }
            catch (Exception)
            {
                System.Windows.MessageBox.Show("调用DeviceUpdate.exe失败");

            }

        }
        #endregion
        #region 配置名称保存

        #endregion 
        /// <summary>
        /// Marking every key event handled in the preview stage stops keyboard input from reaching
        /// the profile list, so keys cannot change its selection or text.
        /// </summary>
        private void comPofile_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            e.Handled = true;

        }
        #region 按键设置内容
        /// <summary>
        /// Opens the key picker dialog and, only when it returns true, stores the picked key code
        /// in the button's Tag. A code of 0 clears the button's text; any other code shows the
        /// key's display string.
        /// </summary>
        private void btnDKS1_Click(object sender, RoutedEventArgs e)
        {

            SelectKeyBoard selectKeyBoard = new SelectKeyBoard();
            if (selectKeyBoard.ShowDialog() == true)
            {
                (sender as Button).Tag = selectKeyBoard.KeyCode;
                if (selectKeyBoard.KeyCode != 0)
                {
                    (sender as Button).Content = selectKeyBoard.KeyStr;
                }
                else
                {
                    (sender as Button).Content = string.Empty;
                }
            }
        }
        #endregion
    }
}
