using System;
using System.Data;
using System.Data.Common;
using System.Xml;
using TELTATRO.CoreKit;

namespace TELTATRO.SqlKit
{
    /// <summary>
    /// A connection to one SQL Server database, with one transaction at a time that the commands it
    /// creates take part in. Search and Upload belong to the kinds of database that have a document
    /// form (a translation memory's wrapper overrides them).
    /// </summary>
    public class DatabaseWrapper : IDatabaseWrapper
    {
        readonly string mServerName;
        readonly string mDatabaseName;
        readonly string mUsername;
        readonly string mPassword;
        readonly bool mIntegratedSecurity;
        DbConnection mConnection;
        DbTransaction mTransaction;

        /// <summary>
        /// A database on server "HOST\INSTANCE", reached with Windows authentication.
        /// </summary>
        public DatabaseWrapper(string serverName, string databaseName)
        {
            mServerName = serverName;
            mDatabaseName = databaseName;
            mIntegratedSecurity = true;
        }

        /// <summary>
        /// A database on server "HOST\INSTANCE", reached with a SQL Server login.
        /// </summary>
        public DatabaseWrapper(string serverName, string databaseName, string username, string password)
        {
            mServerName = serverName;
            mDatabaseName = databaseName;
            mUsername = username;
            mPassword = password;
        }

        public ExecContext ExecContext { get; set; }

        public bool ComputeFullCount { get; set; }

        public int LastFullCount { get; protected set; }

        /// <summary>
        /// "lingo:HOST/INSTANCE/DB", with user and password arguments for a SQL Server login.
        /// </summary>
        public IUrl SourceUrl
        {
            get
            {
                IUrl url = new Url(string.Format("lingo:{0}/{1}", mServerName.Replace(@"\", "/"), mDatabaseName));
                if (!mIntegratedSecurity)
                {
                    url.SetArgument("user", mUsername);
                    url.SetArgument("password", mPassword);
                }
                return url;
            }
        }

        /// <summary>
        /// Opens the connection (closing an earlier one and dropping its transaction).
        /// </summary>
        public void Connect()
        {
            Close();
            mConnection = SqlConnections.Open(mServerName, mDatabaseName, mIntegratedSecurity, mUsername, mPassword,
                string.Format("open database {0} on {1}", mDatabaseName, mServerName));
        }

        public void ConnectIfNeeded()
        {
            if (mConnection == null || mConnection.State != ConnectionState.Open)
                Connect();
        }

        /// <summary>
        /// Starts the transaction that commands created from now on take part in.
        /// </summary>
        public DbTransaction BeginTransaction()
        {
            mTransaction = RequireConnection().BeginTransaction();
            return mTransaction;
        }

        public void CommitTransaction()
        {
            if (mTransaction == null)
                throw new InvalidOperationException("No transaction is open.");
            mTransaction.Commit();
            mTransaction.Dispose();
            mTransaction = null;
        }

        /// <summary>
        /// A command with text sql in the open transaction, if any.
        /// </summary>
        public DbCommand CreateCommand(string sql)
        {
            DbCommand command = RequireConnection().CreateCommand();
            command.CommandText = sql;
            command.Transaction = mTransaction;
            return command;
        }

        /// <summary>
        /// Adds parameter @name (name given without the '@') with value; null becomes DBNull.
        /// </summary>
        public void AddWithValue(DbCommand command, string name, object value)
        {
            DbParameter parameter = command.CreateParameter();
            parameter.ParameterName = "@" + name;
            parameter.Value = value ?? DBNull.Value;
            command.Parameters.Add(parameter);
        }

        public virtual XmlDocument Search(string filter)
        {
            throw new NotSupportedException("Database " + mDatabaseName + " has no document form to search.");
        }

        public virtual int Upload(XmlDocument doc)
        {
            throw new NotSupportedException("Database " + mDatabaseName + " has no document form to upload.");
        }

        DbConnection RequireConnection()
        {
            if (mConnection == null)
                throw new InvalidOperationException("Database " + mDatabaseName + " is not connected: call Connect first.");
            return mConnection;
        }

        void Close()
        {
            if (mTransaction != null)
                mTransaction.Dispose();
            mTransaction = null;
            if (mConnection != null)
                mConnection.Dispose();
            mConnection = null;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
                Close();
        }
    }
}
