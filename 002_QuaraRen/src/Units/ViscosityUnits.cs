/*
 * Viscosity units: centipoise measures dynamic viscosity and centistoke kinematic viscosity, so
 * converting between them needs a density.
 */
namespace QuaraRen.Units
{
    public enum ViscosityUnits
    {
        [Attributes.Unit(UnitSystems.SI, "VISCOSITYUNITS_CENTIPOISE_SYMBOL")]
        centipoise = 0,
        [Attributes.Unit(UnitSystems.Metric, "VISCOSITYUNITS_CENTISTOKE_SYMBOL")]
        centistoke = 1,
    }
}
