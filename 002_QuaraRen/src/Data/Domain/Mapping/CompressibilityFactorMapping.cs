/*
 * Configures how Entity Framework stores CompressibilityFactor rows in the CompressibilityFactor
 * table, keyed by the Pr and Tr pair so each pair appears only once.
 */
namespace QuaraRen.Data.Domain.Mapping
{
    using System.Data.Entity.ModelConfiguration;
    using System.ComponentModel.DataAnnotations.Schema;

    class CompressibilityFactorMapping : EntityTypeConfiguration<CompressibilityFactor>
    {
        public CompressibilityFactorMapping()
        {
            // Primary Key
            this.HasKey(t => new { t.Pr, t.Tr});

            //// Properties
            this.Property(t => t.Pr)
                .HasPrecision(11,8);

            this.Property(t => t.Tr)
                .HasPrecision(11,8);

            // Precision 11,8 keeps eight digits after the decimal point and three before, so
            // 999.99999999 is the largest value that fits.
            this.Property(t => t.Z)
                .HasPrecision(11,8);

            // Table & Column Mappings
            this.ToTable(@"CompressibilityFactor");
            }
    }
}
