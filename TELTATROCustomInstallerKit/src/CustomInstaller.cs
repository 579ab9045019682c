using System.Collections;
using System.Configuration.Install;
using System.Windows.Forms;

namespace TELTATRO.CustomInstallerKit
{
    /// <summary>
    /// Base of the program's installer classes: the install steps call the Do* hooks, which
    /// a product's installer fills in.
    /// </summary>
    public abstract class CustomInstaller : Installer
    {
        /// <summary>
        /// The registry root of the product being installed.
        /// </summary>
        public abstract string ProductRegistryRoot { get; }

        /// <summary>
        /// The registry root of this installer's own values.
        /// </summary>
        public abstract string RegistryRoot { get; }

        /// <summary>
        /// The title of the installer's messages.
        /// </summary>
        public abstract string Title { get; }

        /// <summary>
        /// The file name of the product's executable.
        /// </summary>
        public abstract string ApplicationExecutable { get; }

        /// <summary>
        /// Shows each logged line in a message box as well.
        /// </summary>
        public bool Verbose { get; set; }

        public override void Install(IDictionary stateSaver)
        {
            base.Install(stateSaver);
            DoInstall(stateSaver);
        }

        public override void Commit(IDictionary savedState)
        {
            base.Commit(savedState);
            DoCommit(savedState);
        }

        public override void Rollback(IDictionary savedState)
        {
            base.Rollback(savedState);
            DoRollback(savedState);
        }

        public override void Uninstall(IDictionary savedState)
        {
            base.Uninstall(savedState);
            DoUninstall(savedState);
        }

        protected abstract void DoInstall(IDictionary savedState);

        protected abstract void DoCommit(IDictionary savedState);

        protected abstract void DoRollback(IDictionary savedState);

        protected abstract void DoUninstall(IDictionary savedState);

        /// <summary>
        /// Writes a line to the install log.
        /// </summary>
        protected void LogLine(string text)
        {
            if (Context != null)
                Context.LogMessage(text);
            if (Verbose)
                MessageBox.Show(text, Title);
        }
    }
}
