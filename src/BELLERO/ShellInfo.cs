/*
 * Keeps one shared instance, built by the static field initializer, that caches system image list
 * indexes for the share and link overlays and for the unknown file, folder, open folder and URL
 * icons, all queried once in its constructor.
 */
using System;
using System.Runtime.InteropServices;

namespace BELLERO {
    /* ファイルごとの情報を得  
     */
    class ShellInfo {
        public enum IDO_SHGIOI : uint {
            SHARE = 0xfffffff,
            LINK = 0xffffffe,
            SLOWFILE = unchecked((uint)(-3)),
            DEFAULT = unchecked((uint)(-4)),
        }

        /// <summary>
        /// The path is an IntPtr so a null pointer can be passed, which selects a standard overlay
        /// by index.
        /// </summary>
        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        public static extern int SHGetIconOverlayIndexW(IntPtr pszIconPath, IDO_SHGIOI iIconIndex);

        public static ShellInfo Get {
            get {
                return singleton;
            }
        }
        protected static ShellInfo singleton = new ShellInfo();

        /// <summary>
        /// These starting values never outlast construction, since the constructor assigns all six
        /// fields.
        /// </summary>
        public int ShareIconOverlayIndex = 1;
        public int LinkIconOverlayIndex = 2;

        public int UnknownFileIconIndex = 3;
        public int FolderIconIndex = 4;
        public int OpenFolderIconIndex = 6;
        public int UrlIconIndex = 7;

        public ShellInfo() {
            ShareIconOverlayIndex = SHGetIconOverlayIndexW(IntPtr.Zero, IDO_SHGIOI.SHARE);
            LinkIconOverlayIndex = SHGetIconOverlayIndexW(IntPtr.Zero, IDO_SHGIOI.LINK);

            UnknownFileIconIndex = SystemImageList.GetUnknownFileIconIndex();
            FolderIconIndex = SystemImageList.GetFolderIconIndex(false);
            OpenFolderIconIndex = SystemImageList.GetFolderIconIndex(true);
            UrlIconIndex = SystemImageList.GetUrlIconIndex();
        }

        /// <summary>
        /// Link wins over share, so an item flagged as both gets the link overlay; 0 means no
        /// overlay.
        /// </summary>
        public int GetIconOverlayIndex(bool link, bool share) {
            if (link)
                return LinkIconOverlayIndex;
            if (share)
                return ShareIconOverlayIndex;
            return 0;
        }
        public int GetIconOverlayIndex(SFGAO flags) {
            bool link = ((flags & SFGAO.LINK) != 0);
            bool share = ((flags & SFGAO.SHARE) != 0);
            return GetIconOverlayIndex(link, share);
        }
    }
}
