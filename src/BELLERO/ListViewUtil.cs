/*
 * Helpers that inspect a ListView's selection and copy column widths between the view and a list
 * of ints.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace BELLERO
{
	public static class ListViewUtil
	{
		public static bool IsTopSelected(ListView view)
		{
			ListView.SelectedIndexCollection indices = view.SelectedIndices;
			if (indices.Count <= 0)
			{
				return false;
			}
			// Treats the first entry of SelectedIndices as the topmost selected row.
			return indices[0] == 0;
		}

		public static bool IsBottomSelected(ListView view)
		{
			ListView.SelectedIndexCollection indices = view.SelectedIndices;
			if (indices.Count <= 0)
			{
				return false;
			}
			return indices[indices.Count - 1] == view.Items.Count - 1;
		}

		public static bool IsSuccessiveSelection(ListView view)
		{
			return IsSuccessiveSelection(view.SelectedIndices);
		}

		public static bool IsSuccessiveSelection(ListView.SelectedIndexCollection indices)
		{
			if (indices.Count == 0)
			{
				return false;
			}

			int first = indices[0];
			for (int i = 1; i < indices.Count; i++)
			{
				// Entry i must equal first+i. Indices 3,4,5 pass, while 3,5 fails at i=1.
				if (indices[i] != first + i)
				{
					return false;
				}
			}
			return true;
		}

		public static void ApplyColumnWidthes(ListView view, List<int> setting)
		{
			// Extra settings or extra columns are ignored, so widths saved for a different column
			// count apply only to the overlap.
			int len = Math.Min(setting.Count, view.Columns.Count);
			for (int i = 0; i < len; i++)
			{
				view.Columns[i].Width = setting[i];
			}
		}

		public static void StoreColumnWidthes(ListView view, List<int> setting)
		{
			// The list is cleared first, so it ends with exactly one width per column, in column
			// order.
			setting.Clear();
			for (int i = 0; i < view.Columns.Count; i++)
			{
				setting.Add(view.Columns[i].Width);
			}
		}
	}
}
