/*
 * Creates four independent tables in the dbo schema when the migration is applied, through Entity
 * Framework's migration builder. Each CreateTable call maps an anonymous type of column builders
 * to SQL columns and makes the int identity column "key" the primary key. No foreign keys or
 * indexes are declared, so the ref_key columns are plain integers with no database-enforced link,
 * and the order of the calls does not matter.
 */
using System;
using System.Data.Entity.Migrations;
using System.Data.Entity.Migrations.Builders;
using System.Data.Entity.Migrations.Infrastructure;

namespace QuaraRen.Data.Migrations
{
    /// <summary>
    /// Initial Creation of Tables in the Norris Database
    /// </summary>
    public sealed partial class InitialCreate : DbMigration, IMigrationMetadata
    {
        /// <summary>
        /// Initial Creation
        /// </summary>
        public override void Up()
        {
            // String columns given only a maxLength are nullable, so code may be NULL; editable is
            // stored as an int rather than a bit, so any integer fits, not just 0 and 1.
            CreateTable(
                "dbo.t_user",
                c => new
                    {
                        key = c.Int(nullable: false, identity: true),
                        type = c.Int(nullable: false),
                        code = c.String(maxLength: 32),
                        unit_key = c.Int(nullable: false),
                        editable = c.Int(nullable: false),
                        language_key = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t. key);
            
            // The defaults on is_basic (true) and skip_shoe (false) apply when an insert omits
            // those columns. The decimals weight and size_code_ch allow NULL and have precision 3
            // and scale 1, so they hold values from -99.9 to 99.9: 12.5 is stored as is, while
            // 123.4 does not fit.
            CreateTable(
                "dbo.t_apparel_litres",
                c => new
                    {
                        key = c.Int(nullable: false, identity: true),
                        ref_key = c.Int(nullable: false),
                        age = c.Int(nullable: false),
                        code = c.String(maxLength: 32),
                        thorax = c.Int(nullable: false),
                        waist = c.Int(nullable: false),
                        heel_tip_length = c.Int(nullable: false),
                        foot_length = c.Int(nullable: false),
                        gender = c.String(maxLength: 32),
                        order = c.Int(nullable: false),
                        is_basic = c.Boolean(nullable: false, defaultValue: true),
                        weight = c.Decimal(precision: 3, scale: 1),
                        size_code = c.String(maxLength: 32),
                        size_code_ch = c.Decimal(precision: 3, scale: 1),
                        notes = c.String(maxLength: 256),
                        skip_shoe = c.Boolean(nullable: false, defaultValue: false),
                    })
                .PrimaryKey(t => t. key);
            
            // The column set repeats the previous table's shared columns and adds garment
            // measurements. has_hood, has_jacket and has_trousers are nullable bits and can hold
            // true, false or NULL. is_split_able is NOT NULL with no default, so every insert must
            // give it a value.
            CreateTable(
                "dbo.t_apparel_s",
                c => new
                    {
                        key = c.Int(nullable: false, identity: true),
                        ref_key = c.Int(nullable: false),
                        age = c.Int(nullable: false),
                        code = c.String(maxLength: 32),
                        thorax = c.Int(nullable: false),
                        waist = c.Int(nullable: false),
                        shoulders = c.Int(nullable: false),
                        arm = c.Int(nullable: false),
                        torso = c.Int(nullable: false),
                        full_length = c.Int(nullable: false),
                        is_split_able = c.Boolean(nullable: false),
                        has_hood = c.Boolean(),
                        has_jacket = c.Boolean(),
                        has_trousers = c.Boolean(),
                        gender = c.String(maxLength: 32),
                        order = c.Int(nullable: false),
                        is_basic = c.Boolean(nullable: false, defaultValue: true),
                        weight = c.Decimal(precision: 3, scale: 1),
                        size_code = c.String(maxLength: 32),
                        size_code_ch = c.Decimal(precision: 3, scale: 1),
                        notes = c.String(maxLength: 256),
                        skip_shoe = c.Boolean(nullable: false, defaultValue: false),
                        shirt_code = c.String(maxLength: 32),
                        trouser_code = c.String(maxLength: 32),
                    })
                .PrimaryKey(t => t. key);
            
            // date_time_creation and date_time_modified are NOT NULL and fall back to 1900-01-01
            // when omitted. date_time_deleted is nullable yet carries the same default, so an
            // insert that omits it stores 1900-01-01, not NULL. version_number is required and has
            // no default.
            CreateTable(
                "dbo.t_life_cycle_info",
                c => new
                    {
                        key = c.Int(nullable: false, identity: true),
                        ref_key = c.Int(nullable: false),
                        version_number = c.Int(nullable: false),
                        date_time_creation = c.DateTime(nullable: false, defaultValue: new DateTime(1900, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified)),
                        verison_created_by = c.String(maxLength: 256),
                        date_time_modified = c.DateTime(nullable: false, defaultValue: new DateTime(1900, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified)),
                        version_modified_by = c.String(maxLength: 256),
                        date_time_deleted = c.DateTime(defaultValue: new DateTime(1900, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified)),
                        version_deleted_by = c.String(maxLength: 256),
                    })
                .PrimaryKey(t => t. key);        
        }
    }
}
