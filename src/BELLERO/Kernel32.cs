/*
 * Thin P/Invoke wrappers over kernel32 global and local memory calls. Locking turns a movable
 * handle into a pointer, and unlocking releases it. Local memory is allocated and freed by handle.
 * SetLastError lets callers read Marshal.GetLastWin32Error after a failure.
 */
using System;
using System.Runtime.InteropServices;

namespace BELLERO
{
    /// <summary>
    /// kernel32 のメモリ API。呼び出し側が最後のエラーを読むので SetLastError。
    /// </summary>
    public static class Kernel32
    {
        /// <summary>
        /// Returns IntPtr.Zero on failure.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "GlobalLock", SetLastError = true)]
        public static extern IntPtr GlobalLock(IntPtr hMem);

        [DllImport("kernel32.dll", EntryPoint = "GlobalUnlock", SetLastError = true)]
        public static extern bool GlobalUnlock(IntPtr hMem);

        [DllImport("kernel32.dll", EntryPoint = "LocalLock", SetLastError = true)]
        public static extern IntPtr LocalLock(IntPtr hMem);

        [DllImport("kernel32.dll", EntryPoint = "LocalUnlock", SetLastError = true)]
        public static extern bool LocalUnlock(IntPtr hMem);

        /// <summary>
        /// Returns IntPtr.Zero on success, and the handle itself on failure.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "LocalFree", SetLastError = true)]
        public static extern IntPtr LocalFree(IntPtr hMem);

        /// <summary>
        /// With LMEM.MOVEABLE the result is a handle that must be locked to get a pointer.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "LocalAlloc", SetLastError = true)]
        public static extern IntPtr LocalAlloc(LMEM uFlags, uint uBytes);

        /// <summary>
        /// Returns 0 on failure.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "LocalSize", SetLastError = true)]
        public static extern uint LocalSize(IntPtr hMem);
    }
}
