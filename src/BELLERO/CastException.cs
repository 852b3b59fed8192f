/*
 * Exception that ClipboardUtil throws when clipboard data cannot be used as a COM IDataObject.
 */
using System;

namespace BELLERO
{
    public class CastException : Exception
    {
        public CastException(string message)
            : base(message)
        {
        }
    }
}
