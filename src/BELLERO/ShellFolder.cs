/*
 * Wraps a shell folder COM interface and turns its failing HRESULTs into .NET exceptions. Each
 * overload that takes an ItemIDList pins it, forwards its pointer to the IntPtr overload and
 * unpins it in a finally block, so the pointer is used only while pinned. Static factories start
 * from the desktop or bind an absolute ID list through its parent, and each ShellFolder they
 * return owns one COM reference that Dispose releases. Name lookups try parsing first and fall
 * back to enumerating the children and comparing display names, while UI objects are fetched by
 * interface ID and wrapped as drop targets or data objects.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using System.Threading;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.IO;

namespace BELLERO {
    public class ShellFolder : IDisposable {
        IShellFolder p;
        public ShellFolder(IShellFolder p) {
            this.p = p;
        }

        public void Dispose() {
            ComUtil.Release(ref this.p);
        }

        public int CompareIDs(ItemIDList idl1, ItemIDList idl2) {
            idl1.Pin();
            idl2.Pin();
            try {
                return CompareIDs(idl1.Ptr, idl2.Ptr);
            }
            finally {
                idl1.Unpin();
                idl2.Unpin();
            }
        }
        /// <summary>
        /// The root pointer sorts before anything else and two roots compare equal, so the folder
        /// is asked only when neither is root: root against non-root gives -1, and non-root against
        /// root gives 1.
        /// </summary>
        public int CompareIDs(IntPtr pidl1, IntPtr pidl2) {
            bool isRoot1 = ItemIDList.IsRootPtr(pidl1),
                isRoot2 = ItemIDList.IsRootPtr(pidl2);
            if (isRoot1) {
                if (!isRoot2)
                    return -1;
                else
                    return 0;
            }
            if (isRoot2)
                return 1;
            // A zero lParam compares by the folder's first, default column.
            int r = p.CompareIDs(IntPtr.Zero, pidl1, pidl2);
            // A failure HRESULT is reported as equal rather than thrown, so a sort can go on.
            if (r < 0)
                return 0;
            // A success HRESULT carries the result in its code part, and only its sign is kept: a
            // code of 5 becomes 1 and -3 becomes -1.
            short code = ShellApi.GetHResultCode(r);
            if (code > 0)
                return 1;
            else if (code < 0)
                return -1;
            else
                return code;    // 0のはず。
        }

        /// <summary>
        /// flags goes in as the attributes to query and comes back holding the ones that apply. Any
        /// result other than S_OK, success codes included, throws FileNotFoundException with the
        /// COM error as the inner exception.
        /// </summary>
        public ItemIDList ParseDisplayName(IntPtr hwnd, string name, ref SFGAO flags) {
            uint eaten = 0;
            IntPtr ptr;
            int hr = p.ParseDisplayName(hwnd, IntPtr.Zero, name, ref eaten,
                out ptr, ref flags);
            if (hr != HR.S_OK)
                throw new FileNotFoundException(string.Format(Properties.Resources.StringErrParseDisplayName, name),
                    Marshal.GetExceptionForHR(hr));
            return ItemIDList.FromPtr(ptr);
        }

        /// <summary>
        /// Parses with no attribute query; on any result but S_OK it scans the children for a
        /// display name in parseFlags form equal to name, and returns null when none matches.
        /// </summary>
        public ItemIDList ParseOrFindDisplayName(IntPtr hwnd, string name, SHGDN parseFlags) {
            SFGAO f = 0;
            uint eaten = 0;
            IntPtr ptr;
            int hr = p.ParseDisplayName(hwnd, IntPtr.Zero, name, ref eaten,
                out ptr, ref f);
            if (hr == HR.S_OK)
                return ItemIDList.FromPtr(ptr);
            return FindDisplayName(hwnd, name, parseFlags);
        }

        public ItemIDList FindDisplayName(IntPtr hwnd, string name) {
            return FindDisplayName(hwnd, name, SHGDN.NORMAL);
        }

        public ItemIDList FindDisplayName(IntPtr hwnd, string name, SHGDN flags) {
            return FindDisplayName(hwnd, name, flags, SHCONTF.FOLDERS | SHCONTF.NONFOLDERS | SHCONTF.INCLUDEHIDDEN);
        }

        /// <summary>
        /// Returns the first child whose display name is exactly equal, by case-sensitive string
        /// ==, to name. The enumerator is disposed on every exit path, and an exception while
        /// reading a name ends the search.
        /// </summary>
        public ItemIDList FindDisplayName(IntPtr hwnd, string name, SHGDN parseFlags, SHCONTF enumFlags) {
            using (EnumIDList eidl = EnumObjects(hwnd, enumFlags)) {
                for (; ; ) {
                    ItemIDList idl = eidl.Next();
                    if (idl == null)
                        break;
                    if (GetDisplayNameOf(idl, parseFlags) == name)
                        return idl;
                }
            }
            return null;
        }

        public void GetAttributesOf(ItemIDList idlRelative, ref SFGAO flags) {
            idlRelative.Pin();
            try {
                GetAttributesOf(idlRelative.Ptr, ref flags);
            }
            finally {
                idlRelative.Unpin();
            }
        }
        public void GetAttributesOf(IntPtr pidlRelative, ref SFGAO flags) {
            // One pointer is passed, so flags reflects just this item. Only failure HRESULTs
            // throw, since Marshal.ThrowExceptionForHR ignores non-negative values.
            int hr = p.GetAttributesOf(1, new IntPtr[] { pidlRelative }, ref flags);
            if (hr != HR.S_OK)
                Marshal.ThrowExceptionForHR(hr);
        }

        public string GetDisplayNameOf(ItemIDList idlRelative) {
            idlRelative.Pin();
            try {
                return GetDisplayNameOf(idlRelative.Ptr);
            }
            finally {
                idlRelative.Unpin();
            }
        }
        public string GetDisplayNameOf(IntPtr pidlRelative) {
            return GetDisplayNameOf(pidlRelative, SHGDN.NORMAL);
        }
        public string GetDisplayNameOf(ItemIDList idlRelative, SHGDN flags) {
            idlRelative.Pin();
            try {
                return GetDisplayNameOf(idlRelative.Ptr, flags);
            }
            finally {
                idlRelative.Unpin();
            }
        }
        public string GetDisplayNameOf(IntPtr pidlRelative, SHGDN flags) {
            // The folder fills this STRRET buffer. If the call fails or throws, the catch frees
            // the buffer and rethrows; on success it goes to ShellApi.StrRetToString together with
            // the pidl, which some STRRET forms need to locate their text.
            IntPtr strret = ShellApi.AllocStrRet(STRRET_TYPE.WSTR);
            try {
                int hr = p.GetDisplayNameOf(pidlRelative, flags, strret);
                if (hr != HR.S_OK)
                    throw new FileNotFoundException(Properties.Resources.StringErrGetDisplayNameOf,
                        Marshal.GetExceptionForHR(hr));
            }
            catch {
                Marshal.FreeCoTaskMem(strret);
                throw;
            }
            return ShellApi.StrRetToString(strret, pidlRelative);
        }

        public void SetNameOf(IntPtr hwnd, IntPtr pidlRelative, string newName, out ItemIDList idlNew) {
            // INFOLDER with FOREDITING makes newName read as the in-folder editing name, not a
            // full parsing path.
            SHGDN flags = SHGDN.INFOLDER | SHGDN.FOREDITING;
            SetNameOf(hwnd, pidlRelative, newName, flags, out idlNew);
        }
        public void SetNameOf(IntPtr hwnd, IntPtr pidlRelative, string newName, SHGDN flags, out ItemIDList idlNew) {
            IntPtr ptr;
            int hr = p.SetNameOf(hwnd, pidlRelative, newName, flags, out ptr);
            if (hr != HR.S_OK)
                Marshal.ThrowExceptionForHR(hr);
            idlNew = ItemIDList.FromPtr(ptr);
        }

        /// <summary>
        /// Pins every list, gathers their pointers in order into one array and asks for a single UI
        /// object covering all of them; each list is unpinned in finally.
        /// </summary>
        public void GetUIObjectOf(IntPtr hwnd, List<ItemIDList> idls, Guid riid, out IntPtr ptr) {
            foreach (ItemIDList idl in idls)
                idl.Pin();
            try {
                int n = idls.Count;
                IntPtr[] ptrs = new IntPtr[n];
                for (int i = 0; i < n; ++i)
                    ptrs[i] = idls[i].Ptr;
                GetUIObjectOf(hwnd, ptrs, riid, out ptr);
            }
            finally {
                foreach (ItemIDList idl in idls)
                    idl.Unpin();
            }
        }
        public void GetUIObjectOf(IntPtr hwnd, IntPtr pidl, Guid riid, out IntPtr ptr) {
            GetUIObjectOf(hwnd, new IntPtr[] { pidl }, riid, out ptr);
        }
        public void GetUIObjectOf(IntPtr hwnd, IntPtr[] pidls, Guid riid, out IntPtr ptr) {
            uint reserved = 0;
            // The out pointer holds a COM reference the caller must release; GetDropTarget and
            // GetDataObject do this after wrapping it.
            int hr = p.GetUIObjectOf(hwnd, (uint)pidls.Length, pidls, riid, ref reserved, out ptr);
            if (hr != HR.S_OK)
                Marshal.ThrowExceptionForHR(hr);
        }

        public DropTarget GetDropTarget(IntPtr hwnd, IntPtr pidl) {
            IntPtr ptr;
            GetUIObjectOf(hwnd, pidl, ShellGUIDs.IID_IDropTarget, out ptr);
            // The runtime callable wrapper holds its own reference, so the raw one from
            // GetUIObjectOf is released at once to keep the count balanced.
            IDropTarget idt = (IDropTarget)Marshal.GetTypedObjectForIUnknown(
                ptr, typeof(IDropTarget));
            Marshal.Release(ptr);
            if (idt == null)
                return null;
            return new DropTarget(idt);
        }

        public DataObject GetDataObject(IntPtr hwnd, List<ItemIDList> idls) {
            IntPtr ptr;
            GetUIObjectOf(hwnd, idls, ShellGUIDs.IID_IDataObject, out ptr);
            System.Runtime.InteropServices.ComTypes.IDataObject idto =
                (System.Runtime.InteropServices.ComTypes.IDataObject)
                Marshal.GetTypedObjectForIUnknown(ptr, typeof(System.Runtime.InteropServices.ComTypes.IDataObject));
            Marshal.Release(ptr);
            if (idto == null)
                return null;
            return new DataObject(idto);
        }

        public DataObject GetDataObject(IntPtr hwnd, IntPtr pidl) {
            IntPtr ptr;
            GetUIObjectOf(hwnd, pidl, ShellGUIDs.IID_IDataObject, out ptr);
            System.Runtime.InteropServices.ComTypes.IDataObject idto =
                (System.Runtime.InteropServices.ComTypes.IDataObject)
                Marshal.GetTypedObjectForIUnknown(ptr, typeof(System.Runtime.InteropServices.ComTypes.IDataObject));
            Marshal.Release(ptr);
            if (idto == null)
                return null;
            return new DataObject(idto);
        }

        public EnumIDList EnumObjects(IntPtr hwnd, SHCONTF flags) {
            IEnumIDList eidl;
            // Failure codes throw. S_FALSE, an empty folder with no enumerator, gives a wrapper
            // whose Next returns null at once.
            int hr = p.EnumObjects(hwnd, (int)flags, out eidl);
            if (hr != HR.S_OK)
                Marshal.ThrowExceptionForHR(hr);
            return new EnumIDList(eidl);
        }

        public ShellFolder BindToObject(ItemIDList idlRelative) {
            idlRelative.Pin();
            try {
                return BindToObject(idlRelative.Ptr);
            }
            finally {
                idlRelative.Unpin();
            }
        }
        public ShellFolder BindToObject(IntPtr pidlRelative) {
            IShellFolder sf;
            // The returned wrapper owns the new interface and must be disposed apart from this
            // one.
            int hr = p.BindToObject(pidlRelative, IntPtr.Zero, ShellGUIDs.IID_IShellFolder, out sf);
            if (hr != HR.S_OK)
                Marshal.ThrowExceptionForHR(hr);
            return new ShellFolder(sf);
        }

        public static ShellFolder GetDesktopFolder() {
            IShellFolder sf;
            int hr = ShellApi.SHGetDesktopFolder(out sf);
            if (hr != HR.S_OK)
                Marshal.ThrowExceptionForHR(hr);
            return new ShellFolder(sf);
        }

        public static ShellFolder FromIDList(ItemIDList idl) {
            idl.Pin();
            try {
                return FromIDList(idl.Ptr);
            }
            finally {
                idl.Unpin();
            }
        }
        /// <summary>
        /// For the root, the parent is already the desktop and is returned as is. Otherwise the
        /// last item is bound from the parent, and the parent is disposed in finally, so only the
        /// child folder's reference survives. child points into pidl, which is why the ItemIDList
        /// overload keeps pidl pinned for the whole call.
        /// </summary>
        protected static ShellFolder FromIDList(IntPtr pidl) {
            IntPtr child;
            ShellFolder parent = BindToParent(pidl, out child);
            if (ItemIDList.IsRootPtr(pidl)) // child == pidl == Desktop(NDP)
                return parent;
            try {
                return parent.BindToObject(child);
            }
            finally {
                parent.Dispose();
            }
        }
        protected static ShellFolder BindToParent(IntPtr pidl) {
            IntPtr pidlUnused;
            return BindToParent(pidl, out pidlUnused);
        }
        public static ShellFolder BindToParent(ItemIDList idl, out IntPtr pidlRelative) {
            idl.Pin();
            try {
                return BindToParent(idl.Ptr, out pidlRelative);
            }
            finally {
                idl.Unpin();
            }
        }
        /// <summary>
        /// pidlRelative points to the last item inside pidl's own memory, not a copy, so it must
        /// not be freed on its own and is valid only while pidl is.
        /// </summary>
        public static ShellFolder BindToParent(IntPtr pidl, out IntPtr pidlRelative) {
            IShellFolder sf; 
            int hr = ShellApi.SHBindToParent(pidl, ShellGUIDs.IID_IShellFolder, out sf, out pidlRelative);
            if (hr != HR.S_OK)
                Marshal.ThrowExceptionForHR(hr);
            return new ShellFolder(sf);
        }

        /// <summary>
        /// Every call to this method is dropped unless BIND_LOG is defined when the calling code is
        /// built.
        /// </summary>
        [Conditional("BIND_LOG")]
        protected static void BindLog(Exception e) {
            Log.Puts(e);
        }

        /// <summary>
        /// Gives STA when Environment.OSVersion reports major version 6 or higher and MTA
        /// otherwise, so the answer depends only on the running OS.
        /// </summary>
        public static ApartmentState ApartmentStateFor() {
            if (Environment.OSVersion.Version.Major >= 6)
                return ApartmentState.STA;
            else
                return ApartmentState.MTA;
        }
    }
}
