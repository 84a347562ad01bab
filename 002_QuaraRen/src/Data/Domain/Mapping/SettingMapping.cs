using System.Data.Entity.ModelConfiguration;

namespace QuaraRen.Data.Domain.Mapping
{
    public class SettingMapping : EntityTypeConfiguration<Setting>
    {
        public const int NameMaxLength = 100;
        public const int ValueMaxLength = 4000;

        public SettingMapping()
        {
            // The name is the key, so each setting is stored once.
            this.HasKey(t => t.Name);
            this.Property(t => t.Name)
                .HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None)
                .HasMaxLength(NameMaxLength);

            this.Property(t => t.Value).HasMaxLength(ValueMaxLength);

            // Tables
            this.ToTable("Settings");
        }
    }
}
