/*
 * Lets the user choose a folder, rooted at the desktop and preset from the stored search path,
 * then searches it for targets of the selected shortcuts and hands the results to the main form.
 * The folder choices are written back into Settings before the search starts, and the search runs
 * inside the FormSearchTarget dialog.
 */
using System;
using System.Windows.Forms;
using BELLERO;

namespace ShortcutEditor
{
    class SearchFolderCommand : BELLERO.Command
    {
        public SearchFolderCommand(Control parent)
            : base(parent)
        {
        }

        public override void DoImpl(bool exec)
        {
            FormMain d = parent as FormMain;
            if (d.DataGridView.RowCount <= 0)
                throw new Exception(Properties.Resources.StringErrorNoShortcutFiles);

            if (!exec)
                return;

            FormSelectFolder f = new FormSelectFolder();
            f.RootIDList = ItemIDList.CreateDesktop(parent.Handle);
            f.AddRoot = true;
            f.ShowHidden = true;
            f.AddChildren = Settings.Get.SearchChildren;
            f.MaxLevel = Settings.Get.SearchLevel;

            bool lastSlash;
            Exception err;
            // If the stored path cannot be parsed, err is set and the dialog keeps its default
            // selection.
            ItemIDList initialIDL = ILParser.FromString(Settings.Get.InitialSearchPath, parent.Handle, out lastSlash, out err);
            if (err == null)
                f.SelectedIDList = initialIDL;

            if (f.ShowDialog(parent) != DialogResult.OK)
                return;

            // Failures while storing the choices are ignored so that the search still runs.
            try
            {
                Settings.Get.InitialSearchPath = ILParser.ToString(f.SelectedIDList);
                Settings.Get.SearchChildren = f.AddChildren;
                Settings.Get.SearchLevel = f.MaxLevel;
            }
            catch
            {
            }
            
            FormSearchTarget st = new FormSearchTarget();
            st.Idl = f.SelectedIDList;
            st.Recursive = f.AddChildren;
            st.MaxLevel = f.MaxLevel;
            st.Files = d.CloneSelectedDatas();

            DialogResult dr = st.ShowDialog(parent);

            // The error is checked before the dialog result, so a search error is reported even
            // when the dialog was cancelled; the original exception becomes the inner one.
            if (st.Err != null)
                throw new Exception( string.Format( Properties.Resources.StringErrSearchTarget, st.Err.Message ), st.Err );

            if (dr == DialogResult.Cancel)
                return;

            d.UpdateData(st.Found, st.FoundSame, st.NotFound);
        }
    }
}
