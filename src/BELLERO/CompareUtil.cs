/*
 * Three-way comparisons returning 1, -1 or 0; int and byte arguments widen to the long overload.
 */
using System.Diagnostics.Contracts;

namespace BELLERO
{
    public static class CompareUtil
    {
        public static int Compare(long a, long b)
        {
            if (a > b)
                return 1;
            if (a < b)
                return -1;
            return 0;
        }

        /// <summary>
        /// If either value is NaN, both tests fail and the result is 0.
        /// </summary>
        public static int Compare(double a, double b)
        {
            if (a > b)
                return 1;
            if (a < b)
                return -1;
            return 0;
        }
    }
}
