/*
 * Runs the sizing calculation for a valve sizing view model on a background worker thread and
 * brings the results back to the UI thread. Calculate and ScheduleCalculate record a request by
 * raising a counter. CalculateWait polls that counter, runs the calculation outside the lock and
 * posts only results that are still current to DataExchange. DataExchange fills SizingResults and
 * clears the cached unit labels, which are then rebuilt lazily from the first result. The request
 * counters, timestamps, disable flag and worker thread field are shared between threads under
 * _calculateSyncObj. The file also reorders cases by drag and drop, and its static helpers build a
 * new sizing with defaults and pick unique case names.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Linq.Expressions;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using FluentValidation;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;
using GongSolutions.Wpf.DragDrop;
using MelveVo.Localization;
using QuaraRen;
using QuaraRen.Data;
using QuaraRen.Data.Domain;
using QuaraRen.BELLATRO;
using QuaraRen.Units;
using Application = System.Windows.Application;
using CheckBox = System.Windows.Controls.CheckBox;
using ComboBox = System.Windows.Controls.ComboBox;
// ReSharper disable LocalVariableHidesMember
// ReSharper disable UualificationInMemberDeclarations
// ReSharper disable SuggestUseVarKeywordEvident

namespace MelveVo.ViewModel
{
    public partial class ValveSizingViewModel : WorkspaceViewModel, IDataErrorInfo, IDropTarget
    {
        /// <summary>
        /// Label for the flow unit and measure of the current results, cached until DataExchange
        /// resets it to null. The unit and measure are taken from the first result's model and
        /// looked up in the cached list for the service type; TwoPhase uses the liquid list. With
        /// no results, a placeholder with an empty text is used. If the lookup finds nothing, the
        /// field stays null and the lookup runs again on the next get.
        /// </summary>
        public TranslatedString<Tuple<FlowUnits, GasFlowMeasures>> CalculatedFlowUnitAndMeasure
        {
            get
            {
                if (_calculatedFlowUnitAndMeasure == null)
                {
                    if (_sizingResults == null || _sizingResults.Count == 0)
                    {
                        _calculatedFlowUnitAndMeasure = new TranslatedString<Tuple<FlowUnits, GasFlowMeasures>>(null, "");
                    }
                    else
                    {
                        switch (_sizing.ServiceType)
                        {
                            case ServiceTypes.Liquid:
                                _calculatedFlowUnitAndMeasure = DataCache.FlowAndMeasureUnitsLiquid.FirstOrDefault(
                                    t => t.Tag.Item1 == _sizingResults[0].Model.FlowUnit && t.Tag.Item2 == _sizingResults[0].Model.FlowMeasure);
                                break;
                            case ServiceTypes.Gas:
                                _calculatedFlowUnitAndMeasure = DataCache.FlowAndMeasureUnitsGas.FirstOrDefault(
                                    t => t.Tag.Item1 == _sizingResults[0].Model.FlowUnit && t.Tag.Item2 == _sizingResults[0].Model.FlowMeasure);
                                break;
                            case ServiceTypes.Steam:
                                _calculatedFlowUnitAndMeasure = DataCache.FlowAndMeasureUnitsSteam.FirstOrDefault(
                                    t => t.Tag.Item1 == _sizingResults[0].Model.FlowUnit && t.Tag.Item2 == _sizingResults[0].Model.FlowMeasure);
                                break;
                            case ServiceTypes.TwoPhase:
                                _calculatedFlowUnitAndMeasure = DataCache.FlowAndMeasureUnitsLiquid.FirstOrDefault(
                                    t => t.Tag.Item1 == _sizingResults[0].Model.FlowUnit && t.Tag.Item2 == _sizingResults[0].Model.FlowMeasure);
                                break;
                            default:
                                throw new ArgumentOutOfRangeException();
                        }
                    }
                }
                return _calculatedFlowUnitAndMeasure;
            }
            // Setting null clears the cache, and the notification makes bindings read the getter
            // again, which rebuilds the label.
            private set
            {
                _calculatedFlowUnitAndMeasure = value;
                RaisePropertyChanged(() => CalculatedFlowUnitAndMeasure);
            }
        }

        /// <summary>
        /// Cached flow period label from the first result; with no results it falls back to seconds
        /// with an empty text.
        /// </summary>
        public TranslatedString<TimeUnits> CalculatedFlowPeriod
        {
            get
            {
                if (_calculatedFlowPeriod == null)
                {
                    if (_sizingResults == null || _sizingResults.Count == 0)
                    {
                        _calculatedFlowPeriod = new TranslatedString<TimeUnits>(TimeUnits.Second, "");
                    }
                    else
                    {
                        _calculatedFlowPeriod = TranslatedString<TimeUnits>.UnitsEnumToTranslatedString(_sizingResults[0].Model.FlowPeriod);
                    }
                }
                return _calculatedFlowPeriod;
            }
            private set
            {
                _calculatedFlowPeriod = value;
                RaisePropertyChanged(() => CalculatedFlowPeriod);
            }
        }

        /// <summary>
        /// Cached sound-level unit text from the first result, or an empty text when there are no
        /// results.
        /// </summary>
        public TranslatedString FlowNoiseSPLUnit
        {
            get
            {
                if (_flowNoiseSPLUnit == null)
                {
                    if (_sizingResults == null || _sizingResults.Count == 0)
                    {
                        _flowNoiseSPLUnit = new TranslatedString("");
                    }
                    else
                    {
                        _flowNoiseSPLUnit = new TranslatedString(_sizingResults[0].Model.FlowNoiseSPLUnits);
                    }
                }
                return _flowNoiseSPLUnit;
            }
            private set
            {
                _flowNoiseSPLUnit = value;
                RaisePropertyChanged(() => FlowNoiseSPLUnit);
            }
        }

        /// <summary>
        /// Cached pressure-drop unit label looked up from the first result's pressure unit; without
        /// results it is psi with an empty text. A failed lookup leaves the cache null, so the
        /// lookup repeats on the next get.
        /// </summary>
        public TranslatedString<PressureUnits> PressureDropUnit
        {
            get
            {
                if (_pressureDropUnit == null)
                {
                    if (_sizingResults == null || _sizingResults.Count == 0)
                    {
                        _pressureDropUnit = new TranslatedString<PressureUnits>(PressureUnits.psi, "");
                    }
                    else
                    {
                        _pressureDropUnit = DataCache.PressureUnits.FirstOrDefault(t => t.Tag == _sizingResults[0].Model.PressureUnit);
                    }
                }
                return _pressureDropUnit;
            }
            private set
            {
                _pressureDropUnit = value;
                RaisePropertyChanged(() => PressureDropUnit);
            }
        }

        /// <summary>
        /// Cached outlet velocity unit label from the first result; with no results it defaults to
        /// feet per second with an empty text.
        /// </summary>
        public TranslatedString<VelocityUnits> OutletVelocityUnit
        {
            get
            {
                if (_outletVelocityUnit == null)
                {
                    if (_sizingResults == null || _sizingResults.Count == 0)
                    {
                        _outletVelocityUnit = new TranslatedString<VelocityUnits>(VelocityUnits.FeetPerSec, "");
                    }
                    else
                    {
                        _outletVelocityUnit = TranslatedString<VelocityUnits>.UnitsEnumToTranslatedString(_sizingResults[0].Model.VelocityUnit);
                    }
                }
                return _outletVelocityUnit;
            }
            private set
            {
                _outletVelocityUnit = value;
                RaisePropertyChanged(() => OutletVelocityUnit);
            }
        }

        /// <summary>
        /// Switches between solving for the coefficient and solving for flow. Both properties are
        /// raised because SolveForFlow is only the negation of this value. A new calculation is
        /// requested only when the value actually changes, and the worker copies _calculationType
        /// under the lock when its next run starts.
        /// </summary>
        public bool SolveForCoefficient
        {
            get { return _calculationType == CalculationType.SolveForCoefficient; }
            set
            {
                if (SolveForCoefficient != value)
                {
                    _calculationType = value ? CalculationType.SolveForCoefficient : CalculationType.SolveForFlow;
                    RaisePropertyChanged(() => SolveForCoefficient);
                    RaisePropertyChanged(() => SolveForFlow);
                    Calculate(false);
                }
            }
        }

        public bool SolveForFlow
        {
            get { return !SolveForCoefficient; }
            set { SolveForCoefficient = !value; }
        }

        /// <summary>
        /// The command is created on first access and reused after that.
        /// </summary>
        public RelayCommand CalculateCommand
        {
            get { return _calculateCommand ?? (_calculateCommand = new RelayCommand(() => Calculate(false))); }
        }

        /// <summary>
        /// Entry point for recalculation requests. Passing forReal as false makes the call do
        /// nothing. Requests are dropped while the constructor runs, while a batch of changes is in
        /// progress (_makingChanges, also used by Drop), or while the service type is changing.
        /// </summary>
        public void Calculate(bool calcPrelimCv, bool forReal = true)
        {
            if (!forReal) return;
            if (_inConstructor || _makingChanges > 0 || _changingServiceType)
                return;

            // Requests are skipped until the results collection holds one entry per case, because
            // DataExchange writes results by case position.
            if (_sizingResults.Count != _sizing.ValveSizingCases.Count)
                return;

            ScheduleCalculate();
        }

        /// <summary>
        /// Records a request without blocking. _calculateTime is set one second in the past, so the
        /// worker's condition _calculateTime &lt; Now already holds on its next poll, within about
        /// 100 ms. Each call raises _needCalculateIndex, so several quick calls lead to one
        /// calculation of the newest state. The worker thread is created only when none is running;
        /// it ends itself after 30 idle seconds, after which the next request starts a new one.
        /// </summary>
        private void ScheduleCalculate()
        {
            if (_disableCalculations)
                return;
            lock (_calculateSyncObj)
            {
                _calculateTime = DateTime.Now.AddSeconds(-1.0);
                _needCalculateIndex++;
                if (_calculateWaitThread == null)
                {
                    _calculateWaitThread = new Thread(CalculateWait);
                    _calculateWaitThread.Name = "CalculateWait for " + (Model.Project.Name ?? "<unnamed>") + " " + (Model.TagNumber ?? "<unnamed>");
                    _calculateWaitThread.Start();
                }
                // Stores the dispatcher of the calling thread, which the worker uses to post
                // results back to it.
                _calculateDispatcher = Dispatcher.CurrentDispatcher;
            }
        }

        /// <summary>
        /// Stops calculations and waits up to about five seconds for the worker thread to end.
        /// Setting _disableCalculations makes the worker quit at its next lock check and discard
        /// any results in progress. Join(1) runs under the lock with a short timeout, so the worker
        /// can still get the lock between tries.
        /// </summary>
        public void DisableCalculations()
        {
            bool interruptedThread = false;
            DateTime callTime;
            lock (_calculateSyncObj)
            {
                callTime = DateTime.Now;
                _disableCalculations = true;
            }
            for (;;)
            {
                lock (_calculateSyncObj)
                {
                    try
                    {
                        if (_calculateWaitThread == null || _calculateWaitThread.Join(1))
                            break;
                    }
                    catch
                    {
                        break;
                    }
                }
                Thread.Sleep(100);
                // If the worker has not ended 2.5 seconds after the call, it is interrupted once,
                // which wakes it if it is blocked in Thread.Sleep or Join.
                if (!interruptedThread)
                {
                    TimeSpan timeSinceCall = DateTime.Now.Subtract(callTime);
                    if (timeSinceCall.TotalSeconds > 2.5)
                    {
                        interruptedThread = true;
                        _calculateWaitThread.Interrupt();
                    }
                }
                var now = DateTime.Now;
                TimeSpan timeSinceCallTimeOut = now.Subtract(callTime);
                // After five seconds the wait gives up even if the thread is still alive.
                if (timeSinceCallTimeOut.TotalSeconds > 5.0)
                    break;
            }
        }

        /// <summary>
        /// True when every request number has already been handled, or when _calculateTime lies in
        /// the future. Both values are read under the same lock so they are seen together.
        /// </summary>
        public bool CalculationsFinished
        {
            get
            {
                bool finished;
                lock (_calculateSyncObj)
                {
                    finished = _needCalculateIndex <= _alreadyCalculatedIndex || _calculateTime >= DateTime.Now;
                }
                return finished;
            }
        }

        /// <summary>
        /// Worker loop that polls every 100 ms. The SizingCalculations object is created once per
        /// thread for the current sizing and context. The request index and calculation type are
        /// copied under the lock, but the calculation itself runs outside it, so callers of
        /// ScheduleCalculate are not blocked while it runs.
        /// </summary>
        private void CalculateWait()
        {
            uint calcIndex = 0;
            bool needCalc = false;
            SizingResult[] results = null;
            SizingCalculations bellatro = new SizingCalculations(_sizing, _context);
            var doNotTimeout = DateTime.Now;
            for (;;)
            {
                lock (_calculateSyncObj)
                {
                    if (_disableCalculations)
                        break;
                    if (_needCalculateIndex > _alreadyCalculatedIndex && _calculateTime < DateTime.Now)
                    {
                        needCalc = true;
                        calcIndex = _needCalculateIndex;
                        bellatro.CalculationType = _calculationType;
                    }
                }
                if (needCalc)
                {
                    needCalc = false;
                    _isCalculating = true;
                    try
                    {
                        // When the calculation throws, each case gets an empty SizingResult that
                        // carries the exception, so the result views still line up with the cases.
                        results = bellatro.Calculate(false);
                    }
                    catch (Exception ex)
                    {
                        results = _sizing.ValveSizingCases.Select(v => new SizingResult()).ToArray();
                        foreach (var result in results)
                            result.OtherException = ex;
                    }
                    finally
                    {
                        _isCalculating = false;
                    }
                    lock (_calculateSyncObj)
                    {
                        if (_disableCalculations) break;
                        // Results are posted only if no newer request came in during the run.
                        // Example: request 3 is being calculated when request 4 arrives; calcIndex
                        // 3 < 4, so the results of 3 are dropped and the next pass calculates 4.
                        if (results != null && calcIndex >= _needCalculateIndex)
                        {
                            _calculateDispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => DataExchange(results)));
                            _alreadyCalculatedIndex = calcIndex;
                        }
                    }
                    // The idle timer restarts after every calculation, even one whose results were
                    // dropped.
                    doNotTimeout = DateTime.Now;
                }
                else
                {
                    lock (_calculateSyncObj)
                    {
                        if (_disableCalculations) break;
                        // The thread exits only when no request is pending and 30 seconds have
                        // passed since the last calculation. It clears _calculateWaitThread under
                        // the lock, so ScheduleCalculate then starts a new thread.
                        if (_needCalculateIndex == _alreadyCalculatedIndex)
                        {
                            TimeSpan timeSinceDoNotTimeout = DateTime.Now.Subtract(doNotTimeout);
                            if (timeSinceDoNotTimeout.TotalSeconds > 30.0)
                            {
                                _calculateWaitThread = null;
                                break;
                            }
                        }
                    }
                }
                Thread.Sleep(100);
            }
        }

        public ObservableCollection<ValveSizingResultsViewModel> SizingResults
        {
            get { return _sizingResults; }
        }

        /// <summary>
        /// Takes a finished calculation's results on the UI thread. results[i] belongs to
        /// _sizing.ValveSizingCases[i], while the case view models may stand in another order after
        /// a drag, so each result goes to the position of its case; a case the calculation gave no
        /// result for gets an empty one. The cached unit labels are cleared so they are read again
        /// from the new first result.
        /// </summary>
        private void DataExchange(SizingResult[] results)
        {
            // An IndexOf of -1 (the case's model is no longer in the sizing), or an index past the
            // end of the results, yields an empty result instead of throwing.
            for (int i = 0; i < _sizingCases.Count; i++)
            {
                int modelIndex = _sizing.ValveSizingCases.IndexOf(_sizingCases[i].Model);
                var result = modelIndex >= 0 && modelIndex < results.Length ? results[modelIndex] : new SizingResult();
                _sizingResults[i] = new ValveSizingResultsViewModel(result, _sizingCases[i], this);
            }

            // Each setter raises PropertyChanged, so bound views read the getters again and
            // rebuild the labels from the new results.
            CoefficientTypeName = null;
            CalculatedFlowUnitAndMeasure = null;
            CalculatedFlowPeriod = null;
            FlowNoiseSPLUnit = null;
            PressureDropUnit = null;
            OutletVelocityUnit = null;
        }

        /// <summary>
        /// Accepts only drags whose source and target are both the case collection, so cases can be
        /// reordered but not dropped in from elsewhere. It shows an insert marker.
        /// </summary>
        public void DragOver(DropInfo dropInfo)
        {
            if (dropInfo.DragInfo == null)
                return;
            if (ReferenceEquals(dropInfo.DragInfo.SourceCollection, _sizingCases) && ReferenceEquals(dropInfo.TargetCollection, _sizingCases))
            {
                dropInfo.Effects = DragDropEffects.Copy;
                dropInfo.DropTargetAdorner = DropTargetAdorners.Insert;
            }
        }

        /// <summary>
        /// InsertIndex counts positions before the dragged item is removed. When the item moves
        /// down, its removal shifts the target up by one. Example: from 0 to insert index 3 becomes
        /// Move(0, 2).
        /// </summary>
        public void Drop(DropInfo dropInfo)
        {
            int toIndex = dropInfo.InsertIndex;
            var v = (ValveSizingCaseViewModel) dropInfo.Data;
            int fromIndex = _sizingCases.IndexOf(v);
            if (fromIndex < toIndex)
            {
                --toIndex;
            }
            // The results collection is moved along with the cases, so result i stays next to case
            // i. DataExchange maps results by model, so the new order does not change which result
            // a case gets.
            ++_makingChanges; // to prevent calculation
            try
            {
                _sizingCases.Move(fromIndex, toIndex);
                _sizingResults.Move(fromIndex, toIndex);
            }
            finally
            {
                --_makingChanges;
            }
        }

        #region IDataErrorInfo

        public string Error
        {
            get
            {
                return _sizing.Error;
            }
        }

        /// <summary>
        /// Reports no error for any property. Reading it only asks WPF to query command CanExecute
        /// states again, so command availability follows each validation pass of the bindings.
        /// </summary>
        public string this[string propertyName]
        {
            get
            {
                string result = null;
                CommandManager.InvalidateRequerySuggested();
                return result;
            }
        }

        #endregion IDataErrorInfo

        /// <summary>
        /// Builds a new sizing filled with defaults from application settings and the context's
        /// locally loaded data. It adds the sizing to the project and to the context, and returns
        /// it. Lookups that find nothing leave the reference null and the matching ID or name at 0
        /// or null.
        /// </summary>
        public static ValveSizing CreateNewValveSizing(Project project, VelbevoEntities context)
        {
            var result = new ValveSizing();

            result.TagNumber = "New Valve Sizing";
            result.ServiceType = ServiceTypes.Liquid;
            result.Fluid = context.LocalNC(c => c.Fluids).FirstOrDefault(f => f.Name.Equals(DefaultFluidLiquid, StringComparison.CurrentCultureIgnoreCase));

            SetDefaultFlowUnitsForServiceType(result);

            result.FlowUnitTPG.SetUnitAndMeasure(Properties.Settings.Default.DefaultGasFlowRateUnit, Properties.Settings.Default.DefaultGasFlowRateMeasure);
            result.FlowUnitTPG.Period = Properties.Settings.Default.DefaultGasFlowRatePeriod;

            result.PressureUnit.Unit = Properties.Settings.Default.DefaultPressureUnit;
            result.PressureUnit.Gauge = Properties.Settings.Default.DefaultPressureGauge;
            result.TemperatureUnit = Properties.Settings.Default.DefaultTemperatureUnit;
            result.CriticalPressureUnit.Unit = Properties.Settings.Default.DefaultCriticalPressureUnit;
            result.CriticalPressureUnit.Gauge = Properties.Settings.Default.DefaultCriticalPressureGauge;
            result.CriticalTemperatureUnit = Properties.Settings.Default.DefaultCriticalTemperatureUnit;
            result.VaporPressureUnit.Unit = Properties.Settings.Default.DefaultVaporPressureUnit;
            result.VaporPressureUnit.Gauge = Properties.Settings.Default.DefaultVaporPressureGauge;
            result.ViscosityUnit = Properties.Settings.Default.DefaultViscosityUnit;

            int i;
            // The first five cases take their names from settings; later ones use the formatted
            // general default name with the 1-based number, e.g. i = 5 gives number 6.
            for (i = 0; i < Properties.Settings.Default.CaseCount; ++i)
            {
                var v = new ValveSizingCase {Index = i};
                switch (i)
                {
                    case 0:
                        v.Name = Properties.Settings.Default.Case1Name;
                        break;
                    case 1:
                        v.Name = Properties.Settings.Default.Case2Name;
                        break;
                    case 2:
                        v.Name = Properties.Settings.Default.Case3Name;
                        break;
                    case 3:
                        v.Name = Properties.Settings.Default.Case4Name;
                        break;
                    case 4:
                        v.Name = Properties.Settings.Default.Case5Name;
                        break;
                    default:
                        v.Name = string.Format(QuaraRen.Strings.General.DEFAULT_CASE_NAME, i + 1);
                        break;
                }
                v.ValveSizing = result;
                result.ValveSizingCases.Add(v);
            }

            // Upstream pipe defaults to nominal size 2 with the default schedule, compared after
            // trimming the schedule name. Downstream copies the upstream choice.
            result.UpstreamPipeNominal = context.LocalNC(c => c.PipeNominals).FirstOrDefault(p => p.NominalSize == 2m);
            result.UpstreamPipeNominalSize = result.UpstreamPipeNominal == null ? null : (decimal?) result.UpstreamPipeNominal.NominalSize;
            result.UpstreamPipeSchedule =
                context.LocalNC(c => c.PipeSchedules).FirstOrDefault(s => s.Name.Trim() == DefaultPipeSchedule);
            result.UpstreamPipeScheduleName = result.UpstreamPipeSchedule == null ? null : result.UpstreamPipeSchedule.Name;
            result.DownstreamPipeNominal = result.UpstreamPipeNominal;
            result.DownstreamPipeNominalSize = result.UpstreamPipeNominalSize;
            result.DownstreamPipeSchedule = result.UpstreamPipeSchedule;
            result.DownstreamPipeScheduleName = result.UpstreamPipeScheduleName;

            result.ValveModel = context.LocalNC(c => c.ValveModels).FirstOrDefault(vm => vm.Name.Trim().Equals(DefaultValveModel, StringComparison.CurrentCultureIgnoreCase));
            result.ValveModelID = result.ValveModel == null ? 0 : result.ValveModel.ValveModelID;

            CvInfo cvInfo = null;
            IOrderedEnumerable<CvInfo> cvInfoList = null;
            if (result.ValveModel != null)
            {
                // The coefficient rows for the model are ordered by nominal size, trim style name
                // and trim size. A size-2 row is preferred; otherwise the smallest row in that
                // order is used.
                cvInfoList = context.LocalNC(c => c.CvInfo).Where(cvi => cvi.ValveModel == result.ValveModel).OrderBy(cvi => cvi.NominalSize).ThenBy(cvi => cvi.ValveTrimStyle.Name).ThenBy(cvi => cvi.TrimSize);
                cvInfo = cvInfoList.FirstOrDefault(cvi => cvi.NominalSize == 2m);
                if (cvInfo == null)
                    cvInfo = cvInfoList.FirstOrDefault();
            }
            if (cvInfo != null)
            {
                result.ValveNominalSize = cvInfo.ValveNominalSize;
                result.ValveSize = cvInfo.NominalSize;
                result.TrimStyle = cvInfo.ValveTrimStyle;
                result.ValveTrimStyleID = cvInfo.ValveTrimStyleID;
                result.TrimSize = cvInfo.TrimSize;
            }

            // choose pressure class
            if (result.ValveModel != null)
            {
                // Pressure classes are ordered by the first standalone number in their names, so
                // "Class 150" comes before "Class 300". A name with no number gives an empty
                // match, which PadRight(1, '0') turns into "0", so such classes sort first.
                result.PressureClass = result.ValveModel.PressureClasses.OrderBy(x => Convert.ToInt32(Regex.Match(x.Name, @"\b\d+\b").Value.PadRight(1, '0'))).FirstOrDefault();
                result.PressureClassID = result.PressureClass == null ? 0 : result.PressureClass.PressureClassID;
            }

            result.Project = project;
            result.ProjectID = project.ProjectID;
            project.ValveSizings.Add(result);
            context.ValveSizings.Add(result);

            return result;
        }

        /// <summary>
        /// A case name based on nameBase that no other case of the sizing uses; the given case
        /// itself is left out of the comparison. E.g. "Max" with "Max" taken gives "Max01".
        /// </summary>
        public static string GetNewUniqueCaseName(ValveSizing sizing, ValveSizingCase sizingCase, string nameBase)
        {
            var names = sizing.ValveSizingCases.Where(c => c != sizingCase && c.Name != null).Select(c => c.Name);
            return Database.GetUniqueName(names, nameBase, QuaraRen.Data.Domain.Mapping.ValveSizingCaseMapping.NameMaxLength);
        }

        /// <summary>
        /// Sets the flow unit for the service type. Steam is always pounds per hour. Liquid and
        /// two-phase use the liquid defaults from settings with no gas measure. Gas uses the gas
        /// unit, measure and period defaults. Any other service type throws.
        /// </summary>
        public static void SetDefaultFlowUnitsForServiceType(ValveSizing v)
        {
            switch (v.ServiceType)
            {
                case ServiceTypes.Steam:
                    v.FlowUnit.SetUnitAndMeasure(FlowUnits.Pound, GasFlowMeasures.Unspecified);
                    v.FlowUnit.Period = TimeUnits.Hour;
                    break;
                case ServiceTypes.Liquid:
                case ServiceTypes.TwoPhase:
                    v.FlowUnit.SetUnitAndMeasure(Properties.Settings.Default.DefaultLiquidFlowRateUnit, GasFlowMeasures.Unspecified);
                    v.FlowUnit.Period = Properties.Settings.Default.DefaultLiquidFlowRatePeriod;
                    break;
                case ServiceTypes.Gas:
                    v.FlowUnit.SetUnitAndMeasure(Properties.Settings.Default.DefaultGasFlowRateUnit, Properties.Settings.Default.DefaultGasFlowRateMeasure);
                    v.FlowUnit.Period = Properties.Settings.Default.DefaultGasFlowRatePeriod;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

    }

}
