/*
 * Holds the state of a WPF device settings page that implements IDeviceAction. It declares user32
 * window-message imports, a few behaviour flags, device, macro, profile and bitmap references, and
 * one field for each named element of the page's markup. The named elements cover key selection,
 * function assignment (media, macro, keyboard, mouse, default, DKS, light, SOCD), SOCD key pairs,
 * lighting controls and advanced travel-distance sliders. Every field starts at its type's default
 * (null, false or zero) except bFlag, which starts true.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Collections.ObjectModel;


using System.Windows.Controls;
using DeviceUI.SDK;
using DeviceUILibrary;
using MacroUI;
using System.Runtime.InteropServices;
using AduSkin.Controls.Metro;

namespace DeviceUI
{
	public partial class DeviceSOCD_1K : UserControl, IDeviceAction
    {
        /// <summary>
        /// Three overloads bind the same user32 SendMessage entry and differ only in wParam and
        /// lParam types (int, uint, IntPtr), so callers can pass signed, unsigned or pointer-sized
        /// values without casting. SendMessage blocks until the target window has processed the
        /// message, and SetLastError lets Marshal.GetLastWin32Error read the failure code
        /// afterwards.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool SendMessage(IntPtr hWnd, int Msg, uint wParam, uint lParam);
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);
        /// <summary>
        /// PostMessage has the same three parameter shapes as SendMessage, but it queues the
        /// message and returns at once without waiting for the target window to handle it.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool PostMessage(IntPtr hWnd, int Msg, int wParam, int lParam);
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool PostMessage(IntPtr hWnd, int Msg, uint wParam, uint lParam);
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool PostMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);
        /// <summary>
        /// FindWindow returns IntPtr.Zero when no top-level window matches, and a null argument for
        /// either the class or the title acts as a wildcard, so callers should test the handle
        /// before sending to it.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);
        /// <summary>
        /// RegisterWindowMessage returns the same message number for the same string in every
        /// process of the session, and zero on failure. This lets two programs agree on a private
        /// message ID without hard-coding one.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern int RegisterWindowMessage(string lpString);
        /// <summary>
        /// WM_COPYDATA is the standard Win32 message for passing a COPYDATASTRUCT to a window in
        /// another process. Its lParam is a pointer, so only the IntPtr overloads above can carry
        /// it.
        /// </summary>
        private const int WM_COPYDATA = 0x004A;
        //调试用的标志，为true时程序在启动的时候刷新所有UI，运行程序时尽量保证false
        public bool DeviceNewFg8K = false;
        public bool OneKey = false;//按右键盘区域的数字键时需要处理的开关
        public bool KeyHandled = false;
        /// <summary>
        /// Public device handle, reachable from outside this page.
        /// </summary>
        public DeviceCLS mDeviceCLS;
        /// <summary>
        /// 按键取色用
        /// </summary>
        public Bitmap Map;
        /// <summary>
        /// Each page has its own, so OnShow passes only this page's handler to
        /// DeviceApi_OpenDevice, and the field keeps that delegate alive until the device is closed.
        /// </summary>
        public event SDK.Device_SDK.LPFN_FW_UPDATE_PROGRESS _lpfnDeviceDataProc;

        /// <summary>
        /// SOCD profile structure from the device SDK. It lives in a field so it outlives any
        /// single method call on this page.
        /// </summary>
        private SDK.Device_SDK.PROFILE_TYPE_SOCD mPROFILE_TYPE;
        //新增录制宏功能
        private MacroSDK macroSDK;
        /// <summary>
        /// Macro records from MacroAPI. The list stays null until something assigns it, so any
        /// enumeration needs that assignment first.
        /// </summary>
        private List<MacroAPI.MACRO_DATA_EX> _DATA_Exes;
        public MacroAPI.MACRO_DATA_EX MACRO_DATA;
        public DataTable table;
        /// <summary>
        /// Private lighting bitmap, kept apart from the public Map bitmap used for key colour
        /// picking.
        /// </summary>
        private Bitmap g_lightBmp;
        private bool bFlag = true;
        private int DeviceVer;
        /// <summary>
        /// ObservableCollection raises change notifications on add and remove, so a WPF control
        /// bound to it refreshes without being reset by hand.
        /// </summary>
        private ObservableCollection<ProfileName> ProfileList;
        private RadioButton Applybtn;
        private bool updateEnd = false;

        /// <summary>
        /// Each internal field from here down names an element of this control's markup. These
        /// fields stay null until the markup has been loaded and wired to them, so code that runs
        /// before then cannot touch them.
        /// </summary>
        internal DeviceSOCD_1K ucDeviceUI;
        internal TextBlock txbDeviceUI;
        internal System.Windows.Controls.Image imgUpdateLogo;
        internal TextBlock txbDeviceVer;
        internal Button lbShow;
        internal ComboBox comPofile;
        internal Button btnProfileIn;
        internal Button btnProfileOut;
        internal TabControl tbFunction;
        internal TabItem tab_function;
        internal ListBox list_KeyModel;
        internal ListBoxItem lb_1;
        internal ListBoxItem lb_2;
        /// <summary>
        /// WPF RadioButtons that share a parent and have no GroupName are mutually exclusive, so
        /// unless the markup sets separate groups, only one key in this panel can be checked at a
        /// time.
        /// </summary>
        internal WrapPanel rabKeyPanel;
        internal RadioButton Key_Esc;
        internal RadioButton Key_1;
        internal RadioButton Key_2;
        internal RadioButton Key_3;
        internal RadioButton Key_4;
        internal RadioButton Key_5;
        internal RadioButton Key_6;
        internal RadioButton Key_7;
        internal RadioButton Key_8;
        internal RadioButton Key_9;
        internal RadioButton Key_0;
        internal RadioButton Key_Jin;
        internal RadioButton Key_Deng;
        internal RadioButton Key_Del;
        internal RadioButton Key_Tab;
        internal RadioButton Key_W;
        internal RadioButton Key_Y;
        internal RadioButton Key_U;
        internal RadioButton Key_I;
        internal RadioButton Key_O;
        internal RadioButton Key_P;
        internal RadioButton Key_Left;
        internal RadioButton Key_Right;
        internal RadioButton Key_XG;
        internal RadioButton Key_A;
        internal RadioButton Key_S;
        internal RadioButton Key_D;
        internal RadioButton Key_H;
        internal RadioButton Key_J;
        internal RadioButton Key_K;
        internal RadioButton Key_L;
        internal RadioButton Key_Dot;
        internal RadioButton Key_N;
        internal RadioButton Key_M;
        internal RadioButton Key_XY;
        internal RadioButton Key_DY;
        internal RadioButton Key_WH;
        internal RadioButton Key_Speace;
        internal RadioButton Key_FN;
        internal WrapPanel rabKey_FN;
        internal TextBlock tbl_FunctionType;
        /// <summary>
        /// Function-category list with eight items: multimedia, macro, keyboard, mouse, default,
        /// DKS, light and SOCD. The panels and tabs below belong to these categories.
        /// </summary>
        internal ListBox list_Functon;
        internal ListBoxItem lb_Multimedia;
        internal ListBoxItem lb_MacroItem;
        internal ListBoxItem lb_KeyBoard;
        internal ListBoxItem lb_Mouse;
        internal ListBoxItem lb_Defult;
        internal ListBoxItem lb_DKS;
        internal ListBoxItem lb_Light;
        internal ListBoxItem lb_SOCD;
        internal TextBlock tbl_select;
        internal WrapPanel wpMedia;
        internal RadioButton rdo_MediaPlayer;
        internal RadioButton rdo_PlayPause;
        internal RadioButton rdo_Previous;
        internal RadioButton rdo_Next;
        internal RadioButton rdo_VolUp;
        internal RadioButton rdo_VolDown;
        internal RadioButton rdo_Mute;
        internal ListBox lb_ApplyMacro;
        internal RadioButton rbMacro;
        internal System.Windows.Documents.Run lbMacroName;
        internal ListBox lb_Macro;
        internal StackPanel SpKeyCount;
        /// <summary>
        /// Run-mode choices for a macro. labRunCount is a TextBox, so its count arrives as a string
        /// and must be parsed before use.
        /// </summary>
        internal RadioButton ck1;
        internal RadioButton ck2;
        internal RadioButton ckRunCoun;
        internal TextBox labRunCount;
        internal Button btnStartMacro;
        internal StackPanel spKeyBoard;
        internal WrapPanel diyFKey;
        internal WrapPanel diyKeypad;
        internal RadioButton rb105;
        internal WrapPanel diyKey;
        internal WrapPanel wpMouse;
        internal RadioButton rdo_LeftButton;
        internal RadioButton rdo_MidButton;
        internal RadioButton rdo_RightButton;
        internal RadioButton rdo_Forward;
        internal RadioButton rdo_Backward;
        internal TabItem tab_Defult;
        internal RadioButton rbKeyReset;
        internal TabItem tab_DKS;
        internal Button btnDKSHelp;
        internal RadioButton rbDKS;
        internal Button btnDKS_Save;
        /// <summary>
        /// Four DKS slots, each a button paired with a DKS control.
        /// </summary>
        internal Button btnDKS1;
        internal DeviceUI.Control.DKS dks1;
        internal Button btnDKS2;
        internal DeviceUI.Control.DKS dks2;
        internal Button btnDKS3;
        internal DeviceUI.Control.DKS dks3;
        internal Button btnDKS4;
        internal DeviceUI.Control.DKS dks4;
        internal Border dksEnabled;
        internal WrapPanel wpLight;
        internal RadioButton rdo_LightInc;
        internal RadioButton rdo_LightDec;
        internal RadioButton rdo_SpeedInc;
        internal RadioButton rdo_SpeedDec;
        internal RadioButton rdo_LightMode;
        internal RadioButton rdo_LightColor;
        internal WrapPanel wpSOCD;
        internal Button Btn_SOCD1;
        internal Button Btn_SOCD2;
        internal Button btnDIYReset;
        internal StackPanel spKeyBoard1;
        internal TabControl tb_Function;
        internal TabItem tab_socd;
        internal Button btnSOCDReset;
        internal MetroSwitch msSOCD;
        internal TextBlock tbk_select;
        /// <summary>
        /// Two key slots for one SOCD pair, each a label shown next to a button.
        /// </summary>
        internal TextBlock lbk_key1;
        internal Button btnSOCD1;
        internal TextBlock lbk_key2;
        internal Button btnSOCD2;
        internal TextBlock lb_socdtitle;
        internal Button btnsocdedit;
        internal Button btnsocdCacel;
        internal Button btnSocdSetting;
        /// <summary>
        /// These CheckBoxes repeat the 39 keys of rabKeyPanel one for one, from Esc to FN. Unlike
        /// the radio buttons, several of them can be ticked at once.
        /// </summary>
        internal WrapPanel ckSOCD;
        internal CheckBox SOCD_Esc;
        internal CheckBox SOCD_1;
        internal CheckBox SOCD_2;
        internal CheckBox SOCD_3;
        internal CheckBox SOCD_4;
        internal CheckBox SOCD_5;
        internal CheckBox SOCD_6;
        internal CheckBox SOCD_7;
        internal CheckBox SOCD_8;
        internal CheckBox SOCD_9;
        internal CheckBox SOCD_0;
        internal CheckBox SOCD_Jin;
        internal CheckBox SOCD_Deng;
        internal CheckBox SOCD_Del;
        internal CheckBox SOCD_Tab;
        internal CheckBox SOCD_W;
        internal CheckBox SOCD_Y;
        internal CheckBox SOCD_U;
        internal CheckBox SOCD_I;
        internal CheckBox SOCD_O;
        internal CheckBox SOCD_P;
        internal CheckBox SOCD_Left;
        internal CheckBox SOCD_Right;
        internal CheckBox SOCD_XG;
        internal CheckBox SOCD_A;
        internal CheckBox SOCD_S;
        internal CheckBox SOCD_D;
        internal CheckBox SOCD_H;
        internal CheckBox SOCD_J;
        internal CheckBox SOCD_K;
        internal CheckBox SOCD_L;
        internal CheckBox SOCD_Dot;
        internal CheckBox SOCD_N;
        internal CheckBox SOCD_M;
        internal CheckBox SOCD_XY;
        internal CheckBox SOCD_DY;
        internal CheckBox SOCD_WH;
        internal CheckBox SOCD_Speace;
        internal CheckBox SOCD_FN;
        internal TabItem tab_lighs;
        internal WrapPanel lightKey;
        internal CheckBox ckSwitchLight2;
        internal TextBlock tbl_LightType;
        internal CheckBox ckSwitchLight;
        internal ListBox comLightEff;
        internal ListBoxItem lb_SpectralCycle;
        internal ListBoxItem lb_AlwaysOn;
        internal ListBoxItem lb_Magnetic;
        internal TextBlock tbl_Setlight;
        internal TextBlock tbl_Speed;
        internal Button btnSpeed;
        internal TextBlock tbl_Brightness;
        internal Button btnBrightness;
        /// <summary>
        /// Colour area: the image ii is the picking surface and thumb1 is the marker dragged over
        /// it. Thumb reports motion through DragDelta offsets, not absolute positions.
        /// </summary>
        internal Canvas SpRGB;
        internal System.Windows.Controls.Image ii;
        internal System.Windows.Controls.Primitives.Thumb thumb1;
        /// <summary>
        /// Brightness bar with its own draggable thumb, laid out on a separate canvas from the
        /// colour area.
        /// </summary>
        internal Canvas BrightnessCanvas;
        internal System.Windows.Shapes.Rectangle BrightnessBar;
        internal System.Windows.Controls.Primitives.Thumb BrightnessThumb;
        internal TextBox txt1;
        internal TextBox txt2;
        internal TextBox txt3;
        /// <summary>
        /// Seven preset radio buttons, c1 to c7.
        /// </summary>
        internal RadioButton c1;
        internal RadioButton c2;
        internal RadioButton c3;
        internal RadioButton c4;
        internal RadioButton c5;
        internal RadioButton c6;
        internal RadioButton c7;
        /// <summary>
        /// WPF Slider.Value is a double kept between Minimum and Maximum, so any integer setting
        /// read from it needs rounding or casting.
        /// </summary>
        internal Slider sldLightSpeed;
        internal Slider sldLightBrighines;
        internal Button btnLightReset;
        internal TabItem tab_Advanced;
        internal TextBlock labPresets;
        internal Button btnKeyGame;
        internal Button btnKeyOffice;
        internal WrapPanel ckWPSetting;
        internal StackPanel stpKeyDown;
        internal Border bordRTKeyDown;
        internal TextBlock tbk_setting;
        internal TextBlock tbk_Tips1;
        /// <summary>
        /// Rapid-trigger slider, shown together with the high and low readouts in BordRT_High and
        /// BordRT_Low.
        /// </summary>
        internal Slider cbRTKey;
        internal Border BordRT_High;
        internal TextBlock lbRT_Heightdown;
        internal Border BordRT_Low;
        internal TextBlock lbRT_Lowdown;
        internal Button btnRTReset;
        internal MetroSwitch msRTSwitch;
        internal TextBlock tbk_tips2;
        internal TextBlock tbk_anxia;
        /// <summary>
        /// Press-distance and release-distance sliders. As double-valued sliders, their readings
        /// need converting before use as whole-number settings.
        /// </summary>
        internal Slider cbMakeDistance;
        internal TextBlock tbk_taiqi;
        internal Slider cbBreakDistance;
        internal CheckBox LowTime_Flag;
        internal CheckBox ckSetting;
        /// <summary>
        /// Reset button for the advanced key settings, the last named element of the page.
        /// </summary>
        internal Button btnKeyReset;
    }
}
