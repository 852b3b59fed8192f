/*
 * Returns an image whose opacity is scaled by a color matrix. Only the alpha channel changes; an
 * alpha of 1 or more skips the drawing.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace BELLERO
{
	class ImageUtil
	{
		public static Image Alpha(Image src, float alpha)
		{
			if (alpha >= 1.0f)
			{
				// The same source instance comes back, not a new bitmap, so the caller can't
				// dispose the result independently.
				return src;
			}

			Bitmap work = new Bitmap(src.Width, src.Height);
			using (Graphics g = Graphics.FromImage(work))
			{
				ColorMatrix mx = new ColorMatrix();
				mx.Matrix00 = mx.Matrix11 = mx.Matrix22 = mx.Matrix44 = 1.0f;
				// Matrix33 multiplies each pixel's alpha, so 0.25 makes an opaque pixel 25%
				// opaque, while the identity diagonal keeps RGB unchanged.
				mx.Matrix33 = alpha;
				ImageAttributes ia = new ImageAttributes();
				ia.SetColorMatrix(mx);
				g.DrawImage(src,
					new Rectangle(0, 0, src.Width, src.Height),
					0, 0, src.Width, src.Height,
					GraphicsUnit.Pixel,
					ia);
				ia.Dispose();
			}
			return work;
		}
	}
}
