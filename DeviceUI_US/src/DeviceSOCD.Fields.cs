using MacroUI;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Controls;

namespace DeviceUI
{
    /// <summary>
    /// The fields and the notice event that the other partial files of DeviceSOCD use and none declares.
    /// </summary>
    public partial class DeviceSOCD
    {
        #region 变数宣告
        public DeviceUILibrary.DeviceCLS mDeviceCLS;
        private SDK.Device_SDK.PROFILE_TYPE_SOCD mPROFILE_TYPE;
        public MacroAPI.MACRO_DATA_EX MACRO_DATA;
        MacroSDK macroSDK;
        private ObservableCollection<SDK.ProfileName> ProfileList;
        private Bitmap g_lightBmp;
        private bool bFlag;
        int DeviceVer;
        RadioButton Applybtn;
        public Bitmap Map = null;
        // The name as OnInitialize cut it, which InitName shows.
        string m_strAbbr_DeviceName = string.Empty;
        #endregion

        #region 事件
        public event SDK.Device_SDK.LPFN_FW_UPDATE_PROGRESS _lpfnDeviceDataProc = null;
        #endregion
    }
}
