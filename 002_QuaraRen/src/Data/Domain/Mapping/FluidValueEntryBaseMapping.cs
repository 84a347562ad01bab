/*
 * Shared Entity Framework configuration for any FluidValueEntryBase type: each row is keyed by
 * fluid and temperature, and every column is required.
 */
using System.Data.Entity.ModelConfiguration;
using QuaraRen.Data.Domain;

namespace QuaraRen.Data.Domain.Mapping
{
    /// <summary>
    /// Fluid value entry mapping
    /// </summary>
    public class FluidValueEntryBaseMapping<TViscosityType> : EntityTypeConfiguration<TViscosityType>
                                                where TViscosityType : FluidValueEntryBase
    {
        #region Constructors

        /// <summary>
        /// The composite key allows at most one value per fluid at each temperature.
        /// </summary>
        public FluidValueEntryBaseMapping()
        {
            // Primary Key
            this.HasKey(fd => new { fd.FluidID, fd.Temperature });

            this.Property(fd => fd.FluidID)
                .IsRequired();

            // Precision 6, scale 2 allows temperatures up to 9999.99 with two decimals.
            this.Property(fd => fd.Temperature)
                .IsRequired()
                .HasPrecision(6, 2);

            this.Property(fd => fd.Value)
                .IsRequired()
                .HasPrecision(18, 6);
        }

        #endregion
    }
}
