/*
 * Caches Font objects so that each family name and point size pair is created once and then
 * shared, with a process-wide instance behind Get. DefaultFontName is taken from the system menu
 * font when the pool is built. GetFont(float) uses it, which gives every window the same family.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace BELLERO
{
    /// <summary>
    /// Fonts を単一化する。
    /// </summary>
    public class FontPool
    {
        /// <summary>
        /// SystemInformation.MenuFont.Name を格納しておく。
        /// </summary>
        public string DefaultFontName;

        List<Font> fonts = new List<Font>();

        public static FontPool Get
        {
            get
            {
                return singleton;
            }
        }

        public FontPool()
        {
            Font systemFont = SystemInformation.MenuFont;
            this.DefaultFontName = systemFont.Name;
        }

        public Font GetFont(string familyName, float emSize)
        {
            // サイズとフォント名で決定する。比率は考えない。

            // 登録済み？
            foreach (Font f in fonts)
            {
                // Matches on Name and SizeInPoints only, so style is not part of the key; each
                // lookup is a linear scan over all cached fonts.
                if (f.Name == familyName && f.SizeInPoints == emSize)
                {
                    return f; // 登録済み
                }
            }
            // 未登録。1つ登録。
            Font newFont = new Font(familyName, emSize);
            // Fonts stay in the pool for its whole life, so a returned font is shared and callers
            // must not dispose it.
            fonts.Add(newFont);
            return newFont;
        }

        /// <summary>
        /// このプロセスの全ウィンドウで統一のフォント・ファミリ名を使うために使用。
        /// </summary>
        /// <param name="emSize">em幅(size)</param>
        /// <returns>Font</returns>
        public Font GetFont(float emSize)
        {
            return GetFont(DefaultFontName, emSize);
        }

        static FontPool singleton = new FontPool();
    }
}
