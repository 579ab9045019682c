using TELTATRO.CoreKit;
using TELTATRO.CustomInstallerKit;

namespace TELTATRO.InstallHelpViewerKit {
    /// <summary>
    /// Establish the help viewer's file extensions.
    /// </summary>
    public abstract class HelpViewerFileExtensions {
		/// <summary>
		/// Registers the "mchelp" extension so help documents open with the help viewer.
		/// </summary>
		public static void Install() {
            Registry.RegisterFileExtension("mchelp", "TELTATRO.DotNetHelpSystem", "DotNetHelp");
        }
    }
}
