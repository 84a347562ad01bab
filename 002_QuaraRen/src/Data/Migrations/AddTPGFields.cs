/*
 * Adds three nullable decimal columns (16 digits, 9 after the point) to the Fluids table, and
 * removes them again on downgrade.
 */
using System;
using System.Data.Entity.Migrations;

namespace QuaraRen.Data.Migrations
{
    public partial class AddTPGFields : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Fluids", "TPG_ROne", c => c.Decimal(precision: 16, scale: 9));
            AddColumn("dbo.Fluids", "TPG_RTwo", c => c.Decimal(precision: 16, scale: 9));
            AddColumn("dbo.Fluids", "TPG_RThree", c => c.Decimal(precision: 16, scale: 9));
        }
        
        public override void Down()
        {
            // Drops the columns in the reverse of the order Up adds them.
            DropColumn("dbo.Fluids", "TPG_RThree");
            DropColumn("dbo.Fluids", "TPG_RTwo");
            DropColumn("dbo.Fluids", "TPG_ROne");
        }
    }
}
