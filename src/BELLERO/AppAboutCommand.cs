/*
 * Menu command that opens the About dialog modally over the parent control.
 */
using System.Windows.Forms;

namespace BELLERO
{
	////////////////////////////////////////////////////////////////

	public class AppAboutCommand : Command
	{
		////////////////

		public AppAboutCommand(Control parent) :
			base(parent)
		{
		}

		////////////////

		public override void DoImpl(bool exec)
		{
			// With exec false the command does nothing; only exec true shows the dialog.
			if (!exec)
			{
				return;
			}

			new FormAbout().ShowDialog(parent);
		}
	}
}
