/*
 * Computes a fluid's specific gravity as a ratio to a reference fluid picked by media state. The
 * reference fluids and the standard conditions are static fields, filled once by the static
 * constructor. CalculateSpecificGravity is the entry point: it prefers the fluid's own tabulated
 * gravity, then for liquids a density ratio through CalcByDensity, and otherwise a molecular-mass
 * ratio through CalcByMolecularMass. Each helper falls back to the molecular-mass path when its
 * inputs lack values, and a state other than gas or liquid throws ArgumentOutOfRangeException.
 */
using System;
using System.Data.Entity;
using System.Linq;
using QuaraRen.Data.Domain;
using QuaraRen.Data.Domain.Extensions;
using QuaraRen.Units;

namespace QuaraRen.Media
{
    public static class SpecificGravity
    {
        private static Fluid gasReferenceFluid;
        private static Fluid liquidReferenceFluid;
        private static Temperature standardTemperature;
        private static Pressure standardPressure;

        #region Constructors 

        /// <summary>
        /// Both reference fluids are loaded once per process; if a name does not match, the field
        /// stays null and later lookups through it throw. The liquid reference's density rows are
        /// loaded with it, because CalcByDensity reads them after the context is disposed.
        /// </summary>
        static SpecificGravity()
        {
            using (var ctx = new VelbevoEntities())
            {
                gasReferenceFluid =
                    ctx.Fluids.FirstOrDefault(
                        f => !f.IsCustomFluid && f.Name == "Air - Dry (0% RH), CO₂ Free");

                liquidReferenceFluid =
                    ctx.Fluids.Include(f => f.FluidDensitiesLiquid).FirstOrDefault(
                        f => !f.IsCustomFluid && f.Name == "Raldetix A2, Power Supply");

                // The liquid path uses this temperature when the caller gives none, and
                // CalcByDensity always reads the reference density at it.
                standardTemperature = new Temperature(70.0D, TemperatureUnits.Fahrenheit);
                standardPressure = new Pressure(14.73, PressureUnits.psi, true);
            }
        }

        #endregion //Constructors

        /// <summary>
        /// Returns the gas or the liquid reference loaded at startup, which may be null if its name
        /// was not found.
        /// </summary>
        static Fluid GetReferenceFluid(MediaStates fluidState)
        {
            switch (fluidState)
            {
                case MediaStates.Gas:
                    return gasReferenceFluid;
                case MediaStates.Liquid:
                    return (liquidReferenceFluid);

                default:
                    throw new ArgumentOutOfRangeException("fluidState");
            }
        }

        public static double? CalculateSpecificGravity(Fluid fluid, MediaStates fluidState, Temperature temperature,
                                                       double? molecularMass)
        {
            var fhfRef = GetReferenceFluid(fluidState);

            //if the temp used is in the fluids normalTemperatureList just use that value to avoid rounding/conversion error
            if (fluid.FluidSpecificGravities.Count > 1)
            {
                // Once the fluid has more than one tabulated gravity and a temperature value is
                // given, the table lookup is returned as is, even when it is null; no calculation
                // follows.
                double? checkTemp = temperature.Value;
                if (checkTemp != null)
                {
                    decimal? sg = fluid.SpecificGravityAt(temperature);
                    return sg.HasValue ? System.Convert.ToDouble(sg) : (double?)null;
                }
            }

            //if not calculate it
            switch (fluidState)
            {
                case MediaStates.Gas:
                    return CalcByMolecularMass(fluid, fluidState, molecularMass);
                case MediaStates.Liquid:

                    // Liquids with no temperature value fall back to 70 °F.
                    temperature = temperature.Value.HasValue ? temperature : standardTemperature; //use the standard temperature if none is given

                    // Interpolating a density needs at least two table rows; with fewer rows, or a
                    // null density, the molecular-mass ratio is used.
                    if (fluid.FluidDensitiesLiquid.Count > 1)
                    {
                        Density density = fluid.LiquidDensityAt(temperature);
                        if (density.Value.HasValue)
                        {
                            return CalcByDensity(fluid, fluidState, density, molecularMass);
                        }
                    }
                    return CalcByMolecularMass(fluid, fluidState, molecularMass);

                default:
                    throw new ArgumentOutOfRangeException("fluidState");
            }
        }

        /// <summary>
        /// Gases always go to the molecular-mass ratio. Liquids divide the given density by the
        /// reference liquid's density at standard temperature, not at the fluid's temperature.
        /// </summary>
        public static double? CalcByDensity(Fluid fluid, MediaStates fluidState, Density density, double? molecularMass)
        {
            switch (fluidState)
            {
                case MediaStates.Gas:
                    return CalcByMolecularMass(fluid, fluidState, molecularMass);
                case MediaStates.Liquid:
                    {
                        double? providedMass = density.Value;
                        if (!providedMass.HasValue) return CalcByMolecularMass(fluid, fluidState, molecularMass);

                        var fhfRef = GetReferenceFluid(fluidState);

                        var fhfStd = fhfRef.LiquidDensityAt(standardTemperature); //gets fhfs rho at standard conditions
                        double? refMass = fhfStd.Value;
                        if (!refMass.HasValue) return CalcByMolecularMass(fluid, fluidState, molecularMass);

                        // Both densities are converted to kg/m³ so the input's own unit cancels:
                        // 850 kg/m³ over a reference of 1000 kg/m³ gives 0.85.
                        var fluidDensity = density.kgm3.Value;
                        var refDensity = fhfStd.kgm3.Value;

                        return (fluidDensity / refDensity);
                    }
                default:
                    throw new ArgumentOutOfRangeException("fluidState");
            }
        }

        /// <summary>
        /// An explicit molecularMass overrides the fluid's stored value. If neither has a value,
        /// the result is null.
        /// </summary>
        public static double? CalcByMolecularMass(Fluid fluid, MediaStates fluidState, double? molecularMass)
        {
            double? molecMass = molecularMass ?? (double?)fluid.MolecularMass;
            if (!molecMass.HasValue) return null;

            // Built-in fluids divide by the reference fluid's molecular mass; a mass of 32 over a
            // reference of 16 gives 2.0.
            if (!fluid.IsCustomFluid)
            {
                var fhfRef = GetReferenceFluid(fluidState);
                var fhfRefMolecMass = fhfRef.MolecularMass;
                if (fhfRefMolecMass == null) return null;
                return molecMass.Value/(double)fhfRef.MolecularMass.Value;
            }

            switch (fluidState)
            {
                case MediaStates.Gas:
                    {
                        // Custom gases divide by this fixed constant instead of reading a
                        // reference fluid.
                        return (molecMass.Value/28.960827);
                    }
                case MediaStates.Liquid:
                    {
                        // Custom liquids have no molecular-mass basis, so the result is null.
                        return null;
                    }
                default:
                    throw new ArgumentOutOfRangeException("fluidState");
            }
        }
    }
}
