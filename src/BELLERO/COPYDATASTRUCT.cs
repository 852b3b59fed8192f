/*
 * Win32 COPYDATASTRUCT layout; cbData gives the byte count of the buffer at lpData.
 */
using System;

namespace BELLERO
{
    public struct COPYDATASTRUCT
    {
        public IntPtr dwData;
        public uint cbData;
        public IntPtr lpData;
    }
}
