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
                // Case names, flow units and periods come from the settings' defaults.
                Assert.Equal(new[] { "Min", "Normal", "Max" }, sizing.ValveSizingCases.Select(c => c.Name));
                Assert.Equal(new[] { 0, 1, 2 }, sizing.ValveSizingCases.Select(c => c.Index));
                Assert.All(sizing.ValveSizingCases, c => Assert.Same(sizing, c.ValveSizing));
                Assert.Equal(new object[] { FlowUnits.Gallon, GasFlowMeasures.Unspecified, TimeUnits.Minute },
                    new object[] { sizing.FlowUnit.Unit, sizing.FlowUnit.Measure, sizing.FlowUnit.Period });
                Assert.Equal(new object[] { FlowUnits.CubicFoot, GasFlowMeasures.Standard, TimeUnits.Hour },
                    new object[] { sizing.FlowUnitTPG.Unit, sizing.FlowUnitTPG.Measure, sizing.FlowUnitTPG.Period });
            }
        }
    }
}
