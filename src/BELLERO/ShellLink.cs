/*
 * Wraps a shell link COM object, loading and saving it as a file through IPersistFile and reading
 * or changing its target, ID list, working directory and description. Target paths pass through
 * FixTargetPath on the way in and out, which rewrites them according to the wrapLnk and
 * specialFnameFirst fields. GetTargetPath with an entry path climbs the link's ID list to the
 * nearest item with a file system path, then splits a path that runs into an archive into the
 * archive file and the entry inside it. Each instance owns one COM reference that Dispose
 * releases, after which CheckDisposed makes most members throw.
 */
using System;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

using System.Collections.Generic;

namespace BELLERO {
    public class ShellLink : IShortcutFile, IDisposable {
        protected IShellLink p;
        protected string path;
        protected bool wrapLnk;

        protected string specialFnameFirst = "";

        public ShellLink(IShellLink p) {
            this.p = p;
        }

        public void Dispose() {
            ComUtil.Release(ref p);
        }

        /// <summary>
        /// Any load failure becomes a FileLoadException naming the path, with the original error as
        /// the inner exception.
        /// </summary>
        public void Load(string path) {
            CheckDisposed();
            if (path == null)
                throw new ArgumentNullException("path");
            this.path = path;
            try {
                this.PersistFile.Load(path, 0);
            }
            catch(Exception e) {
                throw new FileLoadException(string.Format(
                    Properties.Resources.StringErrShellLinkLoad, path),
                    e);
            }
        }

        public void Save(string path) {
            CheckDisposed();
            if (path == null)
                throw new ArgumentNullException("path");
            try {
                this.PersistFile.Save(path, true);
            }
            catch (Exception e) {
                throw new IOException(string.Format(
                    Properties.Resources.StringErrShellLinkSave, path),
                    e);
            }
        }

        public void Resolve(IntPtr hWnd, SLR flags, int timeoutMilliseconds) {
            CheckDisposed();
            // Only with NO_UI is the timeout packed in: 3000 ms is 0x0BB8, which is shifted to
            // 0x0BB80000 and ORed into flags; a timeout above 65535 loses its high bits in the
            // shift.
            if((flags & SLR.NO_UI) != 0) {
                // The high word is the timeout.
                flags |= (SLR)((uint)timeoutMilliseconds << 16);
            }
            p.Resolve(hWnd, flags);
        }

        public string GetTargetPath(SLGP flags) {
            CheckDisposed();
            StringBuilder fullPath = CreatePathStringBuffer();
            var wfd = new WIN32_FIND_DATAW();
            // The find data is filled but not used. The path is capped at MAX_PATH characters, and
            // read-mode FixTargetPath undoes the rewrite applied when it was saved.
            p.GetPath(fullPath, fullPath.Capacity, ref wfd, flags);
            string t = fullPath.ToString();
            FixTargetPath(ref t, false);
            return t;
        }

        public string TargetPath {
            get { return GetTargetPath(SLGP.UNCPRIORITY); }
            set { SetTargetPath(value); }
        }

        public ItemIDList IDList {
            get { return GetIDList(); }
            set {
                CheckDisposed();
                if (value != null)   // nullはハンドルをゼロにして解放する意味。
                    value.Pin();
                try {
                    if (value != null)
                        p.SetIDList(value.Ptr);
                    else
                        p.SetIDList(IntPtr.Zero);   // ハンドルを必ずクリアする。
                }
                finally {
                    if (value != null)
                        value.Unpin();
                }
            }
        }

        public string GetTargetPath(out string entryPath) {
            return GetTargetPath(out entryPath, null);
        }

        /// <summary>
        /// For example, an ID list ending in C:\a\b.zip (which has a path), then x, then y.txt
        /// (which have none) gives path C:\a\b.zip and entryPath "x/y.txt". Without an ID list the
        /// plain TargetPath is used. When no entries are found, entryPath stays null and path is
        /// returned.
        /// </summary>
        public string GetTargetPath(out string entryPath, ExtList archiveExts) {
            entryPath = null;
            string path = "";
            List<string> entries = new List<string>();
            ItemIDList idl = GetIDList();
            if (idl != null) {
                for (; ; ) {
                    path = idl.Path();
                    if (!string.IsNullOrEmpty(path))
                        break;
                    // Climbing stops here, and the in-folder display name stands in as the path.
                    if (idl.IsRootOrChild) {
                        path = idl.GetDisplayName(SHGDN.INFOLDER);
                        break;
                    }
                    entries.Insert(0, idl.GetDisplayName(SHGDN.INFOLDER));
                    idl = idl.Parent;
                }
            } else {
                path = this.TargetPath;
            }
            FixTargetPath(ref path, false);
            string target;
            if (archiveExts != null)
                target = ExtractEntry(path, entries, archiveExts);
            else
                target = ExtractEntry(path, entries);
            if (entries.Count == 0)
                return path;
            entryPath = StrUtil.Cat(entries, "/", false);
            return target;
        }

        /// <summary>
        /// Walks up from target one name at a time and stops at the first ancestor, nearest the
        /// end, whose name archiveExts contains. For C:\d\a.zip\in\f.txt it returns C:\d\a.zip and
        /// puts in and f.txt ahead of entries. With no match, target is returned and entries is
        /// left unchanged.
        /// </summary>
        protected static string ExtractEntry(string target, List<string> entries, ExtList archiveExts) {
            string path = target;
            PathUtil.CutLastSlash(ref path);    // パスが継続している状態で書庫パスを探す。
            List<string> archiveEntries = new List<string>();
            for (; ; ) {
                if (string.IsNullOrEmpty(path))
                    break;
                Filename name;
                string parent = PathUtil.FolderPath(path, out name);
                if (archiveExts.Contains(name)) {
                    entries.InsertRange(0, archiveEntries);
                    return path;
                }
                archiveEntries.Insert(0, name.ToString());
                path = parent;
            }
            return target;
        }

        /// <summary>
        /// Decides by the disk instead: an existing folder ends the search with no archive, and the
        /// first existing file is taken as the archive. If target itself is an existing file, it is
        /// returned with nothing added.
        /// </summary>
        protected static string ExtractEntry(string target, List<string> entries) {
            string path = target;
            PathUtil.CutLastSlash(ref path);    // パスが継続している状態で書庫パスを探す。
            List<string> archiveEntries = new List<string>();
            for (; ; ) {
                if (string.IsNullOrEmpty(path))
                    break;
                if(Directory.Exists(path))
                    break;
                if (File.Exists(path)) {
                    entries.InsertRange(0, archiveEntries);
                    return path;
                }
                Filename name;
                string parent = PathUtil.FolderPath(path, out name);
                archiveEntries.Insert(0, name.ToString());
                path = parent;
            }
            return target;
        }

        public void SetTargetPath(string target) {
            CheckDisposed();
            FixTargetPath(ref target, true);
            p.SetPath(target);
        }

        /// <summary>
        /// Uses a fixed 260-character buffer and skips CheckDisposed; any exception, including one
        /// from a disposed wrapper, is logged and gives an empty string.
        /// </summary>
        public string GetDescription() {
            int bufferSize = 260;
            try {
                StringBuilder description = new StringBuilder(bufferSize, bufferSize);
                p.GetDescription(description, bufferSize);
                return description.ToString();
            }
            catch (Exception ex) {
                Log.Puts(ex.ToString());
                return "";
            }
        }

        public string GetWorkingDirectory() {
            CheckDisposed();
            StringBuilder wd = CreatePathStringBuffer();
            p.GetWorkingDirectory(wd, wd.Capacity);
            return wd.ToString();
        }

        public void SetWorkingDirectory(string dir) {
            CheckDisposed();
            p.SetWorkingDirectory(dir);
        }

        public string WorkingDirectory {
            get { return GetWorkingDirectory(); }
            set { SetWorkingDirectory(value); }
        }

        /// <summary>
        /// GetTargetPath takes a null result to mean the link has no ID list.
        /// </summary>
        public ItemIDList GetIDList() {
            IntPtr pidl;
            p.GetIDList(out pidl);
            return ItemIDList.FromPtr(pidl);
        }

        /// <summary>
        /// Any error while creating the COM object is swallowed and replaced by a COMException with
        /// a resource message, so the original cause is not kept.
        /// </summary>
        public static ShellLink CreateInstance() {
            IShellLink linkObj = null;
            try {
                linkObj = (IShellLink)new ShellLinkObj();
            }
            catch {
            }
            if (linkObj == null)
                throw new COMException(Properties.Resources.StringErrCreateShellLinkObj);
            return new ShellLink(linkObj);
        }

        public static string TargetFromPath(IntPtr hWnd, string path, out string entryPath, ExtList archiveExts) {
            using (ShellLink sl = ShellLink.CreateInstance()) {
                sl.Load(path);
                return sl.GetTargetPath(out entryPath, archiveExts);
            }
        }
        public static string TargetFromPath(IntPtr hWnd, string path, out string entryPath) {
            return ShellLink.TargetFromPath(hWnd, path, out entryPath, null);
        }
        public static string TargetFromPath(string path, out string entryPath) {
            return ShellLink.TargetFromPath(IntPtr.Zero, path, out entryPath);
        }
        public static string TargetFromPath(string path) {
            string entry;
            return ShellLink.TargetFromPath(path, out entry);
        }

        /// <summary>
        /// save true rewrites before storing and false undoes it after reading. With wrapLnk, a
        /// path ending in ".lnk" (case-sensitive) is stored as ".ＬＮＫ", so C:\x\a.lnk becomes
        /// C:\x\a.ＬＮＫ. With a non-empty specialFnameFirst, a path ending in a backslash gets that
        /// name appended, and reading strips it again, keeping the backslash.
        /// </summary>
        protected void FixTargetPath(ref string path, bool save) {
            if (string.IsNullOrEmpty(path))
                return;
            string sf = specialFnameFirst;
            if (save) {
                if (wrapLnk && path.EndsWith(".lnk"))
                    path = path.Substring(0, path.Length - 3) + "ＬＮＫ";
                if (!string.IsNullOrEmpty(sf) && path.EndsWith("\\"))
                    path = path + sf;
            }
            else {
                if (wrapLnk && path.EndsWith(".ＬＮＫ"))
                    path = path.Substring(0, path.Length - 3) + "lnk";
                if (!string.IsNullOrEmpty(sf) && path.EndsWith("\\" + sf))
                    path = path.Substring(0, path.Length - sf.Length);
            }
        }

        /// <summary>
        /// Marshal maps E_INVALIDARG to ArgumentException, so calls after Dispose fail with that
        /// exception.
        /// </summary>
        protected void CheckDisposed() {
            if(p == null)
                Marshal.ThrowExceptionForHR(HR.E_INVALIDARG);
        }

        protected static StringBuilder CreatePathStringBuffer() {
            // Both capacity and maximum capacity are MAX_PATH, so the buffer cannot grow past
            // MAX_PATH characters.
            return new StringBuilder(ShellApi.MAX_PATH, ShellApi.MAX_PATH);
        }

        protected IPersistFile PersistFile {
            get {
                IPersistFile ipf = p as IPersistFile;
                if (ipf == null)
                    throw new COMException(Properties.Resources.StringErrShellLinkToPersistFile);
                return ipf;
            }
        }

        /// <summary>
        /// True when the last name's extension equals ".lnk", ignoring case; null or empty input
        /// gives false.
        /// </summary>
        public static bool IsLinkPath(string path) {
            if (string.IsNullOrEmpty(path))
                return false;
            Filename name;
            string folder = PathUtil.FolderPath(path, out name);
            return (string.Compare(name.Ext, ".lnk", true) == 0);
        }
    }
}
