/*
 * Keeps a member level that is read from Member.config in AppInfo.DataPath and tied to this
 * machine by an RSA signature over the text that MemberSettings.SignedData builds.
 * LoadAndReactivate on the shared singleton first resets the level to 0. It then loads the
 * settings, loads AppInfo.PublicKey, hashes the machine and runs the signature check, and adopts
 * the stored level only when all of that finishes without an exception.
 * RegistOrSatisfyAppLevelOrPeriod then grants access through product registration, a high enough
 * level, or an unexpired trial.
 */
using System;
using System.Security.Cryptography;
using System.Windows.Forms;

namespace BELLERO
{
	////////////////////////////////////////////////////////////////

	/// <summary>
	/// 会員の認証情報。
	/// </summary>
	public class MemberInfo
	{
		/// <summary>
		/// 会員レベル。0 は会員でない。
		/// </summary>
		public int Level = 0;
	}

	////////////////////////////////////////////////////////////////

	/// <summary>
	/// 保存された会員認証。Regist.config と同じフォルダーに置く。
	/// </summary>
	public class MemberSettings : BaseSettings
	{
		public int level;

		/// <summary>
		/// "level:マシンハッシュ" への署名 (Base64)。
		/// </summary>
		public string sign;

		/// <summary>
		/// Copies both saved fields; the BaseSettings override below routes here.
		/// </summary>
		public void SetValues(MemberSettings x)
		{
			level = x.level;
			sign = x.sign;
		}

		public override string _Filename
		{
			get
			{
				return "Member.config";
			}
		}

		public override string _Folder
		{
			get
			{
				return AppInfo.DataPath;
			}
		}

		public override void SetValues(BaseSettings x)
		{
			// Throws InvalidCastException when x is not a MemberSettings.
			SetValues((MemberSettings)x);
		}

		/// <summary>
		/// 署名の対象。会員レベルとこのマシンのハッシュ。
		/// </summary>
		public static string SignedData(int level, string machineHash)
		{
			// For example, level 3 with machine hash "abc" gives "3:abc", so the same signature
			// fails for another level or machine.
			return level + ":" + machineHash;
		}
	}

	////////////////////////////////////////////////////////////////

	/// <summary>
	/// 会員認証の管理。認証サーバーには接続せず、保存された認証の署名だけを検証する。
	/// </summary>
	public class ActivateManager_Member
	{
		////////////////

		public static ActivateManager_Member singleton = new ActivateManager_Member();

		public static ActivateManager_Member Get { get { return singleton; } }

		////////////////

		private MemberInfo info = new MemberInfo();

		public MemberInfo Info { get { return info; } }

		//--------

		/// <summary>
		/// 製品登録済み、会員レベルが必要以上、または試用期間内なら true。
		/// </summary>
		public bool RegistOrSatisfyAppLevelOrPeriod
		{
			get
			{
				// Checked in order: registration, then member level, then trial period; the first
				// true wins.
				if (RegistManager.Get.Registered)
				{
					return true;
				}
				if (info.Level >= AppInfo.MemberLevel)
				{
					return true;
				}
				return !PeriodManager.Get.IsElapsed;
			}
		}

		//--------

		/// <summary>
		/// 保存された会員認証を読み込み、署名が AppInfo.PublicKey とこのマシンのハッシュで
		/// 検証できたときだけ、そのレベルを採用する。
		/// </summary>
		public bool LoadAndReactivate(IWin32Window owner)
		{
			// Reset before anything else, so every early return and every exception leaves the
			// level at 0.
			info.Level = 0;
			var settings = new MemberSettings();
			try
			{
				if (!BaseSettings.LoadSettings(settings))
				{
					return false;
				}
				// Any exception from key parsing, machine hashing or verification is caught below.
				var key = new RSACryptoServiceProvider();
				key.FromXmlString(AppInfo.PublicKey);
				var machineHash = new CalcMachineHash().CalcHash64();
				HashUtil.VerifyData_Utf8_64(key,
					MemberSettings.SignedData(settings.level, machineHash), settings.sign);
			}
			catch (Exception e)
			{
				// 再認証できなければ会員レベルは無いまま。
				Log.Puts(e);
				return false;
			}
			// Reached only when the whole try block completed without throwing.
			info.Level = settings.level;
			return true;
		}
	}
}
