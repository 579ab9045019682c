// A plain stand-in for SQL Server: a connection to a server of the stand-in's data folder. Without a
// database (master) it runs the server statements only; in a database it holds an SQLite connection on
// that database's file. Any login is accepted: integrated security or any User ID and Password.
using System;
using System.Data;
using System.Data.Common;
using Mono.Data.Sqlite;

namespace SqlServerStandIn
{
    /// <summary>
    /// A connection given as "Data Source=HOST\INSTANCE[;Initial Catalog=DB][;Integrated Security=True|User ID=..;Password=..]".
    /// </summary>
    public sealed class StandInConnection : DbConnection
    {
        const string MasterDatabase = "master";

        string mConnectionString = string.Empty;
        string mServer = string.Empty;
        string mInitialCatalog;
        string mInstanceFolder;
        string mDatabase;
        SqliteConnection mInner;

        public override string ConnectionString
        {
            get { return mConnectionString; }
            set
            {
                if (mInstanceFolder != null)
                    throw new InvalidOperationException("The connection is open.");
                var builder = new DbConnectionStringBuilder();
                builder.ConnectionString = value ?? string.Empty;
                object server, catalog;
                // Only the Data Source and Initial Catalog keys are read. SqlClient's synonyms,
                // such as Server and Database, are ignored, and no login value is checked.
                mServer = builder.TryGetValue("Data Source", out server) ? Convert.ToString(server) : string.Empty;
                mInitialCatalog = builder.TryGetValue("Initial Catalog", out catalog) ? Convert.ToString(catalog) : null;
                mConnectionString = value ?? string.Empty;
            }
        }

        public override string Database
        {
            get { return mDatabase ?? MasterDatabase; }
        }

        public override string DataSource
        {
            get { return mServer; }
        }

        public override string ServerVersion
        {
            // Reports the SQLite library's version, not a SQL Server version number.
            get { return "SQLite " + SqliteConnection.SQLiteVersion; }
        }

        public override ConnectionState State
        {
            get { return mInstanceFolder == null ? ConnectionState.Closed : ConnectionState.Open; }
        }

        /// <summary>
        /// The server's folder while open.
        /// </summary>
        internal string InstanceFolder
        {
            get
            {
                if (mInstanceFolder == null)
                    throw new InvalidOperationException("The connection is not open.");
                return mInstanceFolder;
            }
        }

        public override void Open()
        {
            if (mInstanceFolder != null)
                throw new InvalidOperationException("The connection is already open.");
            mInstanceFolder = StandInDataFolder.InstanceFolder(mServer);
            if (mInitialCatalog == null)
                return;
            try
            {
                ChangeDatabase(mInitialCatalog);
            }
            catch (StandInException)
            {
                Close();
                throw new StandInException(string.Format("Cannot open database \"{0}\" requested by the login. The login failed.", mInitialCatalog));
            }
            catch
            {
                Close();
                throw;
            }
        }

        public override void ChangeDatabase(string databaseName)
        {
            string folder = InstanceFolder;
            string file = null;
            if (!string.Equals(databaseName, MasterDatabase, StringComparison.OrdinalIgnoreCase))
            {
                if (!StandInDataFolder.DatabaseExists(folder, databaseName))
                    throw new StandInException(string.Format("Database '{0}' does not exist. Make sure that the name is entered correctly.", databaseName));
                file = StandInDataFolder.DatabaseFile(folder, databaseName);
            }
            CloseInner();
            if (file == null)
                return;
            var builder = new SqliteConnectionStringBuilder();
            builder.DataSource = file;
            builder.FailIfMissing = true;
            var inner = new SqliteConnection(builder.ConnectionString);
            inner.Open();
            // SQL Server enforces foreign keys; SQLite does once asked.
            using (SqliteCommand pragma = inner.CreateCommand())
            {
                pragma.CommandText = "PRAGMA foreign_keys = ON";
                pragma.ExecuteNonQuery();
            }
            mInner = inner;
            mDatabase = databaseName;
        }

        public override void Close()
        {
            CloseInner();
            mInstanceFolder = null;
        }

        void CloseInner()
        {
            if (mInner != null)
                mInner.Dispose();
            mInner = null;
            mDatabase = null;
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            // SQLite knows deferred (ReadCommitted) and immediate (Serializable) transactions only.
            IsolationLevel level = isolationLevel == IsolationLevel.Serializable ? IsolationLevel.Serializable : IsolationLevel.ReadCommitted;
            // In master this throws StandInException, while SQL Server can begin a transaction
            // there.
            return new StandInTransaction(this, RequireDatabase().BeginTransaction(level));
        }

        /// <summary>
        /// The SQLite connection on the current database; a StandInException in master.
        /// </summary>
        internal SqliteConnection RequireDatabase()
        {
            if (mInner != null)
                return mInner;
            if (mInstanceFolder == null)
                throw new InvalidOperationException("The connection is not open.");
            throw new StandInException("The SQL Server stand-in runs only server statements (CREATE/DROP DATABASE, sys.databases, sp_detach_db) in master: choose a database first.");
        }

        protected override DbCommand CreateDbCommand()
        {
            var command = new StandInCommand();
            command.Connection = this;
            return command;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Close();
            base.Dispose(disposing);
        }
    }
}
