namespace BELLERO
{
    /// <summary>
    /// ShellExecute の nShowCmd。ShellApi の宣言にだけ現れる。
    /// </summary>
    public enum SW : int
    {
    }
}
