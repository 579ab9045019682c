/*
 * Shows a read-only source segment grid and a target segment grid side by side, each above a
 * language dropdown and a hosted WPF tokenized text editor. Init must run after construction: it
 * creates both editors, places them in the editing panels, links them to the grids and wires the
 * grid, dropdown and button events. Selecting a single row reads that row's xml:lang into
 * SourceLanguage or TargetLanguage, whose setters update the dropdown and editor while Loading is
 * raised. A language the user picks is rejected if it equals the other side's, and is otherwise
 * written to the selected row, or row 0, through a set operation. Edits in either editor store the
 * new tokenized string and call InsertTranslation.
 */
namespace TELTATRO.LingoEditorKit {
#region Using Directives

using TELTATRO.AppKit;
using TELTATRO.ControlsKit;
using TELTATRO.CoreKit;
using TELTATRO.LingoProjectKit;
using System;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using System.Windows.Markup;
using System.Windows.Media;
using System.Xml;
using Binding = System.Windows.Data.Binding;
using Panel = System.Windows.Forms.Panel;
using TextBox = System.Windows.Controls.TextBox;
using Point = System.Drawing.Point;
using XmlLanguage = System.Windows.Markup.XmlLanguage;
using TELTATRO.XmlKit;

#endregion // Using Directives

public partial class LingoDatabaseEditorPaneView: BaseLingoEditorPaneView {

// Member variables

private string mSourceLanguage;
private string mTargetLanguage;

/// <summary>
/// Cached source text. It is filled by the source editor's change handler, by the Original setter,
/// or lazily by the Original getter.
/// </summary>
private ITokenizedString mOriginal;

private CustomSplitContainer mSplitter;
private LingoDatabaseGridViewPaneView mSourceSegmentTable;
private Panel mSourceEditingPanel;
private Panel mTargetEditingPanel;
private LingoDatabaseGridViewPaneView mTargetSegmentTable;
private Button mDownButton;
private Button mUpButton;

private LanguageComboBox mSourceLanguagePicker;
private LanguageComboBox mTargetLanguagePicker;
private Panel mTargetEditingWrapperPanel;

// Properties

public override LingoGridViewPaneView SourceSegmentTable {
	get => mSourceSegmentTable;
	protected set {
		// A value of any other grid type is ignored and the field keeps its old grid.
		if(value is LingoDatabaseGridViewPaneView sourceTable) {
			mSourceSegmentTable = sourceTable;
		}
	}
}

public override LingoGridViewPaneView TargetSegmentTable {
	get => mTargetSegmentTable;
	protected set {
		if(value is LingoDatabaseGridViewPaneView targetTable) {
			mTargetSegmentTable = targetTable;
		}
	}
}

internal override string SourceLanguage {
	get => mSourceLanguage;
	set {
		// Re-selecting a row with the same language returns here, so the picker and editor are
		// left alone.
		if(mSourceLanguage == value) {
			return;
		}
		mSourceLanguage = value;
		try {
			// Setting SelectedItem fires SelectedValueChanged; with Loading raised that handler
			// only updates right-to-left and returns, so no set operation is written back to the
			// grid. The finally block restores the count even if a later step throws.
			++Loading;
			// If no picker item has this code, for example the empty string read from a row
			// without xml:lang, this assigns null.
			mSourceLanguagePicker.SelectedItem = selectItemFromLanguages(mSourceLanguagePicker, value);
			SourceSegmentEditor.Language = XmlLanguage.GetLanguage(value);
		} finally {
			--Loading;
		}
	}
}

internal override string TargetLanguage {
	get => mTargetLanguage;
	set {
		if(mTargetLanguage == value) {
			return;
		}
		mTargetLanguage = value;
		try {
			++Loading;
			mTargetLanguagePicker.SelectedItem = selectItemFromLanguages(mTargetLanguagePicker, value);
			TargetSegmentEditor.Language = XmlLanguage.GetLanguage(value);
		} finally {
			--Loading;
		}
	}
}

public override ITokenizedString Original {
	get {
		if(mOriginal != null) {
			return mOriginal;
		}
		// A null editor value is not cached, so mOriginal stays null and the next read asks the
		// editor again.
		mOriginal = SourceSegmentEditor.TokenizedString;
		if(mOriginal == null) {
			return TextUtilitiesKit.TokenizedString.Empty;
		}
		return mOriginal;
	}
	set {
		// While nothing is cached, the value is always assigned to the editor, even if it is null.
		if(mOriginal != null && mOriginal.Equals(value)) {
			return;
		}
		SourceSegmentEditor.TokenizedString = mOriginal = value;
	}
}

protected override OverwriteMode UploadSetting => OverwriteMode.UploadTargetSegments;

// Constructor

public LingoDatabaseEditorPaneView() {
	InitializeComponent();
	// Both sides start equal, so Init builds both editors with this code, and a later assignment
	// of the same code is skipped by the setters.
	this.mSourceLanguage = "en-US";
	this.mTargetLanguage = "en-US";
}

// Methods

public override void HighlightRowStatus(int rowIndex, SegmentStatus status) {
}

protected override void BuildContextMenu(ContextMenuStrip ms) {
	base.BuildContextMenu(ms);
	}

public override IResponder GetFirstResponder() {
	return this;
}

public override void Init(LingoEditor ed) {
	// Editor must be set first, because the splitter's RegistryName below is built from
	// Editor.RegistryRoot.
	Editor = ed;

	try {
		SuspendLayout();

		var sourceElementHost = new ElementHost();
		SourceSegmentEditor = new TokenizedTextBoxView(SourceLanguage, this);
		SourceSegmentEditor.TextBox.TokenizedStringChange += SourceSegmentEditor_TokenizedStringChanged;
		sourceElementHost.Child = SourceSegmentEditor;
		sourceElementHost.Dock = DockStyle.Fill;
		mSourceEditingPanel.Controls.Add(sourceElementHost);

		var targetElementHost = new ElementHost();
		TargetSegmentEditor = new TokenizedTextBoxView(TargetLanguage, this);
		TargetSegmentEditor.TextBox.TokenizedStringChange += TargetSegmentEditor_TokenizedStringChanged;
		targetElementHost.Child = TargetSegmentEditor;
		targetElementHost.Dock = DockStyle.Fill;
		mTargetEditingPanel.Controls.Add(targetElementHost);

		// Links each grid to the text box of the editor created above.
		SourceSegmentTable.SelectedSegmentControl = SourceSegmentEditor.TextBox;
		TargetSegmentTable.SelectedSegmentControl = TargetSegmentEditor.TextBox;

		// The null-conditional checks below leave RightToLeft at its default when the manager has
		// no entry for the code.
		var sourceXmlLanguage = XmlLanguageManager.Shared[SourceLanguage];
		var targetXmlLanguage = XmlLanguageManager.Shared[TargetLanguage];

		SourceSegmentTable.CutNodeImage = ExternalImageManager.Shared.GetImage(new Url("resources:Images/CutNode.bmp"));
		SourceSegmentTable.CutNodeAltImage = ExternalImageManager.Shared.GetImage(new Url("resources:Images/CutNodeAlt.bmp"));
		SourceSegmentTable.ContextMenuStrip = Command.NewContextMenuStrip(this);
		if(sourceXmlLanguage?.IsRightToLeft == true) {
			SourceSegmentTable.RightToLeft = RightToLeft.Yes;
		}
		// Each grid gets its own strip, so the menu is built once per strip.
		BuildContextMenu(SourceSegmentTable.ContextMenuStrip);
		SourceSegmentTable.Sorted += SourceSegments_Sorted;
		SourceSegmentTable.Scroll += SourceSegmentTable_Scroll;
		SourceSegmentTable.MouseWheel += SourceSegmentTable_MouseWheel;
		// Both grids share the double-click handler. Only the source grid gets a Paint handler.
		SourceSegmentTable.CellContentDoubleClick += Table_CellContentDoubleClick;
		SourceSegmentTable.SelectionChanged += SourceSegmentTable_SelectionChanged;
		SourceSegmentTable.Paint += SourceSegmentTable_Paint;

		TargetSegmentTable.CutNodeImage = ExternalImageManager.Shared.GetImage(new Url("resources:Images/CutNode.bmp"));
		TargetSegmentTable.CutNodeAltImage = ExternalImageManager.Shared.GetImage(new Url("resources:Images/CutNodeAlt.bmp"));
		TargetSegmentTable.ContextMenuStrip = Command.NewContextMenuStrip(this);
		if(targetXmlLanguage?.IsRightToLeft == true) {
			TargetSegmentTable.RightToLeft = RightToLeft.Yes;
		}
		BuildContextMenu(TargetSegmentTable.ContextMenuStrip);
		TargetSegmentTable.Sorted += TargetSegments_Sorted;
		TargetSegmentTable.Scroll += TargetSegmentTable_Scroll;
		TargetSegmentTable.MouseWheel += TargetSegmentTable_MouseWheel;
		TargetSegmentTable.CellContentDoubleClick += Table_CellContentDoubleClick;
		TargetSegmentTable.SelectionChanged += TargetSegmentTable_SelectionChanged;

		mSplitter.Dock = DockStyle.Fill;
		// For example, a root of "X" gives the name "X_1".
		mSplitter.RegistryName = $"{Editor.RegistryRoot}_1";

		//Initializes function of Language DropDown
		this.mSourceLanguagePicker.SelectedValueChanged += mSourceLanguagePicker_SelectedValueChanged;
		this.mTargetLanguagePicker.SelectedValueChanged += mTargetLanguagePicker_SelectedValueChanged;
		this.mSourceLanguagePicker.DropDown += mSourceLanguagePicker_DropDown;
		this.mTargetLanguagePicker.DropDown += mTargetLanguagePicker_DropDown;

		//Initializes function of Move Up and Move Down Buttons
		this.mUpButton.Click += mUpButton_Click;
		this.mDownButton.Click += mDownButton_Click;

		// If an image is missing, its button is left without an image.
		System.Drawing.Bitmap up = (System.Drawing.Bitmap)ExternalImageManager.Shared.GetImage(new Url("resources:Images/MoveUp.bmp"));
		if(up != null) {
			up.MakeTransparent();
			this.mUpButton.Image = up;
		}
		System.Drawing.Bitmap down = (System.Drawing.Bitmap)ExternalImageManager.Shared.GetImage(new Url("resources:Images/MoveDown.bmp"));
		if(down != null) {
			down.MakeTransparent();
			this.mDownButton.Image = down;
		}

		//Initializes function of tooltips on Move Up and Move Down Buttons
		ToolTip toolTip = new ToolTip();
		// Delays are in milliseconds: the tip appears after 1000, stays up for 5000, and takes 500
		// to appear again when the pointer moves to the other button.
		toolTip.AutoPopDelay = 5000;
		toolTip.InitialDelay = 1000;
		toolTip.ReshowDelay = 500;
		toolTip.ShowAlways = true;

		toolTip.SetToolTip(this.mUpButton, "Move to Previous Segment (Ctrl+Up)");
		toolTip.SetToolTip(this.mDownButton, "Move to Next Segment (Ctrl+Down)");
		} finally {
		ResumeLayout();
	}
}

private void mTargetLanguagePicker_DropDown(object sender, EventArgs e) {
	ResizeDropDown(this.mTargetLanguagePicker);
}

private void mSourceLanguagePicker_DropDown(object sender, EventArgs e) {
	ResizeDropDown(this.mSourceLanguagePicker);
}

/// <summary>
/// Widens the open list to the widest item text plus 10 pixels, but never narrows it below the box
/// width. For example, a box 120 wide with a widest item measuring 150.4 gives 150 + 10 = 160; if
/// every item is narrower, the result is 120 + 10 = 130.
/// </summary>
void ResizeDropDown(ComboBox comboBox) {
	using(Graphics graphics = this.CreateGraphics()) {
		int width = comboBox.Width;
		foreach(object obj in comboBox.Items) {
			SizeF size = graphics.MeasureString(obj.ToString(), comboBox.Font);
			width = Math.Max(Convert.ToInt32(size.Width), width);
		}
		width += 10;
		comboBox.DropDownWidth = width;
	}
}


/// <summary>
/// The right-to-left update runs before the Loading check, so it also applies when the picker is
/// changed by code. It reads the picker's new value, not the stored SourceLanguage field.
/// </summary>
protected void mSourceLanguagePicker_SelectedValueChanged(object sender, EventArgs e) {
	var sourceXmlLanguage = XmlLanguageManager.Shared[(mSourceLanguagePicker.SelectedItem as DialogItem)?.Value as string];
	if(sourceXmlLanguage != null) {
		SourceSegmentTable.RightToLeft = sourceXmlLanguage.IsRightToLeft ? RightToLeft.Yes : RightToLeft.No;
	}
	if(Loading > 0) {
		return;
	}
	try {
		++Loading;
		// When both pickers now show the same language, the picker is put back to the stored
		// language. Loading is still raised, so that reset does not re-enter this handler.
		if(CheckIfLanguagesMatch()) {
			mSourceLanguagePicker.SelectedItem = selectItemFromLanguages(mSourceLanguagePicker, mSourceLanguage);
			return;
		}
	} finally {
		--Loading;
	}
	string language = (mSourceLanguagePicker.SelectedItem as DialogItem).Value as string;
	var op = OperationOriginator.StartOperation("Source Language");
	// With no row selected, the language is written to row 0.
	if(SourceSegmentTable.SelectedRows.Count == 0) {
		SourceSegmentTable.RunSetOperation(0, "SourceLanguage", language);
	} else {
		SourceSegmentTable.RunSetOperation(SourceSegmentTable.SelectedRows[0].Index, "SourceLanguage", language);
	}
	op.TryRunWithUI();
	// The field is set directly rather than through the property, so the picker is not reset to
	// the value it already shows.
	mSourceLanguage = language;
	SourceSegmentEditor.Language = XmlLanguage.GetLanguage(language);
}

/// <summary>
/// Mirrors the source handler for the target picker, grid column and editor.
/// </summary>
protected void mTargetLanguagePicker_SelectedValueChanged(object sender, EventArgs e) {
	var targetXmlLanguage = XmlLanguageManager.Shared[(mTargetLanguagePicker.SelectedItem as DialogItem)?.Value as string];
	if(targetXmlLanguage != null) {
		TargetSegmentTable.RightToLeft = targetXmlLanguage.IsRightToLeft ? RightToLeft.Yes : RightToLeft.No;
	}
	if(Loading > 0) {
		return;
	}
	try {
		++Loading;
		if(CheckIfLanguagesMatch()) {
			mTargetLanguagePicker.SelectedItem = selectItemFromLanguages(mTargetLanguagePicker, mTargetLanguage);
			return;
		}
	} finally {
		--Loading;
	}

	string language = (mTargetLanguagePicker.SelectedItem as DialogItem).Value as string;
	var op = OperationOriginator.StartOperation("Target Language");
	if(TargetSegmentTable.SelectedRows.Count == 0) {
		TargetSegmentTable.RunSetOperation(0, "TargetLanguage", language);
	} else {
		TargetSegmentTable.RunSetOperation(TargetSegmentTable.SelectedRows[0].Index, "TargetLanguage", language);
	}
	op.TryRunWithUI();
	mTargetLanguage = language;
	TargetSegmentEditor.Language = XmlLanguage.GetLanguage(language);
}

private void TargetSegmentTable_SelectionChanged(object sender, EventArgs e) {
	// Runs only for exactly one selected row. Zero or several selected rows leave the language
	// unchanged.
	if(TargetSegmentTable.SelectedRows.Count != 1) {
		return;
	}
	int currentRowIndex = TargetSegmentTable.SelectedRows[0].Index;
	// The cell Tag is read as an XmlNode, and its xml:lang attribute becomes the language, or an
	// empty string if it is missing. Going through the property updates the picker and editor
	// under Loading.
	TargetLanguage = XmlNodeWrapper.GetAttributeString(TargetSegmentTable["TargetLanguage", currentRowIndex].Tag as XmlNode, "xml:lang", string.Empty);
}

private void SourceSegmentTable_SelectionChanged(object sender, EventArgs e) {
	if(SourceSegmentTable.SelectedRows.Count != 1) {
		return;
	}
	int currentRowIndex = SourceSegmentTable.SelectedRows[0].Index;
	SourceLanguage = XmlNodeWrapper.GetAttributeString(SourceSegmentTable["SourceLanguage", currentRowIndex].Tag as XmlNode, "xml:lang", string.Empty);
}

protected virtual void SourceSegmentEditor_TokenizedStringChanged(object sender, TokenizedStringChangedArgs e) {
	// Handled marks the change as already applied, so a later handler for the same event does
	// nothing.
	if(e.Handled) {
		return;
	}
	mOriginal = e.NewValue;
	InsertTranslation(false);
	e.Handled = true;
}

protected virtual void TargetSegmentEditor_TokenizedStringChanged(object sender, TokenizedStringChangedArgs e) {
	if(e.Handled) {
		return;
	}
	// mTranslation is inherited. The new target text is stored before InsertTranslation runs.
	mTranslation = e.NewValue;
	InsertTranslation(false);
	e.Handled = true;
}

/// <summary>
/// Returns true only when both pickers hold selections whose string values are equal and non-null,
/// so two empty pickers never count as a match. On a match it also reports an error to the user.
/// </summary>
private bool CheckIfLanguagesMatch() {
	// If source and target language match, stop stuff from happening
	var sourceChoice = mSourceLanguagePicker.SelectedItem as DialogItem;
	var targetChoice = mTargetLanguagePicker.SelectedItem as DialogItem;
	string sourceLanguageString = null;
	string targetLanguageString = null;
	if(sourceChoice != null) {
		sourceLanguageString = sourceChoice.Value as string;
	}
	if(targetChoice != null) {
		targetLanguageString = targetChoice.Value as string;
	}
	if(sourceLanguageString == targetLanguageString && sourceLanguageString != null) {
		Editor.UA.ReportException("Source and target languages cannot match");
		return true;
	}
	return false;
}

// Commands
protected override bool OnEditMoveDownCommand(CommandContext cc) {
	// During a command update the base class decides whether the command is enabled. Only a real
	// execution checks for tag problems.
	if(cc.InUpdate) {
		return base.OnEditMoveDownCommand(cc);
	}
	if(Editor.ReportTagProblem()) {
		// A reported tag problem cancels the move and reports the command as handled.
		cc.Aborted = true;
		return true;
	}
	return base.OnEditMoveDownCommand(cc);
}

protected override bool OnEditMoveUpCommand(CommandContext cc) {
	if(cc.InUpdate) {
		return base.OnEditMoveUpCommand(cc);
	}
	if(Editor.ReportTagProblem()) {
		cc.Aborted = true;
		return true;
	}
	return base.OnEditMoveUpCommand(cc);
}

protected override bool OnEditCopySourceCommand(CommandContext cc) {
	if(cc.InUpdate) {
		// Copying the source is enabled only when exactly one source row is selected.
		cc.Enabled = SourceSegmentTable.SelectedRows.Count == 1;
		return true;
	}
	Operation op = OperationOriginator.StartOperation("Revert");
	// IsModifying is set around the assignment while the source text is copied into the new
	// translation inside a "Revert" operation.
	TargetSegmentEditor.TextBox.IsModifying = true;
	NewTranslation = Original;
	TargetSegmentEditor.TextBox.IsModifying = false;
	op.Run();
	return true;
}

private void mSourceLanguagePicker_SelectedIndexChanged(object sender, EventArgs e) {

}

private DialogItem selectItemFromLanguages(LanguageComboBox languageComboBox, string languageCode) {
	foreach(DialogItem dialog in languageComboBox.Items) {
		// Linear search comparing each item's Value as a string with the code. The first match
		// wins, and null means none was found.
		if(dialog.Value as string == languageCode) {
			return dialog;
		}
	}
	return null;
}

}

}
