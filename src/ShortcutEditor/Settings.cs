/*
 * Holds the application's persistent options in one shared instance reached through Get; the
 * BaseSettings generic helpers load and save it. SetValues copies every field from another
 * instance and is the basis of Clone, so the settings dialog edits a clone and SettingCommand
 * copies it back into the singleton. LoadSettings shows failures in a dialog instead of throwing,
 * and then adjusts ColumnWidthes to match Default.ColumnWidthes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using BELLERO;
using System.Xml.Serialization;

namespace ShortcutEditor
{
    /// <summary>
    /// Settings クラス。
    /// 型としてデータを保持するだけのクラス。
    /// </summary>
    public class Settings : BELLERO.BaseSettings, IPeriodSetting
    {
        #region Fields

        /// <summary>
        /// Created when the type initializes. All callers share this one instance, and new values
        /// are copied into it instead of replacing it.
        /// </summary>
        static Settings singleton = new Settings();

        public Rectangle NormalBounds = Default.NormalBounds;
        public bool IsMaximized;
        public bool IsFullscreen;
        /// <summary>
        /// Empty until loaded; LoadSettings adjusts it against the default widths.
        /// </summary>
        public List<int> ColumnWidthes = new List<int>();

        public Rectangle SelectFolderBounds = new Rectangle(0, 0, 0, 0);
        public string InitialPath = Default.InitialPath;
        public bool AddChildren = Default.AddChildren;
        public int AddLevel = Default.AddLevel;

        public string InitialSearchPath = Default.InitialSearchPath;
        public bool SearchChildren = Default.SearchChildren;
        public int SearchLevel = Default.SearchLevel;

        public Rectangle ReplaceBounds = new Rectangle(0, 0, 0, 0);
        public ReplaceSetting ReplaceSetting = Default.ReplaceSetting;
        public bool ReplacePreview = true;

        public bool ReplaceWorkingDirPreview = true;

        public string ArchiveExts = "zip;lzh;rar;cab;gz;tgz;arj";

        public string Magic0 = "";
        public string Magic1 = "";
        public string Magic2 = "";
        public string Magic3 = "";

        #endregion Fields

        #region Properties - static

        public static Settings Get { get { return singleton; } }

        #endregion Properties - static

        #region Methods - instance

        /// <summary>
        /// Any field added to the class must also be copied here, or Clone and the settings dialog
        /// will reset it to its initializer value. ColumnWidthes is assigned by reference, so a
        /// clone shares the same list object with its source.
        /// </summary>
        public void SetValues(Settings x)
        {
            NormalBounds = x.NormalBounds;
            IsMaximized = x.IsMaximized;
            IsFullscreen = x.IsFullscreen;
            ColumnWidthes = x.ColumnWidthes;

            SelectFolderBounds = x.SelectFolderBounds;
            InitialPath = x.InitialPath;
            AddChildren = x.AddChildren;
            AddLevel = x.AddLevel;

            InitialSearchPath = x.InitialSearchPath;
            SearchChildren = x.SearchChildren;
            SearchLevel = x.SearchLevel;

            ReplaceBounds = x.ReplaceBounds;
            ReplaceSetting = x.ReplaceSetting;
            ReplacePreview = x.ReplacePreview;

            ReplaceWorkingDirPreview = x.ReplaceWorkingDirPreview;

            ArchiveExts = x.ArchiveExts;

            Magic0 = x.Magic0;
            Magic1 = x.Magic1;
            Magic2 = x.Magic2;
            Magic3 = x.Magic3;
        }

        /// <summary>
        /// M0 to M3 read and write Magic0 to Magic3.
        /// </summary>
        public string M0 { get { return Magic0; } set { Magic0 = value; } }
        public string M1 { get { return Magic1; } set { Magic1 = value; } }
        public string M2 { get { return Magic2; } set { Magic2 = value; } }
        public string M3 { get { return Magic3; } set { Magic3 = value; } }

        #endregion Methods - instance

        #region Methods - overrides

        /// <summary>
        /// SetValues オーバーライドメソッド。
        /// setting可能なものは、自クラスをキャストしてSetValuesを呼ぶ。
        /// </summary>
        /// <param name="x"></param>
        public override void SetValues(BELLERO.BaseSettings x)
        {
            // The cast throws InvalidCastException when x is a BaseSettings but not a Settings.
            SetValues((Settings)x);
        }

        #endregion Methods - overrides

        #region Methods -

        public Settings Clone()
        {
            Settings copy = new Settings();
            copy.SetValues(this);

            return copy;
        }

        public void SaveSettings(IWin32Window owner)
        {
            try
            {
                // Errors are shown in a dialog owned by owner and are not rethrown, so callers get
                // no sign of whether saving worked.
                BaseSettings.SaveSettings<Settings>(this);
            }
            catch (Exception xe)
            {
                new FormError().ShowDialog(owner, "", xe);
            }
        }

        public bool LoadSettings(IWin32Window owner)
        {
            bool result = false;
            // result stays false when loading throws; the column width adjustment below still runs
            // on whatever values are present.
            try
            {
                result = BaseSettings.LoadSettings<Settings>(this);
            }
            catch (Exception xe)
            {
                new FormError().ShowDialog(owner, "", xe);
            }

            // A list of exactly six widths gets the default width for index 5 inserted at that
            // index, moving the old sixth entry to the end; any other count goes to
            // ListUtil.AdjustSize with the defaults. Example: 10,20,30,40,50,60 becomes
            // 10,20,30,40,50,d,60, where d is Default.ColumnWidthes[5].
            if (ColumnWidthes.Count == 6)
            {
                int insert = 5;
                ColumnWidthes.Insert(insert, Default.ColumnWidthes[insert]);
            }
            else
                ListUtil.AdjustSize<int>(ColumnWidthes, Default.ColumnWidthes);

            return result;
        }

        #endregion Methods -
    }
}
