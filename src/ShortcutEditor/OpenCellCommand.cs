/*
 * Opens a grid row's shortcut file through the shell, taking the row from a cell mouse event or
 * from the eMenu arguments.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using BELLERO;
using System.Collections;

namespace ShortcutEditor
{
    class OpenCellCommand : BELLERO.GridViewCellMouseCommand
    {
        #region Constructors

        public OpenCellCommand(Control parent, DataGridView view, IList list)
            : base(parent, view, list)
        {
        }

        #endregion Constructors

        #region Methods - instance

        /// <summary>
        /// With exec false it runs only the checks and returns without opening anything; with exec
        /// true it opens files[row].Path. A mouse event acts only on column 0, while the eMenu path
        /// accepts any column. With neither source present, nothing happens.
        /// </summary>
        public override void DoImpl(bool exec)
        {
            ShortcutDatas files = list as ShortcutDatas;
            DataGridViewCellMouseEventArgs em = e as DataGridViewCellMouseEventArgs;

            int row;
            if (em != null)
            {
                row = em.RowIndex;
                if (em.ColumnIndex != 0)
                    return;
            }
            else if (eMenu != null)
            {
                row = eMenu.RowIndex;
            }
            else
                return;

            if (!CheckRowIndex(row))
                return;

            if (!exec)
                return;

            string path = files[row].Path;

            new BELLERO.ShellOpenCommand(parent, path, false).DoImpl(exec);
        }

        #endregion Methods - instance
    }
}
