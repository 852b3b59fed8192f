/*
 * Adds shortcuts from a folder in two modal steps: a folder picker rooted at the desktop, then a
 * search dialog that collects files from the chosen folder. The picker starts from the stored last
 * path, child flag and level. On OK those settings are replaced with the user's choices before the
 * search begins. A search error is thrown whichever button closed the dialog; otherwise any result
 * but Cancel hands the dialog's Files to the main form, and nothing is saved.
 */
using System;
using System.Windows.Forms;
using BELLERO;
using ShortcutEditor.Properties;

namespace ShortcutEditor
{
    /// <summary>
    /// フォルダー追加処理
    /// </summary>
    class AddFolderCommand : Command
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="parent">親フォーム</param>
        public AddFolderCommand(Control parent)
            : base(parent)
        {
        }

        /// <summary>
        /// コマンド実行時の処理
        /// </summary>
        /// <param name="exec">実施か?それとも評価のみか</param>
        public override void DoImpl(bool exec)
        {
            // 実施可否判定
            if (!exec)
            {
                return;
            }

            using FormSelectFolder clFormSelectFolder = new FormSelectFolder();
            clFormSelectFolder.RootIDList = ItemIDList.CreateDesktop(parent.Handle);

            clFormSelectFolder.AddRoot = true;
            clFormSelectFolder.ShowHidden = true;

            // 前回値
            clFormSelectFolder.AddChildren = Settings.Get.AddChildren;
            clFormSelectFolder.MaxLevel = Settings.Get.AddLevel;

            // 初期選択ノード
            bool lastSlash;
            Exception err;
            // If the stored path cannot be parsed, err is set and the picker keeps its own default
            // selection; lastSlash is not used here.
            ItemIDList idl = ILParser.FromString(Settings.Get.InitialPath, parent.Handle, out lastSlash, out err);
            if (err == null)
            {
                clFormSelectFolder.SelectedIDList = idl;
            }

            //  ダイアログ実行
            if (clFormSelectFolder.ShowDialog(parent) != DialogResult.OK)
            {
                // 戻る
                return;
            }

            // 成功時の値を保存
            try
            {
                // The settings are written before the search runs, so the folder, child flag and
                // level are remembered even if the search is cancelled later.
                Settings.Get.InitialPath = ILParser.ToString(clFormSelectFolder.SelectedIDList);
                Settings.Get.AddChildren = clFormSelectFolder.AddChildren;
                Settings.Get.AddLevel = clFormSelectFolder.MaxLevel;
            }
            catch
            {
                // 起きないはずだが
            }

            // 検索ダイアログでキャンセルされても除外できるようにしない
            using FormSearchFolder clFormSearchFolder = new FormSearchFolder();
            
            clFormSearchFolder.Idl = clFormSelectFolder.SelectedIDList;
            clFormSearchFolder.Recursive = clFormSelectFolder.AddChildren;
            clFormSearchFolder.MaxLevel = clFormSelectFolder.MaxLevel;

            // Err is checked before the dialog result, so a failure during the search is raised
            // with the original exception as its inner exception, even when the user cancelled.
            DialogResult dr = clFormSearchFolder.ShowDialog(parent);
            if (clFormSearchFolder.Err != null)
            {
                throw new Exception(string.Format(Resources.StringErrSearchFolder, clFormSearchFolder.Err.Message), clFormSearchFolder.Err);
            }

            // Only Cancel aborts; OK or any other result adds the files found.
            if (dr == DialogResult.Cancel)
            {
                // 戻る
                return;
            }

            // 追加
            (parent as FormMain).AddData(clFormSearchFolder.Files);
            return;
        }
    }
}
