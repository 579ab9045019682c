using System.Drawing;
using System.Windows.Forms;

namespace TELTATRO.AppKit
{
    /// <summary>
    /// The "General" page of the options: whether the status bar shows (the editor's setting
    /// UI/ShowStatusBar).
    /// </summary>
    public class GeneralOptionsDialogPage : Dialog
    {
        readonly CheckBox sync_registry_UI_ShowStatusBar = new CheckBox();

        public GeneralOptionsDialogPage()
        {
            sync_registry_UI_ShowStatusBar.Name = "sync_registry_UI_ShowStatusBar";
            sync_registry_UI_ShowStatusBar.Text = "Show the status bar";
            sync_registry_UI_ShowStatusBar.AutoSize = true;
            sync_registry_UI_ShowStatusBar.Location = new Point(12, 12);
            Controls.Add(sync_registry_UI_ShowStatusBar);
            Text = "General";
        }

        public override object GetDefaultValue(Control c)
        {
            return c == sync_registry_UI_ShowStatusBar ? (object)true : base.GetDefaultValue(c);
        }
    }
}
