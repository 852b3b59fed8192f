namespace BELLERO
{
    /// <summary>
    /// CSIDL_* の特殊フォルダー番号 (SHGetFolderLocation)。
    /// </summary>
    public enum CSIDL : int
    {
        DESKTOP = 0x0000,
        INTERNET = 0x0001,
        PERSONAL = 0x0005,
        STARTMENU = 0x000B
    }
}
