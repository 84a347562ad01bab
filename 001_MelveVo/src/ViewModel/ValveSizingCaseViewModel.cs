/*
 * Wraps one valve sizing case model for the view, tracks whether it has been edited and keeps its
 * fluid data in step with its inputs. A property observer on the parent view model re-raises Model
 * whenever a unit or flow period changes. A second observer on the case marks HasChanges on any
 * property change. For pressure, temperature and critical properties it also asks the parent to
 * recompute fluid data through UpdateCaseForFluid. PressureDrop is derived from the inlet and
 * outlet pressures, and writing it moves one of them. The _settingPressureDrop flag is shared
 * between that setter and the pressure handlers so the drop is raised once per write.
 */
using System;

using QuaraRen.Data.Domain;
using QuaraRen;
using GalaSoft.MvvmLight.CommandWpf;
using FluentValidation;
using Fluent;
using QuaraRen.Data;
using QuaraRen.Data.Domain.Extensions;
using System.Data.Entity;

namespace MelveVo.ViewModel
{
    public class ValveSizingCaseViewModel : GalaSoft.MvvmLight.ViewModelBase
    {
        #region Fields

        /// <summary>
        /// Set once in the constructor, so both observers and Model always refer to the same case
        /// instance.
        /// </summary>
        readonly ValveSizingCase _caseData;

        PropertyObserver<ValveSizingCase> _modelObserver;
        readonly ValveSizingViewModel _parentVM;
        PropertyObserver<ValveSizingViewModel> _parentVMObserver;

        #endregion

        #region Constructor

        public ValveSizingCaseViewModel(ValveSizingCase caseData, ValveSizingViewModel parentVM)
        {
            _caseData = caseData;

            #region Parent ValveSizingViewModel

            _parentVM = parentVM;

            // Every handler raises Model rather than a specific property, so all bindings that go
            // through Model re-evaluate when any listed unit changes.
            _parentVMObserver = new PropertyObserver<ValveSizingViewModel>(_parentVM)
                .RegisterHandler(e => e.FlowAndMeasureUnit, e => RaisePropertyChanged(() => Model))
                .RegisterHandler(e => e.FlowPeriod, e => RaisePropertyChanged(() => Model))
                .RegisterHandler(e => e.FlowAndMeasureUnitTPG, e => RaisePropertyChanged(() => Model))
                .RegisterHandler(e => e.FlowPeriodTPG, e => RaisePropertyChanged(() => Model))

                .RegisterHandler(e => e.PressureAndGaugeUnit, e => RaisePropertyChanged(() => Model))
                .RegisterHandler(e => e.TemperatureUnit, e => RaisePropertyChanged(() => Model))
                .RegisterHandler(e => e.VaporPressureAndGaugeUnit, e => RaisePropertyChanged(() => Model))
                .RegisterHandler(e => e.CriticalPressureAndGaugeUnit, e => RaisePropertyChanged(() => Model))
                .RegisterHandler(e => e.CriticalTemperatureUnit, e => RaisePropertyChanged(() => Model))
                .RegisterHandler(e => e.ViscosityUnit, e => RaisePropertyChanged(() => Model));

            #endregion

            #region ValveSizingCase
            {
                // A handler with no property selector runs on any change to the case; this class
                // only ever sets HasChanges to true, and resetting it is left to callers of the
                // public setter.
                _modelObserver = new PropertyObserver<ValveSizingCase>(_caseData)
                    .RegisterHandler(e =>
                        {
                            HasChanges = true;
                        });

                _modelObserver.
                    RegisterHandler(e => e.InletPressure, delegate(ValveSizingCase e)
                    {
                        // Skipped while the PressureDrop setter is writing a pressure, because
                        // that setter raises PressureDrop itself once the write is done.
                        if (!_settingPressureDrop) RaisePropertyChanged(() => PressureDrop);
                        // With fluid data not overridden, the case is refreshed twice, first with
                        // updatePrimary true and then false, both flagged as a pressure change.
                        if (_parentVM.FluidDataOverride == false)
                        {
                            _parentVM.UpdateCaseForFluid(e,
                                updatePrimary: true, tempChanged: false, fluidChanged: false, pressureChanged: true, criticalPressureChanged: false, criticalTemperatureChanged: false);
                            // inlet pressure changed, vapor pressure data also changed            
                            _parentVM.UpdateCaseForFluid(e,
                                updatePrimary: false, tempChanged: false, fluidChanged: false, pressureChanged: true, criticalPressureChanged: false, criticalTemperatureChanged: false);
                        }
                    })

                    .RegisterHandler(e => e.OutletPressure, delegate(ValveSizingCase e)
                    {
                        // Only the drop is re-raised here; no fluid refresh is requested.
                        if (!_settingPressureDrop) RaisePropertyChanged(() => PressureDrop);
                        // outlet pressure does not change fluid data                        
                    })

                    .RegisterHandler(e => e.Temperature, delegate(ValveSizingCase e)
                    {
                        // Temperature changes density as well as vapor pressure, so tempChanged is
                        // true in both the liquid and the non-liquid refresh.
                        if (_parentVM.FluidDataOverride == false)
                        {
                            _parentVM.UpdateCaseForFluid(e,
                                updatePrimary: true, tempChanged: true, fluidChanged: false, pressureChanged: false, criticalPressureChanged: false, criticalTemperatureChanged: false);
                            // inlet temperature changed, vapor pressure data also changed
                            _parentVM.UpdateCaseForFluid(e,
                                updatePrimary: false, tempChanged: true, fluidChanged: false, pressureChanged: false, criticalPressureChanged: false, criticalTemperatureChanged: false);
                        }
                    })

                    .RegisterHandler(e => e.CriticalTemperature, delegate(ValveSizingCase e)
                    {
                        // Unlike the pressure and temperature handlers, this one ignores
                        // FluidDataOverride. It makes one refresh, and IsTwoPhase picks its
                        // target: updatePrimary is true for single-phase and false for two-phase.
                        if (_parentVM.IsTwoPhase == false)
                        {
                            _parentVM.UpdateCaseForFluid(e, updatePrimary: true, tempChanged: false, fluidChanged: false, pressureChanged: false, criticalPressureChanged: false, criticalTemperatureChanged: true);
                        }
                        else
                        {
                            _parentVM.UpdateCaseForFluid(e, updatePrimary: false, tempChanged: false, fluidChanged: false, pressureChanged: false, criticalPressureChanged: false, criticalTemperatureChanged: true);
                        }
                    })

                    .RegisterHandler(e => e.CriticalPressure, delegate(ValveSizingCase e)
                    {
                        // Only single-phase cases react to CriticalPressure; two-phase cases are
                        // refreshed from CriticalPressureTPG instead.
                        if (_parentVM.IsTwoPhase == false)
                        {
                            _parentVM.UpdateCaseForFluid(e,
                                updatePrimary: true, tempChanged: false, fluidChanged: false, pressureChanged: false, criticalPressureChanged: true, criticalTemperatureChanged: false);
                        }
                    })

                    .RegisterHandler(e => e.CriticalPressureTPG, delegate(ValveSizingCase e)
                    {
                        // Two-phase counterpart of the CriticalPressure handler; it always
                        // refreshes with updatePrimary false.
                        if (_parentVM.IsTwoPhase == true)
                        {
                            _parentVM.UpdateCaseForFluid(e,
                                updatePrimary: false, tempChanged: false, fluidChanged: false, pressureChanged: false, criticalPressureChanged: true, criticalTemperatureChanged: false);
                        }
                    });
            }
            #endregion
        }

        #endregion

        #region Public Properties

        public ValveSizingViewModel ParentVM
        {
            get { return _parentVM; }
        }

        /// <summary>
        /// The underlying Model of the Case.
        /// </summary>
        public ValveSizingCase Model
        {
            get { return _caseData; }
        }

        /// <summary>
        /// Raises a change notification only when the stored value actually flips, so setting the
        /// same value repeatedly stays quiet.
        /// </summary>
        bool _hasChanges = false;
        public bool HasChanges
        {
            get { return _hasChanges; }
            set
            {
                if(value != _hasChanges)
                {
                    _hasChanges = value;
                    RaisePropertyChanged(() => HasChanges);
                }
            }
        }

        /// <summary>
        /// Represents the difference between inlet and outlet pressures.
        /// </summary>
        public Decimal? PressureDrop
        {
            get
            {
                // Computed from the case on every read and never stored, so it always reflects the
                // current inlet and outlet pressures.
                return _caseData.GetPressureDrop();
            }
            set
            {
                // A null drop, or a case with neither pressure set, writes nothing; the
                // notification alone makes the view re-read and show the computed value again.
                if (value == null || (_caseData.InletPressure == null && _caseData.OutletPressure == null))
                    RaisePropertyChanged(() => PressureDrop);
                else if (value != PressureDrop)
                {
                    // Inlet is kept fixed when it is known: inlet 10 with drop 3 gives outlet 7.
                    // If only outlet is set, outlet 7 with drop 3 gives inlet 10.
                    try
                    {
                        _settingPressureDrop = true;

                        if (_caseData.InletPressure != null)
                            _caseData.OutletPressure = _caseData.InletPressure.Value - value.Value;
                        else
                            _caseData.InletPressure = _caseData.OutletPressure.Value + value.Value;

                        RaisePropertyChanged(() => PressureDrop);
                    }
                    catch
                    {
                    }
                    finally
                    {
                        // Cleared in finally so that later direct pressure edits raise
                        // PressureDrop again even if the write above threw.
                        _settingPressureDrop = false;
                    }
                }
            }
        }

        #endregion        

        #region Model Observer Methods

        /// <summary>
        /// True only during the pressure write inside the PressureDrop setter; read by the
        /// InletPressure and OutletPressure handlers.
        /// </summary>
        private bool _settingPressureDrop = false;

        #endregion
    }
}
