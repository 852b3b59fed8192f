using System;

namespace BELLERO
{
	public static class Util
	{
		/// <summary>
		/// 値を代入し、変化したら true。
		/// </summary>
		public static bool CompareSet<T>(ref T dst, T src)
		{
			if (Equals(dst, src))
			{
				return false;
			}
			dst = src;
			return true;
		}

		/// <summary>
		/// 古い値を破棄してから代入する。
		/// </summary>
		public static void DisposeSet<T>(ref T dst, T src) where T : IDisposable
		{
			if (dst != null && !ReferenceEquals(dst, src))
			{
				dst.Dispose();
			}
			dst = src;
		}

		/// <summary>
		/// a * b / c を四捨五入する。
		/// </summary>
		public static int MulDivRound(int a, int b, int c)
		{
			return (int)Math.Round((double)a * b / c, MidpointRounding.AwayFromZero);
		}
	}
}
