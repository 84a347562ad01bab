using System;
using System.Diagnostics;

namespace QuaraRen.Data.Domain.Extensions
{
    public static class ValveSizingCaseExt
    {
        public static decimal? GetPressureDrop(this ValveSizingCase caseData)
        {
            var inletPressure = caseData.InletPressure;
            var outletPressure = caseData.OutletPressure;
            // Null when either pressure is missing.
            return (inletPressure.HasValue && outletPressure.HasValue)
                ? Math.Round(caseData.InletPressure.Value - caseData.OutletPressure.Value)
                : (decimal?)null;
        }

        [DebuggerStepThrough]
        public static Units.Flow? GetFlowRate(this ValveSizingCase c)
        {
            // Every unit comes from ValveModel, so without one these return null rather than
            // throw.
            if (c.ValveModel == null) return null;
            return new Units.Flow(
                c.FlowRate,
                c.ValveModel.FlowRateUnits,
                c.ValveModel.FlowRateIsNormal,
                c.ValveModel.GetGasFlowRateTemperature());
        }
        [DebuggerStepThrough]
        public static Units.Flow? GetFlowRateTPG(this ValveSizingCase c)
        {
            if (c.ValveModel == null) return null;
            return new Units.Flow(
                c.FlowRateTPG,
                c.ValveModel.FlowRateUnits,
                c.ValveModel.FlowRateIsNormal,
                c.ValveModel.GetGasFlowRateTemperature());
        }
        [DebuggerStepThrough]
        public static Units.Pressure? GetInletPressure(this ValveSizingCase c)
        {
            if (c.ValveModel == null) return null;
            return new Units.Pressure(
                c.InletPressure,
                c.ValveModel.InletPressureUnits,
                c.ValveModel.InletPressureIsGauge);
        }
        [DebuggerStepThrough]
        public static Units.Pressure? GetOutletPressure(this ValveSizingCase c)
        {
            if (c.ValveModel == null) return null;
            // Outlet, critical and vapor pressures reuse the inlet pressure units and gauge flag.
            return new Units.Pressure(
                c.OutletPressure,
                c.ValveModel.InletPressureUnits,
                c.ValveModel.InletPressureIsGauge);
        }
        [DebuggerStepThrough]
        public static Units.Temperature? GetTemperature(this ValveSizingCase c)
        {
            if (c.ValveModel == null) return null;
            return new Units.Temperature(c.Temperature, c.ValveModel.InletTempUnits);
        }
        [DebuggerStepThrough]
        public static Units.Temperature? GetCriticalTemperature(this ValveSizingCase c)
        {
            if (c.ValveModel == null) return null;
            // CriticalTemperature is read from the case, but its unit comes from the model.
            return new Units.Temperature(c.CriticalTemperature, c.ValveModel.CriticalTempUnits);
        }
        [DebuggerStepThrough]
        public static Units.Pressure? GetCriticalPressure(this ValveSizingCase c)
        {
            if (c.ValveModel == null) return null;
            return new Units.Pressure(
                c.ValveModel.CriticalPressure,
                c.ValveModel.InletPressureUnits,
                c.ValveModel.InletPressureIsGauge);
        }
        [DebuggerStepThrough]
        public static Units.Pressure? GetCriticalPressureTPG(this ValveSizingCase c)
        {
            if (c.ValveModel == null) return null;
            return new Units.Pressure(
                c.ValveModel.CriticalPressureTPG,
                c.ValveModel.InletPressureUnits,
                c.ValveModel.InletPressureIsGauge);
        }
        [DebuggerStepThrough]
        public static Units.Viscosity? GetViscosity(this ValveSizingCase c)
        {
            if (c.ValveModel == null) return null;
            return new Units.Viscosity(c.Viscosity, c.ValveModel.ViscosityUnits);
        }
        [DebuggerStepThrough]
        public static Units.Viscosity? GetViscosityTPG(this ValveSizingCase c)
        {
            if (c.ValveModel == null) return null;
            return new Units.Viscosity(c.ViscosityTPG, c.ValveModel.ViscosityUnits);
        }
        [DebuggerStepThrough]
        public static Units.Pressure? GetVaporPressure(this ValveSizingCase c)
        {
            if (c.ValveModel == null) return null;
            return new Units.Pressure(
                c.ValveModel.VaporPressure,
                c.ValveModel.InletPressureUnits,
                c.ValveModel.InletPressureIsGauge);
        }
        /// <summary>
        /// No ValveModel null check here, unlike the getters above, so a missing model throws.
        /// </summary>
        public static Units.Density? GetDensity(this ValveSizingCase c)
        {
            var fluidState = c.ValveModel.GetFluidState();
            if (fluidState == Units.MediaStates.Gas)
            {
                var temp = c.GetTemperature();
                // A missing gas temperature gives null density, not an exception.
                if (temp == null) return null;
                return c.ValveModel.FluidMedia.GetFluidDensityForTemp(temp.Value);
            }
            else
            {
                // The liquid branch takes .Value of the temperature, so a null temperature throws
                // here.
                return c.ValveModel.GetDensity(Units.MediaStates.Liquid,
                    (double?)c.SpecificHeatRatio,
                    c.GetTemperature().Value,
                    c.GetInletPressure(),
                    (double?)c.CompressibilityRatio,
                    (double?)c.ViscosityTPG);
            }
        }
        public static Units.Density? GetDensityTPG(this ValveSizingCase c)
        {
            // Only gas cases get a TPG density; every other state returns null.
            if (c.ValveModel.GetFluidState() != Units.MediaStates.Gas) return null;
            // Argument order differs from the liquid call in GetDensity: ViscosityTPG and
            // SpecificHeatRatio swap places.
            return c.ValveModel.GetDensity(Units.MediaStates.Gas,
                (double?)c.ViscosityTPG,
                c.GetTemperature().Value,
                c.GetInletPressure(),
                (double?)c.CompressibilityRatio,
                (double?)c.SpecificHeatRatio);
        }
    }
}
