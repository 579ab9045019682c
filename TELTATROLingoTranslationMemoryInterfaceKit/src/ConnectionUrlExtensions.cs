/*
 * Reads the SQL Server name, database name and login out of a translation memory URL. Parts strips
 * the scheme prefix and splits the rest into path segments, and both name getters build on it: the
 * last segment is the database and the earlier ones, joined by a backslash, are the server. The
 * login comes from the URL's arguments. Parts calls IsTranslationMemoryUrl first, so a URL with
 * any other scheme throws instead of being parsed.
 */
using System;
using TELTATRO.CoreKit;

namespace TELTATRO.LingoTranslationMemoryInterfaceKit
{
    /// <summary>
    /// The parts of a translation memory URL "lingo:HOST/INSTANCE/DB?user=..&amp;password=..":
    /// server "HOST\INSTANCE" ("HOST" in "lingo:HOST/DB"), database DB, login from the arguments.
    /// </summary>
    public static class ConnectionUrlExtensions
    {
        internal const string Scheme = "lingo";

        public static string GetServerName(this IUrl url)
        {
            string[] parts = Parts(url);
            // Parts always returns at least two segments, so at least one is joined here; for
            // example "lingo:HOST/INSTANCE/DB" gives HOST, INSTANCE, DB and the server
            // "HOST\INSTANCE".
            return string.Join(@"\", parts, 0, parts.Length - 1);
        }

        public static string GetDatabaseName(this IUrl url)
        {
            string[] parts = Parts(url);
            return parts[parts.Length - 1];
        }

        /// <summary>The SQL Server login; null for Windows authentication.</summary>
        public static string GetUsername(this IUrl url)
        {
            return url.GetArgument("user");
        }

        public static string GetPassword(this IUrl url)
        {
            return url.GetArgument("password");
        }

        /// <summary>True for "lingo:" URLs.</summary>
        internal static bool IsTranslationMemoryUrl(this IUrl url)
        {
            // The prefix is compared without regard to case, and a null url gives false instead of
            // throwing.
            return url != null && url.ToString().StartsWith(Scheme + ":", StringComparison.OrdinalIgnoreCase);
        }

        static string[] Parts(IUrl url)
        {
            if (!url.IsTranslationMemoryUrl())
                throw new ArgumentException(url + " is not a translation memory URL (lingo:HOST/INSTANCE/DB).");
            // Drops the scheme and its colon by length, so the remainder starts at the host.
            string path = url.ToUIString().Substring(Scheme.Length + 1);
            string[] parts = path.Split(new[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries);
            // A single segment can't name both a server and a database.
            if (parts.Length < 2)
                throw new ArgumentException(url.ToUIString() + " names no server and database (lingo:HOST/INSTANCE/DB).");
            return parts;
        }
    }
}
