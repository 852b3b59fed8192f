/*
 * Provides path string operations set by a separator character and a case rule, so the same code
 * serves backslash paths compared case-insensitively and slash paths compared case-sensitively.
 * Most helpers are built from CutLastSlash, AddLastSlash and FolderPath. ExistFolderPath,
 * ExistFileOrFolderPath and GetExistAncestor walk up a path by repeated FolderPath calls, probing
 * the file system until an existing entry or an empty string is reached. The methods work on
 * strings only and normalise nothing beyond trailing separators and bare drive letters.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace BELLERO
{
	////////////////////////////////////////////////////////////////

	public class PathTraits
	{
		////////////////
		// Separator. \ or /.

		protected char slash = '\\';

		////////////////
		// If true, ignore case.

		protected bool ignoreCase = true;

		////////////////

		public PathTraits(char slash, bool ignoreCase)
		{
			this.slash = slash;
			this.ignoreCase = ignoreCase;
		}

		////////////////

		public StringComparison SC
		{
			// Invariant culture keeps StartsWith and EndsWith independent of the thread's culture;
			// only case sensitivity varies.
			get
			{
				if (ignoreCase)
				{
					return StringComparison.InvariantCultureIgnoreCase;
				}
				return StringComparison.InvariantCulture;
			}
		}

		// longer.StartsWith(shorter).

		public bool StartsWith(string longer, string shorter)
		{
			return longer.StartsWith(shorter, SC);
		}

		// longer.EndsWith(shorter).

		public bool EndsWith(string longer, string shorter)
		{
			return longer.EndsWith(shorter, SC);
		}

		////////////////

		// x == y.

		public bool Equals(string x, string y)
		{
			// Unlike StartsWith and EndsWith, string.Compare with a bool uses the current culture;
			// only case sensitivity follows ignoreCase.
			return string.Compare(x, y, ignoreCase) == 0;
		}

		// x == y or (x == "dir" and y == "dir/").

		public bool EqualPath(string x, string y)
		{
			// Equal lengths fall back to plain equality; otherwise the longer string must be
			// exactly one character longer, end in the separator and start with the shorter.
			// Example with backslash: "C:\a" and "C:\a\" have lengths 4 and 5, long_[4] is the
			// separator, so the result is true. "C:\a" and "C:\ab" fail because long_[4] is 'b'.
			int nx = x.Length;
			int ny = y.Length;
			if (nx == ny)
			{
				return Equals(x, y);
			}

			string long_, short_;
			int nlong, nshort;

			if (ny > nx)
			{
				long_ = y;
				nlong = ny;
				short_ = x;
				nshort = nx;
			}
			else
			{
				long_ = x;
				nlong = nx;
				short_ = y;
				nshort = ny;
			}

			// The length test runs first, so long_[nshort] is only read when it is the last
			// character.
			return
				nlong == nshort + 1 &&
				long_[nshort] == slash &&
				StartsWith(long_, short_);
		}

		////////////////

		// @"A:\". (Drive root)
		// @"\\host_name\". (Network root)
		// @"\\host_name\folder_name\". (Network folder)
		// @"\". (Unrooted)
		// @"/". (Unrooted)
		// etc.

		public bool IsRoot(string path)
		{
			int n = path.Length;
			// Any string of two characters or fewer counts as a root, including empty, "A:" and a
			// lone separator.
			if (n <= 2)
			{
				return true;
			}

			int m = 0;
			// With a double-separator prefix, the path is a root when at most one separator
			// follows the host segment and that separator is the last character. "\\h\f\" gives 3,
			// then 5 = n-1, so it is a root. "\\h\f\g" gives 5 while n-1 is 6, so it is not.
			// "\\host" has no further separator and is a root.
			if (path[0] == slash && path[1] == slash)
			{
				m = path.IndexOf(slash, 2);
				// The folder name after the host is part of a network root as well.
				if (m >= 0)
				{
					m = path.IndexOf(slash, m + 1);
				}
				return m == n - 1 || m < 0;
			}

			// Otherwise only the first separator matters: "A:\" is a root, "A:\x" is not, and a
			// bare name such as "abc" with no separator also counts as a root.
			m = path.IndexOf(slash);
			return m == n - 1 || m < 0;
		}

		////////////////

		// @"A:\". (Drive root)
		// etc.

		public bool IsDriveRoot(string path)
		{
			// Exactly three characters with a colon second and the separator third; the first
			// character is not inspected.
			if (path.Length != 3)
			{
				return false;
			}
			return path[1] == ':' && path[2] == slash;
		}

		////////////////

		// @"\\host_name\" (Network root)
		// @"\\host_name\folder_name" (Network folder)
		// etc.

		public bool IsNetworkRoot(string path)
		{
			// Requires two leading separators and a host of at least two characters. a <= 3
			// rejects "\\\", "\\h\" and a host with no following separator, so "\\host" is false
			// here although IsRoot accepts it. Example: "\\ab\c" gives a = 4 and b = -1, so the
			// result is true.
			int n = path.Length;
			if (n < 5)
			{
				return false;
			}

			if (path[0] != slash || path[1] != slash)
			{
				return false;
			}

			int a = path.IndexOf(slash, 2);
			if (a <= 3)
			{
				return false;
			}

			int b = path.IndexOf(slash, a + 1);
			return b < 0 || b == n - 1;
		}

		////////////////

		// @"A:".

		public bool IsDriveRootNoSlash(string path)
		{
			if (path == null)
			{
				return false;
			}

			int n = path.Length;
			if (n == 0)
			{
				return false;
			}
			// Only the final character is checked, so any non-empty string ending in a colon
			// returns true.
			return path[n - 1] == ':';
		}

		////////////////
		// Ideal : child.StartsWith(parent + slash)
		//   Descendant.

		public bool IsAncestor(string parent, string child)
		{
			// Null or empty on either side gives false.
			if (string.IsNullOrEmpty(parent))
			{
				return false;
			}

			if (string.IsNullOrEmpty(child))
			{
				return false;
			}

			// Removes the parent's trailing separator so "C:\a\" and "C:\a" behave alike; parent
			// is a local copy, so the caller's string is not changed.
			CutLastSlash(ref parent);

			if (!StartsWith(child, parent))
			{
				return false;
			}

			// Equal length after the prefix match means the same path, which counts as an ancestor
			// here.
			if (child.Length == parent.Length)
			{
				return true;
			}

			// Requiring the separator right after the prefix stops "C:\ab" from counting as inside
			// "C:\a".
			return child[parent.Length] == slash;
		}
		
		////////////////

		// "dir/".

		public bool IsLastSlash(string path)
		{
			if (path == null)
			{
				return false;
			}
			int n = path.Length;
			return n > 0 && path[n - 1] == slash;
		}

		// "dir/" -> "dir".

		public bool CutLastSlash(ref string path)
		{
			// Writes the result back into the caller's variable and returns true only when a
			// separator was removed.
			return CutLastSlash(out path, path);
		}

		// "dir/" -> "dir".

		public string CutLastSlash(string path)
		{
			string dst;
			CutLastSlash(out dst, path);
			return dst;
		}

		// "dir/" -> "dir".

		public bool CutLastSlash(out string dst, string src)
		{
			// Null gives null and false. Only one trailing separator is removed, so "dir//"
			// becomes "dir/".
			if (src == null)
			{
				dst = null;
				return false;
			}

			int n = src.Length;
			if (n > 0 && src[n - 1] == slash)
			{
				dst = src.Substring(0, n - 1);
				return true;
			}

			dst = src;
			return false;
		}

		////////////////

		// "dir" -> "dir/".

		public void AddLastSlash(ref string path)
		{
			path = AddLastSlash(path);
		}

		// "dir" -> "dir/".

		public string AddLastSlash(string path)
		{
			// Null and empty both come out as the separator alone, since an empty string falls
			// through to path + slash.
			if (path == null)
			{
				return slash.ToString();
			}

			int n = path.Length;
			if (n > 0 && path[n - 1] == slash)
			{
				return path;
			}

			return path + slash;
		}

		// "dir" -> "dir/".

		public void AddLastSlash(StringBuilder sb)
		{
			// An empty builder gets a lone separator, matching the string overload on empty input.
			int n = sb.Length;
			if (n == 0)
			{
				sb.Append(slash);
				return;
			}

			if (sb[n - 1] != slash)
			{
				sb.Append(slash);
			}
		}

		////////////////

		public string Filename(string path)
		{
			if (path == null)
			{
				return null;
			}

			// Returns the text after the last separator. A path ending in the separator yields "",
			// and a path with no separator is returned whole.
			int a = path.LastIndexOf(slash);
			if (a >= 0)
			{
				return path.Substring(a + 1);
			}

			return path;
		}

		// @"folder_path/filename" -> "folder_path".

		public string FolderPath(string path)
		{
			string filename;
			return FolderPath(path, out filename);
		}

		// @"folder_path/filename" -> "folder_path".

		public string FolderPath(string path, out string filename)
		{
			// Null input yields null for both the folder and the filename.
			if (path == null)
			{
				filename = null;
				return path;
			}

			// Splits at the last separator: "C:\a\b.txt" gives "C:\a" and "b.txt", and "C:\" gives
			// "C:" with an empty filename. With no separator, the whole input is the filename and
			// the folder is "".
			int a = path.LastIndexOf(slash);
			if (a >= 0)
			{
				filename = path.Substring(a + 1);
				return path.Substring(0, a);
			}
			filename = path;
			return "";
		}

		// @"folder_path/filename" -> "folder_path".

		public string FolderPath(string path, out Filename filename)
		{
			filename = new BELLERO.Filename();
			return FolderPath(path, filename);
		}

		// @"folder_path/filename" -> "folder_path".

		public string FolderPath(string path, Filename filename)
		{
			// Requires a non-null path; unlike the string overloads there is no null check, and
			// filename must already exist to receive SetString.
			int a = path.LastIndexOf(slash);
			if (a >= 0)
			{
				filename.SetString(path.Substring(a + 1));
				return path.Substring(0, a);
			}

			filename.SetString(path);
			return "";
		}

		////////////////

		// @"dir1/dir2/filename" -> @"dir1/dir2".

		public string ExistFolderPath(string path)
		{
			// Walks upward one segment at a time until Directory.Exists succeeds or the path runs
			// out. Example: "C:\a\m\f.txt" tries itself, then "C:\a\m", then "C:\a". A stop at a
			// bare "C:" becomes "C:\" through NormalizedPath; if nothing exists the result is "".
			path = CutLastSlash(path);
			while (!string.IsNullOrEmpty(path))
			{
				if (Directory.Exists(path))
				{
					break;
				}
				path = FolderPath(path);
			}

			return NormalizedPath(path);
		}

		////////////////

		// @"dir1/dir2/filename" -> @"dir1/dir2".
		// @"dir1/dir2/dir3" -> @"dir1/dir2".

		public string ExistFileOrFolderPath(string path, out bool isFolder)
		{
			isFolder = false;
			path = CutLastSlash(path);
			while (!string.IsNullOrEmpty(path))
			{
				// isFolder is reassigned on every step, so it ends true only when the walk stopped
				// at a directory, and false after a file hit or an exhausted path.
				isFolder = Directory.Exists(path);
				if (isFolder)
				{
					break;
				}

				if (File.Exists(path))
				{
					isFolder = false;
					break;
				}

				path = FolderPath(path);
			}
			return NormalizedPath(path);
		}

		////////////////

		// Push back not-exist entries.

		public string GetExistAncestor(string path, List<string> entries)
		{
			bool lastSlash;
			return GetExistAncestor(path, entries, out lastSlash);
		}

		// Push back not-exist entries.

		public string GetExistAncestor(string path, List<string> entries, out bool lastSlash)
		{
			// lastSlash reports whether the input ended in the separator; the walk itself works on
			// the trimmed copy.
			string ancestor = path;
			lastSlash = CutLastSlash(ref ancestor);

			var countInsert = 0;
			while (true)
			{
				if (string.IsNullOrEmpty(ancestor))
				{
					break;
				}

				if (File.Exists(ancestor) || Directory.Exists(ancestor))
				{
					break;
				}

				string remain;
				ancestor = FolderPath(ancestor, out remain);

				// Each missing segment is inserted at the front, so they end up in path order
				// ahead of anything already in entries. Example: "C:\a\x\y" with only "C:\a"
				// existing inserts "y" and then "x", giving ["x", "y"].
				entries.Insert(0, remain);
				countInsert++;
			}

			// With nothing removed, the original path is returned untouched, trailing separator
			// included; otherwise the ancestor has no trailing separator and may be "" when
			// nothing exists.
			if (countInsert == 0)
			{
				return path;
			}

			return ancestor;
		}

		// @"dir1/dir2/filename" -> "::remain" "dir1/dir2".

		public string GetExistAncestor(string path, out string remain)
		{
			bool lastSlash;
			var list = new List<string>();
			var ancestor = GetExistAncestor(path, list, out lastSlash);
			if (list.Count <= 0)
			{
				remain = "";
				return path;
			}
			// The missing segments are joined with the separator, and lastSlash is passed to
			// StrUtil.Cat together with it.
			remain = StrUtil.Cat(list, slash.ToString(), lastSlash);
			return ancestor;
		}

		////////////////

		public void Append(ref string x, string y)
		{
			x = Append(x, y);
		}

		public string Append(string x, string y)
		{
			// Null y returns x as is, even when x is null. Null or empty x returns y. Otherwise
			// exactly one separator is added unless x already ends in one: "C:\a" + "b" gives
			// "C:\a\b", and "C:\" + "b" gives "C:\b". A leading separator on y is kept.
			if (y == null)
			{
				return x;
			}

			if (x == null)
			{
				return y;
			}

			int nx = x.Length;
			if (nx == 0)
			{
				return y;
			}

			if (x[nx - 1] != slash)
			{
				return x + slash + y;
			}

			return x + y;
		}

		////////////////

		public void Append(StringBuilder sb, string str)
		{
			// An empty builder takes str as is, with no leading separator.
			int n = sb.Length;
			if (n == 0)
			{
				sb.Append(str);
				return;
			}

			if (sb[n - 1] != slash)
			{
				sb.Append(slash);
			}
			sb.Append(str);
		}

		////////////////

		public string Car(out string cdr, string path)
		{
			// Splits at the first separator into head and rest: "a\b\c" gives "a" with cdr "b\c".
			// With no separator the whole path is returned and cdr is empty.
			int n = path.IndexOf(slash);
			if (n < 0)
			{
				cdr = string.Empty;
				return path;
			}
			cdr = path.Substring(n + 1);
			return path.Substring(0, n);
		}

		////////////////
		// Relative path of "d/e/f.g" from "d":
		// "e/f.g".
		// etc.

		public string Relative(string path, string root)
		{
			if (string.IsNullOrEmpty(path))
			{
				return path;
			}

			if (string.IsNullOrEmpty(root))
			{
				return path;
			}

			// Root is matched with a trailing separator so "d" does not match "de\f". A path that
			// equals root, or is not under it, comes back unchanged.
			var s = AddLastSlash(root);
			if (path.Length < s.Length)
			{
				return path;
			}

			if (!StartsWith(path, s))
			{
				return path;
			}

			return path.Substring(s.Length);
		}

		// Absolute path of Uri or Windows relative path.

		public string Resolve(string path, string root)
		{
			if (path == null)
			{
				return null;
			}

			// Rootedness is decided by Path.IsPathRooted, not by this instance's separator; rooted
			// paths pass through and others are joined to root by Append.
			if (Path.IsPathRooted(path))
			{
				return path;
			}

			return Append(root, path);
		}

		////////////////

		// Generating an interpretation suitable for:
		// openFileDialog.InitialDirectory.

		public string NormalizedFolderPath(string path)
		{
			// "C:\f.txt" yields "C:", which becomes "C:\"; other folder paths are returned without
			// a trailing separator.
			var folderPath = FolderPath(path);
			if (IsDriveRootNoSlash(folderPath))
			{
				folderPath += slash;
			}
			return folderPath;
		}

		// @"A:" -> @"A:/"

		public string NormalizedPath(string path)
		{
			if (IsDriveRootNoSlash(path))
			{
				path += slash;
			}
			return path;
		}
	}
}
