/*
 * A single-page startup wizard that fills a property bag with project defaults from the registry
 * when the dialog initializes, and writes those values back when it closes. OnDialogInit must run
 * before the page reads the bag, because it builds the bag there. OnClosed also saves the
 * show-on-launch checkbox, which OnDialogInit reads back to set the checkbox on the next launch.
 */
using System;
using System.Text;
using TELTATRO.AppKit;
using TELTATRO.CoreKit;

namespace TELTATRO.LingoMdiEditorKit
{
    public class GettingStartedWizardDialog : WizardDialog
    {
        public string ShowOnceRegistryKey
        {
            get { return _ShowOnceRegistryKey; }
            set { _ShowOnceRegistryKey = value; }
        }
        private string _ShowOnceRegistryKey = "UI/ShowOnce/StartUp/DisplayWizard";

        public GettingStartedWizardDialog(UrlList urls)
        {
            this.HelpSystemCSHID = "Getting_Started_Wizard";
            this.ShowCheckBox.Visible = true;
            this.ShowCheckBox.Text = "Show this dialog on launch";

            base.AddPage(new GettingStartedDialogPage(urls), "Start");
            base.FinishAction = null;
            this.Text = "Getting Started Wizard";
            this.MinimumSize = new System.Drawing.Size(594, 405);

            // The dialog has only one page, so Back, Next and Finish are all hidden.
            base.BackButton.Visible = false;
            base.NextButton.Visible = false;
            base.FinishButton.Visible = false;
        }

        protected override void OnClosed(EventArgs e)
        {
            // The bool is stored as its string form, which GetBool in OnDialogInit reads back with
            // true as the default.
            Registry.SharedTorbeTra.SetAttribute(ShowOnceRegistryKey, this.ShowCheckBox.Checked.ToString());

            string key = null;
            string value = null;
            foreach (PropertyPath propertypath in this.PropertyBag)
            {
                // Each value is saved under the path segment at index 1, not under the full
                // property path.
                key = propertypath.TryGetAt(1);
                value = this.PropertyBag.GetString(propertypath);
                base.Registry.Set(key, value);
            }
            base.OnClosed(e);
        }

        /// <summary>
        /// Initializes the property bag with the default values for the UI
        /// </summary>
        /// <param name="e">never null</param>
        protected override void OnDialogInit(EventArgs e)
        {
            // now figure out what folder options to show
            Url defaultProjectFolderUrl = Url.UserDocumentsPath.ToUrl();
            defaultProjectFolderUrl.AppendFolder("My Projects");
            defaultProjectFolderUrl.AppendFolder("Samples");

            // A missing or empty folder falls back to the user's Documents path plus My
            // Projects\Samples.
            string rootFolderPath = base.Registry.GetString("Folder", null);
            if (string.IsNullOrEmpty(rootFolderPath))
            {
                rootFolderPath = defaultProjectFolderUrl.ToFileSystemPath();
            }

            string name = base.Registry.GetString("Name", null);
            if (string.IsNullOrEmpty(name))
            {
                name = "SampleProject";
            }

            Url tempProjectUrl = new Url(rootFolderPath);
            IUrl uniqueProjectUrl = tempProjectUrl.AddFolder(name);
            // The project folder may already exist, so the name shown can differ from the saved
            // name or from "SampleProject".
            uniqueProjectUrl = CoreKit.FileSystem.Shared.GenerateUniqueUrl(uniqueProjectUrl);
            string uniqueName = uniqueProjectUrl.Name;

            string action = base.Registry.GetString("Action", null);
            // Only null gets the default here, so an empty saved action stays empty, unlike the
            // folder and name checks.
            if (action == null)
            {
                action = "Create";
            }

            this.PropertyBag = new PropertyBag(DialogPropertyPath.Delimiter);
            this.PropertyBag["attribute_Folder"] = rootFolderPath;
            this.PropertyBag["attribute_Action"] = action;
            this.PropertyBag["attribute_Name"] = uniqueName;

            // The accept bag is the same instance, not a copy, so edits on the page reach
            // OnClosed.
            base.AcceptPropertyBag = this.PropertyBag;

            this.ShowCheckBox.Checked = Registry.SharedTorbeTra.GetBool(ShowOnceRegistryKey, true);
            base.OnDialogInit(e);
        }

        #region InitializeComponent
#pragma warning disable 1591

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // GettingStartedWizardDialog
            // 
            this.ClientSize = new System.Drawing.Size(586, 303);
            this.MinimumSize = new System.Drawing.Size(594, 341);
            this.Name = "GettingStartedWizardDialog";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

#pragma warning restore 1591 
        #endregion
    }
}
