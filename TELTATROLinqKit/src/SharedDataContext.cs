using System.Data;
using System.Data.Linq;

namespace TELTATRO.LinqKit
{
    /// <summary>
    /// A LINQ to SQL data context that several wrappers of the same database file may share
    /// (see LinqSqlServerCompactDatabaseWrapper.ShareDataContexts); it is disposed, with its
    /// connection, when the last of them closes.
    /// </summary>
    public class SharedDataContext : DataContext
    {
        public SharedDataContext(IDbConnection connection)
            : base(connection)
        {
        }

        /// <summary>The file the context is shared under; null when it is not shared.</summary>
        internal string SharedKey { get; set; }

        /// <summary>How many wrappers use the context.</summary>
        internal int UserCount { get; set; }
    }
}
