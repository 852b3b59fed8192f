/*
 * Converts between shell item ID lists and text paths. A normal file-system path goes to
 * ItemIDList directly. A virtual path starts with "::", followed by "/"-separated in-folder
 * parsing names walked down from the desktop. ToString builds that form by following an
 * ItemIDList's Parent chain, and FromString parses it back by binding into each folder in turn.
 * ToPath turns the result into the item's own path, and FindSpecialFolderByDisplayName looks up a
 * virtual desktop child by display name.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace BELLERO {
	public static class ILParser {
		public static string DebugString(ItemIDList idl) {
			// The list is pinned during the walk so its pointer stays fixed, and the finally block
			// unpins it even if reading fails.
			idl.Pin();
			try {
				var sb = new StringBuilder();
				var p = idl.Ptr;
				for (;;) {
					// Each item begins with a 2-byte size, and a size of zero ends the list, so
					// the output looks like (20)(14)(0).
					var cb = (ushort)Marshal.ReadInt16(p);
					sb.Append("(" + cb.ToString() + ")");
					if (cb == 0) {
						break;
					}
					p = ItemIDList.GetNextPtr(p);
				}
				return sb.ToString();
			} finally {
				idl.Unpin();
			}
		}

		// ルートからのアイテムIDリストを文字列化。::以下は SHGDN.FORPARSING | SHGDN.INFOLDER
		public static string ToString(ItemIDList idl) {
			var names = new List<string>();
			// Walks from the item up to the root and inserts each name at the front, so the names
			// end up in root-first order.
			for (; idl != null; idl = idl.Parent) {
				names.Insert(0, idl.GetDisplayName(
					SHGDN.FORPARSING | SHGDN.INFOLDER
				));
			}
			if (names.Count <= 0) {
				return "::";
			}
			var sb = new StringBuilder();
			// The first name belongs to the root and is dropped. A chain of desktop, A, B gives
			// "::/A/B", and the desktop alone gives "::".
			names.RemoveAt(0);
			sb.Append("::");
			foreach (var name in names) {
				sb.Append("/");
				sb.Append(name);
			}
			return sb.ToString();
		}

		public static ItemIDList FromString(string path, IntPtr hwnd, out bool lastSlash, out Exception err) {
			err = null;
			lastSlash = false;

			if (string.IsNullOrEmpty(path)) {
				// An empty path means the desktop itself, treated as a folder that ends in a
				// slash.
				lastSlash = true;
				return ItemIDList.CreateDesktop(hwnd, out err);
			}

			if (IsNormalPath(path)) {
				lastSlash = PathUtil.IsLastSlash(path);
				// For a normal path the nearest existing ancestor is returned, and err describes
				// any failure.
				return ItemIDList.ExistAncestorFromPath(path, out err);
			}

			// パースして文字列を取得
			var parsed = path.Split(new char[] { '/' });
			if(parsed[0] != "::") {
				err = new Exception(string.Format(Properties.Resources.StringErrPathInvalid, path));
				return null;
			}

			// 最終が空文字なら、空文字を切り詰めて、最後にストラッシュをつけるフラグをオンにする
			var nParsed = parsed.Length;
			// A trailing empty part comes from a final slash. It is dropped and remembered in
			// lastSlash, so "::/A/B/" leaves three parts.
			if (string.IsNullOrEmpty(parsed[nParsed - 1])) {
				lastSlash = true;
				--nParsed;
			}

			// IDリストを構築
			ShellFolder dir = null;
			var idl = ItemIDList.CreateDesktop(hwnd, out err);
			if (idl == null) {
				return null;
			}
			try {
				dir = ShellFolder.FromIDList(idl);
				// Each name is resolved inside the current folder and appended to the list. The
				// code binds into a folder only for names before the last, because nothing is
				// looked up below the final item.
				for (var i = 1; i < nParsed; ++i) {
					var part = dir.ParseOrFindDisplayName(hwnd, parsed[i], SHGDN.FORPARSING | SHGDN.INFOLDER);
					if(part == null) {
						throw new System.IO.FileNotFoundException(string.Format(Properties.Resources.StringErrFindDisplayName, parsed[i]));
					}
					idl += part;
					if (i < nParsed - 1) {
						var newDir = dir.BindToObject(part);
						Util.DisposeSet(ref dir, newDir);
					}
				}
			} catch (Exception ex) {
				// Errors are reported through err instead of being thrown, and the list built so
				// far is still returned, so the caller gets the deepest item that was resolved.
				err = ex;
			} finally {
				if (dir != null) {
					dir.Dispose();
				}
			}
			return idl;
		}

		public static string ToPath(string path) {
			return ToPath(path, IntPtr.Zero);
		}

		// 変換失敗なら　null
		public static string ToPath(string path, IntPtr hwnd) {
			bool lastSlash;
			Exception err;
			// Only a null list counts as failure here. err is not consulted, so a partly resolved
			// path still yields the path of its deepest item.
			var idl = FromString(path, hwnd, out lastSlash, out err);
			if (idl == null) {
				return null;
			}

			var ret = idl.Path();
			if (lastSlash) {
				PathUtil.AddLastSlash(ref ret);
			}
			return ret;
		}

		// 仮想パスか
		public static bool IsSpecialPath(string path) {
			return (path.Length >= 2) && (path[0] == ':') && (path[1] == ':');
		}

		// 通常のパスか
		public static bool IsNormalPath(string path) {
			return !IsSpecialPath(path);
		}

		// 仮想パスの最後に/があるか
		public static bool IsLastSlash(string path) {
			var n = path.Length;
			return (n > 0) && (path[n - 1] == '/');
		}

		public static string AddLastSlash(string path) {
			var n = path.Length;
			// "::" becomes "::/", and "::/A/" is returned unchanged.
			if (n > 0 && path[n - 1] == '/') {
				return path;
			}
			// :: また　:: で終わっている
			return path + "/";
		}

		public static void AddLastSlash(ref string path) {
			path = AddLastSlash(path);
		}

		// 指定パスをもつ基本フォルダを取得。null は見つからない場合
		public static ItemIDList FindSpecialFolderByDisplayName(IntPtr hwnd, string name) {
			// Hidden items are included. Items whose parsing name is a normal path are skipped,
			// which leaves only virtual items, and the match uses the shorter in-folder display
			// name. Items that throw while being named are passed over.
			var flags = SHCONTF.FOLDERS | SHCONTF.NONFOLDERS | SHCONTF.INCLUDEHIDDEN;
			using (var desktop = ShellFolder.GetDesktopFolder()) {
				using (var enumIL = desktop.EnumObjects(hwnd, flags)) {
					for (;;) {
						var il = enumIL.Next();
						if(il == null) {
							break;
						}
						try {
							const SHGDN type = SHGDN.FORPARSING | SHGDN.INFOLDER;
							var path = desktop.GetDisplayNameOf(il, type);
							if(IsNormalPath(path)) {
								continue;
							}
							if(desktop.GetDisplayNameOf(il, SHGDN.INFOLDER) == name) {
								return il;
							}
						} catch { }
					}
				}
			}
			return null;
		}
	}
}
