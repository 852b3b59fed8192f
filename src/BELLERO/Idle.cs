/*
 * Records the tick of the last activity and reports idle once a set number of ticks has passed
 * since then, using clock values the caller supplies.
 */
using System.Drawing;

namespace BELLERO {
	public class Idle {
		private int ticksIdle;
		private long tickPrev;
		private Point ptPrev;

		public Idle(int ticksIdle) {
			this.ticksIdle = ticksIdle;
			this.tickPrev = 0;
		}

		public int TicksIdle {
			get {
				return this.ticksIdle;
			}
			set {
				this.ticksIdle = value;
			}
		}

		public void Do(long tick) {
			this.tickPrev = tick;
		}

		public void Do(long tick, Point pt) {
			// A position report counts as activity only when the point has moved.
			if (ptPrev == pt) {
				return;
			}
			ptPrev = pt;
			Do(tick);
		}

		public bool IsIdle(long tick) {
			// With ticksIdle 500 and activity at 1000, IsIdle(1499) is false and IsIdle(1500) is
			// true.
			return (int)(tick - this.tickPrev) >= this.ticksIdle;
		}
	}
}
