namespace TELTATRO.LingoEditorKit
{
    using System;
    using System.Linq;
    using System.Windows.Forms;

    using TELTATRO.AppKit;
    using TELTATRO.CoreKit;
    using TELTATRO.LexiconKit;
    using TELTATRO.LingoControlsKit;
    using TELTATRO.SpellCheckKit;
    using TELTATRO.TextUtilitiesKit;
    using TELTATRO.XliffKit;

    /// <summary>
    /// Smart grid control for viewing and editing tokenized strings.
    /// <seealso cref="LingoGridViewPaneView"/>.
    /// </summary>
    public class LingoGridViewPaneView : TELTATRO.GridViewEditorKit.GridViewPaneView
    {
        /// <summary>
        /// Gets the lingo editor.
        /// </summary>
        protected LingoEditor LingoEditor
        {
            get
            {
                // Null when the pane is hosted by an editor that is not a LingoEditor; the members
                // below would then throw.
                return this.Editor as LingoEditor;
            }
        }

        /// <summary>
        /// Gets or sets the selected segment control.
        /// </summary>
        public IFindAndReplaceable SelectedSegmentControl { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is finding in files.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is finding in files; otherwise, <c>false</c>.
        /// </value>
        public bool FindingInFiles { get; set; }

        /// <summary>
        /// Gets or sets the index previously selected.
        /// </summary>
        public int PreviouslySelectedIndex { get; set; }

        /// <summary>
        /// Initializes a new instance of <see cref="LingoGridViewPaneView"/>.
        /// </summary>
        public LingoGridViewPaneView()
        {
            this.AllowUserToResizeRows = true;
            this.AllowUserToResizeColumns = true;
            this.AllowUserToDeleteRows = false;
            this.AllowUserToAddRows = false;
            // -1 means no row has been selected yet.
            this.PreviouslySelectedIndex = -1;

            this.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        }

        /// <summary>
        /// Convert the index of a display row to an index of a source row.
        /// </summary>
        /// <param name="displayrow">row in display grid</param>
        /// <returns>row in grid storage</returns>
        public override int DisplayIndex2SrcIndex(int displayrow)
        {
            // SortOrder is stored 1-based, and the editor Offset is subtracted to get the storage
            // index; for example SortOrder 13 with Offset 10 gives 2. A missing value becomes 0,
            // then -1.
            int sortOrder = Value.GetIntValue(this["SortOrder", displayrow].Value, 0) - 1;
            sortOrder -= this.LingoEditor.Offset;

            // A missing or out-of-range SortOrder falls back to using the display row as the
            // storage row.
            if (sortOrder < 0)
            {
                return displayrow;
            }

            return sortOrder;
        }

        /// <summary>
        /// Convert an index of a source row to an index of a display row.
        /// </summary>
        /// <param name="srcrow">row in grid storage</param>
        /// <returns>row in display grid</returns>
        public override int SourceIndex2DisplayIndex(int srcrow)
        {
            // With no rows there is nothing to map, so the index is returned unchanged.
            if (this.Rows.Count == 0)
            {
                return srcrow;
            }

            // Inverse of DisplayIndex2SrcIndex: it finds the row whose SortOrder equals srcrow +
            // Offset + 1, returns 0 when none matches, and throws if two rows match. A SortOrder
            // held as text is read as its number, an empty one as 0.
            return (from row in this.Rows.Cast<DataGridViewRow>()
                    where 
                        Value.GetIntValue(row.Cells["SortOrder"].Value, 0) == srcrow + this.LingoEditor.Offset + 1
                    select 
                        row.Index).SingleOrDefault();
        }

        /// <summary>
        /// Modifies a given HTML tag so that it corresponds to its path arguments.
        /// </summary>
        /// <param name="path">Documents the location of the data item the method modifies.</param>
        /// <param name="val">The new value for the specified location.</param>
        /// <example>
        /// Examples:
        ///     SetPath(["row", 9, "attribute", "sortorder"], "15")
        ///         changes the "sortorder" attribute of row 9 to "15"
        ///     SetPath(["row", 90, "attribute", "source"], "XXXX")
        ///         changes the "source" attribute of row 90 to "XXXX"
        /// </example>
        public override void SetPath(PropertyPath path, object val)
        {
            // Changes pushed back while an operation is running are ignored so the grid is not
            // updated from inside its own operation.
            if (this.InOperation > 0)
            {
                return;
            }

            if (path.TryGetAt(0) != "row")
            {
                base.SetPath(path, val);
                return;
            }

            // path[1] must be a numeric string; Parse throws otherwise.
            int index = Int32.Parse(path.TryGetAt(1) as string);
            string type = path.TryGetAt(2) as string;

            if (type == "attribute")
            {
                string attribute = path.TryGetAt(3) as string;
                // Only attributes that map to a column in this grid are applied; others are
                // silently dropped.
                string column = this.Editor.MapPropertyToColumn(attribute);

                if (this.Columns.Contains(column))
                {
                    this[column, index].Value = val;
                }
            }
        }

        /// <summary>
        /// Mouse down event handler routine.
        /// </summary>
        /// <param name="e"><see cref="MouseEventArgs"/> defining the modifier keys (if any).</param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Any mouse or key input re-arms the tag warning so it can be shown again.
            this.LingoEditor.HaveNotWarnedAboutTags = true;
        }

        /// <summary>
        /// Key down event handler routine.
        /// </summary>
        /// <param name="e">The <see cref="KeyEventArgs"/> defining the modifier keys pressed.</param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            this.LingoEditor.HaveNotWarnedAboutTags = true;
        }

        /// <summary>
        /// Replaces all the phrases within a matching <see cref="FindAndReplaceContext"/>.
        /// </summary>
        /// <param name="fc">Specific find and replace criteria.</param>
        /// <returns>Count of replaces that did occur.</returns>
        public override int ReplaceAll(FindAndReplaceContext fc)
        {
            if (!this.SupportsReplace)
            {
                // nothing we can do to help if we do not suport a replace.
                return 0;
            }

            int replaceCount = 0;
            this.ClearCurrentFindSelection();
            this.FindAndReplaceStartSelection = null;

            Editor editor = CommandRouter.FindEditor(this);
            // Every replacement below is grouped into one operation so a single undo reverts the
            // whole Replace All.
            Operation op = editor.StartOperation(string.Format("Replace All \"{0}\"", fc.Phrase));
            {
                // Each Find is expected to move the selection onto the next match and set
                // SelectedSegmentControl; the loop ends only when Find returns null.
                for (FindSelection fs = this.Find(fc); fs != null; fs = this.Find(fc))
                {
                    replaceCount += this.SelectedSegmentControl.ReplaceAll(fc);
                }
            }

            // The operation is run once, after all matches have been gathered.
            op.TryRunWithUI();

            this.EndEdit();
            return replaceCount;
        }

        /// <summary>
        /// Command and dialog handler for the standard commands and dialogs.
        /// </summary>
        /// <param name="cc">The actual command or a query on the current status of the command or dialog.</param>
        /// <returns>True iff the object was capable of handling the incoming command or command query.</returns>
        protected override bool OnEditCopyCommand(CommandContext cc)
        {
            if (cc.InUpdate)
            {
                // Copy is reported as handled but disabled, so the command is not routed to any
                // other handler.
                cc.Enabled = false;
            }

            return true;
        }

        /// <summary>
        /// Command and dialog handler for the standard commands and dialogs.
        /// </summary>
        /// <param name="cc">The actual command or a query on the current status of the command or dialog.</param>
        /// <returns>True iff the object was capable of handling the incoming command or command query.</returns>
        protected override bool OnEditCutCommand(CommandContext cc)
        {
            if (cc.InUpdate)
            {
                cc.Enabled = false;
            }

            return true;
        }

        /// <summary>
        /// Command and dialog handler for the standard commands and dialogs.
        /// </summary>
        /// <param name="cc">The actual command or a query on the current status of the command or dialog.</param>
        /// <returns>True iff the object was capable of handling the incoming command or command query.</returns>
        protected override bool OnEditDeleteCommand(CommandContext cc)
        {
            if (cc.InUpdate)
            {
                cc.Enabled = false;
            }

            return true;
        }

        /// <summary>
        /// Command and dialog handler for the standard commands and dialogs.
        /// </summary>
        /// <param name="cc">The actual command or a query on the current status of the command or dialog.</param>
        /// <returns>True iff the object was capable of handling the incoming command or command query.</returns>
        protected override bool OnEditPasteCommand(CommandContext cc)
        {
            if (cc.InUpdate)
            {
                cc.Enabled = false;
            }

            return true;
        }
    }
}
