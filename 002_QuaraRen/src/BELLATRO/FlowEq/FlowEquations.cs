using System;
using System.Collections;
using QuaraRen.Data.Domain;
using QuaraRen.Data.Domain.Extensions;
using QuaraRen.Units;

namespace QuaraRen.BELLATRO.FlowEq
{
    /// <summary>
    /// The flow coefficient and flow rate equations of the BELLATRO 75.01.01-2007 (IEC 60534-2-1)
    /// specification in metric units, for Cv: pressures in bar (absolute), flows in m³/h or kg/h,
    /// temperatures in K, diameters in mm. Each Calc*Coefficient returns the coefficient the case
    /// needs with the pressure drop limited to the choked drop, and leaves it as the choked flow
    /// ratio too. Two-phase flow stays with the base class.
    /// </summary>
    public class FlowEquations : BasicFlowEquations
    {
        // Numerical constants of the equations for Cv in the units above.
        internal const double N1 = 0.865, N2 = 0.00214, N5 = 0.00241, N8 = 94.8;
        /// <summary>Density of water at reference conditions, kg/m³.</summary>
        internal const double RhoWater = 1000 * Fluid.QUANT_WATER_DENSITY;
        private const double MillimetersPerInch = 25.4;
        /// <summary>The gas constant, bar m³/(kmol K).</summary>
        private const double R = 0.0831446;

        /// <summary>Piping geometry factors of the current case: FP, FLP and xTP.</summary>
        protected double Fsubp = 1, FsubLP, XsubTP;
        private double _nominalBore;

        public FlowEquations(ValveSizingCase caseData, CalculationType calculationType)
            : base(caseData, calculationType)
        {
        }

        private static double ToBar(Pressure? pressure, decimal? value, string name)
        {
            Required(value, name);
            return pressure.Value.ConvertTo(PressureUnits.bar, false).ValueDbl;
        }

        /// <summary>
        /// Loads the case's pressures and, when the pipes are larger than the valve, the piping
        /// geometry factors of the reducers, taken at the rated coefficient Cv.
        /// </summary>
        private void LoadCase()
        {
            ExceptionIfValvePipeTrimMissing();
            Psub1 = ToBar(CaseData.GetInletPressure(), CaseData.InletPressure, "InletPressure");
            Psub2 = ToBar(CaseData.GetOutletPressure(), CaseData.OutletPressure, "OutletPressure");
            DeltaP = Psub1 - Psub2;
            Data.PressureDrop = DeltaP;

            _nominalBore = (double)ValveSizing.ValveSize.GetValueOrDefault() * MillimetersPerInch;
            double d1 = PipeBore(ValveSizing.UpstreamPipeNominal, ValveSizing.UpstreamPipeSchedule);
            double d2 = PipeBore(ValveSizing.DownstreamPipeNominal, ValveSizing.DownstreamPipeSchedule);
            Data.InletPipeDiameter = d1;

            double k1 = 0, kb1 = 0, k2 = 0, kb2 = 0;
            if (_nominalBore > 0 && d1 > _nominalBore)
            {
                k1 = CorrectionFactors.OrderNode(_nominalBore, d1);
                kb1 = CorrectionFactors.UnregisterQueue(_nominalBore, d1);
            }
            if (_nominalBore > 0 && d2 > _nominalBore)
            {
                k2 = CorrectionFactors.NavigateMenu(_nominalBore, d2);
                kb2 = CorrectionFactors.UnregisterQueue(_nominalBore, d2);
            }
            bool fittings = k1 + k2 > 0;
            Fsubp = fittings ? CorrectionFactors.RebuildEditor(Cv, _nominalBore, k1 + k2 + kb1 - kb2, N2) : 1;
            FsubLP = fittings ? CorrectionFactors.LoadQueue(FsubL, Cv, _nominalBore, k1 + kb1, N2) : FsubL;
            XsubTP = fittings ? CorrectionFactors.IncreaseOutline(XsubT, Fsubp, Cv, _nominalBore, k1 + kb1, N5) : XsubT;
        }

        /// <summary>Inside diameter (mm) of a pipe of the given schedule; 0 when either is not chosen.</summary>
        private static double PipeBore(PipeNominal pipe, PipeSchedule schedule)
        {
            return pipe == null || schedule == null ? 0 : (double)pipe.GetInternalDia(schedule) * MillimetersPerInch;
        }

        private Flow CaseFlow()
        {
            Required(CaseData.FlowRate, "FlowRate");
            return CaseData.GetFlowRate().Value;
        }

        /// <summary>A flow rate in m³/h (or kg/h when mass) given back in the case's flow unit.</summary>
        private double ToCaseFlowUnit(double cubicMetersPerHour, double kilogramsPerHour)
        {
            var unit = ValveSizing.FlowUnit;
            var flow = Flow.IsFlowUnitMassFlow(unit.Unit)
                ? new Flow(kilogramsPerHour, FlowUnits.Kilogram, TimeUnits.Hour, unit.Measure)
                : new Flow(cubicMetersPerHour, FlowUnits.CubicMeter, TimeUnits.Hour, unit.Measure);
            return flow.ConvertTo(unit.Unit, unit.Period).ValueDbl;
        }

        #region Liquid
        /// <summary>Loads the liquid case; returns the effective pressure drop (bar).</summary>
        private double LoadLiquid(bool forFlow)
        {
            LoadCase();
            Gsubf = Required(CaseData.SpecificGravity, "SpecificGravity");
            RhosubO = RhoWater;
            Rhosub1 = Gsubf * RhosubO;
            // The liquid equations take no temperature: the case gives the specific gravity and the
            // vapour pressure at its temperature.
            var temperature = default(Temperature);
            // When the flow is solved for, a zero flow still loads the vapour pressure with the rates;
            // otherwise CaseFlow() requires the case's flow.
            var flow = forFlow && CaseData.FlowRate == null ? new Flow(0.0, FlowUnits.CubicMeter, TimeUnits.Hour) : CaseFlow();
            Hashtable rates = GetFlowRates(flow, CaseData.GetInletPressure().Value, temperature, MediaStates.Liquid);
            Q = (double)rates["Q"];
            W = (double)rates["W"];
            Psubc = ToBar(CaseData.GetCriticalPressure(), CaseData.CriticalPressure, "CriticalPressure");
            // The choked drop of the valve, with the reducers' FLP / FP in place of FL.
            DeltaPsubc = GetCriticalPressureDrop(MediaStates.Liquid) * Math.Pow(FsubLP / Fsubp / FsubL, 2);
            Data.CriticalPressureDrop = DeltaPsubc;
            return Math.Min(DeltaP, DeltaPsubc);
        }

        protected internal override double CalcLiquidFlowCoefficient()
        {
            var effectiveDrop = LoadLiquid(false);
            Data.VolumetricFlowRate = Q;
            Data.MassFlowRate = W;
            var coefficient = CorrectionFactors.NavigateMenu(Q, N1, Fsubp, Gsubf, effectiveDrop);
            Data.ChokedFlowRatio = coefficient;
            return coefficient;
        }

        protected internal override double CalcLiquidFlowVolume()
        {
            var effectiveDrop = LoadLiquid(true);
            Q = CorrectionFactors.UnregisterQueue(Data.PrelimCoefficient.Value, N1, Fsubp, effectiveDrop, Gsubf);
            W = Q * Rhosub1;
            Data.VolumetricFlowRate = Q;
            Data.MassFlowRate = W;
            return ToCaseFlowUnit(Q, W);
        }
        #endregion

        #region Gas and steam
        /// <summary>Loads the compressible case; returns the effective pressure drop ratio x.</summary>
        private double LoadCompressible()
        {
            LoadCase();
            Gamma = Required(CaseData.SpecificHeatsRatio, "SpecificHeatsRatio");
            M = Required(CaseData.MolecularMass, "MolecularMass");
            Z = (double?)CaseData.Compressibility ?? 1.0;
            Required(CaseData.Temperature, "Temperature");
            Tsub1 = CaseData.GetTemperature().Value.Kelvin.ValueDbl;
            Fsubgamma = CorrectionFactors.IncreaseOutline(Gamma);
            // Ideal gas density at the inlet, kg/m³.
            Rhosub1 = Psub1 * M / (Z * R * Tsub1);
            x = DeltaP / Psub1;
            DeltaPsubc = GetCriticalPressureDrop(MediaStates.Gas) * XsubTP / XsubT;
            Data.CriticalPressureDrop = DeltaPsubc;
            return Math.Min(x, Fsubgamma * XsubTP);
        }

        /// <summary>
        /// Loads the flow rate as mass W (kg/h) and actual volume Q at the inlet (m³/h), from a mass
        /// flow or a normal (0 °C), standard (15 °C) or actual volume flow.
        /// </summary>
        private void LoadCompressibleFlow(Flow flow)
        {
            MassFlow = flow.IsMassFlow;
            Hashtable rates = GetFlowRates(flow, CaseData.GetInletPressure().Value, CaseData.GetTemperature().Value, MediaStates.Gas);
            double referenceTemperature = flow.Measure == GasFlowMeasures.Standard ? 288.15 : 273.15;
            if (MassFlow)
            {
                W = (double)rates["W"];
                Q = W / Rhosub1;
            }
            else if (flow.Measure == GasFlowMeasures.Actual)
            {
                Q = (double)rates["Q"];
                W = Q * Rhosub1;
            }
            else
            {
                // Normal or standard volume: at 1.01325 bar and 0 °C or 15 °C.
                var referenceVolume = (double)rates["Q"];
                W = referenceVolume * Conversions.Abar * M / (R * referenceTemperature);
                Q = W / Rhosub1;
            }
            Data.VolumetricFlowRate = Q;
            Data.MassFlowRate = W;
        }

        /// <summary>C = W / (N8 FP p1 Y) √(T1 Z / (x M)), with the mass flow of any flow unit.</summary>
        private double CalcCompressibleCoefficient()
        {
            var effectiveRatio = LoadCompressible();
            LoadCompressibleFlow(CaseFlow());
            var y = CorrectionFactors.RebuildEditor(effectiveRatio, Fsubgamma, XsubTP);
            var coefficient = W / (N8 * Fsubp * Psub1 * y) * Math.Sqrt(Tsub1 * Z / (effectiveRatio * M));
            Data.ChokedFlowRatio = coefficient;
            return coefficient;
        }

        private double CalcCompressibleFlowVolume()
        {
            var effectiveRatio = LoadCompressible();
            var y = CorrectionFactors.RebuildEditor(effectiveRatio, Fsubgamma, XsubTP);
            W = Data.PrelimCoefficient.Value * N8 * Fsubp * Psub1 * y * Math.Sqrt(effectiveRatio * M / (Tsub1 * Z));
            Q = W / Rhosub1;
            Data.VolumetricFlowRate = Q;
            Data.MassFlowRate = W;
            var unit = ValveSizing.FlowUnit;
            if (!Flow.IsFlowUnitMassFlow(unit.Unit) && unit.Measure != GasFlowMeasures.Actual)
            {
                double referenceTemperature = unit.Measure == GasFlowMeasures.Standard ? 288.15 : 273.15;
                return ToCaseFlowUnit(W * R * referenceTemperature / (Conversions.Abar * M), W);
            }
            return ToCaseFlowUnit(Q, W);
        }

        protected internal override double CalcGasFlowCoefficient() { return CalcCompressibleCoefficient(); }
        protected internal override double CalcGasFlowVolume() { return CalcCompressibleFlowVolume(); }
        protected internal override double CalcSaturatedSteamFlowCoefficient() { return CalcCompressibleCoefficient(); }
        protected internal override double CalcSaturatedSteamFlowVolume() { return CalcCompressibleFlowVolume(); }
        protected internal override double CalcSuperheatedSteamFlowCoefficient() { return CalcCompressibleCoefficient(); }
        protected internal override double CalcSuperheatedSteamFlowVolume() { return CalcCompressibleFlowVolume(); }
        #endregion

        /// <summary>
        /// Adds to the results the valve's ratings, the pressure drops and the velocities at the
        /// valve outlet, in the outlet pipe and (compressible flow) the Mach number there.
        /// </summary>
        protected internal override void CompileResults()
        {
            base.CompileResults();
            Results.RatedCoefficient = Cv;
            Results.RatedFL = FsubL;
            Results.PressureDrop = Data.PressureDrop;
            Results.CriticalPressureDrop = Data.CriticalPressureDrop;
            Results.Coefficients.New.FLP = FsubLP;
            double outletBore = PipeBore(ValveSizing.DownstreamPipeNominal, ValveSizing.DownstreamPipeSchedule);
            // Gas expands to the outlet pressure.
            double outletFlow = M > 0 ? Data.VolumetricFlowRate * Psub1 / Psub2 : Data.VolumetricFlowRate;
            Results.Velocities.Uv = _nominalBore > 0 ? CorrectionFactors.IncreaseAssistant(outletFlow, _nominalBore) : (double?)null;
            Results.Velocities.Up = outletBore > 0 ? CorrectionFactors.IncreaseAssistant(outletFlow, outletBore) : (double?)null;
            if (M > 0 && Results.Velocities.Uv.HasValue)
                Results.MachResults.Mach = Results.Velocities.Uv / CorrectionFactors.UpdateTreeNode(Gamma, Tsub1, M);
        }
    }
}
