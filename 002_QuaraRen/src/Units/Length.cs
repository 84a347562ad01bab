/*
 * Stores a length as a nullable double magnitude plus a unit that is checked when set, and
 * converts between feet, inches, meters and millimeters. Ft and M each switch on the current unit
 * to convert directly, In is derived from Ft and Mm from M, and ConvertTo dispatches to one of
 * these four. A null magnitude converts to a Length in the target unit whose value stays null, and
 * each conversion returns a value rather than changing this one.
 */
using System;

namespace QuaraRen.Units
{
    /// <summary>
    /// Represents a length with a magnitude and a units of measure.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{Value} {Unit}")]
    public partial struct Length
    {
        public const double MetersPerFoot = 0.3048;
        #region Backing Fields
        private LengthUnits _unit;
        #endregion Backing Fields

        #region Construction
        /// <summary>
        /// Builds a length with no magnitude, which the conversions carry through as null.
        /// </summary>
        public Length(LengthUnits unit): this(null, unit) { }
        /// <summary>
        /// Constructs a new instance
        /// </summary>
        /// <param name="value">Length value as a double precision floating point number.</param>
        /// <param name="unit">Units of measure  - See QuaraRen.Units.LengthUnits class.</param>
        public Length(double? value, LengthUnits unit)
            : this()
        {
            // The this() chain zero-initializes the struct before the property setters run, which
            // lets the auto-property and the validating Unit setter be used inside the
            // constructor.
            this.Value = value;
            this.Unit = unit;
        }
        #endregion Construction

        #region properties
        /// <summary>
        /// Value (magnitude) of the length in percision floating point format.
        /// </summary>
        public double? Value { get; set; }
        /// <summary>
        /// Returns the Value as a double.
        /// </summary>
        public double ValueDbl
        {
            // Throws InvalidOperationException when Value is null, so check Value first.
            get { return this.Value.Value; }
        }
        /// <summary>
        /// Returns value of this length as its decimal value.
        /// </summary>
        public decimal? ValueAsDec
        {
            // The double-to-decimal cast throws OverflowException for NaN, infinity or magnitudes
            // beyond the decimal range.
            get { return this.Value.HasValue ? (decimal)this.Value.Value : (decimal?)null; }
        }
        /// <summary>
        /// Units of measure of this length - See QuaraRen.Units.LengthUnits class.
        /// </summary>
        public LengthUnits Unit
        {
            get { return _unit; }
            // Every assignment passes through ExceptionIfNotDefined, including the one in the constructor.
            set { EnumExt.EnumHelper.ExceptionIfNotDefined(value); _unit = value; }
        }
        /// <summary>
        /// Length in feet
        /// </summary>
        public Length Ft
        {
            get
            {
                double? value = this.Value;
                if (value == null) return new Length(LengthUnits.Foot);
                double val = this.Value.Value;
                double pipeFt = 0;
                switch (this._unit)
                {
                    case LengthUnits.Foot:
                        pipeFt = val;
                        break;
                    case LengthUnits.Inch:
                        pipeFt = val / 12;
                        break;
                    case LengthUnits.Meter:
                        // Meters divide by 0.3048, so 2 m gives about 6.5617 ft.
                        pipeFt = val / 0.3048;
                        break;
                    case LengthUnits.Millimeter:
                        // Millimeters go to meters first: 500 mm is 0.5 m, about 1.6404 ft.
                        pipeFt = (val / 1000) / 0.3048;
                        break;
                    default:
                        throw new Exception("Length units not recognized");
                }
                return new Length(pipeFt, LengthUnits.Foot);
            }
        }
        public Length In
        {
            get
            {
                if (this.Value == null) return new Length(LengthUnits.Inch);
                // Inches come back as they are, without rounding through feet; every other unit
                // converts via Ft and multiplies by 12, so 1 m gives about 3.2808 ft and then
                // 39.37 in.
                if (this._unit == LengthUnits.Inch) return this;
                var val = this.Ft.Value;
                return new Length((val == null) ? (double?)null : val.Value * 12.0, LengthUnits.Inch);
            }
        }
        public Length M
        {
            get
            {
                double? value = this.Value;
                if (value == null) return new Length(LengthUnits.Meter);
                double val = this.Value.Value;
                double pipeMeter = 0;
                switch (this._unit)
                {
                    case LengthUnits.Foot:
                        pipeMeter = val * 0.3048;
                        break;
                    case LengthUnits.Inch:
                        // Inches go through feet, so 24 in is 2 ft, which is 0.6096 m.
                        pipeMeter = (val / 12.0) * 0.3048;
                        break;
                    case LengthUnits.Meter:
                        pipeMeter = val;
                        break;
                    case LengthUnits.Millimeter:
                        pipeMeter = val / 1000;
                        break;
                    default:
                        throw new Exception("Length units not recognized");
                }
                return new Length(pipeMeter, LengthUnits.Meter);
            }
        }
        public Length Mm
        {
            get
            {
                if (this.Value == null) return new Length(LengthUnits.Millimeter);
                // Millimeters come back unchanged; other units go via M times 1000, so 1 ft gives
                // 0.3048 m and then 304.8 mm.
                if (this._unit == LengthUnits.Millimeter) return this;
                var val = this.M.Value;
                return new Length((val == null) ? (double?)null : val.Value * 1000, LengthUnits.Millimeter);
            }
        }

        #endregion properties

        #region Methods
        public Length ConvertTo(LengthUnits newUnit)
        {
            switch (newUnit)
            {
                case LengthUnits.Foot:
                    return this.Ft;
                case LengthUnits.Inch:
                    return this.In;
                case LengthUnits.Meter:
                    return this.M;
                case LengthUnits.Millimeter:
                    return Mm;
                default:
                    // Any unit outside the four handled cases throws ArgumentException rather than
                    // returning an unconverted length.
                    throw new ArgumentException("Length Unit of measure not recognized.", "colUnits");
            }
        }
        #endregion Methods

    }
}
