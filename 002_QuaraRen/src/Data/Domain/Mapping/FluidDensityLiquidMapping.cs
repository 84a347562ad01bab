/*
 * Maps liquid density entries to their own FluidDensityLiquid table, each requiring a Fluid;
 * deleting a Fluid deletes its density rows.
 */
using System.Data.Entity.ModelConfiguration;
using System.ComponentModel.DataAnnotations.Schema;

namespace QuaraRen.Data.Domain.Mapping
{
    public class FluidDensityLiquidMapping : FluidValueEntryBaseMapping<FluidDensityLiquid>
    {
        public FluidDensityLiquidMapping()
        {
            // Table & Column Mappings
            Map(m =>
            {
                // Puts inherited base columns in this table, so each row holds all its values
                // without a shared base table.
                m.MapInheritedProperties();
            })
               .ToTable("FluidDensityLiquid");

            // Relationships
            this.HasRequired(t => t.Fluid)
                .WithMany(t => t.FluidDensitiesLiquid)
                .HasForeignKey(d => d.FluidID)
                .WillCascadeOnDelete();

        }
    }
}
