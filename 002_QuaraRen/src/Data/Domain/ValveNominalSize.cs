/*
 * Entity that pairs one nominal size with a valve model through ValveModelID; the navigation
 * property back to the model is excluded from XML serialization.
 */
using System;
using System.Xml.Serialization;
using System.Diagnostics;

namespace QuaraRen.Data.Domain
{
    /// <summary>Represents a nominal size available for a valve model.</summary>
    [DebuggerDisplay("{NominalSize} ({ValveModelID})")]
    [Serializable]
    public class ValveNominalSize
    {
        #region Constructors

        public ValveNominalSize()
        {

        }

        #endregion

        #region Properties

        public decimal NominalSize { get; set; }
        public int ValveModelID { get; set; }

        #region Virtual

        /// <summary>
        /// XmlIgnore keeps the ValveModel reference out of XML output, so only NominalSize and
        /// ValveModelID are written.
        /// </summary>
        [XmlIgnore()]
        public virtual ValveModel ValveModel { get; set; }

        #endregion

        #endregion
    }
}
