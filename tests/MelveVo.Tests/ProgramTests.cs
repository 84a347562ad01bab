using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using MelveVo.ViewModel;
using QuaraRen;
using QuaraRen.BELLATRO;
using QuaraRen.Data.Domain;
using QuaraRen.Units;
using Xunit;

namespace MelveVo.Tests
{
    public class ProgramTests
    {
        [Fact]
        public void ProjectFile_RoundTripsProjectWithSizingAndCases()
        {
            var project = new Project { Name = "Plant A", QuoteReference = "Q-17", PIDNumber = "P&ID-3", Notes = "Line 4" };
            var sizing = new ValveSizing { TagNumber = "FV-101", ServiceType = ServiceTypes.Gas };
            sizing.FlowUnit.SetUnitAndMeasure(FlowUnits.CubicFoot, GasFlowMeasures.Standard);
            sizing.FlowUnitTPG.SetUnitAndMeasure(FlowUnits.CubicFoot, GasFlowMeasures.Standard);
            sizing.ValveSizingCases.Add(new ValveSizingCase { Index = 0, Name = "Min" });
            sizing.ValveSizingCases.Add(new ValveSizingCase { Index = 1, Name = "Max" });
            project.ValveSizings.Add(sizing);

            // A .nsp file is the project XML, compressed.
            var file = Path.GetTempFileName();
            File.WriteAllBytes(file, new Mail.MelveVoProjectFile(project).ToXml().Zip());
            var read = Mail.MelveVoProjectFile.FromFile(file);
            File.Delete(file);

            Assert.Equal(1, read.Version);
            Assert.Equal(typeof(Mail).Assembly.GetName().Version, read.AppVersionAsVersion);
            Assert.Equal(new[] { "Plant A", "Q-17", "P&ID-3", "Line 4" },
                new[] { read.Project.Name, read.Project.QuoteReference, read.Project.PIDNumber, read.Project.Notes });
            var readSizing = Assert.Single(read.Project.ValveSizings);
            Assert.Equal("FV-101", readSizing.TagNumber);
            Assert.Equal(ServiceTypes.Gas, readSizing.ServiceType);
            Assert.Equal(new[] { "Min", "Max" }, readSizing.ValveSizingCases.OrderBy(c => c.Index).Select(c => c.Name));
        }

        [Fact]
        public void Settings_CaseCountNamesAndRoundingAreChecked()
        {
            var vm = new SettingsViewModel
            {
                CaseCount = 3, DisplayRounding = 3,
                Case1Name = "Min", Case2Name = "Normal", Case3Name = "Max", Case4Name = "Case 4", Case5Name = "Case 5"
            };
            Assert.Null(vm.Error);

            vm.CaseCount = 0;
            Assert.NotNull(vm["CaseCount"]);
            vm.CaseCount = 1;
            Assert.Null(vm["CaseCount"]);

            // Every name counts, even those past the case count.
            vm.Case5Name = new string('x', 33);
            Assert.NotNull(vm["Case5Name"]);
            vm.Case5Name = new string('x', 32);
            Assert.Null(vm["Case5Name"]);

            vm.DisplayRounding = 32;
            Assert.NotNull(vm["DisplayRounding"]);
            vm.DisplayRounding = -1;
            Assert.NotNull(vm.Error);

            var culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                vm.DisplayRounding = 2;
                Assert.Null(vm.Error);
                Assert.Equal("ex: 12.35", vm.DisplayRoundingExample);
                vm.DisplayRounding = 0;
                Assert.Equal("ex: 12.345678", vm.DisplayRoundingExample);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
