namespace TELTATRO.LingoEditorKit
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Windows.Forms;
    using System.Xml;

    using TELTATRO.AppKit;
    using TELTATRO.CoreKit;
    using TELTATRO.GridViewEditorKit;
    using TELTATRO.LingoMdiEditorApi;
    using TELTATRO.LingoProjectKit;
    using TELTATRO.LingoTranslationMemoryInterfaceKit;
    using TELTATRO.TextUtilitiesKit;
    using TELTATRO.XmlKit;

    /// <summary>
    /// Editor designed to provide an interface for editing translation memories
    /// </summary>
    public class LingoTranslationMemoryDatabaseEditor : LingoDatabaseEditor
    {
        /// <summary>
        /// Gets the label associated with the type of this object.
        /// </summary>
        public override string TypeLabel
        {
            get
            {
                return "Translation Memory Editor";
            }
        }

        /// <summary>
        /// Gets <see cref="LingoTranslationMemoryDatabaseEditor"/>.
        /// </summary>
        public override string RegistryRoot
        {
            get
            {
                return "LingoTranslationMemoryDatabaseEditor";
            }
        }

        /// <summary>
        /// Gets the root element holding the data; the "body" element of the database document when there is one.
        /// </summary>
        public override XmlNode RootDataElement
        {
            get
            {
                // Without a database document the base root is used; otherwise the document's
                // "body" child holds the data.
                if (this.DatabaseDocument == null)
                {
                    return base.RootDataElement;
                }
                else
                {
                    return this.DatabaseDocument.DocumentElement.LookupChild("body");
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of <see cref="LingoTranslationMemoryDatabaseEditor"/>.
        /// </summary>
        public LingoTranslationMemoryDatabaseEditor()
        {
            this.HideExtension = false;
            this.EnableInfoBar = true;
            this.HelpSystemCSHID = "Translation_Memory_Editor";
        }

        /// <summary>
        /// Cleans up the references made within initialization <see cref="LingoTranslationMemoryDatabaseEditor"/>.
        /// </summary>
        /// <param name="disposing">True if clean up is required.</param>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        /// <summary>
        /// Initializes <see cref="LingoTranslationMemoryDatabaseEditor"/>.
        /// </summary>
        public override void Init()
        {
            base.Init();
        }

        /// <summary>
        /// Initializes the Information panel at the top of the <see cref="LingoTranslationMemoryDatabaseEditor"/>.
        /// </summary>
        protected override void InitInfoBar()
        {
            this.InfoBar.InfoText = "This editor is used to work with a translation memory (TM) database in various ways. You can add, edit, or delete segments in the database. You can also import or export segments via Translation Memory eXchange (TMX) files.";
        }

        /// <summary>
        /// Post initialization routine for <see cref="LingoTranslationMemoryDatabaseEditor"/>.
        /// </summary>
        protected override void PostInitCapabilities()
        {
            base.PostInitCapabilities();

            this.CanSaveAs = false;
            this.CanSaveTo = false;
            this.CanSave = true;
        }

        /// <summary>
        /// Attempts to open the database from the supplied url.
        /// </summary>
        /// <returns>The database wrapper of the translation memory.</returns>
        protected override IDatabaseWrapper CreateDatabaseWrapper()
        {
            TranslationMemoryController controller = TranslationMemoryController.Create(this.CurrentUrl);

            // A missing controller or database wrapper is turned into an exception naming the
            // URL that failed.
            if (controller == null || controller.DatabaseWrapper == null)
            {
                throw new ApplicationException(string.Format("Failed to connect to the Translation Memory {0}", this.CurrentUrl));
            }

            return controller.DatabaseWrapper;
        }

        /// <summary>
        /// Current URL setup with TM stub so that the correct hostcommand can decide to act on proper command.
        /// </summary>
        /// <param name="url">The URL for the current file.</param>
        protected override void OpenDocument(IUrl url)
        {
            this.Document = new XmlDocument();

            // The editor document is only a stub element that records the TM URL in href; the
            // segment data lives in the database.
            this.Document.InnerXml = string.Format("<TranslationMemory href=\"{0}\"/>", url);
        }

        /// <summary>
        /// Determines if this editor can open the specified document type.
        /// </summary>
        /// <param name="openAs">Determines the document type currently being loaded.</param>
        /// <returns>True if the object opens the document type string, false if it does not.</returns>
        public override bool Opens(string openAs)
        {
            if (openAs == "lidb")
            {
                return true;
            }

            return base.Opens(openAs);
        }

        /// <summary>
        /// Configures the TM Database editor's toolstrip. 
        /// </summary>
        /// <param name="strip">ToolStrip containing commands for the editor.</param>
        protected override void BuildStandardToolStripItems(ToolStrip strip)
        {
            base.BuildStandardToolStripItems(strip);

            Command.AddSeparatorTo(strip);
            (new ToolsImportTMXCommand()).AddTo(this, strip);
            (new ToolsExportTMXCommand()).AddTo(this, strip);
        }

        /// <summary>
        /// Returns a TM Editor relative ContextMenu
        /// </summary>
        /// <param name="strip">ToolStrip containing the commands for the Context Menu.</param>
        protected override void BuildContextMenu(ToolStrip strip)
        {
            (new EditCopySourceCommand()).AddTo(this, strip);
            (new EditRetrieveTagCommand()).AddTo(this, strip);
            (new ToolsUploadTermbaseTermCommand()).AddTo(this, strip);
            (new EditDeleteSuggestionCommand()).AddTo(this, strip);
        }

        /// <summary>
        /// Sets the editor images after the translation memory has been opened.
        /// </summary>
        protected override void OnOpened()
        {
            base.OnOpened();

            // The icon is looked up by the URL's extension, with "lidb" as the default.
            this.SmallImage = this.SmallTypeImage = ApplicationResources.Shared.ExternalImageManager.GetSmallImageForExtension(this.CurrentUrl.ToExtension("lidb"));
        }

        /// <summary>
        /// Handle called when showing File Properties dialog.
        /// </summary>
        /// <param name="cc">The actual command or a query on the current status of the command or dialog.</param>
        /// <returns>True iff the file properties window was correctly shown.</returns>
        protected override bool OnFilePropertiesCommand(CommandContext cc)
        {
            return base.OnFilePropertiesCommand(cc);
        }

        /// <summary>
        /// Processes File Reload command against a database editor.
        /// </summary>
        /// <param name="cc">The actual command or a query on the current status of the command or dialog.</param>
        /// <returns>True iff the file was reloaded, or just checked for reload ability.</returns>
        protected override bool OnFileReloadCommand(CommandContext cc)
        {
            if (cc.InUpdate)
            {
                cc.Enabled = true;
                return true;
            }

            // reload the database iff there is a database to reload
            if (this.DatabaseWrapper != null)
            {
                // Reload is always enabled, but it only searches again once a database wrapper
                // exists.
                this.SearchAndLoad();
            }

            return true;
        }

        /// <summary>
        /// Handles adding a new translation to the grid.
        /// </summary>
        /// <param name="node">New node to add to backend document.</param>
        public override void AddRow(XmlNode node)
        {
            // Both tables have operations and selection events suppressed while the row is built;
            // the finally restores all four counters in matching pairs.
            this.SourceSegmentTable.DisableOperations++;
            this.TargetSegmentTable.DisableOperations++;
            this.SourceSegmentTable.InSetSelection++;
            this.TargetSegmentTable.InSetSelection++;

            try
            {
                DataGridViewRow row = this.SpawnNewRow();
                row.HeaderCell = new CustomDataGridViewRowHeaderCell();
                row.Tag = node;

                row.Cells["SourceNode"].Value = node;

                this.Rows.Add(node);

                this.LoadNode(node, row);

                // The first row added clears the initial selection and removes the empty-results
                // note.
                if (row.Index == 0)
                {
                    this.SourceSegmentTable.ClearSelection();
                    this.ResetEmptyNote();
                }
            }
            finally
            {
                this.SourceSegmentTable.DisableOperations--;
                this.TargetSegmentTable.DisableOperations--;
                this.SourceSegmentTable.InSetSelection--;
                this.TargetSegmentTable.InSetSelection--;
            }
        }

        /// <summary>
        /// Fills out a newly added grid segment with relevant information.
        /// </summary>
        /// <param name="node">XmlNode containing the data to add to the backend document.</param>
        /// <param name="row">New segment to add to the grid.</param>
        protected override void LoadNode(XmlNode node, DataGridViewRow row)
        {
            TranslationUnit tu = new TranslationUnit(node);

            // A unit with no variants leaves the row empty.
            if (tu.Count == 0)
            {
                return;
            }

            // The source and target tables are grown row by row until they reach the main grid's
            // row index, so the three grids stay aligned by index.
            while (row.Index >= this.SourceSegmentTable.RowCount)
            {
                this.SpawnNewRow(this.SourceSegmentTable);
            }

            DataGridViewRow sourcerow = this.SourceSegmentTable.Rows[row.Index];

            while (row.Index >= this.TargetSegmentTable.RowCount)
            {
                this.SpawnNewRow(this.TargetSegmentTable);
            }

            DataGridViewRow targetrow = this.TargetSegmentTable.Rows[row.Index];

            sourcerow.Cells["SourceLanguage"].Value = XmlLanguageManager.Shared.GetName(tu[0].Language);
            sourcerow.Cells["SourceLanguage"].Tag = tu[0].Root;

            this.SourceSegmentTable.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            sourcerow.Cells["Source"].Value = tu[0].TokenizedString.DisplayString;
            sourcerow.Cells["Source"].Tag = tu[0].TokenizedString;

            // The source row shares the target row's Tag, so both rows point at the same data.
            sourcerow.Tag = targetrow.Tag;

            TranslationUnitVariant secondvariant;
            // A unit with only a source variant gets an empty second variant, so tu[1] exists;
            // this adds it to the underlying unit.
            if (tu.Count == 1)
            {
                secondvariant = new TranslationUnitVariant();
                tu.Add(secondvariant);
            }

            targetrow.Cells["TargetLanguage"].Value = XmlLanguageManager.Shared.GetName(tu[1].Language);
            targetrow.Cells["TargetLanguage"].Tag = tu[1].Root;

            this.TargetSegmentTable.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            targetrow.Cells["Translation"].Value = tu[1].TokenizedString.DisplayString;
            targetrow.Cells["Translation"].Tag = tu[1].TokenizedString;

            XmlLanguage sourceLang = XmlLanguageManager.Shared[tu[0].Language];
            XmlLanguage targetLang = XmlLanguageManager.Shared[tu[1].Language];

            // Right-to-left is set for the whole table from the language of the row loaded last.
            if (sourceLang != null && sourceLang.IsRightToLeft)
            {
                this.SourceSegmentTable.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            }
            else
            {
                this.SourceSegmentTable.RightToLeft = System.Windows.Forms.RightToLeft.No;
            }

            if (targetLang != null && targetLang.IsRightToLeft)
            {
                this.TargetSegmentTable.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            }
            else
            {
                this.TargetSegmentTable.RightToLeft = System.Windows.Forms.RightToLeft.No;
            }
        }

        /// <summary>
        /// Removes a row from the grid at the given displayindex.
        /// </summary>
        /// <param name="displayIndex">Index of row to remove.</param>
        public override void RemoveRow(int displayIndex)
        {
            this.SourceSegmentTable.Rows.RemoveAt(displayIndex);
            this.TargetSegmentTable.Rows.RemoveAt(displayIndex);
            if (this.SourceSegmentTable.Rows.Count == 0)
            {
                this.SetEmptyNote("(no results found)");
            }
        }

        /// <summary>
        /// Sets the value at a given indext and attribute.
        /// </summary>
        /// <param name="index">The display index of the row.</param>
        /// <param name="attribute">The attribute to retrieve the value for.</param>
        /// <param name="rootpath">The root property path for the item to retrieve the value for.</param>
        /// <param name="value">The value to set at the given column.</param>
        /// <returns>The value displayed in the column.</returns>
        protected override object SetRowColumn(int index, string attribute, PropertyPath rootpath, object value)
        {
            // Display index is mapped to storage index only for reading the node; the grid cells
            // themselves are addressed by display index.
            int sourceIndex = this.SourceSegmentTable.DisplayIndex2SrcIndex(index);

            if (attribute == "SourceLanguage")
            {
                XmlNode srcnode = this.SourceSegmentTable[attribute, index].Tag as XmlNode;
                string language = value as string;
                srcnode.SetAttributeString("xml:lang", language);

                // An unknown language code makes this indexer lookup come back null, which then
                // throws.
                string languagetype = XmlLanguageManager.Shared[language].Language;

                this.SourceSegmentTable.SetPath(new PropertyPath("row", index, "attribute", attribute), languagetype);

                // The row Tag is the tu node, which receives the same code as srclang so the
                // source variant can still be matched by language.
                srcnode = this.SourceSegmentTable.Rows[index].Tag as XmlNode;
                srcnode.SetAttributeString("srclang", language);

                return languagetype;
            }

            if (attribute == "TargetLanguage")
            {
                XmlNode targetnode = this.TargetSegmentTable[attribute, index].Tag as XmlNode;
                string language = value as string;
                targetnode.SetAttributeString("xml:lang", language);

                return XmlLanguageManager.Shared[language].Language;
            }

            if (attribute == "Source")
            {
                ITokenizedString tokenized = value as ITokenizedString;
                if (tokenized == null)
                {
                    tokenized = new TokenizedString(value as string);
                }

                this.SourceSegmentTable[attribute, index].Tag = tokenized;

                XmlNode root = this.GetNodeAt(sourceIndex);
                root = this.FetchRelevantNode(root, attribute);
                // The node stores the TMX form of the text while the cell shows the display form.
                root.InnerXml = tokenized.TmxString;

                this.SourceSegmentTable.SetPath(new PropertyPath("row", index, "attribute", attribute), tokenized.DisplayString);

                return tokenized.DisplayString;
            }

            if (attribute == "Translation")
            {
                ITokenizedString tokenized = value as ITokenizedString;
                if (tokenized == null)
                {
                    tokenized = new TokenizedString(value as string);
                }

                this.TargetSegmentTable[attribute, index].Tag = tokenized;

                XmlNode root = this.GetNodeAt(sourceIndex);
                root = this.FetchRelevantNode(root, attribute);

                // A missing target seg node is tolerated here, unlike on the source path.
                if (root != null)
                {
                    root.InnerXml = tokenized.TmxString;
                }

                return tokenized.DisplayString;
            }

            return base.SetRowColumn(index, attribute, rootpath, value);
        }

        /// <summary>
        /// This method retrieve the value of the column currently being examined.   This method handles the case of 
        /// source by referencing the first language segment if the source and the target languages for the tuv are 
        /// the same, and the second language segment otherwise.  In the case of target, the second segment is used 
        /// regardless of whether or not the source and target language are the same.
        /// </summary>
        /// <param name="root">The root node of the node being displayed.</param>
        /// <param name="attribute">The value of that attribute to be displayed.</param>
        /// <returns>The value of the attribute to be displayed.</returns>
        public override object GetColumn(XmlNode root, string attribute)
        {
            if (attribute == "Source" || attribute == "Translation")
            {
                XmlNode documentRoot = this.FetchRelevantNode(root, attribute);

                return documentRoot.InnerXml;
            }

            return base.GetColumn(root, attribute);
        }

        /// <summary>
        /// This method fetches the appropriate XML element based on whether or not the text under request is the
        /// source or the target, and the language of the source vs. the target segments.
        /// </summary>
        /// <param name="tunode">Translation unit XML node.</param>
        /// <param name="attribute">Attribute currently accessed (source/target).</param>
        /// <returns>Relevant Translation Unit Variant</returns>
        private XmlNode FetchRelevantNode(XmlNode tunode, string attribute)
        {
            string sourceLanguage = tunode.GetAttributeString("srclang", null);
            XmlNodeList variants = tunode.LookupChildren("tuv");
            XmlNode variant = variants[0];
            string variantLanguage = variant.GetAttributeString("xml:lang", null);
            XmlNode node = variant.LookupChild("seg");
            // The second variant is taken when the request is for Source and the first variant's
            // language is not srclang, or the request is for Translation and it is; with one
            // variant, the first is always used. The ^ operator binds after == and && binds after
            // ^, so this reads as count > 1 && (isSource ^ languagesMatch).
            if (variants.Count > 1 && attribute == "Source" ^ sourceLanguage == variantLanguage)
            {
                variant = variants[1];
                // Aquire is used so a missing seg under the second variant can be supplied.
                node = variant.AquireChild("seg");
            }

            return node;
        }

        /// <summary>
        /// If a translation is successfully added to the translation memory, this method inserts the translation 
        /// into the system.
        /// </summary>
        /// <param name="propagate">
        /// Determines if this invocation is a call to propagate translations.
        /// </param>
        /// <returns>The segment status changes, which are always empty for this editor.</returns>
        public override Dictionary<int, SegmentStatus> InsertTranslation(bool propagate)
        {
            Dictionary<int, SegmentStatus> changes = new Dictionary<int, SegmentStatus>();
            // Only one selected row in each table, at the same index, can take the insertion;
            // otherwise nothing changes.
            if (this.SourceSegmentTable.SelectedRows.Count != 1
                || this.TargetSegmentTable.SelectedRows.Count != 1)
            {
                return changes;
            }

            DataGridViewRow sourceRow = this.SourceSegmentTable.SelectedRows[0];
            DataGridViewRow targetRow = this.TargetSegmentTable.SelectedRows[0];
            if (sourceRow.Index != targetRow.Index)
            {
                return changes;
            }

            ITokenizedString currentSource = (ITokenizedString)sourceRow.Cells["Source"].Tag;
            ITokenizedString currentTranslation = (ITokenizedString)targetRow.Cells["Translation"].Tag;

            Operation op = this.StartOperation("Translation");
            if (currentSource == null || !currentSource.Equals(this.Original)) // to prevent unnecessary set operations breaking the redo stack
            {
                if (this.Original != null)
                {
                    this.SourceSegmentTable.RunSetOperation(sourceRow.Index, "Source", this.Original);
                }
            }

            if (currentTranslation == null || !currentTranslation.Equals(this.NewTranslation)) // to prevent unnecessary set operations breaking the redo stack
            {
                if (this.NewTranslation != null)
                {
                    this.TargetSegmentTable.RunSetOperation(targetRow.Index, "Translation", this.NewTranslation);
                }
            }

            // The operation is run even when neither set was queued.
            op.Run();

            return changes;
        }

        /// <summary>
        /// Initiate a reload of the data based on a new filter.
        /// </summary>
        /// <param name="updatedSearch">The search criteria to search the TM by.</param>
        public void ReloadSearch(string updatedSearch)
        {
            // The filter is saved in the registry before the reload so SearchAndLoad can use the
            // new search criteria.
            this.Registry.SetAttribute("Filter", updatedSearch);
            this.SearchAndLoad();
            this.SelectTargetCellByText(updatedSearch);
        }

        /// <summary>
        /// Given a phrase to match, search the target translation table for a segment that 
        /// matched, and select it in the targetsegmenttable.
        /// </summary>
        /// <param name="targetCellText">The target cell text to look for and match.</param>
        public void SelectTargetCellByText(string targetCellText)
        {
            this.TargetSegmentTable.ClearSelection();
            for (int i = 0; i < this.TargetSegmentTable.Rows.Count; i++)
            {
                // Matches on the displayed text; only the first equal row is selected. A null cell
                // value throws.
                if (this.TargetSegmentTable.Rows[i].Cells["Translation"].Value.ToString() == targetCellText)
                {
                    this.TargetSegmentTable.Rows[i].Selected = true;
                    break;
                }
            }
        }

        /// <summary>
        /// Creates source of an empty item.
        /// </summary>
        /// <returns>Source of an empty item.</returns>
        public override string CreateNewItemSource()
        {
            string srcLang = Registry.Shared.GetString("DefaultLanguages/SourceLanguage", this.SourceLanguage);
            string trgLang = Registry.Shared.GetString("DefaultLanguages/TargetLanguage", this.TargetLanguage);
            // The new unit's srclang equals its first variant's language, so FetchRelevantNode
            // treats the first variant as the source.
            return string.Format(@"<tu srclang=""{0}""><tuv xml:lang=""{0}""><seg>New Source</seg></tuv><tuv xml:lang=""{1}""><seg>New Target</seg></tuv></tu>", srcLang, trgLang);
        }

        protected override void LoadNodes() { LoadData(); }

        public override IEnumerable<ITranslationSuggestion> Translations { get { return Enumerable.Range(0, SourceSegmentTable.RowCount).Select(i => (ITranslationSuggestion)new TranslationSuggestion((ITokenizedString)GetRowColumn(i, "Source"), (ITokenizedString)GetRowColumn(i, "Translation"), 100)); } }

        /// <summary>
        /// Process OnSave event to normally persist any 'new' data in model
        /// </summary>
        protected override void OnSaved()
        {
            // The selected translation text is captured before the base save, which may reload the
            // rows, and is reselected by text afterwards.
            string selection = string.Empty;

            if (this.TargetSegmentTable.SelectedRows.Count > 0)
            {
                selection = this.TargetSegmentTable.SelectedRows[0].Cells["Translation"].Value.ToString();
            }

            base.OnSaved();

            if (this.HasEmptyNote)
            {
                // When the results are empty, focus moves to the grid view.
                this.GridView.Select();
            }

            this.SelectTargetCellByText(selection);
        }
    }
}
