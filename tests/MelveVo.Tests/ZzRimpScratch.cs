using System.Linq;
using QuaraRen.Data.Domain;
using Xunit;
namespace MelveVo.Tests
{
    public class ZzRimpScratch
    {
        [Fact]
        public void Probe()
        {
            System.Data.Entity.Database.SetInitializer<VelbevoEntities>(null);
            using (var context = VelbevoEntities.NewByConnString(@"Data Source=Velbevo.sdf", "System.Data.SqlServerCe.4.0"))
            {
                context.Projects.Add(new Project { Name = "A" });
                context.Projects.Add(new Project { Name = "B", QuoteReference = "" });
                var errs = context.GetValidationErrors().ToList();
                Assert.Equal("A", string.Join("|", errs.Select(e => ((Project)e.Entry.Entity).Name)));
            }
        }
    }
}
