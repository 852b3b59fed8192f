/*
 * Tests the folder search for shortcut targets from start to finish. It makes a folder of
 * shortcuts and a folder of files, then points the search at the files folder. It runs the command
 * through the main form, with a handler answering its dialogs. Then it checks the summary message
 * and each row, in the order a, b, c and n were added.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BELLERO;
using Xunit;

namespace ShortcutEditor.Tests
{
    /// <summary>
    /// 編集 > フォルダを指定してリンク先を検索.
    /// </summary>
    public class SearchTargetTests
    {
        [Fact]
        public void MovedTargetsAreFoundAndShownAsEdits()
        {
            TestApp.Start();
            var links = TestApp.NewFolder("links");
            var moved = TestApp.NewFolder("moved");
            TestApp.MakeFile(Path.Combine(moved, "deep", "Report.TXT"));
            var inPlace = TestApp.MakeFile(Path.Combine(moved, "kept.txt"));
            // This target differs only in case from deep\Report.TXT and sits in another folder, so
            // the search matches by file name, ignoring case.
            var a = TestApp.MakeLink(Path.Combine(links, "a.lnk"), "\\old\\report.txt");
            var b = TestApp.MakeLink(Path.Combine(links, "b.lnk"), inPlace);
            // No file named nowhere.txt exists, which gives the one not-found count.
            var c = TestApp.MakeLink(Path.Combine(links, "c.lnk"), "\\old\\nowhere.txt");
            // The same name found first elsewhere does not move a target that is still in place.
            TestApp.MakeFile(Path.Combine(moved, "a", "note.txt"));
            var note = TestApp.MakeFile(Path.Combine(moved, "b", "note.txt"));
            var n = TestApp.MakeLink(Path.Combine(links, "n.lnk"), note);

            // The search starts at the moved folder, in the program's backslash form, and takes in
            // its subfolders.
            Settings.Get.InitialSearchPath = TestApp.Win(moved);
            Settings.Get.SearchChildren = true;
            Settings.Get.SearchLevel = -1;
            using (var form = new FormMain())
            using (var dialogs = new Dialogs(f =>
            {
                if (f is FormSearchTask)
                    return null;
                if (f is FormSelectFolder)
                {
                    f.AcceptButton.PerformClick();
                    return null;
                }
                return DialogResult.OK;
            }))
            {
                // With no rows loaded, the command can't run.
                Assert.False(form.SearchFolderCommand.Can());
                form.AddData(new[] { a, b, c, n }.Select(ShortcutData.FromPath).ToList());
                form.SearchFolderCommand.Do();

                // The last dialog shown holds the summary: b and n were in place, a was found and
                // c was not found.
                var message = dialogs.Seen.Last();
                Assert.Contains("1 件のリンク先が見つかりました。", message);
                Assert.Contains("2 件のリンク先は元の場所にありました。", message);
                Assert.Contains("1 件のリンク先は見つかりませんでした。", message);
                var row = form.Datas[0];
                Assert.Equal(TestApp.Win(Path.Combine(moved, "deep", "Report.TXT")), row.Target);
                Assert.True(row.IsDirty);
                // Only the row changes; the .lnk file on disk still holds the old target.
                Assert.Equal("\\old\\report.txt", ShortcutData.FromPath(a).Target);
                Assert.False(form.Datas[1].IsDirty);
                Assert.Equal("\\old\\nowhere.txt", form.Datas[2].Target);
                Assert.Equal(note, form.Datas[3].Target);
                Assert.False(form.Datas[3].IsDirty);
            }
        }
    }
}
