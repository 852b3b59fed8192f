/*
 * Opens the registration dialog with no owner window; with exec false it returns without any
 * check.
 */
using System.Windows.Forms;

namespace ShortcutEditor
{
    class RegistCommand : BELLERO.Command
    {
        #region Constructors

        public RegistCommand(Control parent)
            : base(parent)
        {
        }

        #endregion Constructors

        #region Methods - instance

        public override void DoImpl(bool exec)
        {
            if (!exec)
                return;

            BELLERO.FormRegist f = new BELLERO.FormRegist();
            f.ShowDialog(null);
        }

        #endregion Methods - instance

    }
}
