namespace TELTATRO.LingoDatabaseEditorKit
{
    public partial class SyncProgressDialog
    {
        /// <summary>
        /// Synchronizes DatabaseWrapper with the termbase file named by RemoteDatabase (TermbaseSync).
        /// </summary>
        private void RunTermbaseSync()
        {
            TermbaseSync.Run(this, DatabaseWrapper, RemoteDatabase, LeftLanguage, RightLanguage);
        }
    }
}
