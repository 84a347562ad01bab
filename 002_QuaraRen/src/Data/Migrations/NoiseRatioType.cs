/*
 * Migration that adds a required integer NoiseRatioType column to dbo.CalculationProfile. It then
 * runs SQL against the Profile table that sets NoiseRatioType to the integer value of NoiseLevel
 * and SPLReferenceDistanceMeters to 1. Down drops only the added column.
 */
using System.Data.Entity.Migrations;
using System.Data.Entity.Migrations.Builders;
using System.Data.Entity.Migrations.Infrastructure;
using System.Resources;

using QuaraRen.Units;

namespace QuaraRen.Data.Migrations
{
    /// <summary>Adds the noise ratio type to the calculation profile.</summary>
    public sealed class NoiseRatioType : DbMigrationExtended, IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(NoiseRatioType));
        public override void Up()
        {
            AddColumn("dbo.CalculationProfile", "NoiseRatioType", c => c.Int(nullable: false));

            // The enum is fully qualified because this class is also named NoiseRatioType;
            // string.Format writes its integer value into the SQL as a literal number.
            this.Sql(string.Format("UPDATE Profile SET NoiseRatioType = {0}", (int)QuaraRen.Units.NoiseRatioType.NoiseLevel));
            this.Sql(string.Format("UPDATE Profile SET SPLReferenceDistanceMeters = {0}", 1));
        }
        
        public override void Down()
        {
            DropColumn("dbo.CalculationProfile", "NoiseRatioType");
        }

        string IMigrationMetadata.Id
        {
            get { return "201112121437046_NoiseRatioType"; }
        }

        string IMigrationMetadata.Source
        {
            get { return null; }
        }

        string IMigrationMetadata.Target
        {
            get { return Resources.GetString("Target"); }
        }
    }
}
