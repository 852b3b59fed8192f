/*
 * Dialog helpers: seeding a file dialog from a path, closing a form with a result, and running a
 * validation delegate that shows errors and returns whether it passed. Validation code signals bad
 * input by throwing ControlException, for example through GetText, so the handler can focus the
 * control. UpdateDataTab also selects the tab page that holds it.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics.Contracts;

namespace BELLERO
{
    public static class DlgUtil
    {
        public static void SetFilepath(FileDialog dlg, string path)
        {
            // An existing file sets both the folder and the file name. Otherwise only the folder
            // is set, from PathUtil.ExistFolderPath, and FileName is left as it was.
            if (File.Exists(path))
            {
                string filename;
                dlg.InitialDirectory = PathUtil.FolderPath(path, out filename);
                dlg.FileName = filename;
            }
            else
            {
                dlg.InitialDirectory = PathUtil.ExistFolderPath(path);
            }
        }

        public static void Close(Form form, DialogResult result)
        {
            // The result is set before closing, so ShowDialog returns it.
            form.DialogResult = result;
            form.Close();
        }

        public static void CloseOK(Form form)
        {
            Close(form, DialogResult.OK);
        }

        public static void CloseCancel(Form form)
        {
            Close(form, DialogResult.Cancel);
        }

        public delegate void UpdateDataImpl();
        public static bool UpdateData(Form form, UpdateDataImpl updateDataImpl)
        {
            try
            {
                updateDataImpl.Invoke();
                return true;
            }
            catch (ControlException ex)
            {
                // The error is shown first, and focus moves to the rejected control after the
                // dialog closes.
                new FormError().ShowDialog(form, "", ex);
                ex.Control.Focus();
                return false;
            }
            catch (Exception ex)
            {
                new FormError().ShowDialog(form, "", ex);
                return false;
            }
        }

        public static bool UpdateDataTab(Form form, UpdateDataImpl updateDataImpl)
        {
            try
            {
                updateDataImpl.Invoke();
                return true;
            }
            catch (ControlException ex)
            {
                // A control on a tab page that isn't selected is hidden and can't take focus, so
                // its page is selected before Focus. Only a page whose parent is a TabControl is
                // switched.
                TabPage tabPage = FormUtil.ParentTab(ex.Control);
                if (tabPage != null)
                {
                    TabControl tabControl = tabPage.Parent as TabControl;
                    if ((tabControl != null) && (tabControl.SelectedTab != tabPage))
                        tabControl.SelectedTab = tabPage;
                }
                ex.Control.Focus();
                new FormError().ShowDialog(form, "", ex);
                return false;
            }
            catch (Exception ex)
            {
                new FormError().ShowDialog(form, "", ex);
                return false;
            }
        }

        /// <summary>
        /// フォームのテキストボックスから文字列を抽出し、空だった場合には例外を生成する
        /// </summary>
        /// <param name="ctrl">フォームのテキストボックス</param>
        /// <param name="emptyErr">文字列が空だった場合のエラーメッセージ</param>
        /// <param name="trim">Trim をする</param>
        /// <returns>文字列</returns>
        public static string GetText(Control ctrl, string emptyErr, bool trim = true)
        {
            string x = ctrl.Text;
            if (trim)
                x = x.Trim();
            // An empty emptyErr turns the check off. Otherwise, text that is empty after trimming
            // throws: "   " becomes "" and raises a ControlException tied to ctrl.
            if (!string.IsNullOrEmpty(emptyErr) && string.IsNullOrEmpty(x))
                throw new ControlException(ctrl, emptyErr);
            return x;
        }
    }
}
