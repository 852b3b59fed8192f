/*
 * Product registration dialog. On load it shows the registration mark and a state line. That line
 * is the registered text, the remaining trial time, or the expired text. Entering a password calls
 * RegistManager.SetPassword, and after a successful registration the password box and button are
 * disabled. The link opens AppInfo.RegistUrl, and the dialog is shown while a ModalCounter
 * reference is held.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BELLERO
{
    /// <summary>
    /// 製品登録ダイアログ。登録状態と試用期間を表示し、パスワードを登録する。
    /// </summary>
    public class FormRegist : Form
    {
        private PictureBox pictureBoxMark;
        private Label labelState;
        private Label labelPassword;
        private TextBox textBoxPassword;
        private Button buttonRegist;
        private LinkLabel linkLabelRegistUrl;
        private Button buttonClose;

        public FormRegist()
        {
            InitializeComponent();

            FontUtil.ChangeFontNoSize(this,
                    FontPool.Get.GetFont(this.Font.SizeInPoints));
        }

        /// <summary>
        /// This hides Form.ShowDialog rather than overriding it, so the counter is held only when
        /// the call goes through a FormRegist reference.
        /// </summary>
        public new DialogResult ShowDialog(IWin32Window owner)
        {
            using (new ReferenceCounter(ModalCounter.Get))
            {
                return base.ShowDialog(owner);
            }
        }

        /// <summary>
        /// 登録状態の表示文字列。
        /// </summary>
        public static string StateText
        {
            get
            {
                // Registration takes precedence over any trial state.
                if (RegistManager.Get.Registered)
                {
                    return Properties.Resources.StringRegistered;
                }
                var remain = PeriodManager.Get.CalcRemainText();
                // A null remaining text means the trial has ended.
                if (remain == null)
                {
                    return AppInfo.ExpiredText;
                }
                return string.Format(AppInfo.RemainText, remain);
            }
        }

        private void UpdateState()
        {
            this.pictureBoxMark.Image = RegistManager.Get.RegisteredMark;
            this.labelState.Text = StateText;
            bool registered = RegistManager.Get.Registered;
            // Once registered, the password cannot be entered again.
            this.textBoxPassword.Enabled = !registered;
            this.buttonRegist.Enabled = !registered;
        }

        private void FormRegist_Load(object sender, EventArgs e)
        {
            if (AppInfo.FormIcon != null)
            {
                this.Icon = AppInfo.FormIcon;
            }
            this.Text = AppInfo.DisplayName + " - 製品登録";
            this.linkLabelRegistUrl.Text = AppInfo.RegistUrl;
            UpdateState();
        }

        private void buttonRegist_Click(object sender, EventArgs e)
        {
            // Surrounding spaces are trimmed, so a password of only spaces counts as empty.
            var password = this.textBoxPassword.Text.Trim();
            if (string.IsNullOrEmpty(password))
            {
                new FormError().ShowDialog(this, Properties.Resources.StringErrEmptyPassword);
                return;
            }
            // On a rejected password the error is shown and the displayed state is left as it was.
            if (!RegistManager.Get.SetPassword(password, this))
            {
                new FormError().ShowDialog(this, Properties.Resources.StringErrWrongPassword);
                return;
            }
            // Refreshes the mark, text and enabled state after a successful registration.
            UpdateState();
        }

        private void linkLabelRegistUrl_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            ShellUtil.OpenUrl(this, sender as LinkLabel);
        }

        private void InitializeComponent()
        {
            this.pictureBoxMark = new PictureBox();
            this.labelState = new Label();
            this.labelPassword = new Label();
            this.textBoxPassword = new TextBox();
            this.buttonRegist = new Button();
            this.linkLabelRegistUrl = new LinkLabel();
            this.buttonClose = new Button();
            this.SuspendLayout();

            this.pictureBoxMark.Location = new Point(12, 12);
            this.pictureBoxMark.Size = new Size(32, 32);
            this.pictureBoxMark.SizeMode = PictureBoxSizeMode.CenterImage;
            this.pictureBoxMark.TabStop = false;

            this.labelState.Location = new Point(56, 12);
            this.labelState.Size = new Size(372, 32);
            this.labelState.Name = "labelState";

            this.labelPassword.AutoSize = true;
            this.labelPassword.Location = new Point(12, 60);
            this.labelPassword.Text = "パスワード:";

            this.textBoxPassword.Location = new Point(12, 80);
            this.textBoxPassword.Size = new Size(320, 23);
            this.textBoxPassword.Name = "textBoxPassword";

            this.buttonRegist.Location = new Point(340, 79);
            this.buttonRegist.Size = new Size(88, 26);
            this.buttonRegist.Text = "登録(&R)";
            this.buttonRegist.Name = "buttonRegist";
            this.buttonRegist.UseVisualStyleBackColor = true;
            this.buttonRegist.Click += new EventHandler(this.buttonRegist_Click);

            this.linkLabelRegistUrl.AutoSize = true;
            this.linkLabelRegistUrl.Location = new Point(12, 120);
            this.linkLabelRegistUrl.Name = "linkLabelRegistUrl";
            this.linkLabelRegistUrl.TabStop = true;
            this.linkLabelRegistUrl.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkLabelRegistUrl_LinkClicked);

            this.buttonClose.DialogResult = DialogResult.Cancel;
            this.buttonClose.Location = new Point(340, 150);
            this.buttonClose.Size = new Size(88, 26);
            this.buttonClose.Text = "閉じる";
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.UseVisualStyleBackColor = true;

            this.AcceptButton = this.buttonRegist;
            this.CancelButton = this.buttonClose;
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(440, 188);
            this.Controls.Add(this.pictureBoxMark);
            this.Controls.Add(this.labelState);
            this.Controls.Add(this.labelPassword);
            this.Controls.Add(this.textBoxPassword);
            this.Controls.Add(this.buttonRegist);
            this.Controls.Add(this.linkLabelRegistUrl);
            this.Controls.Add(this.buttonClose);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormRegist";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Load += new EventHandler(this.FormRegist_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
