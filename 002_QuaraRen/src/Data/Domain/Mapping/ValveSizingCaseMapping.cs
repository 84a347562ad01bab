/*
 * Configures how Entity Framework stores ValveSizingCase rows in the ValveSizingCase table. It
 * sets a store-generated identity key, a required link to a parent ValveSizing whose deletion
 * removes its cases, a length limit on Name, and one shared decimal precision for every numeric
 * case quantity. Changing NameMaxLength or CaseDataPrecision changes the generated schema for all
 * the columns that use them.
 */
using System;
using System.Linq;
using System.Data.Entity.ModelConfiguration;
using QuaraRen.Data.Domain;

namespace QuaraRen.Data.Domain.Mapping
{
    public class ValveSizingCaseMapping : EntityTypeConfiguration<ValveSizingCase>
    {
        /// <summary>
        /// Shared limit for the Name column, applied below through HasMaxLength.
        /// </summary>
        public const int NameMaxLength = 32;
        /// <summary>
        /// Item1 is the precision (total digits) and Item2 the scale (digits after the decimal
        /// point), so 12,4 leaves 8 digits before the point, as in 12345678.1234.
        /// </summary>
        public static readonly Tuple<byte, byte> CaseDataPrecision = new Tuple<byte, byte>(12, 4);
        public ValveSizingCaseMapping()
        {
            HasKey(v => v.ValveSizingCaseID);
            // Identity means the database assigns the key on insert, so new cases are saved
            // without setting ValveSizingCaseID.
            Property(v => v.ValveSizingCaseID)
                .HasDatabaseGeneratedOption(
                    System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.Identity);

            // Each case must belong to exactly one ValveSizing through ValveSizingID, and deleting
            // that ValveSizing deletes its cases as well.
            HasRequired(v => v.ValveSizing)
                .WithMany(v => v.ValveSizingCases)
                .HasForeignKey(v => v.ValveSizingID)
                .WillCascadeOnDelete(true);
            Property(v => v.Index)
                .IsRequired();
            Property(v => v.Name)
                .HasMaxLength(NameMaxLength);

            // Every numeric case value, its TPG counterpart included, takes the same
            // CaseDataPrecision, so editing that tuple changes all these columns together.
            Property(v => v.FlowRate)
                .HasPrecision(CaseDataPrecision.Item1, CaseDataPrecision.Item2);
            Property(v => v.FlowRateTPG)
                .HasPrecision(CaseDataPrecision.Item1, CaseDataPrecision.Item2);

            Property(v => v.InletPressure)
                .HasPrecision(CaseDataPrecision.Item1, CaseDataPrecision.Item2);
            Property(v => v.OutletPressure)
                .HasPrecision(CaseDataPrecision.Item1, CaseDataPrecision.Item2);
            Property(v => v.Temperature)
                .HasPrecision(CaseDataPrecision.Item1, CaseDataPrecision.Item2);

            Property(v => v.CriticalTemperature)
                .HasPrecision(CaseDataPrecision.Item1, CaseDataPrecision.Item2);
            Property(v => v.CriticalPressure)
                .HasPrecision(CaseDataPrecision.Item1, CaseDataPrecision.Item2);
            Property(v => v.CriticalPressureTPG)
                .HasPrecision(CaseDataPrecision.Item1, CaseDataPrecision.Item2);

            Property(v => v.SpecificGravity)
                .HasPrecision(CaseDataPrecision.Item1, CaseDataPrecision.Item2);
            Property(v => v.SpecificGravityTPG)
                .HasPrecision(CaseDataPrecision.Item1, CaseDataPrecision.Item2);
            Property(v => v.MolecularMass)
                .HasPrecision(CaseDataPrecision.Item1, CaseDataPrecision.Item2);
            Property(v => v.MolecularMassTPG)
                .HasPrecision(CaseDataPrecision.Item1, CaseDataPrecision.Item2);
            Property(v => v.Viscosity)
                .HasPrecision(CaseDataPrecision.Item1, CaseDataPrecision.Item2);
            Property(v => v.ViscosityTPG)
                .HasPrecision(CaseDataPrecision.Item1, CaseDataPrecision.Item2);
            Property(v => v.SpecificHeatsRatio)
                .HasPrecision(CaseDataPrecision.Item1, CaseDataPrecision.Item2);
            Property(v => v.VaporPressure)
                .HasPrecision(CaseDataPrecision.Item1, CaseDataPrecision.Item2);
            Property(v => v.Compressibility)
                .HasPrecision(CaseDataPrecision.Item1, CaseDataPrecision.Item2);
            // Naming the table explicitly keeps it independent of EF's table naming conventions.
            ToTable("ValveSizingCase");
        }
    }
}
