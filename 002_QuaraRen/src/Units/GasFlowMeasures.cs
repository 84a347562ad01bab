/*
 * Gives the basis of a gas flow figure; every member is Universal, and Unspecified is zero, the
 * default of an unset value.
 */
namespace QuaraRen.Units
{
    public enum GasFlowMeasures
    {
        [Attributes.Unit(UnitSystems.Universal, "")]
        Unspecified = 0,
        [Attributes.Unit(UnitSystems.Universal, "GASFLOWMEASURE_STD")]
        Standard = 1,
        [Attributes.Unit(UnitSystems.Universal, "GASFLOWMEASURE_ACTUAL")]
        Actual = 2,
        [Attributes.Unit(UnitSystems.Universal, "GASFLOWMEASURE_NORMAL")]
        Normal = 3,
    }
}
