/*
 * Mirrors the native file info structure with inline fixed-length ANSI string buffers.
 */
using System;
using System.Runtime.InteropServices;

namespace BELLERO
{
    /// <summary>
    /// SHGetFileInfoA の結果。どちらの宣言も A 版を呼ぶので Ansi。
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct SHFILEINFO
    {
        public IntPtr hIcon;
        public int iIcon;
        public uint dwAttributes;
        /// <summary>
        /// Inline buffer of MAX_PATH characters, not a pointer, so the struct size matches the
        /// native layout.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = ShellApi.MAX_PATH)]
        public string szDisplayName;
        /// <summary>
        /// The type name field is a fixed 80-character buffer.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
        public string szTypeName;
    }
}
