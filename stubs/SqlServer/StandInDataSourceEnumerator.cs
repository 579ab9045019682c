// A plain stand-in for SQL Server: lists the servers the stand-in's data folder holds, in the shape of
// SQL Server's SqlDataSourceEnumerator (ServerName, InstanceName; empty for a default instance).
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.IO;

namespace SqlServerStandIn
{
    /// <summary>
    /// Enumerates the HOST/INSTANCE folders of the data folder; none when the setting is not there.
    /// </summary>
    public sealed class StandInDataSourceEnumerator : DbDataSourceEnumerator
    {
        public override DataTable GetDataSources()
        {
            var table = new DataTable("SqlDataSources");
            table.Locale = CultureInfo.InvariantCulture;
            table.Columns.Add("ServerName", typeof(string));
            table.Columns.Add("InstanceName", typeof(string));
            string root = StandInDataFolder.Root;
            if (root == null || !Directory.Exists(root))
                return table;
            foreach (string host in Directory.GetDirectories(root))
                foreach (string instance in Directory.GetDirectories(host))
                {
                    string name = Path.GetFileName(instance);
                    table.Rows.Add(Path.GetFileName(host), name == StandInDataFolder.DefaultInstance ? string.Empty : name);
                }
            return table;
        }
    }
}
