/*
 * Binds the drop target of the shell item under the cursor on DragEnter and forwards the later
 * drag events to it, holding that target in dropTarget until a drop or a leave releases it. While
 * a target is held, a new DragEnter is refused. Each handler swallows exceptions, so a failing
 * shell call leaves whatever Effect was already set.
 */
using System;
using System.Windows.Forms;

namespace BELLERO
{
	public class ShellDrop
	{
		protected DropTarget dropTarget;

		public void DragEnter(Control control, ItemIDList item, DragEventArgs e)
		{
			try {
				if (dropTarget != null) {
					e.Effect = DragDropEffects.None;
					return;
				}
				if (item == null) {
					e.Effect = DragDropEffects.None;
					return;
				}
				// itemWithin is obtained from item, so item stays pinned until the attribute check
				// and the target lookup are done.
				item.Pin();
				try {
					IntPtr itemWithin;
					using (var dropFolder = ShellFolder.BindToParent(item, out itemWithin)) {
						SFGAO attr = SFGAO.DROPTARGET;
						dropFolder.GetAttributesOf(itemWithin, ref attr);
						if ((attr & SFGAO.DROPTARGET) == 0) {
							e.Effect = DragDropEffects.None;
							return;
						}
						dropTarget = dropFolder.GetDropTarget(control.Handle, itemWithin);
					}
				} finally {
					item.Unpin();
				}
				if (dropTarget == null) {
					e.Effect = DragDropEffects.None;
					return;
				}
				dropTarget.OnDragEnter(e);
			}catch {
			}
		}

		public void DragOver(DragEventArgs e)
		{
			try {
				if (dropTarget == null) {
					e.Effect = DragDropEffects.None;
					return;
				}
				dropTarget.OnDragOver(e);
			} catch (Exception) {
			}
		}

		public void DragDrop(DragEventArgs e)
		{
			try {
				if (dropTarget == null) {
					e.Effect = DragDropEffects.None;
					return;
				}
				dropTarget.OnDragDrop(e);
				dropTarget = null;
			} catch (Exception) {
			}
		}

		public void DragLeave(EventArgs e)
		{
			try {
				if (dropTarget == null) {
					return;
				}
				dropTarget.OnDragLeave(e);
				dropTarget = null;
			} catch (Exception) {
			}
		}
	}
}
