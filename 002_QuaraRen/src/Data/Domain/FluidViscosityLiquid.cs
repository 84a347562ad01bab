/*
 * Holds one liquid viscosity entry for a fluid and turns its stored Value into a Viscosity
 * measured in centipoise.
 */
using System;
using System.ComponentModel.DataAnnotations;
using QuaraRen.Units;
using System.Xml.Serialization;

namespace QuaraRen.Data.Domain
{
    [Serializable()]
    public class FluidViscosityLiquid: FluidValueEntryBase
    {
        public FluidViscosityLiquid()
        {
        }

        [XmlIgnore]
        public virtual Fluid Fluid { get; set; }

        /// <summary>
        /// The `new` constant hides the base Units, so GetViscosity always pairs Value with
        /// centipoise.
        /// </summary>
        public new const ViscosityUnits Units = ViscosityUnits.centipoise;

        // Convert a read XML object to a Viscosity object.
        public Viscosity GetViscosity()
        {
            return new Viscosity(Value, Units);
        }
    }
}
