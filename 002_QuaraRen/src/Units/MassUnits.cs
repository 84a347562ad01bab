/*
 * Mass units coded 100 to 106, with Pound and Kilogram sharing their codes with FlowUnits; System
 * supplies the Obsolete attribute.
 */
using System;

namespace QuaraRen.Units
{
    public enum MassUnits
    {
        /// <summary>
        /// Unknown keeps zero as a named default, but it is marked obsolete and has no unit system.
        /// </summary>
        [Obsolete]
        Unknown = 0,
        [Attributes.Unit(UnitSystems.English, "MASSUNITS_OUNCE_SYMBOL")]
        Ounce = 100,
        [Attributes.Unit(UnitSystems.English, "MASSUNITS_POUND_SYMBOL")]
        Pound = 101,
        [Attributes.Unit(UnitSystems.SI, "MASSUNITS_GRAM_SYMBOL")]
        Gram = 102,
        [Attributes.Unit(UnitSystems.SI, "MASSUNITS_KILOGRAM_SYMBOL")]
        Kilogram = 103,
        [Attributes.Unit(UnitSystems.English, "MASSUNITS_TONLONG_SYMBOL")]
        TonLong = 104,
        [Attributes.Unit(UnitSystems.English, "MASSUNITS_TONSHORT_SYMBOL")]
        TonShort = 105,
        [Attributes.Unit(UnitSystems.SI, "MASSUNITS_TONNE_SYMBOL")]
        Tonne = 106,
    }
}
