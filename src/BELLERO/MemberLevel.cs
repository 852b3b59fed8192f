namespace BELLERO
{
    /// <summary>
    /// 会員レベル。AppInfo.MemberLevel と比較する int 値。
    /// </summary>
    public enum MemberLevel
    {
        _1 = 1,
        _2 = 2,
        _3 = 3,
        _4 = 4,
        _5 = 5,
        _6 = 6,
        _7 = 7,
        _8 = 8,
        _9 = 9,
    }
}
