using System;
using System.Linq;
using QuaraRen.BELLATRO;
using QuaraRen.BELLATRO.FlowEq;
using QuaraRen.Data.Domain;
using QuaraRen.Units;
using Xunit;

namespace MelveVo.Tests
{
    /// <summary>
    /// The sizing calculations as the program runs them: new SizingCalculations(sizing, context).Calculate()
    /// on a sizing with one case, against the IEC 60534-2-1 liquid equations for Cv (bar, m³/h).
    /// Gas and steam take a temperature, and every Temperature reads the hidden table: they can't
    /// compute in this build (README).
    /// </summary>
    public class SizingTests
    {
        static SizingTests()
        {
            System.Data.Entity.Database.SetInitializer<VelbevoEntities>(null);
        }

        const double N1 = 0.865, FL = 0.9, XT = 0.7, RatedCv = 60;

        internal static ValveSizing Sizing(ServiceTypes service, FlowUnits flowUnit, ValveSizingCase c)
        {
            var trim = new ValveTrimStyle { ValveTrimStyleID = 3, FsubLOpen = (decimal)FL, FsubLClose = (decimal)FL, xsubTOpen = (decimal)XT, xsubTClose = (decimal)XT, FsubdOpen = 1, FsubdClose = 1 };
            var model = new ValveModel { ValveModelID = 1, Name = "V1" };
            model.CvInfo.Add(new CvInfo { ValveModelID = 1, NominalSize = 2, ValveTrimStyleID = 3, TrimSize = 40, CvRating = (decimal)RatedCv, IsPercentageValveOpening = true,
                At10 = 3, At20 = 6, At30 = 10, At40 = 15, At50 = 21, At60 = 28, At70 = 36, At80 = 44, At90 = 52, At100 = 60 });
            var sizing = new ValveSizing { TagNumber = "FV-1", Project = new Project { Name = "P" }, ServiceType = service, ValveModel = model,
                ValveSize = 2, TrimStyle = trim, ValveTrimStyleID = 3, TrimSize = 40, UpstreamPipeNominal = new PipeNominal { NominalSize = 2 } };
            sizing.FlowUnit.Unit = flowUnit;
            sizing.FlowUnit.Period = TimeUnits.Hour;
            sizing.PressureUnit.Unit = sizing.VaporPressureUnit.Unit = sizing.CriticalPressureUnit.Unit = PressureUnits.bar;
            c.Name = "Case 1";
            c.ValveSizing = sizing;
            sizing.ValveSizingCases.Add(c);
            return sizing;
        }

        internal static ValveSizingCase Water(decimal flow, decimal outlet)
        {
            return new ValveSizingCase { FlowRate = flow, InletPressure = 10, OutletPressure = outlet, SpecificGravity = 1, VaporPressure = 0.0317m, CriticalPressure = 220.64m };
        }

        internal static SizingResult Calculate(ValveSizing sizing, CalculationType type = CalculationType.SolveForCoefficient)
        {
            using (var context = VelbevoEntities.NewByConnString(@"Data Source=Velbevo.sdf", "System.Data.SqlServerCe.4.0"))
            {
                var results = new SizingCalculations(sizing, context) { CalculationType = type }.Calculate();
                return Assert.Single(results);
            }
        }

        [Fact]
        public void Liquid_CoefficientAndUtilizationFromTheLiquidEquation()
        {
            var result = Calculate(Sizing(ServiceTypes.Liquid, FlowUnits.CubicMeter, Water(20, 7)));

            Assert.Null(result.FlowException);
            var cv = 20 / N1 * Math.Sqrt(1 / 3.0);
            Assert.Equal(cv, result.CalculatedCoefficient.Value, 6);
            Assert.Equal(cv / RatedCv * 100, result.PercentageCv.Value, 6);
            Assert.Equal(3, result.ActualPressureDrop.Value, 6);
            Assert.InRange(result.PercentageLift.Value, 30, 40);
            Assert.Empty(result.FlowResults.Messages);
        }

        [Fact]
        public void Liquid_SolveForFlow_GivesTheFlowOfTheRatedCv()
        {
            var c = Water(20, 7);
            c.FlowRate = null;
            var result = Calculate(Sizing(ServiceTypes.Liquid, FlowUnits.CubicMeter, c), CalculationType.SolveForFlow);

            Assert.Equal(RatedCv * N1 * Math.Sqrt(3.0), result.CalculatedFlow.Value.Value, 6);
            Assert.Null(result.PercentageLift);
        }

        [Fact]
        public void Liquid_ChokedFlow_SizesOnTheChokedDropAndWarns()
        {
            var result = Calculate(Sizing(ServiceTypes.Liquid, FlowUnits.CubicMeter, Water(20, 1)));

            var ff = 0.96 - 0.28 * Math.Sqrt(0.0317 / 220.64);
            var chokedDrop = FL * FL * (10 - ff * 0.0317);
            Assert.Equal(chokedDrop, result.CriticalPressureDrop.Value, 6);
            Assert.Equal(20 / N1 * Math.Sqrt(1 / chokedDrop), result.CalculatedCoefficient.Value, 6);
            Assert.Equal(FlowEquationWarnings.WARNING_CHOKED_FLOW, Assert.Single(result.FlowResults.Messages).FlowEquationWarningID);
            Assert.True(result.FlowResults.Messages[0].IsWarning);
        }

        [Fact]
        public void Liquid_MoreThanTheRatedCv_IsCappedAndWarned()
        {
            var result = Calculate(Sizing(ServiceTypes.Liquid, FlowUnits.CubicMeter, Water(200, 7)));

            Assert.Equal(RatedCv, result.CalculatedCoefficient.Value, 6);
            Assert.Equal(FlowEquationWarnings.WARNING_RATED_CV, Assert.Single(result.FlowResults.Messages).FlowEquationWarningID);
        }

        [Theory]
        [InlineData("SpecificGravity")]
        [InlineData("FlowRate")]
        public void MissingValue_IsReportedAsFlowEquationException(string missing)
        {
            var c = Water(20, 7);
            typeof(ValveSizingCase).GetProperty(missing).SetValue(c, null);
            var result = Calculate(Sizing(ServiceTypes.Liquid, FlowUnits.CubicMeter, c));

            Assert.Null(result.CalculatedCoefficient);
            var e = Assert.IsType<FlowEquationException>(result.FlowException);
            Assert.IsType<MissingDataException>(e.InnerException.InnerException);
            Assert.Equal(missing, e.InnerException.Data["MissingMembers"]);
        }
    }
}
