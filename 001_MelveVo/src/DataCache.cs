using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using MelveVo.Localization;
using QuaraRen;
using QuaraRen.Data.Domain;
using QuaraRen.EnumExt;
using QuaraRen.BELLATRO;
using QuaraRen.Strings;
using QuaraRen.Units;
using QuaraRen.Units.Attributes;

namespace MelveVo
{
    /// <summary>
    /// Static class to cache frequently used static data from the database, and cloning methods to get fresh entities back
    /// </summary>
    public static class DataCache
    {
        /// <summary>
        /// This lock guards the entity arrays and the filled flag. The translated lists below are
        /// built without it.
        /// </summary>
        private static object _syncObj = new object();
        //data caching
        private static bool _cacheFilled = false;
        private static PipeSchedule[] _pipeSchedules = null;
        private static PipeNominal[] _pipeNominalSizes = null;
        private static Fluid[] _fluids = null;
        private static PressureClass[] _pressureClasses = null;
        private static ValveModel[] _valveModels = null;
        private static ValveTrimStyle[] _valveTrimStyles = null;
        private static List<TranslatedString<ServiceTypes>> _serviceTypes = null;
        private static List<TranslatedString<Tuple<FlowUnits, GasFlowMeasures>>> _flowAndMeasureUnitsSteam = null;
        private static List<TranslatedString<Tuple<FlowUnits, GasFlowMeasures>>> _flowAndMeasureUnitsLiquid = null;
        private static List<TranslatedString<Tuple<FlowUnits, GasFlowMeasures>>> _flowAndMeasureUnitsGas = null;
        private static List<TranslatedString<TimeUnits>> _timeUnits = null;
        private static List<TranslatedString<PressureUnits>> _pressureUnits = null;
        private static List<TranslatedString<Tuple<PressureUnits, bool>>> _pressureAndGaugeUnits = null;
        private static List<TranslatedString<TemperatureUnits>> _temperatureUnits = null;
        private static List<TranslatedString<ViscosityUnits>> _viscosityUnits = null;

        /// <summary>
        /// Attaches cloned cached data to the given VelbevoEntities context, so it doesn't cause cross-context exceptions and allows for 
        /// existing Number IDs to be saved properly.
        /// </summary>
        /// <param name="context">The context to attach the cloned cached data to.</param>
        public static void CloneAndAttachCachedData(VelbevoEntities context)
        {
            lock (_syncObj)
            {
                // LoadCacheData takes the same lock again. That is allowed because a Monitor can
                // be re-entered by the thread that holds it.
                if (!_cacheFilled) 
                    LoadCacheData();

                try
                {
                    // Change detection is turned off while many entities are attached and turned
                    // back on in the finally block. It always ends as true, even if the caller had
                    // it off before.
                    context.Configuration.AutoDetectChangesEnabled = false;

                    // Pipe nominal sizes hold references to pipe schedules, so both arrays must be
                    // cloned in one pass. If they were cloned apart, a nominal's schedule would be
                    // a second copy with the same key, and attaching it beside the copy from the
                    // schedule array would clash in the context.
                    var cloneBatch1 = new object[] {_pipeSchedules, _pipeNominalSizes};
                    //clone the cached items together, so shared references stay shared
                    var cloneBatch1Result = cloneBatch1.DeepClone();

                    AttachArray((PipeSchedule[])cloneBatch1Result[0], context.PipeSchedules);
                    AttachArray((PipeNominal[])cloneBatch1Result[1], context.PipeNominals);

                    //clone the rest of cached items
                    CloneAndAttachArray(_fluids, context.Fluids);

                    // These three arrays are cloned in one pass for the same reason as the pipe
                    // batch: related objects across them keep pointing at a single copy, so each
                    // key is attached only once.
                    var cloneBatch2Result = new object[] { _pressureClasses, _valveModels, _valveTrimStyles }.DeepClone();

                    AttachArray((PressureClass[])cloneBatch2Result[0], context.PressureClasses);
                    AttachArray((ValveModel[])cloneBatch2Result[1], context.ValveModels);
                    AttachArray((ValveTrimStyle[])cloneBatch2Result[2], context.ValveTrimStyles);
                }
                finally
                {
                    context.Configuration.AutoDetectChangesEnabled = true;
                }
            }
        }

        /// <summary>
        /// Fluids are cloned on their own. They are cloned in no batch with other arrays, so
        /// nothing they reference is shared with another cloned array.
        /// </summary>
        private static void CloneAndAttachArray<T>(T[] toClone, System.Data.Entity.DbSet<T> table) where T : class
        {
            AttachArray(toClone.DeepClone(), table);
        }

        private static void AttachArray<T>(T[] toAttach, System.Data.Entity.DbSet<T> table) where T : class
        {
            foreach (var item in toAttach)
            {
                // Attach tracks the item as unchanged under its existing key. A context can track
                // only one instance per key, so this method should run once per context.
                table.Attach(item);
            }
        }

        /// <summary>
        /// Does the work of initially filling the cached data arrays
        /// </summary>
        public static void LoadCacheData()
        {
            lock (_syncObj)
            {
                if (!_cacheFilled)
                {
                    // The using block disposes the loading context. Only the cloned copies are
                    // ever attached elsewhere.
                    using (var context = Database.NewDefaultContext())
                    {
                        _pipeSchedules = context.PipeSchedules.ToArray();
                        _pipeNominalSizes = context.PipeNominalsInclusive().ToArray();
                        // The open context is passed in, so fluids come from the same connection
                        // and that context is not disposed early.
                        RefreshFluidData(context);
                        _pressureClasses = context.PressureClasses.ToArray();
                        _valveModels = context.ValveModelsInclusive().ToArray();
                        _valveTrimStyles = context.ValveTrimStylesInclusive().ToArray();

                        //close the database connection
                        context.Database.Connection.Close();
                    }
                    
                    // The flag is set only after every array has loaded. If a query throws, it
                    // stays false and the next caller loads again.
                    _cacheFilled = true;
                }
            }
        }

        /// <summary>
        /// Re-reads the fluids database table, and caches the data for easy and quick access locally.
        /// </summary>
        /// <param name="existingContext">A database context which is being used to source data loading.</param>
        public static void RefreshFluidData(VelbevoEntities existingContext = null)
        {
            lock (_syncObj)
            {
                VelbevoEntities context = existingContext;
                if (context == null)
                    context = Database.NewDefaultContext();
                
                try
                {
                    // This array may be replaced at any time by a later refresh. Sessions cloned
                    // afterwards get the new fluids, while earlier sessions keep their own copies.
                    _fluids = context.FluidsInclusive().ToArray();
                }
                finally
                {
                    // The context is disposed only when this method created it. A caller's context
                    // stays open for the caller to use.
                    if (existingContext == null && context != null)
                        context.Dispose();
                }
            }
        }

        /// <summary>
        /// Get a searchable and Localized list of all serviceTypes.
        /// </summary>
        public static List<TranslatedString<ServiceTypes>> ServiceTypes
        {
            get
            {
                // The list is built on first use and the same instance is returned after that, so
                // every caller shares it.
                if (_serviceTypes == null)
                {
                    _serviceTypes = TranslatedString<ServiceTypes>.DictionaryToTranslatedStrings(new Dictionary<ServiceTypes, Expression<Func<string>>>()
                {
                    {QuaraRen.BELLATRO.ServiceTypes.Steam, () => ValveSizingView.SERVICE_STEAM},
                    {QuaraRen.BELLATRO.ServiceTypes.Liquid, () => ValveSizingView.SERVICE_LIQUID},
                    {QuaraRen.BELLATRO.ServiceTypes.Gas, () => ValveSizingView.SERVICE_GAS},
                    {QuaraRen.BELLATRO.ServiceTypes.TwoPhase, () => ValveSizingView.SERVICE_TWOPHASE}
                });
                }
                return _serviceTypes;
            }
        }

        /// <summary>
        /// Get a searchable and Localized list of all FlowUnits valid for steam sizing.
        /// </summary>
        public static List<TranslatedString<Tuple<FlowUnits, GasFlowMeasures>>> FlowAndMeasureUnitsSteam
        {
            get
            {
                // The list is built on first use and the same instance is returned after that, so
                // every caller shares it.
                if (_flowAndMeasureUnitsSteam == null)
                {
                    _flowAndMeasureUnitsSteam = new List<TranslatedString<Tuple<FlowUnits, GasFlowMeasures>>>();
                    // Steam offers only the two mass units, each paired with the zero (unspecified) measure.
                    foreach (var flowUnit in new[]{FlowUnits.Pound, FlowUnits.Kilogram })
                    {
                        // The second resource name is empty, so only the unit symbol is looked up.
                        var str = new TranslatedString<Tuple<FlowUnits, GasFlowMeasures>>(new Tuple<FlowUnits, GasFlowMeasures>(flowUnit, GasFlowMeasures.Unspecified), Units.ResourceManager,
                                                             flowUnit.GetAttributeOfType<UnitAttribute>().SymbolID, "");
                        _flowAndMeasureUnitsSteam.Add(str);
                    }
                }
                
                return _flowAndMeasureUnitsSteam;
            }
        }

        /// <summary>
        /// Get a searchable and Localized list of all FlowUnits valid for liquid sizing.
        /// </summary>
        public static List<TranslatedString<Tuple<FlowUnits, GasFlowMeasures>>> FlowAndMeasureUnitsLiquid
        {
            get
            {
                if (_flowAndMeasureUnitsLiquid == null)
                {
                    _flowAndMeasureUnitsLiquid = new List<TranslatedString<Tuple<FlowUnits, GasFlowMeasures>>>();
                    foreach (
                        var flowUnit in
                            from FlowUnits fu in Enum.GetValues(typeof(FlowUnits))
                                            orderby -1 * (int) fu/100, 
                                            (int) fu%100 
                                            select fu)
                    {
                        var str = new TranslatedString<Tuple<FlowUnits, GasFlowMeasures>>(new Tuple<FlowUnits, GasFlowMeasures>(flowUnit, GasFlowMeasures.Unspecified), Units.ResourceManager,
                            flowUnit.GetAttributeOfType<UnitAttribute>().SymbolID, "");
                        _flowAndMeasureUnitsLiquid.Add(str);
                    }
                }

                return _flowAndMeasureUnitsLiquid;
            }
        }

        /// <summary>
        /// Get a searchable and Localized list of all FlowUnits and GasFlowMeasures valid for gas sizing.
        /// </summary>
        public static List<TranslatedString<Tuple<FlowUnits, GasFlowMeasures>>> FlowAndMeasureUnitsGas
        {
            get
            {
                if (_flowAndMeasureUnitsGas == null)
                {
                    _flowAndMeasureUnitsGas = new List<TranslatedString<Tuple<FlowUnits, GasFlowMeasures>>>();
                    // The order of these pairs is the order shown to the user. One flow unit can
                    // appear with several measures, and each pair becomes its own entry. The time
                    // base is the separate period, so each pair appears once; the imperial and the
                    // metric standard are both Standard (15 °C), Normal is 0 °C.
                    foreach (var flowUnitTuple in new[] {
                        new Tuple<FlowUnits, GasFlowMeasures>(FlowUnits.CubicFoot, GasFlowMeasures.Standard),
                        new Tuple<FlowUnits, GasFlowMeasures>(FlowUnits.CubicMeter, GasFlowMeasures.Standard),
                        new Tuple<FlowUnits, GasFlowMeasures>(FlowUnits.CubicMeter, GasFlowMeasures.Normal),
                        new Tuple<FlowUnits, GasFlowMeasures>(FlowUnits.Pound, GasFlowMeasures.Standard),
                        new Tuple<FlowUnits, GasFlowMeasures>(FlowUnits.Kilogram, GasFlowMeasures.Standard)})
                    {
                        // Both halves of the pair supply a symbol, so entries differ by measure as
                        // well as by unit.
                        var str = new TranslatedString<Tuple<FlowUnits, GasFlowMeasures>>(flowUnitTuple,
                                                                                          Units.ResourceManager,
                                                                                          MembersOf.GetPropertyName(() => Units.UNIT_WITH_QUALIFIER),
                                                                                          flowUnitTuple.Item1.GetAttributeOfType<UnitAttribute>().SymbolID,
                                                                                          flowUnitTuple.Item2.GetAttributeOfType<UnitAttribute>().SymbolID);
                        _flowAndMeasureUnitsGas.Add(str);
                    }
                }

                return _flowAndMeasureUnitsGas;
            }
        }

        /// <summary>
        /// Get a searchable and Localized list of all Time Units.
        /// </summary>
        public static List<TranslatedString<TimeUnits>> TimeUnits
        {
            get
            {
                if (_timeUnits == null)
                {
                    // The list is built on first use and the same instance is returned after that,
                    // so every caller shares it.
                    _timeUnits = TranslatedString<TimeUnits>.UnitsEnumToTranslatedStrings();
                }
                return _timeUnits;
            }
        }

        /// <summary>
        /// Get a searchable and Localized list of all Pressure Units.
        /// </summary>
        public static List<TranslatedString<PressureUnits>> PressureUnits
        {
            get
            {
                if (_pressureUnits == null)
                {
                    _pressureUnits = TranslatedString<PressureUnits>.UnitsEnumToTranslatedStrings();
                }
                return _pressureUnits;
            }
        }

        /// <summary>
        /// Get a searchable and Localized list of all Pressure Units with independant Gauge flag.
        /// </summary>
        public static List<TranslatedString<Tuple<PressureUnits, bool>>> PressureAndGaugeUnits
        {
            get
            {
                if (_pressureAndGaugeUnits == null)
                {
                    _pressureAndGaugeUnits = new List<TranslatedString<Tuple<PressureUnits, bool>>>();
                    foreach (var pressureUnit in Enum.GetValues(typeof(PressureUnits)))
                    {
                        // Every pressure unit gives two entries, gauge first and then absolute.
                        // For example, 5 units give 10 entries.
                        foreach (var gauge in new[] {true, false})
                        {
                            // The gauge or absolute text is found by its resource property name,
                            // and follows the unit symbol.
                            var resName = (gauge ? MembersOf.GetPropertyName(() => Units.PRESSURE_GAUGE) 
                                : MembersOf.GetPropertyName(() => Units.PRESSURE_ABSOLUTE));
                            var str = new TranslatedString<Tuple<PressureUnits, bool>>(new Tuple<PressureUnits, bool>((PressureUnits)pressureUnit, gauge),
                                                                                       Units.ResourceManager,
                                                                                       MembersOf.GetPropertyName(() => Units.UNIT_WITH_QUALIFIER),
                                                                                       ((PressureUnits)pressureUnit).GetAttributeOfType<UnitAttribute>().SymbolID,
                                                                                       resName);
                            
                            _pressureAndGaugeUnits.Add(str);
                        }
                    }
                }
                return _pressureAndGaugeUnits;
            }
        }

        /// <summary>
        /// Get a searchable and Localized list of all Temperature Units.
        /// </summary>
        public static List<TranslatedString<TemperatureUnits>> TemperatureUnits
        {
            get
            {
                if (_temperatureUnits == null)
                {
                    _temperatureUnits = TranslatedString<TemperatureUnits>.UnitsEnumToTranslatedStrings();
                }
                return _temperatureUnits;
            }
        }

        /// <summary>
        /// Get a searchable and Localized list of all Viscosity Units.
        /// </summary>
        public static List<TranslatedString<ViscosityUnits>> ViscosityUnits
        {
            get
            {
                if (_viscosityUnits == null)
                {
                    _viscosityUnits = TranslatedString<ViscosityUnits>.UnitsEnumToTranslatedStrings();
                }
                return _viscosityUnits;
            }
        }
    }
}
