/*
 * COM enumerator over item ID lists. Each method returns its HRESULT directly instead of throwing.
 */
using System;
using System.Runtime.InteropServices;

namespace BELLERO
{
    /// <summary>
    /// COM IEnumIDList。
    /// </summary>
    [ComImport, Guid("000214F2-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IEnumIDList
    {
        /// <summary>
        /// rgelt points to a caller-provided array of PIDL slots; pceltFetched reports how many
        /// were filled.
        /// </summary>
        [PreserveSig]
        int Next(int celt, IntPtr rgelt, out int pceltFetched);

        [PreserveSig]
        int Skip(int celt);

        [PreserveSig]
        int Reset();

        [PreserveSig]
        int Clone(out IEnumIDList ppenum);
    }
}
