namespace TELTATRO.LingoEditorKit
{
	using System;
	using System.Windows.Forms;
	using TELTATRO.AppKit;
	using TELTATRO.CoreKit;
	using TELTATRO.XmlKit;
	using TELTATRO.XmlTextKit;
	using TELTATRO.XmlTextApi;
	
public partial class PreviewPaneView : System.Windows.Forms.UserControl, TELTATRO.AppKit.IPaneView
{
		#region fields
	private TELTATRO.AppKit.Pane          mPane;
	private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
	private System.Windows.Forms.DataGridViewImageColumn dataGridViewImageColumn1;
	private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
	private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
	private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;
	private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn5;
	private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn6;
	private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn7;
	private LingoBoxViewHostControl mTopicView;
	private LingoBoxViewHostControl mSourceTopicView;
	private TELTATRO.AppKit.CustomSplitContainer mSplitter;
	private System.Windows.Forms.TextBox mSourceHeader;
	private System.Windows.Forms.TextBox mHeader;
	private System.Windows.Forms.TextBox mSourceTitle;
	private System.Windows.Forms.TextBox mTitle;
	#endregion

	#region Windows Form Designer generated code

	/// <summary>
	/// Required method for Designer support - do not modify 
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{
            TELTATRO.CoreKit.ExecContext execContext1 = new TELTATRO.CoreKit.ExecContext();
            TELTATRO.XmlTextKit.BoxLayoutSettings boxLayoutSettings1 = new TELTATRO.XmlTextKit.BoxLayoutSettings();
            TELTATRO.XmlTextKit.BoxViewSettings boxViewSettings1 = new TELTATRO.XmlTextKit.BoxViewSettings();
            TELTATRO.CoreKit.ExecContext execContext2 = new TELTATRO.CoreKit.ExecContext();
            TELTATRO.XmlTextKit.BoxLayoutSettings boxLayoutSettings2 = new TELTATRO.XmlTextKit.BoxLayoutSettings();
            TELTATRO.XmlTextKit.BoxViewSettings boxViewSettings2 = new TELTATRO.XmlTextKit.BoxViewSettings();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            this.mSplitter = new TELTATRO.AppKit.CustomSplitContainer();
            this.mSourceTopicView = new LingoBoxViewHostControl();
            this.mTopicView = new LingoBoxViewHostControl();
            this.mSourceTitle = new System.Windows.Forms.TextBox();
            this.mSourceHeader = new System.Windows.Forms.TextBox();
            this.mTitle = new System.Windows.Forms.TextBox();
            this.mHeader = new System.Windows.Forms.TextBox();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewImageColumn1 = new System.Windows.Forms.DataGridViewImageColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn5 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn6 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn7 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.mSplitter.Panel1.SuspendLayout();
            this.mSplitter.Panel2.SuspendLayout();
            this.mSplitter.SuspendLayout();
            this.SuspendLayout();
            // 
            // mSplitter
            // 
            this.mSplitter.AutoChangeLayout = false;
            this.mSplitter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mSplitter.Location = new System.Drawing.Point(0, 0);
            this.mSplitter.Name = "mSplitter";
            // 
            // mSplitter.Panel1
            // 
            this.mSplitter.Panel1.Controls.Add(this.mSourceTopicView);
            this.mSplitter.Panel1.Controls.Add(this.mSourceTitle);
            this.mSplitter.Panel1.Controls.Add(this.mSourceHeader);
            // 
            // mSplitter.Panel2
            // 
            this.mSplitter.Panel2.Controls.Add(this.mTopicView);
            this.mSplitter.Panel2.Controls.Add(this.mTitle);
            this.mSplitter.Panel2.Controls.Add(this.mHeader);
            this.mSplitter.RegistryName = null;
            this.mSplitter.Size = new System.Drawing.Size(583, 400);
            this.mSplitter.SplitterDistance = 276;
            this.mSplitter.TabIndex = 0;
            // 
            // mSourceTopicView
            // 
            this.mSourceTopicView.Dock = System.Windows.Forms.DockStyle.Fill;
            execContext1.Abort = false;
            execContext1.IConsole = null;
            execContext1.LastException = null;
            this.mSourceTopicView.ExecContext = execContext1;
            this.mSourceTopicView.FileArchive = null;
            boxLayoutSettings1.AllowCementAutoNumbers = true;
            boxLayoutSettings1.CheckSchemaOnOpen = false;
            boxLayoutSettings1.CheckSchemaOnSave = false;
            boxLayoutSettings1.CheckSchemaWhileEditing = false;
            boxLayoutSettings1.CustomStylesheetLink = null;
            boxLayoutSettings1.DisplayType = TELTATRO.CssKit.CssDisplayType.None;
            boxLayoutSettings1.DoQuickCompilerLayout = false;
            boxLayoutSettings1.EnableClearType = true;
            boxLayoutSettings1.EnableGdiPlusTextRenderer = false;
            boxLayoutSettings1.EnableHyphenation = true;
            boxLayoutSettings1.EnableItalicCorrection = true;
            boxLayoutSettings1.EnableOrphanAndWidowControl = true;
            boxLayoutSettings1.EnablePageBreaks = true;
            boxLayoutSettings1.EnablePositioning = true;
            boxLayoutSettings1.LayoutMode = TELTATRO.XmlTextKit.LayoutMode.Normal;
            boxLayoutSettings1.MarkerWidth = 100;
            boxLayoutSettings1.Medium = null;
            boxLayoutSettings1.PrintTargetFormat = TELTATRO.XmlTextKit.PrintTargetFormat.Default;
            boxLayoutSettings1.ProcessAutoNumbers = true;
            boxLayoutSettings1.RedactedTextConversion = TELTATRO.CssKit.CssRedactedTextConversion.Block;
            boxLayoutSettings1.RefreshDiffColors = false;
            boxLayoutSettings1.ResolveVariablesToTheirNames = false;
            boxLayoutSettings1.ScaleFont = 1F;
            boxLayoutSettings1.ShowBookmarkNames = true;
            boxLayoutSettings1.ShowComments = false;
            boxLayoutSettings1.ShowConflictMarkers = true;
            boxLayoutSettings1.ShowDiffColors = false;
            boxLayoutSettings1.ShowDiffMarkers = true;
            boxLayoutSettings1.ShowErrorMarkers = true;
            boxLayoutSettings1.ShowGeneratedContent = true;
            boxLayoutSettings1.ShowInlineMarkers = true;
            boxLayoutSettings1.ShowInnerTagsOnly = false;
            boxLayoutSettings1.ShowInvisibleElements = true;
            boxLayoutSettings1.ShowLanguages = true;
            boxLayoutSettings1.ShowMarkers = true;
            boxLayoutSettings1.ShowNamedElements = true;
            boxLayoutSettings1.ShowSmallTagImages = false;
            boxLayoutSettings1.ShowTags = false;
            boxLayoutSettings1.ShowTagsInMonoColor = true;
            boxLayoutSettings1.ShowTagsInMonoFont = true;
            boxLayoutSettings1.ShowTagsInvisible = true;
            boxLayoutSettings1.ShowThumbnails = false;
            boxLayoutSettings1.ShowVariableNames = true;
            boxLayoutSettings1.SkipImageLayout = false;
            boxLayoutSettings1.SpellCheck = true;
            boxLayoutSettings1.StylesheetLink = TELTATRO.XmlTextKit.StylesheetLink.Default;
            boxLayoutSettings1.WordWrap = true;
            this.mSourceTopicView.LayoutSettings = boxLayoutSettings1;
            this.mSourceTopicView.Location = new System.Drawing.Point(0, 40);
            this.mSourceTopicView.Name = "mSourceTopicView";
            this.mSourceTopicView.Pane = null;
            this.mSourceTopicView.Registry = null;
            this.mSourceTopicView.Size = new System.Drawing.Size(276, 360);
            this.mSourceTopicView.SynchronizedTextControl = this.mTopicView;
            this.mSourceTopicView.TabIndex = 0;
            boxViewSettings1.AlinkConceptEntryMode = false;
            boxViewSettings1.DisplayGeneratedContentInDifferentColor = false;
            boxViewSettings1.DragAndDropText = true;
            boxViewSettings1.EnableIntelliSense = true;
            boxViewSettings1.EnableLocks = false;
            boxViewSettings1.IndexEntryMode = false;
            boxViewSettings1.IsSupportEditor = false;
            boxViewSettings1.OverwriteMode = false;
            boxViewSettings1.PageColumnCount = 1;
            boxViewSettings1.ReadOnly = true;
            boxViewSettings1.RulerUnit = TELTATRO.CoreKit.Unit.Centimeter;
            boxViewSettings1.Scale = TELTATRO.AppKit.ScaleMode.Normal;
            boxViewSettings1.Selectable = true;
            boxViewSettings1.ShowBlocks = true;
            boxViewSettings1.ShowCaretSpans = false;
            boxViewSettings1.ShowColumns = false;
            boxViewSettings1.ShowConditions = true;
            boxViewSettings1.ShowGridlines = true;
            boxViewSettings1.ShowHorizontalRuler = false;
            boxViewSettings1.ShowLocks = true;
            boxViewSettings1.ShowReviewComments = true;
            boxViewSettings1.ShowRows = false;
            boxViewSettings1.ShowSpace = false;
            boxViewSettings1.ShowSpans = true;
            boxViewSettings1.ShowVariableHighlight = true;
            boxViewSettings1.ShowVerticalRuler = false;
            boxViewSettings1.TextEditOnly = false;
            this.mSourceTopicView.ViewSettings = boxViewSettings1;
            // 
            // mTopicView
            // 
            this.mTopicView.Dock = System.Windows.Forms.DockStyle.Fill;
            execContext2.Abort = false;
            execContext2.IConsole = null;
            execContext2.LastException = null;
            this.mTopicView.ExecContext = execContext2;
            this.mTopicView.FileArchive = null;
            boxLayoutSettings2.AllowCementAutoNumbers = true;
            boxLayoutSettings2.CheckSchemaOnOpen = false;
            boxLayoutSettings2.CheckSchemaOnSave = false;
            boxLayoutSettings2.CheckSchemaWhileEditing = false;
            boxLayoutSettings2.CustomStylesheetLink = null;
            boxLayoutSettings2.DisplayType = TELTATRO.CssKit.CssDisplayType.None;
            boxLayoutSettings2.DoQuickCompilerLayout = false;
            boxLayoutSettings2.EnableClearType = true;
            boxLayoutSettings2.EnableGdiPlusTextRenderer = false;
            boxLayoutSettings2.EnableHyphenation = true;
            boxLayoutSettings2.EnableItalicCorrection = true;
            boxLayoutSettings2.EnableOrphanAndWidowControl = true;
            boxLayoutSettings2.EnablePageBreaks = true;
            boxLayoutSettings2.EnablePositioning = true;
            boxLayoutSettings2.LayoutMode = TELTATRO.XmlTextKit.LayoutMode.Normal;
            boxLayoutSettings2.MarkerWidth = 100;
            boxLayoutSettings2.Medium = null;
            boxLayoutSettings2.PrintTargetFormat = TELTATRO.XmlTextKit.PrintTargetFormat.Default;
            boxLayoutSettings2.ProcessAutoNumbers = true;
            boxLayoutSettings2.RedactedTextConversion = TELTATRO.CssKit.CssRedactedTextConversion.Block;
            boxLayoutSettings2.RefreshDiffColors = false;
            boxLayoutSettings2.ResolveVariablesToTheirNames = false;
            boxLayoutSettings2.ScaleFont = 1F;
            boxLayoutSettings2.ShowBookmarkNames = true;
            boxLayoutSettings2.ShowComments = false;
            boxLayoutSettings2.ShowConflictMarkers = true;
            boxLayoutSettings2.ShowDiffColors = false;
            boxLayoutSettings2.ShowDiffMarkers = true;
            boxLayoutSettings2.ShowErrorMarkers = true;
            boxLayoutSettings2.ShowGeneratedContent = true;
            boxLayoutSettings2.ShowInlineMarkers = true;
            boxLayoutSettings2.ShowInnerTagsOnly = false;
            boxLayoutSettings2.ShowInvisibleElements = true;
            boxLayoutSettings2.ShowLanguages = true;
            boxLayoutSettings2.ShowMarkers = true;
            boxLayoutSettings2.ShowNamedElements = true;
            boxLayoutSettings2.ShowSmallTagImages = false;
            boxLayoutSettings2.ShowTags = false;
            boxLayoutSettings2.ShowTagsInMonoColor = true;
            boxLayoutSettings2.ShowTagsInMonoFont = true;
            boxLayoutSettings2.ShowTagsInvisible = true;
            boxLayoutSettings2.ShowThumbnails = false;
            boxLayoutSettings2.ShowVariableNames = true;
            boxLayoutSettings2.SkipImageLayout = false;
            boxLayoutSettings2.SpellCheck = true;
            boxLayoutSettings2.StylesheetLink = TELTATRO.XmlTextKit.StylesheetLink.Default;
            boxLayoutSettings2.WordWrap = true;
            this.mTopicView.LayoutSettings = boxLayoutSettings2;
            this.mTopicView.Location = new System.Drawing.Point(0, 40);
            this.mTopicView.Name = "mTopicView";
            this.mTopicView.Pane = null;
            this.mTopicView.Registry = null;
            this.mTopicView.Size = new System.Drawing.Size(303, 360);
            this.mTopicView.SynchronizedTextControl = this.mSourceTopicView;
            this.mTopicView.TabIndex = 0;
            boxViewSettings2.AlinkConceptEntryMode = false;
            boxViewSettings2.DisplayGeneratedContentInDifferentColor = false;
            boxViewSettings2.DragAndDropText = true;
            boxViewSettings2.EnableIntelliSense = false;
            boxViewSettings2.EnableLocks = false;
            boxViewSettings2.IndexEntryMode = false;
            boxViewSettings2.IsSupportEditor = false;
            boxViewSettings2.OverwriteMode = false;
            boxViewSettings2.PageColumnCount = 1;
            boxViewSettings2.ReadOnly = true;
            boxViewSettings2.RulerUnit = TELTATRO.CoreKit.Unit.Centimeter;
            boxViewSettings2.Scale = TELTATRO.AppKit.ScaleMode.Normal;
            boxViewSettings2.Selectable = true;
            boxViewSettings2.ShowBlocks = true;
            boxViewSettings2.ShowCaretSpans = false;
            boxViewSettings2.ShowColumns = false;
            boxViewSettings2.ShowConditions = true;
            boxViewSettings2.ShowGridlines = true;
            boxViewSettings2.ShowHorizontalRuler = false;
            boxViewSettings2.ShowLocks = true;
            boxViewSettings2.ShowReviewComments = true;
            boxViewSettings2.ShowRows = false;
            boxViewSettings2.ShowSpace = false;
            boxViewSettings2.ShowSpans = true;
            boxViewSettings2.ShowVariableHighlight = true;
            boxViewSettings2.ShowVerticalRuler = false;
            boxViewSettings2.TextEditOnly = true;
            this.mTopicView.ViewSettings = boxViewSettings2;
            // 
            // mSourceTitle
            // 
            this.mSourceTitle.BackColor = System.Drawing.Color.DarkGray;
            this.mSourceTitle.Dock = System.Windows.Forms.DockStyle.Top;
            this.mSourceTitle.ForeColor = System.Drawing.Color.White;
            this.mSourceTitle.Location = new System.Drawing.Point(0, 20);
            this.mSourceTitle.Name = "mSourceTitle";
            this.mSourceTitle.ReadOnly = true;
            this.mSourceTitle.Size = new System.Drawing.Size(276, 20);
            this.mSourceTitle.TabIndex = 1;
            this.mSourceTitle.Text = "Source Title:";
            // 
            // mSourceHeader
            // 
            this.mSourceHeader.BackColor = System.Drawing.Color.DarkGray;
            this.mSourceHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.mSourceHeader.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.mSourceHeader.ForeColor = System.Drawing.Color.White;
            this.mSourceHeader.Location = new System.Drawing.Point(0, 0);
            this.mSourceHeader.Name = "mSourceHeader";
            this.mSourceHeader.ReadOnly = true;
            this.mSourceHeader.Size = new System.Drawing.Size(276, 20);
            this.mSourceHeader.TabIndex = 2;
            this.mSourceHeader.Text = "Source Topic";
            this.mSourceHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // mTitle
            // 
            this.mTitle.BackColor = System.Drawing.Color.DarkGray;
            this.mTitle.Dock = System.Windows.Forms.DockStyle.Top;
            this.mTitle.ForeColor = System.Drawing.Color.White;
            this.mTitle.Location = new System.Drawing.Point(0, 20);
            this.mTitle.Name = "mTitle";
            this.mTitle.ReadOnly = true;
            this.mTitle.Size = new System.Drawing.Size(303, 20);
            this.mTitle.TabIndex = 1;
            this.mTitle.Text = "Translated Title:";
            // 
            // mHeader
            // 
            this.mHeader.BackColor = System.Drawing.Color.DarkGray;
            this.mHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.mHeader.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.mHeader.ForeColor = System.Drawing.Color.White;
            this.mHeader.Location = new System.Drawing.Point(0, 0);
            this.mHeader.Name = "mHeader";
            this.mHeader.ReadOnly = true;
            this.mHeader.Size = new System.Drawing.Size(303, 20);
            this.mHeader.TabIndex = 2;
            this.mHeader.Text = "Translated Topic";
            this.mHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // dataGridViewTextBoxColumn1
            // 
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.dataGridViewTextBoxColumn1.DefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridViewTextBoxColumn1.HeaderText = "";
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            this.dataGridViewTextBoxColumn1.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // dataGridViewImageColumn1
            // 
            this.dataGridViewImageColumn1.HeaderText = "";
            this.dataGridViewImageColumn1.Name = "dataGridViewImageColumn1";
            this.dataGridViewImageColumn1.ReadOnly = true;
            this.dataGridViewImageColumn1.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewImageColumn1.Width = 16;
            // 
            // dataGridViewTextBoxColumn2
            // 
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewTextBoxColumn2.DefaultCellStyle = dataGridViewCellStyle2;
            this.dataGridViewTextBoxColumn2.HeaderText = "Type";
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn3
            // 
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewTextBoxColumn3.DefaultCellStyle = dataGridViewCellStyle3;
            this.dataGridViewTextBoxColumn3.HeaderText = "Source";
            this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            this.dataGridViewTextBoxColumn3.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn4
            // 
            dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewTextBoxColumn4.DefaultCellStyle = dataGridViewCellStyle4;
            this.dataGridViewTextBoxColumn4.HeaderText = "Translation";
            this.dataGridViewTextBoxColumn4.Name = "dataGridViewTextBoxColumn4";
            this.dataGridViewTextBoxColumn4.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn5
            // 
            this.dataGridViewTextBoxColumn5.HeaderText = "Suggestion Info";
            this.dataGridViewTextBoxColumn5.Name = "dataGridViewTextBoxColumn5";
            this.dataGridViewTextBoxColumn5.ReadOnly = true;
            this.dataGridViewTextBoxColumn5.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewTextBoxColumn5.Visible = false;
            // 
            // dataGridViewTextBoxColumn6
            // 
            this.dataGridViewTextBoxColumn6.HeaderText = "Difference";
            this.dataGridViewTextBoxColumn6.Name = "dataGridViewTextBoxColumn6";
            this.dataGridViewTextBoxColumn6.ReadOnly = true;
            this.dataGridViewTextBoxColumn6.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // dataGridViewTextBoxColumn7
            // 
            this.dataGridViewTextBoxColumn7.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn7.HeaderText = "";
            this.dataGridViewTextBoxColumn7.Name = "dataGridViewTextBoxColumn7";
            this.dataGridViewTextBoxColumn7.ReadOnly = true;
            // 
            // PreviewPaneView
            // 
            this.Controls.Add(this.mSplitter);
            this.Name = "PreviewPaneView";
            this.Size = new System.Drawing.Size(583, 400);
            this.mSplitter.Panel1.ResumeLayout(false);
            this.mSplitter.Panel1.PerformLayout();
            this.mSplitter.Panel2.ResumeLayout(false);
            this.mSplitter.Panel2.PerformLayout();
            this.mSplitter.ResumeLayout(false);
            this.ResumeLayout(false);

	}

	#endregion
}}
