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
                var context = Database.NewDefaultContext())
            {
                if (logCallback != null)
                    logCallback("Deleting all existing Projects...");

                // Turning off change detection keeps the large Remove loops fast. Remove still
                // marks each loaded entity as deleted, so SaveChanges continues to see them.
                context.Configuration.AutoDetectChangesEnabled = false;
                var input = context;

                if (progressCallback != null)
                    progressCallback(0, "Deleting Projects...");

                // Every project is loaded into memory and marked for removal, then one SaveChanges
                // deletes them all. The returned count of affected rows is what gets passed to the
                // progress callback.
                input.Projects.ToList().ForEach(x => input.Projects.Remove(x));
                int deletedProjects = input.SaveChanges();

                if (progressCallback != null)
                    progressCallback(deletedProjects, "Deleting Custom Fluids...");

                input.Fluids.Where(x => x.IsCustomFluid)
                    .ToList()
                    .ForEach(x => input.Fluids.Remove(x));
                int deletedFluids = input.SaveChanges();

                if (progressCallback != null)
                    progressCallback(deletedFluids, "Deleting extra People...");

                // Person 0 is kept and every other person is removed.
                input.People.Where(x => x.PersonID != 0)
                    .ToList()
                    .ForEach(x => input.People.Remove(x));
                int deletedPeople = input.SaveChanges();

                if (progressCallback != null)
                    progressCallback(deletedPeople, "Deleting extra Companies...");

                // Companies with an id of zero or below survive, and so do companies flagged
                // IsVelbevo.
                input.Companies.Where(x => x.CompanyID > 0 && !x.IsVelbevo)
                    .ToList()
                    .ForEach(x => input.Companies.Remove(x));
                int deletedCompanies = input.SaveChanges();

                if (progressCallback != null)
                    progressCallback(deletedCompanies, "Done.");

                if (logCallback != null)
                    logCallback("Done.");

            }
        }

        /// <summary>
        /// Imports the older version's projects, named by the project column of its valve table
        /// (one row per valve): each name not yet imported in this run becomes a project. Opened,
        /// read and saved the way ImportValveInfo does it.
        /// </summary>
        public void ImportProjects()
        {
            // The older version's database is opened with no password.
            using (OleDbConnection cnn = this.OpenSuperDb(""))
            using (OleDbCommand cmd = new OleDbCommand("SELECT * FROM [" + items + "]", cnn))
            using (var entities = Database.NewDefaultContext())
            {
                // Improves execution speed. No need to call DetectChanges while importing.
                entities.Configuration.AutoDetectChangesEnabled = false;

                if (progressCallback != null)
                    progressCallback(0, "Importing Projects...");

                using (OleDbDataReader reader = cmd.ExecuteReader())
                {
                    var row = new BookmarkToken { vx = reader };
                    while (reader.Read())
                    {
                        // The store requires a quote reference, and no column read here holds one: it
                        // is left empty, which the project's own rules count as no conflict.
                        if (!entities.Projects.Local.Any(row.RebuildEditor))
                        {
                            var project = entities.Projects.Add(new Project { Name = reader.GetString(SolutionAttribute.RebuildEditor(38608)).Trim(), QuoteReference = "" });
                            logCallback(string.Format("Imported project {0}", project.Name));
                        }
                    }
                }

                // Everything is saved in a single call at the end, as in ImportValveInfo.
                entities.SaveChanges();
            }
        }

        /// <summary>
        /// Reads the id and value columns of a table in the old database.
        /// </summary>
        /// <returns>Dictionary, with key = id, value = text</returns>
        private Dictionary<int, string> fetch(string connectionString, string tableName, string idColumn, string valueColumn)
        {
            var dic = new Dictionary<int, string>();

            using (var conn = OpenSuperDb(connectionString))
            using (var cmd = new OleDbCommand("", conn))
            using (Database.NewDefaultContext())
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
