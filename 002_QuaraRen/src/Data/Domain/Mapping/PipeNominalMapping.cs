namespace QuaraRen.Data.Domain.Mapping
{
    using System.Data.Entity.ModelConfiguration;
    using System.ComponentModel.DataAnnotations.Schema;

    public class PipeNominalMapping : EntityTypeConfiguration<PipeNominal>
    {
        /// <summary>
        /// Nominal size is the key and is not generated, so callers must supply it.
        /// </summary>
        public PipeNominalMapping()
        {
            // Primary Key
            this.HasKey(t => t.NominalSize);

            //// Properties
            this.Property(t => t.NominalSize)
                .HasPrecision(11,8)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);

            this.Property(t => t.OD)
                .HasPrecision(11,8);

            //// Relationships
            this.HasMany(t => t.WallThicknesses)
                .WithOptional(t => t.PipeNominal)
                .WillCascadeOnDelete(false);

            // Table & Column Mappings
            this.ToTable(@"PipeNominal");
        }
    }
}
