/*
 * Declares user32 entry points and a few message constants for use elsewhere; where a
 * wide-character entry exists, the import uses it.
 */
using System;
using System.Runtime.InteropServices;

namespace BELLERO
{
    /// <summary>
    /// user32 の API と定数。
    /// </summary>
    public static class WinApi
    {
        public const int WM_PAINT = 0x000F;
        public const int TVM_SETIMAGELIST = 0x1109;
        public const int TVSIL_NORMAL = 0;

        /// <summary>
        /// Returns the same format id for the same name across processes, and 0 on failure;
        /// SetLastError lets WinError.ThrowWin32Exception report why it failed.
        /// </summary>
        [DllImport("User32.dll", EntryPoint = "RegisterClipboardFormatW", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern uint RegisterClipboardFormat(string lpszFormat);

        [DllImport("User32.dll", EntryPoint = "SendMessageW", CharSet = CharSet.Unicode)]
        public static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Unlike SendMessage, this queues the message and returns without waiting for the window
        /// to handle it.
        /// </summary>
        [DllImport("User32.dll", EntryPoint = "PostMessageW", CharSet = CharSet.Unicode)]
        public static extern bool PostMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        [DllImport("User32.dll", EntryPoint = "GetCapture")]
        public static extern IntPtr GetCapture();

        [DllImport("User32.dll", EntryPoint = "DestroyIcon", SetLastError = true)]
        public static extern bool DestroyIcon(IntPtr hIcon);
    }
}
