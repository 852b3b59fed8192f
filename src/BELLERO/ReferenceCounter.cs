/*
 * Increments a counter on construction and decrements it on Dispose, so a using block holds one
 * count for its scope.
 */
using System;

namespace BELLERO
{
	////////////////////////////////////////////////////////////////

	public class ReferenceCounter : IDisposable
	{
		////////////////

		protected ICounter counter;

		////////////////

		public ReferenceCounter(ICounter counter)
		{
			this.counter = counter;
			this.counter.Increment();
		}

		public void Dispose()
		{
			counter.Decrement();
		}
	}
}
