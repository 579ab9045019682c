namespace TELTATRO.LingoMdiEditorKit
{
	partial class TranslationMemoryOptionsDialogPage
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
            this.label2 = new System.Windows.Forms.Label();
            this.sync_registry_TM_SuggestionThreshold = new System.Windows.Forms.NumericUpDown();
            this.sync_registry_TM_AcceptFuzzyThreshold = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.sync_registry_TM_Accept = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.sync_registry_TM_SuggestionThreshold)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sync_registry_TM_AcceptFuzzyThreshold)).BeginInit();
            this.SuspendLayout();
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 14);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(218, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Retrieve suggestions with minimum match of:";
            // 
            // sync_registry_TM_SuggestionThreshold
            // 
            this.sync_registry_TM_SuggestionThreshold.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.sync_registry_TM_SuggestionThreshold.Location = new System.Drawing.Point(354, 12);
            this.sync_registry_TM_SuggestionThreshold.Name = "sync_registry_TM_SuggestionThreshold";
            this.sync_registry_TM_SuggestionThreshold.Size = new System.Drawing.Size(55, 20);
            this.sync_registry_TM_SuggestionThreshold.TabIndex = 4;
            this.sync_registry_TM_SuggestionThreshold.Value = new decimal(new int[] {
            55,
            0,
            0,
            0});
            // 
            // sync_registry_TM_AcceptFuzzyThreshold
            // 
            this.sync_registry_TM_AcceptFuzzyThreshold.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.sync_registry_TM_AcceptFuzzyThreshold.Location = new System.Drawing.Point(354, 37);
            this.sync_registry_TM_AcceptFuzzyThreshold.Name = "sync_registry_TM_AcceptFuzzyThreshold";
            this.sync_registry_TM_AcceptFuzzyThreshold.Size = new System.Drawing.Size(55, 20);
            this.sync_registry_TM_AcceptFuzzyThreshold.TabIndex = 6;
            this.sync_registry_TM_AcceptFuzzyThreshold.Value = new decimal(new int[] {
            90,
            0,
            0,
            0});
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 39);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(152, 13);
            this.label1.TabIndex = 5;
            this.label1.Text = "Fill-in fuzzy matches of at least:";
            // 
            // label3
            // 
            this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(415, 14);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(15, 13);
            this.label3.TabIndex = 7;
            this.label3.Text = "%";
            // 
            // label4
            // 
            this.label4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(415, 39);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(15, 13);
            this.label4.TabIndex = 8;
            this.label4.Text = "%";
            // 
            // sync_registry_TM_Accept
            // 
            this.sync_registry_TM_Accept.AutoSize = true;
            this.sync_registry_TM_Accept.Location = new System.Drawing.Point(15, 65);
            this.sync_registry_TM_Accept.Name = "sync_registry_TM_Accept";
            this.sync_registry_TM_Accept.Size = new System.Drawing.Size(222, 17);
            this.sync_registry_TM_Accept.TabIndex = 9;
            this.sync_registry_TM_Accept.Text = "Accept Exact Matches upon applying TM";
            this.sync_registry_TM_Accept.UseVisualStyleBackColor = true;
            // 
            // TranslationMemoryOptionsDialogPage
            // 
            this.ClientSize = new System.Drawing.Size(442, 280);
            this.Controls.Add(this.sync_registry_TM_Accept);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.sync_registry_TM_AcceptFuzzyThreshold);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.sync_registry_TM_SuggestionThreshold);
            this.Controls.Add(this.label2);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(458, 265);
            this.Name = "TranslationMemoryOptionsDialogPage";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.Text = "Translation Memory";
            ((System.ComponentModel.ISupportInitialize)(this.sync_registry_TM_SuggestionThreshold)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sync_registry_TM_AcceptFuzzyThreshold)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		#endregion

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.NumericUpDown sync_registry_TM_SuggestionThreshold;
        private System.Windows.Forms.NumericUpDown sync_registry_TM_AcceptFuzzyThreshold;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.CheckBox sync_registry_TM_Accept;
	}
}
