/*
 * A hidden message-only-style native window registers for clipboard updates and raises
 * ClipboardChanged for each WM_CLIPBOARDUPDATE it receives.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace BELLERO
{
	/// <summary>
	/// クリップボードの変更を WM_CLIPBOARDUPDATE で受け取る、見えないウインドウ。
	/// </summary>
	public class ClipboardWatcher : NativeWindow
	{
		private const int WM_CLIPBOARDUPDATE = 0x031D;

		[DllImport("User32.dll", EntryPoint = "AddClipboardFormatListener", SetLastError = true)]
		private static extern bool AddClipboardFormatListener(IntPtr hwnd);

		public event EventHandler ClipboardChanged;

		public ClipboardWatcher()
		{
			var cp = new CreateParams();
			cp.Caption = "";
			// The handle must exist before it can be registered as a clipboard listener.
			CreateHandle(cp);
			AddClipboardFormatListener(Handle);
		}

		protected override void WndProc(ref Message m)
		{
			// Without subscribers the message is still passed on to the default handling.
			if (m.Msg == WM_CLIPBOARDUPDATE && ClipboardChanged != null)
			{
				ClipboardChanged(this, EventArgs.Empty);
			}
			base.WndProc(ref m);
		}
	}
}
