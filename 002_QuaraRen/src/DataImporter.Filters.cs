/*
 * Helpers for the DataImporter queries that match, look up, pair and remove entities while legacy
 * valve data is brought into a VelbevoEntities store. Most are predicate methods, or classes whose
 * public fields are filled in first and whose Matches method is then passed as a filter. A field
 * left unset makes Matches compare against null or zero, or throw. Lookups built on Single throw
 * when no entity or more than one entity fits, which stops the import rather than picking one.
 * Names are compared ignoring case in some places and exactly in others.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaraRen.Data.Domain;

namespace QuaraRen
{
    /// <summary>
    /// Imports legacy valve data
    /// </summary>
    public partial class DataImporter
    {
        /// <summary>
        /// Pairs a legacy key with the new entity and its ID; Name is taken from the legacy side,
        /// not from the entity.
        /// </summary>
        private class ImportMapping<T>
        {
            public int LegacyID { get;  set; }
            public int NewID { get;  set; }
            public string Name { get;  set; }
            public T Entity { get;  set; }
        }

        /// <summary>
        /// Only an empty name counts as blank: a null name gives false, and a name of spaces is not
        /// blank.
        /// </summary>
        private static bool IsBlankFluid(Fluid fluid)
        {
            return fluid.Name == "";
        }
        /// <summary>
        /// Matches a fluid whose name equals key exactly, case included; key must be set before
        /// Matches is used.
        /// </summary>
        private sealed class FirstFluidFilter
        {
            public string key;

            public bool Matches(Fluid fluid)
            {
                return fluid.Name == this.key;
            }
        }
        private static bool IsFluidEntry(Fluid fluid)
        {
            // StartsWith throws on a null Name, so every fluid passed in needs a name; the prefix
            // test ignores case, so differently cased prefixes also count.
            return fluid.Name.StartsWith(rootContainer, StringComparison.OrdinalIgnoreCase);
        }
        private sealed class SecondFluidFilter
        {
            public string key;

            public bool Matches(Fluid fluid)
            {
                return fluid.Name == this.key;
            }
        }
        private sealed class ThirdFluidFilter
        {
            public string key;

            public bool Matches(Fluid fluid)
            {
                return fluid.Name == this.key;
            }
        }
        private sealed class FourthFluidFilter
        {
            public string key;

            public bool Matches(Fluid fluid)
            {
                return fluid.Name == this.key;
            }
        }
        private sealed class FifthFluidFilter
        {
            public string key;

            public bool Matches(Fluid fluid)
            {
                return fluid.Name == this.key;
            }
        }
        /// <summary>
        /// Item1 to Item3 line up with the nominalSize, trimStyleName and trimSize arguments of
        /// FindCvInfo, so an entry's first three items can be used directly as its lookup key.
        /// </summary>
        private static Tuple<decimal, string, decimal, bool> CreateSizeEntry(decimal nominalSize, string trimStyleName, decimal trimSize, bool flag)
        {
            return new Tuple<decimal, string, decimal, bool>(nominalSize, trimStyleName, trimSize, flag);
        }

        private static CvInfo FindCvInfo(ValveModel model, decimal nominalSize, string trimStyleName, decimal trimSize)
        {
            // Single throws if the model has no CvInfo with this size, trim style and trim size,
            // or has more than one. The trim style name is matched ignoring case, while both sizes
            // must be numerically equal.
            return model.CvInfo.Single(cvInfo => cvInfo.NominalSize == nominalSize && cvInfo.ValveTrimStyle.Name.Equals(trimStyleName, StringComparison.OrdinalIgnoreCase) && cvInfo.TrimSize == trimSize);
        }

        private static bool IsHalfInch(ValveNominalSize size)
        {
            // Decimal equality compares value, not scale, so a stored 0.50M also counts as a half
            // inch.
            return size.NominalSize == 0.5M;
        }


        private static bool IsThreeQuarterInch(ValveNominalSize size)
        {
            return size.NominalSize == 0.75M;
        }


        private static bool IsOneInch(ValveNominalSize size)
        {
            return size.NominalSize == 1M;
        }


        private static bool IsOneAndHalfInch(ValveNominalSize size)
        {
            return size.NominalSize == 1.5M;
        }


        private static bool IsTwoInch(ValveNominalSize size)
        {
            return size.NominalSize == 2M;
        }
        /// <summary>
        /// The model is compared by reference, so it must be the same object the candidate sizes
        /// point to; a size of another model is rejected before its number is looked at.
        /// </summary>
        private sealed class ModelSizeFilter
        {
            public ValveModel model;

            public decimal nominalSize;

            public bool Matches(ValveNominalSize size)
            {
                if (size.ValveModel == this.model)
                {
                    return size.NominalSize == nominalSize;
                }

                return false;
            }
        }
        private static string GetLegacyModelName(KeyValuePair<int, string> legacyModel)
        {
            return legacyModel.Value;
        }


        private static string GetModelName(ValveModel model)
        {
            return model.Name;
        }


        private static ImportMapping<ValveModel> CreateModelMapping(KeyValuePair<int, string> legacyModel, ValveModel model)
        {
            // Name comes from the legacy value, so a mapping keeps the legacy spelling even when
            // the matched model's name differs in case.
            return new ImportMapping<ValveModel>{ LegacyID = legacyModel.Key, NewID = model.ValveModelID, Name = legacyModel.Value, Entity = model
            };
        }
        private static string GetLegacyTrimStyleName(KeyValuePair<int, string> legacyTrimStyle)
        {
            return legacyTrimStyle.Value;
        }


        private static string GetTrimStyleName(ValveTrimStyle trimStyle)
        {
            return trimStyle.Name;
        }


        private static ImportMapping<ValveTrimStyle> CreateTrimStyleMapping(KeyValuePair<int, string> legacyTrimStyle, ValveTrimStyle trimStyle)
        {
            return new ImportMapping<ValveTrimStyle>{ LegacyID = legacyTrimStyle.Key, NewID = trimStyle.ValveTrimStyleID, Name = legacyTrimStyle.Value, Entity = trimStyle
            };
        }
        private static string GetScheduleName(PipeSchedule schedule)
        {
            return schedule.Name;
        }


        private static string GetScheduleKey(PipeSchedule schedule)
        {
            // The key is the name as stored, case included, whereas PipeMatch compares schedule
            // names ignoring case.
            return schedule.Name;
        }
        /// <summary>
        /// Both fields must be set before the matching overload is called, since each reads a
        /// property of its field.
        /// </summary>
        private sealed class PipeMatch
        {
            public PipeNominal nominal;

            public PipeSchedule schedule;

            public bool Matches(PipeNominal pipeNominal)
            {
                // Pipe nominals are matched only by NominalSize value, not by reference, so any
                // nominal with an equal size matches.
                return pipeNominal.NominalSize == nominal.NominalSize;
            }

            public bool Matches(PipeSchedule pipeSchedule)
            {
                return pipeSchedule.Name.Equals(schedule.Name, StringComparison.OrdinalIgnoreCase);
            }
        }
        private sealed class CvInfoFilter
        {
            public ValveModel model;

            public decimal nominalSize;

            public ValveTrimStyle trimStyle;

            public decimal trimSize;

            /// <summary>
            /// The model, trim style and CvInfo are compared by reference, so they must come from
            /// the same VelbevoEntities instance as the candidates.
            /// </summary>
            public bool Matches(CvInfo cvInfo)
            {
                if (cvInfo.ValveModel == this.model)
                {
                    if (cvInfo.NominalSize == nominalSize)
                    {
                        if (cvInfo.ValveTrimStyle == trimStyle)
                        {
                            return cvInfo.TrimSize == trimSize;
                        }
                    }
                }

                return false;
            }

            /// <summary>
            /// Same test as ModelSizeFilter, reusing this filter's model and nominal size, so one
            /// instance can select both the CvInfo and its nominal size row.
            /// </summary>
            public bool Matches(ValveNominalSize size)
            {
                if (size.ValveModel == this.model)
                {
                    return size.NominalSize == nominalSize;
                }

                return false;
            }
        }
        private sealed class NominalSizeFilter
        {
            public ValveModel model;

            public decimal nominalSize;

            public bool Matches(ValveNominalSize size)
            {
                if (size.ValveModel == this.model)
                {
                    return size.NominalSize == nominalSize;
                }

                return false;
            }
        }
        private sealed class SizingPredicateHolder
        {
            /// <summary>
            /// Kept as an expression tree rather than a compiled delegate, so the condition can be
            /// handed to a query provider.
            /// </summary>
            public System.Linq.Expressions.Expression<Func<ValveSizing, bool>> predicate;
        }
        private sealed class WallThicknessHolder
        {
            public PipeWallThickness wallThickness;
        }
        /// <summary>
        /// Several scopes can point to one holder, so a wall thickness set through the holder is
        /// seen by all of them.
        /// </summary>
        private sealed class WallThicknessScope
        {
            public WallThicknessHolder holder;

            public decimal size;

            public string name;
        }
        private sealed class ImportContext
        {
            public VelbevoEntities entities;

            public DataImporter importer;

            public ValveModel FindModel(string name)
            {
                // Single throws when no model or several models share the name ignoring case, so
                // model names must be unique apart from case.
                return this.entities.ValveModels.Single(model => model.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
            }

            public ValveTrimStyle FindTrimStyle(string name)
            {
                return this.entities.ValveTrimStyles.Single(trimStyle => trimStyle.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
            }

            public void RemoveCvInfo(CvInfo cvInfo)
            {
                // Sizing fields that are null are read as 0, so a sizing with a null field is
                // removed only when the CvInfo's matching value is 0. For example, a sizing with
                // no model ID is kept when cvInfo.ValveModelID is 5. The sizings are deleted
                // before the CvInfo itself is removed.
                importer.DeleteValveSizings(this.entities, sizing => (sizing.ValveModelID ?? 0) == cvInfo.ValveModelID && (sizing.ValveSize ?? 0M) == cvInfo.NominalSize && (sizing.ValveTrimStyleID ?? 0) == cvInfo.ValveTrimStyleID && (sizing.TrimSize ?? 0M) == cvInfo.TrimSize);

                //Removes an entity from the database tracking set
                this.entities.CvInfo.Remove(cvInfo);
            }
        }
        private sealed class BodyContext
        {
            public ImportContext context;

            public ValveModel model;

            public ValveTrimStyle trimStyle;

            public PressureClass pressureClass;

            public ValveNominalSize nominalSize;

            /// <summary>
            /// The pressure class is compared by reference, so only bodies holding this very
            /// PressureClass instance match.
            /// </summary>
            public bool Matches(ValveBodyDia body)
            {
                return body.PressureClass == pressureClass;
            }
        }
        private sealed class CvInfoLookup
        {
            public decimal nominalSize;

            public string trimStyleName;

            public decimal trimSize;

            /// <summary>
            /// Unlike CvInfoFilter, no model is checked here, so the candidates must already be
            /// limited to one model. Each candidate also needs a trim style, since its Name is
            /// read.
            /// </summary>
            public bool Matches(CvInfo cvInfo)
            {
                if (cvInfo.NominalSize == this.nominalSize)
                {
                    if (cvInfo.ValveTrimStyle.Name.Equals(trimStyleName, StringComparison.OrdinalIgnoreCase))
                    {
                        return cvInfo.TrimSize == trimSize;
                    }
                }

                return false;
            }
        }
        private sealed class PressureClassLookup
        {
            public BodyContext bodyContext;

            public ImportContext importContext;

            public string name;

            public bool Matches(PressureClass pressureClass)
            {
                // Only the name is tested, ignoring case; the two context fields are carried along
                // for the code that uses the match.
                return pressureClass.Name.Equals(name, StringComparison.OrdinalIgnoreCase);
            }
        }
        private sealed class MaterialLimitImporter
        {
            public MaterialGroup materialGroup;

            public void AddLimits(VelbevoEntities entities, string pressureClassName, Dictionary<int, int> limits)
            {
                // The pressure class name must match exactly, case included, and exactly one class
                // may have it or Single throws.
                PressureClass pressureClass = entities.PressureClasses.Single<PressureClass>(item => item.Name == pressureClassName);
                // Each entry becomes one PressureRating, with the key and value passed as the
                // rating's third and fourth arguments. For example, three entries add three
                // ratings, and an empty dictionary adds none but still needs the pressure class to
                // exist.
                foreach (KeyValuePair<int, int> limit in limits)
                {
                    pressureClass.PressureRatings.Add(new PressureRating(this.materialGroup, pressureClass, limit.Key, limit.Value));
                }
            }
        }
        /// <summary>
        /// Each overload removes its entity from the matching set of the one store held in
        /// entities.
        /// </summary>
        private sealed class EntityRemover
        {
            public VelbevoEntities entities;


            public void Remove(Project project)
            {
                this.entities.Projects.Remove(project);
            }

            public void Remove(Fluid fluid)
            {
                this.entities.Fluids.Remove(fluid);
            }

            public void Remove(Person person)
            {
                this.entities.People.Remove(person);
            }

            public void Remove(Company company)
            {
                this.entities.Companies.Remove(company);
            }
        }
        private sealed class PersonScope
        {
            public EntityRemover remover;

            public Person person;
        }
        /// <summary>
        /// Both dictionaries are keyed by int and shared through TemplateOptions.
        /// </summary>
        private sealed class ImportLookups
        {
            public Dictionary<int, Person> persons;

            public Dictionary<int, ValveSizing> sizings;
        }
        private sealed partial class TemplateOptions
        {
            public ImportLookups lookups;

            public VelbevoEntities entities;
        }
    }
}
