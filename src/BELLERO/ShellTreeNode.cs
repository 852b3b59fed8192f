/*
 * Represents a shell item as a WinForms tree node that stores only its relative item ID list. The
 * absolute list is rebuilt when needed by joining the ancestors' lists from the root down. Display
 * text and icons come from the parent ShellFolder at construction, or later from the absolute
 * list. A node with no ID list is a "loading" placeholder. State bits share one flags field,
 * cached folder and file lists drive the count suffix and NeedCache, and two comparers order
 * siblings with folders first.
 */
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

namespace BELLERO
{
	/// <summary>
	/// シェルフォルダーのノード
	/// </summary>
	public class ShellTreeNode : TreeNode
	{
		#region 基本フィールド

		/// <summary>
		/// フラグ
		/// </summary>
		[System.Flags]
		protected enum Flags : uint
		{
			/// <summary>
			/// Each member is a separate bit, so several states can be combined in the single flags
			/// field; None means no bit is set.
			/// </summary>
			None		= 0,
			Dummy		= 1 << 0,
			Folder		= 1 << 1,
			FileCount	= 1 << 2,
			Invalid		= 1 << 3,
			HiddenRoot  = 1 << 4,
			Hidden		= 1 << 5
		}

		/// <summary>
		/// フラグ
		/// </summary>
		protected Flags flags;

		/// <summary>
		/// パス
		/// </summary>
		private ItemIDList idl;

		#endregion

		#region サブフォルダー、ファイル
		/// <summary>
		/// サブフォルダー
		/// </summary>
		private List<ItemIDList> folders;

		/// <summary>
		/// ファイル
		/// </summary>
		private List<ItemIDList> files;
		#endregion

		#region 構築、破棄

		/// <summary>
		/// コンストラクター
		/// </summary>
		protected ShellTreeNode()
		{
			// Creates the placeholder node with no ID list that CreateDummy returns.
			InitializeDummyComponent();
		}

		/// <summary>
		/// コンストラクター
		/// </summary>
		public ShellTreeNode(ShellFolder folder, ItemIDList parent, ItemIDList idl)
		{
			InitializeComponent(folder, parent, idl);	
		}
		#endregion

		#region 初期化
		/// <summary>
		/// インスタンスの初期化
		/// </summary>
		private void InitializeDummyComponent()
		{
			idl = null;

			// Marks the node so that HasDummy on its parent can find this placeholder among the
			// parent's Nodes.
			IsDummy = true;

			ImageIndex =
			SelectedImageIndex = ShellInfo.Get.UnknownFileIconIndex;

			// Because idl is null here, this always sets the loading text.
			UpdateText();
		}

		/// <summary>
		/// インスタンスの初期化
		/// </summary>
		private void InitializeComponent(ShellFolder folder, ItemIDList parent, ItemIDList idl)
		{
			this.idl = idl;

			var abs = parent != null? parent + idl: idl;

			ImageIndex = abs.IconIndex();
			SelectedImageIndex = abs.OpenIconIndex();

			UpdateText(folder);
			UpdateAttributes(folder);
		}
		#endregion

		#region インサート
		/// <summary>
		/// インサート通知
		/// </summary>
		public void OnInsert()
		{
			// Returns null for a placeholder, so placeholders get no overlay, but their children
			// are still visited below.
			var	abs = GetAbsoluteIDList();
			if(abs != null)
			{
				// attributes is in/out: it asks only for the link and share bits, and the answer
				// picks the overlay. An index of 0 or less leaves the node without an overlay.
				SFGAO	attributes = SFGAO.LINK | SFGAO.SHARE;
				abs.GetAttributesOf(ref attributes);

				var index = ShellInfo.Get.GetIconOverlayIndex(attributes);
				if(index > 0)
				{
					TreeViewUtil.SetOverlayIndex(this, index);
				}
			}

			// Recurses so that the whole subtree receives overlays. Every child must be a
			// ShellTreeNode, because foreach casts each one.
			foreach(ShellTreeNode child in Nodes)
			{
				child.OnInsert();
			}
		}
		#endregion

		#region テキスト
		/// <summary>
		/// テキストの更新
		/// </summary>
		public void UpdateText()
		{
			if(idl == null)
			{
				Text = "読み込み中...";
				return;
			}

			var abs = GetAbsoluteIDList();
			if(abs == null)
			{
				Text = "読み込み中...";
				return;
			}

			// With no parent folder at hand, the name is resolved from the full absolute list that
			// GetAbsoluteIDList builds from the ancestors.
			UpdateText(abs.GetDisplayName());
		}

		/// <summary>
		/// テキストを更新する
		/// </summary>
		private void UpdateText(ShellFolder parent)
		{
			if(idl == null)
			{
				Text = "読み込み中...";
				return;
			}

			// Ptr is used only while the list is pinned; finally releases the pin even if
			// GetDisplayNameOf throws.
			idl.Pin();
			try
			{
				// The parent folder resolves only the last item ID of this node's relative list.
				UpdateText(parent.GetDisplayNameOf(ItemIDList.FindLastID(idl.Ptr)));
			}
			finally
			{
				idl.Unpin();
			}
		}

		/// <summary>
		/// テキストを更新する
		/// </summary>
		private void UpdateText(string name)
		{
			var builder = new StringBuilder();
			builder.Append(name);

			// For example, a folder named "Docs" shows "Docs (?)" when files is null, "Docs (3)"
			// with three files, and plain "Docs" with none.
			if(IsFileCount && IsFolder)
			{
				if(files == null)
				{
					builder.Append(" (?)");
				}
				else if(files.Count > 0)
				{
					builder.Append(" (" + files.Count + ")");
				}
			}

			Text = builder.ToString();
		}
		#endregion

		#region 属性
		/// <summary>
		/// 属性を更新する
		/// </summary>
		private void UpdateAttributes(ShellFolder parent)
		{
			// Only the hidden bit is requested; after the call, the same variable holds whether
			// the item is hidden.
			SFGAO attributes = SFGAO.HIDDEN;

			idl.Pin();
			try
			{
				parent.GetAttributesOf(ItemIDList.FindLastID(idl.Ptr), ref attributes);
			}
			finally
			{
				idl.Unpin();
			}

			IsHidden = (attributes & SFGAO.HIDDEN) != 0;
		}
		#endregion

		#region パス
		/// <summary>
		/// パス
		/// </summary>
		public ItemIDList IDList
		{
			get
			{
				return idl;
			}
			set
			{
				idl = value;
				// The new list takes effect in the label at once, through the absolute list.
				UpdateText();
			}
		}
		#endregion

		#region 絶対パス
		/// <summary>
		/// 絶対パスを取得する
		/// </summary>
		public ItemIDList GetAbsoluteIDList()
		{
			if(idl == null)
			{
				return null;
			}

			// GetAncestors returns the nearest ancestors only as far as the chain of ShellTreeNode
			// parents reaches, ordered root first, without this node.
			List<ShellTreeNode>	ancestors = GetAncestors(this);

			//親がいない場合はそのまま。
			int	count = ancestors.Count;
			if(count == 0)
			{
				return idl;
			}

			//親を結合する
			count++;
			ancestors.Add(this);

			// Example: root R, child S and this node T give R+S+T, joined left to right in tree
			// order.
			ItemIDList	abs = ancestors[0].IDList;

			for(int i = 1;i < count;i++)
			{
				abs = abs + ancestors[i].IDList;
			}

			return abs;
		}

		/// <summary>
		/// パスを取得する
		/// </summary>
		public string GetPath()
		{
			var abs = GetAbsoluteIDList();
			if(abs == null)
			{
				return null;
			}

			return abs.Path();
		}
		#endregion

		#region サブフォルダー、ファイル
		/// <summary>
		/// サブフォルダー
		/// </summary>
		public List<ItemIDList> Folders
		{
			get
			{
				return folders;
			}
			set
			{
				folders = value;
			}
		}

		/// <summary>
		///	ファイル
		/// </summary>
		public List<ItemIDList> Files
		{
			get
			{
				return files;
			}
			set
			{
				files = value;
			}
		}
		#endregion

		#region フラグ

		/// <summary>
		/// フラグを検査する
		/// </summary>		
		protected bool TestFlags(Flags mask)
		{
			return BitUtil.Test((uint)flags, (uint)mask);
		}

		/// <summary>
		/// フラグを設定する
		/// </summary>		
		protected bool SetFlags(Flags mask, bool value)
		{
			var f = (Flags)BitUtil.Set((uint)flags, (uint)mask, value);

			// The return value is true when the bit already had the requested value; the property
			// setters ignore it.
			bool unchanged = f == flags;
			flags = f;

			return unchanged;
		}
		#endregion

		#region 属性プロパティ

		/// <summary>
		/// ダミー属性
		/// </summary>
		public bool IsDummy
		{
			get
			{
				return TestFlags(Flags.Dummy);
			}
			set
			{
				SetFlags(Flags.Dummy, value);
			}
		}
		/// <summary>
		/// フォルダー属性
		/// </summary>
		public bool IsFolder
		{
			get
			{
				return TestFlags(Flags.Folder);
			}
			set
			{
				SetFlags(Flags.Folder, value);
			}
		}

		/// <summary>
		/// ファイルカウント属性
		/// </summary>
		public bool IsFileCount
		{
			get
			{
				return TestFlags(Flags.FileCount);
			}
			set
			{
				SetFlags(Flags.FileCount, value);
			}
		}

		/// <summary>
		/// 不正属性
		/// </summary>
		public bool IsInvalid
		{
			get
			{
				return TestFlags(Flags.Invalid);
			}
			set
			{
				SetFlags(Flags.Invalid, value);
			}
		}

		/// <summary>
		/// 不可視のルート属性
		/// </summary>
		public bool IsHiddenRoot
		{
			get
			{
				return TestFlags(Flags.HiddenRoot);
			}
			set
			{
				SetFlags(Flags.HiddenRoot, value);
			}
		}
		
		/// <summary>
		/// 不可視属性
		/// </summary>
		public bool IsHidden
		{
			get
			{
				return TestFlags(Flags.Hidden);
			}
			set
			{
				SetFlags(Flags.Hidden, value);
			}
		}

		/// <summary>
		/// キャッシュが必要か
		/// </summary>
		public bool NeedCache
		{
			get
			{
				// Caching is needed only for a visible folder with a path whose folder list or
				// file list is still missing.
				if(idl == null)
				{
					return false;
				}

				if(!IsFolder)
				{
					return false;
				}

				if(folders != null && files != null)
				{
					return false;
				}

				var abs = GetAbsoluteIDList();
				if(abs == null)
				{
					return false;
				}

				string path = abs.Path();

				//フロッピーディスクは除外する
				if(path == @"A:\")
				{
					return false;
				}
				if(path == @"B:\")
				{
					return false;
				}

				if(!IsVisible)
				{
					return false;
				}

				return true;
			}
		}

		/// <summary>
		/// ダミーを保持しているか
		/// </summary>
		public bool HasDummy
		{
			get
			{
				// Only direct children are checked, not deeper levels.
				foreach(ShellTreeNode node in Nodes)
				{
					if(node.IsDummy)
					{
						return true;
					}
				}

				return false;
			}
		}

		#endregion

		#region 検査メソッド
		/// <summary>
		/// 祖先を取得する
		/// </summary>
		public static List<ShellTreeNode> GetAncestors(ShellTreeNode node)
		{
			var ancestors = new List<ShellTreeNode>();

			for(;;)
			{
				// Stops at the first parent that is null or not a ShellTreeNode; Insert(0) keeps
				// the list ordered root first.
				node = node.Parent as ShellTreeNode;
				if(node == null)
				{
					break;
				}

				ancestors.Insert(0, node);
			}

			return ancestors;
		}
		#endregion

		#region 作成メソッド

		/// <summary>
		/// ダミーノードを作成する
		/// </summary>
		public static ShellTreeNode CreateDummy()
		{
			return new ShellTreeNode();
		}

		#endregion
	}

	#region ツリーノードを比較するクラス
	/// <summary>
	/// ツリーノードを比較するクラス
	/// </summary>
	public class ShellTreeNodeComparer : System.Collections.Generic.IComparer<ShellTreeNode>,
				System.Collections.Generic.IComparer<TreeNode>,
				System.IDisposable
	{
		#region シェルフォルダー
		/// <summary>
		/// シェルフォルダー
		/// </summary>
		protected ShellFolder shellFolder;

		/// <summary>
		/// シェルフォルダー
		/// </summary>
		public ShellFolder ShellFolder
		{
			get
			{
				return shellFolder;
			}
		}
		#endregion

		#region 構築、破棄

		/// <summary>
		/// コンストラクター
		/// </summary>
		public ShellTreeNodeComparer(ShellFolder shellFolder)
		{
			this.shellFolder = shellFolder;
		}

		/// <summary>
		/// 解放
		/// </summary>
		public void Dispose()
		{
			// The comparer owns the folder passed to its constructor and disposes it here.
			shellFolder.Dispose();
		}
		#endregion

		#region 比較
		/// <summary>
		/// 比較
		/// </summary>
		public virtual int Compare(ShellTreeNode a, ShellTreeNode b)
		{
			// bool.CompareTo ranks true above false. Example: a folder and b file gives 1, negated
			// to -1, so folders sort first.
			int bFolder = a.IsFolder.CompareTo(b.IsFolder);
			if(bFolder != 0)
			{
				return -bFolder;
			}

			// The whole relative lists of both nodes go to the folder's CompareIDs.
			return shellFolder.CompareIDs(a.IDList, b.IDList);
		}
		/// <summary>
		/// 比較
		/// </summary>
		public int Compare(TreeNode a, TreeNode b)
		{
			// Lets the same comparer sort collections typed as TreeNode.
			return Compare(a as ShellTreeNode, b as ShellTreeNode);
		}
		#endregion
	}
	#endregion

	#region ツリーノード(ルート)を比較するクラス
	/// <summary>
	/// ツリーノードを比較するクラス
	/// </summary>
	public class ShellTreeNodeRootComparer : ShellTreeNodeComparer
	{
		#region 構築、破棄

		/// <summary>
		/// コンストラクター
		/// </summary>
		public ShellTreeNodeRootComparer(ShellFolder shellFolder) : base(shellFolder)
		{
		}
		#endregion

		#region 比較
		/// <summary>
		/// 比較
		/// </summary>
		public override int Compare(ShellTreeNode a, ShellTreeNode b)
		{
			int bFolder = a.IsFolder.CompareTo(b.IsFolder);
			if(bFolder != 0)
			{
				return -bFolder;
			}

			// Both lists stay pinned while their pointers are read, and only the last item ID of
			// each is compared.
			a.IDList.Pin();
			b.IDList.Pin();
			try
			{
				return shellFolder.CompareIDs(ItemIDList.FindLastID(a.IDList.Ptr), ItemIDList.FindLastID(b.IDList.Ptr));
			}
			finally
			{
				a.IDList.Unpin();
				b.IDList.Unpin();
			}
		}
		#endregion
	}
	#endregion
}
