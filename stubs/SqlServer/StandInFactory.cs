// A plain stand-in for SQL Server: the DbProviderFactory a config file registers under its own
// invariant name in <system.data><DbProviderFactories>.
using System.Data.Common;

namespace SqlServerStandIn
{
    /// <summary>
    /// Makes stand-in connections, their connection string builders and the local server enumerator.
    /// </summary>
    public sealed class StandInFactory : DbProviderFactory
    {
        /// <summary>
        /// The one instance; DbProviderFactories looks for this field.
        /// </summary>
        public static readonly StandInFactory Instance = new StandInFactory();

        StandInFactory()
        {
        }

        public override bool CanCreateDataSourceEnumerator
        {
            get { return true; }
        }

        public override DbConnection CreateConnection()
        {
            return new StandInConnection();
        }

        public override DbConnectionStringBuilder CreateConnectionStringBuilder()
        {
            return new DbConnectionStringBuilder();
        }

        public override DbDataSourceEnumerator CreateDataSourceEnumerator()
        {
            return new StandInDataSourceEnumerator();
        }
    }
}
