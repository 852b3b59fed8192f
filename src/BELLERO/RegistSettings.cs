/*
 * Persists the registration password through BaseSettings as Regist.config in AppInfo.DataPath.
 * The owner overloads of SaveSettings and LoadSettings catch any exception and show it in a
 * FormError dialog, and a failed load then returns false.
 */
using System;
using System.Windows.Forms;

namespace BELLERO
{
	////////////////////////////////////////////////////////////////

	public class RegistSettings : BaseSettings
	{
		////////////////
		// Fields to be saved. public.

		public string comment = "You must not distribute this file !!";

		public string password;

		public void SetValues(RegistSettings x)
		{
			// Only password is copied; comment keeps its own value.
			password = x.password;
		}

		////////////////
		// BaseSettings

		public override string _Filename
		{
			get
			{
				return "Regist.config";
			}
		}

		public override string _Folder
		{
			get
			{
				return AppInfo.DataPath;
			}
		}

		////////////////
		// IValues

		public override void SetValues(BaseSettings x)
		{
			// Throws InvalidCastException if x is not a RegistSettings.
			SetValues((RegistSettings)x);
		}

		////////////////

		public void SaveSettings(IWin32Window owner)
		{
			try
			{
				SaveSettings(this);
			}
			catch (Exception e)
			{
				var f = new FormError();
				f.ShowDialog(owner, "", e);
			}
		}

		public bool LoadSettings(IWin32Window owner)
		{
			try
			{
				return LoadSettings(this);
			}
			catch (Exception e)
			{
				var f = new FormError();
				f.ShowDialog(owner, "", e);
				return false;
			}
		}
	}
}
