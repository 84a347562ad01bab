/*
 * Velocity units, one English and one SI; feet per second is zero, the default.
 */
namespace QuaraRen.Units
{
    public enum VelocityUnits
    {
        [Attributes.Unit(UnitSystems.English, "VELOCITYUNITS_FEETPERSEC_SYMBOL")]
        FeetPerSec = 0,
        [Attributes.Unit(UnitSystems.SI, "VELOCITYUNITS_METERSPERSEC_SYMBOL")]
        MetersPerSec = 1,
    }
}
