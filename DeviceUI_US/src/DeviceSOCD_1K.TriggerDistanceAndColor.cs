/*
 * Sends rapid-trigger distances to the device, either as one record per checked key or as one
 * record covering all keys, and copies accepted values into the current trigger layer of the
 * in-memory profile. It also runs an RGB picker made of three numeric boxes, a colour image with a
 * thumb, and a brightness bar. The slider mouse-up handlers choose the per-key or all-keys path
 * from ckSetting. Colour edits flow from the text boxes through RGBTestChanged into the first
 * checked label, and can move the picker thumb and rebuild the brightness bar. The bar's gradient
 * is mirrored in the one-row g_lightBmp, which the bar's drag and click handlers sample before
 * writing the colour back through SetRGBText, whose two flags decide which follow-up steps run.
 */
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using DeviceUILibrary;
using DeviceUI.SDK;
using static DeviceUI.SDK.DeviceApi_KeyCollaboration_Case;
using Color = System.Windows.Media.Color;
using System.Text.RegularExpressions;

namespace DeviceUI
{
    /// <summary>
    /// DeviceSOCD_1K.xaml 的交互逻辑
    /// </summary>
    public partial class DeviceSOCD_1K : UserControl, IDeviceAction
    {
        /// <summary>
        /// 设置边缘连击距离
        /// </summary>
        /// <param name="cbMakeDistance"></param>
        public void SettingKeyRTcbMakeDistance(byte cbMakeDistance)
        {
            // Only keys whose IsChecked is true are sent, and null counts as unchecked. With none
            // checked the buffer is empty and the device call is still made with a size of 0.
            var tempList = KeySettingList.FindAll(v => v.IsChecked ?? false);

            DeviceUI.SDK.DeviceApi_KeyCollaboration_Case.RapidTriggersStruct[] _RapidTriggersStruct = new DeviceUI.SDK.DeviceApi_KeyCollaboration_Case.RapidTriggersStruct[tempList.Count];
            int _StructureSize = Marshal.SizeOf(typeof(DeviceUI.SDK.DeviceApi_KeyCollaboration_Case.RapidTriggersStruct));

            // The structs are laid out back to back in one byte array: with three checked keys and
            // a struct size of S, the buffer is 3*S bytes and key i starts at i*S.
            int _MaxBufferSize = _StructureSize * _RapidTriggersStruct.Length;
            byte[] _BufferData = new byte[_MaxBufferSize];
            // A single unmanaged block the size of one struct is reused as scratch space for every
            // key and freed after the loop.
            IntPtr _BufferPointer = Marshal.AllocHGlobal(_StructureSize);

            for (int i = 0; i < tempList.Count; i += 1)
            {
                _RapidTriggersStruct[i].Data.cbMakeDistance = cbMakeDistance;
                // cbFlag is 0x03 when msRTSwitch is checked and 0x02 otherwise, so bit 0x02 is set
                // either way.
                _RapidTriggersStruct[i].Data.cbFlag = (byte)((msRTSwitch.IsChecked ?? false) ? (0x01 + 0x02) : 0x02);//开启连击 
                // The device index is the key's position in KeySettingList, narrowed to a byte; it
                // also selects the profile entry read in the lines below.
                _RapidTriggersStruct[i].cbIndex = (byte)(KeySettingList.FindIndex(v => v == tempList[i]));
                // Every field except the make distance is copied from the current trigger layer of
                // the profile, so each key's record changes only that one value.
                _RapidTriggersStruct[i].Data.cbBreakDistance = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[_RapidTriggersStruct[i].cbIndex].cbBreakDistance;
                _RapidTriggersStruct[i].Data.cbBreakPos = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[_RapidTriggersStruct[i].cbIndex].cbBreakPos;
                _RapidTriggersStruct[i].Data.cbMakePos = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[_RapidTriggersStruct[i].cbIndex].cbMakePos;
                _RapidTriggersStruct[i].Data.cbTriggerDistance = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[_RapidTriggersStruct[i].cbIndex].cbTriggerDistance;
                _RapidTriggersStruct[i].Data.wDeadZone = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[_RapidTriggersStruct[i].cbIndex].wDeadZone;
                // StructureToPtr writes the native layout into the scratch block, which Copy then
                // moves into this key's slot of the byte array.
                Marshal.StructureToPtr(_RapidTriggersStruct[i], _BufferPointer, false);
                Marshal.Copy(_BufferPointer, _BufferData, i * _StructureSize, _StructureSize);
            }
            Marshal.FreeHGlobal(_BufferPointer);
            // LowTime_Flag's check state is passed as the last argument, with null passed as
            // false.
            if (!Device_SDK.DeviceApi_SetRapidTriggle(new StringBuilder(mDeviceCLS.DEVICE_ID), _BufferData, _MaxBufferSize, LowTime_Flag.IsChecked ?? false))
            {
                System.Windows.MessageBox.Show("RT设置失败");
            }
            else
            {
                // The local profile and the tags take the new make distance only once the device
                // accepts the write.
                for (int i = 0; i < tempList.Count; i += 1)
                {
                    mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[_RapidTriggersStruct[i].cbIndex].cbMakeDistance = cbMakeDistance;
                    // The Tag holds "makePos makeDistance breakDistance" separated by spaces, for
                    // example "20 5 8".
                    tempList[i].Tag = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[_RapidTriggersStruct[i].cbIndex].cbMakePos.ToString()
                             + " " + cbMakeDistance.ToString() + " " + _RapidTriggersStruct[i].Data.cbBreakDistance.ToString();
                }
            }
        }
        /// <summary>
        /// 设置脱离连击距离
        /// </summary>
        /// <param name="cbBreakDistance"></param>
        public void SettingKeyRTcbBreakDistance(byte cbBreakDistance)
        {
            // Works like SettingKeyRTcbMakeDistance with the roles swapped: the break distance is
            // the new value and the make distance comes from the profile.
            var tempList = KeySettingList.FindAll(v => v.IsChecked ?? false);

            DeviceUI.SDK.DeviceApi_KeyCollaboration_Case.RapidTriggersStruct[] _RapidTriggersStruct = new DeviceUI.SDK.DeviceApi_KeyCollaboration_Case.RapidTriggersStruct[tempList.Count];
            int _StructureSize = Marshal.SizeOf(typeof(DeviceUI.SDK.DeviceApi_KeyCollaboration_Case.RapidTriggersStruct));

            int _MaxBufferSize = _StructureSize * _RapidTriggersStruct.Length;
            byte[] _BufferData = new byte[_MaxBufferSize];
            IntPtr _BufferPointer = Marshal.AllocHGlobal(_StructureSize);
            for (int i = 0; i < tempList.Count; i += 1)
            {
                _RapidTriggersStruct[i].Data.cbBreakDistance = cbBreakDistance;
                _RapidTriggersStruct[i].Data.cbFlag = (byte)((msRTSwitch.IsChecked ?? false) ? (0x01 + 0x02) : 0x02);//开启连击 
                _RapidTriggersStruct[i].cbIndex = (byte)KeySettingList.FindIndex(v => v == tempList[i]);
                _RapidTriggersStruct[i].Data.cbMakeDistance = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[_RapidTriggersStruct[i].cbIndex].cbMakeDistance;
                _RapidTriggersStruct[i].Data.cbBreakPos = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[_RapidTriggersStruct[i].cbIndex].cbBreakPos;
                _RapidTriggersStruct[i].Data.cbMakePos = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[_RapidTriggersStruct[i].cbIndex].cbMakePos;
                _RapidTriggersStruct[i].Data.cbTriggerDistance = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[_RapidTriggersStruct[i].cbIndex].cbTriggerDistance;
                _RapidTriggersStruct[i].Data.wDeadZone = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[_RapidTriggersStruct[i].cbIndex].wDeadZone;
                Marshal.StructureToPtr(_RapidTriggersStruct[i], _BufferPointer, false);
                Marshal.Copy(_BufferPointer, _BufferData, i * _StructureSize, _StructureSize);
            }
            Marshal.FreeHGlobal(_BufferPointer);
            if (!Device_SDK.DeviceApi_SetRapidTriggle(new StringBuilder(mDeviceCLS.DEVICE_ID), _BufferData, _MaxBufferSize, LowTime_Flag.IsChecked ?? false))
            {
                System.Windows.MessageBox.Show("RT设置失败");
            }
            else
            {
                // Written to the profile and the tags only once the device accepts the write.
                for (int i = 0; i < tempList.Count; i += 1)
                {
                    mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[_RapidTriggersStruct[i].cbIndex].cbBreakDistance = cbBreakDistance;
                    // The Tag keeps the same three-field order as the make-distance method, with
                    // the new break distance last.
                    tempList[i].Tag = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[_RapidTriggersStruct[i].cbIndex].cbMakePos.ToString()
                            + " " + _RapidTriggersStruct[i].Data.cbMakeDistance.ToString() + " " + cbBreakDistance.ToString();
                }
            }
        }
        /// <summary>
        /// Sends a single record with cbIndex 0xff carrying the slider values instead of one record
        /// per key. Make and break positions both take cbRTKey, and the trigger distance is the one
        /// stored for key 0 of the current layer. wDeadZone is not assigned and keeps the struct's
        /// default.
        /// </summary>
        private void SettingKeyRTAllPos()
        {

            RapidTriggersStruct _RapidTriggersStruct = new RapidTriggersStruct();
            _RapidTriggersStruct.cbIndex = 0xff;
            _RapidTriggersStruct.Data.cbMakeDistance = (byte)cbMakeDistance.Value;
            _RapidTriggersStruct.Data.cbBreakDistance = (byte)cbBreakDistance.Value;
            _RapidTriggersStruct.Data.cbMakePos = (byte)cbRTKey.Value;
            _RapidTriggersStruct.Data.cbBreakPos = (byte)cbRTKey.Value;
            _RapidTriggersStruct.Data.cbTriggerDistance = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[0].cbTriggerDistance;
            _RapidTriggersStruct.Data.cbFlag = (byte)((msRTSwitch.IsChecked ?? false) ? (0x01 + 0x02) : 0x02);
            // kmp_SDK.StructToBytes produces the byte buffer directly, so this path needs no
            // per-key scratch block.
            byte[] _BufferData = kmp_SDK.StructToBytes(_RapidTriggersStruct);//结果
            if (Device_SDK.DeviceApi_SetRapidTriggle(
                 new StringBuilder(mDeviceCLS.DEVICE_ID),
                    _BufferData, //结果
                     _BufferData.Length,
                    LowTime_Flag.IsChecked ?? false))//开启RT
            {
                // On success every key of the current layer gets the same four values, but only
                // when ckSetting is exactly false; a null state leaves the profile unchanged. Tags
                // are not updated on this path.
                for (int i = 0; i < KeySettingList.Count; i++)
                {
                    if (ckSetting.IsChecked == false)
                    {
                        mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[i].cbMakePos = (byte)cbRTKey.Value;
                        mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[i].cbBreakPos = (byte)cbRTKey.Value;
                        mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[i].cbMakeDistance = (byte)cbMakeDistance.Value;
                        mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[i].cbBreakDistance = (byte)cbBreakDistance.Value;
                    }
                }
            }

        }
        
        /// <summary>
        /// Runs on mouse-up, so the device is written once per slider release. A checked ckSetting
        /// means per-key; false or null means all keys. ReleaseKeyRTValue runs after either path
        /// whatever its outcome.
        /// </summary>
        private void cbMakeDistance_PreviewMouseUp_1(object sender, MouseButtonEventArgs e)
        {
            if (ckSetting.IsChecked == true)
            {
                SettingKeyRTcbMakeDistance((byte)cbMakeDistance.Value);
            }
            else
            {
                SettingKeyRTAllPos();
            }
            ReleaseKeyRTValue(cbMakeDistance);
        }
        /// <summary>
        /// Uses the same split as the make-distance handler, applied to the break-distance slider.
        /// </summary>
        private void cbBreakDistance_PreviewMouseUp_1(object sender, MouseButtonEventArgs e)
        {
            if (ckSetting.IsChecked == true)
            {
                SettingKeyRTcbBreakDistance((byte)cbBreakDistance.Value);
            }
            else
            {
                SettingKeyRTAllPos();
            }
            ReleaseKeyRTValue(cbBreakDistance);
        }
        /// <summary>
        /// Puts the SOCD buttons back into their non-editing state and reloads the SOCD view
        /// through InitSocdFunction.
        /// </summary>
        private void btnsocdCacel_Click(object sender, RoutedEventArgs e)
        {
            btnsocdedit.IsEnabled = true;
            btnsocdCacel.IsEnabled = false;
            btnSocdSetting.IsEnabled = false;
            InitSocdFunction();
        }

        private void btnSOCDReset_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is reloaded if the factory restore of the SOCD area reports failure.
            if (Device_SDK.All_RestoreFactory(mDeviceCLS.DEVICE_ID, Device_SDK.AREA_SOCD))
            {
                // Blocks the calling thread for 500 ms before the profile is switched and the SOCD
                // view reloaded.
                Thread.Sleep(500);
                SwitchProfile();
                InitSocdFunction();
            }
        }

        /// <summary>
        /// The two flags take _IsSetting and _IsGetPostion only while the three Text assignments
        /// run, so a TextChanged handler raised by them sees those values. Both flags return to
        /// true afterwards, so ordinary typing runs both follow-up steps in RGBTestChanged.
        /// </summary>
        public void SetRGBText(byte _R, byte _G, byte _B, bool _IsSetting, bool _IsGetPostion)
        {
            g_bIsGetColorForImg = _IsGetPostion;
            g_bIsColorTextSetting = _IsSetting;

            txt1.Text = _R.ToString();
            txt2.Text = _G.ToString();
            txt3.Text = _B.ToString();

            g_bIsGetColorForImg = true;
            g_bIsColorTextSetting = true;
        }

        private void RGBTestChanged(object sender, TextChangedEventArgs e)
        {
            TextBox textBox = (TextBox)sender;
            string newText = textBox.Text;
            // The box's Tag picks the channel: 0 is R, 1 is G, 2 is B. Any other value leaves the
            // stored colour untouched and writes the digits back unclamped.
            int rgbChannel = Convert.ToUInt16(textBox.Tag);

            //仅保留数字:
            string digitsOnly = new string(newText.Where(char.IsDigit).ToArray());

            switch (rgbChannel) 
            {
                case 0:
                    // Example: typing "3a00" in the R box leaves "300", which LimitMax_Min turns
                    // into "255"; that is stored in currentColorR and written back to the box.
                    if (string.IsNullOrEmpty(digitsOnly)) //清空时保留当前值
                        digitsOnly = currentColorR;
                    else
                        digitsOnly = currentColorR = LimitMax_Min(digitsOnly);
                    break;
                case 1:
                    if (string.IsNullOrEmpty(digitsOnly)) //清空时保留当前值
                        digitsOnly = currentColorG;
                    else
                        digitsOnly = currentColorG = LimitMax_Min(digitsOnly);
                    break;
                case 2:
                    if (string.IsNullOrEmpty(digitsOnly)) //清空时保留当前值
                        digitsOnly = currentColorB;
                    else
                        digitsOnly = currentColorB = LimitMax_Min(digitsOnly);
                    break;
                default:
                    break;
            }
            // Writing the cleaned text back replaces what was typed with the digits that were
            // actually stored.
            textBox.Text = digitsOnly;

            // The stored strings are parsed whole, so leading zeros such as "007" parse to 7.
            byte _R = Convert.ToByte(currentColorR);
            byte _G = Convert.ToByte(currentColorG);
            byte _B = Convert.ToByte(currentColorB);

            // Only the first checked label takes the colour. With none checked, nothing past this
            // point runs.
            var checkBox = LabelsList.ToList().Find(v => v.IsChecked ?? false);

            if (checkBox != null)
            {
                checkBox.Background = new SolidColorBrush(Color.FromArgb(255, _R, _G, _B));

                //获取这个新设置的颜色在图片中对应的位置
                if (g_bIsGetColorForImg)
                    FindColorPositions(_R, _G, _B);
                //设置追光灯
                if(g_bIsColorTextSetting)
                    LightSetting();
            }
        }

        /// <summary>
        /// 获取这个新设置的颜色在图片中对应的位置
        /// </summary>
        /// <param name="_targetR"></param>
        /// <param name="_targetG"></param>
        /// <param name="_targetB"></param>
        private void FindColorPositions(byte _targetR, byte _targetG, byte _targetB)
        {
            //获取一个最接近亮度的颜色获取最接近的坐标
            System.Drawing.Color targetColor
                        = System.Drawing.Color.FromArgb(255, _targetR, _targetG, _targetB);
            // Brightness is the largest channel divided by 255, with a floor of 1/255 so black
            // does not divide by zero. Dividing by it scales the colour up until its largest
            // channel is about 255. Example: (100, 50, 0) gives about 0.392 and roughly (255, 127,
            // 0).
            double _brightness = Math.Max(targetColor.R, Math.Max(targetColor.G, Math.Max(targetColor.B, (byte)1))) / 255.0;
            System.Drawing.Color brightestColor = System.Drawing.Color.FromArgb(255,
                (byte)(_targetR / _brightness),
                (byte)(_targetG / _brightness),
                (byte)(_targetB / _brightness));

            // The bar and its bitmap are rebuilt from the full-brightness colour first, so the
            // search below runs on the new gradient. The picker thumb is placed from that same
            // colour with a tolerance of 15.
            settingColorBar(Color.FromArgb(255, brightestColor.R, brightestColor.G, brightestColor.B));
            GetColorPosition(brightestColor,15);

            //对光带进行判断
            for (int i = g_lightBmp.Width - 1; i >= 0; i--)
            {
                // The scan runs from the dark right end toward the bright left, so the rightmost
                // column within 5 of the original colour wins and the thumb is centred on it.
                // Without a match the thumb stays where it is and g_startColor keeps the
                // full-brightness colour set by settingColorBar.
                System.Drawing.Color currentColor = g_lightBmp.GetPixel(i, 0);

                if (AreRgbEqual(currentColor, targetColor, 5))
                {
                    Canvas.SetLeft(BrightnessThumb, i - BrightnessThumb.Width / 2);
                    g_startColor = Color.FromArgb(targetColor.A,
                        targetColor.R, targetColor.G, targetColor.B);
                    return;
                }
            }
        } 
        /// <summary>
        /// Finds the first pixel of the image in ii, in row-major order, whose RGB is within
        /// _epsilon of the target, and moves thumb1 there. Alpha is ignored, and thumb1 is not
        /// moved when no pixel matches.
        /// </summary>
        public void GetColorPosition(System.Drawing.Color targetColor, int _epsilon)
        {
            BitmapSource _bitmapSource = (BitmapSource)ii.Source;
            // Converting to Bgra32 fixes the layout at four bytes per pixel, which the stride and
            // the index arithmetic below rely on.
            if (_bitmapSource.Format != PixelFormats.Bgra32)
            {
                _bitmapSource = new FormatConvertedBitmap(_bitmapSource, PixelFormats.Bgra32, null, 0);
            }

            int width = _bitmapSource.PixelWidth;
            int height = _bitmapSource.PixelHeight;
            int stride = _bitmapSource.PixelWidth * (_bitmapSource.Format.BitsPerPixel / 8);
            byte[] pixelData = new byte[height * stride];
            _bitmapSource.CopyPixels(pixelData, stride, 0);

            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    int index = y * stride + x * 4;
                    // Within a pixel the byte order is B, G, R, A, so red is at offset 2 and blue
                    // at offset 0.
                    byte r = pixelData[index + 2];
                    byte g = pixelData[index + 1];
                    byte b = pixelData[index];
                    System.Drawing.Color currentColor 
                        = System.Drawing.Color.FromArgb(255, r, g, b);

                    if (AreRgbEqual(currentColor, targetColor, _epsilon))
                    {
                        //对图片做比例缩小
                        var w = ii.Width / width;
                        // Pixel coordinates are scaled to the element's size: an image 200 pixels
                        // wide shown 100 units wide gives w = 0.5, so pixel x = 80 maps to 40.
                        var h = ii.Height / height;
                        var l = x * w;
                        var t = y * h;
                        // The thumb is centred on the point and then clamped: left to at least -6
                        // and at most SpRGB.Width minus half the thumb width, and top likewise
                        // with -5.5. Example: l = 40 and a thumb 12 wide give a left of 34.
                        double minThumbleft = Math.Max(-6, Math.Min(l - thumb1.Width / 2, SpRGB.Width - thumb1.Width / 2)); //减去一个动态偏移
                        double minThumbTop = Math.Max(-5.5, Math.Min(t - thumb1.Width / 2, SpRGB.Height - thumb1.Height / 2));
                        Canvas.SetLeft(thumb1, minThumbleft);
                        Canvas.SetTop(thumb1, minThumbTop);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Each channel may differ by at most _epsilon, inclusive, and alpha is not compared.
        /// Example: (100, 50, 0) and (104, 46, 5) match at 5 but not at 4.
        /// </summary>
        public bool AreRgbEqual(System.Drawing.Color color1, System.Drawing.Color color2, int _epsilon)
        {
            return Math.Abs(color1.R - color2.R) <= _epsilon
                && Math.Abs(color1.G - color2.G) <= _epsilon
                && Math.Abs(color1.B - color2.B) <= _epsilon;
        }

        /// <summary>
        /// Values within range come back as the same string, leading zeros included, so "0255" is
        /// returned unchanged.
        /// </summary>
        private string LimitMax_Min(string _newText)
        {
            // The caller passes digits only, so the value is never negative here; a number too
            // long for int is clamped like any other above 255.
            int value = int.TryParse(_newText, out int _parsed) ? _parsed : int.MaxValue;
            if (value > 255)
            {
                _newText = "255";
            }
            else if (value < 0)
            {
                _newText = "0";
            }

            return _newText;
        }

        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            // Any non-digit anywhere in the incoming text cancels the whole input, so "1a" is
            // rejected as a unit.
            Regex regex = new Regex("[^0-9]+");
            e.Handled = regex.IsMatch(e.Text);
        }

        /// <summary>
        /// Builds g_lightBmp as a one-row copy of the gradient drawn on BrightnessBar, one pixel
        /// per unit of bar width, so a horizontal position on the bar can be turned into a colour
        /// with GetPixel. The old bitmap is disposed before it is replaced.
        /// </summary>
        private void settingColorBar(Color _startColor)
        {
            g_startColor = _startColor;

            var _endColor = new Color() { A = 255, R = 0, G = 0, B = 0 };

            //  创建渐变笔刷
            BrightnessBar.Fill = new LinearGradientBrush(new GradientStopCollection
            { new GradientStop(_startColor, 0), new GradientStop(_endColor, 1) }
            , new System.Windows.Point(0.0, 0.5), new System.Windows.Point(1.0, 0.5));
            //以亮度值为配置设置
            g_lightBmp?.Dispose();
            g_lightBmp = new Bitmap((int)BrightnessBar.Width, 1); //获取当前亮度图片 

            for (int i = 0; i < BrightnessBar.Width; i++)
            {
                // ratio runs from 0 at the left edge to 1 at the last column, blending from the
                // start colour to black. With a width of 256, column 128 has a ratio of about
                // 0.502, and a start red of 200 becomes 99.
                double ratio = i / (BrightnessBar.Width - 1);
                Color color = Color.FromRgb(
                    (byte)(_startColor.R * (1 - ratio) + _endColor.R * ratio),
                    (byte)(_startColor.G * (1 - ratio) + _endColor.G * ratio),
                    (byte)(_startColor.B * (1 - ratio) + _endColor.B * ratio)
                );

                g_lightBmp.SetPixel(i, 0, System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B));
            }
        }

        /// <summary>
        /// Clamps the thumb's Left to between minus half its width and the bar width minus half its
        /// width, then reads the bar colour at that column, with negative columns reading column 0.
        /// Example: a bar 200 wide and a thumb 10 wide give a range of -5 to 195. Both SetRGBText
        /// flags are off, so dragging neither rebuilds the bar nor calls LightSetting.
        /// </summary>
        private void BrightnessThumb_DragDelta(object sender,
            System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {
            double _halfWidth = BrightnessThumb.Width / 2;
            double _currentLeft = Canvas.GetLeft(BrightnessThumb);
            // Canvas.Left is NaN until the thumb has been placed; this puts the thumb at the bar's
            // start.
            if (double.IsNaN(_currentLeft))
            {
                Canvas.SetLeft(BrightnessThumb, (-(BrightnessThumb.Width / 2)));
            }

            double _newLeft = _currentLeft + e.HorizontalChange;

            //限制范围
            double _maxLimit = BrightnessBar.Width - _halfWidth;
            int _thumbLeft = (int)(_newLeft);

            if (_thumbLeft > _maxLimit)
                _thumbLeft = (int)_maxLimit;

            if (_thumbLeft < -(int)_halfWidth)
                _thumbLeft = -(int)_halfWidth;


            System.Drawing.Color color1 = g_lightBmp.GetPixel(_thumbLeft <= 0 ? 0 : _thumbLeft, 0);
            Canvas.SetLeft(BrightnessThumb, _thumbLeft);
            SetRGBText(color1.R, color1.G, color1.B, false,false);
        }

        private void ColorBrightBar_MouseDown(object sender, MouseButtonEventArgs e)
        {
            double _halfWidth = BrightnessThumb.Width / 2;
            double _maxLimit = BrightnessBar.Width - _halfWidth;
            // The click position relative to the bar is clamped to the same range as in a drag.
            int _thumbLeft = (int)(e.GetPosition(BrightnessBar).X);

            if (_thumbLeft > _maxLimit)
                _thumbLeft = (int)(_maxLimit);

            if (_thumbLeft < -_halfWidth)
                _thumbLeft = -(int)_halfWidth;

            System.Drawing.Color color1 = g_lightBmp.GetPixel(_thumbLeft <= 0 ? 0 : _thumbLeft, 0);
            Canvas.SetLeft(BrightnessThumb, _thumbLeft);
            // Unlike a drag, a click passes _IsSetting as true, so LightSetting runs for the
            // picked colour; position finding stays off.
            SetRGBText(color1.R, color1.G, color1.B, true,false);
        }
    }
}
