/*
 * Deletes the grid's selected rows from the list after asking the user, then resizes the grid to
 * the shorter list and raises ListChanged.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace BELLERO {
	// 選択された列要素削除
	public class GridViewDeleteCommand : GridViewCommand {
		public delegate void RemoveAtFunc(int index);

		/// <summary>
		/// Optional replacement for list.RemoveAt, called with each row index to remove; when it is
		/// null, the list's own RemoveAt is used.
		/// </summary>
		public RemoveAtFunc RemoveAt = null;

		public GridViewDeleteCommand(Control parent, DataGridView view, IList list)
			: base(parent, view, list) {
		}

		public override void DoImpl(bool exec) {
			int nSel = view.SelectedRows.Count;
			if (nSel <= 0) {
				throw new Exception(Properties.Resources.StringErrDeleteNone);
			}

			if (!exec) {
				// 実行しない
				return;
			}

			// 削除確認
			var query = string.Format(Properties.Resources.StringQueryDeleteSelected, nSel);
			var fq = new FormQuery();
			if (fq.QueryYesNo(parent, query) != DialogResult.Yes) {
				return; // キャンセル
			}

			// 選択されたロウインデックスを取得
			var selects = new int[nSel];
			for (var i = 0; i < nSel; ++i) {
				selects[i] = view.SelectedRows[i].Index;
			}
			// Indices are sorted and removed from the highest down, so each removal leaves the
			// pending indices unshifted: selected rows 2, 7 and 5 are removed as 7, 5, 2.
			Array.Sort(selects);

			// 逆順に削除
			for (var i = nSel - 1; i >= 0; --i) {
				if (this.RemoveAt != null) {
					this.RemoveAt(selects[i]);
				} else {
					list.RemoveAt(selects[i]);
				}
			}

			// 削除のみ。
			view.ClearSelection();
			view.RowCount = list.Count;
			view.Invalidate();
			OnListChanged(EventArgs.Empty);
		}
	}
}
