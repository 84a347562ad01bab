using System.Data.Entity;
using System.Linq;
using MelveVo.ViewModel;
using QuaraRen.BELLATRO;
using QuaraRen.Data.Domain;
using QuaraRen.Units;
using Xunit;

namespace MelveVo.Tests
{
    public class SizingViewModelTests
    {
        static SizingViewModelTests()
        {
            System.Data.Entity.Database.SetInitializer<VelbevoEntities>(null);
        }

        // MelveVo.Properties.Settings is internal to the program; its values are read as the program reads them.
        static object Setting(string name)
        {
            var settings = typeof(ValveSizingViewModel).Assembly.GetType("MelveVo.Properties.Settings").GetProperty("Default").GetValue(null);
            return settings.GetType().GetProperty(name).GetValue(settings);
        }

        [Fact]
        public void CreateNewValveSizing_AddsLiquidSizingWithTheDefaultCasesAndUnits()
        {
            using (var context = VelbevoEntities.NewByConnString(@"Data Source=Velbevo.sdf", "System.Data.SqlServerCe.4.0"))
            {
                var water = new Fluid { FluidID = 1, Name = "WATER", AllowValveSizingAsLiquid = true };
                context.Fluids.Attach(new Fluid { FluidID = 2, Name = "Natural Gas", AllowValveSizingAsGas = true });
                context.Fluids.Attach(water);
                var project = new Project { ProjectID = 5, Name = "Plant" };
                context.Projects.Attach(project);

                var sizing = ValveSizingViewModel.CreateNewValveSizing(project, context);

                Assert.Same(project, sizing.Project);
                Assert.Contains(sizing, project.ValveSizings);
                Assert.Equal(EntityState.Added, context.Entry(sizing).State);
                Assert.Equal(ServiceTypes.Liquid, sizing.ServiceType);
                Assert.Same(water, sizing.Fluid);
                Assert.Equal(Enumerable.Range(0, (int)Setting("CaseCount")), sizing.ValveSizingCases.Select(c => c.Index));
                Assert.Equal(new[] { Setting("Case1Name"), Setting("Case2Name"), Setting("Case3Name") }, sizing.ValveSizingCases.Select(c => c.Name));
                Assert.All(sizing.ValveSizingCases, c => Assert.Same(sizing, c.ValveSizing));
                Assert.Equal(new[] { Setting("DefaultLiquidFlowRateUnit"), GasFlowMeasures.Unspecified, Setting("DefaultLiquidFlowRatePeriod") },
                    new object[] { sizing.FlowUnit.Unit, sizing.FlowUnit.Measure, sizing.FlowUnit.Period });
                Assert.Equal(new[] { Setting("DefaultGasFlowRateUnit"), Setting("DefaultGasFlowRateMeasure"), Setting("DefaultGasFlowRatePeriod") },
                    new object[] { sizing.FlowUnitTPG.Unit, sizing.FlowUnitTPG.Measure, sizing.FlowUnitTPG.Period });
            }
        }

        [Fact]
        public void UnitLists_NameEachEntryDistinctly()
        {
            var pressures = DataCache.PressureAndGaugeUnits.Select(t => t.Translation).ToList();
            Assert.Equal(pressures.Count, pressures.Distinct().Count());
            var gasFlows = DataCache.FlowAndMeasureUnitsGas.Select(t => t.Translation).ToList();
            Assert.Equal(gasFlows.Count, gasFlows.Distinct().Count());
            // A direct value is shown as it is, braces too.
            Assert.Equal("{dB}", new MelveVo.Localization.TranslatedString("{dB}").Translation);
        }

        [Fact]
        public void SizingScreenMessages_ShowTheCaseErrorOnceAfterTheReportPrefix()
        {
            var c = SizingTests.Water(20, 7);
            c.SpecificGravity = null;
            var result = SizingTests.Calculate(SizingTests.Sizing(ServiceTypes.Liquid, FlowUnits.CubicMeter, c));

            Assert.Equal(QuaraRen.Strings.FlowEq.CASEMSG_ERROR + " " + result.FlowException.Message,
                new ValveSizingResultsViewModel(result, null, null).Messages);
        }
    }
}
