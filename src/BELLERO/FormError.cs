/*
 * A modal error dialog that shows a message and an optional exception message beside the system
 * error icon, sizes itself to the text, and can copy a report to the clipboard. ShowDialog(owner,
 * str, err) stores the message and exception, builds the text, sets the icon and runs RecalcLayout
 * before showing, so all of these are in place before layout. The Copy button reads the stored Str
 * and Err to add the product name, version and full exception text.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace BELLERO
{
    /// <summary>
    /// エラー表示ダイアログ。
    /// </summary>
    public class FormError : Form
    {
        /// <summary>
        /// エラー文。複製時に使う。
        /// </summary>
        public string Str;

        /// <summary>
        /// 例外。複製時に使う。
        /// </summary>
        public Exception Err;

        private System.ComponentModel.IContainer components = null;
        private PictureBox pictureBox;
        private TextBox textBox;
        private Button buttonOk;
        private Button buttonCopy;

        public FormError()
        {
            InitializeComponent();

            // Unlike the about dialog, this rescales the controls by the width and ascent change
            // of the shared font.
            FontUtil.ChangeFontUseAscent(this,
                    FontPool.Get.GetFont(this.Font.SizeInPoints));
        }

        /// <summary>
        /// 幅と高さをテキストにぴったりに合わせる。
        /// </summary>
        private void RecalcLayout()
        {
            // ウィンドウ変更後のサイズを得る。

            Size oldSize = this.textBox.Size;   // 前

            // widthDiff is how much wider the text box wants to be. The window grows by that
            // amount but to no more than 600 pixels wide: a 400-pixel window with a difference of
            // 150 becomes 550, and with 250 it becomes 600.
            Size newSize = this.textBox.PreferredSize;
            int widthDiff = newSize.Width - oldSize.Width;

            // テキストが収まらない場合、ウィンドウを横に広げる。
            if (widthDiff > 0)
            {
                if (this.Width + widthDiff <= 600)
                {
                    this.Width += widthDiff;
                }
                else
                {
                    this.Width = 600;
                }
            }

            // ここでテキストボックスの表示幅が決まる。
            using (Graphics g = this.textBox.CreateGraphics())
            {
                // 文字列の(改行コードではない)改行を Graphics.MeasureString で測る。
                Size st = DrawingUtil.Ceiling(
                            g.MeasureString(this.textBox.Text,
                                            this.textBox.Font,
                                            this.textBox.Width) );

                // テキストボックスをPictureBox真ん中の中央に置く。

                // テキストボックスの上位置は、内容に応じて変わる。
                int disp = 0;
                // Short text is centred on the picture: a 32-pixel picture and 14-pixel text give
                // disp = 9. The window then grows by the larger height minus the box's old height,
                // so text 60 high with an old box of 20 adds 40.
                if (st.Height < this.pictureBox.Height)
                {
                    // ピクチャーボックスのほうが大きいとき、
                    disp = (this.pictureBox.Height - st.Height) / 2;
                }

                // テキストボックスの高さは、ピクチャーボックスとテキスト内容で大きい方。

                int height = Math.Max(st.Height, this.pictureBox.Height);
                {
                    // ウィンドウのクライアント域の高さを、
                    // ピクチャーボックスとテキスト内容で大きい方に合わせる。
                    this.Height += height - oldSize.Height;
                    // テキストを縦位置を、下げて位置調整して、
                    this.textBox.Top += disp;
                }
            }
        }

        /// <param name="owner">親IWin32Window.</param>
        /// <param name="str">内容</param>
        /// <returns>DialogResult</returns>
        public DialogResult ShowDialog(IWin32Window owner, string str)
        {
            // Without an exception, only the message is shown.
            return this.ShowDialog(owner, str, null);
        }


        /// <param name="owner">親IWin32Window.</param>
        /// <param name="str">内容</param>
        /// <param name="err">例外</param>
        /// <returns>DialogResult</returns>
        public DialogResult ShowDialog(IWin32Window owner, string str, Exception err)
        {
            // アイコンを設定
            if (AppInfo.FormIcon != null)
            {
                this.Icon = AppInfo.FormIcon;
            }

            // エラー文内容と例外内容の組合せ
            this.Str = str;
            // Kept for the Copy button, which reads them while the dialog is open.
            this.Err = err;

            // バッファをクリア
            StringBuilder sb = new StringBuilder();

            // エラー文内容を追加
            sb.Append(str);

            if (err != null)
            {
                // 文章と例外情報をはさむハイフン
                if (sb.Length != 0)
                {
                    // The separator is added only when both parts exist, so "Save failed" with an
                    // exception gives "Save failed - " plus its message, and an empty str shows
                    // just the exception message.
                    sb.Append(" - ");
                }

                // 例外内容を追加
                sb.Append(err.Message);
            }

            // 親ウインドウが無ければタスクバーに表示する。
            this.ShowInTaskbar = (owner == null);

            this.textBox.Text = sb.ToString();

            this.pictureBox.Image = SystemIcons.Error.ToBitmap();

            // 表示を決定する。
            this.RecalcLayout();

            // RecalcLayout has already run on the text set above; this call goes to the counting
            // ShowDialog overload below.
            return this.ShowDialog(owner);
        }

        //==================================================================
        public new DialogResult ShowDialog()
        {
            // As in the about dialog, these hide Form.ShowDialog, so only calls through a
            // FormError reference are counted.
            using (new ReferenceCounter(ModalCounter.Get))
            {
                return base.ShowDialog();
            }
        }

        public new DialogResult ShowDialog(IWin32Window owner)
        {
            using (new ReferenceCounter(ModalCounter.Get))
            {
                return base.ShowDialog(owner);
            }
        }

        private void CloseDialog(DialogResult result)
        {
            // Setting DialogResult already ends a modal dialog, and Close follows as well.
            this.DialogResult = result;
            this.Close();
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            this.CloseDialog(DialogResult.OK);
        }

        private void buttonCopy_Click(object sender, EventArgs e)
        {
            // バッファをクリア
            StringBuilder sb = new StringBuilder();

            try
            {
                // Product and version come from assembly attributes; any failure there is replaced
                // by fixed text so the copy still goes ahead.
                sb.Append(ReflectionUtil.AssemblyProduct());
                sb.Append(" ");
                sb.Append(ReflectionUtil.AssemblyVersion());
            }
            catch
            {
                sb.Append("ApplicationName Version Failed !!");
            }
            // The report holds the product and version, a dashed line, the message, another dashed
            // line, and then Err.ToString(), which includes the exception type, message and stack
            // trace.
            sb.Append("\r\n--------\r\n");
            sb.Append(this.Str);
            sb.Append("\r\n--------\r\n");
            if (this.Err != null)
            {
                sb.Append(this.Err.ToString());
            }

            // The true argument keeps the text on the clipboard after the application exits.
            Clipboard.SetDataObject(sb.ToString(), true);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support -
        /// do not modify the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources
                = new System.ComponentModel.ComponentResourceManager(typeof(FormError));
            this.pictureBox = new System.Windows.Forms.PictureBox();
            this.textBox = new System.Windows.Forms.TextBox();
            this.buttonOk = new System.Windows.Forms.Button();
            this.buttonCopy = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox
            // 
            resources.ApplyResources(this.pictureBox, "pictureBox");
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.TabStop = false;
            // 
            // textBox
            // 
            resources.ApplyResources(this.textBox, "textBox");
            this.textBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBox.Name = "textBox";
            this.textBox.ReadOnly = true;
            this.textBox.TabStop = false;
            // 
            // buttonOk
            // 
            resources.ApplyResources(this.buttonOk, "buttonOk");
            this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            // 
            // buttonCopy
            // 
            resources.ApplyResources(this.buttonCopy, "buttonCopy");
            this.buttonCopy.Name = "buttonCopy";
            this.buttonCopy.UseVisualStyleBackColor = true;
            this.buttonCopy.Click += new System.EventHandler(this.buttonCopy_Click);
            // 
            // FormError
            // 
            this.AcceptButton = this.buttonOk;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonOk;
            this.Controls.Add(this.buttonCopy);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.textBox);
            this.Controls.Add(this.pictureBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormError";
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion Windows Form Designer generated code
    }
}
