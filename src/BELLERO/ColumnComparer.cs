/*
 * Sort state for a grid column: ColumnIndex names the column, SortOrder from SortTypeComparer
 * gives the direction, and sorting counts as active only when a column is chosen. Clicking a
 * header switches the column or flips the direction. ClearIfNotSorted drops the sort state and its
 * glyph once the list is no longer in comparer order.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics.Contracts;

namespace BELLERO
{
    public abstract class ColumnComparer<T> : SortTypeComparer<T>
    {
        /// <summary>
        /// A value of -1 means no column is sorted; Clear resets to it.
        /// </summary>
        public int ColumnIndex = -1;
        public override bool IsSort { get { return (ColumnIndex >= 0) && base.IsSort; } }
        public override void Clear()
        {
            base.Clear();
            ColumnIndex = -1;
        }

        /// <summary>
        /// コラムのタイトルクリックしたときの動作
        /// </summary>
        /// <param name="index">クリックしたコラムの番号</param>
        /// <returns>クリックした列が変わったら true</returns>
        public virtual bool ColumnClick(int index)
        {
            // A new column always starts ascending, and the same column toggles between ascending
            // and descending. Every branch returns true.
            if (ColumnIndex != index)
            {
                ColumnIndex = index;
                SortOrder = SortOrder.Ascending;
                return true;
            }
            else if (SortOrder == SortOrder.Ascending)
            {
                SortOrder = SortOrder.Descending;
                return true;
            }
            else
            {
                SortOrder = SortOrder.Ascending;
                return true;
            }
        }

        public bool Sorted(List<T> datas)
        {
            // With no active sort, any list counts as sorted.
            return (!IsSort || ListUtil.Sorted(datas, this));
        }

        public bool ClearIfNotSorted(DataGridView view, List<T> datas)
        {
            if (Sorted(datas))
                return false;
            // Clear comes before SetSortGryph so the glyph reflects the cleared state.
            Clear();
            GridViewUtil.SetSortGryph(view, this);
            return true;
        }
    }
}
