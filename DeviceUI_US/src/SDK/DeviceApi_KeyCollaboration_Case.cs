using System.Runtime.InteropServices;

namespace DeviceUI.SDK
{
    /// <summary>
    /// The keyboard's records for SOCD (two opposite keys) and rapid trigger, as the device API
    /// takes them byte for byte.
    /// </summary>
    public static class DeviceApi_KeyCollaboration_Case
    {
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct SOCD_XUN_JIE_MODE
        {
            /// <summary>1: SOCD on, 0: off.</summary>
            public byte cbCheckFlag;
            public byte cbMode;
            /// <summary>The two keys' positions in the SOCD key list; 0xFF: no key.</summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public byte[] cbKeyIndex;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct GAMING_SOCD_XUN_JIE_MODE_DATA
        {
            public SOCD_XUN_JIE_MODE SocdXunJieMode;
        }

        /// <summary>
        /// One key's rapid-trigger settings.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct KEY_MAGNETISM_RT4_INFO
        {
            /// <summary>Bit 0: rapid trigger on (3 on, 2 off).</summary>
            public byte cbFlag;
            /// <summary>Actuation point on press.</summary>
            public byte cbMakePos;
            /// <summary>Actuation point on release.</summary>
            public byte cbBreakPos;
            /// <summary>Rapid-trigger press sensitivity.</summary>
            public byte cbMakeDistance;
            /// <summary>Rapid-trigger release sensitivity.</summary>
            public byte cbBreakDistance;
            public byte cbTriggerDistance;
            public ushort wDeadZone;
        }

        /// <summary>
        /// One record sent with DeviceApi_SetRapidTriggle; cbIndex 255 means every key.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct RapidTriggersStruct
        {
            public byte cbIndex;
            public KEY_MAGNETISM_RT4_INFO Data;
        }
    }
}
