/*
 * Lists the children of the folder named by Idl, hidden ones included, and sorts each into files
 * or folders through the replaceable Check delegate, optionally ordering both lists with a
 * comparer built on that folder. ExecImpl checks terminated before each item and between the two
 * sorts, and returns false when it is set. DummyExec gives empty lists and marks the task complete
 * without enumerating.
 */
using System;
using System.Diagnostics;

using System.Collections.Generic;

namespace BELLERO {
    public enum SLT_CHECK {
        NON_TARGET,
        FILE,
        FOLDER,
    }
    public class ShellListTask : Task, IShellListTask {
        public delegate SLT_CHECK CheckHandler(BELLERO.ShellFolder shellFolder, BELLERO.ItemIDList idl);
        public CheckHandler Check;
        protected ItemIDList idl;
        public List<ItemIDList> files;
        public List<ItemIDList> folders;
        public bool Sort = true;
        public ShellListTask()
            : base() {
            Check = new CheckHandler(ShellListTask.CheckDefault);
        }
        public ItemIDList Idl {
            get { return idl; }
            set { idl = value; }
        }
        /// <summary>
        /// Valid only after ExecImpl or DummyExec has created both lists.
        /// </summary>
        public int Count {
            get { return files.Count + folders.Count; }
        }

        /// <summary>
        /// FILESYSANCESTOR is tested first, so an item that also has FILESYSTEM, such as a folder
        /// on disk, counts as a folder; an item with neither bit is skipped. HIDDEN is requested
        /// but does not change the result.
        /// </summary>
        public static SLT_CHECK CheckDefault(ShellFolder shellFolder, ItemIDList idl) {
            SFGAO flags = SFGAO.HIDDEN | SFGAO.FILESYSANCESTOR | SFGAO.FILESYSTEM;
            shellFolder.GetAttributesOf(idl, ref flags);
            if ((flags & SFGAO.FILESYSANCESTOR) != 0)
                return SLT_CHECK.FOLDER;
            if ((flags & SFGAO.FILESYSTEM) == 0)
                return SLT_CHECK.NON_TARGET;
            return SLT_CHECK.FILE;
        }

        public void DummyExec() {
            try {
                this.files = new List<ItemIDList>();
                this.folders = new List<ItemIDList>();

                this.Err = null;
                this.isCompleted = true;
            }
            catch (Exception e) {
                this.Err = e;
                this.isCompleted = true;
            }
        }

        public override bool ExecImpl() {
            files = new List<ItemIDList>();
            folders = new List<ItemIDList>();
            Err = null;
            SHCONTF flags = SHCONTF.FOLDERS | SHCONTF.NONFOLDERS | SHCONTF.INCLUDEHIDDEN;
            GlobalWatch.ElapsedMs();
            // The bound folder and its enumerator are disposed on every exit, including the early
            // returns on termination.
            using (ShellFolder parent = ShellFolder.FromIDList(this.idl)) {
                using (EnumIDList e = parent.EnumObjects(IntPtr.Zero, flags)) {
                    for (; ; ) {
                        if (terminated) return false;
                        ItemIDList idl = e.Next();
                        if (idl == null)
                            break;
                        SLT_CHECK check = SLT_CHECK.NON_TARGET;
                        try {
                            // An exception from Check is swallowed and leaves the item as
                            // NON_TARGET, so one unreadable item does not stop the listing.
                            check = Check(parent, idl);
                        }
                        catch { }
                        switch (check) {
                            case SLT_CHECK.NON_TARGET:
                                break;
                            case SLT_CHECK.FILE:
                                files.Add(idl);
                                break;
                            case SLT_CHECK.FOLDER:
                                folders.Add(idl);
                                break;
                            default:
                                break;
                        }
                    }
                    if (Sort) {
                        ItemIDListComparer idlComparer = new ItemIDListComparer(parent, false);
                        files.Sort(idlComparer);
                        if (terminated) return false;
                        folders.Sort(idlComparer);
                    }
                    return true;
                }
            }
        }

        /// <summary>
        /// Calls are dropped unless FREEZE_LOG is defined. It logs the milliseconds since prev
        /// along with the folder's parsing name, then moves prev to now.
        /// </summary>
        [Conditional("FREEZE_LOG")]
        private void FreezeLog(string text, ref long prev) {
            long c = GlobalWatch.ElapsedMs();
            Log.Puts((c - prev).ToString() + ", " + text + ", " + idl.GetDisplayName(SHGDN.FORPARSING));
            prev = c;
        }

        [Conditional("FREEZE_LOG")]
        private void FreezeLog(string text, ShellFolder sf, ItemIDList child, ref long prev) {
            long c = GlobalWatch.ElapsedMs();
            string s = sf.GetDisplayNameOf(child, SHGDN.FORPARSING);
            Log.Puts((c - prev).ToString() + ", " + text + ", " + s);
            prev = c;
        }
    }
}
