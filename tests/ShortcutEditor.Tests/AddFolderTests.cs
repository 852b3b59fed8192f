/*
 * These xUnit tests cover adding shortcuts from a folder. Each test builds a temporary tree of
 * .lnk files and drives the dialogs through the Dialogs helper, which answers modal forms from a
 * timer. They check which links are added with and without subfolders and a depth limit, and that
 * an unreadable folder is listed as an error while the rest is still found. They also check that
 * renaming and then deleting a folder in the tree dialog changes the disk.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using BELLERO;
using Xunit;

namespace ShortcutEditor.Tests
{
    /// <summary>
    /// 追加 > フォルダーを指定して追加: the folder tree dialog, then the search dialog.
    /// </summary>
    public class AddFolderTests
    {
        /// <summary>
        /// Used to drop the effective user id when the tests run as root, since permission bits do
        /// not stop root from reading a folder.
        /// </summary>
        [DllImport("libc")] static extern uint geteuid();
        [DllImport("libc")] static extern int seteuid(uint uid);

        /// <summary>
        /// root\a.lnk, root\x.txt, root\sub\b.lnk, root\sub\deeper\c.lnk, root\.hidden\h.lnk.
        /// </summary>
        static string MakeTree()
        {
            var root = TestApp.NewFolder("root");
            TestApp.MakeLink(Path.Combine(root, "a.lnk"), "");
            TestApp.MakeFile(Path.Combine(root, "x.txt"));
            Directory.CreateDirectory(Path.Combine(root, "sub", "deeper"));
            Directory.CreateDirectory(Path.Combine(root, ".hidden"));
            TestApp.MakeLink(Path.Combine(root, "sub", "b.lnk"), "");
            TestApp.MakeLink(Path.Combine(root, "sub", "deeper", "c.lnk"), "");
            TestApp.MakeLink(Path.Combine(root, ".hidden", "h.lnk"), "");
            return root;
        }

        /// <summary>
        /// Runs the command with the folder remembered in the settings, pressing OK in the folder
        /// dialog and in the message after the search, which closes by itself.
        /// </summary>
        static Dialogs AddFolder(FormMain form, string folder, bool children, int level)
        {
            // The command is run with the folder, subfolder flag and depth taken from these
            // settings.
            Settings.Get.InitialPath = TestApp.Win(folder);
            Settings.Get.AddChildren = children;
            Settings.Get.AddLevel = level;
            var dialogs = new Dialogs(f =>
            {
                // The search dialog gets null, so it is left to close itself. The folder dialog
                // also gets null, but its AcceptButton is clicked first, which stores the
                // selection and closes it. Any other modal form, such as the closing message, is
                // answered with OK and recorded in Seen.
                if (f is FormSearchTask)
                    return null;
                if (!(f is FormSelectFolder))
                    return DialogResult.OK;
                f.AcceptButton.PerformClick();
                return null;
            });
            form.AddFolderCommand.Do();
            return dialogs;
        }

        static string Names(FormMain form)
        {
            // Column 1 names are sorted and joined with commas, so the checks do not depend on the
            // order of rows.
            return string.Join(",", form.Datas.Select(d => d.GetCol(1)).OrderBy(n => n));
        }

        [Fact]
        public void AddingAFolderWithSubfoldersAddsEveryLinkAndRemembersTheChoice()
        {
            TestApp.Start();
            var root = MakeTree();
            using (var form = new FormMain())
            using (var dialogs = AddFolder(form, root, true, -1))
            {
                // The link inside .hidden is found and x.txt is not, so the result is the four
                // .lnk files.
                Assert.Equal("a,b,c,h", Names(form));
                Assert.Contains("4 件のショートカットを追加しました。", dialogs.Seen.Last());
                Assert.Equal("::" + root, Settings.Get.InitialPath);
                Assert.True(Settings.Get.AddChildren);
            }
        }

        [Fact]
        public void TheDepthLimitAndNoSubfoldersStopTheSearch()
        {
            TestApp.Start();
            var root = MakeTree();
            using (var form = new FormMain())
            using (AddFolder(form, root, true, 1))
                Assert.Equal("a,b,h", Names(form));
            using (var form = new FormMain())
            using (AddFolder(form, root, false, -1))
                Assert.Equal("a", Names(form));
        }

        [Fact]
        public void AnUnreadableFolderIsListedAsAnErrorAndTheRestIsAdded()
        {
            TestApp.Start();
            var root = MakeTree();
            var closed = Path.Combine(root, "closed");
            Directory.CreateDirectory(closed);
            TestApp.MakeLink(Path.Combine(closed, "z.lnk"), "");
            // The tree is first made readable by other users, then closed is given no permissions,
            // so only that folder fails to be read.
            System.Diagnostics.Process.Start("chmod", "-R go+rX " + Path.GetDirectoryName(root)).WaitForExit();
            System.Diagnostics.Process.Start("chmod", "000 " + closed).WaitForExit();
            var search = new FormSearchFolder();
            search.Idl = ItemIDList.FromPath(TestApp.Win(root));
            search.Recursive = true;
            // The effective id is switched only when running as root, because root ignores the
            // permission bits set above.
            bool root0 = geteuid() == 0;
            if (root0)
                seteuid(65534);
            DialogResult result;
            // Only a modal form whose text contains "エラー" is answered. After an error, the search
            // dialog's label reads "N 件のエラーがありました。" and its list holds the failing path.
            var dialogs = new Dialogs(f => Dialogs.TextOf(f).Contains("エラー") ? DialogResult.OK : (DialogResult?)null);
            try
            {
                result = search.ShowDialog(null);
            }
            finally
            {
                // The effective id is restored and the timer stopped before any assertion can
                // throw.
                if (root0)
                    seteuid(0);
                dialogs.Dispose();
            }
            // Exactly one dialog was answered, and its text names the unreadable folder.
            Assert.Contains(TestApp.Win(closed), Assert.Single(dialogs.Seen));
            // The OK result comes from Dialogs answering the error list. Err stays null because
            // one unreadable folder does not fail the search, and z.lnk inside closed is not
            // found.
            Assert.Equal(DialogResult.OK, result);
            Assert.Null(search.Err);
            Assert.Equal(new[] { "a", "b", "c", "h" }, search.Files.Select(d => (string)d.GetCol(1)).OrderBy(n => n));
        }
    
        [Fact]
        public void RenamingAndDeletingAFolderInTheTreeChangeTheDisk()
        {
            TestApp.Start();
            var root = MakeTree();
            var dialog = new FormSelectFolder();
            // The tree is rooted at the desktop with the root shown as a node, and sub is
            // preselected.
            dialog.RootIDList = ItemIDList.CreateDesktop(IntPtr.Zero);
            dialog.AddRoot = true;
            dialog.SelectedIDList = ItemIDList.FromPath(TestApp.Win(Path.Combine(root, "sub")));
            var tree = (ShellTreeView)dialog.Controls.Cast<Control>().First(c => c is ShellTreeView);
            // The callback runs on every tick while the dialog is open. The first tick renames the
            // selected sub through the label edit box. A later tick finds the node named renamed,
            // deletes it, checks that the delete handler removed it from its parent, and cancels
            // the dialog.
            using (new Dialogs(f =>
            {
                var node = (ShellTreeNode)tree.SelectedNode;
                if (node.Text == "sub")
                {
                    node.BeginEdit();
                    var edit = tree.Controls.OfType<TextBox>().First();
                    Assert.True(edit.Visible);
                    edit.Text = "renamed";
                    node.EndEdit(false);
                    return null;
                }
                if (node.Text == "renamed")
                {
                    var parent = node.Parent;
                    tree.Delete();
                    Assert.DoesNotContain(node, parent.Nodes.Cast<TreeNode>());
                    return DialogResult.Cancel;
                }
                return null;
            }))
                dialog.ShowDialog(null);
            // The rename moved the folder away from sub, and the delete removed it, so neither
            // name is left on disk.
            Assert.False(Directory.Exists(Path.Combine(root, "sub")));
            Assert.False(Directory.Exists(Path.Combine(root, "renamed")));
        }
    }
}
