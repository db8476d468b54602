using System;
using System.Runtime.InteropServices;

namespace DeviceUI.SDK
{
    /// <summary>
    /// Turns the device structs into the byte buffers the keyboard's API takes, and back.
    /// </summary>
    public static class kmp_SDK
    {
        /// <summary>
        /// The struct's marshalled bytes (its [StructLayout] image).
        /// </summary>
        public static byte[] StructToBytes(object structObj)
        {
            int size = Marshal.SizeOf(structObj);
            byte[] bytes = new byte[size];
            IntPtr buffer = Marshal.AllocHGlobal(size);
            try
            {
                Marshal.StructureToPtr(structObj, buffer, false);
                Marshal.Copy(buffer, bytes, 0, size);
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
            return bytes;
        }

        /// <summary>
        /// A struct of the given type read from the start of the bytes.
        /// </summary>
        public static object ByteToStruct(byte[] bytes, Type type)
        {
            int size = Marshal.SizeOf(type);
            IntPtr buffer = Marshal.AllocHGlobal(size);
            try
            {
                Marshal.Copy(bytes, 0, buffer, Math.Min(size, bytes.Length));
                return Marshal.PtrToStructure(buffer, type);
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }

        /// <summary>
        /// Bit number bit of value, as 1 or 0: bit 0 of 3 is 1, bit 0 of 2 is 0.
        /// </summary>
        public static int getIntegerSomeBit(int value, int bit)
        {
            return (value >> bit) & 1;
        }

        /// <summary>
        /// The marshalled size of the struct in bytes.
        /// </summary>
        public static int getSizeof(object structObj)
        {
            return Marshal.SizeOf(structObj);
        }
    }
}
