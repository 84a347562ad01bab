/*
 * Defines the full initial database schema as an Entity Framework 6 code-based migration. Up
 * creates fifteen tables with identity keys, column limits, foreign keys and indexes, and Down
 * removes the same objects in reverse. Up declares each foreign key alongside its table, even when
 * the table it points at is declared further down. Down must drop every foreign key before any
 * index or table, because SQL Server will not drop a table that another table's constraint still
 * references. Any column, key or index added to Up needs a matching removal in Down so the two
 * stay inverse.
 */
using System.Data.Entity.Migrations;
using System.Data.Entity.Migrations.Infrastructure;
using System.Diagnostics.CodeAnalysis;

namespace QuaraRen.Data.Migrations
{
    [ExcludeFromCodeCoverage]
    public sealed partial class InitialCreate : DbMigration, IMigrationMetadata
    {
        /// <summary>
        /// Every Id column is declared with identity: true, so the database assigns keys and
        /// inserts must not supply them.
        /// </summary>
        public override void Up()
        {
            // The timestamp keeps its offset at precision 7, which stores fractional seconds down
            // to 100 nanoseconds. Payload is required and capped at 200 characters, so a
            // 201-character payload is rejected by the database.
            CreateTable(
                "dbo.AuditLogs",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        TimeStamp = c.DateTimeOffset(nullable: false, precision: 7),
                        Payload = c.String(nullable: false, maxLength: 200),
                    })
                .PrimaryKey(t => t.Id);
            
            // Data is optional binary and Project_Id is nullable, so an attachment may exist
            // without a project. The unique index covers the pair, not each column: ("docs",
            // "a.txt") and ("docs", "b.txt") can coexist, but a second ("docs", "a.txt") fails.
            CreateTable(
                "dbo.Attachments",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Path = c.String(nullable: false, maxLength: 256),
                        Name = c.String(nullable: false, maxLength: 128),
                        Data = c.Binary(),
                        Project_Id = c.Int(),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Projects", t => t.Project_Id)
                .Index(t => new { t.Path, t.Name }, unique: true, name: "IX_unique_path_and_name")
                .Index(t => t.Project_Id);
            
            // Precision 9 with scale 2 leaves seven digits before the point, so the largest
            // storable value is 9999999.99, and 12345678 would overflow.
            CreateTable(
                "dbo.Examinations",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        ExaminationDate = c.DateTimeOffset(nullable: false, precision: 7),
                        PipeLength = c.Decimal(nullable: false, precision: 9, scale: 2),
                        RollsCount = c.Decimal(nullable: false, precision: 9, scale: 2),
                    })
                .PrimaryKey(t => t.Id);
            
            // Number is capped at 15 characters and must be unique across all machine lines.
            // Diameter and LimitValue use precision 7 scale 2, so they top out at 99999.99. The
            // two tolerance texts are optional, while OneMachineLineType is a required int.
            CreateTable(
                "dbo.MachineLines",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Number = c.String(nullable: false, maxLength: 15),
                        Diameter = c.Decimal(nullable: false, precision: 7, scale: 2),
                        LimitValue = c.Decimal(nullable: false, precision: 7, scale: 2),
                        OneToleranceSizeText = c.String(maxLength: 15),
                        TwoToleranceSizeText = c.String(maxLength: 15),
                        OneMachineLineType = c.Int(nullable: false),
                        PageSite_Id = c.Int(),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.PageSites", t => t.PageSite_Id)
                .Index(t => t.Number, unique: true)
                .Index(t => t.PageSite_Id);
            
            // Pressure declares decimal precision and scale, but storeType "real" makes the column
            // a single-precision float in SQL Server. It therefore holds approximate values rather
            // than exactly two decimal places, unlike Temperature and Cooling.
            CreateTable(
                "dbo.PageSites",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Temperature = c.Decimal(nullable: false, precision: 7, scale: 2),
                        Cooling = c.Decimal(nullable: false, precision: 7, scale: 2),
                        Pressure = c.Decimal(nullable: false, precision: 7, scale: 2, storeType: "real"),
                        Project_Id = c.Int(),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Projects", t => t.Project_Id)
                .Index(t => t.Project_Id);
            
            // The unique index on Firstname allows only one operator per first name. Inserting the
            // same first name a second time fails even though the Ids differ.
            CreateTable(
                "dbo.Operators",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Firstname = c.String(nullable: false, maxLength: 128),
                    })
                .PrimaryKey(t => t.Id)
                .Index(t => t.Firstname, unique: true);
            
            // Projects is the hub of the schema: it points at two Assistants rows through separate
            // columns, and at an operator, an examination and a WorkModels row through
            // LineLoader_Id. Each of these five foreign-key columns is nullable and gets its own
            // index. NormalSpeed is stored as real, while the four speed limits stay exact
            // decimal(9,2).
            CreateTable(
                "dbo.Projects",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Name = c.String(nullable: false, maxLength: 128),
                        CreateTime = c.DateTimeOffset(nullable: false, precision: 7),
                        IsReady = c.Boolean(nullable: false),
                        LastSessionGool = c.Decimal(nullable: false, precision: 9, scale: 2),
                        LastSessionLength = c.Decimal(nullable: false, precision: 9, scale: 2),
                        LastSessionRolls = c.Decimal(nullable: false, precision: 9, scale: 2),
                        NormalSpeed = c.Decimal(nullable: false, precision: 9, scale: 2, storeType: "real"),
                        FirstMaximumSpeed = c.Decimal(nullable: false, precision: 9, scale: 2),
                        FirstMinimumSpeed = c.Decimal(nullable: false, precision: 9, scale: 2),
                        SecondMaximumSpeed = c.Decimal(nullable: false, precision: 9, scale: 2),
                        SecondMinimumSpeed = c.Decimal(nullable: false, precision: 9, scale: 2),
                        FirstAssistant_Id = c.Int(),
                        SecondAssistant_Id = c.Int(),
                        Operator_Id = c.Int(),
                        Examination_Id = c.Int(),
                        LineLoader_Id = c.Int(),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Assistants", t => t.FirstAssistant_Id)
                .ForeignKey("dbo.Assistants", t => t.SecondAssistant_Id)
                .ForeignKey("dbo.Operators", t => t.Operator_Id)
                .ForeignKey("dbo.Examinations", t => t.Examination_Id)
                .ForeignKey("dbo.WorkModels", t => t.LineLoader_Id)
                .Index(t => t.FirstAssistant_Id)
                .Index(t => t.SecondAssistant_Id)
                .Index(t => t.Operator_Id)
                .Index(t => t.Examination_Id)
                .Index(t => t.LineLoader_Id);
            
            // WorkModels references VectorTables twice, through VectorTable_Id and
            // ManualCutVectorTable_Id, so a model may point at two different vector tables or at
            // the same one twice. The diagonal and discrepancy values are stored as required
            // strings of at most 50 characters, not numbers. Speed is stored as real.
            CreateTable(
                "dbo.WorkModels",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Diameter = c.Decimal(nullable: false, precision: 9, scale: 2),
                        Power = c.Decimal(nullable: false, precision: 9, scale: 2),
                        ActualPower = c.Decimal(nullable: false, precision: 9, scale: 2),
                        Speed = c.Decimal(nullable: false, precision: 9, scale: 2, storeType: "real"),
                        ActualSpeed = c.Decimal(nullable: false, precision: 9, scale: 2),
                        CutPower = c.Decimal(nullable: false, precision: 9, scale: 2),
                        WaterRatePower = c.Decimal(nullable: false, precision: 9, scale: 2),
                        IsManualCut = c.Boolean(nullable: false),
                        SquareSide = c.String(nullable: false, maxLength: 50),
                        DiagonalAdded = c.String(nullable: false, maxLength: 50),
                        DiagonalAddedProcent = c.String(nullable: false, maxLength: 50),
                        DiagonalAddedProcentExtended = c.String(nullable: false, maxLength: 50),
                        DiagonalExtended = c.String(nullable: false, maxLength: 50),
                        DiagonalExtendedProcent = c.String(nullable: false, maxLength: 50),
                        DiagonalExtendedSide = c.String(nullable: false, maxLength: 50),
                        Discrepancy = c.String(nullable: false, maxLength: 50),
                        GoalCount = c.Decimal(nullable: false, precision: 9, scale: 2),
                        VectorTable_Id = c.Int(),
                        TreeNodeContext_Id = c.Int(),
                        ManualCutVectorTable_Id = c.Int(),
                        ConnectionInvoker_Id = c.Int(),
                        FunctionInvoker_Id = c.Int(),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.VectorTables", t => t.VectorTable_Id)
                .ForeignKey("dbo.TreeNodeContexts", t => t.TreeNodeContext_Id)
                .ForeignKey("dbo.VectorTables", t => t.ManualCutVectorTable_Id)
                .ForeignKey("dbo.ConnectionInvokers", t => t.ConnectionInvoker_Id)
                .ForeignKey("dbo.FunctionInvokers", t => t.FunctionInvoker_Id)
                .Index(t => t.VectorTable_Id)
                .Index(t => t.TreeNodeContext_Id)
                .Index(t => t.ManualCutVectorTable_Id)
                .Index(t => t.ConnectionInvoker_Id)
                .Index(t => t.FunctionInvoker_Id);
            
            // An assistant's first name is unique, like an operator's. LastGoal is the only
            // nullable counter, so a missing value is stored as NULL rather than zero, while
            // CountSession and CountGoal are required. ActualResolver_Id and DeploymentSite_Id are
            // optional links.
            CreateTable(
                "dbo.Assistants",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Firstname = c.String(nullable: false, maxLength: 128),
                        CountSession = c.Int(nullable: false),
                        CountGoal = c.Int(nullable: false),
                        LastGoal = c.Int(),
                        IsActual = c.Boolean(nullable: false),
                        ActualResolver_Id = c.Int(),
                        DeploymentSite_Id = c.Int(),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.AssistantResolvers", t => t.ActualResolver_Id)
                .ForeignKey("dbo.DeploymentSites", t => t.DeploymentSite_Id)
                .Index(t => t.Firstname, unique: true)
                .Index(t => t.ActualResolver_Id)
                .Index(t => t.DeploymentSite_Id);
            
            // Both speed bounds are decimal(7,2), so MaxSpeed and MinSpeed top out at 99999.99.
            CreateTable(
                "dbo.AssistantResolvers",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        MaxSpeed = c.Decimal(nullable: false, precision: 7, scale: 2),
                        MinSpeed = c.Decimal(nullable: false, precision: 7, scale: 2),
                        IsResolve = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.Id);
            
            // DeploymentSites holds only a required count. Assistants refer to it, not the other
            // way round.
            CreateTable(
                "dbo.DeploymentSites",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Count = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.Id);
            
            // Like VectorTables, this table pairs a required count with an optional Data string of
            // at most 80 characters.
            CreateTable(
                "dbo.ConnectionInvokers",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Count = c.Int(nullable: false),
                        Data = c.String(maxLength: 80),
                    })
                .PrimaryKey(t => t.Id);
            
            // Speed is again stored as real, so it is approximate, while Count is an exact
            // required integer.
            CreateTable(
                "dbo.FunctionInvokers",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Speed = c.Decimal(nullable: false, precision: 9, scale: 2, storeType: "real"),
                        Count = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.Id);
            
            // Discret is stored as real, and Data is optional and capped at 80 characters. A
            // single WorkModels row can reference rows here through two different columns.
            CreateTable(
                "dbo.VectorTables",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Count = c.Int(nullable: false),
                        Data = c.String(maxLength: 80),
                        Discret = c.Decimal(nullable: false, precision: 9, scale: 2, storeType: "real"),
                    })
                .PrimaryKey(t => t.Id);
            
            // TreeNodeContexts stores six required integer counters and has no foreign keys of its
            // own; only WorkModels points at it.
            CreateTable(
                "dbo.TreeNodeContexts",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        StartIndex = c.Int(nullable: false),
                        ContentItemsCount = c.Int(nullable: false),
                        HeaderItemsCount = c.Int(nullable: false),
                        DataItemsCount = c.Int(nullable: false),
                        FallItemsCount = c.Int(nullable: false),
                        ReadyItemsCount = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.Id);
            
        }
        
        /// <summary>
        /// Down reverses Up in three passes: foreign keys first, then indexes, then tables. This
        /// order means no drop is blocked by a constraint that still refers to the object.
        /// </summary>
        public override void Down()
        {
            // Removing the link from Projects to WorkModels removes the only reference any table
            // holds to WorkModels.
            DropForeignKey("dbo.Projects", "LineLoader_Id", "dbo.WorkModels");
            DropForeignKey("dbo.WorkModels", "FunctionInvoker_Id", "dbo.FunctionInvokers");
            DropForeignKey("dbo.Projects", "Examination_Id", "dbo.Examinations");
            DropForeignKey("dbo.Projects", "Operator_Id", "dbo.Operators");
            // Both assistant links from Projects, this one and the FirstAssistant_Id one below,
            // must be gone before the Assistants table can be dropped.
            DropForeignKey("dbo.Projects", "SecondAssistant_Id", "dbo.Assistants");
            DropForeignKey("dbo.WorkModels", "ConnectionInvoker_Id", "dbo.ConnectionInvokers");
            DropForeignKey("dbo.Projects", "FirstAssistant_Id", "dbo.Assistants");
            DropForeignKey("dbo.Assistants", "DeploymentSite_Id", "dbo.DeploymentSites");
            DropForeignKey("dbo.Assistants", "ActualResolver_Id", "dbo.AssistantResolvers");
            DropForeignKey("dbo.WorkModels", "ManualCutVectorTable_Id", "dbo.VectorTables");
            DropForeignKey("dbo.WorkModels", "TreeNodeContext_Id", "dbo.TreeNodeContexts");
            DropForeignKey("dbo.WorkModels", "VectorTable_Id", "dbo.VectorTables");
            // These last three drops remove the links into Projects and PageSites, after which no
            // table references another.
            DropForeignKey("dbo.PageSites", "Project_Id", "dbo.Projects");
            DropForeignKey("dbo.MachineLines", "PageSite_Id", "dbo.PageSites");
            DropForeignKey("dbo.Attachments", "Project_Id", "dbo.Projects");
            // These calls name columns, and EF derives the index name from them, matching the
            // default names Up produced.
            DropIndex("dbo.Assistants", new[] { "DeploymentSite_Id" });
            DropIndex("dbo.Assistants", new[] { "ActualResolver_Id" });
            DropIndex("dbo.Assistants", new[] { "Firstname" });
            DropIndex("dbo.WorkModels", new[] { "FunctionInvoker_Id" });
            DropIndex("dbo.WorkModels", new[] { "ConnectionInvoker_Id" });
            DropIndex("dbo.WorkModels", new[] { "ManualCutVectorTable_Id" });
            DropIndex("dbo.WorkModels", new[] { "TreeNodeContext_Id" });
            DropIndex("dbo.WorkModels", new[] { "VectorTable_Id" });
            DropIndex("dbo.Projects", new[] { "LineLoader_Id" });
            DropIndex("dbo.Projects", new[] { "Examination_Id" });
            DropIndex("dbo.Projects", new[] { "Operator_Id" });
            DropIndex("dbo.Projects", new[] { "SecondAssistant_Id" });
            DropIndex("dbo.Projects", new[] { "FirstAssistant_Id" });
            DropIndex("dbo.Operators", new[] { "Firstname" });
            DropIndex("dbo.PageSites", new[] { "Project_Id" });
            DropIndex("dbo.MachineLines", new[] { "PageSite_Id" });
            DropIndex("dbo.MachineLines", new[] { "Number" });
            DropIndex("dbo.Attachments", new[] { "Project_Id" });
            // Up gave this index an explicit name, so it is dropped by that name. Dropping it by
            // its columns would target a different, derived name.
            DropIndex("dbo.Attachments", "IX_unique_path_and_name");
            // With every constraint gone, table order no longer matters, and the tables are
            // dropped in exact reverse of their creation order.
            DropTable("dbo.TreeNodeContexts");
            DropTable("dbo.VectorTables");
            DropTable("dbo.FunctionInvokers");
            DropTable("dbo.ConnectionInvokers");
            DropTable("dbo.DeploymentSites");
            DropTable("dbo.AssistantResolvers");
            DropTable("dbo.Assistants");
            DropTable("dbo.WorkModels");
            DropTable("dbo.Projects");
            DropTable("dbo.Operators");
            DropTable("dbo.PageSites");
            DropTable("dbo.MachineLines");
            DropTable("dbo.Examinations");
            DropTable("dbo.Attachments");
            // AuditLogs has no foreign keys to or from other tables, so dropping it last depends
            // on nothing before it.
            DropTable("dbo.AuditLogs");
        }
    }
}
