/*
 * Tracks a trial period. Init must run first: it gathers candidate start times from the data
 * folder's creation time, an encoded value in the settings and an eight-byte file in the temp
 * folder, and keeps the earliest. It then writes the start and current times back to the settings
 * as masked hex strings with MD5 digests. A malformed or mismatched value, or a clock set back by
 * an hour or more, sets crack. IsElapsed, ElapsedMinutes and CalcRemainText then compare the
 * minutes between start and Init against AppInfo.TestDays.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace BELLERO
{
	////////////////////////////////////////////////////////////////

	internal class PeriodManager
	{
		////////////////

		public static PeriodManager singleton = new PeriodManager();

		////////////////

		protected bool init = false;

		protected bool crack = false;

		protected DateTime initTime;

		//--------

		public static PeriodManager Get { get { return singleton; } }

		public bool IsCrack { get { return crack; } }

		public bool IsElapsed
		{
			get
			{
				if (crack)
				{
					return true;
				}

				// Converts TestDays to minutes; crack makes the period count as over regardless of
				// time.
				var ar = AppInfo.TestDays * 24.0 * 60.0;
				var el = ElapsedMinutes;

				return el > ar;
			}
		}

		public double ElapsedMinutes
		{
			get
			{
				// Measured up to initTime, the moment Init ran, not the current time, so the value
				// does not grow during a session. A start at or after initTime gives 0, as does
				// any call before Init.
				var start = startTime;
				if (start >= initTime)
				{
					return 0;
				}

				return (initTime - start).TotalMinutes;
			}
		}

		protected DateTime startTime = DateTime.MinValue;

		//--------

		public string CalcRemainText()
		{
			var ar = AppInfo.TestDays * 24.0 * 60.0;
			var el = ElapsedMinutes;
			if (el > ar)
			{
				// Already elapsed.
				return null;
			}

			// Example: 3065 minutes left gives rd = 2, rs = 185, rh = 3 and rm = 5. Days and hours
			// are left out when zero, but minutes always appear.
			var r = (int)(ar - el);

			var rd = r / (24 * 60);
			var rs = r - rd * 60 * 24;
			var rh = rs / 60;
			var rm = rs % 60;

			var sb = new StringBuilder();
			if (rd > 0)
			{
				sb.Append(rd);
				sb.Append(Properties.Resources.StringRemainDays);
			}
			if (rh > 0)
			{
				sb.Append(rh);
				sb.Append(Properties.Resources.StringRemainHours);
			}
			sb.Append(rm);
			sb.Append(Properties.Resources.StringRemainMinutes);
			return sb.ToString();
		}

		//--------

		public void Init(IPeriodSetting setting)
		{
			init = true;
			initTime = DateTime.UtcNow;

			var dir = FromDirectory(AppInfo.DataPath);
			var temp = LoadFromTemp();

			// Decodes both settings pairs before the start is chosen; either failing its checks
			// sets crack through the ref parameter.
			var st = FromSetting(ref crack, setting.M0, setting.M1);
			var et = FromSetting(ref crack, setting.M2, setting.M3);

			// et is the time stored at the previous run. A current time at least 60 minutes
			// earlier than it means the clock went back.
			if (initTime < et)
			{
				// Time or month decreased.

				if ((et - initTime).TotalMinutes >= 60)
				{
					crack = true;
				}
			}

			// Starting at MaxValue and taking the minimum of every source that produced a value
			// selects the earliest start. MinValue marks a source that was missing or rejected.
			startTime = DateTime.MaxValue;
			if (dir != DateTime.MinValue)
			{
				startTime = DateTimeUtil.Min(startTime, dir);
			}
			if (st != DateTime.MinValue)
			{
				startTime = DateTimeUtil.Min(startTime, st);
			}
			if (temp != DateTime.MinValue)
			{
				startTime = DateTimeUtil.Min(startTime, temp);
			}

			if (startTime == DateTime.MaxValue)
			{
				// Corrupted.
				startTime = DateTime.UtcNow;	// Current.
			}

			// Rewriting both pairs on every Init refreshes the stored end time, so the next run
			// can detect a clock set back.
			SetSettingStart(setting);
			SetSettingEnd(setting);

			// The temp file is only rewritten when its stored value differs from the chosen start.
			if (startTime != temp)
			{
				SaveToTemp(startTime);
			}
		}

		//--------

		public void SetSettingStart(IPeriodSetting setting)
		{
			string hash;
			var dateEnc = EncodeSetting(out hash, startTime);

			setting.M0 = dateEnc;
			setting.M1 = hash;
		}

		public void SetSettingEnd(IPeriodSetting setting)
		{
			string hash;
			var dateEnc = EncodeSetting(out hash, DateTime.UtcNow);

			setting.M2 = dateEnc;
			setting.M3 = hash;
		}

		//--------

		private static void EncodeDecode(byte[] bytes)
		{
			// XORs fixed positions in place, so applying it twice restores the input and one
			// method serves for both directions; bytes must be at least 8 long.
			bytes[0] ^= 56;
			bytes[1] ^= 73;
			bytes[3] ^= 242;
			bytes[7] ^= 17;
		}

		private static string EncodeSetting(out string hash, DateTime dt)
		{
			// The digest covers the unmasked ToBinary bytes. The masked bytes are then written in
			// BitConverter's hyphen-separated hex form.
			var src = BitConverter.GetBytes(dt.ToBinary());

			var md5 = MD5.Create();
			var h = md5.ComputeHash(src);
			hash = Convert.ToBase64String(h);

			EncodeDecode(src);

			var dateEnc = BitConverter.ToString(src, 0);

			return dateEnc;
		}

		private static DateTime FromSetting(ref bool crack, string dateEnc, string hash)
		{
			// An empty value means nothing was stored yet and is not treated as tampering.
			// Otherwise the text is parsed into 8 bytes, unmasked, and its MD5 digest is
			// recomputed and compared.
			if (string.IsNullOrEmpty(dateEnc))
			{
				return DateTime.MinValue;
			}

			byte[] dec;
			try
			{
				dec = BitUtil.FromString(dateEnc);
				if (dec.Length != 8)
				{
					// Rewritten.
					crack = true;
					return DateTime.MinValue;
				}
			}
			catch
			{
				// Rewritten.
				crack = true;
				return DateTime.MinValue;
			}

			EncodeDecode(dec);

			var md5 = MD5.Create();
			var h = md5.ComputeHash(dec);
			var h64 = Convert.ToBase64String(h);

			if (hash != h64)
			{
				// Tampered.
				crack = true;
				return DateTime.MinValue;
			}

			// OK.
			long bin = BitConverter.ToInt64(dec, 0);
			return DateTime.FromBinary(bin);
		}

		//--------

		private DateTime FromDirectory(string path)
		{
			try
			{
				var di = new DirectoryInfo(path);
				// Any failure, such as a missing folder, is reported as MinValue so it is skipped
				// as a start candidate.
				return di.CreationTimeUtc;
			}
			catch
			{
				return DateTime.MinValue;
			}
		}

		private static string CalcTempPath()
		{
			var dir = Path.GetTempPath();
			if (string.IsNullOrEmpty(dir))
			{
				return null;
			}

			// The file sits in the user temp folder under a name built from AppInfo.UniqueText.
			var filename = "_tmp_" + AppInfo.UniqueText;
			return PathUtil.Append(dir, filename);
		}

		private static void SaveToTemp(DateTime dt)
		{
			try
			{
				var path = CalcTempPath();
				if (path == null)
				{
					return;
				}

				var bytes = BitConverter.GetBytes(dt.ToBinary());
				File.WriteAllBytes(path, bytes);
			}
			catch
			{}
		}

		private static DateTime LoadFromTemp()
		{
			try
			{
				var path = CalcTempPath();
				if (path == null)
				{
					return DateTime.MinValue;
				}

				if (!File.Exists(path))
				{
					return DateTime.MinValue;
				}

				var fi = new FileInfo(path);
				// A file of any length other than 8 bytes is treated as missing rather than
				// flagged as crack.
				if (fi.Length != 8)
				{
					return DateTime.MinValue;
				}

				var bytes = File.ReadAllBytes(path);
				return DateTime.FromBinary(BitConverter.ToInt64(bytes, 0));
			}
			catch
			{
				return DateTime.MinValue;
			}
		}
		
		//--------

		[Conditional("PERIOD_LOG")]
		protected void PeriodPuts(string str)
		{
			// Calls to PeriodPuts are dropped at compile time unless PERIOD_LOG is defined.
			Log.Puts(str);
		}
	}
}
