namespace TELTATRO.LingoMdiEditorKit
{
	partial class GettingStartedDialogPage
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
            this._TutorialButton = new System.Windows.Forms.Button();
            this._AlignButton = new System.Windows.Forms.Button();
            this._OpenButton = new System.Windows.Forms.Button();
            this._NewButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // _TutorialButton
            // 
            this._TutorialButton.BackColor = System.Drawing.SystemColors.Control;
            this._TutorialButton.BackgroundImage = global::TELTATRO.LingoMdiEditorKit.Properties.Resources.tutorialsIcon;
            this._TutorialButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this._TutorialButton.Location = new System.Drawing.Point(400, 10);
            this._TutorialButton.Name = "_TutorialButton";
            this._TutorialButton.Size = new System.Drawing.Size(130, 130);
            this._TutorialButton.TabIndex = 3;
            this._TutorialButton.UseVisualStyleBackColor = false;
            this._TutorialButton.Click += new System.EventHandler(this._TutorialButton_Click);
            // 
            // _AlignButton
            // 
            this._AlignButton.BackColor = System.Drawing.SystemColors.Control;
            this._AlignButton.BackgroundImage = global::TELTATRO.LingoMdiEditorKit.Properties.Resources.alignIcon;
            this._AlignButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this._AlignButton.Location = new System.Drawing.Point(270, 10);
            this._AlignButton.Name = "_AlignButton";
            this._AlignButton.Size = new System.Drawing.Size(130, 130);
            this._AlignButton.TabIndex = 2;
            this._AlignButton.UseVisualStyleBackColor = false;
            this._AlignButton.Click += new System.EventHandler(this._AlignButton_Click);
            // 
            // _OpenButton
            // 
            this._OpenButton.BackColor = System.Drawing.SystemColors.Control;
            this._OpenButton.BackgroundImage = global::TELTATRO.LingoMdiEditorKit.Properties.Resources.openIcon;
            this._OpenButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this._OpenButton.Location = new System.Drawing.Point(140, 10);
            this._OpenButton.Name = "_OpenButton";
            this._OpenButton.Size = new System.Drawing.Size(130, 130);
            this._OpenButton.TabIndex = 1;
            this._OpenButton.UseVisualStyleBackColor = false;
            this._OpenButton.Click += new System.EventHandler(this._OpenButton_Click);
            // 
            // _NewButton
            // 
            this._NewButton.BackColor = System.Drawing.SystemColors.Control;
            this._NewButton.BackgroundImage = global::TELTATRO.LingoMdiEditorKit.Properties.Resources.newIcon;
            this._NewButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this._NewButton.FlatAppearance.BorderSize = 0;
            this._NewButton.Location = new System.Drawing.Point(10, 10);
            this._NewButton.Margin = new System.Windows.Forms.Padding(0);
            this._NewButton.Name = "_NewButton";
            this._NewButton.Size = new System.Drawing.Size(130, 130);
            this._NewButton.TabIndex = 0;
            this._NewButton.UseVisualStyleBackColor = false;
            this._NewButton.Click += new System.EventHandler(this._NewButton_Click);
            // 
            // GettingStartedDialogPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(572, 258);
            this.Controls.Add(this._TutorialButton);
            this.Controls.Add(this._AlignButton);
            this.Controls.Add(this._OpenButton);
            this.Controls.Add(this._NewButton);
            this.MinimumSize = new System.Drawing.Size(588, 296);
            this.Name = "GettingStartedDialogPage";
            this.Text = "GettingStartedDialogPage";
            this.Load += new System.EventHandler(this.GettingStartedDialogPageLoad);
            this.ResumeLayout(false);

		}

		#endregion

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button _NewButton;
        private System.Windows.Forms.Button _OpenButton;
        private System.Windows.Forms.Button _AlignButton;
        private System.Windows.Forms.Button _TutorialButton;
        private StartPageKit.RoundCornerCellControl _RecentList;
        private System.Collections.Generic.List<System.Windows.Forms.Button> _ButtonList = new System.Collections.Generic.List<System.Windows.Forms.Button>();
        private int _BottomMargin = 10;
        private int _LeftMargin = 10;
        private int _RightMargin = 10;
        private int _TopMargin = 10;
        private int _InnerMargin = 10;
        private int _MinPodHeight = 135;
        private int _MinPodWidth = 220;
        private int _MaxPodHeight = 2048;
        private int _MaxPodWidth = 2048;
        private int _ButtonSideLength = 130;

        private System.Windows.Forms.ToolTip _ToolTip;

        private System.Drawing.Color _ButtonColor = System.Drawing.Color.FromArgb(0, 255, 255, 255);

        private System.Drawing.Color _BorderColor = System.Drawing.Color.FromArgb(255, 149, 149, 149);
	}
}
