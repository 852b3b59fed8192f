/*
 * Pairs TreeView.BeginUpdate with EndUpdate through Dispose, so a using block suspends redrawing
 * for its scope.
 */
using System;
using System.Windows.Forms;

namespace BELLERO
{
	public class TreeViewBeginUpdate : IDisposable
	{
		TreeView treeView;

		public TreeViewBeginUpdate(TreeView treeView)
		{
			this.treeView = treeView;
			treeView.BeginUpdate();
		}
		public void Dispose()
		{
			treeView.EndUpdate();
		}
	}
}
