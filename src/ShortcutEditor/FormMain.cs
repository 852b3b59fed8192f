/*
 * Main window of the shortcut editor. It holds a ShortcutDatas list that the DataGridView shows in
 * virtual mode: grid callbacks read, write, style and paint cells through datas by row index, and
 * each one first checks that the index lies inside datas. The constructor creates every command,
 * hooks it to menu items, the save button or grid mouse events, and subscribes OnChangeList to the
 * commands that raise ListChanged. Adding, updating, preview changes, sorting and cell edits all
 * end in OnChangeList, which refreshes the cache of datas and re-evaluates Can() on the commands
 * to enable menu items; OnChangeSelection does the same without the cache refresh. On Unix, grid
 * events that are not raised are emulated from ones that are, and closing asks for confirmation
 * when dirty items exist before storing the layout into Settings.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace ShortcutEditor {
    // #AUITVA メインウィンドウ
    internal partial class FormMain : Form {

        // #IXUNZT DataGridView

        public DataGridView DataGridView { get { return dataGridView; } }

        // #DDQWMM データを取得
        public ShortcutDatas Datas { get { return datas; } }
        /// <summary>
        /// Grid row i is datas[i], so sorting datas reorders the grid; the commands receive this
        /// same instance in the constructor, so assigning a new list here would leave them pointing
        /// at the old one.
        /// </summary>
        private ShortcutDatas datas = new ShortcutDatas();
        /// <summary>
        /// Holds the state set by header clicks; it is used both for sorting and by
        /// ClearIfNotSorted after the list or a cell changes.
        /// </summary>
        private ShortcutDataComparer comparer = new ShortcutDataComparer();

        // 置換プレビューします
        private Replace replacePreview;

        // #KSVIQS 現在の選択行のダーティの数。選択行が無い場合は全体
        public int SelectedDirtyCount {
            // With 3 rows selected, 1 of them dirty, the result is 1 even if 10 items are dirty
            // overall; only an empty selection falls back to the whole-list count.
            get {
                if (dataGridView.SelectedRows.Count == 0) return datas.DirtyCount;
                int count = 0;
                foreach (DataGridViewRow row in dataGridView.SelectedRows) {
                    // A virtual-mode row index is the datas index, so the row is looked up
                    // directly.
                    if (datas[row.Index].IsDirty) ++count;
                }
                return count;
            }
        }

        // #XNXWZJ 現在の選択行のデータのクローン。選択行が無い場合は全行
        public ShortcutDatas CloneSelectedDatas() {
            // The result follows the order of SelectedRows, not list order; each item is cloned,
            // so the caller can change the copies without altering datas.
            if (dataGridView.SelectedRows.Count == 0) {
                return datas.Clone();
            } else {
                var items = new ShortcutDatas();
                foreach (DataGridViewRow row in dataGridView.SelectedRows) {
                    items.Add(datas[row.Index].Clone());
                }
                return items;
            }
        }
        #region コマンド
        /// <summary>
        /// Each command is created once in the constructor; OnChangeList and OnChangeSelection call
        /// Can() on them, so neither may run before that.
        /// </summary>
        public AddFolderCommand AddFolderCommand;
        public AddFileCommand AddFileCommand;
        public SettingCommand SettingCommand;
        public SearchFolderCommand SearchFolderCommand;
        public DeleteCommand DeleteCommand;
        public BELLERO.GridViewDeleteAllCommand DeleteAllCommand;
        public ReplaceCommand ReplaceCommand;
        public ReplaceWorkingDirCommand ReplaceWorkingDirCommand;
        public UndoCellCommand UndoCellCommand;
        public ReloadCommand ReloadCommand;
        public SaveCommand SaveCommand;
        public RegistCommand RegistCommand;
        public BELLERO.AppAboutCommand AppAboutCommand;
        public BELLERO.OpenUrlCommand OpenHomepageCommand;
        public BELLERO.OpenUrlCommand OpenUsageCommand;
        public OpenCellCommand OpenCellCommand;
        public ExplorerCommand ExplorerCommand;
        public BELLERO.GridViewRSelectCommand RSelectCommand;
        public CopyErrorCommand CopyErrorCommand;
        #endregion

        #region フルスクリーン
        /// <summary>
        /// Created after the font is applied; FormMain_FormClosing reads IsFullscreen and
        /// NormalBounds from it.
        /// </summary>
        private BELLERO.FullscreenManager fullscreenManager;
        #endregion

        // #FQEOAP データグリッドを使用できます
        public FormMain() {
            // Every control used below is created here, so it must run first.
            InitializeComponent();

            // 外観
            OnChangeSettings();

            // コントロール エイリアス
            var view = dataGridView;

            // コマンドを初期化します
            this.AddFolderCommand = new AddFolderCommand(this);
            this.AddFolderToolStripMenuItem.Click += AddFolderCommand.Click;

            this.AddFileCommand = new AddFileCommand(this);
            this.AddFileToolStripMenuItem.Click += AddFileCommand.Click;

            // ListChanged runs OnChangeList, so the cache and the menu states follow a deletion.
            this.DeleteCommand = new DeleteCommand(this, view, datas);
            this.DeleteToolStripMenuItem.Click += DeleteCommand.Click;
            // The row-header context menu uses the same command as the menu item.
            this.DeleteRcToolStripMenuItem.Click += DeleteCommand.Click;
            this.DeleteCommand.ListChanged += OnChangeList;

            // The same ListChanged hookup as for DeleteCommand.
            this.DeleteAllCommand = new BELLERO.GridViewDeleteAllCommand(this, view, datas);
            this.DeleteAllToolStripMenuItem.Click += DeleteAllCommand.Click;
            this.DeleteAllCommand.ListChanged += OnChangeList;

            this.SettingCommand = new SettingCommand(this);
            this.SettingToolStripMenuItem.Click += SettingCommand.Click;

            this.SearchFolderCommand = new SearchFolderCommand(this);
            this.SearchFolderToolStripMenuItem.Click += SearchFolderCommand.Click;

            this.ReplaceCommand = new ReplaceCommand(this);
            this.ReplaceToolStripMenuItem.Click += ReplaceCommand.Click;

            this.ReplaceWorkingDirCommand = new ReplaceWorkingDirCommand(this);
            this.ReplaceWorkingDirToolStripMenuItem.Click += ReplaceWorkingDirCommand.Click;

            this.UndoCellCommand = new UndoCellCommand(this, view, datas);
            this.UndoCellToolStripMenuItem.Click += UndoCellCommand.Click;
            // The Edit menu and the cell context menu share one undo command.
            this.UndoCellCcToolStripMenuItem.Click += UndoCellCommand.Click;

            this.ReloadCommand = new ReloadCommand(this, view, datas);
            this.ReloadToolStripMenuItem.Click += ReloadCommand.Click;

            this.SaveCommand = new SaveCommand(this);
            this.SaveToolStripMenuItem.Click += this.SaveCommand.Click;
            // The save button and the menu item share one command; OnChangeList enables both from
            // the same Can().
            this.buttonSave.Click += this.SaveCommand.Click;

            this.RegistCommand = new RegistCommand(this);
            this.RegistToolStripMenuItem.Click += this.RegistCommand.Click;

            this.AppAboutCommand = new BELLERO.AppAboutCommand(this);
            this.AppAboutToolStripMenuItem.Click += AppAboutCommand.Click;

            // Both URL commands take their address from resources.
            this.OpenHomepageCommand = new BELLERO.OpenUrlCommand(this, Properties.Resources.StringHomepageUrl);
            this.OpenHomepageToolStripMenuItem.Click += OpenHomepageCommand.Click;

            this.OpenUsageCommand = new BELLERO.OpenUrlCommand(this, Properties.Resources.StringUsageUrl);
            this.OpenUsageToolStripMenuItem.Click += OpenUsageCommand.Click;

            this.OpenCellCommand = new OpenCellCommand(this, view, datas);
            // OpenCellCommand and ExplorerCommand both subscribe to CellMouseDoubleClick, so every
            // double click runs both handlers in this order; any split of work between them lies
            // in their CellClickL methods.
            this.dataGridView.CellMouseDoubleClick += this.OpenCellCommand.CellClickL;
            this.OpenCcToolStripMenuItem.Click += this.OpenCellCommand.Click;

            this.ExplorerCommand = new ExplorerCommand(this, view, datas);
            this.dataGridView.CellMouseDoubleClick += this.ExplorerCommand.CellClickL;
            this.ExplorerCcToolStripMenuItem.Click += this.ExplorerCommand.Click;

            this.RSelectCommand = new BELLERO.GridViewRSelectCommand(this, view, datas);
            // RSelectCommand has no menu item and only listens to CellMouseDown.
            this.dataGridView.CellMouseDown += this.RSelectCommand.CellClickR;

            this.CopyErrorCommand = new CopyErrorCommand(this, view, datas);
            this.CopyErrorCcToolStripMenuItem.Click += this.CopyErrorCommand.Click;

            // Mono の DataGridView は CellContextMenuStripNeeded, RowErrorTextNeeded,
            // CellToolTipTextNeeded を上げないので、上げるイベントから同じハンドラーを呼びます
            if (Environment.OSVersion.Platform == PlatformID.Unix) {
                // The cell menu is built by the same handler used on Windows, so its enabling
                // logic is shared.
                this.dataGridView.MouseUp += (s, e) => {
                    var hit = dataGridView.HitTest(e.X, e.Y);
                    // Only a right click over some part of the grid continues; a click on empty
                    // space returns.
                    if (e.Button != MouseButtons.Right || hit.Type == DataGridViewHitTestType.None) return;
                    // Mono は今のセルの右クリックでも編集を始めるので、メニューの前に終えます
                    dataGridView.EndEdit();
                    // A hit on a row header has ColumnIndex -1, which the handler turns into the
                    // row menu.
                    var menu = new DataGridViewCellContextMenuStripNeededEventArgs(hit.ColumnIndex, hit.RowIndex);
                    dataGridView_CellContextMenuStripNeeded(s, menu);
                    // The handler may leave ContextMenuStrip null (for example on a column
                    // header), and then no menu is shown.
                    if (menu.ContextMenuStrip != null) menu.ContextMenuStrip.Show(dataGridView, e.Location);
                };
                // The error text is computed before each row paints and written to the row's
                // ErrorText.
                this.dataGridView.RowPrePaint += (s, e) => {
                    var args = NewEventArgs<DataGridViewRowErrorTextNeededEventArgs>(e.RowIndex, null);
                    dataGridView_RowErrorTextNeeded(s, args);
                    // The text is taken from args, so a row without an error gets its ErrorText
                    // set from the null result.
                    dataGridView.Rows[e.RowIndex].ErrorText = args.ErrorText;
                };
                this.dataGridView.CellMouseEnter += (s, e) => {
                    // The empty string is the starting tooltip text; the handler replaces it only
                    // for valid cells.
                    var args = NewEventArgs<DataGridViewCellToolTipTextNeededEventArgs>("", e.RowIndex, e.ColumnIndex);
                    dataGridView_CellToolTipTextNeeded(s, args);
                    // Mono の ToolTip は空の文字列でも枠を出すので、null で消します
                    this.toolTip.SetToolTip(dataGridView, string.IsNullOrEmpty(args.ToolTipText) ? null : args.ToolTipText);
                };
                // Leaving a cell clears the tooltip so it does not linger over the next cell.
                this.dataGridView.CellMouseLeave += (s, e) => this.toolTip.SetToolTip(dataGridView, null);
            }

            // #RERBXT セルに表示するカラムのオブジェクトを追加
            dataGridView.Columns.AddRange(ShortcutData.CreateCols());

            // #AGDXQC カラムの幅を再現します
            BELLERO.GridViewUtil.ApplyWidth(dataGridView.Columns, Settings.Get.ColumnWidthes);

            // #KBVWUL アプリのフォントを適用し、その高さに行の高さを自動提供します
            BELLERO.FontUtil.ChangeFontUseAscent(this, BELLERO.FontPool.Get.GetFont(this.Font.SizeInPoints));

            // #TUMIFK フルスクリーン管理
            fullscreenManager = new BELLERO.FullscreenManager(this);

            // #LJCFMR 設定
            this.Bounds = BELLERO.SizeUtil.ForceInside(Settings.Get.NormalBounds, BELLERO.FormUtil.DesktopBounds());
            // Fullscreen wins when both flags are stored; the bounds assigned just before this
            // remain the base size either way.
            if (Settings.Get.IsFullscreen) {
                fullscreenManager.SetFullscreen(true);
            } else if (Settings.Get.IsMaximized) {
                this.WindowState = FormWindowState.Maximized;
            }

            // #REWXNN リストに影響を与えるものが、リスト変更を呼び出す
            OnChangeList(this, EventArgs.Empty);
        }

        // #JHAFPW 設定を反映する
        public void OnChangeSettings() {
            // Parses the separated string from Settings into ShortcutData.ArchiveExts; it runs
            // before any command exists and touches none.
            ShortcutData.ArchiveExts.FromSeparatedString(Settings.Get.ArchiveExts);
        }

        // #HWMLAV リストの状態が変化した
        public void OnChangeList(object sender, EventArgs e) {
            // The cache is refreshed before the Can() checks, so any check that reads cached state
            // sees the changed list.
            datas.UpdateCache();
            this.DeleteToolStripMenuItem.Enabled = this.DeleteCommand.Can();
            this.DeleteAllToolStripMenuItem.Enabled = this.DeleteAllCommand.Can();
            this.SearchFolderToolStripMenuItem.Enabled = this.SearchFolderCommand.Can();
            this.ReplaceToolStripMenuItem.Enabled = this.ReplaceCommand.Can();
            this.ReplaceWorkingDirToolStripMenuItem.Enabled = this.ReplaceWorkingDirCommand.Can();
            this.UndoCellToolStripMenuItem.Enabled = this.UndoCellCommand.Can();
            this.SaveToolStripMenuItem.Enabled = this.SaveCommand.Can();
            // The button mirrors the save menu item.
            this.buttonSave.Enabled = this.SaveCommand.Can();
        }

        // #QBRUTT 選択行が変わった
        public void OnChangeSelection(object sender, EventArgs e) {
            // The same enabling as OnChangeList but without UpdateCache, because a selection
            // change leaves the list contents unchanged.
            this.DeleteToolStripMenuItem.Enabled = this.DeleteCommand.Can();
            this.DeleteAllToolStripMenuItem.Enabled = this.DeleteAllCommand.Can();
            this.SearchFolderToolStripMenuItem.Enabled = this.SearchFolderCommand.Can();
            this.ReplaceToolStripMenuItem.Enabled = this.ReplaceCommand.Can();
            this.ReplaceWorkingDirToolStripMenuItem.Enabled = this.ReplaceWorkingDirCommand.Can();
            this.UndoCellToolStripMenuItem.Enabled = this.UndoCellCommand.Can();
            this.SaveToolStripMenuItem.Enabled = this.SaveCommand.Can();
            this.buttonSave.Enabled = this.SaveCommand.Can();
        }

        // #WMBOJR データを追加する
        public void AddData(List<ShortcutData> files) {
            // With 5 items and 3 new files, one of them already present, the two added get No 5
            // and 6, numAdd is 2 and numDup is 1.
            int no = datas.Count;
            int numDup = 0;
            int numAdd = 0;
            foreach (var file in files) {
                // まったくのデータの重複を排除
                if (datas.IndexOf(file) >= 0) {
                    ++numDup;
                    continue;
                }

                // 追加できそう
                ++numAdd;
                file.No = no;
                ++no;
                datas.Add(file);
            }

            StringBuilder sb = new StringBuilder();
            // The duplicate line is appended only when at least one duplicate was skipped.
            sb.Append(string.Format(Properties.Resources.StringAddData, numAdd));
            if (numDup > 0) {
                sb.Append("\r\n");
                sb.Append(string.Format(Properties.Resources.StringAddDupData, numDup));
            }

            // ソートをビューを汚さないクリア
            comparer.ClearIfNotSorted(dataGridView, datas);

            // 表示の最新状態へ
            dataGridView.RowCount = datas.Count;
            // OnChangeList runs only after RowCount is set, so the grid has the new rows before
            // the menus update.
            OnChangeList(this, EventArgs.Empty);

            // The summary dialog opens after the grid and the menus are updated.
            new BELLERO.FormQuery().QueryOK(this, sb.ToString());
        }

        // #GQSPPG 検索して置き換える
        public void UpdateData(List<ShortcutData> found, List<ShortcutData> foundSame, List<ShortcutData> notFound) {
            // All three counts go into the message, but only the found items are written back.
            int numFound = found.Count;
            int numFoundSame = foundSame.Count;
            int numNotFound = notFound.Count;
            foreach (var dat in found) {
                var index = dat.Index;
                // Each item replaces the entry at its own Index, so Index must still point to that
                // item's position in datas.
                datas[index] = dat;
            }

            // In virtual mode the grid asks for values again, so refreshing the visible cells is
            // enough.
            BELLERO.GridViewUtil.UpdateVisibleCells(dataGridView);

            StringBuilder sb = new StringBuilder();
            sb.Append(string.Format(Properties.Resources.StringUpdateData, numFound));
            if (numFoundSame > 0) {
                sb.Append("\r\n");
                sb.Append(string.Format(Properties.Resources.StringUpdateFoundSameData, numFoundSame));
            }
            if (numNotFound > 0) {
                sb.Append("\r\n");
                sb.Append(string.Format(Properties.Resources.StringUpdateNotFoundData, numNotFound));
            }
            OnChangeList(this, EventArgs.Empty);

            new BELLERO.FormQuery().QueryOK(this, sb.ToString());
        }

        // #BVUGZH 置き換えをプレビューする
        public void SetReplacePreview(Replace replace) {
            // CompareSet takes replacePreview by ref; when it returns false, nothing is redrawn
            // and the menus are not updated.
            if (!BELLERO.Util.CompareSet(ref replacePreview, replace)) return;
            BELLERO.GridViewUtil.UpdateVisibleCells(dataGridView);
            OnChangeList(this, EventArgs.Empty);
        }

        #region ウィンドウイベント
        // #HOGGPH 閉じようとした
        private void FormMain_FormClosing(object sender, FormClosingEventArgs e) {
            // Any answer other than Yes cancels the close and also skips saving the settings.
            if (datas.DirtyCount > 0) {
                BELLERO.FormQuery formQ = new BELLERO.FormQuery();
                string msgQ = Properties.Resources.StringQueryDirtyClose;
                if (formQ.QueryYesNo(this, msgQ) != DialogResult.Yes) {
                    e.Cancel = true;
                    return;
                }
            }

            // 設定保存
            BELLERO.GridViewUtil.StoreWidth(Settings.Get.ColumnWidthes, dataGridView.Columns);
            Settings.Get.IsMaximized = WindowState == FormWindowState.Maximized;
            Settings.Get.IsFullscreen = fullscreenManager.IsFullscreen;
            // The normal bounds come from fullscreenManager rather than Bounds, which may reflect
            // the maximized or fullscreen size.
            Settings.Get.NormalBounds = fullscreenManager.NormalBounds;

            // It runs before SaveSettings, so anything it changes in Settings.Get is included in
            // the save.
            BELLERO.PeriodManager.Get.SetSettingEnd(Settings.Get);
            Settings.Get.SaveSettings(this);
        }
        #endregion

        #region ダググリッドのコールバック
        private void dataGridView_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e) {
            // Rows outside datas, such as index -1 or a RowCount not yet updated, get no value.
            if (e.RowIndex < 0 || e.RowIndex >= datas.Count) return;
            bool selected = dataGridView[e.ColumnIndex, e.RowIndex].Selected;
            // The replace preview is passed only for selected cells; every other cell gets null
            // and shows its stored value.
            e.Value = datas[e.RowIndex].GetCol(e.ColumnIndex, selected ? replacePreview : null);
        }

        private void dataGridView_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e) {
            if (e.RowIndex < 0 || e.RowIndex >= datas.Count) return;
            // The item edits the CellStyle object in place for its column.
            datas[e.RowIndex].UpdateColStyle(e.ColumnIndex, e.CellStyle);
        }

        private void dataGridView_CellValuePushed(object sender, DataGridViewCellValueEventArgs e) {
            if (e.RowIndex < 0 || e.RowIndex >= datas.Count) return;
            // 名前，filename，ファイルは，表示更新が必要になるため
            if (datas[e.RowIndex].SetCol(e.ColumnIndex, e.Value)) {
                // When SetCol returns true, column 6 of the same row is refreshed as well as the
                // edited cell.
                int colTo = 6;
                dataGridView.UpdateCellValue(colTo, e.RowIndex);
            }
            // #NJEFXL ソートのクリア
            comparer.ClearIfNotSorted(dataGridView, datas);

            // #DMCRCZ 内部のキャッシュの更新と，画面の更新
            OnChangeList(this, EventArgs.Empty);
        }

        private void dataGridView_RowErrorTextNeeded(object sender, DataGridViewRowErrorTextNeededEventArgs e) {
            if (e.RowIndex < 0 || e.RowIndex >= datas.Count) return;
            // A null ErrorText clears any error shown earlier on the row.
            if (datas[e.RowIndex].Err == null) {
                e.ErrorText = null;
            } else {
                e.ErrorText = datas[e.RowIndex].Err.Message;
            }
        }

        private void dataGridView_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e) {
            // Only a left click can sort, and only when ColumnClick reports true.
            if (e.Button != MouseButtons.Left) return;
            if (!comparer.ColumnClick(e.ColumnIndex)) return;
            BELLERO.GridViewUtil.SetSortGryph(dataGridView, comparer);
            // Sorting reorders datas itself; Invalidate then repaints, and the grid fetches the
            // values again.
            datas.Sort(comparer);
            dataGridView.Invalidate();
            OnChangeList(this, e);
        }

        private void dataGridView_SelectionChanged(object sender, EventArgs e) {
            OnChangeSelection(sender, e);
        }

        private void dataGridView_CellContextMenuStripNeeded(object sender, DataGridViewCellContextMenuStripNeededEventArgs e) {
            // All three commands see the event before the menu is chosen, even for header clicks.
            this.OpenCellCommand.CellContextMenuStripNeeded(sender, e);
            this.ExplorerCommand.CellContextMenuStripNeeded(sender, e);
            this.CopyErrorCommand.CellContextMenuStripNeeded(sender, e);

            // ColumnIndex below 0 means the row header, which gets the row menu.
            if (e.ColumnIndex < 0) {
                this.DeleteRcToolStripMenuItem.Enabled = this.DeleteCommand.Can();
                e.ContextMenuStrip = this.contextMenuStripRow;
                return;
            }
            // A column header has RowIndex -1 and gets no menu.
            if (e.RowIndex < 0) { return; }
            this.OpenCcToolStripMenuItem.Enabled = this.OpenCellCommand.Can();
            this.ExplorerCcToolStripMenuItem.Enabled = this.ExplorerCommand.Can();
            this.CopyErrorCcToolStripMenuItem.Enabled = this.CopyErrorCommand.Can();
            this.UndoCellCcToolStripMenuItem.Enabled = this.UndoCellCommand.Can();
            e.ContextMenuStrip = this.contextMenuStripCell;
        }

        // Mono: コンストラクターが internal のイベント引数を作ります (引数の順は Mono のもの)
        private static T NewEventArgs<T>(params object[] values) {
            // The values must match a non-public constructor in type and order, otherwise
            // CreateInstance throws.
            return (T)Activator.CreateInstance(typeof(T), BindingFlags.Instance | BindingFlags.NonPublic, null, values, null);
        }

        private void dataGridView_CellToolTipTextNeeded(object sender, DataGridViewCellToolTipTextNeededEventArgs e) {
            if (e.RowIndex < 0) return;
            if (e.ColumnIndex < 0) return;
            if (e.RowIndex >= datas.Count) return;
            // The tooltip is only set for a valid data cell; header cells keep whatever text the
            // grid supplied.
            e.ToolTipText = datas[e.RowIndex].GetToolTipText(e.ColumnIndex);
        }

        private void dataGridView_CellPainting(object sender, DataGridViewCellPaintingEventArgs e) {
            if (e.RowIndex < 0) return;
            if (e.ColumnIndex < 0) return;
            if (e.RowIndex >= datas.Count) return;
            // Header cells and rows outside datas are left to the grid's default painting.
            datas[e.RowIndex].CustomDrawCell(e);
        }
        #endregion
    }
}
