/*
 * Drives the rapid-trigger panel and the lighting panel of a device control. Slider and checkbox
 * events build RapidTriggersStruct records from slider values and from the per-key table of the
 * current trigger layer, then send them with Device_SDK.DeviceApi_SetRapidTriggle. When a send
 * succeeds, the new positions are copied into mPROFILE_TYPE and the key captions are redrawn
 * through ReleaseKeyRTValue. ckSetting switches between all-keys mode and a mode that applies only
 * to the keys checked in KeySettingList, and most handlers branch on it. Most lighting handlers
 * end in LightSetting, and speed and brightness are shown as rows of level checkboxes held in
 * radiosSpeed and radiosBrightness.
 */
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
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using DeviceUI.Function;
using DeviceUI.SDK;
using DeviceUILibrary;
using MacroUI;
using MessageBox = System.Windows.MessageBox;

namespace DeviceUI
{
	public partial class DeviceSOCD_1K : UserControl, IDeviceAction, IComponentConnector, IStyleConnector
	{
		/// <summary>
		/// While the pointer is over the make-distance slider in all-keys mode, each key caption
		/// shows that key's stored make distance for the current layer. The keys stay disabled
		/// until cbMakeDistance_MouseLeave enables them again.
		/// </summary>
		private void cbMakeDistance_MouseEnter(object sender, MouseEventArgs e)
		{
			// True only when ckSetting is explicitly unchecked (all-keys mode). Null and true both
			// skip the block.
			if (ckSetting.IsChecked == false)
			{
				// KeySettingList and KEY_MAGNETISMs are indexed in step, so the layer table must
				// hold at least as many entries as there are key checkboxes.
				for (int i = 0; i < KeySettingList.Count; i++)
				{
					KeySettingList[i].Tag = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[i].cbMakeDistance;
					KeySettingList[i].IsEnabled = false;
				}
			}
		}

		/// <summary>
		/// This is the same hover preview as the make-distance slider, but the captions come from
		/// ShowRTValue and so also include positions.
		/// </summary>
		private void cbBreakDistance_MouseEnter(object sender, MouseEventArgs e)
		{
			if (ckSetting.IsChecked == false)
			{
				ShowRTValue();
			}
		}

		/// <summary>
		/// Rebuilds every key caption from the current layer table and disables every key. When
		/// kmp_SDK.getIntegerSomeBit(cbFlag, 0) returns 1, the caption is "makePos makeDistance
		/// breakDistance" in 8-point text. For example, values 15, 10 and 10 give "15 10 10".
		/// Otherwise only the make position is shown, in 9.5-point text.
		/// </summary>
		private void ShowRTValue()
		{
			for (int i = 0; i < KeySettingList.Count; i++)
			{
				if (kmp_SDK.getIntegerSomeBit(mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[i].cbFlag, 0) == 1)
				{
					KeySettingList[i].FontSize = 8.0;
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
		/// Undoes the hover disabling. The captions set on MouseEnter are left in place.
		/// </summary>
		private void cbMakeDistance_MouseLeave(object sender, MouseEventArgs e)
		{
			foreach (CheckBox keySetting in KeySettingList)
			{
				keySetting.IsEnabled = true;
			}
		}

		/// <summary>
		/// Re-enables the keys in the same way as cbMakeDistance_MouseLeave.
		/// </summary>
		private void cbBreakDistance_MouseLeave(object sender, MouseEventArgs e)
		{
			foreach (CheckBox keySetting in KeySettingList)
			{
				keySetting.IsEnabled = true;
			}
		}

		/// <summary>
		/// A click on empty grid space leaves per-key mode by clearing ckSetting and every key.
		/// Setting IsChecked in code raises no Click event, so the slider enabling in
		/// ckSetting_Click does not run here.
		/// </summary>
		private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
		{
			e.Handled = true;
			if (ckSetting.IsChecked.GetValueOrDefault())
			{
				ckSetting.IsChecked = false;
				{
					foreach (CheckBox item in KeySettingList)
					{
						item.IsChecked = false;
					}
					return;
				}
			}
		}

		/// <summary>
		/// In all-keys mode the position slider is enabled, the two distance sliders follow
		/// msRTSwitch, and any key selection is cleared. In per-key mode all three sliders are
		/// enabled only while at least one key is checked.
		/// </summary>
		private void ckSetting_Click(object sender, RoutedEventArgs e)
		{
			if (ckSetting.IsChecked == false)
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
				foreach (CheckBox keySetting in KeySettingList)
				{
					keySetting.IsChecked = false;
				}
			}
			else
			{
				ckSetting.Content = Internationalization.FindString("Utility.Main.SetRelaxKey");
				// GetValueOrDefault counts an indeterminate (null) key box as unchecked.
				if (KeySettingList.Exists((CheckBox v) => v.IsChecked.GetValueOrDefault()))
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

		/// <summary>
		/// Only when the trigger area is restored successfully does the code pause 200 ms, re-read
		/// the profile, and then reset latency, key selection and slider defaults in that order. A
		/// failed restore changes nothing.
		/// </summary>
		private void btnallnocheck_Click(object sender, RoutedEventArgs e)
		{
			if (Device_SDK.All_RestoreFactory(mDeviceCLS.DEVICE_ID, Device_SDK.AREA_TRIGGER))
			{
				Thread.Sleep(200);
				SwitchProfile();
				InitLowLatencyMode();
				UncheckAllKeys();
				InitRTControl();
			}
		}

		/// <summary>
		/// Sets the slider defaults to 15, 10 and 10, turns msRTSwitch on and selects all-keys
		/// mode. No device call is made here.
		/// </summary>
		public void InitRTControl()
		{
			cbRTKey.IsEnabled = true;
			cbMakeDistance.IsEnabled = true;
			cbBreakDistance.IsEnabled = true;
			cbRTKey.Value = 15.0;
			cbMakeDistance.Value = 10.0;
			cbBreakDistance.Value = 10.0;
			msRTSwitch.IsChecked = true;
			ckSetting.IsChecked = false;
		}

		private void cbMakeDistance_PreviewMouseUp(object sender, MouseButtonEventArgs e)
		{
		}

		/// <summary>
		/// Captions are refreshed only while the given slider has keyboard focus; otherwise the
		/// method does nothing. In per-key mode only the checked keys change, and in all-keys mode
		/// every key changes. With msRTSwitch on, the caption holds three values; with it off, Tag
		/// gets the make position as a byte rather than a string.
		/// </summary>
		public void ReleaseKeyRTValue(Slider slider)
		{
			if (slider.IsFocused)
			{
				if (ckSetting.IsChecked.GetValueOrDefault())
				{
					for (int i = 0; i < KeySettingList.Count; i++)
					{
						if (msRTSwitch.IsChecked.GetValueOrDefault())
						{
							if (KeySettingList[i].IsChecked.GetValueOrDefault())
							{
								KeySettingList[i].Tag = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[i].cbMakePos + " " + mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[i].cbMakeDistance + " " + mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[i].cbBreakDistance;
								KeySettingList[i].FontSize = 8.0;
							}
						}
						else if (KeySettingList[i].IsChecked.GetValueOrDefault())
						{
							KeySettingList[i].Tag = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[i].cbMakePos;
							KeySettingList[i].FontSize = 9.5;
						}
					}
					// The return keeps the all-keys loop below from also overwriting the captions
					// of unchecked keys.
					return;
				}
				for (int j = 0; j < KeySettingList.Count; j++)
				{
					if (msRTSwitch.IsChecked.GetValueOrDefault())
					{
						KeySettingList[j].Tag = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[j].cbMakePos + " " + mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[j].cbMakeDistance + " " + mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[j].cbBreakDistance;
						KeySettingList[j].FontSize = 8.0;
					}
					else
					{
						KeySettingList[j].Tag = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[j].cbMakePos;
						KeySettingList[j].FontSize = 9.5;
					}
				}
			}
		}

		/// <summary>
		/// Sends rapid-trigger settings when the break-distance slider is released. Make and break
		/// positions both take cbRTKey.Value truncated to a byte. cbFlag is 3 when msRTSwitch is on
		/// and 2 when it is off.
		/// </summary>
		private void cbBreakDistance_PreviewMouseUp(object sender, MouseButtonEventArgs e)
		{
			if (ckSetting.IsChecked == false)
			{
				// All-keys mode sends a single record with index 255 instead of a key position. It
				// carries both slider distances, and the trigger distance is copied from key 0 of
				// the current layer.
				DeviceApi_KeyCollaboration_Case.RapidTriggersStruct rapidTriggersStruct = default(DeviceApi_KeyCollaboration_Case.RapidTriggersStruct);
				rapidTriggersStruct.cbIndex = 255;
				rapidTriggersStruct.Data.cbMakeDistance = (byte)cbMakeDistance.Value;
				rapidTriggersStruct.Data.cbBreakDistance = (byte)cbBreakDistance.Value;
				rapidTriggersStruct.Data.cbMakePos = (byte)cbRTKey.Value;
				rapidTriggersStruct.Data.cbBreakPos = (byte)cbRTKey.Value;
				rapidTriggersStruct.Data.cbTriggerDistance = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[0].cbTriggerDistance;
				rapidTriggersStruct.Data.cbFlag = (byte)(msRTSwitch.IsChecked.GetValueOrDefault() ? 3 : 2);
				byte[] allKeysBytes = kmp_SDK.StructToBytes(rapidTriggersStruct);
				// On failure nothing local changes and no message is shown. On success every key's
				// make and break positions in the table are set to the slider value.
				if (Device_SDK.DeviceApi_SetRapidTriggle(new StringBuilder(mDeviceCLS.DEVICE_ID), allKeysBytes, allKeysBytes.Length, LowTime_Flag.IsChecked.GetValueOrDefault()))
				{
					for (int j = 0; j < KeySettingList.Count; j++)
					{
						KeySettingList[j].Tag = cbRTKey.Value.ToString();
						mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[j].cbBreakPos = (byte)cbRTKey.Value;
						mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[j].cbMakePos = (byte)cbRTKey.Value;
					}
					// ReleaseKeyRTValue acts only if cbRTKey has focus, so the plain position
					// captions set just above can remain as they are.
					ReleaseKeyRTValue(cbRTKey);
				}
				return;
			}
			// Per-key mode takes distances and trigger distance from each key's stored table
			// entry, not from the sliders. Only the positions and the flag come from the controls.
			List<CheckBox> tempList = KeySettingList.FindAll((CheckBox v) => v.IsChecked.GetValueOrDefault());
			DeviceApi_KeyCollaboration_Case.RapidTriggersStruct[] keyRecords = new DeviceApi_KeyCollaboration_Case.RapidTriggersStruct[tempList.Count];
			// Records are packed back to back. With 3 selected keys the buffer is 3 * recordSize bytes
			// and record i starts at i * recordSize. With no keys selected, a zero-length buffer is still
			// sent.
			int recordSize = Marshal.SizeOf(typeof(DeviceApi_KeyCollaboration_Case.RapidTriggersStruct));
			int bufferSize = recordSize * keyRecords.Length;
			byte[] recordBytes = new byte[bufferSize];
			// One unmanaged scratch block the size of a single record is reused for every record.
			// The finally block frees it even if marshaling throws.
			IntPtr recordPtr = Marshal.AllocHGlobal(recordSize);
			try
			{
				for (int i = 0; i < tempList.Count; i++)
				{
					// cbIndex is the key's position in KeySettingList truncated to a byte. The
					// same value indexes KEY_MAGNETISMs, so the list order must match the table
					// order.
					keyRecords[i].cbIndex = (byte)KeySettingList.FindIndex((CheckBox v) => v == tempList[i]);
					keyRecords[i].Data.cbMakeDistance = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[keyRecords[i].cbIndex].cbMakeDistance;
					keyRecords[i].Data.cbBreakDistance = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[keyRecords[i].cbIndex].cbBreakDistance;
					keyRecords[i].Data.cbMakePos = (byte)cbRTKey.Value;
					keyRecords[i].Data.cbBreakPos = (byte)cbRTKey.Value;
					keyRecords[i].Data.cbTriggerDistance = mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[keyRecords[i].cbIndex].cbTriggerDistance;
					keyRecords[i].Data.cbFlag = (byte)(msRTSwitch.IsChecked.GetValueOrDefault() ? 3 : 2);
					// Passing false overwrites the block's previous contents without freeing them
					// first.
					Marshal.StructureToPtr(keyRecords[i], recordPtr, false);
					Marshal.Copy(recordPtr, recordBytes, i * recordSize, recordSize);
				}
			}
			finally
			{
				Marshal.FreeHGlobal(recordPtr);
			}
			// A failed call shows a message box and leaves the table unchanged. The captions are
			// refreshed after either outcome.
			if (!Device_SDK.DeviceApi_SetRapidTriggle(new StringBuilder(mDeviceCLS.DEVICE_ID), recordBytes, bufferSize, LowTime_Flag.IsChecked.GetValueOrDefault()))
			{
				MessageBox.Show("RT设置失败");
			}
			else
			{
				// The local table takes the new positions only once the device has them.
				for (int i = 0; i < keyRecords.Length; i++)
				{
					mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[keyRecords[i].cbIndex].cbBreakPos = (byte)cbRTKey.Value;
					mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[keyRecords[i].cbIndex].cbMakePos = (byte)cbRTKey.Value;
				}
			}
			ReleaseKeyRTValue(cbRTKey);
		}

		/// <summary>
		/// Closing the drop-down without a selection (index -1) sends nothing.
		/// </summary>
		private void comLightEff_DropDownClosed(object sender, EventArgs e)
		{
			if (comLightEff.SelectedIndex >= 0)
			{
				LightSetting();
			}
		}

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
		/// Moves the colour thumb so that its top-left corner is the click point minus half the
		/// thumb width, limited to the range from -7 up to the map size minus half the thumb. It
		/// then samples the map pixel 7 units in from that corner. With a 14-wide thumb, a click at
		/// (50,30) places the thumb at (43,23) and samples pixel (50,30). No device call is made
		/// here.
		/// </summary>
		private void ii_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			System.Windows.Point position = e.GetPosition(ii);
			double x = position.X;
			double y = position.Y;
			double setPosX = Math.Max(-7.0, Math.Min(x - thumb1.Width / 2.0, Map.Width - thumb1.Width / 2.0));
			double setPosY = Math.Max(-7.0, Math.Min(y - thumb1.Width / 2.0, Map.Height - thumb1.Height / 2.0));
			System.Drawing.Color pixel = Map.GetPixel((int)setPosX + 7, (int)setPosY + 7);
			settingColorBar(System.Windows.Media.Color.FromArgb(pixel.A, pixel.R, pixel.G, pixel.B));
			SetRGBText(pixel.R, pixel.G, pixel.B, true, false);
			Canvas.SetLeft(thumb1, setPosX);
			Canvas.SetTop(thumb1, setPosY);
			// Returns the brightness thumb to the left edge, centred on x = 0.
			Canvas.SetLeft(BrightnessThumb, -(BrightnessThumb.Width / 2.0));
		}

		/// <summary>
		/// Stores the level and fills the row from the low end: boxes whose Tag is less than or
		/// equal to lv are checked. With tags 1 to 5 and lv 3, boxes 1 to 3 are checked. A null Tag
		/// converts to 0.
		/// </summary>
		public void settingLightBrightness(byte lv)
		{
			mPROFILE_TYPE.LightInfo.cbLightBrightness = lv;
			btnBrightness.Tag = lv;
			if (radiosBrightness.Count <= 0)
			{
				return;
			}
			foreach (CheckBox checkBox in radiosBrightness)
			{
				if (Convert.ToInt16(checkBox.Tag) <= lv)
				{
					checkBox.IsChecked = true;
				}
				else
				{
					checkBox.IsChecked = false;
				}
			}
		}

		/// <summary>
		/// Speed fills from the high end because it uses greater-than-or-equal. With tags 1 to 5
		/// and lv 3, boxes 3 to 5 are checked.
		/// </summary>
		public void settingLightSpeed(byte lv)
		{
			mPROFILE_TYPE.LightInfo.cbLightSpeed = lv;
			btnSpeed.Tag = lv;
			if (radiosSpeed.Count <= 0)
			{
				return;
			}
			foreach (CheckBox checkBox in radiosSpeed)
			{
				if (Convert.ToInt16(checkBox.Tag) >= lv)
				{
					checkBox.IsChecked = true;
				}
				else
				{
					checkBox.IsChecked = false;
				}
			}
		}

		private void G_Loaded(object sender, RoutedEventArgs e)
		{
			// The grid named "g" holds the speed boxes; any other grid is taken as the brightness
			// row. The lists are cleared first so a repeat Loaded doesn't duplicate entries, and each
			// Click handler is removed before it is attached again.
			if ((sender as Grid).Name == "g")
			{
				radiosSpeed.Clear();
				foreach (object child in (sender as Grid).Children)
				{
					if (child is CheckBox)
					{
						CheckBox checkBox = child as CheckBox;
						checkBox.Click -= SpeedBox_Click;
						checkBox.Click += SpeedBox_Click;
						radiosSpeed.Add(checkBox);
					}
				}
			}
			else
			{
				radiosBrightness.Clear();
				foreach (object child in (sender as Grid).Children)
				{
					if (child is CheckBox)
					{
						CheckBox checkBox = child as CheckBox;
						checkBox.Click -= BrightnessBox_Click;
						checkBox.Click += BrightnessBox_Click;
						radiosBrightness.Add(checkBox);
					}
				}
			}
			// This runs after each grid loads. On the first call only the row collected so far is
			// filled, and after the second call both rows reflect the profile.
			InitLightSpeedBright(mPROFILE_TYPE.LightInfo.cbLightSpeed, mPROFILE_TYPE.LightInfo.cbLightBrightness);
		}

		/// <summary>
		/// Applies the same greater-than-or-equal fill as settingLightSpeed. The level is stored
		/// only in btnSpeed.Tag, not in mPROFILE_TYPE.LightInfo, before LightSetting runs.
		/// </summary>
		private void SpeedBox_Click(object sender, RoutedEventArgs e)
		{
			int level = Convert.ToInt16((sender as CheckBox).Tag);
			btnSpeed.Tag = level;
			for (int i = 0; i < radiosSpeed.Count; i++)
			{
				radiosSpeed[i].IsChecked = false;
			}
			for (int j = 0; j < radiosSpeed.Count; j++)
			{
				int boxLevel = Convert.ToInt16(radiosSpeed[j].Tag);
				if (level <= boxLevel)
				{
					radiosSpeed[j].IsChecked = true;
				}
			}
			LightSetting();
		}

		/// <summary>
		/// Applies the less-than-or-equal fill used by settingLightBrightness, and records the
		/// level in btnBrightness.Tag only.
		/// </summary>
		private void BrightnessBox_Click(object sender, RoutedEventArgs e)
		{
			int level = Convert.ToInt16((sender as CheckBox).Tag);
			btnBrightness.Tag = level;
			for (int i = 0; i < radiosBrightness.Count; i++)
			{
				radiosBrightness[i].IsChecked = false;
			}
			for (int j = 0; j < radiosBrightness.Count; j++)
			{
				int boxLevel = Convert.ToInt16(radiosBrightness[j].Tag);
				if (level >= boxLevel)
				{
					radiosBrightness[j].IsChecked = true;
				}
			}
			LightSetting();
		}

		/// <summary>
		/// Clears both rows and then fills them with the same rules as the two setters.
		/// Convert.ToByte throws on a Tag above 255 or a Tag that is not numeric.
		/// </summary>
		public void InitLightSpeedBright(byte speed, byte bright)
		{
			for (int i = 0; i < radiosSpeed.Count; i++)
			{
				radiosSpeed[i].IsChecked = false;
			}
			for (int j = 0; j < radiosBrightness.Count; j++)
			{
				radiosBrightness[j].IsChecked = false;
			}
			for (int k = 0; k < radiosSpeed.Count; k++)
			{
				if (Convert.ToByte(radiosSpeed[k].Tag) >= speed)
				{
					radiosSpeed[k].IsChecked = true;
				}
			}
			for (int l = 0; l < radiosBrightness.Count; l++)
			{
				if (Convert.ToByte(radiosBrightness[l].Tag) <= bright)
				{
					radiosBrightness[l].IsChecked = true;
				}
			}
			btnSpeed.Tag = Convert.ToInt16(speed);
			btnBrightness.Tag = Convert.ToInt16(bright);
		}

		/// <summary>
		/// Tag "0" shows speed only at 400 wide. Tag "1" shows speed plus the RGB panel at 120
		/// wide. Tag "2" hides speed and shows RGB. Any other tag leaves the layout as it was,
		/// apart from tbl_Speed copying btnSpeed's visibility.
		/// </summary>
		private void comLightEff_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
		{
			if (comLightEff.SelectedIndex >= 0)
			{
				if ((comLightEff.SelectedItem as ListBoxItem).Tag.ToString() == "0")
				{
					btnSpeed.Visibility = Visibility.Visible;
					SpRGB.Visibility = Visibility.Collapsed;
					btnSpeed.Width = 400.0;
					btnBrightness.Width = 400.0;
				}
				if ((comLightEff.SelectedItem as ListBoxItem).Tag.ToString() == "1")
				{
					btnSpeed.Visibility = Visibility.Visible;
					btnSpeed.Width = 120.0;
					btnBrightness.Width = 120.0;
					SpRGB.Visibility = Visibility.Visible;
					InitColorRGBText();
				}
				if ((comLightEff.SelectedItem as ListBoxItem).Tag.ToString() == "2")
				{
					btnSpeed.Visibility = Visibility.Collapsed;
					btnSpeed.Width = 120.0;
					btnBrightness.Width = 120.0;
					SpRGB.Visibility = Visibility.Visible;
					InitColorRGBText();
				}
				tbl_Speed.Visibility = btnSpeed.Visibility;
			}
			// A device write happens only when the mouse is over the combo box, so selection
			// changes made in code update the layout without calling LightSetting.
			if (comLightEff.IsMouseOver)
			{
				LightSetting();
			}
		}

		/// <summary>
		/// Requires a checked entry in LabelsList whose Background is a SolidColorBrush; that
		/// colour is written to the RGB text fields.
		/// </summary>
		private void InitColorRGBText()
		{
			System.Windows.Media.Color color = (LabelsList.ToList().Find((RadioButton v) => v.IsChecked.GetValueOrDefault()).Background as SolidColorBrush).Color;
			SetRGBText(color.R, color.G, color.B, false, true);
		}

		/// <summary>
		/// Applies the chosen macro to the key held by Applybtn on the layer chosen in
		/// list_KeyModel. If that key already has function index 152, the device's macro is read
		/// first and the write happens only when CheckMacro reports a difference. Otherwise the
		/// write is unconditional. Both success paths update the button, the table entry and the
		/// macro list in the same way.
		/// </summary>
		private void lb_ApplyMacro_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (Applybtn != null && KeyFunctionList.Count > 0)
			{
				// Applybtn must be in KeyFunctionList, because its position becomes the byte key
				// index.
				byte cbKeyIndex = Convert.ToByte(KeyFunctionList.ToList().FindIndex((RadioButton v) => v == Applybtn));
				if (lb_ApplyMacro.SelectedIndex >= 0)
				{
					MacroData macroData = lb_ApplyMacro.SelectedItem as MacroData;
					string mtid = macroData.ID.ToString();
					MacroAPI.MACRO_DATA_EX chosenMacro = macroSDK.Get_MACRO_DATA_EX(mtid);
					if (mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[cbKeyIndex].cbFunctionIndex == 152)
					{
						MacroAPI.MACRO_DATA_EX deviceMacro = Device_SDK.GetKeyFunction(mDeviceCLS.DEVICE_ID, list_KeyModel.SelectedIndex, cbKeyIndex, mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[cbKeyIndex].cbFunctionIndex);
						if (CheckMacro(deviceMacro, chosenMacro) && Device_SDK.SetMacro(mDeviceCLS.DEVICE_ID, list_KeyModel.SelectedIndex, cbKeyIndex, 152, chosenMacro))
						{
							rbMacro.IsChecked = true;
							unCheck(rbMacro);
							Applybtn.Background = new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#99FDC415"));
							Applybtn.ToolTip = macroData.Name;
							mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[cbKeyIndex].cbFunctionIndex = 152;
							ShowMacroList(chosenMacro);
						}
					}
					else if (Device_SDK.SetMacro(mDeviceCLS.DEVICE_ID, list_KeyModel.SelectedIndex, cbKeyIndex, 152, chosenMacro))
					{
						rbMacro.IsChecked = true;
						unCheck(rbMacro);
						Applybtn.Background = new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#99FDC415"));
						Applybtn.ToolTip = macroData.Name;
						mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[cbKeyIndex].cbFunctionIndex = 152;
						ShowMacroList(chosenMacro);
					}
				}
			}
		}

		/// <summary>
		/// Returns false only when size, name, ID, flag and key table all match, so true means the
		/// macros differ. The comparison is symmetric, so the argument order does not matter.
		/// </summary>
		public bool CheckMacro(MacroAPI.MACRO_DATA_EX localMacro, MacroAPI.MACRO_DATA_EX DeviceMacro)
		{
			bool result = true;
			if (localMacro.MacroData.Head.wSize == DeviceMacro.MacroData.Head.wSize && localMacro.MacroData.Head.chName.SequenceEqual(DeviceMacro.MacroData.Head.chName) && localMacro.Head.szMacroID.SequenceEqual(DeviceMacro.Head.szMacroID) && localMacro.MacroData.Data.cbFlag == DeviceMacro.MacroData.Data.cbFlag && localMacro.MacroData.Data.KeyTable.SequenceEqual(DeviceMacro.MacroData.Data.KeyTable))
			{
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Restores the lighting area, pauses 500 ms, re-reads the profile and rebuilds the
		/// lighting controls, all only on success.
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
		/// After a key-area restore there is no pause. Layer index 0 redraws the normal layout, and
		/// any other index redraws the FN layout.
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

		public void ResetBtnControl()
		{
			lb_ApplyMacro.SelectedIndex = -1;
			rbMacro.IsChecked = false;
			rbKeyReset.IsChecked = true;
			unCheck(rbKeyReset);
			list_Functon.SelectedIndex = 4;
		}

		/// <summary>
		/// Starts the update tool with the device name (quoted if it contains a space), the device
		/// path with NUL characters removed, "wireless" because isWired is false, the elapsed-time
		/// setting and a RunPath. The common application data location is tried first; if that file
		/// is missing, the path under the application base directory is started without a check.
		/// Any exception shows a message box.
		/// </summary>
		private void lbShow_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				bool isWired = false;
				string nameArg = mDeviceCLS.DEVICE_NAME;
				string pathArg = mDeviceCLS.DEVICE_ID.Replace("\0", "");
				if (nameArg.Contains(" "))
				{
					nameArg = "\"" + nameArg + "\"";
				}
				string folderPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
				string path = string.Format("{0}\\Fabrikam\\GamingUtility\\{1}", folderPath, "Tools\\DeviceUpdate.exe");
				// RunPath is the current executable path with one file name swapped for another,
				// wrapped in quotes.
				string runPathArg = "\"" + System.Windows.Forms.Application.ExecutablePath.Replace("FABRIKAM STUDIO.exe", "GamingUtility.exe") + "\"";
				string arguments = string.Format("device={0} device_path={1} extra={2} time={3} pair={4} RunPath={5} ", nameArg, pathArg, isWired ? "wired" : "wireless", MyXml.int_elapsed_time, "1", runPathArg);
				if (File.Exists(path))
				{
					Process process = new Process();
					ProcessStartInfo startInfo = new ProcessStartInfo(path, arguments);
					process.StartInfo = startInfo;
					process.StartInfo.UseShellExecute = true;
					process.StartInfo.WorkingDirectory = Path.GetDirectoryName(path);
					OnExit();
					process.Start();
					// Dispose releases only the Process object; the started program keeps running.
					process.Dispose();
					return;
				}
				path = AppDomain.CurrentDomain.BaseDirectory + "Tools\\DeviceUpdate.exe";
				Process process2 = new Process();
				ProcessStartInfo startInfo2 = new ProcessStartInfo(path, arguments);
				process2.StartInfo = startInfo2;
				process2.StartInfo.UseShellExecute = true;
				process2.StartInfo.WorkingDirectory = Path.GetDirectoryName(path);
				OnExit();
				process2.Start();
				process2.Dispose();
			}
			catch (Exception)
			{
				MessageBox.Show("调用DeviceUpdate.exe失败");
			}
		}

		/// <summary>
		/// Every key press is marked handled, so the keyboard cannot change the profile combo box.
		/// </summary>
		private void comPofile_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			e.Handled = true;
		}
	}
}
