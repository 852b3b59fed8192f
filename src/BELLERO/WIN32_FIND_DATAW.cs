/*
 * Declares the find-data record that IShellLinkW.GetPath fills, marshaled sequentially as UTF-16
 * with both name buffers stored inline. Field order and the fixed buffer lengths must match the
 * native layout, because any change shifts every later field.
 */
using System;
using System.Runtime.InteropServices;

namespace BELLERO
{
    /// <summary>
    /// IShellLinkW.GetPath が書き込む WIN32_FIND_DATAW。
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct WIN32_FIND_DATAW
    {
        public uint dwFileAttributes;
        public System.Runtime.InteropServices.ComTypes.FILETIME ftCreationTime;
        public System.Runtime.InteropServices.ComTypes.FILETIME ftLastAccessTime;
        public System.Runtime.InteropServices.ComTypes.FILETIME ftLastWriteTime;
        /// <summary>
        /// The file size is split into two 32-bit halves: size = ((ulong)nFileSizeHigh &lt;&lt; 32)
        /// | nFileSizeLow, so high 1 and low 0 give 4294967296 bytes.
        /// </summary>
        public uint nFileSizeHigh;
        public uint nFileSizeLow;
        public uint dwReserved0;
        public uint dwReserved1;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = ShellApi.MAX_PATH)]
        public string cFileName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 14)]
        public string cAlternateFileName;
    }
}
