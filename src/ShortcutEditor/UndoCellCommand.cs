/*
 * Restores original values in the selected cells of the shortcut grid. A first pass counts the
 * cells whose row can undo that column and raises an error when there are none. With exec true, a
 * second pass undoes each cell in an undo target column and repaints the grid if any undo
 * succeeded.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using BELLERO;
using System.Collections;

namespace ShortcutEditor
{
    class UndoCellCommand : GridViewCommand
    {
        #region Constructors

        public UndoCellCommand(Control parent, DataGridView view, IList list)
            : base(parent, view, list)
        {
        }

        #endregion Constructors

        #region Methods - instance

        public override void DoImpl(bool exec)
        {
            // Both checks and the target count run before the exec test, so an availability query
            // fails the same way an execution would.
            if (view.RowCount <= 0)
                throw new Exception(Properties.Resources.StringErrorNoShortcutFiles);

            if (view.SelectedCells.Count <= 0)
                throw new ArgumentException(Properties.Resources.StringErrNoSelection);

            ShortcutDatas files = list as ShortcutDatas;
            int target = 0;
            foreach (DataGridViewCell cell in view.SelectedCells)
            {
                if (files[cell.RowIndex].CanUndoOriginal(cell.ColumnIndex))
                    ++target;
            }

            if (target == 0)
                throw new ArgumentException(Properties.Resources.StringErrReloadNonTargetColumn);

            if (!exec)
                return;

            int executed = 0;
            int failed = 0;
            foreach (DataGridViewCell cell in view.SelectedCells)
            {
                // Cells outside undo target columns are skipped; an UndoOriginal that returns
                // false is counted as failed.
                if (!ShortcutData.UndoTargetCol(cell.ColumnIndex))
                    continue;

                if (files[cell.RowIndex].UndoOriginal(cell.ColumnIndex))
                    ++executed;
                else
                    ++failed;
            }

            if (executed > 0)
                view.Invalidate();
        }

        #endregion Methods - instance

    }
}
