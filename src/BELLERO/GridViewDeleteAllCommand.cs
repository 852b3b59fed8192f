/*
 * Clears every item from both the list and the grid after a yes/no confirmation.
 */
using System;
using System.Windows.Forms;

namespace BELLERO {
	// 列要素すべて削除
	public class GridViewDeleteAllCommand : GridViewCommand {
		public GridViewDeleteAllCommand(Control parent, DataGridView view, System.Collections.IList list)
			: base(parent, view, list) {
		}

		public override void DoImpl(bool exec) {
			// The empty check also runs when exec is false, so a check-only call still reports
			// that nothing can be deleted.
			if (list.Count == 0) {
				throw new Exception(Properties.Resources.StringErrDeleteNone);
			}

			if (!exec) {
				// 実行しない
				return;
			}

			var fq = new FormQuery();
			if (fq.QueryYesNo(parent, Properties.Resources.StringQueryDeleteAll) != DialogResult.Yes) {
				return;
			}
			// The grid row count is zeroed before the list is cleared. ListChanged is raised only
			// after the user has confirmed.
			view.RowCount = 0;
			list.Clear();
			OnListChanged(EventArgs.Empty);
		}
	}
}
