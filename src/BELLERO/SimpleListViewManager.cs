/*
 * Keeps a List<T> and a ListView in step, with optional delete, up and down buttons. Each edit
 * changes data first; UpdateCtrl then rebuilds every ListViewItem from data and refreshes which
 * buttons are enabled. Selected view indices are used as data indices, so both must keep the same
 * length and order, which SameCount checks.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace BELLERO
{
public class SimpleListViewManager<T> where T : ISimpleListViewItemData
{
	private List<T> data;
	private ListView view;
	private Button deleteButton;
	private Button upButton;
	private Button downButton;

	public List<T> Data
	{
		get { return data; }
		set { data = value; }
	}

	/// <summary>
	/// Each assignment adds another selection handler; the button setters below also add a Click
	/// handler on every assignment.
	/// </summary>
	public ListView View
	{
		get { return view; }
		set
		{
			view = value;
			view.ItemSelectionChanged += new ListViewItemSelectionChangedEventHandler(view_ItemSelectionChanged);
		}
	}

	public bool SameCount
	{
		get { return view.Items.Count == data.Count; }
	}

	public Button DeleteButton
	{
		get { return deleteButton; }
		set
		{
			deleteButton = value;
			if (deleteButton != null)
			{
				deleteButton.Click += new EventHandler(Delete_Click);
			}
		}
	}

	public Button UpButton
	{
		get { return upButton; }
		set
		{
			upButton = value;
			if (upButton != null)
			{
				upButton.Click += new EventHandler(Up_Click);
			}
		}
	}

	public Button DownButton
	{
		get { return downButton; }
		set
		{
			downButton = value;
			if (downButton != null)
			{
				downButton.Click += new EventHandler(Down_Click);
			}
		}
	}

	/// <summary>
	/// Removes from the last selected index down, so each removal leaves the indices still to come
	/// unshifted. The rebuild then clears the selection.
	/// </summary>
	public void DeleteSelectedItems()
	{
		ListView.SelectedIndexCollection items = view.SelectedIndices;
		for (int i = items.Count - 1; i >= 0; --i)
		{
			data.RemoveAt(items[i]);
		}
		UpdateCtrl();
	}

	/// <summary>
	/// The selected block is lifted out and reinserted one slot above its first item. With rows 2
	/// and 3 selected, index is 1, so they end up at 1 and 2 and are selected again.
	/// </summary>
	public void MoveUpSelectedItems()
	{
		ListView.SelectedIndexCollection items = view.SelectedIndices;
		int n = items.Count;
		if (n <= 0)
		{
			return;
		}
		int index = items[0] - 1;
		if (index < 0)
		{
			return;
		}
		List<T> temp = new List<T>();
		for (int i = n - 1; i >= 0; i--)
		{
			temp.Insert(0, data[items[i]]);
			data.RemoveAt(items[i]);
		}
		data.InsertRange(index, temp);
		UpdateCtrl();
		for (int i = 0; i < n; ++i)
		{
			view.Items[index + i].Selected = true;
		}
	}

	public void MoveDownSelectedItems()
	{
		ListView.SelectedIndexCollection items = view.SelectedIndices;
		int n = items.Count;
		if (n <= 0)
		{
			return;
		}
		// The insert position is counted after the n rows are removed. With rows 2 and 3 selected,
		// index = 3 + 2 - 2 = 3, so they land at 3 and 4, one slot lower.
		int index = items[n - 1] + 2 - n;
		if (index < 0)
		{
			return;
		}
		List<T> temp = new List<T>();
		for (int i = n - 1; i >= 0; i--)
		{
			temp.Insert(0, data[items[i]]);
			data.RemoveAt(items[i]);
		}
		data.InsertRange(index, temp);
		UpdateCtrl();
		for (int i = 0; i < n; ++i)
		{
			view.Items[index + i].Selected = true;
		}
	}

	/// <summary>
	/// Delete needs any selection. Up and Down need a contiguous selection that does not already
	/// touch the top or bottom row.
	/// </summary>
	public void UpdateCtrlEnabled()
	{
		ListView.SelectedIndexCollection sel = view.SelectedIndices;
		bool su = sel.Count > 0;
		bool sc = ListViewUtil.IsSuccessiveSelection(sel);
		bool tp = !ListViewUtil.IsTopSelected(view);
		bool bt = !ListViewUtil.IsBottomSelected(view);
		if (deleteButton != null)
		{
			deleteButton.Enabled = su;
		}
		if (upButton != null)
		{
			upButton.Enabled = sc && tp;
		}
		if (downButton != null)
		{
			downButton.Enabled = sc && bt;
		}
	}

	/// <summary>
	/// All items are built first and then swap out the whole list in one AddRange.
	/// </summary>
	public void UpdateCtrl()
	{
		int n = data.Count;
		ListViewItem[] items = new ListViewItem[n];
		for (int i = 0; i < n; i++)
		{
			items[i] = data[i].CreateListViewItem();
		}
		view.Items.Clear();
		view.Items.AddRange(items);
		UpdateCtrlEnabled();
	}

	protected void view_ItemSelectionChanged(
		object sender, ListViewItemSelectionChangedEventArgs e)
	{
		UpdateCtrlEnabled();
	}

	protected void Delete_Click(object sender, EventArgs e)
	{
		DeleteSelectedItems();
	}

	protected void Up_Click(object sender, EventArgs e)
	{
		MoveUpSelectedItems();
	}

	protected void Down_Click(object sender, EventArgs e)
	{
		MoveDownSelectedItems();
	}
}

}
