/*
 * Static helpers split a byte into nibbles, test or set single bits, and decode an ID string from
 * a byte buffer whose padding may hold zero or 0xFE bytes.
 */
using System;

namespace DeviceUI.SDK
{
    public class BitCalc
    {
        public static int GetLow4(byte data)
        {
            // Low nibble: 0xA7 gives 7.
            return data & 0x0F;
        }

        public static int GetHigh4(byte data)
        {
            // High nibble shifted down: 0xA7 gives 10.
            return (data & 0xF0) >> 4;
        }
        public static int GetBit(byte data, short index)
        {
            byte pos = 0x01;
            // The index is zero-based, with 0 for the lowest bit; any index outside 0 to 7 returns
            // 0 rather than throwing.
            switch (index)
            {
                case 0:
                    pos = 0x01;
                    break;
                case 1:
                    pos = 0x02;
                    break;
                case 2:
                    pos = 0x04;
                    break;
                case 3:
                    pos = 0x08;
                    break;
                case 4:
                    pos = 0x10;
                    break;
                case 5:
                    pos = 0x20;
                    break;
                case 6:
                    pos = 0x40;
                    break;
                case 7:
                    pos = 0x80;
                    break;
                default:
                    return 0;
            }
            if ((data & pos) != pos)
                return 0;
            else
                return 1;
        }

        public static byte set_bit(byte data, int index, bool flag)
        {
            if (index > 8 || index < 1)
            {
                throw new ArgumentOutOfRangeException("位过8或小于1是不可以的");
            }
            // The index is one-based here, unlike GetBit: 1 gives mask 1, 3 gives 2 << 1 = 4, and
            // 8 gives 2 << 6 = 128. So set_bit(0, 3, true) is 0x04, the bit GetBit reads at index
            // 2.
            int a = index < 2 ? index : (2 << (index - 2));
            if (!flag)
            {
                return (byte)(data & ~a); //置0 取反后相与，去掉这一位的1 其他位不变             
            }
            else
            {
                return (byte)(data | a);
            }
        }

        /// <summary>
        /// 获取ID
        /// </summary>
        /// <param name="cc"></param>
        /// <returns></returns>
        public static string GetStrID(byte[] cc)
        {
            // After the first zero byte, each 0xFE becomes zero in the caller's own array, while
            // any 0xFE before it stays. For example, {0x41, 0x00, 0xFE, 0x42} decodes to "AB" once
            // every NUL is removed.
            bool zhongzhi = false;
            for (int i = 0; i < cc.Length; i++)
            {
                if (cc[i] == 0x00)
                {
                    zhongzhi = true;
                }

                if (zhongzhi)
                {
                    if (cc[i] == 0xFE)
                        cc[i] = 0x00;
                }
            }

            return System.Text.Encoding.UTF8.GetString(cc).Replace("\0","");
        }

    }
}
