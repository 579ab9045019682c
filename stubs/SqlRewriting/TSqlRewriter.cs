// Part of the plain SQL stand-ins over SQLite (SQL Server Compact, SQL Server): turns the T-SQL
// that LINQ to SQL emits into SQLite's dialect. Shared as source by the stand-in projects.
using System;
using System.Collections.Generic;
using System.Text;

namespace SqlRewriting
{
    /// <summary>
    /// Rewrites T-SQL for SQLite: <c>SELECT [DISTINCT] TOP (n) ...</c> to <c>SELECT ... LIMIT n</c>,
    /// <c>LEN(</c> to <c>length(</c>, <c>CONVERT(type,x)</c> to <c>CAST(x AS type)</c> and
    /// <c>@@IDENTITY</c> to <c>last_insert_rowid()</c>. Quoted text and [names] are left alone;
    /// bracketed names and @name parameters are SQLite's too.
    /// </summary>
    internal static class TSqlRewriter
    {
        /// <summary>
        /// The SQLite form of a T-SQL statement.
        /// </summary>
        public static string ToSqlite(string sql)
        {
            if (string.IsNullOrEmpty(sql))
                return sql;
            return MoveTopToLimit(RewriteFunctions(sql));
        }

        private static string RewriteFunctions(string sql)
        {
            var result = new StringBuilder(sql.Length);
            int i = 0;
            while (i < sql.Length)
            {
                int end = SkipQuoted(sql, i);
                if (end > i)
                {
                    result.Append(sql, i, end - i);
                    i = end;
                }
                else if (IsWordAt(sql, i, "@@IDENTITY"))
                {
                    result.Append("last_insert_rowid()");
                    i += "@@IDENTITY".Length;
                }
                else if (IsWordAt(sql, i, "LEN") && NextNonSpace(sql, i + 3) == '(')
                {
                    // SQL Server's LEN does not count trailing spaces, but SQLite's length does,
                    // so LEN('ab  ') gives 4 here where SQL Server gives 2.
                    result.Append("length");
                    i += 3;
                }
                else if (IsWordAt(sql, i, "CONVERT") && NextNonSpace(sql, i + 7) == '(')
                {
                    int open = sql.IndexOf('(', i + 7);
                    int close = MatchingParen(sql, open);
                    List<string> args = close < 0 ? null : SplitTopLevel(sql.Substring(open + 1, close - open - 1));
                    // SQL Server also accepts CONVERT with a third, style argument, but here that
                    // form is copied through as CONVERT rather than turned into a CAST, since only
                    // the two-argument form is rewritten.
                    if (args == null || args.Count != 2)
                    {
                        result.Append("CONVERT");
                        i += 7;
                        continue;
                    }
                    // SQLite takes the target's affinity from the type name (Int -> INTEGER, NVarChar -> TEXT).
                    result.Append("CAST(").Append(RewriteFunctions(args[1]).Trim())
                        .Append(" AS ").Append(args[0].Trim()).Append(')');
                    // On text that is not a number, the result differs from SQL Server:
                    // CONVERT(int, 'abc') raises a conversion error there, while the CAST written
                    // here gives 0 in SQLite.
                    i = close + 1;
                }
                else
                {
                    result.Append(sql[i]);
                    i++;
                }
            }
            return result.ToString();
        }

        private static string MoveTopToLimit(string sql)
        {
            int i = 0;
            while (i < sql.Length)
            {
                int end = SkipQuoted(sql, i);
                if (end > i)
                {
                    i = end;
                    continue;
                }
                if (!IsWordAt(sql, i, "SELECT"))
                {
                    i++;
                    continue;
                }
                i += 6;
                int top = SkipSpace(sql, i);
                if (IsWordAt(sql, top, "DISTINCT"))
                    top = SkipSpace(sql, top + 8);
                if (!IsWordAt(sql, top, "TOP"))
                    continue;
                int argStart = SkipSpace(sql, top + 3);
                int argEnd;
                string count;
                if (argStart < sql.Length && sql[argStart] == '(')
                {
                    argEnd = MatchingParen(sql, argStart);
                    if (argEnd < 0)
                        continue;
                    count = sql.Substring(argStart + 1, argEnd - argStart - 1).Trim();
                    argEnd++;
                }
                else
                {
                    argEnd = argStart;
                    while (argEnd < sql.Length && !char.IsWhiteSpace(sql[argEnd]))
                        argEnd++;
                    count = sql.Substring(argStart, argEnd - argStart);
                }
                int scopeEnd = ScopeEnd(sql, argEnd);
                string rest = sql.Substring(argEnd, scopeEnd - argEnd).TrimEnd();
                sql = sql.Substring(0, top) + rest.TrimStart() + " LIMIT " + count + sql.Substring(scopeEnd);
            }
            return sql;
        }

        /// <summary>
        /// Where the SELECT running at start ends: at the ')' closing its subquery, at ';' or at the end.
        /// </summary>
        private static int ScopeEnd(string sql, int start)
        {
            int depth = 0;
            int i = start;
            while (i < sql.Length)
            {
                int end = SkipQuoted(sql, i);
                if (end > i)
                {
                    i = end;
                    continue;
                }
                char c = sql[i];
                if (c == '(')
                    depth++;
                else if (c == ')' && depth-- == 0)
                    return i;
                else if (c == ';' && depth == 0)
                    return i;
                i++;
            }
            return sql.Length;
        }

        private static List<string> SplitTopLevel(string text)
        {
            var parts = new List<string>();
            int depth = 0;
            int from = 0;
            int i = 0;
            while (i < text.Length)
            {
                int end = SkipQuoted(text, i);
                if (end > i)
                {
                    i = end;
                    continue;
                }
                char c = text[i];
                if (c == '(')
                    depth++;
                else if (c == ')')
                    depth--;
                else if (c == ',' && depth == 0)
                {
                    parts.Add(text.Substring(from, i - from));
                    from = i + 1;
                }
                i++;
            }
            parts.Add(text.Substring(from));
            return parts;
        }

        /// <summary>
        /// The index of the ')' matching the '(' at open, or -1.
        /// </summary>
        private static int MatchingParen(string sql, int open)
        {
            int close = ScopeEnd(sql, open + 1);
            return close < sql.Length && sql[close] == ')' ? close : -1;
        }

        /// <summary>
        /// The index after a 'string', [name] or "name" starting at i; i itself when none starts there.
        /// </summary>
        private static int SkipQuoted(string sql, int i)
        {
            char open = sql[i];
            char close = open == '[' ? ']' : open;
            if (open != '\'' && open != '[' && open != '"')
                return i;
            int j = i + 1;
            while (j < sql.Length)
            {
                if (sql[j] == close)
                {
                    // A doubled closing character stands for itself.
                    if (j + 1 < sql.Length && sql[j + 1] == close)
                    {
                        j += 2;
                        continue;
                    }
                    return j + 1;
                }
                j++;
            }
            return sql.Length;
        }

        private static bool IsWordAt(string sql, int i, string word)
        {
            if (i + word.Length > sql.Length || string.Compare(sql, i, word, 0, word.Length, StringComparison.OrdinalIgnoreCase) != 0)
                return false;
            if (i > 0 && IsNameChar(sql[i - 1]))
                return false;
            return i + word.Length == sql.Length || !IsNameChar(sql[i + word.Length]);
        }

        private static bool IsNameChar(char c)
        {
            return char.IsLetterOrDigit(c) || c == '_' || c == '@' || c == '$' || c == '#';
        }

        private static int SkipSpace(string sql, int i)
        {
            while (i < sql.Length && char.IsWhiteSpace(sql[i]))
                i++;
            return i;
        }

        private static char NextNonSpace(string sql, int i)
        {
            i = SkipSpace(sql, i);
            return i < sql.Length ? sql[i] : '\0';
        }
    }
}
