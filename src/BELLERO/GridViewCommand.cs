/*
 * Base for commands on a DataGridView whose rows mirror an IList. It keeps both, offers a
 * ListChanged event and gives subclasses index checks.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace BELLERO {
	public abstract class GridViewCommand : Command {
		protected DataGridView view;
		protected IList list;

		public event EventHandler ListChanged = null;

		public GridViewCommand(Control parent, DataGridView view, IList list)
			: base(parent) {
			this.view = view;
			this.list = list;
		}

		protected void OnListChanged(EventArgs e) {
			if (ListChanged != null) {
				ListChanged(this, e);
			}
		}

		protected bool CheckRowIndex(int index) {
			// A row index must be valid in both the grid and the list: with 11 grid rows and 10
			// list items, only 0 to 9 pass.
			var rows = Math.Min(view.Rows.Count, list.Count);
			return (index >= 0) && (index < rows);
		}

		protected bool CheckColumnIndex(int index) {
			return (index >= 0) && (index < view.Columns.Count);
		}
	}
}
