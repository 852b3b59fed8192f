namespace ShortcutEditor
{
    /// <summary>
    /// 置換の種類。
    /// </summary>
    public enum ReplaceType
    {
        /// <summary>
        /// 文字列の置換
        /// </summary>
        Normal = 0,

        /// <summary>
        /// 作業用フォルダーをリンク先のフォルダーにする
        /// </summary>
        TargetFolder,
    }
}
