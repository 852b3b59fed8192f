using System;

namespace BELLERO
{
    /// <summary>
    /// LocalAlloc のフラグ。
    /// </summary>
    [Flags]
    public enum LMEM : uint
    {
        MOVEABLE = 0x0002
    }
}
