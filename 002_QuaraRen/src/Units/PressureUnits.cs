/*
 * Pressure units coded 0 to 7, each tagged with a unit system and a symbol key; psi is the only
 * English unit and bar the only Metric one, and the rest are SI.
 */
namespace QuaraRen.Units
{
    public enum PressureUnits
    {
        /// <summary>
        /// psi is zero, the default value.
        /// </summary>
        [Attributes.Unit(UnitSystems.English, "PRESSUREUNITS_PSI_SYMBOL")]
        psi = 0,
        [Attributes.Unit(UnitSystems.Metric, "PRESSUREUNITS_BAR_SYMBOL")]
        bar = 1,
        [Attributes.Unit(UnitSystems.SI, "PRESSUREUNITS_KPA_SYMBOL")]
        kPa = 2,
        [Attributes.Unit(UnitSystems.SI, "PRESSUREUNITS_MPA_SYMBOL")]
        MPa = 3,
        [Attributes.Unit(UnitSystems.SI, "PRESSUREUNITS_N_M2_SYMBOL")]
        N_m2 = 4,
        [Attributes.Unit(UnitSystems.SI, "PRESSUREUNITS_N_CM2_SYMBOL")]
        N_cm2 = 5,
        [Attributes.Unit(UnitSystems.SI, "PRESSUREUNITS_KG_M2_SYMBOL")]
        kg_m2 = 6,
        [Attributes.Unit(UnitSystems.SI, "PRESSUREUNITS_KG_CM2_SYMBOL")]
        kg_cm2 = 7,
    }
}
