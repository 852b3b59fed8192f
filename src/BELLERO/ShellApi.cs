/*
 * Gathers shell32, shlwapi and ole32 imports used by the shell code, together with small helpers
 * that wrap them. The helpers allocate a STRRET and convert one to a string, extract the code part
 * of an HRESULT, call SHGetFileInfo with the structure size filled in, and load an item's
 * associated icon as a managed Icon. StrRetToString turns a failing HRESULT into an exception,
 * while the raw imports hand back their HRESULTs and handles unchanged.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text;
using System.Windows.Forms;

namespace BELLERO
{
	/// <summary>
	/// Laid out sequentially as two 32-bit ints, matching the Win32 POINTL struct.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode)]
	public struct POINTL
	{
		public int x;
		public int y;

		public POINTL(int x, int y)
		{
			this.x = x;
			this.y = y;
		}
	}

	public class ShellApi
	{
		public const int MAX_PATH = 260;
		/// <summary>
		/// Size of a STRRET: a 4-byte type field followed by a union whose largest member is a
		/// MAX_PATH character buffer, so 4 + 260 = 264 bytes.
		/// </summary>
		public const int STRRET_SIZE = 264;

		#region DllImport
		[DllImport("shell32.dll", EntryPoint = "SHGetFolderLocation", CharSet = CharSet.Unicode)]
		public extern static Int32 SHGetFolderLocation(IntPtr hwndOwner, Int32 nFolder, IntPtr hToken, UInt32 dwReserved, out IntPtr ppidl);

		/// <summary>
		/// pszPath must have room for at least MAX_PATH characters.
		/// </summary>
		[DllImport("shell32.dll", EntryPoint = "SHGetPathFromIDList", CharSet = CharSet.Unicode)]
		public extern static Boolean SHGetPathFromIDList(IntPtr pidl, [MarshalAs(UnmanagedType.LPWStr)] StringBuilder pszPath);

		[DllImport("shell32.dll", EntryPoint = "SHGetFolderPath", CharSet = CharSet.Unicode)]
		public extern static Int32 SHGetFolderPath(IntPtr hwndOwner, Int32 nFolder, IntPtr hToken, UInt32 dwFlags, [MarshalAs(UnmanagedType.LPWStr)] StringBuilder pszPath);

		[DllImport("shell32.dll", EntryPoint = "SHParseDisplayName", CharSet = CharSet.Unicode)]
		public extern static Int32 SHParseDisplayName([MarshalAs(UnmanagedType.LPWStr)] String pszName, IntPtr pbc, out IntPtr ppidl, SFGAO sfgaoIn, out SFGAO psfgaoOut);

		[DllImport("shell32.dll", EntryPoint = "SHGetDesktopFolder", CharSet = CharSet.Unicode)]
		public extern static Int32 SHGetDesktopFolder([MarshalAs(UnmanagedType.Interface)] out IShellFolder ppv);

		/// <summary>
		/// ppidlLast points into pidl rather than being a separate allocation, so pidl must outlive
		/// it and ppidlLast must not be freed.
		/// </summary>
		[DllImport("shell32.dll", EntryPoint = "SHBindToParent", CharSet = CharSet.Unicode)]
		public extern static Int32 SHBindToParent(IntPtr pidl, [MarshalAs(UnmanagedType.LPStruct)] Guid riid, [MarshalAs(UnmanagedType.Interface)] out IShellFolder ppv, out IntPtr ppidlLast);

		[DllImport("shlwapi.dll", EntryPoint = "StrRetToBSTR", CharSet = CharSet.Unicode)]
		public extern static Int32 StrRetToBSTR(IntPtr pstr, IntPtr pidl, [MarshalAs(UnmanagedType.BStr)] out String pbstr);

		[DllImport("shlwapi.dll", EntryPoint = "StrRetToBuf", CharSet = CharSet.Unicode)]
		public extern static Int32 StrRetToBuf(IntPtr pstr, IntPtr pidl, [MarshalAs(UnmanagedType.LPWStr)] StringBuilder pszBuf, UInt32 cchBuf);

		/// <summary>
		/// Returns IntPtr.Zero when the dialog is cancelled; otherwise the caller owns the returned
		/// ID list.
		/// </summary>
		[DllImport("shell32.dll", EntryPoint = "SHBrowseForFolder", CharSet = CharSet.Unicode)]
		public extern static IntPtr SHBrowseForFolder(ref BROWSEINFO lbpi);

		[DllImport("shell32.dll", EntryPoint = "SHGetFileInfo")]
		public extern static IntPtr SHGetFileInfo(IntPtr pidl, FILE_ATTRIBUTE dwFileAttributes, ref SHFILEINFO psfi,
			UInt32 cbSizeFileInfo, SHGFI uFlags);

		/// <summary>
		/// This overload marshals the path as ANSI.
		/// </summary>
		[DllImport("shell32.dll", EntryPoint = "SHGetFileInfo", CharSet = CharSet.Ansi)]
		public extern static IntPtr SHGetFileInfo(String path, FILE_ATTRIBUTE dwFileAttributes, ref SHFILEINFO psfi,
			UInt32 cbSizeFileInfo, SHGFI uFlags);

		[DllImport("shell32.dll", EntryPoint = "SHGetRealIDL", CharSet = CharSet.Unicode)]
		public extern static Int32 SHGetRealIDL(IShellFolder psf, IntPtr pidlSimple, out IntPtr ppidlReal);

		[DllImport("shell32.dll", EntryPoint = "SHSimpleIDListFromPath", CharSet = CharSet.Unicode)]
		public extern static IntPtr SHSimpleIDListFromPath(String pszPath);

		[DllImport("ole32.dll", EntryPoint = "CreateBindCtx")]
		public extern static Int32 CreateBindCtx(UInt32 reserved, out IBindCtx ppbc);

		[DllImport("shell32.dll", EntryPoint = "SHFileOperation", CharSet = CharSet.Unicode)]
		public extern static Int32 SHFileOperation(ref SHFILEOPSTRUCT lpFileOp);

		[DllImport("shell32.dll", EntryPoint = "ShellExecute", CharSet = CharSet.Unicode)]
		public extern static IntPtr ShellExecute(IntPtr hwnd, String lpOperation, String lpFile, String lpParameters, String lpDirectory, SW nShowCmd);

		[DllImport("shell32.dll", EntryPoint="ExtractAssociatedIcon", CharSet = CharSet.Unicode)]
		public extern static IntPtr ExtractAssociatedIcon(IntPtr hInst, String lpIconPath, out UInt16 lpiIcon);

		[DllImport("shell32.dll", EntryPoint="SHChangeNotify", CharSet = CharSet.Unicode)]
		public extern static void SHChangeNotify(SHCNE wEventId, SHCNF uFlags, IntPtr dwItem1, IntPtr dwItem2);
		#endregion

		/// <summary>
		/// Allocates a STRRET-sized block from the COM task allocator and writes the type into its
		/// first 4 bytes. The caller owns the block and frees it with Marshal.FreeCoTaskMem.
		/// </summary>
		public static IntPtr AllocStrRet(STRRET_TYPE type)
		{
			IntPtr p = Marshal.AllocCoTaskMem(STRRET_SIZE);
			Marshal.WriteInt32(p, (Int32)type);
			return p;
		}

		public static String StrRetToString(IntPtr pstr, IntPtr pidl)
		{
			// The capacity of 264 characters is also passed as cchBuf. StrRetToBuf releases a
			// string the STRRET points to, so one STRRET can be converted only once.
			var sb = new StringBuilder(ShellApi.STRRET_SIZE);

			var res = ShellApi.StrRetToBuf(pstr, pidl, sb, (UInt32)sb.Capacity);

			if (res != HR.S_OK) {
				Marshal.ThrowExceptionForHR(res);
			}
			return sb.ToString();
		}

		/// <summary>
		/// Keeps the low 16 bits, the code field of an HRESULT, so 0x80070005 gives 5. In an
		/// unchecked context, codes of 0x8000 and above come out negative; for example, 0xFFFF
		/// gives -1.
		/// </summary>
		public static short GetHResultCode(Int32 hr)
		{
			hr = hr & 0xFFFF;
			return (Int16)hr;
		}

		public static IntPtr SHGetFileInfo(IntPtr pidl, FILE_ATTRIBUTE attr, ref SHFILEINFO info, SHGFI flags)
		{
			return SHGetFileInfo(pidl, attr, ref info,
				(UInt32)Marshal.SizeOf(info), flags);
		}
		
		public static IntPtr SHGetFileInfo(String path, FILE_ATTRIBUTE attr, ref SHFILEINFO info, SHGFI flags)
		{
			return SHGetFileInfo(path, attr, ref info,
				(UInt32)Marshal.SizeOf(info), flags);
		}

		public static Icon ExtractAssociatedIcon(String path)
		{
			UInt16 index;
			// Icon.FromHandle does not take ownership of the handle, so a clone is kept and the
			// native icon is destroyed at once. Zeroing the handle stops the finally block from
			// destroying it a second time, while an exception from FromHandle or Clone still has
			// it destroyed there.
			var hIconLarge = ExtractAssociatedIcon(ApiUtil.GetInstanceHandle(), path, out index);

			try {
				var icon = System.Drawing.Icon.FromHandle(hIconLarge).Clone() as Icon;
				WinApi.DestroyIcon(hIconLarge);
				hIconLarge = IntPtr.Zero;
				return icon;
			}finally {
				if (hIconLarge != IntPtr.Zero) {
					WinApi.DestroyIcon(hIconLarge);
				}
			}
		}
	}
}
