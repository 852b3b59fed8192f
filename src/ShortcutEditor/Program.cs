/*
 * Starts the application: sets visual styles and the AppInfo values used by the registration code,
 * opens the log, loads registration data and user settings, and then runs the main form. Any
 * exception escaping this sequence, including one thrown out of the message loop, is shown in a
 * FormError dialog, and the log is closed in every case.
 */
using System;
using System.Windows.Forms;
using BELLERO;

namespace ShortcutEditor
{
    static class Program
    {
        #region Methods

        /// <summary>
        /// アプリケーションのメイン エントリ ポイントです。
        /// </summary>
        [STAThread]
        static void Main()
        {
            try
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault( false );

                // SetDefault runs first so that the assignments below override its values.
                AppInfo.SetDefault();

                AppInfo.TestDays = 10;
                AppInfo.MemberLevel = 3;

                AppInfo.PublicKey = "<RSAKeyValue><Modulus>ycmMOw41ZdJC+V7QIBOePEbX38K8J10Cc7xlWa61Dz4f6mjJuHDG7AYivBDlbcS9R7Ye94RA3MD8BNB3eMLOg11qQRmax3gD/Q+4RTNTfW5KhMEfM2TLoLDzbXHa3GDrgR0CPgL2Z8Y5vYTqY0hJIHY2dl+UclxloSHBoKq/9cE=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";
                AppInfo.Hash = "4zYMHsWU+FXpZyrb3OObYFItYiY=";

                AppInfo.Image32 = Properties.Resources._32;
                AppInfo.Image48 = Properties.Resources._48;

                AppInfo.DisplayName = Properties.Resources.StringDisplayName;
                AppInfo.HomepageUrl = Properties.Resources.StringHomepageUrl;
                AppInfo.RegistUrl = Properties.Resources.StringRegistUrl;
                AppInfo.ExpiredText = Properties.Resources.StringRegistExpired;
                AppInfo.RemainText = Properties.Resources.StringRegistRemain;

                Log.OpenInApplicationData("log.txt");

                RegistManager.Get.LoadSettings(null);
                Settings.Get.LoadSettings(null);
                // PeriodManager is initialized with the Settings singleton, so
                // Settings.Get.LoadSettings has to run before this line.
                PeriodManager.Get.Init(Settings.Get);
                if (!RegistManager.Get.Registered)
                    ActivateManager_Member.Get.LoadAndReactivate(null);

                // When this check fails, the registration dialog is shown modally and centered on
                // screen, since it has no owner; the main form starts afterwards whatever that
                // dialog returns.
                if (!ActivateManager_Member.Get.RegistOrSatisfyAppLevelOrPeriod)
                {
                    var f = new FormRegist();
                    f.StartPosition = FormStartPosition.CenterScreen;
                    f.ShowDialog(null);
                }

                Application.Run(new FormMain());
            }
            catch (Exception xe)
            {
                new FormError().ShowDialog(null, "", xe);
            }
            finally
            {
                Log.Close();
            }
        }

        #endregion Methods

    }
}
