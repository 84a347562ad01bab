/*
 * Adds three nominal sizes and five schedule names and saves them at once, then works on the pipe
 * wall-thickness table in one pending batch. It first clears the row at nominal size 0 with
 * schedule "STDW": valve sizings that reference it on either side go through UpdateValveSizings,
 * and the row is then marked for removal. Next it walks a fixed table of (size, schedule, wall,
 * flag) entries and either creates a wall-thickness row or overwrites the wall of an existing one.
 * The removal, the valve-sizing changes and every wall change are written together by the last
 * SaveChanges. A failure before that point leaves only the first saved batch in the database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaraRen.Data.Domain;

namespace QuaraRen
{
    public partial class DataImporter
    {
        /// <summary>
        /// Runs the whole update in one context, so every Single lookup below sees the same tracked
        /// entities. Any lookup that finds no row, or more than one, throws
        /// InvalidOperationException and abandons all changes made after the first save.
        /// </summary>
        public void ApplyPipeUpdates()
        {
            // Disposing the context at the end of the block drops any changes that were never
            // saved, for example when an exception escapes the loop.
            using (var db = new VelbevoEntities())
            {
                // The double literal is converted to decimal, and that conversion rounds to 15
                // significant digits, so 1.1 is stored as exactly 1.1 rather than its binary
                // approximation.
                db.PipeNominals.Add(new PipeNominal { NominalSize = (decimal) 1.1, OD = (decimal) 0 });
                db.PipeNominals.Add(new PipeNominal { NominalSize = (decimal) 1.2, OD = (decimal) 0 });
                db.PipeNominals.Add(new PipeNominal { NominalSize = (decimal) 1.3, OD = (decimal) 0 });
                // Schedule lookups below use Single on the name, ignoring case. If any of these
                // five names already exists in the table, its lookup in the loop finds two rows
                // and throws.
                db.PipeSchedules.Add(new PipeSchedule { Name = "XS" });
                db.PipeSchedules.Add(new PipeSchedule { Name = "XX" });
                db.PipeSchedules.Add(new PipeSchedule { Name = "80S" });
                db.PipeSchedules.Add(new PipeSchedule { Name = "160MAX" });
                db.PipeSchedules.Add(new PipeSchedule { Name = "STD" });
                // Saving here is needed because the Single queries below run against the database,
                // and rows that are only added to the context would not be returned by them.
                db.SaveChanges();

                // Single requires exactly one wall-thickness row with nominal size 0 and schedule
                // "STDW", and throws if there is none or more than one.
                var filterHandle = db.PipeWallThicknesses.Single(s => s.PipeNominalSize == 0 && s.PipeScheduleName == "STDW");
                // Because && binds tighter than ||, the predicate matches a valve sizing whose
                // upstream size and upstream schedule both equal the row's values, or whose
                // downstream size and downstream schedule both do. It reads filterHandle's key
                // values, and it is passed before the row is marked for removal; both changes are
                // written only by the final SaveChanges.
                UpdateValveSizings(db, w => w.UpstreamPipeNominalSize == filterHandle.PipeNominalSize &&
                                           w.UpstreamPipeScheduleName == filterHandle.PipeScheduleName ||
                                           w.DownstreamPipeNominalSize == filterHandle.PipeNominalSize &&
                                           w.DownstreamPipeScheduleName == filterHandle.PipeScheduleName);
                // Remove only marks the tracked row as deleted. The DELETE is issued by the
                // SaveChanges at the end of the method, together with the valve-sizing changes.
                db.PipeWallThicknesses.Remove(filterHandle);

                // Each tuple holds the nominal size, the schedule name, the wall value and a flag
                // that selects creation over update. Walls written as (decimal)a / b are exact
                // decimal quotients, so 1/8 gives 0.125, 3/8 gives 0.375 and 3/2 gives 1.5. Every
                // entry here has the flag false, so each one takes the update path. Many entries
                // repeat the same size and schedule: (0, "40") is set to 0.125, then 0.5, then
                // 1.5, and so on. Entries run in list order, so only the last value written for a
                // pair is saved.
                foreach (var item in new List<Tuple<decimal, string, decimal, bool>>
                                         {
                                                 Tuple.Create((decimal)0, "40", (decimal)1 / 8, false),
                                                 Tuple.Create((decimal)0, "XS", (decimal)1 / 8, false),
                                                 Tuple.Create((decimal)0, "XX", (decimal)1 / 4, false),
                                                 Tuple.Create((decimal)0, "80S", (decimal)1 / 4, false),
                                                 Tuple.Create((decimal)0, "160MAX", (decimal)3 / 8, false),
                                                 Tuple.Create((decimal)0, "STD", (decimal)3 / 8, false),
                                                 Tuple.Create((decimal)0, "40", (decimal)1 / 2, false),
                                                 Tuple.Create((decimal)0, "XS", (decimal)1 / 2, false),
                                                 Tuple.Create((decimal)0, "XX", (decimal)3 / 4, false),
                                                 Tuple.Create((decimal)0, "80S", (decimal)3 / 4, false),
                                                 Tuple.Create((decimal)0, "160MAX", (decimal)1, false),
                                                 Tuple.Create((decimal)0, "STD", (decimal)1, false),
                                                 Tuple.Create((decimal)0, "40", (decimal)3 / 2, false),
                                                 Tuple.Create((decimal)0, "XS", (decimal)3 / 2, false),
                                                 Tuple.Create((decimal)0, "XX", (decimal)2, false),
                                                 Tuple.Create((decimal)0, "80S", (decimal)2, false),
                                                 Tuple.Create((decimal)0, "160MAX", (decimal)3, false),
                                                 Tuple.Create((decimal)0, "STD", (decimal)3, false),
                                                 Tuple.Create((decimal)0, "30", (decimal)4, false),
                                                 Tuple.Create((decimal)0, "40", (decimal)4, false),
                                                 Tuple.Create((decimal)0, "XS", (decimal)5, false),
                                                 Tuple.Create((decimal)0, "XXS", (decimal)5, false),
                                                 Tuple.Create((decimal)0, "XX", (decimal)6, false),
                                                 Tuple.Create((decimal)0, "80S", (decimal)8, false),
                                                 Tuple.Create((decimal)0, "160MAX", (decimal)8, false),
                                                 Tuple.Create((decimal)8, "10S", (decimal)8, false),
                                                 Tuple.Create((decimal)0, "STD", (decimal)8, false),
                                                 Tuple.Create((decimal)0, "60", (decimal)8, false),
                                                 Tuple.Create((decimal)0, "100", (decimal)10, false),
                                                 Tuple.Create((decimal)0, "120", (decimal)10, false),
                                                 Tuple.Create((decimal)10, "40", (decimal)10, false),
                                                 Tuple.Create((decimal)0, "XS", (decimal)10, false),
                                                 Tuple.Create((decimal)0, "XX", (decimal)10, false),
                                                 Tuple.Create((decimal)0, "80S", (decimal)10, false),
                                                 Tuple.Create((decimal)0, "160MAX", (decimal)10, false),
                                                 Tuple.Create((decimal)0, "STD", (decimal)10, false),
                                                 Tuple.Create((decimal)0, "120", (decimal)10, false),
                                                 Tuple.Create((decimal)0, "40", (decimal)12, false),
                                                 Tuple.Create((decimal)0, "XS", (decimal)12, false),
                                                 Tuple.Create((decimal)12, "XX", (decimal)12, false),
                                                 Tuple.Create((decimal)0, "80S", (decimal)12, false),
                                                 Tuple.Create((decimal)0, "160MAX", (decimal)12, false),
                                                 Tuple.Create((decimal)0, "STD", (decimal)12, false),
                                                 Tuple.Create((decimal)0, "120", (decimal)12, false),
                                                 Tuple.Create((decimal)0, "40", (decimal)12, false),
                                                 Tuple.Create((decimal)0, "XS", (decimal)12, false),
                                                 Tuple.Create((decimal)0, "XX", (decimal)14, false),
                                                 Tuple.Create((decimal)0, "80S", (decimal)14, false),
                                                 Tuple.Create((decimal)0, "160MAX", (decimal)14, false),
                                                 Tuple.Create((decimal)14, "STD", (decimal)14, false),
                                                 Tuple.Create((decimal)0, "120", (decimal)14, false),
                                                 Tuple.Create((decimal)0, "40", (decimal)14, false),
                                                 Tuple.Create((decimal)0, "XS", (decimal)14, false),
                                                 Tuple.Create((decimal)0, "XX", (decimal)14, false),
                                                 Tuple.Create((decimal)0, "80S", (decimal)14, false),
                                                 Tuple.Create((decimal)0, "160MAX", (decimal)14, false),
                                                 Tuple.Create((decimal)0, "STD", (decimal)14, false),
                                                 Tuple.Create((decimal)0, "120", (decimal)16, false),
                                                 Tuple.Create((decimal)0, "40", (decimal)16, false),
                                                 Tuple.Create((decimal)0, "XS", (decimal)16, false),
                                                 Tuple.Create((decimal)16, "XX", (decimal)16, false),
                                                 Tuple.Create((decimal)0, "80S", (decimal)16, false),
                                                 Tuple.Create((decimal)0, "160MAX", (decimal)16, false),
                                                 Tuple.Create((decimal)0, "STD", (decimal)16, false),
                                                 Tuple.Create((decimal)0, "120", (decimal)16, false),
                                                 Tuple.Create((decimal)0, "40", (decimal)16, false),
                                                 Tuple.Create((decimal)0, "XS", (decimal)16, false),
                                                 Tuple.Create((decimal)0, "XX", (decimal)16, false),
                                                 Tuple.Create((decimal)0, "80S", (decimal)18, false),
                                                 Tuple.Create((decimal)0, "160MAX", (decimal)18, false),
                                                 Tuple.Create((decimal)0, "STD", (decimal)18, false),
                                                 Tuple.Create((decimal)18, "120", (decimal)18, false),
                                                 Tuple.Create((decimal)0, "XX", (decimal)18, false),
                                                 Tuple.Create((decimal)0, "STD", (decimal)18, false),
                                                 Tuple.Create((decimal)0, "60", (decimal)18, false),
                                                 Tuple.Create((decimal)0, "100", (decimal)18, false),
                                                 Tuple.Create((decimal)0, "120", (decimal)18, false),
                                                 Tuple.Create((decimal)0, "40", (decimal)18, false),
                                                 Tuple.Create((decimal)0, "XS", (decimal)18, false),
                                                 Tuple.Create((decimal)0, "XX", (decimal)20, false),
                                                 Tuple.Create((decimal)0, "80S", (decimal)20, false),
                                                 Tuple.Create((decimal)0, "160MAX", (decimal)20, false),
                                                 Tuple.Create((decimal)20, "STD", (decimal)20, false),
                                                 Tuple.Create((decimal)0, "120", (decimal)20, false),
                                                 Tuple.Create((decimal)0, "40", (decimal)20, false),
                                                 Tuple.Create((decimal)0, "XS", (decimal)20, false),
                                                 Tuple.Create((decimal)0, "XX", (decimal)20, false),
                                                 Tuple.Create((decimal)0, "80S", (decimal)20, false),
                                                 Tuple.Create((decimal)0, "160MAX", (decimal)20, false),
                                                 Tuple.Create((decimal)0, "STD", (decimal)20, false),
                                                 Tuple.Create((decimal)20, "120", (decimal)20, false),
                                                 Tuple.Create((decimal)0, "40", (decimal)22, false),
                                                 Tuple.Create((decimal)0, "XS", (decimal)22, false),
                                                 Tuple.Create((decimal)0, "XX", (decimal)22, false),
                                                 Tuple.Create((decimal)22, "80S", (decimal)22, false),
                                                 Tuple.Create((decimal)0, "160MAX", (decimal)22, false),
                                                 Tuple.Create((decimal)0, "STD", (decimal)22, false),
                                                 Tuple.Create((decimal)0, "120", (decimal)22, false),
                                                 Tuple.Create((decimal)0, "40", (decimal)22, false),
                                                 Tuple.Create((decimal)0, "XS", (decimal)22, false),
                                                 Tuple.Create((decimal)0, "XX", (decimal)22, false),
                                                 Tuple.Create((decimal)0, "80S", (decimal)22, false),
                                                 Tuple.Create((decimal)0, "160MAX", (decimal)24, false),
                                                 Tuple.Create((decimal)0, "10S", (decimal)24, false),
                                                 Tuple.Create((decimal)0, "STD", (decimal)24, false),
                                                 Tuple.Create((decimal)24, "80S", (decimal)24, false),
                                                 Tuple.Create((decimal)0, "40", (decimal)24, false),
                                                 Tuple.Create((decimal)0, "XS", (decimal)24, false),
                                                 Tuple.Create((decimal)0, "XX", (decimal)24, false),
                                                 Tuple.Create((decimal)0, "160MAX", (decimal)24, false),
                                                 Tuple.Create((decimal)0, "STD", (decimal)24, false),
                                                 Tuple.Create((decimal)0, "XS", (decimal)24, false),
                                                 Tuple.Create((decimal)0, "XX", (decimal)24, false),
                                                 Tuple.Create((decimal)0, "160MAX", (decimal)26, false),
                                                 Tuple.Create((decimal)0, "STD", (decimal)26, false),
                                                 Tuple.Create((decimal)26, "XS", (decimal)26, false),
                                                 Tuple.Create((decimal)0, "XX", (decimal)26, false),
                                                 Tuple.Create((decimal)0, "160MAX", (decimal)26, false),
                                                 Tuple.Create((decimal)0, "STD", (decimal)26, false),
                                                 Tuple.Create((decimal)0, "XS", (decimal)26, false),
                                                 Tuple.Create((decimal)0, "XX", (decimal)26, false),
                                                 Tuple.Create((decimal)0, "160MAX", (decimal)26, false),
                                                 Tuple.Create((decimal)0, "STD", (decimal)26, false),
                                                 Tuple.Create((decimal)0, "20", (decimal)28, false),
                                                 Tuple.Create((decimal)0, "XS", (decimal)28, false),
                                                 Tuple.Create((decimal)28, "XX", (decimal)28, false),
                                                 Tuple.Create((decimal)0, "160MAX", (decimal)28, false),
                                                 Tuple.Create((decimal)0, "STD", (decimal)28, false),
                                                 Tuple.Create((decimal)0, "30", (decimal)28, false),
                                                 Tuple.Create((decimal)0, "STDW", (decimal)28, false),
                                                 Tuple.Create((decimal)0, "30", (decimal)28, false),
                                                 Tuple.Create((decimal)0, "XS", (decimal)28, false),
                                                 Tuple.Create((decimal)0, "XX", (decimal)28, false),
                                                 Tuple.Create((decimal)0, "160MAX", (decimal)28, false),
                                                 Tuple.Create((decimal)0, "STD", (decimal)30, false),
                                                 Tuple.Create((decimal)0, "40", (decimal)30, false),
                                                 Tuple.Create((decimal)30, "80", (decimal)30, false),
                                                 Tuple.Create((decimal)0, "XX", (decimal)30, false),
                                                 Tuple.Create((decimal)0, "STD", (decimal)30, false),
                                                 Tuple.Create((decimal)0, "40", (decimal)30, false),
                                                 Tuple.Create((decimal)0, "80", (decimal)30, false),
                                                 Tuple.Create((decimal)0, "160", (decimal)30, false),
                                                 Tuple.Create((decimal)0, "XX", (decimal)30, false),
                                                 Tuple.Create((decimal)0, "XS", (decimal)30, false),
                                                 Tuple.Create((decimal)0, "XX", (decimal)32, false),
                                                 Tuple.Create((decimal)0, "160MAX", (decimal)32, false),
                                                 Tuple.Create((decimal)32, "STD", (decimal)32, false),
                                                 Tuple.Create((decimal)0, "40", (decimal)32, false),
                                                 Tuple.Create((decimal)0, "80", (decimal)32, false),
                                                 Tuple.Create((decimal)0, "160", (decimal)32, false),
                                                 Tuple.Create((decimal)0, "XXS", (decimal)32, false),
                                                 Tuple.Create((decimal)0, "XX", (decimal)32, false),
                                                 Tuple.Create((decimal)0, "STD", (decimal)32, false),
                                                 Tuple.Create((decimal)0, "40", (decimal)32, false),
                                                 Tuple.Create((decimal)0, "80", (decimal)32, false),
                                                 Tuple.Create((decimal)0, "160", (decimal)34, false),
                                                 Tuple.Create((decimal)0, "XXS", (decimal)34, false),
                                                 Tuple.Create((decimal)0, "XX", (decimal)34, false),
                                                 Tuple.Create((decimal)34, "60", (decimal)34, false),
                                                 Tuple.Create((decimal)0, "40", (decimal)34, false),
                                                 Tuple.Create((decimal)0, "160", (decimal)34, false),
                                                 Tuple.Create((decimal)0, "XXS", (decimal)34, false),
                                                 Tuple.Create((decimal)0, "XX", (decimal)34, false),
                                                 Tuple.Create((decimal)0, "STD", (decimal)34, false)
                                             }
                             )
                {
                    // Item1 is compared with PipeNominal.NominalSize and with
                    // PipeWallThickness.PipeNominalSize, so it must be a size that already exists
                    // in the nominal table.
                    var nps = item.Item1;
                    // The schedule name is matched ignoring case, so "std" in a tuple would find
                    // the "STD" schedule row.
                    var scheduleName = item.Item2;
                    // Already an exact decimal, so no rounding happens when it is assigned to
                    // Wall.
                    var thickness = item.Item3;
                    // When true, a new row is created for this size and schedule. When false, an
                    // existing row is updated instead.
                    var isMasterItem = item.Item4;

                    // This lookup runs for every entry, including those on the update path. A size
                    // such as 8 or 34 must therefore exist exactly once in the nominal table, or
                    // the loop throws before any wall value is changed for that entry.
                    var firstFilterOnToolBoxSettings = db.PipeNominals.Single(s => s.NominalSize == nps);
                    // Like the nominal lookup, this runs for every entry. Names used in the list
                    // such as "40", "XXS", "10S" or "160" must already be present exactly once.
                    // The five names added above are found only because they were saved first.
                    var correspondingSchedule =
                        db.PipeSchedules.Single(p => p.Name.Equals(scheduleName, StringComparison.OrdinalIgnoreCase));

                    PipeWallThickness addWallThick;
                    // The creation path links the new row to its nominal and schedule both through
                    // navigation properties and through the size and name key columns. The update
                    // path below relies on those key columns.
                    if (isMasterItem)
                    {
                        // The new row is built from the rows just looked up rather than from the
                        // tuple values. Its stored size and schedule name therefore take the exact
                        // spelling and value held in the database, so "std" in a tuple would be
                        // stored as "STD".
                        addWallThick = new PipeWallThickness();
                        addWallThick.PipeSchedule = correspondingSchedule;
                        addWallThick.PipeNominal = firstFilterOnToolBoxSettings;
                        // Setting the scalar key columns alongside the navigation properties lets
                        // later queries in this method filter on PipeNominalSize and
                        // PipeScheduleName, as the update lookup does.
                        addWallThick.PipeNominalSize = firstFilterOnToolBoxSettings.NominalSize;
                        addWallThick.PipeScheduleName = correspondingSchedule.Name;
                        addWallThick.Wall = thickness;

                        // Adding to the nominal's collection and to the set both attach the same
                        // instance. The context tracks it once, and it is inserted by the final
                        // SaveChanges.
                        firstFilterOnToolBoxSettings.WallThicknesses.Add(addWallThick);
                        db.PipeWallThicknesses.Add(addWallThick);
                        // Skips the update lookup. A newly added row is not in the database yet,
                        // so the Single query below would not find it and would throw.
                        continue;
                    }
                    // Requires exactly one stored wall-thickness row for this size and schedule.
                    // For example, (8, "10S", 8) needs a single row with size 8 and schedule
                    // "10S". If none exists, or more than one does, Single throws and nothing
                    // after the first save is committed.
                    var coreItem = db
                        .PipeWallThicknesses
                        .Single(wt =>
                            wt.PipeNominalSize == nps
                            && wt.PipeScheduleName.Equals(scheduleName, StringComparison.OrdinalIgnoreCase));
                    // Changing the tracked entity is enough for the context to detect the change.
                    // A later entry with the same pair returns the same tracked instance, and its
                    // value replaces this one.
                    coreItem.Wall = thickness;
                }

                // SaveChanges writes the deletion, the valve-sizing changes and all wall changes
                // in a single call. It returns the number of state entries written to the
                // database.
                var commitCode = db.SaveChanges();
            }
        }
    }
}
