using System.Collections;
using System.ComponentModel;
using TELTATRO.CoreKit;
using TELTATRO.CustomInstallerKit;

namespace TELTATRO.InstallHelpViewerKit {
    /// <summary>
    /// RunInstaller(true) lets installer tooling find and run this class when the assembly is
    /// installed.
    /// </summary>
    [RunInstaller(true)]
    public class HelpViewerCustomInstaller : CustomInstaller {
        public override string ProductRegistryRoot { get { return "HelpViewer"; } }
        /// <summary>
        /// Name of a registry key which will be used for this installer's registry values
        /// </summary>
        public override string RegistryRoot { get { return "HelpViewerInstaller"; } }
        /// <summary>
        /// Displayed in the installer window title.
        /// </summary>
        public override string Title { get { return "HelpViewer Installer"; } }
        /// <summary>
        /// Name of the application's executable.
        /// </summary>
        public override string ApplicationExecutable { get { return "HelpViewer.exe"; } }

        public HelpViewerCustomInstaller()
            : base() {
            // Verbose is turned off for every instance.
            Verbose = false;
        }

        /// <summary>
        /// Extension registration happens at commit, so a failed or rolled-back install leaves no
        /// file association behind.
        /// </summary>
        protected override void DoCommit(IDictionary savedState) {
            RunInstallScript();
        }

        protected override void DoInstall(IDictionary savedState) {
        }

        protected override void DoRollback(IDictionary savedState) {
        }

        /// <summary>
        /// Uninstall runs an empty script, so the file extension registered at commit stays
        /// registered after removal.
        /// </summary>
        protected override void DoUninstall(IDictionary savedState) {
            RunUninstallScript();
        }

        /// <summary>
        /// Register the help viewer's file extensions.
        /// </summary>
        protected void RunInstallScript() {
            LogLine("Registering file extensions...");
            HelpViewerFileExtensions.Install();
        }

        protected void RunUninstallScript() {
        }
    }
}
