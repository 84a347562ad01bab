using System;
using System.Linq;
using System.Data.OleDb;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using QuaraRen.Data.Domain;

namespace QuaraRen
{
    public partial class DataImporter
    {
        /// <summary>
        /// Imports the Valve Info.
        /// </summary>
        public void ImportValveInfo()
        {
            // path of the database to be read
            string filePath = @"..\..\..\..\..\MelveVo2.4_Database.mdb";
            //opening a connection for connecting to the Database
            using (OleDbConnection cnn = this.OpenSuperDb(filePath))
            using (OleDbCommand cmd = new OleDbCommand("", cnn))
            using (var entities = new VelbevoEntities())
            {
                // Improves execution speed. No need to call DetectChanges while importing.
                entities.Configuration.AutoDetectChangesEnabled = false;
                cmd.CommandText = "SELECT * FROM TubeInfo";
                using (OleDbDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Create PipeInfo handle...
                        PipeMatcher pipeNominalHandle = new PipeMatcher();

                        pipeNominalHandle.PipeNominal = new PipeNominal() { NominalSize = (decimal)reader.GetDouble(4), OD = (decimal)reader.GetDouble(3) };

                        // Rows whose pipe size is below 0.25 are skipped entirely, so none of
                        // their nominal, schedule or wall-thickness data is imported.
                        if (pipeNominalHandle.PipeNominal.NominalSize >= (decimal)0.25)
                        {
                            // Determines whether the PipeInfo entity already exists in the data context...
                            var existingLocalPipeInfo = entities.PipeNominals.Local.Where(pipeNominalHandle.Matches).FirstOrDefault();
                            if (existingLocalPipeInfo == null)
                            {
                                entities.PipeNominals.Add(pipeNominalHandle.PipeNominal);
                            }
                            // We found the PipeInfo existing in the data context...
                            else
                            {
                                // The handle is repointed to the tracked instance so that the wall
                                // thickness below references the shared entity and not an
                                // untracked copy.
                                pipeNominalHandle.PipeNominal = existingLocalPipeInfo;
                            }

                            pipeNominalHandle.PipeSchedule = new PipeSchedule() { Name = reader.GetString(9) };

                            // Schedules are deduplicated in the same way, by schedule text.
                            var existingPipeScheduleLocal = entities.PipeSchedules.Local.Where(pipeNominalHandle.Matches).FirstOrDefault();
                            if (existingPipeScheduleLocal == null)
                            {
                                entities.PipeSchedules.Add(pipeNominalHandle.PipeSchedule);
                            }
                            else
                            {
                                pipeNominalHandle.PipeSchedule = existingPipeScheduleLocal;
                            }


                            var pipeWT = new PipeWallThickness() { PipeNominal = pipeNominalHandle.PipeNominal, PipeSchedule = pipeNominalHandle.PipeSchedule };
                            // A missing thickness, or one of 24.9 or less, becomes null. For
                            // example, 24.9 gives null and 25.0 gives 25.0.
                            pipeWT.Wall = reader.IsDBNull(10) || reader.GetDouble(10).CompareTo(24.9) <= 0 ? (decimal?)null : (decimal)reader.GetDouble(10);

                            // Only rows with a usable thickness create a PipeWallThickness, though
                            // the nominal and schedule stay added either way.
                            if (pipeWT.Wall != null)
                            {
                                entities.PipeWallThicknesses.Add(pipeWT);
                            }
                        }
                    }
                }

                // Pressure Class...
                var classes = new Dictionary<int, PressureClass>();

                // Pressure classes must exist before valve models and body diameters, because both
                // look them up by key in the classes dictionary.
                foreach (var item in pressureClassDescriptions)
                {
                    var pressureClass = new PressureClass() { Name = item.Value };
                    entities.PressureClasses.Add(pressureClass);
                    // The description keys are the single bit values used by the masks below. A
                    // duplicate key throws.
                    classes.Add(item.Key, pressureClass);
                }

                // Valve Trim Style...
                var trimStyles = new Dictionary<int, ValveTrimStyle>();
                cmd.CommandText = "SELECT * FROM TrimTypes";
                using (OleDbDataReader reader = cmd.ExecuteReader())
                {
                    var xRegex = new Regex(@"(competitor_)", RegexOptions.Compiled | RegexOptions.CultureInvariant | RegexOptions.IgnoreCase);
                    var yRegex = new Regex(@"(X_)", RegexOptions.Compiled | RegexOptions.CultureInvariant | RegexOptions.IgnoreCase);

                    while (reader.Read())
                    {
                        var valveTrimStyle = new ValveTrimStyle()
                        {
                            Name = reader.GetString(1),
                            Description = reader.GetString(2),
                            St88 = (decimal)reader.GetDouble(3),
                            St85 = (decimal)reader.GetDouble(4),
                            St79 = (decimal)reader.GetDouble(5),
                            St82 = (decimal)reader.GetDouble(6),
                            St75 = (decimal)reader.GetDouble(7),
                            St72 = (decimal)reader.GetDouble(8),
                            NumOfStages = (int)reader.GetDouble(9),
                            Ci0 = (decimal)reader.GetDouble(10),
                            B1 = (decimal)reader.GetDouble(11),
                            IsActive = reader.GetBoolean(12),
                            BestStatusDescription = reader.GetString(13),
                            NoiseAttenuationRatioType = xRegex.IsMatch(reader.GetString(1)) ? (ValveTrimStyle.NoiseAttenuationRatioTypes?)ValveTrimStyle.NoiseAttenuationRatioTypes.Competitor : yRegex.IsMatch(reader.GetString(1)) ? (ValveTrimStyle.NoiseAttenuationRatioTypes?)ValveTrimStyle.NoiseAttenuationRatioTypes.X : null
                        };

                        // The source key from column 0 indexes later tables. A duplicate id throws
                        // ArgumentException.
                        trimStyles.Add(Convert.ToInt32(reader.GetValue(0)), valveTrimStyle);
                        entities.ValveTrimStyles.Add(valveTrimStyle);
                    }
                }

                // Valve Model...
                var valveModels = new Dictionary<int, ValveModel>();
                cmd.CommandText = "SELECT * FROM CatalogTable";
                using (OleDbDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // The body style code must be a key in valveBodyStyles, or the lookup
                        // throws.
                        var valveModel = new ValveModel() { Name = reader.GetString(1), ValveStyle = valveStyleOptions[reader.GetInt16(2)] };
                        
                        var pressureClasses = reader.GetInt16(3);
                        // Column 3 is a bit mask of pressure classes. The loop visits 1, 2, 4, ...
                        // up to the mask value. For example, mask 5 selects classes 1 and 4. A
                        // mask of zero or less selects none.
                        for (var i = 1; i <= pressureClasses; i = i * 2)
                        {
                            if ((pressureClasses & i) != 0)
                            {
                                // Every set bit must have a matching pressure class key, or this
                                // throws KeyNotFoundException.
                                valveModel.PressureClasses.Add(classes[i]);
                            }
                        }

                        entities.ValveModels.Add(valveModel);
                        // Model ids are read as Int16 here, so they must fit in that range. Later
                        // tables look models up by these ids.
                        valveModels.Add(reader.GetInt16(0), valveModel);
                    }
                }
                
                // Valve Nominal Size...
                cmd.CommandText = "SELECT * from QtyTable";
                using (OleDbDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var valveSize = (decimal)reader.GetDouble(0);
                        // Column 1 is a bit mask of model ids. The same size is added once for
                        // each model whose id is a set bit. For example, mask 6 gives models 2 and
                        // 4.
                        var qualifiedValveModeIds = reader.GetInt16(1);

                        for (int i = 1; i <= qualifiedValveModeIds; i = i * 2)
                        {
                            // Unlike the pressure class loop, bits with no imported model are
                            // skipped silently instead of throwing.
                            if (valveModels.ContainsKey(i) && ((qualifiedValveModeIds & i) != 0))
                            {
                                var valveNominalSize = new ValveNominalSize() { NominalSize = valveSize, ValveModel = valveModels[i] };
                                valveModels[i].NominalSizes.Add(valveNominalSize);
                                entities.ValveNominalSizes.Add(valveNominalSize);
                            }
                        }
                    }
                }

                // Reduced Trim Drilled Hole Index...
                cmd.CommandText = "SELECT * FROM ReducedTable";
                using (OleDbDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var path = new DataImporter.ValveSizeMatcher()
                            {
                                ValveModel = valveModels[
                                    reader.GetInt16(0)]
                            };
                        // The size must equal the NominalSize of a ValveNominalSize imported from
                        // QtyTable, so that table has to be read first.
                        path.Size = (decimal)reader.GetDouble(1);

                        // ReducedTrimDrilledHole can have files like //
                        // 4    0.75    1    0    1
                        // ... having 1 value in unknown column. Hence, we need to handle this exception...
                        // ...so far we have observed 0 and 1 to be the two values...
                        var value = reader.GetByte(2);
                        // Values other than 0 and 1 are reported and then treated as 0.
                        if ((value < 0) || (value > 1))
                        {
                            if (logCallback != null)
                            {
                                logCallback(string.Format("Invalid value encountered {0}", value));
                            }
                            
                            //...reason to handle it silently, assume as trim drilled holes...
                            value = 0x0;
                        }

                        var cvInfo = new CvInfo()
                        {
                            ValveTrimStyle = trimStyles[Convert.ToInt32(reader.GetValue(3))],
                            ValveModel = path.ValveModel,
                            CvRating = (decimal)reader.GetDouble(4),
                            NominalSize = path.Size,
                            ValveNominalSize = entities.ValveNominalSizes.Local.Where(path.Matches).First(),
                            ValveOpening = (decimal)reader.GetDouble(5),
                            IsPercentageValveOpening = (value == 0x0 ? true : false)
                        };
                        
                        path.ValveModel.CvInfo.Add(cvInfo);
                        entities.CvInfo.Add(cvInfo);
                    }
                }

                // IsTrimAndBodyDrillHole...
                cmd.CommandText = "SELECT * FROM TrimBoyFlow";
                using (OleDbDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Determines whether the Cv info entity already exists locally...
                        // ...the following predicate where we are using path token basically allows us to 
                        // answer the question whether the particular row in the database with :
                        // 1. Valve model number same as that of the modelNumber in the IsTrimAndBodyDrillHole table and 
                        // 2. Valve nominal size as that of the valveNominalSize in the IsTrimAndBodyDrillHole table 
                        // exists in memory...
                        Func<ValveNominalSize, bool> predicate = null;

                        // The matcher also serves as the ValveNominalSize predicate below, where
                        // it matches on both model and inches.
                        var options = new CvInfoMatcher();
                        options.ValveModel = valveModels[
                            reader.GetInt32(1)];
                        // Model and trim style must already be in the dictionaries, or the lookups
                        // throw.
                        options.Size = (decimal)reader.GetDouble(2);
                        options.ValveTrimStyle = trimStyles[reader.GetInt32(3)];
                        options.Tolerance = (decimal)reader.GetDouble(4);

                        // ..predicate starts...
                        var existing = entities.CvInfo.Local.Where(options.Matches).FirstOrDefault();
                        // A CvInfo already created from ReducedTable for the same model, trim
                        // style and size is reused, and only its factor columns below are filled
                        // in. A new one is created only when none exists.
                        if (existing == null)
                        {
                            var isTrimAndBodyDrilledHole = new CvInfo()
                            {
                                ValveModel = valveModels[
                                    reader.GetInt32(1)
                                ],
                                NominalSize = (decimal)reader.GetDouble(2),
                                ValveNominalSize = entities.ValveNominalSizes.Local.Where(predicate ?? (predicate = options.Matches)).First(),
                                ValveTrimStyle = trimStyles[
                                    reader.GetInt32(3)
                                ],
                                CvRating = (decimal)reader.GetDouble(4)
                            };
                            
                            // From here on, new and reused records are treated the same.
                            existing = isTrimAndBodyDrilledHole;
                            options.ValveModel.CvInfo.Add(isTrimAndBodyDrilledHole);
                            entities.CvInfo.Add(isTrimAndBodyDrilledHole);
                        }
                        // ..predicate ends...
                        
                        var x = existing;

                        // The factor columns keep database nulls as null. A non-null value
                        // overwrites whatever an earlier row set on the same CvInfo.
                        x.MachinableMin = reader.IsDBNull(5) ? (decimal?)null : (decimal)reader.GetDouble(5);
                        x.CoatableMin = reader.IsDBNull(6) ? (decimal?)null : (decimal)reader.GetDouble(6);
                        x.CFe = reader.IsDBNull(7) ? (decimal?)null : (decimal)reader.GetDouble(7);
                        x.ICFe = reader.IsDBNull(8) ? (decimal?)null : (decimal)reader.GetDouble(8);
                        x.CFc = reader.IsDBNull(9) ? (decimal?)null : (decimal)reader.GetDouble(9);
                        x.ICFc = reader.IsDBNull(10) ? (decimal?)null : (decimal)reader.GetDouble(10);
                        x.CFl = reader.IsDBNull(11) ? (decimal?)null : (decimal)reader.GetDouble(11);
                        x.ICFl = reader.IsDBNull(12) ? (decimal?)null : (decimal)reader.GetDouble(12);
                        x.CFg = reader.IsDBNull(13) ? (decimal?)null : (decimal)reader.GetDouble(13);
                        x.ICFg = reader.IsDBNull(14) ? (decimal?)null : (decimal)reader.GetDouble(14);
                    }
                }
                
                // SPL drop table...
                cmd.CommandText = "SELECT * FROM ReducedQtyTable";
                using (OleDbDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // The trim style key in column 2 must exist in trimStyles, or this throws.
                        var x = new ValveTrimNoiseSPLDrop() { ValveTrimStyle = trimStyles[reader.GetInt32(2)], PcRatio = (decimal)reader.GetDouble(3), SPLDrop = (decimal)reader.GetDouble(4) };
                        x.ValveTrimStyle.NoiseSPLDrops.Add(x);
                        entities.ValveTrimNoiseSPLDrops.Add(x);
                    }
                }

                // Body Dias...
                cmd.CommandText = "SELECT * FROM AddOnQtyTable";
                using (OleDbDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var path = new DataImporter.BodyDiaSizeMatcher()
                            {
                                ValveModel = valveModels[reader.GetInt32(2)]
                            };

                        // This matches by inches within the row's model. Sizes missing from QtyTable are expected
                        // here, and such rows are reported and skipped.
                        path.Size = (decimal)reader.GetDouble(0);
                        // Some of the NPS sizes are missing in the Valve NominalSizes list, 
                        // that's why we need to check the null condition before proceeding further...
                        var y = entities.ValveNominalSizes.Local.Where(path.Matches).FirstOrDefault();

                        var z = (decimal)reader.GetDouble(1);

                        if (y == null)
                        {
                            if (logCallback != null)
                            {
                                logCallback(string.Format(
                                    "No Valve size for {0} for models {1} for classes {2}",
                                    z,
                                    path.Size,
                                    path.ValveModel.Name));
                            }
                            
                            // The skipped row adds no body diameters for any of its classes.
                            continue;
                        }
                        
                        var classKeys = reader.GetInt32(3);
                        
                        // Column 3 is a bit mask of pressure classes, as in CatalogTable. One
                        // ValveBodyDia is created for each set bit, all sharing the same diameter.
                        // For example, mask 3 gives two records.
                        for (var i = 1; i <= classKeys; i = i * 2)
                        {
                            if ((classKeys & i) == 0) continue;
                            // NominalSize is copied from the matched nominal size rather than from the
                            // row.
                            var bodyDia = new ValveBodyDia() { ValveModel = path.ValveModel, NominalSize = y.NominalSize, ValveNominalSize = y, PressureClass = classes[i], BodyDiameter = z };
                            path.ValveModel.BodyDiameters.Add(bodyDia);
                            entities.ValveBodyDiameters.Add(bodyDia);
                        }
                    }
                }

                // Everything is saved in a single call at the end. All lookups above rely on
                // unsaved entities found through Local.
                int numberOfEntries = entities.SaveChanges();
                cnn.Close();
            }
        }

        private sealed class ValveSizeMatcher
        {
            /// <summary>
            /// Gets or sets the valve model.
            /// </summary>
            /// <value>The valve model.</value>
            public ValveModel ValveModel { get; set; }
            /// <summary>
            /// Gets or sets the size.
            /// </summary>
            /// <value>The size.</value>
            public decimal Size { get; set; }

            /// <summary>
            /// Determines whether the Valve Nominal Size has the searched size.
            /// </summary>
            /// <param name="e">The e.</param>
            /// <returns><c>true</c> if the Valve Nominal Size has the searched size; otherwise, <c>false</c>.</returns>
            internal bool Matches(ValveNominalSize e)
            {
                // Decimal equality ignores trailing zeros, so 0.75 equals 0.750.
                return e.ValveModel.Equals(this.ValveModel) && e.NominalSize.Equals(this.Size);
            }
        }
        private sealed class BodyDiaSizeMatcher
        {
            /// <summary>
            /// Gets or sets the valve.
            /// </summary>
            /// <value>The valve.</value>
            public ValveModel ValveModel { get; set; }
            /// <summary>
            /// Gets or sets the size.
            /// </summary>
            /// <value>The size.</value>
            public decimal Size { get; set; }

            /// <summary>
            /// Determines whether the Valve Nominal Size has the searched size.
            /// </summary>
            /// <param name="e">The e.</param>
            /// <returns><c>true</c> if the Valve Nominal Size has the searched size; otherwise, <c>false</c>.</returns>
            internal bool Matches(ValveNominalSize e)
            {
                // Like ValveSizeMatcher, this compares the valve model and the inches.
                return e.ValveModel.Equals(this.ValveModel) && e.NominalSize.Equals(this.Size);
            }
        }
        private sealed class PipeMatcher
        {
            /// <summary>
            /// Gets or sets the pipe nominal.
            /// </summary>
            /// <value>The pipe nominal.</value>
            public PipeNominal PipeNominal { get; set; }
            /// <summary>
            /// Gets or sets the pipe schedule.
            /// </summary>
            /// <value>The pipe schedule.</value>
            public PipeSchedule PipeSchedule { get; set; }

            /// <summary>
            /// Determines whether the PipeNominal has the same size.
            /// </summary>
            /// <param name="e">The e.</param>
            /// <returns><c>true</c> if the PipeNominal has the same size; otherwise, <c>false</c>.</returns>
            internal bool Matches(PipeNominal e)
            {
                // Sizes are compared by decimal value, so 2.0 matches 2.
                return e.NominalSize.Equals(this.PipeNominal.NominalSize);
            }
            /// <summary>
            /// Determines whether the PipeSchedule has the same Schedule.
            /// </summary>
            /// <param name="e">The e.</param>
            /// <returns><c>true</c> if the PipeSchedule has the same Schedule; otherwise, <c>false</c>.</returns>
            internal bool Matches(PipeSchedule e)
            {
                // String.Equals is ordinal and case-sensitive, so schedules that differ only in
                // case are kept as separate entities.
                return e.Name.Equals(this.PipeSchedule.Name);
            }
        }
        
        private sealed class CvInfoMatcher
        {
            /// <summary>
            /// Gets or sets the size.
            /// </summary>
            /// <value>The size.</value>
            public decimal Size { get; set; }
            /// <summary>
            /// Gets or sets the valve model.
            /// </summary>
            /// <value>The valve model.</value>
            public ValveModel ValveModel { get; set; }
            /// <summary>
            /// Gets or sets the valve trim style.
            /// </summary>
            /// <value>The valve trim style.</value>
            public ValveTrimStyle ValveTrimStyle { get; set; }
            /// <summary>
            /// Gets or sets the tolerance.
            /// </summary>
            /// <value>The tolerance.</value>
            public decimal Tolerance { get; set; }

            /// <summary>
            /// Determines whether the CvInfo has the same Valve Model, Valve Trim Style and size.
            /// </summary>
            /// <param name="e">The e.</param>
            /// <returns><c>true</c> if the CvInfo matches; otherwise, <c>false</c>.</returns>
            public bool Matches(CvInfo e)
            {
                // This is the identity used to decide whether a TrimBoyFlow row updates an
                // existing CvInfo. Tolerance takes no part in the match.
                return e.ValveModel.Equals(this.ValveModel) && e.ValveTrimStyle.Equals(this.ValveTrimStyle) && e.NominalSize.Equals(this.Size);
            }

            /// <summary>
            /// Determines whether the ValveNominalSize has the same Valve Model and size.
            /// </summary>
            /// <param name="e">The e.</param>
            /// <returns><c>true</c> if the ValveNominalSize matches; otherwise, <c>false</c>.</returns>
            public bool Matches(ValveNominalSize e)
            {
                // This matches on model as well as size, like ValveSizeMatcher and
                // BodyDiaSizeMatcher.
                return e.ValveModel.Equals(this.ValveModel) && e.NominalSize.Equals(this.Size);
            }
        }
    }
}
