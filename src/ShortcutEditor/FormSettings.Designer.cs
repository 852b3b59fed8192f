using System;
using System.Windows.Forms;

namespace ShortcutEditor
{
    partial class FormSettings
    {
        #region Fields

        private System.ComponentModel.IContainer components = null;
        private ComboBox comboBoxArchiveExts;
        private Label label5;
        private GroupBox groupBox2;
        private Button buttonCancel;
        private Button buttonOK;

        #endregion Fields

        #region Methods

        protected override void Dispose( bool disposing )
        {
            if ( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( FormSettings ) );
            this.comboBoxArchiveExts = new ComboBox();
            this.label5 = new Label();
            this.groupBox2 = new GroupBox();
            this.buttonCancel = new Button();
            this.buttonOK = new Button();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // comboBoxArchiveExts
            // 
            this.comboBoxArchiveExts.Anchor = ( ( AnchorStyles )( ( ( AnchorStyles.Top | AnchorStyles.Left )
                        | AnchorStyles.Right ) ) );
            this.comboBoxArchiveExts.FormattingEnabled = true;
            this.comboBoxArchiveExts.Location = new System.Drawing.Point( 126, 22 );
            this.comboBoxArchiveExts.Name = "comboBoxArchiveExts";
            this.comboBoxArchiveExts.Size = new System.Drawing.Size( 438, 20 );
            this.comboBoxArchiveExts.TabIndex = 1;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point( 9, 25 );
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size( 111, 12 );
            this.label5.TabIndex = 0;
            this.label5.Text = "書庫ファイルの拡張子:";
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = ( ( AnchorStyles )( ( ( AnchorStyles.Top | AnchorStyles.Left )
                        | AnchorStyles.Right ) ) );
            this.groupBox2.Controls.Add( this.comboBoxArchiveExts );
            this.groupBox2.Controls.Add( this.label5 );
            this.groupBox2.Location = new System.Drawing.Point( 12, 12 );
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size( 570, 61 );
            this.groupBox2.TabIndex = 0;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "書庫ファイル内へのショートカットファイルを認識";
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ( ( AnchorStyles )( ( AnchorStyles.Bottom | AnchorStyles.Right ) ) );
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point( 467, 87 );
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size( 115, 25 );
            this.buttonCancel.TabIndex = 2;
            this.buttonCancel.Text = "キャンセル";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ( ( AnchorStyles )( ( AnchorStyles.Bottom | AnchorStyles.Right ) ) );
            this.buttonOK.Location = new System.Drawing.Point( 346, 87 );
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size( 115, 25 );
            this.buttonOK.TabIndex = 1;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new EventHandler( this.buttonOk_Click );
            // 
            // FormSettings
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 12F );
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size( 594, 124 );
            this.Controls.Add( this.buttonCancel );
            this.Controls.Add( this.buttonOK );
            this.Controls.Add( this.groupBox2 );
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Icon = ( ( System.Drawing.Icon )( resources.GetObject( "$this.Icon" ) ) );
            this.Name = "FormSettings";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "設定";
            this.Load += new EventHandler( this.FormSettings_Load );
            this.groupBox2.ResumeLayout( false );
            this.groupBox2.PerformLayout();
            this.ResumeLayout( false );

        }

        #endregion Methods

    }
}
