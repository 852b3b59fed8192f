/*
 * Imports the shell ID-list helpers by their export names. ILClone, ILCloneFirst, ILCombine and
 * ILCreateFromPathW return new lists that the caller frees with ILFree, while ILFindChild,
 * ILFindLastID and ILGetNext return pointers into their argument that must not be freed.
 * ILRemoveLastID edits its list in place.
 */
using System;
using System.Runtime.InteropServices;

namespace BELLERO
{
	public class ShellApiIL
	{
		[DllImport("Shell32.DLL", EntryPoint = "ILAppendID")]
		public extern static IntPtr ILAppendID(IntPtr pidl, IntPtr pmkid, bool fAppend);

		[DllImport("Shell32.DLL", EntryPoint = "ILClone")]
		public extern static IntPtr ILClone(IntPtr pidl);

		[DllImport("Shell32.DLL", EntryPoint = "ILCloneFirst")]
		public extern static IntPtr ILCloneFirst(IntPtr pidl);

		[DllImport("Shell32.DLL", EntryPoint = "ILCombine")]
		public extern static IntPtr ILCombine(IntPtr pidl1, IntPtr pidl2);

		[DllImport("Shell32.DLL", EntryPoint = "ILCreateFromPathW")]
		public extern static IntPtr ILCreateFromPathW(string pwszPath);

		[DllImport("Shell32.DLL", EntryPoint = "ILFindChild")]
		public extern static IntPtr ILFindChild(IntPtr pidlParent, IntPtr pidlChild);

		[DllImport("Shell32.DLL", EntryPoint = "ILFindLastID")]
		public extern static IntPtr ILFindLastID(IntPtr pidl);

		[DllImport("Shell32.DLL", EntryPoint = "ILFree")]
		public extern static void ILFree(IntPtr pidl);

		[DllImport("Shell32.DLL", EntryPoint = "ILGetNext")]
		public extern static IntPtr ILGetNext(IntPtr pidl);

		/// <summary>
		/// The size includes the terminating 2-byte null item.
		/// </summary>
		[DllImport("Shell32.DLL", EntryPoint = "ILGetSize")]
		public extern static UInt32 ILGetSize(IntPtr pidl);

		/// <summary>
		/// bool marshals by default as the 4-byte Win32 BOOL these functions use.
		/// </summary>
		[DllImport("Shell32.DLL", EntryPoint = "ILIsEqual")]
		public extern static bool ILIsEqual(IntPtr pidl1, IntPtr pidl2);

		[DllImport("Shell32.DLL", EntryPoint = "ILIsParent")]
		public extern static bool ILIsParent(IntPtr pidlParent, IntPtr pidlBelow, bool fImmediate);

		[DllImport("Shell32.DLL", EntryPoint = "ILRemoveLastID")]
		public extern static bool ILRemoveLastID(IntPtr pidl);
	}
}
