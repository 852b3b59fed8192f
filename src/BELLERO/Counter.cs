/*
 * Counter with no lower bound: Decrement can take it below zero, and IsCount is true only for a
 * positive count.
 */
using System.Diagnostics.Contracts;

namespace BELLERO
{
    /// <summary>
    /// Counter
    /// </summary>
    public class Counter : ICounter
    {
        protected int count = 0;
        public int Count { get { return count; } }
        public bool IsCount { get { return (count > 0); } }
        public void Increment()
        {
            ++count;
        }
        public void Decrement()
        {
            --count;
        }
    }
}
