using System;
using System.Diagnostics;

using QuaraRen.Units.Attributes;

namespace QuaraRen.Units
{
    [DebuggerDisplay("{Value} {Unit}")]
    public partial struct Volume
    {
        private double? _value;
        private VolumeUnits _unit;
        
        /// <summary>
        /// Builds a volume with no value in the given unit.
        /// </summary>
        public Volume (VolumeUnits unit) : this(null, unit)
        {
        }

        /// <summary>
        /// Calling this() sets every field to its default before assignment, as a struct
        /// constructor needs.
        /// </summary>
        public Volume(double? value, VolumeUnits unit) : this()
        {
            _value = value;
            _unit = unit;
        }

        /// <summary>
        /// Get or set the value
        /// </summary>
        public double? Value
        {
            get { return _value; }
            set { _value = value; }
        }

        /// <summary>
        /// Gets the value as double
        /// </summary>
        public double ValueDbl { get { return this.Value.Value; } }

        /// <summary>
        /// Gets the value as decimal
        /// </summary>
        public decimal? ValueAsDec { get { return _value.HasValue ? (decimal?) _value.Value : null; } }

        /// <summary>
        /// Get or set the units of measurement for the value
        /// </summary>
        public VolumeUnits Unit
        {
            get { return _unit; }
            set { _unit = value; }
        }

        /// <summary>
        /// Gets the value of volume represented in Barrel
        /// </summary>
        public Volume Barrel
        {
            get
            {
                if (_unit == VolumeUnits.Barrel)
                {
                    return this;
                }

                if (!_value.HasValue)
                {
                    return new Volume(VolumeUnits.Barrel);
                }

                var gal = Gallon;
                // Goes through gallons at 42 per barrel, so 84 gallons becomes 2 barrels.
                return new Volume(gal._value.Value / 42.0, VolumeUnits.Barrel);
            }
        }

        /// <summary>
        /// Gets the value of volume represented in CubicFoot
        /// </summary>
        public Volume CubicFoot
        {
            get
            {
                if (!_value.HasValue)
                {
                    return new Volume(VolumeUnits.CubicFoot);
                }

                double cu;
                double val = _value.Value;
                switch (_unit)
                {
                    case VolumeUnits.Barrel:
                        // 42 gallons of 231 cubic inches over 1728 cubic inches per cubic foot: 1
                        // barrel is about 5.6146 cubic feet.
                        cu = val * 42.0 * 231.0 / 1728;
                        break;
                    case VolumeUnits.CubicFoot:
                        cu = val;
                        break;
                    case VolumeUnits.MMCubicFoot:
                        cu = val * 1000000.0;
                        break;
                    case VolumeUnits.CubicInch:
                        cu = val / 1728.0;
                        break;
                    case VolumeUnits.CubicMeter:
                        cu = val / 0.028316846592;
                        break;
                    case VolumeUnits.Gallon:
                        // 231 cubic inches per gallon over 1728 cubic inches per cubic foot.
                        cu = val * 231.0 / 1728.0;
                        break;
                    case VolumeUnits.ImperialBarrel:
                        // ImperialBarrel is converted at 5.6145 cubic feet, nearly the American
                        // barrel's 5.6146.
                        cu = val * 5.6145;
                        break;
                    case VolumeUnits.Litre:
                        cu = val / 28.31685;
                        break;
                    default:
                        // An undefined enum value throws here, and the same holds in CubicMeter
                        // and Gallon.
                        throw new Exception("Invalid VolumeUnit enum");
                }

                return new Volume(cu, VolumeUnits.CubicFoot);
            }
        }

        /// <summary>
        /// Gets the value of volume represented in MMCubicFoot
        /// </summary>
        public Volume MMCubicFoot
        {
            get
            {
                if (_unit == VolumeUnits.MMCubicFoot)
                {
                    return this;
                }

                if (!_value.HasValue)
                {
                    return new Volume(VolumeUnits.MMCubicFoot);
                }

                // One MMCubicFoot is a million cubic feet, so 2,500,000 cubic feet becomes 2.5.
                return new Volume(CubicFoot._value / 1000000.0, VolumeUnits.MMCubicFoot);
            }
        }

        /// <summary>
        /// Gets the value of volume represented in Cubic Inch
        /// </summary>
        public Volume CubicInch
        {
            get
            {
                if (_unit == VolumeUnits.CubicInch)
                {
                    return this;
                }

                if (!_value.HasValue)
                {
                    return new Volume(VolumeUnits.CubicInch);
                }

                // 1728 cubic inches per cubic foot, so the value is first converted to cubic feet.
                return new Volume(CubicFoot._value * 1728, VolumeUnits.CubicInch);
            }
        }

        /// <summary>
        /// Gets the value of volume represented in Cubic Meter
        /// </summary>
        public Volume CubicMeter
        {
            get
            {
                if (!_value.HasValue)
                {
                    return new Volume(VolumeUnits.CubicMeter);
                }

                double cm;
                double val = _value.Value;
                switch (_unit)
                {
                    case VolumeUnits.Barrel:
                        cm = val * 0.1589873;
                        break;
                    case VolumeUnits.CubicFoot:
                        cm = val * 0.028316846592;
                        break;
                    case VolumeUnits.MMCubicFoot:
                        cm = val * 1000000.0 * 0.028316846592;
                        break;
                    case VolumeUnits.CubicInch:
                        // Cubic inches reach litres at 61.024 per litre, then 0.001 cubic metres
                        // per litre.
                        cm = val / 61.024 * 0.001;
                        break;
                    case VolumeUnits.CubicMeter:
                        cm = val;
                        break;
                    case VolumeUnits.Gallon:
                        cm = val * 0.0037853;
                        break;
                    case VolumeUnits.ImperialBarrel:
                        // ImperialBarrel is converted through 5.6145 cubic feet of 0.028316846592
                        // cubic metres each.
                        cm = val * 5.6145 * 0.028316846592;
                        break;
                    case VolumeUnits.Litre:
                        cm = val / 1000;
                        break;
                    default:
                        throw new Exception("Invalid VolumeUnit enum");
                }

                return new Volume(cm, VolumeUnits.CubicMeter);
            }
        }

        /// <summary>
        /// Gets the value of volume represented in Litre
        /// </summary>
        public Volume Litre
        {
            get
            {
                if (_unit == VolumeUnits.Litre)
                {
                    return this;
                }

                if (!_value.HasValue)
                {
                    return new Volume(VolumeUnits.Litre);
                }

                // Goes through cubic metres, so 2 cubic metres becomes 2000 litres.
                return new Volume(CubicMeter._value * 1000, VolumeUnits.Litre);
            }
        }

        /// <summary>
        /// Gets the value of volume represented in Gallon
        /// </summary>
        public Volume Gallon
        {
            get
            {
                if (!_value.HasValue)
                {
                    return new Volume(VolumeUnits.Gallon);
                }

                double g;
                double val = _value.Value;
                switch (this.Unit)
                {
                    case VolumeUnits.Barrel:
                        g = val * 42;
                        break;
                    case VolumeUnits.CubicFoot:
                        g = val * 1728.0 / 231.0;
                        break;
                    case VolumeUnits.MMCubicFoot:
                        g = val * 1000000.0 * 1728.0 / 231.0;
                        break;
                    case VolumeUnits.CubicInch:
                        g = val / 231.0;
                        break;
                    case VolumeUnits.CubicMeter:
                        // 3.7853 litres per gallon: 1 cubic metre is about 264.18 gallons.
                        g = val * 1000.0 / 3.7853;
                        break;
                    case VolumeUnits.Gallon:
                        g = val;
                        break;
                    case VolumeUnits.ImperialBarrel:
                        g = val * 5.6145 * 1728.0 / 231.0;
                        break;
                    case VolumeUnits.Litre:
                        // The same 3.7853 L factor in millilitres: 3785.3 litres becomes 1000
                        // gallons.
                        g = val * 1000.0 / 3785.3;
                        break;
                    default:
                        throw new Exception("Invalid VolumeUnit enum");
                }

                return new Volume(g, VolumeUnits.Gallon);
            }
        }

        /// <summary>
        /// Gets the value of volume represented in ImperialBarrel
        /// </summary>
        public Volume ImperialBarrel
        {
            get
            {
                if (_unit == VolumeUnits.ImperialBarrel)
                {
                    return this;
                }

                if (!_value.HasValue)
                {
                    return new Volume(VolumeUnits.ImperialBarrel);
                }

                // Goes through cubic feet at the 5.6145 cubic feet per barrel used above.
                return new Volume(CubicFoot._value / 5.6145, VolumeUnits.ImperialBarrel);
            }
        }

        /// <summary>
        /// Every unit can be chosen; an undefined enum value falls to the default and throws
        /// ArgumentException.
        /// </summary>
        public Volume ConvertUnitsTo(VolumeUnits newUnit)
        {
            switch (newUnit)
            {
                case VolumeUnits.Barrel:
                    return this.Barrel;
                case VolumeUnits.CubicFoot:
                    return this.CubicFoot;
                case VolumeUnits.MMCubicFoot:
                    return this.MMCubicFoot;
                case VolumeUnits.CubicInch:
                    return this.CubicInch;
                case VolumeUnits.CubicMeter:
                    return this.CubicMeter;
                case VolumeUnits.Gallon:
                    return this.Gallon;
                case VolumeUnits.ImperialBarrel:
                    return this.ImperialBarrel;
                case VolumeUnits.Litre:
                    return this.Litre;
                default:
                    throw new ArgumentException("Invalid VolumeUnit enum", "newUnit");
            }
        }
    }
}
