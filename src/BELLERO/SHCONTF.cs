/*
 * Selects which item kinds IShellFolder.EnumObjects lists; combine to include hidden items too.
 */
using System;

namespace BELLERO
{
    /// <summary>
    /// IShellFolder.EnumObjects の列挙フラグ。
    /// </summary>
    [Flags]
    public enum SHCONTF
    {
        FOLDERS = 0x0020,
        NONFOLDERS = 0x0040,
        INCLUDEHIDDEN = 0x0080
    }
}
