using System;
using System.Collections.Generic;
using System.Reflection;
using QuaraRen;
using QuaraRen.Data.Domain;
using Xunit;

namespace MelveVo.Tests
{
    /// <summary>
    /// The importer's rules that run without a legacy database. Its helpers are private nested
    /// classes, so they are reached by reflection.
    /// </summary>
    public class ImporterTests
    {
        private const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        private static object Helper(string name, params object[] members)
        {
            Type type = typeof(DataImporter).GetNestedType(name, BindingFlags.NonPublic);
            object helper = Activator.CreateInstance(type, true);
            for (int i = 0; i < members.Length; i += 2)
            {
                PropertyInfo property = type.GetProperty((string)members[i], Any);
                if (property != null) property.SetValue(helper, members[i + 1]);
                else type.GetField((string)members[i], Any).SetValue(helper, members[i + 1]);
            }
            return helper;
        }

        private static bool Matches(object helper, object candidate)
        {
            MethodInfo method = helper.GetType().GetMethod("Matches", Any, null, new[] { candidate.GetType() }, null);
            return (bool)method.Invoke(helper, new[] { candidate });
        }

        [Fact]
        public void ImportProjects_StopsWhenNeitherProviderOpensTheLegacyDatabase()
        {
            var importer = new DataImporter(System.IO.Path.GetTempPath());

            Exception error = Assert.Throws<Exception>(() => importer.ImportProjects());
            Assert.Equal("SuperDB could not be opened.", error.Message);
        }

        [Fact]
        public void SizeMatchers_CompareNominalSizeAndOnlyTheCvInfoMatcherChecksTheModel()
        {
            var model = new ValveModel { Name = "J2531" };
            var sameSize = new ValveNominalSize { NominalSize = 0.750m, ValveModel = new ValveModel() };
            var otherSize = new ValveNominalSize { NominalSize = 1m, ValveModel = model };

            object valveSize = Helper("ValveSizeMatcher", "ValveModel", model, "TupperTubeValveSize", 0.75m);
            object bodyDia = Helper("BodyDiaSizeMatcher", "ValveModel", model, "Size", 0.75m);
            object cvInfo = Helper("CvInfoMatcher", "ValveModel", model, "Size", 0.75m);

            Assert.True(Matches(valveSize, sameSize));
            Assert.True(Matches(bodyDia, sameSize));
            Assert.False(Matches(cvInfo, sameSize));
            Assert.False(Matches(valveSize, otherSize));
            Assert.False(Matches(bodyDia, otherSize));
            sameSize.ValveModel = model;
            Assert.True(Matches(cvInfo, sameSize));
        }

        [Fact]
        public void CvInfoMatcher_MatchesModelTrimStyleAndSizeButNotTolerance()
        {
            var model = new ValveModel();
            var trim = new ValveTrimStyle { Name = "Cage" };
            object matcher = Helper("CvInfoMatcher", "ValveModel", model, "ValveTrimStyle", trim, "Size", 2m, "Tolerance", 0.5m);

            Assert.True(Matches(matcher, new CvInfo { ValveModel = model, ValveTrimStyle = trim, NominalSize = 2.0m, CvRating = 9m }));
            Assert.False(Matches(matcher, new CvInfo { ValveModel = model, ValveTrimStyle = new ValveTrimStyle { Name = "Cage" }, NominalSize = 2m }));
            Assert.False(Matches(matcher, new CvInfo { ValveModel = model, ValveTrimStyle = trim, NominalSize = 3m }));
        }

        [Fact]
        public void PipeMatchers_LegacyScheduleIsCaseSensitiveLookupIgnoresCase()
        {
            var pipe = new PipeNominal { NominalSize = 2m, OD = 2.375m };
            var schedule = new PipeSchedule { Name = "STD" };
            object legacy = Helper("PipeMatcher", "PipeNominal", pipe, "PipeSchedule", schedule);
            object lookup = Helper("PipeMatch", "nominal", pipe, "schedule", schedule);

            Assert.True(Matches(legacy, new PipeNominal { NominalSize = 2.0m }));
            Assert.False(Matches(legacy, new PipeNominal { NominalSize = 2.5m }));
            Assert.False(Matches(legacy, new PipeSchedule { Name = "std" }));
            Assert.True(Matches(lookup, new PipeSchedule { Name = "std" }));
            Assert.True(Matches(lookup, new PipeNominal { NominalSize = 2m }));
        }

        [Fact]
        public void Lookups_MatchNamesIgnoringCaseAndSizesExactly()
        {
            var trim = new ValveTrimStyle { Name = "Micro-Form Cage" };
            object cvInfo = Helper("CvInfoLookup", "nominalSize", 1m, "trimStyleName", "MICRO-FORM CAGE", "trimSize", 0.375m);
            object pressureClass = Helper("PressureClassLookup", "name", "cl300");

            Assert.True(Matches(cvInfo, new CvInfo { NominalSize = 1m, ValveTrimStyle = trim, TrimSize = 0.375m }));
            Assert.False(Matches(cvInfo, new CvInfo { NominalSize = 1m, ValveTrimStyle = trim, TrimSize = 0.5m }));
            Assert.True(Matches(pressureClass, new PressureClass { Name = "CL300" }));
            Assert.False(Matches(pressureClass, new PressureClass { Name = "CL150" }));
        }

        [Fact]
        public void CreateModelMapping_KeepsTheLegacyIdAndName()
        {
            var model = new ValveModel { ValveModelID = 7, Name = "J2531" };
            MethodInfo create = typeof(DataImporter).GetMethod("CreateModelMapping", Any);
            object mapping = create.Invoke(null, new object[] { new KeyValuePair<int, string>(4, "j2531"), model });

            Assert.Equal(4, mapping.GetType().GetProperty("LegacyID").GetValue(mapping));
            Assert.Equal(7, mapping.GetType().GetProperty("NewID").GetValue(mapping));
            Assert.Equal("j2531", mapping.GetType().GetProperty("Name").GetValue(mapping));
            Assert.Same(model, mapping.GetType().GetProperty("Entity").GetValue(mapping));
        }
    }
}
