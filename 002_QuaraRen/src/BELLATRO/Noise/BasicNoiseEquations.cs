/*
 * Runs noise prediction for a valve sizing case. CalcNoisePrediction stores the sizing results and
 * a new results object in shared fields, then dispatches on the fluid type to a per-fluid
 * calculation. It then compiles the results and returns them. Because Sizing and Results are set
 * before those calls, each step can use them. CalcFlowVelocity reads Sizing and writes the
 * computed exit velocity back into Sizing.Velocities.
 */
using System;

using QuaraRen.Data.Domain;
using QuaraRen.EnumExt;
using QuaraRen.BELLATRO.FlowEq;
using QuaraRen.Units;

namespace QuaraRen.BELLATRO.Noise
{
    public partial class BasicNoiseEquations : FlowEquationProperties
    {
        private const double CorrectionFactor = 1.157;

        #region Calculated Properties
        protected internal NoisePredictionResults Results;            // Final results are added here
        /// <summary>
        /// Sizing results passed to CalcNoisePrediction. CalcFlowVelocity reads Mach, velocities
        /// and FLP from this and writes Vsubvc back, so it must be set first.
        /// </summary>
        protected internal FlowEquationResults Sizing;
        // Main Properties
        protected internal Regime? Regime;
        protected internal double R;
        protected internal double Gsubc;
        protected internal double D1;
        protected internal double D2;
        protected internal double d;
        protected internal double Tsubp;
        protected internal double Csubv;
        protected internal double KsubC;
        // Miscellaneous Properties
        protected internal double Usubp2 = SolutionAttribute.ws(1476);
        protected internal double Usubv2 = SolutionAttribute.ws(1484);
        protected internal double Lsuba = SolutionAttribute.ws(1492);
        #endregion

        #region Construction
        public BasicNoiseEquations(ValveSizingCase caseData, CalculationType calculationType)
            : base(caseData, calculationType)
        {
        }
        #endregion

        #region Gaseous Noise Prediction (7.4.3)
        #region Internal Static Sound Pressure Level  (7.4.3.1)
        /// <summary>Calculate the Sound Pressure Level (SPLint) for determined regime.
        /// This method contains the formulas for calculations described from (7.4.3.3, 7.4.3.4, and 7.4.3.5) </summary>
        public virtual NoisePredictionResults CalcNoisePrediction(FlowEquationResults sizing)
        {
            // A new results object is made on each call, so repeated predictions on the same
            // instance start from empty results.
            Results = new NoisePredictionResults();
            Sizing = sizing;

            // Gas and SynGas share the gas path. Any fluid type other than the five handled here
            // throws, with the type's name in the message.
            switch (Fluid.FluidType)
            {
                case FluidTypesEnum.Gas:
                    CalcGasNoisePrediction();
                    break;
                case FluidTypesEnum.SynGas:
                    CalcGasNoisePrediction();
                    break;
                case FluidTypesEnum.Liquid:
                    CalcLiquidNoisePrediction();
                    break;
                case FluidTypesEnum.Steam:
                    CalcSteamNoisePrediction();
                    break;
                case FluidTypesEnum.TwoPhase:
                    CalcTwoPhaseNoisePrediction();

                    break;
                default:
                    throw new Exception("Invalid fluid type: " + Fluid.FluidType.GetName());
            }

            // add to list of noise results
            CompileResults();

            // Results is returned only after CompileResults has run on it.
            return Results;
        }
        #endregion
        #endregion Gaseous Noise Prediction (7.4.3)

        #region Calculation of exit velocity (7.4.3) eg=7.4.7.4/5
        /// <summary>Calculates the exit velocity (Vsubvc) of the fluid. If cavitation is not present and Mach (7.4.3) is %lt; 0.25
        /// Then the exit velocity is equal to Uv, otherwise it is calculated using eg=7.4.7.4 and 5.
        /// </summary>
        public virtual void CalcFlowVelocity()
        {
            double? Fsubl;
            double? Vsubvc;

            var sizing = Sizing;
            // FLP from the new coefficients is the divisor below. If it is null, the division
            // yields null and the later Fsubl.Value check throws InvalidOperationException.
            Fsubl = sizing.Coefficients.New.FLP;
            // The divided velocity applies when cavitation is present or Mach exceeds
            // NoiseMachValueMin. A Mach equal to the threshold, or a null Mach without cavitation,
            // takes the plain Uv path.
            if (IsCavitationPresent() ||
                sizing.MachResults.Mach > NoiseMachValueMin)
            {
                // 7.4.3(b)
                Vsubvc = sizing.Velocities.Uv / Fsubl;
                // 7.4.3(d)
                if (Vsubvc < NoisePvcMin)
                    Vsubvc = NoisePvcMin;

                // Throws when FLP is exactly 1 or when 1 − FLP is below NoisePsubvc. This happens
                // before the store at the end, so no velocity is written on failure.
                if ((1 - Fsubl.Value) < NoisePsubvc || Fsubl.Value == 1)
                {
                    throw new Exception(
                        "Fsubl is 1 therefor the value -1 cannot be divided by 0.  The term Pvc cannot be solved.");
                }
            }
            else
                Vsubvc = sizing.Velocities.Uv;  // 7.4.3(a)
                                                // (7.4.3: 5)

            Sizing.Velocities.Vsubvc = Vsubvc;
        }
        #endregion Calculation of exit velocity (7.4.3) eg=7.4.7.4
    }
}
