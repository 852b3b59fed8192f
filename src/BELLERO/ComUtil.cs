/*
 * Releases a COM object and nulls the caller's reference.
 */
using System.Runtime.InteropServices;
using System.Diagnostics.Contracts;

namespace BELLERO
{
    public static class ComUtil
    {
        public static void Release<T>(ref T p) where T : class
        {
            // Null is a no-op. Because p is passed by ref, the caller's variable becomes null, so
            // a second call does nothing instead of releasing twice.
            if (p == null)
                return;
            Marshal.ReleaseComObject(p);
            p = null;
        }
    }
}
