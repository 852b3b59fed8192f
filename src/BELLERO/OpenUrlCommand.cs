/*
 * Wraps a URL in a Command that checks the URL is set and, only when asked to execute, opens it
 * through ShellUtil against the parent control.
 */
using System;
using System.Windows.Forms;

namespace BELLERO
{
	////////////////////////////////////////////////////////////////

	public class OpenUrlCommand : Command
	{
		public string Url;

		////////////////

		public OpenUrlCommand(Control parent, string url) :
			base(parent)
		{
			Url = url;
		}

		////////////////	

		public override void DoImpl(bool exec)
		{
			if (string.IsNullOrEmpty(Url))
			{
				throw new ArgumentException(BELLERO.Properties.Resources.StringErrNoUrl);
			}

			// With exec false the call only validates, so a missing URL still throws.
			if (!exec)
			{
				return;
			}

			ShellUtil.OpenUrl(parent, Url);
		}
	}
}
