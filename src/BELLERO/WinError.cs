/*
 * Turns Win32 error codes into thrown Win32Exception objects, either from a given code or from the
 * last error stored by an API call.
 */
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace BELLERO
{
    /// <summary>
    /// Win32 エラーコードと例外化。
    /// </summary>
    public static class WinError
    {
        public const int NO_ERROR = 0;
        public const int ERROR_NOT_LOCKED = 158;

        /// <summary>
        /// 直前の API が設定した最後のエラーを例外にする。
        /// </summary>
        public static void ThrowWin32Exception()
        {
            // Must run right after the failing call, before another P/Invoke with SetLastError can
            // overwrite the stored code.
            ThrowWin32Exception(Marshal.GetLastWin32Error());
        }

        public static void ThrowWin32Exception(int error)
        {
            throw new Win32Exception(error);
        }
    }
}
