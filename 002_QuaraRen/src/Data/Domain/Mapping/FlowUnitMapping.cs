/*
 * Maps the FlowUnit complex type for Entity Framework, giving its UnitInt, PeriodInt and
 * MeasureInt properties column names prefixed with Flow.
 */
using System.Data.Entity.ModelConfiguration;
using QuaraRen.Data.Domain.ComplexTypes;

namespace QuaraRen.Data.Domain.Mapping
{
    public class FlowUnitMapping : ComplexTypeConfiguration<FlowUnit>
    {

        public FlowUnitMapping()
        {
            Property(c => c.UnitInt).HasColumnName("FlowUnitInt");
            Property(c => c.PeriodInt).HasColumnName("FlowPeriodInt");
            Property(c=>c.MeasureInt).HasColumnName("FlowMeasureInt");
        }
    }
}
