/*
 * Configures the PressureUnit complex type for Entity Framework, storing UnitInt in a column named
 * Unit and Gauge under its default column name.
 */
using System.Data.Entity.ModelConfiguration.Conventions;
using QuaraRen.Data.Domain.ComplexTypes;

namespace QuaraRen.Data.Domain.Mapping
{
    public class PressureUnitMapping : System.Data.Entity.ModelConfiguration.ComplexTypeConfiguration<PressureUnit>
    {
        public PressureUnitMapping()
        {
            this.Property(x => x.UnitInt).HasColumnName("Unit");
            this.Property(x => x.Gauge);
        }
    }
}
