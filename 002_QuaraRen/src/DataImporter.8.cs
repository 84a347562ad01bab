#define TRACE

using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Diagnostics;
using System.Linq;
using System.Linq.Expressions;
using System.Xml.Linq;
using QuaraRen.Data;
using QuaraRen.Data.Domain;
using QuaraRen.Data.Domain.ComplexTypes;
using QuaraRen.Units;
using Fluid = QuaraRen.Data.Domain.Fluid;

namespace QuaraRen
{
    public partial class DataImporter
    {
        /// <summary>
        /// Wipes the slate clean.
        /// </summary>
        public void ClearBeforeReimport()
        {
            using (
                var context = new ProjectData())
            {
                if (ks != null)
                    ks("Deleting all existing Projects...");

                // Turning off change detection keeps the large Remove loops fast. Remove still
                // marks each loaded entity as deleted, so SaveChanges continues to see them.
                context.Configuration.AutoDetectChangesEnabled = false;
                var input = context;

                if (kv != null)
                    kv(0, "Deleting Projects...");

                // Every project is loaded into memory and marked for removal, then one SaveChanges
                // deletes them all. The returned count of affected rows is what gets passed to the
                // progress callback.
                input.Projects.ToList().ForEach(x => input.Projects.Remove(x));
                int deletedProjects = input.SaveChanges();

                if (kv != null)
                    kv(deletedProjects, "Deleting Custom Fluids...");

                input.Fluids.Where(x => x.IsCustomFluid)
                    .ToList()
                    .ForEach(x => input.Fluids.Remove(x));
                int deletedFluids = input.SaveChanges();

                if (kv != null)
                    kv(deletedFluids, "Deleting extra People...");

                // Person 0 is kept and every other person is removed.
                input.People.Where(x => x.PersonID != 0)
                    .ToList()
                    .ForEach(x => input.People.Remove(x));
                int deletedPeople = input.SaveChanges();

                if (kv != null)
                    kv(deletedPeople, "Deleting extra Companies...");

                // Companies with an id of zero or below survive, and so do companies flagged
                // IsVelbevo.
                input.Companies.Where(x => x.CompanyID > 0 && !x.IsVelbevo)
                    .ToList()
                    .ForEach(x => input.Companies.Remove(x));
                int deletedCompanies = input.SaveChanges();

                if (kv != null)
                    kv(deletedCompanies, "Done.");

                if (ks != null)
                    ks("Done.");

            }
        }

        /// <summary>
        /// Reads the id and value columns of a table in the old database.
        /// </summary>
        /// <returns>Dictionary, with key = id, value = text</returns>
        private Dictionary<int, string> fetch(string connectionString, string tableName, string idColumn, string valueColumn)
        {
            var dic = new Dictionary<int, string>();

            using (var conn = CreateConnection(connectionString))
            using (var cmd = new OleDbCommand("", conn))
            using (new ProjectData())
            {
                // A closing bracket in an identifier is doubled, so each name stays inside its
                // brackets. For example, a]b becomes [a]]b].
                cmd.CommandText = "SELECT [" + idColumn.Replace("]", "]]") + "], ["
                    + valueColumn.Replace("]", "]]") + "] "
                    + "FROM [" + tableName.Replace("]", "]]") + "]";
                using (var reader = cmd.ExecuteReader())
                {
                    // A repeated id makes Dictionary.Add throw. A NULL in the value column makes
                    // GetString throw.
                    while (reader.Read())
                        dic.Add(Convert.ToInt32(reader.GetValue(0)), reader.GetString(1));
                }
            }

            return dic;
        }

        private static void WriteToEventLog(string message)
        {
            // Trace output depends on TRACE being defined, which the top of this file does.
            Trace.TraceInformation(message);
        }
    }
}
