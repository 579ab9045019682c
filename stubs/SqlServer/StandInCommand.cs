// A plain stand-in for SQL Server: a command on a StandInConnection. The server statements (CREATE
// DATABASE [db], DROP DATABASE [db], SELECT COUNT(*) FROM sys.databases WHERE name = @p, EXEC sp_detach_db
// @dbname = @p) act on the database files; any other T-SQL runs on the current database's SQLite file
// after TSqlScriptRewriter has turned it into SQLite's dialect. Parameters are Mono.Data.Sqlite's.
using System;
using System.Data;
using System.Data.Common;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace SqlServerStandIn
{
    /// <summary>
    /// A command on a StandInConnection.
    /// </summary>
    public sealed class StandInCommand : DbCommand
    {
        const string Name = @"\[(?<name>(?:[^\]]|\]\])+)\]";
        const RegexOptions Options = RegexOptions.IgnoreCase | RegexOptions.Singleline | RegexOptions.CultureInvariant;
        /// <summary>
        /// Only these exact shapes are taken as server statements, with the database name in
        /// brackets. SQL Server also accepts an unbracketed name, such as CREATE DATABASE Sales,
        /// but that form does not match here and goes to SQLite as ordinary text.
        /// </summary>
        static readonly Regex smCreateDatabase = new Regex(@"^\s*CREATE\s+DATABASE\s+" + Name + @"\s*;?\s*$", Options);
        static readonly Regex smDropDatabase = new Regex(@"^\s*DROP\s+DATABASE\s+" + Name + @"\s*;?\s*$", Options);
        static readonly Regex smCountDatabases = new Regex(@"^\s*SELECT\s+COUNT\s*\(\s*\*\s*\)\s+FROM\s+sys\.databases\s+WHERE\s+name\s*=\s*(?<param>@\w+)\s*;?\s*$", Options);
        static readonly Regex smDetachDatabase = new Regex(@"^\s*EXEC\s+sp_detach_db\s+@dbname\s*=\s*(?<param>@\w+)\s*;?\s*$", Options);

        readonly SqliteCommand mInner = new SqliteCommand();
        string mCommandText = string.Empty;
        StandInConnection mConnection;
        StandInTransaction mTransaction;

        /// <summary>
        /// The T-SQL text as given.
        /// </summary>
        public override string CommandText
        {
            get { return mCommandText; }
            set { mCommandText = value ?? string.Empty; }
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
            set { mConnection = (StandInConnection)value; }
        }

        protected override DbTransaction DbTransaction
        {
            get { return mTransaction; }
            set { mTransaction = (StandInTransaction)value; }
        }

        protected override DbParameterCollection DbParameterCollection
        {
            get { return mInner.Parameters; }
        }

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
            // In master this throws StandInException, while SqlCommand prepares there without
            // error.
            Prepared().Prepare();
        }

        public override int ExecuteNonQuery()
        {
            object result;
            if (RunServerStatement(out result))
                return -1;
            return Prepared().ExecuteNonQuery();
        }

        public override object ExecuteScalar()
        {
            object result;
            if (RunServerStatement(out result))
                return result;
            return Prepared().ExecuteScalar();
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            // Server statements are recognised only in ExecuteNonQuery and ExecuteScalar. Given to
            // ExecuteReader, they are rewritten and sent to SQLite instead of being run as SQL
            // Server would run them.
            return Prepared().ExecuteReader(behavior);
        }

        /// <summary>
        /// The SQLite command for the current database, holding the SQLite form of the text.
        /// </summary>
        SqliteCommand Prepared()
        {
            mInner.Connection = OpenConnection().RequireDatabase();
            mInner.Transaction = mTransaction == null ? null : mTransaction.Inner;
            mInner.CommandText = TSqlScriptRewriter.ToSqlite(mCommandText);
            return mInner;
        }

        StandInConnection OpenConnection()
        {
            if (mConnection == null)
                throw new InvalidOperationException("The command has no connection.");
            return mConnection;
        }

        /// <summary>
        /// Runs the text when it is a server statement; result is the statement's one value, or null.
        /// </summary>
        bool RunServerStatement(out object result)
        {
            result = null;
            Match match;
            if ((match = smCreateDatabase.Match(mCommandText)).Success)
            {
                StandInDataFolder.CreateDatabase(OpenConnection().InstanceFolder, match.Groups["name"].Value.Replace("]]", "]"));
            }
            else if ((match = smDropDatabase.Match(mCommandText)).Success)
            {
                string database = match.Groups["name"].Value.Replace("]]", "]");
                RefuseCurrentDatabase(database, "drop");
                StandInDataFolder.DropDatabase(OpenConnection().InstanceFolder, database);
            }
            else if ((match = smCountDatabases.Match(mCommandText)).Success)
            {
                string database = Convert.ToString(ParameterValue(match.Groups["param"].Value));
                result = StandInDataFolder.DatabaseExists(OpenConnection().InstanceFolder, database) ? 1 : 0;
            }
            else if ((match = smDetachDatabase.Match(mCommandText)).Success)
            {
                string database = Convert.ToString(ParameterValue(match.Groups["param"].Value));
                RefuseCurrentDatabase(database, "detach");
                StandInDataFolder.DetachDatabase(OpenConnection().InstanceFolder, database);
            }
            else
            {
                return false;
            }
            return true;
        }

        void RefuseCurrentDatabase(string database, string action)
        {
            // Only this connection's current database is checked. SQL Server refuses the drop or
            // detach while any session is using that database.
            if (string.Equals(OpenConnection().Database, database, StringComparison.OrdinalIgnoreCase))
                throw new StandInException(string.Format("Cannot {0} database \"{1}\" because it is currently in use.", action, database));
        }

        object ParameterValue(string name)
        {
            foreach (DbParameter parameter in mInner.Parameters)
                if (string.Equals(parameter.ParameterName.TrimStart('@'), name.TrimStart('@'), StringComparison.OrdinalIgnoreCase))
                    return parameter.Value;
            throw new StandInException(string.Format("Must declare the scalar variable \"{0}\".", name));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                mInner.Dispose();
            base.Dispose(disposing);
        }
    }
}
