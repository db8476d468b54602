/*
 * Holds three parts of the device control: pushing one rapid-trigger break distance to every
 * checked key, editing and saving a two-key SOCD pair, and keeping the RGB text boxes, the hue
 * picker image and the brightness bar in step. Device writes go through Device_SDK, and the cached
 * profile in mPROFILE_TYPE changes only after the device call succeeds. The colour code shares
 * state: settingColorBar builds g_lightBmp, and FindColorPositions and both brightness handlers
 * sample it, so settingColorBar must run before them. SetRGBText sets the g_bIsGetColorForImg and
 * g_bIsColorTextSetting flags, and RGBTestChanged reads them to decide whether to re-place the
 * thumbs and call LightSetting.
 */
using DeviceUI.SDK;
using DeviceUILibrary;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using static DeviceUI.SDK.DeviceApi_KeyCollaboration_Case;

namespace DeviceUI
{
    /// <summary>
    /// Interaction logic for DeviceSOCD_1K.xaml
    /// </summary>
    public partial class DeviceSOCD_1K : UserControl , IDeviceAction 
    {
        #region RT连续跳
        /// <summary>
        /// Sends one record per checked key in a single call, then updates the cache and key labels
        /// only if the device accepts it. Each record keeps the key's cached make distance, make
        /// and break positions, trigger distance and dead zone for the current trigger layer, so
        /// only the break distance changes.
        /// </summary>
        public void SettingKeyRTcbBreakDistance(Byte newBreakDistance)
        {
            List<CheckBox> tempList = KeySettingList.FindAll(v => v.IsChecked == true);
            RapidTriggersStruct[] RapidTriggers = new RapidTriggersStruct[tempList.Count];

            // The buffer is one record per checked key laid end to end, so with 3 checked keys and
            // a record of S bytes, key i fills bytes i*S through i*S+S-1.
            int structSize = Marshal.SizeOf(typeof(RapidTriggersStruct));
            int dataSizeInBytes = structSize * RapidTriggers.Length;
            byte[] structsAsBytes = new byte[dataSizeInBytes];

            // A single unmanaged block of one record's size is reused for every key and freed once
            // after the loop.
            IntPtr structPtr = Marshal.AllocHGlobal(structSize);




            for (int i = 0; i < tempList.Count; i++)
            {
                RapidTriggers[i].Data.cbBreakDistance = newBreakDistance;
                // Flag 3 is sent while msRTSwitch is checked and 2 otherwise.
                RapidTriggers[i].Data.cbFlag = msRTSwitch.IsChecked == true ? (byte)3 : (byte)2;
                // The key index is the checkbox's position in KeySettingList, and the same index
                // selects the cached KEY_MAGNETISMs entry on the lines below.
                RapidTriggers[i].cbIndex = (byte)KeySettingList.FindIndex(v => v == tempList[i]);
                RapidTriggers[i].Data.cbMakeDistance = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[RapidTriggers[i].cbIndex].cbMakeDistance;
                RapidTriggers[i].Data.cbBreakPos = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[RapidTriggers[i].cbIndex].cbBreakPos;
                RapidTriggers[i].Data.cbMakePos = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[RapidTriggers[i].cbIndex].cbMakePos;
                RapidTriggers[i].Data.cbTriggerDistance = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[RapidTriggers[i].cbIndex].cbTriggerDistance;
                RapidTriggers[i].Data.wDeadZone = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[RapidTriggers[i].cbIndex].wDeadZone;

                Marshal.StructureToPtr(RapidTriggers[i], structPtr, false);
                // Copies the marshalled record into its slot at offset i*structSize in the byte
                // array.
                Marshal.Copy(structPtr, structsAsBytes, i * structSize, structSize);
            }
            Marshal.FreeHGlobal(structPtr);

            // The last argument is the state of ckLowTime.
            if (!Device_SDK.DeviceApi_SetRapidTriggle(new StringBuilder(mDeviceCLS.DEVICE_ID), structsAsBytes, dataSizeInBytes, ckLowTime.IsChecked == true))
            { MessageBox.Show("RT设置失败"); }
            else
            {
                // The cached profile and the key labels take the new distance only once the
                // device has it.
                for (int i = 0; i < tempList.Count; i++)
                {
                    // The record array still holds each key's index, so the cache entry updated
                    // here is the one the device just accepted.
                    mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[RapidTriggers[i].cbIndex].cbBreakDistance = newBreakDistance;

                    //辅助数据
                    tempList[i].Tag = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[RapidTriggers[i].cbIndex].cbMakePos.ToString() + " " + RapidTriggers[i].Data.cbMakeDistance.ToString() + " " + newBreakDistance.ToString();
                }
            }
        }
        #endregion

        #region SOCD

        /// <summary>
        /// Enters edit mode: both assignment buttons are reset to Tag 0 with the assign label, and
        /// every SOCD checkbox is unchecked and enabled. The exception is any key whose function
        /// index in the selected key layer is 152 or 218; it stays disabled with tooltip "1" and
        /// keeps its checked state.
        /// </summary>
        private void btnsocdedit_Click(object sender, RoutedEventArgs e)
        {
            this.btnsocdedit.IsEnabled = false;
            btnsocdCacel.IsEnabled = true;
            btnSOCD2.Tag = 0;
            btnSOCD1.Tag = 0;
            btnSOCD2.Content = Internationalization.FindString("Utility.SOCD.Assign");
            btnSOCD1.Content = Internationalization.FindString("Utility.SOCD.Assign");

            // Checkbox i is matched to KeyTable entry i of the selected layer, so the key table
            // needs at least as many entries as ckSOCDList.
            for (int i = 0; i < ckSOCDList.Count; i++)
            {
                ckSOCDList[i].ToolTip = null;
                if (mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[i].cbFunctionIndex == 152)//LeftShift
                {
                    ckSOCDList[i].IsEnabled = false;
                    ckSOCDList[i].ToolTip = "1";
                }
                else if (mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[i].cbFunctionIndex == 218)//LeftCtrl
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
        /// Leaves edit mode without saving and rebuilds the checkboxes and buttons from the cached
        /// profile.
        /// </summary>
        private void btnsocdCacel_Click(object sender, RoutedEventArgs e)
        {
            this.btnsocdedit.IsEnabled = true;
            btnsocdCacel.IsEnabled = false;
            btnSocdSetting.IsEnabled = false;
            InitSocdFunction();


        }

        /// <summary>
        /// Nothing happens if the factory restore of the SOCD area fails. On success it waits 500
        /// ms, then calls SwitchProfile before rebuilding the SOCD controls.
        /// </summary>
        private void btnSOCDReset_Click(object sender, RoutedEventArgs e)
        {
            if (Device_SDK.All_RestoreFactory(mDeviceCLS.DEVICE_ID, Device_SDK.AREA_SOCD))
            {
                System.Threading.Thread.Sleep(500);
                SwitchProfile();
                InitSocdFunction();
            }
        }

        /// <summary>
        /// Rebuilds the SOCD view from mPROFILE_TYPE.cbSocdMode. Every checkbox is unchecked and
        /// disabled, and 152/218 keys also get tooltip "1". Each stored key index that falls inside
        /// the list then checks its box, and its button takes that box's content and the index as
        /// Tag.
        /// </summary>
        public void InitSocdFunction()
        {
            int i = 0;
            foreach (CheckBox item in ckSOCDList)
            {
                item.IsChecked = false;
                item.IsEnabled = false;
                item.ToolTip = null;
                if (mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[i].cbFunctionIndex == 152)//LeftShift
                {
                    item.ToolTip = "1";
                    item.IsEnabled = false;
                }
                else if (mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[i].cbFunctionIndex == 218)//LeftCtrl
                {
                    item.ToolTip = "1";
                    item.IsEnabled = false;
                }
                i++;
            }
            // A stored index at or beyond the list size, e.g. 255 with 60 checkboxes, leaves the
            // button's content and Tag as they were.
            if (mPROFILE_TYPE.cbSocdMode.SocdXunJieMode.cbKeyIndex[0] < ckSOCDList.Count)
            {
                ckSOCDList[mPROFILE_TYPE.cbSocdMode.SocdXunJieMode.cbKeyIndex[0]].IsChecked = true;
                btnSOCD1.Content = ckSOCDList[mPROFILE_TYPE.cbSocdMode.SocdXunJieMode.cbKeyIndex[0]].Content;
                btnSOCD1.Tag = mPROFILE_TYPE.cbSocdMode.SocdXunJieMode.cbKeyIndex[0];
            }
            if (mPROFILE_TYPE.cbSocdMode.SocdXunJieMode.cbKeyIndex[1] < ckSOCDList.Count)
            {
                ckSOCDList[mPROFILE_TYPE.cbSocdMode.SocdXunJieMode.cbKeyIndex[1]].IsChecked = true;
                btnSOCD2.Content = ckSOCDList[mPROFILE_TYPE.cbSocdMode.SocdXunJieMode.cbKeyIndex[1]].Content;
                btnSOCD2.Tag = mPROFILE_TYPE.cbSocdMode.SocdXunJieMode.cbKeyIndex[1];
            }


            // The switch shows on only when the flag is exactly 1.
            msSOCD.IsChecked = mPROFILE_TYPE.cbSocdMode.SocdXunJieMode.cbCheckFlag == 1;
        }

        /// <summary>
        /// Builds the SOCD record from the cached one with mode 1, the switch state and the two
        /// assigned keys. On success it locks the checkboxes and leaves edit mode; on failure it
        /// shows a message and stays in edit mode.
        /// </summary>
        private void btnSocdSetting_Click(object sender, RoutedEventArgs e)
        {
            DeviceApi_KeyCollaboration_Case.GAMING_SOCD_XUN_JIE_MODE_DATA data = mPROFILE_TYPE.cbSocdMode;
            data.SocdXunJieMode.cbCheckFlag = (byte)(msSOCD.IsChecked.Value == true ? 1 : 0);
            data.SocdXunJieMode.cbMode = 1;
            // Each key index is the position in ckSOCDList of the checkbox whose Tag equals the
            // assignment button's Tag under ==.
            data.SocdXunJieMode.cbKeyIndex[0] = Convert.ToByte(ckSOCDList.FindIndex(v => v.Tag == this.btnSOCD1.Tag));
            data.SocdXunJieMode.cbKeyIndex[1] = Convert.ToByte(ckSOCDList.FindIndex(v => v.Tag == this.btnSOCD2.Tag));

            Byte[] sp = kmp_SDK.StructToBytes(data);

            if (Device_SDK.DeviceApi_SetKeyCollaboration(new StringBuilder(mDeviceCLS.DEVICE_ID), sp, sp.Length))
            {
                lb_socdtitle.Text = Internationalization.FindString("Utility.SOCD.Tips");
                foreach (var item in ckSOCDList)
                {
                    item.IsEnabled = false;
                }

                this.btnsocdedit.IsEnabled = true;
                btnSocdSetting.IsEnabled = false;
            }
            else
            {
                MessageBox.Show("保存失败");
            }
        }

        /// <summary>
        /// 启用SOCD开关
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void msSOCD_Click(object sender, RoutedEventArgs e)
        {
            // Sends the cached SOCD record with only the enable flag replaced. The cached flag is
            // copied back only when the device accepts it, and a failure shows no message.
            DeviceApi_KeyCollaboration_Case.GAMING_SOCD_XUN_JIE_MODE_DATA data = mPROFILE_TYPE.cbSocdMode;
            data.SocdXunJieMode.cbCheckFlag = (byte)(msSOCD.IsChecked.Value == true ? 1 : 0);


            Byte[] sp = kmp_SDK.StructToBytes(data);

            if (Device_SDK.DeviceApi_SetKeyCollaboration(new StringBuilder(mDeviceCLS.DEVICE_ID), sp, sp.Length))
            {
                mPROFILE_TYPE.cbSocdMode.SocdXunJieMode.cbCheckFlag = data.SocdXunJieMode.cbCheckFlag;
            }
        }

        /// <summary>
        /// Sizes a buffer from the serialized length of a default record and passes that length as
        /// a single byte, so the record must serialize to at most 255 bytes. The buffer is then
        /// read back into the cached profile and the SOCD view is rebuilt.
        /// </summary>
        private void GetSOCD()
        {
            DeviceApi_KeyCollaboration_Case.GAMING_SOCD_XUN_JIE_MODE_DATA shortcutKey = new DeviceApi_KeyCollaboration_Case.GAMING_SOCD_XUN_JIE_MODE_DATA();
            Byte[] datasize = new Byte[]
            {
                Convert.ToByte( kmp_SDK.StructToBytes(shortcutKey).Length),
            };
            Byte[] dataAppToUI = kmp_SDK.StructToBytes(shortcutKey);
            Device_SDK.DeviceApi_GetKeyCollaboration(new StringBuilder(mDeviceCLS.DEVICE_ID), dataAppToUI, datasize);
            mPROFILE_TYPE.cbSocdMode = (DeviceApi_KeyCollaboration_Case.GAMING_SOCD_XUN_JIE_MODE_DATA)kmp_SDK.ByteToStruct(dataAppToUI, typeof(DeviceApi_KeyCollaboration_Case.GAMING_SOCD_XUN_JIE_MODE_DATA));
            InitSocdFunction();
        }
        #endregion

        #region DeviceUIInv
        /// <summary>
        /// 设置颜色值
        /// </summary>
        /// <param name="_R">r值</param>
        /// <param name="_G">g值</param>
        /// <param name="_B">b值</param>
        /// <param name="_IsSetting">是否是手动设置</param>
        public void SetRGBText(Byte _R, Byte _G, Byte _B, bool _IsSetting, bool _IsGetPostion)
        {
            g_bIsGetColorForImg = _IsGetPostion;
            g_bIsColorTextSetting = _IsSetting;
            txt1.Text = _R.ToString();
            txt2.Text = _G.ToString();
            txt3.Text = _B.ToString();
            g_bIsGetColorForImg = true;
            g_bIsColorTextSetting = true;
        }
        /// <summary>
        /// The sender's Tag picks the channel: 0 red, 1 green, 2 blue. The digits-only text is
        /// clamped and stored as the channel's current value, while empty text falls back to the
        /// stored value. The colour is rebuilt from all three stored values, not just this box.
        /// </summary>
        private void RGBTestChanged(object sender, TextChangedEventArgs e)
        {
            TextBox _textBox = sender as TextBox;
            string _newText = _textBox.Text;
            //文本框输入检测

            // Parse the Tag property to get the textbox index
            ushort _ITag = Convert.ToUInt16(_textBox.Tag);

            // Get the current caret index
            int _currentCaretIndex = _textBox.CaretIndex;

            // Remove any non-digit characters from the input
            Regex _regex = new Regex("[^0-9]+");
            // Keeps only digit characters, so "1a2" becomes "12".
            string _numericText = new string(_newText.Where(char.IsDigit).ToArray());

            switch (_ITag)
            {
                case 0: if (string.IsNullOrEmpty(_numericText))
                    {
                        _numericText = currentColorR;
                    }
                    else
                    {
                        currentColorR = _numericText = LimitMax_Min(_numericText);
                    }
                    break;
                case 1:
                    if (string.IsNullOrEmpty(_numericText))
                    {
                        _numericText = currentColorG;
                    }
                    else
                    {
                        currentColorG = _numericText = LimitMax_Min(_numericText);
                    }
                    break;
                case 2:
                    if (string.IsNullOrEmpty(_numericText))
                    {
                        _numericText = currentColorB;
                    }
                    else
                    {
                        currentColorB = _numericText = LimitMax_Min(_numericText);
                    }
                    break;
            }
            // Writes the cleaned text back into the box, e.g. "300" shows as "255".
            _textBox.Text = _numericText;

            //获取当前选中的RadioButton并设置背景颜色
            byte _IR = Convert.ToByte(currentColorR);
            byte _IG = Convert.ToByte(currentColorG);
            byte _IB = Convert.ToByte(currentColorB);
            // Without a checked RadioButton in LabelsList, no brush is set and neither the picker
            // nor LightSetting is touched.
            var _RadioButton = LabelsList.ToList().Find(v => v.IsChecked == true);
            if (_RadioButton != null)
            {
                _RadioButton.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, _IR, _IG, _IB));
                if (g_bIsGetColorForImg)
                {
                    FindColorPositions(_IR, _IG, _IB);
                }
                if (g_bIsColorTextSetting)
                {
                    LightSetting();
                }
            }
        }

        /// <summary>
        /// 根据指定的RGB去找到颜色拾取器中该颜色的点
        /// </summary>
        /// <param name="_targetR"></param>
        /// <param name="_targetG"></param>
        /// <param name="_targetB"></param>
        private void FindColorPositions(byte _targetR, byte _targetG, byte _targetB)
        {
            // Scales the colour so its largest channel becomes 255, giving the fully bright hue.
            // For example (100,50,0) has factor 100/255, giving (255,127,0). The bar then fades
            // from that hue to black. The hue is searched in the picker image with tolerance 15,
            // and the original colour on the bar with tolerance 5.
            System.Drawing.Color _tempColor1 = System.Drawing.Color.FromArgb(255, _targetR, _targetG, _targetB);
            double _maxValue = Math.Max(_tempColor1.R, Math.Max(_tempColor1.G, _tempColor1.B)) / 255.0;
            System.Drawing.Color _tempColor2 = System.Drawing.Color.FromArgb(255, (byte)(_targetR / _maxValue), (byte)(_targetG / _maxValue), (byte)(_targetB / _maxValue));
            //根据返回的R G B 设置要匹配的颜色
            settingColorBar(System.Windows.Media.Color.FromArgb(255, _tempColor2.R, _tempColor2.G, _tempColor2.B));

            GetColorPosition(_tempColor2, 15);

            // Scans from the dark right end toward the bright left end and stops at the first
            // pixel within 5 of the original colour. The thumb is then centred on that pixel.
            for (int i = g_lightBmp.Width - 1; i >= 0; i--)
            {
                System.Drawing.Color pixelColor1 = g_lightBmp.GetPixel(i, 0);
                if (AreRgbEqual(pixelColor1, _tempColor1, 5))
                {
                    Canvas.SetLeft(BrightnessThumb, i - (BrightnessThumb.Width / 2));
                    g_startColor=System.Windows.Media.Color.FromArgb(_tempColor1.A, _tempColor1.R, _tempColor1.G, _tempColor1.B);
                    break;
                }
            }
        }
        /// <summary>
        /// Converts the picker image to Bgra32 when needed, so each pixel is 4 bytes and the stride
        /// is width*4. It then walks rows top to bottom and moves thumb1 to the first pixel within
        /// _epsilon of the target, leaving it in place when nothing matches.
        /// </summary>
        public void GetColorPosition(System.Drawing.Color targetColor, int _epsilon)
        {
            BitmapSource _bitmap = (BitmapSource)ii.Source;

            if (_bitmap.Format != PixelFormats.Bgra32)
            {
                _bitmap = new FormatConvertedBitmap(_bitmap, PixelFormats.Bgra32, null, 0);
            }

            int width = _bitmap.PixelWidth;
            int height = _bitmap.PixelHeight;

            int stride = _bitmap.PixelWidth * (_bitmap.Format.BitsPerPixel / 8);
            byte[] pixels = new byte[height * stride];
            _bitmap.CopyPixels(pixels, stride, 0);

            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    int index = y * stride + x * 4; // 4 bytes per pixel (BGRA)
                    byte blue = pixels[index + 0];
                    byte green = pixels[index + 1];
                    byte red = pixels[index + 2];

                    System.Drawing.Color pixelColor = System.Drawing.Color.FromArgb(255, red, green, blue);
                    if (AreRgbEqual(pixelColor, targetColor, _epsilon))
                    {
                        // 计算实际控件中的位置
                        double scaleX = ii.Width / width;
                        double scaleY = ii.Height / height;

                        double actualX = x * scaleX;
                        double actualY = y * scaleY;

                        // Centres the thumb on the point, with Left clamped between -6 and
                        // SpRGB.Width minus half the thumb width, and Top between -5.5 and
                        // SpRGB.Height minus half the thumb height.
                        double Left = Math.Max(-(6), Math.Min(actualX - (thumb1.Width / 2),
                        (SpRGB.Width - (thumb1.Width / 2))));
                        double Top = Math.Max(-(5.5), Math.Min(actualY - (thumb1.Height / 2),
                        (SpRGB.Height - (thumb1.Height / 2))));

                        Canvas.SetLeft(thumb1, Left);
                        Canvas.SetTop(thumb1, Top);
                        return;
                    }


                }
            }


        }
        /// <summary>
        /// 判断2个颜色是否相同
        /// </summary>
        /// <param name="color1"></param>
        /// <param name="color2"></param>
        /// <param name="_epsilon"></param>
        /// <returns></returns>
        public bool AreRgbEqual(System.Drawing.Color color1, System.Drawing.Color color2, int _epsilon)
        {
            // Each channel may differ by up to _epsilon inclusive. With epsilon 5, (100,100,100)
            // and (105,96,100) count as equal, but (106,100,100) does not.
            return Math.Abs(color1.R - color2.R) <= _epsilon && Math.Abs(color1.G - color2.G) <= _epsilon && Math.Abs(color1.B - color2.B) <= _epsilon;
        }

        private string LimitMax_Min(string _newText)
        {
            // Only digits reach here, so a number too long for int is clamped like any other above
            // 255.
            int _number = int.TryParse(_newText, out int _parsed) ? _parsed : int.MaxValue;
            // Text at or under 255 is returned unchanged, so "007" stays "007"; the byte
            // conversion later reads it as 7.
            if (_number > 255)
            {
                _newText = "255";
            }
            else if (_number < 0)
            {
                _newText = "0";
            }
            return _newText;
        }
        private void NumberValidationTextBox(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            // Regex to allow only numbers
            Regex _regex = new Regex("[^0-9]+");
            // The composition is flagged as handled when it has any character outside 0-9, e.g.
            // "1a" is flagged and "12" is not.
            e.Handled = _regex.IsMatch(e.Text);
        }


        /// <summary>
        /// 设置颜色柱体的颜色
        /// </summary>
        /// <param name="_startColor"></param>
        private void settingColorBar(System.Windows.Media.Color _startColor)
        {
            // Stores the start colour and fills the bar with a left-to-right gradient to black. It
            // also rebuilds g_lightBmp as a one-pixel-high copy of that gradient, so code that
            // reads colours can sample pixels instead of the brush.
            g_startColor = _startColor;
            System.Windows.Media.Color _endColor = new System.Windows.Media.Color();
            //黑色
            _endColor.A = 255; _endColor.R = 0; _endColor.G = 0; _endColor.B = 0;

            // 线性渐变过渡
            BrightnessBar.Fill = new LinearGradientBrush(new System.Windows.Media.GradientStopCollection
            {
                new System.Windows.Media.GradientStop(_startColor, 0.0),
                new System.Windows.Media.GradientStop(_endColor, 1.0)
            }, new System.Windows.Point(0, 0.5), new System.Windows.Point(1, 0.5));

            // Create new g_lightBmp
            g_lightBmp?.Dispose();
            g_lightBmp = new Bitmap((int)BrightnessBar.Width, 1);

            for (int x = 0; x < BrightnessBar.Width; x++)
            {
                // The ratio runs from 0 at the left pixel to 1 at the right. With a 256-wide bar
                // and start red 255, pixel 128 gets red 255*(1-128/255) ≈ 127 after truncation.
                double ratio = x / (BrightnessBar.Width - 1);
                System.Windows.Media.Color _mediaColor = System.Windows.Media.Color.FromRgb(
                    (byte)(_startColor.R * (1 - ratio) + _endColor.R * ratio),
                    (byte)(_startColor.G * (1 - ratio) + _endColor.G * ratio),
                    (byte)(_startColor.B * (1 - ratio) + _endColor.B * ratio));

                g_lightBmp.SetPixel(x, 0, System.Drawing.Color.FromArgb(_mediaColor.A, _mediaColor.R, _mediaColor.G, _mediaColor.B));
            }

        }

        /// <summary>
        /// Moves the brightness thumb by the drag amount, clamped to the range from minus half the
        /// thumb width to the bar width minus half the thumb width. For example, a 200-wide bar and
        /// 10-wide thumb give -5 to 195.
        /// </summary>
        private void BrightnessThumb_DragDelta(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {
            // 获取Thumb的当前位置
            double _Halfwidth = BrightnessThumb.Width / 2;
            double _currentLeft = Canvas.GetLeft(BrightnessThumb);
            // Before the first placement Canvas.GetLeft is NaN, so the thumb is first put at its
            // leftmost position.
            if (double.IsNaN(_currentLeft))
            {
                Canvas.SetLeft(BrightnessThumb, -(BrightnessThumb.Width / 2));
            }
            double _TempLeft = _currentLeft + e.HorizontalChange;
            double _TempMax = BrightnessBar.Width - _Halfwidth;

            // 确保Thumb不会超出矩形的边界
            int _Trim_left = (int)_TempLeft;
            if (_Trim_left > _TempMax)
            {
                _Trim_left = (int)_TempMax;
            }
            if (_Trim_left < -(int)_Halfwidth)
            {
                _Trim_left = -(int)_Halfwidth;
            }
            // 获取当前位置的颜色
            System.Drawing.Color _color = g_lightBmp.GetPixel(_Trim_left <= 0 ? 0 : _Trim_left, 0);

            Canvas.SetLeft(BrightnessThumb, _Trim_left);

            // 显示颜色信息
            SetRGBText(_color.R, _color.G, _color.B, false, false);
        }


        /// <summary>
        /// Jumps the brightness thumb to the clicked x, using the click point as the thumb's left
        /// edge with the same clamping as the drag handler.
        /// </summary>
        private void ColorBrightBar_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            double _Halfwidth = BrightnessThumb.Width / 2;
            double _TempMax = BrightnessBar.Width - _Halfwidth;
            // 确保Thumb不会超出矩形的边界
            int _Trim_left = (int)e.GetPosition(BrightnessBar).X;

            if (_Trim_left > _TempMax)
            {
                _Trim_left = (int)_TempMax;
            }
            if (_Trim_left < -_Halfwidth)
            {
                _Trim_left = -(int)_Halfwidth;
            }

            System.Drawing.Color _color = g_lightBmp.GetPixel(_Trim_left <= 0 ? 0 : _Trim_left, 0);
            Canvas.SetLeft(this.BrightnessThumb, _Trim_left);
            // Unlike dragging, a click passes true for the manual flag, so LightSetting runs; the
            // picker thumbs still stay where they are.
            SetRGBText(_color.R, _color.G, _color.B, true, false);
        }

        #endregion
    }
}
