/*
 * Shows a three-way delete confirmation; the caller reads the choice from the returned
 * DialogResult: Yes, No or Cancel, one per button. Enter picks No and Escape picks Cancel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BELLERO;

namespace ShortcutEditor
{
    /// <summary>
    /// 行削除の確認ダイアログ。
    /// はい = ショートカットファイルも削除、いいえ = 行だけ削除、キャンセル = 何もしない。
    /// </summary>
    class FormDelete : Form
    {
        private PictureBox pictureBox;
        private Label labelMessage;
        private Button buttonYes;
        private Button buttonNo;
        private Button buttonCancel;

        public FormDelete()
        {
            InitializeComponent();

            FontUtil.ChangeFontNoSize(this, FontPool.Get.GetFont(this.Font.SizeInPoints));
        }

        /// <summary>
        /// 表示するメッセージ
        /// </summary>
        public string Message
        {
            get { return labelMessage.Text; }
            set { labelMessage.Text = value; }
        }

        /// <summary>
        /// Hides Form.ShowDialog, so only calls made through a FormDelete reference hold the
        /// ModalCounter reference; it is released when the dialog closes, even on an exception.
        /// </summary>
        public new DialogResult ShowDialog(IWin32Window owner)
        {
            using (new ReferenceCounter(ModalCounter.Get))
            {
                return base.ShowDialog(owner);
            }
        }

        private void InitializeComponent()
        {
            this.pictureBox = new PictureBox();
            this.labelMessage = new Label();
            this.buttonYes = new Button();
            this.buttonNo = new Button();
            this.buttonCancel = new Button();
            this.SuspendLayout();

            this.pictureBox.Location = new Point(12, 12);
            this.pictureBox.Size = new Size(32, 32);
            this.pictureBox.Image = SystemIcons.Question.ToBitmap();
            this.pictureBox.TabStop = false;

            this.labelMessage.Location = new Point(56, 12);
            this.labelMessage.Size = new Size(340, 48);

            this.buttonYes.DialogResult = DialogResult.Yes;
            this.buttonYes.Location = new Point(12, 72);
            this.buttonYes.Size = new Size(124, 26);
            this.buttonYes.Text = "ファイルも削除(&Y)";
            this.buttonYes.UseVisualStyleBackColor = true;

            this.buttonNo.DialogResult = DialogResult.No;
            this.buttonNo.Location = new Point(142, 72);
            this.buttonNo.Size = new Size(124, 26);
            this.buttonNo.Text = "行だけ削除(&N)";
            this.buttonNo.UseVisualStyleBackColor = true;

            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Location = new Point(272, 72);
            this.buttonCancel.Size = new Size(124, 26);
            this.buttonCancel.Text = "キャンセル";
            this.buttonCancel.UseVisualStyleBackColor = true;

            this.AcceptButton = this.buttonNo;
            this.CancelButton = this.buttonCancel;
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(408, 110);
            this.Controls.Add(this.pictureBox);
            this.Controls.Add(this.labelMessage);
            this.Controls.Add(this.buttonYes);
            this.Controls.Add(this.buttonNo);
            this.Controls.Add(this.buttonCancel);
            this.ActiveControl = this.buttonNo;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormDelete";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "削除";
            this.ResumeLayout(false);
        }
    }
}
