using System;

namespace BELLERO
{
    /// <summary>
    /// SHChangeNotify のイベント。ShellApi の宣言にだけ現れる。
    /// </summary>
    [Flags]
    public enum SHCNE : uint
    {
    }

    /// <summary>
    /// SHChangeNotify の項目フラグ。ShellApi の宣言にだけ現れる。
    /// </summary>
    [Flags]
    public enum SHCNF : uint
    {
    }
}
