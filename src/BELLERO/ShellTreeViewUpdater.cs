/*
 * Keeps FileSystemWatchers on the folders a ShellTreeView shows expanded and marks the matching
 * tree nodes invalid when entries beneath them change. Refresh collects the root and expanded node
 * paths, sorts them and drops paths nested inside another. It then merges that list against the
 * sorted watcher list, adding and removing watchers. Watcher events arrive on pool threads and
 * only queue the containing folder into a sorted, duplicate-free list. OnTimer drains the queue
 * when either of two Idle timers reports idle. Every access to the queue and the watchers happens
 * under a lock on updates.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;

namespace BELLERO
{
public class ShellTreeViewUpdater
{
	/// <summary>
	/// Used only in NOTIFY_LOG output.
	/// </summary>
	private string viewName = "";

	private ShellTreeView view = null;

	private List<System.IO.FileSystemWatcher> watchers = null;
	/// <summary>
	/// Sorted folder paths waiting to be processed; it also serves as the lock object for all
	/// shared state.
	/// </summary>
	private List<string> updates = new List<string>();

	/// <summary>
	/// notifyIdle is reset on every event; processIdle is reset only when an event finds the queue
	/// empty, so it counts from the first pending change.
	/// </summary>
	private Idle notifyIdle = new Idle(500);
	private Idle processIdle = new Idle(5000);

	public ShellTreeViewUpdater(ShellTreeView view)
	{
		this.view = view;
		this.watchers = new List<System.IO.FileSystemWatcher>();
	}

	public void Refresh()
	{
		this.viewName = view.Name;
		RefreshImpl();
	}

	public void OnTimer(object sender, EventArgs e)
	{
		long now = GlobalWatch.ElapsedMs();

		// Proceeds when either timer is idle. Both are then reset, even if the queue was empty.
		if (!notifyIdle.IsIdle(now) && !processIdle.IsIdle(now))
		{
			return;
		}

		ProcessUpdates();

		notifyIdle.Do(now);
		processIdle.Do(now);
	}

	// ユーティリティ部

	protected void EnumPathes(List<string> pathes, ShellTreeNode node, bool isRoot)
	{
		// Root nodes are always included; a collapsed non-root node contributes neither itself nor
		// its subtree. Recursion stops at drive and network roots.
		if (!isRoot && !node.IsExpanded)
		{
			return;
		}

		string path = node.GetPath();
		if (!string.IsNullOrEmpty(path))
		{
			pathes.Add(path);
		}

		if (PathUtil.IsDriveRoot(path))
		{
			return;
		}
		else if (PathUtil.IsNetworkRoot(path))
		{
			return;
		}

		foreach (ShellTreeNode i in node.Nodes)
		{
			EnumPathes(pathes, i, false);
		}
	}

	protected void EnumPathes(List<string> pathes, TreeNodeCollection nodes, bool isRoot)
	{
		foreach (ShellTreeNode i in nodes)
		{
			EnumPathes(pathes, i, isRoot);
		}
	}

	/// <summary>
	/// Needs sorted input. An entry is dropped when the previous one is its prefix ending at a
	/// separator: "C:\a" removes "C:\a\b", but "C:\ab" stays because the next character is 'b'.
	/// After a removal the same earlier entry is compared again, so "C:\a\b\c" also goes.
	/// </summary>
	protected void RemoveChildPathes(List<string> pathes)
	{
		for (int i = 1; i < pathes.Count; )
		{
			int a = pathes[i - 1].Length;
			int b = pathes[i].Length;
			if (a < b)
			{
				if (pathes[i - 1][a - 1] == System.IO.Path.DirectorySeparatorChar ||
					pathes[i][a] == System.IO.Path.DirectorySeparatorChar)
				{
					if (pathes[i - 1] == pathes[i].Substring(0, a)) {
						pathes.RemoveAt(i);
						continue;
					}
				}
			}
			i++;
		}
	}

	/// <summary>
	/// Calls to these Conditional methods are compiled out unless the named symbol is defined.
	/// </summary>
	[Conditional("WATCHER_LOG")]
	protected void WatcherPuts(List<System.IO.FileSystemWatcher> watchers, string title)
	{
		Puts(watchers, title);
	}

	protected void Puts(List<System.IO.FileSystemWatcher> watchers, string title)
	{
		Log.Puts(title + " {");
		foreach (System.IO.FileSystemWatcher i in watchers)
		{
			Log.Puts("  " + i.Path);
		}
		Log.Puts("}");
	}

	[Conditional("PATH_LOG")]
	protected void PathPuts(List<string> pathes, string title)
	{
		Puts(pathes, title);
	}

	protected void Puts(List<string> pathes, string title)
	{
		Log.Puts(title + " {");
		foreach (string i in pathes)
		{
			Log.Puts("  " + i);
		}
		Log.Puts("}");
	}

	[Conditional("UPDATES_LOG")]
	protected void UpdatesPuts(string title)
	{
		Puts(this.updates, title);
	}

	[Conditional("NOTIFY_LOG")]
	protected void NotifyPuts(string str)
	{
		Log.Puts(this.viewName + ": " + str);
	}

	/// <summary>
	/// One watcher covers the whole subtree for name changes of files and folders. Changed, Created
	/// and Deleted share one handler. If the constructor throws, for example for a folder that no
	/// longer exists, the path is simply not watched and index is left as it was.
	/// </summary>
	protected void InsertInc(ref int index, string path)
	{
		try
		{
			System.IO.FileSystemWatcher watcher = new System.IO.FileSystemWatcher(path);
			watcher.IncludeSubdirectories = true;
			watcher.Changed += new System.IO.FileSystemEventHandler(OnChanged);
			watcher.Created += new System.IO.FileSystemEventHandler(OnChanged);
			watcher.Deleted += new System.IO.FileSystemEventHandler(OnChanged);
			watcher.Renamed += new System.IO.RenamedEventHandler(OnRenamed);
			watcher.NotifyFilter = System.IO.NotifyFilters.FileName | System.IO.NotifyFilters.DirectoryName
				;
			watcher.EnableRaisingEvents = true;
			this.watchers.Insert(index, watcher);
			++index;
		}
		catch (Exception)
		{
		}
	}

	/// <summary>
	/// Events are switched off before the watcher is dropped from the list.
	/// </summary>
	protected void RemoveAt(int index)
	{
		this.watchers[index].EnableRaisingEvents = false;
		this.watchers.RemoveAt(index);
	}

	/// <summary>
	/// Merges two sorted lists. Watchers that sort before the current path are removed, an equal
	/// one is kept, and a missing one is inserted. For watchers [A, C] and paths [B, C], A goes, B
	/// is added and C stays. Leftover watchers at the end are removed. string.Compare and List.Sort
	/// use the same default comparison, so both lists agree on order.
	/// </summary>
	protected void UpdateWatchers(List<string> pathes)
	{
		int index = 0;
		foreach (string path in pathes)
		{
			int res = 1;
			while (index < this.watchers.Count)
			{
				res = string.Compare(this.watchers[index].Path, path);

				if (res >= 0)
				{
					break;
				}
				RemoveAt(index);
				res = 1;
			}
			if (res != 0)
			{
				InsertInc(ref index, path);
			}
			else
			{
				++index;
			}
		}

		while (index < this.watchers.Count)
		{
			RemoveAt(index);
		}
	}

	protected void RefreshImpl()
	{
		List<string> pathes = new List<string>();
		if (view.HiddenRoot != null)
		{
			EnumPathes(pathes, view.HiddenRoot, true);
			EnumPathes(pathes, view.Nodes, false);
		}
		else
		{
			EnumPathes(pathes, view.Nodes, true);
		}
		// The sort is needed by both RemoveChildPathes and the merge in UpdateWatchers.
		pathes.Sort();
		RemoveChildPathes(pathes);

		lock (this.updates)
		{
			UpdateWatchers(pathes);
		}
	}

	/// <summary>
	/// BinarySearch keeps the list sorted and free of duplicates; a negative result is the
	/// complement of the insertion point.
	/// </summary>
	protected void AddUpdate(string path)
	{
		if (string.IsNullOrEmpty(path))
		{
			return;
		}
		int index = this.updates.BinarySearch(path);
		if (index >= 0)
		{
			return;
		}
		index = ~index;
		this.updates.Insert(index, path);
	}

	/// <summary>
	/// Returns false when no node shows the path.
	/// </summary>
	protected bool ProcessUpdate(string path)
	{
		List<ShellTreeNode> nodes;
		view.FindPath(out nodes, path);
		if (nodes.Count == 0)
		{
			return false;
		}
		foreach (ShellTreeNode node in nodes)
		{
			node.IsInvalid = true;
		}
		return true;
	}

	protected void ProcessUpdates()
	{
		bool item = false;
		lock (this.updates)
		{
			foreach (string i in updates)
			{
				if (ProcessUpdate(i))
				{
					item = true;
				}
			}
			updates.Clear();
		}
		// ResetTasks runs outside the lock, and only if a node was invalidated.
		if (item)
		{
			view.ResetTasks();
		}
	}

	// イベントハンドラ部

	protected void OnChanged(object source, System.IO.FileSystemEventArgs e)
	{
		// Queues the folder that contains the changed entry.
		lock (this.updates)
		{
			bool isEmpty = this.updates.Count == 0;
			AddUpdate(PathUtil.FolderPath(e.FullPath));
			long now = GlobalWatch.ElapsedMs();
			notifyIdle.Do(now);
			if (isEmpty)
			{
				processIdle.Do(now);
			}
		}
	}

	/// <summary>
	/// Both folders are queued; they differ when the entry moved between folders.
	/// </summary>
	protected void OnRenamed(object source, System.IO.RenamedEventArgs e)
	{
		lock (this.updates)
		{
			bool isEmpty = this.updates.Count == 0;
			AddUpdate(PathUtil.FolderPath(e.OldFullPath));
			AddUpdate(PathUtil.FolderPath(e.FullPath));
			long now = GlobalWatch.ElapsedMs();
			notifyIdle.Do(now);
			if (isEmpty)
			{
				processIdle.Do(now);
			}
		}
	}

}

}
