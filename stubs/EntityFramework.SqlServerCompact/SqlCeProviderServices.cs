// Stand-in for Entity Framework 6's SQL Server Compact provider (EntityFramework.SqlServerCompact), which no registry here serves.
// Registered under the invariant name System.Data.SqlServerCe.4.0 (App.config, entityFramework/providers).
// The provider manifest and SQL generation are handed to EntityFramework.SqlServer's provider services
// (SQL Server 2008 manifest), enough for a context to build its model; the connection itself
// (System.Data.SqlServerCe stand-in) reports that SQL Server Compact is not available when opened.
using System.Data.Common;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.SqlServer;

namespace System.Data.Entity.SqlServerCompact
{
    public sealed class SqlCeProviderServices : DbProviderServices
    {
        const string SqlServerManifestToken = "2008";

        public static readonly SqlCeProviderServices Instance = new SqlCeProviderServices();

        SqlCeProviderServices() { }

        protected override string GetDbProviderManifestToken(DbConnection connection)
        {
            return "4.0";
        }

        protected override DbProviderManifest GetDbProviderManifest(string manifestToken)
        {
            return SqlProviderServices.Instance.GetProviderManifest(SqlServerManifestToken);
        }

        protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest providerManifest, DbCommandTree commandTree)
        {
            return SqlProviderServices.Instance.CreateCommandDefinition(providerManifest, commandTree);
        }
    }
}
