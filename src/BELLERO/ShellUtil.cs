/*
 * Static helpers that start programs and the shell's open action, open Explorer at a path, preset
 * an open-file dialog and create directories, including a new random temporary folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace BELLERO
{
public class ShellUtil
{
	public static void Open(Control parent, string path)
	{
		StartShell(path);
	}

	/// <summary>
	/// Opens a file or URL with the shell's open verb. Mono on Linux does not hand a document to
	/// the desktop's opener itself, so there it goes to xdg-open.
	/// </summary>
	static void StartShell(string path)
	{
		if (Environment.OSVersion.Platform == PlatformID.Unix)
			Process.Start("xdg-open", "\"" + path + "\"");
		else
			Process.Start(path);
	}

	public static void Exec(string program, string args)
	{
		Process.Start(program, args);
	}

	/// <summary>
	/// The path is quoted so that spaces keep it a single argument.
	/// </summary>
	public static void ExecWithPath(string program, string path)
	{
		System.Text.StringBuilder args = new System.Text.StringBuilder();
		args.Append("\"");
		args.Append(path);
		args.Append("\"");
		Exec(program, args.ToString());
	}

	/// <summary>
	/// /n,/select opens a new Explorer window with the item selected.
	/// </summary>
	public static void SelectByExplorer(string path)
	{
		System.Text.StringBuilder args = new System.Text.StringBuilder();
		args.Append("/n,/select,\"");
		args.Append(path);
		args.Append("\"");
		System.Diagnostics.Process.Start("EXPLORER.EXE", args.ToString());
	}

	public static void OpenByExplorer(string path)
	{
		System.Text.StringBuilder args = new System.Text.StringBuilder();
		args.Append("\"");
		args.Append(path);
		args.Append("\"");
		System.Diagnostics.Process.Start("EXPLORER.EXE", args.ToString());
	}

	/// <summary>
	/// Shows a wait cursor while launching; a failure is shown in an error dialog instead of being
	/// thrown.
	/// </summary>
	public static void OpenUrl(Control parent, string url)
	{
		using (WaitCursor wait = new WaitCursor(parent))
		{
			try
			{
				StartShell(url);
			}
			catch (Exception e)
			{
				new FormError().ShowDialog(parent, null, e);
			}
		}
	}

	/// <summary>
	/// The label's own text is used as the URL.
	/// </summary>
	public static void OpenUrl(Control parent, LinkLabel label)
	{
		OpenUrl(parent, label, label.Text);
	}

	public static void OpenUrl(Control parent, LinkLabel label, string url)
	{
		using (WaitCursor wait = new WaitCursor(parent))
		{
			// The link is marked visited before the launch, so it stays marked even when the
			// launch fails.
			label.LinkVisited = true;
			try
			{
				StartShell(url);
			}
			catch (Exception e)
			{
				new FormError().ShowDialog(parent, null, e);
			}
		}
	}

	/// <summary>
	/// An existing file is split into folder and name; any other path is taken as the folder.
	/// </summary>
	public static void SetPath(OpenFileDialog dlg, string path)
	{
		if (File.Exists(path))
		{
			string name;
			dlg.InitialDirectory = PathUtil.FolderPath(path, out name);
			dlg.FileName = name;
		}
		else
		{
			dlg.InitialDirectory = path;
		}
	}

	// ディレクトリ準備

	public static void PrepareDirectory(string path)
	{
		if (!Directory.Exists(path))
		{
			Directory.CreateDirectory(path);
		}
	}

	/// <summary>
	/// Draws random names until neither a file nor a folder has that name, then creates the folder
	/// and returns its path.
	/// </summary>
	public static string GetTempFolderPath()
	{
		string root = System.IO.Path.GetTempPath();
		string tmp;
		do
		{
			tmp = PathUtil.Append(root, Path.GetRandomFileName());
		}
		while (File.Exists(tmp) || Directory.Exists(tmp));
		Directory.CreateDirectory(tmp);
		return tmp;
	}
}

}
