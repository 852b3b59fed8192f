/*
 * Helpers that change native tree-view item state bits and move tree nodes. Cut, drop-highlight
 * and overlay updates all go through SetItemState, which sends one TVM_SETITEMW message with a
 * TVITEM naming the node's handle. The other helpers test node ancestry, replace the label-edit
 * text and re-sort a renamed node among its siblings.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace BELLERO
{
	/// <summary>
	/// TreeView のネイティブな項目状態 (TVM_*, TVIS_*) とノード位置の補助。
	/// </summary>
	public static class TreeViewUtil
	{
		private const int TVM_SETITEMW = 0x113F;
		private const int TVM_GETEDITCONTROL = 0x110F;
		private const int WM_SETTEXT = 0x000C;
		private const uint TVIF_STATE = 0x0008;
		private const uint TVIF_HANDLE = 0x0010;
		private const uint TVIS_CUT = 0x0004;
		private const uint TVIS_DROPHILITED = 0x0008;
		private const uint TVIS_OVERLAYMASK = 0x0F00;

		/// <summary>
		/// Laid out to match the native item record passed by reference, so field order and types
		/// must not change; SetItemState fills only mask, hItem, state and stateMask and leaves the
		/// rest zero.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		private struct TVITEM
		{
			public uint mask;
			public IntPtr hItem;
			public uint state;
			public uint stateMask;
			public IntPtr pszText;
			public int cchTextMax;
			public int iImage;
			public int iSelectedImage;
			public int cChildren;
			public IntPtr lParam;
		}

		/// <summary>
		/// Overload that marshals a pointer to the TVITEM so the control can read it during the
		/// synchronous send.
		/// </summary>
		[DllImport("User32.dll", EntryPoint = "SendMessageW", CharSet = CharSet.Unicode)]
		private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, ref TVITEM lParam);

		/// <summary>
		/// Overload that passes the string as a pointer to a UTF-16 buffer; it is used to send
		/// WM_SETTEXT to the edit control.
		/// </summary>
		[DllImport("User32.dll", EntryPoint = "SendMessageW", CharSet = CharSet.Unicode)]
		private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, string lParam);

		/// <summary>
		/// Changes only the bits set in stateMask to their values in state and leaves the item's
		/// other state bits alone; a null node, or one not yet in a TreeView, is ignored.
		/// </summary>
		private static void SetItemState(TreeNode node, uint state, uint stateMask)
		{
			if (node == null || node.TreeView == null)
			{
				return;
			}
			var item = new TVITEM();
			// TVIF_HANDLE | TVIF_STATE tells the control to find the item by hItem and to read
			// just the state fields.
			item.mask = TVIF_HANDLE | TVIF_STATE;
			item.hItem = node.Handle;
			item.state = state;
			item.stateMask = stateMask;
			SendMessage(node.TreeView.Handle, TVM_SETITEMW, IntPtr.Zero, ref item);
		}

		public static void SetItemCut(TreeNode node, bool cut)
		{
			// Passing 0 with the TVIS_CUT mask clears the cut bit; passing TVIS_CUT sets it.
			SetItemState(node, cut ? TVIS_CUT : 0, TVIS_CUT);
		}

		public static void SetItemDropHilite(TreeNode node, bool hilite)
		{
			SetItemState(node, hilite ? TVIS_DROPHILITED : 0, TVIS_DROPHILITED);
		}

		/// <summary>
		/// INDEXTOOVERLAYMASK(index) を設定する。
		/// </summary>
		public static void SetOverlayIndex(TreeNode node, int index)
		{
			// The overlay index is shifted into the bits above 8, so index 2 becomes 0x200, inside
			// TVIS_OVERLAYMASK (0x0F00); only indexes 0 to 15 fit that mask.
			SetItemState(node, (uint)index << 8, TVIS_OVERLAYMASK);
		}

		/// <summary>
		/// 描画で切り取り状態が消えることがあるので、切り取りノードの状態を付け直す。
		/// </summary>
		public static void FixCutNodeTransparency(TreeNode cutNode)
		{
			if (cutNode == null)
			{
				return;
			}
			SetItemCut(cutNode, true);
		}

		/// <summary>
		/// ラベル編集を始める前に、編集コントロールの文字列を差し替える。
		/// </summary>
		public static void SetTextBeforeLabelEdit(TreeView view, string text)
		{
			// The edit control handle comes back zero when no label edit is active, and then
			// nothing is sent.
			var edit = WinApi.SendMessage(view.Handle, TVM_GETEDITCONTROL, IntPtr.Zero, IntPtr.Zero);
			if (edit == IntPtr.Zero)
			{
				return;
			}
			SendMessage(edit, WM_SETTEXT, IntPtr.Zero, text);
		}

		/// <summary>
		/// child が node 自身か、その子孫なら true。
		/// </summary>
		public static bool IsOrChild(TreeNode node, TreeNode child)
		{
			// A null child never matches; otherwise identity is checked before the parent walk.
			return child != null && (child == node || IsChild(node, child));
		}

		/// <summary>
		/// child が node の子孫なら true。
		/// </summary>
		public static bool IsChild(TreeNode node, TreeNode child)
		{
			if (node == null || child == null)
			{
				return false;
			}
			// The walk starts at child.Parent, so node == child gives false here, and it ends at a
			// root whose Parent is null.
			for (var p = child.Parent; p != null; p = p.Parent)
			{
				if (p == node)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// 名前の変わったノードを、兄弟の中の comparer の順の位置へ移す。
		/// select なら、選択されていたノードを選択し直す。
		/// </summary>
		public static void FixPosition(ShellTreeNode node, IComparer<TreeNode> comparer, bool select)
		{
			// Root nodes have no Parent, so their siblings are the TreeView's own Nodes; a node in
			// neither is left where it is.
			var siblings = node.Parent != null ? node.Parent.Nodes : node.TreeView != null ? node.TreeView.Nodes : null;
			if (siblings == null)
			{
				return;
			}
			var view = node.TreeView;
			// Selection is read before Remove because removing the selected node can move the
			// TreeView's selection to another node.
			bool selected = view != null && view.SelectedNode == node;
			siblings.Remove(node);
			int index = 0;
			// This linear scan assumes the other siblings are already in comparer order and puts
			// the node after every sibling that compares less or equal. With siblings a, c, e and
			// node d, the loop stops at e (index 2), giving a, c, d, e.
			while (index < siblings.Count && comparer.Compare(siblings[index], node) <= 0)
			{
				++index;
			}
			siblings.Insert(index, node);
			// With select false, the selection stays wherever the TreeView put it after the
			// removal.
			if (select && selected)
			{
				view.SelectedNode = node;
			}
		}
	}
}
