namespace TELTATRO.LingoDatabaseEditorKit
{
	partial class BasicTermbaseDialogPage
	{
		private System.ComponentModel.IContainer components = null;

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.mSynchronize = new System.Windows.Forms.Button();
			this.label2 = new System.Windows.Forms.Label();
			this.sync_attribute_LastSync = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.sync_attribute_Users = new System.Windows.Forms.DataGridView();
			this.mConceptCount = new System.Windows.Forms.TextBox();
			this.mTermCount = new System.Windows.Forms.TextBox();
			this.mLanguageCount = new System.Windows.Forms.TextBox();
			((System.ComponentModel.ISupportInitialize)(this.sync_attribute_Users)).BeginInit();
			this.SuspendLayout();
			// 
			// mSynchronize
			// 
			this.mSynchronize.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.mSynchronize.Enabled = false;
			this.mSynchronize.Location = new System.Drawing.Point(417, 410);
			this.mSynchronize.Name = "mSynchronize";
			this.mSynchronize.Size = new System.Drawing.Size(120, 21);
			this.mSynchronize.TabIndex = 28;
			this.mSynchronize.Text = "Synchronize Now...";
			this.mSynchronize.UseVisualStyleBackColor = true;
			this.mSynchronize.Visible = false;
			// 
			// label2
			// 
			this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(21, 414);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(57, 13);
			this.label2.TabIndex = 31;
			this.label2.Text = "Last Sync:";
			this.label2.Visible = false;
			// 
			// sync_attribute_LastSync
			// 
			this.sync_attribute_LastSync.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.sync_attribute_LastSync.Location = new System.Drawing.Point(142, 411);
			this.sync_attribute_LastSync.Name = "sync_attribute_LastSync";
			this.sync_attribute_LastSync.ReadOnly = true;
			this.sync_attribute_LastSync.Size = new System.Drawing.Size(269, 20);
			this.sync_attribute_LastSync.TabIndex = 32;
			this.sync_attribute_LastSync.Visible = false;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(12, 15);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(55, 13);
			this.label1.TabIndex = 33;
			this.label1.Text = "Concepts:";
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(12, 52);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(39, 13);
			this.label3.TabIndex = 34;
			this.label3.Text = "Terms:";
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(12, 88);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(63, 13);
			this.label4.TabIndex = 35;
			this.label4.Text = "Languages:";
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(12, 192);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(37, 13);
			this.label5.TabIndex = 36;
			this.label5.Text = "Users:";
			this.label5.Visible = false;
			// 
			// sync_attribute_Users
			// 
			this.sync_attribute_Users.AllowUserToOrderColumns = true;
			this.sync_attribute_Users.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
				| System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.sync_attribute_Users.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.sync_attribute_Users.Location = new System.Drawing.Point(12, 224);
			this.sync_attribute_Users.Name = "sync_attribute_Users";
			this.sync_attribute_Users.Size = new System.Drawing.Size(525, 154);
			this.sync_attribute_Users.TabIndex = 40;
			this.sync_attribute_Users.Visible = false;
			// 
			// mConceptCount
			// 
			this.mConceptCount.Location = new System.Drawing.Point(142, 12);
			this.mConceptCount.Name = "mConceptCount";
			this.mConceptCount.ReadOnly = true;
			this.mConceptCount.Size = new System.Drawing.Size(269, 20);
			this.mConceptCount.TabIndex = 41;
			this.mConceptCount.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// mTermCount
			// 
			this.mTermCount.Location = new System.Drawing.Point(142, 49);
			this.mTermCount.Name = "mTermCount";
			this.mTermCount.ReadOnly = true;
			this.mTermCount.Size = new System.Drawing.Size(269, 20);
			this.mTermCount.TabIndex = 42;
			this.mTermCount.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// mLanguageCount
			// 
			this.mLanguageCount.Location = new System.Drawing.Point(142, 85);
			this.mLanguageCount.Name = "mLanguageCount";
			this.mLanguageCount.ReadOnly = true;
			this.mLanguageCount.Size = new System.Drawing.Size(269, 20);
			this.mLanguageCount.TabIndex = 43;
			this.mLanguageCount.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// BasicTermbaseDialogPage
			// 
			this.AutoSize = true;
			this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.ClientSize = new System.Drawing.Size(549, 484);
			this.Controls.Add(this.mLanguageCount);
			this.Controls.Add(this.mTermCount);
			this.Controls.Add(this.mConceptCount);
			this.Controls.Add(this.sync_attribute_Users);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.sync_attribute_LastSync);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.mSynchronize);
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(434, 176);
			this.Name = "BasicTermbaseDialogPage";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.Text = "Overview";
			((System.ComponentModel.ISupportInitialize)(this.sync_attribute_Users)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.Button mSynchronize;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox sync_attribute_LastSync;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.DataGridView sync_attribute_Users;
		private System.Windows.Forms.TextBox mConceptCount;
		private System.Windows.Forms.TextBox mTermCount;
		private System.Windows.Forms.TextBox mLanguageCount;
	}
}
