namespace BELLERO
{
    /// <summary>
    /// シェル列挙タスクの印。
    /// </summary>
    public interface IShellListTask
    {
    }
}
