using System.Data.Entity.ModelConfiguration;

namespace QuaraRen.Data.Domain.Mapping
{
    public class PressureClassMapping : EntityTypeConfiguration<PressureClass>
    {
        public const int NameMaxLength = 50;

        public PressureClassMapping()
        {
            // Set the primary key
            this.HasKey(t => t.PressureClassID);

            this.Property(t => t.PressureClassID).HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.Identity);

            // Set the property info
            this.Property(t => t.Name).HasMaxLength(NameMaxLength);

            // Tables
            this.ToTable("PressureClass");
        }
    }
}
