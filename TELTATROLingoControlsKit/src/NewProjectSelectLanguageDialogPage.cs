/*
 * Offers the source and target languages of a new project as two drop-down lists filled from
 * XmlLanguageManager. When the page becomes visible, it proposes a source language in this order:
 * the language declared in the first of the '|'-separated source files, then the source language
 * stored in the registry. For the target it proposes the stored target language. Going forward
 * requires two different languages. Accepting stores both in the registry, so the next new project
 * proposes them again.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using TELTATRO.AppKit;
using TELTATRO.CoreKit;
using TELTATRO.XmlKit;

namespace TELTATRO.LingoControlsKit
{
    /// <summary>
    /// Wizard page "SelectLanguage": the source and target languages of a new project. It proposes
    /// the language the first source file declares, else the languages chosen last time.
    /// </summary>
    public class NewProjectSelectLanguageDialogPage : Dialog
    {
        /// <summary>
        /// These registry paths are read when OnDialogVisible makes its proposal and written when
        /// OnAcceptInput stores the user's choice.
        /// </summary>
        const string SourceLanguageKey = "DefaultLanguages/SourceLanguage";
        const string TargetLanguageKey = "DefaultLanguages/TargetLanguage";

        protected ComboBox sync_attribute_SourceLanguage;
        protected ComboBox sync_attribute_TargetLanguage;

        public NewProjectSelectLanguageDialogPage()
        {
            // The two lists sit 52 pixels apart; each label sits at the given top and its list 18
            // pixels below it.
            sync_attribute_SourceLanguage = AddLanguageBox("sync_attribute_SourceLanguage", "&Source language:", 12);
            sync_attribute_TargetLanguage = AddLanguageBox("sync_attribute_TargetLanguage", "&Target language:", 64);
            ClientSize = new Size(466, 305);
            Name = "NewProjectSelectLanguageDialogPage";
            Text = "Languages";
        }

        ComboBox AddLanguageBox(string name, string label, int top)
        {
            // DropDownList allows only a listed language to be picked; nothing can be typed in.
            ComboBox box = new ComboBox { Name = name, DropDownStyle = ComboBoxStyle.DropDownList, Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right };
            box.SetBounds(12, top + 18, 442, 21);
            Controls.Add(new Label { Text = label, AutoSize = true, Location = new Point(12, top) });
            Controls.Add(box);
            return box;
        }

        /// <summary>
        /// The target language to propose: the one chosen last time.
        /// </summary>
        protected virtual string DefaultTargetLanguage
        {
            // The result is null when nothing has been stored yet.
            get { return Registry.Shared.GetString(TargetLanguageKey, null); }
            set { Registry.Shared.Set(TargetLanguageKey, value); }
        }

        /// <summary>
        /// True for a language the lists leave out: "none", as a project's text is in some language.
        /// </summary>
        protected virtual bool ShouldSkipLanguage(XmlLanguage lang)
        {
            return lang.Code == "none";
        }

        /// <summary>
        /// The language an XML or XHTML file declares (the first xml:lang or lang attribute naming a
        /// known language); defaultCode for other files. Runs on any thread.
        /// </summary>
        protected string DetermineLanguage(IUrl file, string defaultCode)
        {
            // When there is no file, or the first file is missing, the method returns defaultCode
            // at once without opening anything.
            if (file == null || !file.DoesFileExist())
                return defaultCode;
            // The DTD is ignored and no resolver is set, so reading never fetches a DTD or an
            // external entity.
            XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
            try
            {
                using (XmlReader reader = XmlReader.Create(file.ToFileSystemPath(), settings))
                {
                    while (reader.Read())
                    {
                        // Only element nodes are checked, and xml:lang wins over lang on the same
                        // element. An element whose code XmlLanguageManager doesn't know lets the
                        // scan go on to later elements; for example, <html lang="fr"> returns "fr"
                        // when "fr" is known.
                        string code = reader.NodeType != XmlNodeType.Element ? null : reader.GetAttribute("xml:lang") ?? reader.GetAttribute("lang");
                        if (XmlLanguageManager.Shared[code] != null)
                            return code;
                    }
                }
            }
            catch (XmlException)
            {
            }
            // A file that isn't well-formed XML ends in the empty catch and also gets defaultCode.
            // Other exceptions, such as I/O errors, pass on to the caller.
            return defaultCode;
        }

        protected override void OnDialogInit(EventArgs e)
        {
            // One item array, built once, serves both lists. It leaves out "none" and any other
            // language ShouldSkipLanguage rejects, and each item pairs a language code with its
            // language name.
            DialogItem[] languages = XmlLanguageManager.Shared.Where(l => !ShouldSkipLanguage(l)).Select(l => new DialogItem(l.Code, l.Language)).ToArray();
            AddList(sync_attribute_SourceLanguage, languages, true);
            AddList(sync_attribute_TargetLanguage, languages, true);
            base.OnDialogInit(e);
        }

        protected override void OnDialogActivated(EventArgs e)
        {
            base.OnDialogActivated(e);
            WizardDialog.WizardSubheading = "Select the language of the files and the language to translate them into...";
            // After this page the wizard goes on to the "Folder" page.
            WizardDialog.SetNextPage("Folder");
        }

        protected override void OnDialogVisible(EventArgs e)
        {
            base.OnDialogVisible(e);
            // The root dialog's property bag holds the source files as one '|'-separated string,
            // and only the first file is inspected; for example, "a.xml|b.xml" reads only a.xml.
            string files = RootDialog.PropertyBag.GetString("attribute_SourceFiles");
            IUrl first = string.IsNullOrEmpty(files) ? null : new Url(files.Split('|')[0]);
            SetControl(sync_attribute_SourceLanguage, DetermineLanguage(first, Registry.Shared.GetString(SourceLanguageKey, null)));
            SetControl(sync_attribute_TargetLanguage, DefaultTargetLanguage);
        }

        protected override void OnValidateInput(System.ComponentModel.CancelEventArgs e)
        {
            // Going back skips the checks, so the user can leave the page even while the choices
            // are incomplete.
            if (WizardDialog.IsGoingBack)
            {
                base.OnValidateInput(e);
                return;
            }
            object source = GetControl(sync_attribute_SourceLanguage);
            object target = GetControl(sync_attribute_TargetLanguage);
            // Each failing check shows a warning and then falls through to the cancel below, which
            // keeps the wizard on this page. Only valid input reaches base.OnValidateInput.
            if (source == null || target == null)
                UA.ReportWarning("Select a source and a target language.");
            else if (source.Equals(target))
                UA.ReportWarning("The target language must differ from the source language.");
            else
            {
                base.OnValidateInput(e);
                return;
            }
            e.Cancel = true;
        }

        protected override void OnAcceptInput(EventArgs e)
        {
            base.OnAcceptInput(e);
            // OnDialogVisible proposes these stored values on the next new project. The source is
            // stored as the object GetControl returns; the target goes through
            // DefaultTargetLanguage as a string.
            Registry.Shared.Set(SourceLanguageKey, GetControl(sync_attribute_SourceLanguage));
            DefaultTargetLanguage = (string)GetControl(sync_attribute_TargetLanguage);
        }
    }
}
