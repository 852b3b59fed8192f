/*
 * Walks a shell folder tree below Idl, depth first. Each folder is listed by a fresh
 * ShellListTask, and its child folders and then its files are passed to the subclass through
 * OnNewItem; when Recursive is set, the child folders are listed in turn, up to MaxLevel. Check
 * decides for each listing whether a child counts as a folder, a file or neither. A listing error
 * goes to OnErr, which either rethrows it or skips that folder. Termination or an incomplete
 * listing ends the walk with false, while a true from OnNewItem ends it early with true.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace BELLERO
{
	public abstract class SearchFolderTask : Task
	{
		/// <summary>
		/// Holds the listing in progress so that Terminate can stop it; it is replaced for each
		/// folder.
		/// </summary>
		protected ShellListTask subTask;
		protected ItemIDList idl;
		public bool Recursive;
		public bool Sort = true;
		public int MaxLevel = -1;
		public bool AddFolder = true;
		public bool AddFile = true;
		public int Progress;
		public int ProgressMax = 1;
		public string ProgressPath = "";
		protected bool stopped;
		public SearchFolderTask()
		{
		}

		public override void Terminate()
		{
			terminated.set();
			if (subTask != null) {
				subTask.Terminate();
			}
		}

		public ItemIDList Idl {
			get { return idl; }
			set { idl = value; }
		}

		protected abstract bool OnNewItem(ItemIDList parent, ItemIDList child, bool folder);

		protected abstract bool OnErr(ItemIDList parent, ItemIDList child, Exception err);

		/// <summary>
		/// A file-system ancestor counts as a folder even when it is also a file-system item, and
		/// an item with neither bit is NON_TARGET.
		/// </summary>
		protected virtual SLT_CHECK Check(ShellFolder shellFolder, ItemIDList idl)
		{
			var attr = SFGAO.HIDDEN | SFGAO.FILESYSANCESTOR | SFGAO.FILESYSTEM;

			shellFolder.GetAttributesOf(idl, ref attr);

			if ((attr & SFGAO.FILESYSANCESTOR) != 0) {
				return SLT_CHECK.FOLDER;
			}
			if ((attr & SFGAO.FILESYSTEM) == 0) {
				return SLT_CHECK.NON_TARGET;
			}
			return SLT_CHECK.FILE;
		}

		public override bool ExecImpl()
		{
			Err = null;
			stopped = false;
			var folders = new List<ItemIDList>();
			folders.Add(Idl);
			var res = ExecCore(folders, Recursive, 0);
			if (res && Err == null) {
				Progress = ProgressMax;
			}
			ProgressPath = "";
			return res;
		}

		protected bool ExecCore(List<ItemIDList> folders, bool recursive, int level)
		{
			var totalProgress = folders.Count;
			// Level 0 holds only the root, so progress is measured over the root's direct
			// subfolders.
			if (level == 1) {
				ProgressMax = folders.Count;
			}
			for (var i = 0; i < totalProgress; i++) {
				var folder = folders[i];
				ProgressPath = folder.Path();
				if (level == 1) {
					Progress = i;
				}
				subTask = new ShellListTask();
				if (terminated) {
					return false;
				}
				subTask.Idl = folder;
				subTask.Check = Check;
				subTask.Sort = Sort;
				subTask.Exec();
				if (subTask.Err != null) {
					if (OnErr(folder, null, subTask.Err)) {
						throw subTask.Err;
					} else {
						// 無視して次に進む
						continue;
					}
				} else {
					if (!subTask.isCompleted) {
						return false;
					}

					if (AddFolder) {
						foreach (var folder2 in subTask.folders) {
							if (terminated) {
								return false;
							}
							if (OnNewItem(folder, folder2, true)) {
								// A true result from OnNewItem stops the whole walk as success,
								// including the recursive levels above it, which see stopped.
								stopped = true;
								return true;
							}
						}
					}
					if (AddFile) {
						foreach (var file in subTask.files) {
							if (terminated) {
								return false;
							}
							if (OnNewItem(folder, file, false)) {
								stopped = true;
								return true;
							}
						}
					}

					if (recursive) {
						// A MaxLevel below zero means no limit. With MaxLevel 1, level 0 descends
						// into level 1 but level 1 goes no further, and with MaxLevel 0 the walk
						// never descends.
						if (MaxLevel < 0 || (level + 1) <= MaxLevel) {
							// This is read before the recursive call, which overwrites subTask.
							var folders2 = AppendIdls(folder, subTask.folders);

							if (!ExecCore(folders2, recursive, level + 1)) {
								return false;
							}
							if (stopped) {
								return true;
							}
						}
					}
				}
			}
			if (level == 1) {
				Progress = ProgressMax;
			}
			return true;
		}

		protected List<ItemIDList> AppendIdls(ItemIDList parent, List<ItemIDList> src)
		{
			var dst = new List<ItemIDList>();
			foreach (var idl in src) {
				dst.Add(parent + idl);
			}
			return dst;
		}
	}
}
