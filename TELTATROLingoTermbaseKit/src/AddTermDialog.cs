using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using TELTATRO.AppKit;
using TELTATRO.XmlKit;

namespace TELTATRO.LingoTermbaseKit
{
    /// <summary>
    /// Edits a TBX termEntry (EntryNode) in place: lists its language sets and adds, edits (with
    /// EditLanguageSetDialog) and removes them. Terms that are in the termbase already are marked
    /// Deleted rather than removed, so an upload deletes them.
    /// </summary>
    public class AddTermDialog : Dialog
    {
        ListBox mLanguageSets;
        Button mAdd;
        Button mEdit;
        Button mRemove;
        Button mOK;
        Button mCancel;

        public AddTermDialog()
        {
            InitializeComponent();
        }

        public ITermbaseAdminController TermbaseAdminController { get; set; }

        /// <summary>
        /// The termEntry edited.
        /// </summary>
        public XmlNode EntryNode { get; set; }

        /// <summary>
        /// The termbase whose pick lists the language sets are edited with.
        /// </summary>
        public ITermbase DestinationTermbase { get; set; }

        /// <summary>
        /// The document the entry belongs to.
        /// </summary>
        public XmlDocument ReferenceDocument { get; set; }

        /// <summary>
        /// The language code of the first language set shown, or null.
        /// </summary>
        public string Language1
        {
            get { return LanguageCode(0); }
        }

        /// <summary>
        /// The language code of the second language set shown, or null.
        /// </summary>
        public string Language2
        {
            get { return LanguageCode(1); }
        }

        XmlNode SelectedLanguageSet
        {
            get { return mLanguageSets.SelectedItem == null ? null : (XmlNode)((DialogItem)mLanguageSets.SelectedItem).Value; }
        }

        void InitializeComponent()
        {
            mLanguageSets = new ListBox { Name = "mLanguageSets", Dock = DockStyle.Fill, IntegralHeight = false };
            mLanguageSets.DoubleClick += (s, e) => { if (SelectedLanguageSet != null) EditLanguageSet(SelectedLanguageSet); };
            mAdd = new Button { Name = "mAdd", Text = "Add Language...", AutoSize = true };
            mEdit = new Button { Name = "mEdit", Text = "Edit...", AutoSize = true };
            mRemove = new Button { Name = "mRemove", Text = "Remove", AutoSize = true };
            var side = new FlowLayoutPanel { Dock = DockStyle.Right, AutoSize = true, FlowDirection = FlowDirection.TopDown };
            side.Controls.AddRange(new Control[] { mAdd, mEdit, mRemove });

            mOK = new Button { Name = "mOK", Text = "OK", AutoSize = true };
            mCancel = new Button { Name = "mCancel", Text = "Cancel", AutoSize = true };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true, FlowDirection = FlowDirection.RightToLeft };
            buttons.Controls.AddRange(new Control[] { mCancel, mOK });

            Controls.Add(mLanguageSets);
            Controls.Add(side);
            Controls.Add(buttons);
            ClientSize = new System.Drawing.Size(480, 260);
            MinimizeBox = false;
            Text = "Term Entry";
        }

        protected override void OnDialogInit(EventArgs e)
        {
            base.OnDialogInit(e);
            LoadLanguageSets(null);
        }

        protected override bool OnControlClicked(Control c)
        {
            if (c == mAdd)
            {
                XmlNode langSet = EntryNode.OwnerDocument.CreateElement("langSet");
                XmlNode tig = langSet.AddChild("tig");
                tig.SetID("newtid" + ++EditLanguageSetDialog.NewTermsAdded);
                tig.SetTbxTermText(string.Empty);
                tig.SetTbxCreationDate(DateTime.Now);
                if (RunLanguageSetDialog(langSet))
                {
                    EntryNode.AppendChild(langSet);
                    LoadLanguageSets(langSet);
                }
                return true;
            }
            if (c == mEdit && SelectedLanguageSet != null)
            {
                EditLanguageSet(SelectedLanguageSet);
                return true;
            }
            if (c == mRemove && SelectedLanguageSet != null)
            {
                RemoveLanguageSet(SelectedLanguageSet);
                LoadLanguageSets(null);
                return true;
            }
            return base.OnControlClicked(c);
        }

        protected override void OnUpdateUI(Control c)
        {
            mEdit.Enabled = mRemove.Enabled = SelectedLanguageSet != null;
            base.OnUpdateUI(c);
        }

        protected override void OnValidateInput(CancelEventArgs e)
        {
            if (!LanguageSets().Any())
            {
                UA.ReportException("A term entry needs at least one language.");
                e.Cancel = true;
                return;
            }
            base.OnValidateInput(e);
        }

        /// <summary>
        /// Edits a copy of langSet, which replaces it on OK; the language set dialog changes its
        /// node as the user works, so Cancel must leave the original alone.
        /// </summary>
        void EditLanguageSet(XmlNode langSet)
        {
            XmlNode copy = langSet.CloneNode(true);
            if (RunLanguageSetDialog(copy))
            {
                EntryNode.ReplaceChild(copy, langSet);
                LoadLanguageSets(copy);
            }
        }

        bool RunLanguageSetDialog(XmlNode langSet)
        {
            // The language set dialog reads its pick lists from the termbase's open data context.
            Termbase termbase = DestinationTermbase as Termbase;
            if (termbase != null)
            {
                termbase.Connect();
            }
            using (var dlg = new EditLanguageSetDialog())
            {
                dlg.Termbase = DestinationTermbase;
                dlg.Root = langSet;
                return dlg.Run(this) == DialogResult.OK;
            }
        }

        /// <summary>
        /// Drops the new terms of langSet and marks the stored ones Deleted; the langSet goes when
        /// no term is left in it.
        /// </summary>
        void RemoveLanguageSet(XmlNode langSet)
        {
            foreach (XmlNode tig in langSet.LookupChildren("tig"))
            {
                if (tig.GetID().StartsWith("new"))
                {
                    langSet.RemoveChild(tig);
                }
                else
                {
                    tig.MarkForDeletion();
                }
            }
            if (langSet.LookupChildren("tig").Count == 0)
            {
                EntryNode.RemoveChild(langSet);
            }
        }

        /// <summary>
        /// The language sets shown: those not marked Deleted that keep a term not marked Deleted
        /// (or have no term).
        /// </summary>
        IEnumerable<XmlNode> LanguageSets()
        {
            return from XmlNode langSet in EntryNode.LookupChildren("langSet")
                   let tigs = langSet.LookupChildren("tig").Cast<XmlNode>()
                   where !langSet.ShouldDelete() && (!tigs.Any() || tigs.Any(t => !t.ShouldDelete()))
                   select langSet;
        }

        string LanguageCode(int index)
        {
            XmlNode langSet = EntryNode == null ? null : LanguageSets().ElementAtOrDefault(index);
            return langSet == null ? null : langSet.GetAttributeString("xml:lang", null);
        }

        void LoadLanguageSets(XmlNode selected)
        {
            mLanguageSets.Items.Clear();
            foreach (XmlNode langSet in LanguageSets())
            {
                string terms = langSet.GetTbxTermList();
                string label = string.Format("{0}: {1}", XmlLanguageManager.Shared.GetFullName(langSet.GetAttributeString("xml:lang", string.Empty)), terms.Length > 0 ? terms : "(no term)");
                int index = mLanguageSets.Items.Add(new DialogItem(langSet, label));
                if (langSet == selected)
                {
                    mLanguageSets.SelectedIndex = index;
                }
            }
            OnUpdateUI(mLanguageSets);
        }
    }
}
