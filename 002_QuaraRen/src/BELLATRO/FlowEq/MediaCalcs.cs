using System.Collections;
using QuaraRen.Data.Domain.Extensions;
using QuaraRen.Units;

namespace QuaraRen.BELLATRO.FlowEq
{
    /// <summary>
    /// Liquid calculations of one equation set: the flow rates, the vapour pressure and the choked
    /// pressure drop of its case. GetLiquidFlowRates loads the case's vapour pressure, which
    /// GetVaporPressure then gives. Pressures in bar (absolute), flows in m³/h and kg/h.
    /// </summary>
    public class LiquidCalcs
    {
        private readonly FlowEquationProperties _equations;
        private double? _vaporPressure;

        public LiquidCalcs(FlowEquationProperties equations)
        {
            _equations = equations;
        }

        /// <summary>
        /// "Q" (m³/h) and "W" (kg/h) of a volume or mass flow of a liquid of reference density
        /// rhosubO (kg/m³) times the case's specific gravity.
        /// </summary>
        public Hashtable GetLiquidFlowRates(Flow flow, Pressure ip, Temperature t, double rhosubO)
        {
            var caseData = _equations.CaseData;
            var vaporPressure = caseData.GetVaporPressure();
            _vaporPressure = vaporPressure.HasValue ? vaporPressure.Value.ConvertTo(PressureUnits.bar, false).Value : null;

            var density = rhosubO * BasicFlowEquations.Required(caseData.SpecificGravity, "SpecificGravity");
            var rates = new Hashtable();
            if (flow.IsMassFlow)
            {
                rates["W"] = flow.ConvertTo(FlowUnits.Kilogram, TimeUnits.Hour).ValueDbl;
                rates["Q"] = (double)rates["W"] / density;
            }
            else
            {
                rates["Q"] = flow.ConvertTo(FlowUnits.CubicMeter, TimeUnits.Hour).ValueDbl;
                rates["W"] = (double)rates["Q"] * density;
            }
            return rates;
        }

        /// <summary>The case's vapour pressure (bar) loaded by GetLiquidFlowRates; the case states it at its temperature.</summary>
        public double GetVaporPressure(Temperature t)
        {
            return BasicFlowEquations.Required((decimal?)_vaporPressure, "VaporPressure");
        }

        /// <summary>
        /// Pressure drop at which liquid flow chokes: FL² (p1 − FF pv), FF = 0.96 − 0.28 √(pv/pc).
        /// </summary>
        public double GetCriticalPressureDrop()
        {
            var ff = CorrectionFactors.LoadQueue(_equations.Psubv, _equations.Psubc);
            return CorrectionFactors.OrderNode(_equations.FsubL, _equations.Psub1, ff * _equations.Psubv);
        }
    }

    /// <summary>
    /// Gas and vapour calculations of one equation set: the flow rates and the choked pressure
    /// drop of its case. Pressures in bar (absolute), flows in m³/h and kg/h.
    /// </summary>
    public class GasCalcs
    {
        private readonly FlowEquationProperties _equations;

        public GasCalcs(FlowEquationProperties equations)
        {
            _equations = equations;
        }

        /// <summary>"W" (kg/h) of a mass flow, or "Q" (m³/h in the flow's measure) of a volume flow.</summary>
        public Hashtable GetVaporFlowRates(Flow flow, Pressure ip, Temperature t)
        {
            var rates = new Hashtable();
            if (flow.IsMassFlow)
                rates["W"] = flow.ConvertTo(FlowUnits.Kilogram, TimeUnits.Hour).ValueDbl;
            else
                rates["Q"] = flow.ConvertTo(FlowUnits.CubicMeter, TimeUnits.Hour).ValueDbl;
            return rates;
        }

        /// <summary>Pressure drop at which gas flow chokes: Fγ xT p1.</summary>
        public double GetCriticalPressureDrop()
        {
            return _equations.Fsubgamma * _equations.XsubT * _equations.Psub1;
        }
    }
}
