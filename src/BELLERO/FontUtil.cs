/*
 * Swaps the font of a ContainerControl in one of two ways. One leaves the layout as it is; the
 * other scales the controls by how much the new font's character width and ascent differ from the
 * old. Both turn automatic scaling off while the font changes and restore the saved mode
 * afterwards.
 */
using System.Drawing;
using System.Windows.Forms;

namespace BELLERO
{
    /// <summary>
    /// ContainerControl の Font 操作。
    /// </summary>
    public static class FontUtil
    {
        //==================================================================
        public static void ChangeFontNoSize(ContainerControl form, Font font)
        {
            // Windows API の MessageBoxW のように、
            // システムフォントを使えと言っているウィンドウにも使える。
            // windows form クラスでも使える。

            AutoScaleMode autoScaleMode = form.AutoScaleMode;
            // With AutoScaleMode off, setting Font does not trigger the WinForms rescale, so
            // control sizes stay as they were.
            form.AutoScaleMode = AutoScaleMode.None;
            form.Font = font;
            form.AutoScaleMode = autoScaleMode;
        }

        public static void ChangeFontUseAscent(ContainerControl form, Font font)
        {
            // Windows API の MessageBoxW のように、
            // システムフォントを使えと言っているウィンドウにも使える。
            // windows form クラスでも使える。

            AutoScaleMode autoScaleMode = form.AutoScaleMode;
            form.AutoScaleMode = AutoScaleMode.None;
            using (var g = form.CreateGraphics())
            {
                Font fontOld = form.Font;
                Font fontNew = font;

                float fontOldAscent = GetCellAscent(fontOld);
                SizeF fontOldWidth = g.MeasureString("あ", fontOld);
                float fontNewAscent = GetCellAscent(fontNew);
                SizeF fontNewWidth = g.MeasureString("あ", fontNew);

                SizeF scale = new SizeF();
                // Width scales by the measured width of one sample character and height by the
                // ascent ratio; an old ascent of 9 and a new one of 12 give a height factor of
                // 1.33. Scale runs after Font is set, while automatic scaling is still off.
                scale.Width = fontNewWidth.Width / fontOldWidth.Width;
                scale.Height = fontNewAscent / fontOldAscent;

                form.Font = font;
                form.Scale(scale);
            }
            form.AutoScaleMode = autoScaleMode;
        }

        /// <summary>
        /// Font の Ascent を得る。
        /// </summary>
        /// <param name="font">Font</param>
        public static float GetCellAscent(Font font)
        {
            FontStyle style = font.Style;
            FontFamily fontFamily = font.FontFamily;
            // Converts the family's design-unit ascent to the font's size unit; for example, an
            // ascent of 1854 in an em of 2048 at size 12 gives about 10.9.
            return font.Size * fontFamily.GetCellAscent(style)
                             / fontFamily.GetEmHeight(style);
        }
    }
}
