/*
 * Lets the user check files on one wizard page and pick a folder on another, then writes a review
 * .docx for each checked file that has an XLIFF. Each Page pushes its own subheading and next-page
 * name to the wizard whenever it becomes active, so going back and forth keeps the navigation in
 * step. OnDialogInit fills the controls from ProjectFiles and the project registry, and
 * OnValidateInput requires a checked file and a folder. OnAcceptInput stores the folder and writes
 * the documents. WriteReview builds the package by hand with ZipArchive and XmlWriter, and Row and
 * Paragraph each close exactly the elements they open, so the nesting stays balanced.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using TELTATRO.AppKit;
using TELTATRO.CoreKit;
using TELTATRO.XliffKit;

namespace TELTATRO.LingoProjectKit
{
    /// <summary>
    /// Saves project files for review: the files to review, checked among ProjectFiles (page
    /// "Files"), then the folder for the review documents (page "Folder", remembered per
    /// project). Finish writes, for each chosen file with an XLIFF, a Word document
    /// (file name + ".docx") holding a table of its segments: source and translation side by side.
    /// </summary>
    public class SaveFilesForReviewWizardDialog : WizardDialog
    {
        /// <summary>
        /// The folder last chosen is stored under this key in the project registry: read in
        /// OnDialogInit and written in OnAcceptInput.
        /// </summary>
        const string FolderKey = "ReviewFolder";
        /// <summary>
        /// Every element of the document part, and the val and sz border attributes, belong to this
        /// namespace. Its "w" prefix is declared once, on the root element.
        /// </summary>
        const string WordNamespace = "http://schemas.openxmlformats.org/wordprocessingml/2006/main";

        readonly LingoProject mProject;
        /// <summary>
        /// CheckOnClick toggles a check with a single click. With IntegralHeight off, the anchored
        /// list can take any height, not just whole rows.
        /// </summary>
        readonly CheckedListBox mFiles = new CheckedListBox { Name = "mFiles", CheckOnClick = true, IntegralHeight = false };
        readonly TextBox mFolder = new TextBox { Name = "mFolder" };

        /// <summary>
        /// A page that sets the wizard's subheading and next page each time it is activated.
        /// </summary>
        class Page : Dialog
        {
            internal string Subheading;
            internal string NextPage;

            protected override void OnDialogActivated(EventArgs e)
            {
                base.OnDialogActivated(e);
                WizardDialog.WizardSubheading = Subheading;
                WizardDialog.SetNextPage(NextPage);
            }
        }

        public SaveFilesForReviewWizardDialog(LingoProject project)
        {
            mProject = project;
            Text = "Save for Review";
            WizardHeading = "Save files of the project for review in Word";
            // "Folder" matches the name the folder page is added under below.
            Page files = new Page { Name = "FilesPage", Subheading = "Check the files to review...", NextPage = "Folder" };
            mFiles.SetBounds(12, 12, 442, 280);
            mFiles.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            files.Controls.Add(mFiles);
            // No NextPage is set here, so this page passes null to SetNextPage when it is
            // activated.
            Page folder = new Page { Name = "FolderPage", Subheading = "Choose the folder for the review documents..." };
            folder.Controls.Add(new Label { Text = "Save the review documents in this &folder:", AutoSize = true, Location = new Point(12, 12) });
            mFolder.SetBounds(12, 30, 442, 20);
            mFolder.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            folder.Controls.Add(mFolder);
            AddPage(files, "Files");
            AddPage(folder, "Folder");
        }

        /// <summary>The files offered for review, all checked at first.</summary>
        public UrlList ProjectFiles { get; set; }

        protected override void OnDialogInit(EventArgs e)
        {
            // The second argument checks every file at the start. Each DialogItem keeps the Url as
            // its value and the display name for the list.
            foreach (Url file in ProjectFiles)
                mFiles.Items.Add(new DialogItem(file, mProject.GetDisplayName(file)), true);
            // When the registry has no value yet, the default is a "Review" folder under the
            // project's base URL.
            mFolder.Text = mProject.GetProjectRegistry().GetString(FolderKey, mProject.BaseUrl.AddFolder("Review").ToFileSystemPath());
            base.OnDialogInit(e);
        }

        protected override void OnValidateInput(CancelEventArgs e)
        {
            // Each failed check cancels the step and returns at once, so base validation runs only
            // after both checks pass.
            if (mFiles.CheckedItems.Count == 0)
            {
                UA.ReportException("Check at least one file to review.");
                e.Cancel = true;
                return;
            }
            if (!ValidateNonEmpty(mFolder, "The review folder"))
            {
                e.Cancel = true;
                return;
            }
            base.OnValidateInput(e);
        }

        protected override void OnAcceptInput(EventArgs e)
        {
            base.OnAcceptInput(e);
            // The folder is stored before any file is written, so it is remembered even if a write
            // fails partway through.
            mProject.GetProjectRegistry().Set(FolderKey, mFolder.Text);
            // CreateDirectory also creates any missing parent folders and does nothing if the
            // folder already exists.
            Directory.CreateDirectory(mFolder.Text);
            foreach (DialogItem item in mFiles.CheckedItems)
            {
                // Files for which GetXliff returns null are passed over without a message. The
                // output name is the URL's Name plus ".docx", so "intro.htm" gives
                // "intro.htm.docx".
                XliffFile xliff = XliffFile.GetXliff((IUrl)item.Value, mProject.SourceLanguage, mProject.Language);
                if (xliff != null)
                    WriteReview(xliff, item.ToString(), Path.Combine(mFolder.Text, ((IUrl)item.Value).Name + ".docx"));
            }
        }

        /// <summary>A Word document: the file's name, then a table of its segments.</summary>
        void WriteReview(XliffFile xliff, string title, string path)
        {
            // FileMode.Create overwrites an existing document of the same name. Disposing the
            // archive writes the zip directory and closes the file stream.
            using (ZipArchive docx = new ZipArchive(new FileStream(path, FileMode.Create), ZipArchiveMode.Create))
            {
                // The content-types part gives defaults for .rels and .xml and marks
                // word/document.xml as the main document part.
                WritePart(docx, "[Content_Types].xml", "<Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\">" +
                    "<Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/>" +
                    "<Default Extension=\"xml\" ContentType=\"application/xml\"/>" +
                    "<Override PartName=\"/word/document.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.wordprocessingml.document.main+xml\"/></Types>");
                // The package relationship names word/document.xml as the officeDocument that the
                // package opens with.
                WritePart(docx, "_rels/.rels", "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\">" +
                    "<Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument\" Target=\"word/document.xml\"/></Relationships>");
                // UTF8Encoding(false) writes no byte order mark, and the writer emits its own XML
                // declaration.
                using (XmlWriter w = XmlWriter.Create(docx.CreateEntry("word/document.xml").Open(), new XmlWriterSettings { Encoding = new UTF8Encoding(false) }))
                {
                    w.WriteStartElement("w", "document", WordNamespace);
                    w.WriteStartElement("body", WordNamespace);
                    // The title comes first, as a bold paragraph above the table.
                    Paragraph(w, title, true);
                    w.WriteStartElement("tbl", WordNamespace);
                    w.WriteStartElement("tblPr", WordNamespace);
                    w.WriteStartElement("tblBorders", WordNamespace);
                    // Border sizes are in eighths of a point, so sz 4 draws single lines half a
                    // point wide around and between all cells.
                    foreach (string side in new[] { "top", "left", "bottom", "right", "insideH", "insideV" })
                    {
                        w.WriteStartElement(side, WordNamespace);
                        w.WriteAttributeString("val", WordNamespace, "single");
                        w.WriteAttributeString("sz", WordNamespace, "4");
                        w.WriteEndElement();
                    }
                    // These close tblBorders and then tblPr; the rows follow inside tbl.
                    w.WriteEndElement();
                    w.WriteEndElement();
                    // The header row is bold and shows the language codes, for example "Source
                    // (en)".
                    Row(w, "Source (" + mProject.SourceLanguage + ")", "Translation (" + mProject.Language + ")", true);
                    foreach (TranslationUnit unit in xliff.TranslationUnits)
                    {
                        // Segments are paired by position, and the number of rows follows the
                        // source. A unit with 3 source and 2 target segments gives 3 rows, the
                        // last with an empty translation, while target segments beyond the source
                        // count are left out.
                        List<Segment> sources = unit.Source.AtSegmentElements().ToList();
                        List<Segment> targets = unit.Target.AtSegmentElements().ToList();
                        for (int i = 0; i < sources.Count; i++)
                            Row(w, sources[i].DisplayString.Trim(), i < targets.Count ? targets[i].DisplayString.Trim() : string.Empty, false);
                    }
                    // This closes tbl. An empty paragraph follows the table, then body and
                    // document are closed.
                    w.WriteEndElement();
                    Paragraph(w, string.Empty, false);
                    w.WriteEndElement();
                    w.WriteEndElement();
                }
            }
        }

        /// <summary>
        /// Writes a fixed XML string as a package part, prefixed with an XML declaration and
        /// encoded as UTF-8 without a byte order mark. Disposing the writer closes the entry
        /// stream.
        /// </summary>
        static void WritePart(ZipArchive docx, string name, string xml)
        {
            using (StreamWriter writer = new StreamWriter(docx.CreateEntry(name).Open(), new UTF8Encoding(false)))
                writer.Write("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>" + xml);
        }

        /// <summary>
        /// Writes one table row with two cells, each holding a single paragraph with the same bold
        /// setting.
        /// </summary>
        static void Row(XmlWriter w, string source, string translation, bool bold)
        {
            w.WriteStartElement("tr", WordNamespace);
            foreach (string text in new[] { source, translation })
            {
                w.WriteStartElement("tc", WordNamespace);
                Paragraph(w, text, bold);
                w.WriteEndElement();
            }
            w.WriteEndElement();
        }

        /// <summary>
        /// Writes a paragraph holding one run. When bold, an empty b element in the run properties
        /// turns bold on.
        /// </summary>
        static void Paragraph(XmlWriter w, string text, bool bold)
        {
            w.WriteStartElement("p", WordNamespace);
            w.WriteStartElement("r", WordNamespace);
            if (bold)
            {
                w.WriteStartElement("rPr", WordNamespace);
                w.WriteElementString("b", WordNamespace, string.Empty);
                w.WriteEndElement();
            }
            w.WriteStartElement("t", WordNamespace);
            // xml:space="preserve" keeps leading and trailing spaces in the text. The xml prefix
            // is predefined, so no namespace URI is passed.
            w.WriteAttributeString("xml", "space", null, "preserve");
            w.WriteString(text);
            w.WriteEndElement();
            w.WriteEndElement();
            w.WriteEndElement();
        }
    }
}
