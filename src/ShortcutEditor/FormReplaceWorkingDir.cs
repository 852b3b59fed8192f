/*
 * Applies a fixed TargetFolder replacement to the main window's selected cells; the preview box is
 * the only user input. Load and each preview toggle call UpdatePreview. OK clears the preview and
 * applies through FormReplace.Apply, and closing by any route clears the preview.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BELLERO;

namespace ShortcutEditor
{
    /// <summary>
    /// 選択セルの作業用フォルダーに、リンク先のフォルダーをコピーするダイアログ。
    /// </summary>
    class FormReplaceWorkingDir : Form
    {
        private Label labelMessage;
        private CheckBox checkBoxPreview;
        private Button buttonOK;
        private Button buttonCancel;

        /// <summary>
        /// 対象のメインウィンドウ
        /// </summary>
        public FormMain FormMain;

        public FormReplaceWorkingDir()
        {
            InitializeComponent();

            FontUtil.ChangeFontNoSize(this, FontPool.Get.GetFont(this.Font.SizeInPoints));
        }

        /// <summary>
        /// 結果をプレビューするか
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

        /// <summary>
        /// Uses no dialog state, so it is static and builds the same Replace on each call.
        /// </summary>
        protected static Replace CreateReplace()
        {
            var replace = new Replace();
            replace.ReplaceType = ReplaceType.TargetFolder;
            return replace;
        }

        private void UpdatePreview(object sender, EventArgs e)
        {
            // Setting Preview before the dialog is shown can also raise this handler through
            // CheckedChanged, so FormMain must already be assigned.
            FormMain.SetReplacePreview(checkBoxPreview.Checked ? CreateReplace() : null);
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            FormMain.SetReplacePreview(null);
            FormReplace.Apply(FormMain, CreateReplace());
            DialogResult = DialogResult.OK;
            Close();
        }

        private void FormReplaceWorkingDir_FormClosed(object sender, FormClosedEventArgs e)
        {
            FormMain.SetReplacePreview(null);
        }

        private void InitializeComponent()
        {
            this.labelMessage = new Label();
            this.checkBoxPreview = new CheckBox();
            this.buttonOK = new Button();
            this.buttonCancel = new Button();
            this.SuspendLayout();

            this.labelMessage.Location = new Point(12, 12);
            this.labelMessage.Size = new Size(360, 36);
            this.labelMessage.Text = "選択セルの作業用フォルダーを、リンク先のフォルダーに変更します。";

            this.checkBoxPreview.AutoSize = true;
            this.checkBoxPreview.Location = new Point(12, 56);
            this.checkBoxPreview.Name = "checkBoxPreview";
            this.checkBoxPreview.Text = "選択セルにプレビューする(&V)";
            this.checkBoxPreview.CheckedChanged += new EventHandler(this.UpdatePreview);

            this.buttonOK.Location = new Point(188, 88);
            this.buttonOK.Size = new Size(88, 26);
            this.buttonOK.Text = "変更";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new EventHandler(this.buttonOK_Click);

            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Location = new Point(284, 88);
            this.buttonCancel.Size = new Size(88, 26);
            this.buttonCancel.Text = "キャンセル";
            this.buttonCancel.UseVisualStyleBackColor = true;

            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(384, 126);
            this.Controls.Add(this.labelMessage);
            this.Controls.Add(this.checkBoxPreview);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormReplaceWorkingDir";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "作業用フォルダーの一括変更";
            this.Load += new EventHandler(this.UpdatePreview);
            this.FormClosed += new FormClosedEventHandler(this.FormReplaceWorkingDir_FormClosed);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
