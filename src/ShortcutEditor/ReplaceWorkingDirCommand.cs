/*
 * Opens the working directory replace dialog for the main form and keeps its preview flag in the
 * Settings singleton, writing it back only after an OK result.
 */
using System;
using System.Windows.Forms;
using BELLERO;

namespace ShortcutEditor
{
    class ReplaceWorkingDirCommand : BELLERO.Command
    {
        #region Constructors

        public ReplaceWorkingDirCommand(Control parent)
            : base( parent )
        {
        }

        #endregion Constructors

        #region Methods - instance

        public override void DoImpl(bool exec)
        {
            // parent must be a FormMain with rows; this is checked even when exec is false.
            FormMain d = parent as FormMain;
            if (d.DataGridView.RowCount <= 0)
                throw new Exception(Properties.Resources.StringErrorNoShortcutFiles);

            if (!exec)
                return;

            FormReplaceWorkingDir f = new FormReplaceWorkingDir();
            f.FormMain = d;
            f.Preview = Settings.Get.ReplaceWorkingDirPreview;

            if (f.ShowDialog( parent ) != DialogResult.OK)
                return;

            Settings.Get.ReplaceWorkingDirPreview = f.Preview;
        }

        #endregion Methods - instance
    }
}
