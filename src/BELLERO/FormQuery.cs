using System;
using System.Drawing;
using System.Windows.Forms;

namespace BELLERO
{
    /// <summary>
    /// 確認ダイアログ。OK だけ、または はい/いいえ で問い合わせる。
    /// </summary>
    public class FormQuery : Form
    {
        private PictureBox pictureBox;
        private Label label;
        private FlowLayoutPanel panelButtons;

        public FormQuery()
        {
            InitializeComponent();

            FontUtil.ChangeFontNoSize(this,
                    FontPool.Get.GetFont(this.Font.SizeInPoints));
        }

        /// <summary>
        /// メッセージを OK ボタンだけで表示する。
        /// </summary>
        public DialogResult QueryOK(IWin32Window owner, string str)
        {
            AddButton("OK", DialogResult.OK, true, true);
            return Query(owner, str, SystemIcons.Information);
        }

        /// <summary>
        /// はい/いいえ で問い合わせる。閉じるボタンは いいえ と同じ。
        /// </summary>
        public DialogResult QueryYesNo(IWin32Window owner, string str)
        {
            AddButton("いいえ(&N)", DialogResult.No, false, true);
            AddButton("はい(&Y)", DialogResult.Yes, true, false);
            return Query(owner, str, SystemIcons.Question);
        }

        private void AddButton(string text, DialogResult result, bool accept, bool cancel)
        {
            var button = new Button();
            button.Text = text;
            button.DialogResult = result;
            button.Size = new Size(88, 26);
            button.UseVisualStyleBackColor = true;
            this.panelButtons.Controls.Add(button);
            if (accept)
            {
                this.AcceptButton = button;
            }
            if (cancel)
            {
                this.CancelButton = button;
            }
        }

        private DialogResult Query(IWin32Window owner, string str, Icon icon)
        {
            if (AppInfo.FormIcon != null)
            {
                this.Icon = AppInfo.FormIcon;
            }
            this.Text = AppInfo.DisplayName;
            this.pictureBox.Image = icon.ToBitmap();
            this.label.Text = str;
            this.ShowInTaskbar = (owner == null);

            using (new ReferenceCounter(ModalCounter.Get))
            {
                return base.ShowDialog(owner);
            }
        }

        private void InitializeComponent()
        {
            this.pictureBox = new PictureBox();
            this.label = new Label();
            this.panelButtons = new FlowLayoutPanel();
            this.SuspendLayout();

            this.pictureBox.Location = new Point(12, 12);
            this.pictureBox.Size = new Size(32, 32);
            this.pictureBox.TabStop = false;

            this.label.AutoSize = true;
            this.label.Location = new Point(56, 12);
            this.label.MaximumSize = new Size(480, 0);
            this.label.MinimumSize = new Size(200, 32);

            this.panelButtons.AutoSize = true;
            this.panelButtons.Dock = DockStyle.Bottom;
            this.panelButtons.FlowDirection = FlowDirection.RightToLeft;
            this.panelButtons.Padding = new Padding(8);

            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.label);
            this.Controls.Add(this.pictureBox);
            this.Controls.Add(this.panelButtons);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormQuery";
            this.Padding = new Padding(0, 0, 12, 0);
            this.StartPosition = FormStartPosition.CenterParent;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
