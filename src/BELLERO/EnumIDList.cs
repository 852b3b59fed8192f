/*
 * Wraps a shell IEnumIDList so items can be pulled one at a time as ItemIDList objects, and
 * releases the COM interface on Dispose.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace BELLERO
{
    /// <summary>
    /// IEnumIDList のラッパー。
    /// </summary>
    public class EnumIDList : IDisposable
    {
        private IEnumIDList p;

        public EnumIDList(IEnumIDList p)
        {
            this.p = p;
        }

        public void Dispose()
        {
            ComUtil.Release<IEnumIDList>(ref p);
        }

        public ItemIDList Next()
        {
            // When p is null, Next returns null, just as at the end of enumeration.
            if (p == null)
            {
                return null;
            }

            const int ARRAY_SIZE = 1;
            // A one-slot buffer receives the pointer to the next item; the finally block frees the
            // buffer on every path, while the item pointer itself goes to ItemIDList.FromPtr.
            IntPtr rgelt = Marshal.AllocCoTaskMem(
                                       ARRAY_SIZE * Marshal.SizeOf(typeof(IntPtr)));
            try
            {
                int pceltFetched = 0;
                int hr = p.Next(ARRAY_SIZE, rgelt, out pceltFetched);
                // Negative HRESULTs are errors and throw; S_FALSE and any other success code mean
                // no item, so null marks the end.
                if (hr < 0)
                {
                    Marshal.ThrowExceptionForHR(hr);
                }
                if (hr != HR.S_OK)
                {
                    return null;
                }
                return ItemIDList.FromPtr(Marshal.ReadIntPtr(rgelt));
            }
            finally
            {
                Marshal.FreeCoTaskMem(rgelt);
            }
        }
    }
}
