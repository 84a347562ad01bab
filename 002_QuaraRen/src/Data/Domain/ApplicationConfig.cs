using System.Collections.Generic;
using System.Linq;
using QuaraRen.Data.Domain;

namespace QuaraRen
{
    /// <summary>
    /// Data the application is configured with.
    /// </summary>
    public static class ApplicationConfig
    {
        /// <summary>
        /// The companies marked as Velbevo's own (its locations).
        /// </summary>
        public static IEnumerable<Company> VelbevoCompanies(VelbevoEntities context)
        {
            return context.Companies.Where(c => c.IsVelbevo);
        }
    }
}
