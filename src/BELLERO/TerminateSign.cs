/*
 * A volatile flag that one thread sets and another tests. The true, false and ! operators let it
 * stand directly in conditions, and a null reference counts as not set.
 */
namespace BELLERO
{
	public class TerminateSign
	{
		protected volatile bool sign = false;

		[System.Diagnostics.DebuggerStepThrough]
		public void set() { sign = true; }
		[System.Diagnostics.DebuggerStepThrough]
		public void clear() { sign = false; }

		[System.Diagnostics.DebuggerStepThrough]
		public static bool operator true(TerminateSign x) { return x != null && x.sign; }
		[System.Diagnostics.DebuggerStepThrough]
		public static bool operator false(TerminateSign x) { return x == null || !x.sign; }
		[System.Diagnostics.DebuggerStepThrough]
		public static bool operator !(TerminateSign x) { return x == null || !x.sign; }
	}
}
