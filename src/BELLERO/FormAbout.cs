/*
 * An about dialog filled from AppInfo: icon, the Image48 picture, the display name inserted into
 * the label's designer text as a format string, the version and a homepage link. Load widens the
 * dialog when the link text would not fit. The ShowDialog overloads hold a ReferenceCounter on
 * ModalCounter while the dialog is open.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BELLERO
{
    /// <summary>
    /// Application Information Dialog Box.
    /// </summary>
    class FormAbout : Form
    {
        private string nameFormat;

        private System.ComponentModel.IContainer components = null;
        private PictureBox pictureBox;
        private Button buttonOK;
        private TextBox textBoxVersion;
        private Label labelVersion;
        private Label labelName;
        private LinkLabel linkLabelHomepage;
        private Label label3;
        
        public FormAbout()
        {
            InitializeComponent();

            // Saved before Load overwrites the label, because the designer text is the format
            // string that receives AppInfo.DisplayName.
            this.nameFormat = this.labelName.Text;

            // Keeps the designer layout but uses the shared font family at the same point size.
            FontUtil.ChangeFontNoSize(this,
                    FontPool.Get.GetFont(this.Font.SizeInPoints));
        }

        //==================================================================
        public new DialogResult ShowDialog()
        {
            // The counter is held by using while the dialog is open and is disposed when
            // ShowDialog returns or throws. Because these methods hide ShowDialog rather than
            // override it, a call through a Form-typed reference skips the counter.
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

        private void FormAbout_Load(object sender, EventArgs e)
        {
            // アイコンを設定
            if (AppInfo.FormIcon != null)
            {
                this.Icon = AppInfo.FormIcon;
            }

            // 画像を設定
            if (AppInfo.Image48 != null)
            {
                this.pictureBox.Image = AppInfo.Image48;
            }

            // 名称をセットする
            this.labelName.Text = string.Format(this.nameFormat, AppInfo.DisplayName);

            // バージョン情報
            this.textBoxVersion.Text = AppInfo.DisplayVersion;

            // ホームページ
            this.linkLabelHomepage.Text = AppInfo.HomepageUrl;

            // ホームページが収まるように幅を広げる
            Size sz = this.linkLabelHomepage.GetPreferredSize(new Size(0xFFFF, 100));
            // The needed width is the link's preferred width plus its left offset, the window
            // frame (Width minus ClientSize.Width) and a right margin equal to the gap beside the
            // OK button. For example, 300 + 12 + 16 + 12 gives 340. The dialog only grows, never
            // shrinks.
            sz.Width = sz.Width + this.linkLabelHomepage.Bounds.Left;
            Size csz = this.ClientSize;
            int margin = csz.Width - this.buttonOK.Right;
            sz.Width += this.Width - csz.Width + margin;
            if (this.Width < sz.Width)
            {
                this.Width = sz.Width;
            }
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // The result is set to OK here, though the designer gives buttonOK the Cancel result.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void linkLabelHomepage_LinkClicked(
                                    object sender, LinkLabelLinkClickedEventArgs e)
        {
            ShellUtil.OpenUrl(this, sender as LinkLabel);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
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
                = new System.ComponentModel.ComponentResourceManager(typeof(FormAbout));
            this.pictureBox = new System.Windows.Forms.PictureBox();
            this.buttonOK = new System.Windows.Forms.Button();
            this.textBoxVersion = new System.Windows.Forms.TextBox();
            this.labelVersion = new System.Windows.Forms.Label();
            this.labelName = new System.Windows.Forms.Label();
            this.linkLabelHomepage = new System.Windows.Forms.LinkLabel();
            this.label3 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox
            // 
            resources.ApplyResources(this.pictureBox, "pictureBox");
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.TabStop = false;
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // textBoxVersion
            // 
            resources.ApplyResources(this.textBoxVersion, "textBoxVersion");
            this.textBoxVersion.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxVersion.Name = "textBoxVersion";
            this.textBoxVersion.ReadOnly = true;
            this.textBoxVersion.TabStop = false;
            // 
            // labelVersion
            // 
            resources.ApplyResources(this.labelVersion, "labelVersion");
            this.labelVersion.Name = "labelVersion";
            // 
            // labelName
            // 
            resources.ApplyResources(this.labelName, "labelName");
            this.labelName.Name = "labelName";
            // 
            // linkLabelHomepage
            // 
            resources.ApplyResources(this.linkLabelHomepage, "linkLabelHomepage");
            this.linkLabelHomepage.Name = "linkLabelHomepage";
            this.linkLabelHomepage.TabStop = true;
            this.linkLabelHomepage
                .LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(
                                                        this.linkLabelHomepage_LinkClicked);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // FormAbout
            // 
            this.AcceptButton = this.buttonOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonOK;
            this.Controls.Add(this.linkLabelHomepage);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.labelName);
            this.Controls.Add(this.labelVersion);
            this.Controls.Add(this.textBoxVersion);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.pictureBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormAbout";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.FormAbout_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion Windows Form Designer generated code
    }
}
