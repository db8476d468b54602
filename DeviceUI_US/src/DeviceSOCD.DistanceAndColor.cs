/*
 * Holds the rapid-trigger distance settings and the RGB colour picker of the device control. When
 * a distance slider is released, one of two paths runs: a per-key path sends one request for each
 * checked key, and an all-key path sends a single request for every key. Each request is a
 * serialised RapidTriggersStruct passed to Device_SDK, and the stored table for the current
 * trigger layer is changed only after the device accepts it. For colour, three digit boxes feed
 * RGBTestChanged, which paints the selected label and, depending on two shared flags, moves the
 * picker markers and applies the lighting. The brightness bar's drag and click handlers read
 * colours from g_lightBmp, so settingColorBar must have built that bitmap first.
 */
using DeviceUI.SDK;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using static DeviceUI.SDK.Device_SDK;
using static DeviceUI.SDK.DeviceApi_KeyCollaboration_Case;
using static DeviceUI.SDK.kmp_SDK;
using Point = System.Windows.Point;

namespace DeviceUI
{
    /// <summary>
    /// DeviceSOCD.xaml 的交互逻辑
    /// </summary>
    public partial class DeviceSOCD : UserControl, DeviceUILibrary.IDeviceAction
    {
        #region 判断是否是设置RT
        /// <summary>
        /// Sends a new break distance for each checked key and keeps every other field equal to the
        /// stored entry for that key in the current trigger layer. As a result, only the break
        /// distance changes on the device.
        /// </summary>
        public void SettingKeyRTcbBreakDistance(byte cbBreakDistance)
        {
            //获取所有有选择的键
            List<System.Windows.Controls.CheckBox> tempList = KeySettingList.FindAll(v => v.IsChecked == true);
            // The array is sized to the checked keys, so with no key checked the loop never runs
            // and nothing is sent.
            RapidTriggersStruct[] RapidTriggers = new RapidTriggersStruct[tempList.Count];

            for (int i = 0; i < tempList.Count; i++)
            {
                RapidTriggers[i].Data.cbBreakDistance = cbBreakDistance;
                // The flag is 3 when msRTSwitch is checked and 2 otherwise; the all-key path uses
                // the same rule.
                RapidTriggers[i].Data.cbFlag = (byte)(msRTSwitch.IsChecked == true ? 3 : 2);
                // FindIndex matches by reference, so this is the key's position in KeySettingList.
                // That position also indexes KEY_MAGNETISMs, so both must list the keys in the
                // same order.
                RapidTriggers[i].cbIndex = (byte)KeySettingList.FindIndex(v => v == tempList[i]);
                RapidTriggers[i].Data.cbMakeDistance = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[RapidTriggers[i].cbIndex].cbMakeDistance;
                //按键点位也要更新
                RapidTriggers[i].Data.cbBreakPos = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[RapidTriggers[i].cbIndex].cbBreakPos;
                RapidTriggers[i].Data.cbMakePos = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[RapidTriggers[i].cbIndex].cbMakePos;
                RapidTriggers[i].Data.cbTriggerDistance = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[RapidTriggers[i].cbIndex].cbTriggerDistance;
                RapidTriggers[i].Data.wDeadZone = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[RapidTriggers[i].cbIndex].wDeadZone;
                // Each key is serialised and sent as its own request rather than batched.
                byte[] RTCtrlData = StructToBytes(RapidTriggers[i]);
                // A failure is reported for each key and does not stop the loop; the stored table
                // and the Tag are updated only for a key the device accepted.
                if (!Device_SDK.DeviceApi_SetRapidTriggle(new StringBuilder(mDeviceCLS.DEVICE_ID), RTCtrlData, RTCtrlData.Length, false))
                    MessageBox.Show("RT设置失败");
                else
                {
                    mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[RapidTriggers[i].cbIndex].cbBreakDistance = cbBreakDistance;
                    // The Tag becomes "makePos makeDistance breakDistance". For example, make
                    // position 20, make distance 4 and break distance 6 give "20 4 6".
                    tempList[i].Tag = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[RapidTriggers[i].cbIndex].cbMakePos + " " + RapidTriggers[i].Data.cbMakeDistance.ToString() + " " + cbBreakDistance.ToString();
                }
            }
        }
        /// <summary>
        /// Builds one request with index 0xFF that covers all keys. The three sliders supply the
        /// distances, and cbRTKey gives both the make and the break position.
        /// </summary>
        private void SettingKeyRTAllPos()
        {
            RapidTriggersStruct RapidTriggers = default(RapidTriggersStruct);
            RapidTriggers.cbIndex = 0xFF;
            RapidTriggers.Data.cbMakeDistance = (byte)cbMakeDistance.Value;
            RapidTriggers.Data.cbBreakDistance = (byte)cbBreakDistance.Value;
            RapidTriggers.Data.cbMakePos = (byte)cbRTKey.Value;
            RapidTriggers.Data.cbBreakPos = (byte)cbRTKey.Value;
            // The trigger distance is taken from key 0's stored entry, so that value is applied to
            // all keys.
            RapidTriggers.Data.cbTriggerDistance = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[0].cbTriggerDistance;
            RapidTriggers.Data.cbFlag = (byte)(msRTSwitch.IsChecked == true ? 3 : 2);
            byte[] RTCtrlData = StructToBytes(RapidTriggers);
            // Nothing in the stored table changes if the device rejects the request.
            if (Device_SDK.DeviceApi_SetRapidTriggle(new StringBuilder(mDeviceCLS.DEVICE_ID), RTCtrlData, RTCtrlData.Length, false))
            {
                // Every key's stored entry gets the same slider values, but only while ckSetting
                // is unchecked.
                for (int i = 0; i < KeySettingList.Count; i++)
                {
                    //存储PressPoint
                    if(ckSetting.IsChecked == false)
                    {
                        mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[i].cbMakeDistance = (byte)cbMakeDistance.Value;
                        mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[i].cbBreakDistance = (byte)cbBreakDistance.Value;
                        mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[i].cbMakePos = (byte)cbRTKey.Value;
                        mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[i].cbBreakPos = (byte)cbRTKey.Value;
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Acts on mouse release rather than on each value change, so only the final slider
        /// position is sent. A checked ckSetting selects the per-key path; otherwise all keys are
        /// set.
        /// </summary>
        private void cbMakeDistance_PreviewMouseUp_1(object sender, MouseButtonEventArgs e)
        {
            if (ckSetting.IsChecked == true)
                SettingKeyRTcbMakeDistance((byte)cbMakeDistance.Value);
            else
                SettingKeyRTAllPos();
            ReleaseKeyRTValue(cbMakeDistance);
        }

        /// <summary>
        /// Same choice as for the make distance: per-key when ckSetting is checked, all keys
        /// otherwise.
        /// </summary>
        private void cbBreakDistance_PreviewMouseUp_1(object sender, MouseButtonEventArgs e)
        {
            if (ckSetting.IsChecked == true)
                SettingKeyRTcbBreakDistance((byte)cbBreakDistance.Value);
            else
                SettingKeyRTAllPos();
            ReleaseKeyRTValue(cbBreakDistance);
        }

        #region 取消
        /// <summary>
        /// Returns the buttons to their non-editing state and reloads the SOCD view through
        /// InitSocdFunction.
        /// </summary>
        private void btnsocdCacel_Click(object sender, RoutedEventArgs e)
        {
            btnsocdedit.IsEnabled = true;
            btnsocdCacel.IsEnabled = false;
            btnSocdSetting.IsEnabled = false;
            InitSocdFunction();
        }
        #endregion
        #region 按键设置复原
        private void btnSOCDReset_Click(object sender, RoutedEventArgs e)
        {
            // AREA_SOCD selects the kind of factory reset done by All_RestoreFactory. The pause
            // comes before the profile is read back so the device has time to finish the reset.
            if (All_RestoreFactory(mDeviceCLS.DEVICE_ID, AREA_SOCD))
            {
                Thread.Sleep(500);
                SwitchProfile();
                InitSocdFunction();
            }
        }
        #endregion

        #region RBG改變同步
        /// <summary>
        /// The flags are set before the text, because each changed Text raises RGBTestChanged,
        /// which reads them. Afterwards both go back to true, so later typing both moves the
        /// markers and applies the lighting. A text that already holds the same value raises no
        /// change, so that channel is skipped.
        /// </summary>
        public void SetRGBText(byte _R, byte _G, byte _B, bool _IsSetting, bool _IsGetPostion)
        {
            g_bIsGetColorForImg = _IsGetPostion;
            g_bIsColorTextSetting = _IsSetting;
            this.txt1.Text = _R.ToString();
            this.txt2.Text = _G.ToString();
            this.txt3.Text = _B.ToString();
            g_bIsGetColorForImg = true;
            g_bIsColorTextSetting = true;
        }

        /// <summary>
        /// The box's Tag picks the channel: 0 for R, 1 for G, 2 for B. Non-digits are stripped. An
        /// empty result restores the last stored value, and anything else is clamped and stored.
        /// For example, "3a00" becomes "300", then "255".
        /// </summary>
        private void RGBTestChanged(object sender, TextChangedEventArgs e)
        {
            var t = sender as System.Windows.Controls.TextBox;
            var text = t.Text;
            int tag = Convert.ToUInt16(t.Tag);
            string newText = new string(text.Where(char.IsDigit).ToArray());
            switch (tag)
            {
                case 0:
                    if (string.IsNullOrEmpty(newText))
                        newText = currentColorR;
                    else
                        newText = currentColorR = LimitMax_Min(newText);
                    break;

                case 1:
                    if (string.IsNullOrEmpty(newText))
                        newText = currentColorG;
                    else
                        newText = currentColorG = LimitMax_Min(newText);
                    break;

                case 2:
                    if (string.IsNullOrEmpty(newText))
                        newText = currentColorB;
                    else
                        newText = currentColorB = LimitMax_Min(newText);
                    break;
            }
            // Writing the cleaned text raises this handler again, but the second pass gets digits
            // already in range and produces the same text.
            t.Text = newText;

            // The stored strings were clamped to 0–255 in LimitMax_Min, so the byte conversion
            // stays in range.
            byte R = Convert.ToByte(currentColorR);
            byte G = Convert.ToByte(currentColorG);
            byte B = Convert.ToByte(currentColorB);
            // With no label checked, nothing more happens: no markers move and no lighting is
            // applied.
            RadioButton selLabel = LabelsList.ToList().Find(v => v.IsChecked == true);
            if (selLabel != null)
            {
                selLabel.Background = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, R, G, B));
                if (g_bIsGetColorForImg)
                    FindColorPositions(R, G, B);
                if (g_bIsColorTextSetting)
                    LightSetting();
            }
        }

        /// <summary>
        /// Rebuilds the brightness bar from the full-brightness version of the colour, then finds
        /// that colour in the RGB image with tolerance 15. Next it scans the bar from the dark
        /// right end for the original colour with tolerance 5, and the first match places the
        /// brightness thumb.
        /// </summary>
        private void FindColorPositions(byte _targetR, byte _targetG, byte _targetB)
        {
            // 目标颜色
            System.Drawing.Color targetColor = System.Drawing.Color.FromArgb(255, _targetR, _targetG, _targetB);
            // An all-zero colour gives ratio 0; it is taken as 1 so black stays black instead of
            // dividing by zero.
            double ratio = Math.Max(targetColor.R, Math.Max(targetColor.G, targetColor.B)) / 255.0;
            if (ratio == 0) ratio = 1;
            // Dividing by the ratio raises the largest channel to 255. For example, (100,50,0)
            // gives a ratio of about 0.392, and after truncation the colour is (255,127,0).
            System.Drawing.Color targetColor2 = System.Drawing.Color.FromArgb(255, (byte)(_targetR / ratio), (byte)(_targetG / ratio), (byte)(_targetB / ratio));
            settingColorBar(System.Windows.Media.Color.FromArgb(255, targetColor2.R, targetColor2.G, targetColor2.B));
            //找RGB窗口
            GetColorPosition(targetColor2, 15);

            //再找亮度条窗口
            for (int i = g_lightBmp.Width - 1; i >= 0; i--)
            {
                System.Drawing.Color pixel = g_lightBmp.GetPixel(i, 0);
                // If no pixel matches, the thumb stays where it was and g_startColor keeps the
                // colour set by settingColorBar.
                if (AreRgbEqual(pixel, targetColor, 5))
                {
                    Canvas.SetLeft(BrightnessThumb, i - BrightnessThumb.Width / 2);
                    g_startColor = System.Windows.Media.Color.FromArgb(targetColor.A, targetColor.R, targetColor.G, targetColor.B);
                    return;
                }
            }
        }

        /// <summary>
        /// RGB跟SV座標同步
        /// </summary>
        /// <param name="targetColor"></param>
        #region 根据颜色 指针指向
        public void GetColorPosition(System.Drawing.Color targetColor, int _epsilon)
        {
            // The cast expects ii.Source to be a BitmapSource. Converting to Bgra32 fixes the
            // layout at four bytes per pixel, in the order blue, green, red, alpha.
            BitmapSource bitmapSource = (BitmapSource)ii.Source; // Make sure it's BitmapSource
                                                                 // 确保格式为 Bgra32
            if (bitmapSource.Format != PixelFormats.Bgra32)
            {
                bitmapSource = new FormatConvertedBitmap(bitmapSource, PixelFormats.Bgra32, null, 0);
            }

            // Calculate the pixel width and height
            int pixelWidth = bitmapSource.PixelWidth;
            int pixelHeight = bitmapSource.PixelHeight;
            // 计算步长 (stride)：通常是宽度 * 每像素字节数
            int stride = bitmapSource.PixelWidth * (bitmapSource.Format.BitsPerPixel / 8);

            // 创建一个字节数组来存储所有像素数据
            byte[] pixelData = new byte[pixelHeight * stride];

            // 从 BitmapSource 复制像素数据到字节数组
            bitmapSource.CopyPixels(pixelData, stride, 0);
            // The scan goes row by row from the top, left to right, and the first pixel within
            // epsilon wins. If nothing matches, thumb1 is not moved.
            for (int y = 0; y < pixelHeight; y++)
            {
                for (int x = 0; x < pixelWidth; x++)
                {
                    // 计算每个像素的索引
                    int index = y * stride + x * 4;

                    byte blue = pixelData[index + 0];
                    byte green = pixelData[index + 1];
                    byte red = pixelData[index + 2];
                    System.Drawing.Color targetImgColor = System.Drawing.Color.FromArgb(255, red, green, blue);
                    if (AreRgbEqual(targetImgColor, targetColor, _epsilon))
                    {
                        // Pixel coordinates are scaled to ii's layout size, so the thumb lands on
                        // the matching spot even when the image is stretched.
                        double scaleX = ii.Width / pixelWidth;
                        double scaleY = ii.Height / pixelHeight;

                        // 根據 X, Y 座標转换为實際座標
                        double left = x * scaleX;
                        double top = y * scaleY;

                        // 限制在 SpRGB 容器内顯示的座標
                        double left1 = Math.Max(-6, Math.Min(left - thumb1.Width / 2, SpRGB.Width - thumb1.Width / 2));
                        double top1 = Math.Max(-5.5, Math.Min(top - thumb1.Width / 2, SpRGB.Height - thumb1.Height / 2));

                        Canvas.SetLeft(thumb1, left1);
                        Canvas.SetTop(thumb1, top1);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// 判定兩個color是否一致
        /// </summary>
        /// <param name="color1"></param>
        /// <param name="color2"></param>
        /// <returns></returns>
        public bool AreRgbEqual(System.Drawing.Color color1, System.Drawing.Color color2, int _epsilon)
        {
            // 提取 RGB 成分
            return Math.Abs(color1.R - color2.R) <= _epsilon &&
                   Math.Abs(color1.G - color2.G) <= _epsilon &&
                   Math.Abs(color1.B - color2.B) <= _epsilon;
        }
        #endregion

        /// <summary>
        /// 限定value 最小0， 最大255
        /// </summary>
        /// <param name="_newText"></param>
        /// <returns></returns>
        private string LimitMax_Min(string _newText)
        {
            // Only digits reach here, so the value is never negative; a number too long for int
            // is clamped like any other above 255.
            int newText = int.TryParse(_newText, out int parsed) ? parsed : int.MaxValue;
            // Text within range is returned unchanged, so "007" stays "007" and still converts to
            // 7 later.
            if (newText > 255)
                _newText = "255";
            else if (newText < 0)
                _newText = "0";
            return _newText;
        }

        /// <summary>
        /// RGB限制輸入框只能輸入數字
        /// </summary>
        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            // Rejects typed input that contains any non-digit. Text set in code does not pass
            // through here, and RGBTestChanged strips it instead.
            Regex regex = new Regex("[^0-9]+");
            e.Handled = regex.IsMatch(e.Text);
        }
        #endregion


        #region RBG條

        /// <summary>
        /// RGB設置亮度條並畫漸層條
        /// </summary>
        /// <param name="_startColor"></param>
        private void settingColorBar(System.Windows.Media.Color _startColor)
        {
            // Draws the bar from the start colour on the left to black on the right. It also
            // rasterises the same gradient into a one-pixel-tall bitmap, as wide as the bar, so
            // the handlers can read the colour at any x.
            g_startColor = _startColor;
            System.Windows.Media.Color _endColor = new System.Windows.Media.Color();
            _endColor.A = 255; _endColor.R = 0; _endColor.G = 0; _endColor.B = 0;
            // 創建 LinearGradientBrush
            BrightnessBar.Fill = new LinearGradientBrush(
                  new GradientStopCollection
                  {
                new GradientStop(_startColor, 0.0),
                new GradientStop(_endColor, 1.0)
                  },
                  new Point(0, 0.5),
                  new Point(1, 0.5)
                  );
            // The previous bitmap is disposed before it is replaced.
            g_lightBmp?.Dispose();
            g_lightBmp = new System.Drawing.Bitmap((int)BrightnessBar.Width, 1);
            //亮度線性漸變
            for (int x = 0; x < BrightnessBar.Width; x++)
            {
                // t runs from 0 at the left edge to 1 at the right. For example, with width 101, x
                // = 50 gives t = 0.5, so a red of 200 becomes 100.
                double t = x / (BrightnessBar.Width - 1);
                System.Windows.Media.Color color = System.Windows.Media.Color.FromRgb(
                    (byte)((_startColor.R * (1 - t)) + (_endColor.R * t)),
                    (byte)((_startColor.G * (1 - t)) + (_endColor.G * t)),
                    (byte)((_startColor.B * (1 - t)) + (_endColor.B * t))
                );
                g_lightBmp.SetPixel(x, 0, System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B));
            }
        }

        /// <summary>
        /// 亮度條指標拖動
        /// </summary>
        private void BrightnessThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            // The thumb's left edge may run from minus half its width to the bar width minus half
            // its width, so its centre stays over the bar.
            double thSize = BrightnessThumb.Width / 2;
            double initX = Canvas.GetLeft(BrightnessThumb);
            if (double.IsNaN(initX))
            {
                Canvas.SetLeft(BrightnessThumb, -BrightnessThumb.Width / 2);
            }
            double newX = initX + e.HorizontalChange;
            double maxX = BrightnessBar.Width - thSize;
            int intX = (int)newX;
            if (intX > maxX) intX = (int)maxX;
            if (intX < -(int)thSize) intX = -(int)thSize;

            // The colour is read at the thumb's left position. Negative positions read pixel 0,
            // and the upper clamp keeps x inside the bitmap.
            System.Drawing.Color color = g_lightBmp.GetPixel(intX <= 0 ? 0 : intX, 0);
            Canvas.SetLeft(BrightnessThumb, intX);
            // Passing false for both flags recolours the label while dragging, but it neither
            // repositions the markers nor applies the lighting.
            SetRGBText(color.R, color.G, color.B, false, false);
        }

        /// <summary>
        /// 亮度條背景窗 =》左鍵單點後指標移動到該定點 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ColorBrightBar_MouseDown(object sender, MouseButtonEventArgs e)
        {
            double thSize = BrightnessThumb.Width / 2;
            double maxX = BrightnessBar.Width - thSize;
            // The click position is taken relative to the bar and clamped to the same range as a
            // drag.
            int intX = (int)e.GetPosition(BrightnessBar).X;
            if (intX > maxX) intX = (int)maxX;
            if (intX < -thSize) intX = -(int)thSize;

            System.Drawing.Color color = g_lightBmp.GetPixel(intX <= 0 ? 0 : intX, 0);
            Canvas.SetLeft(BrightnessThumb, intX);
            // Unlike a drag, a click applies the lighting, because _IsSetting is true. The markers
            // are still not searched for, since the thumb is already placed at the click.
            SetRGBText(color.R, color.G, color.B, true, false);
        }
        #endregion
    }
}
