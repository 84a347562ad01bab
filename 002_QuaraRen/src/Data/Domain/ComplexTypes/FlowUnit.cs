/*
 * Holds a flow's unit, time period and gas flow measure as enum properties, each paired with an
 * int property; the enum side is marked NotMapped, so the int side is what gets stored. Either
 * side writes through the enum setter, whose SetField call raises change notifications for both
 * names. SetUnitAndMeasure changes two settings with one check, and ToFlow and FromFlow copy the
 * three settings to and from a Flow value.
 */
using FluentValidation;
using QuaraRen.MathExt;
using QuaraRen.Units;
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq.Expressions;

namespace QuaraRen.Data.Domain.ComplexTypes
{
    /// <summary>
    /// This versions were only created to be a complex class for PocoDbContext.
    /// </summary>
    [Serializable]
    public class FlowUnit: PropertyChangeErrorNotifierBase<FlowUnit>
    {
        private FlowUnits _unit;
        private TimeUnits _period;
        private GasFlowMeasures _measure;

        public FlowUnit() { }

        public override IValidator<FlowUnit> GetDefaultValidator()
        {
            return null;
        }

        [NotMapped]
        public FlowUnits Unit
        {
            get { return _unit; }
            // Both expressions are passed so that listeners bound to either Unit or UnitInt hear
            // of the change.
            set { SetField(ref _unit, value, () => Unit, () => UnitInt); }
        }

        public virtual int UnitInt
        {
            get { return (int)Unit; }
            // The int is cast straight to the enum with no range check, so a number outside the
            // defined members is kept as it is.
            set { Unit = (FlowUnits)value; }
        }

        [NotMapped]
        public TimeUnits Period
        {
            get { return _period; }
            set { SetField(ref _period, value, () => Period, () => PeriodInt); }
        }

        public virtual int PeriodInt
        {
            get { return (int)Period; }
            set { Period = (TimeUnits)value; }
        }

        [NotMapped]
        public GasFlowMeasures Measure
        {
            get { return _measure; }
            set
            {
                SetField(ref _measure, value, () => Measure, () => MeasureInt);
            }
        }

        public virtual int MeasureInt
        {
            get { return (int)Measure; }
            set { Measure = (GasFlowMeasures)value; }
        }

        public void SetUnitAndMeasure(FlowUnits unit, GasFlowMeasures measure)
        {
            // The fields are written directly so that all four notifications are raised only after
            // both fields hold their new values; if only one of the two changed, all four are
            // still raised.
            if (_unit == unit && _measure == measure) { return; }

            _unit = unit;
            _measure = measure;
            OnPropertyChanged(() => Unit);
            OnPropertyChanged(() => UnitInt);
            OnPropertyChanged(() => Measure);
            OnPropertyChanged(() => MeasureInt);
        }

        public static Flow ToFlow(decimal? value, FlowUnit f)
        {
            return new Flow(value, f.Unit, f.Period, f.Measure);
        }

        public static FlowUnit FromFlow(Flow f)
        {
            // The object initializer goes through the property setters, so the new instance raises
            // its own change notifications as each value is set.
            return new FlowUnit
            {
                Unit = f.Unit,
                Period = f.Period,
                Measure = f.Measure
            };
        }
    }
}
