/*
 * Tests the Replace dialog, the bulk working-folder fill and row deletion on forms that hold links
 * created in a fresh folder, each named l with its index and each with working folder \w. The
 * Replace helper fills the dialog's controls from inside the Dialogs callback and reads the target
 * column while the dialog is still open, which captures the preview. It then accepts or cancels,
 * so each test can compare the preview with what was kept. Replace objects are also checked
 * directly for a limited count and for a bad pattern.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BELLERO;
using Xunit;

namespace ShortcutEditor.Tests
{
    /// <summary>
    /// 編集 > 置換, 作業用フォルダーの一括変更, and 選択行を削除.
    /// </summary>
    public class ReplaceDeleteTests
    {
        static string folder;

        static FormMain NewForm(params string[] targets)
        {
            TestApp.Start();
            // A new folder for each form, kept in a static field so the delete test can look for
            // the files.
            folder = TestApp.NewFolder("links");
            var form = new FormMain();
            form.Show();
            // The helper answers the message that adding the links shows.
            using (new Dialogs())
                form.AddData(targets.Select((t, i) => ShortcutData.FromPath(
                    TestApp.MakeLink(Path.Combine(folder, "l" + i + ".lnk"), t, "\\w"))).ToList());
            return form;
        }

        static void Select(FormMain form, ShortcutData.ColumnIndex col, params int[] rows)
        {
            form.DataGridView.ClearSelection();
            foreach (var row in rows)
                form.DataGridView[(int)col, row].Selected = true;
        }

        static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).First();
        }

        /// <summary>
        /// Opens 置換 with the given texts and options; the preview is read while the dialog is
        /// open, then the dialog is answered.
        /// </summary>
        static object[] Replace(FormMain form, string search, string replace, bool ignoreCase, bool regex, bool ok)
        {
            // Each call starts with no options and with the preview on, so the grid shows the
            // result while the dialog is open.
            Settings.Get.ReplaceSetting = new ReplaceSetting(ReplaceOption.None);
            Settings.Get.ReplacePreview = true;
            object[] preview = null;
            using (new Dialogs(f =>
            {
                if (!(f is FormReplace))
                    return DialogResult.OK;
                Find<CheckBox>(f, "checkBoxIgnoreCase").Checked = ignoreCase;
                Find<CheckBox>(f, "checkBoxRegex").Checked = regex;
                Find<TextBox>(f, "textBoxSearch").Text = search;
                Find<TextBox>(f, "textBoxReplace").Text = replace;
                // Read inside the callback, before any answer, so these are the previewed values.
                preview = Enumerable.Range(0, form.Datas.Count).Select(r =>
                    form.DataGridView[(int)ShortcutData.ColumnIndex.Target, r].Value).ToArray();
                if (!ok)
                    return DialogResult.Cancel;
                // The accept button closes the dialog by itself, so the callback returns no
                // answer.
                f.AcceptButton.PerformClick();
                return null;
            }))
                form.ReplaceCommand.Do();
            return preview;
        }

        static string[] Targets(FormMain form)
        {
            return form.Datas.Select(d => d.Target).ToArray();
        }

        [Fact]
        public void ReplacingChangesExactlyTheSelectedCellsAsEdits()
        {
            using (var form = NewForm("\\a\\Old.txt", "\\b\\old.txt", "\\c\\old.txt"))
            {
                // Only rows 0 and 1 are selected; with case ignored, both Old and old become new,
                // and row 2 stays as it was.
                Select(form, ShortcutData.ColumnIndex.Target, 0, 1);
                var preview = Replace(form, "old", "new", true, false, true);
                Assert.Equal(new object[] { "\\a\\new.txt", "\\b\\new.txt", "\\c\\old.txt" }, preview);
                Assert.Equal(new[] { "\\a\\new.txt", "\\b\\new.txt", "\\c\\old.txt" }, Targets(form));
                Assert.True(form.Datas[0].IsDirty);
                Assert.False(form.Datas[2].IsDirty);
                // Replacing in the Target column leaves the working folder alone.
                Assert.Equal("\\w", form.Datas[0].WorkingDir);
                // The search text is kept in the settings after OK.
                Assert.Equal("old", Settings.Get.ReplaceSetting.SearchText);
            }
        }

        [Fact]
        public void ThePreviewGoesOnCancel()
        {
            using (var form = NewForm("\\a\\old.txt"))
            {
                Select(form, ShortcutData.ColumnIndex.Target, 0);
                // The preview showed the change, but after Cancel the grid is back to the loaded
                // value and the row is not dirty.
                var preview = Replace(form, "old", "new", false, false, false);
                Assert.Equal(new object[] { "\\a\\new.txt" }, preview);
                Assert.Equal("\\a\\old.txt", form.DataGridView[(int)ShortcutData.ColumnIndex.Target, 0].Value);
                Assert.False(form.Datas[0].IsDirty);
            }
        }

        [Fact]
        public void ReplaceRulesCaseRegexGroupsAndCount()
        {
            using (var form = NewForm("\\a\\Old.txt", "\\b\\x1-y2.txt"))
            {
                Select(form, ShortcutData.ColumnIndex.Target, 0, 1);
                // Case matters here, so old does not match Old and nothing changes.
                Replace(form, "old", "new", false, false, true);
                Assert.Equal(new[] { "\\a\\Old.txt", "\\b\\x1-y2.txt" }, Targets(form));

                // The groups swap each letter–digit pair: x1 becomes 1x and y2 becomes 2y; row 0
                // has no such pair.
                Replace(form, "([a-z])(\\d)", "$2$1", false, true, true);
                Assert.Equal(new[] { "\\a\\Old.txt", "\\b\\1x-2y.txt" }, Targets(form));

                // With ReplaceCount 1, only the first x is replaced.
                var count = new Replace { SearchText = "x", ReplaceText = "z", ReplaceCount = 1 };
                Assert.Equal("zxx", count.Do("xxx"));
                // An invalid pattern sets Err, and Do then returns the input unchanged.
                var bad = new Replace { UseRegex = true, SearchText = "(" };
                Assert.NotNull(bad.Err);
                Assert.Equal("(a", bad.Do("(a"));
            }
        }

        [Fact]
        public void TheWorkingFolderIsFilledFromTheTargetsFolder()
        {
            using (var form = NewForm("\\a\\b\\t.txt", "\\c\\u.txt"))
            {
                form.DataGridView.ClearSelection();
                // Only row 0 is selected, so only row 0 is filled.
                form.DataGridView.Rows[0].Selected = true;
                Settings.Get.ReplaceWorkingDirPreview = true;
                object preview = null;
                using (new Dialogs(f =>
                {
                    // Read while the dialog is open, so this is the previewed value.
                    preview = form.DataGridView[(int)ShortcutData.ColumnIndex.WorkingDir, 0].Value;
                    f.AcceptButton.PerformClick();
                    return null;
                }))
                    form.ReplaceWorkingDirCommand.Do();
                // Row 0's working folder becomes its target's folder, \a\b; row 1 keeps \w.
                Assert.Equal("\\a\\b", preview);
                Assert.Equal(new[] { "\\a\\b", "\\w" }, form.Datas.Select(d => d.WorkingDir));
                Assert.True(form.Datas[0].IsDirty);
            }
        }

        [Fact]
        public void DeletingRowsWithAndWithoutTheFilesAndCancel()
        {
            using (var form = NewForm("\\t0", "\\t1", "\\t2", "\\t3"))
            {
                // No answer presses Enter (WM_KEYDOWN) on the focused control of each dialog.
                System.Func<DialogResult?, int[], int> delete = (answer, rows) =>
                {
                    form.DataGridView.ClearSelection();
                    foreach (var r in rows)
                        form.DataGridView.Rows[r].Selected = true;
                    using (new Dialogs(f =>
                    {
                        if (answer == null)
                        {
                            var focused = f.ActiveControl ?? f;
                            // Passed to PreProcessMessage so the dialog's own Enter handling picks
                            // the default button.
                            var enter = Message.Create(focused.Handle, 0x100, (System.IntPtr)Keys.Enter, System.IntPtr.Zero);
                            focused.PreProcessMessage(ref enter);
                        }
                        return answer;
                    }))
                        form.DeleteCommand.Do();
                    return form.Datas.Count;
                };
                // Cancel keeps all four rows.
                Assert.Equal(4, delete(DialogResult.Cancel, new[] { 1 }));
                // The default reached by Enter removes the row from the list but leaves l1.lnk on
                // disk.
                Assert.Equal(3, delete(null, new[] { 1 }));
                Assert.True(File.Exists(Path.Combine(folder, "l1.lnk")));
                // Yes removes row 0 and deletes l0.lnk as well.
                Assert.Equal(2, delete(DialogResult.Yes, new[] { 0 }));
                Assert.False(File.Exists(Path.Combine(folder, "l0.lnk")));
                Assert.Equal(new[] { "\\t2", "\\t3" }, Targets(form));
                // The remaining rows are numbered again from 1.
                Assert.Equal(new object[] { 1, 2 }, form.Datas.Select(d => d.GetCol(0)));
                Assert.Equal(2, form.DataGridView.RowCount);
            }
        }
    }
}
