using System;
using System.Windows.Forms;

namespace BELLERO
{
	/// <summary>
	/// Every method has an empty body, so logging calls have no effect.
	/// </summary>
	public class Log
	{
		public static void Open(string path)
		{
		}

		public static void OpenInApplicationData(string path)
		{
		}

		public static void Close()
		{
		}

		public static void Write(string str)
		{
		}

		public static void Puts(string str)
		{
		}

		public static void Puts(Exception e)
		{
		}
	}
}
