// Stand-in for SQL Server Compact 4.0's System.Data.SqlServerCe.SqlCeConnection, which no registry here serves.
// It carries the connection string so Entity Framework can build its model and track entities in memory;
// opening it, or anything that would reach the database file, reports that SQL Server Compact is not available.
using System.Data;
using System.Data.Common;

namespace System.Data.SqlServerCe
{
    public sealed class SqlCeConnection : DbConnection
    {
        public SqlCeConnection() { }

        public SqlCeConnection(string connectionString)
        {
            ConnectionString = connectionString;
        }

        public override string ConnectionString { get; set; }

        public override string Database => "";

        public override string DataSource
        {
            get
            {
                var builder = new DbConnectionStringBuilder { ConnectionString = ConnectionString ?? "" };
                return builder.TryGetValue("Data Source", out var source) ? (string)source : "";
            }
        }

        public override string ServerVersion => throw NotAvailable();

        public override ConnectionState State => ConnectionState.Closed;

        protected override DbProviderFactory DbProviderFactory => SqlCeProviderFactory.Instance;

        public override void Open() => throw NotAvailable();

        public override void Close() { }

        public override void ChangeDatabase(string databaseName) => throw NotAvailable();

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) => throw NotAvailable();

        protected override DbCommand CreateDbCommand() => throw NotAvailable();

        static Exception NotAvailable()
        {
            return new NotSupportedException("SQL Server Compact is not available on this machine.");
        }
    }
}
