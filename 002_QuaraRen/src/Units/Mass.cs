/*
 * Pairs a nullable mass value with its unit and offers a read-only property per supported unit for
 * conversion. Pound and Kilogram switch on the current unit and apply factors from
 * SolutionAttribute.ws. Ounce, TonLong and TonShort go through Pound, while Tonne goes through
 * Kilogram. A missing value converts to an empty Mass in the target unit instead of throwing, and
 * an undefined stored unit throws. ConvertTo picks the matching property, while ChangeTo only
 * relabels the unit and keeps the number.
 */
using System;
using System.Diagnostics;

namespace QuaraRen.Units
{
    [DebuggerDisplay("{Value} {Unit}")]
    public struct Mass
    {
        public const double PoundsPerKg = 0.45359237;

        /// <summary>
        /// Pounds in one cubic foot of water at 60 °F, so a specific gravity times cubic feet times
        /// this factor gives pounds.
        /// </summary>
        public const double CubicMeterPerLongTonToBarrelPerDay = 62.371;

        /// <summary>
        /// Backing field so the Unit setter can check the value. default(Mass) leaves it at the
        /// enum's zero value without that check.
        /// </summary>
        private MassUnits _unit;

        public Mass(MassUnits unit)
            : this(null, unit)
        {
        }

        /// <summary>
        /// this() initializes the struct before the property setters run. Setting Unit validates
        /// it, so an undefined unit throws here.
        /// </summary>
        public Mass(double? value, MassUnits unit)
            : this()
        {
            Value = value;
            Unit = unit;
        }

        public double? Value { get; set; }

        /// <summary>
        /// Throws InvalidOperationException when Value is null.
        /// </summary>
        public double ValueDbl
        {
            get { return Value.Value; }
        }

        public decimal? ValueAsDec
        {
            get
            {
                double? value = Value;
                if (!value.HasValue)
                    return null;
                // The decimal cast throws OverflowException for NaN, infinity or magnitudes beyond
                // decimal's range.
                return (decimal)value.GetValueOrDefault();
            }
        }

        public MassUnits Unit
        {
            get { return _unit; }
            set
            {
                // Rejects any value not defined in MassUnits, such as a cast integer, before
                // storing it.
                EnumExt.EnumHelper.ExceptionIfNotDefined(value, DialogStack.GetString(2344));
                _unit = value;
            }
        }

        public Mass Ounce
        {
            get
            {
                if (!Value.HasValue)
                    return new Mass(MassUnits.Ounce);
                // Already in ounces: returns a copy of this value, skipping the round trip through
                // pounds.
                if (_unit == MassUnits.Ounce)
                    return this;

                // Goes through Pound, so any unit Pound handles also converts here.
                double? pounds = Pound.Value;
                return new Mass(pounds * SolutionAttribute.ws(1732), MassUnits.Ounce);
            }
        }

        public Mass Pound
        {
            get
            {
                if (!Value.HasValue)
                    return new Mass(MassUnits.Pound);

                double result;
                double value = Value.Value;
                // Each case maps the stored unit to pounds. Ounces divide by a factor and the
                // other units multiply.
                switch (_unit)
                {
                    case MassUnits.Ounce:
                        result = value / SolutionAttribute.ws(1752);
                        break;
                    case MassUnits.Pound:
                        result = value;
                        break;
                    case MassUnits.Kilogram:
                        result = value * SolutionAttribute.ws(1760);
                        break;
                    case MassUnits.TonLong:
                        result = value * SolutionAttribute.ws(1768);
                        break;
                    case MassUnits.TonShort:
                        result = value * SolutionAttribute.ws(1776);
                        break;
                    case MassUnits.Tonne:
                        result = value * SolutionAttribute.ws(1784);
                        break;
                    default:
                        throw new Exception(DialogStack.GetString(2389));
                }
                return new Mass(result, MassUnits.Pound);
            }
        }

        public Mass Kilogram
        {
            get
            {
                if (!Value.HasValue)
                    return new Mass(MassUnits.Kilogram);

                double result;
                double value = Value.Value;
                // Each case maps the stored unit to kilograms. Ounce, TonLong and TonShort apply
                // two factors in sequence, and the rest apply one or none.
                switch (_unit)
                {
                    case MassUnits.Ounce:
                        result = value * SolutionAttribute.ws(1804) / SolutionAttribute.ws(1812);
                        break;
                    case MassUnits.Pound:
                        result = value * SolutionAttribute.ws(1820);
                        break;
                    case MassUnits.Kilogram:
                        result = value;
                        break;
                    case MassUnits.TonLong:
                        result = value * SolutionAttribute.ws(1828) * SolutionAttribute.ws(1836);
                        break;
                    case MassUnits.TonShort:
                        result = value * SolutionAttribute.ws(1844) * SolutionAttribute.ws(1852);
                        break;
                    case MassUnits.Tonne:
                        result = value * SolutionAttribute.ws(1860);
                        break;
                    default:
                        throw new Exception(DialogStack.GetString(2389));
                }
                return new Mass(result, MassUnits.Kilogram);
            }
        }

        public Mass TonLong
        {
            get
            {
                if (!Value.HasValue)
                    return new Mass(MassUnits.TonLong);
                if (_unit == MassUnits.TonLong)
                    return this;

                // Pound handles every source unit, and its result is divided by a single factor.
                double? pounds = Pound.Value;
                return new Mass(pounds / SolutionAttribute.ws(1880), MassUnits.TonLong);
            }
        }

        public Mass TonShort
        {
            get
            {
                if (!Value.HasValue)
                    return new Mass(MassUnits.TonShort);
                if (_unit == MassUnits.TonShort)
                    return this;

                double? pounds = Pound.Value;
                return new Mass(pounds / SolutionAttribute.ws(1900), MassUnits.TonShort);
            }
        }

        public Mass Tonne
        {
            get
            {
                if (!Value.HasValue)
                    return new Mass(MassUnits.Tonne);
                if (_unit == MassUnits.Tonne)
                    return this;

                // Tonne is reached through Kilogram rather than Pound.
                double? kilograms = Kilogram.Value;
                return new Mass(kilograms / SolutionAttribute.ws(1920), MassUnits.Tonne);
            }
        }

        public Mass ConvertTo(MassUnits newUnit)
        {
            // An undefined target unit throws ArgumentException, unlike the plain Exception the
            // properties throw for an undefined stored unit.
            switch (newUnit)
            {
                case MassUnits.Ounce:
                    return Ounce;
                case MassUnits.Pound:
                    return Pound;
                case MassUnits.Kilogram:
                    return Kilogram;
                case MassUnits.TonLong:
                    return TonLong;
                case MassUnits.TonShort:
                    return TonShort;
                case MassUnits.Tonne:
                    return Tonne;
                default:
                    throw new ArgumentException(DialogStack.GetString(2482), DialogStack.GetString(2329));
            }
        }

        /// <summary>
        /// Copies this struct and relabels it without scaling the number, so 2 Kilogram changed to
        /// Pound reads 2 Pound. The Unit setter still rejects undefined units.
        /// </summary>
        public Mass ChangeTo(MassUnits newUnit)
        {
            Mass result = this;
            result.Unit = newUnit;
            return result;
        }
    }
}
