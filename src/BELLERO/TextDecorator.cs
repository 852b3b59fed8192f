/*
 * Under each measured character range it fills a DecoBrush band from the bottom of that range's
 * bounds down to rect.Bottom-1. It then draws the text over the bands with TextBrush.
 */
using System.Drawing;

namespace BELLERO
{
	public class TextDecorator
	{
		public Brush TextBrush = Brushes.Black;
		public Brush DecoBrush = Brushes.Red;

		public void Draw(Graphics g, string text, CharacterRange[] ranges, Font font, RectangleF rect, StringFormat format)
		{
			format.SetMeasurableCharacterRanges(ranges);
			var regions = g.MeasureCharacterRanges(text, font, rect, format);
			var bottom = rect.Bottom - 1;
			foreach (var r in regions)
			{
				var rc = r.GetBounds(g);
				r.Dispose();
				var top = rc.Bottom;
				rc.Y = top;
				rc.Height = bottom - top;
				g.FillRectangle(DecoBrush, rc);
			}
			g.DrawString(text, font, TextBrush, rect, format);
		}
	}
}
