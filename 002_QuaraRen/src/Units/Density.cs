/*
 * Holds an optional density value with its unit and converts between kilograms per cubic metre and
 * pounds per cubic foot. The kgm3 and lbft3 properties each build a new value in their unit and
 * leave this one unchanged, and ConvertTo picks one of them from a target unit. A missing value
 * converts to a missing value in the target unit.
 */
using System;
using System.Diagnostics;

namespace QuaraRen.Units
{
    [DebuggerDisplay("{Value} {Unit}")]
    public struct Density
    {
        #region Conversion Factors

        /// <summary>
        /// Multiplying a lb/ft3 value by this factor gives kg/m3, and dividing a kg/m3 value by it
        /// goes the other way; 62.4 lb/ft3 becomes about 999.6 kg/m3.
        /// </summary>
        public const double lbft3Perkgm3 = 16.01846;

        #endregion

        #region Construction

        public Density(DensityUnits unit)
            : this((double?)null, unit) { }

        /// <summary>
        /// Takes the value as the decimal the entities store; it is held as a double.
        /// </summary>
        public Density(decimal? value, DensityUnits unit)
            : this((double?)value, unit) { }

        /// <summary>
        /// Chaining to the parameterless constructor zero-initializes the fields, so the struct
        /// constructor may call the property setters.
        /// </summary>
        public Density(double? value, DensityUnits unit)
            : this()
        {
            this.Value = value;
            this.Unit = unit;
        } 

        #endregion

        #region Properties
        public double? Value { get; set; }

        /// <summary>
        /// Reading Nullable.Value throws InvalidOperationException when no value is set.
        /// </summary>
        public double ValueDbl { get { return this.Value.Value; } }

        /// <summary>
        /// An explicit cast from double to decimal throws OverflowException for NaN, infinity or
        /// magnitudes beyond the decimal range.
        /// </summary>
        public decimal? ValueAsDec { get { return this.Value == null ? (decimal?)null : (decimal)(double)this.Value; } }

        DensityUnits _unit;

        public DensityUnits Unit
        {
            get { return _unit; }
            set
            {
                Enum.IsDefined(typeof(DensityUnits), value);
                _unit = value;
            }
        }

        /// <summary>
        /// Get a new Density object with units of kg/m3. This property does not affect the current density object.
        /// </summary>
        public Density kgm3
        {
            get
            {
                // A null value skips the switch, so even an unhandled current unit returns a
                // valueless result.
                if (this.Value == null)
                    return new Density(DensityUnits.kgm3);

                double cv = this.Value.Value;
                double cvConv;

                switch (_unit)
                {
                    case DensityUnits.kgm3:
                        cvConv = cv;
                        break;

                    case DensityUnits.lbft3:
                        cvConv = cv * Density.lbft3Perkgm3;
                        break;

                    default:
                        throw new Exception();
                }

                return new Density(cvConv, DensityUnits.kgm3);
            }
        }

        /// <summary>
        /// Get a new Density object with units of lb/ft3. This property does not affect the current density object.
        /// </summary>
        public Density lbft3
        {
            get
            {
                if (this.Value == null)
                    return new Density(DensityUnits.lbft3);

                double cv = this.Value.Value;
                double cvConv;

                switch (_unit)
                {
                    case DensityUnits.kgm3:
                        cvConv = cv / Density.lbft3Perkgm3;
                        break;

                    case DensityUnits.lbft3:
                        cvConv = cv;
                        break;

                    default:
                        throw new Exception();
                }

                return new Density(cvConv, DensityUnits.lbft3);
            }
        } 
        #endregion

        /// <summary>
        /// A target outside the two units throws ArgumentException, while an unhandled current unit
        /// throws from the kgm3 or lbft3 getter.
        /// </summary>
        public Density ConvertTo(DensityUnits newUnit)
        {
            switch (newUnit)
            {
                case DensityUnits.kgm3:
                    return this.kgm3;

                case DensityUnits.lbft3:
                    return this.lbft3;

                default:
                    throw new ArgumentException("Not valid density unit type.", "newUnit");
            }
        }
    }
}
