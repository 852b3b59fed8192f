using System;

namespace BELLERO
{
    /// <summary>
    /// IShellLink.Resolve のフラグ。上位ワードはタイムアウト。
    /// </summary>
    [Flags]
    public enum SLR : uint
    {
        NO_UI = 0x0001
    }
}
