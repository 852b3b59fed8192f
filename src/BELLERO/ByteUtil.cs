/*
 * Static helpers for small integer math on bytes and for byte arrays: building and splitting
 * values, copying within one buffer, hex and Base64 formatting, and the ordering CalcMachineHash
 * uses for addresses.
 */
using System;
using System.Text;
using System.Diagnostics.Contracts;

namespace BELLERO
{
    public class ByteUtil
    {
        /// <summary>
        /// x を y 乗する
        /// </summary>
        /// <param name="x">底</param>
        /// <param name="y">指数</param>
        /// <returns>x ^ y</returns>
        public static int Pow(int x, int y)
        {
            // Uses repeated multiplication, so Pow(2, 10) is 1024; any y of zero or less returns
            // 1.
            int r = 1;
            for (int i = 0; i < y; ++i)
                r *= x;
            return r;
        }

        /// <summary>
        /// 下位バイトと上位バイトから２バイト数を作る
        /// </summary>
        /// <param name="low">下位バイト</param>
        /// <param name="high">上位バイト</param>
        /// <returns>２バイト数</returns>
        public static int MakeWord(byte low, byte high)
        {
            // A low byte of 0x34 and a high byte of 0x12 give 0x1234 (4660).
            return (high << 8) + low;
        }

        /// <summary>
        /// 指定したビットを取り出す
        /// </summary>
        /// <param name="value">値</param>
        /// <param name="bitShift">何ビットシフトするか</param>
        /// <param name="bitCount">取り出すビット数</param>
        /// <returns>取り出した指定ビット数値</returns>
        public static int ExtractBits(byte value, int bitShift, int bitCount)
        {
            int mask = 0;
            // Builds a mask of bitCount low ones. Value 180 (0b10110100) with shift 2 and count 3
            // gives 45 & 7 = 5.
            for (int i = 0; i < bitCount; ++i)
            {
                mask <<= 1;
                mask |= 1;
            }
            return (value >> bitShift) & mask;
        }

        /// <summary>
        /// bit フラグが設定されているか調べる
        /// </summary>
        public static bool Test(byte value, byte bit)
        {
            // True only if every bit of bit is set in value.
            return ((value & bit) == bit);
        }

        public static bool IsZero(byte[] buffer, int offset, int size)
        {
            // A size of zero returns true without touching the buffer.
            for (int i = 0; i < size; ++i)
            {
                if (buffer[offset + i] != 0)
                    return false;
            }
            return true;
        }

        public static void Copy(byte[] buffer, int src, int dst, int size)
        {
            // Copies from the lowest index up, so when the ranges overlap with dst above src,
            // bytes already written are read again as source.
            for (int i = 0; i < size; ++i)
                buffer[dst + i] = buffer[src + i];
        }

        public static string ToString(byte[] data, string sep)
        {
            StringBuilder sb = new StringBuilder();
            int length = data.Length;
            for (int i = 0; i < length; ++i)
            {
                if (i > 0)
                    sb.Append(sep);
                // Writes upper-case two-digit hex, so {0x0A, 0xFF} with "-" gives "0A-FF", the
                // form BitUtil.FromString parses. An empty array gives "".
                sb.Append(data[i].ToString("X2"));
            }
            return sb.ToString();
        }

        public static int Compare(byte[] x, byte[] y)
        {
            // Length decides first, so any shorter array sorts before a longer one whatever its
            // bytes; arrays of equal length compare bytewise as unsigned values.
            int cmp = CompareUtil.Compare(x.Length, y.Length);
            if (cmp != 0)
                return cmp;
            int length = x.Length;
            for (int i = 0; i < length; ++i)
            {
                cmp = CompareUtil.Compare(x[i], y[i]);
                if (cmp != 0)
                    return cmp;
            }
            return 0;
        }

        public static string Utf8_64(string str)
        {
            byte[] ba = Encoding.UTF8.GetBytes(str);
            // Encodes the UTF-8 bytes as Base64, so "A" becomes "QQ==".
            return Convert.ToBase64String(ba);
        }
    }
}
