/*
 * Drives FormMain's jobs on real .lnk files that TestApp creates in fresh folders: adding,
 * editing, undo and reload, saving with rename, failed saves, archive targets, sorting, opening,
 * clearing and closing. NewLink creates a folder, an existing target.txt and the link, and leaves
 * the folder and that file's path in two static fields, which the calling test reads straight
 * after. NewForm starts the app, resets ArchiveExts to its default and shows a form loaded with
 * the given links. Dialogs answers message boxes and records their text in Seen. RightClickMenu
 * reaches the context menu through the grid's own mouse handlers and the form's private menu
 * fields.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BELLERO;
using Xunit;

namespace ShortcutEditor.Tests
{
    /// <summary>
    /// The jobs of the main window on .lnk files that the tests make.
    /// </summary>
    public class MainJobsTests
    {
        /// <summary>
        /// Set by NewLink and read by the test that called it; because they are static, each test
        /// calls NewLink before it uses them.
        /// </summary>
        static string folder;
        static string existing;

        static FormMain NewForm(Dialogs dialogs, params string[] links)
        {
            TestApp.Start();
            // Reset because one test below changes ArchiveExts on the shared Settings.
            Settings.Get.ArchiveExts = Default.ArchiveExts;
            var form = new FormMain();
            // Shown so the grid has its handle and cell rectangles, which selection and
            // RightClickMenu rely on.
            form.Show();
            // Paths that FromPath turns into null are dropped here, as the non-link file in the
            // first test is.
            form.AddData(links.Select(l => ShortcutData.FromPath(l)).Where(d => d != null).ToList());
            return form;
        }

        static string NewLink(string name, string target, string workingDir = "")
        {
            folder = TestApp.NewFolder("links");
            existing = TestApp.MakeFile(Path.Combine(folder, "target.txt"));
            return TestApp.MakeLink(Path.Combine(folder, name), target, workingDir);
        }

        static void Select(FormMain form, int col, params int[] rows)
        {
            // Cleared first so that only the given cells end up selected.
            form.DataGridView.ClearSelection();
            foreach (var row in rows)
                form.DataGridView[col, row].Selected = true;
        }

        /// <summary>
        /// A right click on the cell as the grid gets it from the mouse, then a click on the item
        /// (a FormMain field) of the menu that it shows.
        /// </summary>
        static void RightClickMenu(FormMain form, int col, int row, string item)
        {
            // The press lands 4 pixels inside the cell's top-left corner, so it falls within the
            // cell.
            var rect = form.DataGridView.GetCellDisplayRectangle(col, row, false);
            var mouse = new MouseEventArgs(MouseButtons.Right, 1, rect.X + 4, rect.Y + 4, 0);
            // Called by reflection on Control, so the grid's overrides run just as they do for a
            // real press and release.
            foreach (var name in new[] { "OnMouseDown", "OnMouseUp" })
                typeof(Control).GetMethod(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                    .Invoke(form.DataGridView, new object[] { mouse });
            var menuItem = (ToolStripItem)typeof(FormMain).GetField(item,
                System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(form);
            // The menu must be open and the item enabled, or the click would prove nothing.
            Assert.True(menuItem.Owner.Visible);
            Assert.True(menuItem.Enabled);
            menuItem.PerformClick();
            // Hidden so that the next right click opens the menu afresh.
            menuItem.Owner.Hide();
        }

        [Fact]
        public void AddingLinksShowsOneRowEachAndCountsDuplicates()
        {
            var a = NewLink("a.lnk", "");
            var target = existing;
            // b.lnk points at target.txt and has \tmp as its working folder.
            var b = TestApp.MakeLink(Path.Combine(folder, "b.lnk"), target, "\\tmp");
            // a.lnk is written again with a missing target before the form loads it.
            TestApp.MakeLink(Path.Combine(folder, "a.lnk"), "\\nowhere\\x.txt");
            var notLink = TestApp.MakeFile(Path.Combine(folder, "c.txt"));
            using (var dialogs = new Dialogs())
            using (var form = NewForm(dialogs, a, b, notLink))
            {
                // Three paths are given, but c.txt is not a link, so there are two rows.
                Assert.Equal(2, form.Datas.Count);
                var row = form.Datas[1];
                // Columns 0 to 6 of b's row: number 2, the name without .lnk, the folder as
                // TestApp.Win gives it, the target, no archive entry, the working folder, and the
                // found state.
                Assert.Equal(new object[] { 2, "b", TestApp.Win(folder), target, null, "\\tmp", "あり" },
                    Enumerable.Range(0, 7).Select(c => row.GetCol(c)));
                // a's target does not exist.
                Assert.Equal("なし", form.Datas[0].GetCol((int)ShortcutData.ColumnIndex.State));
                Assert.Contains("2 件のショートカットを追加しました。", dialogs.Seen[0]);

                // Adding b a second time adds no row, and the message reports one as already in
                // the list.
                form.AddData(new List<ShortcutData> { ShortcutData.FromPath(b) });
                Assert.Equal(2, form.Datas.Count);
                Assert.Contains("1 件は既にリストにあるため", dialogs.Seen[1]);
            }
        }
    
        [Fact]
        public void EditingACellMarksItAndTheStateFollowsTheTarget()
        {
            // The target is missing when the link is loaded.
            var a = NewLink("a.lnk", "\\nowhere\\x.txt");
            using (var dialogs = new Dialogs())
            using (var form = NewForm(dialogs, a))
            {
                var col = (int)ShortcutData.ColumnIndex.Target;
                // Set through the grid cell, the way a user edit arrives, rather than through
                // SetCol.
                form.DataGridView[col, 0].Value = existing;
                var row = form.Datas[0];
                Assert.True(row.IsDirty);
                Assert.Equal(existing, row.Target);
                // The state is recomputed from the new target, and the tooltip still shows the
                // loaded value, so the change can be seen.
                Assert.Equal(ShortcutData.TargetState.Found, row.State);
                Assert.Contains("\\nowhere\\x.txt", row.GetToolTipText(col));
                Assert.True(form.SaveCommand.Can());
            }
        }

        [Fact]
        public void UndoPutsBackTheLoadedValueAndReloadKeepsEdits()
        {
            var a = NewLink("a.lnk", "\\nowhere\\x.txt", "\\w1");
            using (var dialogs = new Dialogs())
            using (var form = NewForm(dialogs, a))
            {
                var row = form.Datas[0];
                // Two columns are edited; the undo below touches only the selected Target cell.
                row.SetCol((int)ShortcutData.ColumnIndex.Target, existing);
                row.SetCol((int)ShortcutData.ColumnIndex.WorkingDir, "\\w2");
                Select(form, (int)ShortcutData.ColumnIndex.Target, 0);
                form.UndoCellCommand.Do();
                Assert.Equal("\\nowhere\\x.txt", row.Target);
                // The state follows the restored target back to NotFound.
                Assert.Equal(ShortcutData.TargetState.NotFound, row.State);

                // The file on disk now has a new target and working folder; reload takes the new
                // target because that cell is no longer edited, but keeps the pending \w2 edit
                // over \w3.
                TestApp.MakeLink(Path.Combine(folder, "a.lnk"), existing, "\\w3");
                form.ReloadCommand.Do();
                Assert.Equal(existing, row.Target);
                Assert.Equal("\\w2", row.WorkingDir);
                Assert.True(row.IsDirty);
            }
        }

        [Fact]
        public void SavingWritesTheLinkRenamesTheFileAndCounts()
        {
            var a = NewLink("a.lnk", "\\nowhere\\x.txt");
            using (var dialogs = new Dialogs())
            using (var form = NewForm(dialogs, a))
            {
                var row = form.Datas[0];
                row.SetCol((int)ShortcutData.ColumnIndex.Target, existing);
                row.SetCol((int)ShortcutData.ColumnIndex.WorkingDir, "\\work");
                // A changed name makes the save rename the file.
                row.SetCol((int)ShortcutData.ColumnIndex.Fname, "renamed");
                form.SaveCommand.Do();

                Assert.Contains("1 件のショートカットを保存しました。", dialogs.Seen.Last());
                // The old file is gone, and the renamed one, read back, holds the new target and
                // working folder.
                Assert.False(File.Exists(Path.Combine(folder, "a.lnk")));
                var saved = ShortcutData.FromPath(TestApp.Win(Path.Combine(folder, "renamed.lnk")));
                Assert.Equal(existing, saved.Target);
                Assert.Equal("\\work", saved.WorkingDir);
                Assert.False(row.IsDirty);

                // Saving again with nothing dirty only reports that no shortcut changed.
                form.SaveCommand.Do();
                Assert.Contains("変更されたショートカットがありません。", dialogs.Seen.Last());
                // With a row selected, the check narrows to the selection, and the message says
                // so.
                Select(form, 1, 0);
                form.DataGridView.Rows[0].Selected = true;
                form.SaveCommand.Do();
                Assert.Contains("選択された行に変更されたショートカットがありません。", dialogs.Seen.Last());
            }
        }

        [Fact]
        public void AFailedSaveMarksTheRowAndItsErrorCanBeCopied()
        {
            var a = NewLink("a.lnk", "\\nowhere\\x.txt");
            var b = TestApp.MakeLink(Path.Combine(folder, "b.lnk"), existing);
            using (var dialogs = new Dialogs())
            using (var form = NewForm(dialogs, a, b))
            {
                // Renaming a to b clashes with the existing b.lnk, so the save fails.
                form.Datas[0].SetCol((int)ShortcutData.ColumnIndex.Fname, "b");
                form.SaveCommand.Do();
                Assert.Contains("1 件の保存に失敗しました。", dialogs.Seen.Last());
                // The row keeps its error and stays dirty, so it can be saved again.
                Assert.NotNull(form.Datas[0].Err);
                Assert.True(form.Datas[0].IsDirty);
                // The grid reads each row's error text on refresh; only row 0 has one.
                form.DataGridView.Refresh();
                Assert.Equal(form.Datas[0].Err.Message, form.DataGridView.Rows[0].ErrorText);
                Assert.Equal("", form.DataGridView.Rows[1].ErrorText);

                RightClickMenu(form, 1, 0, "CopyErrorCcToolStripMenuItem");
                Assert.Contains(form.Datas[0].Err.Message, Clipboard.GetText());

                // Reloading the selected row clears both the error and its text in the grid.
                Select(form, 1, 0);
                form.ReloadCommand.Do();
                form.DataGridView.Refresh();
                Assert.Null(form.Datas[0].Err);
                Assert.Equal("", form.DataGridView.Rows[0].ErrorText);
            }
        }

        [Fact]
        public void ATargetInsideAnArchiveIsSplitByTheArchiveExtensions()
        {
            var zip = TestApp.MakeFile(Path.Combine(TestApp.NewFolder("zip"), "a.zip"));
            // The link's target is a path inside an existing a.zip file.
            var a = NewLink("a.lnk", zip + "\\sub\\f.txt");
            using (var dialogs = new Dialogs())
            using (var form = NewForm(dialogs, a))
            {
                var row = form.Datas[0];
                // With the default extensions, the target is split at the archive file, and the
                // entry inside it uses forward slashes.
                Assert.Equal(zip, row.Target);
                Assert.Equal("sub/f.txt", row.TargetEntry);
                Assert.Equal(ShortcutData.TargetState.Found, row.State);

                row.SetCol((int)ShortcutData.ColumnIndex.WorkingDir, "\\w");
                // Saving an unrelated edit writes the split target back, so the link read again
                // gives the same two parts.
                form.SaveCommand.Do();
                var saved = ShortcutData.FromPath(a);
                Assert.Equal(zip, saved.Target);
                Assert.Equal("sub/f.txt", saved.TargetEntry);

                // With only rar listed, the same link reads as one plain target with no entry;
                // OnChangeSettings hands the change to the form.
                Settings.Get.ArchiveExts = "rar";
                form.OnChangeSettings();
                var other = ShortcutData.FromPath(a);
                Assert.Equal(zip + "\\sub\\f.txt", other.Target);
                Assert.Null(other.TargetEntry);
            }
        }

        [Fact]
        public void SortingByNameStateAndNumber()
        {
            // c has no target, a10 points at the existing file, and a9 at a missing path.
            var c = NewLink("c.lnk", "");
            var a = TestApp.MakeLink(Path.Combine(folder, "a10.lnk"), existing);
            var b = TestApp.MakeLink(Path.Combine(folder, "a9.lnk"), "\\nowhere");
            using (var dialogs = new Dialogs())
            using (var form = NewForm(dialogs, c, a, b))
            {
                // Header clicks go through the grid's protected handler; row -1 is the header row.
                var click = typeof(DataGridView).GetMethod("OnColumnHeaderMouseClick",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
                System.Action<int> sort = col => click.Invoke(form.DataGridView, new object[] {
                    new DataGridViewCellMouseEventArgs(col, -1, 0, 0, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0)) });
                System.Func<string> names = () => string.Join(",", form.Datas.Select(d => d.GetCol(1)));

                sort((int)ShortcutData.ColumnIndex.Fname);
                // The name sort compares the digits by value, so a9 comes before a10, which plain
                // string order would reverse.
                Assert.Equal("a9,a10,c", names());
                Assert.Equal(SortOrder.Ascending, form.DataGridView.Columns[1].HeaderCell.SortGlyphDirection);
                sort((int)ShortcutData.ColumnIndex.State);
                // The state sort gives a10 (found), then c (no target), then a9 (not found).
                Assert.Equal("a10,c,a9", names());
                sort((int)ShortcutData.ColumnIndex.No);
                // The number sort brings back the order in which the links were added.
                Assert.Equal("c,a10,a9", names());
            }
        }

        [Fact]
        public void OpenAndShowInExplorerHandTheHostPathToTheOpener()
        {
            var a = NewLink("a.lnk", "");
            var record = Path.Combine(folder, "opened.txt");
            var opener = Path.Combine(folder, "opener.sh");
            // The same recording opener as in the licence tests, pointed at this test's folder.
            File.WriteAllText(opener, "#!/bin/sh\necho \"$1\" >> " + record + "\n");
            System.Diagnostics.Process.Start("chmod", "+x " + opener).WaitForExit();
            System.Environment.SetEnvironmentVariable("XDG_OPEN", opener);
            try
            {
                using (var dialogs = new Dialogs())
                using (var form = NewForm(dialogs, a))
                {
                    // Open hands the .lnk itself to the opener, and Show in Explorer hands over
                    // its folder.
                    RightClickMenu(form, 1, 0, "OpenCcToolStripMenuItem");
                    RightClickMenu(form, 1, 0, "ExplorerCcToolStripMenuItem");
                    // Waits up to 5 s for the two lines the separate opener processes write.
                    for (int i = 0; i < 50 && (!File.Exists(record) || File.ReadAllLines(record).Length < 2); i++)
                        System.Threading.Thread.Sleep(100);
                    Assert.Equal(new[] { Path.Combine(folder, "a.lnk"), folder }, File.ReadAllLines(record));
                }
            }
            finally
            {
                System.Environment.SetEnvironmentVariable("XDG_OPEN", null);
            }
        }

        [Fact]
        public void ClearingTheListAndClosingWithEditsAskFirst()
        {
            var a = NewLink("a.lnk", "");
            // The exit question, whose text contains 終了, is answered No; every other dialog gets
            // Yes.
            using (var dialogs = new Dialogs(f => f is FormQuery && Dialogs.TextOf(f).Contains("終了") ? DialogResult.No : DialogResult.Yes))
            using (var form = NewForm(dialogs, a))
            {
                form.Datas[0].SetCol((int)ShortcutData.ColumnIndex.WorkingDir, "\\w");
                // Closing with an unsaved edit asks first, and the No answer keeps the form open.
                form.Close();
                Assert.True(form.Visible);
                Assert.Contains("保存されていない変更があります。", dialogs.Seen.Last());

                // Clearing is confirmed with Yes, which empties both the list and the grid.
                form.DeleteAllCommand.Do();
                Assert.Contains("リストを空にしますか?", dialogs.Seen.Last());
                Assert.Empty(form.Datas);
                Assert.Equal(0, form.DataGridView.RowCount);

                // With no edits left, the close goes through and writes the column width and
                // window bounds to the settings file, which a fresh Settings reads back.
                form.DataGridView.Columns[1].Width = 222;
                form.Close();
                Assert.False(form.Visible);
                var loaded = new Settings();
                loaded.LoadSettings(null);
                Assert.Equal(222, loaded.ColumnWidthes[1]);
                Assert.Equal(form.Bounds, loaded.NormalBounds);
            }
        }
    }
}
