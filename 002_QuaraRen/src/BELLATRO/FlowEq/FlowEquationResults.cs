using System;
using System.Collections.Generic;
using QuaraRen.Data.Domain;

namespace QuaraRen.BELLATRO.FlowEq
{
    /// <summary>
    /// The outcome of one flow equation pass for one case: the values, their unit names, the
    /// messages and the errors met. Pressures are in bar, velocities in m/s.
    /// </summary>
    public class FlowEquationResults
    {
        public FlowEquationResults(ValveSizingCase caseData)
        {
            Case = caseData;
        }

        public ValveSizingCase Case { get; private set; }

        public double? PrelimCoefficient { get; set; }
        public double? Coefficient { get; set; }
        public double? Velocity { get; set; }
        public double? Volume { get; set; }

        /// <summary>The rated coefficient and FL of the valve data the pass ran against.</summary>
        public double? RatedCoefficient { get; set; }
        public double? RatedFL { get; set; }
        public double? PressureDrop { get; set; }
        public double? CriticalPressureDrop { get; set; }
        /// <summary>Travel (0-100) at which the valve data's curve gives the coefficient.</summary>
        public double? PercentageLift { get; set; }

        public readonly VelocityResults Velocities = new VelocityResults();
        public readonly MachNumberResults MachResults = new MachNumberResults();
        public readonly CoefficientResults Coefficients = new CoefficientResults();

        /// <summary>Warnings and notes registered for the case.</summary>
        public readonly List<CaseMessage> Messages = new List<CaseMessage>();
        /// <summary>Every calculation variable of the pass, keyed "name_type".</summary>
        public readonly List<KeyValuePair<string, object>> LocalVariables = new List<KeyValuePair<string, object>>();
        public readonly List<Exception> Errors = new List<Exception>();

        public bool HasErrors { get { return Errors.Count > 0; } }

        public void AddErrorMessage(Exception e)
        {
            Errors.Add(e);
        }

        public string UnitPrelimCoefficient { get; set; }
        public string UnitFlowRate { get; set; }
        public string UnitInletPipeDiameter { get; set; }
        public string UnitIsentropicExponent { get; set; }
        public string UnitReferenceFlowRate { get; set; }
        public string UnitReferenceGasDensity { get; set; }
        public string UnitReferencePressure { get; set; }
        public string UnitReferenceTemperature { get; set; }
        public string UnitReynoldsNumberFactor { get; set; }
        public string UnitSpecificHeatRatioFactor { get; set; }
        public string UnitSpecificWeight { get; set; }
        public string UnitVaporPressure { get; set; }
        public string UnitViscosity { get; set; }

        /// <summary>Uv: velocity at the valve outlet; Up: in the outlet pipe; Vsubvc: at the vena contracta.</summary>
        public class VelocityResults
        {
            public double? Uv { get; set; }
            public double? Up { get; set; }
            public double? Vsubvc { get; set; }
        }

        public class MachNumberResults
        {
            /// <summary>Mach number of the flow at the valve outlet (compressible flow only).</summary>
            public double? Mach { get; set; }
        }

        public class CoefficientResults
        {
            public readonly FactorSet New = new FactorSet();
        }

        public class FactorSet
        {
            /// <summary>FLP: the liquid pressure recovery factor combined with the piping geometry factor.</summary>
            public double? FLP { get; set; }
        }
    }
}
