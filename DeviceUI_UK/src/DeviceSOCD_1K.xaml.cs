/*
 * Declares the fields of the SOCD device control, a WPF UserControl that also implements
 * IDeviceAction, plus Win32 imports for sending, posting and registering window messages. The
 * fields hold the macro data, device object, profile list and profile type shared across the
 * partial class.
 */
using DeviceUI.SDK;
using DeviceUILibrary;
using MacroUI;
using System;
using System.Collections.ObjectModel;
using System.Data;
using System.Runtime.InteropServices;
using System.Windows.Controls;

namespace DeviceUI
{
    /// <summary>
    /// SOCD devices
    /// </summary>
    public partial class DeviceSOCD_1K : UserControl, IDeviceAction
    {
        public int btnIndex;
        public bool OneKey = false;
        public bool KeyHandled = false;

        public System.Drawing.Bitmap Map;
        private MacroSDK macroSDK;
        #region Send Data Command
        /// <summary>
        /// 74 is the Win32 value 0x4A of WM_COPYDATA, which passes a block of data to another
        /// window; it must go through SendMessage, since the data is valid only during the call.
        /// </summary>
        private const int WM_COPYDATA = 74;
        #endregion

        public DeviceCLS mDeviceCLS;

        public MacroAPI.MACRO_DATA_EX MACRO_DATA;
        public DataTable table;
        private System.Drawing.Bitmap g_lightBmp = null;

        private bool bFlag = false;
        private int DeviceVer = 0;
        private ObservableCollection<ProfileName> ProfileList;
        public Device_SDK.PROFILE_TYPE_SOCD mPROFILE_TYPE;


        /// <summary>
        /// These overloads share one entry point and differ only in parameter types, so callers can
        /// pass int, uint or pointer-sized values without casting.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);

        [DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool SendMessage(IntPtr hWnd, int Msg, uint wParam, uint lParam);

        [DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// PostMessage queues the message and returns at once, while SendMessage waits until the
        /// target window has handled it.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "PostMessage", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool PostMessage(IntPtr hWnd, int Msg, int wParam, int lParam);

        [DllImport("user32.dll", EntryPoint = "PostMessage", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool PostMessage(IntPtr hWnd, int Msg, uint wParam, uint lParam);

        [DllImport("user32.dll", EntryPoint = "PostMessage", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool PostMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// 函数功能：获取指定窗体的句柄
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "FindWindow", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        /// <summary>
        /// Every caller passing the same string gets the same message id, so separate processes can
        /// agree on a custom message.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "RegisterWindowMessage", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern int RegisterWindowMessage(string lpString);

        public event Device_SDK.LPFN_FW_UPDATE_PROGRESS _lpfnDeviceDataProc;

        private RadioButton? Applybtn = null;

        private bool updateEnd = true;
    }
}
