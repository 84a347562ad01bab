using System;
using System.Collections.Generic;
using System.Linq;
using QuaraRen.Data.Domain;
using QuaraRen.EnumExt;

namespace QuaraRen.BELLATRO.FlowEq
{
    /// <summary>
    ///     This is used to perform all flow coefficient and flow velocity calculations as defined by
    ///     BELLATRO 75.01.01-2007 specification. The main program will use this class but never have
    ///     to consider the specific type of service or equations required.
    /// </summary>
    public class BasicFlowEquations : FlowEquationProperties
    {
        /// <summary>
        /// Results is shared with CompileResults, so every public entry point assigns it before any
        /// calculation runs.
        /// </summary>
        protected internal bool ChokedFlow;
        protected internal double Csubv;
        protected internal FlowEquationResults Results;

        /// <summary>
        /// The calculation variables of the current pass. The correction factors are kept among
        /// them, so CorrFactors reads the same bag.
        /// </summary>
        protected internal FlowEquationVariables Data = new FlowEquationVariables();
        protected internal FlowEquationVariables CorrFactors { get { return Data; } }

        /// <summary>
        /// The rated flow coefficient (Cv at full travel) of the valve data the case is calculated
        /// against; the coefficient found is capped at it.
        /// </summary>
        public double Cv { get; set; }

        /// <summary>The critical coefficient of two-phase flow; no equation set here computes it, so it stays 0.</summary>
        protected internal double Cvc { get; set; }

        /// <summary>
        /// Names of the units the equations compute in (pressure, flow, density, temperature,
        /// viscosity), reported with the results.
        /// </summary>
        protected internal static readonly UnitName FUnitP = new UnitName("bar");
        protected internal static readonly UnitName FUnitQ = new UnitName("m³/h");
        protected internal static readonly UnitName FUnitD = new UnitName("kg/m³");
        protected internal static readonly UnitName FUnitT = new UnitName("K");
        protected internal static readonly UnitName FUnitV = new UnitName("cSt");

        public sealed class UnitName
        {
            public UnitName(string name) { Name = name; }
            public string Name { get; private set; }
        }

        /// <summary>Steam is sized by mass flow (kg/h), every other service by volume (m³/h).</summary>
        protected internal string GetLiquidGasVolumeUnit()
        {
            return (Data.FlowRateType == FlowType.SaturatedSteamFlow || Data.FlowRateType == FlowType.SuperheatedSteamFlow) ? "kg/h" : FUnitQ.Name;
        }

        /// <summary>
        /// Velocity (m/s) of the flow rate in a pipe of the given inside diameter (mm); a mass flow
        /// (steam) is taken through the inlet density. Null without a diameter.
        /// </summary>
        protected internal double? CalcFlowVelocity(double diameter, double flowRate)
        {
            if (diameter <= 0) return null;
            var steam = Data.FlowRateType == FlowType.SaturatedSteamFlow || Data.FlowRateType == FlowType.SuperheatedSteamFlow;
            return CorrectionFactors.IncreaseAssistant(steam ? flowRate / Rhosub1 : flowRate, diameter);
        }

        /// <summary>
        /// Takes the given value as the preliminary coefficient, or the current one when none is
        /// given; with neither, the calculation can't go on and the member is reported missing.
        /// </summary>
        protected void SetIfNull(double? value, double current, string name)
        {
            Data.PrelimCoefficient = value ?? (current > 0 ? current : Required(null, name));
        }

        /// <summary>The value of a case member, or MissingDataException naming it.</summary>
        internal static double Required(decimal? value, string name)
        {
            if (value == null)
            {
                var mde = new MissingDataException(String.Format("{0} is required.", name));
                mde.Data.Add("MissingMembers", name);
                throw mde;
            }
            return (double)value.Value;
        }

        public BasicFlowEquations(ValveSizingCase caseData, CalculationType calculationType)
            : base(caseData, calculationType)
        {
        }

        /// <summary>
        /// Each Calc* hook here returns 0 unless a subclass overrides it.
        /// </summary>
        protected internal virtual double CalcLiquidFlowCoefficient()
        {
            return 0;
        }

        protected internal virtual double CalcLiquidFlowVolume()
        {
            return 0;
        }

        protected internal virtual double CalcGasFlowCoefficient()
        {
            return 0;
        }

        protected internal virtual double CalcGasFlowVolume()
        {
            return 0;
        }

        public void CalcPreliminaryFlowCoefficient()
        {
            // Initialize properties.
            Data.Coefficient = 0.0;

            // Preliminary coefficient is the same regardless of case definition.
            try
            {
                // Only the first character selects the service. An empty CaseId throws
                // IndexOutOfRangeException, which the catch below does not handle.
                switch (CaseData.CaseId[0])
                {
                    case 'L':
                        Data.FlowRateType = FlowType.LiquidFlow;
                        Data.PrelimCoefficient = CalcLiquidFlowCoefficient();
                        break;
                    case 'G':
                        Data.FlowRateType = FlowType.GasFlow;
                        Data.PrelimCoefficient = CalcGasFlowCoefficient();
                        break;
                    case 'S':
                        // Any second letter other than B or H leaves FlowRateType and
                        // PrelimCoefficient unchanged, and no error is raised.
                        if (CaseData.CaseId[1] == 'B')
                        {
                            Data.FlowRateType = FlowType.SaturatedSteamFlow;
                            Data.PrelimCoefficient = CalcSaturatedSteamFlowCoefficient();
                        }
                        else if (CaseData.CaseId[1] == 'H')
                        {
                            Data.FlowRateType = FlowType.SuperheatedSteamFlow;
                            Data.PrelimCoefficient = CalcSuperheatedSteamFlowCoefficient();
                        }
                        break;
                    case 'F':
                        Data.FlowRateType = FlowType.TwoPhaseFlow;
                        Data.PrelimCoefficient = CalcTwoPhaseFlowCoefficient(CaseData);
                        break;
                    default:
                        throw new Exception("Invalid CaseID: " + CaseData.CaseId);
                }
            }
            catch (MissingDataException mde)
            {
                // CaseType of SBH is unique in that it does not use the preliminary coefficient
                // but instead uses the same logic as calculating saturated flow volume.
                if (CaseData.CaseId == "SBH")
                {
                    TestChokedFlow();
                }
                else
                {
                    // All other flow types require a preliminary coefficient to complete the calculation.
                    // At this point, the original error should be passed on to the invoking client.
                    var ex = new InvalidOperationException("Cannot perform calculation because the preliminary " +
                                                               "coefficient could not be calculated.", mde);
                    // The missing member names are carried over so the client can still list them
                    // after wrapping.
                    ex.Data.Add("MissingMembers", mde.Data["MissingMembers"]);

                    throw ex;
                }
            }
        }

        public FlowEquationResults CalcFlowCoefficient()
        {
            return CalcFlowCoefficient(null);
        }

        /// <summary>
        /// Calculation failures are recorded in the returned result rather than thrown, so callers
        /// must check its errors.
        /// </summary>
        public FlowEquationResults CalcFlowCoefficient(double? prelimCoefficient)
        {
            var result = new FlowEquationResults(CaseData);
            Results = result;

            try
            {
                // All methods require a preliminary coefficient for critical flow testing
                // except for SBH, which can be called without having a prelim coefficient
                // but will return a value if one is provided.
                if (prelimCoefficient != null && CaseData.CaseId != "SBH")
                {
                    Data.PrelimCoefficient = prelimCoefficient;
                    result.PrelimCoefficient = prelimCoefficient;
                    result.UnitPrelimCoefficient = "Cv";
                }
                else
                {
                    CalcPreliminaryFlowCoefficient();
                }

                // By this point, PrelimCoefficient property is set and can be retreived.
                CalcFlowCoefficient(ref result);
            }
            catch (InvalidOperationException ioe)
            {
                // This situation occurs when there are insufficient member variables set to perform
                // a calculation.  The 'Data.Add(key, value) element contains the name of the missing items.
                result.AddErrorMessage(ioe);
            }
            catch (Exception e)
            {
                // This is an unknown exception that does not fit the category of previously handled exceptions.
                // Whatever the exception is, it should be bubbled up to the client instead of being hidden away.
                result.AddErrorMessage(e);
            }

            // Cleanup.
            Data.CleanProperties();

            return result;
        }

        public virtual void CalcFlowCoefficient(ref FlowEquationResults result)
        {
            Results = result;

            // Returns before the small-flow correction, so SBH without a preliminary coefficient
            // only caps at Cv.
            if (CaseData.CaseId == "SBH" && Data.PrelimCoefficient == null)
            {
                // Special case because SBH doesn't need prelim coefficient
                // but saves some work if it is provided.
                TestChokedFlow();
                return;
            }

            // Valve Sizing Coefficient with Small Flow Correction
            Csubv = (CorrFactors.SmallFlowReynoldsNumberFactor != null &&
                     CorrFactors.SmallFlowReynoldsNumberFactor < (0.98)
                         ? 1 / (1 / Cv + 1 / CorrFactors.SmallFlowReynoldsNumberFactor.Value)
                         : Cv);

            // This branches on the second character alone. The first character matters only inside
            // the H branch, which separates F from everything else.
            switch (CaseData.CaseId[1])
            {
                case 'H':
                    // Liquid Flow
                    // Compressible Flow (Gas and Saturated Steam)
                    if (CaseData.CaseId[0] != 'F')
                    {
                        Data.Coefficient = ((Data.PrelimCoefficient <= Data.Coefficient)
                                                  ? Data.PrelimCoefficient
                                                  : Data.Coefficient);
                        // A null choked-flow ratio counts as 1. Csubv*(r/Csubv) reduces to r, so
                        // this is min(r, Csubv); for example, ratio 4 and Csubv 10 give 4.
                        Data.Coefficient = (((Data.ChokedFlowRatio ?? 1) < Csubv)
                                                  ? Csubv * ((Data.ChokedFlowRatio ?? 1) / Csubv)
                                                  : Csubv);
                    }
                        // Two-Phase Flow
                    else
                    {
                        // Two-phase takes the smaller of Cvc and the small-flow-corrected
                        // coefficient.
                        Data.Coefficient = ((Cvc <= Csubv) ? Cvc : Csubv);
                    }

                    // True whenever either limit lowered the coefficient below Cv, including a
                    // small-flow reduction alone.
                    ChokedFlow = (Cv > Data.Coefficient);
                    break;
                case 'B':
                case 'S':
                    // Saturated Steam Flow
                    if (CaseData.CaseId[1] == 'B')
                    {
                        Data.Coefficient = CalcSaturatedSteamFlowCoefficient();
                    }
                        // Superheated Steam Flow
                    else
                    {
                        Data.Coefficient = CalcSuperheatedSteamFlowCoefficient();
                    }
                    // TestChokedFlow already runs CompileResults, and it runs again below.
                    // LocalVariables is cleared at the start of each pass.
                    TestChokedFlow();
                    break;
                default:
                    throw new Exception("Invalid CaseId: " + CaseData.CaseId);
            }

            CompileResults();
        }

        public FlowEquationResults CalcFlowVolume()
        {
            return CalcFlowVolume(null);
        }

        public FlowEquationResults CalcFlowVolume(double? prelimCoefficient)
        {
            var result = new FlowEquationResults(CaseData);
            Results = result;

            try
            {
                // To calculate flow volume, we need CV, a given or calculated value.
                SetIfNull(prelimCoefficient, Cv, "CV");

                // By this point, PrelimCoefficient property is set and can be retreived.
                CalcFlowVolume(ref result);
            }
            catch (InvalidOperationException ioe)
            {
                // This situation occurs when there are insufficient member variables set to perform
                // a calculation.  The 'Data.Add(key, value) element contains the name of the missing items.
                result.AddErrorMessage(ioe);
            }
            catch (Exception e)
            {
                // This is an unknown exception that does not fit the category of previously handled exceptions.
                // Whatever the exception is, it should be bubbled up to the client instead of being hidden away.
                result.AddErrorMessage(e);
            }

            // Cleanup.
            Data.CleanProperties();

            return result;
        }

        public void CalcFlowVolume(ref FlowEquationResults result)
        {
            Results = result;

            // Two-phase (F) is not handled for volume and throws. The public overload records that
            // as an error.
            switch (CaseData.CaseId[0])
            {
                case 'L':
                    Data.Volume = CalcLiquidFlowVolume();
                    break;
                case 'G':
                    Data.Volume = CalcGasFlowVolume();
                    break;
                case 'S':
                    switch (CaseData.CaseId[1])
                    {
                        case 'B':
                            Data.Volume = CalcSaturatedSteamFlowVolume();
                            break;
                        case 'H':
                            Data.Volume = CalcSuperheatedSteamFlowVolume();
                            break;
                        default:
                            throw new Exception("Unexpected CaseData.CaseID: " + CaseData.CaseId);
                    }
                    break;
                default:
                    throw new Exception("Unexpected CaseData.CaseID: " + CaseData.CaseId);
            }

            CompileResults();
        }

        protected internal virtual double CalcSaturatedSteamFlowCoefficient()
        {
            return 0;
        }

        protected internal virtual double CalcSaturatedSteamFlowVolume()
        {
            return 0;
        }

        protected internal virtual double CalcSuperheatedSteamFlowCoefficient()
        {
            return 0;
        }

        protected internal virtual double CalcSuperheatedSteamFlowVolume()
        {
            return 0;
        }

        protected internal virtual double CalcTwoPhaseFlowCoefficient(ValveSizingCase caseData)
        {
            return 0;
        }

        protected internal virtual void CompileResults()
        {
            // Required calculations for all flow types.
            double flowRate;

            // Steam velocity is based on mass flow, all other services on volumetric flow. Within
            // this class FlowRateType is assigned only by CalcPreliminaryFlowCoefficient.
            switch (Data.FlowRateType)
            {
                case FlowType.SaturatedSteamFlow:
                case FlowType.SuperheatedSteamFlow:
                    flowRate = Data.MassFlowRate;
                    break;
                default:
                            // All other flow types are volumetric.
                            flowRate = Data.VolumetricFlowRate;
                    break;
            }

            Data.Velocity = CalcFlowVelocity(Data.InletPipeDiameter, flowRate);

            // Set the result set with calulated values and units.
            if (!Results.HasErrors)
            {
                // Set the major values.
                Results.Coefficient = Data.Coefficient;
                Results.Velocity = Data.Velocity;
                Results.Volume = Data.Volume;
            }

            MessageProcessor.RegisterWarnings(CaseData, Data, ref Results);

            // Obtain all local variables for reporting.
            object resultType;
            Results.LocalVariables.Clear();
            foreach (KeyValuePair<string, object> kvp in Data)
            {
                // Type-valued entries whose key contains TYPE are reported as enum captions
                // instead of the raw value.
                if (kvp.Value is Type && kvp.Key.ToUpper().Contains("TYPE"))
                {
                    resultType = String.Join(", ", Enum.GetValues((Type)kvp.Value).Cast<Enum>().Select(e => e.GetName()));
                }
                else
                {
                    resultType = kvp.Value;
                }

                // Each key gets the value's runtime type name as a suffix, so a double under key X
                // becomes X_Double. A null value fails at GetType.
                Results.LocalVariables.Add(
                    new KeyValuePair<string, object>(String.Format("{0}_{1}", kvp.Key, resultType.GetType().Name), resultType));
            }

            Results.UnitFlowRate = GetLiquidGasVolumeUnit();
            Results.UnitInletPipeDiameter = FUnitP.Name;
            Results.UnitIsentropicExponent = "-";
            Results.UnitReferenceFlowRate = FUnitQ.Name;
            Results.UnitReferenceGasDensity = FUnitD.Name;
            Results.UnitReferencePressure = FUnitP.Name;
            Results.UnitReferenceTemperature = FUnitT.Name;
            Results.UnitReynoldsNumberFactor = "-";
            Results.UnitSpecificHeatRatioFactor = "-";
            Results.UnitSpecificWeight = FUnitD.Name;
            Results.UnitVaporPressure = FUnitP.Name;
            Results.UnitViscosity = FUnitV.Name;
        }

        protected internal virtual void TestChokedFlow()
        {
            // The coefficient is capped at Cv and flagged choked only when the cap applies;
            // equality is not choked.
            if (Cv < Data.Coefficient)
            {
                Data.Coefficient = Cv;
                ChokedFlow = true;
            }
            else
            {
                ChokedFlow = false;
            }

            CompileResults();
        }
    }
}
