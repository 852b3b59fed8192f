/*
 * Small integer and double helpers.
 */
using System;

namespace BELLERO
{
	public class MathUtil
	{
		public static int Pow(int x, int y)
		{
			if (y < 0)
			{
				// Negative exponents go through Math.Pow and are truncated, so Pow(2,-1) gives 0.
				return (int)Math.Pow(x, y);
			}

			int result = 1;
			for (; y > 0; y--)
			{
				result = result * x;
			}
			return result;
		}

		public static int Linear(int x0, int x1, double rate)
		{
			return (int)((1 - rate) * x0 + rate * x1);
		}

		public static int Ceil(int x, int y)
		{
			// Ceiling of x/y for positive values: Ceil(7,3) = (7+2)/3 = 3.
			return (x + y - 1) / y;
		}

		public static double Sigmoid(double x)
		{
			// Maps the range 0 to 1 onto a steep S curve centered at 0.5, so x=0.5 gives 0.5.
			return 1.0 / (1.0 + Math.Exp(-(x * 12.0 - 6.0)));
		}

		public static ushort Max(ushort x, ushort y, ushort z)
		{
			return Math.Max(Math.Max(x, y), z);
		}
	}
}
