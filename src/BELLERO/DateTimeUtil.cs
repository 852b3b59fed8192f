using System;
using System.Diagnostics.Contracts;

namespace BELLERO
{
    public static class DateTimeUtil
    {
        // Summary:
        //     Returns the earlier of two System.DateTime instances.
        //
        // Parameters:
        //   x: The first System.DateTime to compare.
        //
        //   y: The second System.DateTime to compare
        //
        // Returns:
        //     Parameter x or y, whichever is earlier.
        public static DateTime Min(DateTime x, DateTime y)
        {
            // Equal values return x. DateTime comparison uses ticks only, so Kind is ignored.
            if (x > y)
                return y;
            return x;
        }
    }
}
