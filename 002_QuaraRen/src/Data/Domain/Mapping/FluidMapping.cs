/*
 * Tells Entity Framework how the Fluid entity is stored in the Fluids table: its identity key,
 * name rules, decimal precision, column names and child collections. The constructor registers
 * each rule, and EF applies them when it builds the model. Several properties map to column names
 * that differ from the property names, so renaming a property leaves the schema alone, but editing
 * a column string does not. All the decimal values share one precision setting.
 */
using QuaraRen.Data.Domain.ComplexTypes;
using System;
using System.Data.Entity.ModelConfiguration;
using System.Data.Entity.ModelConfiguration.Conventions;
using System.ComponentModel.DataAnnotations.Schema;

namespace QuaraRen.Data.Domain.Mapping
{
    public class FluidMapping : EntityTypeConfiguration<Fluid>
    {
        // -----------------------------------------------------------------------------------
        // Constants
        // -----------------------------------------------------------------------------------
        public const int NameMaxLength = 200;
        public const int NameLengthMin = 1;
        /// <summary>
        /// NameLengthMax is defined from NameMaxLength, so the column limit and this upper bound
        /// for name length stay equal at 200.
        /// </summary>
        public const int NameLengthMax = NameMaxLength;
        /// <summary>
        /// Item1 is the decimal precision and Item2 the scale, so each value gets 30 digits in
        /// total, 9 after the point and up to 21 before it.
        /// </summary>
        public static readonly Tuple<byte, byte> ValuePrecision = new Tuple<byte, byte>(30, 9);

        public FluidMapping()
        {
            // Primary Key
            this.HasKey(t => t.FluidID);

            // Properties
            this.Property(t => t.FluidID)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);

            // As a concurrency token, the original Name goes into the WHERE clause of updates and
            // deletes. If another write has changed it, EF finds no matching row and throws a
            // concurrency exception.
            this.Property(t => t.Name)
                .IsRequired()
                .IsConcurrencyToken()
                .HasMaxLength(NameMaxLength);

            this.Property(t => t.CriticalPressure)
                .HasPrecision(ValuePrecision.Item1, ValuePrecision.Item2);

            this.Property(t => t.CriticalTemperature)
                .HasPrecision(ValuePrecision.Item1, ValuePrecision.Item2);

            this.Property(t => t.MolecularMass)
                .HasPrecision(ValuePrecision.Item1, ValuePrecision.Item2);

            this.Property(t => t.SpecificHeatsRatio)
                .HasPrecision(ValuePrecision.Item1, ValuePrecision.Item2);

            this.Property(t => t.AllowValveSizingAsLiquid);

            this.Property(t => t.AllowValveSizingAsGas);

            this.Property(t => t.IsSteam);

            this.Property(t => t.IsSaturated);

            this.Property(t => t.IsCustomFluid)
                .HasColumnName("InReferenceTable");

            this.Property(t => t.TemperatureUnitInt)
                .HasColumnName("DefaultTempUnit");

            this.Property(t => t.Temperature)
                .HasPrecision(ValuePrecision.Item1, ValuePrecision.Item2);

            // PressureUnit and the other unit holders are complex types, so their UnitInt and
            // Gauge members become columns of this same table under the names given.
            this.Property(t => t.PressureUnit.UnitInt)
                .HasColumnName("DefaultPresUnit");

            this.Property(t => t.PressureUnit.Gauge)
                .HasColumnName("DefaultFluidPresUnit");

            this.Property(t => t.Pressure)
                .HasPrecision(ValuePrecision.Item1, ValuePrecision.Item2);

            this.Property(t => t.CriticalPressureUnit.UnitInt)
                .HasColumnName("DefaultCPresUnit");

            this.Property(t => t.CriticalPressureUnit.Gauge)
                .HasColumnName("DefaultFluidCPresUnit");

            this.Property(t => t.CriticalTemperatureUnitInt)
                .HasColumnName("DefaultCTempUnit");

            this.Property(t => t.SpecificGravity)
                .HasPrecision(ValuePrecision.Item1, ValuePrecision.Item2);

            this.Property(t => t.VaporPressureUnit.UnitInt)
                .HasColumnName("DefaultVapPresUnit");

            this.Property(t => t.VaporPressureUnit.Gauge)
                .HasColumnName("DefaultFluidVapPresUnit");

            this.Property(t => t.ViscosityUnitInt)
                .HasColumnName("DefaultViscosityUnit");

            this.Property(t => t.Compressibility)
                .HasPrecision(ValuePrecision.Item1, ValuePrecision.Item2);

            // WithRequired makes each child row's link to its fluid non-nullable, so a density,
            // gravity, pressure or viscosity row cannot be saved without a Fluid.
            this.HasMany(t => t.FluidDensitiesLiquid)
                .WithRequired(t => t.Fluid);

            this.HasMany(t => t.FluidSpecificGravities)
                .WithRequired(t => t.Fluid);

            this.HasMany(t => t.FluidVaporPressures)
                .WithRequired(t => t.Fluid);

            this.HasMany(t => t.FluidViscositiesGas)
                .WithRequired(t => t.Fluid);

            this.HasMany(t => t.FluidViscositiesLiquid)
                .WithRequired(t => t.Fluid);

            // Table
            this.ToTable("Fluids");
        }
    }
}
