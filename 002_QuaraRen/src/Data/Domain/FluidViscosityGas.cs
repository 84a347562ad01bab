/*
 * Stores a fluid's gas viscosity as a numeric value entry and returns it as a Viscosity always
 * expressed in centipoise.
 */
using System.Xml.Serialization;
using QuaraRen.Units;
using System;

namespace QuaraRen.Data.Domain
{
    /// <summary>Represents the gas viscosity of the fluid.</summary>
    [Serializable]
    public class FluidViscosityGas : FluidValueEntryBase
    {
        public const ViscosityUnits Units = ViscosityUnits.centipoise;

        #region Constructors

        public FluidViscosityGas()
        {
        }
        #endregion

        #region Properties

        #region Virtual

        [XmlIgnore()]
        public virtual Fluid Fluid { get; set; }

        #endregion

        #endregion

        #region Utility methods

        public Viscosity GetViscosity()
        {
            // The stored Value has no unit of its own, so it is always read as centipoise; for
            // example, a stored 0.012 becomes 0.012 cP.
            return new Viscosity(Value, Units);
        }

        #endregion
    }
}
