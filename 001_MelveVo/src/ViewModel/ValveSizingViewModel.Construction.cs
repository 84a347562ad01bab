/*
 * Wraps a ValveSizing entity that a VelbevoEntities context must already be tracking, and keeps
 * the view in step with it. The constructor sets up one observer on the sizing and one on each of
 * its unit objects, so that edits mark the sizing changed and refresh the dependent unit display
 * properties. It then builds a case view model and a results view model for each stored case and
 * runs a first calculation. The ServiceType setter moves flow units, fluid and per-case values
 * between the liquid fields and the two-phase (TPG) fields before it switches the type.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using MelveVo.Localization;
using QuaraRen.Data.Domain;
using QuaraRen.Data.Domain.ComplexTypes;
using System.Windows;
using System.ComponentModel;
using QuaraRen;
using Tuple = System.Tuple;
using QuaraRen.BELLATRO;
using QuaraRen.Units;
using GongSolutions.Wpf.DragDrop;
using System.Windows.Controls;

namespace MelveVo.ViewModel
{
    public partial class ValveSizingViewModel : WorkspaceViewModel, IDataErrorInfo, IDropTarget
    {
        /// <summary>
        /// Initializes a new instance of the ValveSizingViewModel class.
        /// </summary>
        public ValveSizingViewModel(ValveSizing v, VelbevoEntities context)
        {

            if (v == null)
                throw new ArgumentNullException("v");
            if (context == null)
                throw new ArgumentNullException("context");

            // test to ensure context is tracking sizing
            try
            {
                // Any exception thrown here is rethrown with a message naming the tracking
                // requirement, and the original is kept as the inner exception.
                context.Entry(v);
            }
            catch (Exception ex)
            {
                throw new Exception("ValveSizing must be tracked by DBContext!", ex);
            }

            _sizing = v;
            _context = context;

            // Stays true while the cases are loaded and the fluid data is refreshed, and is
            // cleared before the first Calculate call.
            _inConstructor = true;

            _modelObserver = new PropertyObserver<ValveSizing>(_sizing);
            // The handler registered without a property selector receives every property change on
            // the sizing and routes it through OnModelPropertyChanged.
            _modelObserver.RegisterHandler(new Action<ValveSizing, string>(OnModelPropertyChanged))
                .RegisterHandler(
                (e) => e.TagNumber,
                (e) =>
                    {
                        // DisplayName is built from TagNumber, so a rename must refresh the tab
                        // title as well as flag the change.
                        HasChanges = true;
                        RaisePropertyChanged(() => DisplayName);
                    })
                .RegisterHandler((e) => e.FlowUnit, (e) =>
                {
                    // The unit observers below are built over the unit instances present at
                    // construction. If one of these objects were replaced, its observer would keep
                    // watching the old instance, so a replacement throws instead.
                    throw new NotSupportedException("Didn't expect complex type to change!");
                })
                .RegisterHandler((e) => e.FlowUnitTPG, (e) =>
                {
                    throw new NotSupportedException("Didn't expect complex type to change!");
                })
                .RegisterHandler((e) => e.PressureUnit, (e) =>
                {
                    throw new NotSupportedException("Didn't expect complex type to change!");
                })
                .RegisterHandler((e) => e.VaporPressureUnit, (e) =>
                {
                    throw new NotSupportedException("Didn't expect complex type to change!");
                })
                .RegisterHandler((e) => e.CriticalPressureUnit, (e) =>
                {
                    throw new NotSupportedException("Didn't expect complex type to change!");
                });

            _flowUnitObserver = new PropertyObserver<FlowUnit>(_sizing.FlowUnit);
            // Every change to the flow unit marks the sizing changed, and a change to Unit or
            // Measure also refreshes the combined display text.
            _flowUnitObserver.RegisterHandler((e) =>
            {
                HasChanges = true;
            })
                .RegisterHandler((e) => e.Unit, (e) => RaisePropertyChanged(() => FlowAndMeasureUnit))
                .RegisterHandler((e) => e.Measure, (e) => RaisePropertyChanged(() => FlowAndMeasureUnit));
            _flowUnitTPGObserver = new PropertyObserver<FlowUnit>(_sizing.FlowUnitTPG);
            _flowUnitTPGObserver.RegisterHandler((e) =>
            {
                HasChanges = true;
            })
                .RegisterHandler((e) => e.Unit, (e) => RaisePropertyChanged(() => FlowAndMeasureUnitTPG))
                .RegisterHandler((e) => e.Measure, (e) => RaisePropertyChanged(() => FlowAndMeasureUnitTPG));

            _pressureUnitObserver = new PropertyObserver<PressureUnit>(_sizing.PressureUnit);
            _pressureUnitObserver.RegisterHandler((e) =>
            {
                HasChanges = true;
            })
                .RegisterHandler((e) => e.Unit, (e) =>
                    {
                        // PressureUnitTranslated depends on the same two unit fields, so it is
                        // raised next to PressureAndGaugeUnit.
                        RaisePropertyChanged(() => PressureAndGaugeUnit);
                        RaisePropertyChanged(() => PressureUnitTranslated);
                    })
                .RegisterHandler((e) => e.Gauge, (e) =>
                    {
                        RaisePropertyChanged(() => PressureAndGaugeUnit);
                        RaisePropertyChanged(() => PressureUnitTranslated);
                    });
            _vaporPressureUnitObserver = new PropertyObserver<PressureUnit>(_sizing.VaporPressureUnit);
            _vaporPressureUnitObserver.RegisterHandler((e) =>
            {
                HasChanges = true;
            })
                .RegisterHandler((e) => e.Unit, (e) => RaisePropertyChanged(() => VaporPressureAndGaugeUnit))
                .RegisterHandler((e) => e.Gauge, (e) => RaisePropertyChanged(() => VaporPressureAndGaugeUnit));
            _criticalPressureUnitObserver = new PropertyObserver<PressureUnit>(_sizing.CriticalPressureUnit);
            _criticalPressureUnitObserver.RegisterHandler((e) =>
            {
                HasChanges = true;
            })
                .RegisterHandler((e) => e.Unit, (e) => RaisePropertyChanged(() => CriticalPressureAndGaugeUnit))
                .RegisterHandler((e) => e.Gauge, (e) => RaisePropertyChanged(() => CriticalPressureAndGaugeUnit));



            // load sizing cases
            _sizing.ValveSizingCases.CollectionChanged += new NotifyCollectionChangedEventHandler(OnValveSizingCasesChanged);
            // Each case gets a view model and a paired results view model, so _sizingCases and
            // _sizingResults stay the same length and in the same order: the cases' stored Index order.
            foreach (ValveSizingCase c in _sizing.ValveSizingCases.OrderBy(x => x.Index))
            {
                // Case property changes are watched one by one, because the collection's
                // CollectionChanged event reports only additions, removals and moves.
                c.PropertyChanged += new PropertyChangedEventHandler(ValveSizingCasesOnPropertyChanged);
                _sizingCases.Add(new ValveSizingCaseViewModel(c, this));
                // Each results view model starts with a new, empty SizingResult and is tied to the
                // case view model just added.
                _sizingResults.Add(new ValveSizingResultsViewModel(new SizingResult(), _sizingCases.Last(), this));
            }
            // Attached after the loop, so the initial adds above don't fire
            // OnSizingCasesCollectionChanged.
            _sizingCases.CollectionChanged += new NotifyCollectionChangedEventHandler(OnSizingCasesCollectionChanged);

            RefreshCvInfo();

            // Fluid data is refreshed only for a saved sizing (ValveSizingID above zero) that uses
            // no custom fluid and has no fluid data override.
            if (!HasAnyCustomFluid && !FluidDataOverride && _sizing.ValveSizingID > 0)
                UpdateCasesForFluid();

            _inConstructor = false;

            // An unsaved sizing (ValveSizingID of zero or less) is calculated with true, and a
            // saved one with false.
            if (_sizing.ValveSizingID <= 0)
            {
                Calculate(true);
            }
            else
            {
                Calculate(false);
            }
        }

        /// <summary>
        /// Any change to the sizing marks it changed, except its validator being replaced.
        /// </summary>
        private void OnModelPropertyChanged(ValveSizing sizing, string propertyName)
        {
            // Replacing ObjectValidator is the only change that is not counted as a user edit.
            if (propertyName != MembersOf<ValveSizing>.GetName(x => x.ObjectValidator))
                HasChanges = true;
        }

        #region Properties

        public ValveSizing Model
        {
            get { return _sizing; }
        }

        public bool HasError
        {
            // Reads the model's own error state directly, without using IsValid or
            // ValidationErrors.
            get { return _sizing.HasError; }
        }

        public bool IsValid
        {
            get { return _isValid; }
            set
            {
                if (_isValid != value)
                {
                    _isValid = value;
                    RaisePropertyChanged(() => IsValid);
                }
            }
        }
        public string ValidationErrors
        {
            get { return _validationErrors; }
            set
            {
                if (_validationErrors != value)
                {
                    _validationErrors = value;
                    RaisePropertyChanged(() => ValidationErrors);
                }
            }
        }

        /// <summary>
        /// The setter calls Calculate(false) every time it is given true, even when the flag was
        /// already set, so each reported edit triggers a recalculation. Clearing the flag never
        /// recalculates.
        /// </summary>
        public bool HasChanges
        {
            get { return _hasChanges; }
            set
            {
                if (value != _hasChanges)
                {
                    _hasChanges = value;
                    RaisePropertyChanged(() => HasChanges);
                    RaisePropertyChanged(() => DisplayName);
                }

                if (value)
                    Calculate(false);
            }
        }

        /// <summary>
        /// Returns true only when values are present, no service type change is in progress, and
        /// the ConvertUnits setting is not "N". A setting of "Y" converts without asking, and any
        /// other value shows a Yes/No prompt that defaults to Yes. For example, "Y" with values set
        /// returns true, while any setting returns false while the ServiceType setter runs.
        /// </summary>
        private bool ShouldConvert(bool anyValuesSet)
        {
            if (anyValuesSet && !_changingServiceType && MelveVo.Properties.Settings.Default.ConvertUnits != "N")
            {
                if (MelveVo.Properties.Settings.Default.ConvertUnits == "Y" || MessageBox.Show(General.CONVERT_PROMPT, General.CONVERT_TITLE, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes) == MessageBoxResult.Yes)
                {
                    return true;
                }
            }

            return false;
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (value == _isSelected) { return; }

                _isSelected = value;
                this.RaisePropertyChanged(() => IsSelected);
            }
        }

        public override string DisplayName
        {
            get
            {
                // A null TagNumber shows "<no name>". Unsaved changes add a trailing star, so
                // "FV-101" with changes reads "FV-101*".
                return (_sizing.TagNumber ?? "<no name>") + (_hasChanges ? "*" : "");
            }
            protected set
            {
                // The title is always derived from TagNumber and HasChanges, so it cannot be
                // assigned.
                throw new NotSupportedException();
            }
        }

        public QuaraRen.BELLATRO.ServiceTypes ServiceType
        {
            get { return _sizing.ServiceType; }
            set
            {
                if (_sizing.ServiceType != value)
                {
                    // _changingServiceType makes ShouldConvert return false while the units are
                    // copied below. _makingChanges is a counter, so nested updates keep it above
                    // zero until the outermost one finishes.
                    _changingServiceType = true;
                    _makingChanges++;
                    try
                    {
                        // Entering Liquid takes the flow unit, measure and period from the
                        // two-phase unit. Case values are copied over only when the old type is
                        // TwoPhase. For example, Gas to Liquid copies the flow unit alone.
                        if (value == ServiceTypes.Liquid)
                        {
                            _sizing.FlowUnit.SetUnitAndMeasure(_sizing.FlowUnitTPG.Unit, _sizing.FlowUnitTPG.Measure);
                            _sizing.FlowUnit.Period = _sizing.FlowUnitTPG.Period;

                            if (_sizing.ServiceType == ServiceTypes.TwoPhase)
                            {
                                // The assignment goes through the Fluid property rather than the
                                // model field, so that property's own handling runs.
                                Fluid = _sizing.FluidTPG;
                                for (int i = 0; i < _sizing.ValveSizingCases.Count; i++)
                                {
                                    _sizing.ValveSizingCases[i].FlowRate = _sizing.ValveSizingCases[i].FlowRateTPG;
                                    _sizing.ValveSizingCases[i].CriticalPressure = _sizing.ValveSizingCases[i].CriticalPressureTPG;
                                    _sizing.ValveSizingCases[i].Viscosity = _sizing.ValveSizingCases[i].ViscosityTPG;
                                    _sizing.ValveSizingCases[i].MolecularMass = _sizing.ValveSizingCases[i].MolecularMassTPG;
                                    _sizing.ValveSizingCases[i].SpecificGravity = _sizing.ValveSizingCases[i].SpecificGravityTPG;
                                }
                            }
                        }
                        else if (_sizing.ServiceType == ServiceTypes.Liquid)
                        {
                            // Leaving Liquid for any other type saves the liquid flow unit into
                            // the two-phase unit. Fluid and case values are also copied, but only
                            // when the new type is TwoPhase.
                            _sizing.FlowUnitTPG.SetUnitAndMeasure(_sizing.FlowUnit.Unit, _sizing.FlowUnit.Measure);
                            _sizing.FlowUnitTPG.Period = _sizing.FlowUnit.Period;

                            if (value == ServiceTypes.TwoPhase)
                            {
                                FluidTPG = _sizing.Fluid;
                                for (int i = 0; i < _sizing.ValveSizingCases.Count; i++)
                                {
                                    _sizing.ValveSizingCases[i].FlowRateTPG = _sizing.ValveSizingCases[i].FlowRate;
                                    _sizing.ValveSizingCases[i].CriticalPressureTPG = _sizing.ValveSizingCases[i].CriticalPressure;
                                    _sizing.ValveSizingCases[i].ViscosityTPG = _sizing.ValveSizingCases[i].Viscosity;
                                    _sizing.ValveSizingCases[i].MolecularMassTPG = _sizing.ValveSizingCases[i].MolecularMass;
                                    _sizing.ValveSizingCases[i].SpecificGravityTPG = _sizing.ValveSizingCases[i].SpecificGravity;
                                }
                            }
                        }
                        // Two-phase service switches a solve-for-flow sizing to solving for the
                        // coefficient.
                        if (value == ServiceTypes.TwoPhase)
                        {
                            if (SolveForFlow)
                                SolveForCoefficient = true;
                        }

                        // The model is updated only after all values are copied, so the copies
                        // above read the old type's fields. Every service-dependent flag is then
                        // raised, because any of them may flip with the new type.
                        _sizing.ServiceType = value;
                        RaisePropertyChanged(() => ServiceType);
                        RaisePropertyChanged(() => FlowAndMeasureUnits);
                        RaisePropertyChanged(() => FlowAndMeasureUnit);
                        RaisePropertyChanged(() => FlowAndMeasureUnitTPG);
                        RaisePropertyChanged(() => IsSteamService);
                        RaisePropertyChanged(() => IsNotSteamService);
                        RaisePropertyChanged(() => IsLiquidService);
                        RaisePropertyChanged(() => IsAnyLiquidService);
                        RaisePropertyChanged(() => IsGasService);
                        RaisePropertyChanged(() => IsAnyGasService);
                        RaisePropertyChanged(() => IsTwoPhase);
                        // The cached fluid list is cleared before Fluids is raised, and
                        // EnsureFluidSelected then runs against the new service type.
                        _fluids = null;
                        RaisePropertyChanged(() => Fluids);

                        EnsureFluidSelected();
                    }
                    finally
                    {
                        // These flags are reset even if a copy above throws, so later unit changes
                        // are not left blocked from conversion.
                        _changingServiceType = false;
                        _makingChanges--;
                    }
                    // This line sits after the finally block, so it runs only when the switch
                    // completes. Its recalculation then runs with _makingChanges already back to
                    // its previous value.
                    HasChanges = true;
                }
            }
        }

        #endregion
    }
}
