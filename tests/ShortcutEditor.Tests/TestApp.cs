using System;
using System.IO;
using BELLERO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ShortcutEditor.Tests
{
    /// <summary>
    /// Starts the program the way Program.Main does, up to the main window, with its data folder
    /// in a fresh temporary folder, and makes folders of files for the tests.
    /// </summary>
    static class TestApp
    {
        static bool started;

        public static string DataFolder { get; private set; }

        public static void Start()
        {
            if (started)
                return;
            started = true;

            // AppInfo.SetDefault reads the entry assembly, which is the test runner here.
            AppInfo.UniqueText = ReflectionUtil.AssemblyGuid();
            AppInfo.FormIcon = ShellApi.ExtractAssociatedIcon(typeof(FormMain).Assembly.Location);
            DataFolder = NewFolder("data");
            AppInfo.DataPath = DataFolder;
            AppInfo.ConfigName = "ShortcutEditor.config";
            AppInfo.DisplayVersionFromAssembly();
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

            RegistManager.Get.LoadSettings(null);
            Settings.Get.LoadSettings(null);
            PeriodManager.Get.Init(Settings.Get);
            if (!RegistManager.Get.Registered)
                ActivateManager_Member.Get.LoadAndReactivate(null);
        }

        /// <summary>
        /// A new empty folder under the system's temporary folder, as a host path.
        /// </summary>
        public static string NewFolder(string name)
        {
            var path = Path.Combine(Path.GetTempPath(), "se-tests-" + Guid.NewGuid().ToString("N").Substring(0, 8), name);
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>
        /// The program's form of a host path: backslashes rooted at '\'.
        /// </summary>
        public static string Win(string hostPath)
        {
            return hostPath.Replace('/', '\\');
        }
    
        /// <summary>
        /// Writes a .lnk at hostPath with the program's own ShellLink.
        /// </summary>
        public static string MakeLink(string hostPath, string target, string workingDir = "")
        {
            using (var link = ShellLink.CreateInstance())
            {
                link.TargetPath = target;
                link.WorkingDirectory = workingDir;
                link.Save(Win(hostPath));
            }
            return Win(hostPath);
        }

        /// <summary>
        /// A new empty file at hostPath; its program's path is returned.
        /// </summary>
        public static string MakeFile(string hostPath)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(hostPath));
            File.WriteAllText(hostPath, "x");
            return Win(hostPath);
        }
    }
}
