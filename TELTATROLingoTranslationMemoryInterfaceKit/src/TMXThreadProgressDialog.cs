using System;
using TELTATRO.AppKit;

namespace TELTATRO.LingoTranslationMemoryInterfaceKit {
    /// <summary>
    /// The progress dialog of a TMX import or export: set Controller to a TMXImportController or
    /// TMXExportController, then Run. Its title names the job; a failure is reported to the user.
    /// </summary>
    public class TMXThreadProgressDialog : ThreadProgressDialog {
        protected override void OnDialogInit(EventArgs e) {
            if (Controller is TMXImportController)
                Text = "Importing TMX File";
            else if (Controller is TMXExportController)
                Text = "Exporting TMX File";
            base.OnDialogInit(e);
        }
    }
}
