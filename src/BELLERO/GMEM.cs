/*
 * Win32 global memory allocation flags as a Flags enum.
 */
using System;

namespace BELLERO
{
    [Flags]
    public enum GMEM : uint
    {
        FIXED = 0x0000,
        MOVEABLE = 0x0002,
        NOCOMPACT = 0x0010,
        NODISCARD = 0x0020,
        ZEROINIT = 0x0040,
        MODIFY = 0x0080,
        DISCARDABLE = 0x0100,
        NOT_BANKED = 0x1000,
        SHARE = 0x2000,
        /// <summary>
        /// DDESHARE equals SHARE and LOWER equals NOT_BANKED, so ToString may print either name.
        /// </summary>
        DDESHARE = 0x2000,
        NOTIFY = 0x4000,
        LOWER = 0x1000,
        VALID_FLAGS = 0x7F72,
        INVALID_HANDLE = 0x8000,
        /// <summary>
        /// GHND is MOVEABLE | ZEROINIT (0x02 | 0x40); GPTR equals ZEROINIT, since FIXED is zero.
        /// </summary>
        GHND = 0x0042,
        GPTR = 0x0040
    }
}
