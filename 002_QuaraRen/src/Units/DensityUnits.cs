/*
 * Density units, each tagged with its unit system and a literal symbol.
 */
namespace QuaraRen.Units
{
    public enum DensityUnits
    {
        [Attributes.Unit(UnitSystems.SI, "kg/m³")]
        kgm3 = 0,
        [Attributes.Unit(UnitSystems.English, "lb/ft³")]
        lbft3 = 1,
    }
}
