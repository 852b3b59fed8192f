/*
 * Helpers for WinForms ToolStrip menus. They find the top of a nested menu chain, close it, check
 * whether a drop-down is open, build radio-style items, and insert or wire up items.
 * TopLevelDropDown climbs OwnerItem links through menu items. TopLevelMenu alternates between an
 * item's Owner strip and a drop-down's OwnerItem until it reaches a strip with no owner item. The
 * AvoidAutoHide overloads fan out from a MenuStrip to each top item's drop-down and report true as
 * soon as one is visible.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace BELLERO
{
	public class MenuUtil
	{
		public static ToolStripDropDown TopLevelDropDown(ToolStripMenuItem item)
		{
			// Recursion stops at the first ancestor that isn't a menu item with a drop-down, such
			// as an item sitting directly on a MenuStrip, and returns that item's own drop-down.
			ToolStripMenuItem parentItem = item.OwnerItem as ToolStripMenuItem;
			if (parentItem == null || parentItem.DropDown == null)
			{
				return item.DropDown;
			}
			return TopLevelDropDown(parentItem);
		}

		/// <summary>
		/// Closes the toplevel menu.
		/// </summary>
		public static void Close(ToolStripMenuItem item)
		{
			ToolStripDropDown wrapper = TopLevelDropDown(item);
			if (wrapper != null)
			{
				wrapper.Close();
			}
		}

		public static ToolStrip TopLevelMenu(ToolStrip item)
		{
			ToolStripDropDown drop = item as ToolStripDropDown;
			if (drop != null && drop.OwnerItem != null)
			{
				return TopLevelMenu(drop.OwnerItem);
			}
			return item;
		}

		public static ToolStrip TopLevelMenu(ToolStripItem item)
		{
			if (item.Owner != null)
			{
				return TopLevelMenu(item.Owner);
			}
			else if (item.OwnerItem != null)
			{
				return TopLevelMenu(item.OwnerItem);
			}
			// An item with neither an owner strip nor an owner item is detached, so there is no
			// top menu to return.
			return null;
		}

		/// <summary>
		/// Checks whether a MenuStrip or some sub-menu items are visible.
		/// </summary>
		/// <param name="menu"></param>
		/// <returns></returns>
		public static bool AvoidAutoHide(MenuStrip menu)
		{
			if (menu == null)
			{
				return false;
			}

			for (int i = 0; i < menu.Items.Count; i++)
			{
				ToolStripMenuItem item = menu.Items[i] as ToolStripMenuItem;
				if (item != null && AvoidAutoHide(item))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Checks whether a ToolStripDropDownItem or some sub-menu items are visible.
		/// </summary>
		/// <param name="menu"></param>
		/// <returns></returns>
		public static bool AvoidAutoHide(ToolStripDropDownItem menu)
		{
			if (menu == null)
			{
				return false;
			}

			return AvoidAutoHide(menu.DropDown);
		}

		/// <summary>
		/// Checks whether a ToolStripDropDown is visible.
		/// </summary>
		/// <param name="menu"></param>
		/// <returns></returns>
		public static bool AvoidAutoHide(ToolStripDropDown menu)
		{
			if (menu == null)
			{
				return false;
			}

			return menu.Visible;
		}

		public static ToolStripRadioButtonMenuItem[] CreateToolStripRadioButtonMenuItems(
			int w, int h, string[] texts)
		{
			int length = texts.Length;
			ToolStripRadioButtonMenuItem[] items = new ToolStripRadioButtonMenuItem[length];

			for (int i = 0; i < length; i++)
			{
				items[i] = new ToolStripRadioButtonMenuItem();
				items[i].CheckOnClick = false;
				items[i].Size = new System.Drawing.Size(w, h);
				items[i].Text = texts[i];
				// Tag holds the item's position in texts, so click handlers can read the chosen
				// index from it.
				items[i].Tag = i;
			}

			return items;
		}

		public static ToolStripItem[] CreateRadioButtonMenuItemsEx(
			int w, int h, string[] texts)
		{
			int length = texts.Length;
			ToolStripItem[] items = new ToolStripItem[length];

			int index = 0;
			for (int i = 0; i < length; i++)
			{
				// Null or empty text makes a separator, which fills a slot in the array but
				// doesn't use an index. Texts {"A", "", "B"} give A tag 0 and B tag 1.
				if (string.IsNullOrEmpty(texts[i]))
				{
					ToolStripSeparator sep = new ToolStripSeparator();
					items[i] = sep;
				}
				else
				{
					ToolStripRadioButtonMenuItem item = new ToolStripRadioButtonMenuItem();
					item.CheckOnClick = false;
					item.Size = new System.Drawing.Size(w, h);
					item.Text = texts[i];
					item.Tag = index;
					index++;
					items[i] = item;
				}
			}

			return items;
		}

		/// <summary>
		/// Inserts menu items.
		/// </summary>
		/// <param name="menu"></param>
		/// <param name="itemAfter">Insert point. Can be null.</param>
		/// <param name="items"></param>
		public static void InsertMenuItems(ToolStripDropDown menu, ToolStripItem itemAfter, IEnumerable<ToolStripItem> items)
		{
			int index;
			if (itemAfter == null)
			{
				index = menu.Items.Count;
			}
			else
			{
				// The new items are inserted at itemAfter's position, so they land before it. If
				// itemAfter isn't in the menu, IndexOf gives -1 and Insert throws.
				index = menu.Items.IndexOf(itemAfter);
			}

			foreach (ToolStripItem item in items)
			{
				// Incrementing index keeps the inserted items in enumeration order.
				menu.Items.Insert(index++, item);
			}
		}

		public static void MenuItems_Click(IEnumerable<ToolStripItem> items, EventHandler handler)
		{
			foreach (ToolStripItem item in items)
			{
				item.Click += handler;
			}
		}

		public static void MenuItems_Check(IList<ToolStripRadioButtonMenuItem> items, int index)
		{
			// Sets Checked on the item at index. An out-of-range index does nothing.
			if (index >= 0 && index < items.Count)
			{
				items[index].Checked = true;
			}
		}

		/// <summary>
		/// Activates or deactivates keyboard handling for the menu system.
		/// This function was intented to fix a shortcut key problem.
		/// </summary>
		public static void SetKeyboardActive(MenuStrip menu, bool active)
		{
			// KeyboardActive isn't public on MenuStrip, so it is set through reflection on the
			// instance.
			typeof(MenuStrip).GetProperty("KeyboardActive",
				BindingFlags.Instance | BindingFlags.NonPublic).SetValue(
				menu, active, null);
		}
	}
}
