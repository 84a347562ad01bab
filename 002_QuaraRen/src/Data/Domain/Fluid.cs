/*
 * Models one fluid record: its identity, gas and vapour constants, operating conditions with their
 * units, and five lists of tabulated property data, stored through Entity Framework and bound to
 * views through change notices. Every setter goes through helpers inherited from
 * PropertyChangeErrorNotifierBase, and each decimal value is rounded to one shared precision on
 * the way in. Temperature and viscosity units are enums marked NotMapped, each paired with an int
 * property that carries the same value. Read-only properties derive a fluid type, flow type and
 * display name from the flags. A nested FluentValidation validator checks values, units and, when
 * given a database context, that no other stored fluid has the same name and custom flag; it
 * caches that answer until InvalidateStoredResults is called.
 */
using FluentValidation;
using QuaraRen.Data.Domain.ComplexTypes;
using QuaraRen.Data.Domain.Mapping;
using QuaraRen.Strings;
using QuaraRen.Units;
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using QuaraRen.Validators;
using QuaraRen.Data.Domain;
using QuaraRen.Data.Domain.Extensions;
using System.Data.Entity;

namespace QuaraRen.Data.Domain
{
    /// <summary>
    /// Serializable entity; the debugger shows the name and custom flag. SetField,
    /// SetFieldWithRounding, SetTrackedCollection and OnPropertyChanged are called here without
    /// being declared, so they come from PropertyChangeErrorNotifierBase.
    /// </summary>
    [Serializable]
    [DebuggerDisplay("{Name}  IsCustom = {IsCustomFluid}")]
    public class Fluid : PropertyChangeErrorNotifierBase<Fluid>
    {
        /// <summary>
        /// Backing fields; the shown code assigns them only inside the property setters.
        /// </summary>
        private int _fluidID;
        private string _name;
        private decimal? _criticalPressure;
        private decimal? _criticalTemperature;
        private decimal? _molecularMass;
        private decimal? _specificHeatsRatio;
        private bool _allowValveSizingAsLiquid;
        private bool _allowValveSizingAsGas;
        private bool _isSteam;
        private bool _isSaturated;
        private bool _isCustomFluid;
        /// <summary>
        /// The temperature and viscosity units are nullable enums and start as null, so the
        /// validator's unit-dependent rules for them stay off until a unit is chosen.
        /// </summary>
        private TemperatureUnits? _temperatureUnit;
        private decimal? _temperature;
        private PressureUnit _pressureUnit;
        private decimal? _pressure;
        private PressureUnit _criticalPressureUnit;
        private TemperatureUnits? _criticalTemperatureUnit;
        private decimal? _specificGravity;
        private PressureUnit _vaporPressureUnit;
        private decimal? _vaporPressure;
        private ViscosityUnits? _viscosityUnit;
        private decimal? _viscosity;
        private decimal? _compressibility;
        private ObservableCollection<FluidDensityLiquid> _fluidDensitiesLiquid;
        private ObservableCollection<FluidSpecificGravity> _fluidSpecificGravities;
        private ObservableCollection<FluidVaporPressure> _fluidVaporPressures;
        private ObservableCollection<FluidViscosityGas> _fluidViscositiesGas;
        private ObservableCollection<FluidViscosityLiquid> _fluidViscositiesLiquid;


        /// <summary>
        /// Creates all five data lists and all three pressure unit objects, so a new fluid never
        /// holds a null list or pressure unit.
        /// </summary>
        public Fluid()
        {
            FluidDensitiesLiquid = new ObservableCollection<FluidDensityLiquid>();
            FluidSpecificGravities = new ObservableCollection<FluidSpecificGravity>();
            FluidVaporPressures = new ObservableCollection<FluidVaporPressure>();
            FluidViscositiesGas = new ObservableCollection<FluidViscosityGas>();
            FluidViscositiesLiquid = new ObservableCollection<FluidViscosityLiquid>();

            // Because these pressure units are non-null from the start, the validator's pressure,
            // critical pressure and vapour pressure rules apply as soon as the fluid is
            // constructed.
            PressureUnit = new PressureUnit();
            CriticalPressureUnit = new PressureUnit();
            VaporPressureUnit = new PressureUnit();
        }

        public override IValidator<Fluid> GetDefaultValidator()
        {
            // Each call builds a fresh VelbevoEntities context and validator, so the
            // name-uniqueness rule is registered and its one-entry cache starts empty.
            return new Validator(new VelbevoEntities());
        }

        #region Properties

        #region Identification


        /// <summary>
        /// Property for Fluid ID
        /// </summary>
        public int FluidID
        {
            get { return _fluidID; }
            // The lambda hands the property to the base helper, which takes the field by
            // reference.
            set { SetField(ref _fluidID, value, () => FluidID); }
        }

        /// <summary>
        /// Property for Fluid Name
        /// </summary>
        public string Name
        {
            get { return _name; }
            // PrefixedName is computed from Name, so it is listed beside Name in the setter.
            set { SetField(ref _name, value, () => Name, () => PrefixedName); }
        }

        #endregion

        #region Gas or Vapor Info

        public decimal? CriticalPressure
        {
            get { return _criticalPressure; }
            // Every decimal setter rounds through SetFieldWithRounding to the precision in the
            // second item of FluidMapping.ValuePrecision, so all stored measurements share one
            // scale.
            set { SetFieldWithRounding(ref _criticalPressure, value, FluidMapping.ValuePrecision.Item2, () => CriticalPressure); }
        }

        public decimal? CriticalTemperature
        {
            get { return _criticalTemperature; }
            set { SetFieldWithRounding(ref _criticalTemperature, value, FluidMapping.ValuePrecision.Item2, () => CriticalTemperature); }
        }

        public decimal? MolecularMass
        {
            get { return _molecularMass; }
            set { SetFieldWithRounding(ref _molecularMass, value, FluidMapping.ValuePrecision.Item2, () => MolecularMass); }
        }

        public decimal? SpecificHeatsRatio
        {
            get { return _specificHeatsRatio; }
            set { SetFieldWithRounding(ref _specificHeatsRatio, value, FluidMapping.ValuePrecision.Item2, () => SpecificHeatsRatio); }
        }

        /// <summary>
        /// These two flags, together with IsSteam, decide FluidType and FlowType below.
        /// </summary>
        public bool AllowValveSizingAsLiquid
        {
            get { return _allowValveSizingAsLiquid; }
            set { SetField(ref _allowValveSizingAsLiquid, value, () => AllowValveSizingAsLiquid); }
        }

        public bool AllowValveSizingAsGas
        {
            get { return _allowValveSizingAsGas; }
            set { SetField(ref _allowValveSizingAsGas, value, () => AllowValveSizingAsGas); }
        }

        /// <summary>
        /// IsSteam wins over both sizing flags in FluidType and in FlowType.
        /// </summary>
        public bool IsSteam
        {
            get { return _isSteam; }
            set { SetField(ref _isSteam, value, () => IsSteam); }
        }

        public bool IsSaturated
        {
            get { return _isSaturated; }
            set { SetField(ref _isSaturated, value, () => IsSaturated); }
        }

        public bool IsCustomFluid
        {
            get { return _isCustomFluid; }
            // The custom flag is part of the uniqueness key in CheckKeyConflict and adds a prefix
            // to PrefixedName, which is why PrefixedName is listed here too.
            set { SetField(ref _isCustomFluid, value, () => IsCustomFluid, () => PrefixedName); }
        }

        /// <summary>
        /// Excluded from database mapping; TemperatureUnitInt carries the same value as a nullable
        /// int.
        /// </summary>
        [NotMapped]
        public virtual TemperatureUnits? TemperatureUnit
        {
            get { return _temperatureUnit; }
            // TemperatureUnitInt is listed because its getter reads this property.
            set { SetField(ref _temperatureUnit, value, () => TemperatureUnit, () => TemperatureUnitInt); }
        }

        public virtual int? TemperatureUnitInt
        {
            get { return TemperatureUnit == null ? (int?)null : (int?)TemperatureUnit; }
            // The setter goes through TemperatureUnit, so the enum field stays the single store
            // and both properties are announced together.
            set { TemperatureUnit = value == null ? (TemperatureUnits?)null : (TemperatureUnits)value; }
        }

        public decimal? Temperature
        {
            get { return _temperature; }
            set { SetFieldWithRounding(ref _temperature, value, FluidMapping.ValuePrecision.Item2, () => Temperature); }
        }

        /// <summary>
        /// PressureUnit pairs with Pressure; the validator checks Pressure only while this unit is
        /// not null.
        /// </summary>
        public PressureUnit PressureUnit
        {
            get { return _pressureUnit; }
            set { SetField(ref _pressureUnit, value, () => PressureUnit); }
        }

        public decimal? Pressure
        {
            get { return _pressure; }
            set { SetFieldWithRounding(ref _pressure, value, FluidMapping.ValuePrecision.Item2, () => Pressure); }
        }

        public PressureUnit CriticalPressureUnit
        {
            get { return _criticalPressureUnit; }
            set { SetField(ref _criticalPressureUnit, value, () => CriticalPressureUnit); }
        }

        /// <summary>
        /// Same enum-and-int pattern as TemperatureUnit, here for the critical temperature.
        /// </summary>
        [NotMapped]
        public virtual TemperatureUnits? CriticalTemperatureUnit
        {
            get { return _criticalTemperatureUnit; }
            set { SetField(ref _criticalTemperatureUnit, value, () => CriticalTemperatureUnit, () => CriticalTemperatureUnitInt); }
        }

        public virtual int? CriticalTemperatureUnitInt
        {
            get { return CriticalTemperatureUnit == null ? (int?)null : (int?)CriticalTemperatureUnit; }
            // Null maps to null; any other int is cast to the enum and stored through
            // CriticalTemperatureUnit.
            set { CriticalTemperatureUnit = value == null ? (TemperatureUnits?)null : (TemperatureUnits)value; }
        }

        public decimal? SpecificGravity
        {
            get { return _specificGravity; }
            set { SetFieldWithRounding(ref _specificGravity, value, FluidMapping.ValuePrecision.Item2, () => SpecificGravity); }
        }

        public PressureUnit VaporPressureUnit
        {
            get { return _vaporPressureUnit; }
            set { SetField(ref _vaporPressureUnit, value, () => VaporPressureUnit); }
        }

        public decimal? VaporPressure
        {
            get { return _vaporPressure; }
            set { SetFieldWithRounding(ref _vaporPressure, value, FluidMapping.ValuePrecision.Item2, () => VaporPressure); }
        }

        /// <summary>
        /// Same enum-and-int pattern again, for the viscosity unit.
        /// </summary>
        [NotMapped]
        public virtual ViscosityUnits? ViscosityUnit
        {
            get { return _viscosityUnit; }
            set { SetField(ref _viscosityUnit, value, () => ViscosityUnit, () => ViscosityUnitInt); }
        }

        public virtual int? ViscosityUnitInt
        {
            get { return ViscosityUnit == null ? (int?)null : (int?)ViscosityUnit; }
            set { ViscosityUnit = (value == null ? (ViscosityUnits?)null : (ViscosityUnits)value); }
        }

        public decimal? Viscosity
        {
            get { return _viscosity; }
            set { SetFieldWithRounding(ref _viscosity, value, FluidMapping.ValuePrecision.Item2, () => Viscosity); }
        }

        public decimal? Compressibility
        {
            get { return _compressibility; }
            set { SetFieldWithRounding(ref _compressibility, value, FluidMapping.ValuePrecision.Item2, () => Compressibility); }
        }

        #endregion


        /// <summary>
        /// Each list setter goes through SetTrackedCollection instead of SetField.
        /// </summary>
        public virtual ObservableCollection<FluidDensityLiquid> FluidDensitiesLiquid
        {
            get { return _fluidDensitiesLiquid; }
            set { SetTrackedCollection(ref _fluidDensitiesLiquid, value, () => FluidDensitiesLiquid); }
        }

        public virtual ObservableCollection<FluidSpecificGravity> FluidSpecificGravities
        {
            get { return _fluidSpecificGravities; }
            set { SetTrackedCollection(ref _fluidSpecificGravities, value, () => FluidSpecificGravities); }
        }

        public virtual ObservableCollection<FluidVaporPressure> FluidVaporPressures
        {
            get { return _fluidVaporPressures; }
            set { SetTrackedCollection(ref _fluidVaporPressures, value, () => FluidVaporPressures); }
        }

        public virtual ObservableCollection<FluidViscosityGas> FluidViscositiesGas
        {
            get { return _fluidViscositiesGas; }
            set { SetTrackedCollection(ref _fluidViscositiesGas, value, () => FluidViscositiesGas); }
        }

        public virtual ObservableCollection<FluidViscosityLiquid> FluidViscositiesLiquid
        {
            get { return _fluidViscositiesLiquid; }
            set { SetTrackedCollection(ref _fluidViscositiesLiquid, value, () => FluidViscositiesLiquid); }
        }

        # endregion

        #region Extra Properties

        /// <summary>
        /// Density of water in kg/L (g/cm³) at 60 °F, the reference of specific gravity.
        /// </summary>
        public const double QUANT_WATER_DENSITY = 0.999;

        /// <summary>
        /// The stored specific gravity as a number for the calculations.
        /// </summary>
        [NotMapped]
        public double? QuantitativeSpecificGravity
        {
            // Casting the rounded decimal to double keeps null as null; a value such as 0.85
            // becomes the nearest double.
            get { return (double?)SpecificGravity; }
        }

        /// <summary>
        /// Steam, else liquid when the fluid may be sized as a liquid, else gas.
        /// </summary>
        [NotMapped]
        public QuaraRen.BELLATRO.FluidTypesEnum FluidType
        {
            get
            {
                // Example: IsSteam false, AllowValveSizingAsLiquid true and AllowValveSizingAsGas
                // true gives Liquid; AllowValveSizingAsGas is never read here.
                return IsSteam ? QuaraRen.BELLATRO.FluidTypesEnum.Steam
                    : AllowValveSizingAsLiquid ? QuaraRen.BELLATRO.FluidTypesEnum.Liquid
                    : QuaraRen.BELLATRO.FluidTypesEnum.Gas;
            }
        }

        /// <summary>
        /// Steam and fluids that may only be sized as a gas are compressible.
        /// </summary>
        [NotMapped]
        public QuaraRen.BELLATRO.FlowType FlowType
        {
            // Example: not steam and AllowValveSizingAsLiquid false gives CompressibleFluid, even
            // if AllowValveSizingAsGas is also false.
            get { return IsSteam || !AllowValveSizingAsLiquid ? QuaraRen.BELLATRO.FlowType.CompressibleFluid : QuaraRen.BELLATRO.FlowType.LiquidFlow; }
        }

        /// <summary>
        /// Whether a vapour pressure or density was entered for the current calculation; not stored.
        /// </summary>
        [NotMapped]
        public bool IsVaporPressureOrDensitySet { get; set; }

        /// <summary>
        /// For display; adds the custom-fluid prefix when IsCustomFluid is set.
        /// </summary>
        [NotMapped]
        public string PrefixedName
        {
            // A null Name becomes empty, so a custom fluid without a name yields the prefix alone
            // and a standard one yields an empty string.
            get { return (IsCustomFluid ? General.CUSTOM_FLUID_PREFIX : "") + (Name ?? ""); }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Raises change notices for every unit of measure, so views re-read them.
        /// </summary>
        public void InvalidateUnitsOfMeasure()
        {
            OnPropertyChanged(() => TemperatureUnit, () => PressureUnit, () => CriticalPressureUnit,
                () => CriticalTemperatureUnit, () => VaporPressureUnit, () => ViscosityUnit);
        }

        /// <summary>
        /// Copies the whole fluid through QuaraRen.Extensions.DeepClone; with clearLists the copy
        /// keeps its scalar values and units but none of the tabulated data.
        /// </summary>
        public Fluid DeepClone(bool clearLists = false)
        {
            Fluid copy = QuaraRen.Extensions.DeepClone(this);
            if (clearLists)
            {
                // Only the copy's five lists are cleared, after cloning.
                copy.FluidDensitiesLiquid.Clear();
                copy.FluidSpecificGravities.Clear();
                copy.FluidVaporPressures.Clear();
                copy.FluidViscositiesGas.Clear();
                copy.FluidViscositiesLiquid.Clear();
            }

            // Raised on the copy so anything bound to it re-reads the unit properties.
            copy.InvalidateUnitsOfMeasure();

            return copy;
        }

        #endregion

        #region Validator

        /// <summary>
        /// Fluent Validator class for validation of persisted data
        /// </summary>
        public class Validator : AbstractValidator<Fluid>
        {
            #region Variables

            /// <summary>
            /// Null when the validator is built without a context; the uniqueness rule then is
            /// never registered.
            /// </summary>
            VelbevoEntities _context;
            /// <summary>
            /// One-entry cache for NoKeyConflict: the last name, custom flag and ID checked, and
            /// the answer found for them.
            /// </summary>
            string _lastFluidNameChecked;
            bool _lastFluidIsCustomChecked;
            int _lastFluidIDChecked;
            bool _lastFluidNameResult;

            #endregion
            #region Constructors

            public Validator(VelbevoEntities context)
            {
                // StopOnFirstFailure means an empty name reports only NotEmpty, not a length error
                // as well.
                RuleFor(e => e.Name).Cascade(CascadeMode.StopOnFirstFailure).NotEmpty().Length(FluidMapping.NameLengthMin, FluidMapping.NameLengthMax).WithName(_ => General.NAME);
                
                // Temperature is checked as a converted value from GetTemperature, and only when a
                // temperature unit is set.
                RuleFor(e => e.Temperature).TemperatureValid(e => e.GetTemperature()).When(e => e.TemperatureUnit != null).WithName(_ => General.TEMPERATURE);
                // GetPressure is called only when Pressure has a value; otherwise null is handed
                // to PressureValid.
                RuleFor(e => e.Pressure).PressureValid(e => e.Pressure.HasValue ? e.GetPressure() : (QuaraRen.Units.Pressure?)null).When(e => e.PressureUnit != null).WithName(_ => General.PRESSURE);
                RuleFor(e => e.CriticalPressure).PressureValid(e => e.CriticalPressure.HasValue ? e.GetCriticalPressure() : (QuaraRen.Units.Pressure?)null).When(e => e.CriticalPressureUnit != null).WithName(_ => General.CRITICAL_PRESSURE);
                RuleFor(e => e.CriticalTemperature).TemperatureValid(e => e.GetCriticalTemperature()).When(e => e.CriticalTemperatureUnit != null).WithName(_ => General.CRITICAL_TEMPERATURE);
                // Null passes; zero or a negative value fails. Example: MolecularMass 0 is
                // rejected, while an empty MolecularMass is accepted. The same holds for the four
                // GreaterThan rules below.
                RuleFor(e => e.MolecularMass).GreaterThan(0).When(e => e.MolecularMass != null).WithName(_ => General.MOLECULAR_MASS);
                RuleFor(e => e.SpecificGravity).GreaterThan(0).When(e => e.SpecificGravity != null).WithName(_ => General.SPECIFIC_GRAVITY);
                RuleFor(e => e.SpecificHeatsRatio).GreaterThan(0).When(e => e.SpecificHeatsRatio != null).WithName(_ => General.SPECIFIC_HEATS_RATIO);
                // As with Pressure, GetVaporPressure runs only when VaporPressure has a value.
                RuleFor(e => e.VaporPressure).PressureValid(e => e.VaporPressure.HasValue ? e.GetVaporPressure() : null).When(e => e.VaporPressureUnit != null).WithName(_ => General.VAPOR_PRESSURE);
                RuleFor(e => e.Viscosity).GreaterThan(0).When(e => e.Viscosity != null).WithName(_ => General.VISCOSITY);
                RuleFor(e => e.Compressibility).GreaterThan(0).When(e => e.Compressibility != null).WithName(_ => General.COMPRESSIBILITY);

                _context = context;

                // The duplicate-name rule needs a database query, so it is added only when a
                // context was given.
                if (_context != null)
                {
                    // The message picks the custom or standard template by the flag and formats
                    // the fluid's name into it.
                    RuleFor(e => e.Name).Must((e, s) => NoKeyConflict(e))
                        .WithMessage(e => e.IsCustomFluid
                            ? string.Format(General.CUSTOM_FLUID_ALREADY_DEFINED, e.Name)
                            : string.Format(General.FLUID_ALREADY_DEFINED, e.Name));
                }

            }

            /// <summary>
            /// Invalidates results that depend on data in the database
            /// </summary>
            public void InvalidateStoredResults()
            {
                // Clearing the cached name makes the next NoKeyConflict call with a non-null name
                // query the database again.
                _lastFluidNameChecked = null;
                _lastFluidNameResult = false;
            }

            /// <summary>
            /// Checks if a fluid has a unique name
            /// </summary>
            /// <param name="entity">Fluid to check</param>
            /// <returns>Boolean true if success, otherwise false</returns>
            private bool NoKeyConflict(Fluid entity)
            {
                // The result is cached per name, custom flag and ID, so validating the same
                // combination again skips the database query. Changing any of them forces a fresh query. Call
                // InvalidateStoredResults when stored fluids change, or a stale answer is returned
                // for an unchanged name.
                if (entity.Name != _lastFluidNameChecked || entity.IsCustomFluid != _lastFluidIsCustomChecked || entity.FluidID != _lastFluidIDChecked)
                {
                    // The key is stored before the query runs, so the next call with the same
                    // three values returns the cached answer.
                    _lastFluidNameChecked = entity.Name;
                    _lastFluidIsCustomChecked = entity.IsCustomFluid;
                    _lastFluidIDChecked = entity.FluidID;
                    // CheckKeyConflict returns true on a conflict; it is inverted because the rule
                    // passes when no conflict exists.
                    _lastFluidNameResult = CheckKeyConflict(_context, entity) == false;
                }

                return _lastFluidNameResult;
            }

            /// <summary>
            /// Public and static so callers can test a fluid against a given context without
            /// building a validator.
            /// </summary>
            public static bool CheckKeyConflict(VelbevoEntities context, Fluid entity)
            {
                // A null or empty name counts as no conflict; the NotEmpty rule reports that case.
                if (string.IsNullOrEmpty(entity.Name))
                {
                    return false;
                }

                // Matches rows with the same name and custom flag but a different ID, so a fluid's
                // own stored row is ignored and a custom and a standard fluid may share a name.
                // Example: entity ID 5 named Water, standard; a stored row ID 5 Water is skipped,
                // a row ID 7 Water, standard, is a conflict.
                IQueryable<Fluid> results =
                    context.Fluids
                        .Where(e => e.Name.Equals(entity.Name) && e.IsCustomFluid == entity.IsCustomFluid && e.FluidID != entity.FluidID);

                // The query is built lazily and only runs when Any executes it.
                return results.Any();
            } 

            #endregion
        }

        #endregion
    }
}
