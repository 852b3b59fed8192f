/*
 * Saves changed shortcuts: every row when nothing is selected, otherwise only the selected rows,
 * and then reports how many were saved and how many failed. DoImpl runs the checks, then calls
 * SaveData for each row, which counts the row as skipped, saved or failed. Registration state is
 * checked only at execution time; when RegistOrSatisfyAppLevelOrPeriod is false, the StringExpired
 * message is shown instead of saving.
 */
using System;
using System.Windows.Forms;
using BELLERO;
using System.Text;

namespace ShortcutEditor
{
    class SaveCommand : BELLERO.Command
    {
        #region Constructors

        public SaveCommand(Control parent)
            : base(parent)
        {
        }

        #endregion Constructors

        #region Methods - instance

        public override void DoImpl(bool exec)
        {
            FormMain main = parent as FormMain;
            DataGridView dgv = main.DataGridView;
            ShortcutDatas datas = main.Datas;
            // Both counts are read before any save, so they describe the grid as it was when the
            // command started.
            int selectedCount = dgv.SelectedRows.Count;
            int selectedDirtyCount = main.SelectedDirtyCount;

            if (main.DataGridView.RowCount <= 0)
                throw new Exception(Properties.Resources.StringErrorNoShortcutFiles);

            if (!exec)
                return;

            // These errors come only after the exec test, so an availability query with no dirty
            // rows still succeeds.
            if (selectedCount == 0 && selectedDirtyCount == 0)
                throw new Exception(Properties.Resources.StringErrorNonDirty);

            if (selectedCount != 0 && selectedDirtyCount == 0)
                throw new Exception(Properties.Resources.StringErrorNonDirtyInSel);

            if (!ActivateManager_Member.Get.RegistOrSatisfyAppLevelOrPeriod)
            {
                new FormError().ShowDialog(parent, Properties.Resources.StringExpired, null);
                return;
            }

            int skip = 0;
            int saved = 0;
            int errs = 0;

            if (selectedCount == 0)
            {
                foreach (ShortcutData data in datas)
                    SaveData(data, ref skip, ref saved, ref errs);
            }
            else
            {
                foreach (DataGridViewRow row in dgv.SelectedRows)
                    SaveData(datas[row.Index], ref skip, ref saved, ref errs);
            }

            GridViewUtil.UpdateVisibleCells(dgv);
            StringBuilder sb = new StringBuilder();
            // Example: three dirty rows where one Save leaves Err set give saved 2 and errs 1, so
            // the message holds the saved line followed by the error line. Skipped rows are
            // counted but not reported.
            sb.Append(string.Format(Properties.Resources.StringSaveData, saved));
            if(errs > 0)
            {
                sb.Append("\r\n");
                sb.Append( string.Format( Properties.Resources.StringSaveErrData, errs ) );
            }
            new FormQuery().QueryOK(parent, sb.ToString());
        }

        /// <summary>
        /// Clean rows are skipped without calling Save; otherwise a non-null Err after Save counts
        /// the row as failed.
        /// </summary>
        void SaveData(ShortcutData data, ref int skip, ref int saved, ref int errs)
        {
            if (!data.IsDirty)
            {
                ++skip;
                return;
            }

            data.Save();

            if (data.Err != null)
            {
                ++errs;

                return;
            }

            ++saved;
        }

        #endregion Methods - instance
    }
}
