/*
 * Configures Entity Framework to store vapor pressure entries in their own FluidVaporPressure
 * table, with the inherited columns copied into it.
 */
using System.Data.Entity.ModelConfiguration;
using System.Data.Entity.ModelConfiguration.Configuration;
using QuaraRen.Data.Domain;

namespace QuaraRen.Data.Domain.Mapping
{
    public class FluidVaporPressureMapping : FluidValueEntryBaseMapping<FluidVaporPressure>
    {
        public FluidVaporPressureMapping()
        {
            Map(m => { m.MapInheritedProperties(); }).ToTable("FluidVaporPressure");

            // Each entry needs a Fluid, and deleting that Fluid deletes its entries through
            // FluidID.
            HasRequired(p => p.Fluid).WithMany(p => p.FluidVaporPressures)
                .HasForeignKey(c => c.FluidID).WillCascadeOnDelete(true);
        }
    }
}
