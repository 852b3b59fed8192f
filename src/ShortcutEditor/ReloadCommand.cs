/*
 * Reloads every shortcut in the grid's list and repaints the grid.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using BELLERO;
using System.Collections;

namespace ShortcutEditor
{
    class ReloadCommand : BELLERO.GridViewCommand
    {
        #region Constructors

        public ReloadCommand(Control parent, DataGridView view, IList list)
            : base(parent, view, list)
        {
        }

        #endregion Constructors

        #region Methods - instance

        public override void DoImpl(bool exec)
        {
            // This check runs before the exec test, so an empty grid raises the error even when
            // only availability is queried; the exception text is the message the user sees.
            if (view.RowCount <= 0)
                throw new Exception(Properties.Resources.StringErrorNoShortcutFiles);

            if (!exec)
                return;

            ShortcutDatas datas = list as ShortcutDatas;
            foreach(ShortcutData data in datas)
                data.Reload();

            view.Invalidate();
        }

        #endregion Methods - instance
    }
}
