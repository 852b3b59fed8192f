/*
 * Holds the clipboard format name that ClipboardUtil registers to read and write the preferred
 * drop effect.
 */
namespace BELLERO
{
    public class CFSTR
    {
        /// <summary>
        /// クリップボードフォーマット名
        /// </summary>
        public static readonly string PREFERREDDROPEFFECT = "Preferred DropEffect";
    }
}
