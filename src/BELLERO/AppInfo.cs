/*
 * Holds process-wide application settings in static fields: product name and version for display,
 * the folder and file name for user settings, icons and images, license-related text and level,
 * and strings such as a public key, hash and unique text. Nothing is computed lazily; each value
 * stays null until a setter or one of the ...From... helpers assigns it, and SetDefault runs those
 * helpers in one call. BaseSettings reads ConfigName and DataPath to build its file path, so those
 * two must be assigned before settings are saved or loaded. Most properties are plain wrappers
 * over public static fields, so writing either the field or the property changes the same value.
 */
using System;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Xml.Serialization;
using System.Diagnostics.Contracts;
using System.Drawing;

namespace BELLERO
{
    /// <summary>
    /// アプリケーションの情報を格納する
    /// </summary>
    public static class AppInfo
    {
        /// <summary>
        /// Maps a level number to its display string from the resources, one case per
        /// BELLERO.MemberLevel member cast to int. Any other number yields a diagnostic text
        /// instead of throwing: for example 42, if no member has that value, gives
        /// "UnknownMember(42)".
        /// </summary>
        public static string MemberLevelToString(int level)
        {
            switch (level)
            {
                case (int)BELLERO.MemberLevel._1:
                    return Properties.Resources.StringMember1;
                case (int)BELLERO.MemberLevel._2:
                    return Properties.Resources.StringMember2;
                case (int)BELLERO.MemberLevel._3:
                    return Properties.Resources.StringMember3;
                case (int)BELLERO.MemberLevel._4:
                    return Properties.Resources.StringMember4;
                case (int)BELLERO.MemberLevel._5:
                    return Properties.Resources.StringMember5;
                case (int)BELLERO.MemberLevel._6:
                    return Properties.Resources.StringMember6;
                case (int)BELLERO.MemberLevel._7:
                    return Properties.Resources.StringMember7;
                case (int)BELLERO.MemberLevel._8:
                    return Properties.Resources.StringMember8;
                case (int)BELLERO.MemberLevel._9:
                    return Properties.Resources.StringMember9;
                default:
                    return "UnknownMember(" + level + ")";
            }
        }

        /// <summary>
        /// Recomputed on every read from the current MemberLevel field, so it follows later changes
        /// to that field without any refresh call.
        /// </summary>
        public static string MemberLevelName
        {
            get
            {
                return MemberLevelToString(MemberLevel);
            }
        }

        /// <summary>
        /// Filled by DataPathFromUserAppDataPath; BaseSettings._Folder returns it as the default
        /// folder of the settings file.
        /// </summary>
        public static string dataPath = null;
        /// <summary>
        /// ユーザー設定の保存先パス
        /// </summary>
        public static string DataPath
        {
            get
            {
                return dataPath;
            }
            set
            {
                dataPath = value;
            }
        }

        /// <summary>
        /// Filled by ConfigNameFromProductName; BaseSettings._Filename returns it as the default
        /// settings file name.
        /// </summary>
        public static string configName = null;
        /// <summary>
        /// ユーザー設定ファイル名
        /// </summary>
        public static string ConfigName
        {
            get
            {
                return configName;
            }
            set
            {
                configName = value;
            }
        }

        /// <summary>
        /// FormIcon is filled by SetFormIconFromAssemblyPath; the two images stay null unless
        /// assigned elsewhere.
        /// </summary>
        public static Icon FormIcon = null;
        public static Image Image32 = null;
        public static Image Image48 = null;
        public static Image registeredImage = null;
        /// <summary>
        /// Falls back to Image32 while no registered image has been assigned, so a caller gets
        /// Image32, which may itself be null.
        /// </summary>
        public static Image RegisteredImage
        {
            get
            {
                if (registeredImage != null)
                    return registeredImage;
                return Image32;
            }
            set
            {
                registeredImage = value;
            }
        }

        /// <summary>
        /// マシンハッシュの計算に使用するユニークなテキスト
        /// </summary>
        public static string uniqueText = null;
        /// <summary>
        /// SetDefault fills it with the assembly GUID from ReflectionUtil.AssemblyGuid, replacing
        /// any earlier value.
        /// </summary>
        public static string UniqueText
        {
            get
            {
                return uniqueText;
            }
            set
            {
                uniqueText = value;
            }
        }

        public static int TestDays = 10;
        /// <summary>
        /// Because this int field shares its name with the enum, inside this class the simple name
        /// MemberLevel means the field, which is why the enum is written as BELLERO.MemberLevel.
        /// </summary>
        public static int MemberLevel = (int)BELLERO.MemberLevel._1;
        public static string publicKey = null;
        public static string PublicKey
        {
            get
            {
                return publicKey;
            }
            set
            {
                publicKey = value;
            }
        }

        public static string hash = null;
        public static string Hash
        {
            get
            {
                return hash;
            }
            set
            {
                hash = value;
            }
        }

        public static string displayName = null;
        /// <summary>
        /// 製品名
        /// </summary>
        public static string DisplayName
        {
            get
            {
                return displayName;
            }
            set
            {
                displayName = value;
            }
        }

        public static string displayVersion = null;
        /// <summary>
        /// バージョン
        /// </summary>
        public static string DisplayVersion
        {
            get
            {
                return displayVersion;
            }
            set
            {
                displayVersion = value;
            }
        }

        public static string homepageUrl = null;
        /// <summary>
        /// ホームページURL
        /// </summary>
        public static string HomepageUrl
        {
            get
            {
                return homepageUrl;
            }
            set
            {
                homepageUrl = value;
            }
        }

        public static string registUrl = null;
        /// <summary>
        /// 登録用URL
        /// </summary>
        public static string RegistUrl
        {
            get
            {
                return registUrl;
            }
            set
            {
                registUrl = value;
            }
        }

        /// <summary>
        /// タイトルテキスト文字列
        /// </summary>
        public static string TitleText = null;

        /// <summary>
        /// ライセンス情報テキスト文字列
        /// </summary>
        public static string MemberInfoText = null;

        /// <summary>
        /// 試用期間情報テキスト文字列
        /// </summary>
        public static string PeriodText = null;

        /// <summary>
        /// 使用期限テキスト文字列
        /// </summary>
        public static string ExpiredText = null;

        /// <summary>
        /// 残日数テキスト文字列
        /// </summary>
        public static string RemainText = null;

        public static void SetFormIconFromAssemblyPath()
        {
            FormIcon = ShellApi.ExtractAssociatedIcon(Assembly.GetEntryAssembly().Location);
        }

        public static string ProgramPath
        {
            get
            {
                return Assembly.GetEntryAssembly().Location;
            }
        }

        public static string ProgramFolderPath
        {
            get
            {
                return PathUtil.FolderPath(Assembly.GetEntryAssembly().Location);
            }
        }

        /// <summary>
        /// ユーザーアプリケーションデータパスを求める
        /// </summary>
        /// <returns>ユーザーアプリケーションデータパス</returns>
        public static string UserAppDataPath()
        {
            // The WinForms per-user data path ends in a version folder. Trimming a trailing
            // separator and taking the folder part yields the product folder instead, so the same
            // data path is shared across versions.
            string path = Application.UserAppDataPath;
            PathUtil.CutLastSlash(ref path);
            return PathUtil.FolderPath(path);
        }

        public static void DataPathFromUserAppDataPath()
        {
            dataPath = UserAppDataPath();
        }

        public static void ConfigNameFromProductName()
        {
            // For a product name of Foo this gives Foo.config; the name is what
            // Application.ProductName reports for the assembly.
            configName = Application.ProductName + ".config";
        }

        public static void DisplayNameFromProductName()
        {
            displayName = Application.ProductName;
        }

        /// <summary>
        /// バージョンを求める
        /// </summary>
        public static void DisplayVersionFromAssembly()
        {
            Version v = ReflectionUtil.AssemblyVersion();
            displayVersion = string.Format("{0}.{1}.{2}.{3}", v.Major, v.Minor, v.Build, v.Revision);
        }

        /// <summary>
        /// Each call overwrites one field from the running assembly or the WinForms Application, so
        /// values assigned through the setters before SetDefault are lost; call it first and
        /// override afterwards. Only these fields are touched; the images, URLs, key, hash and text
        /// strings keep their values.
        /// </summary>
        public static void SetDefault()
        {
            uniqueText = ReflectionUtil.AssemblyGuid();
            SetFormIconFromAssemblyPath();
            DataPathFromUserAppDataPath();
            ConfigNameFromProductName();
            DisplayNameFromProductName();
            DisplayVersionFromAssembly();
        }
    }
}
