/*
 * Helpers for uint bit masks, hex byte strings and BitArray. A BitArray can be turned into runs of
 * equal bits as CharacterRange pairs (start, length) and rebuilt from them by RangesToBitArray, so
 * the pair works as a compact encoding. Equals compares two BitArrays bit by bit.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using System.Collections.Generic;
using System.Diagnostics.Contracts;

namespace BELLERO
{
    public static class BitUtil
    {
        /// <summary>
        /// ビットを設定する
        /// </summary>
        /// <param name="x">設定先のビット</param>
        /// <param name="mask">ビットマスク</param>
        /// <param name="value">設定する真偽値</param>
        /// <returns>ビットを設定した結果</returns>
        public static uint Set(uint x, uint mask, bool value)
        {
            // With value true the mask bits are ORed in, otherwise they are cleared, and other
            // bits are untouched: Set(0b1010, 0b0011, true) is 0b1011, and with false it is
            // 0b1000.
            if (value)
                return (x | mask);
            return (x & ~mask);
        }

        /// <summary>
        /// ビットが設定されているか調べる
        /// </summary>
        /// <param name="x">ビット</param>
        /// <param name="mask">ビットマスク</param>
        /// <returns>ビットが設定されているか</returns>
        public static bool Test(uint x, uint mask)
        {
            // True only when all bits of mask are set: Test(0b0100, 0b0110) is false while
            // Contains gives true. A zero mask always passes here.
            return ((x & mask) == mask);
        }

        /// <summary>
        /// x と mask の bitwise-AND 演算の結果が 0 ではないとき true
        /// </summary>
        /// <param name="x">値</param>
        /// <param name="mask">演算対象のマスク値</param>
        /// <returns>true/false</returns>
        public static bool Contains(uint x, uint mask)
        {
            // A zero mask always gives false here, the opposite of Test.
            return ((x & mask) != 0);
        }
    
        /// <summary>
        /// "-"区切りの16進数文字列からバイナリ値を生成する
        /// </summary>
        /// <param name="text">テキスト</param>
        /// <returns>バイナリ値</returns>
        public static byte[] FromString(string text)
        {
            // This is the inverse of ByteUtil.ToString with a "-" separator: "0A-FF" becomes
            // {0x0A, 0xFF}. Every piece must be hex text that fits a byte, otherwise
            // Convert.ToByte throws.
            string[] splitStr = text.Split(new char[] { '-' });
            byte[] bytes = new byte[splitStr.Length];
            for (int i = 0; i < splitStr.Length; i++)
                bytes[i] = Convert.ToByte(splitStr[i], 16);
            return bytes;
        }

        public static string ToStr(BitArray ba)
        {
            // A null array prints as "(null)"; otherwise bit 0 comes first, one character per bit.
            if (ba == null)
                return "(null)";
            StringBuilder sb = new StringBuilder();
            foreach (bool value in ba)
                sb.Append(value ? "1" : "0");
            return sb.ToString();
        }

        public static CharacterRange[] TrueRanges(BitArray ba)
        {
            return BitArrayToRanges(ba, true);
        }

        public static CharacterRange[] FalseRanges(BitArray ba)
        {
            return BitArrayToRanges(ba, false);
        }

        public static CharacterRange[] BitArrayToRanges(BitArray ba, bool flag)
        {
            if (ba == null || (ba.Length == 0))
                return new CharacterRange[] { };
            List<CharacterRange> list = new List<CharacterRange>();
            int length = ba.Length;
            int n = 0;
            // n counts the current run of bits equal to flag, and when a different bit ends the
            // run, it started n positions back. For 0,1,1,0,1 with flag true, index 3 closes (1,2)
            // and the tail check after the loop adds (4,1).
            for (int i=0; i<length; ++i)
            {
                if (ba[i] == flag)
                {
                    ++n;
                }
                else
                {
                    if (n > 0)
                    {
                        list.Add(new CharacterRange(i-n, n));
                        n = 0;
                    }
                }
            }
            if (n > 0)
                list.Add(new CharacterRange(length-n, n));
            return list.ToArray();
        }

        public static BitArray RangesToBitArray(int size, CharacterRange[] ranges, bool flag)
        {
            // Every bit starts as the opposite of flag and each range is painted with flag.
            // Overlapping ranges are fine, but a range reaching past size makes the BitArray
            // indexer throw.
            BitArray ba = new BitArray(size, !flag);
            if (ranges == null)
                return ba;
            foreach (CharacterRange range in ranges)
            {
                int length = range.Length;
                for (int i=0; i<length; ++i)
                {
                    ba[range.First + i] = flag;
                }
            }
            return ba;
        }

        public static bool Equals(BitArray a, BitArray b)
        {
            // Two nulls are equal and one null is not; arrays of different length are never equal.
            if ((a == null) || (b == null))
                return (a == b);
            if (a.Length != b.Length)
                return false;
            int length = a.Length;
            for (int i=0; i<length; ++i)
            {
                if (a[i] != b[i])
                    return false;
            }
            return true;
        }
    }
}
