/*
 * Builds a Replace from the dialog's inputs and applies it to the main window's selected grid
 * cells. Every input change rebuilds the Replace, shows its error text and, when preview is on and
 * there is no error, passes it to FormMain.SetReplacePreview; otherwise it clears the preview with
 * null. Confirming applies through the static Apply, which FormReplaceWorkingDir also uses.
 * Closing always clears the preview and saves the window bounds.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BELLERO;

namespace ShortcutEditor
{
    /// <summary>
    /// 選択セルの文字列置換ダイアログ。開いている間は選択セルに置換結果をプレビューする。
    /// </summary>
    class FormReplace : Form
    {
        private Label labelSearch;
        private TextBox textBoxSearch;
        private Label labelReplace;
        private TextBox textBoxReplace;
        private CheckBox checkBoxIgnoreCase;
        private CheckBox checkBoxRegex;
        private CheckBox checkBoxPreview;
        private Label labelErr;
        private Button buttonOK;
        private Button buttonCancel;

        /// <summary>
        /// 対象のメインウィンドウ
        /// </summary>
        public FormMain FormMain;

        /// <summary>
        /// Carried unchanged into each Replace built here; it stays -1 until a ReplaceSetting is
        /// assigned.
        /// </summary>
        private int replaceCount = -1;

        public FormReplace()
        {
            InitializeComponent();

            FontUtil.ChangeFontNoSize(this, FontPool.Get.GetFont(this.Font.SizeInPoints));
        }

        /// <summary>
        /// 置換設定
        /// </summary>
        public ReplaceSetting ReplaceSetting
        {
            get
            {
                // Builds a fresh setting from the current control values each time it is read.
                var setting = new ReplaceSetting(ReplaceOption.None);
                setting.Store(CreateReplace());
                return setting;
            }
            set
            {
                // Changing these controls raises their change events, and so UpdatePreview, which
                // calls FormMain; assign FormMain first. Preview is not part of the setting.
                textBoxSearch.Text = value.SearchText;
                textBoxReplace.Text = value.ReplaceText;
                checkBoxIgnoreCase.Checked = value.IgnoreCase;
                checkBoxRegex.Checked = value.UseRegex;
                replaceCount = value.ReplaceCount;
            }
        }

        /// <summary>
        /// 置換結果をプレビューするか
        /// </summary>
        public bool Preview
        {
            get { return checkBoxPreview.Checked; }
            set { checkBoxPreview.Checked = value; }
        }

        public new DialogResult ShowDialog(IWin32Window owner)
        {
            using (new ReferenceCounter(ModalCounter.Get))
            {
                return base.ShowDialog(owner);
            }
        }

        protected Replace CreateReplace()
        {
            var replace = new Replace();
            replace.ReplaceType = ReplaceType.Normal;
            replace.IgnoreCase = checkBoxIgnoreCase.Checked;
            replace.UseRegex = checkBoxRegex.Checked;
            // ?? "" keeps the search and replace strings non-null.
            replace.SearchText = textBoxSearch.Text ?? "";
            replace.ReplaceText = textBoxReplace.Text ?? "";
            replace.ReplaceCount = replaceCount;
            return replace;
        }

        /// <summary>
        /// 選択セルのうち置換できるものに置換を適用し、変わったセルの数を返す。
        /// </summary>
        public static int Apply(FormMain main, Replace replace)
        {
            var view = main.DataGridView;
            int count = 0;
            foreach (DataGridViewCell cell in view.SelectedCells)
            {
                // Skips cells whose row has no entry in main.Datas, such as a negative index or
                // one at or past Count.
                if (cell.RowIndex < 0 || cell.RowIndex >= main.Datas.Count)
                {
                    continue;
                }
                // Each row decides by column whether the cell can be replaced and returns true
                // only when its value changed. For example, three selected cells, one out of range
                // and one unchanged, return 1.
                if (main.Datas[cell.RowIndex].Replace(cell.ColumnIndex, replace))
                {
                    ++count;
                }
            }
            // The grid refresh and the list-change notice run once after the loop, even when
            // nothing changed.
            GridViewUtil.UpdateVisibleCells(view);
            main.OnChangeList(main, EventArgs.Empty);
            return count;
        }

        private void UpdatePreview(object sender, EventArgs e)
        {
            var replace = CreateReplace();
            labelErr.Text = replace.ErrMessage;
            // A null argument clears the preview, so an invalid pattern or an unchecked box never
            // leaves a stale preview.
            FormMain.SetReplacePreview(checkBoxPreview.Checked && replace.Err == null ? replace : null);
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            var replace = CreateReplace();
            // On error, the error dialog is shown, the form stays open and nothing is applied.
            if (replace.Err != null)
            {
                new FormError().ShowDialog(this, "", replace.Err);
                return;
            }
            // The preview is cleared before Apply so that the grid refresh inside Apply draws the
            // real values.
            FormMain.SetReplacePreview(null);
            Apply(FormMain, replace);
            // Setting DialogResult makes ShowDialog return OK, since the button itself has no
            // DialogResult.
            DialogResult = DialogResult.OK;
            Close();
        }

        private void FormReplace_Load(object sender, EventArgs e)
        {
            // Saved bounds are reused only when SizeUtil.IsSize accepts them, and they are then
            // moved inside the desktop.
            if (SizeUtil.IsSize(Settings.Get.ReplaceBounds))
            {
                this.Bounds = SizeUtil.ForceInside(Settings.Get.ReplaceBounds, FormUtil.DesktopBounds());
            }
            // Runs once at load so the error label and the preview match the initial settings.
            UpdatePreview(sender, e);
        }

        private void FormReplace_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Runs for OK and Cancel alike, so the bounds are saved and the preview removed
            // however the dialog closes.
            Settings.Get.ReplaceBounds = Bounds;
            FormMain.SetReplacePreview(null);
        }

        /// <summary>
        /// Routes the change events of all five input controls to UpdatePreview; Enter triggers
        /// buttonOK_Click and Escape closes through buttonCancel's DialogResult.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelSearch = new Label();
            this.textBoxSearch = new TextBox();
            this.labelReplace = new Label();
            this.textBoxReplace = new TextBox();
            this.checkBoxIgnoreCase = new CheckBox();
            this.checkBoxRegex = new CheckBox();
            this.checkBoxPreview = new CheckBox();
            this.labelErr = new Label();
            this.buttonOK = new Button();
            this.buttonCancel = new Button();
            this.SuspendLayout();

            this.labelSearch.AutoSize = true;
            this.labelSearch.Location = new Point(12, 15);
            this.labelSearch.Text = "検索する文字列(&F):";

            this.textBoxSearch.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.textBoxSearch.Location = new Point(140, 12);
            this.textBoxSearch.Name = "textBoxSearch";
            this.textBoxSearch.Size = new Size(280, 23);
            this.textBoxSearch.TextChanged += new EventHandler(this.UpdatePreview);

            this.labelReplace.AutoSize = true;
            this.labelReplace.Location = new Point(12, 45);
            this.labelReplace.Text = "置換後の文字列(&P):";

            this.textBoxReplace.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.textBoxReplace.Location = new Point(140, 42);
            this.textBoxReplace.Name = "textBoxReplace";
            this.textBoxReplace.Size = new Size(280, 23);
            this.textBoxReplace.TextChanged += new EventHandler(this.UpdatePreview);

            this.checkBoxIgnoreCase.AutoSize = true;
            this.checkBoxIgnoreCase.Location = new Point(12, 76);
            this.checkBoxIgnoreCase.Name = "checkBoxIgnoreCase";
            this.checkBoxIgnoreCase.Text = "大文字と小文字を区別しない(&C)";
            this.checkBoxIgnoreCase.CheckedChanged += new EventHandler(this.UpdatePreview);

            this.checkBoxRegex.AutoSize = true;
            this.checkBoxRegex.Location = new Point(12, 100);
            this.checkBoxRegex.Name = "checkBoxRegex";
            this.checkBoxRegex.Text = "正規表現を使う(&E)";
            this.checkBoxRegex.CheckedChanged += new EventHandler(this.UpdatePreview);

            this.checkBoxPreview.AutoSize = true;
            this.checkBoxPreview.Location = new Point(12, 124);
            this.checkBoxPreview.Name = "checkBoxPreview";
            this.checkBoxPreview.Text = "選択セルにプレビューする(&V)";
            this.checkBoxPreview.CheckedChanged += new EventHandler(this.UpdatePreview);

            this.labelErr.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.labelErr.ForeColor = Color.Red;
            this.labelErr.Location = new Point(12, 150);
            this.labelErr.Size = new Size(408, 20);

            this.buttonOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonOK.Location = new Point(236, 178);
            this.buttonOK.Size = new Size(88, 26);
            this.buttonOK.Text = "置換";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new EventHandler(this.buttonOK_Click);

            this.buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Location = new Point(332, 178);
            this.buttonCancel.Size = new Size(88, 26);
            this.buttonCancel.Text = "キャンセル";
            this.buttonCancel.UseVisualStyleBackColor = true;

            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(432, 216);
            this.Controls.Add(this.labelSearch);
            this.Controls.Add(this.textBoxSearch);
            this.Controls.Add(this.labelReplace);
            this.Controls.Add(this.textBoxReplace);
            this.Controls.Add(this.checkBoxIgnoreCase);
            this.Controls.Add(this.checkBoxRegex);
            this.Controls.Add(this.checkBoxPreview);
            this.Controls.Add(this.labelErr);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormReplace";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "置換";
            this.Load += new EventHandler(this.FormReplace_Load);
            this.FormClosed += new FormClosedEventHandler(this.FormReplace_FormClosed);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
