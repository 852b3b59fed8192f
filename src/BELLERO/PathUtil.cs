/*
 * Offers a static front end to one shared PathTraitsWindows instance. Every path method forwards
 * its arguments to ts unchanged, so callers get backslash, case-insensitive behaviour without
 * holding an instance. TraitsUriOrWindows and TraitsFromPath instead return a traits object,
 * either UriUtil.Traits or the shared Windows one, for code that handles both kinds of path.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace BELLERO
{
	////////////////////////////////////////////////////////////////

	public class PathUtil
	{
		////////////////

		public static PathTraits TraitsUriOrWindows(bool uri)
		{
			// Lets a caller pick URI or Windows path rules from a flag rather than from the path
			// text.
			if (uri)
			{
				return UriUtil.Traits;
			}
			return Traits;
		}

		public static PathTraits TraitsFromPath(string path)
		{
			// Any forward slash anywhere selects the URI traits, so a mixed path such as "C:\a/b"
			// is treated as a URI; path must not be null.
			if (path.IndexOf('/') >= 0)
			{
				return UriUtil.Traits;
			}
			return Traits;
		}

		////////////////

		private static PathTraitsWindows ts = new PathTraitsWindows();

		/// <summary>
		/// Returns the same instance the static forwarders use.
		/// </summary>
		public static PathTraitsWindows Traits { get { return ts; } }

		////////////////

		public static bool StartsWith(string longer, string shorter)
		{
			return ts.StartsWith(longer, shorter);
		}

		public static bool EndsWith(string longer, string shorter)
		{
			return ts.EndsWith(longer, shorter);
		}

		/// <summary>
		/// A call with two string arguments binds to this overload rather than object.Equals, so it
		/// compares as a path and ignores case.
		/// </summary>
		public static bool Equals(string x, string y)
		{
			return ts.Equals(x, y);
		}

		/// <summary>
		/// Also accepts a trailing backslash difference, so "C:\a" equals "C:\A\".
		/// </summary>
		public static bool EqualPath(string x, string y)
		{
			return ts.EqualPath(x, y);
		}

		public static bool IsRoot(string path)
		{
			return ts.IsRoot(path);
		}

		public static bool IsDriveRoot(string path)
		{
			return ts.IsDriveRoot(path);
		}

		public static bool IsNetworkRoot(string path)
		{
			return ts.IsNetworkRoot(path);
		}

		public static bool IsDriveRootNoSlash(string path)
		{
			return ts.IsDriveRootNoSlash(path);
		}

		public static bool IsAncestor(string parent, string child)
		{
			return ts.IsAncestor(parent, child);
		}

		public static bool IsLastSlash(string path)
		{
			return ts.IsLastSlash(path);
		}

		/// <summary>
		/// The ref overload rewrites the caller's variable in place and reports whether a backslash
		/// was removed.
		/// </summary>
		public static bool CutLastSlash(ref string path)
		{
			return ts.CutLastSlash(ref path);
		}

		public static string CutLastSlash(string path)
		{
			return ts.CutLastSlash(path);
		}

		public static bool CutLastSlash(out string dst, string src)
		{
			return ts.CutLastSlash(out dst, src);
		}

		public static string AddLastSlash(string path)
		{
			return ts.AddLastSlash(path);
		}

		public static void AddLastSlash(ref string path)
		{
			ts.AddLastSlash(ref path);
		}

		public static void AddLastSlash(StringBuilder sb)
		{
			ts.AddLastSlash(sb);
		}

		public static string Filename(string path)
		{
			return ts.Filename(path);
		}

		public static string FolderPath(string path)
		{
			return ts.FolderPath(path);
		}

		public static string FolderPath(string path, out string filename)
		{
			return ts.FolderPath(path, out filename);
		}

		public static string FolderPath(string path, out Filename filename)
		{
			return ts.FolderPath(path, out filename);
		}

		public static string FolderPath(string path, Filename filename)
		{
			return ts.FolderPath(path, filename);
		}

		/// <summary>
		/// This overload and the two that follow probe the file system, so their results depend on
		/// what exists at the moment of the call.
		/// </summary>
		public static string ExistFolderPath(string path)
		{
			return ts.ExistFolderPath(path);
		}

		public static string ExistFileOrFolderPath(string path, out bool isFolder)
		{
			return ts.ExistFileOrFolderPath(path, out isFolder);
		}

		public static string GetExistAncestor(string path, List<string> entries)
		{
			return ts.GetExistAncestor(path, entries);
		}

		public static string GetExistAncestor(string path, List<string> entries, out bool lastSlash)
		{
			return ts.GetExistAncestor(path, entries, out lastSlash);
		}

		/// <summary>
		/// Returns the nearest existing ancestor and puts the missing tail, joined with
		/// backslashes, in remain; remain is "" when the path already exists.
		/// </summary>
		public static string GetExistAncestor(string path, out string remain)
		{
			return ts.GetExistAncestor(path, out remain);
		}

		public static string Append(string x, string y)
		{
			return ts.Append(x, y);
		}

		public static void Append(ref string x, string y)
		{
			ts.Append(ref x, y);
		}

		public static void Append(StringBuilder sb, string str)
		{
			ts.Append(sb, str);
		}

		public static string Car(out string cdr, string path)
		{
			return ts.Car(out cdr, path);
		}

		/// <summary>
		/// Case-insensitive, so "C:\A\b" relative to "c:\a" gives "b".
		/// </summary>
		public static string Relative(string path, string root)
		{
			return ts.Relative(path, root);
		}

		public static string Resolve(string path, string root)
		{
			return ts.Resolve(path, root);
		}

		public static string NormalizedFolderPath(string path)
		{
			return ts.NormalizedFolderPath(path);
		}

		public static string NormalizedPath(string path)
		{
			return ts.NormalizedPath(path);
		}
	}
}
