/*
 * Opens the shell location behind a grid cell, from a cell mouse event or from the context menu. A
 * mouse event on an editable column or on the No column is ignored; from the menu, any column goes
 * on to the switch. The No, Fname and Folder columns open the shortcut's own path, and the target
 * columns open its target, both through ShellOpenCommand. Any other column throws
 * ArgumentException. This happens even in evaluation mode, because only the opening itself depends
 * on exec.
 */
using System.Collections;
using System.Windows.Forms;
using BELLERO;
using System;

namespace ShortcutEditor
{
    /// <summary>
    /// 開く処理
    /// </summary>
    class ExplorerCommand : GridViewCellMouseCommand
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="parent">親フォーム</param>
        /// <param name="view">GridView</param>
        /// <param name="list">リスト</param>
        public ExplorerCommand(Control parent, DataGridView view, IList list)
            : base(parent, view, list)
        {
        }

        /// <summary>
        /// コマンド実行時の処理
        /// </summary>
        /// <param name="exec">実施か?それとも評価のみか</param>
        public override void DoImpl(bool exec)
        {
            ShortcutDatas scs = list as ShortcutDatas;

            // 対象セル取得1
            DataGridViewCellMouseEventArgs e2 = e as DataGridViewCellMouseEventArgs;
            int rowIndex, colIndex;
            // The cell mouse event takes priority over eMenu when both are set.
            if (e2 != null)
            {
                rowIndex = e2.RowIndex;
                colIndex = e2.ColumnIndex;

                // 編集可能「だった」列
                if (ShortcutData.EditableCol(colIndex))
                {
                    // Editable columns are left alone so that a click on them does not open
                    // anything.
                    return;
                }

                // 特殊は何もしない
                if (colIndex == (int)ShortcutData.ColumnIndex.No)
                {
                    return;
                }

            }
            else if (eMenu!=null)
            {
                // 対象セル取得2: メニューからの場合
                rowIndex = eMenu.RowIndex;
                colIndex = eMenu.ColumnIndex;
            }
            else
            {
                // With neither event there is no cell to act on.
                return;
            }

            // 行チェック
            if( !CheckRowIndex(rowIndex) )
            {
                return;
            }

            // cell処理
            switch ((ShortcutData.ColumnIndex)colIndex)
            {
                // 表示名、実ファイル名列の対象位置からカレントフォルダー
                case ShortcutData.ColumnIndex.No:
                // The No column reaches this case only from the menu, because the mouse path
                // returns earlier for it.
                case ShortcutData.ColumnIndex.Fname:
                case ShortcutData.ColumnIndex.Folder:
                    if (exec)
                    {
                        string path = scs[rowIndex].Path;
                        // The opening runs only when exec is true; evaluation just falls through
                        // to break.
                        new ShellOpenCommand(parent, path, true).DoImpl(exec);
                    }
                    break;

                // リンク先
                case ShortcutData.ColumnIndex.Target:
                case ShortcutData.ColumnIndex.TargetEntry:
                case ShortcutData.ColumnIndex.State:
                    if (exec)
                    {
                        string target = scs[rowIndex].Target;
                        new ShellOpenCommand(parent, target, true).DoImpl(exec);
                    }
                    break;

                // それ以外の列
                default:
                    // This throws in evaluation mode too, so an unsupported column chosen from the
                    // menu is reported before anything runs.
                    throw new System.ArgumentException(Properties.Resources.StringErrOpenCellInvalidColumn);
            }
           
            return;
        }
    }
}
