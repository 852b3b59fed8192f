/*
 * Specializes the folder-search dialog to collect shortcuts: CreateTask supplies a
 * ShortcutDataListTask and OnFinished takes its results.
 */
using System.Collections.Generic;
using BELLERO;

namespace ShortcutEditor
{
    /// <summary>
    /// フォルダー内のショートカットを集めるダイアログ。
    /// </summary>
    class FormSearchFolder : FormSearchTask
    {
        /// <summary>
        /// 見つかったショートカット
        /// </summary>
        public List<ShortcutData> Files = new List<ShortcutData>();

        public FormSearchFolder()
        {
            this.Text = "ショートカットの検索";
        }

        protected override SearchFolderTask CreateTask()
        {
            return new ShortcutDataListTask();
        }

        protected override List<ShellListErr> OnFinished(SearchFolderTask task)
        {
            var listTask = (ShortcutDataListTask)task;
            // Files is replaced by the task's own list, and the task's errors are returned to the
            // base dialog.
            Files = listTask.Files;
            return listTask.Errs;
        }
    }
}
