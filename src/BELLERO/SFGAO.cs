/*
 * Subset of shell item attribute bits; callers mask these in and read back which ones apply.
 */
using System;

namespace BELLERO
{
    /// <summary>
    /// SFGAO_* のシェル項目属性 (GetAttributesOf, SHParseDisplayName)。
    /// </summary>
    [Flags]
    public enum SFGAO : uint
    {
        /// <summary>
        /// Values are single bits, so they combine with | and test with &amp;.
        /// </summary>
        CANCOPY = 0x00000001,
        CANMOVE = 0x00000002,
        CANRENAME = 0x00000010,
        CANDELETE = 0x00000020,
        DROPTARGET = 0x00000100,
        LINK = 0x00010000,
        SHARE = 0x00020000,
        HIDDEN = 0x00080000,
        FILESYSANCESTOR = 0x10000000,
        FILESYSTEM = 0x40000000
    }
}
