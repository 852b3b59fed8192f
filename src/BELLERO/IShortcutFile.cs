namespace BELLERO
{
    /// <summary>
    /// ショートカットファイルの印。
    /// </summary>
    public interface IShortcutFile
    {
    }
}
