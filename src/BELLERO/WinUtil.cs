/*
 * Tests window ancestry through the native IsChild call.
 */
using System;
using System.Runtime.InteropServices;

namespace BELLERO
{
	public static class WinUtil
	{
		[DllImport("User32.dll", EntryPoint = "IsChild")]
		private static extern bool IsChild(IntPtr hWndParent, IntPtr hWnd);

		/// <summary>
		/// hwnd が ancestor 自身かその子孫なら true。
		/// </summary>
		public static bool IsOrAncestor(IntPtr ancestor, IntPtr hwnd)
		{
			// A zero handle is rejected first, so even a zero ancestor never matches it.
			if (hwnd == IntPtr.Zero)
			{
				return false;
			}
			return hwnd == ancestor || IsChild(ancestor, hwnd);
		}
	}
}
