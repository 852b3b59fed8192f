namespace BELLERO
{
    /// <summary>
    /// IShellLink.GetPath のフラグ。
    /// </summary>
    public enum SLGP : uint
    {
        UNCPRIORITY = 0x0002
    }
}
