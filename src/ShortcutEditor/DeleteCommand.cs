/*
 * Removes the selected grid rows from the list and can also delete their shortcut files. An empty
 * selection throws, even in evaluation mode. FormDelete decides the mode: Cancel stops, Yes also
 * deletes files, and any other result removes list entries only. Rows are handled from the highest
 * index down. A row whose file deletion fails stays selected and stays in the list. Afterwards
 * RowCount is reset, the grid is repainted and listeners are told the list changed.
 */
using System.Collections;
using System.Windows.Forms;
using BELLERO;
using ShortcutEditor.Properties;

namespace ShortcutEditor
{
    /// <summary>
    /// レコード削除処理
    /// </summary>
    class DeleteCommand : GridViewCommand
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="parent">コマンド親</param>
        /// <param name="view">一覧表示するGridView</param>
        /// <param name="list">データリスト</param>
        public DeleteCommand(Control parent, DataGridView view, IList list)
            : base(parent, view, list)
        {
        }

        /// <summary>
        /// コマンド実行時の処理
        /// </summary>
        /// <param name="exec">実施か?それとも評価のみか</param>
        public override void DoImpl(bool exec)
        {
            // 1件以上の選択がなければ何もしない
            int selectedCount = view.SelectedRows.Count;
            // This check runs before the exec test, so evaluating the command with nothing
            // selected also throws.
            if (selectedCount <= 0)
            {
                throw new System.Exception(BELLERO.Properties.Resources.StringErrDeleteNone);
            }

            if (!exec)
            {
                return;
            }

            // 確認メッセージを組む
            string strMessage =  string.Format(
                    Resources.StringQueryDelete,
                    selectedCount);

            // 確認ダイアログを表示
            using FormDelete clForm = new FormDelete();
            clForm.Message = strMessage;
            DialogResult dlgResult = clForm.ShowDialog(parent);
            // Only Cancel aborts; Yes also deletes the files, and any other result, such as No,
            // keeps them.
            if (dlgResult == DialogResult.Cancel )
            {
                // キャンセル時には処理終了
                return;
            }

            // 実ファイルを削除する場合はtrue
            bool deleteFile = (dlgResult == DialogResult.Yes);

            // 指定順の行番号配列を作成
            int[] rowIndexList = new int[selectedCount];
            for (int i = 0; i < selectedCount; ++i)
            { 
                // SelectedRows need not be in row order, so the indexes are collected here and
                // sorted next.
                rowIndexList[i] = view.SelectedRows[i].Index;
            }

            // 昇順でソート
            System.Array.Sort(rowIndexList);

            // 行番号配列に沿って削除が成功したものはGridViewから選択解除し、リストから削除する。
            ShortcutDatas scs = list as ShortcutDatas;
            // Walking from the highest index down keeps lower indexes valid after each RemoveAt.
            // With rows 2 and 5 selected, 5 is removed first and row 2 keeps its index. When
            // deleteFile is false, Delete is never called.
            for (int i=(selectedCount-1); i>=0; --i)
            {
                int rowIndex = rowIndexList[i];

                // 行内容の削除が成功した場合
                if (!deleteFile || scs[rowIndex].Delete())
                {
                    // 行の選択を解除
                    view.Rows[rowIndex].Selected = false;

                    // リストから削除
                    scs.RemoveAt(rowIndex);
                }
            }

            // GridViewのRowCountプロパティを再設定
            view.RowCount = scs.Count;

            // 再描画
            view.Invalidate();

            // データリスト変更通知
            OnListChanged(System.EventArgs.Empty);

            return;
        }
    }

}
