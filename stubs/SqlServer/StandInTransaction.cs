// A plain stand-in for SQL Server: a transaction on a StandInConnection's current database, an SQLite
// transaction underneath.
using System.Data;
using System.Data.Common;
using Mono.Data.Sqlite;

namespace SqlServerStandIn
{
    /// <summary>
    /// A transaction whose Connection is the StandInConnection that began it.
    /// </summary>
    public sealed class StandInTransaction : DbTransaction
    {
        readonly StandInConnection mConnection;
        readonly SqliteTransaction mInner;

        internal StandInTransaction(StandInConnection connection, SqliteTransaction inner)
        {
            mConnection = connection;
            mInner = inner;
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
