/*
 * Schedules background listing of shell tree folders and applies the results to the tree on the
 * caller's thread. ResetTasks stops and clears the pool. It then walks the hidden root and the
 * top-level nodes, going deeper only into expanded nodes, and queues invalid nodes ahead of nodes
 * that need caching before starting. ProcessFinishedTasks takes the finished list under thisLock
 * and finds each task's node by its ID list. It stores the folders and files, which are empty on
 * error, and refreshes the node's children. If any updated node was expanded or the hidden root,
 * it resets and lists again. InProcessFinishedTasks blocks ResetTasks while results are being
 * applied.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;

using System.Security.Permissions;

namespace BELLERO
{
public class ShellTreeViewThreadPool : ThreadPool<ShellListTask>
{
	/// <summary>
	/// While true, ResetTasks returns at once without touching the queue.
	/// </summary>
	public bool InProcessFinishedTasks = false;

	/// <summary>
	/// Copied into each new task only when set.
	/// </summary>
	public ShellListTask.CheckHandler Check = null;

	private System.Diagnostics.Stopwatch watch = null;
	private long tick = 0;

	/// <summary>
	/// Calls to the methods marked Conditional are removed unless the named symbol is defined at
	/// compile time.
	/// </summary>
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
	private void StartLog(Queue<ShellListTask> invalidTasks, Queue<ShellListTask> cacheTasks)
	{
		Log.Puts(this.viewName + ": Start {");
		foreach (ShellListTask i in invalidTasks)
		{
			Log.Puts("  0: " + i.Idl.PathForDebug());
		}
		foreach (ShellListTask i in cacheTasks)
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

	/// <summary>
	/// The pool threads use the apartment state that ShellFolder.ApartmentStateFor returns.
	/// </summary>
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
	/// A node is queued at most once: as invalid if IsInvalid, otherwise as a cache task if
	/// NeedCache.
	/// </summary>
	void PushTasks(ShellTreeNode node, Queue<ShellListTask> invalidTasks, Queue<ShellListTask> cacheTasks)
	{
		if (node.IsInvalid)
		{
			invalidTasks.Enqueue(CreateTask(node));
		}
		else if (node.NeedCache)
		{
			cacheTasks.Enqueue(CreateTask(node));
		}
		// Children of collapsed nodes are not visited.
		if (!node.IsExpanded)
		{
			return;
		}
		foreach (ShellTreeNode i in node.Nodes)
		{
			PushTasks(i, invalidTasks, cacheTasks);
		}
	}

	void PushTasks(TreeNodeCollection nodes, Queue<ShellListTask> invalidTasks, Queue<ShellListTask> cacheTasks)
	{
		foreach (ShellTreeNode i in nodes)
		{
			PushTasks(i, invalidTasks, cacheTasks);
		}
	}

	public void ClearTasks(ShellTreeView view)
	{
		// Stops running work before clearing, so no stale task survives into the new run.
		Terminate();
		Clear();
	}

	public void ResetTasks(ShellTreeView view)
	{
		if (this.InProcessFinishedTasks)
		{
			return;
		}

		ClearTasks(view);
		this.viewName = view.Name;

		Queue<ShellListTask> invalidTasks = new Queue<ShellListTask>();
		Queue<ShellListTask> cacheTasks = new Queue<ShellListTask>();
		if (view.HiddenRoot != null)
		{
			PushTasks(view.HiddenRoot, invalidTasks, cacheTasks);
		}
		PushTasks(view.Nodes, invalidTasks, cacheTasks);

		// With nothing invalid, the view stops keeping the selection in sight.
		if (invalidTasks.Count == 0)
		{
			view.AutoEnsureVisible = false;
		}

		// Invalid tasks are added before cache tasks.
		this.AddTasks(invalidTasks);
		this.AddTasks(cacheTasks);

		Start();
	}

	public void ProcessFinishedTasks(ShellTreeView view)
	{
		// Nothing finished means there is no lock, no flag change and no reset.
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
					// Expanded nodes and the hidden root have visible children, so their update
					// also triggers a new run.
					bool collapse = (node.IsExpanded || node.IsHiddenRoot);
					if (collapse)
					{
						collapseReset = true;
					}
					// A failed listing leaves the node with empty child lists instead of stale
					// ones.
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
					// One node failing to update is logged, and the remaining results are still
					// applied.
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
			// The processed count is subtracted and the list cleared inside the lock, so the count
			// matches the list.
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

		// Cleared before the reset below, so that call is not blocked by the flag.
		this.InProcessFinishedTasks = false;

		if (collapseReset)
		{
			ResetTasks(view);
		}
	}
}

}
