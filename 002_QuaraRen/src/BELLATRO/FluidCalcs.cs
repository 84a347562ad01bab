using System;
using System.Collections.Generic;
using QuaraRen.Units;
using QuaraRen.MathExt;
using QuaraRen.Data.Domain;
using QuaraRen.Data.Domain.Extensions;

namespace QuaraRen.BELLATRO
{
    public static partial class FluidCalcs
    {
        /// <summary>Molar mass of dry air, the reference gas (kg/kmol).</summary>
        public const double GAS_MOLECULAR_MASS_REF = 28.9625;
        /// <summary>Density of air at the reference state, g/cm³ (as Fluid.QUANT_WATER_DENSITY).</summary>
        public const double GAS_STANDARD_DENSITY = 0.001225;
        /// <summary>The gas constant R in psia ft³/(lb-mol °R).</summary>
        public const double UNIVERSAL_GAS_CONSTANT_BTU = 10.7316;
        /// <summary>The reference state of gases: 1.01325 bar (absolute) and 15 °C.</summary>
        public static readonly Pressure GAS_PRESSURE_REF = new Pressure(Conversions.Abar, PressureUnits.bar, true);
        public static Temperature GAS_TEMPERATURE_REF { get { return new Temperature(288.15, TemperatureUnits.Kelvin); } }

        /// <summary>
        /// Determines the compressibility of the fluid based on BELLATRO TR 5967
        /// </summary>
        public static double? GetCompressibility(this Fluid fluid, Temperature temperature, Pressure pressure)
        {
            return BELLATRO.FluidCalcs.CalculateCompressibility(temperature, pressure,
                fluid.GetCriticalTemperature().GetValueOrDefault(), fluid.GetCriticalPressure());
        }

        public static double? CalculateCompressibility(Temperature temperature, Pressure pressure,
            Temperature criticalTemperature, Pressure criticalPressure)
        {
            // Z is read from the compressibility chart at the reduced temperature T/Tc (outer key)
            // and the reduced pressure P/Pc (inner key). Null when an input is missing.
            double? reducedTemperature = temperature / criticalTemperature, reducedPressure = pressure / criticalPressure;
            if (!reducedTemperature.HasValue || !reducedPressure.HasValue) { return null; }
            return (double?)MathUtil.GetMappedValue((decimal)reducedTemperature.Value, (decimal)reducedPressure.Value,
                VelbevoContextExt.GetCompressibilityMap());
        }

        public static Density? GetIdealGasDensity(MediaStates fluidState, double? molecularMass, Temperature temperature,
            Pressure? pressure, double? compressibility, double? specificGravity)
        {
            // Only gases get a density here. Any other state returns null.
            if (fluidState != MediaStates.Gas) { return null; }

            // Ideal gas law from the reference state: air's reference density scaled by the molar
            // mass over air's, the pressure over the reference pressure and the reference
            // temperature over the temperature. The specific gravity (relative to air) stands in
            // for the molar mass ratio only where the molar mass is missing. A missing
            // compressibility counts as 1.0, and a missing pressure counts as its default value.
            var density = (molecularMass / GAS_MOLECULAR_MASS_REF ?? specificGravity)
                * 1000 * GAS_STANDARD_DENSITY
                * ((pressure.GetValueOrDefault() / GAS_PRESSURE_REF)
                / (compressibility.GetValueOrDefault(1.0) * (temperature / GAS_TEMPERATURE_REF)));
            return density == null ? (Density?)null : new Density(density, DensityUnits.kgm3);
        }

        /// <summary>
        /// Determines the specific gravity given fluid properties.  If the media is
        /// a gas, the gas molecular mass at the given temperature must be
        /// provided.  If it is a liquid or vapor, a saturated liquid
        /// specific gravity must be defined for both the fluid and the
        /// temperature.  The temperature does have the saturated liquid
        /// limitation, but is difficult to properly account for without a
        /// property database, so it is not abstractly implemented here.
        /// </summary>
        public static double? GetSpecificGravity(this Fluid fluid, MediaStates fluidState,
            Temperature temperature, double? molecularMass)
        {
            // For a gas, specific gravity comes from the molecular mass against the reference gas.
            // It is scaled by the ratio of standard gas density to water density. A null molecular
            // mass gives zero.
            if (fluidState == MediaStates.Gas)
            {
                return (molecularMass.GetValueOrDefault() / GAS_MOLECULAR_MASS_REF)
                    * (GAS_STANDARD_DENSITY / Fluid.QUANT_WATER_DENSITY);
            }
            else
            {
                // Liquids and vapors ignore temperature and molecular mass and use the fluid's
                // stored value.
                return fluid.QuantitativeSpecificGravity;
            }
        }

        /// <summary>
        /// Uses the ideal gas law to determine the gas density.
        /// </summary>
        [Obsolete("Call GetIdealGasDensity for gases instead. If liquid, was never supported.")]
        public static Density? GetCubicMass(this Fluid fluid, MediaStates fluidState, double? molecularMass,
            Temperature temperature, Pressure? pressure, double? compressibility, double? specificGravity)
        {
            return fluid.CalculateDensity(fluidState, molecularMass,
                temperature, pressure, compressibility, specificGravity
            );
        }

        /// <summary>
        /// In BELLATRO's vernacular, density is the actual cubic mass.  Calculate
        /// as needed.
        /// </summary>
        [Obsolete("Call GetIdealGasDensity for gases instead. If liquid, was never supported.")]
        public static Density? CalculateDensity(this Fluid fluid, MediaStates fluidState, double? molecularMass,
            Temperature temperature, Pressure? pressure, double? compressibility, double? specificGravity)
        {
            Density? _mass = null;

            if (fluidState == MediaStates.Gas)
            {
                // If compressibility or molecular mass is null, the lifted arithmetic makes the
                // result null.
                var mass = ((molecularMass *
                        pressure.GetValueOrDefault().psi_a.Value) /
                        (compressibility
                        * UNIVERSAL_GAS_CONSTANT_BTU
                        * temperature.Rankine.Value));
                _mass = mass == null ? (Density?)null : new Density(mass, DensityUnits.lbft3);
            }
            else
            {
                // A missing specific gravity counts as 1.0.
                _mass = new Density(1000
                    * fluid.GetSpecificGravity(fluidState, temperature, molecularMass).GetValueOrDefault(1.0)
                    * Fluid.QUANT_WATER_DENSITY, DensityUnits.kgm3);
            }
            return _mass;
        }
        /// <summary>
        /// Get the specific heats ratio correction factor for gases and vapor
        /// </summary>
        public static double? GetSpecificHeatsRatioFactor(this Fluid fluid, double? specificHeatsRatio)
        {
            // This is (k / 1.4)^0.25. For example, k = 1.4 gives 1.0, and a null ratio gives 0.
            return Math.Pow(specificHeatsRatio.GetValueOrDefault(0.0) / 1.4, 0.25);
        }
    }


}
