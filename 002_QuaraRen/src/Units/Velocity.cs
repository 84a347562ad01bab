using System;
using System.Diagnostics;
using System.Diagnostics.Contracts;

namespace QuaraRen.Units {
    /// <summary>
    ///     This represents a value of fluid velocity, with the unit of measurement stored in the Unit property
    /// </summary>
    [DebuggerDisplay("{Value} {Unit}")]
    public struct Velocity {
        private VelocityUnits _unit;

        /// <summary>
        /// Creates a velocity with no value yet, keeping only the unit.
        /// </summary>
        public Velocity (VelocityUnits unit)
            : this () {
            Value = null;
            Unit = unit;
        }

        public Velocity (double? value, VelocityUnits unit)
            : this () {
            Value = value;
            Unit = unit;
        }

        public double? Value { get; set; }

        public double ValueDbl {
            get {
                double? val = Value;
                // The contract only assumes a value is present; reading this while Value is null
                // throws InvalidOperationException from Nullable.Value.
                Contract.Assume (val != null);
                return val.Value;
            }
        }

        public decimal? ValueAsDec {
            get {
                double? val = Value;
                if (val == null)
                    return null;
                // A double outside the decimal range, or NaN or infinity, throws OverflowException
                // on this cast.
                return (decimal)(double)val;
            }
        }

        /// <summary>
        ///     Gets or sets the unit of measurement stored in this object
        /// </summary>
        public VelocityUnits Unit {
            get { return _unit; }
            set {
                // Checked only when contract checking is enabled, so an undefined enum value can
                // otherwise be stored.
                Contract.Requires (Enum.IsDefined (typeof (VelocityUnits), value), "Undefined VelocityUnits value");
                _unit = value;
            }
        }
    }
}
