/*
 * Shows termbase entries as grid rows and writes grid edits back into the entry XML. Each entry is
 * a termEntry node with langSet children; the first two langSets fill the language and term
 * columns, and the rest go into a summary column. LoadNode stores each language code and langSet
 * node in the cell Tag. GetRowColumn and SetRowColumn then read and write through those Tags,
 * turning source indexes into display rows with the pane view's SortOrder mapping. The
 * edit-properties command edits a clone of the entry in AddTermDialog and pushes the result back
 * as column sets inside one operation. Termbase must be set before the database wrapper is
 * created.
 */
using System;
using System.Text;
using TELTATRO.GridViewEditorKit;
using System.Windows.Forms;
using System.Xml;
using TELTATRO.XmlKit;
using TELTATRO.CoreKit;
using TELTATRO.AppKit;
using TELTATRO.LingoTermbaseKit;

namespace TELTATRO.LingoDatabaseEditorKit
{
    /// <summary>
    /// A grid view editor on a data base
    /// See CreateDatabaseWrapper(), where the database 
    /// wrapper is created
    /// </summary>
    public class LingoTermbaseDatabaseGridViewEditor : LingoDatabaseGridViewEditor
    {

        #region Command Handlers

        /// <summary>
        /// Enabled when a row is selected or the command carries an int row in Value. When run,
        /// cc.Value is used before the first selected row, and both are display indexes.
        /// </summary>
        protected override bool OnEditPropertiesCommand(CommandContext cc)
        {
            if (cc.InUpdate)
            {
                cc.Enabled = this.GridView.SelectedRows.Count > 0 || cc.Value != null;
                return true;
            }
            int idx = cc.Value == null ? this.GridView.SelectedRows[0].Index : (int)cc.Value;
            // The grid may be sorted, so the display row is mapped back to the source index held
            // in SortOrder before the node is looked up.
            idx = this.GridView.DisplayIndex2SrcIndex(idx);
            var entry = this.GetNodeAt(idx);
            // open properties dialog...
            using (AddTermDialog dlg = new AddTermDialog())
            {
                dlg.TermbaseAdminController = this.RootEditor.TermbaseAdminController;
                // The dialog edits a deep clone, so Cancel leaves the stored entry untouched.
                dlg.EntryNode = entry.CloneNode(true);
                dlg.DestinationTermbase = this.Termbase;
                dlg.ReferenceDocument = this.DatabaseDocument;
                System.Windows.Forms.DialogResult ok = dlg.Run(this);
                if (ok == System.Windows.Forms.DialogResult.Cancel)
                    return true;

                // Compares serialized inner XML; an unchanged entry records no operation and gets
                // no new edit date.
                if (dlg.EntryNode.InnerXml.Equals(entry.InnerXml))
                    return true;

                dlg.EntryNode.SetTbxEditDate(DateTime.Now);

                // The operation is started before the set calls below and run after them.
                Operation op = StartOperation("Term");
                // Languages are set before terms. When a row has no langSet, SetRowColumn for
                // Terms_N builds one from the LanguageN cell Tag, so that Tag must already hold
                // the new code.
                this.GridView.RunSetOperation(idx, "Language1", dlg.Language1);
                this.GridView.RunSetOperation(idx, "Language2", dlg.Language2);

                String one = String.Empty;
                // Joins the inner XML of every langSet tagged with dlg.Language1. Two such
                // langSets give their contents back to back, and none gives an empty string.
                XmlNodeList nodes = XmlNodeWrapper.LookupDescendantsWithAttribute(dlg.EntryNode, "langSet", "xml:lang", dlg.Language1);
                if (nodes != null)
                {
                    foreach (XmlNode n in nodes)
                    {
                        one += n.InnerXml;
                    }
                }

                this.GridView.RunSetOperation(idx, "Terms_1", one);
                String two = string.Empty;
                nodes = XmlNodeWrapper.LookupDescendantsWithAttribute(dlg.EntryNode, "langSet", "xml:lang", dlg.Language2);
                if (nodes != null)
                {
                    foreach (XmlNode n in nodes)
                    {
                        two += n.InnerXml;
                    }
                }
                this.GridView.RunSetOperation(idx, "Terms_2", two);
                // The whole entry's inner XML replaces the row node's contents through the
                // EntryContents branch of SetRowColumn.
                this.GridView.RunSetOperation(idx, "EntryContents", dlg.EntryNode.InnerXml);

                op.Run();

            }
            return true;
        }

        /// <summary>
        /// Always enabled; closing goes to the parent editor when one exists and does nothing
        /// otherwise.
        /// </summary>
        protected override bool OnFileCloseCommand(CommandContext cc)
        {
            if (cc.InUpdate)
            {
                cc.Enabled = true;
                return true;
            }
            if (this.ParentEditor != null)
                this.ParentEditor.Close();
            return true;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Source of the database wrapper (CreateDatabaseWrapper throws while this is null) and the
        /// destination termbase handed to AddTermDialog.
        /// </summary>
        public ITermbase Termbase { get; set; }

        public override string RegistryRoot
        {
            get { return "LingoTermbaseDatabaseGridViewEditor"; }
        }

        public override bool UseRowNodes
        {
            get { return true; }
        }

        public override string TypeLabel
        {
            get { return "Termbase View"; }
        }

        /// <summary>
        /// Rows come from the "body" descendant of the document element. The base root is used
        /// while no document is loaded.
        /// </summary>
        public override XmlNode RootDataElement
        {
            get
            {
                if (this.DatabaseDocument == null)
                    return base.RootDataElement;
                return XmlNodeWrapper.LookupDecendant(this.DatabaseDocument.DocumentElement, "body");
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Paste is off and delete is on for termbase rows.
        /// </summary>
        public LingoTermbaseDatabaseGridViewEditor()
        {
            this.HideExtension = true;
            this.CanPaste = false;
            this.CanDelete = true;
            this.MarkDeleted = true; // when deleting, don't delete, just mark original as deleted
        }

        #endregion

        #region Overrides

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        public override bool IsChildNodeAttribute(XmlNode root, string attribute)
        {
            return base.IsChildNodeAttribute(root, attribute);
        }

        public override void Init()
        {
            base.Init();
        }

        protected override void PostInitCapabilities()
        {
            base.PostInitCapabilities();
        }

        /// <summary>
        /// Column names double as the attribute keys matched in GetRowColumn, SetRowColumn and
        /// GetDisplayColumn. SortOrder is hidden and holds the load position used by the pane
        /// view's index mapping.
        /// </summary>
        protected override void LoadColumns(GridViewPaneView view)
        {
            DataGridViewColumn c = view.AddStandardIntColumn("SortOrder", "Sort Order", true);
            c.Visible = false;
            var colLanguage = view.AddStandardTextColumn("Language1", "Language 1", true);
            view.SetSearchable(colLanguage, true);
            var colTerm = view.AddStandardTextColumn("Terms_1", "Terms 1", true);
            view.SetSearchable(colTerm, true);
            colLanguage = view.AddStandardTextColumn("Language2", "Language 2", true);
            view.SetSearchable(colLanguage, true);
            colTerm = view.AddStandardTextColumn("Terms_2", "Terms 2", true);
            view.SetSearchable(colTerm, true);

            colTerm = view.AddStandardTextColumn("EntryContents", "Other Terms", true);
            view.SetSearchable(colTerm, true);
            view.AddFillerColumn();
        }

        protected override void LoadNode(XmlNode node, DataGridViewRow row)
        {
            // Load position is Rows.Count minus one, so a row that is third in Rows when loaded
            // gets 2.
            row.Cells["SortOrder"].Value = this.Rows.Count - 1;

            XmlNodeList langSets = XmlNodeWrapper.LookupDescendantsWithAttribute(node, "langSet", "xml:lang", null);
            XmlNode langSet1 = null, langSet2 = null;
            XmlLanguage language1 = null, language2 = null;
            if (langSets.Count > 0)
            {
                // Display text goes into Value, while Tag keeps the language code and the langSet
                // node, which later reads and writes use instead of the text.
                langSet1 = langSets[0];
                language1 = langSet1.GetTbxLanguage();
                row.Cells["Language1"].Value = language1.Language;
                row.Cells["Language1"].Tag = language1.Code;
                row.Cells["Terms_1"].Value = langSet1.GetTbxTermList();
                row.Cells["Terms_1"].Tag = langSet1;

                if (langSets.Count > 1)
                {

                    langSet2 = langSets[1];
                    language2 = langSet2.GetTbxLanguage();
                    row.Cells["Language2"].Value = language2.Language;
                    row.Cells["Language2"].Tag = language2.Code;
                    row.Cells["Terms_2"].Value = langSet2.GetTbxTermList();
                    row.Cells["Terms_2"].Tag = langSet2;
                    // The summary column is filled only for entries with three or more langSets
                    // and is given the two languages already shown.
                    if (langSets.Count > 2)
                    {
                        //for entries with not only two languages:
                        row.Cells["EntryContents"].Value = node.ToTbxTermEntrySummary(new XmlLanguage[] { language1, language2 });
                    }
                }

            }

        }

        /// <summary>
        /// Throws ApplicationException when Termbase was not set first.
        /// </summary>
        protected override IDatabaseWrapper CreateDatabaseWrapper()
        {
            if (this.Termbase == null)
                throw new ApplicationException();
            return this.Termbase.DatabaseWrapper;
        }

        /// <summary>
        /// The EntryContents column value is the entry's full inner XML, not the summary shown in
        /// the grid.
        /// </summary>
        public override object GetColumn(XmlNode root, string attribute)
        {
            if (attribute == "EntryContents")
            {
                return root.InnerXml;
            }
            return base.GetColumn(root, attribute);
        }

        /// <summary>
        /// index is a source index and is turned into a display row to reach the cells. Terms_N
        /// returns the inner XML of the tagged langSet, or null when the row has none. LanguageN
        /// returns the language code kept in the Tag.
        /// </summary>
        protected override object GetRowColumn(int index, string attribute, PropertyPath rootpath)
        {
            var rowidx = this.GridView.SourceIndex2DisplayIndex(index);
            
            if (attribute.StartsWith("Terms"))
            {
                var node = this.GridView[attribute, rowidx].Tag as XmlNode;
                if (node == null)
                    return null;
                return node.InnerXml;
            }
            if (attribute.StartsWith("Language"))
            {
                return this.GridView[attribute, rowidx].Tag;
            }
            return base.GetRowColumn(index, attribute, rootpath);
        }

        /// <summary>
        /// Writes a value into both the XML and the cell Tag, and returns the text to display.
        /// </summary>
        protected override object SetRowColumn(int index, string attribute, PropertyPath rootpath, object value)
        {
            var rowidx = this.GridView.SourceIndex2DisplayIndex(index);
            if (attribute.StartsWith("Terms"))
            {
                var node = this.GridView[attribute, rowidx].Tag as XmlNode;
                if (node == null)
                {
                    // The language column is derived from the terms column name, so "Terms_2"
                    // reads the code from "Language2". The langSet is then acquired on the row's
                    // entry node and cached in the Tag.
                    var languageCode = this.GridView[attribute.Replace("Terms_", "Language"), rowidx].Tag as string;
                    this.GridView[attribute, rowidx].Tag = node = XmlNodeWrapper.AquireChildWithAttribute(GetNodeAt(index), "langSet", "xml:lang", languageCode);
                }
                node.InnerXml = value as string;
                return node.GetTbxTermList();
            }
            if (attribute.StartsWith("Language"))
            {
                // An unknown code (or null, stored as "") is kept verbatim as both Tag and display
                // text, and null is returned. A known code shows the language name.
                String langcode = value as string;
                XmlLanguage lang = XmlLanguageManager.Shared[langcode];
                if (lang == null)
                {
                    this.GridView[attribute, rowidx].Tag = langcode ?? "";
                    this.GridView[attribute, rowidx].Value = langcode ?? "";
                    return null;
                }
                else
                {
                    this.GridView[attribute, rowidx].Tag = langcode;
                    this.GridView[attribute, rowidx].Value = lang.Language;
                    return lang.Language;
                }
            }
            if (attribute == "EntryContents")
            {
                // Replaces the whole entry's contents and rebuilds the summary from the codes in
                // the two language Tags.
                var node = this.GetNodeAt(index);
                node.InnerXml = value as string;
                String lang1 = this.GridView["Language1", rowidx].Tag as string;
                String lang2 = this.GridView["Language2", rowidx].Tag as string;
                return node.ToTbxTermEntrySummary(new XmlLanguage[] { XmlLanguageManager.Shared[lang1], XmlLanguageManager.Shared[lang2] });
            }
            return base.SetRowColumn(index, attribute, rootpath, value);
        }

        /// <summary>
        /// Works from the XML alone rather than cell Tags. Missing first or second langSets give
        /// empty strings for their columns.
        /// </summary>
        public override object GetDisplayColumn(XmlNode root, string attribute)
        {
            XmlNodeList langnodes = XmlNodeWrapper.LookupDescendantsWithAttribute(root, "langSet", "xml:lang", null);
            XmlLanguage lang1 = null, lang2 = null;

            if (langnodes.Count>0)
            {
                lang1 = langnodes[0].GetTbxLanguage();
            }
            if (langnodes.Count > 1)
            {
                lang2 = langnodes[1].GetTbxLanguage();
            }

            if (attribute == "Language1")
            {
                if (lang1 != null)
                    return lang1.Language;
                return String.Empty;
            }
            if (attribute == "Language2")
            {
                if (lang2 != null)
                    return lang2.Language;
                return string.Empty;
            }
            if (attribute == "Terms_1")
            {
                if (langnodes.Count>0)
                    return langnodes[0].GetTbxTermList();
                return string.Empty;
            }
            if (attribute == "Terms_2")
            {
                if (langnodes.Count > 1)
                    return langnodes[1].GetTbxTermList();
                return string.Empty;
            }
            if (attribute == "EntryContents")
            {
                return root.ToTbxTermEntrySummary(new XmlLanguage[] { lang1, lang2 });
            }
            return base.GetDisplayColumn(root, attribute);
        }

        /// <summary>
        /// Builds a template entry with two langSets whose languages are the registry defaults
        /// ("en" and "ja" when unset), each holding one empty term. The concept counter is raised
        /// once and the term counter twice. With both counters at 0, the ids are neweid1, newtid1
        /// and newtid2.
        /// </summary>
        public override string CreateNewItemSource()
        {
            String langcode1 = Registry.Shared.GetString("DefaultLanguages/SourceLanguage", "en");
            String langcode2 = Registry.Shared.GetString("DefaultLanguages/TargetLanguage", "ja");
            String termentrystr = "<termEntry id=\"neweid{0}\"><langSet xml:lang=\"{1}\">" +
                                  "<tig id=\"newtid{2}\"><term/></tig></langSet><langSet xml:lang=\"{3}\">" +
                                  "<tig id=\"newtid{4}\"><term/></tig></langSet></termEntry>";

            return String.Format(termentrystr, new Object[] { 
                  ++(EditTermbaseConceptDialog.NewConceptsAdded), 
                  langcode1,
                  ++(EditLanguageSetDialog.NewTermsAdded),
                  langcode2,
                  ++(EditLanguageSetDialog.NewTermsAdded)
            });
        }

        /// <summary>
        /// The returned pane view supplies the SortOrder-based index mapping used above.
        /// </summary>
        protected override GridViewPaneView CreateGridView()
        {
            return new LingoTermbaseDatabaseGridViewPaneView();
        }

        #endregion
    }
}
