using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;

namespace BELLERO
{
	#region class ItemIDList

	/// <summary>
	/// Pointer to an ITEMIDLIST structure
	/// that uniquely identifies a file or folder. Unlike a path,
	/// an ITEMIDLIST is independent of the underlying namespace.
	/// </summary>
	public class ItemIDList
	{
		/// <summary>
		/// unmanaged C Style memory pointer
		/// </summary>
		protected IntPtr pidl = IntPtr.Zero;
		protected int pinCount = 0;

		#region ctor

		public ItemIDList()
		{
			this.pidl = IntPtr.Zero;
		}

		/// <summary>
		/// Creates an ItemIDList using unsafe pointer to Windows ShellObject PIDL
		/// </summary>
		/// <param name="pidl">IntPtr reference to an IDL</param>
		public ItemIDList(IntPtr pidl)
		{
			// Pin and Unpin only adjust a counter; nothing in this class reads pinCount.
			Pin();

			try
			{
				this.pidl = pidl;
				if (pidl != IntPtr.Zero)
				{
					// The pressure added here uses the size at construction; the finalizer removes
					// ILGetSize at finalization, so the PIDL must not be resized while owned.
					GC.AddMemoryPressure(ShellApiIL.ILGetSize(pidl));
				}
			}
			finally
			{
				Unpin();
			}
		}

		/// <summary>
		/// de-ctor
		/// </summary>
		~ItemIDList()
		{
			// This instance owns the PIDL and frees it with ILFree, so a pointer passed to the
			// constructor must not be freed or wrapped twice elsewhere.
			if (pidl != IntPtr.Zero)
			{
				GC.RemoveMemoryPressure(ShellApiIL.ILGetSize(pidl));
				ShellApiIL.ILFree(pidl);
				pidl = IntPtr.Zero;
			}
		}

		/// <summary>
		/// Creates an ItemIDList using unsafe pointer to Windows ShellObject PIDL.
		/// </summary>
		/// <param name="pidl">IntPtr reference to an IDL</param>
		/// <returns>instance of ItemIDList</returns>
		public static ItemIDList FromPtr(IntPtr pidl)
		{
			// Zero yields null rather than an empty wrapper, so callers of the factories must
			// check for null.
			if (pidl == IntPtr.Zero)
			{
				return null;
			}

			return new ItemIDList(pidl);
		}

		/// <summary>
		/// Creates an ItemIDList using unsafe pointer to Windows ShellObject PIDL
		/// </summary>
		/// <param name="idl">IntPtr reference to an IDL</param>
		/// <returns>An ItemIDList, or null</returns>
		public static ItemIDList CreateFirst(IntPtr pidl)
		{
			if (pidl == IntPtr.Zero)
			{
				return null;
			}

			// ILCloneFirst allocates a new list holding only the first item; the wrapper owns and
			// frees it.
			IntPtr pidFirst = ShellApiIL.ILCloneFirst(pidl);
			return FromPtr(pidFirst);
		}

		/// <summary>
		/// Creates an ItemIDList using unsafe pointer to Windows ShellObject PIDL
		/// </summary>
		/// <param name="idl">IntPtr reference to an IDL</param>
		/// <returns>An ItemIDList, or null</returns>
		public static ItemIDList Create(IntPtr pidl)
		{
			if (pidl == IntPtr.Zero)
			{
				return null;
			}

			// Cloning means the caller keeps ownership of the pointer passed in.
			IntPtr pidFirst = ShellApiIL.ILClone(pidl);
			return FromPtr(pidFirst);
		}

		/// <summary>
		/// Creates an ItemIDList based on a Shell Object path
		/// </summary>
		/// <param name="path">A path that can be parsed by SHParseDisplayName</param>
		/// <returns>An ItemIDList, or null</returns>
		public static ItemIDList FromPath(string path)
		{
			SFGAO sfgao = 0;
			return FromPath(path, ref sfgao);
		}

		/// <summary>
		/// Creates an ItemIDList based on a Shell Object path
		/// </summary>
		/// <param name="path">A path that can be parsed by SHParseDisplayName</param>
		/// <param name="sfgao">SFGAO flags for query</param>
		/// <returns>An ItemIDList, or null</returns>
		public static ItemIDList FromPath(string path, ref SFGAO sfgao)
		{
			IntPtr idlOut;
			// On input sfgao is the attribute mask to query; on return it holds the attributes
			// found.
			SFGAO mask = sfgao;
			SFGAO sfgaoOut;

			int hresult = ShellApi.SHParseDisplayName(path, IntPtr.Zero, out idlOut, mask, out sfgaoOut);
			// A failing HRESULT throws; a missing path typically surfaces as
			// FileNotFoundException, which ExistAncestorFromPath relies on.
			if (hresult < 0)
			{
				Marshal.ThrowExceptionForHR(hresult);
			}

			sfgao = sfgaoOut;
			return FromPtr(idlOut);
		}

		/// <summary>
		/// Creates an ItemIDList based on a Shell Object path
		/// </summary>
		/// <param name="path">A path</param>
		/// <returns>An ItemIDList, or null</returns>
		public static ItemIDList SimpleFromPath(string path)
		{
			IntPtr pidl = ShellApi.SHSimpleIDListFromPath(path);
			if (pidl == IntPtr.Zero)
			{
				return null;
			}
			return FromPtr(pidl);
		}

		/// <summary>
		/// Creates an ItemIDList for the nearest existing ancestor of a path and
		/// return an Exception instance.
		/// </summary>
		/// <param name="path">A path</param>
		/// <param name="err">An Exception encountered</param>
		/// <returns>An ItemIDList, or null</returns>
		public static ItemIDList ExistAncestorFromPath(string path, out Exception err)
		{
			err = null;
			// Walks up one folder per pass until a parse succeeds, a root is reached, or the
			// parent path stops changing.
			while (true)
			{
				// Try this.
				ItemIDList idl;
				try
				{
					idl = ItemIDList.FromPath(path);
				}
				catch (FileNotFoundException e)
				{
					err = e;

					if (PathUtil.IsRoot(path))
					{
						break;
					}
					string fpath = PathUtil.FolderPath(PathUtil.CutLastSlash(path));
					// Stops when trimming no longer shortens the path, so a path whose parent maps
					// to itself cannot loop forever.
					if (path == fpath || string.IsNullOrEmpty(fpath))
					{
						break;
					}
					path = fpath;
					continue;
				}
				catch (Exception e)
				{
					// Any error other than not-found ends the search at once without trying
					// ancestors.
					err = e;
					break;
				}
				return idl;
			}
			// Guarantees err is non-null whenever null is returned.
			if (err == null)
				err = new FileNotFoundException();
			return null;
		}

		#endregion

		#region members

		/// <summary>
		/// Gets the display name.
		/// Equivalent to IShellFolder::GetDisplayNameOf(SHGDN_NORMAL(0x0))
		/// </summary>
		public string GetDisplayName()
		{
			return GetDisplayName(SHGDN.NORMAL);
		}

		/// <summary>
		/// Gets the parse name relative to the parent folder.
		/// Equivalent to IShellFolder::GetDisplayNameOf(SHGDN_FORPARSING | SHGDN_INFOLDER)
		/// </summary>
		public string GetParseName()
		{
			return GetDisplayName(SHGDN.FORPARSING | SHGDN.INFOLDER);
		}

		/// <summary>
		/// Get display name.
		/// </summary>
		/// <param name="flags"></param>
		/// <returns></returns>
		public string GetDisplayName(SHGDN flags)
		{
			Pin();

			try
			{
				IntPtr rpidl;
				// The parent folder resolves rpidl, the last item relative to it; rpidl points
				// into pidl and is not freed here.
				using (ShellFolder folder = ShellFolder.BindToParent(pidl, out rpidl))
				{
					return folder.GetDisplayNameOf(rpidl, flags);
				}
			}
			finally
			{
				Unpin();
			}
		}

		/// <summary>
		/// Renames the item this ItemIDList identifies.
		/// </summary>
		/// <param name="hwnd">the renamer's owner window</param>
		/// <param name="newName">the new name</param>
		/// <param name="idlNew">a new ItemIDList will be set</param>
		public void SetNameOf(IntPtr hwnd, string newName, out ItemIDList idlNew)
		{
			Pin();

			try
			{
				IntPtr rpidl;
				using (ShellFolder folder = ShellFolder.BindToParent(pidl, out rpidl))
				{
					// idlNew receives the item's new identity; this instance still refers to the
					// old name.
					folder.SetNameOf(hwnd, rpidl, newName, out idlNew);
				}
			}
			finally
			{
				Unpin();
			}
		}

		/// <summary>
		/// Retrieves the attributes of the specified ItemIDList objects.
		/// </summary>
		/// <param name="flags"></param>
		public void GetAttributesOf(ref SFGAO flags)
		{
			Pin();

			try
			{
				IntPtr rpidl;
				using (ShellFolder folder = ShellFolder.BindToParent(pidl, out rpidl))
				{
					folder.GetAttributesOf(rpidl, ref flags);
				}
			}
			finally
			{
				Unpin();
			}
		}

		/// <summary>
		/// Gets the drop target of this ItemIDList.
		/// </summary>
		/// <param name="hwndOwner">reference object window</param>
		/// <returns>A drop target, or null if something happened</returns>
		public DropTarget GetDropTarget(IntPtr hwndOwner)
		{
			Pin();

			try
			{
				IntPtr rpidl;
				using (ShellFolder folder = ShellFolder.BindToParent(pidl, out rpidl))
				{
					return folder.GetDropTarget(hwndOwner, rpidl);
				}
			}
			finally
			{
				Unpin();
			}
		}

		/// <summary>
		/// Gets the data object of this ItemIDList from its parent folder.
		/// </summary>
		/// <param name="hwndOwner">owner window</param>
		public DataObject GetDataObject(IntPtr hwndOwner)
		{
			Pin();

			try
			{
				IntPtr rpidl;
				using (ShellFolder folder = ShellFolder.BindToParent(pidl, out rpidl))
				{
					return folder.GetDataObject(hwndOwner, rpidl);
				}
			}
			finally
			{
				Unpin();
			}
		}

		/// <summary>
		/// Gets the path of this ItemIDList using SHGetPathFromIDList. If failed (invalid ItemIDList) then GetDisplayName.
		/// </summary>
		public string PathForDebug()
		{
			string path = Path();
			if (!string.IsNullOrEmpty(path))
			{
				return path;
			}
			return GetDisplayName();
		}

		/// <summary>
		/// Gets the path of this ItemIDList using SHGetPathFromIDList.
		/// </summary>
		public string Path()
		{
			Pin();

			try
			{
				return PathPtr(pidl);
			}
			finally
			{
				Unpin();
			}
		}

		/// <summary>
		/// Gets the path of a PIDL using SHGetPathFromIDList. Returns empty if failed.
		/// </summary>
		public static string PathPtr(IntPtr pidl)
		{
			try
			{
				return PathPtrThrow(pidl);
			}
			catch
			{
				return "";
			}
		}

		/// <summary>
		/// Gets the path of a PIDL using SHGetPathFromIDList. Throws exception if failed.
		/// </summary>
		public static string PathPtrThrow(IntPtr pidl)
		{
			// 264 characters covers MAX_PATH (260) with some slack.
			StringBuilder sb = new StringBuilder(264);
			if (!ShellApi.SHGetPathFromIDList(pidl, sb))
			{
				// Win32 error 2 is reported for every failure, including virtual items with no
				// file-system path.
				WinError.ThrowWin32Exception(2); // ERROR_FILE_NOT_FOUND
			}
			return sb.ToString();
		}

		/// <summary>
		/// Gets the raw path from this ItemIDList using SHGetPathFromIDList.
		/// </summary>
		public string RawPath
		{
			get
			{
				Pin();

				try
				{
					return RawPathPtr(pidl);
				}
				finally
				{
					Unpin();
				}
			}
		}

		/// <summary>
		/// Gets the raw path of a PIDL using SHGetPathFromIDList. Returns empty if failed.
		/// </summary>
		public static string RawPathPtr(IntPtr pidl)
		{
			try
			{
				return RawPathPtrThrow(pidl);
			}
			catch
			{
				return "";
			}
		}

		/// <summary>
		/// Gets the raw path of a PIDL using SHGetPathFromIDList. Throws exception if failed.
		/// </summary>
		public static string RawPathPtrThrow(IntPtr pidl)
		{
			StringBuilder sb = new StringBuilder(264);
			if (!ShellApi.SHGetPathFromIDList(pidl, sb))
			{
				WinError.ThrowWin32Exception(2); // ERROR_FILE_NOT_FOUND
			}
			return sb.ToString();
		}

		/// <summary>
		/// Gets the FORPARSING name of this ItemIDList from the desktop folder.
		/// </summary>
		public string PathForParsing
		{
			get
			{
				Pin();

				try
				{
					return PathForParsingPtr(pidl);
				}
				finally
				{
					Unpin();
				}
			}
		}

		/// <summary>
		/// Gets the FORPARSING name of a PIDL from the desktop folder.
		/// </summary>
		public static string PathForParsingPtr(IntPtr pidl)
		{
			using (ShellFolder desktop = ShellFolder.GetDesktopFolder())
			{
				// Asked of the desktop folder, so pidl must be absolute, not relative to a parent.
				return desktop.GetDisplayNameOf(pidl, SHGDN.FORPARSING);
			}
		}

		/// <summary>
		/// Gets the icon index of this ItemIDList relative to the system image list.
		/// </summary>
		/// <see cref="BELLERO.SystemImageList"/>
		/// <param name="flags"></param>
		/// <returns></returns>
		private int GetIconIndex(SHGFI flags)
		{
			Pin();

			try
			{
				return SystemImageList.GetIconIndex(pidl, flags);
			}
			finally
			{
				Unpin();
			}
		}

		/// <summary>
		/// Gets the icon index of this ItemIDList.
		/// </summary>
		public int IconIndex()
		{
			return GetIconIndex(SHGFI.SMALLICON);
		}

		/// <summary>
		/// Gets the open-state icon index of this ItemIDList.
		/// </summary>
		public int OpenIconIndex()
		{
			return GetIconIndex(SHGFI.SMALLICON | SHGFI.OPENICON);
		}
		#endregion

		#region operator

		/// <summary>
		/// Determines whether a specified ItemIDList is equal to another by comparing the IDLs
		/// </summary>
		/// <param name="a">First ItemIDList</param>
		/// <param name="b">Second ItemIDList</param>
		/// <returns>True if they are equal, false if not</returns>
		public static bool operator ==(ItemIDList a, ItemIDList b)
		{
			if (a is null && b is null)
			{
				return true;
			}

			if (a is null || b is null)
			{
				return false;
			}

			return a.Equals(b);
		}

		/// <summary>
		/// Determines whether a specified ItemIDList is not equal to another by comparing the IDLs
		/// </summary>
		/// <param name="a">First ItemIDList</param>
		/// <param name="b">Second ItemIDList</param>
		/// <returns>True if they are not equal, false if they are equal</returns>
		public static bool operator !=(ItemIDList a, ItemIDList b)
		{
			return !(a == b);
		}

		/// <summary>
		/// Determines whether the specified object is the same as this ItemIDList, by comparing the IDLs.
		/// </summary>
		/// <param name="obj">The ItemIDList to compare to.</param>
		/// <returns>True if the specified ItemIDList is the same as this ItemIDList, false if they are not the same</returns>
		public bool Equals(ItemIDList idl)
		{
			Pin();
			idl.Pin();

			try
			{
				// Throws NullReferenceException if idl is null; only the object overload guards
				// against null.
				return ShellApiIL.ILIsEqual(this.pidl, idl.pidl);
			}
			finally
			{
				Unpin();
				idl.Unpin();
			}
		}

		public override bool Equals(object obj)
		{
			ItemIDList l = obj as ItemIDList;
			// The == operator here checks null via "is null" before calling Equals, so this does
			// not recurse.
			if (l == null)
			{ return false; }
			return Equals(l);
		}

		/// <summary>
		/// Gets a hash code for this ItemIDList.
		/// </summary>
		/// <returns>A 32-bit signed hash code calculated from the Value of the ItemIDList</returns>
		public override int GetHashCode()
		{
			Pin();

			try
			{
				// ILIsEqual also matches lists whose bytes differ, so the hash is taken from the
				// path, which such lists share, and not from the bytes.
				return StringComparer.OrdinalIgnoreCase.GetHashCode(PathPtr(pidl));
			}
			finally
			{
				Unpin();
			}
		}

		public bool IsRoot
		{
			get
			{
				Pin();

				try
				{
					// True for the desktop: an empty list whose first cb field is 0.
					return IsRootPtr(pidl);
				}
				finally
				{
					Unpin();
				}
			}
		}

		public bool IsRootOrChild
		{
			get
			{
				Pin();

				try
				{
					// True for the desktop itself or an item directly under it.
					return IsRootOrChildPtr(pidl);
				}
				finally
				{
					Unpin();
				}
			}
		}

		/// <summary>
		/// Gets the parent ItemIDList for this ItemIDList.
		/// </summary>
		public ItemIDList Parent
		{
			get
			{
				Pin();

				try
				{
					return ParentPtr(pidl);
				}
				finally
				{
					Unpin();
				}
			}
		}

		/// <summary>
		/// Gets the parent ItemIDList for an ItemIDList.
		/// </summary>
		/// <param name="idl">a pidl</param>
		/// <returns>parent ItemIDList of specified pidl</returns>
		public static ItemIDList ParentPtr(IntPtr pidl)
		{
			// The desktop has no parent, so null is returned.
			if (IsRootPtr(pidl))
			{
				return null;
			}

			// Clone and remove last one without clone.
			IntPtr clone = ShellApiIL.ILClone(pidl);
			try
			{
				// Remove los ID without clone.
				if (!ShellApiIL.ILRemoveLastID(clone))
				{
					// Failed, free memory.
					ShellApiIL.ILFree(clone);
					return null;
				}
				// On success the wrapper takes ownership of clone; on failure or exception it is
				// freed here so it does not leak.
				return FromPtr(clone);
			}
			catch
			{
				ShellApiIL.ILFree(clone);
				throw;
			}
		}

		/// <summary>
		/// Gets the last ItemIDList filename part.
		/// </summary>
		public ItemIDList LastID
		{
			get
			{
				Pin();

				try
				{
					// FindLastID points inside pidl; Create clones it so the result stays valid
					// after this list is freed.
					return ItemIDList.Create(ItemIDList.FindLastID(pidl));
				}
				finally
				{
					Unpin();
				}
			}
		}

		public static bool IsRootPtr(IntPtr pidl)
		{
			// Only the length part is 0;
			return (0 == (UInt16)Marshal.ReadInt16(pidl));
		}

		public static bool IsRootOrChildPtr(IntPtr pidl)
		{
			if (IsRootPtr(pidl))
			{
				return true;
			}

			if (IsRootPtr(GetNextPtr(pidl)))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Determines whether this pidl is the parent folder of the specified child folder
		/// </summary>
		/// <param name="idlBelow">the possibly lower pidl</param>
		/// <param name="fImmediate">true if the specified object is the immediate parent of the pidl</param>
		/// <returns>True if it is a parent</returns>
		public bool IsParent(IntPtr pidlBelow, bool fImmediate)
		{
			Pin();

			try
			{
				return IsParent(pidl, pidlBelow, fImmediate);
			}
			finally
			{
				Unpin();
			}
		}

		/// <summary>
		/// Determines whether a PIDL is the parent folder of the specified child folder
		/// </summary>
		/// <param name="idlParent">the parent pidl</param>
		/// <param name="idlBelow">the possibly lower pidl</param>
		/// <param name="fImmediate">true if the specified object is the immediate parent of the pidl</param>
		/// <returns>True if it is a parent</returns>
		public static bool IsParent(IntPtr pidlParent, IntPtr pidlBelow, bool fImmediate)
		{
			return ShellApiIL.ILIsParent(pidlParent, pidlBelow, fImmediate);
		}
		#endregion

		#region ShellAPI method wrapper

		/// <summary>
		/// Combines two relatively-defined ItemIDLists in pidl and pidlRel forms to create another relatively-defined ItemIDList.
		/// </summary>
		/// <param name="a">The first ItemIDList</param>
		/// <param name="b">The ItemIDList to append to the first</param>
		/// <returns>An ItemIDList</returns>
		public static ItemIDList operator +(ItemIDList a, ItemIDList b)
		{
			a.Pin();
			b.Pin();

			try
			{
				// ILCombine allocates a new list; both operands stay owned by their wrappers.
				// Throws if either side is null.
				return ItemIDList.FromPtr(ShellApiIL.ILCombine(a.pidl, b.pidl));
			}
			finally
			{
				a.Unpin();
				b.Unpin();
			}
		}

		/// <summary>
		/// Creates an item ItemIDList from a known folder
		/// </summary>
		/// <param name="hwndOwner">The parent windows handle: specify 0 for no owner window</param>
		/// <param name="nFolder">A special folder to get</param>
		/// <returns>An ItemIDList</returns>
		public static ItemIDList CreateSpecialFolder(IntPtr hwndOwner, CSIDL nFolder)
		{
			IntPtr pidsFolder;
			// The result is an absolute PIDL owned by the returned wrapper.
			int hresult = ShellApi.SHGetFolderLocation(
				hwndOwner,
				(int)nFolder,
				IntPtr.Zero, // User token
				0,
				out pidsFolder
				);

			if (hresult < 0)
			{
				Marshal.ThrowExceptionForHR(hresult);
			}

			return ItemIDList.FromPtr(pidsFolder);
		}

		/// <summary>
		/// Creates an item ItemIDList from the desktop folder
		/// </summary>
		/// <param name="hwndOwner">The parent window's handle: specify 0 for no owner window</param>
		/// <returns>An ItemIDList</returns>
		public static ItemIDList CreateDesktop(IntPtr hwndOwner)
		{
			return CreateSpecialFolder(hwndOwner, CSIDL.DESKTOP);
		}

		/// <summary>
		/// Creates an item ItemIDList from the desktop folder
		/// </summary>
		/// <param name="hwndOwner">The parent window's handle: specify 0 for no owner window</param>
		/// <returns>An ItemIDList</returns>
		public static ItemIDList CreateDesktop(IntPtr hwndOwner, out Exception err)
		{
			try
			{
				err = null;
				return CreateSpecialFolder(hwndOwner, CSIDL.DESKTOP);
			}
			catch (Exception e)
			{
				err = e;
				return null;
			}
		}

		/// <summary>
		/// Find a child pidl and return SHITEMID pointer
		/// </summary>
		/// <param name="idlChild">The child ItemIDList to find</param>
		/// <returns>A pointer to the matching SHITEMID structure in the child ItemIDList</returns>
		public IntPtr FindChild(ItemIDList idlChild)
		{
			idlChild.Pin();

			try
			{
				return FindChild(idlChild.pidl);
			}
			finally
			{
				idlChild.Unpin();
			}
		}

		/// <summary>
		/// Find a child pidl and return SHITEMID pointer
		/// </summary>
		/// <param name="idlChild">The child ItemIDList to find</param>
		/// <returns>A pointer to the matching SHITEMID structure in the child ItemIDList</returns>
		public IntPtr FindChild(IntPtr pidlChild)
		{
			Pin();

			try
			{
				// The returned pointer lies inside pidlChild's memory and is valid only while that
				// list lives.
				return ShellApiIL.ILFindChild(pidl, pidlChild);
			}
			finally
			{
				Unpin();
			}
		}

		/// <summary>
		/// Gets the IntPtr of the next ItemIDList to the specified
		/// </summary>
		/// <param name="idList">An ItemIDList</param>
		/// <returns>IntPtr of the next ItemIDList</returns>
		public static IntPtr GetNextPtr(IntPtr pidl)
		{
			// Returns a pointer into the same buffer, not a copy.
			return ShellApiIL.ILGetNext(pidl);
		}

		public static IntPtr FindLastID(IntPtr pidl)
		{
			return ShellApiIL.ILFindLastID(pidl);
		}
		#endregion

		#region pin stuff

		public void Pin()
		{
			pinCount++;
		}

		public void Unpin()
		{
			pinCount--;
		}

		#endregion

		#region property

		public IntPtr Ptr
		{
			get { return this.pidl; }
		}

		#endregion

		#region debug

		/// <summary>
		/// Compiled out unless DEBUG_LOG is defined, so the arguments are not evaluated otherwise.
		/// </summary>
		[Conditional("DEBUG_LOG")]
		protected void DebugLog(string title, IntPtr pidl, int count)
		{
			Log.Puts(title + ": " + pidl.ToString() + " : " + DebugUtil.CallStackLine(count));
		}

		#endregion
	}

	#endregion
}
