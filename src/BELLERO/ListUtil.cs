using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace BELLERO
{
	public static class ListUtil
	{
		/// <summary>
		/// Truncate a List's size
		/// </summary>
		/// <param name="list"></param>
		/// <param name="count"></param>
		public static void Truncate<T>(List<T> list, int count)
		{
			// A count at or above the current size leaves the list untouched.
			if (list.Count > count)
			{
				list.RemoveRange(count, list.Count - count);
			}
		}

		/// <summary>
		/// Adjust a target List size to a template List size.
		/// If the target is large, it would be truncated.
		/// If the target is small, paddings are placed.
		/// </summary>
		/// <param name="target">target list</param>
		/// <param name="template">template list</param>
		public static void AdjustSize<T>(List<T> target, List<T> template)
		{
			if (target.Count > template.Count)
			{
				Truncate(target, template.Count);
				return;
			}

			Pad(target, template);
		}

		/// <summary>
		/// Pad a target List size to a template List size.
		/// </summary>
		/// <param name="target">target list</param>
		/// <param name="template">template list</param>
		public static void Pad<T>(List<T> target, List<T> template)
		{
			for (int i = target.Count; i < template.Count; i++)
			{
				// The padding is copied from the template's own tail, so the target ends as its
				// prefix followed by the template's items.
				target.Add(template[i]);
			}
		}

		/// <summary>
		/// Check whether the list is sorted or not.
		/// </summary>
		/// <param name="list">the list</param>
		/// <param name="comp">comparer</param>
		/// <returns>true if sorted</returns>
		public static bool Sorted<T>(List<T> list, IComparer<T> comp)
		{
			int len = list.Count;
			if (len <= 1)
			{
				return true;
			}
			for (int i = 0; i < len - 1; i++)
			{
				// Equal neighbours still count as sorted; only a strict descent fails.
				if (comp.Compare(list[i], list[i + 1]) > 0)
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Returns null for an empty list, which cannot be told apart from a stored null.
		/// </summary>
		public static T First<T>(List<T> list) where T : class
		{
			if (list.Count == 0)
			{
				return null;
			}
			return list[0];
		}

		public static T Last<T>(List<T> list) where T : class
		{
			if (list.Count == 0)
			{
				return null;
			}
			return list[list.Count - 1];
		}
	}
}
