namespace TELTATRO.LingoEditorKit {

#region Designer

partial class LingoDatabaseEditorPaneView {

// Methods

#region Windows Form Designer generated code

/// <summary>
///  Required method for Designer support - do not modify
///  the contents of this method with the code editor.
/// </summary>
private void InitializeComponent() {
	System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
	System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
	System.Drawing.StringFormat stringFormat1 = new System.Drawing.StringFormat();
	System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle10 = new System.Windows.Forms.DataGridViewCellStyle();
	System.Drawing.StringFormat stringFormat2 = new System.Drawing.StringFormat();
	this.mSplitter = new TELTATRO.AppKit.CustomSplitContainer();
	this.mSourceSegmentTable = new LingoDatabaseGridViewPaneView();
	this.mSourceLanguagePicker = new TELTATRO.ControlsKit.LanguageComboBox();
	this.mSourceEditingPanel = new System.Windows.Forms.Panel();
	this.mTargetSegmentTable = new LingoDatabaseGridViewPaneView();
	this.mDownButton = new System.Windows.Forms.Button();
	this.mUpButton = new System.Windows.Forms.Button();
	this.mTargetLanguagePicker = new TELTATRO.ControlsKit.LanguageComboBox();
	this.mTargetEditingPanel = new System.Windows.Forms.Panel();
	this.mTargetEditingWrapperPanel = new System.Windows.Forms.Panel();
	this.mSplitter.Panel1.SuspendLayout();
	this.mSplitter.Panel2.SuspendLayout();
	this.mSplitter.SuspendLayout();
	((System.ComponentModel.ISupportInitialize)(this.mSourceSegmentTable)).BeginInit();
	((System.ComponentModel.ISupportInitialize)(this.mTargetSegmentTable)).BeginInit();
	this.mTargetEditingWrapperPanel.SuspendLayout();
	this.SuspendLayout();

	// Custom Splitter
	this.mSplitter.AutoChangeLayout = false;
	this.mSplitter.Dock = System.Windows.Forms.DockStyle.Fill;
	this.mSplitter.Location = new System.Drawing.Point(0, 0);
	this.mSplitter.Name = "mSplitter";

	// Custom Splitter.Panel1
	this.mSplitter.Panel1.Controls.Add(this.mSourceSegmentTable);
	this.mSplitter.Panel1.Controls.Add(this.mSourceLanguagePicker);
	this.mSplitter.Panel1.Controls.Add(this.mSourceEditingPanel);


	// Custom Splitter.Panel2
	this.mSplitter.Panel2.Controls.Add(this.mTargetSegmentTable);
	this.mSplitter.Panel2.Controls.Add(this.mTargetLanguagePicker);
	this.mSplitter.Panel2.Controls.Add(this.mTargetEditingWrapperPanel);
	this.mSplitter.RegistryName = null;
	this.mSplitter.Size = new System.Drawing.Size(794, 562);
	this.mSplitter.SplitterDistance = 391;
	this.mSplitter.TabIndex = 3;
	// Source Grid
	this.mSourceSegmentTable.AllowUserToAddRows = false;
	this.mSourceSegmentTable.AllowUserToDeleteRows = false;
	this.mSourceSegmentTable.AllowUserToOrderColumns = true;
	this.mSourceSegmentTable.AllowUserToResizeColumns = false;
	this.mSourceSegmentTable.AllowUserToResizeRows = false;
	this.mSourceSegmentTable.AutoCommitCheckBoxes = false;
	this.mSourceSegmentTable.AutoPatchHeaderCellsWithNonBreakingSpaces = true;
	this.mSourceSegmentTable.AutoSaveSettings = true;
	this.mSourceSegmentTable.AutoSelectOnRightClick = true;
	this.mSourceSegmentTable.BackgroundColor = System.Drawing.SystemColors.Window;
	this.mSourceSegmentTable.BorderColor = System.Drawing.Color.DarkGray;
	this.mSourceSegmentTable.BorderStyle = System.Windows.Forms.BorderStyle.None;
	dataGridViewCellStyle1.BackColor = System.Drawing.Color.Silver;
	dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
	dataGridViewCellStyle1.ForeColor = System.Drawing.Color.Black;
	this.mSourceSegmentTable.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
	this.mSourceSegmentTable.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
	this.mSourceSegmentTable.CutNodeAltImage = null;
	this.mSourceSegmentTable.CutNodeImage = null;
	this.mSourceSegmentTable.CutSelection = null;
	dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
	dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Window;
	dataGridViewCellStyle3.Font = new System.Drawing.Font("Arial Unicode MS", 10.0F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
	dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.ControlText;
	dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
	dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
	dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
	this.mSourceSegmentTable.DefaultCellStyle = dataGridViewCellStyle3;
	this.mSourceSegmentTable.DisableOperations = 0;
	this.mSourceSegmentTable.DisplayRowIndeces = false;
	this.mSourceSegmentTable.Dock = System.Windows.Forms.DockStyle.Fill;
	this.mSourceSegmentTable.DoubleClickedColumn = null;
	this.mSourceSegmentTable.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
	this.mSourceSegmentTable.FindAndReplaceStartSelection = null;
	this.mSourceSegmentTable.FindingInFiles = false;
	this.mSourceSegmentTable.GridColor = System.Drawing.Color.DarkGray;
	this.mSourceSegmentTable.HandleClipboardCommands = true;
	this.mSourceSegmentTable.InLoadValue = 0;
	this.mSourceSegmentTable.InSetSelection = 0;
	this.mSourceSegmentTable.ListValueColumn = null;
	this.mSourceSegmentTable.Location = new System.Drawing.Point(0, 0);
	this.mSourceSegmentTable.Name = "mSourceSegmentTable";
	this.mSourceSegmentTable.Pane = null;
	this.mSourceSegmentTable.ReadOnly = true;
	this.mSourceSegmentTable.RemoveRowsOnDelete = false;
	this.mSourceSegmentTable.RemoveSelectedRowsOnDelete = false;
	this.mSourceSegmentTable.RowHeadersVisible = false;
	this.mSourceSegmentTable.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
	stringFormat1.Alignment = System.Drawing.StringAlignment.Far;
	stringFormat1.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
	stringFormat1.LineAlignment = System.Drawing.StringAlignment.Center;
	stringFormat1.Trimming = System.Drawing.StringTrimming.Character;
	this.mSourceSegmentTable.RowIndexFormat = stringFormat1;
	this.mSourceSegmentTable.RowIndexFormatRightMargin = 5;
	this.mSourceSegmentTable.SaveColumnOrder = true;
	this.mSourceSegmentTable.SaveUniqueColumnOrder = true;
	this.mSourceSegmentTable.ScrollBars = System.Windows.Forms.ScrollBars.None;
	this.mSourceSegmentTable.SelectedSegmentControl = null;
	this.mSourceSegmentTable.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
	this.mSourceSegmentTable.ShowColumnHeaderContextMenu = false;
	this.mSourceSegmentTable.Size = new System.Drawing.Size(391, 420);
	this.mSourceSegmentTable.SupportsFind = false;
	this.mSourceSegmentTable.SupportsReplace = true;
	this.mSourceSegmentTable.SyncXml = false;
	this.mSourceSegmentTable.SyncXmlChild = "Node";
	this.mSourceSegmentTable.SyncXmlFromChildValues = false;
	this.mSourceSegmentTable.SyncXmlRoot = "Root";
	this.mSourceSegmentTable.TabIndex = 0;
	this.mSourceSegmentTable.UpdateSelectedCheckBoxesInBulk = false;
	this.mSourceSegmentTable.WithinInit = false;
	// Source Language Dropdown
	this.mSourceLanguagePicker.DisplayMember = "Label";
	this.mSourceLanguagePicker.Dock = System.Windows.Forms.DockStyle.Bottom;
	this.mSourceLanguagePicker.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
	this.mSourceLanguagePicker.Location = new System.Drawing.Point(0, 420);
	this.mSourceLanguagePicker.Name = "mSourceLanguagePicker";
	this.mSourceLanguagePicker.Size = new System.Drawing.Size(391, 21);
	this.mSourceLanguagePicker.TabIndex = 2;
	this.mSourceLanguagePicker.ValueMember = "Value";
	this.mSourceLanguagePicker.SelectedIndexChanged += new System.EventHandler(this.mSourceLanguagePicker_SelectedIndexChanged);
	// Source Segment Editing Panel
	this.mSourceEditingPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
	this.mSourceEditingPanel.Location = new System.Drawing.Point(0, 441);
	this.mSourceEditingPanel.Name = "mSourceEditingPanel";
	this.mSourceEditingPanel.Size = new System.Drawing.Size(391, 121);
	this.mSourceEditingPanel.TabIndex = 1;
	// Target Grid
	this.mTargetSegmentTable.AllowDrop = true;
	this.mTargetSegmentTable.AllowUserToAddRows = false;
	this.mTargetSegmentTable.AllowUserToDeleteRows = false;
	this.mTargetSegmentTable.AllowUserToOrderColumns = true;
	this.mTargetSegmentTable.AllowUserToResizeColumns = false;
	this.mTargetSegmentTable.AllowUserToResizeRows = false;
	this.mTargetSegmentTable.AutoCommitCheckBoxes = false;
	this.mTargetSegmentTable.AutoPatchHeaderCellsWithNonBreakingSpaces = true;
	this.mTargetSegmentTable.AutoSaveSettings = true;
	this.mTargetSegmentTable.AutoSelectOnRightClick = true;
	this.mTargetSegmentTable.BackgroundColor = System.Drawing.SystemColors.Window;
	this.mTargetSegmentTable.BorderColor = System.Drawing.Color.DarkGray;
	this.mTargetSegmentTable.BorderStyle = System.Windows.Forms.BorderStyle.None;
	this.mTargetSegmentTable.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
	this.mTargetSegmentTable.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
	this.mTargetSegmentTable.CutNodeAltImage = null;
	this.mTargetSegmentTable.CutNodeImage = null;
	this.mTargetSegmentTable.CutSelection = null;
	dataGridViewCellStyle10.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
	dataGridViewCellStyle10.BackColor = System.Drawing.SystemColors.Window;
	dataGridViewCellStyle10.Font = new System.Drawing.Font("Arial Unicode MS", 10.0F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
	dataGridViewCellStyle10.ForeColor = System.Drawing.SystemColors.ControlText;
	dataGridViewCellStyle10.SelectionBackColor = System.Drawing.SystemColors.Highlight;
	dataGridViewCellStyle10.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
	dataGridViewCellStyle10.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
	this.mTargetSegmentTable.DefaultCellStyle = dataGridViewCellStyle10;
	this.mTargetSegmentTable.DisableOperations = 0;
	this.mTargetSegmentTable.DisplayRowIndeces = false;
	this.mTargetSegmentTable.Dock = System.Windows.Forms.DockStyle.Fill;
	this.mTargetSegmentTable.DoubleClickedColumn = null;
	this.mTargetSegmentTable.FindAndReplaceStartSelection = null;
	this.mTargetSegmentTable.FindingInFiles = false;
	this.mTargetSegmentTable.GridColor = System.Drawing.Color.DarkGray;
	this.mTargetSegmentTable.HandleClipboardCommands = true;
	this.mTargetSegmentTable.InLoadValue = 0;
	this.mTargetSegmentTable.InSetSelection = 0;
	this.mTargetSegmentTable.ListValueColumn = null;
	this.mTargetSegmentTable.Location = new System.Drawing.Point(0, 0);
	this.mTargetSegmentTable.Name = "mTargetSegmentTable";
	this.mTargetSegmentTable.Pane = null;
	this.mTargetSegmentTable.ReadOnly = true;
	this.mTargetSegmentTable.RemoveRowsOnDelete = false;
	this.mTargetSegmentTable.RemoveSelectedRowsOnDelete = false;
	this.mTargetSegmentTable.RowHeadersVisible = false;
	this.mTargetSegmentTable.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
	stringFormat2.Alignment = System.Drawing.StringAlignment.Far;
	stringFormat2.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
	stringFormat2.LineAlignment = System.Drawing.StringAlignment.Center;
	stringFormat2.Trimming = System.Drawing.StringTrimming.Character;
	this.mTargetSegmentTable.RowIndexFormat = stringFormat2;
	this.mTargetSegmentTable.RowIndexFormatRightMargin = 5;
	this.mTargetSegmentTable.SaveColumnOrder = true;
	this.mTargetSegmentTable.SaveUniqueColumnOrder = true;
	this.mTargetSegmentTable.SelectedSegmentControl = null;
	this.mTargetSegmentTable.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
	this.mTargetSegmentTable.ShowColumnHeaderContextMenu = false;
	this.mTargetSegmentTable.Size = new System.Drawing.Size(399, 420);
	this.mTargetSegmentTable.SupportsFind = false;
	this.mTargetSegmentTable.SupportsReplace = true;
	this.mTargetSegmentTable.SyncXml = false;
	this.mTargetSegmentTable.SyncXmlChild = "Node";
	this.mTargetSegmentTable.SyncXmlFromChildValues = false;
	this.mTargetSegmentTable.SyncXmlRoot = "Root";
	this.mTargetSegmentTable.TabIndex = 1;
	this.mTargetSegmentTable.UpdateSelectedCheckBoxesInBulk = false;
	this.mTargetSegmentTable.WithinInit = false;
	// mDownButton
	this.mDownButton.Anchor = (System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
	this.mDownButton.Location = new System.Drawing.Point(360, 82);
	this.mDownButton.Name = "mDownButton";
	this.mDownButton.Size = new System.Drawing.Size(36, 36);
	this.mDownButton.TabIndex = 5;
	this.mDownButton.UseVisualStyleBackColor = true;
	// mUpButton
	this.mUpButton.Anchor = (System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
	this.mUpButton.Location = new System.Drawing.Point(360, 40);
	this.mUpButton.Name = "mUpButton";
	this.mUpButton.Size = new System.Drawing.Size(36, 36);
	this.mUpButton.TabIndex = 4;
	this.mUpButton.UseVisualStyleBackColor = true;
	// Target Language Dropdown
	this.mTargetLanguagePicker.DisplayMember = "Label";
	this.mTargetLanguagePicker.Dock = System.Windows.Forms.DockStyle.Bottom;
	this.mTargetLanguagePicker.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
	this.mTargetLanguagePicker.Location = new System.Drawing.Point(0, 420);
	this.mTargetLanguagePicker.Name = "mTargetLanguagePicker";
	this.mTargetLanguagePicker.Size = new System.Drawing.Size(399, 21);
	this.mTargetLanguagePicker.TabIndex = 6;
	this.mTargetLanguagePicker.ValueMember = "Value";
	// Target Segment Editing Panel
	this.mTargetEditingPanel.Anchor = ((System.Windows.Forms.AnchorStyles) ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
	            | System.Windows.Forms.AnchorStyles.Left)
	           | System.Windows.Forms.AnchorStyles.Right)));
	this.mTargetEditingPanel.Location = new System.Drawing.Point(0, 0);
	this.mTargetEditingPanel.Name = "mTargetEditingPanel";
	this.mTargetEditingPanel.Size = new System.Drawing.Size(354, 121);
	this.mTargetEditingPanel.TabIndex = 2;
	// Target Segment Editor Wrapper Panel
	this.mTargetEditingWrapperPanel.Controls.Add(this.mDownButton);
	this.mTargetEditingWrapperPanel.Controls.Add(this.mUpButton);
	this.mTargetEditingWrapperPanel.Controls.Add(this.mTargetEditingPanel);
	this.mTargetEditingWrapperPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
	this.mTargetEditingWrapperPanel.Location = new System.Drawing.Point(0, 441);
	this.mTargetEditingWrapperPanel.Name = "mTargetEditingWrapperPanel";
	this.mTargetEditingWrapperPanel.Size = new System.Drawing.Size(399, 121);
	this.mTargetEditingWrapperPanel.TabIndex = 0;
	// LingoDatabaseEditorPaneView
	this.Controls.Add(this.mSplitter);
	this.Name = "LingoDatabaseEditorPaneView";
	this.Size = new System.Drawing.Size(794, 562);

	this.mSplitter.Panel1.ResumeLayout(false);
	this.mSplitter.Panel1.PerformLayout();
	this.mSplitter.Panel2.ResumeLayout(false);
	this.mSplitter.Panel2.PerformLayout();
	this.mSplitter.ResumeLayout(false);
	((System.ComponentModel.ISupportInitialize)(this.mSourceSegmentTable)).EndInit();
	((System.ComponentModel.ISupportInitialize)(this.mTargetSegmentTable)).EndInit();
	this.mTargetEditingWrapperPanel.ResumeLayout(false);
	this.ResumeLayout(false);
	}

#endregion

}

#endregion // Designer

}
