/*
 * Entity Framework migration that adds a boolean IsCompanyVelbevo column to
 * dbo.DataSheetValveModel and drops it again when rolled back.
 */
using System;
using System.Data.Entity.Migrations;
using System.Data.Entity.Migrations.Builders;
using System.Data.Entity.Migrations.Infrastructure;
using System.Resources;

namespace QuaraRen.Data.Migrations
{
    /// <summary>Legger til kolonnen IsCompanyVelbevo i DataSheetValveModel.</summary>
    public sealed class IsCompanyVelbevoCol : DbMigration, IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(IsCompanyVelbevoCol));
        public override void Up()
        {
            // The false argument is the nullable flag, so the new column cannot hold null.
            AddColumn("dbo.DataSheetValveModel", "IsCompanyVelbevo", (ColumnBuilder c) => c.Boolean(false));
        }

        public override void Down()
        {
            DropColumn("dbo.DataSheetValveModel", "IsCompanyVelbevo");
        }

        /// <summary>
        /// Entity Framework records this Id in its migration history to tell whether the migration
        /// has already been applied.
        /// </summary>
        string IMigrationMetadata.Id
        {
            get { return "201210221946078_IsCompanyVelbevoCol"; }
        }

        string IMigrationMetadata.Source
        {
            get { return null; }
        }

        string IMigrationMetadata.Target
        {
            // The model snapshot after this migration is read from the embedded resource named
            // Target.
            get { return Resources.GetString("Target"); }
        }
    }
}
