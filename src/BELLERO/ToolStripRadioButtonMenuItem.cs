/*
 * Declares a menu-item subclass whose empty constructor adds nothing to ToolStripMenuItem.
 */
using System.Windows.Forms;

namespace BELLERO
{
	/// <summary>
	/// ラジオボタンとして使うメニュー項目。
	/// </summary>
	public class ToolStripRadioButtonMenuItem : ToolStripMenuItem
	{
		public ToolStripRadioButtonMenuItem()
		{
		}
	}
}
