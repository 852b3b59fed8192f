namespace BELLERO
{
    /// <summary>
    /// Object.Equals() の便利メソッド。
    /// </summary>
    public static class EqualsUtil
    {
        /// <summary>
        /// 比較する。
        /// </summary>
        /// <typeparam name="T">型</typeparam>
        /// <param name="a">オブジェクトa</param>
        /// <param name="b">オブジェクトb</param>
        /// <returns>a == b</returns>
        public static bool Eq<T>(T a, T b)
        {
            return a.Equals(b);
        }

        /// <summary>
        /// 比較する。
        /// これは class (参照型) のみの Eqals() で無条件に Eqals() できるので、
        /// object[]配列の IndexOf 等が簡潔に書ける。
        /// </summary>
        /// <typeparam name="T">型</typeparam>
        /// <param name="a">オブジェクトa</param>
        /// <param name="b">オブジェクトb</param>
        /// <returns>a == b</returns>
        public static bool ClsEq<T>(T a, T b) where T : class
        {
            // Two nulls, or the same object twice, are equal without calling Equals. A null
            // against a non-null gives false, so Equals is only called on a non-null a.
            if (a == b)
            {
                return true;
            }
            if (a == null || b == null)
            {
                return false;
            }
            return a.Equals(b);
        }
    }
}
