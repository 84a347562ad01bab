/*
 * Entity Framework context for the valve sizing data: it exposes one set per stored entity,
 * registers each entity's mapping class when the model is built, and can be created from a
 * connection string plus provider name for SQL Server or SQL Server Compact. SetModificationStamp
 * fills audit fields on pending added or modified entities, so it has to run before SaveChanges
 * while those states still exist. IsLocal reports which of the two providers backs the context and
 * throws for any other connection type.
 */
using QuaraRen.Data.Domain.Interfaces;
using System;
using System.Data.Entity;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Infrastructure;

namespace QuaraRen.Data.Domain
{
    public class VelbevoEntities : DbContext
    {
        #region Constructors

        /// <summary>
        /// With no argument, DbContext picks its database by convention from the context type's
        /// name.
        /// </summary>
        public VelbevoEntities()
            : base() { }

        public VelbevoEntities(string nameOrConnectionString)
            : base(nameOrConnectionString) { }

        /// <summary>
        /// contextOwnsConnection decides whether disposing the context also disposes the passed
        /// connection.
        /// </summary>
        public VelbevoEntities(System.Data.Common.DbConnection existingConnection, bool contextOwnsConnection)
            : base(existingConnection, contextOwnsConnection) { }

        #endregion

        #region Static Methods

        /// <summary>
        /// Builds a new DbContext
        /// </summary>
        /// <param name="connectionString">The connection string for the database</param>
        public static VelbevoEntities NewByConnString(string connectionString, string providerName)
        {
            // Provider names are matched exactly and case-sensitively; SQL Server Compact accepts
            // both the versioned and the plain invariant name.
            switch (providerName)
            {
                case "System.Data.SqlClient":
                    {
                        var connfactory = new System.Data.Entity.Infrastructure.SqlConnectionFactory();
                        // Passing false means disposing the context does not dispose this
                        // connection.
                        return new VelbevoEntities(connfactory.CreateConnection(connectionString), false);
                    }
                case "System.Data.SqlServerCe.4.0":
                case "System.Data.SqlServerCe":
                    {
                        // The factory receives whichever of the two accepted names was passed.
                        var connfactory = new System.Data.Entity.Infrastructure.SqlCeConnectionFactory(providerName);
                        // Here the context owns the connection and disposes it together with
                        // itself.
                        return new VelbevoEntities(connfactory.CreateConnection(connectionString), true);
                    }

            }
            // Any other name, including null, matches no case and ends here.
            throw new ArgumentException(String.Format("Invalid data provider: {0}", providerName), "providerName");
        }

        #endregion

        #region Properties

        public DbSet<Person> People { get; set; }
        public DbSet<Company> Companies { get; set; }
        public DbSet<Project> Projects { get; set; }
        public DbSet<ValveSizing> ValveSizings { get; set; }
        public DbSet<ValveSizingCase> ValveSizingCases { get; set; }

        public DbSet<Fluid> Fluids { get; set; }
        public DbSet<FluidDensityLiquid> FluidDensities { get; set; }
        public DbSet<FluidSpecificGravity> FluidSpecificGravities { get; set; }
        public DbSet<FluidVaporPressure> FluidVaporPressures { get; set; }
        public DbSet<FluidViscosityGas> FluidViscositiesGas { get; set; }
        public DbSet<FluidViscosityLiquid> FluidViscositiesLiquid { get; set; }
        public DbSet<CompressibilityFactor> CompressibilityFactors { get; set; }
        public DbSet<PipeSchedule> PipeSchedules { get; set; }
        public DbSet<PipeNominal> PipeNominals { get; set; }
        public DbSet<PipeWallThickness> PipeWallThicknesses { get; set; }
        public DbSet<PressureClass> PressureClasses { get; set; }
        public DbSet<PressureRating> PressureRatings { get; set; }

        public DbSet<MaterialGroup> MaterialGroups { get; set; }
        public DbSet<ValveModel> ValveModels { get; set; }
        public DbSet<ValveNominalSize> ValveNominalSizes { get; set; }
        public DbSet<ValveBodyDia> ValveBodyDiameters { get; set; }
        public DbSet<ValveTrimStyle> ValveTrimStyles { get; set; }
        public DbSet<ValveTrimNoiseSPLDrop> ValveTrimNoiseSPLDrops { get; set; }
        public DbSet<CvInfo> CvInfo { get; set; }

        public DbSet<Setting> Settings { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Decided by the exact runtime type of the connection: SQL Server Compact counts as local,
        /// SQL Server as not local.
        /// </summary>
        public bool IsLocal
        {
            get
            {
                var connType = Database.Connection.GetType();
                
                if(connType == typeof(System.Data.SqlServerCe.SqlCeConnection))
                    return true;
                if(connType == typeof(System.Data.SqlClient.SqlConnection))
                    return false;

                // Any other connection type, including a subclass of either, lands here because
                // only exact type equality is tested.
                throw new Exception("Unsupported Connection Type.");
            }
        }

        /// <summary>
        /// Stamps every added or modified entity implementing IModificationStamped with one user
        /// name and one time, so all entries stamped in a single call carry identical values.
        /// </summary>
        public void SetModificationStamp(string who, DateTime? now = null)
        {
            var context = ((IObjectContextAdapter)this).ObjectContext;

            // A null who falls back to the name of the Windows account running the process.
            if (who == null)
                who = System.Security.Principal.WindowsIdentity.GetCurrent().Name;

            // Defaults to the current UTC time, taken once so every entity gets the same instant.
            if (!now.HasValue)
                now = DateTime.UtcNow;

            // Processes all the added and modified entities
            foreach (var entry in context.ObjectStateManager.GetObjectStateEntries(EntityState.Added | EntityState.Modified))
            {
                // Ignore these bugs, relationship bugs in EF 4.3
                if (entry.IsRelationship)
                    continue;
                // Make sure it is a Modification Stamped Entity
                var entity = entry.Entity as IModificationStamped;
                // Entities without IModificationStamped are saved without audit fields.
                if (entity != null)
                {
                    // Updating
                    if (entry.State == EntityState.Modified)
                    {
                        // Updates only touch the Modified fields, so CreatedDate and CreatedBy
                        // keep their original values.
                        entity.ModifiedDate = now.Value;
                        entity.ModifiedBy = who;
                    }
                    // Creating
                    else
                    {
                        // The query asks only for Added and Modified entries, so this branch
                        // handles Added ones; their Modified fields are not set here.
                        entity.CreatedDate = now.Value;
                        entity.CreatedBy = who;
                    }
                }
            }
        }

        /// <summary>
        /// Provides access to the underlying ObjectContext by EF
        /// </summary>
        public ObjectContext ObjectContext
        {
            // Same adapter cast that SetModificationStamp uses internally.
            get { return ((IObjectContextAdapter)this).ObjectContext; }
        }

        /// <summary>
        /// Every entity type needs its mapping added here; Address, FlowUnit and PressureUnit have
        /// mappings but no DbSet, so they enter the model only through this registration or through
        /// references from other entities.
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            modelBuilder.Configurations.Add(new Mapping.PersonMapping());
            modelBuilder.Configurations.Add(new Mapping.CompanyMapping());
            modelBuilder.Configurations.Add(new Mapping.ProjectMapping());
            modelBuilder.Configurations.Add(new Mapping.ValveSizingMapping());
            modelBuilder.Configurations.Add(new Mapping.ValveSizingCaseMapping());

            modelBuilder.Configurations.Add(new Mapping.FluidDensityLiquidMapping());
            modelBuilder.Configurations.Add(new Mapping.FluidSpecificGravityMapping());
            modelBuilder.Configurations.Add(new Mapping.FluidVaporPressureMapping());
            modelBuilder.Configurations.Add(new Mapping.FluidViscosityGasMapping());
            modelBuilder.Configurations.Add(new Mapping.FluidViscosityLiquidMapping());
            modelBuilder.Configurations.Add(new Mapping.CompressibilityFactorMapping());
            modelBuilder.Configurations.Add(new Mapping.FluidMapping());
            modelBuilder.Configurations.Add(new Mapping.PipeScheduleMapping());
            modelBuilder.Configurations.Add(new Mapping.PipeNominalMapping());
            modelBuilder.Configurations.Add(new Mapping.PipeWallThicknessMapping());
            modelBuilder.Configurations.Add(new Mapping.PressureClassMapping());
            modelBuilder.Configurations.Add(new Mapping.PressureRatingMapping());

            modelBuilder.Configurations.Add(new Mapping.MaterialGroupMapping());
            modelBuilder.Configurations.Add(new Mapping.ValveModelMapping());
            modelBuilder.Configurations.Add(new Mapping.ValveNominalSizeMapping());
            modelBuilder.Configurations.Add(new Mapping.ValveBodyDiaMapping());
            modelBuilder.Configurations.Add(new Mapping.ValveTrimStyleMapping());
            modelBuilder.Configurations.Add(new Mapping.ValveTrimNoiseSPLDropMapping());
            modelBuilder.Configurations.Add(new Mapping.CvInfoMapping());

            modelBuilder.Configurations.Add(new Mapping.SettingMapping());

            modelBuilder.Configurations.Add(new Mapping.AddressMapping());
            modelBuilder.Configurations.Add(new Mapping.FlowUnitMapping());
            modelBuilder.Configurations.Add(new Mapping.PressureUnitMapping());
        }

        #endregion
    
    }
}
