/*
 * Checks that values saved to the settings file come back, both into a fresh Settings and into a
 * new FormMain's columns and bounds, and that a stored list of six column widths is widened to
 * seven.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using BELLERO;
using Xunit;

namespace ShortcutEditor.Tests
{
    public class MainWindowTests
    {
        [Fact]
        public void MainWindowTakesColumnsAndBoundsFromTheSettingsFile()
        {
            TestApp.Start();
            var saved = new Settings();
            // One width for each of the seven columns, in header order.
            saved.ColumnWidthes = new List<int> { 40, 150, 130, 250, 120, 230, 80 };
            saved.NormalBounds = new Rectangle(20, 30, 700, 380);
            BaseSettings.SaveSettings(saved);

            // Loaded into the shared Settings, which FormMain reads when it is built.
            Settings.Get.LoadSettings(null);
            using (var form = new FormMain())
            {
                var columns = form.DataGridView.Columns.Cast<System.Windows.Forms.DataGridViewColumn>().ToList();
                Assert.Equal(new[] { "No", "名前", "フォルダー", "リンク先", "書庫内のエントリー", "作業フォルダー", "状態" },
                    columns.Select(c => c.HeaderText));
                Assert.Equal(saved.ColumnWidthes, columns.Select(c => c.Width));
                Assert.Equal(saved.NormalBounds, form.Bounds);
                // With an empty list, adding is allowed and saving is not.
                Assert.True(form.AddFileCommand.Can());
                Assert.False(form.SaveCommand.Can());
            }
        }

        [Fact]
        public void SettingsComeBackFromTheSettingsFile()
        {
            TestApp.Start();
            var saved = new Settings();
            saved.AddChildren = true;
            saved.AddLevel = 3;
            saved.ArchiveExts = "zip;7z";
            // The equality check below compares the whole ReplaceSetting: the regex option and
            // both texts.
            saved.ReplaceSetting = new ReplaceSetting(ReplaceOption.UseRegex) { SearchText = "a(b)", ReplaceText = "$1" };
            saved.ColumnWidthes = new List<int> { 1, 2, 3, 4, 5, 6, 7 };
            saved.SaveSettings(null);

            var loaded = new Settings();
            Assert.True(loaded.LoadSettings(null));
            Assert.True(loaded.AddChildren);
            Assert.Equal(3, loaded.AddLevel);
            Assert.Equal("zip;7z", loaded.ArchiveExts);
            Assert.Equal(saved.ReplaceSetting, loaded.ReplaceSetting);
            Assert.Equal(saved.ColumnWidthes, loaded.ColumnWidthes);
        }

        [Fact]
        public void AnOldSixColumnListGetsTheWorkingFolderWidth()
        {
            TestApp.Start();
            var saved = new Settings();
            // Six widths; loading inserts the default width at index 5, so 7 moves on to the last
            // column.
            saved.ColumnWidthes = new List<int> { 1, 2, 3, 4, 5, 7 };
            saved.SaveSettings(null);

            var loaded = new Settings();
            loaded.LoadSettings(null);
            Assert.Equal(new List<int> { 1, 2, 3, 4, 5, Default.ColumnWidthes[5], 7 }, loaded.ColumnWidthes);
        }
    }
}
