/*
 * Wraps SHGetFileInfo to get the shell's small system image list and indices of icons in it. An
 * index can come from a real item by PIDL or from a made-up name plus attributes, where
 * USEFILEATTRIBUTES lets the shell choose the icon from name and attributes alone. The index
 * methods return -1 when the call returns zero.
 */
using System;

namespace BELLERO
{
	public class SystemImageList
	{
		// TreeView,ListViewに設定するとき受け取る
		public static IntPtr GetImageList()
		{
			var flags = SHGFI.SYSICONINDEX | SHGFI.SMALLICON;
			var fi = new SHFILEINFO();
			return ShellApi.SHGetFileInfo(IntPtr.Zero, 0, ref fi, flags);
		}
		public static int GetIconIndex(IntPtr pidl, SHGFI flags)
		{
			flags |= SHGFI.SYSICONINDEX | SHGFI.PIDL;
			var fi = new SHFILEINFO();
			if (ShellApi.SHGetFileInfo(pidl, 0, ref fi, flags) == IntPtr.Zero) return -1;
			return fi.iIcon;
		}
		public static int GetVirtualIconIndex(string path, FILE_ATTRIBUTE attr, bool isOpen)
		{
			var flags = SHGFI.SYSICONINDEX | SHGFI.USEFILEATTRIBUTES;
			if (isOpen)
				flags |= SHGFI.OPENICON;
			var fi = new SHFILEINFO();
			if (ShellApi.SHGetFileInfo(path, attr, ref fi, flags) == IntPtr.Zero) return -1;
			return fi.iIcon;
		}
		public static int GetVirtualIconIndex(string path, bool isOpen) { return GetVirtualIconIndex(path, FILE_ATTRIBUTE.NORMAL, isOpen); }
		/// <summary>
		/// The fixed names give the icon for a file without extension, for a folder, and for an
		/// .html file.
		/// </summary>
		public static int GetUnknownFileIconIndex() { return GetVirtualIconIndex("A", false); }
		public static int GetFolderIconIndex(bool isOpen) { return GetVirtualIconIndex("A", FILE_ATTRIBUTE.DIRECTORY, isOpen); }
		public static int GetUrlIconIndex() { return GetVirtualIconIndex("a.html", false); }
	}
}
