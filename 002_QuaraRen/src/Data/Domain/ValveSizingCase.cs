/*
 * Holds one operating case of a valve sizing, meaning its operating conditions and fluid
 * properties, linked to its owning ValveSizing both by ValveSizingID and by object reference. Each
 * property setter goes through the base class's SetField, and every decimal one through
 * SetFieldWithRounding with a precision setting taken from ValveSizingCaseMapping. The nested
 * Validator checks the values, and the owner's fluid state, read through IsVapor, decides whether
 * the plain fluid fields or their TPG counterparts are checked. IsVapor and CaseId both read the
 * owner, and CaseId needs it to be attached.
 */
using System;
using FluentValidation;
using QuaraRen.Data.Domain.Mapping;
using QuaraRen.Strings;
using QuaraRen.Units;
using QuaraRen.Validators;

using System.Xml.Serialization;
using System.Xml.Schema;

using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using QuaraRen.Data.Domain.Extensions;


namespace QuaraRen.Data.Domain
{
	/// <summary>
	/// Serializable covers every field, including _valveSizing, which the XmlIgnore on ValveSizing
	/// keeps out of XML only.
	/// </summary>
	[Serializable]
    public class ValveSizingCase : PropertyChangeErrorNotifierBase<ValveSizingCase>, ICloneable
    {
		#region Declarations
        private Int32 _ValveSizingCaseID;
        private Int32 _valveSizingID;
        private ValveSizing _valveSizing;
        private Int32 _Index;
        private String _Name;
        private Nullable<Decimal> _flowRate;
        /// <summary>
        /// Each field ending in TPG pairs with the plain field of the same name: the validator
        /// checks the plain one for a vapor case and the TPG one otherwise. FlowRateTPG is the
        /// exception and is checked whenever it has a value.
        /// </summary>
        private Nullable<Decimal> _flowRateTPG;
        private Nullable<Decimal> _inletPressure;
        private Nullable<Decimal> _outletPressure;
        private Nullable<Decimal> _temperature;
        /// <summary>
        /// Critical temperature has no TPG counterpart, and neither do the specific heats ratio,
        /// vapor pressure and compressibility below, so these are checked only for vapor cases.
        /// </summary>
        private Nullable<Decimal> _criticalTemperature;
        private Nullable<Decimal> _criticalPressure;
        private Nullable<Decimal> _criticalPressureTPG;
        private Nullable<Decimal> _specificGravity;
        private Nullable<Decimal> _specificGravityTPG;
        private Nullable<Decimal> _molecularMass;
        private Nullable<Decimal> _molecularMassTPG;
        private Nullable<Decimal> _viscosity;
        private Nullable<Decimal> _viscosityTPG;
        private Nullable<Decimal> _specificHeatsRatio;
        private Nullable<Decimal> _vaporPressure;
        private Nullable<Decimal> _compressibility;
        #endregion

        #region Constructors
        public ValveSizingCase()
        { }
        #endregion

        /// <summary>
        /// Vapor (gas or steam) service of the owning sizing; it decides which of the fluid
        /// fields and their TPG counterparts are checked.
        /// </summary>
        [NotMapped]
        public bool IsVapor
        {
            // A case with no ValveSizing attached reads as non-vapor, so the validator then
            // applies the TPG rules rather than the vapor ones.
            get { return ValveSizing != null && ValveSizing.GetFluidState() == MediaStates.Gas; }
        }

        private int _activeStep;
        /// <summary>
        /// The step of the case's entry the user is at; not stored.
        /// </summary>
        [NotMapped]
        public int ActiveStep
        {
            get { return _activeStep; }
            set { SetField(ref _activeStep, value, () => ActiveStep); }
        }

        /// <summary>
        /// Called before each calculation. Cases stored by this version's schema need no
        /// conversion, so there is nothing to adjust.
        /// </summary>
        public void CheckForVersionCompatabilityIssues()
        {
        }

        /// <summary>
        /// Selects the flow equations of the case (BELLATRO.FlowEq): the service (L liquid, G gas,
        /// S steam, F two-phase), then B for saturated steam and H otherwise.
        /// </summary>
        [NotMapped]
        public string CaseId
        {
            get
            {
                // Reads ValveSizing without a null check, so a case must be attached before CaseId
                // is read; ServiceType alone picks the liquid, gas and two-phase codes.
                switch (ValveSizing.ServiceType)
                {
                    case BELLATRO.ServiceTypes.Liquid: return "LH";
                    case BELLATRO.ServiceTypes.Gas: return "GH";
                    case BELLATRO.ServiceTypes.TwoPhase: return "FH";
                    // Any service type other than the three above lands here, not only steam, and
                    // a missing Fluid counts as not saturated, giving SH.
                    default: return ValveSizing.Fluid != null && ValveSizing.Fluid.IsSaturated ? "SB" : "SH";
                }
            }
        }

        #region Validators
        public class Validator : AbstractValidator<ValveSizingCase>
        {
            public Validator()
            {
                // StopOnFirstFailure makes an empty name report only the NotEmpty failure, not the
                // length failure as well; a 256-character name fails only Length.
                RuleFor(e => e.Name)
                    .Cascade(CascadeMode.StopOnFirstFailure)
                    .NotEmpty()
                    .Length(1, 255)
                    .WithName(_ => General.CASE_NAME);

                // Zero or a negative flow rate fails, and an empty one is skipped by the When
                // guard. FlowRateTPG below shows the same display name and is checked regardless
                // of IsVapor.
                RuleFor(e => e.FlowRate)
                    .GreaterThan(0)
                    .When(e => e.FlowRate.HasValue)
                    .WithName(_ => General.CASE_FLOW_RATE);

                RuleFor(e => e.FlowRateTPG)
                    .GreaterThan(0)
                    .When(e => e.FlowRateTPG.HasValue)
                    .WithName(_ => General.CASE_FLOW_RATE);

                // Pressure and temperature limits are checked in the units of the owning sizing.
                RuleFor(e => e.InletPressure).PressureValid(e=> e.GetInletPressure())
                    .When(e=> e.InletPressure.HasValue)
                    .WithName(_ => General.CASE_INLET_PRESSURE);

                // OutletPressure carries two rule chains, this range check and the comparison
                // below, so one value can report both failures.
                RuleFor(e => e.OutletPressure).PressureValid(e => e.GetOutletPressure())
                    .When(e => e.OutletPressure.HasValue)
                    .WithName(_ => General.CASE_OUTLET_PRESSURE);

                // Compares the stored numbers directly and runs only when both pressures are
                // present; with inlet 10 and outlet 12 it fails with the too-large message, while
                // equal values pass.
                RuleFor(e => e.OutletPressure)
                    .Cascade(CascadeMode.StopOnFirstFailure)
                    .LessThanOrEqualTo(e => e.InletPressure??99999M)
                    .When(e => e.InletPressure.HasValue && e.OutletPressure.HasValue)
                    .WithMessage(_ => General.CASE_OUTLET_PRESSURE_TOO_LARGE);

                RuleFor(e => e.Temperature).TemperatureValid(e=> e.GetTemperature())
                    .When(e=> e.Temperature.HasValue)
                    .WithName(_ => General.TEMPERATURE);

                // Unlike the operating values above, the fluid-dependent rules have no HasValue
                // guard. They run whenever their IsVapor condition holds; an empty field hands the
                // validator null.
                RuleFor(e => e.CriticalTemperature).TemperatureValid(e=> e.CriticalTemperature.HasValue ? e.GetCriticalTemperature() : null)
                    .When(e=> e.IsVapor)
                    .WithName(_ => General.CRITICAL_TEMPERATURE);

                // For any case that is not vapor, CriticalPressureTPG below takes the place of
                // this field, and both report under the same display name.
                RuleFor(e => e.CriticalPressure).PressureValid(e => e.CriticalPressure.HasValue ? e.GetCriticalPressure() : null)
                    .When(e=> e.IsVapor)
                    .WithName(_ => General.CRITICAL_PRESSURE);

                RuleFor(e => e.CriticalPressureTPG).PressureValid(e => e.CriticalPressureTPG.HasValue ? e.GetCriticalPressureTPG() : null)
                    .When(e => !e.IsVapor)
                    .WithName(_ => General.CRITICAL_PRESSURE);

                // From here the plain and TPG rules alternate: a vapor case runs the first of each
                // pair, and any other case, including one with no ValveSizing, runs only the TPG
                // one.
                RuleFor(e => e.SpecificGravity)
                    .GreaterThan(0)
                    .When(e => e.IsVapor)
                    .WithName(_ => General.SPECIFIC_GRAVITY);

                RuleFor(e => e.SpecificGravityTPG)
                    .GreaterThan(0)
                    .When(e => !e.IsVapor)
                    .WithName(_ => General.SPECIFIC_GRAVITY);

                RuleFor(e => e.MolecularMass)
                    .GreaterThan(0)
                    .When(e => e.IsVapor)
                    .WithName(_ => General.MOLECULAR_WEIGHT);

                RuleFor(e => e.MolecularMassTPG)
                    .GreaterThan(0)
                    .When(e => !e.IsVapor)
                    .WithName(_ => General.MOLECULAR_WEIGHT);

                RuleFor(e => e.Viscosity)
                    .GreaterThan(0)
                    .When(e => e.IsVapor)
                    .WithName(_ => General.VISCOSITY);

                RuleFor(e => e.ViscosityTPG)
                    .GreaterThan(0)
                    .When(e => !e.IsVapor)
                    .WithName(_ => General.VISCOSITY);

                RuleFor(e => e.SpecificHeatsRatio)
                    .GreaterThan(0)
                    .When(e => e.IsVapor)
                    .WithName(_ => General.SPECIFIC_HEATS_RATIO);

                RuleFor(e => e.VaporPressure).PressureValid(e=> e.VaporPressure.HasValue ? e.GetVaporPressure() : null)
                    .When(e=> e.IsVapor)
                    .WithName(_ => General.VAPOR_PRESSURE);

                RuleFor(e => e.Compressibility)
                    .GreaterThan(0)
                    .When(e => e.IsVapor)
                    .WithName(_ => General.COMPRESSIBILITY);      
            }
        } 
        

        /// <summary>
        /// Builds a new Validator, with all its rules, on each call rather than sharing one
        /// instance.
        /// </summary>
        public override IValidator<ValveSizingCase> GetDefaultValidator() { return new Validator(); }
        #endregion


		#region Properties
        public int ValveSizingCaseID
        {
            get { return _ValveSizingCaseID; }
            set { SetField(ref _ValveSizingCaseID, value, () => ValveSizingCaseID); }
        }
        /// <summary>
        /// ValveSizingID and ValveSizing are set separately and neither setter touches the other's
        /// field, so code that reattaches a case has to keep them matching itself.
        /// </summary>
        public virtual int ValveSizingID
        {
            get { return _valveSizingID; }
            set { SetField(ref _valveSizingID, value, () => ValveSizingID); }
        }

        /// <summary>
        /// XmlIgnore leaves the owner out of XML, so a case read back from XML has a null
        /// ValveSizing until it is reattached: IsVapor is then false and reading CaseId fails.
        /// ValveSizingID is still written and can be used to find the owner again.
        /// </summary>
        [XmlIgnore]
        public virtual ValveSizing ValveSizing
        {
            get { return _valveSizing; }
            set { SetField(ref _valveSizing, value, () => ValveSizing); }
        }

        /// <summary>
        /// Index is only stored here; no validator rule checks it.
        /// </summary>
        public int Index
        {
            get { return _Index; }
            set { SetField(ref _Index, value, () => Index); }
        }
        
        public String Name
        {
            get { return _Name; }
            set {base. SetField(ref _Name, value, () => Name); }
        }
        /// <summary>
        /// Every decimal setter passes the second item of ValveSizingCaseMapping.CaseDataPrecision
        /// to SetFieldWithRounding, so all case values share one precision setting from the mapping
        /// class.
        /// </summary>
        public Decimal? FlowRate
        {
            get { return _flowRate; }
            set { SetFieldWithRounding(ref _flowRate, value, ValveSizingCaseMapping.CaseDataPrecision.Item2, () => FlowRate); }
        }
        public Decimal? FlowRateTPG
        {
            get { return _flowRateTPG; }
            set { SetFieldWithRounding(ref _flowRateTPG, value, ValveSizingCaseMapping.CaseDataPrecision.Item2, () => FlowRateTPG); }
        }
        public Decimal? InletPressure
        {
            get { return _inletPressure; }
            set { SetFieldWithRounding(ref _inletPressure, value, ValveSizingCaseMapping.CaseDataPrecision.Item2, () => InletPressure); }
        }
        public Decimal? OutletPressure
        {
            get { return _outletPressure; }
            set { SetFieldWithRounding(ref _outletPressure, value, ValveSizingCaseMapping.CaseDataPrecision.Item2, () => OutletPressure); }
        }
        public Decimal? Temperature
        {
            get { return _temperature; }
            set { SetFieldWithRounding(ref _temperature, value, ValveSizingCaseMapping.CaseDataPrecision.Item2, () => Temperature); }
        }
        public Decimal? CriticalTemperature
        {
            get { return _criticalTemperature; }
            set { SetFieldWithRounding(ref _criticalTemperature, value, ValveSizingCaseMapping.CaseDataPrecision.Item2, () => CriticalTemperature); }
        }
        public Decimal? CriticalPressure
        {
            get { return _criticalPressure; }
            set { SetFieldWithRounding(ref _criticalPressure, value, ValveSizingCaseMapping.CaseDataPrecision.Item2, () => CriticalPressure); }
        }
        public Decimal? CriticalPressureTPG
        {
            get { return _criticalPressureTPG; }
            set { SetFieldWithRounding(ref _criticalPressureTPG, value, ValveSizingCaseMapping.CaseDataPrecision.Item2, () => CriticalPressureTPG); }
        }
        public Decimal? SpecificGravity
        {
            get { return _specificGravity; }
            set { SetFieldWithRounding(ref _specificGravity, value, ValveSizingCaseMapping.CaseDataPrecision.Item2, () => SpecificGravity); }
        }
        public Decimal? SpecificGravityTPG
        {
            get { return _specificGravityTPG; }
            set { SetFieldWithRounding(ref _specificGravityTPG, value, ValveSizingCaseMapping.CaseDataPrecision.Item2, () => SpecificGravityTPG); }
        }
        public Decimal? MolecularMass
        {
            get { return _molecularMass; }
            set { SetFieldWithRounding(ref _molecularMass, value, ValveSizingCaseMapping.CaseDataPrecision.Item2, () => MolecularMass); }
        }
        public Decimal? MolecularMassTPG
        {
            get { return _molecularMassTPG; }
            set { SetFieldWithRounding(ref _molecularMassTPG, value, ValveSizingCaseMapping.CaseDataPrecision.Item2, () => MolecularMassTPG); }
        }
        public Decimal? Viscosity
        {
            get { return _viscosity; }
            set { SetFieldWithRounding(ref _viscosity, value, ValveSizingCaseMapping.CaseDataPrecision.Item2, () => Viscosity); }
        }
        public Decimal? ViscosityTPG
        {
            get { return _viscosityTPG; }
            set { SetFieldWithRounding(ref _viscosityTPG, value, ValveSizingCaseMapping.CaseDataPrecision.Item2, () => ViscosityTPG); }
        }
        public Decimal? SpecificHeatsRatio
        {
            get { return _specificHeatsRatio; }
            set { SetFieldWithRounding(ref _specificHeatsRatio, value, ValveSizingCaseMapping.CaseDataPrecision.Item2, () => SpecificHeatsRatio); }
        }
        public Decimal? VaporPressure
        {
            get { return _vaporPressure; }
            set { SetFieldWithRounding(ref _vaporPressure, value, ValveSizingCaseMapping.CaseDataPrecision.Item2, () => VaporPressure); }
        }
        public Decimal? Compressibility
        {
            get { return _compressibility; }
            set { SetFieldWithRounding(ref _compressibility, value, ValveSizingCaseMapping.CaseDataPrecision.Item2, () => Compressibility); }
        }
        #endregion

        /// <summary>
        /// MemberwiseClone makes a shallow copy. The clone keeps the same ValveSizingCaseID,
        /// ValveSizingID, Index and Name and refers to the same ValveSizing object, while the
        /// nullable decimals and ActiveStep are copied by value.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }
}
