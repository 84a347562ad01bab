/*
 * Exposes the cascading valve configuration (valve model, then pressure class and nominal size,
 * then trim style, then trim size) on top of the underlying _sizing entity, and keeps the
 * sizing-case and sizing-result view-model lists in step with the model's cases. Each
 * configuration setter checks the new value against its candidate list and writes the ID and the
 * entity to _sizing. It then clears the cached lists that depend on it, re-selects the previous
 * downstream choice if it is still offered, refreshes the cached CvInfo, and finally calls
 * Calculate. _makingChanges is raised around these nested updates and lowered in a finally block
 * before that final Calculate. The collection handlers keep _sizingCases and _sizingResults at the
 * same length, so the same index refers to a case and its result.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data.Entity;
using System.Dynamic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using FluentValidation;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using GongSolutions.Wpf.DragDrop;
using MelveVo.Localization;
using QuaraRen;
using QuaraRen.Data.Domain;
using QuaraRen.Data.Domain.Extensions;
using QuaraRen.BELLATRO;
using QuaraRen.BELLATRO.FlowEq;

namespace MelveVo.ViewModel
{
    public partial class ValveSizingViewModel : WorkspaceViewModel, IDataErrorInfo, IDropTarget
    {
        #region Properties

        #region Valve Model

        /// <summary>
        /// Choosing a model rebuilds every downstream list in dependency order: pressure classes,
        /// nominal sizes, trim styles, then trim sizes. Each earlier choice narrows the next list,
        /// so the order matters.
        /// </summary>
        public ValveModel ValveModel
        {
            get
            {
                return _sizing.ValveModel;
            }
            set
            {
                if (value != _sizing.ValveModel)
                {
                    // A non-null model must be an instance already held in _valveModels, otherwise
                    // an exception is thrown and _sizing is left unchanged.
                    if (value != null && !_valveModels.Contains(value))
                        throw new Exception("Valve model not found in list!");
                    _makingChanges++;
                    PressureClass oldPressureClass = null;
                    ValveTrimStyle oldTrimStyle = null;
                    try
                    {
                        // Both the foreign key and the navigation property are written, so the ID
                        // and the entity always refer to the same model.
                        _sizing.ValveModelID = value != null ? (int?)value.ValveModelID : null;
                        _sizing.ValveModel = value;
                        // The old selections are captured before the child setters run, because
                        // each child setter clears the choices below it; setting ValveSize, for
                        // example, resets TrimStyle and TrimSize.
                        oldPressureClass = _sizing.PressureClass;
                        ValveNominalSize oldSize = _sizing.ValveNominalSize;
                        oldTrimStyle = _sizing.TrimStyle;
                        decimal? oldTrimSize = _sizing.TrimSize;

                        RaisePropertyChanged(() => ValveModel);
                        RaisePropertyChanged(() => TravelIsDegreesOpen);

                        //  pressure class
                        _pressureClasses = null;
                        // The cache was just cleared, so reading PressureClasses rebuilds it from
                        // the new model before the old class is checked for membership.
                        RaisePropertyChanged(() => PressureClasses);
                        PressureClass = oldPressureClass != null && PressureClasses != null && PressureClasses.Contains(oldPressureClass) ? oldPressureClass : null;

                        //  nominal size
                        _valveSizes = null;
                        RaisePropertyChanged(() => ValveSizes);
                        // The size is matched by its NominalSize value, not by reference, because
                        // CvInfo rows belong to one model. An old size of 4 on the previous model
                        // selects the new model's size-4 row, if it has one.
                        ValveSize = oldSize != null && ValveSizes != null ? ValveSizes.FirstOrDefault(c => c.NominalSize.Equals(oldSize.NominalSize)) : null;

                        //  trim style
                        _trimStyles = null;
                        RaisePropertyChanged(() => TrimStyles);
                        TrimStyle = oldTrimStyle != null && TrimStyles != null && TrimStyles.Contains(oldTrimStyle) ? oldTrimStyle : null;

                        //  trim size
                        _trimSizes = null;
                        RaisePropertyChanged(() => TrimSizes);
                        // Trim size is likewise matched by its decimal value against the rebuilt
                        // TrimSizes list.
                        TrimSize = oldTrimSize.HasValue && TrimSizes != null ? TrimSizes.FirstOrDefault(c => c.TrimSize.Equals(oldTrimSize)) : null;

                        //  refresh cont.
                        RefreshCvInfo();
                    }
                    finally
                    {
                        _makingChanges--;
                    }
                    // The nested setters above each call Calculate while the counter is still
                    // raised; this call runs after it has been lowered in the finally block.
                    Calculate(false, true);
                }
            }
        }
        #endregion

        #region Pressure Class

        public PressureClass[] PressureClasses
        {
            get
            {
                // With no model the cache is dropped and the getter returns null. Otherwise the
                // list is built once and reused until a setter clears it.
                if (_sizing.ValveModel == null)
                    _pressureClasses = null;
                else if (_pressureClasses == null)
                    _pressureClasses = _sizing.ValveModel.PressureClasses.OrderBy(x => Convert.ToInt32(System.Text.RegularExpressions.Regex.Match(x.Name, @"\b\d+\b").Value.PadRight(1, '0'))).ToArray();
                return _pressureClasses;
            }
        }
        public PressureClass PressureClass
        {
            get
            {
                return _sizing.PressureClass;
            }
            set
            {
                if (value != _sizing.PressureClass)
                {
                    // The check uses the model's own PressureClasses collection, not the sorted
                    // cache.
                    if (value != null && !_sizing.ValveModel.PressureClasses.Contains(value))
                        throw new Exception("Pressure class is not associated with this valve model!");
                    _makingChanges++;
                    try
                    {
                        _sizing.PressureClassID = value != null ? (int?)value.PressureClassID : null;
                        _sizing.PressureClass = value;
                        RaisePropertyChanged(() => PressureClass);
                    }
                    finally
                    {
                        _makingChanges--;
                    }
                    Calculate(false, true);
                }
            }
        }
        #endregion

        #region Valve Size

        public CvInfo[] ValveSizes
        {
            get
            {
                if (_sizing.ValveModel == null)
                    _valveSizes = null;
                else if (_valveSizes == null)
                    _valveSizes = _sizing.ValveModel.NominalSizes.Select<ValveNominalSize, CvInfo>(ox => _context.LocalNC(c => c.CvInfo).FirstOrDefault(r => r.ValveModel == _sizing.ValveModel && r.ValveNominalSize == ox)).Where(c => c != null).OrderBy(c => c.NominalSize).ToArray();
                return _valveSizes;
            }
        }
        public CvInfo ValveSize
        {
            get
            {
                if (_sizing.ValveNominalSize != null)
                    return ValveSizes.First(r => r.ValveNominalSize == _sizing.ValveNominalSize);
                return null;
            }
            set
            {
                // A change is detected by comparing ValveNominalSize entities: one side null and
                // the other not, or both set but different. Passing a different CvInfo with the
                // same size is treated as no change.
                if ((value == null) != (_sizing.ValveNominalSize == null) || (value != null && _sizing.ValveNominalSize != null && value.ValveNominalSize != _sizing.ValveNominalSize))
                {
                    if (value != null && !ValveSizes.Contains(value))
                        throw new Exception("Valve nominal size not found in list!");
                    _makingChanges++;
                    try
                    {
                        // Stores both the numeric size and the size entity on _sizing.
                        _sizing.ValveSize = value != null ? (decimal?)value.NominalSize : null;
                        _sizing.ValveNominalSize = value == null ? null : value.ValveNominalSize;
                        var oldTrimStyle = _sizing.TrimStyle;
                        var oldTrimSize = _sizing.TrimSize;
                        RaisePropertyChanged(() => ValveSize);

                        //  trim style
                        _trimStyles = null;
                        RaisePropertyChanged(() => TrimStyles);
                        TrimStyle = oldTrimStyle != null && TrimStyles != null && TrimStyles.Contains(oldTrimStyle) ? oldTrimStyle : null;

                        //  trim size
                        _trimSizes = null;
                        RaisePropertyChanged(() => TrimSizes);
                        // TrimSizes is sorted by TrimSize in its getter, and this search keyed on
                        // TrimSize depends on that order.
                        TrimSize = oldTrimSize.HasValue && TrimSizes != null ? TrimSizes.BinarySearchOrDefault(c => c.TrimSize, oldTrimSize.Value) : null;

                        //  refresh cont.
                        RefreshCvInfo();
                    }
                    finally
                    {
                        _makingChanges--;
                    }
                    Calculate(false, true);
                }
            }
        }
        #endregion

        #region Trim Style

        public ValveTrimStyle[] TrimStyles
        {
            get
            {
                // Trim styles are offered only once both a model and a nominal size are chosen;
                // otherwise the cache is dropped.
                if (_sizing.ValveModel == null || _sizing.ValveNominalSize == null)
                    _trimStyles = null;
                else if (_trimStyles == null)
                    _trimStyles = _context.LocalNC(c => c.CvInfo).Where(r => r.ValveModel == _sizing.ValveModel && r.ValveNominalSize == _sizing.ValveNominalSize).Select(r => r.ValveTrimStyle).Distinct().ToArray();
                return _trimStyles;
            }
        }
        public ValveTrimStyle TrimStyle
        {
            get
            {
                return _sizing.TrimStyle;
            }
            set
            {
                if (value != _sizing.TrimStyle)
                {
                    // The check is made against the cached _trimStyles field, not the TrimStyles
                    // property.
                    if (value != null && !_trimStyles.Contains(value))
                        throw new Exception("Trim style is not associated with this valve model!");
                    _makingChanges++;
                    try
                    {
                        _sizing.ValveTrimStyleID = value != null ? (int?)value.ValveTrimStyleID : null;
                        _sizing.TrimStyle = value;
                        var oldTrimSize = _sizing.TrimSize;
                        RaisePropertyChanged(() => TrimStyle);

                        //  trim size
                        _trimSizes = null;
                        RaisePropertyChanged(() => TrimSizes);
                        // The previous trim size is kept only if the new style offers a row with
                        // the same TrimSize value.
                        TrimSize = oldTrimSize.HasValue && TrimSizes != null ? TrimSizes.BinarySearchOrDefault(c => c.TrimSize, oldTrimSize.Value) : null;

                        //  refresh cont.
                        RefreshCvInfo();
                    }
                    finally
                    {
                        _makingChanges--;
                    }
                    Calculate(false, true);
                }
            }
        }
        #endregion

        #region Trim Size

        public CvInfo[] TrimSizes
        {
            get
            {
                if (_sizing.ValveModel == null || _sizing.ValveNominalSize == null || _sizing.TrimStyle == null)
                    _trimSizes = null;
                else if (_trimSizes == null)
                    _trimSizes = _context.LocalNC(c => c.CvInfo).Where(r => r.ValveModel == _sizing.ValveModel && r.ValveNominalSize == _sizing.ValveNominalSize && r.ValveTrimStyle == _sizing.TrimStyle).OrderBy(r => r.TrimSize).ToArray();
                return _trimSizes;
            }
        }
        public CvInfo TrimSize
        {
            get
            {
                if (_sizing.TrimSize != null)
                {
                    // Maps the stored decimal trim size back to its CvInfo row in TrimSizes, or to
                    // the default when no row matches.
                    return TrimSizes.BinarySearchOrDefault(r => r.TrimSize, _sizing.TrimSize.Value);
                }
                return null;
            }
            set
            {
                // A change is detected by the numeric TrimSize, so a different row with an equal
                // size is not treated as a change.
                if ((value == null) != (_sizing.TrimSize == null) || (value != null && value.TrimSize != _sizing.TrimSize))
                {
                    if (value != null && !TrimSizes.Contains(value))
                        throw new Exception("Trim size is not associated with this valve model size and trim style!");
                    _makingChanges++;
                    try
                    {
                        // Only the decimal trim size is stored on _sizing; there is no trim-size
                        // entity or ID.
                        _sizing.TrimSize = value != null ? (decimal?)value.TrimSize : null;
                        RaisePropertyChanged(() => TrimSize);

                        //  refresh cont.
                        RefreshCvInfo();
                    }
                    finally
                    {
                        _makingChanges--;
                    }
                    Calculate(false, true);
                }
            }
        }
        #endregion

        #region Misc. configuration

        private void RefreshCvInfo()
        {
            // Asks _sizing for the CvInfo of the current configuration. The three dependent
            // properties are notified only when the returned reference differs from the cached
            // one.
            var newCvInfo = _sizing.GetCvInfo(_context, true);
            if (newCvInfo != _cvInfo)
            {
                _cvInfo = newCvInfo;
                RaisePropertyChanged(() => ConfigurationCvInfo);
                RaisePropertyChanged(() => ConfigurationCvRating);
                RaisePropertyChanged(() => HasCvChart);
            }
        }
        private CvInfo ConfigurationCvInfo
        {
            get
            {
                return _cvInfo;
            }
        }
        public string ConfigurationCvRating
        {
            get
            {
                // Shows "--" when the configuration has no CvInfo.
                if (_cvInfo == null)
                    return "--";
                return QuaraRen.Extensions.Normalize(_cvInfo.CvRating).ToString();
            }
        }

        public bool HasCvChart
        {
            get
            {
                // A chart is available only when a CvInfo exists and its At10 value is set.
                return _cvInfo != null && _cvInfo.At10 != null;
            }
        }

        #endregion

        #region Valve Sizing Cases

        /// <summary>
        /// Mirrors the model's case collection. Each added case gets a handler, a case view model
        /// and a results view model that wraps a new SizingResult bound to that case view model.
        /// This keeps both lists the same length and aligned by index.
        /// </summary>
        private void OnValveSizingCasesChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null && e.NewItems.Count != 0)
            {
                foreach (ValveSizingCase vsCase in e.NewItems)
                {
                    vsCase.PropertyChanged += ValveSizingCasesOnPropertyChanged;
                    _sizingCases.Add(new ValveSizingCaseViewModel(vsCase, this));
                    _sizingResults.Add(new ValveSizingResultsViewModel(new SizingResult(), _sizingCases.Last(), this));

                    HasChanges = true;
                }
            }
            if (e.OldItems != null && e.OldItems.Count != 0)
            {
                foreach (ValveSizingCase vsCase in e.OldItems)
                {
                    vsCase.PropertyChanged -= ValveSizingCasesOnPropertyChanged;
                    // Finds the position of the view model that wraps the removed case; First
                    // throws if no such view model exists. The same index is then removed from
                    // both lists so they stay aligned.
                    int index = _sizingCases.Select((x, Index) => new { x, Index }).First(a => a.x.Model == vsCase).Index;
                    _sizingCases.RemoveAt(index);
                    _sizingResults.RemoveAt(index);
                    HasChanges = true;
                }
            }
        }

        private void ValveSizingCasesOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Changes to ObjectValidator do not mark the workspace as changed; every other case
            // property change does.
            if (e.PropertyName != MembersOf<ValveSizingCase>.GetName(x => x.ObjectValidator))
                HasChanges = true;
        }

        /// <summary>
        /// Handles changes to the view-model list itself. After a move, every case's Model.Index is
        /// renumbered to its list position; moving the third case to the top, for example, gives
        /// indexes 0, 1, 2 in the new order.
        /// </summary>
        private void OnSizingCasesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Move)
            {
                for (int index = 0; index < _sizingCases.Count; index++)
                {
                    _sizingCases[index].Model.Index = index;
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (ValveSizingCaseViewModel newCase in e.NewItems)
                {
                    // Only cases whose ValveSizingCaseID is not -1 are updated. UpdateCaseForFluid
                    // is called twice per case, first with true and then with false as its second
                    // argument.
                    if (newCase.Model.ValveSizingCaseID != -1)
                    {
                        UpdateCaseForFluid(newCase.Model, true, true);
                        UpdateCaseForFluid(newCase.Model, false, true);
                    }
                }
            }
        }

        

        public ObservableCollection<ValveSizingCaseViewModel> SizingCases
        {
            get
            {
                return _sizingCases;
            }
        }
        #endregion

        #region Selected Sizing Case

        /// <summary>
        /// The currently selected sizing case in the summary grid (sizing cases).
        /// </summary>
        public ValveSizingCaseViewModel SelectedSizingCase
        {
            get { return _selectedSizingCase; }
            set
            {
                if (_selectedSizingCase != value)
                {
                    _selectedSizingCase = value;
                    // The last selection is updated only for non-null values, so it still holds
                    // the previous case after the selection is cleared.
                    if (value != null) _lastSelectedSizingCase = value;

                    RaisePropertyChanged(() => SelectedSizingCase);
                    RaisePropertyChanged(() => LastSelectedSizingCase);

                    // notify aggregate property is sizing case selected (this is null checking)
                    if (value == null)
                    {
                        // When the selection is cleared, the IsSizingCaseSelected notification is
                        // raised from a thread-pool thread after a 250 ms sleep. A new selection
                        // notifies at once on the calling thread.
                        Action<int> action = NotifyIsSizingCaseSelected;
                        action.BeginInvoke(250, null, null);
                    }
                    else
                        NotifyIsSizingCaseSelected(0);
                }
            }
        }

        /// <summary>
        /// The last selected sizing case (same as SelectedSizingCase if one is selected).
        /// </summary>
        public ValveSizingCaseViewModel LastSelectedSizingCase
        {
            get { return _lastSelectedSizingCase; }
        }

        /// <summary>
        /// Notifies that the IsSizingCaseSelected property has changed.
        /// </summary>
        private void NotifyIsSizingCaseSelected(int timeout)
        {
            // A timeout of zero or less skips the sleep.
            if (timeout > 0) System.Threading.Thread.Sleep(timeout);
            RaisePropertyChanged(() => IsSizingCaseSelected);
        }

        /// <summary>
        /// Whether or not a sizing case is selected (SelectedSizingCase != null).
        /// </summary>
        public bool IsSizingCaseSelected
        {
            get { return _selectedSizingCase != null; }
        }

        #endregion

        #region Sizing Results

        /// <summary>
        /// Built lazily and cached until the private setter replaces it. It is empty when not
        /// solving for a coefficient or when there are no results; otherwise it is taken from the
        /// first result's CoefficientType only.
        /// </summary>
        public TranslatedString CoefficientTypeName
        {
            get
            {
                if (_coefficientTypeName == null)
                {
                    if (!SolveForCoefficient || _sizingResults == null || _sizingResults.Count == 0)
                        _coefficientTypeName = new TranslatedString("");
                    else
                    {
                        switch (_sizingResults[0].Model.CoefficientType)
                        {
                                case FlowCoefficient.Cv: _coefficientTypeName = new TranslatedString("Cv");
                                    break;

                                case FlowCoefficient.Kv: _coefficientTypeName = new TranslatedString("Kv");
                                    break;

                                // Any coefficient type other than Cv or Kv throws.
                                default: throw new ArgumentOutOfRangeException("", "Unrecognized coefficient type!");
                        }
                    }
                }
                return _coefficientTypeName;
            }
            // Assigning null clears the cache, so the next read rebuilds the name from the current
            // results.
            private set 
            { 
                _coefficientTypeName = value; 
                RaisePropertyChanged(() => CoefficientTypeName);
            }
        }
        #endregion
        #endregion
    }
}
