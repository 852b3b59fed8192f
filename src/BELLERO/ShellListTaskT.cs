/*
 * Abstract task that collects the items found by the SearchFolderTask search into a typed list,
 * converting each through FromIdl and skipping null results. New items and errors never stop the
 * search, since both handlers return false, and ExecImpl starts each run with a fresh list.
 */
using System;
using System.Collections.Generic;

namespace BELLERO {
    public abstract class ShellListTaskT<T> :
        SearchFolderTask,
        IShellListTask {
        protected List<T> files;

        public ShellListTaskT()
            : base() {
        }

        public int Count {
            get { return this.files.Count; }
        }

        public List<T> Files {
            get { return files; }
        }

        public override bool ExecImpl() {
            files = new List<T>();
            return base.ExecImpl();
        }

        protected abstract T FromIdl(ItemIDList parent, ItemIDList child, bool folder);

        protected override bool OnNewItem(ItemIDList parent, ItemIDList child, bool folder) {
            T item = FromIdl(parent, child, folder);
            if (item != null)
                files.Add(item);
            return false;	// 中断しない。
        }

        protected override bool OnErr(ItemIDList parent, ItemIDList child, Exception err) {
            return false;	// 中断しない。
        }
    }
}
