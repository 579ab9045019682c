// A plain stand-in for SQL Server: an error the stand-in itself reports where SQL Server would report
// one (no such server or database, a database that already exists, a statement it cannot run).
using System.Data.Common;

namespace SqlServerStandIn
{
    /// <summary>
    /// An error reported by the stand-in server; SQLite's own errors arrive as Mono.Data.Sqlite.SqliteException.
    /// </summary>
    public sealed class StandInException : DbException
    {
        public StandInException(string message) : base(message)
        {
        }
    }
}
