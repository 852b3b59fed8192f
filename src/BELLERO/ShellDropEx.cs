/*
 * Extends the shell drop with its own handling of two kinds of drop onto a folder: a right-button
 * drop shows a Copy/Move/Shortcut/Cancel menu, and a drop with the link key state creates
 * shortcuts directly. Both use the dropped file paths and the target's path to run
 * SHFileOperatorEx instead of the shell drop target, and all other drops go to the base class.
 * Cleanup clears the drag state kept between events once the operation runs or the menu is
 * dismissed.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace BELLERO
{
	public class ShellDropEx : ShellDrop
	{
		ItemIDList toIdl;
		Control control;
		int lastKeyState;
		string toPath;
		string[] fromPathes;

		ContextMenuStrip hereMenu;
		ToolStripMenuItem CopyHereMenuItem;
		ToolStripMenuItem MoveHereMenuItem;
		ToolStripMenuItem LinkHereMenuItem;
		ToolStripSeparator CancelSeparator;
		ToolStripMenuItem CancelHereMenuItem;

		public ShellDropEx()
		{
			InitializeComponent();
		}

		public ContextMenuStrip HereMenu =>hereMenu;

		/// <summary>
		/// These methods hide rather than override the base ones, so they run only when called
		/// through a ShellDropEx reference.
		/// </summary>
		public void DragEnter(Control control, ItemIDList item, DragEventArgs e)
		{
			this.toIdl = item;
			this.control = control;
			lastKeyState = e.KeyState;
			base.DragEnter(control, item, e);
		}

		public void DragOver(DragEventArgs e)
		{
			lastKeyState = e.KeyState;
			base.DragOver(e);
		}

		public void DragDrop(DragEventArgs e)
		{
			// The button is read from the key state saved by DragEnter and DragOver, because by
			// the time of the drop the mouse button has been released.
			var rMouse = DragUtil.SingleMouseButton(lastKeyState) == DragMouseButton.R;
			var isKeyStateLink = DragUtil.IsKeyStateLink(e.KeyState);

			if( (!rMouse && !isKeyStateLink) || toIdl == null) {
				base.DragDrop(e);
				return;
			}

			var obj = e.Data.GetData(DataFormats.FileDrop);
			fromPathes = obj as String[];
			toPath = toIdl.Path();
			if (fromPathes == null || String.IsNullOrEmpty(toPath)) {
				base.DragDrop(e);
				return;
			}
			if (rMouse) {
				if (hereMenu == null) {
					base.DragDrop(e);
					return;
				}

				var screen = new Point(e.X, e.Y);
				var client = control.PointToClient(screen);
				// The menu works asynchronously. Its click handlers finish the drop, and Cleanup
				// runs after a menu item is chosen, or when the menu closes without one.
				hereMenu.Show(control, client);
				return;
			} else {
				if (!DragUtil.IsLink(e.AllowedEffect)) {
					base.DragDrop(e);
					return;
				}
				ProcessDrop(DragDropEffects.Link);
				dropTarget = null;
			}
		}

		void Cleanup()
		{
			dropTarget = null;
			toIdl = null;
			control = null;
			lastKeyState = 0;
			toPath = null;
			fromPathes = null;
		}

		bool ProcessDrop(DragDropEffects effect)
		{
			Log.Puts("ProcessDrop");

			try {
				var ope = new SHFileOperatorEx();
				ope.Hwnd = control.Handle;

				ope.From = fromPathes;
				ope.SetTo(toPath);

				switch (effect) {
					case DragDropEffects.None:
						return true;
					case DragDropEffects.Copy:
						ope.FuncEx = FO_EX.COPY;
						// Copy and shortcut creation rename the new item on a name clash; a move
						// does not.
						ope.Flags = FOF.RENAMEONCOLLISION | FOF.ALLOWUNDO;
						break;
					case DragDropEffects.Link:
						ope.FuncEx = FO_EX.LINK;
						ope.Flags = FOF.RENAMEONCOLLISION | FOF.ALLOWUNDO;
						break;
					case DragDropEffects.Move:
						ope.FuncEx = FO_EX.MOVE;
						ope.Flags = FOF.ALLOWUNDO;
						break;
					default:
						return false;
				}
				ope.Execute();
				return true;
			} catch {
				return false;
			}finally {
				// Runs for every outcome, Cancel included, so state from one drop does not carry
				// into the next.
				Cleanup();
			}
		}

		void CopyHere_Click(object sender, EventArgs e)
		{
			ProcessDrop(DragDropEffects.Copy);
		}

		void MoveHere_Click(object sender, EventArgs e)
		{
			ProcessDrop(DragDropEffects.Move);
		}

		void LinkHere_Click(object sender, EventArgs e)
		{
			ProcessDrop(DragDropEffects.Link);
		}

		void CancelHere_Click(object sender, EventArgs e)
		{
			ProcessDrop(DragDropEffects.None);
		}

		void HereMenu_Closed(object sender, ToolStripDropDownClosedEventArgs e)
		{
			// After an item click, that item's handler cleans up through ProcessDrop.
			if (e.CloseReason != ToolStripDropDownCloseReason.ItemClicked)
				Cleanup();
		}

		void InitializeComponent()
		{
			this.hereMenu = new ContextMenuStrip();
			this.MoveHereMenuItem = new ToolStripMenuItem();
			this.CopyHereMenuItem = new ToolStripMenuItem();
			this.LinkHereMenuItem = new ToolStripMenuItem();
			this.CancelSeparator = new ToolStripSeparator();
			this.CancelHereMenuItem = new ToolStripMenuItem();
			this.hereMenu.SuspendLayout();
			//
			// hereMenu
			//
			this.hereMenu.Items.AddRange(new ToolStripItem[] {
				this.CopyHereMenuItem,
				this.MoveHereMenuItem,
				this.LinkHereMenuItem,
				this.CancelSeparator,
				this.CancelHereMenuItem});
			this.hereMenu.Name = "hereMenu";
			this.hereMenu.Size = new Size(202, 120);
			this.hereMenu.Closed += new ToolStripDropDownClosedEventHandler(this.HereMenu_Closed);
			//
			// MoveHereMenuItem
			//
			this.MoveHereMenuItem.Name = "MoveHereMenuItem";
			this.MoveHereMenuItem.Size = new Size(201, 22);
			this.MoveHereMenuItem.Text = "ここに移動(&M)";
			this.MoveHereMenuItem.Click += new EventHandler(this.MoveHere_Click);
			//
			// CopyHereMenuItem
			//
			this.CopyHereMenuItem.Name = "CopyHereMenuItem";
			this.CopyHereMenuItem.Size = new Size(201, 22);
			this.CopyHereMenuItem.Text = "ここにコピー(&C)";
			this.CopyHereMenuItem.Click += new EventHandler(this.CopyHere_Click);
			//
			// LinkHereMenuItem
			//
			this.LinkHereMenuItem.Name = "LinkHereMenuItem";
			this.LinkHereMenuItem.Size = new Size(201, 22);
			this.LinkHereMenuItem.Text = "ショートカットをここに作成(&S)";
			this.LinkHereMenuItem.Click += new EventHandler(this.LinkHere_Click);
			//
			// CancelSeparator
			//
			this.CancelSeparator.Name = "CancelSeparator";
			this.CancelSeparator.Size = new Size(198, 6);
			//
			// CancelHereMenuItem
			//
			this.CancelHereMenuItem.Name = "CancelHereMenuItem";
			this.CancelHereMenuItem.Size = new Size(201, 22);
			this.CancelHereMenuItem.Text = "キャンセル";
			this.CancelHereMenuItem.Click += new EventHandler(this.CancelHere_Click);
			this.hereMenu.ResumeLayout(false);
		}
	}
}
