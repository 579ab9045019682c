/*
 * Maps ribbon and menu names to ControlData descriptors, so layout code can refer to each control
 * through a named static property instead of repeating command types and labels. Every property is
 * a getter that calls CommonViewModel.GetControlData on each read, and nothing is stored in this
 * class. Any caching or sharing of descriptors therefore rests with that helper. Three call shapes
 * appear: a label alone; a command type with a label; and a command type plus a control kind
 * (MenuItemData or ButtonData) with one or two labels. Several command types are bound to more
 * than one property.
 */
using TELTATRO.AppKit;
using TELTATRO.RibbonKit;

namespace TELTATRO.LingoMdiEditorApi {
    /// <summary>
    /// Holds no fields, so two reads of the same property make two separate calls to
    /// GetControlData, and callers get no descriptor without going through a getter.
    /// </summary>
    public static class LingoViewModel {
        
        /// <summary>
        /// Entries of this form bind a command type to a menu item under one label. The label is
        /// separate from the MenuTitle the command class overrides: for example, UpdateProject
        /// passes Update Project, while ProjectRunDiffCommand's own MenuTitle is Update Project...
        /// </summary>
        public static ControlData Export { get { return CommonViewModel.GetControlData<FileExportProjectCommand, MenuItemData>("Export"); } }
        public static ControlData ComputeStatistics { get { return CommonViewModel.GetControlData<ToolsComputeStatisticsCommand, MenuItemData>("Compute Statistics"); } }
        public static ControlData UpdateProject { get { return CommonViewModel.GetControlData<ProjectRunDiffCommand, MenuItemData>("Update Project"); } }
        public static ControlData SaveForReview { get { return CommonViewModel.GetControlData<FileSendForReviewCommand, MenuItemData>("Save for review"); } }
        public static ControlData ProjectProperties { get { return CommonViewModel.GetControlData<ProjectPropertiesCommand, MenuItemData>("Project Properties"); } }
        public static ControlData ProjectChangeLanguages { get { return CommonViewModel.GetControlData<ProjectChangeLanguagesCommand, MenuItemData>("Change Languages"); } }
        
        /// <summary>
        /// Label-only entries pass no command type, so no command is tied to them here. The same
        /// shape is used further down for View, Pane, Resources, Preview, Tools, Manage, Launch and
        /// Option.
        /// </summary>
        public static ControlData Edit { get { return CommonViewModel.GetControlData("Edit"); } }
        public static ControlData UndoRedo { get { return CommonViewModel.GetControlData("Undo Redo"); } }
        public static ControlData Translate { get { return CommonViewModel.GetControlData("Translate"); } }
        /// <summary>
        /// Uses the command-only overload with EditDatabaseCommand, the same command that
        /// EditTranslationMemory binds as a menu item below, so both descriptors lead to one
        /// command type.
        /// </summary>
        public static ControlData TranslationMemory { get { return CommonViewModel.GetControlData<EditDatabaseCommand>("Translation Memory"); } }
     
        // Edit Translate group
        public static ControlData UtilizeTranslationMemory { get { return CommonViewModel.GetControlData<ToolsSuggestProjectStringsCommand>("Utilize TM"); } }
        /// <summary>
        /// Each entry in this group reuses a command that a menu item further down also binds:
        /// UtilizeTranslationMemory with ApplyTM, TMX with ImportTMX, Translation with
        /// ConfirmTranslation, Segment with RevertSource, AddTerms with AddTerm, and Bundle with
        /// CreateBundle. If a command type here is changed without its partner, the two descriptors
        /// no longer share a command.
        /// </summary>
        public static ControlData TMX { get { return CommonViewModel.GetControlData<ToolsImportTMXCommand>("TMX"); } }
        public static ControlData Translation { get { return CommonViewModel.GetControlData<EditInsertTranslationMoveDownCommand>("Translation"); } }
        public static ControlData Segment { get { return CommonViewModel.GetControlData<EditCopySourceCommand>("Segment"); } }
        public static ControlData AddTerms { get { return CommonViewModel.GetControlData<ToolsUploadTermbaseTermCommand>("Add Terms"); } }
        public static ControlData Bundle { get { return CommonViewModel.GetControlData<FileCreateBundleCommand>("Bundle"); } }

        // Edit Translation Memory 
        public static ControlData EditTranslationMemory      { get { return CommonViewModel.GetControlData<EditDatabaseCommand,            MenuItemData>("Edit Translation Memory",      "Edit TM"); } }
        /// <summary>
        /// This is the two-label form; in each shown use the second string is a shorter form of the
        /// first, for example Install TM beside Install Translation Memory.
        /// </summary>
        public static ControlData InstallTranslationMemory   { get { return CommonViewModel.GetControlData<ToolsInstallDatabaseCommand,     MenuItemData>("Install Translation Memory",   "Install TM"); } }
        public static ControlData ChooseTranslationMemory    { get { return CommonViewModel.GetControlData<ToolsPickProviderCommand,       MenuItemData>("Choose Translation Memory",    "Choose TM"); } }
        /// <summary>
        /// Passes a single label with ToolsSuggestProjectStringsCommand, the command also behind
        /// UtilizeTranslationMemory. SuggestStrings near the end binds the separate
        /// ToolsSuggestStringsCommand.
        /// </summary>
        public static ControlData ApplyTM                    { get { return CommonViewModel.GetControlData<ToolsSuggestProjectStringsCommand, MenuItemData>("Apply TM to Project");                 } }
        public static ControlData UploadSelected             { get { return CommonViewModel.GetControlData<ToolsUploadStringsCommand,         MenuItemData>("Upload Selected");          } }
        public static ControlData ImportTMX                  { get { return CommonViewModel.GetControlData<ToolsImportTMXCommand,             MenuItemData>("Import TMX");               } }
        public static ControlData ExportTMX                  { get { return CommonViewModel.GetControlData<ToolsExportTMXCommand,             MenuItemData>("Export TMX");               } }

        // Edit Translation
        public static ControlData ConfirmTranslation         { get { return CommonViewModel.GetControlData<EditInsertTranslationMoveDownCommand,       MenuItemData>("Confirm Translation");       } }
        /// <summary>
        /// Next and previous use different command classes. EditInsertTranslationMoveUpCommand
        /// declares Control+Shift+Up as its shortcut, while the command behind ConfirmTranslation
        /// declares Enter.
        /// </summary>
        public static ControlData MoveToNextSegment          { get { return CommonViewModel.GetControlData<EditInsertTranslationMoveNextCommand,       MenuItemData>("Move to next segment");       } }
        public static ControlData MoveToPreviousSegment       { get { return CommonViewModel.GetControlData<EditInsertTranslationMoveUpCommand,         MenuItemData>("Move to previous segment");    } }

        // Edit Segment
        public static ControlData AddTerm                   { get { return CommonViewModel.GetControlData<ToolsUploadTermbaseTermCommand,     MenuItemData>("Add Term");                    } }
        /// <summary>
        /// Binds ToolsQuickAddTermbaseTermsCommand, a different command from the one behind
        /// AddTerm, which uses ToolsUploadTermbaseTermCommand.
        /// </summary>
        public static ControlData QuickAddTerm               { get { return CommonViewModel.GetControlData<ToolsQuickAddTermbaseTermsCommand, MenuItemData>("Quick Add Term");     } }
        public static ControlData AddTagsFromSource           { get { return CommonViewModel.GetControlData<EditRetrieveTagCommand,           MenuItemData>("Add Tags From Source");          } }
        public static ControlData RevertSource               { get { return CommonViewModel.GetControlData<EditCopySourceCommand,            MenuItemData>("Revert Source to Original");     } }
        
        /// <summary>
        /// CreateBundle and MergeBundle bind the two bundle commands, while the Bundle group entry
        /// above points only at FileCreateBundleCommand.
        /// </summary>
        public static ControlData CreateBundle               { get { return CommonViewModel.GetControlData<FileCreateBundleCommand,          MenuItemData>("Create a bundle",            "Create Bundle"     );          }}
        public static ControlData MergeBundle                 { get { return CommonViewModel.GetControlData<FileMergeBundleCommand,          MenuItemData>("Merge a bundle",                  "Merge Bundle"     );                 }}
        
        public static ControlData View       { get { return CommonViewModel.GetControlData("View"); } }
        public static ControlData Pane       { get { return CommonViewModel.GetControlData("Pane"); } }
        public static ControlData Resources  { get { return CommonViewModel.GetControlData("Resources"); } }
        public static ControlData Preview    { get { return CommonViewModel.GetControlData("Preview"); } }

        public static ControlData FileListPane                { get { return CommonViewModel.GetControlData<ViewOpenFileListCommand,                 MenuItemData>("File List");                 } }
        public static ControlData TermbasePane                { get { return CommonViewModel.GetControlData<ViewOpenTermbasePaneCommand,             MenuItemData>("Termbase Pane");               } }
        /// <summary>
        /// Passes only the unchecked caption; ViewTogglePreviewModeCommand itself supplies Switch
        /// to Translation Mode as its checked title and turns off checked-state highlighting.
        /// </summary>
        public static ControlData SwitchToPreviewMode         { get { return CommonViewModel.GetControlData<ViewTogglePreviewModeCommand,            MenuItemData>("Switch to Preview Mode");     } }

        /// <summary>
        /// The property is named Tool but passes the label Tools.
        /// </summary>
        public static ControlData Tool         { get { return CommonViewModel.GetControlData("Tools"); } }
        public static ControlData Manage       { get { return CommonViewModel.GetControlData("Manage"); } }
        public static ControlData Launch       { get { return CommonViewModel.GetControlData("Launch"); } }
        public static ControlData Option       { get { return CommonViewModel.GetControlData("Option"); } }

        /// <summary>
        /// This is the only entry that asks for ButtonData rather than MenuItemData, so
        /// ManageTermbases is requested as a button descriptor.
        /// </summary>
        public static ControlData ManageTermbases { get { return CommonViewModel.GetControlData<ToolsManageTermbasesCommand, ButtonData>("Manage Termbases"); } }

        public static ControlData MadcapAlign { get { return CommonViewModel.GetControlData<ToolsLaunchAlignCommand, MenuItemData>("Contoso Align"); } }

        public static ControlData ReplaceBackgroundImage { get { return CommonViewModel.GetControlData<FileReplaceBackgroundImageCommand, MenuItemData>("Replace Background"); } }
        public static ControlData CopyCorrectedToTarget { get { return CommonViewModel.GetControlData<FileCopyCorrectedToTargetCommand, MenuItemData>("Copy fixed source"); } }
        /// <summary>
        /// Each page navigation entry binds its own Navigate command, and PageCount is requested as
        /// a menu item in the same way as the four movement entries.
        /// </summary>
        public static ControlData FirstPage { get { return CommonViewModel.GetControlData<NavigateFirstPageCommand, MenuItemData>("First Page"); } }
        public static ControlData LastPage { get { return CommonViewModel.GetControlData<NavigateLastPageCommand, MenuItemData>("Last Page"); } }
        public static ControlData NextPage { get { return CommonViewModel.GetControlData<NavigateNextPageCommand, MenuItemData>("Next Page"); } }
        public static ControlData PreviousPage { get { return CommonViewModel.GetControlData<NavigatePreviousPageCommand, MenuItemData>("Previous Page"); } }
        public static ControlData PageCount { get { return CommonViewModel.GetControlData<NavigatePageCountCommand, MenuItemData>("Page Count"); } }
        /// <summary>
        /// The segment editing entries pass short labels such as Join and Split, which differ from
        /// the property names JoinSegments and SplitSegment.
        /// </summary>
        public static ControlData JoinSegments { get { return CommonViewModel.GetControlData<EditJoinSegmentsCommand, MenuItemData>("Join"); } }
        public static ControlData RetrieveSuggestion { get { return CommonViewModel.GetControlData<EditRetrieveSuggestionCommand, MenuItemData>("Retrieve Suggestion"); } }
        public static ControlData RetrieveTermbaseTerm { get { return CommonViewModel.GetControlData<EditRetrieveTermbaseTermCommand, MenuItemData>("Retrieve Term"); } }
        public static ControlData SplitSegment { get { return CommonViewModel.GetControlData<EditSplitSegmentCommand, MenuItemData>("Split"); } }
        public static ControlData TranslateSelection { get { return CommonViewModel.GetControlData<EditTranslateSelectionCommand, MenuItemData>("Translate Selection"); } }
        /// <summary>
        /// The TBX import and export entries bind separate command types under the labels Export
        /// TBX-Basic and Import TBX-Basic.
        /// </summary>
        public static ControlData ExportTBX { get { return CommonViewModel.GetControlData<ToolsExportTBXCommand, MenuItemData>("Export TBX-Basic"); } }
        public static ControlData ImportTBX { get { return CommonViewModel.GetControlData<ToolsImportTBXCommand, MenuItemData>("Import TBX-Basic"); } }
        /// <summary>
        /// Labelled Leverage TM, although the bound command is ToolsSuggestStringsCommand and the
        /// property is named SuggestStrings.
        /// </summary>
        public static ControlData SuggestStrings { get { return CommonViewModel.GetControlData<ToolsSuggestStringsCommand, MenuItemData>("Leverage TM"); } }
        public static ControlData UpdateDatabase { get { return CommonViewModel.GetControlData<ToolsUpdateDatabaseCommand, MenuItemData>(""); } }
        public static ControlData UploadAllStrings { get { return CommonViewModel.GetControlData<ToolsUploadAllStringsCommand, MenuItemData>(""); } }
        public static ControlData UploadProjectStrings { get { return CommonViewModel.GetControlData<ToolsUploadProjectStringsCommand, MenuItemData>(""); } }
        public static ControlData VerifyStrings { get { return CommonViewModel.GetControlData<ToolsVerifyStringsCommand, MenuItemData>(""); } }



    }

}
