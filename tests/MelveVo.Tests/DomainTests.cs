using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Migrations.Model;
using System.Linq;
using System.Reflection;
using QuaraRen.BELLATRO;
using QuaraRen.Data.Domain;
using QuaraRen.Data.Domain.Extensions;
using QuaraRen.Data.Migrations;
using Xunit;

namespace MelveVo.Tests
{
    public class DomainTests
    {
        static DomainTests()
        {
            System.Data.Entity.Database.SetInitializer<VelbevoEntities>(null);
        }

        [Fact]
        public void Context_OnSqlServerCompact_TracksAndStampsAddedAndModified()
        {
            var now = new DateTime(2024, 5, 6, 7, 8, 9, DateTimeKind.Utc);
            using (var context = VelbevoEntities.NewByConnString(@"Data Source=Velbevo.sdf", "System.Data.SqlServerCe.4.0"))
            {
                Assert.True(context.IsLocal);

                var added = new Project { Name = "New" };
                context.Projects.Add(added);
                var modified = new Project { ProjectID = 7, Name = "Old", CreatedDate = now.AddDays(-3), CreatedBy = "creator" };
                context.Projects.Attach(modified);
                context.Entry(modified).State = EntityState.Modified;

                Assert.Equal(EntityState.Added, context.Entry(added).State);
                context.SetModificationStamp("tester", now);

                Assert.Equal(now, added.CreatedDate);
                Assert.Equal("tester", added.CreatedBy);
                Assert.Null(added.ModifiedDate);
                Assert.Equal(now, modified.ModifiedDate);
                Assert.Equal("tester", modified.ModifiedBy);
                Assert.Equal(now.AddDays(-3), modified.CreatedDate);
            }
        }

        public static IEnumerable<object[]> Entities()
        {
            var company = new Company { Name = "Velbevo" };
            yield return new object[] { new Fluid.Validator(null), new Fluid { Name = "Water", MolecularMass = 18m }, new Fluid { Name = "Water", MolecularMass = -1m } };
            yield return new object[] { new Project.Validator(null), new Project { Name = "Plant", Customer = company, QuoteReference = "Q-1" }, new Project { Name = "", Customer = company, QuoteReference = "Q-1" } };
            yield return new object[] { new Person.Validator(null), new Person { FirstName = "Ann", LastName = "Lee", Company = company }, new Person { FirstName = " ", Company = company } };
            yield return new object[] { new Company.Validator(), company, new Company { Name = "" } };

            var liquid = new ValveSizing { ServiceType = ServiceTypes.Liquid };
            yield return new object[] { new ValveSizingCase.Validator(),
                new ValveSizingCase { Name = "Case 1", FlowRate = 100m, ValveSizing = liquid },
                new ValveSizingCase { Name = "Case 1", FlowRate = 100m, CriticalPressureTPG = -3000m, ValveSizing = liquid } };
        }

        [Theory]
        [MemberData(nameof(Entities))]
        public void Validator_RejectsInvalidAcceptsValid(FluentValidation.IValidator validator, object valid, object invalid)
        {
            Assert.True(validator.Validate(new FluentValidation.ValidationContext<object>(valid)).IsValid);
            Assert.False(validator.Validate(new FluentValidation.ValidationContext<object>(invalid)).IsValid);
        }

        [Fact]
        public void ValveSizingValidator_RejectsTagTakenInProject()
        {
            var project = new Project { Name = "Plant" };
            var first = new ValveSizing { TagNumber = "FV-101", Project = project };
            var second = new ValveSizing { TagNumber = "FV-102", Project = project };
            project.ValveSizings.Add(first);
            project.ValveSizings.Add(second);

            Assert.True(new ValveSizing.Validator(null).Validate(second).IsValid);
            second.TagNumber = "FV-101";
            Assert.False(new ValveSizing.Validator(null).Validate(second).IsValid);
            // An empty tag is reported once, as empty, and not also as taken.
            second.TagNumber = "";
            Assert.Single(new ValveSizing.Validator(null).Validate(second).Errors);
        }

        [Fact]
        public void ValveSizingCase_PressureDropIsTheExactDifference()
        {
            Assert.Equal(2.5m, new ValveSizingCase { InletPressure = 10m, OutletPressure = 7.5m }.GetPressureDrop());
            Assert.Equal(0.3m, new ValveSizingCase { InletPressure = 10.5m, OutletPressure = 10.2m }.GetPressureDrop());
            Assert.Null(new ValveSizingCase { InletPressure = 10m }.GetPressureDrop());
        }

        [Fact]
        public void PropertyObserver_RaisesPropertyChangedOnAnEntity()
        {
            var fluid = new Fluid { Name = "Water" };
            var raised = new List<string>();
            fluid.PropertyChanged += (s, e) => raised.Add(e.PropertyName);
            new QuaraRen.PropertyObserver<Fluid>(fluid).RaisePropChangedOnSource(f => f.Temperature);
            Assert.Equal(new[] { "Temperature" }, raised);
        }

        static CvInfo Curve(bool percent)
        {
            // Cv grows with the square of travel: 1, 4, 9 ... 100 at 10 .. 100 percent.
            return new CvInfo
            {
                CvRating = 100m, IsPercentageValveOpening = percent,
                At10 = 1m, At20 = 4m, At30 = 9m, At40 = 16m, At50 = 25m,
                At60 = 36m, At70 = 49m, At80 = 64m, At90 = 81m, At100 = 100m,
            };
        }

        [Fact]
        public void CvCurve_TravelForPercentCv_AndSplineOfRatings()
        {
            // 20.25 % of the rated Cv lies between the 40 % and 50 % ratings, 90 % in the last segment.
            Assert.InRange(Curve(true).PercentCvToTravel(20.25), 44, 46);
            Assert.InRange(Curve(true).PercentCvToTravel(90), 93.9, 95.9);

            // Ratings in degrees leave the full opening out of the curve; the spline is scaled 0..1.
            Assert.Equal(11, Curve(true).GetCvChartSpline().PointCount);
            Assert.Equal(10, Curve(false).GetCvChartSpline().PointCount);
            Assert.Equal(0.49, Curve(true).GetCvChartSpline().GetAt(70), 2);

            var sparse = new CvInfo { CvRating = 10m, IsPercentageValveOpening = true, At50 = 5m, At100 = 10m };
            Assert.Null(sparse.GetCvChartSpline());
            Assert.Equal(-1, sparse.PercentCvToTravel(50));
        }

        class ScriptMigration : DbMigrationExtended
        {
            public override void Up() { }
        }

        [Fact]
        public void SqlScript_RunsEveryBatchBetweenGoLines()
        {
            var migration = new ScriptMigration();
            migration.SqlScript("CREATE TABLE A (X int)\nGO\nCREATE TABLE B (Y int)\nGO 2 -- twice\n\nGO\nINSERT INTO B VALUES (1)\n");

            var operations = (IEnumerable<MigrationOperation>)typeof(System.Data.Entity.Migrations.DbMigration)
                .GetProperty("Operations", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(migration);
            Assert.Equal(new[] { "CREATE TABLE A (X int)", "CREATE TABLE B (Y int)", "INSERT INTO B VALUES (1)" },
                operations.OfType<SqlOperation>().Select(o => o.Sql).ToArray());
        }
    }
}
