using System.Configuration;
using System.Data.Common;

namespace TELTATRO.SqlKit
{
    /// <summary>
    /// Makes SQL Server connections through the ADO.NET provider named by the appSettings key
    /// "TELTATRO.SqlKit.Provider" (an invariant name in DbProviderFactories), SQL Server's own
    /// "System.Data.SqlClient" when the key is not set.
    /// </summary>
    internal static class SqlConnections
    {
        public const string ProviderSettingKey = "TELTATRO.SqlKit.Provider";
        const string SqlServerProvider = "System.Data.SqlClient";

        public static DbProviderFactory Factory
        {
            get
            {
                string name = ConfigurationManager.AppSettings[ProviderSettingKey];
                return DbProviderFactories.GetFactory(string.IsNullOrEmpty(name) ? SqlServerProvider : name);
            }
        }

        /// <summary>
        /// An open connection to server "HOST\INSTANCE" and database (null: the login's default database).
        /// When it cannot be opened: SqlKitException "Could not " + action + ": " + the provider's message.
        /// </summary>
        public static DbConnection Open(string server, string database, bool integratedSecurity, string username, string password, string action)
        {
            DbProviderFactory factory = Factory;
            DbConnectionStringBuilder builder = factory.CreateConnectionStringBuilder() ?? new DbConnectionStringBuilder();
            builder["Data Source"] = server;
            if (database != null)
                builder["Initial Catalog"] = database;
            if (integratedSecurity)
            {
                builder["Integrated Security"] = true;
            }
            else
            {
                builder["User ID"] = username ?? string.Empty;
                builder["Password"] = password ?? string.Empty;
            }
            DbConnection connection = factory.CreateConnection();
            connection.ConnectionString = builder.ConnectionString;
            try
            {
                connection.Open();
            }
            catch (DbException e)
            {
                connection.Dispose();
                throw new SqlKitException("Could not " + action + ": " + e.Message, e);
            }
            return connection;
        }
    }
}
