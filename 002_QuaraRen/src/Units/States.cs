namespace QuaraRen.Units
{
    /// <summary>
    /// The state of a fluid at a temperature and pressure. Density is the ideal-gas density that
    /// FluidCalcs.GetIdealGasDensity gives for these values, and null for a liquid.
    /// </summary>
    public class States
    {
        public States(MediaStates fluidState, double? molecularMass, Temperature temperature, Pressure? pressure, double? compressibility, double? specificGravity)
        {
            Density = BELLATRO.FluidCalcs.GetIdealGasDensity(fluidState, molecularMass, temperature, pressure, compressibility, specificGravity);
        }

        public Density? Density { get; private set; }
    }
}
