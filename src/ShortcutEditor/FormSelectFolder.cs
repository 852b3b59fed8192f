/*
 * Modal dialog for picking one folder from a shell tree rooted at RootIDList, together with
 * whether to include subfolders and a depth limit. Load restores the saved window bounds, fills
 * the tree and preselects SelectedIDList when the tree can reach it. OK replaces SelectedIDList
 * with the chosen node's absolute ID list. UpdateCtrl runs on load, on selection and on checkbox
 * changes. It enables the depth box only while subfolders are included, and enables OK only when a
 * ShellTreeNode is selected. Closing saves the bounds and clears the tree's pending tasks.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BELLERO;

namespace ShortcutEditor
{
    /// <summary>
    /// フォルダー選択ダイアログ。シェルのフォルダーツリーから一つ選ぶ。
    /// </summary>
    class FormSelectFolder : Form
    {
        private ShellTreeView treeView;
        private CheckBox checkBoxChildren;
        private Label labelLevel;
        private NumericUpDown numericLevel;
        private Button buttonOK;
        private Button buttonCancel;
        private Panel panelBottom;

        /// <summary>
        /// ツリーの根
        /// </summary>
        public ItemIDList RootIDList;

        /// <summary>
        /// 根をノードとして表示するか
        /// </summary>
        public bool AddRoot;

        /// <summary>
        /// 選択されたフォルダー。開く前に設定すると、そのフォルダーを選択して開く。
        /// </summary>
        public ItemIDList SelectedIDList;

        public FormSelectFolder()
        {
            InitializeComponent();

            FontUtil.ChangeFontNoSize(this, FontPool.Get.GetFont(this.Font.SizeInPoints));
        }

        /// <summary>
        /// 隠しフォルダーを表示するか
        /// </summary>
        public bool ShowHidden
        {
            get { return treeView.ShowHidden; }
            set { treeView.ShowHidden = value; }
        }

        /// <summary>
        /// サブフォルダーを含むか
        /// </summary>
        public bool AddChildren
        {
            get { return checkBoxChildren.Checked; }
            set { checkBoxChildren.Checked = value; }
        }

        /// <summary>
        /// 再帰最大階層数。-1 は無制限。
        /// </summary>
        public int MaxLevel
        {
            // NumericUpDown holds a decimal. The range is -1 to 999, where -1 means no limit.
            get { return (int)numericLevel.Value; }
            // Clamped because NumericUpDown throws outside Minimum..Maximum: for example, 5000
            // becomes 999 and -3 becomes -1.
            set { numericLevel.Value = Math.Max(numericLevel.Minimum, Math.Min(numericLevel.Maximum, value)); }
        }

        public new DialogResult ShowDialog(IWin32Window owner)
        {
            using (new ReferenceCounter(ModalCounter.Get))
            {
                return base.ShowDialog(owner);
            }
        }

        private void FormSelectFolder_Load(object sender, EventArgs e)
        {
            if (AppInfo.FormIcon != null)
            {
                this.Icon = AppInfo.FormIcon;
            }
            // Saved bounds are used only when they form a size, and they are moved inside the
            // desktop so the dialog cannot open off screen.
            if (SizeUtil.IsSize(Settings.Get.SelectFolderBounds))
            {
                this.Bounds = SizeUtil.ForceInside(Settings.Get.SelectFolderBounds, FormUtil.DesktopBounds());
            }
            treeView.Reload(RootIDList, AddRoot);
            // The preset folder is selected only if the tree under this root can show it.
            // Otherwise the dialog opens with no selection.
            if (SelectedIDList != null && treeView.CanSelectNode(SelectedIDList))
            {
                treeView.SelectNode(SelectedIDList, true);
            }
            // Needed even when nothing was selected, so that OK starts disabled and the depth box
            // matches the checkbox.
            UpdateCtrl();
        }

        private void UpdateCtrl()
        {
            numericLevel.Enabled = checkBoxChildren.Checked;
            buttonOK.Enabled = treeView.SelectedNode is ShellTreeNode;
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            var node = treeView.SelectedNode as ShellTreeNode;
            // Guards against a selection that is not a ShellTreeNode, which has no ID list to
            // return.
            if (node == null)
            {
                return;
            }
            // Only OK overwrites the preset. Cancel leaves SelectedIDList as the caller set it.
            SelectedIDList = node.GetAbsoluteIDList();
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// 削除できたフォルダーをツリーから除く。
        /// </summary>
        private void treeView_AfterDelete(object sender, TreeViewEventArgs e)
        {
            // A node is removed only when its path no longer exists as a folder or a file, so a
            // delete that failed or was refused leaves the node in place.
            var path = ((ShellTreeNode)e.Node).GetAbsoluteIDList().Path();
            if (!System.IO.Directory.Exists(path) && !System.IO.File.Exists(path))
            {
                e.Node.Remove();
            }
        }

        private void FormSelectFolder_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Bounds are saved only in the Normal state, because maximized or minimized bounds are
            // not the window's own size.
            if (WindowState == FormWindowState.Normal)
            {
                Settings.Get.SelectFolderBounds = Bounds;
            }
            // Clears the tree's pending tasks before the form is closed.
            treeView.ClearTasks();
        }

        private void InitializeComponent()
        {
            this.treeView = new ShellTreeView();
            this.checkBoxChildren = new CheckBox();
            this.labelLevel = new Label();
            this.numericLevel = new NumericUpDown();
            this.buttonOK = new Button();
            this.buttonCancel = new Button();
            this.panelBottom = new Panel();
            ((System.ComponentModel.ISupportInitialize)(this.numericLevel)).BeginInit();
            this.panelBottom.SuspendLayout();
            this.SuspendLayout();

            this.treeView.Dock = DockStyle.Fill;
            this.treeView.Name = "treeView";
            this.treeView.AllowDrag = false;
            this.treeView.AfterSelect += (s, e) => UpdateCtrl();
            this.treeView.AfterDelete += new TreeViewEventHandler(this.treeView_AfterDelete);

            this.checkBoxChildren.AutoSize = true;
            this.checkBoxChildren.Location = new Point(8, 10);
            this.checkBoxChildren.Text = "サブフォルダーを含める(&S)";
            this.checkBoxChildren.CheckedChanged += (s, e) => UpdateCtrl();

            this.labelLevel.AutoSize = true;
            this.labelLevel.Location = new Point(8, 40);
            this.labelLevel.Text = "最大階層 (-1 は無制限):";

            this.numericLevel.Location = new Point(180, 38);
            this.numericLevel.Size = new Size(64, 23);
            this.numericLevel.Minimum = -1;
            this.numericLevel.Maximum = 999;
            this.numericLevel.Value = -1;

            this.buttonOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonOK.Location = new Point(188, 72);
            this.buttonOK.Size = new Size(88, 26);
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new EventHandler(this.buttonOK_Click);

            this.buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Location = new Point(284, 72);
            this.buttonCancel.Size = new Size(88, 26);
            this.buttonCancel.Text = "キャンセル";
            this.buttonCancel.UseVisualStyleBackColor = true;

            this.panelBottom.Dock = DockStyle.Bottom;
            this.panelBottom.Size = new Size(384, 108);
            this.panelBottom.Controls.Add(this.checkBoxChildren);
            this.panelBottom.Controls.Add(this.labelLevel);
            this.panelBottom.Controls.Add(this.numericLevel);
            this.panelBottom.Controls.Add(this.buttonOK);
            this.panelBottom.Controls.Add(this.buttonCancel);

            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(384, 460);
            this.Controls.Add(this.treeView);
            this.Controls.Add(this.panelBottom);
            this.MinimizeBox = false;
            this.Name = "FormSelectFolder";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "フォルダーの選択";
            this.Load += new EventHandler(this.FormSelectFolder_Load);
            this.FormClosing += new FormClosingEventHandler(this.FormSelectFolder_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.numericLevel)).EndInit();
            this.panelBottom.ResumeLayout(false);
            this.panelBottom.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
