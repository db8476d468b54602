using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using MacroUI;
using static DeviceUI.SDK.DeviceApi_KeyCollaboration_Case;

namespace DeviceUI.SDK
{
    /// <summary>
    /// The pages' way to the keyboard. The keyboard's own API (DeviceApi) takes the device path
    /// and byte buffers; this class turns the pages' structs into those buffers and back.
    /// Key settings, lighting, trigger settings, SOCD, macros and DKS always go to the keyboard's
    /// current profile. Layer 0 is the normal layer, 1 the Fn layer; a key index is the key's
    /// place in the 68-key table.
    /// </summary>
    public static class Device_SDK
    {
        /// <summary>
        /// The keyboard's notice: byte 1 of the report is the notice (0x94 effect, 0x95 colour slot,
        /// 0x96 brightness, 0x97 speed, 0x9C SOCD, 0x9E profile switched, 0x9F distances reset),
        /// byte 3 its value.
        /// </summary>
        public delegate void LPFN_FW_UPDATE_PROGRESS([MarshalAs(UnmanagedType.LPWStr)] StringBuilder lpszDevicePath, uint dwCode, IntPtr lpcbData, uint dwDataBytes);

        private const int LAYER_COUNT = 2;
        private const int KEY_COUNT = 68;
        private const int COLOR_COUNT = 7;
        private const int DKS_COUNT = 4;

        /// <summary>The name the keyboard gives its onboard profile.</summary>
        private const string ONBOARD_PROFILE = "板载配置";

        // The areas of a profile, as DeviceApi_GetProfileData and DeviceApi_RestoreFactory number them.
        public const int AREA_KEYS = 1;
        public const int AREA_LIGHT = 2;
        public const int AREA_TRIGGER = 3;
        public const int AREA_SOCD = 4;
        // Area sizes in bytes. The trigger area is the low-latency flag, then the make/break
        // distances (2 bytes a key) and then the rapid-trigger records (8 bytes a key), layer by layer.
        private const int KEYS_BYTES = LAYER_COUNT * KEY_COUNT;
        private const int LIGHT_BYTES = 5 + COLOR_COUNT * 3;
        private const int DISTANCE_BYTES = LAYER_COUNT * KEY_COUNT * 2;
        private const int RT_BYTES = LAYER_COUNT * KEY_COUNT * 8;
        private const int TRIGGER_BYTES = 1 + DISTANCE_BYTES + RT_BYTES;
        private const int SOCD_BYTES = 4;
        private const int NAME_BYTES = 128;
        private const int NAMES_BYTES = 32 * NAME_BYTES;

        #region structs
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct KEY_FUNCTION
        {
            /// <summary>HID code, 0xE0-0xE6 media, 0xF0-0xF4 mouse, 0xC0-0xC5 lighting, 0x98 macro, 0xDA DKS.</summary>
            public byte cbFunctionIndex;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct KEY_TABLE_LAYER
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = KEY_COUNT)]
            public KEY_FUNCTION[] KeyTable;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct LED_COLOR
        {
            public byte cbRed;
            public byte cbGreen;
            public byte cbBlue;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct LIGHT_INFO
        {
            public byte cbLightOn;
            public byte cbLightEffect;
            public byte cbLightSpeed;
            public byte cbLightBrightness;
            public byte cbCurrentledColorIndexe;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = COLOR_COUNT)]
            public LED_COLOR[] LedColor;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct TRIGGER_DISTANCE
        {
            public byte cbMakeDistance;
            public byte cbBreakDistance;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct RAPID_TRIGGER_LAYER
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = KEY_COUNT)]
            public TRIGGER_DISTANCE[] RapidTriggerTable;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct RAPID_TRIGGERS_LAYER
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = KEY_COUNT)]
            public KEY_MAGNETISM_RT4_INFO[] KEY_MAGNETISMs;
        }

        /// <summary>
        /// A whole profile as the make/break-distance firmware keeps it.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct PROFILE_TYPE
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = LAYER_COUNT)]
            public KEY_TABLE_LAYER[] KeyTableFN;
            public LIGHT_INFO LightInfo;
            /// <summary>0: normal, 1: low latency; the layer of RapidTriggerTable in use.</summary>
            public byte cbCurrentTriggerLayer;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = LAYER_COUNT)]
            public RAPID_TRIGGER_LAYER[] RapidTriggerTable;
        }

        /// <summary>
        /// A whole profile as the SOCD firmware keeps it.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct PROFILE_TYPE_SOCD
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = LAYER_COUNT)]
            public KEY_TABLE_LAYER[] KeyTableFN;
            public LIGHT_INFO LightInfo;
            public GAMING_SOCD_XUN_JIE_MODE_DATA cbSocdMode;
            /// <summary>0: normal, 1: low latency; the layer of _RapidTriggersTableData in use.</summary>
            public byte cbCurrentTriggerLayer;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = LAYER_COUNT)]
            public RAPID_TRIGGERS_LAYER[] _RapidTriggersTableData;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct RAPID_TRIGGER_TRANSLATE_INFO
        {
            public byte cbIndex;
            public TRIGGER_DISTANCE Data;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct FUN_DATA
        {
            public byte cbFunctionIndex;
            public byte cbFunctionParam;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct KEY_BUTTON_FUNCTION_INFO
        {
            /// <summary>The stage mask built by DKS.calcValue.</summary>
            public ushort wStatus;
            public FUN_DATA FunData;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct DKS_FULL
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = DKS_COUNT)]
            public byte[] cbTriggerPosition;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = DKS_COUNT)]
            public KEY_BUTTON_FUNCTION_INFO[] Key;
        }

        /// <summary>
        /// A key's DKS setting: four stages, each a key and the travel it acts on.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct KEY_MAGNETISM_INFO
        {
            public byte cbDKSMode;
            public DKS_FULL Full;
        }
        #endregion

        #region DeviceApi
        [DllImport("DeviceApi", CharSet = CharSet.Unicode)]
        public static extern bool DeviceApi_OpenDevice(StringBuilder lpszDevicePath, LPFN_FW_UPDATE_PROGRESS lpfnDeviceDataProc);

        [DllImport("DeviceApi", CharSet = CharSet.Unicode)]
        public static extern bool DeviceApi_CloseDevice(StringBuilder lpszDevicePath);

        /// <summary>
        /// Fills lpcbData with the SOCD setting (at most lpcbDataBytes[0] bytes).
        /// </summary>
        [DllImport("DeviceApi", CharSet = CharSet.Unicode)]
        public static extern bool DeviceApi_GetKeyCollaboration(StringBuilder lpszDevicePath, [In, Out] byte[] lpcbData, byte[] lpcbDataBytes);

        [DllImport("DeviceApi", CharSet = CharSet.Unicode)]
        public static extern bool DeviceApi_SetKeyCollaboration(StringBuilder lpszDevicePath, byte[] lpcbData, int dwDataBytes);

        /// <summary>
        /// Writes packed RapidTriggersStruct records; cbIndex 255 sets every key.
        /// </summary>
        [DllImport("DeviceApi", CharSet = CharSet.Unicode)]
        public static extern bool DeviceApi_SetRapidTriggle(StringBuilder lpszDevicePath, byte[] lpcbData, int dwDataBytes, bool bLowLatency);

        [DllImport("DeviceApi", CharSet = CharSet.Unicode)]
        private static extern int DeviceApi_GetFirmwareVersion(StringBuilder lpszDevicePath);

        [DllImport("DeviceApi", CharSet = CharSet.Unicode)]
        private static extern int DeviceApi_GetProfileNames(StringBuilder lpszDevicePath, [In, Out] byte[] lpNames, int dwBytes);

        [DllImport("DeviceApi", CharSet = CharSet.Unicode)]
        private static extern bool DeviceApi_GetCurrentProfile(StringBuilder lpszDevicePath, [In, Out] byte[] lpName, int dwBytes);

        [DllImport("DeviceApi", CharSet = CharSet.Unicode)]
        private static extern bool DeviceApi_SetCurrentProfile(StringBuilder lpszDevicePath, string lpszName);

        [DllImport("DeviceApi", CharSet = CharSet.Unicode)]
        private static extern bool DeviceApi_AddProfile(StringBuilder lpszDevicePath, string lpszName);

        [DllImport("DeviceApi", CharSet = CharSet.Unicode)]
        private static extern bool DeviceApi_DeleteProfile(StringBuilder lpszDevicePath, string lpszName);

        [DllImport("DeviceApi", CharSet = CharSet.Unicode)]
        private static extern bool DeviceApi_RenameProfile(StringBuilder lpszDevicePath, string lpszName, string lpszNewName);

        [DllImport("DeviceApi", CharSet = CharSet.Unicode)]
        private static extern bool DeviceApi_GetProfileData(StringBuilder lpszDevicePath, string lpszName, int dwArea, [In, Out] byte[] lpcbData, int dwDataBytes);

        [DllImport("DeviceApi", CharSet = CharSet.Unicode)]
        private static extern bool DeviceApi_SetLighting(StringBuilder lpszDevicePath, byte[] lpcbData, int dwDataBytes);

        [DllImport("DeviceApi", CharSet = CharSet.Unicode)]
        private static extern bool DeviceApi_SetKeyFunction(StringBuilder lpszDevicePath, int dwLayer, int dwKey, int dwFunction, byte[] lpcbData, int dwDataBytes);

        [DllImport("DeviceApi", CharSet = CharSet.Unicode)]
        private static extern bool DeviceApi_GetKeyFunction(StringBuilder lpszDevicePath, int dwLayer, int dwKey, int dwFunction, [In, Out] byte[] lpcbData, int dwDataBytes);

        [DllImport("DeviceApi", CharSet = CharSet.Unicode)]
        private static extern bool DeviceApi_SetTriggerDistance(StringBuilder lpszDevicePath, byte[] lpcbData, int dwCount, bool bLowLatency);

        [DllImport("DeviceApi", CharSet = CharSet.Unicode)]
        private static extern int DeviceApi_GetLowLatency(StringBuilder lpszDevicePath);

        [DllImport("DeviceApi", CharSet = CharSet.Unicode)]
        private static extern bool DeviceApi_SetLowLatency(StringBuilder lpszDevicePath, int dwOn);

        [DllImport("DeviceApi", CharSet = CharSet.Unicode)]
        private static extern bool DeviceApi_RestoreFactory(StringBuilder lpszDevicePath, int dwArea);

        [DllImport("DeviceApi", CharSet = CharSet.Unicode)]
        private static extern bool DeviceApi_ImportProfile(StringBuilder lpszDevicePath, string lpszFile, string lpszName);

        [DllImport("DeviceApi", CharSet = CharSet.Unicode)]
        private static extern bool DeviceApi_ExportProfile(StringBuilder lpszDevicePath, string lpszFile, string lpszName);
        #endregion

        /// <summary>
        /// The raw version, e.g. 0x105 for v1.05; 0 when it cannot be read.
        /// </summary>
        public static int GetFirmwareVersion(string deviceId)
        {
            return DeviceApi_GetFirmwareVersion(new StringBuilder(deviceId));
        }

        /// <summary>
        /// The profiles for the profile combo: the onboard one under its localised name (it cannot
        /// be renamed or deleted), the others, and last the "+" row that adds one.
        /// </summary>
        public static ObservableCollection<ProfileName> GetProfileName(string deviceId)
        {
            var list = new ObservableCollection<ProfileName>();
            byte[] buffer = new byte[NAMES_BYTES];
            int count = DeviceApi_GetProfileNames(new StringBuilder(deviceId), buffer, buffer.Length);
            string[] names = Encoding.Unicode.GetString(buffer).Split('\0');
            for (int i = 0; i < count; i++)
            {
                bool onboard = names[i] == ONBOARD_PROFILE;
                string name = onboard ? Internationalization.FindString("Utility.Profile.Onboard") : names[i];
                list.Add(new ProfileName()
                {
                    Index = i,
                    Name = name,
                    ConvertName = name,
                    Add = Visibility.Collapsed,
                    ShowTxt = Visibility.Visible,
                    Edit = onboard ? Visibility.Collapsed : Visibility.Visible,
                    Delete = onboard ? Visibility.Collapsed : Visibility.Visible
                });
            }
            list.Add(new ProfileName()
            {
                Index = -1,
                Add = Visibility.Visible,
                ShowTxt = Visibility.Collapsed,
                Edit = Visibility.Collapsed,
                Delete = Visibility.Collapsed
            });
            return list;
        }

        /// <summary>
        /// The current profile's name as the keyboard gives it ("板载配置" for the onboard one).
        /// </summary>
        public static string GetCurrentProfile(string deviceId)
        {
            byte[] buffer = new byte[NAME_BYTES];
            DeviceApi_GetCurrentProfile(new StringBuilder(deviceId), buffer, buffer.Length);
            return Encoding.Unicode.GetString(buffer).Split('\0')[0];
        }

        /// <summary>
        /// The keyboard's name of a profile the list shows: the onboard one is listed localised.
        /// </summary>
        private static string DeviceProfileName(string name)
        {
            return name == Internationalization.FindString("Utility.Profile.Onboard") ? ONBOARD_PROFILE : name;
        }

        public static bool SetCurrentProfile(string deviceId, string profileName)
        {
            return DeviceApi_SetCurrentProfile(new StringBuilder(deviceId), DeviceProfileName(profileName));
        }

        /// <summary>
        /// Adds a profile with factory settings.
        /// </summary>
        public static bool AddProfile(string deviceId, string profileName)
        {
            return DeviceApi_AddProfile(new StringBuilder(deviceId), profileName);
        }

        public static bool DeleteProfile(string deviceId, string profileName)
        {
            return DeviceApi_DeleteProfile(new StringBuilder(deviceId), DeviceProfileName(profileName));
        }

        public static bool RenameProfile(string deviceId, string profileName, string newName)
        {
            return DeviceApi_RenameProfile(new StringBuilder(deviceId), DeviceProfileName(profileName), newName);
        }

        /// <summary>
        /// Writes the .profile file into the profile of that name, adding it if there is none.
        /// </summary>
        public static bool ImportProfile(string deviceId, string filePath, string profileName)
        {
            return DeviceApi_ImportProfile(new StringBuilder(deviceId), filePath, DeviceProfileName(profileName));
        }

        public static bool ExportProfile(string deviceId, string filePath, string profileName)
        {
            return DeviceApi_ExportProfile(new StringBuilder(deviceId), filePath, DeviceProfileName(profileName));
        }

        private static byte[] GetArea(string deviceId, string profileName, int area, int size)
        {
            byte[] data = new byte[size];
            if (!DeviceApi_GetProfileData(new StringBuilder(deviceId), DeviceProfileName(profileName), area, data, size))
                throw new InvalidOperationException("Profile read failed: " + profileName);
            return data;
        }

        public static PROFILE_TYPE GetProfile(string deviceId, string profileName)
        {
            byte[] trigger = GetArea(deviceId, profileName, AREA_TRIGGER, TRIGGER_BYTES);
            byte[] data = GetArea(deviceId, profileName, AREA_KEYS, KEYS_BYTES)
                .Concat(GetArea(deviceId, profileName, AREA_LIGHT, LIGHT_BYTES))
                .Concat(trigger.Take(1 + DISTANCE_BYTES)).ToArray();
            return (PROFILE_TYPE)kmp_SDK.ByteToStruct(data, typeof(PROFILE_TYPE));
        }

        public static PROFILE_TYPE_SOCD GetProfileSOCD(string deviceId, string profileName)
        {
            byte[] trigger = GetArea(deviceId, profileName, AREA_TRIGGER, TRIGGER_BYTES);
            byte[] data = GetArea(deviceId, profileName, AREA_KEYS, KEYS_BYTES)
                .Concat(GetArea(deviceId, profileName, AREA_LIGHT, LIGHT_BYTES))
                .Concat(GetArea(deviceId, profileName, AREA_SOCD, SOCD_BYTES))
                .Concat(trigger.Take(1))
                .Concat(trigger.Skip(1 + DISTANCE_BYTES)).ToArray();
            return (PROFILE_TYPE_SOCD)kmp_SDK.ByteToStruct(data, typeof(PROFILE_TYPE_SOCD));
        }

        /// <summary>
        /// Gives the key a function code; its own HID code restores it.
        /// </summary>
        public static bool SetKeyFunction(string deviceId, int layer, byte keyIndex, byte functionIndex)
        {
            return DeviceApi_SetKeyFunction(new StringBuilder(deviceId), layer, keyIndex, functionIndex, null, 0);
        }

        /// <summary>
        /// The macro bound to the key (functionIndex 0x98).
        /// </summary>
        public static MacroAPI.MACRO_DATA_EX GetKeyFunction(string deviceId, int layer, byte keyIndex, byte functionIndex)
        {
            byte[] data = new byte[Marshal.SizeOf(typeof(MacroAPI.MACRO_DATA_EX))];
            DeviceApi_GetKeyFunction(new StringBuilder(deviceId), layer, keyIndex, functionIndex, data, data.Length);
            return (MacroAPI.MACRO_DATA_EX)kmp_SDK.ByteToStruct(data, typeof(MacroAPI.MACRO_DATA_EX));
        }

        /// <summary>
        /// Binds the macro to the key (functionIndex 0x98); MacroData.Data.cbFlag: 254 repeat while
        /// held, 255 toggle, else the repeat count.
        /// </summary>
        public static bool SetMacro(string deviceId, int layer, byte keyIndex, byte functionIndex, MacroAPI.MACRO_DATA_EX macro)
        {
            byte[] data = kmp_SDK.StructToBytes(macro);
            return DeviceApi_SetKeyFunction(new StringBuilder(deviceId), layer, keyIndex, functionIndex, data, data.Length);
        }

        public static KEY_MAGNETISM_INFO GetKeyDKSFunction(string deviceId, int layer, byte keyIndex)
        {
            byte[] data = new byte[Marshal.SizeOf(typeof(KEY_MAGNETISM_INFO))];
            DeviceApi_GetKeyFunction(new StringBuilder(deviceId), layer, keyIndex, 0xDA, data, data.Length);
            return (KEY_MAGNETISM_INFO)kmp_SDK.ByteToStruct(data, typeof(KEY_MAGNETISM_INFO));
        }

        /// <summary>
        /// Binds the DKS setting to the key (functionIndex 0xDA).
        /// </summary>
        public static bool SetDKS(KEY_MAGNETISM_INFO dks, int layer, string deviceId, byte keyIndex, byte functionIndex)
        {
            byte[] data = kmp_SDK.StructToBytes(dks);
            return DeviceApi_SetKeyFunction(new StringBuilder(deviceId), layer, keyIndex, functionIndex, data, data.Length);
        }

        public static bool SettingLight(string deviceId, PROFILE_TYPE profile)
        {
            byte[] data = kmp_SDK.StructToBytes(profile.LightInfo);
            return DeviceApi_SetLighting(new StringBuilder(deviceId), data, data.Length);
        }

        public static bool SettingLight(string deviceId, PROFILE_TYPE_SOCD profile)
        {
            byte[] data = kmp_SDK.StructToBytes(profile.LightInfo);
            return DeviceApi_SetLighting(new StringBuilder(deviceId), data, data.Length);
        }

        /// <summary>
        /// Factory settings for one area of the current profile: 1 keys (with their macros and DKS),
        /// 2 lighting, 3 trigger settings, 4 SOCD.
        /// </summary>
        public static bool All_RestoreFactory(string deviceId, byte area)
        {
            return DeviceApi_RestoreFactory(new StringBuilder(deviceId), area);
        }

        /// <summary>
        /// The trigger layer in use: 0 normal, 1 low latency.
        /// </summary>
        public static byte GetLowLatency(string deviceId)
        {
            return (byte)DeviceApi_GetLowLatency(new StringBuilder(deviceId));
        }

        public static bool SetLowLatency(string deviceId, byte on)
        {
            return DeviceApi_SetLowLatency(new StringBuilder(deviceId), on);
        }

        private static byte[] GetTriggerArea(string deviceId)
        {
            return GetArea(deviceId, GetCurrentProfile(deviceId), AREA_TRIGGER, TRIGGER_BYTES);
        }

        /// <summary>
        /// One key's make and break distances in the normal or the low-latency layer.
        /// </summary>
        public static RAPID_TRIGGER_TRANSLATE_INFO GetKEY_RAPID_TRIGGER_INFO(string deviceId, byte keyIndex, bool lowLatency)
        {
            int offset = 1 + ((lowLatency ? 1 : 0) * KEY_COUNT + keyIndex) * 2;
            byte[] record = new byte[] { keyIndex }.Concat(GetTriggerArea(deviceId).Skip(offset).Take(2)).ToArray();
            return (RAPID_TRIGGER_TRANSLATE_INFO)kmp_SDK.ByteToStruct(record, typeof(RAPID_TRIGGER_TRANSLATE_INFO));
        }

        /// <summary>
        /// Make and break distances for the first count keys of the list.
        /// </summary>
        public static bool SetTRIGGER_TRANSLATE(string deviceId, RAPID_TRIGGER_TRANSLATE_INFO[] keys, byte count, bool lowLatency)
        {
            byte[] data = keys.Take(count).SelectMany(v => kmp_SDK.StructToBytes(v)).ToArray();
            return DeviceApi_SetTriggerDistance(new StringBuilder(deviceId), data, count, lowLatency);
        }

        /// <summary>
        /// The same make and break distances for every key.
        /// </summary>
        public static bool SetAllRapidTriggle(string deviceId, byte makeDistance, byte breakDistance, bool lowLatency)
        {
            RAPID_TRIGGER_TRANSLATE_INFO all = new RAPID_TRIGGER_TRANSLATE_INFO();
            all.cbIndex = 255;
            all.Data.cbMakeDistance = makeDistance;
            all.Data.cbBreakDistance = breakDistance;
            return DeviceApi_SetTriggerDistance(new StringBuilder(deviceId), kmp_SDK.StructToBytes(all), 1, lowLatency);
        }

        /// <summary>
        /// One key's rapid-trigger record in the normal or the low-latency layer.
        /// </summary>
        public static RapidTriggersStruct GetRapidTriggersStruct(string deviceId, byte keyIndex, bool lowLatency)
        {
            int offset = 1 + DISTANCE_BYTES + ((lowLatency ? 1 : 0) * KEY_COUNT + keyIndex) * 8;
            byte[] record = new byte[] { keyIndex }.Concat(GetTriggerArea(deviceId).Skip(offset).Take(8)).ToArray();
            return (RapidTriggersStruct)kmp_SDK.ByteToStruct(record, typeof(RapidTriggersStruct));
        }
    }
}
