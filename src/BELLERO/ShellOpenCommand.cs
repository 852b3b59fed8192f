/*
 * Command that opens a rooted path with the shell, or shows it in Explorer when OpenByExplorer is
 * set. DoImpl checks the path even when exec is false, so a dry run still reports an empty or
 * relative path.
 */
using System;
using System.Windows.Forms;
using System.IO;

namespace BELLERO {
    public class ShellOpenCommand : Command {
        public string Path;
        public bool OpenByExplorer;

        public ShellOpenCommand(Control parent)
            : base(parent) {
        }

        public ShellOpenCommand(Control parent, string path)
            : base(parent) {
            this.Path = path;
        }

        public ShellOpenCommand(Control parent, string path, bool openByExplorer)
            : base(parent) {
            this.Path = path;
            this.OpenByExplorer = openByExplorer;
        }

        public override void DoImpl(bool exec) {
            string path = Path;
            if (string.IsNullOrEmpty(path))
                throw new Exception(Properties.Resources.StringErrEmptyPath);
            if (!System.IO.Path.IsPathRooted(path))
                throw new Exception(string.Format(Properties.Resources.StringErrNotRootPath, Path));
            if (!exec)
                return;

            bool isFile = File.Exists(path);
            bool isFolder = Directory.Exists(path);
            // When the path does not exist, an error dialog is shown and the nearest existing
            // folder from PathUtil.ExistFolderPath is opened instead; if there is no such folder,
            // FileNotFoundException is thrown. isFile is then false, so Explorer mode opens that
            // folder rather than selecting an item.
            if (!isFile && !isFolder) {
                path = PathUtil.ExistFolderPath(path);
                if (string.IsNullOrEmpty(path))
                    throw new FileNotFoundException(string.Format(Properties.Resources.StringErrFileNotFound, Path), path);
                else
                    new FormError().ShowDialog(parent, Properties.Resources.StringErrFileNotFoundOpenParent);
            }

            using (new WaitCursor(parent)) {
                try {
                    if (OpenByExplorer) {
                        if (isFile)
                            ShellUtil.SelectByExplorer(path);
                        else
                            ShellUtil.OpenByExplorer(path);
                    }
                    else {
                        ShellUtil.Open(parent, path);
                    }
                }
                catch (Exception e) {
                    // Errors from opening are rethrown naming the original Path, not the fallback
                    // folder.
                    throw new Exception(string.Format(Properties.Resources.StringErrOpenPath, Path), e);
                }
            }
        }
    }
}
