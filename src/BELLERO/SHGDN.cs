using System;

namespace BELLERO
{
    /// <summary>
    /// SHGDN_* の表示名の種類 (GetDisplayNameOf, SetNameOf)。
    /// </summary>
    [Flags]
    public enum SHGDN : uint
    {
        NORMAL = 0x0000,
        INFOLDER = 0x0001,
        FOREDITING = 0x1000,
        FORPARSING = 0x8000
    }
}
