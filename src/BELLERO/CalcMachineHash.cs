/*
 * Derives a per-machine value from a network adapter's physical address. All adapters are sorted
 * with CompareForMachineHash so the choice is deterministic on one machine. The first one's
 * address bytes are taken, hashed with MD5 and optionally Base64 encoded. When no adapter exists,
 * the chain yields null and then an empty string.
 */
using System;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Net.NetworkInformation;
using System.Xml.Serialization;
using System.Diagnostics.Contracts;

namespace BELLERO
{
    /// <summary>
    /// マシン毎のハッシュを作成するクラス
    /// 参考：https://docs.microsoft.com/ja-jp/dotnet/api/
    /// System.Net.NetworkInformation.NetworkInterface?view=net-5.0
    /// </summary>
    class CalcMachineHash
    {
        // ネットワークカードのPhysicalAddressを使用する
        // すべてのNICから適切なものを選ぶ

        /// <summary>
        /// NetworkInterface の種類の番号による優先順位
        /// </summary>
        /// <param name="x">NetworkInterface</param>
        /// <returns>優先順位</returns>
        protected static int TypeWeight(NetworkInterface x)
        {
            // Adapters whose type equals the value kept in ethernet rank 0. Every other type ranks
            // by its enum value plus one, so it never ties with them: a type value of 24 ranks 25.
            int type = (int)x.NetworkInterfaceType;
            int ethernet = 6;
            if (type == ethernet)
                return 0;
            else
                return type + 1;
        }

        /// <summary>
        /// アドレスの長さによる優先順位
        /// </summary>
        /// <param name="bytes">アドレス</param>
        /// <returns>優先順位</returns>
        protected static int MacLenWeight(byte[] bytes)
        {
            // A 6-byte address ranks 0 and any other length ranks length plus one, so an empty
            // address ranks 1 and an 8-byte one ranks 9.
            int len = bytes.Length;
            int std = 6;
            if (len == std)
                return 0;
            else
                return len + 1;
        }

        /// <summary>
        /// マシン毎のハッシュを作成するために NetworkInterface の並べ替えを行う
        /// </summary>
        /// <param name="x">NetworkInterface x</param>
        /// <param name="y">NetworkInterface y</param>
        /// <returns>x と y の前後関係</returns>
        public static int CompareForMachineHash(NetworkInterface x, NetworkInterface y)
        {
            // Null entries sort after all adapters.
            if ((x == null) && (y == null))
                return 0;   // 等しい
            if (x == null)
                return 1;   // x が後
            if (y == null)
                return -1;  // y が後
            int cmp = CompareUtil.Compare(TypeWeight(x), TypeWeight(y));
            if (cmp != 0)
                return cmp;
            // Reached only when both types rank the same; the address length is compared next.
            byte[] X = x.GetPhysicalAddress().GetAddressBytes();
            byte[] Y = y.GetPhysicalAddress().GetAddressBytes();
            cmp = CompareUtil.Compare(MacLenWeight(X), MacLenWeight(Y));
            if (cmp != 0)
                return cmp;
            // Reached only with equal length ranks, hence equal lengths, so the negated byte
            // comparison puts the numerically larger address first.
            return -ByteUtil.Compare(X, Y);
        }

        /// <summary>
        /// マシン毎のデータを計算する
        /// </summary>
        /// <returns>MAC等のデータ</returns>
        public byte[] CalcData()
        {
            NetworkInterface[] nics = NetworkInterface.GetAllNetworkInterfaces();
            // After sorting, index 0 holds the best-ranked adapter by type, then address length,
            // then largest address.
            Array.Sort(nics, CompareForMachineHash);
            if (nics.Length == 0)
                return null;
            return nics[0].GetPhysicalAddress().GetAddressBytes();
        }

        /// <summary>
        /// マシン毎のハッシュを求める
        /// </summary>
        /// <returns>マシン毎のハッシュ</returns>
        public byte[] CalcHash()
        {
            byte[] data = CalcData();
            if (data == null)
                return null;
            // MD5 of the address bytes gives a 16-byte result whatever the address length.
            byte[] result = new MD5CryptoServiceProvider().ComputeHash(data);
            return result;
        }

        public string CalcHash64()
        {
            byte[] result = CalcHash();
            // Callers get an empty string, not null, when no adapter is found.
            if (result == null)
                return "";
            return Convert.ToBase64String(result);
        }
    }
}
