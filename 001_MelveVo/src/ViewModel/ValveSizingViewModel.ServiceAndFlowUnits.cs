/*
 * Keeps a valve sizing's fluid defaults and flow units in step with its service type and its
 * cases. Choosing a flow unit and measure pair converts every case's flow rate into the new unit,
 * crossing between mass and volume with fluid data where needed. It then stores the pair on the
 * sizing and sets the period that unit implies, which converts the rates again through FlowPeriod.
 * The two-phase gas side repeats this path with its own fluid, rates and unit fields. Unit setters
 * hold _makingChanges above zero while they work and set HasChanges when they finish.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Windows;
using GalaSoft.MvvmLight.CommandWpf;
using GongSolutions.Wpf.DragDrop;
using MelveVo.Localization;
using QuaraRen.Data;
using QuaraRen.Data.Domain;
using QuaraRen.Data.Domain.Extensions;
using QuaraRen.BELLATRO;
using QuaraRen.Units;

namespace MelveVo.ViewModel {
    public partial class ValveSizingViewModel : WorkspaceViewModel, IDataErrorInfo, IDropTarget {
        #region Properties
        /// <summary>
        /// With no fluid on the sizing, picks a default non-custom fluid by service type: a
        /// saturated steam for Steam, the fluid named DefaultFluidLiquid for Liquid and TwoPhase,
        /// and DefaultFluidGas for Gas. Names are trimmed and compared ignoring case. If nothing
        /// matches, FirstOrDefault leaves the fluid null. An existing fluid is kept, and only its
        /// change notice is raised again so bound views refresh.
        /// </summary>
        private void EnsureFluidSelected() {
            if(_sizing.Fluid == null) {
                switch(ServiceType) {
                    case ServiceTypes.Steam: Fluid = Fluids.FirstOrDefault(f => !f.IsCustomFluid && f.IsSteam && f.IsSaturated); break;
                    case ServiceTypes.Liquid: case ServiceTypes.TwoPhase: Fluid = Fluids.FirstOrDefault(f => !f.IsCustomFluid && f.Name.Trim().Equals(DefaultFluidLiquid, StringComparison.CurrentCultureIgnoreCase)); break;
                    case ServiceTypes.Gas: Fluid = Fluids.FirstOrDefault(f => !f.IsCustomFluid && f.Name.Trim().Equals(DefaultFluidGas, StringComparison.CurrentCultureIgnoreCase)); break;
                    // Any service type other than the four listed throws.
                    default: throw new ArgumentOutOfRangeException("value");
                }
            } else {
                RaisePropertyChanged(() => Fluid);
            }

            // Only two-phase service has a gas-side fluid, and it is defaulted to DefaultFluidGas
            // in the same way.
            if(ServiceType == ServiceTypes.TwoPhase) {
                if (_sizing.FluidTPG == null) {
                    FluidTPG = FluidsTPG.FirstOrDefault(f => !f.IsCustomFluid && f.Name.Trim().Equals(DefaultFluidGas, StringComparison.CurrentCultureIgnoreCase));
                } else {
                    RaisePropertyChanged(() => FluidTPG);
                }
            }
        }

        public bool IsSteamService { get { return _sizing.ServiceType == ServiceTypes.Steam; } }

        public bool IsNotSteamService { get { return !IsSteamService; } }

        public bool IsLiquidService { get { return _sizing.ServiceType == ServiceTypes.Liquid; } }

        /// <summary>
        /// TwoPhase counts as both a liquid and a gas service. IsAnyLiquidService and
        /// IsAnyGasService are true for it, while IsLiquidService and IsGasService are false.
        /// </summary>
        public bool IsAnyLiquidService { get { return _sizing.ServiceType == ServiceTypes.Liquid || _sizing.ServiceType == ServiceTypes.TwoPhase; } }

        public bool IsGasService { get { return _sizing.ServiceType == ServiceTypes.Gas; } }

        public bool IsAnyGasService { get { return _sizing.ServiceType == ServiceTypes.Gas || _sizing.ServiceType == ServiceTypes.TwoPhase; } }

        public bool IsTwoPhase { get { return _sizing.ServiceType == ServiceTypes.TwoPhase; } }

        private List<TranslatedString<ServiceTypes>> TranslatedServiceTypes { get { return _translatedServiceTypes; } }

        /// <summary>
        /// Picks the cached list of unit and measure pairs offered for the service type. TwoPhase's
        /// main flow uses the liquid list, while its gas side always uses the gas list through
        /// FlowAndMeasureUnitsTPG. Any other type throws.
        /// </summary>
        public List<TranslatedString<Tuple<FlowUnits, GasFlowMeasures>>> FlowAndMeasureUnits {
            get {
                switch(_sizing.ServiceType) {
                    case ServiceTypes.Steam: return DataCache.FlowAndMeasureUnitsSteam;
                    case ServiceTypes.Liquid:
                    case ServiceTypes.TwoPhase: return DataCache.FlowAndMeasureUnitsLiquid;
                    case ServiceTypes.Gas: return DataCache.FlowAndMeasureUnitsGas;
                    default: throw new ArgumentOutOfRangeException();
                }
            }
        }

        public List<TranslatedString<Tuple<FlowUnits, GasFlowMeasures>>> FlowAndMeasureUnitsTPG { get { return DataCache.FlowAndMeasureUnitsGas; } }
        #endregion

        #region Methods
        /// <summary>
        /// Returns the period a unit implies, for example Barrel gives Day, Gallon gives Minute and
        /// Litre gives Second. Null means the unit sets no fixed period. Any unit not listed throws.
        /// </summary>
        private TimeUnits? GetPeriodForFlowUnit(FlowUnits unit) {
            switch(unit) {
                case FlowUnits.MMCubicFoot: case FlowUnits.Barrel: return TimeUnits.Day;
                case FlowUnits.CubicFoot: case FlowUnits.CubicMeter: return TimeUnits.Hour;
                case FlowUnits.Gallon: return TimeUnits.Minute;
                case FlowUnits.CubicInch: case FlowUnits.Litre: return TimeUnits.Second;
                // Mass units return null, so switching to pound or kilogram keeps whatever period
                // is already set.
                case FlowUnits.Pound: case FlowUnits.Kilogram: return null;
                default: throw new ArgumentOutOfRangeException("unit");
            }
        }
        #endregion
        /// <summary>
        /// The getter finds the list entry whose tag matches the sizing's stored unit and measure
        /// and caches that tuple. Later reads return the same instance, which the setter's
        /// reference checks compare against.
        /// </summary>
        public Tuple<FlowUnits, GasFlowMeasures> FlowAndMeasureUnit {
            get {
                if (_flowAndMeasureUnit == null) {
                    _flowAndMeasureUnit = FlowAndMeasureUnits.FirstOrDefault(t => t.Tag.Item1 == _sizing.FlowUnit.Unit && t.Tag.Item2 == _sizing.FlowUnit.Measure).Tag;
                }

                return _flowAndMeasureUnit;
            }

            set {
                // A null value asks for a resync rather than a change. If the stored pair is in
                // the current list, the cache points at that entry. Otherwise the service type's
                // default units are applied and HasChanges is marked.
                if (value == null) {
                    TranslatedString<Tuple<FlowUnits, GasFlowMeasures>> curr = FlowAndMeasureUnits.FirstOrDefault(t => t.Tag.Item1 == _sizing.FlowUnit.Unit && t.Tag.Item2 == _sizing.FlowUnit.Measure);
                    if (curr != null) {
                        Tuple<FlowUnits, GasFlowMeasures> fm = curr.Tag;
                        // The cache already holds this entry, so the notice is only raised again
                        // to make a binding that pushed null show the current item.
                        if (ReferenceEquals(fm, _flowAndMeasureUnit)) {
                            RaisePropertyChanged(() => FlowAndMeasureUnit);
                            return;
                        }
                        _flowAndMeasureUnit = fm;
                        RaisePropertyChanged(() => FlowAndMeasureUnit);
                    } else {
                        SetDefaultFlowUnitsForServiceType(_sizing);
                        // Single throws if the default units are absent from the list or appear in
                        // it twice.
                        _flowAndMeasureUnit = FlowAndMeasureUnits.Single(t => t.Tag.Item1 == _sizing.FlowUnit.Unit && t.Tag.Item2 == _sizing.FlowUnit.Measure).Tag;
                        RaisePropertyChanged(() => FlowAndMeasureUnit);
                        HasChanges = true;
                    }

                    return;
                }

                // A change is detected by reference against the cached tuple, not by comparing its
                // items.
                if (!ReferenceEquals(_flowAndMeasureUnit, value)) {
                    // The counter stays raised for the whole conversion and the nested FlowPeriod
                    // set. The finally block lowers it even when something throws.
                    _makingChanges++;
                    try {
                        // Rates are converted only when ShouldConvert, given whether any case
                        // holds a rate, returns true. Otherwise the numbers are kept as they are
                        // and read in the new unit.
                        if (ShouldConvert(_sizing.ValveSizingCases.Any(c => c.FlowRate.HasValue))) {
                            foreach (ValveSizingCase c in _sizing.ValveSizingCases) {
                                if (c.FlowRate.HasValue) {
                                    try {
                                        // Moving between mass and volume needs fluid data.
                                        // ToMassFlow or ToVolumeFlow uses the fluid, its state and
                                        // the case's molecular mass, temperature, inlet pressure,
                                        // compressibility and specific gravity. ConvertUnitsTo
                                        // then handles the rest.
                                        bool currFlowMass = Flow.IsFlowUnitMassFlow(_sizing.FlowUnit.Unit);
                                        bool nextFlowMass = Flow.IsFlowUnitMassFlow(value.Item1);

                                        Flow f = new Flow(c.FlowRate, _sizing.FlowUnit.Unit, _sizing.FlowUnit.Period, _sizing.FlowUnit.Measure);
                                        if (currFlowMass != nextFlowMass) {
                                            if (nextFlowMass) {
                                                f = f.ToMassFlow(Fluid, FluidState, (double?)c.MolecularMass, c.GetTemperature(), c.GetInletPressure(), (double?)c.Compressibility, (double?)c.SpecificGravity);
                                            } else {
                                                f = f.ToVolumeFlow(Fluid, FluidState, (double?)c.MolecularMass, c.GetTemperature(), c.GetInletPressure(), (double?)c.Compressibility, (double?)c.SpecificGravity);
                                            }
                                        }

                                        // The rate is still per the old period at this point,
                                        // because the period is changed further down.
                                        c.FlowRate = f.ConvertUnitsTo(value.Item1).ValueAsDec;
                                    } catch (Exception ex) {
                                        // A rate that can't be converted is cleared, so it is not read in the new unit.
                                        c.FlowRate = null;
                                        MessageBox.Show("Can't perform conversion. " + ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                                    }
                                }
                            }
                        }

                        // The new unit is stored only after all rates are converted, because every
                        // Flow above is built from the old unit held here.
                        _sizing.FlowUnit.SetUnitAndMeasure(value.Item1, value.Item2);
                        
                        // The cache is set before the period change so any reads during
                        // FlowPeriod's work see the new pair.
                        _flowAndMeasureUnit = value;
                        RaisePropertyChanged(() => FlowAndMeasureUnit);

                        // The period change converts the rates a second time, now in the new unit.
                        // For example, a rate of 120 per hour moved to Gallon becomes 2 per minute
                        // once the Minute period applies.
                        TimeUnits? period = GetPeriodForFlowUnit(_flowAndMeasureUnit.Item1);
                        if (period != null) FlowPeriod = period.Value;
                    } finally {
                        _makingChanges--;
                    }

                    // This is set only when the pair actually changed and nothing escaped the
                    // block above.
                    HasChanges = true;
                }
            }
        }

        /// <summary>
        /// Converts each case's rate from the stored period to the new one in the current unit and
        /// measure. A failed conversion shows a message and leaves that case's rate as it was.
        /// </summary>
        public TimeUnits FlowPeriod {
            get { return _sizing.FlowUnit.Period; }

            set {
                if (_sizing.FlowUnit.Period != value) {
                    if (ShouldConvert(_sizing.ValveSizingCases.Any(c => c.FlowRate.HasValue))) {
                        foreach (ValveSizingCase c in _sizing.ValveSizingCases) {
                            if (c.FlowRate.HasValue) {
                                try {
                                    c.FlowRate = new Flow(c.FlowRate, _sizing.FlowUnit.Unit, _sizing.FlowUnit.Period, _sizing.FlowUnit.Measure).ConvertPeriodTo(value).ValueAsDec;
                                } catch (Exception ex) {
                                    MessageBox.Show("Can't perform conversion. " + ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                                }
                            }
                        }
                    }

                    // The period is stored after the loop, because each conversion reads the old
                    // period from here.
                    _sizing.FlowUnit.Period = value;
                    RaisePropertyChanged(() => FlowPeriod);
                }
            }
        }

        /// <summary>
        /// The getter has no cache and looks the pair up on every read, throwing through Single if
        /// it is missing or duplicated. The setter compares unit and measure by value.
        /// </summary>
        public Tuple<FlowUnits, GasFlowMeasures> FlowAndMeasureUnitTPG {
            get { return FlowAndMeasureUnitsTPG.Single(t => t.Tag.Item1 == _sizing.FlowUnitTPG.Unit && t.Tag.Item2 == _sizing.FlowUnitTPG.Measure).Tag; }

            set {
                if (_sizing.FlowUnitTPG.Unit != value.Item1 || _sizing.FlowUnitTPG.Measure != value.Item2) {
                    _makingChanges++;
                    try {
                        if (ShouldConvert(_sizing.ValveSizingCases.Any(c => c.FlowRateTPG.HasValue))) {
                            foreach (ValveSizingCase c in _sizing.ValveSizingCases) {
                                if (c.FlowRateTPG.HasValue) {
                                    try {
                                        bool currFlowMass = Flow.IsFlowUnitMassFlow(_sizing.FlowUnitTPG.Unit);
                                        bool nextFlowMass = Flow.IsFlowUnitMassFlow(value.Item1);

                                        Flow f = new Flow(c.FlowRateTPG, _sizing.FlowUnitTPG.Unit, _sizing.FlowUnitTPG.Period, _sizing.FlowUnitTPG.Measure);
                                        if (currFlowMass != nextFlowMass) {
                                            if (nextFlowMass) {
                                                // The gas side uses FluidTPG, its fluid state,
                                                // MolecularMassTPG and SpecificGravityTPG, while
                                                // temperature, inlet pressure and compressibility
                                                // are shared with the main flow.
                                                f = f.ToMassFlow(FluidTPG, FluidStateTPG, (double?)c.MolecularMassTPG, c.GetTemperature(), c.GetInletPressure(), (double?)c.Compressibility, (double?)c.SpecificGravityTPG);
                                            } else {
                                                f = f.ToVolumeFlow(FluidTPG, FluidStateTPG, (double?)c.MolecularMassTPG, c.GetTemperature(), c.GetInletPressure(), (double?)c.Compressibility, (double?)c.SpecificGravityTPG);
                                            }
                                        }

                                        c.FlowRateTPG = f.ConvertUnitsTo(value.Item1).ValueAsDec;
                                    } catch (Exception ex) {
                                        // A rate that can't be converted is cleared, so it is not read in the new unit.
                                        c.FlowRateTPG = null;
                                        MessageBox.Show("Can't perform conversion. " + ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                                    }
                                }
                            }
                        }

                        // Stored only after the loop, because each Flow above reads the old
                        // gas-side unit.
                        _sizing.FlowUnitTPG.SetUnitAndMeasure(value.Item1, value.Item2);

                        RaisePropertyChanged(() => FlowAndMeasureUnitTPG);

                        {
                            // The gas side takes its implied period through FlowPeriodTPG, which
                            // converts the gas rates again. Mass units leave the period as it is.
                            TimeUnits? period = GetPeriodForFlowUnit(value.Item1);
                            if (period != null) FlowPeriodTPG = period.Value;
                        }
                    } finally {
                        _makingChanges--;
                    }

                    HasChanges = true;
                }
            }
        }

        /// <summary>
        /// Mirrors FlowPeriod for the gas side: it converts each case's FlowRateTPG to the new
        /// period, then stores the period.
        /// </summary>
        public TimeUnits FlowPeriodTPG {
            get { return _sizing.FlowUnitTPG.Period; }

            set {
                if (_sizing.FlowUnitTPG.Period != value) {
                    if (ShouldConvert(_sizing.ValveSizingCases.Any(c => c.FlowRateTPG.HasValue))) {
                        foreach (ValveSizingCase c in _sizing.ValveSizingCases) {
                            if (c.FlowRateTPG.HasValue) {
                                try {
                                    c.FlowRateTPG = new Flow(c.FlowRateTPG, _sizing.FlowUnitTPG.Unit, _sizing.FlowUnitTPG.Period, _sizing.FlowUnitTPG.Measure).ConvertPeriodTo(value).ValueAsDec;
                                } catch (Exception ex) {
                                    MessageBox.Show("Can't perform conversion. " + ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                                }
                            }
                        }
                    }

                    _sizing.FlowUnitTPG.Period = value;
                    RaisePropertyChanged(() => FlowPeriodTPG);
                }
            }
        }

        /// <summary>
        /// The pressure unit and gauge flag pairs come from the shared DataCache and are the same
        /// for every sizing and service type.
        /// </summary>
        public static List<TranslatedString<Tuple<PressureUnits, bool>>> PressureAndGaugeUnits { get { return DataCache.PressureAndGaugeUnits; } }
    }
}
