using System;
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
        public void SizeMatchers_CompareTheModelAndNominalSize()
        {
            var model = new ValveModel { Name = "J2531" };
            var sameSize = new ValveNominalSize { NominalSize = 0.750m, ValveModel = new ValveModel() };
            var otherSize = new ValveNominalSize { NominalSize = 1m, ValveModel = model };

            foreach (object matcher in new[] {
                Helper("ValveSizeMatcher", "ValveModel", model, "Size", 0.75m),
                Helper("BodyDiaSizeMatcher", "ValveModel", model, "Size", 0.75m),
                Helper("CvInfoMatcher", "ValveModel", model, "Size", 0.75m) })
            {
                sameSize.ValveModel = new ValveModel();
                Assert.False(Matches(matcher, sameSize));
                Assert.False(Matches(matcher, otherSize));
                sameSize.ValveModel = model;
                Assert.True(Matches(matcher, sameSize));
            }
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
        public void PipeMatcher_MatchesNominalSizeAndTheScheduleNameCaseSensitively()
        {
            var pipe = new PipeNominal { NominalSize = 2m, OD = 2.375m };
            var schedule = new PipeSchedule { Name = "STD" };
            object legacy = Helper("PipeMatcher", "PipeNominal", pipe, "PipeSchedule", schedule);

            Assert.True(Matches(legacy, new PipeNominal { NominalSize = 2.0m }));
            Assert.False(Matches(legacy, new PipeNominal { NominalSize = 2.5m }));
            Assert.False(Matches(legacy, new PipeSchedule { Name = "std" }));
        }
    }
}
