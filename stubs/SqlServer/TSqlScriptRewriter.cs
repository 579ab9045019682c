// A plain stand-in for SQL Server: turns the T-SQL of the kits' scripts and statements into SQLite's.
// It rewrites the forms TSqlRewriter (shared with the SQL Server Compact stand-in) leaves alone, then
// hands on to it for TOP, LEN, CONVERT and @@IDENTITY.
using System.Text.RegularExpressions;
using SqlRewriting;

namespace SqlServerStandIn
{
    /// <summary>
    /// Rewrites <c>INT IDENTITY(1,1) PRIMARY KEY</c> columns to <c>INTEGER PRIMARY KEY AUTOINCREMENT</c>,
    /// <c>NVARCHAR(MAX)</c> to the bare type name and <c>SCOPE_IDENTITY()</c> to <c>last_insert_rowid()</c>. Quoted text and [names]
    /// are left alone. NVARCHAR(n), DATETIME, BIT and the like are SQLite type names already.
    /// </summary>
    internal static class TSqlScriptRewriter
    {
        static readonly Regex smForms = new Regex(
            @"(?<quoted>'(?:[^']|'')*'|\[(?:[^\]]|\]\])*\]|""(?:[^""]|"""")*"")" +
            @"|\bINT\s+IDENTITY\s*\(\s*1\s*,\s*1\s*\)\s+PRIMARY\s+KEY\b" +
            @"|\b(?<type>NVARCHAR)\s*\(\s*MAX\s*\)" +
            @"|\b(?<scope>SCOPE_IDENTITY)\s*\(\s*\)",
            RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

        /// <summary>
        /// The SQLite form of a T-SQL statement or batch.
        /// </summary>
        public static string ToSqlite(string sql)
        {
            if (string.IsNullOrEmpty(sql))
                return sql;
            return TSqlRewriter.ToSqlite(smForms.Replace(sql, Rewrite));
        }

        static string Rewrite(Match match)
        {
            if (match.Groups["quoted"].Success)
                return match.Value;
            if (match.Groups["type"].Success)
                return match.Groups["type"].Value;
            if (match.Groups["scope"].Success)
                return "last_insert_rowid()";
            // An identity column: SQLite numbers an INTEGER PRIMARY KEY AUTOINCREMENT column the same way.
            return "INTEGER PRIMARY KEY AUTOINCREMENT";
        }
    }
}
