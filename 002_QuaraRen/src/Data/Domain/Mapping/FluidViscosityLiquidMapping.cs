/*
 * Maps FluidViscosityLiquid to its own table, FluidViscositiesLiquid, with inherited columns
 * copied in. Each row requires a Fluid through FluidID and is deleted along with it.
 */
using System.Data.Entity.ModelConfiguration;

namespace QuaraRen.Data.Domain.Mapping
{
    public class FluidViscosityLiquidMapping : FluidValueEntryBaseMapping<FluidViscosityLiquid>
    {
        public FluidViscosityLiquidMapping()
        {
            Map(
                m =>
                {
                    // Inherited properties become columns of this table rather than living in a
                    // shared base table.
                    m.MapInheritedProperties();
                }
                ).ToTable("FluidViscositiesLiquid");

            //Foreign Key                                                                                                                   
            HasRequired(t => t.Fluid)
                .WithMany(p => p.FluidViscositiesLiquid)
                .HasForeignKey(x => x.FluidID)
                .WillCascadeOnDelete();


        }

    }

}
