/*
 * Configures how Entity Framework stores the ValveSizing entity in the ValveSizing table. The
 * constructor declares the identity key, column lengths and names, the optional lookup
 * relationships, and the required link to Project. Unit values from the complex types are
 * flattened into explicitly named columns. Optional lookups never cascade on delete, while
 * deleting a Project removes its valve sizings.
 */
using System;
using System.Data.Entity.ModelConfiguration;
using QuaraRen.Data.Domain.ComplexTypes;

namespace QuaraRen.Data.Domain.Mapping
{
    public class ValveSizingMapping : EntityTypeConfiguration<ValveSizing>
    {
        public const int TagNumberMaxLength = 255;
        public const int NotesMaxLength = 4000;
        /// <summary>
        /// Reuses CvInfoMapping's tuple so both trim size columns get the same precision (Item1)
        /// and scale (Item2).
        /// </summary>
        public static readonly Tuple<Byte, Byte> TrimSizePrecision = CvInfoMapping.TrimSizePrecision;

        public ValveSizingMapping() 
        {
            // ValveSizingID is the key, and the database assigns its value on insert as an
            // identity column.
            HasKey(t => t.ValveSizingID);
            
            // Primitive Properties
            Property(t => t.ValveSizingID)
                .HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.Identity);
            Property(t => t.TagNumber)
                .HasMaxLength(TagNumberMaxLength);
            Property(t => t.Quantity);
            
            Property(t => t.Notes)
                .HasMaxLength(NotesMaxLength);

            // The integer property is stored in a column named ServiceType, and IsRequired makes
            // that column non-nullable.
            Property(t => t.ServiceTypeInt)
                .HasColumnName("ServiceType")
                .IsRequired();

            Property(t => t.VelocityUnitInt)
                .HasColumnName("VelocityUnit");

            // WithMany() with no argument means Fluid has no collection back to sizings. With
            // cascade off, deleting a fluid or any other optional lookup below leaves the sizings
            // in place.
            HasOptional(t => t.Fluid).WithMany()
                .HasForeignKey(t => t.FluidID)
                .WillCascadeOnDelete(false);
            HasOptional(t => t.FluidTPG).WithMany()
                .HasForeignKey(t => t.FluidTPGID)
                .WillCascadeOnDelete(false);
            HasOptional(t => t.UpstreamPipeNominal).WithMany()
                .HasForeignKey(t => t.UpstreamPipeNominalSize)
                .WillCascadeOnDelete(false);
            HasOptional(t => t.UpstreamPipeSchedule).WithMany()
                .HasForeignKey(t => t.UpstreamPipeScheduleName)
                .WillCascadeOnDelete(false);
            HasOptional(t => t.DownstreamPipeNominal).WithMany()
                .HasForeignKey(t => t.DownstreamPipeNominalSize)
                .WillCascadeOnDelete(false);
            HasOptional(t => t.DownstreamPipeSchedule).WithMany()
                .HasForeignKey(t => t.DownstreamPipeScheduleName)
                .WillCascadeOnDelete(false);

            // Without these names EF would name complex type columns as FlowUnit_UnitInt. The TPG
            // suffix keeps the second flow unit's columns apart from the first.
            Property(t => t.FlowUnit.UnitInt)
                .HasColumnName("FlowUnit");
            Property(t => t.FlowUnit.PeriodInt)
                .HasColumnName("FlowPeriod");
            Property(t => t.FlowUnit.MeasureInt)
                .HasColumnName("FlowMeasure");
            Property(t => t.FlowUnitTPG.UnitInt)
                .HasColumnName("FlowUnitTPG");
            Property(t => t.FlowUnitTPG.PeriodInt)
                .HasColumnName("FlowPeriodTPG");
            Property(t => t.FlowUnitTPG.MeasureInt)
                .HasColumnName("FlowMeasureTPG");

            Property(t => t.PressureUnit.UnitInt)
                .HasColumnName("PressureUnit");
            Property(t => t.PressureUnit.Gauge)
                .HasColumnName("PressureUnitGauge");
            Property(t => t.CriticalPressureUnit.UnitInt)
                .HasColumnName("CriticalPressureUnit");
            Property(t => t.CriticalPressureUnit.Gauge)
                .HasColumnName("CriticalPressureUnitGauge");
            Property(t => t.VaporPressureUnit.UnitInt)
                .HasColumnName("VaporPressureUnit");
            Property(t => t.VaporPressureUnit.Gauge)
                .HasColumnName("VaporPressureUnitGauge");

            Property(t => t.ViscosityUnitInt)
                .HasColumnName("ViscosityUnit");
            Property(t => t.TemperatureUnitInt)
                .HasColumnName("TemperatureUnit");
            Property(t => t.CriticalTemperatureUnitInt)
                .HasColumnName("CriticalTemperatureUnit");

            // Unlike the other lookups, ValveModel has a ValveSizings collection on its side.
            HasOptional(t => t.ValveModel).WithMany(m => m.ValveSizings)
                .HasForeignKey(t => t.ValveModelID)
                .WillCascadeOnDelete(false);
            // This composite foreign key reuses ValveModelID, so a chosen nominal size must belong
            // to the same valve model. The order of the anonymous type's members must match the
            // order of ValveNominalSize's key.
            HasOptional(t => t.ValveNominalSize).WithMany()
                .HasForeignKey(t => new { t.ValveSize, t.ValveModelID })
                .WillCascadeOnDelete(false);
            HasOptional(t => t.PressureClass).WithMany()
                .HasForeignKey(t => t.PressureClassID)
                .WillCascadeOnDelete(false);
            HasOptional(t => t.TrimStyle).WithMany()
                .HasForeignKey(t => t.ValveTrimStyleID)
                .WillCascadeOnDelete(false);

            // TrimSize reuses the shared precision tuple, so its decimal column keeps the same
            // size as the trim size column mapped by CvInfoMapping.
            Property(t => t.TrimSize)
                .HasPrecision(TrimSizePrecision.Item1, TrimSizePrecision.Item2);
            
            // Relationships
            HasRequired(t => t.Project)
                .WithMany(t => t.ValveSizings)
                .WillCascadeOnDelete();


            // Table & Column Mappings
            ToTable("ValveSizing");
        }
    }
}
