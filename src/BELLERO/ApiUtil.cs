/*
 * Gets the Win32 instance handle of the module that contains ApiUtil.
 */
using System;
using System.Runtime.InteropServices;

namespace BELLERO
{
    public static class ApiUtil
    {
        /// <summary>
        /// 実行中モジュールのインスタンスハンドル (HINSTANCE)。
        /// </summary>
        public static IntPtr GetInstanceHandle()
        {
            return Marshal.GetHINSTANCE(typeof(ApiUtil).Module);
        }
    }
}
