namespace QuaraRen.Data.Domain.Mapping
{
    using System.Data.Entity.ModelConfiguration;
    using System.ComponentModel.DataAnnotations.Schema;

    public class PipeWallThicknessMapping : EntityTypeConfiguration<PipeWallThickness>
    {
        /// <summary>
        /// One row per nominal size and schedule; the size and schedule keep the precision and
        /// length of the keys they refer to.
        /// </summary>
        public PipeWallThicknessMapping()
        {
            // Primary Key
            this.HasKey(t => t.PipeWallThicknessID);

            //// Properties
            this.Property(t => t.PipeWallThicknessID)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);

            this.Property(t => t.PipeNominalSize)
                .HasPrecision(11,8);

            this.Property(t => t.PipeScheduleName)
                .HasMaxLength(PipeSchedule.sqlName);

            this.Property(t => t.Wall)
                .HasPrecision(11,8);

            //// Relationships
            this.HasOptional(t => t.PipeNominal)
                .WithMany(t => t.WallThicknesses)
                .HasForeignKey(t => t.PipeNominalSize)
                .WillCascadeOnDelete(false);

            this.HasOptional(t => t.PipeSchedule)
                .WithMany()
                .HasForeignKey(t => t.PipeScheduleName)
                .WillCascadeOnDelete(false);

            // Table & Column Mappings
            this.ToTable(@"PipeWallThickness");
        }
    }
}
