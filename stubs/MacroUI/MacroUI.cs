// Stand-in for the host's macro library MacroUI. The host's macro editor saves each macro as
// "<id>.macro" in the Macro folder under the start folder: the marshalled bytes of a
// MacroAPI.MACRO_DATA_EX. MacroSDK lists those files and reads them back.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace MacroUI
{
    public class MacroAPI
    {
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct KEY
        {
            public byte cbVkCode;
            /// <summary>Bit 15: key down; low 15 bits: delay in 5 ms steps.</summary>
            public ushort wHeigSpanTime_LowKeyState;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct MACRO_HEAD
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public byte[] szMacroID;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct MACRO_DATA_HEAD
        {
            public ushort wSize;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public byte[] chName;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct MACRO_KEY_DATA
        {
            /// <summary>254: repeat while held, 255: toggle, else a repeat count.</summary>
            public byte cbFlag;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
            public KEY[] KeyTable;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct MACRO_DATA
        {
            public MACRO_DATA_HEAD Head;
            public MACRO_KEY_DATA Data;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct MACRO_DATA_EX
        {
            public MACRO_HEAD Head;
            public MACRO_DATA MacroData;
        }
    }

    public class MacroData
    {
        public string ID { get; set; }
        public string Name { get; set; }
    }

    public class MacroSDK
    {
        private readonly string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Macro");

        public List<MacroData> Get_MACRO_DATA_EX_All()
        {
            var list = new List<MacroData>();
            if (!Directory.Exists(folder))
                return list;
            foreach (string file in Directory.GetFiles(folder, "*.macro"))
            {
                MacroAPI.MACRO_DATA_EX macro = Get_MACRO_DATA_EX(Path.GetFileNameWithoutExtension(file));
                list.Add(new MacroData { ID = Path.GetFileNameWithoutExtension(file), Name = Text(macro.MacroData.Head.chName) });
            }
            return list;
        }

        public MacroAPI.MACRO_DATA_EX Get_MACRO_DATA_EX(string macroId)
        {
            byte[] bytes = File.ReadAllBytes(Path.Combine(folder, macroId + ".macro"));
            IntPtr p = Marshal.AllocHGlobal(Marshal.SizeOf<MacroAPI.MACRO_DATA_EX>());
            try
            {
                Marshal.Copy(bytes, 0, p, Math.Min(bytes.Length, Marshal.SizeOf<MacroAPI.MACRO_DATA_EX>()));
                return Marshal.PtrToStructure<MacroAPI.MACRO_DATA_EX>(p);
            }
            finally
            {
                Marshal.FreeHGlobal(p);
            }
        }

        private static string Text(byte[] bytes)
        {
            return Encoding.UTF8.GetString(bytes).TrimEnd('\0');
        }
    }
}
