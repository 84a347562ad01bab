/*
 * Holds one valve sizing record of a project: its tag, quantity, notes, service type, fluids,
 * upstream and downstream pipe choices, unit settings, valve selection and a list of sizing cases.
 * Every property setter routes through the base class helpers SetField, SetFieldWithNullAndTrim or
 * SetTrackedCollection. Enum settings are kept in NotMapped properties and persisted through Int
 * twin properties that read and write them. Duplicate builds a new, unsaved copy with copied cases
 * and can add it to the same project under a unique tag. The nested Validator applies
 * FluentValidation rules and caches the result of its tag uniqueness check, looking first at the
 * project's in-memory list and then at the database.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Data.Entity;
using System.Xml.Serialization;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using QuaraRen.Units;
using QuaraRen.BELLATRO;
using QuaraRen.Strings;
using QuaraRen.Data.Domain.Mapping;
using QuaraRen.Validators;
using QuaraRen.Data.Domain.ComplexTypes;
using QuaraRen.Data.Domain.Extensions;
using FluentValidation;


namespace QuaraRen.Data.Domain
{
    /// <summary>
    /// Parent:
    ///  - Project
    ///
    /// Enums:
    /// - Units.ViscosityUnits
    /// - Units.TemperatureUnits
    /// - Units.VelocityUnits
    /// - BELLATRO.ServiceTypes
    /// </summary>
    public class ValveSizing : PropertyChangeErrorNotifierBase<ValveSizing>
    {
        #region member variables
        /// <summary>
        /// Zero marks a record with no database row yet; Duplicate resets it to 0, and
        /// CheckKeyConflict uses it to keep the entity's own row out of its database query.
        /// </summary>
        private int _valveSizingID;

        /// <summary>
        /// Either field can satisfy the validator's project rule: a positive ProjectID or a
        /// non-null Project, so a sizing attached to a not yet saved project still passes.
        /// </summary>
        private int _projectID;
        private Project _project;

        private ObservableCollection<ValveSizingCase> _valveSizingCases;

        private string _tagNumber;
        private int? _quantity;
        private string _notes;

        /// <summary>
        /// Held as an enum and persisted through ServiceTypeInt, since ServiceType itself is
        /// NotMapped.
        /// </summary>
        private ServiceTypes _serviceType;
        private VelocityUnits? _velocityUnit;

        private int? _fluidID;
        private Fluid _fluid;
        private int? _fluidTPGID;
        private Fluid _fluidTPG;
        private bool _fluidDataOverride;

        private decimal? _upstreamPipeNominalSize;
        private PipeNominal _upstreamPipeNominal;
        private string _upstreamPipeScheduleName;
        private PipeSchedule _upstreamPipeSchedule;
        private decimal? _downstreamPipeNominalSize;
        private PipeNominal _downstreamPipeNominal;
        private string _downstreamPipeScheduleName;
        private PipeSchedule _downstreamPipeSchedule;

        //
        // The following complex property's are tracked local to the object because
        // they are updated often and need to be compared and set thousands of times
        // during the life of a transaction. Query's that have to get through to the
        // db are just to slow.
        //
        private FlowUnit _flowUnit;
        /// <summary>
        /// The constructor sets all five FlowUnit and PressureUnit fields to new objects, so they
        /// are not null on a new instance; the enum unit fields start at their zero value.
        /// </summary>
        private FlowUnit _flowUnitTPG;
        private PressureUnit _pressureUnit;
        private PressureUnit _criticalPressureUnit;
        private PressureUnit _vaporPressureUnit;
        private ViscosityUnits _viscosityUnit;
        private TemperatureUnits _temperatureUnit;
        private TemperatureUnits _criticalTemperatureUnit;

        private int? _valveModelID;
        private ValveModel _valveModel;
        /// <summary>
        /// ValveSize is stored beside the ValveNominalSize navigation; the two are set
        /// independently here.
        /// </summary>
        private decimal? _valveSize;
        private ValveNominalSize _valveNominalSize;
        private int? _pressureClassID;
        private PressureClass _pressureClass;
        private int? _valveTrimStyleID;
        private ValveTrimStyle _trimStyle;
        private decimal? _trimSize;
        #endregion

        #region constructors
        /// <summary>
        /// Creating the cases collection here lets Duplicate and callers add cases without a null
        /// check.
        /// </summary>
        public ValveSizing()
        {
            ValveSizingCases = new ObservableCollection<ValveSizingCase>();

            FlowUnit = new FlowUnit();
            FlowUnitTPG = new FlowUnit();
            PressureUnit = new PressureUnit();
            CriticalPressureUnit = new PressureUnit();
            VaporPressureUnit = new PressureUnit();
        }
        #endregion

        #region virtual member properties
        /// <summary>
        /// Each call builds a new Validator over a new default context, so its cached tag result
        /// starts empty every time.
        /// </summary>
        public override IValidator<ValveSizing> GetDefaultValidator()
        {
            return new Validator(Database.NewDefaultContext());
        }

        /// <summary>
        /// Returns a copy with ValveSizingID 0 and its own copied cases, and adds it to Project
        /// only when Project is set and autoAddToProject is true; otherwise the copy keeps the
        /// source's tag and belongs to no project list.
        /// </summary>
        public ValveSizing Duplicate(bool autoAddToProject = true)
        {
            ValveSizing myValveSizing = Database.ShallowCopyEntity(this);

            // The zero ID makes the copy a new record and keeps CheckKeyConflict's database query
            // from treating the source row as the copy's own.
            myValveSizing.ValveSizingID = 0;
            // The copy gets a fresh collection so cases added below are not put into the source's
            // list.
            myValveSizing.ValveSizingCases = new ObservableCollection<ValveSizingCase>();

            // Each unit object gets its own ShallowCopyEntity call, so the copy holds those
            // results in place of what the top-level copy set.
            myValveSizing.FlowUnit = Database.ShallowCopyEntity(FlowUnit);
            myValveSizing.FlowUnitTPG = Database.ShallowCopyEntity(FlowUnitTPG);
            myValveSizing.PressureUnit = Database.ShallowCopyEntity(PressureUnit);
            myValveSizing.CriticalPressureUnit = Database.ShallowCopyEntity(CriticalPressureUnit);
            myValveSizing.VaporPressureUnit = Database.ShallowCopyEntity(VaporPressureUnit);

            // Each case is copied, pointed at the new sizing, given ID 0 so it is saved as a new
            // row, and reset to ActiveStep 1. With three source cases the copy ends with three new
            // cases, all at step 1.
            for (int i = 0; i < ValveSizingCases.Count; i += 1)
            {
                ValveSizingCase newValveSizingCase = Database.ShallowCopyEntity(ValveSizingCases[i]);
                newValveSizingCase.ValveSizing = myValveSizing;
                newValveSizingCase.ValveSizingCaseID = 0;
                newValveSizingCase.ActiveStep = 1;
                myValveSizing.ValveSizingCases.Add(newValveSizingCase);
                newValveSizingCase.ActiveStep = 1;
            }

            // Without a Project the copy is returned unattached, still carrying the source's tag.
            if (Project != null)
            {
                if (autoAddToProject)
                {
                    // The tag is replaced before Add, so the copy enters ValveSizings with the tag
                    // GetUniqueTagNumber returns rather than the source's. Without this step the
                    // copy would match the source in CheckKeyConflict and fail the uniqueness
                    // rule.
                    myValveSizing.TagNumber = Project.GetUniqueTagNumber(myValveSizing, myValveSizing.TagNumber);

                    Project.ValveSizings.Add(myValveSizing);
                }
            }

            return myValveSizing;
        }
        #endregion

        #region database relationship properties
        public int ValveSizingID
        {
            get { return _valveSizingID; }
            set { SetField(ref _valveSizingID, value, () => ValveSizingID); }
        }

        /// <summary>
        /// The setter passes Project.ProjectID as a second expression to SetField.
        /// </summary>
        public virtual int ProjectID
        {
            get { return _projectID; }
            set { SetField(ref _projectID, value, () => ProjectID, () => Project.ProjectID); }
        }

        [XmlIgnore]
        public virtual Project Project
        {
            get { return _project; }
            // The setter passes ProjectID as a second expression to SetField.
            set { SetField(ref _project, value, () => Project, () => ProjectID); }
        }

        public virtual ObservableCollection<ValveSizingCase> ValveSizingCases
        {
            get { return _valveSizingCases; }
            // The collection is handed to SetTrackedCollection together with ValveSizingID as its
            // key expression.
            set { SetTrackedCollection(ref _valveSizingCases, value, () => ValveSizingCases, () => this.ValveSizingID); }
        }
        #endregion

        #region database column mapping properties
        public string TagNumber
        {
            get { return _tagNumber; }
            // Validated as required and at most 50 characters, and as unique within the project.
            set { SetFieldWithNullAndTrim(ref _tagNumber, value, () => TagNumber); }
        }

        public int? Quantity
        {
            get { return _quantity; }
            set { SetField(ref _quantity, value, () => Quantity); }
        }

        public string Notes
        {
            get { return _notes; }
            set { SetFieldWithNullAndTrim(ref _notes, value, () => Notes); }
        }

        [NotMapped]
        public virtual ServiceTypes ServiceType
        {
            get { return _serviceType; }
            set { SetField(ref _serviceType, value, () => ServiceType, () => ServiceTypeInt); }
        }

        /// <summary>
        /// The setter goes through ServiceType, so the enum field and this column always hold the
        /// same value; a cast to an enum does not check the value, so an int with no matching
        /// member is still stored.
        /// </summary>
        public virtual int ServiceTypeInt
        {
            get { return (int)ServiceType; }
            set { ServiceType = (ServiceTypes)value; }
        }

        [NotMapped]
        public virtual VelocityUnits? VelocityUnit
        {
            get { return _velocityUnit; }
            set { SetField(ref _velocityUnit, value, () => VelocityUnit, () => VelocityUnitInt); }
        }

        /// <summary>
        /// Null here maps to a null VelocityUnit and back, so an unset velocity unit is persisted
        /// as a null column.
        /// </summary>
        public virtual int? VelocityUnitInt
        {
            get { return (int?)VelocityUnit; }
            set { VelocityUnit = (VelocityUnits?)value; }
        }

        public int? FluidID
        {
            get { return _fluidID; }
            set { SetField(ref _fluidID, value, () => FluidID); }
        }

        public virtual Fluid Fluid
        {
            get { return _fluid; }
            set { SetField(ref _fluid, value, () => Fluid); }
        }

        public int? FluidTPGID
        {
            get { return _fluidTPGID; }
            set { SetField(ref _fluidTPGID, value, () => FluidTPGID); }
        }

        public virtual Fluid FluidTPG
        {
            get { return _fluidTPG; }
            set { SetField(ref _fluidTPG, value, () => FluidTPG); }
        }

        public bool FluidDataOverride
        {
            get { return _fluidDataOverride; }
            set { SetField(ref _fluidDataOverride, value, () => FluidDataOverride); }
        }

        /// <summary>
        /// Pipe returns UpstreamPipeNominal, not this size, so calculations see only the navigation
        /// object.
        /// </summary>
        public decimal? UpstreamPipeNominalSize
        {
            get { return _upstreamPipeNominalSize; }
            set { SetField(ref _upstreamPipeNominalSize, value, () => UpstreamPipeNominalSize); }
        }

        public virtual PipeNominal UpstreamPipeNominal
        {
            get { return _upstreamPipeNominal; }
            set { SetField(ref _upstreamPipeNominal, value, () => UpstreamPipeNominal); }
        }

        public string UpstreamPipeScheduleName
        {
            get { return _upstreamPipeScheduleName; }
            set { SetField(ref _upstreamPipeScheduleName, value, () => UpstreamPipeScheduleName); }
        }

        public virtual PipeSchedule UpstreamPipeSchedule
        {
            get { return _upstreamPipeSchedule; }
            set { SetField(ref _upstreamPipeSchedule, value, () => UpstreamPipeSchedule); }
        }

        public decimal? DownstreamPipeNominalSize
        {
            get { return _downstreamPipeNominalSize; }
            set { SetField(ref _downstreamPipeNominalSize, value, () => DownstreamPipeNominalSize); }
        }

        public virtual PipeNominal DownstreamPipeNominal
        {
            get { return _downstreamPipeNominal; }
            set { SetField(ref _downstreamPipeNominal, value, () => DownstreamPipeNominal); }
        }

        public string DownstreamPipeScheduleName
        {
            get { return _downstreamPipeScheduleName; }
            set { SetField(ref _downstreamPipeScheduleName, value, () => DownstreamPipeScheduleName); }
        }

        public virtual PipeSchedule DownstreamPipeSchedule
        {
            get { return _downstreamPipeSchedule; }
            set { SetField(ref _downstreamPipeSchedule, value, () => DownstreamPipeSchedule); }
        }

        /// <summary>
        /// Duplicate gives the copy its own ShallowCopyEntity result for this and each of the other
        /// four unit objects.
        /// </summary>
        public FlowUnit FlowUnit
        {
            get { return _flowUnit; }
            set { SetField(ref _flowUnit, value, () => FlowUnit); }
        }

        public FlowUnit FlowUnitTPG
        {
            get { return _flowUnitTPG; }
            set { SetField(ref _flowUnitTPG, value, () => FlowUnitTPG); }
        }

        public PressureUnit PressureUnit
        {
            get { return _pressureUnit; }
            set { SetField(ref _pressureUnit, value, () => PressureUnit); }
        }

        public PressureUnit CriticalPressureUnit
        {
            get { return _criticalPressureUnit; }
            set { SetField(ref _criticalPressureUnit, value, () => CriticalPressureUnit); }
        }

        public PressureUnit VaporPressureUnit
        {
            get { return _vaporPressureUnit; }
            set { SetField(ref _vaporPressureUnit, value, () => VaporPressureUnit); }
        }

        [NotMapped]
        public virtual ViscosityUnits ViscosityUnit
        {
            get { return _viscosityUnit; }
            set { SetField(ref _viscosityUnit, value, () => ViscosityUnit, () => ViscosityUnitInt); }
        }

        /// <summary>
        /// Same enum and int pairing as ServiceTypeInt: writes go through ViscosityUnit.
        /// </summary>
        public virtual int ViscosityUnitInt
        {
            get { return (int)ViscosityUnit; }
            set { ViscosityUnit = (ViscosityUnits)value; }
        }

        [NotMapped]
        public virtual TemperatureUnits TemperatureUnit
        {
            get { return _temperatureUnit; }
            set { SetField(ref _temperatureUnit, value, () => TemperatureUnit, () => TemperatureUnitInt); }
        }

        /// <summary>
        /// Same enum and int pairing as ServiceTypeInt: writes go through TemperatureUnit.
        /// </summary>
        public virtual int TemperatureUnitInt
        {
            get { return (int)TemperatureUnit; }
            set { TemperatureUnit = (TemperatureUnits)value; }
        }

        [NotMapped]
        public virtual TemperatureUnits CriticalTemperatureUnit
        {
            get { return _criticalTemperatureUnit; }
            set { SetField(ref _criticalTemperatureUnit, value, () => CriticalTemperatureUnit, () => CriticalTemperatureUnitInt); }
        }

        /// <summary>
        /// Same enum and int pairing as ServiceTypeInt: writes go through CriticalTemperatureUnit.
        /// </summary>
        public virtual int CriticalTemperatureUnitInt
        {
            get { return (int)CriticalTemperatureUnit; }
            set { CriticalTemperatureUnit = (TemperatureUnits)value; }
        }

        public int? ValveModelID
        {
            get { return _valveModelID; }
            set { SetField(ref _valveModelID, value, () => ValveModelID); }
        }

        public virtual ValveModel ValveModel
        {
            get { return _valveModel; }
            set { SetField(ref _valveModel, value, () => ValveModel); }
        }

        public decimal? ValveSize
        {
            get { return _valveSize; }
            set { SetField(ref _valveSize, value, () => ValveSize); }
        }

        public virtual ValveNominalSize ValveNominalSize
        {
            get { return _valveNominalSize; }
            set { SetField(ref _valveNominalSize, value, () => ValveNominalSize); }
        }

        public int? PressureClassID
        {
            get { return _pressureClassID; }
            set { SetField(ref _pressureClassID, value, () => PressureClassID); }
        }

        public virtual PressureClass PressureClass
        {
            get { return _pressureClass; }
            set { SetField(ref _pressureClass, value, () => PressureClass); }
        }

        public int? ValveTrimStyleID
        {
            get { return _valveTrimStyleID; }
            set { SetField(ref _valveTrimStyleID, value, () => ValveTrimStyleID); }
        }

        public virtual ValveTrimStyle TrimStyle
        {
            get { return _trimStyle; }
            set { SetField(ref _trimStyle, value, () => TrimStyle); }
        }

        public decimal? TrimSize
        {
            get { return _trimSize; }
            set { SetField(ref _trimSize, value, () => TrimSize); }
        }
        #endregion

        #region calculation inputs
        /// <summary>
        /// The pipe the valve is sized in: the upstream pipe.
        /// </summary>
        [NotMapped]
        public PipeNominal Pipe
        {
            // Null when no upstream pipe nominal is set or loaded.
            get { return UpstreamPipeNominal; }
        }

        /// <summary>
        /// Rated Fd, FL and xT of the chosen trim, for the default flow direction of Cv data
        /// (CvInfo.FlowDirectionIsUp false); zero without a trim.
        /// </summary>
        [NotMapped]
        public double FlowFactor
        {
            // Passing false selects the rated value for the default flow direction; with no
            // TrimStyle the result is 0, so callers cannot tell a missing trim from a rating of
            // zero.
            get { return TrimStyle == null ? 0 : (double)TrimStyle.GetRatedFd(false); }
        }

        [NotMapped]
        public double RecovFactor
        {
            // Same pattern as FlowFactor, reading the rated FL of the trim.
            get { return TrimStyle == null ? 0 : (double)TrimStyle.GetRatedFL(false); }
        }

        [NotMapped]
        public double TabXT
        {
            // Same pattern as FlowFactor, reading the rated xT of the trim.
            get { return TrimStyle == null ? 0 : (double)TrimStyle.GetRatedXt(false); }
        }
        #endregion

        #region custom validator
        /// <summary>
        /// This class watches the VelbevoEntities object context specified
        /// and stores information off that it can quickly recall without having
        /// to go through the context every time.
        ///
        /// This class should be updated and then forced to revalidate on the following events:
        /// - Data deletion
        /// - Data save
        /// </summary>
        public class Validator : AbstractValidator<ValveSizing>
        {
            /// <summary>
            /// May be null; CheckKeyConflict then relies only on the project's in-memory list.
            /// </summary>
            private VelbevoEntities _context;
            /// <summary>
            /// The cache is keyed only by tag text, not by entity or project, so validating a
            /// different sizing with the same tag reuses the previous answer until
            /// InvalidateStoredResults is called.
            /// </summary>
            private string _lastTagNumberChecked;
            private bool _lastTagNumberResult = true;

            /// <summary>
            /// TagNumber has two rule chains. The first stops at its first failure (empty, then
            /// longer than 50 characters), and the second checks uniqueness and runs on its own.
            /// The project rule accepts either a positive ProjectID or a Project object, Quantity
            /// must not be negative, Notes are capped at 8000 characters, and TrimSize must fit the
            /// precision defined in ValveSizingMapping.
            /// </summary>
            public Validator(VelbevoEntities context)
            {
                /////////////////
                // Tag
                /////////////////
                RuleFor(e => e.TagNumber).Cascade(CascadeMode.StopOnFirstFailure).NotEmpty().Length(0, 50).WithName(_ => General.VALVE_SIZING_TAG_NUMBER);

                /////////////////
                // ProjectID
                /////////////////
                RuleFor(e => e.ProjectID).Must((e, i) => { return e.ProjectID > 0 || e.Project != null; }).WithMessage(General.MUST_BELONG_TO_A_PROJECT);

                /////////////////
                // Quantity
                /////////////////
                RuleFor(e => e.Quantity).GreaterThanOrEqualTo(0).WithName(_ => General.QUANTITY);

                /////////////////
                // Notes
                /////////////////
                RuleFor(e => e.Notes).Length(0, 8000).WithName(_ => General.NOTES);

                /////////////////
                // TrimSize
                /////////////////
                RuleFor(e => e.TrimSize).Precision(ValveSizingMapping.TrimSizePrecision);

                //------------------------------------------------------------------------------

                /////////////////
                // Entity
                /////////////////
                _context = context;

                /////////////////
                // TagNumber
                /////////////////
                RuleFor(e => e.TagNumber).Must((e, s) =>
                {
                    // True means the tag is free; the message shows the tag, with an empty string
                    // in place of null.
                    return NoKeyConflict(e);

                }).WithMessage(e => string.Format(General.RECORD_EXISTS_NAME, e.TagNumber ?? ""));
            }

            /// <summary>
            /// Forces this instance to forget the last thing is validated and
            /// reruns the validation process again without knowing beforehand.
            /// </summary>
            public void InvalidateStoredResults()
            {
                // Clearing the last tag means the next NoKeyConflict call compares against null,
                // which never conflicts. Any non-null tag then forces a fresh check.
                _lastTagNumberChecked = null;
                _lastTagNumberResult = true;
            }

            /// <summary>
            /// Validates that the tag number is unique within its project, reusing
            /// the last result while the tag number is unchanged.
            /// </summary>
            private bool NoKeyConflict(ValveSizing entity)
            {
                // Only a changed tag triggers a new lookup. For example, checking A then B runs
                // two lookups, and checking A again afterwards runs a third, because only the last
                // tag is remembered.
                if (entity.TagNumber != _lastTagNumberChecked)
                {
                    _lastTagNumberChecked = entity.TagNumber;
                    // CheckKeyConflict returns true on a conflict, so the stored result is
                    // inverted to mean "no conflict".
                    _lastTagNumberResult = !CheckKeyConflict(_context, entity);
                }

                return _lastTagNumberResult;
            }

            /// <summary>
            /// Static check for reusing across other object contexts.
            /// </summary>
            public static bool CheckKeyConflict(VelbevoEntities context, ValveSizing entity)
            {
                // An empty or null tag never counts as a conflict; the NotEmpty rule reports the
                // missing tag instead.
                if (String.IsNullOrEmpty(entity.TagNumber))
                {
                    return false;
                }

                // When the project has a non-empty loaded list, the answer comes from that list
                // alone and the database is not queried; a null or empty list falls through to the
                // context.
                if (entity.Project != null)
                {
                    if (entity.Project.ValveSizings != null)
                    {
                        if (entity.Project.ValveSizings.Count > 0)
                        {
                            // Reference equality excludes the entity itself, so a different object
                            // with the same tag counts as a conflict even if it has the same ID.
                            // The comparison is ordinal and case-sensitive, and list entries with
                            // a null tag never match.
                            IEnumerable<ValveSizing> valveSizings = from v in entity.Project.ValveSizings 
                                                                    where entity.TagNumber.Equals(v.TagNumber) 
                                                                    && !Object.ReferenceEquals(v, entity) 
                                                                    select v;

                            return valveSizings.Any();
                        }
                    }
                }

                if (context != null)
                {
                    // Rows are matched by ProjectID, so a sizing whose project is not yet saved
                    // (ProjectID 0) is compared with rows that have ProjectID 0. Its own ID is
                    // excluded, and the tag comparison is done by the database, so case
                    // sensitivity follows the database's rules.
                    IQueryable<ValveSizing> valveSizings = from v in context.ValveSizings 
                                                           where v.ProjectID == entity.ProjectID 
                                                           && v.TagNumber.Equals(entity.TagNumber) 
                                                           && entity.ValveSizingID != v.ValveSizingID 
                                                           select v;

                    return valveSizings.Any();
                }

                // With neither a usable project list nor a context, the tag is reported as a
                // conflict, so the uniqueness rule fails instead of passing unchecked.
                return true; // something happened and we just don't know about it.
            }
        }
        #endregion
    }
}
