using System.Data.Entity.ModelConfiguration;
using QuaraRen.Data.Domain;

namespace QuaraRen.Data.Domain.Mapping
{
    /// <summary>
    /// entity types configuration for Fluid viscosity enetry object used to compute Reynold's number ratio (Fr)
    /// </summary>
    internal class FluidViscosityGasMapping : FluidValueEntryBaseMapping<FluidViscosityGas>
    {
        /// <summary>
        /// Each concrete type gets its own table, with the inherited columns copied into
        /// FluidViscosityGases.
        /// </summary>
        public FluidViscosityGasMapping()
        {
            this.Map(m =>
            {
                m.MapInheritedProperties();
            }).ToTable("FluidViscosityGases");

            // Relationships

            this.HasRequired<Fluid>(fvg => fvg.Fluid)
                .WithMany(f => f.FluidViscositiesGas)
                .HasForeignKey(fvg => fvg.FluidID)
                .WillCascadeOnDelete();
        }
    }
}
