using System;
using System.Resources;

namespace QuaraRen.Units.Attributes
{
    /// <remarks>
    /// Attribute used internally to store information related to units of measurement.
    /// Each unit will be decorated with an instance of this attribute so that it can be
    /// easily referenced within its context.
    /// </remarks>
    public class UnitAttribute : System.Attribute
    {
        private readonly string _symbolID;
        private readonly string _fmtStringID;

        /// <summary>
        /// fmtStringID may be null; FmtString then builds a format from the symbol.
        /// </summary>
        public UnitAttribute(UnitSystems system, string symbolID, string fmtStringID)
        {
            System = system;
            _symbolID = symbolID;
            _fmtStringID = fmtStringID;
        }

        public UnitAttribute(UnitSystems system, string symbolID) : this(system, symbolID, null)
        {
        }

        public UnitSystems System { get; private set; }

        public string Symbol { get { return _Translate(_symbolID); } }

        public string SymbolID { get { return _symbolID; } }

        public string FmtString
        {
            get
            {
                if (_fmtStringID != null)
                {
                    return _Translate(_fmtStringID);
                }

                // Used only when no format ID was given, e.g. "{0:1.0##} " followed by the
                // translated symbol.
                return "{0:1.0##} " + Symbol;
            }
        }

        public string FmtStringID { get { return _fmtStringID; } }

        /// <summary>
        /// Falls back to the ID itself when it has no entry in the General resources, and returns
        /// null for a null ID.
        /// </summary>
        private string _Translate(string id)
        {
            string translation = null;
            if (id != null)
            {
                translation = Strings.General.ResourceManager.GetString(id);
            }

            return translation ?? id;
        }
    }
}
