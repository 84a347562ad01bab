/*
 * Configures how Entity Framework stores valve models in the ValveModel table, with an identity
 * key, a name capped at 50 characters, a join table to pressure classes, and child collections
 * deleted with their model.
 */
using System.Data.Entity.ModelConfiguration;
using System.ComponentModel.DataAnnotations;

namespace QuaraRen.Data.Domain.Mapping
{
    public class ValveModelMapping : EntityTypeConfiguration<ValveModel>
    {
        public ValveModelMapping()
        {
            // Primary Key
            HasKey(t => t.ValveModelID);

            // The database assigns ValveModelID on insert, so a new model needs no key set
            // beforehand.
            Property(t => t.ValveModelID).HasDatabaseGeneratedOption(
                System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.Identity);

            // Properties
            Property(t => t.Name).HasMaxLength(50);

            // Attribute Value Accessors
            Property(t => t.ValveStyleInt).HasColumnName("ValveStyleEnumInt");

            // Relationships
                HasMany(t => t.PressureClasses)
                .WithMany()
                .Map(mc =>
                {
                    // Each join row pairs a ValveModelID with a PressureClassID, and the empty
                    // WithMany() gives pressure classes no link back to their models.
                    mc.MapLeftKey("ValveModelID");
                    mc.MapRightKey("PressureClassID");
                    mc.ToTable("ModelToPressureClass");
                });
            // Nominal sizes, body diameters and Cv entries each need a model through ValveModelID.
            HasMany(p => p.NominalSizes)
                .WithRequired(c => c.ValveModel).HasForeignKey(c => c.ValveModelID)
                .WillCascadeOnDelete(true);
            HasMany(p => p.BodyDiameters)
                .WithRequired(c => c.ValveModel).HasForeignKey(c => new { c.ValveModelID })
                .WillCascadeOnDelete(true);
            HasMany(p => p.CvInfo)
                .WithRequired(c => c.ValveModel)
                .HasForeignKey(c => new { c.ValveModelID }).WillCascadeOnDelete(true);
            
            // Table mapping
            ToTable("ValveModel");
            }
    }
}
