/*
 * Configures the Entity Framework Code First mapping for PressureRating rows, which are stored in
 * the PressureRatings table.
 */
using System.Data.Entity.ModelConfiguration;

namespace QuaraRen.Data.Domain.Mapping
{
    public class PressureRatingMapping : EntityTypeConfiguration<PressureRating>
    {
        public const string TableName = "PressureRatings";

        public PressureRatingMapping()
        {
            // One rating exists per material group, pressure class and temperature, so the same
            // group and class may appear at many temperatures.
            this.HasKey(x => new { x.MaterialGroupID, x.PressureClassID, x.Temperature });

            this.HasRequired(x => x.MaterialGroup).WithMany().HasForeignKey(x => x.MaterialGroupID);
            this.HasRequired(x => x.PressureClass).WithMany().HasForeignKey(x => x.PressureClassID);

            this.ToTable(PressureRatingMapping.TableName);
        }
    }
}
