// A plain stand-in for SQL Server Compact's SqlCeCommand: runs its T-SQL text on SQLite after
// TSqlRewriter has turned it into SQLite's dialect. Parameters are Mono.Data.Sqlite's.
using System.Data;
using System.Data.Common;
using Mono.Data.Sqlite;
using SqlRewriting;

namespace System.Data.SqlServerCe
{
    /// <summary>
    /// A command on a SqlCeConnection; readers it returns are SqlCeDataReaders.
    /// </summary>
    public sealed class SqlCeCommand : DbCommand
    {
        private readonly SqliteCommand mInner = new SqliteCommand();
        private string mCommandText = string.Empty;
        private SqlCeConnection mConnection;
        private SqlCeTransaction mTransaction;

        /// <summary>
        /// The T-SQL text as given; SQLite runs its rewritten form.
        /// </summary>
        public override string CommandText
        {
            get { return mCommandText; }
            set
            {
                mCommandText = value ?? string.Empty;
                mInner.CommandText = TSqlRewriter.ToSqlite(mCommandText);
            }
        }

        public override int CommandTimeout
        {
            get { return mInner.CommandTimeout; }
            set { mInner.CommandTimeout = value; }
        }

        public override CommandType CommandType
        {
            get { return mInner.CommandType; }
            set { mInner.CommandType = value; }
        }

        public override bool DesignTimeVisible
        {
            get { return mInner.DesignTimeVisible; }
            set { mInner.DesignTimeVisible = value; }
        }

        public override UpdateRowSource UpdatedRowSource
        {
            get { return mInner.UpdatedRowSource; }
            set { mInner.UpdatedRowSource = value; }
        }

        protected override DbConnection DbConnection
        {
            get { return mConnection; }
            set
            {
                mConnection = (SqlCeConnection)value;
                mInner.Connection = mConnection == null ? null : mConnection.Inner;
            }
        }

        protected override DbTransaction DbTransaction
        {
            get { return mTransaction; }
            set
            {
                mTransaction = (SqlCeTransaction)value;
                mInner.Transaction = mTransaction == null ? null : mTransaction.Inner;
            }
        }

        /// <summary>
        /// The collection is Mono.Data.Sqlite's, so parameters added to it must be
        /// SqliteParameters, unlike SQL Server Compact, whose collection holds SqlCeParameters.
        /// </summary>
        protected override DbParameterCollection DbParameterCollection
        {
            get { return mInner.Parameters; }
        }

        /// <summary>
        /// This gives a SqliteParameter, unlike SQL Server Compact, which gives a SqlCeParameter.
        /// </summary>
        protected override DbParameter CreateDbParameter()
        {
            return mInner.CreateParameter();
        }

        public override void Cancel()
        {
            mInner.Cancel();
        }

        public override void Prepare()
        {
            mInner.Prepare();
        }

        public override int ExecuteNonQuery()
        {
            return mInner.ExecuteNonQuery();
        }

        public override object ExecuteScalar()
        {
            return mInner.ExecuteScalar();
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            return new SqlCeDataReader(mInner.ExecuteReader(behavior));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                mInner.Dispose();
            base.Dispose(disposing);
        }
    }
}
