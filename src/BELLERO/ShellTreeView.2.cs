using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;

using System.Security.Permissions;

namespace BELLERO
{
/// <summary>
/// Thread pool that lists shell folders in the background for a ShellTreeView and copies the
/// results back into its nodes.
/// </summary>
public class ShellTreeViewThreadPool : ThreadPool<ShellListTask>
{
	public bool InProcessFinishedTasks = false;

	public ShellListTask.CheckHandler Check = null;

	private System.Diagnostics.Stopwatch watch = null;
	private long tick = 0;

	[Conditional("MEASURE_PROCESS")]
	private void LogInit()
	{
		watch = Stopwatch.StartNew();
	}

	[Conditional("MEASURE_PROCESS")]
	private void LogTickBegin()
	{
		tick = watch.ElapsedMilliseconds;
	}

	[Conditional("MEASURE_PROCESS")]
	private void LogTickEnd(string str)
	{
		long to = watch.ElapsedMilliseconds - tick;
		Log.Puts(str + "\t" + to.ToString());
	}

	[Conditional("START_LOG")]
	private void StartLog(Queue<ShellListTask> tasks0, Queue<ShellListTask> tasks1)
	{
		Log.Puts(this.viewName + ": Start {");
		foreach (ShellListTask i in tasks0)
		{
			Log.Puts("  0: " + i.Idl.PathForDebug());
		}
		foreach (ShellListTask i in tasks1)
		{
			Log.Puts("  1: " + i.Idl.PathForDebug());
		}
		Log.Puts("}");
	}

	[Conditional("FINISHED_LOG")]
	private void FinishedLog(string title, ShellListTask task)
	{
		Log.Puts(this.viewName + ": " + title + " " + task.Idl.PathForDebug() + " {");
		if (task.Err == null)
		{
			using (ShellFolder folder = ShellFolder.FromIDList(task.Idl))
			{
				foreach (ItemIDList i in task.files)
				{
					try
					{
						Log.Puts("  F:" + folder.GetDisplayNameOf(i));
					}
					catch (Exception e)
					{
						Log.Puts("  F: exception " + e.Message);
					}
				}
				foreach (ItemIDList i in task.folders)
				{
					try
					{
						Log.Puts("  D:" + folder.GetDisplayNameOf(i));
					}
					catch (Exception e)
					{
						Log.Puts("  F: exception " + e.Message);
					}
				}
			}
		}
		Log.Puts("}");
	}

	private string viewName = "";

	public ShellTreeViewThreadPool() : base(ShellFolder.ApartmentStateFor())
	{
	}

	ShellListTask CreateTask(ShellTreeNode node)
	{
		ShellListTask task = new ShellListTask();
		task.Idl = node.GetAbsoluteIDList();
		if (Check != null)
		{
			task.Check = Check;
		}
		return task;
	}

	/// <summary>
	/// Invalid nodes go to the first queue and nodes needing only a cache fill go to the second, so
	/// stale folders are listed first. Children are visited only under expanded nodes.
	/// </summary>
	void PushTasks(ShellTreeNode node, Queue<ShellListTask> tasks0, Queue<ShellListTask> tasks1)
	{
		if (node.IsInvalid)
		{
			tasks0.Enqueue(CreateTask(node));
		}
		else if (node.NeedCache)
		{
			tasks1.Enqueue(CreateTask(node));
		}
		if (!node.IsExpanded)
		{
			return;
		}
		foreach (ShellTreeNode i in node.Nodes)
		{
			PushTasks(i, tasks0, tasks1);
		}
	}

	void PushTasks(TreeNodeCollection nodes, Queue<ShellListTask> tasks0, Queue<ShellListTask> tasks1)
	{
		foreach (ShellTreeNode i in nodes)
		{
			PushTasks(i, tasks0, tasks1);
		}
	}

	public void ClearTasks(ShellTreeView view)
	{
		Terminate();
		Clear();
	}

	/// <summary>
	/// Skipped while finished tasks are being applied, because that pass calls this method itself
	/// when it is done.
	/// </summary>
	public void ResetTasks(ShellTreeView view)
	{
		if (this.InProcessFinishedTasks)
		{
			return;
		}

		ClearTasks(view);
		this.viewName = view.Name;

		Queue<ShellListTask> tasks0 = new Queue<ShellListTask>();
		Queue<ShellListTask> tasks1 = new Queue<ShellListTask>();
		if (view.HiddenRoot != null)
		{
			PushTasks(view.HiddenRoot, tasks0, tasks1);
		}
		PushTasks(view.Nodes, tasks0, tasks1);

		// With no invalid node to reload there is nothing to scroll to, so automatic EnsureVisible
		// is turned off.
		if (tasks0.Count == 0)
		{
			view.AutoEnsureVisible = false;
		}

		// Queue order sets priority: every invalid node is added before any cache-only node.
		this.AddTasks(tasks0);
		this.AddTasks(tasks1);

		Start();
	}

	/// <summary>
	/// Applies finished listings to the tree on the caller's thread. Runs under thisLock so the
	/// pool cannot add results while the list is walked.
	/// </summary>
	public void ProcessFinishedTasks(ShellTreeView view)
	{
		if (base.FinishedCount == 0)
		{
			return;
		}
		this.InProcessFinishedTasks = true;

		bool collapseReset = false;
		lock (thisLock)
		{
			foreach (ShellListTask task in base.FinishedTasks)
			{
				ShellTreeNode node = view.FindNode(task.Idl);
				if (node != null)
				{
					// Expanded nodes and the hidden root show their children, so updating them can
					// reveal folders that need listing; these trigger a new round of tasks
					// afterwards.
					bool collapse = (node.IsExpanded || node.IsHiddenRoot);
					if (collapse)
					{
						collapseReset = true;
					}
					// A failed listing leaves the node with empty lists rather than the old
					// contents.
					if (task.Err != null)
					{
						node.Folders = new List<ItemIDList>();
						node.Files = new List<ItemIDList>();
					}
					else
					{
						node.Folders = task.folders;
						node.Files = task.files;
					}
					try
					{
						view.UpdateChildren(node, !collapse);
					}
					catch (Exception e)
					{
						Log.Puts(e.ToString());
					}
				}
			}
			// Subtracts only the tasks handled here, not a reset to zero, matching the count the
			// base class keeps.
			this.FinishedCount -= this.FinishedTasks.Count;
			this.FinishedTasks.Clear();
		}

		if (view.AutoEnsureVisible)
		{
			TreeNode node = view.SelectedNode;
			if (node != null)
			{
				node.EnsureVisible();
			}
		}

		// Cleared before ResetTasks, which would otherwise return at once.
		this.InProcessFinishedTasks = false;

		if (collapseReset)
		{
			ResetTasks(view);
		}
	}
}

/// <summary>
/// Watches the folders shown in the tree and marks nodes invalid when files or folders under them
/// change.
/// </summary>
public class ShellTreeViewUpdater
{
	private string viewName = "";

	private ShellTreeView view = null;

	private List<System.IO.FileSystemWatcher> watchers = null;
	private List<string> updates = new List<string>();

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

	/// <summary>
	/// Timer tick: runs once 500 ms pass with no new event, or at the latest 5000 ms after the
	/// first queued event, so a steady stream of changes still gets processed.
	/// </summary>
	public void OnTimer(object sender, EventArgs e)
	{
		long now = GlobalWatch.ElapsedMs();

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
		// Collapsed nodes are skipped unless they are top level, so only visible folders are
		// watched.
		if (!isRoot && !node.IsExpanded)
		{
			return;
		}

		string path = node.GetPath();
		if (!string.IsNullOrEmpty(path))
		{
			pathes.Add(path);
		}

		// Drive and network roots stop the descent: their watcher already includes subdirectories.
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
	/// Expects a sorted list and drops any path under the path before it. Example: "C:\a" then
	/// "C:\a\b" removes the second, but "C:\ab" stays because the next character is not a
	/// separator.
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
	/// Adds a watcher at index and moves index on only if creation succeeds. Paths that cannot be
	/// watched are skipped silently.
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
			// Only name changes are watched, which covers create, delete and rename but not
			// content edits.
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

	protected void RemoveAt(int index)
	{
		this.watchers[index].EnableRaisingEvents = false;
		this.watchers.RemoveAt(index);
	}

	/// <summary>
	/// Merges the sorted path list with the watcher list, which stays in the same order: watchers
	/// sorting before the current path are dropped, equal ones kept, missing ones inserted.
	/// Watchers past the last path are removed.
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
		pathes.Sort();
		RemoveChildPathes(pathes);

		// Locked on updates because watcher events take the same lock on other threads.
		lock (this.updates)
		{
			UpdateWatchers(pathes);
		}
	}

	/// <summary>
	/// Keeps updates sorted and free of duplicates by inserting at the binary-search position.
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
		if (item)
		{
			view.ResetTasks();
		}
	}

	// イベントハンドラ部

	protected void OnChanged(object source, System.IO.FileSystemEventArgs e)
	{
		lock (this.updates)
		{
			// The 5000 ms limit is started only by the first event of a batch, while every event
			// restarts the 500 ms quiet wait.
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

	protected void OnRenamed(object source, System.IO.RenamedEventArgs e)
	{
		lock (this.updates)
		{
			bool isEmpty = this.updates.Count == 0;
			// Both the old and new parent folders change on a rename.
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
