using System.Diagnostics;

using QuaraRen.Units;

namespace QuaraRen.Data.Domain.Extensions
{
    /// <summary>
    /// Builds unit-bearing values from a Fluid's stored amount and unit columns, and interpolates
    /// its per-temperature tables.
    /// </summary>
    public static class FluidExt
    {
        [DebuggerStepThrough]
        public static Temperature? GetTemperature(this Fluid fluid)
        {
            // Returns null when no temperature unit is stored, so an amount without a unit is
            // never turned into a Temperature.
            TemperatureUnits? tempUnits = fluid.TemperatureUnit;
            if (!tempUnits.HasValue)
                return null;

            return new Temperature(fluid.Temperature, fluid.TemperatureUnit.Value);
        }

        [DebuggerStepThrough]
        public static Pressure GetPressure(this Fluid fluid)
        {
            // Unlike temperature, pressure is always built, and the stored flag decides whether it
            // is absolute.
            return new Pressure(fluid.Pressure, fluid.PressureUnit.Unit, (fluid.PressureUnit.Gauge ? 0 : 1) == 1);
        }

        [DebuggerStepThrough]
        public static Temperature? GetCriticalTemperature(this Fluid fluid)
        {
            TemperatureUnits? tempUnits = fluid.CriticalTemperatureUnit;
            if (!tempUnits.HasValue)
                return null;

            return new Temperature(fluid.CriticalTemperature, fluid.CriticalTemperatureUnit.Value);
        }

        [DebuggerStepThrough]
        public static Pressure GetCriticalPressure(this Fluid fluid)
        {
            return new Pressure(fluid.CriticalPressure, fluid.CriticalPressureUnit.Unit, (fluid.CriticalPressureUnit.Gauge ? 0 : 1) == 1);
        }

        [DebuggerStepThrough]
        public static Viscosity? GetViscosity(this Fluid fluid)
        {
            ViscosityUnits? viscosityUnits = fluid.ViscosityUnit;
            if (!viscosityUnits.HasValue)
                return null;

            return new Viscosity(fluid.Viscosity, fluid.ViscosityUnit.Value);
        }

        [DebuggerStepThrough]
        public static Pressure? GetVaporPressure(this Fluid fluid)
        {
            return new Pressure(fluid.VaporPressure, fluid.VaporPressureUnit.Unit, (fluid.VaporPressureUnit.Gauge ? 0 : 1) == 1);
        }

        [DebuggerStepThrough]
        public static Density LiquidDensityAt(this Fluid fluid, Temperature temperature)
        {
            // Table values are taken as kg/m³. The rows must be stored in that unit for the result
            // to be right.
            return new Density(FluidValueEntryBase.InterpolateValues<FluidDensityLiquid>(temperature, fluid.FluidDensitiesLiquid), FluidDensityLiquid.Units);
        }

        [DebuggerStepThrough]
        public static decimal? SpecificGravityAt(this Fluid fluid, Temperature temperature)
        {
            return FluidValueEntryBase.InterpolateValues<FluidSpecificGravity>(temperature, fluid.FluidSpecificGravities);
        }

        [DebuggerStepThrough]
        public static Pressure? VaporPressureAt(this Fluid fluid, Temperature temperature)
        {
            // Vapour pressure rows are read as absolute kPa, the unit FluidVaporPressure stores.
            return new Pressure(FluidValueEntryBase.InterpolateValues<FluidVaporPressure>(temperature, fluid.FluidVaporPressures), FluidVaporPressure.Units, FluidVaporPressure.Absolute);
        }

        [DebuggerStepThrough]
        public static Viscosity? LiquidViscosityAt(this Fluid fluid, Temperature temperature)
        {
            // Liquid and gas viscosity rows are both read as centipoise.
            return new Viscosity(FluidValueEntryBase.InterpolateValues<FluidViscosityLiquid>(temperature, fluid.FluidViscositiesLiquid), FluidViscosityLiquid.Units);
        }

        [DebuggerStepThrough]
        public static Viscosity? GasViscosityAt(this Fluid fluid, Temperature temperature)
        {
            return new Viscosity(FluidValueEntryBase.InterpolateValues<FluidViscosityGas>(temperature, fluid.FluidViscositiesGas), FluidViscosityGas.Units);
        }
    }
}
