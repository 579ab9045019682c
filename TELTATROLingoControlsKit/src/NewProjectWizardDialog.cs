using TELTATRO.AppKit;
using TELTATRO.CoreKit;

namespace TELTATRO.LingoControlsKit
{
    /// <summary>
    /// The New Project wizard: the files or project to translate and whether to apply the
    /// translation memory (page "Start"), the languages ("SelectLanguage"), then the project's
    /// name and folder ("Folder"). After OK its properties give the choices.
    /// </summary>
    public class NewProjectWizardDialog : WizardDialog
    {
        public NewProjectWizardDialog()
        {
            Text = "New Project Wizard";
            WizardHeading = "Create a new Lingo project";
            HelpSystemCSHID = "Start_New_Project_Wizard";
            AddPage(new NewProjectStartDialogPage(), "Start");
            AddPage(new NewProjectSelectLanguageDialogPage(), "SelectLanguage");
            AddPage(new NewProjectFolderDialogPage(), "Folder");
        }

        public string SourceLanguage
        {
            get { return PropertyBag.GetString("attribute_SourceLanguage"); }
        }

        public string TargetLanguage
        {
            get { return PropertyBag.GetString("attribute_TargetLanguage"); }
        }

        /// <summary>
        /// The files, or the one project, to translate.
        /// </summary>
        public UrlList SourceFiles
        {
            get
            {
                string files = PropertyBag.GetString("attribute_SourceFiles");
                return new UrlList(string.IsNullOrEmpty(files) ? new string[0] : files.Split('|'));
            }
        }

        /// <summary>
        /// The folder that gets the project's folder.
        /// </summary>
        public string Folder
        {
            get { return PropertyBag.GetString("attribute_Folder"); }
        }

        /// <summary>
        /// The project's name.
        /// </summary>
        public new string Name
        {
            get { return PropertyBag.GetString("attribute_Name"); }
        }

        /// <summary>
        /// The WordML copy of a Word source (attribute_OfficeMLFile); null when there is none.
        /// </summary>
        public string OfficeMLFile
        {
            get { return PropertyBag.GetString("attribute_OfficeMLFile"); }
        }

        public bool UseTranslationMemory
        {
            get { return true.Equals(PropertyBag["attribute_UseTranslationMemory"]); }
        }

        /// <summary>
        /// Whether a Flare source's variables are replaced by their values (attribute_ReplaceVariables).
        /// </summary>
        public bool ReplaceVariables
        {
            get { return true.Equals(PropertyBag["attribute_ReplaceVariables"]); }
        }

        /// <summary>
        /// The Flare target whose variable values are used (attribute_FlareTargetFile); null for none.
        /// </summary>
        public IUrl FlareTargetFile
        {
            get
            {
                string target = PropertyBag.GetString("attribute_FlareTargetFile");
                return target == null ? null : new Url(target);
            }
        }
    }
}
