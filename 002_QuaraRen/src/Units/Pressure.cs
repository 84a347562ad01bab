/*
 * Holds an optional pressure reading with its unit and a gauge-or-absolute flag, and converts it
 * between eight units and between gauge and absolute. Unit changes go through the shortcut
 * properties: psi, bar and kg_m2 convert from each source unit with one factor, kPa, MPa, N_m2 and
 * N_cm2 go through bar, and kg_cm2 goes through kg_m2. ToGaugeOrAbsolute adds or subtracts an
 * atmospheric constant expressed in the current unit, and ConvertTo changes the unit and then
 * applies that shift. CompareTo, and the comparison operators built on it, convert the left side
 * into the right side's unit and state when they differ.
 */
using System;
using System.Resources;

namespace QuaraRen.Units
{
    /// <remarks>
    /// Converts a value between all supported Pressure Units.
    /// </remarks>
    [System.Diagnostics.DebuggerDisplay("{Value} {Unit}{DebuggerGaugePostfix,nq}")]
    public struct Pressure : IComparable<Pressure>
    {
        /// <summary>
        /// Null means the pressure carries only a unit; the unit conversions and gauge shifts keep
        /// it null rather than throwing.
        /// </summary>
        private double? _value;
        private PressureUnits _unit;
        /// <summary>
        /// The single flag behind both Gauge and Absolute, with true meaning gauge, so the two
        /// properties can never disagree.
        /// </summary>
        private bool _gauge;

        #region Constructors

        /// <summary>
        /// Create Pressure without a value. It is used to create Pressure objects that throughout it's life will never have a value assigned.
        /// This is used at run time when populating dropdowns, and datagridviews with units.
        /// </summary>
        public Pressure(PressureUnits unit, bool absolute) : this((double?)null, unit, absolute)
        { }

        /// <summary>
        /// Takes the value as the decimal the entities store; it is held as a double.
        /// </summary>
        public Pressure(decimal? value, PressureUnits unit, bool absolute)
            : this((double?)value, unit, absolute)
        { }

        /// <summary>
        /// Chaining to this() gives every field its default first, which a struct constructor needs
        /// before it may call property setters on this.
        /// </summary>
        public Pressure(double? value, PressureUnits unit, bool absolute)
            : this()
        {
            this.Value = value;
            // Goes through the Unit setter, so each constructor passes the unit to
            // EnumExt.EnumHelper.ExceptionIfNotDefined.
            this.Unit = unit;
            // Stored inverted in _gauge, so absolute true gives a gauge flag of false.
            this.Absolute = absolute;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the value of the Pressure object in it's current unit.
        /// </summary>
        public double? Value
        {
            get { return _value; }
            set { _value = value; }
        }

        /// <summary>
        /// Gets the value of the Pressure object in it's current unit as a Double.
        /// </summary>
        public double ValueDbl
        {
            // Reads the nullable directly, so it throws InvalidOperationException when no value is
            // set; check Value or IsValid first.
            get { return Value.Value; }
        }

        /// <summary>
        /// Gets the value of the Pressure object in it's current unit as a Decimal. Returns null when no value exists.
        /// </summary>
        public decimal? ValueAsDec
        {
            get
            {
                if (Value == null) return null;
                // The explicit double-to-decimal cast throws OverflowException for values outside
                // decimal's range, and for infinity and NaN.
                return (Decimal)Value;
            }
        }

        /// <summary>
        /// Gets the unit type of the Pressure object.
        /// </summary>
        public PressureUnits Unit
        {
            get { return _unit; }
            // Every path that stores a unit, the constructors and ChangeTo included, passes it
            // through EnumExt.EnumHelper.ExceptionIfNotDefined first.
            set { EnumExt.EnumHelper.ExceptionIfNotDefined(value); _unit = value; }
        }

        /// <summary>
        /// Indicates if the pressure values is gauge pressure.
        /// </summary>
        public bool Gauge { get { return _gauge; } set { _gauge = value; } }

        /// <summary>
        /// Indicates if the pressure values is absolute pressure.
        /// </summary>
        public bool Absolute
        {
            get { return !_gauge; }
            set { _gauge = !value; }
        }
        #endregion

        #region Conversion Methods

        /// <summary>
        /// Read by the DebuggerDisplay attribute on the struct; the nq specifier drops the quotes,
        /// so a gauge reading shows as, for example, 3 bar (gauge).
        /// </summary>
        [System.Diagnostics.DebuggerHidden]
        public string DebuggerGaugePostfix { get { return _gauge ? " (gauge)" : ""; } }

        public Pressure ToGauge() { return ToGaugeOrAbsolute(true); }
        public Pressure ToAbsolute() { return ToGaugeOrAbsolute(false); }

        /// <summary>
        /// Returns this unchanged when the flag already matches, so calling ToAbsolute on an
        /// absolute reading adds nothing.
        /// </summary>
        private Pressure ToGaugeOrAbsolute(bool newGauge)
        {
            if (_gauge == newGauge)
                return this;

            // Placeholder only: each listed unit overwrites it, and any other unit throws below.
            var atmosphericPressure = new Pressure();
            switch (_unit)
            {
                // psi uses Conversions.APsi as it is; every other listed unit uses
                // Conversions.Abar in bar, converted to the current unit below.
                case PressureUnits.psi:
                    atmosphericPressure = new Pressure(Conversions.APsi, PressureUnits.psi, true);
                    break;
                case PressureUnits.bar:
                case PressureUnits.kPa:
                case PressureUnits.MPa:
                case PressureUnits.N_m2:
                case PressureUnits.N_cm2:
                case PressureUnits.kg_m2:
                case PressureUnits.kg_cm2:
                    atmosphericPressure = new Pressure(Conversions.Abar, PressureUnits.bar, true);
                    break;
                default:
                    throw new ArgumentException("Invalid unit type received.", "pressureUnit");
            }

            // Gauge equals absolute minus atmosphere. The atmospheric pressure is built as
            // absolute, so ConvertTo only changes its unit and does not come back here. A null
            // _value stays null. Example: x kPa absolute becomes x minus Abar converted to kPa,
            // marked gauge.
            if (newGauge)
                return new Pressure(_value - atmosphericPressure.ConvertTo(_unit).ValueDbl, _unit, false);

            // The third argument is the absolute flag, so true here marks the sum as absolute,
            // mirroring false above.
            return new Pressure(_value + atmosphericPressure.ConvertTo(_unit).ValueDbl, _unit, true);
        }

        /// <remarks>
        ///Accepts 1 of 8 enums.  Converts this instance to that enums value.
        /// </remarks>
        public Pressure ConvertTo(PressureUnits newUnit)
        {
            // Keeps the current gauge or absolute state; only the unit changes.
            return ConvertTo(newUnit, _gauge);
        }

        /// <summary>
        /// Changes the unit first with the flag unchanged, then shifts between gauge and absolute
        /// in the new unit, so the atmospheric offset is always taken in the target unit. Example:
        /// a gauge psi reading asked for in absolute bar is multiplied by Conversions.bar_psi,
        /// still gauge, and then Abar is added.
        /// </summary>
        public Pressure ConvertTo(PressureUnits newUnit, bool newGauge)
        {
            var pressure = new Pressure();
            switch (newUnit)
            {
                case PressureUnits.psi:
                    pressure = psi;
                    break;
                case PressureUnits.bar:
                    pressure = bar;
                    break;
                case PressureUnits.kPa:
                    pressure = kPa;
                    break;
                case PressureUnits.MPa:
                    pressure = MPa;
                    break;
                case PressureUnits.N_m2:
                    pressure = N_m2;
                    break;
                case PressureUnits.N_cm2:
                    pressure = N_cm2;
                    break;
                case PressureUnits.kg_m2:
                    pressure = kg_m2;
                    break;
                case PressureUnits.kg_cm2:
                    pressure = kg_cm2;
                    break;
                default:
                    throw new ArgumentException("Invalid unit type received.", "pressureUnit");
            }

            if (pressure.Gauge != newGauge)
                pressure = pressure.ToGaugeOrAbsolute(newGauge);

            return pressure;
        }

        /// <summary>
        /// Relabels the unit without touching the number, unlike ConvertTo, so 5 bar becomes 5 psi.
        /// The struct is copied, so this instance keeps its unit.
        /// </summary>
        public Pressure ChangeTo(PressureUnits newUnit)
        {
            var pressure = this;
            pressure.Unit = newUnit;
            return pressure;
        }
        #endregion

        #region Properties conversion shortcuts

        /// <summary>
        /// Passing !_gauge as the absolute argument keeps the gauge flag as it is, so only the unit
        /// and the value change. A valueless pressure yields a valueless psi pressure.
        /// </summary>
        public Pressure psi
        {
            get
            {
                if (_value == null) return new Pressure(PressureUnits.psi, !_gauge);
                var pressure = _value.Value;
                switch (_unit)
                {
                    case PressureUnits.psi: return new Pressure(pressure, PressureUnits.psi, !_gauge);
                    case PressureUnits.bar: return new Pressure(pressure * Conversions.psi_bar, PressureUnits.psi, !_gauge);
                    case PressureUnits.kPa: return new Pressure(pressure * Conversions.psi_kPa, PressureUnits.psi, !_gauge);
                    case PressureUnits.MPa: return new Pressure(pressure * Conversions.psi_MPa, PressureUnits.psi, !_gauge);
                    case PressureUnits.N_m2: return new Pressure(pressure * Conversions.psi_Pa, PressureUnits.psi, !_gauge);
                    case PressureUnits.N_cm2: return new Pressure(pressure * Conversions.psi_N_cm2, PressureUnits.psi, !_gauge);
                    case PressureUnits.kg_m2: return new Pressure(pressure * Conversions.psi_kg_m2, PressureUnits.psi, !_gauge);
                    // kg/cm² is taken to kg/m² and then to psi.
                    case PressureUnits.kg_cm2: return new Pressure(pressure * Conversions.psi_kg_m2 * Conversions.kg_m2_kg_cm2, PressureUnits.psi, !_gauge);
                    default: throw new Exception("Invalid Pressure data.");
                }
            }
        }

        /// <summary>
        /// Uses one multiplier per source unit. kPa, MPa, N_m2 and N_cm2 below all start from this
        /// property, so a change to a factor here also changes them.
        /// </summary>
        public Pressure bar
        {
            get
            {
                if (_value == null) return new Pressure(PressureUnits.bar, !_gauge);
                var pressure = _value.Value;
                switch (_unit)
                {
                    case PressureUnits.psi: return new Pressure(pressure * Conversions.bar_psi, PressureUnits.bar, !_gauge);
                    case PressureUnits.bar: return new Pressure(pressure, PressureUnits.bar, !_gauge);
                    case PressureUnits.kPa: return new Pressure(pressure * Conversions.bar_kPa, PressureUnits.bar, !_gauge);
                    case PressureUnits.MPa: return new Pressure(pressure * Conversions.bar_MPa, PressureUnits.bar, !_gauge);
                    case PressureUnits.N_m2: return new Pressure(pressure * Conversions.bar_Pa, PressureUnits.bar, !_gauge);
                    case PressureUnits.N_cm2: return new Pressure(pressure * Conversions.bar_N_cm2, PressureUnits.bar, !_gauge);
                    case PressureUnits.kg_m2: return new Pressure(pressure * Conversions.bar_kg_m2, PressureUnits.bar, !_gauge);
                    case PressureUnits.kg_cm2: return new Pressure(pressure * Conversions.bar_kg_cm2, PressureUnits.bar, !_gauge);
                    default: throw new Exception("Invalid Pressure data.");
                }
            }
        }

        /// <summary>
        /// Returns this when already in kPa. Otherwise converts to bar and divides by
        /// Conversions.bar_kPa, the same factor the bar property multiplies kPa input by, so the
        /// two directions stay inverse.
        /// </summary>
        public Pressure kPa
        {
            get
            {
                if (_unit == PressureUnits.kPa) return this;
                if (_value == null) return new Pressure(PressureUnits.kPa, !_gauge);
                var temp = bar;
                return new Pressure(temp._value / Conversions.bar_kPa, PressureUnits.kPa, !_gauge);
            }
        }

        /// <summary>
        /// Same route as kPa: through bar, then back with Conversions.bar_MPa.
        /// </summary>
        public Pressure MPa
        {
            get
            {
                if (_unit == PressureUnits.MPa) return this;
                if (_value == null) return new Pressure(PressureUnits.MPa, !_gauge);
                var temp = bar;
                return new Pressure(temp._value / Conversions.bar_MPa, PressureUnits.MPa, !_gauge);
            }
        }

        /// <summary>
        /// One N/m² is one pascal, so this divides by Conversions.bar_Pa, the factor the bar
        /// property multiplies N/m² input by.
        /// </summary>
        public Pressure N_m2
        {
            get
            {
                if (_unit == PressureUnits.N_m2) return this;
                if (_value == null) return new Pressure(PressureUnits.N_m2, !_gauge);
                var temp = bar;
                return new Pressure(temp._value / Conversions.bar_Pa, PressureUnits.N_m2, !_gauge);
            }
        }

        /// <summary>
        /// Same route through bar, undone with Conversions.bar_N_cm2.
        /// </summary>
        public Pressure N_cm2
        {
            get
            {
                if (_unit == PressureUnits.N_cm2) return this;
                if (_value == null) return new Pressure(PressureUnits.N_cm2, !_gauge);
                var temp = bar;
                return new Pressure(temp._value / Conversions.bar_N_cm2, PressureUnits.N_cm2, !_gauge);
            }
        }

        /// <summary>
        /// psi and bar inputs are divided by Conversions.psi_kg_m2 and Conversions.bar_kg_m2, the
        /// factors the psi and bar properties multiply kg/m² by, so the two directions stay
        /// inverse. kg_cm2 below builds on this property.
        /// </summary>
        public Pressure kg_m2
        {
            get
            {
                if (_value == null) return new Pressure(PressureUnits.kg_m2, !_gauge);
                var pressure = _value.Value;
                switch (_unit)
                {
                    case PressureUnits.psi: return new Pressure(pressure / Conversions.psi_kg_m2, PressureUnits.kg_m2, !_gauge);
                    case PressureUnits.bar: return new Pressure(pressure / Conversions.bar_kg_m2, PressureUnits.kg_m2, !_gauge);
                    case PressureUnits.kPa: return new Pressure(pressure * Conversions.kPa_kg_m2, PressureUnits.kg_m2, !_gauge);
                    case PressureUnits.MPa: return new Pressure(pressure * Conversions.MPa_kg_m2, PressureUnits.kg_m2, !_gauge);
                    case PressureUnits.N_m2: return new Pressure(pressure * Conversions.Pa_kg_m2, PressureUnits.kg_m2, !_gauge);
                    // One N/cm² is 10,000 Pa.
                    case PressureUnits.N_cm2: return new Pressure(pressure * (Conversions.Pa_kg_m2 * 10000), PressureUnits.kg_m2, !_gauge);
                    case PressureUnits.kg_m2: return new Pressure(pressure, PressureUnits.kg_m2, !_gauge);
                    case PressureUnits.kg_cm2: return new Pressure(pressure * Conversions.kg_m2_kg_cm2, PressureUnits.kg_m2, !_gauge);
                    default: throw new Exception("Invalid Pressure data.");
                }
            }
        }

        public Pressure kg_cm2
        {
            get
            {
                if (_unit == PressureUnits.kg_cm2) return this;
                if (_value == null) return new Pressure(PressureUnits.kg_cm2, !_gauge);
                var temp = kg_m2;
                // One cm² is 0.0001 m², so a value in kg/m² times 0.0001 is the value in kg/cm²:
                // 20,000 kg/m² becomes 2 kg/cm².
                return new Pressure(temp._value * 0.0001, PressureUnits.kg_cm2, !_gauge);
            }
        }

        /// <summary>
        /// Changes the unit keeping the flag, then adds the atmosphere in psi only if the reading
        /// was gauge; an absolute reading passes through unchanged. The other _a properties follow
        /// the same order.
        /// </summary>
        public Pressure psi_a
        {
            get
            {
                var t = psi;
                return t.ToAbsolute();
            }
        }

        public Pressure bar_a
        {
            get
            {
                var t = bar;
                return t.ToAbsolute();
            }
        }

        public Pressure kPa_a
        {
            get
            {
                var t = kPa;
                return t.ToAbsolute();
            }
        }

        public Pressure MPa_a
        {
            get
            {
                var t = MPa;
                return t.ToAbsolute();
            }
        }

        public Pressure N_m2_a
        {
            get
            {
                var t = N_m2;
                return t.ToAbsolute();
            }
        }

        public Pressure N_cm2_a
        {
            get
            {
                var t = N_cm2;
                return t.ToAbsolute();
            }
        }

        public Pressure kg_m2_a
        {
            get
            {
                var t = kg_m2;
                return t.ToAbsolute();
            }
        }

        public Pressure kg_cm2_a
        {
            get
            {
                var t = kg_cm2;
                return t.ToAbsolute();
            }
        }

        /// <summary>
        /// Mirror of psi_a: the unit changes first, then the atmosphere is subtracted only if the
        /// reading was absolute.
        /// </summary>
        public Pressure psi_g
        {
            get
            {
                var t = psi;
                return t.ToGauge();
            }
        }

        public Pressure bar_g
        {
            get
            {
                var t = bar;
                return t.ToGauge();
            }
        }

        public Pressure kPa_g
        {
            get
            {
                var t = kPa;
                return t.ToGauge();
            }
        }

        public Pressure MPa_g
        {
            get
            {
                var t = MPa;
                return t.ToGauge();
            }
        }

        public Pressure N_m2_g
        {
            get
            {
                var t = N_m2;
                return t.ToGauge();
            }
        }

        public Pressure N_cm2_g
        {
            get
            {
                var t = N_cm2;
                return t.ToGauge();
            }
        }

        public Pressure kg_m2_g
        {
            get
            {
                var t = kg_m2;
                return t.ToGauge();
            }
        }

        /// <summary>
        /// kg/cm² has no atmospheric constant of its own, so ToGauge uses Abar converted into
        /// kg/cm² through kg/m².
        /// </summary>
        public Pressure kg_cm2_g
        {
            get
            {
                var t = kg_cm2;
                return t.ToGauge();
            }
        }

        #endregion

        #region Operator Overloads

        /// <summary>
        /// All six comparison operators go through CompareTo, so a valueless pressure sorts below
        /// any value, and two valueless pressures are equal whatever their units.
        /// </summary>
        public static bool operator <(Pressure pressure1, Pressure pressure2)
        {
            return pressure1.CompareTo(pressure2) < 0;
        }

        public static bool operator >(Pressure pressure1, Pressure pressure2)
        {
            return pressure1.CompareTo(pressure2) > 0;
        }

        public static bool operator <=(Pressure pressure1, Pressure pressure2)
        {
            return pressure1.CompareTo(pressure2) <= 0;
        }

        public static bool operator >=(Pressure pressure1, Pressure pressure2)
        {
            return pressure1.CompareTo(pressure2) >= 0;
        }

        public static bool operator ==(Pressure pressure1, Pressure pressure2)
        {
            return pressure1.CompareTo(pressure2) == 0;
        }

        public static bool operator !=(Pressure pressure1, Pressure pressure2)
        {
            return pressure1.CompareTo(pressure2) != 0;
        }

        /// <summary>
        /// The ratio of two pressures, both taken as absolute in the second one's unit, as in the
        /// reduced pressure P/Pc. Null when either has no value.
        /// </summary>
        public static double? operator /(Pressure pressure1, Pressure pressure2)
        {
            // A zero absolute divisor gives infinity or NaN, as double division does, not an
            // exception.
            return pressure1.ConvertTo(pressure2.Unit, false).Value / pressure2.ToAbsolute().Value;
        }

        #endregion

        #region Helper methods

        /// <summary>
        /// The test is made on the absolute value, so a negative gauge reading still counts as
        /// valid while adding the atmospheric constant keeps it above zero.
        /// </summary>
        public Boolean IsValid
        {
            get
            {
                // invalid if there is no value.
                if (_value == null) return false;

                // if the value is gauge convert it to absolute pressure.
                var pressure = Absolute == false ? this.ToAbsolute() : this;

                // invalid if the absolute pressure is less than or equal to 0.
                return pressure.ValueDbl > 0;
            }
        }
        #endregion

        #region IComparable<Pressure> Members

        /// <remarks>
        /// By default, the smallest values are sorted first.
        /// It's common to sort the largest values first instead.  To do so just negate the value returned by this CompareTo method.
        ///     Ex.  -instance1.CompareTo(instance2);
        /// </remarks>
        public int CompareTo(Pressure other)
        {
            // Valueless pressures sort first and are equal to each other.
            if ((this._value == null) && (other._value == null))
                return 0;

            if (this._value == null)
                return -1;

            if (other._value == null)
                return 1;

            // When the unit or gauge state differs, this side is converted into the other's unit
            // and state before the numbers are compared. Example: this is 1 bar absolute and other
            // is 100 kPa gauge, so this becomes 1 divided by Conversions.bar_kPa, less the
            // atmosphere in kPa, and that number is compared with 100.
            return this.Unit == other.Unit &&
                   this.Gauge == other.Gauge
                ? this._value.Value.CompareTo(other._value.Value)
                : this.ConvertTo(other.Unit, other.Gauge).Value.Value.CompareTo(other._value.Value);
        }
        #endregion
    }
}
