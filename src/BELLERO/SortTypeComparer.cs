/*
 * Base for IComparer implementations whose direction comes from a WinForms SortOrder field.
 * Subclasses supply CompareImpl, and Compare negates its result only for Descending.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace BELLERO
{
	public abstract class SortTypeComparer<T> : IComparer<T>
	{
		public SortOrder SortOrder;

		public virtual bool IsSort { get { return SortOrder != SortOrder.None; } }
		public virtual void Clear() { SortOrder = SortOrder.None; }
		public int Compare(T x, T y)
		{
			var r = CompareImpl(x, y);
			if (SortOrder == SortOrder.Descending) return -r;
			return r;
		}

		protected abstract int CompareImpl(T x, T y);
	}
}
