namespace TELTATRO.LingoEditorKit
{
    using System;
    using System.Linq;
    using System.Xml;

    using TELTATRO.AppKit;
    using TELTATRO.CoreKit;
    using TELTATRO.LingoMdiEditorApi;
    using TELTATRO.LingoProjectKit;
    using TELTATRO.XliffKit;
    using TELTATRO.XmlKit;

    /// <summary>
    /// Editor for topics using the XLIFF intermediary format, with a preview mode showing the rendered source and target topics.
    /// </summary>
    public class LingoTopicEditor : LingoXliffEditor, ILingoPreviewingEditor, IOperationOriginator
    {
        /// <summary>
        /// Built lazily on first read of SourceDocument and kept for the editor's lifetime; later
        /// changes to the source file are not re-read.
        /// </summary>
        private XmlDocument mSourceDocument;

        /// <summary>
        /// Resolved once from the project on first use and cached; CurrentUrl changes after that do
        /// not refresh it.
        /// </summary>
        private IUrl mSourceCurrentUrl;

        /// <summary>
        /// Command and dialog handler for the standard commands and dialogs.
        /// </summary>
        /// <param name="cc">The actual command or a query on the current status of the command or dialog.</param>
        /// <returns>True iff the object was capable of handling the incoming command or command query.</returns>
        public override bool OnCommand(CommandContext cc)
        {
            // The preview toggle is handled here; every other command falls through to the base
            // editor.
            if (cc.Command is ViewTogglePreviewModeCommand)
            {
                return this.OnViewTogglePreviewModeCommand(cc);
            }

            return base.OnCommand(cc);
        }

        /// <summary>
        /// Toggle the Preview of the target translation of source selected
        /// </summary>
        /// <param name="cc">context on the Command processing going on</param>
        /// <returns>TRUE iff command processed</returns>
        protected bool OnViewTogglePreviewModeCommand(CommandContext cc)
        {
            if (cc.InUpdate)
            {
                // Preview is offered only below the segment limit, so a topic with exactly 500
                // segments or more keeps the command disabled.
                cc.Enabled = this.Count < this.MaxSegmentCountForPreview;

                cc.Checked = this.IsPreviewing;

                return true;
            }

            try
            {
                // Counted rather than a flag so nested disable/enable pairs balance; the finally
                // below must always undo this increment.
                this.DisableUIUpdates++;
                if (this.IsPreviewing)
                {
                    // Leaving preview hides the preview pane before the grid is shown so both
                    // never appear together.
                    this.PreviewPane.Visible = false;
                    this.PaneView.Visible = true;
                    this.PaneView.SelectPrimary();
                }
                else
                {

                    // The trial flag is saved and cleared only around the tag check and restore,
                    // and put back in finally even if either throws.
                    bool originalTrial = GlobalVariables.InTrial;
                    try
                    {
                        GlobalVariables.InTrial = false;
                        if (this.ReportTagProblem())
                        {
                            // Tag problems cancel entering preview; returning true still marks the
                            // command as handled, and the outer finally restores UI updates.
                            cc.Aborted = true;
                            return true;
                        }

                        // Restore writes the XLIFF content back out so the reload below reads the
                        // current edits from CurrentUrl.
                        this.XliffFile.Restore();
                    }
                    finally
                    {
                        GlobalVariables.InTrial = originalTrial;
                    }

                    // don't call Open() because it will clear out the Undo/Redo stack.
                    XmlDocumentWrapper.LoadWithoutDocType(this.Document, this.CurrentUrl);
                    // Refreshed after the reload so the file's last write time matches what was
                    // just loaded.
                    this.OpenTime = this.CurrentUrl.TryGetLastWriteTime();

                    // The pane is reopened on every switch into preview so it shows the freshly
                    // reloaded target.
                    this.PreviewPane.Open(this.SourceCurrentUrl, this.CurrentUrl);

                    this.PaneView.Visible = false;
                    this.PreviewPane.Visible = true;
                    this.PreviewPane.SelectPrimary();
                }
            }
            finally
            {
                this.DisableUIUpdates--;
            }

            return true;
        }

        /// <summary>
        /// Gets the maximum number of translation segments that can exist in a topic for it to be diaplayed in Preview mode.
        /// </summary>
        protected int MaxSegmentCountForPreview
        {
            get
            {
                // OnOpened reports this same limit as the number 500 in its message; keep the two
                // in step.
                return 500;
            }
        }

        /// <summary>
        /// Gets or sets the preview pane 
        /// </summary>
        protected PreviewPaneView PreviewPane { get; set; }

        /// <summary>
        /// Determines if the Preview mode is on or off.
        /// </summary>
        protected bool IsPreviewing
        {
            get
            {
                // Preview state is read from pane visibility, so PreviewPane must exist; in worker
                // instances Init never creates it.
                return this.PreviewPane.Visible;
            }
        }

        /// <summary>
        /// Gets the XML DOM object containing the source topic data.
        /// </summary>
        public XmlDocument SourceDocument // implements IPreviewing
        {
            get
            {
                if (this.mSourceDocument != null)
                {
                    return this.mSourceDocument;
                }

                // open and read the source topic into mSourceDocument lazily, when requested first.
                this.mSourceDocument = new XmlDocument();

                // Loaded without its doctype, the same way as the target reload in the toggle
                // command.
                XmlDocumentWrapper.LoadWithoutDocType(this.mSourceDocument, this.SourceCurrentUrl);
                return this.mSourceDocument;
            }
        }

        /// <summary>
        /// Gets the XML DOM object containing the target topic data.
        /// </summary>
        public XmlDocument TargetDocument // implement IPreviewing
        {
            get
            {
                return this.Document; // the base document is the document containing the target data.
            }
        }

        /// <summary>
        /// Gets the URL to the source topic.
        /// </summary>
        protected IUrl SourceCurrentUrl
        {
            get
            {
                if (this.mSourceCurrentUrl != null)
                {
                    return this.mSourceCurrentUrl;
                }

                // Maps the target topic URL to its matching source topic URL in the project.
                this.mSourceCurrentUrl = this.Project.GetSourceUrl(this.CurrentUrl);
                return this.mSourceCurrentUrl;
            }
        }

        /// <summary>
        /// Initialize a new instance of <see cref="LingoTopicEditor"/>.
        /// </summary>
        /// <param name="proj"><see cref="TELTATRO.LingoProjectKit.LingoProject"/> for creating the editor.</param>
        public LingoTopicEditor(LingoProject proj)
            : base(proj)
        {
        }

        /// <summary>
        /// Disposes the resources used in <see cref="LingoTopicEditor"/>.
        /// </summary>
        /// <param name="disposing">True if clean up is required.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // PreviewPane is null in worker instances, which skip creating it in Init.
                if (this.PreviewPane != null)
                {
                    this.PreviewPane.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Post initialization routine for <see cref="LingoTopicEditor"/>.
        /// </summary>
        protected override void PostInitCapabilities()
        {
            base.PostInitCapabilities();

            this.CanSave = true;
        }

        /// <summary>
        /// Initializes the <see cref="LingoTopicEditor"/>.
        /// </summary>
        public override void Init()
        {
            base.Init();

            // Worker instances have no UI, so no preview pane is built and later UI steps must
            // check IsWorker too.
            if (this.IsWorker)
            {
                return;
            }

            this.PreviewPane = new PreviewPaneView();
            this.PreviewPane.Visible = false;
            this.PreviewPane.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PreviewPane.Init(this);
            // When panes are not used the preview pane is added beside the editor body's other
            // controls; index 1 places it second in the z-order.
            if (!this.CanUsePanes)
            {
                this.EditorBody.Controls.Add(this.PreviewPane);
                this.EditorBody.Controls.SetChildIndex(this.PreviewPane, 1);
            }
        }

        /// <summary>
        /// Event process routine invoked when the <see cref="LingoTopicEditor"/> has been opened.
        /// </summary>
        protected override void OnOpened()
        {
            base.OnOpened();

            // Workers never created PreviewPane, so this early return avoids a null access below.
            if (this.IsWorker)
            {
                return;
            }

            // The same limit as the toggle: large topics open without a preview and the user is
            // told why.
            if (this.Count < this.MaxSegmentCountForPreview)
            {
                this.PreviewPane.Open(this.SourceCurrentUrl, this.CurrentUrl);
            }
            else
            {
                this.UA.ReportException("This file is too big (more than 500 segments) to open in Preview Mode.");
            }
        }

        /// <summary>
        /// Add standard commands to a <see cref="LingoTopicEditor"/> <see cref="System.Windows.Forms.ToolStrip"/>.
        /// </summary>
        /// <param name="strip">The tool strip containing UI commands.</param>
        protected override void BuildStandardToolStripItems(System.Windows.Forms.ToolStrip strip)
        {
            base.BuildStandardToolStripItems(strip);

            Command.AddSeparatorTo(strip);
            (new ViewTogglePreviewModeCommand()).AddTo(this, strip);
        }

        /// <summary>
        /// Event handler when the  <see cref="LingoTopicEditor"/> is been saved. 
        /// </summary>
        protected override void OnSaved()
        {
            base.OnSaved();

            // The first translation unit whose restype contains "title", ignoring case, supplies
            // the title; when none matches, the file property is left unchanged.
            string fileTitle = (from tu in this.XliffFile.TranslationUnits
                                where tu.Restype.ContainsIgnoreCase("title")
                                select tu.Target.OutputContent).FirstOrDefault();

            if (fileTitle != null)
            {
                this.Project.SetFileProperty(this.CurrentUrl, "title", fileTitle);
            }
        }

        /// <summary>
        /// Gets the topic editor for the preview pane.
        /// </summary>
        Editor ILingoPreviewingEditor.RootEditor // implement ILingoPreviewingEditor
        {
            get
            {
                return this.RootEditor;
            }
        }
    }
}
