using System;
using System.Collections.Generic;
using System.Linq;
using QuaraRen.BELLATRO.FlowEq;
using QuaraRen.BELLATRO.Noise;
using QuaraRen.BELLATRO.Noise.BELLATRO1989;
using QuaraRen.Data.Domain;
using QuaraRen.Data.Domain.Extensions;
using QuaraRen.MathExt;
using QuaraRen.Units;

namespace QuaraRen.BELLATRO
{
    public partial class SizingCalculations
    {
        /// <summary>The valves a sizing is calculated for: its chosen valve model, if any.</summary>
        private static IEnumerable<ValveModel> Valves(ValveSizing sizing)
        {
            return sizing.ValveModel == null ? Enumerable.Empty<ValveModel>() : new[] { sizing.ValveModel };
        }

        /// <summary>The valve data of a valve: its Cv rows of the sizing's nominal size, trim style and trim size.</summary>
        private IEnumerable<CvInfo> ValveData(ValveModel valve)
        {
            return valve.CvInfo.Where(cv => cv.NominalSize == valveSizing.ValveSize
                && cv.ValveTrimStyleID == valveSizing.ValveTrimStyleID && cv.TrimSize == valveSizing.TrimSize);
        }

        /// <summary>The rated Cv of the valve data at 10 % to 100 % travel, where given.</summary>
        private static IEnumerable<decimal> CurveFlowData(CvInfo valveData)
        {
            return new[] { valveData.At10, valveData.At20, valveData.At30, valveData.At40, valveData.At50,
                valveData.At60, valveData.At70, valveData.At80, valveData.At90, valveData.At100 }
                .Where(cv => cv.HasValue).Select(cv => cv.Value);
        }

        /// <summary>An upstream reducer: the upstream pipe is larger than the valve.</summary>
        private static bool IsUpStreamReducer(ValveSizing sizing)
        {
            return sizing.UpstreamPipeNominalSize > sizing.ValveSize;
        }

        /// <summary>A sizing in no project is nested in the one it was copied from (a duplicate not placed yet).</summary>
        private static bool IsNested(ValveSizing sizing)
        {
            return sizing.Project == null;
        }

        /// <summary>
        /// Calculates one case against one valve data entry: the flow equations (coefficient, or
        /// flow for SolveForFlow/MaxFlow) checked against the valve's rated Cv and its curve, then,
        /// unless skipped, the noise prediction. Failures are kept on the result, not thrown.
        /// </summary>
        private SizingResult UnityCheck(CvInfo valveData, ValveSizingCase sizingCase, SizingResult sizingResult, bool skipNoiseCalcs)
        {
            var sizing = sizingCase.ValveSizing;
            sizingResult.ServiceType = sizing.ServiceType;
            sizingResult.CalculationType = calculationType;
            sizingResult.CoefficientType = FlowCoefficient.Cv;
            sizingResult.FlowUnit = sizing.FlowUnit.Unit;
            sizingResult.FlowPeriod = sizing.FlowUnit.Period;
            sizingResult.FlowMeasure = sizing.FlowUnit.Measure;
            sizingResult.PressureUnit = sizing.PressureUnit.Unit;
            sizingResult.PressureGauge = sizing.PressureUnit.Gauge;
            sizingResult.VelocityUnit = sizing.VelocityUnit ?? VelocityUnits.MetersPerSec;
            sizingResult.TravelUnitsAreDegrees = valveData.AreRatingsInDegrees();

            try
            {
                var equations = new FlowEquations(sizingCase, calculationType) { Cv = (double)valveData.CvRating };
                equations.InitCaseDataProperties();
                // The recovery factor and xT are the trim's ratings in the flow direction of this valve data.
                if (sizing.TrimStyle != null)
                {
                    equations.FsubL = (double)sizing.TrimStyle.GetRatedFL(valveData.FlowDirectionIsUp);
                    equations.XsubT = (double)sizing.TrimStyle.GetRatedXt(valveData.FlowDirectionIsUp);
                }

                var flowResults = calculationType == CalculationType.SolveForFlow
                    ? equations.CalcFlowVolume()
                    : equations.CalcFlowCoefficient();
                sizingResult.FlowResults = flowResults;
                if (flowResults.HasErrors)
                {
                    sizingResult.FlowException = new FlowEquationException(flowResults.Errors[0].Message, flowResults.Errors[0]);
                }
                else
                {
                    // Travel at which the valve's curve gives a known coefficient (-1: no curve).
                    if (flowResults.Coefficient.HasValue)
                    {
                        var lift = valveData.PercentCvToTravel(flowResults.Coefficient.Value / (double)valveData.CvRating * 100);
                        flowResults.PercentageLift = lift < 0 ? (double?)null : lift;
                    }
                    sizingResult.FlowCapacityCv = sizingResult.FlowCapacityC = flowResults.Coefficient.GetValueOrDefault();
                }
            }
            catch (Exception e)
            {
                sizingResult.FlowException = e;
            }

            if (!skipNoiseCalcs && sizingResult.FlowException == null)
            {
                try
                {
                    var noise = new NoiseEquations(sizingCase, calculationType);
                    sizingResult.NoiseResults = noise.CalcNoisePrediction(sizingResult.FlowResults);
                }
                catch (Exception e)
                {
                    sizingResult.NoiseException = new NoisePredictionException(e.Message, e);
                }
            }

            return sizingResult;
        }

        /// <summary>Preliminary screening: the coefficient only, no noise.</summary>
        private SizingResult UnityCheck(CvInfo valveData, ValveSizingCase sizingCase, SizingResult sizingResult)
        {
            return UnityCheck(valveData, sizingCase, sizingResult, true);
        }
    }
}
