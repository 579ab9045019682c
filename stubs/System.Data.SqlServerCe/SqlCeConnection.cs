// A plain stand-in for SQL Server Compact's SqlCeConnection: opens the file named by
// "Data Source" as an SQLite database through Mono.Data.Sqlite.
using System.Data;
using System.Data.Common;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    /// <summary>
    /// A connection to a database file. LINQ to SQL runs in its SQL CE mode on seeing this type name.
    /// </summary>
    public sealed class SqlCeConnection : DbConnection
    {
        private readonly SqliteConnection mInner = new SqliteConnection();
        private string mConnectionString = string.Empty;
        private string mDataSource = string.Empty;

        public SqlCeConnection()
        {
        }

        public SqlCeConnection(string connectionString)
        {
            ConnectionString = connectionString;
        }

        /// <summary>
        /// SQL CE's form, "Data Source=path[;other keys]"; keys other than Data Source are ignored.
        /// </summary>
        public override string ConnectionString
        {
            get { return mConnectionString; }
            set
            {
                var builder = new DbConnectionStringBuilder();
                builder.ConnectionString = value ?? string.Empty;
                object source;
                mDataSource = builder.TryGetValue("Data Source", out source) ? Convert.ToString(source) : string.Empty;
                var inner = new SqliteConnectionStringBuilder();
                inner.DataSource = mDataSource;
                // SQL CE opens existing files only.
                inner.FailIfMissing = true;
                mInner.ConnectionString = inner.ConnectionString;
                mConnectionString = value ?? string.Empty;
            }
        }

        public override string Database
        {
            get { return mInner.Database; }
        }

        public override string DataSource
        {
            get { return mDataSource; }
        }

        public override string ServerVersion
        {
            get { return mInner.ServerVersion; }
        }

        public override ConnectionState State
        {
            get { return mInner.State; }
        }

        internal SqliteConnection Inner
        {
            get { return mInner; }
        }

        public override void ChangeDatabase(string databaseName)
        {
            mInner.ChangeDatabase(databaseName);
        }

        public override void Open()
        {
            mInner.Open();
        }

        public override void Close()
        {
            mInner.Close();
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            // SQLite knows deferred (ReadCommitted) and immediate (Serializable) transactions only.
            IsolationLevel level = isolationLevel == IsolationLevel.Serializable ? IsolationLevel.Serializable : IsolationLevel.ReadCommitted;
            return new SqlCeTransaction(this, mInner.BeginTransaction(level));
        }

        protected override DbCommand CreateDbCommand()
        {
            var command = new SqlCeCommand();
            command.Connection = this;
            return command;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                mInner.Dispose();
            base.Dispose(disposing);
        }
    }
}
