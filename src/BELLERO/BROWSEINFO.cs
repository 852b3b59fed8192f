/*
 * Win32 folder-browse dialog settings, with strings marshalled as ANSI pointers and a managed
 * delegate as the native callback.
 */
using System;
using System.Runtime.InteropServices;

namespace BELLERO
{
    public struct BROWSEINFO
    {
        public IntPtr hwndOwner;
        public IntPtr pidlRoot;
        [MarshalAs(UnmanagedType.LPStr)] public string pszDisplayName;
        [MarshalAs(UnmanagedType.LPStr)] public string lpszTitle;
        public uint ulFlags;
        /// <summary>
        /// Keep this delegate referenced while the dialog runs, or the garbage collector may free
        /// it.
        /// </summary>
        [MarshalAs(UnmanagedType.FunctionPtr)] public BrowseCallbackProc lpfn;
        public IntPtr lParam;
        public int iImage;
    }

    public delegate int BrowseCallbackProc(IntPtr hwnd, uint uMsg, IntPtr lParam, IntPtr lpData);
}
