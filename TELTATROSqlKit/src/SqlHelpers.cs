using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace TELTATRO.SqlKit
{
    /// <summary>
    /// Finds the SQL Server instances on this machine through the provider's data source enumerator
    /// (for SQL Server's own provider, the SQL Server Browser). The search can take some seconds.
    /// </summary>
    public static class SqlHelpers
    {
        const string ExpressInstance = "SQLEXPRESS";

        /// <summary>True when this machine runs a SQL Server Express instance (SQLEXPRESS).</summary>
        public static bool IsSqlServerExpressAvailable()
        {
            return FindLocalServer(true) != null;
        }

        /// <summary>True when this machine runs any SQL Server instance.</summary>
        public static bool IsSqlServerAvailable()
        {
            return FindLocalServer(false) != null;
        }

        /// <summary>
        /// "HOST\INSTANCE" (or "HOST" for a default instance) of a server on this machine, the Express
        /// instance first; null when there is none.
        /// </summary>
        public static string DetermineLocalServerName()
        {
            return FindLocalServer(false);
        }

        /// <summary>
        /// The Express instance on this machine, else (unless expressOnly) its first instance; or null.
        /// </summary>
        static string FindLocalServer(bool expressOnly)
        {
            string first = null;
            foreach (KeyValuePair<string, string> source in LocalSources())
            {
                string name = source.Value.Length == 0 ? source.Key : source.Key + @"\" + source.Value;
                if (string.Equals(source.Value, ExpressInstance, StringComparison.OrdinalIgnoreCase))
                    return name;
                if (first == null)
                    first = name;
            }
            return expressOnly ? null : first;
        }

        /// <summary>
        /// Server and instance names (empty for a default instance) of the sources on this machine.
        /// </summary>
        static IEnumerable<KeyValuePair<string, string>> LocalSources()
        {
            DbProviderFactory factory = SqlConnections.Factory;
            if (!factory.CanCreateDataSourceEnumerator)
                yield break;
            DataTable sources = factory.CreateDataSourceEnumerator().GetDataSources();
            foreach (DataRow row in sources.Rows)
            {
                string server = Convert.ToString(row["ServerName"]);
                if (string.Equals(server, Environment.MachineName, StringComparison.OrdinalIgnoreCase))
                    yield return new KeyValuePair<string, string>(server, Convert.ToString(row["InstanceName"]));
            }
        }
    }
}
