/*
 * Declares an Entity Framework code-first migration that adds four composite, non-clustered
 * indexes in Up and removes them in Down. Its identity and target model are supplied through
 * IMigrationMetadata.
 */
using System.Data.Entity.Migrations;

namespace QuaraRen.Data.Migrations
{
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;

    public sealed class AddUniqueIndexes : DbMigration, IMigrationMetadata
    {
        /// <summary>
        /// Reads resources named after this type's full name; only the Target string is taken from
        /// it.
        /// </summary>
        private readonly ResourceManager Resources =
            new ResourceManager(typeof (AddUniqueIndexes));

        /// <summary>
        /// Migrations records this Id in its history table once the migration is applied, so
        /// changing it makes the migration look unapplied.
        /// </summary>
        string IMigrationMetadata.Id
        {
            get { return "201303141244514_AddUniqueIndexes"; }
        }

        string IMigrationMetadata.Source
        {
            get { return null; }
        }

        string IMigrationMetadata.Target
        {
            get
            {
                // Target holds the serialized model as it stands after this migration, which
                // Migrations compares against to detect later model changes.
                return Resources.GetString("Target");
            }
        }

        public override void Up()
        {
            // The indexes are non-clustered, as each table's primary key is already its clustered
            // index. Each is unique but the CvInformation one, as that table holds one row per trim
            // style and trim size of a nominal size.
            CreateIndex("Zenvotec.Size.Charactaristics", new[] { "IsActual", "NominalSize", "ValveModelID" }, true, null, false, null);
            CreateIndex("Zenvotec.Size.CvInformation", new[] { "NominalSize", "ValveModelID" }, false, null, false, null);
            CreateIndex("Zenvotec.Size.ValveNominalSizes", new[] { "ValveModelID", "NominalSize" }, true, null, false, null);
            CreateIndex("Zenvotec.Size.ValveTrims", new[] { "ValveModelID", "ValveTrimStyleID", "NominalSize", "TrimSize" }, true, null, false, null);
        }
         
        /// <summary>
        /// Drops the indexes in the reverse order of Up, using the same column lists so each
        /// default index name matches the one that was created.
        /// </summary>
        public override void Down()
        {
            DropIndex("Zenvotec.Size.ValveTrims", new[] { "ValveModelID", "ValveTrimStyleID", "NominalSize", "TrimSize" });
            DropIndex("Zenvotec.Size.ValveNominalSizes", new[] { "ValveModelID", "NominalSize" });
            DropIndex("Zenvotec.Size.CvInformation", new[] { "NominalSize", "ValveModelID" });
            DropIndex("Zenvotec.Size.Charactaristics", new[] { "IsActual", "NominalSize", "ValveModelID" });
        }
    }
}
