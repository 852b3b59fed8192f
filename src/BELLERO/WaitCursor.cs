/*
 * Shows the wait cursor globally, and on an optional control, from construction until Dispose,
 * then restores the saved global cursor.
 */
using System;
using System.Windows.Forms;

namespace BELLERO
{
	/// <summary>
	/// Dispose まで待機カーソルを表示する。
	/// </summary>
	public class WaitCursor : IDisposable
	{
		private Control control;
		private Cursor backup;

		public WaitCursor(Control control)
		{
			this.control = control;
			backup = Cursor.Current;
			Cursor.Current = Cursors.WaitCursor;
			if (control != null)
			{
				control.Cursor = Cursors.WaitCursor;
			}
		}

		public void Dispose()
		{
			if (control != null)
			{
				// The control gets Cursors.Default back rather than its earlier cursor; clearing
				// the field means a second Dispose only reapplies backup.
				control.Cursor = Cursors.Default;
				control = null;
			}
			Cursor.Current = backup;
		}
	}
}
