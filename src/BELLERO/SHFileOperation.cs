/*
 * Wraps the shell's file operation call and adds a shortcut-creating operation of its own.
 * SHFileOperator fills an SHFILEOPSTRUCT through its properties. On Execute it packs the source
 * and target path arrays into unmanaged double-null-terminated buffers, makes the call and frees
 * the buffers again. SHFileOperatorEx adds FO_EX.LINK, which bypasses the shell call: ShellLink
 * writes one numbered .lnk per source into a single target folder, and failures are gathered into
 * one exception or error dialog. SetPasteParamFromClipboard can fill From, To, FuncEx and Flags
 * from the clipboard before Execute runs.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using IComDataObject = System.Runtime.InteropServices.ComTypes.IDataObject;

namespace BELLERO
{
/// <summary>
/// Failure raised by the operators; it carries a title, a code and optionally the paths that
/// failed.
/// </summary>
public class SHFileOperationException : Exception
{
	/// <summary>
	/// The nonzero result of SHFileOperation, or 1 when SHFileOperatorEx reports failed links.
	/// </summary>
	public int ReturnValue;
    public List<string> ErrPathes;
    public string Title = "";

    public SHFileOperationException(string Title, int ReturnValue, List<string> ErrPathes)
    {
        this.Title = Title;
    	this.ReturnValue = ReturnValue;
        this.ErrPathes = ErrPathes;
    }

    public override string Message
    {
        get
        {
            StringBuilder strb = new StringBuilder();
            strb.Append(Title);
            // With no path list the message is the title alone.
            if (ErrPathes == null)
            {
                return strb.ToString();
            }
            // Title, a blank line, then at most ten paths, one per line; with 12 paths the last
            // two become a single "..." line.
            strb.Append("\n");
            int total = ErrPathes.Count;
            int LIMIT = 10;
            int n = Math.Min(LIMIT, total);
            for (int i = 0; i < n; i++)
            {
                strb.Append("\n");
                strb.Append(ErrPathes[i]);
            }
            if (n < total)
            {
                strb.Append("\n...");
            }
            return strb.ToString();
        }
    }
}

public class SHFileOperator : IWin32Window
{
	/// <summary>
	/// HRESULT passed to ThrowExceptionForHR when From or To is missing or has the wrong count.
	/// </summary>
	protected const int E_INVALIDARG = unchecked((int)0x80070057);
	/// <summary>
	/// Win32 error raised when a shortcut name is taken and renaming on collision is off.
	/// </summary>
	protected const int ERROR_ALREADY_EXISTS = 183;

	/// <summary>
	/// Passed by reference to SHFileOperation; the properties below read and write its fields
	/// directly, and pFrom/pTo are only non-zero during Execute.
	/// </summary>
	protected SHFILEOPSTRUCT info;

	protected string[] from;
	protected string[] to;

	public FOF Flags
	{
		get { return info.fFlags; }
		set { info.fFlags = value; }
	}

	public IntPtr Hwnd
	{
		get { return info.hwnd; }
		set { info.hwnd = value; }
	}

	/// <summary>
	/// IWin32Window member, so the operator can own the error dialog that SHFileOperatorEx.Execute
	/// shows.
	/// </summary>
	public IntPtr Handle
	{
		get { return Hwnd; }
	}

	public FO Func
	{
		get { return info.wFunc; }
		set { info.wFunc = value; }
	}

	public string[] From
	{
		get { return from; }
		set { from = value; }
	}

	public void SetFrom(string path)
	{
		from = new string[1];
		from[0] = path;
	}

	public void SetFrom(StringCollection pathes)
	{
		from = new string[pathes.Count];
		pathes.CopyTo(from, 0);
	}

	public string[] To
	{
		get { return to; }
		set { to = value; }
	}

	public void SetTo(string path)
	{
		to = new string[1];
		to[0] = path;
	}

	public bool AnyOperationsAborted
	{
		get { return info.fAnyOperationsAborted; }
		set { info.fAnyOperationsAborted = value; }
	}

	public IntPtr NameMappings
	{
		get { return info.hNameMappings; }
		set { info.hNameMappings = value; }
	}

	public string lpszProgressTitle
	{
		get { return info.lpszProgressTitle; }
		set { info.lpszProgressTitle = value; }
	}

	// CONSTRUCTOR

	public SHFileOperator()
	{
		// Defaults to a copy that renames on collision and can be undone, with no owner window.
		info = new SHFILEOPSTRUCT();

		info.hwnd = IntPtr.Zero;
		info.wFunc = FO.COPY;
		info.pFrom = IntPtr.Zero;
		info.fFlags = FOF.RENAMEONCOLLISION | FOF.ALLOWUNDO;
		info.pTo = IntPtr.Zero;
		info.fAnyOperationsAborted = false;
		info.hNameMappings = IntPtr.Zero;
		info.lpszProgressTitle = "";
	}

	protected string ErrTitle
	{
		get
		{
            // Unknown function values fall back to the move message.
            switch (Func)
            {
			case FO.MOVE:
                return Properties.Resources.StringErrSHMove;
			case FO.COPY:
                return Properties.Resources.StringErrSHCopy;
			case FO.DELETE:
                return Properties.Resources.StringErrSHDelete;
			case FO.RENAME:
                return Properties.Resources.StringErrSHRename;
			default:
                return Properties.Resources.StringErrSHMove;
			}
		}
	}

	/// <summary>
	/// Joins the paths with '\0' and appends one more; StringToHGlobalUni adds its own terminator.
	/// For {"a","b"} the buffer is a\0b\0\0, the double-null list the shell expects. The caller
	/// must release it with FreeHGlobal; null or empty input gives IntPtr.Zero, so a delete can run
	/// with no target.
	/// </summary>
	protected IntPtr NullTerminatedString(string[] pathes)
	{
		if (pathes == null || pathes.Length == 0)
		{
			return IntPtr.Zero;
		}
		StringBuilder strb = new StringBuilder();
		for (int i = 0; i < pathes.Length; i++)
		{
			if (i > 0)
			{
				strb.Append('\0');
			}
			strb.Append(pathes[i]);
		}
		return Marshal.StringToHGlobalUni(strb.ToString() + "\0");
	}

	public void Execute()
	{
		if (from == null || from.Length < 1)
		{
			Marshal.ThrowExceptionForHR(E_INVALIDARG);
		}
		// Only delete may run without a target.
		if (Func != FO.DELETE)
		{
			if (to == null || to.Length < 1)
			{
				Marshal.ThrowExceptionForHR(E_INVALIDARG);
			}
		}

		try
		{
			info.pFrom = NullTerminatedString(from);
			info.pTo = NullTerminatedString(to);

			int ret = ShellApi.SHFileOperation(ref info);
			// A nonzero result is raised only when NOERRORUI is set; otherwise Execute returns
			// normally.
			if (ret != 0 && (Flags & FOF.NOERRORUI) != 0)
			{
				throw new SHFileOperationException(ErrTitle, ret, null);
			}
		}
		finally
		{
			// Both buffers are freed and reset even when the call throws, so the struct never
			// keeps a pointer to freed memory between calls.
			if (info.pTo != IntPtr.Zero)
			{
				Marshal.FreeHGlobal(info.pTo);
				info.pTo = IntPtr.Zero;
			}
			if (info.pFrom != IntPtr.Zero)
			{
				Marshal.FreeHGlobal(info.pFrom);
				info.pFrom = IntPtr.Zero;
			}
		}
	}
}

public class SHFileOperatorEx : SHFileOperator
{
	/// <summary>
	/// Mirrors base Func, except that for LINK the base function is COPY.
	/// </summary>
	protected FO_EX funcEx;

	protected List<string> outputPathes = null;

	public FO_EX FuncEx
	{
		get { return funcEx; }
		set
		{
			funcEx = value;
			// LINK has no FO counterpart. Every other value is cast number for number to FO.
			if (value == FO_EX.LINK)
			{
				base.Func = FO.COPY;
			}
			else
			{
				base.Func = (FO)value;
			}
		}
	}

	/// <summary>
	/// Hides the base property so that setting Func through this type also resets funcEx. A
	/// base-typed reference still reaches the base setter and leaves funcEx unchanged.
	/// </summary>
	public new FO Func
	{
		get { return info.wFunc; }
		set
		{
			info.wFunc = value;
			funcEx = (FO_EX)value;
		}
	}

	/// <summary>
	/// Paths of the shortcuts recorded by the last link Execute; null until one has run.
	/// </summary>
	public List<string> OutputPathes
	{
		get { return this.outputPathes; }
	}

	/// <summary>
	/// Returns false and leaves all fields unchanged when the drop effect or the clipboard file
	/// list rules the paste out. A forced link needs Copy in the effect. Otherwise Copy wins over
	/// Link and Link over Move, so Move|Link gives a link. A move drops RENAMEONCOLLISION.
	/// </summary>
	public bool SetPasteParamFromClipboard(bool link, string pathTo)
	{
		DragDropEffects effects = ClipboardUtil.GetPreferredDropEffect();
		if (link)
		{
			if ((effects & DragDropEffects.Copy) == 0)
			{
				return false;
			}
		}
		else
		{
			if ((effects & (DragDropEffects.Copy
				| DragDropEffects.Move
				| DragDropEffects.Link)) == 0)
			{
				return false;
			}
		}

		if (!Clipboard.ContainsFileDropList())
		{
			return false;
		}
		StringCollection pathes = Clipboard.GetFileDropList();
		if (pathes.Count == 0)
		{
			return false;
		}

		SetFrom(pathes);
		SetTo(pathTo);

		if (link)
		{
			FuncEx = FO_EX.LINK;
			Flags = FOF.RENAMEONCOLLISION | FOF.ALLOWUNDO;
		}
		else if ((effects & DragDropEffects.Copy) != 0)
		{
			FuncEx = FO_EX.COPY;
			Flags = FOF.RENAMEONCOLLISION | FOF.ALLOWUNDO;
		}
		else if ((effects & DragDropEffects.Link) != 0)
		{
			FuncEx = FO_EX.LINK;
			Flags = FOF.RENAMEONCOLLISION | FOF.ALLOWUNDO;
		}
		else if ((effects & DragDropEffects.Move) != 0)
		{
			FuncEx = FO_EX.MOVE;
			Flags = FOF.ALLOWUNDO;
		}
		else
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// Only LINK is handled here; other functions go to the shell call.
	/// </summary>
	public new void Execute()
	{
		if (funcEx != FO_EX.LINK)
		{
			base.Execute();
			return;
		}

		if (from == null || to == null)
		{
			Marshal.ThrowExceptionForHR(E_INVALIDARG);
		}
		// A link needs at least one source and exactly one target folder.
		if (from.Length < 1 || to.Length != 1)
		{
			Marshal.ThrowExceptionForHR(E_INVALIDARG);
		}

		List<string> errPathes = new List<string>();
		// Matches a trailing " (digits)", such as " (3)" in "Doc (3)".
		Regex numberSuffix = new Regex(@" \(\d*\)$", RegexOptions.Compiled);

		this.outputPathes = new List<string>();

		// Each source is tried on its own, so one failure does not stop the rest.
		foreach (string path in from)
		{
			try
			{
				CreateLink(path, numberSuffix);
			}
			catch
			{
				errPathes.Add(path);
			}
		}

		if (errPathes.Count > 0)
		{
			SHFileOperationException e = new SHFileOperationException(Properties.Resources.StringErrSHLink, 1, errPathes);
			// Without NOERRORUI the failures go to a dialog owned by Hwnd; with it they are
			// thrown.
			if ((Flags & FOF.NOERRORUI) == 0)
			{
				new FormError().ShowDialog(this, "", e);
			}
			else
			{
				throw e;
			}
		}
	}

	/// <summary>
	/// The base name is chosen from the source. With no extension the name is used as is. A .lnk
	/// source loses a " (n)" suffix and numbering starts at 2, so "Doc (3).lnk" first tries "Doc
	/// (2).lnk". Any other source keeps its extension, so "a.txt" becomes "a.txt.lnk".
	/// </summary>
	protected void CreateLink(string path, Regex regex)
	{
		using (ShellLink lnk = ShellLink.CreateInstance())
		{
			lnk.TargetPath = path;
			Filename fileName;
			PathUtil.FolderPath(path, out fileName);

			int n = 1;
			string name;
			if (string.IsNullOrEmpty(fileName.Ext))
			{
				name = fileName.Name;
			}
			else if (string.Compare(fileName.Ext, ".lnk", true) == 0)
			{
				Match match = regex.Match(fileName.Name);
				if (match.Success)
				{
					n = 2;
					name = fileName.Name.Substring(0, match.Index);
				}
				else
				{
					name = fileName.Name;
				}
			}
			else
			{
				name = fileName.Name + fileName.Ext;
			}
			string root = to[0];
			name = PathUtil.Append(root, name);

			// n = 1 writes no number; after that " (2)", " (3)" and so on are tried until a free
			// name appears, unless RENAMEONCOLLISION is off.
			while (true)
			{
				StringBuilder strb = new StringBuilder();
				strb.Append(name);
				if (n != 1)
				{
					strb.Append(" (" + n + ")");
				}
				strb.Append(".lnk");
				if (File.Exists(strb.ToString()))
				{
					if ((Flags & FOF.RENAMEONCOLLISION) != 0)
					{
						n++;
						continue;
					}
					else
					{
						WinError.ThrowWin32Exception(ERROR_ALREADY_EXISTS);
					}
				}
				// The path is added before Save, so a save that throws still leaves it in
				// OutputPathes.
				this.outputPathes.Add(strb.ToString());
				lnk.Save(strb.ToString());
				return;
			}
		}
	}
}

}
