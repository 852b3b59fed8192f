namespace BELLERO
{
    /// <summary>
    /// STRRET の uType。
    /// </summary>
    public enum STRRET_TYPE
    {
        WSTR = 0,
        OFFSET = 1,
        CSTR = 2
    }
}
