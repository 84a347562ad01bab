/*
 * Entity Framework mapping for specific gravity entries: the key and column rules come from the
 * generic base mapping, and this class names the table and ties each entry to its fluid.
 */
using System.Data.Entity.ModelConfiguration;
using QuaraRen.Data.Domain;

namespace QuaraRen.Data.Domain.Mapping
{
    /// <summary>
    /// Fluid specific gravity mapping
    /// </summary>
    public class FluidSpecificGravityMapping : FluidValueEntryBaseMapping<FluidSpecificGravity>
    {
        #region Constructors

        public FluidSpecificGravityMapping()
        {
            // MapInheritedProperties puts inherited columns in this table; the relationship below
            // cascades, so deleting a fluid deletes its entries.
            this.Map(m => m.MapInheritedProperties()).ToTable("FluidSpecificGravity");

            // Relationships
            this.HasRequired(fd => fd.Fluid)
                .WithMany(f => f.FluidSpecificGravities)
                .HasForeignKey(fd => fd.FluidID)
                .WillCascadeOnDelete();
        }

        #endregion
    }
}
