namespace QuaraRen.Data.Domain.Mapping
{
    using System.Data.Entity.ModelConfiguration;
    using System.ComponentModel.DataAnnotations.Schema;

    public class ValveTrimNoiseSPLDropMapping : EntityTypeConfiguration<ValveTrimNoiseSPLDrop>
    {
        /// <summary>
        /// One SPL drop per trim style and Pc ratio.
        /// </summary>
        public ValveTrimNoiseSPLDropMapping()
        {
            // Primary Key
            this.HasKey(t => new { t.ValveTrimStyleID, t.PcRatio });

            //// Properties
            this.Property(t => t.ValveTrimStyleID)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);

            this.Property(t => t.PcRatio)
                .HasPrecision(11,8);

            this.Property(t => t.SPLDrop)
                .HasPrecision(11,8);

            //// Relationships
            // Deleting a trim style deletes its SPL drops with it.
            this.HasRequired(t => t.ValveTrimStyle)
                .WithMany(t => t.NoiseSPLDrops)
                .HasForeignKey(t => t.ValveTrimStyleID)
                .WillCascadeOnDelete(true);

            // Table & Column Mappings
            this.ToTable(@"ValveTrimNoiseSPLDrop");
        }
    }
}
