/*
 * Entity Framework configuration for MaterialGroup: a database-generated identity key, Name
 * limited to 100 characters, and GroupNo stored in the MaterialGroups table.
 */
using System.Data.Entity.ModelConfiguration;
using System.ComponentModel.DataAnnotations.Schema;

namespace QuaraRen.Data.Domain.Mapping
{
    public class MaterialGroupMapping : EntityTypeConfiguration<MaterialGroup>
    {
        public const string TableName = "MaterialGroups";

        public MaterialGroupMapping()
        {
            // Primary Key
            this.HasKey(t => t.MaterialGroupID);

            // Properties
            this.Property(t => t.MaterialGroupID).HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
            this.Property(t => t.Name).HasMaxLength(100);
            // Precision 4 with scale 3 leaves a single integer digit, as in 1.250.
            this.Property(t => t.GroupNo).HasPrecision(4, 3);

            // Table & Column Mappings
            this.ToTable("MaterialGroups");
        }
    }
}
