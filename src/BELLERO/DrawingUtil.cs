/*
 * Small static helpers for System.Drawing values: negating a point, rounding a floating size up to
 * whole pixels, and building lists of neighbour offsets. The offset lists grow by nesting, and
 * each larger set calls the smaller one and appends to it. As a result, the first entries of every
 * list are the same, and a caller can rely on index order across them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace BELLERO
{
    /// <summary>
    /// System.Drawing の便利メソッド。
    /// </summary>
    public class DrawingUtil
    {
        /// <summary>
        /// 座標を反転。
        /// </summary>
        /// <param name="pt">座標</param>
        /// <returns>座標</returns>
        public static Point Negate(Point pt)
        {
            // Each coordinate is negated on its own, so (3, -5) becomes (-3, 5).
            return new Point(-pt.X, -pt.Y);
        }

        /// <param name="size">サイズ</param>
        /// <returns>Ceiling(サイズ)</returns>
        public static Size Ceiling(SizeF size)
        {
            // Each side is rounded up before the cast, so 10.2 x 3.0 becomes 11 x 3, and a value
            // that is already whole stays unchanged.
            return new Size((int)Math.Ceiling(size.Width),
                            (int)Math.Ceiling(size.Height));
        }

        /// <returns>方向に１移動する offset。斜め無し</returns>
        public static List<SizeF> GetNeighborOffsets1A()
        {
            // Four axis-aligned unit steps in the order left, +Y, right, -Y; a new list is built
            // on each call, so callers may change it freely.
            return new List<SizeF>()
            {
                new SizeF(-1.0f,  0.0f),    // 0
                new SizeF( 0.0f,  1.0f),    // 1
                new SizeF( 1.0f,  0.0f),    // 2
                new SizeF( 0.0f, -1.0f),    // 3
            };
        }

        /// <returns>方向に１移動する offset。斜め有り</returns>
        public static List<SizeF> GetNeighborOffsets1B()
        {
            // Starts from the four axis steps so indices 0 to 3 keep their meaning, then appends
            // the four diagonals at indices 4 to 7.
            List<SizeF> offs = GetNeighborOffsets1A();
            offs.AddRange(new List<SizeF>()
            {
                new SizeF(-1.0f, -1.0f),    // 0 斜め
                new SizeF(-1.0f, 1.0f),     // 1 斜め
                new SizeF(1.0f, 1.0f),      // 2 斜め
                new SizeF(1.0f, -1.0f),     // 3 斜め
            });
            return offs;
        }

        /// <returns>方向に２移動する offset。斜め無し</returns>
        public static List<SizeF> GetNeighborOffsets2A()
        {
            // Builds on the eight-entry set from GetNeighborOffsets1B, so the result holds 12
            // offsets: the 8 unit neighbours at 0 to 7 and the four axis steps of length 2 at 8 to
            // 11.
            List<SizeF> offs = GetNeighborOffsets1B();
            offs.AddRange(new List<SizeF>()
            {
                new SizeF(-2.0f,  0.0f),    // 0
                new SizeF( 0.0f,  2.0f),    // 1
                new SizeF( 2.0f,  0.0f),    // 2
                new SizeF( 0.0f, -2.0f),    // 3
            });
            return offs;
        }

        /// <returns>方向に２移動する offset。斜め有り</returns>
        public static List<SizeF> GetNeighborOffsets2B()
        {
            // Adds the four diagonal steps of length 2 at indices 12 to 15, for 16 offsets in
            // total.
            List<SizeF> offs = GetNeighborOffsets2A();
            offs.AddRange(new List<SizeF>()
            {
                new SizeF(-2.0f, -2.0f),    // 0
                new SizeF(-2.0f, 2.0f),     // 1
                new SizeF(2.0f, 2.0f),      // 2
                new SizeF(2.0f, -2.0f),     // 3
            });
            return offs;
        }
    }
}
