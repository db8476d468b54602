/*
 * Sets up a WPF control for configuring a keyboard device: it fills captions from
 * Internationalization, then collects the child controls of several panels into lists and attaches
 * their handlers. Remapping works in two steps: a key button is held in Applybtn, then a function
 * radio button is clicked. The handler finds that key's position in KeyFunctionList, sends it with
 * the function code to Device_SDK.SetKeyFunction for the layer chosen in list_KeyModel, and only
 * on success updates mPROFILE_TYPE.KeyTableFN and recolours the key. A second panel of key
 * checkboxes shows per-key trigger data read from the device, and two buttons import and export
 * profile files.
 */
using DeviceUI.Control;
using DeviceUI.Function;
using DeviceUI.SDK;
using DeviceUILibrary;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace DeviceUI
{
	public partial class DeviceSOCD : UserControl, IDeviceAction
	{
		public int DKSCount = 20;

		/// <summary>
		/// Checkboxes from the ckSOCD panel, in panel order. Each starts disabled and is wired to
		/// Ck_Click.
		/// </summary>
		private List<CheckBox> ckSOCDList = new List<CheckBox>();

		/// <summary>
		/// Checkboxes from ckWPSetting, in panel order. A checkbox's position here is the key index
		/// sent to Device_SDK.GetRapidTriggersStruct, so reordering the panel's children changes
		/// which key each checkbox reads.
		/// </summary>
		private List<CheckBox> KeySettingList = new List<CheckBox>();

		private List<RadioButton> RabMediaList = new List<RadioButton>();

		private List<RadioButton> RabMouseList = new List<RadioButton>();

		private List<RadioButton> RabKeySetting = new List<RadioButton>();

		private List<RadioButton> RabLightSetting = new List<RadioButton>();

		private int m_iAbbr_DeviceName = 30;

		public string ConfigReadDe_SupportVersion = string.Empty;

		public string ConfigReadDe_Version = string.Empty;

		public string fw_update_elapsed_time = string.Empty;

		public string ConfigReadDePath = string.Empty;

		public string DeviceReadVersion = string.Empty;

		/// <summary>
		/// Holds the seven radio buttons c1 to c7. Clicking one that ends up checked calls
		/// LightSetting.
		/// </summary>
		public List<RadioButton> LabelsList = new List<RadioButton>();

		/// <summary>
		/// Key buttons from rabKeyPanel, in panel order. Every handler turns Applybtn into a key
		/// index by its position in this list, so the XAML order of that panel must match the
		/// device's key numbering.
		/// </summary>
		public List<RadioButton> KeyFunctionList = new List<RadioButton>();

		/// <summary>
		/// Starts with rbKeyReset and rbMacro, then gains every function radio from the keyboard,
		/// mouse, media and light panels.
		/// </summary>
		public List<RadioButton> radiosAll = new List<RadioButton>();

		private ObservableCollection<ProfileNameEditClass> profileNameEdit = new ObservableCollection<ProfileNameEditClass>();

		private List<CheckBox> radiosSpeed = new List<CheckBox>();

		private List<CheckBox> radiosBrightness = new List<CheckBox>();

		private int backCode = -1;

		private string currentColorR = "255";

		private string currentColorG = "255";

		private string currentColorB = "255";

		/// <summary>
		/// Opaque white: alpha and all three channels are 255, matching the three default colour
		/// strings above.
		/// </summary>
		private Color g_startColor = Color.FromArgb(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue);

		private bool g_bIsGetColorForImg = true;

		private bool g_bIsColorTextSetting = true;

		/// <summary>
		/// Captions are assigned before the try block, so a missing named element there is not
		/// caught by the handler below.
		/// </summary>
		public DeviceSOCD()
		{
			// Must run first: the named elements used by every later line are only created by
			// InitializeComponent.
			InitializeComponent();
			rb105.Content = "< >";
			btnDKS_Save.Content = Internationalization.FindString("Utility.DKS.Save");
			tab_function.Header = Internationalization.FindString("Utility.KB.Settings");
			tab_socd.Header = Internationalization.FindString("Utility.SOCD.Tappy");
			tab_lighs.Header = Internationalization.FindString("Utility.KB.LightEffect");
			tab_Advanced.Header = Internationalization.FindString("Utility.KB.Advanced");
			msSOCD.Content = Internationalization.FindString("Utility.SOCD.TappyOpen");
			tbk_select.Text = Internationalization.FindString("Utility.SOCD.Select");
			lbk_key1.Text = Internationalization.FindString("Utility.SOCD.Key1");
			lbk_key2.Text = Internationalization.FindString("Utility.SOCD.Key2");
			btnsocdedit.Content = Internationalization.FindString("Utility.SOCD.Editing");
			btnsocdCacel.Content = Internationalization.FindString("Utility.SOCD.Cacel");
			btnSocdSetting.Content = Internationalization.FindString("Utility.SOCD.Confirm");
			lb_socdtitle.Text = Internationalization.FindString("Utility.SOCD.Keys");
			tbk_setting.Text = Internationalization.FindString("Utility.RT.Point");
			msRTSwitch.Content = Internationalization.FindString("Utility.RT.Trigger");
			tbk_Tips1.Text = Internationalization.FindString("Utility.RT.Tips1");
			tbk_tips2.Text = Internationalization.FindString("Utility.RT.Tips2");
			tbk_anxia.Text = Internationalization.FindString("Utility.RT.Press");
			tbk_taiqi.Text = Internationalization.FindString("Utility.RT.Release");
			// The three trigger controls get Tag "1" only when the Utility.Main.Low lookup returns
			// exactly "Low", an ordinal, case-sensitive match. Any other result, including another
			// language's text, gives "0".
			if (Internationalization.FindString("Utility.Main.Low") == "Low")
			{
				cbBreakDistance.Tag = "1";
				cbMakeDistance.Tag = "1";
				cbRTKey.Tag = "1";
			}
			else
			{
				cbBreakDistance.Tag = "0";
				cbMakeDistance.Tag = "0";
				cbRTKey.Tag = "0";
			}
			labPresets.Text = Internationalization.FindString("Utility.Main.Presets");
			btnKeyGame.Content = Internationalization.FindString("Utility.Main.GameMode");
			btnKeyOffice.Content = Internationalization.FindString("Utility.Main.OfficeMode");
			tbl_select.Text = Internationalization.FindString("Utility.Main.Select");
			tbl_FunctionType.Text = Internationalization.FindString("Utility.Main.Category");
			lb_Multimedia.Content = Internationalization.FindString("Utility.Main.Multimedia");
			lb_MacroItem.Content = Internationalization.FindString("Utility.Main.Macro");
			lb_KeyBoard.Content = Internationalization.FindString("Utility.Main.Keyboard");
			lb_Mouse.Content = Internationalization.FindString("Utility.Main.Mouse");
			lb_Defult.Content = Internationalization.FindString("Utility.Main.Default");
			lb_Light.Content = Internationalization.FindString("Utility.Main.Lightsetting");
			rdo_LightInc.Content = Internationalization.FindString("Utility.Main.BrigInc");
			rdo_LightDec.Content = Internationalization.FindString("Utility.Main.BrigDec");
			rdo_SpeedInc.Content = Internationalization.FindString("Utility.Main.SpeedInc");
			rdo_SpeedDec.Content = Internationalization.FindString("Utility.Main.SpeedDec");
			rdo_LightMode.Content = Internationalization.FindString("Utility.Main.Lampeffect");
			rdo_LightColor.Content = Internationalization.FindString("Utility.Main.LightColor");
			rdo_MediaPlayer.Content = Internationalization.FindString("Utility.Main.MediaPlayer");
			rdo_PlayPause.Content = Internationalization.FindString("Utility.Main.PlayPause");
			rdo_Previous.Content = Internationalization.FindString("Utility.Main.Previous");
			rdo_Next.Content = Internationalization.FindString("Utility.Main.Next");
			rdo_VolUp.Content = Internationalization.FindString("Utility.Main.VolUp");
			rdo_VolDown.Content = Internationalization.FindString("Utility.Main.VolDown");
			rdo_Mute.Content = Internationalization.FindString("Utility.Main.Mute");
			rdo_LeftButton.Content = Internationalization.FindString("Utility.Main.LeftButton");
			rdo_MidButton.Content = Internationalization.FindString("Utility.Main.MidButton");
			rdo_RightButton.Content = Internationalization.FindString("Utility.Main.RightButton");
			rdo_Forward.Content = Internationalization.FindString("Utility.Main.Forward");
			rdo_Backward.Content = Internationalization.FindString("Utility.Main.Backward");
			rbKeyReset.Content = Internationalization.FindString("Utility.Main.DefaultSetting");
			btnDIYReset.Content = Internationalization.FindString("Utility.Main.Restore");
			tbl_LightType.Text = Internationalization.FindString("Utility.Light.Effect");
			ckSwitchLight.Content = Internationalization.FindString("Utility.Light.EffectOn");
			lb_SpectralCycle.Content = Internationalization.FindString("Utility.Light.SpectralCycle");
			lb_AlwaysOn.Content = Internationalization.FindString("Utility.Light.AlwaysOn");
			lb_SurfLeft.Content = Internationalization.FindString("Utility.Light.SurfLeft");
			lb_Breathing.Content = Internationalization.FindString("Utility.Light.Breathing");
			lb_Snake.Content = Internationalization.FindString("Utility.Light.Snake");
			lb_Magnetic.Content = Internationalization.FindString("Utility.Light.Magnetic");
			lb_SurfMid.Content = Internationalization.FindString("Utility.Light.SurfMid");
			lb_Laser.Content = Internationalization.FindString("Utility.Light.Laser");
			lb_CrossSurfing.Content = Internationalization.FindString("Utility.Light.CrossSurfing");
			lb_Traffic.Content = Internationalization.FindString("Utility.Light.Traffic");
			lb_Rippling.Content = Internationalization.FindString("Utility.Light.Rippling");
			tbl_Setlight.Text = Internationalization.FindString("Utility.Light.LightSettings");
			tbl_Speed.Text = Internationalization.FindString("Utility.Light.Speed");
			tbl_Brightness.Text = Internationalization.FindString("Utility.Light.Brightness");
			ckSetting.Content = Internationalization.FindString("Utility.Main.SetRelaxKey");
			btnKeyReset.Content = Internationalization.FindString("Utility.Main.Restore");
			btnSOCDReset.Content = Internationalization.FindString("Utility.Main.Restore");
			btnDIYReset.Content = Internationalization.FindString("Utility.Main.Restore");
			btnLightReset.Content = Internationalization.FindString("Utility.Main.Restore");
			LowTime_Flag.Content = Internationalization.FindString("Utility.Main.LowLatency");
			lb_1.Content = Internationalization.FindString("Utility.Main.Normal");
			// If anything in the wiring below throws, the rest of it is skipped, so later panels
			// keep no handlers. The user only sees the exception text.
			try
			{
				radiosAll.Add(rbKeyReset);
				radiosAll.Add(rbMacro);
				// On tab 0, the macro and DKS categories are disabled when the checked key in
				// KeyFunctionList is one of the two SOCD keys stored in cbKeyIndex[0] and
				// cbKeyIndex[1]. Each check also needs the matching SOCD button to carry a Tag.
				// This handler never re-enables them. Tab 1 refreshes its data through GetSOCD.
				tbFunction.SelectionChanged += delegate (object s, SelectionChangedEventArgs e)
				{
					if (tbFunction.SelectedIndex == 0)
					{
						// FindIndex returns -1 when no key button is checked.
						if (btnSOCD1.Tag != null && KeyFunctionList.ToList().FindIndex((RadioButton v) => v.IsChecked.GetValueOrDefault()) == mPROFILE_TYPE.cbSocdMode.SocdXunJieMode.cbKeyIndex[0])
						{
							lb_MacroItem.IsEnabled = false;
							lb_DKS.IsEnabled = false;
						}
						if (btnSOCD2.Tag != null && KeyFunctionList.ToList().FindIndex((RadioButton v) => v.IsChecked.GetValueOrDefault()) == mPROFILE_TYPE.cbSocdMode.SocdXunJieMode.cbKeyIndex[1])
						{
							lb_MacroItem.IsEnabled = false;
							lb_DKS.IsEnabled = false;
						}
					}
					if (tbFunction.SelectedIndex == 1)
					{
						GetSOCD();
					}
				};
				// Restores the selected key's default function. The code sent is the key button's
				// own Tag, not this radio's Tag. When Applybtn is null, the radio is unchecked
				// again, so no option looks selected without a target key.
				rbKeyReset.Click += delegate (object s, RoutedEventArgs e)
				{
					if (Applybtn != null)
					{
						unCheck(s as RadioButton);
						// The device is only written if the radio is still checked after unCheck
						// has run.
						if ((s as RadioButton).IsChecked.GetValueOrDefault())
						{
							// If Applybtn is not in KeyFunctionList, FindIndex gives -1 and
							// Convert.ToByte throws an OverflowException. The same holds in every
							// handler below.
							byte cbKeyIndex = Convert.ToByte(KeyFunctionList.ToList().FindIndex((RadioButton v) => v == Applybtn));
							// Applybtn.Tag is parsed as a decimal number. A value above 255 would
							// not fit the byte cast without wrapping.
							int cbFunctionIndex = Convert.ToInt16(Applybtn.Tag);
							if (Device_SDK.SetKeyFunction(mDeviceCLS.DEVICE_ID, list_KeyModel.SelectedIndex, cbKeyIndex, (byte)cbFunctionIndex))
							{
								// The cached profile is changed only after the device accepts the
								// change, so the cache and the device agree.
								mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[cbKeyIndex].cbFunctionIndex = (byte)cbFunctionIndex;
								// The grey background and empty tooltip mark a key that is back on
								// its default. The macro name shown for it is cleared as well.
								Applybtn.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#555562"));
								Applybtn.ToolTip = null;
								lbMacroName.Text = string.Empty;
								lbMacroName.Tag = null;
							}
						}
					}
					else
					{
						(s as RadioButton).IsChecked = false;
					}
				};
				// Only RadioButtons directly inside WrapPanels of spKeyBoard are wired. Other
				// children, and deeper nesting, are ignored.
				foreach (UIElement child in spKeyBoard.Children)
				{
					if (!(child is WrapPanel))
					{
						continue;
					}
					foreach (UIElement panelChild in ((WrapPanel)child).Children)
					{
						if (panelChild is RadioButton)
						{
							RadioButton radioButton = panelChild as RadioButton;
							RabKeySetting.Add(radioButton);
							radiosAll.Add(radioButton);
							radioButton.Click += delegate (object s, RoutedEventArgs e)
							{
								if (Applybtn != null)
								{
									unCheck(s as RadioButton);
									byte cbKeyIndex = Convert.ToByte(KeyFunctionList.ToList().FindIndex((RadioButton v) => v == Applybtn));
									// Keyboard tags are parsed as decimal, while the mouse, media
									// and light panels parse base 16. For example, Tag "20" gives
									// code 20 here but 0x20 = 32 in those panels.
									int cbFunctionIndex = Convert.ToByte((s as RadioButton).Tag.ToString());
									if (Device_SDK.SetKeyFunction(mDeviceCLS.DEVICE_ID, list_KeyModel.SelectedIndex, cbKeyIndex, (byte)cbFunctionIndex))
									{
										mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[cbKeyIndex].cbFunctionIndex = (byte)cbFunctionIndex;
										// A background with alpha 0x99 marks a remapped key. Here
										// the tooltip is the radio's own caption, not a
										// FunctionNames entry.
										Applybtn.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#99FDC415"));
										Applybtn.ToolTip = (s as RadioButton).Content.ToString();
									}
								}
								else
								{
									(s as RadioButton).IsChecked = false;
								}
							};
						}
					}
				}
				// Cleared before refilling, so the list holds exactly the checkboxes currently in
				// ckSOCD.
				ckSOCDList.Clear();
				foreach (UIElement socdChild in ckSOCD.Children)
				{
					if (socdChild is CheckBox)
					{
						CheckBox checkBox = (CheckBox)socdChild;
						checkBox.IsEnabled = false;
						checkBox.Click += Ck_Click;
						ckSOCDList.Add(checkBox);
					}
				}
				foreach (UIElement mouseChild in wpMouse.Children)
				{
					if (mouseChild is RadioButton)
					{
						RadioButton item = mouseChild as RadioButton;
						RabMouseList.Add(item);
						radiosAll.Add(item);
						item.Click += delegate (object s, RoutedEventArgs e)
						{
							if (Applybtn != null)
							{
								unCheck(s as RadioButton);
								byte cbKeyIndex = Convert.ToByte(KeyFunctionList.ToList().FindIndex((RadioButton v) => v == Applybtn));
								// Tag is hexadecimal. For example, "1A" gives code 26. A tag that
								// is not hex, or is above "FF", makes Convert.ToByte throw.
								int cbFunctionIndex = Convert.ToByte((s as RadioButton).Tag.ToString(), 16);
								if (Device_SDK.SetKeyFunction(mDeviceCLS.DEVICE_ID, list_KeyModel.SelectedIndex, cbKeyIndex, (byte)cbFunctionIndex))
								{
									mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[cbKeyIndex].cbFunctionIndex = (byte)cbFunctionIndex;
									Applybtn.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#99FDC415"));
									// FunctionNames is indexed by the function code, so every
									// code used in a tag needs an entry there.
									Applybtn.ToolTip = FunctionClass.FunctionNames[cbFunctionIndex];
								}
							}
							else
							{
								(s as RadioButton).IsChecked = false;
							}
						};
					}
				}
				// Media radios follow the same path as the mouse panel: hex tag, then device
				// write, then a FunctionNames tooltip.
				foreach (UIElement mediaChild in wpMedia.Children)
				{
					if (mediaChild is RadioButton)
					{
						RadioButton obj = mediaChild as RadioButton;
						RabMediaList.Add(obj);
						radiosAll.Add(obj);
						obj.Click += delegate (object s, RoutedEventArgs e)
						{
							if (Applybtn != null)
							{
								unCheck(s as RadioButton);
								byte cbKeyIndex = Convert.ToByte(KeyFunctionList.ToList().FindIndex((RadioButton v) => v == Applybtn));
								int cbFunctionIndex = Convert.ToByte((s as RadioButton).Tag.ToString(), 16);
								if (Device_SDK.SetKeyFunction(mDeviceCLS.DEVICE_ID, list_KeyModel.SelectedIndex, cbKeyIndex, (byte)cbFunctionIndex))
								{
									mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[cbKeyIndex].cbFunctionIndex = (byte)cbFunctionIndex;
									Applybtn.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#99FDC415"));
									Applybtn.ToolTip = FunctionClass.FunctionNames[cbFunctionIndex];
								}
							}
							else
							{
								(s as RadioButton).IsChecked = false;
							}
						};
					}
				}
				// Only fills the list; these key buttons get no handlers in this constructor.
				foreach (UIElement keyChild in rabKeyPanel.Children)
				{
					if (keyChild is RadioButton)
					{
						RadioButton rabKey = keyChild as RadioButton;
						KeyFunctionList.Add(rabKey);
					}
				}
				// Each checkbox gets three handlers, and ckSetting decides whether any selection
				// is allowed. The Checked handler undoes a check while ckSetting is off.
				// MouseEnter with the left button held lets a drag select several keys.
				// PreviewMouseLeftButtonDown toggles a single key.
				foreach (UIElement settingChild in ckWPSetting.Children)
				{
					if (settingChild is CheckBox)
					{
						CheckBox checkBox = (CheckBox)settingChild;
						checkBox.Checked += delegate (object s, RoutedEventArgs e)
						{
							if (ckSetting.IsChecked == false)
							{
								(s as CheckBox).IsChecked = false;
							}
						};
						checkBox.MouseEnter += delegate (object s, System.Windows.Input.MouseEventArgs e)
						{
							// A drag only adds keys; it never unchecks one. The key entered last
							// decides what the shared trigger controls show.
							if (e.LeftButton == MouseButtonState.Pressed)
							{
								if (ckSetting.IsChecked.GetValueOrDefault())
								{
									(s as CheckBox).IsChecked = true;
									// KeySettingList.Add runs after these handlers are attached
									// but before any event can fire, so the checkbox is always
									// found here.
									int keyIndex = KeySettingList.FindIndex((CheckBox v) => v == (s as CheckBox));
									DeviceApi_KeyCollaboration_Case.RapidTriggersStruct rapidTriggersStruct = Device_SDK.GetRapidTriggersStruct(mDeviceCLS.DEVICE_ID, (byte)keyIndex, LowTime_Flag.IsChecked.GetValueOrDefault());
									// Whether trigger mode counts as on comes from
									// getIntegerSomeBit on the cached _RapidTriggersTableData
									// entry for the current layer. The value pair itself is read
									// fresh from the device above.
									if (kmp_SDK.getIntegerSomeBit(mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[keyIndex].cbFlag, 0) == 1)
									{
										msRTSwitch.IsChecked = true;
										cbBreakDistance.IsEnabled = true;
										cbMakeDistance.IsEnabled = true;
										cbRTKey.IsEnabled = true;
										cbBreakDistance.Value = rapidTriggersStruct.Data.cbBreakDistance;
										cbMakeDistance.Value = rapidTriggersStruct.Data.cbMakeDistance;
										cbRTKey.Value = rapidTriggersStruct.Data.cbMakePos;
										// With trigger mode on, the tag holds make position, make
										// distance and break distance separated by spaces. For
										// example, values 15, 3 and 4 give "15 3 4", and the font
										// drops to 8 to fit three numbers.
										KeySettingList[keyIndex].Tag = rapidTriggersStruct.Data.cbMakePos.ToString() + " " + rapidTriggersStruct.Data.cbMakeDistance.ToString() + " " + rapidTriggersStruct.Data.cbBreakDistance.ToString();
										KeySettingList[keyIndex].FontSize = 8.0;
									}
									else
									{
										msRTSwitch.IsChecked = false;
										cbRTKey.IsEnabled = true;
										cbRTKey.Value = rapidTriggersStruct.Data.cbMakePos;
										cbBreakDistance.Value = rapidTriggersStruct.Data.cbBreakDistance;
										cbMakeDistance.Value = rapidTriggersStruct.Data.cbMakeDistance;
										// With trigger mode off, the tag holds only the make
										// position, at font size 9.5.
										KeySettingList[keyIndex].Tag = rapidTriggersStruct.Data.cbMakePos.ToString();
										KeySettingList[keyIndex].FontSize = 9.5;
									}
									// The break and make distance controls end up enabled only
									// while msRTSwitch is checked. This overrides the enabling
									// done in the branch above.
									cbBreakDistance.IsEnabled = msRTSwitch.IsChecked.GetValueOrDefault();
									cbMakeDistance.IsEnabled = msRTSwitch.IsChecked.GetValueOrDefault();
								}
								else
								{
									(s as CheckBox).IsChecked = false;
								}
							}
						};
						// The toggle is done here by hand, and e.Handled stops the CheckBox's own
						// click toggle, which would otherwise flip the state back.
						checkBox.PreviewMouseLeftButtonDown += delegate (object s, System.Windows.Input.MouseButtonEventArgs e)
						{
							if (ckSetting.IsChecked.GetValueOrDefault())
							{
								ckSetting.IsChecked = true;
								// Unchecking a key here does not clear its Tag or reset the shared
								// controls.
								if ((s as CheckBox).IsChecked.GetValueOrDefault())
								{
									(s as CheckBox).IsChecked = false;
								}
								else
								{
									(s as CheckBox).IsChecked = true;
									int keyIndex = KeySettingList.FindIndex((CheckBox v) => v == (s as CheckBox));
									DeviceApi_KeyCollaboration_Case.RapidTriggersStruct rapidTriggersStruct = Device_SDK.GetRapidTriggersStruct(mDeviceCLS.DEVICE_ID, (byte)keyIndex, LowTime_Flag.IsChecked.GetValueOrDefault());
									if (kmp_SDK.getIntegerSomeBit(mPROFILE_TYPE._RapidTriggersTableData[mPROFILE_TYPE.cbCurrentTriggerLayer].KEY_MAGNETISMs[keyIndex].cbFlag, 0) == 1)
									{
										msRTSwitch.IsChecked = true;
										cbRTKey.IsEnabled = true;
										cbBreakDistance.Value = rapidTriggersStruct.Data.cbBreakDistance;
										cbMakeDistance.Value = rapidTriggersStruct.Data.cbMakeDistance;
										cbRTKey.Value = rapidTriggersStruct.Data.cbMakePos;
										KeySettingList[keyIndex].Tag = rapidTriggersStruct.Data.cbMakePos.ToString() + " " + rapidTriggersStruct.Data.cbMakeDistance.ToString() + " " + rapidTriggersStruct.Data.cbBreakDistance.ToString();
										KeySettingList[keyIndex].FontSize = 8.0;
									}
									else
									{
										msRTSwitch.IsChecked = false;
										cbRTKey.IsEnabled = true;
										cbRTKey.Value = rapidTriggersStruct.Data.cbMakePos;
										cbBreakDistance.Value = rapidTriggersStruct.Data.cbBreakDistance;
										cbMakeDistance.Value = rapidTriggersStruct.Data.cbMakeDistance;
										KeySettingList[keyIndex].Tag = rapidTriggersStruct.Data.cbMakePos.ToString();
										KeySettingList[keyIndex].FontSize = 9.5;
									}
									cbBreakDistance.IsEnabled = msRTSwitch.IsChecked.GetValueOrDefault();
									cbMakeDistance.IsEnabled = msRTSwitch.IsChecked.GetValueOrDefault();
								}
								// The event is marked handled in both branches, so with ckSetting
								// off a click cannot check the box either.
								e.Handled = true;
							}
							else
							{
								(s as CheckBox).IsChecked = false;
								e.Handled = true;
							}
						};
						KeySettingList.Add(checkBox);
					}
				}
				// Light-setting radios follow the same path as the mouse panel, including hex tags
				// and FunctionNames tooltips.
				foreach (UIElement lightChild in wpLight.Children)
				{
					if (!(lightChild is RadioButton))
					{
						continue;
					}
					RadioButton rabLight = lightChild as RadioButton;
					RabLightSetting.Add(rabLight);
					radiosAll.Add(rabLight);
					rabLight.Click += delegate (object s, RoutedEventArgs e)
					{
						if (Applybtn != null)
						{
							unCheck(s as RadioButton);
							byte cbKeyIndex = Convert.ToByte(KeyFunctionList.ToList().FindIndex((RadioButton v) => v == Applybtn));
							int cbFunctionIndex = Convert.ToByte((s as RadioButton).Tag.ToString(), 16);
							if (Device_SDK.SetKeyFunction(mDeviceCLS.DEVICE_ID, list_KeyModel.SelectedIndex, cbKeyIndex, (byte)cbFunctionIndex))
							{
								mPROFILE_TYPE.KeyTableFN[list_KeyModel.SelectedIndex].KeyTable[cbKeyIndex].cbFunctionIndex = (byte)cbFunctionIndex;
								Applybtn.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#99FDC415"));
								Applybtn.ToolTip = FunctionClass.FunctionNames[cbFunctionIndex];
							}
						}
						else
						{
							(s as RadioButton).IsChecked = false;
						}
					};
				}
				// Every RadioButton in lightKey is unchecked by this handler on each click, so
				// this handler leaves none of them selected.
				foreach (UIElement lightKeyChild in lightKey.Children)
				{
					if (lightKeyChild is RadioButton)
					{
						(lightKeyChild as RadioButton).Click += delegate (object s, RoutedEventArgs e)
						{
							(s as RadioButton).IsChecked = false;
						};
					}
				}
				// The profile name is the file name without its extension. When a profile of that
				// name already exists, the import only goes ahead if the Msg dialog returns true.
				btnProfileIn.Click += delegate
				{
					OpenFileDialog openFileDialog = new OpenFileDialog();
					openFileDialog.Title = Internationalization.FindString("Utility.Profile.Import");
					openFileDialog.DefaultExt = ".dat";
					openFileDialog.Filter = "dat files(.dat)|*.dat";
					if (openFileDialog.ShowDialog().GetValueOrDefault())
					{
						// For example, choosing "Game.dat" imports under the name "Game".
						string name = Path.GetFileNameWithoutExtension(openFileDialog.FileName);
						// ToList copies ProfileList before Exists is checked. Name matching is
						// exact and case-sensitive.
						if (ProfileList.ToList().Exists((ProfileName v) => v.Name == name))
						{
							Msg msg = new Msg();
							if (msg.ShowDialog().GetValueOrDefault())
							{
								if (Device_SDK.ImportProfile(mDeviceCLS.DEVICE_ID, openFileDialog.FileName, name))
								{
									// InitProfile rebuilds ProfileList, so the imported profile is
									// looked up again by name before it is selected.
									InitProfile();
									int selectedIndex = ProfileList.ToList().FindIndex((ProfileName v) => v.Name == name);
									comPofile.SelectedIndex = selectedIndex;
								}
							}
						}
						else
						{
							if (Device_SDK.ImportProfile(mDeviceCLS.DEVICE_ID, openFileDialog.FileName, name))
							{
								InitProfile();
								int selectedIndex2 = ProfileList.ToList().FindIndex((ProfileName v) => v.Name == name);
								comPofile.SelectedIndex = selectedIndex2;
							}
						}
					}
				};
				// The combo's text is both the suggested file name and the profile name passed to
				// ExportProfile. The result of ExportProfile is not checked.
				btnProfileOut.Click += delegate
				{
					string sProfileName = comPofile.Text;
					SaveFileDialog saveFileDialog = new SaveFileDialog();
					saveFileDialog.Title = Internationalization.FindString("Utility.Profile.Export");
					saveFileDialog.RestoreDirectory = true;
					saveFileDialog.FileName = sProfileName;
					saveFileDialog.Filter = "dat files (*.dat)|*.dat";
					if (saveFileDialog.ShowDialog().GetValueOrDefault())
					{
						Device_SDK.ExportProfile(mDeviceCLS.DEVICE_ID, saveFileDialog.FileName, sProfileName);
					}
				};
				LabelsList.Add(c1);
				LabelsList.Add(c2);
				LabelsList.Add(c3);
				LabelsList.Add(c4);
				LabelsList.Add(c5);
				LabelsList.Add(c6);
				LabelsList.Add(c7);
				// The handler runs LightSetting only when the clicked radio ends up checked.
				foreach (RadioButton labels in LabelsList)
				{
					labels.Click += delegate (object s, RoutedEventArgs e)
					{
						if ((s as RadioButton).IsChecked.GetValueOrDefault())
						{
							LightSetting();
						}
					};
				}
			}
			catch (Exception ex)
			{
				// The whole exception, including its stack trace, is shown in a message box, and
				// construction then finishes with only partial wiring.
				MessageBox.Show(ex.ToString());
			}
		}
	}
}
