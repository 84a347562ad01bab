/*
 * Configures the Entity Framework mapping of ValveNominalSize to the ValveNominalSizes table,
 * keyed by nominal size together with valve model ID, with each row tied to one required valve
 * model.
 */
using System.Linq.Expressions;
using QuaraRen.Data.Domain;
using System.Data.Entity.Infrastructure;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration.Conventions;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.ModelConfiguration;
using System.Data.Entity.ModelConfiguration.Configuration;
using System.Data.Entity;

namespace QuaraRen.Data.Domain.Mapping
{
    public class ValveNominalSizeMapping : EntityTypeConfiguration<ValveNominalSize>
    {
        public ValveNominalSizeMapping()
        {
            this.HasKey(p => new { p.NominalSize, p.ValveModelID });
            // The application supplies the key, and precision 9 with scale 4 allows values up to
            // 99999.9999.
            this.Property(p => p.NominalSize)
                .HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None)
                .HasPrecision(9, 4);
            // Deleting a valve model deletes its nominal sizes.
            this.HasRequired(p => p.ValveModel)
                .WithMany(v => v.NominalSizes)
                .HasForeignKey(p => p.ValveModelID).WillCascadeOnDelete(true);

            this.ToTable("ValveNominalSizes");
        }
    }
}
