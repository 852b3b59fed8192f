/*
 * Shows the settings dialog on a clone of the Settings singleton. After OK it copies the edited
 * values into the same singleton instance with SetValues and then tells the main form to apply
 * them, so code holding Settings.Get keeps a current reference.
 */
using System.Windows.Forms;

namespace ShortcutEditor
{
    class SettingCommand : BELLERO.Command
    {
        #region Constructors

        public SettingCommand(Control parent)
            : base(parent)
        {
        }

        #endregion Constructors

        #region Methods - instance

        public override void DoImpl(bool exec)
        {
            if (!exec)
                return;

            FormSettings f = new FormSettings();
            f.Settings = Settings.Get;

            if (f.ShowDialog(parent) != DialogResult.OK)
                return;

            Settings.Get.SetValues(f.Settings);

            (parent as FormMain).OnChangeSettings();
        }

        #endregion Methods - instance
    }
}
