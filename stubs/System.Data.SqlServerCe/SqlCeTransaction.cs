// A plain stand-in for SQL Server Compact's SqlCeTransaction: an SQLite transaction whose
// Connection is the SqlCeConnection that began it (LINQ to SQL checks this).
using System.Data;
using System.Data.Common;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    /// <summary>
    /// A transaction on a SqlCeConnection.
    /// </summary>
    public sealed class SqlCeTransaction : DbTransaction
    {
        private readonly SqlCeConnection mConnection;
        private readonly SqliteTransaction mInner;

        internal SqlCeTransaction(SqlCeConnection connection, SqliteTransaction inner)
        {
            mConnection = connection;
            mInner = inner;
        }

        public new SqlCeConnection Connection
        {
            get { return mConnection; }
        }

        protected override DbConnection DbConnection
        {
            get { return mConnection; }
        }

        public override IsolationLevel IsolationLevel
        {
            get { return mInner.IsolationLevel; }
        }

        internal SqliteTransaction Inner
        {
            get { return mInner; }
        }

        public override void Commit()
        {
            mInner.Commit();
        }

        public override void Rollback()
        {
            mInner.Rollback();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                mInner.Dispose();
            base.Dispose(disposing);
        }
    }
}
