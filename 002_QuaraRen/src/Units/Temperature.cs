/*
 * Pairs a nullable temperature with one of four units and converts it through one property per
 * unit. Each property switches on the stored unit and applies an offset, a scale or both from
 * SolutionAttribute.ws. A missing value yields an empty Temperature in the target unit, and an
 * undefined stored unit throws. Static factories build a valued instance in a named unit,
 * ConvertTo picks a property, and ChangeTo relabels without converting. The division operator
 * works on the Kelvin scale, and IsValid checks the Kelvin value against a lower bound.
 */
using System;
using System.Diagnostics;

namespace QuaraRen.Units
{
    [DebuggerDisplay("{Value} {Unit}")]
    public struct Temperature
    {
        /// <summary>
        /// Nullable so an unset reading can be carried and converted without throwing.
        /// </summary>
        private double? _value;
        private TemperatureUnits _unit;

        /// <summary>
        /// The cast selects the double? constructor, because a bare null would match both nullable
        /// overloads.
        /// </summary>
        public Temperature(TemperatureUnits unit)
            : this((double?)null, unit)
        {
        }

        /// <summary>
        /// Takes the value as the decimal the entities store; it is held as a double.
        /// </summary>
        public Temperature(decimal? value, TemperatureUnits unit)
            : this((double?)value, unit)
        {
        }

        /// <summary>
        /// this() initializes both fields before the property setters run. Setting Unit validates
        /// it.
        /// </summary>
        public Temperature(double? value, TemperatureUnits unit)
            : this()
        {
            Value = value;
            Unit = unit;
        }

        public double? Value
        {
            get { return _value; }
            set { _value = value; }
        }

        /// <summary>
        /// Throws InvalidOperationException when there is no value.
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

        public TemperatureUnits Unit
        {
            get { return _unit; }
            set
            {
                // Rejects any value not defined in TemperatureUnits before storing it.
                EnumExt.EnumHelper.ExceptionIfNotDefined(value, DialogStack.GetString(2056));
                _unit = value;
            }
        }

        /// <summary>
        /// Each factory returns a valued Temperature in the named unit. No range check is made
        /// here; IsValid does that.
        /// </summary>
        public static Temperature AsKelvin(double value)
        {
            return new Temperature(value, TemperatureUnits.Kelvin);
        }

        public static Temperature AsCelsius(double value)
        {
            return new Temperature(value, TemperatureUnits.Celsius);
        }

        public static Temperature AsFahrenheit(double value)
        {
            return new Temperature(value, TemperatureUnits.Fahrenheit);
        }

        public static Temperature AsRankine(double value)
        {
            return new Temperature(value, TemperatureUnits.Rankine);
        }

        public Temperature Kelvin
        {
            get
            {
                // No value returns an empty Kelvin temperature, not an error.
                if (!_value.HasValue)
                    return new Temperature(TemperatureUnits.Kelvin);

                double result;
                double value = _value.Value;
                // Celsius adds an offset, Fahrenheit adds one and then divides, and Rankine only
                // scales.
                switch (_unit)
                {
                    case TemperatureUnits.Kelvin:
                        result = value;
                        break;
                    case TemperatureUnits.Celsius:
                        result = value + SolutionAttribute.ws(1532);
                        break;
                    case TemperatureUnits.Fahrenheit:
                        result = (value + SolutionAttribute.ws(1540)) / SolutionAttribute.ws(1548);
                        break;
                    case TemperatureUnits.Rankine:
                        result = SolutionAttribute.ws(1556) * value;
                        break;
                    default:
                        throw new Exception(DialogStack.GetString(2115));
                }
                return new Temperature(result, TemperatureUnits.Kelvin);
            }
        }

        public Temperature Celsius
        {
            get
            {
                // The same empty-value rule applies to each target unit: the result is an unvalued
                // Temperature in that unit.
                if (!_value.HasValue)
                    return new Temperature(TemperatureUnits.Celsius);

                double result;
                double value = _value.Value;
                // Kelvin subtracts an offset, Fahrenheit subtracts one and then divides, and
                // Rankine scales, divides and then subtracts.
                switch (_unit)
                {
                    case TemperatureUnits.Kelvin:
                        result = value - SolutionAttribute.ws(1572);
                        break;
                    case TemperatureUnits.Celsius:
                        result = value;
                        break;
                    case TemperatureUnits.Fahrenheit:
                        result = (value - SolutionAttribute.ws(1580)) / SolutionAttribute.ws(1588);
                        break;
                    case TemperatureUnits.Rankine:
                        result = SolutionAttribute.ws(1596) * value / SolutionAttribute.ws(1604) - SolutionAttribute.ws(1612);
                        break;
                    default:
                        throw new Exception(DialogStack.GetString(2115));
                }
                return new Temperature(result, TemperatureUnits.Celsius);
            }
        }

        public Temperature Fahrenheit
        {
            get
            {
                if (!_value.HasValue)
                    return new Temperature(TemperatureUnits.Fahrenheit);

                double result;
                double value = _value.Value;
                // Kelvin and Celsius scale and then shift, while Rankine only shifts.
                switch (_unit)
                {
                    case TemperatureUnits.Kelvin:
                        result = SolutionAttribute.ws(1628) * value - SolutionAttribute.ws(1636);
                        break;
                    case TemperatureUnits.Celsius:
                        result = SolutionAttribute.ws(1644) * value + SolutionAttribute.ws(1652);
                        break;
                    case TemperatureUnits.Fahrenheit:
                        result = value;
                        break;
                    case TemperatureUnits.Rankine:
                        result = value - SolutionAttribute.ws(1660);
                        break;
                    default:
                        throw new Exception(DialogStack.GetString(2115));
                }
                return new Temperature(result, TemperatureUnits.Fahrenheit);
            }
        }

        public Temperature Rankine
        {
            get
            {
                if (!_value.HasValue)
                    return new Temperature(TemperatureUnits.Rankine);

                double result;
                double value = _value.Value;
                // Kelvin only scales, Celsius shifts and then scales, and Fahrenheit only shifts.
                switch (_unit)
                {
                    case TemperatureUnits.Kelvin:
                        result = SolutionAttribute.ws(1676) * value;
                        break;
                    case TemperatureUnits.Celsius:
                        result = SolutionAttribute.ws(1684) * (value + SolutionAttribute.ws(1692));
                        break;
                    case TemperatureUnits.Fahrenheit:
                        result = value + SolutionAttribute.ws(1700);
                        break;
                    case TemperatureUnits.Rankine:
                        result = value;
                        break;
                    default:
                        throw new Exception(DialogStack.GetString(2115));
                }
                return new Temperature(result, TemperatureUnits.Rankine);
            }
        }

        /// <summary>
        /// A defined target returns a converted copy, even when already in that unit. An undefined
        /// target throws ArgumentException.
        /// </summary>
        public Temperature ConvertTo(TemperatureUnits newUnit)
        {
            switch (newUnit)
            {
                case TemperatureUnits.Kelvin:
                    return Kelvin;
                case TemperatureUnits.Celsius:
                    return Celsius;
                case TemperatureUnits.Fahrenheit:
                    return Fahrenheit;
                case TemperatureUnits.Rankine:
                    return Rankine;
                default:
                    throw new ArgumentException(DialogStack.GetString(2222), DialogStack.GetString(2329));
            }
        }

        /// <summary>
        /// Keeps the number and only relabels the unit, so 20 Celsius becomes 20 Fahrenheit. Use
        /// ConvertTo to rescale.
        /// </summary>
        public Temperature ChangeTo(TemperatureUnits newUnit)
        {
            Temperature result = this;
            result.Unit = newUnit;
            return result;
        }

        /// <summary>
        /// The ratio of two temperatures on the absolute (Kelvin) scale, as in the reduced
        /// temperature T/Tc. Null when either has no value.
        /// </summary>
        public static double? operator /(Temperature temperature1, Temperature temperature2)
        {
            // Both sides convert to Kelvin first, so mixed units divide correctly. Example: 300 K
            // over 150 K gives 2. A zero Kelvin divisor gives infinity or NaN by double rules.
            return temperature1.Kelvin.Value / temperature2.Kelvin.Value;
        }

        /// <summary>
        /// Converts to Kelvin when needed, then requires that value to be strictly greater than a
        /// stored lower bound, so a value equal to it is invalid.
        /// </summary>
        public bool IsValid
        {
            get
            {
                if (Value.HasValue)
                {
                    double kelvin;
                    if (Unit != TemperatureUnits.Kelvin)
                    {
                        Temperature converted = Kelvin;
                        kelvin = converted.ValueDbl;
                    }
                    else
                    {
                        kelvin = ValueDbl;
                    }
                    return kelvin > SolutionAttribute.ws(1712);
                }
                // With no value, the result comes from a stored flag, where nonzero means valid.
                return SolutionAttribute.RebuildEditor(1720) != 0;
            }
        }
    }
}
