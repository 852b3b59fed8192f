/*
 * Shows the shell namespace as a WinForms tree of ShellTreeNode objects built from item ID lists.
 * A folder starts with a dummy child so it shows an expander, and its real children are made from
 * the node's Folders and Files lists when it expands or when the updater refreshes. Reload builds
 * the root either as a visible node or as a hidden root whose children form the top level. Cut,
 * copy, delete, rename and paste each have one Impl method that tests the action when exec is
 * false and performs it when exec is true, on the context-menu node or the selection. A 200 ms
 * timer drives the rename follow-up, the thread pool's finished tasks and the updater, while
 * scrolling, resizing, expanding and collapsing reset the pool's tasks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;

namespace BELLERO
{
	public class ShellTreeView : TreeView, IEditable
	{
		/// <summary>
		/// Message number posted to this window by ContextMenu_Closed; WndProc handles it by
		/// restoring the selection once the menu is gone.
		/// </summary>
		private const int WM_CONTEXTMENU_CLOSED = 0x8000;
		private const int WM_HSCROLL = 0x0114;
		private const int WM_VSCROLL = 0x0115;

		/// <summary>
		/// Ticks every 200 ms on the UI thread and drives both OnTimer and the updater's OnTimer.
		/// </summary>
		private Timer timer;

		/// <summary>
		/// Background task pool: cleared on Reload and SelectNode, reset on scroll, resize, wheel,
		/// expand and collapse, and drained of finished tasks by OnTimer.
		/// </summary>
		private ShellTreeViewThreadPool threads = new ShellTreeViewThreadPool();

		/// <summary>
		/// Forwards drag-and-drop over a node to the shell; while its HereMenu is up, AutoHide_Hide
		/// keeps the host from hiding.
		/// </summary>
		private ShellDropEx shellDrop = new ShellDropEx();

		/// <summary>
		/// True while a label edit is in progress; ProcessCmdKey then passes every key through and
		/// AutoHide_Hide cancels hiding.
		/// </summary>
		private bool editing;

		/// <summary>
		/// Set while a context menu opens and while its close is handled, so the selection changes
		/// made then raise no base select events.
		/// </summary>
		private bool openingContextMenu;
		private bool closingContextMenu;

		/// <summary>
		/// True during DoDragDrop in OnItemDrag, so the temporary selection of the dragged node
		/// also raises no base select events; selectedBeforeDragging is restored afterwards.
		/// </summary>
		private bool dragging;
		private TreeNode selectedBeforeDragging;

		/// <summary>
		/// When true, collapsing a node first collapses each direct child together with its
		/// descendants (Collapse(false)).
		/// </summary>
		private bool collpaseChildren = true;

		/// <summary>
		/// Returns true for a folder whose children should not be listed; AddDummyIf then gives it
		/// empty lists instead of a dummy, so it shows no expander.
		/// </summary>
		public delegate bool SkipChildrenHanlder(ShellFolder shellFolder, ItemIDList idl);

		public bool AllowEdit = true;
		public bool AllowDrag = true;

		/// <summary>
		/// Selection restored when a context menu closes; the SelectedNode setter keeps it equal to
		/// every programmatic selection.
		/// </summary>
		private TreeNode selectedBeforeContextMenu;
		/// <summary>
		/// True from a context menu's opening until WM_CONTEXTMENU_CLOSED is handled; meanwhile the
		/// edit commands act on nodeContextMenu, which is null after a click on empty space.
		/// </summary>
		private bool fromContextMenu;
		private TreeNode nodeContextMenu;

		/// <summary>
		/// Node currently drawn with the drop hilite; only SetDropHiliteItem changes it.
		/// </summary>
		private TreeNode dropHilight;
		/// <summary>
		/// Node last cut to the clipboard; it is drawn as cut until the clipboard changes.
		/// </summary>
		private TreeNode cutNode;

		/// <summary>
		/// Set by OnAfterLabelEdit after a successful rename; the next timer tick re-sorts the
		/// node, raises AfterRename and clears the field.
		/// </summary>
		private ShellTreeNode renamedNode;

		/// <summary>
		/// Tick handler that refreshes the tree; Refresh is also called after Reload, after a path
		/// selection, after expand and after collapse.
		/// </summary>
		private ShellTreeViewUpdater updater;

		/// <summary>
		/// Maps drag events at screen points to tree nodes through the three lambdas given to
		/// Attach, and calls the Drag*Item handlers, which treat the sender as the node.
		/// </summary>
		private DropItemizer dropItemizer;

		private bool showHidden;
		private bool showFiles;
		private bool showFileCount;

		private bool autoEnsureVisible;

		/// <summary>
		/// Last mouse-down, kept so OnClick can act only on left-button clicks.
		/// </summary>
		private MouseEventArgs lastDownEvent;

		/// <summary>
		/// When true, a left click on a node anywhere except its plus/minus box selects the node
		/// and toggles its expansion.
		/// </summary>
		public bool AutoExpand;

		/// <summary>
		/// Root created by Reload with addRoot false; it is not in Nodes, its children are the top
		/// level, and FindNode, FindPath and paste fall back to it.
		/// </summary>
		public ShellTreeNode HiddenRoot;

		public SkipChildrenHanlder SkipChildren;

		/// <summary>
		/// True while SelectNode walks down an ID list; ResetTasks and the expand handlers do
		/// nothing then, so the forced expansions start no work.
		/// </summary>
		protected bool InSelectNode;

		public event TreeViewEventHandler AfterRename;
		public event TreeViewEventHandler BeforeDelete;
		public event TreeViewEventHandler AfterDelete;
		public event TreeViewEventHandler BeforeDragDrop;
		public event TreeViewEventHandler AfterDragDrop;
		public event TreeViewEventHandler BeforePaste;
		public event TreeViewEventHandler AfterPaste;

		/// <summary>
		/// Wires the drop itemizer, tree styles and timer. The updater's tick handler is added
		/// after OnTimer, so on each tick the rename follow-up and finished tasks run before the
		/// updater.
		/// </summary>
		public ShellTreeView()
		{
			SkipChildren = DefaultSkipChildren;

			dropItemizer = new DropItemizer();
			dropItemizer.DragEnterItem += DragEnterItem;
			dropItemizer.DragOverItem += DragOverItem;
			dropItemizer.DragDropItem += DragDropItem;
			dropItemizer.DragLeaveItem += DragLeaveItem;
			dropItemizer.Attach(this, (p) => HitTestItem(p), () => GetDropHilightItem(), (obj) => SetDropHiliteItem(obj));
			AllowDrop = true;

			ShowLines = false;
			ShowRootLines = false;
			HideSelection = false;

			LabelEdit = true;

			timer = new Timer();
			timer.Interval = 200;
			timer.Tick += OnTimer;
			timer.Start();

			updater = new ShellTreeViewUpdater(this);
			timer.Tick += updater.OnTimer;

			GlobalClipboardWatcher.Get.ClipboardChanged += ClipboardChanged;
		}

		private bool DefaultSkipChildren(ShellFolder shellFolder, ItemIDList idl)
		{
			return false;
		}

		/// <summary>
		/// Passes through to the thread pool; Reload also hands it to the one-off top-level listing
		/// task.
		/// </summary>
		public ShellListTask.CheckHandler Check
		{
			get { return threads.Check; }
			set { threads.Check = value; }
		}

		public event EventHandler ThreadStarted
		{
			add { threads.ThreadStarted += value; }
			remove { threads.ThreadStarted -= value; }
		}

		public bool ShowFiles
		{
			get { return showFiles; }
			set { showFiles = value; }
		}

		public bool ShowHidden
		{
			get { return showHidden; }
			set { showHidden = value; }
		}

		public bool AutoEnsureVisible
		{
			get { return autoEnsureVisible; }
			set { autoEnsureVisible = value; }
		}

		/// <summary>
		/// Hides the base property so every selection made through it also becomes the one restored
		/// after a context menu; code that sets base.SelectedNode, as ContextMenu_Opening does,
		/// bypasses this.
		/// </summary>
		public TreeNode SelectedNode
		{
			get { return base.SelectedNode; }
			set { base.SelectedNode = selectedBeforeContextMenu = value; }
		}

		/// <summary>
		/// Target of the edit commands: the node hit when the context menu opened, otherwise the
		/// selection. Either can be null, so a right-click on empty space gives null even when a
		/// node is selected.
		/// </summary>
		public ShellTreeNode ContextMenuNode
		{
			get
			{
				if (fromContextMenu)
				{
					return (ShellTreeNode)nodeContextMenu;
				}
				else
				{
					return (ShellTreeNode)SelectedNode;
				}
			}
		}

		/// <summary>
		/// Like ContextMenuNode but falls back to HiddenRoot, so a paste on empty space targets the
		/// hidden root's folder; without a hidden root the result can still be null.
		/// </summary>
		public ShellTreeNode ContextMenuOrHiddenRootNode
		{
			get
			{
				if (fromContextMenu)
				{
					if (nodeContextMenu != null)
					{
						return (ShellTreeNode)nodeContextMenu;
					}
					else
					{
						return HiddenRoot;
					}
				}
				else
				{
					if (SelectedNode != null)
					{
						return (ShellTreeNode)SelectedNode;
					}
					else
					{
						return HiddenRoot;
					}
				}
			}
		}

		/// <summary>
		/// Sets the system image list as the tree's normal image list; Reload calls it each time.
		/// </summary>
		public void SetSystemImageList()
		{
			IntPtr hImageList = SystemImageList.GetImageList();
			WinApi.SendMessage(Handle, WinApi.TVM_SETIMAGELIST, new IntPtr(WinApi.TVSIL_NORMAL), hImageList);
		}

		public void Reload(bool addRoot)
		{
			ItemIDList idlRoot = ItemIDList.CreateDesktop(Handle);
			Reload(idlRoot, addRoot);
		}

		public void Reload(ItemIDList idlRoot, bool addRoot)
		{
			// Pending work for the old nodes is dropped before they are cleared, and the pool is
			// limited to one thread.
			threads.ClearTasks(this);
			threads.ThreadCount = 1;

			using (new TreeViewBeginUpdate(this))
			{
				SetSystemImageList();

				Nodes.Clear();

				// A null root leaves the tree empty; the using scope still disposes the update
				// object on this early return.
				if (idlRoot == null)
				{
					return;
				}

				// The root is created as a folder, so it starts with a dummy child unless
				// SkipChildren refuses.
				ShellTreeNode root = CreateNode(null, idlRoot, true);
				if (addRoot)
				{
					Nodes.Add(root);
					root.OnInsert();
					root.Expand();
				}
				else
				{
					// Hidden-root mode: the top level is listed synchronously on this thread, and
					// its children go straight into the tree's Nodes.
					HiddenRoot = root;
					root.IsHiddenRoot = true;

					ShellListTask task = new ShellListTask();
					task.Idl = idlRoot;
					if (threads.Check != null)
					{
						task.Check = threads.Check;
					}
					task.Exec();

					root.Folders = task.folders;
					root.Files = task.files;
					// root=true gives each child a full ID list (root plus item), since top-level
					// nodes have no visible parent to be relative to.
					TreeNode[] children = CreateNodes(root, true);
					SetChildren(root, children);

					if (updater != null)
					{
						updater.Refresh();
					}
				}
			}
		}

		/// <summary>
		/// Each Can/do pair shares one Impl: exec false only tests and never throws, exec true
		/// performs the action and lets errors propagate.
		/// </summary>
		public bool CanCut()
		{
			return CutCopyImpl(true, false);
		}

		public void Cut()
		{
			CutCopyImpl(true, true);
		}

		public bool CanCopy()
		{
			return CutCopyImpl(false, false);
		}

		public void Copy()
		{
			CutCopyImpl(false, true);
		}

		public bool CanDelete()
		{
			return DeleteImpl(false);
		}

		public void Delete()
		{
			DeleteImpl(true);
		}

		public bool CanRename()
		{
			return RenameImpl(false);
		}

		public void Rename()
		{
			RenameImpl(true);
		}

		public bool CanPaste()
		{
			return PasteImpl(false, false);
		}

		public void Paste()
		{
			PasteImpl(false, true);
		}

		public bool CanPasteLink()
		{
			return PasteImpl(true, false);
		}

		public void PasteLink()
		{
			PasteImpl(true, true);
		}

		/// <summary>
		/// Cancel handler for an auto-hiding host: hiding is refused during a label edit, while the
		/// shell drop's Here menu needs it, or while this control or a window inside it holds the
		/// mouse capture.
		/// </summary>
		public void AutoHide_Hide(object sender, System.ComponentModel.CancelEventArgs e)
		{
			IntPtr hCapture = WinApi.GetCapture();

			if (editing)
			{
				e.Cancel = true;
				return;
			}
			if (MenuUtil.AvoidAutoHide(shellDrop.HereMenu))
			{
				e.Cancel = true;
				return;
			}

			if (WinUtil.IsOrAncestor(Handle, hCapture))
			{
				e.Cancel = true;
				return;
			}
		}

		/// <summary>
		/// Checks AllowEdit, the target node, its absolute ID list, the CANCOPY or CANMOVE
		/// attribute and the shell data object; with exec false it stops there and returns true.
		/// </summary>
		protected bool CutCopyImpl(bool cut, bool exec)
		{
			try
			{
				if (!AllowEdit)
				{
					return false;
				}

				ShellTreeNode node = ContextMenuNode;
				if (node == null)
				{
					return false;
				}

				ItemIDList idl = node.GetAbsoluteIDList();
				if (idl == null)
				{
					return false;
				}

				// Both bits are requested; GetAttributesOf returns which of them the item has, and
				// each mode then checks only its own bit.
				SFGAO sfgao = SFGAO.CANCOPY | SFGAO.CANMOVE;
				idl.GetAttributesOf(ref sfgao);
				if (!cut && (sfgao & SFGAO.CANCOPY) == 0)
				{
					return false;
				}
				if (cut && (sfgao & SFGAO.CANMOVE) == 0)
				{
					return false;
				}

				DataObject dio = idl.GetDataObject(Handle);
				if (dio == null)
				{
					return false;
				}

				if (!exec)
				{
					return true;
				}

				// A cut marks the data object with a preferred Move effect, so the pasting side
				// moves the item instead of copying it.
				if (cut)
				{
					ClipboardUtil.SetPreferredDropEffect(dio, DragDropEffects.Move);
				}

				// Passing true keeps the data on the clipboard after this process exits.
				Clipboard.SetDataObject(dio, true);

				if (cut)
				{
					// The node is drawn as cut until ClipboardChanged clears it.
					cutNode = node;
					TreeViewUtil.SetItemCut(node, true);
				}

				return true;
			}
			catch
			{
				if (exec)
				{
					throw;
				}

				return false;
			}
		}

		/// <summary>
		/// Delete needs CANDELETE and a non-empty file-system path, so an item without a path is
		/// refused.
		/// </summary>
		protected bool DeleteImpl(bool exec)
		{
			try
			{
				if (!AllowEdit)
				{
					return false;
				}
				
				ShellTreeNode node = ContextMenuNode;
				if (node == null)
				{
					return false;
				}

				ItemIDList idl = node.GetAbsoluteIDList();
				if (idl == null)
				{
					return false;
				}

				SFGAO sfgao = SFGAO.CANDELETE;
				idl.GetAttributesOf(ref sfgao);
				if ((sfgao & SFGAO.CANDELETE) == 0)
				{
					return false;
				}

				string path = idl.Path();
				if (string.IsNullOrEmpty(path))
				{
					return false;
				}

				if (!exec)
				{
					return true;
				}

				// BeforeDelete and AfterDelete always come as a pair: AfterDelete is raised on
				// failure too, and then the exception propagates.
				TreeViewEventArgs eventArgs = new TreeViewEventArgs(node);
				try
				{
					OnBeforeDelete(eventArgs);

					SHFileOperator op = new SHFileOperator();
					op.Hwnd = Handle;
					op.SetFrom(path);
					// ALLOWUNDO lets the shell move the item to the Recycle Bin where it can.
					op.Flags = FOF.ALLOWUNDO;
					op.Func = FO.DELETE;
					op.Execute();
				}
				catch
				{
					OnAfterDelete(eventArgs);
					throw;
				}

				OnAfterDelete(eventArgs);

				return true;
			}
			catch
			{
				if (exec)
				{
					throw;
				}

				return false;
			}
		}

		/// <summary>
		/// Only starts the in-place edit; the shell rename itself happens in OnAfterLabelEdit.
		/// </summary>
		protected bool RenameImpl(bool exec)
		{
			try
			{
				if (!AllowEdit)
				{
					return false;
				}

				ShellTreeNode node = ContextMenuNode;
				if (node == null)
				{
					return false;
				}

				ItemIDList idl = node.GetAbsoluteIDList();
				if (idl == null)
				{
					return false;
				}

				SFGAO sfgao = SFGAO.CANRENAME;
				idl.GetAttributesOf(ref sfgao);
				if ((sfgao & SFGAO.CANRENAME) == 0)
				{
					return false;
				}

				if (!exec)
				{
					return true;
				}

				node.BeginEdit();

				return true;
			}
			catch
			{
				if (exec)
				{
					throw;
				}

				return false;
			}
		}

		/// <summary>
		/// The target is the context-menu node, the selection or HiddenRoot; for a node that is not
		/// a folder, its path is reduced to a normalized folder path before pasting.
		/// </summary>
		protected bool PasteImpl(bool link, bool exec)
		{
			try
			{
				if (!AllowEdit)
				{
					return false;
				}

				ShellTreeNode node = ContextMenuOrHiddenRootNode;
				if (node == null)
				{
					return false;
				}

				string path = node.GetPath();
				if (!node.IsFolder)
				{
					PathUtil.CutLastSlash(ref path);
					path = PathUtil.NormalizedFolderPath(path);
				}
				if (string.IsNullOrEmpty(path))
				{
					return false;
				}

				SHFileOperatorEx op2 = new SHFileOperatorEx();
				// Loads the clipboard contents and the paste mode into op2; a false result also
				// answers CanPaste and CanPasteLink.
				if (!op2.SetPasteParamFromClipboard(link, path))
				{
					return false;
				}

				if (!exec)
				{
					return true;
				}

				TreeViewEventArgs eventArgs = new TreeViewEventArgs(node);
				OnBeforePaste(eventArgs);

				// Errors from the file operation are swallowed, so AfterPaste always follows
				// BeforePaste.
				try
				{
					op2.Hwnd = Handle;
					op2.Execute();
				}
				catch
				{
					//ignore...
				}
				
				OnAfterPaste(eventArgs);

				return true;
			}
			catch
			{
				if (exec)
				{
					throw;
				}

				return false;
			}
		}

		/// <summary>
		/// A dummy child makes the tree draw an expander for a folder whose children have not been
		/// created yet.
		/// </summary>
		protected void AddDummy(TreeNode node)
		{
			ShellTreeNode dummy = ShellTreeNode.CreateDummy();
			node.Nodes.Add(dummy);
		}

		/// <summary>
		/// When SkipChildren says so, empty Folders and Files lists mark the node as listed with
		/// nothing inside, so it gets no dummy and no expander.
		/// </summary>
		protected void AddDummyIf(ShellFolder shellFolder, ShellTreeNode node)
		{
			if (SkipChildren(shellFolder, node.IDList.LastID))
			{
				node.Folders = new List<ItemIDList>();
				node.Files = new List<ItemIDList>();
				return;
			}

			AddDummy(node);
		}

		/// <summary>
		/// Walks the remaining ID list one item at a time from node, reusing a matching child or
		/// creating one, then selects the node it reaches. When a child is created, the parent's
		/// other children are cleared and the parent is marked invalid for the updater to refill.
		/// Only the last item uses the folder flag; every item before it is created as a folder.
		/// </summary>
		protected void SelectNode(ShellTreeNode node, IntPtr pidlNow, bool folder)
		{
			InSelectNode = true;

			using (new TreeViewBeginUpdate(this))
			{
				bool added = false;

				while (true)
				{
					// An empty remainder means node itself is the target.
					if (ItemIDList.IsRootPtr(pidlNow))
					{
						SelectedNode = node;
						SelectedNode.EnsureVisible();
						break;
					}

					ItemIDList idlTarget = ItemIDList.CreateFirst(pidlNow);

					ShellTreeNode child = null;

					foreach (ShellTreeNode it in node.Nodes)
					{
						if (idlTarget == it.IDList)
						{
							child = it;
							break;
						}
					}

					pidlNow = ItemIDList.GetNextPtr(pidlNow);
					bool isRoot2 = ItemIDList.IsRootPtr(pidlNow);

					if (child == null)
					{
						added = true;

						ShellTreeNode added_ = CreateNode(node, idlTarget, isRoot2 ? folder : true);

						node.IsInvalid = true;
						node.Nodes.Clear();
						node.Nodes.Add(added_);
						added_.OnInsert();

						child = added_;
					}

					node = child;
				}

				InSelectNode = false;

				// A path that needed new nodes asks for AutoEnsureVisible, which the user's own
				// expand, collapse or select turns off again.
				if (added)
				{
					AutoEnsureVisible = true;
				}

				if (updater != null)
				{
					updater.Refresh();
				}
			}
		}

		/// <summary>
		/// True when idl equals a top-level node's ID list or FindChild finds it below one; only
		/// the first level of the tree is checked.
		/// </summary>
		public bool CanSelectNode(ItemIDList idl)
		{
			foreach (ShellTreeNode node in Nodes)
			{
				ItemIDList idlRoot = node.GetAbsoluteIDList();

				if (idlRoot == idl)
				{
					return true;
				}

				// The root ID list is pinned around FindChild and unpinned in finally on every
				// exit, including continue and return.
				idlRoot.Pin();

				try
				{
					IntPtr ptrChild = idlRoot.FindChild(idl);
					if (ptrChild == IntPtr.Zero)
					{
						continue;
					}

					return true;
				}
				finally
				{
					idlRoot.Unpin();
				}
			}

			return false;
		}

		/// <summary>
		/// Stops background work, selects the first top-level node that is or contains idl, then
		/// restarts the tasks; the walk runs with InSelectNode set, so only this final ResetTasks
		/// takes effect.
		/// </summary>
		public void SelectNode(ItemIDList idl, bool folder)
		{
			threads.ClearTasks(this);

			foreach (ShellTreeNode node in Nodes)
			{
				ItemIDList idlRoot = node.GetAbsoluteIDList();

				if (idlRoot == idl)
				{
					SelectedNode = node;
					break;
				}

				idlRoot.Pin();
				
				try
				{
					IntPtr ptrChild = idlRoot.FindChild(idl);

					if (ptrChild == IntPtr.Zero)
					{
						continue;
					}

					SelectNode(node, ptrChild, folder);
					break;
				}
				finally
				{
					idlRoot.Unpin();
				}
			}

			ResetTasks();
		}

		/// <summary>
		/// Read-only form of the SelectNode walk: it returns null as soon as an item has no
		/// existing child, and the matched child once the remainder is empty.
		/// </summary>
		protected ShellTreeNode FindNode(ShellTreeNode node, IntPtr pidlNow)
		{
			while (true)
			{
				ItemIDList idlTarget = ItemIDList.CreateFirst(pidlNow);

				ShellTreeNode child = null;

				foreach (ShellTreeNode it in node.Nodes)
				{
					if (idlTarget == it.IDList)
					{
						child = it;
						break;
					}
				}
				if (child == null)
				{
					return null;
				}

				pidlNow = ItemIDList.GetNextPtr(pidlNow);
				bool isRoot2 = ItemIDList.IsRootPtr(pidlNow);
				if (isRoot2)
				{
					return child;
				}

				node = child;
			}
		}

		/// <summary>
		/// Checks the hidden root first, then each top-level node and its subtree, among nodes that
		/// already exist; it creates none.
		/// </summary>
		public ShellTreeNode FindNode(ItemIDList idl)
		{
			if (HiddenRoot != null && HiddenRoot.GetAbsoluteIDList() == idl)
			{
				return HiddenRoot;
			}

			foreach (ShellTreeNode node in Nodes)
			{
				ItemIDList idlRoot = node.GetAbsoluteIDList();

				if (idlRoot == idl)
				{
					return node;
				}

				idlRoot.Pin();
				
				try
				{
					IntPtr pidl = idlRoot.FindChild(idl);

					if (pidl == IntPtr.Zero)
					{
						continue;
					}

					ShellTreeNode found = FindNode(node, pidl);
					if (found != null)
					{
						return found;
					}
				}
				finally
				{
					idlRoot.Unpin();
				}
			}

			return null;
		}

		/// <summary>
		/// Resolves a relative path below node by name: each segment is compared with a child's
		/// in-folder parsing name in the current shell folder, and binding to the matched child
		/// gives the folder for the next segment. For "a\b", child A matches "a", A is bound, and
		/// A's children are searched for "b". Every return inside the loop disposes the current
		/// folder.
		/// </summary>
		protected ShellTreeNode FindPath(ShellTreeNode node, string path)
		{
			if (path.Length == 0)
			{
				return node;
			}

			string path2;
			string head = PathUtil.Car(out path2, path);

			ItemIDList idl = node.GetAbsoluteIDList();
			if (idl == null)
			{
				return null;
			}

			ShellFolder current = null;

			try
			{
				current = ShellFolder.FromIDList(idl);
			}
			catch
			{
			}
			if (current == null)
			{
				return null;
			}

			while (true)
			{
				ShellTreeNode child = null;

				foreach (ShellTreeNode node2 in node.Nodes)
				{
					if (node2.IDList != null)
					{
						// A child whose name cannot be read keeps an empty name.
						string name = "";
						try
						{
							name = current.GetDisplayNameOf(node2.IDList, SHGDN.INFOLDER | SHGDN.FORPARSING);
						}
						catch
						{
						}
						if (name == head)
						{
							child = node2;
							break;
						}
					}
				}

				if (child == null)
				{
					current.Dispose();
					return null;
				}

				// The next segment decides between returning the match and going one level deeper.
				head = PathUtil.Car(out path2, path2);
				if (head.Length == 0)
				{
					current.Dispose();
					return child;
				}

				node = child;

				ShellFolder next = null;
				try
				{
					// The next folder is bound from the current one, so each step needs only the
					// child's relative ID list.
					next = current.BindToObject(child.IDList);
				}
				catch
				{
				}
				if (next == null)
				{
					current.Dispose();
					return null;
				}

				current.Dispose();

				current = next;
			}
		}

		/// <summary>
		/// Collects nodes whose path equals path. A root item must match exactly and its children
		/// are searched too. A node with a path matches exactly, or hands the rest to the name
		/// search when path continues below it after a backslash. A node without a path is passed
		/// through to its children.
		/// </summary>
		protected void FindPath(List<ShellTreeNode> found, ShellTreeNode node, string path)
		{
			ItemIDList idl = node.GetAbsoluteIDList();
			if (idl == null)
			{
				return;
			}

			string nodePath = PathUtil.CutLastSlash(idl.Path());
			if (idl.IsRoot)
			{
				if (path == nodePath)
				{
					found.Add(node);
				}
			}
			else if (!string.IsNullOrEmpty(nodePath))
			{
				int nodeLen = nodePath.Length;
				int pathLen = path.Length;
				if (pathLen == nodeLen)
				{
					if (path == nodePath)
					{
						found.Add(node);
					}
				}
				else if (pathLen > nodeLen)
				{
					// With node C:\dir and path C:\dir\sub\x, the prefix matches, path[6] is a
					// backslash, and "sub\x" is searched under the node; C:\dirx fails the
					// backslash test.
					if (path.Substring(0, nodeLen) == nodePath)
					{
						if (path[nodeLen] == '\\')
						{
							ShellTreeNode found2 = FindPath(node, path.Substring(nodeLen + 1));
							if (found2 != null)
							{
								found.Add(found2);
							}
						}
					}
				}

				return;
			}

			foreach (ShellTreeNode child in node.Nodes)
			{
				FindPath(found, child, path);
			}
		}

		protected void FindPath(List<ShellTreeNode> found, TreeNodeCollection nodes, string path)
		{
			foreach (ShellTreeNode node in nodes)
			{
				FindPath(found, node, path);
			}
		}

		public void FindPath(out List<ShellTreeNode> found, string path)
		{
			// The trailing slash is cut so path compares with node paths, which are cut the same
			// way; the hidden root is searched before the visible top level.
			path = PathUtil.CutLastSlash(path);
			found = new List<ShellTreeNode>();

			if (HiddenRoot != null)
			{
				FindPath(found, HiddenRoot, path);
			}

			FindPath(found, Nodes, path);
		}

		/// <summary>
		/// onlyHas only updates whether an expander shows, which the hidden root never has;
		/// otherwise the children are rebuilt from Folders and Files and merged into the existing
		/// ones.
		/// </summary>
		public void UpdateChildren(ShellTreeNode node, bool onlyHas)
		{
			if (onlyHas)
			{
				if (node.IsHiddenRoot)
				{
					return;
				}

				UpdateHasChildren(node);
			}
			else
			{
				TreeNode[] children = CreateNodes(node, node.IsHiddenRoot);
				UpdateChildren(node, children);
			}
		}

		protected void OnBeforeDelete(TreeViewEventArgs e)
		{
			if (BeforeDelete != null)
			{
				BeforeDelete(this, e);
			}
		}

		protected void OnAfterDelete(TreeViewEventArgs e)
		{
			if (AfterDelete != null)
			{
				AfterDelete(this, e);
			}
		}

		protected void OnBeforeDragDrop(TreeViewEventArgs e)
		{
			if (BeforeDragDrop != null)
			{
				BeforeDragDrop(this, e);
			}
		}

		protected void OnAfterDragDrop(TreeViewEventArgs e)
		{
			if (AfterDragDrop != null)
			{
				AfterDragDrop(this, e);
			}
		}

		protected void OnBeforePaste(TreeViewEventArgs e)
		{
			if (BeforePaste != null)
			{
				BeforePaste(this, e);
			}
		}

		protected void OnAfterPaste(TreeViewEventArgs e)
		{
			if (AfterPaste != null)
			{
				AfterPaste(this, e);
			}
		}

		public void ClearTasks()
		{
			threads.ClearTasks(this);
		}

		/// <summary>
		/// Ignored during SelectNode's walk; SelectNode(idl) calls it once at the end.
		/// </summary>
		public void ResetTasks()
		{
			if (InSelectNode)
			{
				return;
			}

			threads.ResetTasks(this);
		}

		/// <summary>
		/// With a parent node, idl is taken relative to the parent's absolute ID list; without one,
		/// the node keeps idl and a null parent list, and the folder that reads it is idl's parent,
		/// or idl itself for the root. Folders get a dummy child unless skipped.
		/// </summary>
		protected ShellTreeNode CreateNode(ShellTreeNode node, ItemIDList idl, bool isFolder)
		{
			ItemIDList idl2;
			ItemIDList idlParent;

			if (node != null)
			{
				idlParent = idl2 = node.GetAbsoluteIDList();
			}
			else if (idl.IsRoot)
			{
				idlParent = idl;
				idl2 = null;
			}
			else
			{
				idl2 = null;
				idlParent = idl.Parent;
			}

			ShellTreeNode result;

			using (ShellFolder shellFolder = ShellFolder.FromIDList(idlParent))
			{
				result = new ShellTreeNode(shellFolder, idl2, idl);

				if (isFolder)
				{
					AddDummyIf(shellFolder, result);
				}
			}

			result.IsFolder = isFolder;
			result.IsFileCount = showFileCount;

			return result;
		}

		/// <summary>
		/// Gives a single dummy while the node's listing is missing. Otherwise folders come first,
		/// then files only with ShowFiles: 3 folders and 2 files give 5 entries with the files at 3
		/// and 4, or 3 entries with ShowFiles off. Hidden items are kept here and filtered by
		/// SetChildren.
		/// </summary>
		protected TreeNode[] CreateNodes(ShellTreeNode node, bool root)
		{
			if (node.Folders == null || node.Files == null)
			{
				return new TreeNode[] { ShellTreeNode.CreateDummy() };
			}

			ItemIDList idl = node.GetAbsoluteIDList();

			using (ShellFolder shellFolder = ShellFolder.FromIDList(idl))
			{
				int folders = node.Folders.Count;
				int files = showFiles ? node.Files.Count : 0;
				int count = folders + files;

				TreeNode[] children = new TreeNode[count];

				for (int i = 0; i < folders; ++i)
				{
					ShellTreeNode child;
					if (root)
					{
						child = new ShellTreeNode(shellFolder, null, idl + node.Folders[i]);
					}
					else
					{
						child = new ShellTreeNode(shellFolder, idl, node.Folders[i]);
					}
					child.IsFolder = true;
					child.IsFileCount = showFileCount;

					AddDummyIf(shellFolder, child);
					children[i] = child;
				}

				for (int i = 0; i < files; ++i)
				{
					ShellTreeNode child;
					if (root)
					{
						child = new ShellTreeNode(shellFolder, null, idl + node.Files[i]);
					}
					else
					{
						child = new ShellTreeNode(shellFolder, idl, node.Files[i]);
					}
					child.IsFolder = false;
					child.IsFileCount = showFileCount;

					children[folders + i] = child;
				}

				return children;
			}
		}

		/// <summary>
		/// Top-level nodes have no TreeNode parent; in hidden-root mode their logical parent is
		/// HiddenRoot.
		/// </summary>
		private ShellTreeNode ParentNode(ShellTreeNode node)
		{
			if (node.Parent != null)
			{
				return node.Parent as ShellTreeNode;
			}
			else if (HiddenRoot != null)
			{
				return HiddenRoot;
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Null when the node has no logical parent; OnTimer then leaves the renamed node where it
		/// is.
		/// </summary>
		private ShellTreeNodeComparer Comparer(ShellTreeNode node)
		{
			ShellTreeNode parent = ParentNode(node);
			if (parent == null)
			{
				return null;
			}
			return ChildComparer(parent);
		}

		/// <summary>
		/// The hidden root's children use a root-specific comparer; f is not disposed here, and
		/// callers wrap the comparer in using.
		/// </summary>
		private ShellTreeNodeComparer ChildComparer(ShellTreeNode parent)
		{
			ShellFolder f = ShellFolder.FromIDList(parent.GetAbsoluteIDList());

			if (parent.IsHiddenRoot)
			{
				return new ShellTreeNodeRootComparer(f);
			}
			else
			{
				return new ShellTreeNodeComparer(f);
			}
		}

		/// <summary>
		/// Used to keep nodes that hold the selection from being removed.
		/// </summary>
		protected bool HasSelected(TreeNode node)
		{
			return TreeViewUtil.IsOrChild(node, SelectedNode);
		}

		protected bool HasSelectedChild(TreeNode node)
		{
			return TreeViewUtil.IsChild(node, SelectedNode);
		}

		/// <summary>
		/// has true makes sure an expander shows by replacing the children with one dummy, unless a
		/// dummy is already there. has false removes the children, except when real children hold
		/// the selection.
		/// </summary>
		protected void UpdateHasChildren(ShellTreeNode node, bool has)
		{
			using (new TreeViewBeginUpdate(this))
			{
				if (has)
				{
					if (node.HasDummy)
					{
						return;
					}

					// Real children are dropped for the dummy, so they are built again when the
					// node next expands.
					node.Nodes.Clear();
					AddDummy(node);
				}
				else
				{
					if (node.Nodes.Count == 0)
					{
						return;
					}

					if (HasSelectedChild(node) && !node.HasDummy)
					{
						return;
					}

					node.Nodes.Clear();
				}
			}
		}

		/// <summary>
		/// A missing listing counts as having children. Otherwise the count is folders, plus files
		/// when ShowFiles is on, so 0 folders and 4 files show an expander only with ShowFiles.
		/// </summary>
		protected void UpdateHasChildren(ShellTreeNode node)
		{
			if (node.Folders == null || node.Files == null)
			{
				UpdateHasChildren(node, true);
			}
			else
			{
				int count = node.Folders.Count;
				if (showFiles)
				{
					count += node.Files.Count;
				}
				UpdateHasChildren(node, count > 0);
			}
		}

		/// <summary>
		/// Replaces the whole collection, then calls OnInsert on each new node once it is in the
		/// tree.
		/// </summary>
		protected void SetChildren_(TreeNodeCollection nodes, TreeNode[] children)
		{
			using (new TreeViewBeginUpdate(this))
			{
				nodes.Clear();
				nodes.AddRange(children);
				foreach (TreeNode node in children)
				{
					((ShellTreeNode)node).OnInsert();
				}
			}
		}

		/// <summary>
		/// In hidden-root mode the tree's top-level Nodes are the target. Unless ShowHidden is on,
		/// hidden items are filtered, and the array is copied only when something is removed: 5
		/// children with 2 hidden give a 3-element array.
		/// </summary>
		protected void SetChildren(ShellTreeNode node, TreeNode[] children)
		{
			TreeNodeCollection nodes = node.IsHiddenRoot ? Nodes : node.Nodes;

			if (showHidden)
			{
				SetChildren_(nodes, children);
			}
			else
			{
				int count = 0;
				foreach (TreeNode it in children)
				{
					if (!((ShellTreeNode)it).IsHidden)
					{
						++count;
					}
				}
				if (count == children.Length)
				{
					SetChildren_(nodes, children);
				}
				else
				{
					TreeNode[] children2 = new TreeNode[count];
					int index = 0;
					foreach (ShellTreeNode child in children)
					{
						if (!child.IsHidden)
						{
							children2[index++] = child;
						}
					}
					SetChildren_(nodes, children2);
				}
			}
		}

		/// <summary>
		/// Merges a sorted list of new children into the existing ones, so nodes that still exist
		/// keep their state; both lists must follow the comparer's order. A node that still holds
		/// only its dummy is simply replaced, unless the new list is itself just a dummy.
		/// </summary>
		protected void UpdateChildren(ShellTreeNode node, TreeNode[] children)
		{
			bool root = node.IsHiddenRoot;
			TreeNodeCollection nodes = root ? Nodes : node.Nodes;

			if (!root && node.HasDummy)
			{
				if (children.Length == 1)
				{
					if (((ShellTreeNode)children[0]).IsDummy)
					{
						return;
					}
				}

				SetChildren(node, children);

				return;
			}

			using (new TreeViewBeginUpdate(this))
			{
				using (ShellTreeNodeComparer compare = ChildComparer(node))
				{
					int i = 0;
					// Existing nodes that sort before the new child are removed; an equal node is
					// kept and the new child dropped; a new child with no match is inserted before
					// the current node. With existing [a, c, d] and new [b, c], a is removed, b is
					// inserted, c is kept, and d is removed at the end.
					foreach (ShellTreeNode child in children)
					{
						int res = -1;
						while (i < nodes.Count)
						{
							ShellTreeNode node2 = (ShellTreeNode)nodes[i];
							res = compare.Compare(child, node2);
							if (res <= 0)
							{
								break;
							}

							nodes.RemoveAt(i);
							res = -1;
						}

						// A match that is hidden while ShowHidden is off is removed, unless it is
						// or holds the selection.
						if (res == 0)
						{
							if (!showHidden && child.IsHidden)
							{
								if (!HasSelected(nodes[i]))
								{
									nodes.RemoveAt(i);
								}
								else
								{
									++i;
								}
							}
							else
							{
								++i;
							}
						}
						else
						{
							if (showHidden || !child.IsHidden)
							{
								nodes.Insert(i, child);
								child.OnInsert();
								++i;
							}
						}
					}
					// Nodes after the last new child have no match and are removed.
					while (i < nodes.Count)
					{
						nodes.RemoveAt(i);
					}

					// IsInvalid is cleared only on this merge path, not when a dummy was replaced.
					node.IsInvalid = false;
				}
			}
		}

		/// <summary>
		/// On a tick after the rename, the renamed node is moved to its sorted place among its
		/// siblings and kept in view if selected. AfterRename is raised after the field is cleared.
		/// </summary>
		protected void OnTimer(object sender, EventArgs e)
		{
			if (renamedNode != null)
			{
				using (ShellTreeNodeComparer comparer = Comparer(renamedNode))
				{
					if (comparer != null)
					{
						TreeViewUtil.FixPosition(renamedNode, comparer, true);
					}
				}

				if (SelectedNode == renamedNode)
				{
					renamedNode.EnsureVisible();
				}

				TreeViewEventArgs e2 = new TreeViewEventArgs(renamedNode);
				renamedNode = null;
				if (AfterRename != null)
				{
					AfterRename(this, e2);
				}
			}

			// Finished background tasks are applied here, on the UI thread, on every tick.
			threads.ProcessFinishedTasks(this);
		}

		/// <summary>
		/// Any clipboard change, including a later copy, removes the cut look.
		/// </summary>
		protected void ClipboardChanged(object sender, EventArgs e)
		{
			if (cutNode == null)
			{
				return;
			}

			TreeViewUtil.SetItemCut(cutNode, false);
			cutNode = null;
		}

		/// <summary>
		/// During a label edit every key goes to the edit box. Edit shortcuts are tried first;
		/// other unmodified keys, except Tab, Escape and F1 to F24, return false and skip command
		/// processing.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			if (editing)
			{
				return false;
			}

			if (EditableUtil.ProcessCmdKey(this, keyData))
			{
				return true;
			}

			Keys keyCode = keyData & Keys.KeyCode;
			if ((keyData & Keys.Modifiers) == 0 && keyCode != Keys.Tab && keyCode != Keys.Escape && !(keyCode >= Keys.F1 && keyCode <= Keys.F24))
			{
				return false;
			}

			return base.ProcessCmdKey(ref msg, keyData);
		}

		protected override void WndProc(ref Message m)
		{
			switch (m.Msg)
			{
				// Scrolling resets the background tasks, as wheel and resize do.
				case WM_VSCROLL:
					ResetTasks();
					break;
				case WM_HSCROLL:
					ResetTasks();
					break;

				// Posted by ContextMenu_Closed, so it runs after the close finishes;
				// closingContextMenu keeps the restore from raising select events, and any error
				// is swallowed.
				case WM_CONTEXTMENU_CLOSED:
					closingContextMenu = true;
					try
					{
						SelectedNode = selectedBeforeContextMenu;

						fromContextMenu = false;
						nodeContextMenu = null;
					}
					catch { }
					closingContextMenu = false;
					break;

				// Reapplies the cut node's look before each paint.
				case WinApi.WM_PAINT:
					TreeViewUtil.FixCutNodeTransparency(cutNode);
					break;
			}

			base.WndProc(ref m);
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			base.OnMouseWheel(e);
			ResetTasks();
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			ResetTasks();
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			lastDownEvent = e;
		}

		/// <summary>
		/// The node is found from the current cursor position, not from the click event.
		/// </summary>
		protected override void OnClick(EventArgs e)
		{
			base.OnClick(e);

			if (AutoExpand)
			{
				if (lastDownEvent != null && lastDownEvent.Button == MouseButtons.Left)
				{
					Point pcur = Cursor.Position;
					Point pos = PointToClient(pcur);

					TreeViewHitTestInfo hit = HitTest(pos);
					if (hit != null)
					{
						if (hit.Node != null && hit.Location != TreeViewHitTestLocations.PlusMinus)
						{
							SelectedNode = hit.Node;
							hit.Node.Toggle();
						}
					}
				}
			}
		}

		/// <summary>
		/// Hooks Opening and Closed on each strip that gets assigned.
		/// </summary>
		protected override void OnContextMenuStripChanged(EventArgs e)
		{
			if (ContextMenuStrip != null)
			{
				ContextMenuStrip.Opening += ContextMenu_Opening;
				ContextMenuStrip.Closed += ContextMenu_Closed;
			}
		}

		/// <summary>
		/// Records the hit node (null on empty space) and the prior selection, then selects the hit
		/// node through base.SelectedNode so selectedBeforeContextMenu keeps the old one.
		/// openingContextMenu suppresses select events, and errors are swallowed.
		/// </summary>
		private void ContextMenu_Opening(object sender, System.ComponentModel.CancelEventArgs e)
		{
			openingContextMenu = true;

			try
			{
				Point pcur = Cursor.Position;
				Point pos = PointToClient(pcur);

				TreeViewHitTestInfo hit = HitTest(pos);

				fromContextMenu = true;
				nodeContextMenu = hit.Node;

				selectedBeforeContextMenu = SelectedNode;
				base.SelectedNode = hit.Node;
			}
			catch { }

			openingContextMenu = false;
		}

		private void ContextMenu_Closed(object sender, ToolStripDropDownClosedEventArgs e)
		{
			WinApi.PostMessage(Handle, WM_CONTEXTMENU_CLOSED, IntPtr.Zero, IntPtr.Zero);
		}

		/// <summary>
		/// The children are rebuilt from the node's current listing just before it opens, and the
		/// node is marked invalid for a later refresh.
		/// </summary>
		protected override void OnBeforeExpand(TreeViewCancelEventArgs e)
		{
			base.OnBeforeExpand(e);

			if (InSelectNode)
			{
				return;
			}

			AutoEnsureVisible = false;

			ShellTreeNode node = (ShellTreeNode)e.Node;
			if (node == null)
			{
				return;
			}

			UpdateChildren(node, false);
			node.IsInvalid = true;

			ResetTasks();
		}

		protected override void OnAfterExpand(TreeViewEventArgs e)
		{
			base.OnAfterExpand(e);

			if (InSelectNode)
			{
				return;
			}

			if (updater != null)
			{
				updater.Refresh();
			}
		}

		/// <summary>
		/// Collapsing first collapses the whole subtree of each child, so a later expand opens only
		/// one level.
		/// </summary>
		protected override void OnBeforeCollapse(TreeViewCancelEventArgs e)
		{
			base.OnBeforeCollapse(e);

			AutoEnsureVisible = false;

			if (collpaseChildren)
			{
				foreach (ShellTreeNode child in ((ShellTreeNode)e.Node).Nodes)
				{
					child.Collapse(false);
				}
			}
		}

		protected override void OnAfterCollapse(TreeViewEventArgs e)
		{
			base.OnAfterCollapse(e);
			ResetTasks();

			if (updater != null)
			{
				updater.Refresh();
			}
		}

		/// <summary>
		/// Every selection change, including the temporary ones, turns AutoEnsureVisible off.
		/// </summary>
		protected override void OnBeforeSelect(TreeViewCancelEventArgs e)
		{
			if (!openingContextMenu && !closingContextMenu && !dragging)
			{
				base.OnBeforeSelect(e);
			}

			AutoEnsureVisible = false;
		}

		protected override void OnAfterSelect(TreeViewEventArgs e)
		{
			if (!openingContextMenu && !closingContextMenu && !dragging)
			{
				base.OnAfterSelect(e);
			}
		}

		#region Label edit

		protected override void OnBeforeLabelEdit(NodeLabelEditEventArgs e)
		{
			base.OnBeforeLabelEdit(e);

			// Edit is allowed only for items the shell can rename. The edit box then starts with
			// the editing name, which may differ from the display text, for example when file
			// extensions are hidden. CancelEdit is set only where the edit is refused, because
			// Mono's TreeView ends the edit as soon as it is set.
			ShellTreeNode node = e.Node as ShellTreeNode;
			if (node == null)
			{
				e.CancelEdit = true;
				return;
			}

			ItemIDList idl = node.GetAbsoluteIDList();
			if (idl == null)
			{
				e.CancelEdit = true;
				return;
			}

			SFGAO sfgao = SFGAO.CANRENAME;
			idl.GetAttributesOf(ref sfgao);
			if ((sfgao & SFGAO.CANRENAME) == 0)
			{
				e.CancelEdit = true;
				return;
			}

			editing = true;

			SHGDN shgdn = SHGDN.INFOLDER | SHGDN.FOREDITING;
			string name = idl.GetDisplayName(shgdn);

			TreeViewUtil.SetTextBeforeLabelEdit(this, name);
			e.CancelEdit = false;
		}

		/// <summary>
		/// The tree never accepts the typed label (CancelEdit is true); the shell renames the item
		/// instead, and the node text is refreshed from the shell. An empty label, an unchanged
		/// editing name or a failing SetNameOf leaves the item as it was.
		/// </summary>
		protected override void OnAfterLabelEdit(NodeLabelEditEventArgs e)
		{
			base.OnAfterLabelEdit(e);

			e.CancelEdit = true;

			ShellTreeNode node = e.Node as ShellTreeNode;
			if (node == null || string.IsNullOrEmpty(e.Label))
			{
				editing = false;
				return;
			}

			ItemIDList idl = node.GetAbsoluteIDList();
			if (idl == null)
			{
				editing = false;
				return;
			}
			SHGDN shgdn = SHGDN.INFOLDER | SHGDN.FOREDITING;
			if (idl.GetDisplayName(shgdn) == e.Label)
			{
				editing = false;
				return;
			}

			ItemIDList idl2;

			try
			{
				idl.SetNameOf(Handle, e.Label, out idl2);
			}
			catch
			{
				editing = false;
				return;
			}

			// A top-level node holds a full ID list, so the new relative ID is appended to the old
			// parent list.
			string text = node.Text;
			if (node.Parent != null)
			{
				node.IDList = idl2;
			}
			else
			{
				ItemIDList idlRelX = idl.Parent;
				if (idlRelX == null)
				{
					node.IDList = idl2;
				}
				else
				{
					node.IDList = idlRelX + idl2;
				}
			}

			// Polls up to 10 times, 100 ms apart (about one second at most on the UI thread),
			// until the node's text differs from the old text.
			for (int i = 0; i < 10; ++i)
			{
				if (text != node.Text)
				{
					break;
				}
				System.Threading.Thread.Sleep(100);
				node.UpdateText();
			}

			// OnTimer will re-sort the node and raise AfterRename.
			renamedNode = node;

			editing = false;
		}

		#endregion

		#region Drag & Drop

		/// <summary>
		/// Drags the node's shell data object. The node is selected during the drag while dragging
		/// is set, and the old selection is restored afterwards; BeforeDragDrop and AfterDragDrop
		/// always come as a pair, and errors during the drag are swallowed.
		/// </summary>
		protected override void OnItemDrag(ItemDragEventArgs e)
		{
			if (!AllowDrag)
			{
				return;
			}

			ShellTreeNode node = e.Item as ShellTreeNode;
			if (node == null)
			{
				return;
			}

			ItemIDList idl = node.GetAbsoluteIDList();
			if (idl == null)
			{
				return;
			}

			DataObject dio = idl.GetDataObject(Handle);
			if (dio == null)
			{
				return;
			}

			dragging = true;
			selectedBeforeDragging = SelectedNode;
			SelectedNode = node;

			TreeViewEventArgs eventArgs = new TreeViewEventArgs(node);
			try
			{
				OnBeforeDragDrop(eventArgs);

				Focus();
				DoDragDrop(dio, DragDropEffects.Copy | DragDropEffects.Move | DragDropEffects.Link | DragDropEffects.Scroll);
				base.OnItemDrag(e);
			}
			catch { }

			OnAfterDragDrop(eventArgs);

			dragging = false;
			SelectedNode = selectedBeforeDragging;
		}

		/// <summary>
		/// Takes a screen point from the itemizer and converts it to client coordinates.
		/// </summary>
		protected object HitTestItem(Point pt)
		{
			return GetNodeAt(PointToClient(pt));
		}
		
		protected object GetDropHilightItem()
		{
			return dropHilight;
		}
		
		/// <summary>
		/// A node argument moves the hilite to it from the previous node; null clears the hilite.
		/// </summary>
		protected void SetDropHiliteItem(object obj)
		{
			TreeNode node = obj as TreeNode;
			if (node != null)
			{
				if (dropHilight == node)
				{
					return;
				}

				if (dropHilight != null)
				{
					TreeViewUtil.SetItemDropHilite(dropHilight, false);
				}

				TreeViewUtil.SetItemDropHilite(node, true);
				dropHilight = node;
			}
			else
			{
				// The field is cleared with the hilight, so entering the same node again hilites it.
				if (dropHilight != null)
				{
					TreeViewUtil.SetItemDropHilite(dropHilight, false);
					dropHilight = null;
				}
			}
		}

		protected void DragEnterItem(object sender, DragEventArgs e)
		{
			ShellTreeNode node = sender as ShellTreeNode;
			if (node == null)
			{
				return;
			}

			// The drop target is the node's absolute ID list; the over, drop and leave events that
			// follow go to the same shellDrop.
			shellDrop.DragEnter(this, node.GetAbsoluteIDList(), e);
		}
		
		protected void DragOverItem(object sender, DragEventArgs e)
		{
			shellDrop.DragOver(e);
		}
		
		protected void DragDropItem(object sender, DragEventArgs e)
		{
			shellDrop.DragDrop(e);
		}
		
		protected void DragLeaveItem(object sender, EventArgs e)
		{
			shellDrop.DragLeave(e);
		}

		#endregion
	}
}
