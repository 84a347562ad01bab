/*
 * Maps ValveBodyDia to its table with a composite key of model, nominal size and pressure class,
 * and three required relationships that each cascade deletes.
 */
using System.Data.Entity.ModelConfiguration;

namespace QuaraRen.Data.Domain.Mapping
{
    public class ValveBodyDiaMapping : EntityTypeConfiguration<ValveBodyDia>
    {
        public ValveBodyDiaMapping()
        {
            // Primary Key
            this.HasKey(t => new { t.ValveModelID, t.NominalSize, t.PressureClassID });

            // Relationships
            this.HasRequired(t => t.ValveModel)
                .WithMany(t => t.BodyDiameters)
                .HasForeignKey(d => d.ValveModelID).WillCascadeOnDelete(true);

            // This composite foreign key must list its columns in the same order as the key
            // configured for ValveNominalSize.
            this.HasRequired(d => d.ValveNominalSize)
                .WithMany()
                .HasForeignKey(d => new { d.NominalSize, d.ValveModelID }).WillCascadeOnDelete(true);

            this.HasRequired(d => d.PressureClass)
                .WithMany()
                .HasForeignKey(d => d.PressureClassID).WillCascadeOnDelete(true);

            // Precision 9 and scale 2 allow values up to 9999999.99.
            this.Property(t => t.BodyDiameter).HasPrecision(9, 2);
            
            // Table & Column Mappings
            this.ToTable("ValveBodyDia");
        }
    }
}
