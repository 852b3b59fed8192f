/*
 * Represents each Windows shortcut (.lnk) file as one editable grid row. ShellLink reads the
 * target, the entry inside the target and the working directory, and StringForEdit tracks the
 * loaded and edited value of each field. The column index chooses how a row is displayed, edited,
 * replaced, undone, styled and sorted. Save writes changed contents back through ShellLink and
 * renames the file if the name changed. ShortcutDatas keeps the No and Index numbering of the
 * rows, and ShortcutDataListTask walks shell folders to build rows and collect errors. Loading,
 * saving and deleting store failures in Err instead of throwing.
 */
using BELLERO;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace ShortcutEditor {
    class ShortcutData {
        /// <summary>
        /// Each value is a grid column position and must match the order in which CreateCols adds
        /// columns. Count is 7, one past State.
        /// </summary>
        public enum ColumnIndex {
            No = 0,
            Fname = 1,
            Folder = 2,
            Target = 3,
            TargetEntry = 4,
            WorkingDir = 5,
            State = 6,

            Count,
        };
        /// <summary>
        /// Undefined is only the starting value; each run of UpdateTargetState sets Found or
        /// NotFound.
        /// </summary>
        public enum TargetState {
            Undefined = -1,
            Found = 0,
            NotFound = 1,
        }
        /// <summary>
        /// Shared by every instance and passed to ShellLink.GetTargetPath when a link is loaded.
        /// </summary>
        public static ExtList ArchiveExts = new ExtList();
        /// <summary>
        /// Display number of the row; GetCol shows it plus one, and ShortcutDatas.RemoveAt keeps
        /// the numbers contiguous.
        /// </summary>
        public int No = -1;
        /// <summary>
        /// Position in the owning ShortcutDatas, refreshed by UpdateIndexes.
        /// </summary>
        public int Index = -1;
        /// <summary>
        /// Path of the file on disk. Delete, Reload and Save act on it, equality compares it, and
        /// Save replaces it after a rename.
        /// </summary>
        protected string originalPath;
        protected string folderPath;
        protected Filename filename;
        protected StringForEdit fname = new StringForEdit();
        protected StringForEdit target = new StringForEdit();
        protected StringForEdit targetEntry = new StringForEdit();
        protected StringForEdit workingDir = new StringForEdit();
        protected string targetFname;
        protected TargetState state = TargetState.Undefined;
        /// <summary>
        /// Last exception caught while loading, saving or deleting; Delete, Reload and Save clear
        /// it first.
        /// </summary>
        protected Exception err;
        protected ShortcutData() {
        }
        /// <summary>
        /// Sets defaults before the load, so any field not reached when ShellLink throws keeps ""
        /// (or null for targetEntry). The exception goes to err rather than propagating.
        /// </summary>
        protected void LoadImpl(out string target, out string targetEntry, out string workingDir, string path) {
            target = "";
            targetEntry = null;
            workingDir = "";
            try {
                using (ShellLink shellLink = ShellLink.CreateInstance()) {
                    shellLink.Load(path);
                    target = shellLink.GetTargetPath(out targetEntry, ArchiveExts);
                    workingDir = shellLink.WorkingDirectory;
                }
            } catch (Exception ex) {
                this.err = ex;
            }
        }
        /// <summary>
        /// Builds every field from a path and never throws. Split errors leave folderPath empty,
        /// load errors leave the defaults from LoadImpl, and the target state is computed last from
        /// the loaded target.
        /// </summary>
        protected void FromPathImpl(string path) {
            this.originalPath = path;
            try {
                folderPath = PathUtil.FolderPath(originalPath, out this.filename);
            } catch (Exception ex) {
                this.err = ex;
                this.folderPath = "";
            }
            // FolderPath sets filename before anything in it can throw, so filename is set here
            // even when it threw.
            this.fname.SetBoth(this.filename.Name);
            string target, targetEntry, workingDir;
            LoadImpl(out target, out targetEntry, out workingDir, path);
            try {
                // SetBoth gives each field the same loaded and current value, so a freshly loaded
                // row is not dirty.
                this.target.SetBoth(target);
                this.targetEntry.SetBoth(targetEntry);
                this.workingDir.SetBoth(workingDir);
            } catch (Exception ex) {
                this.err = ex;
            }
            UpdateTargetState();
        }
        /// <summary>
        /// A failed IDL-to-path conversion is recorded and the empty path is still passed on, so
        /// the row gets built; FromIdl then rejects it if its extension is not .lnk.
        /// </summary>
        protected void FromIdlImpl(ItemIDList idl) {
            string path = "";
            try {
                path = idl.Path();
            } catch (Exception ex) {
                this.err = ex;
            }
            FromPathImpl(path);
        }
        /// <summary>
        /// Each StringForEdit and the filename are copied so that edits on the copy leave the
        /// source alone; state is not copied, so the clone starts as Undefined.
        /// </summary>
        public ShortcutData Clone() {
            var data = new ShortcutData();
            data.No = this.No;
            data.Index = this.Index;
            data.originalPath = this.originalPath;
            data.folderPath = this.folderPath;
            data.filename = new Filename(this.filename.ToString());
            data.fname = this.fname.Clone();
            data.target = this.target.Clone();
            data.targetEntry = this.targetEntry.Clone();
            data.workingDir = this.workingDir.Clone();
            data.targetFname = this.targetFname;
            data.err = this.err;
            return data;
        }
        /// <summary>
        /// Builds the row in full before checking the extension, and returns null unless it is .lnk
        /// in any case.
        /// </summary>
        public static ShortcutData FromPath(string path) {
            var data = new ShortcutData();
            data.FromPathImpl(path);
            if (!StrUtil.EqualsNoCase(data.Ext, ".lnk")) {
                return null;
            }
            return data;
        }
        public static ShortcutData FromIdl(ItemIDList idl) {
            var data = new ShortcutData();
            data.FromIdlImpl(idl);
            if (!StrUtil.EqualsNoCase(data.Ext, ".lnk")) {
                return null;
            }
            return data;
        }
        /// <summary>
        /// Equality looks only at originalPath, so two instances loaded from the same file compare
        /// equal whatever their edits.
        /// </summary>
        public override bool Equals(object o) {
            if (!(o is ShortcutData)) {
                return false;
            }
            return this == (ShortcutData)o;
        }
        public override int GetHashCode() {
            return originalPath.GetHashCode();
        }
        /// <summary>
        /// The reference checks run first so that comparing with null never reads originalPath from
        /// a null instance.
        /// </summary>
        public static bool operator == (ShortcutData a, ShortcutData b) {
            if (object.ReferenceEquals(a, b)) {
                return true;
            }
            if (object.ReferenceEquals(a, null) ||
                object.ReferenceEquals(b, null)) {
                return false;
            }
            return a.originalPath == b.originalPath;
        }
        public static bool operator != (ShortcutData a, ShortcutData b) {
            return !(a == b);
        }

        /// <summary>
        /// Read from filename, which UpdateFnameState updates, so it reflects the edited name
        /// rather than the one on disk.
        /// </summary>
        public string Ext { get{ return filename.Ext; } }

        /// <summary>
        /// Joins folderPath with the current filename through PathUtil.Append. After a name edit
        /// this is the destination that SaveImpl moves the file to.
        /// </summary>
        public string Path {
            get {
                var path = new StringBuilder();
                path.Append(folderPath);
                PathUtil.Append(path, filename.ToString());
                return path.ToString();
            }
        }
        public string OriginalPath { get { return originalPath; } }

        public string Target {
            get { return target.Now; }
            set { SetTarget(value); }
        }
        public string TargetFname { get { return targetFname; } }

        public string TargetEntry {
            get { return targetEntry.Now; }
            set { SetTargetEntry(value); }
        }

        public string WorkingDir {
            get { return workingDir.Now; }
            set { SetWorkingDir(value); }
        }

        public TargetState State { get { return state; } }

        /// <summary>
        /// True when the name or any of the contents fields differs from its original. DirtyCount
        /// counts rows this way.
        /// </summary>
        public bool IsDirty {
            get {
                return fname.IsDirty || IsDirtyContents;
            }
        }
        /// <summary>
        /// Covers only what is stored inside the link; SaveImpl rewrites the link only when this is
        /// true.
        /// </summary>
        public bool IsDirtyContents {
            get {
                return target.IsDirty || targetEntry.IsDirty || workingDir.IsDirty;
            }
        }
        public Exception Err { get { return err; } }

        /// <summary>
        /// When SetNow reports false, the target state and target file name are not recomputed.
        /// </summary>
        protected bool SetTarget(string value) {
            if (!target.SetNow(value)) {
                return false;
            }
            UpdateTargetState();
            return true;
        }
        protected bool SetTargetEntry(string value) {
            // Empty text becomes null, matching the null that LoadImpl uses when a link has no
            // entry.
            if (!targetEntry.SetNow(string.IsNullOrEmpty(value) ? null : value)) {
                return false;
            }
            return true;
        }
        protected bool SetWorkingDir(string value) {
            return workingDir.SetNow(value);
        }
        /// <summary>
        /// On a successful set the new name is copied into filename, so Ext and Path follow the
        /// edit.
        /// </summary>
        protected bool SetFname(string value) {
            if (!fname.SetNow(value)) {
                return false;
            }
            UpdateFnameState();
            return true;
        }

        /// <summary>
        /// Starts from NotFound and upgrades only on success. A rooted path counts as found if a
        /// file or directory exists there. Any other text is tried as a special folder display
        /// name, and exceptions from that lookup keep NotFound. targetFname is always refreshed
        /// from the text after CutLastSlash.
        /// </summary>
        protected void UpdateTargetState() {
            var path = this.target.Now;
            this.targetFname = PathUtil.Filename(PathUtil.CutLastSlash(path));
            this.state = TargetState.NotFound;
            if (string.IsNullOrEmpty(path)) {
                return;
            }
            if (System.IO.Path.IsPathRooted(path)) {
                if (System.IO.File.Exists(path) || System.IO.Directory.Exists(path)) {
                    this.state = TargetState.Found;
                }
                return;
            }
            try {
                if (ILParser.FindSpecialFolderByDisplayName(IntPtr.Zero, path) != null) {
                    this.state = TargetState.Found;
                }
            } catch {
            }
        }
        protected void UpdateFnameState() {
            this.filename.Name = this.fname.Now;
        }

        public static bool UndoTargetCol(int col) {
            return EditableCol(col);
        }

        /// <summary>
        /// A TargetFolder replacement produces a folder path, so it applies only to the
        /// working-directory column. Every other replacement applies to any editable column.
        /// </summary>
        public static bool ReplaceTargetCol(int col, Replace replace) {
            if (replace.ReplaceType == ReplaceType.TargetFolder) {
                return col == (int)ColumnIndex.WorkingDir;
            }
            return EditableCol(col);
        }
        /// <summary>
        /// Fname, Target, TargetEntry and WorkingDir are editable. No, Folder and State are
        /// read-only in CreateCols too.
        /// </summary>
        public static bool EditableCol(int col) {
            switch ((ColumnIndex)col) {
            case ColumnIndex.Fname:
            case ColumnIndex.Target:
            case ColumnIndex.TargetEntry:
            case ColumnIndex.WorkingDir:
                return true;
            default:
                return false;
            }
        }
        /// <summary>
        /// These are the only columns for which CompareCol returns a nonzero order.
        /// </summary>
        public static bool SortableCol(int col) {
            switch ((ColumnIndex)col) {
            case ColumnIndex.No:
            case ColumnIndex.Fname:
            case ColumnIndex.State:
                return true;
            default:
                return false;
            }
        }
        /// <summary>
        /// Returns the StringForEdit behind an editable column and folderPath for Folder; otherwise
        /// null. CustomDrawCell relies on the null or non-StringForEdit result to skip custom
        /// drawing.
        /// </summary>
        public object GetColObject(int col) {
            switch ((ColumnIndex)col) {
                case ColumnIndex.No:
                    return null;
                case ColumnIndex.Fname:
                    return fname;
                case ColumnIndex.Folder:
                    return folderPath;
                case ColumnIndex.Target:
                    return target;
                case ColumnIndex.TargetEntry:
                    return targetEntry;
                case ColumnIndex.WorkingDir:
                    return workingDir;
                case ColumnIndex.State:
                    return null;
                default:
                    return null;
            }
        }
        /// <summary>
        /// Gives the current (edited) text for the columns backed by StringForEdit. State is turned
        /// into the matching resource string.
        /// </summary>
        public object GetCol(int col) {
            switch ((ColumnIndex)col) {
            case ColumnIndex.No:
                return No + 1;
            case ColumnIndex.Fname:
                return fname.Now;
            case ColumnIndex.Folder:
                return folderPath;
            case ColumnIndex.Target:
                return target.Now;
            case ColumnIndex.TargetEntry:
                return targetEntry.Now;
            case ColumnIndex.WorkingDir:
                return workingDir.Now;
            case ColumnIndex.State:
                switch (this.state) {
                case TargetState.Undefined:
                    return Properties.Resources.StringStateUndefined;
                case TargetState.Found:
                    return Properties.Resources.StringStateFound;
                case TargetState.NotFound:
                    return Properties.Resources.StringStateNotFound;
                default:
                    return Properties.Resources.StringStateUndefined;
                }
            default:
                return "";
            }
        }
        /// <summary>
        /// Null means no replacement applies: no replace object, or a column it does not cover. For
        /// TargetFolder the result is the folder part of the current target, not a transformation
        /// of the column's own value.
        /// </summary>
        protected object ReplaceImpl(int col, Replace replace) {
            if (replace == null) {
                return null;
            }
            if (!ReplaceTargetCol(col, replace)) {
                return null;
            }
            if (replace.ReplaceType == ReplaceType.TargetFolder) {
                var path = GetCol((int)ColumnIndex.Target) as string;
                return PathUtil.FolderPath(path);
            }
            var value = GetCol(col);
            return replace.Do(value as string);
        }
        /// <summary>
        /// Preview form: shows the replaced text where a replacement applies and the plain value
        /// otherwise, without changing the row.
        /// </summary>
        public object GetCol(int col, Replace replace) {
            var result = ReplaceImpl(col, replace);
            if (result != null) {
                return result;
            }
            return GetCol(col);
        }
        /// <summary>
        /// A non-string value becomes "", and spaces and tabs are trimmed from both ends before the
        /// matching setter runs. Read-only columns return false.
        /// </summary>
        public bool SetCol(int col, object value) {
            var trimChars = new char[]{' ', '\t'};
            var str = value as string;
            if (str == null) {
                str = "";
            }
            str = str.Trim(trimChars);
            switch ((ColumnIndex)col) {
            case ColumnIndex.Fname:
                return SetFname(str);
            case ColumnIndex.Target:
                return SetTarget(str);
            case ColumnIndex.TargetEntry:
                return SetTargetEntry(str);
            case ColumnIndex.WorkingDir:
                return SetWorkingDir(str);
            default:
                return false;
            }
        }
        /// <summary>
        /// Applies ReplaceImpl's result through SetCol, so the replaced text is trimmed and passes
        /// through the same setters as typed input.
        /// </summary>
        public bool Replace(int col, Replace replace) {
            var value = ReplaceImpl(col, replace);
            if (value == null) {
                return false;
            }
            return SetCol(col, value);
        }
        public string GetToolTipText(int col) {
            switch ((ColumnIndex)col) {
            case ColumnIndex.Fname:
                return fname.ToolTipText;
            case ColumnIndex.Target:
                return target.ToolTipText;
            case ColumnIndex.TargetEntry:
                return targetEntry.ToolTipText;
            case ColumnIndex.WorkingDir:
                return workingDir.ToolTipText;
            default:
                return "";
            }
        }
        /// <summary>
        /// Only editable columns get custom painting. Their background is always drawn, but when
        /// Diff is null the method returns with Handled unset, so the grid draws the text itself.
        /// </summary>
        public void CustomDrawCell(DataGridViewCellPaintingEventArgs e) {
            var strForEdit = GetColObject(e.ColumnIndex) as StringForEdit;
            if (strForEdit == null) {
                return;
            }
            GridViewUtil.DrawBackground(e);
            var diff = strForEdit.Diff;
            if (diff == null) {
                return;
            }
            var value = e.Value as string;
            // The cell can show text other than Now, such as a replacement preview from
            // GetCol(col, replace). The highlighted ranges are then recomputed by comparing the
            // shown text with Original, and SkipRangesA gives ranges in the shown text.
            if (value != strForEdit.Now) {
                var solver = new LcsSolver();
                solver.Solve(value, strForEdit.Original);
                diff = solver.SkipRangesA;
            }
            var decorator = new TextDecorator();
            decorator.TextBrush = GridViewUtil.ForeBrush(e);
            var format = new StringFormat();
            format.LineAlignment = StringAlignment.Center;
            format.Trimming = StringTrimming.EllipsisPath;
            format.FormatFlags = StringFormatFlags.NoWrap;
            RectangleF rcF = e.CellBounds;
            decorator.Draw(e.Graphics, value, diff, e.CellStyle.Font, rcF, format);
            // Both the format and the brush from GridViewUtil.ForeBrush are disposed after
            // drawing. Setting Handled stops the grid from painting the cell again.
            format.Dispose();
            decorator.TextBrush.Dispose();
            e.Handled = true;
        }
        public bool CanUndoOriginal(int col) {
            return UndoOriginalImpl(col, false);
        }
        public bool UndoOriginal(int col) {
            return UndoOriginalImpl(col, true);
        }
        /// <summary>
        /// With exec false this only asks whether the column can be undone; with exec true it
        /// performs the undo. After undoing Fname or Target, the value derived from it (filename or
        /// target state) is refreshed.
        /// </summary>
        protected bool UndoOriginalImpl(int col, bool exec) {
            switch ((ColumnIndex)col) {
            case ColumnIndex.Fname: {
                var result = fname.Undo(exec);
                if (result && exec) {
                    UpdateFnameState();
                }
                return result;
            }
            case ColumnIndex.Target: {
                var result = target.Undo(exec);
                if (result && exec) {
                    UpdateTargetState();
                }
                return result;
            }
            case ColumnIndex.TargetEntry:
                return targetEntry.Undo(exec);
            case ColumnIndex.WorkingDir:
                return workingDir.Undo(exec);
            default:
                return false;
            }
        }
        public void UpdateColStyle(int col, DataGridViewCellStyle style) {
            switch ((ColumnIndex)col) {
            case ColumnIndex.Fname:
                SetDirtyStyle(style, fname.IsDirty);
                break;
            case ColumnIndex.Target:
                SetDirtyStyle(style, target.IsDirty);
                break;
            case ColumnIndex.TargetEntry:
                SetDirtyStyle(style, targetEntry.IsDirty);
                break;
            case ColumnIndex.WorkingDir:
                SetDirtyStyle(style, workingDir.IsDirty);
                break;
            case ColumnIndex.State:
                SetTargetStateStyle(style, this.state);
                break;
            }
        }
        /// <summary>
        /// Dirty cells get the grey color and clean cells white, so edited but unsaved values stand
        /// out.
        /// </summary>
        protected static void SetDirtyStyle(DataGridViewCellStyle style, bool dirty) {
            var ignored = Color.FromArgb(255, 230, 230, 230);
            style.BackColor = dirty ? ignored : Color.White;
        }
        protected static void SetTargetStateStyle(DataGridViewCellStyle style, TargetState state) {
            var undefinedColor = Color.White;
            var foundColor = Color.FromArgb(255, 127, 255, 127);
            var notFoundColor = Color.FromArgb(255, 255, 158, 61);
            switch (state) {
            case TargetState.Undefined:
                style.BackColor = undefinedColor;
                break;
            case TargetState.Found:
                style.BackColor = foundColor;
                break;
            case TargetState.NotFound:
                style.BackColor = notFoundColor;
                break;
            }
        }

        /// <summary>
        /// A special folder match wins. Otherwise the target is parsed as a path, and a non-empty
        /// entry is looked up by display name inside that folder and appended to its IDL. Any
        /// failure gives null, and SaveImpl then falls back to writing CalcTargetPath as a plain
        /// path.
        /// </summary>
        public ItemIDList CalcTargetIDList() {
            var found = CalcSpecialFolderIDList();
            if (found != null) {
                return found;
            }
            try {
                found = ItemIDList.FromPath(target.Now);
                if (found == null) {
                    return null;
                }
                if (string.IsNullOrEmpty(targetEntry.Now)) {
                    return found;
                }
                using (var shellFolder = ShellFolder.FromIDList(found)) {
                    var target = shellFolder.FindDisplayName(IntPtr.Zero, targetEntry.Now);
                    if (target != null) {
                        return found + target;
                    }
                }
            } catch {
            }
            return null;
        }
        /// <summary>
        /// Resolves the target text as a special folder display name. With no entry the folder
        /// itself is returned. When the folder equals the IDL made for CSIDL.INTERNET, the entry is
        /// parsed as a standalone path. Otherwise the entry is parsed inside that folder and the
        /// two IDLs are joined; exceptions give null.
        /// </summary>
        public ItemIDList CalcSpecialFolderIDList() {
            var found = ILParser.FindSpecialFolderByDisplayName(IntPtr.Zero, target.Now);
            if (found == null) {
                return null;
            }
            var idlDesktop = ItemIDList.CreateSpecialFolder(IntPtr.Zero, CSIDL.INTERNET);
            bool isDesktop = found == idlDesktop;
            if (string.IsNullOrEmpty(targetEntry.Now)) {
                return found;
            }
            try {
                if (isDesktop) {
                    return ItemIDList.FromPath(targetEntry.Now);
                }
                using (var shellFolder = ShellFolder.FromIDList(found)) {
                    SFGAO attr = 0;
                    var target = shellFolder.ParseDisplayName(IntPtr.Zero, targetEntry.Now, ref attr);
                    if (target == null) {
                        return null;
                    }
                    return found + target;
                }
            } catch {
            }
            return null;
        }
        /// <summary>
        /// Appends the entry to the target, with forward slashes turned into backslashes. For
        /// example, target "C:\a.zip" and entry "x/y.txt" produce the target joined with "x\y.txt"
        /// by PathUtil.Append.
        /// </summary>
        public string CalcTargetPath() {
            var path = new StringBuilder();
            path.Append(target.Now);
            if (!string.IsNullOrEmpty(targetEntry.Now)) {
                PathUtil.Append(path, targetEntry.Now.Replace('/', '\\'));
            }
            return path.ToString();
        }

        /// <summary>
        /// Returns false and keeps the exception in Err instead of throwing.
        /// </summary>
        public bool Delete() {
            try {
                err = null;
                DeleteImpl();
                return true;
            } catch (Exception ex) {
                err = ex;
                return false;
            }
        }
        protected void DeleteImpl() {
            System.IO.File.Delete(originalPath);
        }

        /// <summary>
        /// Re-reads the link from disk. Fields the user has edited keep their edit and get only a
        /// new original; unedited fields take the disk value for both. Returns true if any loaded
        /// value differs from the previous original or the target state changed.
        /// </summary>
        public bool Reload() {
            err = null;
            var backupState = this.state;
            string target, targetEntry, workingDir;
            LoadImpl(out target, out targetEntry, out workingDir, this.originalPath);
            // The comparisons use the originals from before this reload, so they must run before
            // the SetOriginal or SetBoth calls below.
            var changedTarget = target != this.target.Original;
            var changedTargetEntry = targetEntry != this.targetEntry.Original;
            var changedWorkingDir = workingDir != this.workingDir.Original;
            if (this.target.IsDirty) {
                this.target.SetOriginal(target);
            } else {
                this.target.SetBoth(target);
            }
            if (this.targetEntry.IsDirty) {
                this.targetEntry.SetOriginal(targetEntry);
            } else {
                this.targetEntry.SetBoth(targetEntry);
            }
            if (this.workingDir.IsDirty) {
                this.workingDir.SetOriginal(workingDir);
            } else {
                this.workingDir.SetBoth(workingDir);
            }
            UpdateTargetState();
            return changedTarget || changedTargetEntry || changedWorkingDir ||
                backupState != this.state;
        }
        public void Save() {
            try {
                err = null;
                SaveImpl();
            } catch (Exception ex) {
                err = ex;
            }
        }
        /// <summary>
        /// The target IDL and path are computed from the edited values before the link is touched.
        /// The existing link is loaded first so that properties not set here are written back
        /// unchanged. An IDL is stored when one resolves; otherwise the text path is stored.
        /// </summary>
        protected void SaveImpl() {
            var target = CalcTargetIDList();
            var isDirtyFname = fname.IsDirty;
            var targetPath = CalcTargetPath();
            if (IsDirtyContents) {
                using (var shellLink = ShellLink.CreateInstance()) {
                    shellLink.Load(originalPath);
                    if (target != null) {
                        shellLink.IDList = target;
                    } else {
                        shellLink.TargetPath = targetPath;
                    }
                    shellLink.WorkingDirectory = workingDir.Now;
                    shellLink.Save(originalPath);
                }
                // After writing, the fields are reloaded from the saved link, so they show what
                // the shell actually stored and are no longer dirty.
                string reloadTarget, reloadTargetEntry, reloadWorkingDir;
                LoadImpl(out reloadTarget, out reloadTargetEntry, out reloadWorkingDir, originalPath);
                this.target.SetBoth(reloadTarget);
                this.targetEntry.SetBoth(reloadTargetEntry);
                this.workingDir.SetBoth(reloadWorkingDir);
                UpdateTargetState();
            }
            // The rename runs after any contents save, and only when the name was edited. If
            // File.Move throws, originalPath and the original name stay as before, while contents
            // written above remain saved.
            if (isDirtyFname) {
                this.filename.CheckName();
                var path = Path;
                System.IO.File.Move(this.originalPath, path);
                this.fname.Original = this.filename.Name;
                this.originalPath = path;
            }
        }

        /// <summary>
        /// Columns are added in ColumnIndex order, so a column's position equals its enum value.
        /// Sort mode is Programmatic, so clicking a header sorts only through ShortcutDataComparer.
        /// </summary>
        public static DataGridViewColumn[] CreateCols() {
            var list = new List<DataGridViewColumn>();
            var no = new DataGridViewTextBoxColumn();
            no.HeaderText = Properties.Resources.StringHeaderNo;
            no.ReadOnly = true;
            no.MinimumWidth = 24;
            no.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            no.SortMode = DataGridViewColumnSortMode.Programmatic;
            list.Add(no);
            var fname = new DataGridViewTextBoxColumn();
            fname.HeaderText = Properties.Resources.StringHeaderFname;
            fname.MinimumWidth = 24;
            fname.SortMode = DataGridViewColumnSortMode.Programmatic;
            list.Add(fname);
            var folder = new DataGridViewTextBoxColumn();
            folder.HeaderText = Properties.Resources.StringHeaderFolder;
            folder.ReadOnly = true;
            folder.MinimumWidth = 24;
            folder.SortMode = DataGridViewColumnSortMode.Programmatic;
            list.Add(folder);
            var target = new DataGridViewTextBoxColumn();
            target.HeaderText = Properties.Resources.StringHeaderTarget;
            target.MinimumWidth = 24;
            target.SortMode = DataGridViewColumnSortMode.Programmatic;
            list.Add(target);
            var entry = new DataGridViewTextBoxColumn();
            entry.HeaderText = Properties.Resources.StringHeaderTargetEntry;
            entry.MinimumWidth = 24;
            entry.SortMode = DataGridViewColumnSortMode.Programmatic;
            list.Add(entry);
            var workingDir = new DataGridViewTextBoxColumn();
            workingDir.HeaderText = Properties.Resources.StringHeaderWorkingDir;
            workingDir.MinimumWidth = 24;
            workingDir.SortMode = DataGridViewColumnSortMode.Programmatic;
            list.Add(workingDir);
            var state = new DataGridViewTextBoxColumn();
            state.HeaderText = Properties.Resources.StringHeaderState;
            state.ReadOnly = true;
            state.MinimumWidth = 24;
            state.SortMode = DataGridViewColumnSortMode.Programmatic;
            list.Add(state);
            return list.ToArray();
        }
        /// <summary>
        /// No compares numerically and Fname compares the filename. State compares the enum (Found
        /// before NotFound) and breaks ties by No. Every other column gives 0, matching
        /// SortableCol.
        /// </summary>
        public static int CompareCol(int col, ShortcutData x, ShortcutData y) {
            switch ((ColumnIndex)col) {
            case ColumnIndex.No:
                return x.No.CompareTo(y.No);
            case ColumnIndex.Fname:
                return x.filename.CompareTo(y.filename);
            case ColumnIndex.Folder:
            case ColumnIndex.Target:
            case ColumnIndex.TargetEntry:
            case ColumnIndex.WorkingDir:
                break;
            case ColumnIndex.State: {
                int result = x.state.CompareTo(y.state);
                if (result != 0) {
                    return result;
                }
                return x.No.CompareTo(y.No);
            }
            default:
                break;
            }
            return 0;
        }
        public static int CompareFname(ShortcutData x, ShortcutData y) {
            return x.filename.CompareTo(y.filename);
        }
    }
    class ShortcutDataComparer : ColumnComparer<ShortcutData> {
        /// <summary>
        /// Clicks on non-sortable columns are refused before the base class can change the sort
        /// column.
        /// </summary>
        public override bool ColumnClick(int index) {
            if (!ShortcutData.SortableCol(index)) {
                return false;
            }
            return base.ColumnClick(index);
        }
        protected override int CompareImpl(ShortcutData x, ShortcutData y) {
            return ShortcutData.CompareCol(ColumnIndex, x, y);
        }
    }
    class ShortcutDatas : List<ShortcutData> {
        /// <summary>
        /// Row numbers above the removed row's No move down by one, keeping No contiguous. For
        /// example, Nos 0, 1 and 2 with 1 removed become 0 and 1. Index is then recomputed from the
        /// list positions.
        /// </summary>
        public new void RemoveAt(int index) {
            int no = this[index].No;
            foreach (var data in this) {
                if (data.No > no) {
                    --data.No;
                }
            }
            base.RemoveAt(index);
            UpdateIndexes();
        }
        protected void UpdateIndexes() {
            for (int i = 0; i < Count; ++i) {
                this[i].Index = i;
            }
        }
        public void UpdateCache() {
            UpdateIndexes();
        }
        /// <summary>
        /// Each row is cloned as well, so edits to the copy do not reach the rows of this list.
        /// </summary>
        public ShortcutDatas Clone() {
            var result = new ShortcutDatas();
            foreach (var data in this) {
                result.Add(data.Clone());
            }
            return result;
        }
        public int DirtyCount {
            get {
                int count = 0;
                foreach (var data in this) {
                    if (data.IsDirty) {
                        ++count;
                    }
                }
                return count;
            }
        }
    }
    class ShortcutDataListTask : ShellListTaskT<ShortcutData> {
        public List<ShellListErr> Errs = new List<ShellListErr>();
        public ShortcutDataListTask() {
            this.AddFolder = false;
        }
        /// <summary>
        /// Parent and child IDLs are joined into a full IDL. Non-.lnk items give null from
        /// ShortcutData.FromIdl.
        /// </summary>
        protected override ShortcutData FromIdl(ItemIDList parent, ItemIDList child, bool folder) {
            return ShortcutData.FromIdl(parent + child);
        }
        /// <summary>
        /// Searches folders are excluded. Items with FILESYSANCESTOR are treated as folders to
        /// descend into, checked before the file tests. Anything else must be both a file-system
        /// item and a link to become a row.
        /// </summary>
        protected override SLT_CHECK Check(ShellFolder shellFolder, ItemIDList idl) {
            SFGAO attribute = SFGAO.LINK | SFGAO.HIDDEN | SFGAO.FILESYSANCESTOR | SFGAO.FILESYSTEM;
            shellFolder.GetAttributesOf(idl, ref attribute);
            var displayName = shellFolder.GetDisplayNameOf(idl, SHGDN.FORPARSING | SHGDN.INFOLDER);
            if (ThisUtil.IsSearchesFolder(attribute, displayName, shellFolder, idl)) {
                return SLT_CHECK.NON_TARGET;
            }
            if ((attribute & SFGAO.FILESYSANCESTOR) != 0) {
                return SLT_CHECK.FOLDER;
            }
            if ((attribute & SFGAO.FILESYSTEM) == 0) {
                return SLT_CHECK.NON_TARGET;
            }
            if ((attribute & SFGAO.LINK) == 0) {
                return SLT_CHECK.NON_TARGET;
            }
            return SLT_CHECK.FILE;
        }
        /// <summary>
        /// Each error is recorded with its parent and child IDLs in Errs.
        /// </summary>
        protected override bool OnErr(ItemIDList parent, ItemIDList child, Exception err) {
            Errs.Add(ShellListErr.Create(parent, child, err));
            return false;
        }
    }
}
