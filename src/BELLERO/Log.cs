/*
 * Keeps one static StreamWriter in append mode behind a lock, so calls from any thread write whole
 * strings in turn. Open replaces the current writer. If the file can't be opened, the failure is
 * swallowed and logging stays off.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace BELLERO
{
	/// <summary>
	/// Appends lines to one log file. Until Open is called, and after Close, logging calls have
	/// no effect.
	/// </summary>
	public class Log
	{
		private static StreamWriter writer;
		private static readonly object sync = new object();

		public static void Open(string path)
		{
			lock (sync)
			{
				Close();
				try
				{
					writer = new StreamWriter(path, true);
					// AutoFlush pushes each write to the file immediately, so lines already
					// written survive an abrupt exit.
					writer.AutoFlush = true;
				}
				catch
				{
					writer = null;
				}
			}
		}

		public static void OpenInApplicationData(string path)
		{
			Open(PathUtil.Append(AppInfo.DataPath, path));
		}

		public static void Close()
		{
			lock (sync)
			{
				if (writer != null)
				{
					writer.Close();
					writer = null;
				}
			}
		}

		public static void Write(string str)
		{
			lock (sync)
			{
				if (writer != null)
				{
					writer.Write(str);
				}
			}
		}

		public static void Puts(string str)
		{
			Write(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ") + str + Environment.NewLine);
		}

		public static void Puts(Exception e)
		{
			Puts(e.ToString());
		}
	}
}
