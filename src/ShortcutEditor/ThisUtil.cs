/*
 * Recognizes a shell folder named Searches lying directly inside a user's folder. The base path is
 * derived from the Personal folder and cached in usersFolder on first use.
 */
using System;
using System.Windows.Forms;
using BELLERO;

namespace ShortcutEditor
{
    class ThisUtil
    {
        #region Fields

        protected static string usersFolder;

        #endregion Fields

        #region Methods - static

        /// <summary>
        /// Starting from the Personal folder, it twice cuts the trailing slash and applies
        /// PathUtil.FolderPath, then ends the result with a slash, which the prefix test in
        /// IsSearchesFolder relies on.
        /// </summary>
        public static void RefreshUsersFolder()
        {
            usersFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            PathUtil.CutLastSlash(ref usersFolder);
            usersFolder = PathUtil.FolderPath(usersFolder);
            PathUtil.CutLastSlash(ref usersFolder);
            usersFolder = PathUtil.FolderPath(usersFolder);
            PathUtil.AddLastSlash(ref usersFolder);
        }

        public static bool IsSearchesFolder(SFGAO flags, string name, ShellFolder shellFolder, ItemIDList idl)
        {
            // フォルダでなければ無視。
            if ((flags & SFGAO.FILESYSANCESTOR) == 0)
                return false;

            // 名前が「Searches」ではないので無視。
            if (name != "Searches")
                return false;

            if (usersFolder == null)
                RefreshUsersFolder();

            if (usersFolder == null)
                return false;

            int userLen = usersFolder.Length;

            string parsingName = shellFolder.GetDisplayNameOf(idl, SHGDN.FORPARSING);
            // A path too short to hold a user's folder and "\Searches" is not one of them.
            if (parsingName.Length < userLen + 9 || parsingName.Substring(0, userLen) != usersFolder)
                return false;

            int len = parsingName.Length - userLen - 9;
            if (parsingName.Substring(userLen, len).IndexOf('\\') >= 0)
                return false;

            return true;
        }

        #endregion Methods - static
    }
}
