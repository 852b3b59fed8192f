namespace ShortcutEditor {
    internal partial class FormMain {
        /// <summary>
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージド リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region デザイナーで生成されたコード

        /// <summary>
        /// デザイナー サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディターで変更しないでください。
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMain));
            this.dataGridView = new System.Windows.Forms.DataGridView();
            this.menuStrip = new System.Windows.Forms.MenuStrip();
            this.AddToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.AddFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.AddFolderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.DeleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.DeleteAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.EditToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.SearchFolderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ReplaceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ReplaceWorkingDirToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.UndoCellToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ReloadToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ViewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.SettingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.SavesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.SaveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.HelpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.AppAboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.RegistToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.OpenHomepageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.OpenUsageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.buttonSave = new System.Windows.Forms.Button();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.contextMenuStripCell = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.OpenCcToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ExplorerCcToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.UndoCellCcToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.CopyErrorCcToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStripRow = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.DeleteRcToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).BeginInit();
            this.menuStrip.SuspendLayout();
            this.contextMenuStripCell.SuspendLayout();
            this.contextMenuStripRow.SuspendLayout();
            this.SuspendLayout();
            // 
            // dataGridView
            // 
            this.dataGridView.AllowUserToAddRows = false;
            this.dataGridView.AllowUserToDeleteRows = false;
            this.dataGridView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView.Location = new System.Drawing.Point(0, 36);
            this.dataGridView.Margin = new System.Windows.Forms.Padding(5, 4, 5, 4);
            this.dataGridView.Name = "dataGridView";
            this.dataGridView.RowHeadersWidth = 62;
            this.dataGridView.RowTemplate.Height = 21;
            this.dataGridView.Size = new System.Drawing.Size(1040, 351);
            this.dataGridView.TabIndex = 1;
            this.dataGridView.VirtualMode = true;
            this.dataGridView.CellContextMenuStripNeeded += new System.Windows.Forms.DataGridViewCellContextMenuStripNeededEventHandler(this.dataGridView_CellContextMenuStripNeeded);
            this.dataGridView.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.dataGridView_CellFormatting);
            this.dataGridView.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.dataGridView_CellPainting);
            this.dataGridView.CellToolTipTextNeeded += new System.Windows.Forms.DataGridViewCellToolTipTextNeededEventHandler(this.dataGridView_CellToolTipTextNeeded);
            this.dataGridView.CellValueNeeded += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.dataGridView_CellValueNeeded);
            this.dataGridView.CellValuePushed += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.dataGridView_CellValuePushed);
            this.dataGridView.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGridView_ColumnHeaderMouseClick);
            this.dataGridView.RowErrorTextNeeded += new System.Windows.Forms.DataGridViewRowErrorTextNeededEventHandler(this.dataGridView_RowErrorTextNeeded);
            this.dataGridView.SelectionChanged += new System.EventHandler(this.dataGridView_SelectionChanged);
            // 
            // menuStrip
            // 
            this.menuStrip.GripMargin = new System.Windows.Forms.Padding(2, 2, 0, 2);
            this.menuStrip.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.AddToolStripMenuItem,
            this.EditToolStripMenuItem,
            this.ViewToolStripMenuItem,
            this.SavesToolStripMenuItem,
            this.HelpToolStripMenuItem});
            this.menuStrip.Location = new System.Drawing.Point(0, 0);
            this.menuStrip.Name = "menuStrip";
            this.menuStrip.Padding = new System.Windows.Forms.Padding(10, 3, 0, 3);
            this.menuStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.menuStrip.Size = new System.Drawing.Size(1040, 35);
            this.menuStrip.TabIndex = 0;
            this.menuStrip.Text = "menuStrip1";
            // 
            // AddToolStripMenuItem
            // 
            this.AddToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.AddFileToolStripMenuItem,
            this.AddFolderToolStripMenuItem,
            this.toolStripSeparator3,
            this.DeleteToolStripMenuItem,
            this.DeleteAllToolStripMenuItem});
            this.AddToolStripMenuItem.Name = "AddToolStripMenuItem";
            this.AddToolStripMenuItem.Size = new System.Drawing.Size(86, 29);
            this.AddToolStripMenuItem.Text = "追加(&A)";
            // 
            // AddFileToolStripMenuItem
            // 
            this.AddFileToolStripMenuItem.Name = "AddFileToolStripMenuItem";
            this.AddFileToolStripMenuItem.Size = new System.Drawing.Size(322, 34);
            this.AddFileToolStripMenuItem.Text = "ファイルを追加(&O)...";
            // 
            // AddFolderToolStripMenuItem
            // 
            this.AddFolderToolStripMenuItem.Name = "AddFolderToolStripMenuItem";
            this.AddFolderToolStripMenuItem.Size = new System.Drawing.Size(322, 34);
            this.AddFolderToolStripMenuItem.Text = "フォルダーを指定して追加(&F)...";
            this.AddFolderToolStripMenuItem.ToolTipText = "フォルダーに含まれるショートカットファイルを編集対象として追加します";
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(319, 6);
            // 
            // DeleteToolStripMenuItem
            // 
            this.DeleteToolStripMenuItem.Name = "DeleteToolStripMenuItem";
            this.DeleteToolStripMenuItem.ShortcutKeyDisplayString = "";
            this.DeleteToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.Delete;
            this.DeleteToolStripMenuItem.Size = new System.Drawing.Size(322, 34);
            this.DeleteToolStripMenuItem.Text = "選択行を削除(&D)";
            this.DeleteToolStripMenuItem.ToolTipText = "選択されている行を削除します。ファイルを削除することもできます";
            // 
            // DeleteAllToolStripMenuItem
            // 
            this.DeleteAllToolStripMenuItem.Name = "DeleteAllToolStripMenuItem";
            this.DeleteAllToolStripMenuItem.Size = new System.Drawing.Size(322, 34);
            this.DeleteAllToolStripMenuItem.Text = "リストを空にする";
            this.DeleteAllToolStripMenuItem.ToolTipText = "リストを空にします";
            // 
            // EditToolStripMenuItem
            // 
            this.EditToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.SearchFolderToolStripMenuItem,
            this.ReplaceToolStripMenuItem,
            this.ReplaceWorkingDirToolStripMenuItem,
            this.toolStripSeparator4,
            this.UndoCellToolStripMenuItem,
            this.ReloadToolStripMenuItem});
            this.EditToolStripMenuItem.Name = "EditToolStripMenuItem";
            this.EditToolStripMenuItem.Size = new System.Drawing.Size(83, 29);
            this.EditToolStripMenuItem.Text = "編集(&E)";
            // 
            // SearchFolderToolStripMenuItem
            // 
            this.SearchFolderToolStripMenuItem.Name = "SearchFolderToolStripMenuItem";
            this.SearchFolderToolStripMenuItem.Size = new System.Drawing.Size(383, 34);
            this.SearchFolderToolStripMenuItem.Text = "フォルダを指定してリンク先を検索(&S)...";
            this.SearchFolderToolStripMenuItem.ToolTipText = "選択行が無い場合は、全行が対象になります";
            // 
            // ReplaceToolStripMenuItem
            // 
            this.ReplaceToolStripMenuItem.Name = "ReplaceToolStripMenuItem";
            this.ReplaceToolStripMenuItem.Size = new System.Drawing.Size(383, 34);
            this.ReplaceToolStripMenuItem.Text = "置換(&R)...";
            this.ReplaceToolStripMenuItem.ToolTipText = "既定では、選択セルが対象になります";
            // 
            // ReplaceWorkingDirToolStripMenuItem
            // 
            this.ReplaceWorkingDirToolStripMenuItem.Name = "ReplaceWorkingDirToolStripMenuItem";
            this.ReplaceWorkingDirToolStripMenuItem.Size = new System.Drawing.Size(383, 34);
            this.ReplaceWorkingDirToolStripMenuItem.Text = "作業用フォルダーの一括変更(&W)...";
            this.ReplaceWorkingDirToolStripMenuItem.ToolTipText = "作業用フォルダーにリンク先フォルダーをコピーします";
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(380, 6);
            // 
            // UndoCellToolStripMenuItem
            // 
            this.UndoCellToolStripMenuItem.Name = "UndoCellToolStripMenuItem";
            this.UndoCellToolStripMenuItem.Size = new System.Drawing.Size(383, 34);
            this.UndoCellToolStripMenuItem.Text = "編集前の状態に戻す(&I)";
            this.UndoCellToolStripMenuItem.ToolTipText = "選択中のセルの値を追加した時の値に戻します";
            // 
            // ReloadToolStripMenuItem
            // 
            this.ReloadToolStripMenuItem.Name = "ReloadToolStripMenuItem";
            this.ReloadToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.R | System.Windows.Forms.Keys.Control)));
            this.ReloadToolStripMenuItem.Size = new System.Drawing.Size(383, 34);
            this.ReloadToolStripMenuItem.Text = "最新の状態に更新(&R)";
            // 
            // ViewToolStripMenuItem
            // 
            this.ViewToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.SettingToolStripMenuItem});
            this.ViewToolStripMenuItem.Name = "ViewToolStripMenuItem";
            this.ViewToolStripMenuItem.Size = new System.Drawing.Size(85, 29);
            this.ViewToolStripMenuItem.Text = "表示(&V)";
            // 
            // SettingToolStripMenuItem
            // 
            this.SettingToolStripMenuItem.Name = "SettingToolStripMenuItem";
            this.SettingToolStripMenuItem.Size = new System.Drawing.Size(182, 34);
            this.SettingToolStripMenuItem.Text = "設定(&S)...";
            this.SettingToolStripMenuItem.ToolTipText = "設定画面を表示します";
            // 
            // SavesToolStripMenuItem
            // 
            this.SavesToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.SaveToolStripMenuItem});
            this.SavesToolStripMenuItem.Name = "SavesToolStripMenuItem";
            this.SavesToolStripMenuItem.Size = new System.Drawing.Size(84, 29);
            this.SavesToolStripMenuItem.Text = "保存(&S)";
            // 
            // SaveToolStripMenuItem
            // 
            this.SaveToolStripMenuItem.Name = "SaveToolStripMenuItem";
            this.SaveToolStripMenuItem.Size = new System.Drawing.Size(285, 34);
            this.SaveToolStripMenuItem.Text = "編集結果を保存する(&S)";
            this.SaveToolStripMenuItem.ToolTipText = "選択行が無い場合は、全行が対象になります。ファイル名を変更するとリネームになります";
            // 
            // HelpToolStripMenuItem
            // 
            this.HelpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.AppAboutToolStripMenuItem,
            this.RegistToolStripMenuItem,
            this.toolStripSeparator2,
            this.OpenHomepageToolStripMenuItem,
            this.OpenUsageToolStripMenuItem});
            this.HelpToolStripMenuItem.Name = "HelpToolStripMenuItem";
            this.HelpToolStripMenuItem.Size = new System.Drawing.Size(95, 29);
            this.HelpToolStripMenuItem.Text = "ヘルプ(&H)";
            // 
            // AppAboutToolStripMenuItem
            // 
            this.AppAboutToolStripMenuItem.Name = "AppAboutToolStripMenuItem";
            this.AppAboutToolStripMenuItem.Size = new System.Drawing.Size(272, 34);
            this.AppAboutToolStripMenuItem.Text = "バージョン情報(&A)...";
            this.AppAboutToolStripMenuItem.ToolTipText = "バージョン画面を表示します";
            // 
            // RegistToolStripMenuItem
            // 
            this.RegistToolStripMenuItem.Name = "RegistToolStripMenuItem";
            this.RegistToolStripMenuItem.Size = new System.Drawing.Size(272, 34);
            this.RegistToolStripMenuItem.Text = "製品登録(&R)...";
            this.RegistToolStripMenuItem.ToolTipText = "製品登録画面を表示します";
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(269, 6);
            // 
            // OpenHomepageToolStripMenuItem
            // 
            this.OpenHomepageToolStripMenuItem.Name = "OpenHomepageToolStripMenuItem";
            this.OpenHomepageToolStripMenuItem.Size = new System.Drawing.Size(272, 34);
            this.OpenHomepageToolStripMenuItem.Text = "ホームページを開く(&H)";
            this.OpenHomepageToolStripMenuItem.ToolTipText = "ホームページを既定のウェブブラウザーで開きます";
            // 
            // OpenUsageToolStripMenuItem
            // 
            this.OpenUsageToolStripMenuItem.Name = "OpenUsageToolStripMenuItem";
            this.OpenUsageToolStripMenuItem.Size = new System.Drawing.Size(272, 34);
            this.OpenUsageToolStripMenuItem.Text = "使い方ページを開く(&U)";
            this.OpenUsageToolStripMenuItem.ToolTipText = "使い方ページを既定のウェブページで開きます";
            // 
            // buttonSave
            // 
            this.buttonSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonSave.Location = new System.Drawing.Point(792, 402);
            this.buttonSave.Margin = new System.Windows.Forms.Padding(5, 4, 5, 4);
            this.buttonSave.Name = "buttonSave";
            this.buttonSave.Size = new System.Drawing.Size(232, 40);
            this.buttonSave.TabIndex = 2;
            this.buttonSave.Text = "編集結果を保存する";
            this.toolTip.SetToolTip(this.buttonSave, "選択行が無い場合は、全行が対象になります。ファイル名を変更するとリネームになります");
            this.buttonSave.UseVisualStyleBackColor = true;
            // 
            // contextMenuStripCell
            // 
            this.contextMenuStripCell.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.contextMenuStripCell.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.OpenCcToolStripMenuItem,
            this.ExplorerCcToolStripMenuItem,
            this.toolStripSeparator5,
            this.UndoCellCcToolStripMenuItem,
            this.toolStripSeparator1,
            this.CopyErrorCcToolStripMenuItem});
            this.contextMenuStripCell.Name = "contextMenuStrip";
            this.contextMenuStripCell.Size = new System.Drawing.Size(289, 144);
            // 
            // OpenCcToolStripMenuItem
            // 
            this.OpenCcToolStripMenuItem.Name = "OpenCcToolStripMenuItem";
            this.OpenCcToolStripMenuItem.Size = new System.Drawing.Size(288, 32);
            this.OpenCcToolStripMenuItem.Text = "ショートカットファイルを開く(&O)";
            // 
            // ExplorerCcToolStripMenuItem
            // 
            this.ExplorerCcToolStripMenuItem.Name = "ExplorerCcToolStripMenuItem";
            this.ExplorerCcToolStripMenuItem.Size = new System.Drawing.Size(288, 32);
            this.ExplorerCcToolStripMenuItem.Text = "エクスプローラーで表示(&E)";
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(285, 6);
            // 
            // UndoCellCcToolStripMenuItem
            // 
            this.UndoCellCcToolStripMenuItem.Name = "UndoCellCcToolStripMenuItem";
            this.UndoCellCcToolStripMenuItem.Size = new System.Drawing.Size(288, 32);
            this.UndoCellCcToolStripMenuItem.Text = "編集前の状態に戻す(&I)";
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(285, 6);
            // 
            // CopyErrorCcToolStripMenuItem
            // 
            this.CopyErrorCcToolStripMenuItem.Name = "CopyErrorCcToolStripMenuItem";
            this.CopyErrorCcToolStripMenuItem.Size = new System.Drawing.Size(288, 32);
            this.CopyErrorCcToolStripMenuItem.Text = "エラー情報をコピーする";
            // 
            // contextMenuStripRow
            // 
            this.contextMenuStripRow.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.contextMenuStripRow.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.DeleteRcToolStripMenuItem});
            this.contextMenuStripRow.Name = "contextMenuStripRow";
            this.contextMenuStripRow.Size = new System.Drawing.Size(212, 36);
            // 
            // DeleteRcToolStripMenuItem
            // 
            this.DeleteRcToolStripMenuItem.Name = "DeleteRcToolStripMenuItem";
            this.DeleteRcToolStripMenuItem.Size = new System.Drawing.Size(211, 32);
            this.DeleteRcToolStripMenuItem.Text = "選択行を削除(&D)";
            // 
            // FormMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(10F, 18F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1040, 454);
            this.Controls.Add(this.buttonSave);
            this.Controls.Add(this.dataGridView);
            this.Controls.Add(this.menuStrip);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuStrip;
            this.Margin = new System.Windows.Forms.Padding(5, 4, 5, 4);
            this.Name = "FormMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "ショートカットファイルを編集するノ";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormMain_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).EndInit();
            this.menuStrip.ResumeLayout(false);
            this.menuStrip.PerformLayout();
            this.contextMenuStripCell.ResumeLayout(false);
            this.contextMenuStripRow.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.DataGridView dataGridView;
        private System.Windows.Forms.MenuStrip menuStrip;
        private System.Windows.Forms.ToolStripMenuItem AddToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem AddFolderToolStripMenuItem;
        private System.Windows.Forms.Button buttonSave;
        private System.Windows.Forms.ToolStripMenuItem EditToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem SearchFolderToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ReplaceToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem SavesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem SaveToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem HelpToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem RegistToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem AppAboutToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem OpenHomepageToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem OpenUsageToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem DeleteAllToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem DeleteToolStripMenuItem;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripCell;
        private System.Windows.Forms.ToolStripMenuItem ExplorerCcToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem UndoCellCcToolStripMenuItem;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripRow;
        private System.Windows.Forms.ToolStripMenuItem DeleteRcToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripMenuItem UndoCellToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem AddFileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ReloadToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem OpenCcToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripMenuItem ReplaceWorkingDirToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ViewToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem SettingToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem CopyErrorCcToolStripMenuItem;
    }
}
