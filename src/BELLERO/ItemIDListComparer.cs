/*
 * Two IComparer adapters that order ItemIDList values through a ShellFolder's CompareIDs, for use
 * in sorts. In both, a null sorts before any non-null item, and two nulls are equal. The first
 * passes whole pointers. The second passes only each list's last ID, so its items must be direct
 * children of its folder. They own the folder differently: the first disposes it only when
 * constructed with dispose set, while the second always disposes it.
 */
using System;
using System.Collections.Generic;

namespace BELLERO
{
	public class ItemIDListComparer : IComparer<ItemIDList>, IDisposable
	{
		private bool dispose;
		private ShellFolder shellFolder;

		public ItemIDListComparer(ShellFolder shellFolder, bool dispose)
		{
			this.shellFolder = shellFolder;
			this.dispose = dispose;
		}

		public void Dispose()
		{
			if (dispose && shellFolder != null)
			{
				shellFolder.Dispose();
			}
		}

		public int Compare(ItemIDList idl1, ItemIDList idl2)
		{
			// Compare by folder type order
			if (idl1 == null)
			{
				if (idl2 != null)
				{
					return -1;
				}
				return 0;
			}

			if (idl2 == null)
			{
				return 1;
			}

			// Pinning brackets the use of Ptr, and the finally block keeps the count balanced even
			// if CompareIDs throws.
			idl1.Pin();
			idl2.Pin();

			try
			{
				return shellFolder.CompareIDs(idl1.Ptr, idl2.Ptr);
			}
			finally
			{
				idl1.Unpin();
				idl2.Unpin();
			}
		}
	}

	public class ItemIDListComparerSameFolder : IComparer<ItemIDList>, IDisposable
	{
		private ShellFolder shellFolder;

		public ItemIDListComparerSameFolder(ShellFolder shellFolder)
		{
			this.shellFolder = shellFolder;
		}

		public void Dispose()
		{
			// The folder is disposed unconditionally, so the caller hands over ownership when
			// constructing this comparer.
			shellFolder.Dispose();
		}

		public int Compare(ItemIDList idl1, ItemIDList idl2)
		{
			// Compare by folder type order.
			if (idl1 == null)
			{
				if (idl2 != null)
				{
					return -1;
				}
				return 0;
			}

			if (idl2 == null)
			{
				return 1;
			}

			idl1.Pin();
			idl2.Pin();

			try
			{
				// Compare by name order
				return shellFolder.CompareIDs(ItemIDList.FindLastID(idl1.Ptr), ItemIDList.FindLastID(idl2.Ptr));
			}
			finally
			{
				idl1.Unpin();
				idl2.Unpin();
			}
		}
	}
}
