using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using TELTATRO.CoreKit;

namespace TELTATRO.SqlKit
{
    /// <summary>
    /// A connection to a SQL Server ("HOST\INSTANCE") rather than to one database: creates, checks,
    /// detaches and drops databases and runs script files in them. Failures arrive as SqlKitException.
    /// </summary>
    public class ServerRawSqlWrapper : IDisposable
    {
        const string MasterDatabase = "master";
        static readonly Regex smBatchSeparator = new Regex(@"^\s*GO\s*$", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

        readonly string mServerName;
        DbConnection mConnection;

        public ServerRawSqlWrapper(string serverName)
        {
            mServerName = serverName;
            IntegratedSecurity = true;
        }

        /// <summary>Windows authentication when true (the default), else Username and Password.</summary>
        public bool IntegratedSecurity { get; set; }

        public string Username { get; set; }

        public string Password { get; set; }

        /// <summary>
        /// Opens the connection to the server (closing an earlier one).
        /// </summary>
        public void Connect()
        {
            Close();
            mConnection = SqlConnections.Open(mServerName, null, IntegratedSecurity, Username, Password, "connect to SQL Server " + mServerName);
        }

        public bool CheckDatabaseExists(string databaseName)
        {
            object count = Execute("SELECT COUNT(*) FROM sys.databases WHERE name = @name", databaseName,
                "look for database {0} on {1}", databaseName, mServerName);
            return Convert.ToInt32(count) > 0;
        }

        /// <summary>
        /// Creates an empty database in the server's default folder (location is not used).
        /// </summary>
        public void CreateDatabase(string databaseName, IUrl location)
        {
            Execute("CREATE DATABASE " + QuoteName(databaseName), null, "create database {0} on {1}", databaseName, mServerName);
        }

        /// <summary>
        /// Runs a T-SQL script file in database databaseName, batch by batch (batches end at GO lines).
        /// </summary>
        public void ExecuteSqlNonQuery(IUrl scriptUrl, string databaseName)
        {
            string script = File.ReadAllText(scriptUrl.ToFileSystemPath());
            DbConnection connection = RequireConnection();
            try
            {
                connection.ChangeDatabase(databaseName);
                try
                {
                    foreach (string batch in SplitBatches(script))
                        using (DbCommand command = connection.CreateCommand())
                        {
                            command.CommandText = batch;
                            command.ExecuteNonQuery();
                        }
                }
                finally
                {
                    connection.ChangeDatabase(MasterDatabase);
                }
            }
            catch (DbException e)
            {
                throw Failure(e, "run {0} in database {1} on {2}", scriptUrl.ToUIString(), databaseName, mServerName);
            }
        }

        /// <summary>
        /// Detaches a database from the server; its files stay where they are.
        /// </summary>
        public void DetachDatabase(string databaseName)
        {
            Execute("EXEC sp_detach_db @dbname = @name", databaseName, "detach database {0} from {1}", databaseName, mServerName);
        }

        public void DropDatabaseIfExists(string databaseName)
        {
            if (CheckDatabaseExists(databaseName))
                Execute("DROP DATABASE " + QuoteName(databaseName), null, "drop database {0} on {1}", databaseName, mServerName);
        }

        public void Dispose()
        {
            Close();
        }

        void Close()
        {
            if (mConnection != null)
                mConnection.Dispose();
            mConnection = null;
        }

        DbConnection RequireConnection()
        {
            if (mConnection == null)
                throw new InvalidOperationException("Not connected to SQL Server " + mServerName + ": call Connect first.");
            return mConnection;
        }

        /// <summary>
        /// Runs sql on the server, with @name set to name when name is not null; returns its first value.
        /// </summary>
        object Execute(string sql, string name, string action, params object[] args)
        {
            using (DbCommand command = RequireConnection().CreateCommand())
            {
                command.CommandText = sql;
                if (name != null)
                {
                    DbParameter parameter = command.CreateParameter();
                    parameter.ParameterName = "@name";
                    parameter.Value = name;
                    command.Parameters.Add(parameter);
                }
                try
                {
                    return command.ExecuteScalar();
                }
                catch (DbException e)
                {
                    throw Failure(e, action, args);
                }
            }
        }

        static SqlKitException Failure(DbException e, string action, params object[] args)
        {
            return new SqlKitException("Could not " + string.Format(action, args) + ": " + e.Message, e);
        }

        static IEnumerable<string> SplitBatches(string script)
        {
            var batch = new StringBuilder();
            foreach (string line in script.Split('\n'))
            {
                if (smBatchSeparator.IsMatch(line))
                {
                    if (batch.ToString().Trim().Length > 0)
                        yield return batch.ToString();
                    batch.Clear();
                }
                else
                {
                    batch.Append(line).Append('\n');
                }
            }
            if (batch.ToString().Trim().Length > 0)
                yield return batch.ToString();
        }

        /// <summary>
        /// A name as a T-SQL [identifier]; names cannot be passed as parameters.
        /// </summary>
        static string QuoteName(string name)
        {
            return "[" + name.Replace("]", "]]") + "]";
        }
    }
}
