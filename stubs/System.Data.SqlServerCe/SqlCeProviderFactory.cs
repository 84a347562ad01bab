// Stand-in for SQL Server Compact 4.0's System.Data.SqlServerCe.SqlCeProviderFactory, which no registry here serves.
// Registered under the invariant name System.Data.SqlServerCe.4.0 (App.config, system.data/DbProviderFactories).
using System.Data.Common;

namespace System.Data.SqlServerCe
{
    public sealed class SqlCeProviderFactory : DbProviderFactory
    {
        public static readonly SqlCeProviderFactory Instance = new SqlCeProviderFactory();

        public override DbConnection CreateConnection()
        {
            return new SqlCeConnection();
        }
    }
}
