/*
 * Keeps a pressure unit and gauge flag, without a numeric value, for database mapping. Unit is
 * excluded from mapping and is stored through UnitInt, whose getter and setter both go through
 * Unit, so both share one SetField path. ToPressure and FromPressure convert to and from the
 * Pressure struct, adding or dropping the value.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using QuaraRen.Units;

namespace QuaraRen.Data.Domain.ComplexTypes
{
    [Serializable]
    public class PressureUnit : PropertyChangeErrorNotifierBase<PressureUnit>
    {
        private PressureUnits _unit;
        private bool _gauge;

        public override FluentValidation.IValidator<PressureUnit> GetDefaultValidator()
        {
            return null;
        }

        [NotMapped]
        public PressureUnits Unit
        {
            get { return _unit; }
            set { SetField(ref _unit, value, () => Unit, () => UnitInt); }
        }

        public virtual Int32 UnitInt
        {
            get { return (Int32) Unit; }
            set { Unit = (PressureUnits) value; }
        }

        public Boolean Gauge
        {
            get { return _gauge; }
            set { SetField(ref _gauge, value, () => Gauge); }
        }

        public static Pressure ToPressure(decimal? value, PressureUnit p)
        {
            // Pressure's constructor takes an absolute flag, so the stored gauge flag is inverted
            // here.
            return new Pressure(value, p.Unit, p.Gauge == false);
        }

        public static PressureUnit FromPressure(Pressure p)
        {
            var unit = new PressureUnit();
            unit.Unit = p.Unit;
            unit.Gauge = p.Gauge;
            return unit;
        }
    }
}
