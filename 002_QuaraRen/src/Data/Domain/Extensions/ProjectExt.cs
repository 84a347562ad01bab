/*
 * Extends Project with a lookup that gathers the tag numbers of every valve sizing except the one
 * passed and hands them, with a base name, to Database.GetUniqueName to get a tag number.
 */
using System.Linq;
using QuaraRen.Data.Domain;

namespace QuaraRen.Data.Domain.Extensions
{
    public static class ProjectExt
    {
        public static string GetUniqueTagNumber(this Project project, ValveSizing v, string nameBase)
        {
            //Find like names.
            var matchNames = project.ValveSizings
                .Where(vs => vs != v)
                .Select(vs => vs.TagNumber);

            // Leaving v out keeps its own current tag from counting among the existing names.
            return Database.GetUniqueName(matchNames, nameBase);
        }

        public static void ImportToContext(this Project project)
        { }
    }
}
