/*
 * Exercises the trial period, the registration dialog, member activation, the about box and the
 * help links against the app that TestApp starts. StartedAt gets start stamps from a real
 * PeriodManager whose private start time is set by reflection. WithPeriod swaps a manager built
 * from those stamps in as the program's singleton, together with a fresh UniqueText, and restores
 * both afterwards. Dialogs answers each dialog a command opens, and its Seen list holds the texts
 * shown so they can be checked. The help test points XDG_OPEN at a shell script that appends each
 * path it is given to a file, then polls that file.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BELLERO;
using Xunit;

namespace ShortcutEditor.Tests
{
    /// <summary>
    /// The trial period, registration, member activation and the help menu.
    /// </summary>
    public class LicenceTests
    {
        /// <summary>
        /// Reaches a private field whether it is an instance field or a static one.
        /// </summary>
        const BindingFlags Inner = BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        /// <summary>
        /// Stamps as PeriodManager writes them, for a first start at the given time.
        /// </summary>
        static Settings StartedAt(DateTime start)
        {
            var writer = new PeriodManager();
            // The start time is written before SetSettingStart, so the stamps the writer produces
            // encode the chosen start rather than the writer's own.
            typeof(PeriodManager).GetField("startTime", Inner).SetValue(writer, start);
            var setting = new Settings();
            writer.SetSettingStart(setting);
            return setting;
        }

        /// <summary>
        /// A period manager started from the setting, with a temporary stamp of its own, set as
        /// the program's one while the action runs.
        /// </summary>
        static void WithPeriod(Settings setting, Action<PeriodManager> action)
        {
            // The app is started before anything is swapped, so the saved UniqueText and singleton
            // are the ones the rest of the suite runs with.
            TestApp.Start();
            var unique = AppInfo.UniqueText;
            var saved = PeriodManager.singleton;
            // Changed only after both old values are saved, so the finally block can put them
            // back.
            AppInfo.UniqueText = Guid.NewGuid().ToString();
            try
            {
                var period = new PeriodManager();
                period.Init(setting);
                // Set after Init, so code reached through ActivateManager_Member and FormRegist
                // reads this period and not the saved one.
                PeriodManager.singleton = period;
                action(period);
            }
            finally
            {
                // Restored even when an assert inside the action throws, which keeps later tests
                // on the app's own period.
                PeriodManager.singleton = saved;
                AppInfo.UniqueText = unique;
            }
        }

        [Fact]
        public void InsideTheTrialRegistrationShowsTheRemainingTimeAndRefusesBadPasswords()
        {
            // One day into the trial, so the period is still running.
            WithPeriod(StartedAt(DateTime.UtcNow.AddDays(-1)), period =>
            {
                // A stored password that is no signature: the start goes on, unregistered.
                var stored = new RegistSettings();
                stored.password = "QUJDREVGR0g=";
                // Saved to the settings file so that LoadSettings below reads it; the file is
                // deleted in the finally block whatever the asserts do.
                BaseSettings.SaveSettings(stored);
                try
                {
                    using (var dialogs = new Dialogs())
                    {
                        // LoadSettings returns true and shows no dialog, so the bad password is
                        // dropped without stopping the start.
                        Assert.True(RegistManager.Get.LoadSettings(null));
                        Assert.Empty(dialogs.Seen);
                    }
                }
                finally
                {
                    File.Delete(stored._Path);
                }
                Assert.False(RegistManager.Get.Registered);
                // While unregistered, the combined check still passes because the period has not
                // elapsed.
                Assert.True(ActivateManager_Member.Get.RegistOrSatisfyAppLevelOrPeriod);
                // state holds the label text read from the dialog; step counts the attempts (empty
                // password, wrong password, then cancel); pending is true while a queued click is
                // still waiting, so later ticks leave the form alone.
                string state = null;
                var step = 0;
                var pending = false;
                // The button is pressed outside the timer's tick, so that the error dialog it
                // opens gets ticks of its own.
                using (var dialogs = new Dialogs(f =>
                {
                    // Any other form, such as the error dialogs the clicks open, is answered OK so
                    // that control returns to the registration form.
                    if (!(f is FormRegist))
                        return DialogResult.OK;
                    // Returning null leaves the form open for a later tick.
                    if (pending)
                        return null;
                    var box = (TextBox)f.Controls.Find("textBoxPassword", true).First();
                    state = f.Controls.Find("labelState", true).First().Text;
                    if (step == 2)
                        return DialogResult.Cancel;
                    // step 0 submits empty text and step 1 a wrong password; step++ advances
                    // before the queued click runs.
                    var password = step++ == 0 ? "" : "d3Jvbmc=";
                    pending = true;
                    // BeginInvoke queues the click to run after this callback has returned.
                    f.BeginInvoke((Action)(() =>
                    {
                        box.Text = password;
                        ((Button)f.AcceptButton).PerformClick();
                        pending = false;
                    }));
                    return null;
                }))
                {
                    new RegistCommand(null).Do();
                    // A start one day back leaves a little under nine days, so the label begins
                    // with 8 days, 23 hours and the fifty-odd minutes.
                    Assert.StartsWith("試用期間の残りは 8日23時間5", state);
                    // Seen[0] comes from the empty submit and Seen[1] from the wrong password, in
                    // that order.
                    Assert.Contains("パスワードを入力してください。", dialogs.Seen[0]);
                    Assert.Contains("パスワードが正しくありません。", dialogs.Seen[1]);
                }
                Assert.False(RegistManager.Get.Registered);
            });
        }

        [Fact]
        public void AfterTheTrialSavingIsRefused()
        {
            // Eleven days back is past the end of the trial, as IsElapsed confirms.
            WithPeriod(StartedAt(DateTime.UtcNow.AddDays(-11)), period =>
            {
                Assert.True(period.IsElapsed);
                // Once the period has elapsed, no remaining-time text is produced at all.
                Assert.Null(period.CalcRemainText());
                Assert.False(ActivateManager_Member.Get.RegistOrSatisfyAppLevelOrPeriod);
                Assert.Equal(AppInfo.ExpiredText, FormRegist.StateText);

                var folder = TestApp.NewFolder("links");
                var link = TestApp.MakeLink(Path.Combine(folder, "a.lnk"), "\\old");
                using (var dialogs = new Dialogs())
                using (var form = new FormMain())
                {
                    // The row is loaded and its target edited, so SaveCommand has a dirty row to
                    // try.
                    form.AddData(new[] { ShortcutData.FromPath(link) }.ToList());
                    form.Datas[0].SetCol((int)ShortcutData.ColumnIndex.Target, "\\new");
                    form.SaveCommand.Do();
                    // The refusal is the last dialog, and the .lnk read back still holds its old
                    // target, so nothing was written.
                    Assert.Contains("試用期間が終了しているため保存できません。", dialogs.Seen.Last());
                    Assert.Equal("\\old", ShortcutData.FromPath(link).Target);
                    // Puts the loaded target back before the form is disposed.
                    form.Datas[0].UndoOriginal((int)ShortcutData.ColumnIndex.Target);
                }
            });
        }

        [Fact]
        public void SettingTheClockBackOrTamperingWithAStampEndsTheTrial()
        {
            // A stamp made two hours in the future has its M0 and M1 copied into M2 and M3 of a
            // valid stamp; the period counts this as the clock set back, so IsCrack and IsElapsed
            // both hold.
            var future = StartedAt(DateTime.UtcNow.AddHours(2));
            var setting = StartedAt(DateTime.UtcNow.AddDays(-1));
            setting.M2 = future.M0;
            setting.M3 = future.M1;
            WithPeriod(setting, period => Assert.True(period.IsCrack && period.IsElapsed));

            // M1 taken from a stamp made for another start no longer matches M0, and that also
            // counts as tampering.
            var tampered = StartedAt(DateTime.UtcNow.AddDays(-1));
            tampered.M1 = StartedAt(DateTime.UtcNow.AddDays(-2)).M1;
            WithPeriod(tampered, period => Assert.True(period.IsCrack && period.IsElapsed));

            // An untouched stamp thirty minutes old is still inside the trial.
            WithPeriod(StartedAt(DateTime.UtcNow.AddMinutes(-30)), period => Assert.False(period.IsElapsed));
        }

        [Fact]
        public void AStoredMemberActivationWithoutAValidSignatureGivesNoLevel()
        {
            TestApp.Start();
            // A stored member setting that claims level 9, with a signature the program did not
            // produce.
            var member = new MemberSettings();
            member.level = 9;
            member.sign = Convert.ToBase64String(new byte[128]);
            BaseSettings.SaveSettings(member);
            try
            {
                // LoadAndReactivate returns false and Info.Level stays 0, so the stored level is
                // ignored without an accepted signature.
                Assert.False(ActivateManager_Member.Get.LoadAndReactivate(null));
                Assert.Equal(0, ActivateManager_Member.Get.Info.Level);
            }
            finally
            {
                // Deleted whatever the asserts do, so later tests start without a member file.
                File.Delete(member._Path);
            }
        }

        [Fact]
        public void AboutShowsTheNameVersionImageAndHomepage()
        {
            TestApp.Start();
            string text = null;
            Form about = null;
            // The callback keeps the form and its text before answering OK.
            using (new Dialogs(f => { about = f; text = Dialogs.TextOf(f); return DialogResult.OK; }))
                new AppAboutCommand(null).Do();
            Assert.Equal("FormAbout", about.GetType().Name);
            Assert.Contains("ショートカットエディター", text);
            Assert.Contains(AppInfo.DisplayVersion, text);
            Assert.Contains(Properties.Resources.StringHomepageUrl, text);
            // The first picture box on the form holds an image 48 pixels wide.
            Assert.Equal(48, about.Controls.OfType<PictureBox>().First().Image.Width);
        }

        [Fact]
        public void TheHelpLinksReachTheOpener()
        {
            TestApp.Start();
            var folder = TestApp.NewFolder("open");
            var record = Path.Combine(folder, "opened.txt");
            var opener = Path.Combine(folder, "opener.sh");
            // The script appends its first argument to opened.txt, and XDG_OPEN points the
            // program's opener at it, so the paths handed over can be read back.
            File.WriteAllText(opener, "#!/bin/sh\necho \"$1\" >> " + record + "\n");
            System.Diagnostics.Process.Start("chmod", "+x " + opener).WaitForExit();
            Environment.SetEnvironmentVariable("XDG_OPEN", opener);
            try
            {
                using (new Dialogs())
                using (var form = new FormMain())
                {
                    form.OpenHomepageCommand.Do();
                    form.OpenUsageCommand.Do();
                }
                // The opener runs as a separate process, so the test waits up to 50 × 100 ms = 5 s
                // for two lines to appear.
                for (int i = 0; i < 50 && (!File.Exists(record) || File.ReadAllLines(record).Length < 2); i++)
                    System.Threading.Thread.Sleep(100);
                // Sorted by length because the two processes may append in either order; the
                // expected array lists the homepage URL first, as the shorter one.
                Assert.Equal(new[] { Properties.Resources.StringHomepageUrl, Properties.Resources.StringUsageUrl },
                    File.ReadAllLines(record).OrderBy(l => l.Length));
            }
            finally
            {
                // Cleared even when an assert fails, so later tests use the default opener.
                Environment.SetEnvironmentVariable("XDG_OPEN", null);
            }
        }
    }
}
