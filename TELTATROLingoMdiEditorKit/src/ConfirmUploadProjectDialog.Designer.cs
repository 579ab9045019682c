namespace TELTATRO.LingoMdiEditorKit
{
	partial class ConfirmUploadProjectDialog
	{
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.mOK = new System.Windows.Forms.Button();
            this.mCancel = new System.Windows.Forms.Button();
            this.mText = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.mPromptEachConflict = new System.Windows.Forms.RadioButton();
            this.mUploadEverything = new System.Windows.Forms.RadioButton();
            this.mNewOnly = new System.Windows.Forms.RadioButton();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // mOK
            // 
            this.mOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.mOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.mOK.Location = new System.Drawing.Point(296, 154);
            this.mOK.Margin = new System.Windows.Forms.Padding(3, 3, 3, 1);
            this.mOK.Name = "mOK";
            this.mOK.Size = new System.Drawing.Size(79, 23);
            this.mOK.TabIndex = 2;
            this.mOK.Text = "Yes";
            // 
            // mCancel
            // 
            this.mCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.mCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.mCancel.Location = new System.Drawing.Point(381, 154);
            this.mCancel.Margin = new System.Windows.Forms.Padding(3, 3, 3, 1);
            this.mCancel.Name = "mCancel";
            this.mCancel.Size = new System.Drawing.Size(79, 23);
            this.mCancel.TabIndex = 3;
            this.mCancel.Text = "No";
            // 
            // mText
            // 
            this.mText.AutoSize = true;
            this.mText.Location = new System.Drawing.Point(12, 9);
            this.mText.Name = "mText";
            this.mText.Size = new System.Drawing.Size(402, 13);
            this.mText.TabIndex = 4;
            this.mText.Text = "Are you sure you want to commit all translations in this project to translation me" +
                "mory?";
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.mPromptEachConflict);
            this.groupBox1.Controls.Add(this.mUploadEverything);
            this.groupBox1.Controls.Add(this.mNewOnly);
            this.groupBox1.Location = new System.Drawing.Point(43, 41);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(417, 107);
            this.groupBox1.TabIndex = 5;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Replace Conflicts?";
            // 
            // mPromptEachConflict
            // 
            this.mPromptEachConflict.AutoSize = true;
            this.mPromptEachConflict.Enabled = false;
            this.mPromptEachConflict.Location = new System.Drawing.Point(6, 65);
            this.mPromptEachConflict.Name = "mPromptEachConflict";
            this.mPromptEachConflict.Size = new System.Drawing.Size(325, 17);
            this.mPromptEachConflict.TabIndex = 2;
            this.mPromptEachConflict.Text = "Ask about each one.  A warning will be shown for each conflict.";
            this.mPromptEachConflict.UseVisualStyleBackColor = true;
            this.mPromptEachConflict.Visible = false;
            // 
            // mUploadEverything
            // 
            this.mUploadEverything.AutoSize = true;
            this.mUploadEverything.Location = new System.Drawing.Point(6, 42);
            this.mUploadEverything.Name = "mUploadEverything";
            this.mUploadEverything.Size = new System.Drawing.Size(359, 17);
            this.mUploadEverything.TabIndex = 1;
            this.mUploadEverything.Text = "Upload everything.  If a previous translation exists, it will be overwritten.";
            this.mUploadEverything.UseVisualStyleBackColor = true;
            // 
            // mNewOnly
            // 
            this.mNewOnly.AutoSize = true;
            this.mNewOnly.Checked = true;
            this.mNewOnly.Location = new System.Drawing.Point(6, 19);
            this.mNewOnly.Name = "mNewOnly";
            this.mNewOnly.Size = new System.Drawing.Size(325, 17);
            this.mNewOnly.TabIndex = 0;
            this.mNewOnly.TabStop = true;
            this.mNewOnly.Text = "Only upload new translations.  Leave existing translations alone.";
            this.mNewOnly.UseVisualStyleBackColor = true;
            // 
            // ConfirmUploadProjectDialog
            // 
            this.ClientSize = new System.Drawing.Size(472, 187);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.mText);
            this.Controls.Add(this.mCancel);
            this.Controls.Add(this.mOK);
            this.MinimizeBox = false;
            this.Name = "ConfirmUploadProjectDialog";
            this.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.Text = "Confirm Upload";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		#endregion

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button mOK;
        private System.Windows.Forms.Button mCancel;
        private System.Windows.Forms.Label mText;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.RadioButton mUploadEverything;
        private System.Windows.Forms.RadioButton mNewOnly;
        private System.Windows.Forms.RadioButton mPromptEachConflict;
	}
}
