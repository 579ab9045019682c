using TELTATRO.LingoDatabaseEditorKit;

namespace TELTATRO.LingoEditorKit
{
    public partial class SyncProgressDialog
    {
        /// <summary>
        /// Synchronizes DatabaseWrapper with the termbase file named by RemoteDatabase (TermbaseSync).
        /// </summary>
        private void Syncronize1()
        {
            TermbaseSync.Run(this, DatabaseWrapper, RemoteDatabase, LeftLanguage, RightLanguage);
        }
    }
}
