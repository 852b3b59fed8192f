/*
 * Opens the replace dialog for the main form, seeded with the stored replace setting and preview
 * flag, and writes both back into the Settings singleton only when the dialog ends with OK.
 */
using System;
using System.Windows.Forms;
using BELLERO;

namespace ShortcutEditor
{
    class ReplaceCommand : BELLERO.Command
    {
        #region Constructors

        public ReplaceCommand(Control parent)
            : base( parent )
        {
        }

        #endregion Constructors

        #region Methods - instance

        public override void DoImpl(bool exec)
        {
            // parent must be a FormMain. The empty-grid check comes before the exec test, so it
            // also fails an availability query.
            FormMain d = parent as FormMain;
            if (d.DataGridView.RowCount <= 0)
                throw new Exception(Properties.Resources.StringErrorNoShortcutFiles);

            if (!exec)
                return;

            FormReplace f = new FormReplace();
            f.FormMain = d;
            f.ReplaceSetting = Settings.Get.ReplaceSetting;
            f.Preview = Settings.Get.ReplacePreview;

            if (f.ShowDialog(parent) != DialogResult.OK)
                return;

            Settings.Get.ReplaceSetting = f.ReplaceSetting;
            Settings.Get.ReplacePreview = f.Preview;
        }

        #endregion Methods - instance

    }
}
