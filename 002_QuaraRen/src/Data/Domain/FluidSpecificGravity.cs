using System;
using System.Xml.Serialization;

namespace QuaraRen.Data.Domain
{
    /// <summary>Represents a Fluid Specific Gravity @ reference or inlet condition.</summary>
    /// <remarks>Norwegian = væske egenvekt.</remarks>
    [Serializable]
    public class FluidSpecificGravity : FluidValueEntryBase
    {
        #region Constructors

        public FluidSpecificGravity()
        {
        }
        #endregion

        #region Properties

        #region Virtual

        /// <summary>
        /// Excluded from XML so the entry serializes without following the navigation back to its
        /// fluid.
        /// </summary>
        [XmlIgnore()]
        public virtual Fluid Fluid { get; set; }

        #endregion

        #endregion
    }
}
