/*
 * Bit flags that choose what SHGetFileInfo returns and how the path is read.
 */
using System;

namespace BELLERO
{
    /// <summary>
    /// SHGetFileInfo のフラグ。
    /// </summary>
    [Flags]
    public enum SHGFI : uint
    {
        SMALLICON = 0x0001,
        OPENICON = 0x0002,
        /// <summary>
        /// With PIDL, the path argument is read as an item ID list.
        /// </summary>
        PIDL = 0x0008,
        USEFILEATTRIBUTES = 0x0010,
        SYSICONINDEX = 0x4000
    }
}
