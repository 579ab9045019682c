/*
 * Checks that the help viewer's custom installer writes its file association under the current
 * user's registry classes on Commit, not on Install.
 */
using System.Collections;
using System.Configuration.Install;
using TELTATRO.InstallHelpViewerKit;
using Xunit;
using Win32 = Microsoft.Win32;

namespace Lingo.Tests
{
    public class HelpViewerInstallerTests
    {
        /// <summary>
        /// Returns the default value of a key under the current user's Software\Classes, or null
        /// when the key is missing.
        /// </summary>
        static string ClassValue(string key)
        {
            using (Win32.RegistryKey rk = Win32.Registry.CurrentUser.OpenSubKey(@"Software\Classes\" + key))
                return rk == null ? null : (string)rk.GetValue("");
        }

        [Fact]
        public void CommitRegistersTheHelpFileAssociation()
        {
            // Deletes any key that an earlier run left behind, without throwing when there is
            // none, so that the null check after Install means something.
            Win32.Registry.CurrentUser.DeleteSubKeyTree(@"Software\Classes\.mchelp", false);
            var installer = new HelpViewerCustomInstaller { Context = new InstallContext() };
            var state = new Hashtable();

            installer.Install(state);
            Assert.Null(ClassValue(".mchelp"));

            installer.Commit(state);
            Assert.Equal("TELTATRO.DotNetHelpSystem", ClassValue(".mchelp"));
            Assert.Equal("DotNetHelp", ClassValue("TELTATRO.DotNetHelpSystem"));
        }
    }
}
