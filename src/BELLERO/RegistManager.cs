/*
 * Holds the registration state. LoadSettings reads the stored password and verifies it, and
 * SetPassword verifies a new password before saving it. A password is valid when it is a Base64
 * RSA signature that verifies against AppInfo.Hash under AppInfo.PublicKey with SHA-1.
 * CreatePairAndPassword generates a fresh key pair, signs a message with it and logs the password,
 * the hash, both keys and the lines for AppInfo.
 */
using System;
using System.Drawing;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;

namespace BELLERO
{
	public class RegistManager
	{
		////////////////

		private bool registered = false;

		////////////////

		public static RegistManager singleton = new RegistManager();

		////////////////

		public static RegistManager Get { get { return singleton; } }

		//--------

		public bool Registered
		{
			get
			{
				return registered;
			}
		}

		public Image RegisteredMark
		{
			get
			{
				if (Registered)
				{
					return Properties.Resources.MarkRegistered;
				}

				// An unregistered user at or above AppInfo.MemberLevel gets no mark; anyone below
				// it gets the free-trial mark.
				var level = ActivateManager_Member.Get.Info.Level;
				var neededLevel = AppInfo.MemberLevel;

				if (level >= neededLevel)
				{
					// Paid member.
					return null;
				}

				return Properties.Resources.MarkFreeTrial;
			}
		}

		//--------

		private RegistSettings settings = new RegistSettings();

		//--------

		public bool LoadSettings(IWin32Window owner)
		{
			if (!settings.LoadSettings(owner))
			{
				return false;
			}
			// registered is refreshed only after a successful load; a failed load keeps the
			// previous value.
			registered = CheckPassword(settings.password);
			return true;
		}

		//--------

		public string Password
		{
			get
			{
				return settings.password;
			}
		}

		public bool SetPassword(string password, IWin32Window owner)
		{
			// An invalid password leaves both the flag and the saved settings untouched.
			if (!CheckPassword(password))
			{
				return false;
			}

			registered = true;
			settings.password = password;
			settings.SaveSettings(owner);
			return true;
		}

		//--------

		public static bool CheckPassword(string password)
		{
			var RSA = new RSACryptoServiceProvider();
			RSA.FromXmlString(AppInfo.PublicKey);
			var bytHash = Convert.FromBase64String(AppInfo.Hash);
			byte[] bytPass;
			try
			{
				// Input that is not Base64 returns false instead of throwing.
				bytPass = Convert.FromBase64String(password);
			}
			catch
			{
				return false;
			}
			// The signed hash is fixed in AppInfo.Hash, so every valid password is a signature of
			// that same hash.
			return RSA.VerifyHash(bytHash, CryptoConfig.MapNameToOID("SHA1"), bytPass);
		}

		//--------

		public static void CreatePairAndPassword(string msg)
		{
			var RSA = new RSACryptoServiceProvider();
			var pubKey = RSA.ToXmlString(false);
			var priKey = RSA.ToXmlString(true);
			string hash;
			var pass = CreatePassword(msg, priKey, out hash);

			Log.Puts("// パスワード //");
			Log.Puts(pass);

			Log.Puts("");
			Log.Puts("// ハッシュ //");
			Log.Puts(hash);

			Log.Puts("");
			Log.Puts("// 公開鍵 //");
			Log.Puts(pubKey);

			Log.Puts("");
			Log.Puts("// 秘密鍵 //");
			Log.Puts(priKey);

			Log.Puts("");
			Log.Puts("// ハッシュ元の文字列 //");
			Log.Puts(msg);

			Log.Puts("");
			Log.Puts("// プログラムに埋め込む //");
			Log.Puts("AppInfo.PublicKey = @\"" + pubKey + "\";");
			Log.Puts("AppInfo.Hash = @\"" + hash + "\";");
		}

		public static string CreatePassword(string msg, string privateKey, out string hash)
		{
			var RSA = new RSACryptoServiceProvider();
			RSA.FromXmlString(privateKey);

			// Hashes the UTF-8 bytes of msg with SHA-1. The Base64 hash goes out through hash, and
			// the Base64 signature is the password.
			var bytSrc = Encoding.UTF8.GetBytes(msg);

			var sha1 = new SHA1Managed();
			var bytSha = sha1.ComputeHash(bytSrc);
			
			hash = Convert.ToBase64String(bytSha);

			var bytPass = RSA.SignHash(bytSha, "SHA1");

			var pass = Convert.ToBase64String(bytPass);

			return pass;
		}
	}
}
