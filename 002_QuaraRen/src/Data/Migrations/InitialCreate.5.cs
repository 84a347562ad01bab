/*
 * Builds the database's first schema through Entity Framework code-first migrations: Up creates
 * nine tables of defaults, noise tables, flow-coefficient settings and related settings, and Down
 * removes them again. The explicit IMigrationMetadata members tell Entity Framework which
 * identifier orders and records this migration, and which stored model snapshot to compare with
 * when the next model change is scaffolded. Only ValveNoiseSPLTable is linked to another table,
 * through a cascading foreign key to ValveNoiseSPLTableModel; every other table stands alone with
 * an identity primary key. Down undoes that link before it drops the tables.
 */
namespace QuaraRen.Data.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    public sealed partial class InitialCreate : DbMigration, IMigrationMetadata
    {
        /// <summary>
        /// Reads the resource file embedded under this class's type name, which is where the Target
        /// model snapshot is kept; renaming the class or its namespace without moving the resources
        /// would break the lookup.
        /// </summary>
        private readonly ResourceManager Resources = new ResourceManager(typeof(InitialCreate));
        
        /// <summary>
        /// Entity Framework uses this identifier to sort migrations and writes it to its migration
        /// history table once Up has run, so changing it makes an applied database look as if this
        /// migration had never run.
        /// </summary>
        string IMigrationMetadata.Id
        {
            // The string has to stay identical to the value already recorded in deployed
            // databases, or Entity Framework will try to apply this migration a second time.
            get { return "201606151506277_InitialCreate"; }
        }
        
        /// <summary>
        /// The model state before this migration; there is no earlier model because this is the
        /// first migration.
        /// </summary>
        string IMigrationMetadata.Source
        {
            // Null here tells Entity Framework that no earlier model snapshot exists to compare
            // against.
            get { return null; }
        }
        
        /// <summary>
        /// The model state after this migration, which is compared with the current model to find
        /// changes when a later migration is scaffolded.
        /// </summary>
        string IMigrationMetadata.Target
        {
            // The snapshot is read as an encoded string stored under the resource key "Target", so
            // the key name has to match the one in the resource file.
            get { return Resources.GetString("Target"); }
        }

        /// <summary>
        /// Each CreateTable names the columns through an anonymous type, and those property names
        /// become the column names; the lambda in PrimaryKey and Index picks columns by the same
        /// names.
        /// </summary>
        public override void Up()
        {
            // Every decimal in this migration uses precision 18 and scale 2, so values keep only
            // two decimal places and at most 16 digits before the point; a factor such as 0.875
            // cannot be stored exactly. c.String() with no maxLength becomes an unbounded string
            // column, while c.Boolean() with no argument allows nulls.
            CreateTable(
                "dbo.Defaults",
                c => new
                    {
                        FlowNoiseSPLTableID = c.Int(nullable: false, identity: true),
                        PreferredTableStartingFrequency = c.Decimal(nullable: false, precision: 18, scale: 2),
                        PreferredTableEndingFrequency = c.Decimal(nullable: false, precision: 18, scale: 2),
                        MinBandFrequency = c.Decimal(nullable: false, precision: 18, scale: 2),
                        MaxBandFrequency = c.Decimal(nullable: false, precision: 18, scale: 2),
                        PressureDropMargin_Percent = c.Decimal(nullable: false, precision: 18, scale: 2),
                        MaxLpsK = c.Decimal(nullable: false, precision: 18, scale: 2),
                        MaxLiquidMachNumber = c.Decimal(nullable: false, precision: 18, scale: 2),
                        MaxValveExitMachNumber = c.Decimal(nullable: false, precision: 18, scale: 2),
                        MaxPipeExitMachNumber = c.Decimal(nullable: false, precision: 18, scale: 2),
                        MaxGasMachNumber = c.Decimal(nullable: false, precision: 18, scale: 2),
                        DesignLinearDampingMaxFactor = c.Decimal(nullable: false, precision: 18, scale: 2),
                        MaxRecoveryFactor = c.Decimal(nullable: false, precision: 18, scale: 2),
                        MaxPipeReturnVelocity_metersPerSecond = c.Decimal(nullable: false, precision: 18, scale: 2),
                        DifferenceBetweenSoSDegF = c.Decimal(nullable: false, precision: 18, scale: 2),
                        AppName = c.String(maxLength: 100),
                        PgDatabaseName = c.String(maxLength: 100),
                        NPathDatabaseName = c.String(maxLength: 100),
                        V = c.String(maxLength: 10),
                        VMin = c.String(),
                        DeBugger = c.Boolean(),
                        UndoMax = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.FlowNoiseSPLTableID);
            
            // A standalone table with no foreign key, so nothing in the database connects its rows
            // to the Defaults table.
            CreateTable(
                "dbo.FlowNoiseActiveChallengeToken",
                c => new
                    {
                        FlowNoiseSPLTableRowID = c.Int(nullable: false, identity: true),
                        Frequency = c.Decimal(nullable: false, precision: 18, scale: 2),
                        Offset = c.Decimal(nullable: false, precision: 18, scale: 2),
                        Metal = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.FlowNoiseSPLTableRowID);
            
            // Parent table for the rows in dbo.ValveNoiseSPLTable. DateUpdated is a real date
            // column that allows nulls, while TimeCreated and DateCreated are text limited to 50
            // characters, so the database neither checks nor sorts those two as dates.
            CreateTable(
                "dbo.ValveNoiseSPLTableModel",
                c => new
                    {
                        ValveNoiseSPLTableID = c.Int(nullable: false, identity: true),
                        VersionNumber = c.String(maxLength: 100),
                        Lp = c.Decimal(nullable: false, precision: 18, scale: 2),
                        Lrap = c.Decimal(nullable: false, precision: 18, scale: 2),
                        Lbb = c.Decimal(nullable: false, precision: 18, scale: 2),
                        Lbbc = c.Decimal(nullable: false, precision: 18, scale: 2),
                        Ach = c.Decimal(nullable: false, precision: 18, scale: 2),
                        Lps = c.Decimal(nullable: false, precision: 18, scale: 2),
                        Lt = c.Decimal(nullable: false, precision: 18, scale: 2),
                        Fsd = c.Boolean(),
                        DateUpdated = c.DateTime(),
                        PipingConfigK = c.Decimal(nullable: false, precision: 18, scale: 2),
                        TimeCreated = c.String(maxLength: 50),
                        DateCreated = c.String(maxLength: 50),
                        PipingConfiguration = c.Int(),
                        OuterDiameter = c.Decimal(nullable: false, precision: 18, scale: 2),
                        CutOffFrequency = c.Decimal(nullable: false, precision: 18, scale: 2),
                    })
                .PrimaryKey(t => t.ValveNoiseSPLTableID);
            
            // Holds one row per octave band centre frequency for a parent in
            // dbo.ValveNoiseSPLTableModel. Cascade delete removes all of a parent's rows when the
            // parent is deleted, and the index on ValveNoiseSPLTableID speeds up loading those
            // rows. This table is created after its parent so that the table named in the
            // constraint already exists.
            CreateTable(
                "dbo.ValveNoiseSPLTable",
                c => new
                    {
                        ValveNoiseSPLTableRowID = c.Int(nullable: false, identity: true),
                        ValveNoiseSPLTableID = c.Int(nullable: false),
                        OctaveBandCenterFrequency = c.Decimal(nullable: false, precision: 18, scale: 2),
                        NSV = c.Decimal(nullable: false, precision: 18, scale: 2),
                        NSVA = c.Decimal(nullable: false, precision: 18, scale: 2),
                        NSVAT = c.Decimal(nullable: false, precision: 18, scale: 2),
                        NSVB = c.Decimal(nullable: false, precision: 18, scale: 2),
                        IsPreferredFrequency = c.Boolean(),
                    })
                .PrimaryKey(t => t.ValveNoiseSPLTableRowID)
                .ForeignKey("dbo.ValveNoiseSPLTableModel", t => t.ValveNoiseSPLTableID, cascadeDelete: true)
                .Index(t => t.ValveNoiseSPLTableID);
            
            // A standalone list that pairs each octave band centre frequency with a Delta value;
            // no unique index is declared, so the database will accept the same frequency twice.
            CreateTable(
                "dbo.PipingTransmissionLoss",
                c => new
                    {
                        PipingTransmissionLossTableID = c.Int(nullable: false, identity: true),
                        OctaveBandCenterFrequency = c.Decimal(nullable: false, precision: 18, scale: 2),
                        Delta = c.Decimal(nullable: false, precision: 18, scale: 2),
                    })
                .PrimaryKey(t => t.PipingTransmissionLossTableID);
            
            // CF_CaseID and the other CF_ integer columns are plain non-nullable ints with no
            // foreign key, so the database does not check that they refer to rows elsewhere. The
            // paired CF_USC_ and CF_SI_ sets each hold nine decimals with the two-place scale used
            // throughout this migration.
            CreateTable(
                "dbo.TempSettings",
                c => new
                    {
                        TempSettingsTableID = c.Int(nullable: false, identity: true),
                        CriticalFlowPressureRatioSquared = c.Decimal(nullable: false, precision: 18, scale: 2),
                        Xt = c.Decimal(nullable: false, precision: 18, scale: 2),
                        CF_CaseID = c.Int(nullable: false),
                        CF_CaseNumber = c.Int(nullable: false),
                        CF_Bore = c.Decimal(nullable: false, precision: 18, scale: 2),
                        CF_TripleOffsetDesignID = c.Int(nullable: false),
                        CF_TripleOffsetDesignDescription = c.String(maxLength: 100),
                        CF_PortType = c.Int(nullable: false),
                        CF_UnbalancedForces = c.Boolean(nullable: false),
                        CF_BallType = c.Int(nullable: false),
                        CF_FullPortBallID = c.Int(nullable: false),
                        CF_default_cf = c.Boolean(nullable: false),
                        CF_BoreUnit = c.String(maxLength: 100),
                        CF_MaterialSet = c.String(maxLength: 100),
                        CF_CvBasis = c.Int(nullable: false),
                        CF_USC_C1 = c.Decimal(nullable: false, precision: 18, scale: 2),
                        CF_USC_C2 = c.Decimal(nullable: false, precision: 18, scale: 2),
                        CF_USC_C3 = c.Decimal(nullable: false, precision: 18, scale: 2),
                        CF_USC_C4 = c.Decimal(nullable: false, precision: 18, scale: 2),
                        CF_USC_C5 = c.Decimal(nullable: false, precision: 18, scale: 2),
                        CF_USC_C6 = c.Decimal(nullable: false, precision: 18, scale: 2),
                        CF_USC_C7 = c.Decimal(nullable: false, precision: 18, scale: 2),
                        CF_USC_C8 = c.Decimal(nullable: false, precision: 18, scale: 2),
                        CF_USC_C9 = c.Decimal(nullable: false, precision: 18, scale: 2),
                        CF_SI_C1 = c.Decimal(nullable: false, precision: 18, scale: 2),
                        CF_SI_C2 = c.Decimal(nullable: false, precision: 18, scale: 2),
                        CF_SI_C3 = c.Decimal(nullable: false, precision: 18, scale: 2),
                        CF_SI_C4 = c.Decimal(nullable: false, precision: 18, scale: 2),
                        CF_SI_C5 = c.Decimal(nullable: false, precision: 18, scale: 2),
                        CF_SI_C6 = c.Decimal(nullable: false, precision: 18, scale: 2),
                        CF_SI_C7 = c.Decimal(nullable: false, precision: 18, scale: 2),
                        CF_SI_C8 = c.Decimal(nullable: false, precision: 18, scale: 2),
                        CF_SI_C9 = c.Decimal(nullable: false, precision: 18, scale: 2),
                        CF_UserFd = c.Decimal(nullable: false, precision: 18, scale: 2),
                        CF_UserC1 = c.Decimal(nullable: false, precision: 18, scale: 2),
                        CF_UserC2 = c.Decimal(nullable: false, precision: 18, scale: 2),
                        CF_UserC3 = c.Decimal(nullable: false, precision: 18, scale: 2),
                        CF_UserC4 = c.Decimal(nullable: false, precision: 18, scale: 2),
                        Cv_MathematicalEquation = c.Boolean(nullable: false),
                        Cv_Table = c.Boolean(nullable: false),
                        Cv_Dynamic = c.Boolean(nullable: false),
                        Cv_QiSingleSeat = c.Decimal(nullable: false, precision: 18, scale: 2),
                        ReInMaxSingleSeat = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.TempSettingsTableID);
            
            // The five short text columns are limited to 5 characters; the database rejects an
            // insert or update with a longer value instead of storing it.
            CreateTable(
                "dbo.ConvergedSpeedOfSound",
                c => new
                    {
                        ConvergedSpeedOfSoundTableID = c.Int(nullable: false, identity: true),
                        SchmidtCorrelationFactor = c.Decimal(nullable: false, precision: 18, scale: 2),
                        IterationMaxValue = c.Int(nullable: false),
                        DifferenceBetweenSoS = c.Decimal(nullable: false, precision: 18, scale: 2),
                        DifferenceBetweenSoSDegF = c.Decimal(nullable: false, precision: 18, scale: 2),
                        FlAltCo = c.String(maxLength: 5),
                        FlAltCoSI = c.String(maxLength: 5),
                        ReCo = c.String(maxLength: 5),
                        vCo = c.String(maxLength: 5),
                        vCoSI = c.String(maxLength: 5),
                    })
                .PrimaryKey(t => t.ConvergedSpeedOfSoundTableID);
            
            // Looked up by the ValveType and FlowDirection integer codes; neither column has an
            // index or a uniqueness rule, so a duplicate pair can be stored.
            CreateTable(
                "dbo.FlowCoefficientFd",
                c => new
                    {
                        FlowCoefficientFdTableID = c.Int(nullable: false, identity: true),
                        ValveType = c.Int(nullable: false),
                        FlowDirection = c.Int(nullable: false),
                        ReynoldsNumberFactorFt = c.Decimal(nullable: false, precision: 18, scale: 2),
                    })
                .PrimaryKey(t => t.FlowCoefficientFdTableID);
            
            // Most override and method columns allow nulls, so readers of this table have to
            // handle a missing value. ValveNoiseAtdistanceDouble is a floating-point column,
            // unlike the fixed two-place decimals used elsewhere.
            CreateTable(
                "dbo.RenewableSetting",
                c => new
                    {
                        RenewableSettingTableID = c.Int(nullable: false, identity: true),
                        ValveNoiseLpsMax = c.Decimal(nullable: false, precision: 18, scale: 2),
                        ValveNoiseLpsOverride = c.Boolean(),
                        ValveNoiseLpsCalcMethod = c.Int(),
                        ValveNoisePipingLpsOverride = c.Boolean(),
                        ValveNoisePipingLpsCalcMethod = c.Int(),
                        ValveNoiseAtdistance = c.String(maxLength: 50),
                        ValveNoiseLPdsMax = c.Decimal(nullable: false, precision: 18, scale: 2),
                        ValveNoiseLpdsOverride = c.Boolean(),
                        ValveNoisePipingLpdsCalcMethod = c.Int(),
                        PipingValveConfiguration = c.Int(),
                        ValveNoisePipingLpdsOverride = c.Boolean(),
                        ValveNoiseAtdistanceDouble = c.Double(),
                        SoundPressureLevelDownStreamOverride = c.Decimal(nullable: false, precision: 18, scale: 2),
                    })
                .PrimaryKey(t => t.RenewableSettingTableID);
        }
        
        /// <summary>
        /// Reverses Up. The foreign key and its index are removed before any table is dropped,
        /// because the database will not drop a table that another table's constraint still refers
        /// to.
        /// </summary>
        public override void Down()
        {
            // The arguments name the dependent table, its column and the principal table, matching
            // the ForeignKey declared in Up, so that Entity Framework builds the same constraint
            // name it generated there.
            DropForeignKey("dbo.ValveNoiseSPLTable", "ValveNoiseSPLTableID", "dbo.ValveNoiseSPLTableModel");
            // The index drop takes the same column array that Index was given in Up, so the
            // generated index name matches.
            DropIndex("dbo.ValveNoiseSPLTable", new[] { "ValveNoiseSPLTableID" });
            // The tables are dropped in the reverse of their creation order, which puts the child
            // table ValveNoiseSPLTable ahead of its parent ValveNoiseSPLTableModel.
            DropTable("dbo.RenewableSetting");
            DropTable("dbo.FlowCoefficientFd");
            DropTable("dbo.ConvergedSpeedOfSound");
            DropTable("dbo.TempSettings");
            DropTable("dbo.PipingTransmissionLoss");
            // Dropping this table also removes all of its rows; a database that is migrated down
            // loses the noise table data it held.
            DropTable("dbo.ValveNoiseSPLTable");
            DropTable("dbo.ValveNoiseSPLTableModel");
            DropTable("dbo.FlowNoiseActiveChallengeToken");
            DropTable("dbo.Defaults");
        }
    }
}
