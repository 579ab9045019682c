using System.Linq;

namespace TELTATRO.AppKit
{
    /// <summary>
    /// An editor made of property pages (PropertiesDialog), loaded anew at each open. Commands
    /// start at the editor hosted on the selected page, if there is one.
    /// </summary>
    public abstract class PropertiesEditor : Editor
    {
        protected PropertiesEditor()
        {
            PropertiesDialog = new PropertiesDialog();
            PropertiesDialog.Caller = this;
            PropertiesDialog.Embed(this);
            PropertiesDialog.BringToFront();
        }

        public PropertiesDialog PropertiesDialog { get; private set; }

        /// <summary>
        /// The name of the page shown after opening.
        /// </summary>
        public string StartupPage { get; set; }

        /// <summary>
        /// Adds the pages to PropertiesDialog.
        /// </summary>
        protected abstract void LoadPropertyPages();

        /// <summary>
        /// Replaces the pages (closing the editors the old ones held) and shows StartupPage.
        /// </summary>
        protected override void OnOpened()
        {
            foreach (Editor editor in ContainedEditors.ToList())
                editor.Close();
            PropertiesDialog.ClearPages();
            LoadPropertyPages();
            PropertiesDialog.ShowPage(StartupPage);
            base.OnOpened();
        }

        public override IResponder GetFirstResponder()
        {
            Dialog page = PropertiesDialog.SelectedPage;
            Editor hosted = page == null ? null : ContainedEditors.FirstOrDefault(e => page.Contains(e));
            return hosted == null ? this : hosted.GetFirstResponder();
        }
    }
}
