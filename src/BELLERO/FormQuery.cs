/*
 * Modal message dialog with an icon, a text label and one or two buttons. QueryOK or QueryYesNo
 * adds the buttons and sets the accept and cancel buttons. Query then fills in the icon, title and
 * text, and Arrange sizes the form around the label and lays the buttons out from the right edge.
 * The dialog runs while a ModalCounter reference is held.
 */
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
        private System.Collections.Generic.List<Button> buttons = new System.Collections.Generic.List<Button>();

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
            // The single OK button is both accept and cancel, so Enter and Esc both return OK.
            AddButton("OK", DialogResult.OK, true, true);
            return Query(owner, str, SystemIcons.Information);
        }

        /// <summary>
        /// はい/いいえ で問い合わせる。閉じるボタンは いいえ と同じ。
        /// </summary>
        public DialogResult QueryYesNo(IWin32Window owner, string str)
        {
            // No is added first, so Arrange places it rightmost; it is also the cancel button, so
            // Esc and the close box give No.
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
            this.buttons.Add(button);
            this.Controls.Add(button);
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
            // With no owner the dialog shows in the taskbar, so it is not lost behind other
            // windows.
            this.ShowInTaskbar = (owner == null);
            Arrange();

            // The counter is held only while the dialog is open and is released when ShowDialog
            // returns.
            using (new ReferenceCounter(ModalCounter.Get))
            {
                return base.ShowDialog(owner);
            }
        }

        /// <summary>
        /// メッセージの大きさに合わせ、ボタンを右下に並べる。
        /// </summary>
        private void Arrange()
        {
            const int margin = 12;
            // The text wraps at 480 pixels wide.
            Size text = this.label.GetPreferredSize(new Size(480, 0));
            // The label is kept at least 200 by 32 so short messages still fill a usable dialog.
            this.label.Size = new Size(Math.Max(text.Width, 200), Math.Max(text.Height, 32));
            int buttonsWidth = 0;
            foreach (var button in this.buttons)
            {
                // Each button counts with a 6-pixel gap; two 88-pixel buttons give 188.
                buttonsWidth += button.Width + 6;
            }
            // Example: two buttons need 188 + 24 = 212, so the form is at least 212 wide even for
            // a narrow label.
            int width = Math.Max(this.label.Right + margin, buttonsWidth + 2 * margin);
            int top = Math.Max(this.label.Bottom, this.pictureBox.Bottom) + margin;
            // Height is the button row top plus the 26-pixel button height plus the bottom margin.
            this.ClientSize = new Size(width, top + 26 + margin);
            int x = width - margin;
            // Walks from the right edge leftward, so the first button added ends up rightmost.
            foreach (var button in this.buttons)
            {
                x -= button.Width;
                button.Location = new Point(x, top);
                x -= 6;
            }
        }

        private void InitializeComponent()
        {
            this.pictureBox = new PictureBox();
            this.label = new Label();
            this.SuspendLayout();

            this.pictureBox.Location = new Point(12, 12);
            this.pictureBox.Size = new Size(32, 32);
            this.pictureBox.TabStop = false;

            this.label.Location = new Point(56, 12);
            this.label.TextAlign = ContentAlignment.MiddleLeft;

            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.label);
            this.Controls.Add(this.pictureBox);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormQuery";
            this.StartPosition = FormStartPosition.CenterParent;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
