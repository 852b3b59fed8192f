using System;
using System.Collections.Generic;
using System.Windows.Forms;
using BELLERO;

namespace ShortcutEditor
{
    /// <summary>
    /// ファイル追加処理
    /// </summary>
    class AddFileCommand : Command
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="parent">親フォーム</param>
        public AddFileCommand(Control parent)
            : base(parent)
        {
        }

        /// <summary>
        /// コマンド実行時の処理
        /// </summary>
        /// <param name="exec">実施か?それとも評価のみか</param>
        public override void DoImpl(bool exec)
        {
            // When only evaluating, there is nothing to check, so the command always counts as
            // available.
            if (!exec)
            {
                return;
            }

            OpenFileDialog clDialog = new OpenFileDialog();

            clDialog.Title = "ショートカットファイルを選択してください";
            clDialog.Multiselect = true;
            clDialog.Filter = "ショートカットファイル(*.lnk)|*.lnk|すべてのファイル(*.*)|*.*";

            // 最後に使ったフォルダーを使用する
            try
            {
                bool lastSlash;
                Exception err;
                // A bad or missing stored path leaves err set and the dialog opens at its own
                // default folder; any throw here is swallowed for the same reason.
                ItemIDList idl = ILParser.FromString(Settings.Get.InitialPath, parent.Handle, out lastSlash, out err);
                if (err == null)
                {
                    string initialDir = idl.Path();
                    if (!string.IsNullOrEmpty(initialDir))
                    {
                        clDialog.InitialDirectory = initialDir;
                    }
                }
            }
            catch
            {
                // Do Nothing.
            }

            // ダイアログ起動
            if (clDialog.ShowDialog(parent) != DialogResult.OK)
            {
                return;
            }

            // 開いたフォルダーを記憶
            if (!string.IsNullOrEmpty(clDialog.FileName))
            {
                // With Multiselect, FileName is the first selected file; all picks share one
                // folder, so that folder becomes the next start.
                Settings.Get.InitialPath = PathUtil.FolderPath(ItemIDList.FromPath(clDialog.FileName).Path());
            }

            // ショートカットパース
            List<ShortcutData> scs = new List<ShortcutData>();
            
            // FileNames keeps every selected file, not only the first.
            string[] files = clDialog.FileNames;
            foreach (string file in files)
            {
                // Files that do not parse as shortcuts return null and are dropped without a
                // message. The path is taken through the shell, which gives it in the shell's form.
                ShortcutData sc = ShortcutData.FromIdl(ItemIDList.FromPath(file));
                if (sc != null)
                {
                    scs.Add(sc);
                }
            }

            // 追加
            (parent as FormMain).AddData(scs);

            // 保存はしなくて良いので、必要ならユーザーが実施

            return;
        }
    }
}
