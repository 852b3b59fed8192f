/*
 * Layout for the shell file operation call, with source and destination lists passed as unmanaged
 * pointers.
 */
using System;
using System.Runtime.InteropServices;

namespace BELLERO
{
    /// <summary>
    /// SHFILEOPSTRUCTW。pFrom, pTo は二重 NUL 終端の文字列リスト。
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct SHFILEOPSTRUCT
    {
        public IntPtr hwnd;
        public FO wFunc;
        /// <summary>
        /// Raw pointer, so the caller builds the list of strings, ended by an extra NUL, in
        /// unmanaged memory.
        /// </summary>
        public IntPtr pFrom;
        public IntPtr pTo;
        public FOF fFlags;
        /// <summary>
        /// Marshaled as a 4-byte BOOL to match the native field.
        /// </summary>
        [MarshalAs(UnmanagedType.Bool)]
        public bool fAnyOperationsAborted;
        public IntPtr hNameMappings;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string lpszProgressTitle;
    }
}
