using System;
using System.Data.Entity.ModelConfiguration;
using QuaraRen.Data.Domain;
using QuaraRen.Units;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;

namespace QuaraRen.Data.Domain
{
    /// <summary>
    /// Vapor preussure of a liquid fluid - All liquids must have a vapor pressure even if it is absolute vacuum.
    /// </summary>
    [Serializable()]
    public class FluidVaporPressure: FluidValueEntryBase
    {
        /// <summary>
        /// Value is stored in kPa absolute.
        /// </summary>
        public const PressureUnits Units = PressureUnits.kPa;
        public const bool Absolute = true;

        public FluidVaporPressure() { }

        [XmlIgnore]
        public virtual Fluid Fluid { get; set; }

        public Pressure GetVaporPressure()
        {
            // Throws if Value is null; the kPa absolute constants above are not referenced here
            // but match these arguments.
            return new Pressure((decimal)this.Value, PressureUnits.kPa, true);
        }
    }
}
