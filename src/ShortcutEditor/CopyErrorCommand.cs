/*
 * Copies a row's error report to the clipboard from the grid's context menu. DoImpl takes the row
 * from eMenu, runs the row check and composes the text before it looks at exec, and copies only
 * when exec is true. ComposeError is public and static: it writes a product and version line, a
 * separator, then the exception's full text.
 */
using System;
using System.Text;
using System.Windows.Forms;
using BELLERO;
using System.Collections;

namespace ShortcutEditor
{
    /// <summary>
    /// エラー値のクリップボードコピー
    /// </summary>
    class CopyErrorCommand : GridViewCellMouseCommand
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="parent">親フォーム</param>
        /// <param name="view">GridView</param>
        /// <param name="list">リスト</param>
        public CopyErrorCommand(Control parent, DataGridView view, IList list)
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

            // 対象行取得
            int rowIndex = -1;
            // Without a menu event, rowIndex stays -1 and goes to CheckRowIndex unchanged.
            if(eMenu != null)
            {
                rowIndex = eMenu.RowIndex;
            }
            if (!CheckRowIndex(rowIndex))
            {
                return;
            }

            // 出力内容
            string str = ComposeError(scs[rowIndex].Err);
 
            // 確認判定
            if (!exec)
            {
                // In evaluation mode the row check and ComposeError have already run, so a failure
                // in either one shows up here too.
                return;
            }

            // クリップボードコピー
            Clipboard.SetDataObject(str, true);

            return;
        }

        /// <summary>
        /// エラー出力用の文字列を生成処理
        /// </summary>
        /// <param name="err">エラー値</param>
        /// <returns>クリップボードコピー文字列</returns>
        public static string ComposeError(Exception err)
        {
            StringBuilder sb = new StringBuilder();
            
            const string LINE_FEED = "\r\n";

            // If reading the product name or version throws, a fixed placeholder is appended and
            // the report is still built; any text appended before the throw stays in front of it.
            try
            {
                sb.Append(ReflectionUtil.AssemblyProduct());
                sb.Append(" ");
                sb.Append(ReflectionUtil.AssemblyVersion());
            }
            catch
            {
                sb.Append("ApplicationName Version Failed !!");
            }


            sb.Append(LINE_FEED);
            sb.Append("--------");
            sb.Append(LINE_FEED);

            // A null error gives only the header and the separator, for example "Name
            // 1.0\r\n--------\r\n".
            if (err != null)
            {
                // Exception.ToString includes the type, the message, any inner exceptions and the
                // stack trace.
                sb.Append(err.ToString());
            }

            return sb.ToString();
        }
    }
}
