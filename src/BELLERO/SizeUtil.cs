/*
 * Static geometry helpers for System.Drawing points, sizes and rectangles. They clamp points and
 * rectangles into bounds, scale by ratios, fit a source size into a window while keeping its
 * aspect ratio, and center or align the result. They also measure how far a point lies outside a
 * rectangle. FitSize feeds CenterRect and AlignRect, and the Distance overloads feed DistanceSq.
 */
using System;
using System.Drawing;

namespace BELLERO
{
	public class SizeUtil
	{
		[System.Diagnostics.DebuggerStepThrough]
		public static bool AlmostEquals(Size x, Size y, int threshold)
		{
			return Math.Abs(x.Width - y.Width) <= threshold && Math.Abs(x.Height - y.Height) <= threshold;
		}
		[System.Diagnostics.DebuggerStepThrough]
		public static double CalcRate(int x, int size, int pos)
		{
			// Returns the position of pos within the span that starts at x and has length size, as
			// a fraction clamped to 0..1; for example x=10, size=20, pos=15 gives 0.25.
			if (pos <= x) return 0;
			if (pos >= x + size) return 1;
			return (double)(pos - x) / size;
		}
		public static double CalcRate(Size dividend, Size divisor)
		{
			// Picks the axis by the dividend's longer side. A 200x100 dividend over a 400x300
			// divisor uses the widths and gives 0.5.
			if (dividend.Width > dividend.Height)
				return (double)dividend.Width / divisor.Width;
			return (double)dividend.Height / divisor.Height;
		}
		public static void Bound(ref Point pt, Rectangle rect)
		{
			// Clamps each axis to the rectangle's inclusive range, so a point at Right or Bottom
			// moves to Right-1 or Bottom-1.
			if (pt.X < rect.X)
				pt.X = rect.X;
			else if (pt.X >= rect.Right)
				pt.X = rect.Right - 1;
			if (pt.Y < rect.Y)
				pt.Y = rect.Y;
			else if (pt.Y >= rect.Bottom)
				pt.Y = rect.Bottom - 1;
		}
		public static bool BoundChk(ref Point pt, Rectangle rect)
		{
			var save = pt;
			Bound(ref pt, rect);
			// True only when Bound had to move the point.
			return save != pt;
		}
		public static void Bound(ref Rectangle rect, Rectangle screen)
		{
			// Shifts horizontally only. If rect is wider than screen, the second check wins and
			// rect ends up at screen.X.
			if (rect.Right > screen.Right)
				rect.X = screen.Right - rect.Width;
			if (rect.X < screen.X)
				rect.X = screen.X;
		}
		public static Rectangle InnerRectIf(Rectangle rect, int size)
		{
			var ret = rect;
			// Shrinks an axis by size on both sides only when that leaves a positive extent;
			// otherwise that axis stays unchanged.
			if (ret.Width > size * 2)
			{
				ret.X += size;
				ret.Width -= size * 2;
			}
			if (ret.Height > size * 2)
			{
				ret.Y += size;
				ret.Height -= size * 2;
			}
			return ret;
		}
		[System.Diagnostics.DebuggerStepThrough]
		public static Point Sub(Point x, Point y)
		{
			return new Point(x.X - y.X, x.Y - y.Y);
		}
		[System.Diagnostics.DebuggerStepThrough]
		public static Point Nagate(Point pos)
		{
			return new Point(-pos.X, -pos.Y);
		}
		public static Size Mul(Size size, float rate)
		{
			return new Size((int)(rate * size.Width), (int)(rate * size.Height));
		}
		public static Size Mul(Size size, double rate)
		{
			return new Size((int)(rate * size.Width), (int)(rate * size.Height));
		}
		public static Rectangle Mul(Rectangle rect, double rate)
		{
			return new Rectangle((int)(rate * rect.X), (int)(rate * rect.Y), (int)(rate * rect.Width), (int)(rate * rect.Height));
		}
		[System.Diagnostics.DebuggerStepThrough]
		public static RectangleF MulF(Rectangle rect, double rate)
		{
			return new RectangleF((float)(rate * rect.X), (float)(rate * rect.Y), (float)(rate * rect.Width), (float)(rate * rect.Height));
		}
		[System.Diagnostics.DebuggerStepThrough]
		public static int MulDiv(int x, int mul, int div)
		{
			// Multiplies in double so x*mul cannot overflow int, then truncates toward zero.
			return (int)((double)x * mul / div);
		}
		public static Rectangle MulDiv(Rectangle rect, Size sizeMul, Size sizeDiv)
		{
			return new Rectangle(MulDiv(rect.X, sizeMul.Width, sizeDiv.Width), MulDiv(rect.Y, sizeMul.Height, sizeDiv.Height), MulDiv(rect.Width, sizeMul.Width, sizeDiv.Width), MulDiv(rect.Height, sizeMul.Height, sizeDiv.Height));
		}
		[System.Diagnostics.DebuggerStepThrough]
		public static void Inflate(ref Size size, int value)
		{
			size.Width += value;
			size.Height += value;
		}
		[System.Diagnostics.DebuggerStepThrough]
		public static bool IsSize(Size size)
		{
			return size.Width > 0 && size.Height > 0;
		}
		[System.Diagnostics.DebuggerStepThrough]
		public static bool IsSize(Rectangle rect)
		{
			return rect.Width > 0 && rect.Height > 0;
		}
		[System.Diagnostics.DebuggerStepThrough]
		public static Rectangle Rect(Bitmap bitmap)
		{
			if (bitmap == null) return Rectangle.Empty;
			return new Rectangle(Point.Empty, bitmap.Size);
		}
		[System.Diagnostics.DebuggerStepThrough]
		public static bool IsPortrait(Size size)
		{
			return size.Height > size.Width;
		}
		[System.Diagnostics.DebuggerStepThrough]
		public static int Min(Size size)
		{
			return Math.Min(size.Width, size.Height);
		}
		[System.Diagnostics.DebuggerStepThrough]
		public static Size MinProportion(Size size1, Size size2)
		{
			// Returns the size with the smaller width/height ratio; on a tie it returns size1.
			if (Proportion(size1) > Proportion(size2))
				return size2;
			return size1;
		}
		[System.Diagnostics.DebuggerStepThrough]
		public static double Proportion(Size size)
		{
			return (double)size.Width / size.Height;
		}
		[System.Diagnostics.DebuggerStepThrough]
		public static double FitRate(Size window, Size content)
		{
			// The smaller of the two scale ratios makes content fit inside window on both axes.
			var rateW = (double)window.Width / content.Width;
			var rateH = (double)window.Height / content.Height;
			return Math.Min(rateW, rateH);
		}
		public static void FitSize(ref int wa, ref int wb, int sa, int sb, out int diff)
		{
			// wa and wb are the window's kept and other sides, and sa and sb are the matching
			// source sides. It first keeps wa and shrinks wb to the length Util.MulDivRound gives.
			// If that length exceeds wb, it keeps wb and shrinks wa instead. diff receives how
			// much the shrunk side lost.
			var fb = Util.MulDivRound(wa, sb, sa);
			if (fb <= wb)
			{
				diff = wb - fb;
				wb = fb;
			}
			else
			{
				var fa = Util.MulDivRound(wb, sa, sb);
				// Capping fa at wa keeps diff non-negative, and wa never grows.
				if (fa > wa) fa = wa;
				diff = (wa - fa);
				wa = fa;
			}
		}
		public static Size FitSize(Size window, Size src, int threshold)
		{
			// A source with zero width or height yields an empty size, which also avoids division
			// by zero.
			if (src.Width == 0 || src.Height == 0) return new Size(0, 0);
			var ww = window.Width;
			var wh = window.Height;
			int diff;
			// The window's longer side is passed first, so it is the side kept whole when the
			// source fits along it.
			if (ww > wh)
				FitSize(ref ww, ref wh, src.Width, src.Height, out diff);
			else
				FitSize(ref wh, ref ww, src.Height, src.Width, out diff);
			// When the shrunk side lost no more than threshold pixels, the whole window is
			// returned, so near-matches fill it exactly.
			if (diff <= threshold) return window;
			return new Size(ww, wh);
		}
		public static Size FullSize(Size window, Size src, int threshold)
		{
			var ret = new Size(0, 0);
			if (src.Width == 0 || src.Height == 0) return ret;
			ret.Width = window.Width;
			// Fills the window rather than fitting inside it. It first matches the width and
			// scales the height; if that height falls short, it matches the height and scales the
			// width. For example, window 800x600 with src 400x400 gives 800x800 and diff 200.
			ret.Height = ret.Width * src.Height / src.Width;
			int diff;
			if (ret.Height >= window.Height)
			{
				diff = ret.Height - window.Height;
			}
			else
			{
				ret.Height = window.Height;
				ret.Width = ret.Height * src.Width / src.Height;
				diff = ret.Width - window.Width;
			}
			// When the overflow is within threshold, the window size itself is returned.
			if (diff <= threshold) return window;
			return ret;
		}
		public static Point CenteringX(Rectangle rect, Rectangle src)
		{
			// Centers horizontally only and keeps src's own Y.
			return new Point(rect.X + (rect.Width - src.Width) / 2, src.Y);
		}
		public static Point Centering(Rectangle rect, Size src)
		{
			return new Point(rect.X + (rect.Width - src.Width) / 2, rect.Y + (rect.Height - src.Height) / 2);
		}
		public static Point CenteringBounds(Rectangle rect, Size src, Rectangle screen)
		{
			// Centers src in rect, then pulls it back inside screen horizontally; vertical
			// overflow is left as is.
			var rc = CenteringRect(rect, src);
			Bound(ref rc, screen);
			return rc.Location;
		}
		public static Rectangle CenteringRect(Rectangle rect, Size src)
		{
			return new Rectangle(Centering(rect, src), src);
		}
		public static Rectangle CenterRect(Rectangle rectWindow, Size src, int threshold)
		{
			// Fits src into the window, snapping to the full window within threshold, and then
			// centers the result on both axes.
			var sz = FitSize(rectWindow.Size, src, threshold);
			return new Rectangle(rectWindow.X + (rectWindow.Width - sz.Width) / 2, rectWindow.Y + (rectWindow.Height - sz.Height) / 2, sz.Width, sz.Height);
		}
		public static Rectangle AlignRect(StringAlignment align, Rectangle rectWindow, Size src, int threshold)
		{
			var sz = FitSize(rectWindow.Size, src, threshold);
			// Horizontal placement follows align, while vertical placement is always centered; any
			// value outside the enum behaves like Center.
			switch (align)
			{
				case StringAlignment.Near:
					return new Rectangle(rectWindow.X, rectWindow.Y + (rectWindow.Height - sz.Height) / 2, sz.Width, sz.Height);
				case StringAlignment.Far:
					return new Rectangle(rectWindow.X + rectWindow.Width - sz.Width, rectWindow.Y + (rectWindow.Height - sz.Height) / 2, sz.Width, sz.Height);
				case StringAlignment.Center:
					return new Rectangle(rectWindow.X + (rectWindow.Width - sz.Width) / 2, rectWindow.Y + (rectWindow.Height - sz.Height) / 2, sz.Width, sz.Height);
				default:
					return new Rectangle(rectWindow.X + (rectWindow.Width - sz.Width) / 2, rectWindow.Y + (rectWindow.Height - sz.Height) / 2, sz.Width, sz.Height);
			}
		}
		// 矩形がウィンドウからはみ出しているなら、ウィンドウ内に移動した矩形を返す。
		public static Rectangle ForceInside(Rectangle src, Rectangle window)
		{
			// Shrinks src to the window first, then pushes it in from the left and top, and
			// finally back from the right and bottom. The result always lies inside window, with a
			// size no larger than the window's.
			if (src.Width > window.Width) src.Width = window.Width;
			if (src.Height > window.Height) src.Height = window.Height;
			if (src.X < window.X) src.X = window.X;
			if (src.Y < window.Y) src.Y = window.Y;
			if (src.Right > window.Right) src.X -= src.Right - window.Right;
			if (src.Bottom > window.Bottom) src.Y -= src.Bottom - window.Bottom;
			return src;
		}
		// 矩形が点からどのくらい離れているか
		[System.Diagnostics.DebuggerStepThrough]
		public static int Distance(int left, int width, int x)
		{
			// Returns the gap along one axis from x to the span [left, left+width), or 0 when x is
			// inside. A negative width is read as a span running leftward from left. Example:
			// left=10, width=5, x=17 gives 17-15+1=3.
			if (width >= 0)
			{
				if (x < left) return left - x;
				if (x >= left + width) return x - (left + width) + 1;
				return 0;
			}
			else
			{
				if (x <= left + width) return left + width - x + 1;
				if (x > left) return x - left;
				return 0;
			}
		}
		[System.Diagnostics.DebuggerStepThrough]
		public static int DistanceX(Rectangle rect, Point pt)
		{
			return Distance(rect.X, rect.Width, pt.X);
		}
		[System.Diagnostics.DebuggerStepThrough]
		public static int DistanceY(Rectangle rect, Point pt)
		{
			return Distance(rect.Y, rect.Height, pt.Y);
		}
		[System.Diagnostics.DebuggerStepThrough]
		public static void Distance(out int x, out int y, Rectangle rect, Point pt)
		{
			x = DistanceX(rect, pt);
			y = DistanceY(rect, pt);
		}
		[System.Diagnostics.DebuggerStepThrough]
		public static double DistanceSq(Rectangle rect, Point pt)
		{
			int x, y;
			Distance(out x, out y, rect, pt);
			// Squares in int arithmetic and widens to double only for the return value.
			return x * x + y * y;
		}
		public static int CalcPos(int winPos, int winSize, int srcSize, StringAlignment align)
		{
			switch (align)
			{
				case StringAlignment.Near: return winPos;
				case StringAlignment.Center: return winPos + (winSize - srcSize) / 2;
				// Far puts src against the right edge one pixel further in:
				// winPos+winSize-srcSize-1.
				case StringAlignment.Far: return winPos + winSize - srcSize - 1;
				default: return winPos;
			}
		}
	}
}
