/*
 * Sets up Entity Framework migrations for VelbevoEntities. It reads both automatic-migration
 * switches as nonzero flags from SolutionAttribute.RebuildEditor, and the migrations directory and
 * namespace from DialogStack strings.
 */
using System.Data.Entity.Migrations;
using QuaraRen.Data.Domain;

namespace QuaraRen.Data.Migrations
{
    public sealed class Configuration : DbMigrationsConfiguration<VelbevoEntities>
    {
        public Configuration()
        {
            AutomaticMigrationsEnabled = SolutionAttribute.RebuildEditor(1936) != 0;
            AutomaticMigrationDataLossAllowed = SolutionAttribute.RebuildEditor(1940) != 0;
            MigrationsDirectory = DialogStack.GetString(2575);
            MigrationsNamespace = DialogStack.GetString(2606);
        }

        /// <summary>
        /// Seed adds no data, so running migrations changes only the schema.
        /// </summary>
        protected override void Seed(VelbevoEntities context)
        {
        }
    }
}
