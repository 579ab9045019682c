using System.IO;
using TELTATRO.AppKit;
using TELTATRO.CoreKit;
using TELTATRO.LingoControlsKit;

namespace TELTATRO.AlignControlsKit
{
    /// <summary>
    /// The New Align Project wizard: the source and translated files or folders ("Start"), the
    /// languages ("SelectLanguage"), then the project's name and folder ("Folder"). After OK its
    /// properties give the choices.
    /// </summary>
    public class NewAlignProjectWizardDialog : WizardDialog
    {
        public NewAlignProjectWizardDialog()
        {
            Text = "New Align Project Wizard";
            WizardHeading = "Create a new align project";
            AddPage(new NewAlignProjectStartDialogPage(), "Start");
            AddPage(new NewAlignProjectSelectLanguageDialogPage(), "SelectLanguage");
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
        /// The source document or folder.
        /// </summary>
        public IUrl Source
        {
            get { return new Url(PropertyBag.GetString("attribute_SourceFiles")); }
        }

        /// <summary>
        /// The translated document or folder.
        /// </summary>
        public IUrl Target
        {
            get { return new Url(PropertyBag.GetString("attribute_TargetProject")); }
        }

        /// <summary>
        /// The new project's file: Folder\Name\Name.alp.
        /// </summary>
        public IUrl ProjectUrl
        {
            get
            {
                string name = PropertyBag.GetString("attribute_Name");
                return new Url(Path.Combine(PropertyBag.GetString("attribute_Folder"), name, name + "." + TELTATRO.AlignProjectKit.AlignProject.ExtensionList));
            }
        }
    }
}
