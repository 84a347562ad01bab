/*
 * Extension methods on ValveSizingCase that join the raw numbers stored on a case with the unit
 * choices stored on its parent ValveSizing, returning typed quantities from QuaraRen.Units. Each
 * unit getter checks ValveSizing first and returns null when it is missing. GetDensity and
 * GetDensityTPG dereference ValveSizing directly and then call GetTemperature and
 * GetInletPressure, so they need a parent to be set. Which density method yields a value depends
 * on the fluid state the sizing reports, while GetPressureDrop ignores units and reads only the
 * case's own fields.
 */
using System;
using System.Diagnostics;
using QuaraRen.BELLATRO;

namespace QuaraRen.Data.Domain.Extensions
{
    public static class ValveSizingCaseExt
    {
        /// <summary>
        /// Subtracts outlet from inlet as raw decimals in whatever pressure unit the sizing stores,
        /// with no unit conversion; for example inlet 500 and outlet 350 give 150. Either value
        /// missing gives null, and no parent ValveSizing is needed.
        /// </summary>
        public static decimal? GetPressureDrop(this ValveSizingCase caseData)
        {
            var inletPressure = caseData.InletPressure;
            var outletPressure = caseData.OutletPressure;
            return (inletPressure.HasValue && outletPressure.HasValue)
                ? caseData.InletPressure.Value - caseData.OutletPressure.Value
                : (decimal?)null;
        }

        [DebuggerStepThrough]
        public static Units.Flow? GetFlowRate(this ValveSizingCase c)
        {
            // Every unit comes from the owning ValveSizing, so without one these return null
            // rather than throw.
            if (c.ValveSizing == null) return null;
            return ComplexTypes.FlowUnit.ToFlow(c.FlowRate, c.ValveSizing.FlowUnit);
        }
        /// <summary>
        /// The TPG flow rate has its own unit field, FlowUnitTPG, separate from the FlowUnit that
        /// GetFlowRate uses.
        /// </summary>
        [DebuggerStepThrough]
        public static Units.Flow? GetFlowRateTPG(this ValveSizingCase c)
        {
            if (c.ValveSizing == null) return null;
            return ComplexTypes.FlowUnit.ToFlow(c.FlowRateTPG, c.ValveSizing.FlowUnitTPG);
        }
        [DebuggerStepThrough]
        public static Units.Pressure? GetInletPressure(this ValveSizingCase c)
        {
            if (c.ValveSizing == null) return null;
            return ComplexTypes.PressureUnit.ToPressure(c.InletPressure, c.ValveSizing.PressureUnit);
        }
        [DebuggerStepThrough]
        public static Units.Pressure? GetOutletPressure(this ValveSizingCase c)
        {
            if (c.ValveSizing == null) return null;
            // Outlet pressure reuses the inlet pressure units and gauge flag.
            return ComplexTypes.PressureUnit.ToPressure(c.OutletPressure, c.ValveSizing.PressureUnit);
        }
        [DebuggerStepThrough]
        public static Units.Temperature? GetTemperature(this ValveSizingCase c)
        {
            if (c.ValveSizing == null) return null;
            return new Units.Temperature(c.Temperature, c.ValveSizing.TemperatureUnit);
        }
        [DebuggerStepThrough]
        public static Units.Temperature? GetCriticalTemperature(this ValveSizingCase c)
        {
            if (c.ValveSizing == null) return null;
            // CriticalTemperature is read from the case, but its unit comes from the sizing.
            return new Units.Temperature(c.CriticalTemperature, c.ValveSizing.CriticalTemperatureUnit);
        }
        [DebuggerStepThrough]
        public static Units.Pressure? GetCriticalPressure(this ValveSizingCase c)
        {
            if (c.ValveSizing == null) return null;
            return ComplexTypes.PressureUnit.ToPressure(c.CriticalPressure, c.ValveSizing.CriticalPressureUnit);
        }
        /// <summary>
        /// The TPG critical pressure is converted with the same CriticalPressureUnit as the plain
        /// critical pressure, since the sizing holds no separate TPG pressure unit.
        /// </summary>
        [DebuggerStepThrough]
        public static Units.Pressure? GetCriticalPressureTPG(this ValveSizingCase c)
        {
            if (c.ValveSizing == null) return null;
            return ComplexTypes.PressureUnit.ToPressure(c.CriticalPressureTPG, c.ValveSizing.CriticalPressureUnit);
        }
        [DebuggerStepThrough]
        public static Units.Viscosity? GetViscosity(this ValveSizingCase c)
        {
            if (c.ValveSizing == null) return null;
            return new Units.Viscosity(c.Viscosity, c.ValveSizing.ViscosityUnit);
        }
        /// <summary>
        /// ViscosityTPG likewise shares ViscosityUnit with the plain viscosity.
        /// </summary>
        [DebuggerStepThrough]
        public static Units.Viscosity? GetViscosityTPG(this ValveSizingCase c)
        {
            if (c.ValveSizing == null) return null;
            return new Units.Viscosity(c.ViscosityTPG, c.ValveSizing.ViscosityUnit);
        }
        [DebuggerStepThrough]
        public static Units.Pressure? GetVaporPressure(this ValveSizingCase c)
        {
            if (c.ValveSizing == null) return null;
            return ComplexTypes.PressureUnit.ToPressure(c.VaporPressure, c.ValveSizing.VaporPressureUnit);
        }
        /// <summary>
        /// No ValveSizing null check here, unlike the getters above, so a missing sizing throws.
        /// </summary>
        public static Units.Density? GetDensity(this ValveSizingCase c)
        {
            var fluidState = c.ValveSizing.GetFluidState();
            // For a gas, density comes from the Fluid's LiquidDensityAt at the case temperature
            // alone, and a null temperature from GetTemperature gives null.
            if (fluidState == Units.MediaStates.Gas)
            {
                var temp = c.GetTemperature();
                if (temp == null) return null;
                return c.ValveSizing.Fluid.LiquidDensityAt(temp.Value);
            }
            else
            {
                // Every other fluid state is handed to CalculateDensity as Liquid, together with
                // the specific heats ratio, temperature, inlet pressure, compressibility and TPG
                // viscosity read from the case.
                return c.ValveSizing.Fluid.CalculateDensity(Units.MediaStates.Liquid,
                    (double?)c.SpecificHeatsRatio,
                    c.GetTemperature().Value,
                    c.GetInletPressure(),
                    (double?)c.Compressibility,
                    (double?)c.ViscosityTPG);
            }
        }
        public static Units.Density? GetDensityTPG(this ValveSizingCase c)
        {
            // Only a gas gets a TPG density, computed from FluidTPG rather than Fluid; any other
            // state gives null.
            if (c.ValveSizing.GetFluidState() != Units.MediaStates.Gas) return null;
            return c.ValveSizing.FluidTPG.CalculateDensity(Units.MediaStates.Gas,
                (double?)c.ViscosityTPG,
                c.GetTemperature().Value,
                c.GetInletPressure(),
                (double?)c.Compressibility,
                (double?)c.SpecificHeatsRatio);
        }
    }
}
