using System;
using System.IO;
using System.Reflection;

namespace TELTATRO.CoreKit
{
    /// <summary>
    /// Program-wide names and values.
    /// </summary>
    public static class GlobalVariables
    {
        /// <summary>Protected registry key of the current TM connection URL ("none" when none).</summary>
        public const string TranslationMemoryConnectionKey = "TM/Connection";

        /// <summary>Protected registry key of the list of TM connection URLs used so far.</summary>
        public const string TranslationMemoryProvidersKey = "TM/Providers";

        /// <summary>Program version as it ends TM database names ("LingoServer_V7").</summary>
        public const string ProgramVersion = "V7";

        /// <summary>Schema version written to a new TM database's Admin table.</summary>
        public const int TranslationMemoryVersion = 1;

        /// <summary>
        /// The program runs as a trial (set by the licence check): exported content is scrambled
        /// (XliffFile.Restore alters its letters at random).
        /// </summary>
        public static bool InTrial { get; set; }

        /// <summary>The program's title as the application gives it at start-up.</summary>
        public static string ProgramTitle { get; set; }

        /// <summary>The application's release status, taken from it at start-up.</summary>
        public static ReleaseStatus ReleaseStatus { get; set; }

        /// <summary>The day this version was released; updates released later are offered.</summary>
        public static DateTime ApplicationReleaseDate { get; set; }

        /// <summary>Hides the debugging aids whatever the release status.</summary>
        public static bool DisableDebugUI { get; set; }

        /// <summary>Whether DITA projects may be edited.</summary>
        public static bool IsDitaEditingSupported { get; set; }

        static bool? smSqlServerCompactAvailable;

        /// <summary>
        /// Whether the SQL Server Compact provider (assembly System.Data.SqlServerCe, beside the
        /// program) can be loaded; termbases need it.
        /// </summary>
        public static bool CheckSqlServerCompactAvailable()
        {
            if (smSqlServerCompactAvailable == null)
            {
                try
                {
                    Assembly provider = Assembly.Load("System.Data.SqlServerCe");
                    smSqlServerCompactAvailable = provider.GetType("System.Data.SqlServerCe.SqlCeConnection") != null;
                }
                catch (FileNotFoundException)
                {
                    smSqlServerCompactAvailable = false;
                }
                catch (FileLoadException)
                {
                    smSqlServerCompactAvailable = false;
                }
                catch (BadImageFormatException)
                {
                    smSqlServerCompactAvailable = false;
                }
            }
            return smSqlServerCompactAvailable.Value;
        }
    }
}
