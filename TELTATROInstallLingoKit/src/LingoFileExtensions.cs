using System.Reflection;
using TELTATRO.CoreKit;
using Win32 = Microsoft.Win32;

namespace TELTATRO.InstallLingoKit
{
    /// <summary>
    /// The program's file types: projects, project packages and termbases open in it.
    /// </summary>
    public static class LingoFileExtensions
    {
        /// <summary>
        /// Associates the program's file types with it for the current user, each opened by the
        /// running program with the file as its argument.
        /// </summary>
        public static void Install()
        {
            Register("liprj", "TELTATRO.Lingo.Project", "Lingo Project");
            Register("liprjzip", "TELTATRO.Lingo.ProjectPackage", "Lingo Project Package");
            Register("litdb", "TELTATRO.Lingo.Termbase", "Lingo Termbase");
        }

        static void Register(string extension, string progId, string description)
        {
            Registry.RegisterFileExtension(extension, progId, description);
            Assembly program = Assembly.GetEntryAssembly();
            if (program == null)
            {
                return;
            }
            using (Win32.RegistryKey command = Win32.Registry.CurrentUser.CreateSubKey(@"Software\Classes\" + progId + @"\shell\open\command"))
            {
                command.SetValue(string.Empty, "\"" + program.Location + "\" \"%1\"");
            }
        }
    }
}
