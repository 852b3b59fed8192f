/*
 * Makes the right-clicked element the selection unless it is already selected, so a following
 * context menu acts on what was clicked. Header clicks arrive with an index of -1.
 */
using System.Windows.Forms;

namespace BELLERO {
	// 右クリック時のコンテキストメニューを出す前に呼ぶ必要がある。
	public class GridViewRSelectCommand : GridViewCellMouseCommand {
		public GridViewRSelectCommand(Control parent, DataGridView view, System.Collections.IList list)
			: base(parent, view, list) {
		}

		public override void DoImpl(bool exec) {
			if (!exec) {
				return;
			}

			var mode = view.SelectionMode;
			var mouseEvent = this.e as DataGridViewCellMouseEventArgs;
			var rowIndex = mouseEvent.RowIndex;
			var columnIndex = mouseEvent.ColumnIndex;

			// Both indices negative means the top-left corner header, which selects everything.
			if (rowIndex < 0 && columnIndex < 0) {
				view.SelectAll();
				return;
			}

			// A column header click changes the selection only in column selection modes; in other
			// modes it does nothing.
			if (rowIndex < 0) {
				switch (mode) {
				case DataGridViewSelectionMode.ColumnHeaderSelect:
				case DataGridViewSelectionMode.FullColumnSelect:
					if (view.Columns[columnIndex].Selected) {
						return;
					}
					view.ClearSelection();
					view.Columns[columnIndex].Selected = true;
					break;
				}
				return;
			}

			// A row header click likewise acts only in row selection modes.
			if (columnIndex < 0) {
				switch (mode) {
				case DataGridViewSelectionMode.RowHeaderSelect:
				case DataGridViewSelectionMode.FullRowSelect:
					if (view.Rows[rowIndex].Selected) {
						return;
					}
					view.ClearSelection();
					view.Rows[rowIndex].Selected = true;
					break;
				}
				return;
			}

			// An already selected cell keeps the current selection, which may cover several cells.
			// Otherwise the whole row, the whole column or the single cell is selected, depending
			// on the mode.
			if (view[columnIndex, rowIndex].Selected) {
				return;
			}
			view.ClearSelection();
			switch (mode) {
			case DataGridViewSelectionMode.FullRowSelect:
				view.Rows[rowIndex].Selected = true;
				break;
			case DataGridViewSelectionMode.FullColumnSelect:
				view.Columns[columnIndex].Selected = true;
				break;
			default:
				view[columnIndex, rowIndex].Selected = true;
				break;
			}
		}
	}
}
