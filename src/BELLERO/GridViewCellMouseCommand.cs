/*
 * Base for grid commands driven by cell mouse events. The handlers store the event arguments and
 * sender in the inherited fields, then run the command through Do. CellClickL and CellClickR pass
 * on only left or right button clicks, while CellContextMenuStripNeeded only keeps its arguments
 * in eMenu. The index checks read the stored mouse event, so they give a useful answer only after
 * a click has been handled.
 */
using System.Windows.Forms;

namespace BELLERO {
	// マウスでセルを操作するコマンド
	public abstract class GridViewCellMouseCommand : GridViewCommand {
		protected DataGridViewCellContextMenuStripNeededEventArgs eMenu = null;

		public GridViewCellMouseCommand(Control parent, DataGridView view, System.Collections.IList list)
			: base(parent, view, list) {
		}

		public void CellClickL(object sender, DataGridViewCellMouseEventArgs e) {
			if (e.Button != MouseButtons.Left) {
				return;
			}
			CellClick(sender, e);
		}

		public void CellClickR(object sender, DataGridViewCellMouseEventArgs e) {
			if (e.Button != MouseButtons.Right) {
				return;
			}
			CellClick(sender, e);
		}

		public void CellClick(object sender, DataGridViewCellMouseEventArgs e) {
			this.e = e;
			this.sender = sender;
			Do();
		}

		public void CellContextMenuStripNeeded(object sender, DataGridViewCellContextMenuStripNeededEventArgs e) {
			eMenu = e;
		}

		protected bool CheckBothIndex() {
			return CheckRowIndex() && CheckColumnIndex();
		}

		protected bool CheckRowIndex() {
			// Header clicks arrive with -1 indices, which fail these checks.
			var mouseEvent = this.e as DataGridViewCellMouseEventArgs;
			return CheckRowIndex(mouseEvent.RowIndex);
		}

		protected bool CheckColumnIndex() {
			var mouseEvent = this.e as DataGridViewCellMouseEventArgs;
			return CheckColumnIndex(mouseEvent.ColumnIndex);
		}

	}
}
