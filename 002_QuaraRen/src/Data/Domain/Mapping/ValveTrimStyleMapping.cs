/*
 * Configures how Entity Framework maps ValveTrimStyle to the ValveTrimStyle table. Callers supply
 * the ID rather than the database generating it, text columns have length caps, decimal columns
 * have set precisions, and each NoiseSPLDrops item must point to a trim style.
 */
namespace QuaraRen.Data.Domain.Mapping
{
    using System.Data.Entity.ModelConfiguration;
    using System.ComponentModel.DataAnnotations.Schema;


    public class ValveTrimStyleMapping : EntityTypeConfiguration<ValveTrimStyle>
    {
        public ValveTrimStyleMapping()
        {
            // Primary Key
            this.HasKey(t => t.ValveTrimStyleID);

            //// Properties
            this.Property(t => t.ValveTrimStyleID)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);

            this.Property(t => t.Name)
                .HasMaxLength(256);

            this.Property(t => t.Description)
                .HasMaxLength(256);

            // Precision 8,8 leaves no digits before the decimal point, so stored values must stay
            // below 1 in magnitude: 0.9 fits but 1.0 does not.
            this.Property(t => t.FsubLOpen)
                .HasPrecision(8,8);

            this.Property(t => t.FsubLClose)
                .HasPrecision(8,8);

            // Unlike the 8,8 factors around it, Ksubc uses 11,8, which allows up to three integer
            // digits.
            this.Property(t => t.Ksubc)
                .HasPrecision(11,8);

            this.Property(t => t.xsubTOpen)
                .HasPrecision(8,8);

            this.Property(t => t.xsubTClose)
                .HasPrecision(8,8);

            this.Property(t => t.FO)
                .HasPrecision(8,8);

            this.Property(t => t.NumberOfOrifices);

            this.Property(t => t.FsubdOpen)
                .HasPrecision(8,8);

            this.Property(t => t.FsubdClose)
                .HasPrecision(8,8);

            this.Property(t => t.NoiseAttenuation);

            // The property is stored in a column named NoiseAttenuationRatioType, not in a column
            // named after the property.
            this.Property(t => t.NoiseAttenuationRatioTypeInt)
                .HasColumnName(@"NoiseAttenuationRatioType");

            this.Property(t => t.SeatingGeometry)
                .HasMaxLength(50);


            //// Relationships
            this.HasMany(t => t.NoiseSPLDrops)
                .WithRequired(t => t.ValveTrimStyle);

            // Table & Column Mappings
            this.ToTable(@"ValveTrimStyle");
        }
    }
}
