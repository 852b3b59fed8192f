/*
 * Saves a DataGridView selection and puts it back later. In row mode the outer index walks rows
 * and the inner one columns; when whole columns were selected the roles swap, and the helper
 * methods hide that swap. Fully selected lines are kept in SelectedRows, and other selected cells
 * in SelectedCells as points with X as column and Y as row. Store writes both lists in ascending
 * order, and Restore depends on that order.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Diagnostics.Contracts;

namespace BELLERO
{
    public class DataGridViewSelection
    {
        /// <summary>
        /// True when Store saw column selections. Restore reuses it, so SelectedRows then holds
        /// column indexes.
        /// </summary>
        public bool IsColSelection = false;
        public List<int> SelectedRows = new List<int>();
        public List<Point> SelectedCells = new List<Point>();

        public void Store(DataGridView view)
        {
            bool hasRowSelection = (view.SelectedRows.Count > 0);
            bool hasColSelection = (view.SelectedColumns.Count > 0);
            // A grid cannot be stored with both whole rows and whole columns selected.
            if (hasRowSelection && hasColSelection)
                throw new ArgumentException(Properties.Resources.StringErrBothRowColSelection);
            IsColSelection = hasColSelection;
            SelectedRows.Clear();
            SelectedCells.Clear();
            int writeCount = view.Columns.Count;
            int sheetCount = view.Rows.Count;
            int count0 = (IsColSelection ? writeCount : sheetCount);
            int count1 = (IsColSelection ? sheetCount : writeCount);
            // Example in row mode with 3 rows and 2 columns, where row 1 is fully selected and
            // cell (column 0, row 2) is selected: SelectedRows is [1] and SelectedCells is [(0,
            // 2)]. Cells of a fully selected line are not recorded.
            for (int i = 0; i < count0; ++i)
            {
                if (IsRowSelected(view, i))
                {
                    SelectedRows.Add(i);
                }
                else
                {
                    for (int j = 0; j < count1; ++j)
                    {
                        if (IsCellSelected(view, i, j))
                            SelectedCells.Add(SelectedCell(i, j));
                    }
                }
            }
        }

        /// <summary>
        /// Sets every line and cell explicitly, so anything selected since Store is cleared.
        /// </summary>
        public void Restore(DataGridView view)
        {
            int writeCount = view.Columns.Count;
            int sheetCount = view.Rows.Count;
            int count0 = (IsColSelection ? writeCount : sheetCount);
            int count1 = (IsColSelection ? sheetCount : writeCount);
            int iRow = 0;
            int iCell = 0;
            // Walks the grid in the same order as Store with one cursor per list, advancing a
            // cursor only on a match. Entries are matched in Store order, so the grid should have
            // the same shape as when it was stored.
            for (int i = 0; i < count0; ++i)
            {
                if ((iRow < SelectedRows.Count) && (SelectedRows[iRow] == i))
                {
                    SelectRow(view, i, true);
                    ++iRow;
                }
                else
                {
                    SelectRow(view, i, false);
                    // The line is deselected before its cells are set, so only the stored cells
                    // end up selected in it.
                    for (int j = 0; j < count1; ++j)
                    {
                        Point p = SelectedCell(i, j);
                        if ((iCell < SelectedCells.Count) && (SelectedCells[iCell] == p))
                        {
                            SelectCell(view, i, j, true);
                            ++iCell;
                        }
                        else
                        {
                            SelectCell(view, i, j, false);
                        }
                    }
                }
            }
        }
        protected bool IsRowSelected(DataGridView view, int i)
        {
            if (IsColSelection)
                return view.Columns[i].Selected;
            else
                return view.Rows[i].Selected;
        }
        protected void SelectRow(DataGridView view, int i, bool selected)
        {
            if (IsColSelection)
                view.Columns[i].Selected = selected;
            else
                view.Rows[i].Selected = selected;
        }
        protected bool IsCellSelected(DataGridView view, int i, int j)
        {
            if (IsColSelection)
                return view[i, j].Selected;
            else
                return view[j, i].Selected;
        }
        protected void SelectCell(DataGridView view, int i, int j, bool selected)
        {
            if (IsColSelection)
                view[i, j].Selected = selected;
            else
                view[j, i].Selected = selected;
        }
        protected Point SelectedCell(int i, int j)
        {
            // Column mode passes (column, row) and row mode passes (row, column); both yield a
            // point with X as column and Y as row, matching the view[column, row] indexer.
            if (IsColSelection)
                return new Point(i, j);
            else
                return new Point(j, i);
        }
    }
}
