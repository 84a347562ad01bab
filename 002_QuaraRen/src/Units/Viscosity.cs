/*
 * Holds an optional viscosity in centipoise or centistokes and converts between the two, with the
 * caller supplying either specific gravity or density. Both conversions return this value
 * unchanged when the unit already matches, even if the value is null. When the value is missing,
 * they return an empty value in the target unit.
 */
using System;
using System.Diagnostics;

namespace QuaraRen.Units
{
    [DebuggerDisplay("{Value} {Unit}")]
    public struct Viscosity
    {
        ViscosityUnits _unit;

        #region Construction
        public Viscosity(ViscosityUnits unit)
            : this((double?)null, unit) { }

        /// <summary>
        /// Takes the value as the decimal the entities store; it is held as a double.
        /// </summary>
        public Viscosity(decimal? value, ViscosityUnits unit)
            : this((double?)value, unit) { }

        /// <summary>
        /// Chaining to the parameterless constructor zero-initializes the fields before the
        /// property setters run.
        /// </summary>
        public Viscosity(double? value, ViscosityUnits unit)
            : this()
        {
            this.Value = value;
            this.Unit = unit;
        } 
        #endregion

        #region Properties
        public double? Value { get; set; }

        public double ValueDbl { get { return this.Value.Value; } }

        public decimal? ValueAsDec { get { return this.Value == null ? (decimal?)null : (decimal)(double)this.Value; } }

        public ViscosityUnits Unit
        {
            get { return _unit; }
            set
            {
                Enum.IsDefined(typeof(ViscosityUnits), value);
                _unit = value;
            }
        } 
        #endregion

        #region Convert using Specific gravity

        public Viscosity ConvertToUsingSpecificGravity(ViscosityUnits newUnit, double specificGravity)
        {
            if (this._unit == newUnit)
                return this;

            if (this.Value == null)
                return new Viscosity(newUnit);

            // Converting to centipoise multiplies by the specific gravity and converting to
            // centistokes divides by it, so 10 at gravity 0.8 becomes 8 centipoise, and 8 becomes
            // 10 centistokes; a zero gravity in the division yields infinity rather than an
            // exception.
            switch (newUnit)
            {
                case ViscosityUnits.centipoise: return new Viscosity(this.ValueDbl * specificGravity, newUnit);
                case ViscosityUnits.centistoke: return new Viscosity(this.ValueDbl / specificGravity, newUnit);

                default: throw new ArgumentException("Not a valid viscosity unit.", "newUnit");
            }
        } 
        #endregion

        #region Convert using density

        public Viscosity ConvertToUsingDensity(ViscosityUnits newUnit, double density)
        {
            if (this._unit == newUnit)
                return this;

            if (this.Value == null)
                return new Viscosity(newUnit);

            // Converting to centipoise computes value times density divided by 0.0067197, and
            // converting to centistokes computes 0.0000067197 times value divided by density; the
            // nullable arithmetic in the first case keeps the result as double?, which selects the
            // double? constructor.
            switch (newUnit)
            {
                case ViscosityUnits.centipoise: return new Viscosity((this.Value * density) / .0067197, newUnit);
                case ViscosityUnits.centistoke: return new Viscosity((.0000067197 * this.ValueDbl) / density, newUnit);
                    
                default: throw new ArgumentException("Not a valid viscosity unit.", "newUnit");
            }
        } 
        #endregion
    }
}
