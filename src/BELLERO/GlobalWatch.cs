/*
 * A shared stopwatch that starts on first use of the class. ElapsedTicks counts in
 * Stopwatch.Frequency units, not TimeSpan ticks.
 */
using System.Diagnostics;

namespace BELLERO {
	public class GlobalWatch {
		public static Stopwatch watch = Stopwatch.StartNew();
		public static long ElapsedMs() { return watch.ElapsedMilliseconds; }
		public static long ElapsedTicks() { return watch.ElapsedTicks; }
	}
}
