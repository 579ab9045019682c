using System.Drawing;
using System.Windows.Forms;
using TELTATRO.AppKit;

namespace TELTATRO.LingoMdiEditorApi {
	/// <summary>
	/// Upload the active (selected) strings to the Translation Memory.
	/// </summary>
	[ToolsCommandGroup]
	public class ToolsUploadStringsCommand : Command {
        /// <summary>
        /// Provide the extended help information for this command.
        /// </summary>
        /// <include file='Help.xml' path='Help/Command[@name="ToolsUploadStrings"]/ToolTipText/*'/>
        public override string ToolTipText { get { return "Upload selected segments in the current file to the Translation Memory"; } }

        /// <summary>
        /// Obtain the menu text for the command.
        /// </summary>
        /// <include file='Help.xml' path='Help/Command[@name="ToolsUploadStrings"]/MenuTitle/*'/>
        public override string MenuTitle { get { return "Upload Selected"; } }

        /// <summary>
        /// Provide a display ShortcutKey sequence.
        /// </summary>
        /// <include file='Help.xml' path='Help/Command[@name="ToolsUploadStrings"]/ShortcutKeys/*'/>
        public override System.Windows.Forms.Keys ShortcutKeys { get { return System.Windows.Forms.Keys.U | System.Windows.Forms.Keys.Alt; } }

        /// <summary>
        /// Provide the ToolbarImage for this command.
        /// </summary>
        /// <include file='Help.xml' path='Help/Command[@name="ToolsUploadStrings"]/Image/*'/>
        public override Image Image { get { return base.LoadImage(typeof(Editor), "LingoMdiEditor/ToolsUploadStrings.Image"); } }
        /// <summary>
        /// Alt+U is the shortcut, and "US" is the ribbon key tip, a sequence typed after the tab's
        /// own key tip.
        /// </summary>
        public override string KeyTip { get { return "US"; } }
	}

    /// <summary>
    /// Take the current translation from the edit form window and put it back into the document and TM
    /// </summary>
    [EditCommandGroup]
    public class EditInsertTranslationMoveDownCommand : Command {
        /// <summary>
        /// Obtain the menu text for this command and use it to replace the edit text in the envelope.
        /// </summary>
        /// <include file='Help.xml' path='Help/Command[@name="EditInsertTranslationMoveDown"]/MenuText/*'/>
        public override string MenuTitle { get { return "Confirm and Move Next"; } }

        /// <summary>
        /// Describes the operation in the Undo/Redo menu.
        /// </summary>
        public override string OperationName { get { return "Confirm and Move Next"; } }

        /// <summary>
        /// Provide the extended help information for this command.
        /// </summary>
        /// <include file='Help.xml' path='Help/Command[@name="EditInsertTranslationMoveDown"]/ToolTipText/*'/>
        public override string ToolTipText { get { return "Accepts current segment, inserts translation into memory, and moves focus to next untranslated segment."; } }

        /// <summary>
        /// ImageAndText keeps the caption visible next to the icon on toolbars.
        /// </summary>
        public override ToolStripItemDisplayStyle DisplayStyle { get { return ToolStripItemDisplayStyle.ImageAndText; } }
        public override Image Image { get { return base.LoadImage(typeof(Editor), "LingoMdiEditor/EditInsertTranslationMoveDownCommand.Image"); } }
        public override System.Windows.Media.Imaging.BitmapSource LargeImage { get { return base.LoadImage("LingoMdiEditor/EditInsertTranslationMoveDownCommand.LargeImage.png"); } }

        /// <summary>
        /// The single-letter key tip "T" is typed within the ribbon group after the tab's key tip.
        /// </summary>
        public override string KeyTip { get { return "T"; } }
        /// <summary>
        /// Enter alone triggers confirm-and-advance, so the editor's Enter key confirms the segment
        /// rather than inserting a line break.
        /// </summary>
        public override System.Windows.Forms.Keys ShortcutKeys { get { return Keys.Enter; } }
    }
    /// <summary>
    /// Take the current translation from the edit form window and put it back into the document and TM
    /// </summary>
    [EditCommandGroup]
    public class EditInsertTranslationMoveUpCommand : Command {
        /// <summary>
        /// Obtain the menu text for this command and use it to replace the edit text in the envelope.
        /// </summary>
        /// <include file='Help.xml' path='Help/Command[@name="EditInsertTranslationMoveUp"]/MenuText/*'/>
        public override string MenuTitle { get { return "Confirm and Go Back"; } }

        /// <summary>
        /// Describes the operation in the Undo/Redo menu.
        /// </summary>
        public override string OperationName { get { return "Confirm Translation and Go Back"; } }

        /// <summary>
        /// Provide the extended help information for this command.
        /// </summary>
        /// <include file='Help.xml' path='Help/Command[@name="EditInsertTranslationMoveUp"]/ToolTipText/*'/>
        public override string ToolTipText { get { return "Accepts current segment, inserts translation into memory, and moves focus to previous translated or untranslated segment.  "; } }

        public override ToolStripItemDisplayStyle DisplayStyle { get { return ToolStripItemDisplayStyle.ImageAndText; } }
        public override Image Image { get { return base.LoadImage(typeof(Editor), "LingoMdiEditor/EditInsertTranslationMoveUpCommand.Image"); } }
        public override System.Windows.Media.Imaging.BitmapSource LargeImage { get { return base.LoadImage("LingoMdiEditor/EditInsertTranslationMoveUpCommand.LargeImage.png"); } }
        /// <summary>
        /// Ctrl+Shift+Up confirms the segment and moves back; it is the reverse of the Enter key
        /// binding on the MoveDown command.
        /// </summary>
        public override Keys ShortcutKeys { get { return Keys.Up | Keys.Shift | Keys.Control; } }
        /// <summary>
        /// "P" is also the key tip of ViewTogglePreviewModeCommand.
        /// </summary>
        public override string KeyTip { get { return "P"; } }
    }
    /// <summary>
    /// File command to serialize a file group bundle for translation.
    /// </summary>
    [FileCommandGroup]
    public class FileCreateBundleCommand : Command {
        /// <include file='Help.xml' path='Help/Command[@name="FileCreateBundle"]/ToolTipText/*'/>
        public override string ToolTipText { get { return "Create a bundle to send to translators"; } }

        /// <include file='Help.xml' path='Help/Command[@name="FileCreateBundle"]/MenuTitle/*'/>
        public override string MenuTitle { get { return "Prepare Translation Bundle..."; } }

        public override Image Image { get { return base.LoadImage(typeof(Editor), "LingoMdiEditor/FileCreateBundleCommand.Image"); } }
        public override System.Windows.Media.Imaging.BitmapSource LargeImage { get { return base.LoadImage("LingoMdiEditor/FileCreateBundleCommand.LargeImage.png"); } }
        /// <summary>
        /// "CB" and "MB" differ only in their first letter, so the bundle commands share the second
        /// keystroke of their key tips.
        /// </summary>
        public override string KeyTip { get { return "CB"; } }
    }
    /// <summary>
    /// File command to merge a bundle of translated files into a file group.
    /// </summary>
    [FileCommandGroup]
    public class FileMergeBundleCommand : Command {
        /// <include file='Help.xml' path='Help/Command[@name="FileMergeBundle"]/ToolTipText/*'/>
        public override string ToolTipText { get { return "Merge a bundle received from translators"; } }

        /// <include file='Help.xml' path='Help/Command[@name="FileMergeBundle"]/MenuTitle/*'/>
        public override string MenuTitle { get { return "Merge Completed Bundle..."; } }
        public override Image Image { get { return base.LoadImage(typeof(Editor), "LingoMdiEditor/FileMergeBundleCommand.Image"); } }

        public override System.Windows.Media.Imaging.BitmapSource LargeImage { get { return base.LoadImage("LingoMdiEditor/FileMergeBundleCommand.LargeImage.png"); } }
        public override string KeyTip { get { return "MB"; } }
    }
    /// <summary>
    /// The command to translate selected text/word/sentence.
    /// </summary>
    [ViewCommandGroup]
    public class EditTranslateSelectionCommand : Command {
        /// <include file='Help.xml' path='Help/Command[@name="EditTranslateSelection"]/MenuTitle/*'/>
        public override string MenuTitle { get { return "Translate..."; } }

        /// <summary>
        /// The wait cursor is shown automatically while the selection is translated.
        /// </summary>
        public override bool AutoWaitCursor { get { return true; } }

        /// <include file='Help.xml' path='Help/Command[@name="EditTranslateSelection"]/ToolTipText/*'/>
        public override string ToolTipText { get { return "Translate the selected text"; } }
    }
    /// <summary>
    /// Take the current translation from the edit form window and put it back into the document and TM
    /// </summary>
    [EditCommandGroup]
    public class EditInsertTranslationCommand : Command {
        /// <summary>
        /// Obtain the menu text for this command and use it to replace the edit text in the envelope.
        /// </summary>
        /// <include file='Help.xml' path='Help/Command[@name="EditInsertTranslation"]/MenuText/*'/>
        public override string MenuTitle { get { return "Insert Translation..."; } }

        /// <summary>
        /// Describes the operation in the Undo/Redo menu.
        /// </summary>
        public override string OperationName { get { return "Insert Translation"; } }

        /// <summary>
        /// Provide the extended help information for this command.
        /// </summary>
        /// <include file='Help.xml' path='Help/Command[@name="EditInsertTranslation"]/ToolTipText/*'/>
        public override string ToolTipText { get { return "Place the translated word or segment back into the active document."; } }
        public override Keys ShortcutKeys { get { return Keys.I | Keys.Alt; } }
    }

    /// <summary>
    /// Tools command to update the translation memory database schema.
    /// </summary>
    [ToolsCommandGroup]
    public class ToolsUpdateDatabaseCommand : ToolsLingoServerCommand {
        /// <summary>
        /// The help text for this command.
        /// </summary>
        /// <include file='Help.xml' path='Help/Command[@name="ToolsUpdateDatabase"]/ToolTipText/*'/>
        public override string ToolTipText { get { return "Update Lingo translation memory database"; } }

        /// <summary>
        /// Provide the text that appears in the Tools menu.
        /// </summary>
        /// <include file='Help.xml' path='Help/Command[@name="ToolsUpdateDatabase"]/MenuTitle/*'/>
        public override string MenuTitle { get { return "Update Translation Memory Schema..."; } }
    }

    /// <summary>
    /// Resources has no members; LingoViewModel.Resources is a separate property that returns a
    /// ribbon group caption.
    /// </summary>
    public class Resources {
    }

    /// <summary>
    /// View menu command to open the index keyword editor.
    /// </summary>
    [ViewCommandGroup]
    public class ViewOpenIndexEditorCommand : Command {
        /// <include file='Help.xml' path='Help/Command[@name="ViewOpenIndexEditor"]/Image/*'/>
        public override Image Image { get { return base.LoadImage(typeof(Editor), "LingoMdiEditor/ViewOpenIndexEditorCommand.Image"); } }

        /// <include file='Help.xml' path='Help/Command[@name="ViewOpenIndexEditor"]/MenuTitle/*'/>
        public override string MenuTitle { get { return "Index Keyword Editor"; } }

        /// <summary>
        /// The wait cursor is shown automatically while the index keyword editor opens.
        /// </summary>
        public override bool AutoWaitCursor { get { return true; } }

        /// <include file='Help.xml' path='Help/Command[@name="ViewOpenIndexEditor"]/ToolTipText/*'/>
        public override string ToolTipText { get { return "Open the Index Keyword Editor"; } }
    }

    /// <summary>
    /// View menu command to toggle between translation and preview modes.
    /// </summary>
    [ViewCommandGroup]
    public class ViewTogglePreviewModeCommand : Command {
        /// <summary>
        /// This title is shown while the command is checked, that is, while preview mode is on, so
        /// the menu offers the way back to translation mode.
        /// </summary>
        public override string CheckedMenuTitle { get { return "Switch to Translation Mode"; } }
        /// <summary>
        /// The checked state changes only the title; the item is not drawn as highlighted.
        /// </summary>
        public override bool HighlightCheckedState { get { return false; } }

        /// <include file='Help.xml' path='Help/Command[@name="ViewTogglePreviewMode"]/MenuTitle/*'/>
        public override string MenuTitle { get { return "Switch to Preview Mode"; } }

        /// <summary>
        /// Switching modes shows the wait cursor automatically.
        /// </summary>
        public override bool AutoWaitCursor { get { return true; } }

        /// <include file='Help.xml' path='Help/Command[@name="ViewTogglePreviewMode"]/ToolTipText/*'/>
        public override string ToolTipText { get { return "Toggle between Translation and Preview Modes"; } }
        public override Image Image { get { return base.LoadImage(typeof(Editor), "LingoMdiEditor/ViewTogglePreviewModeCommand.Image"); } }
        public override System.Windows.Media.Imaging.BitmapSource LargeImage { get { return base.LoadImage("LingoMdiEditor/ViewTogglePreviewModeCommand.LargeImage.png"); } }
        public override string KeyTip { get { return "P"; } }
        /// <summary>
        /// Ctrl+M switches between modes in both directions, because the command toggles.
        /// </summary>
        public override Keys ShortcutKeys { get { return Keys.M | Keys.Control; } }
    }
    /// <summary>
    /// Copy a markup tag from the source segment into the editing window.
    /// </summary>
    [EditCommandGroup]
    public class EditRetrieveTagCommand : Command {
        /// <summary>
        /// Obtain the menu text for this command and use it to replace the edit text in the envelope.
        /// </summary>
        /// <include file='Help.xml' path='Help/Command[@name="EditRetrieveTag"]/MenuText/*'/>
        public override string MenuTitle { [System.Diagnostics.DebuggerStepThrough] get { return "Add Tags From Source"; } }

        /// <summary>
        /// Describes the operation in the Undo/Redo menu.
        /// </summary>
        public override string OperationName { [System.Diagnostics.DebuggerStepThrough] get { return "Retrieve Tag"; } }

        /// <summary>
        /// Provide the extended help information for this command.
        /// </summary>
        /// <include file='Help.xml' path='Help/Command[@name="EditRetrieveTag"]/ToolTipText/*'/>
        public override string ToolTipText { [System.Diagnostics.DebuggerStepThrough] get { return "Copy the specified markup tag from the source segment into the editing window."; } }

        public override ToolStripItemDisplayStyle DisplayStyle { get { return ToolStripItemDisplayStyle.ImageAndText; } }
        public override Image Image { get { return base.LoadImage(typeof(Editor), "LingoMdiEditor/EditRetrieveTagCommand.Image"); } }
        public override System.Windows.Media.Imaging.BitmapSource LargeImage { get { return base.LoadImage("LingoMdiEditor/EditRetrieveTagCommand.LargeImage.png"); } }
        public override string KeyTip { get { return "S"; } }

        #region Static members

        /// <summary>
        /// This field holds the shared instance handed out by StaticCommand; it stays null until
        /// the first read.
        /// </summary>
        private static EditRetrieveTagCommand smStaticCommand;

        /// <summary>
        /// Provides a static instance of the command to reduce object allocation overhead when this command is not otherwise required.
        /// </summary>
        public static EditRetrieveTagCommand StaticCommand {
            // The instance is created on the first read of StaticCommand and kept in
            // smStaticCommand, so every later read returns that same object.
            get { return (smStaticCommand != null) ? smStaticCommand : (smStaticCommand = new EditRetrieveTagCommand()); }
        }
        #endregion
    }

    /// <summary>
    /// Tools command to quickly upload several terms to a termbase.
    /// </summary>
    [ToolsCommandGroup]
    public class ToolsQuickAddTermbaseTermsCommand : Command {
        /// <include file='Help.xml' path='Help/Command[@name="ToolsQuickAddTermbaseTerms"]/ToolTipText/*'/>
        public override string ToolTipText { get { return "Upload several new terms to termbase"; } }

        /// <include file='Help.xml' path='Help/Command[@name="ToolsQuickAddTermbaseTerms"]/MenuTitle/*'/>
        public override string MenuTitle { get { return "Quick Add Terms..."; } }
        /// <summary>
        /// The fully qualified type name and ToolStripItemDisplayStyle name the same Windows Forms
        /// enum.
        /// </summary>
        public override System.Windows.Forms.ToolStripItemDisplayStyle DisplayStyle { get { return ToolStripItemDisplayStyle.ImageAndText; } }

        public override Image Image { get { return base.LoadImage(typeof(Editor), "LingoMdiEditor/ToolsQuickAddTermbaseTermsCommand.Image"); } }
        public override string KeyTip { get { return "Q"; } }
    }


    /// <summary>
    /// The command to change the source and target languages.
    /// </summary>
    [ViewCommandGroup]
    public class ProjectChangeLanguagesCommand : Command {
        /// <include file='Help.xml' path='Help/Command[@name="ProjectChangeLanguages"]/Image/*'/>
        public override Image Image { get { return base.LoadImage(typeof(Editor), "LingoMdiEditor/ProjectChangeLanguagesCommand.Image"); } }

        /// <summary>
        /// The ellipsis in the title marks a command that opens a dialog before acting.
        /// </summary>
        public override string MenuTitle { get { return "Change Languages..."; } }

        /// <summary>
        /// The wait cursor is shown automatically while the language dialog is prepared.
        /// </summary>
        public override bool AutoWaitCursor { get { return true; } }

        /// <include file='Help.xml' path='Help/Command[@name="ProjectChangeLanguages"]/ToolTipText/*'/>
        public override string ToolTipText { get { return "Change the Source and Target Languages"; } }
        public override ToolStripItemDisplayStyle DisplayStyle { get { return ToolStripItemDisplayStyle.ImageAndText; } }
        public override System.Windows.Media.Imaging.BitmapSource LargeImage { get { return base.LoadImage("LingoMdiEditor/ProjectChangeLanguagesCommand.LargeImage.png"); } }
    }

    [MenuCommandGroup]
    public class MenuTranslationMemoryCommand : Command {
        /// <summary>
        /// The ampersand makes R the access key of the Translate menu.
        /// </summary>
        public override string MenuTitle { get { return "T&ranslate"; } }
        /// <summary>
        /// PopUp makes this command a submenu container rather than an action item.
        /// </summary>
        public override CommandControlType PrimaryControlType { get { return CommandControlType.PopUp; } }

        public MenuTranslationMemoryCommand() {}
        /// <summary>
        /// The argument becomes DefaultArgument, which the command uses when it is invoked without
        /// an argument.
        /// </summary>
        public MenuTranslationMemoryCommand(object argument) {
            this.DefaultArgument = argument;
        }
        /// <summary>
        /// The cap value replaces the Caption of this instance; the menu title stays
        /// "T&amp;ranslate".
        /// </summary>
        public MenuTranslationMemoryCommand(object argument, string cap) {
            this.Caption = cap;
            this.DefaultArgument = argument;
        }
    }

    /// <summary>
    /// The command to update the project with changes to the original.
    /// </summary>
    [ViewCommandGroup]
    public class ProjectRunDiffCommand : Command {
        /// <include file='Help.xml' path='Help/Command[@name="ProjectRunDiff"]/Image/*'/>
        public override Image Image { get { return base.LoadImage(typeof(Editor), "LingoMdiEditor/ProjectRunDiffCommand.Image"); } }

        public override string MenuTitle { get { return "Update Project..."; } }

        /// <summary>
        /// The automatic wait cursor is switched off for Update Project, unlike the other project
        /// and view commands in this file, which turn it on.
        /// </summary>
        public override bool AutoWaitCursor { get { return false; } }

        /// <include file='Help.xml' path='Help/Command[@name="ProjectRunDiff"]/ToolTipText/*'/>
        public override string ToolTipText { get { return "Update with changes to the original"; } }
        public override ToolStripItemDisplayStyle DisplayStyle { get { return ToolStripItemDisplayStyle.ImageAndText; } }
        public override System.Windows.Media.Imaging.BitmapSource LargeImage { get { return base.LoadImage("LingoMdiEditor/ProjectRunDiffCommand.LargeImage.png"); } }

        /// <summary>
        /// "U" is the ribbon key tip for Update Project.
        /// </summary>
        public override string KeyTip { get { return "U"; } }
    }

    /// <summary>
    /// Tools command to choose the translation memory provider.
    /// </summary>
    [ToolsCommandGroup]
    public class ToolsPickProviderCommand : ToolsLingoServerCommand {
        /// <summary>
        /// The help text for this command.
        /// </summary>
        /// <include file='Help.xml' path='Help/Command[@name="ToolsPickProvider"]/ToolTipText/*'/>
        public override string ToolTipText { get { return "Choose translation memory provider"; } }

        /// <summary>
        /// Provide the text that appears in the Tools menu.
        /// </summary>
        /// <include file='Help.xml' path='Help/Command[@name="ToolsPickProvider"]/MenuTitle/*'/>
        public override string MenuTitle { get { return "Choose Translation Memory..."; } }
        public override ToolStripItemDisplayStyle DisplayStyle { get { return ToolStripItemDisplayStyle.ImageAndText; } }
        public override Image Image { get { return base.LoadImage(typeof(Editor), "LingoMdiEditor/ToolsPickProviderCommand.Image"); } }
        public override System.Windows.Media.Imaging.BitmapSource LargeImage { get { return base.LoadImage("LingoMdiEditor/ToolsPickProviderCommand.LargeImage.png"); } }
        /// <summary>
        /// "CH" is the key tip for choosing the translation memory provider; "IN" installs a
        /// database.
        /// </summary>
        public override string KeyTip { get { return "CH"; } }
    }
    /// <summary>
    /// View menu command to open the segment editor pane.
    /// </summary>
    [ViewCommandGroup]
    public class ViewOpenDatabaseSegmentEditPaneCommand : Command {
        /// <include file='Help.xml' path='Help/Command[@name="ViewOpenDatabaseSegmentEditPane"]/Image/*'/>
        public override Image Image { get { return base.LoadImage(typeof(Editor), "LingoMdiEditor/ViewOpenDatabaseSegmentEditPaneCommand.Image"); } }

        /// <include file='Help.xml' path='Help/Command[@name="ViewOpenDatabaseSegmentEditPane"]/MenuTitle/*'/>
        public override string MenuTitle { get { return "Segment Editor"; } }

        /// <summary>
        /// The wait cursor is shown automatically while the segment editor pane opens.
        /// </summary>
        public override bool AutoWaitCursor { get { return true; } }

        /// <include file='Help.xml' path='Help/Command[@name="ViewOpenDatabaseSegmentEditPane"]/ToolTipText/*'/>
        public override string ToolTipText { get { return "Open the Segment Editor Pane"; } }
    }
}
