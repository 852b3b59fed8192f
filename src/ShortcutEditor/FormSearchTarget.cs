/*
 * Searches a folder for files and matches each row's target file name against what was found.
 * PathListTask lists paths, OnFinished passes them to Sort, and Sort fills Found, FoundSame and
 * NotFound. Only rows in Found get a new Target.
 */
using System;
using System.Collections.Generic;
using BELLERO;

namespace ShortcutEditor
{
    /// <summary>
    /// 各行のリンク先と同じ名前のファイルをフォルダーから探すダイアログ。
    /// </summary>
    class FormSearchTarget : FormSearchTask
    {
        /// <summary>
        /// フォルダー内のファイルのパスを集めるタスク
        /// </summary>
        class PathListTask : ShellListTaskT<string>
        {
            public PathListTask()
            {
                this.AddFolder = false;
            }

            protected override string FromIdl(ItemIDList parent, ItemIDList child, bool folder)
            {
                // Joins the parent and child ID lists and returns the resulting full path.
                return (parent + child).Path();
            }
        }

        /// <summary>
        /// 探す行 (クローン)
        /// </summary>
        public ShortcutDatas Files;

        /// <summary>
        /// 新しいリンク先が見つかった行
        /// </summary>
        public List<ShortcutData> Found = new List<ShortcutData>();

        /// <summary>
        /// 今のリンク先で見つかった行
        /// </summary>
        public List<ShortcutData> FoundSame = new List<ShortcutData>();

        /// <summary>
        /// 見つからなかった行
        /// </summary>
        public List<ShortcutData> NotFound = new List<ShortcutData>();

        public FormSearchTarget()
        {
            this.Text = "リンク先の検索";
        }

        protected override SearchFolderTask CreateTask()
        {
            return new PathListTask();
        }

        protected override List<ShellListErr> OnFinished(SearchFolderTask task)
        {
            Sort(((PathListTask)task).Files);
            // Returns null instead of an error list.
            return null;
        }

        /// <summary>
        /// 見つかったファイルのパスから、各行を Found, FoundSame, NotFound に振り分ける。
        /// 名前もパスも大文字小文字を区別せずに比べる。今のリンク先が見つかったファイルの中に
        /// あれば FoundSame (リンク先はそのまま)、なければ同じ名前で最初に見つかったものを使う。
        /// </summary>
        public void Sort(List<string> paths)
        {
            // Duplicate paths that differ only in case collapse into one set entry.
            var all = new HashSet<string>(paths, StringComparer.OrdinalIgnoreCase);
            var byName = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var path in paths)
            {
                var name = PathUtil.Filename(path);
                // Only the first path for each name is kept, so with C:\a\x.exe listed before
                // C:\b\X.EXE, the name x.exe maps to C:\a\x.exe.
                if (!byName.ContainsKey(name))
                {
                    byName.Add(name, path);
                }
            }
            // Results are appended to the three lists without clearing them first.
            foreach (var data in Files)
            {
                string path;
                // Rows with no target name, or with a name the search did not find, go to NotFound
                // and keep their Target.
                if (string.IsNullOrEmpty(data.TargetFname) || !byName.TryGetValue(data.TargetFname, out path))
                {
                    NotFound.Add(data);
                }
                else if (all.Contains(PathUtil.CutLastSlash(data.Target)))
                {
                    // The current target, without a trailing slash, is among the found paths, so
                    // it is kept; for example, target C:\b\x.exe matches C:\b\X.EXE.
                    FoundSame.Add(data);
                }
                else
                {
                    // Otherwise the row's Target is overwritten with the first same-named path
                    // found.
                    data.Target = path;
                    Found.Add(data);
                }
            }
        }
    }
}
