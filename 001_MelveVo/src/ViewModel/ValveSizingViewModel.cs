/*
 * Declares the constants and instance state of a WPF valve sizing view model that also reports
 * validation errors through IDataErrorInfo and accepts drag-and-drop through IDropTarget. It holds
 * a data context, a ValveSizing model, property observers on that model and on its flow and
 * pressure units, collections of sizing case and result view models, lookup arrays for fluids,
 * pipes, valves and trims, and fields for calculation timing with a thread, a dispatcher and a
 * synchronization object.
 */
using GalaSoft.MvvmLight.CommandWpf;
using GongSolutions.Wpf.DragDrop;
using MelveVo.Localization;
using QuaraRen;
using QuaraRen.Data.Domain;
using QuaraRen.Data.Domain.ComplexTypes;
using QuaraRen.BELLATRO;
using QuaraRen.Units;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data.Entity;
using System.Linq.Expressions;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
namespace MelveVo.ViewModel
{
	public partial class ValveSizingViewModel : WorkspaceViewModel, IDataErrorInfo, IDropTarget
	{
		/// <summary>
		/// These are compile-time constants, so their values are copied into any assembly that
		/// references them, and changing one means rebuilding those callers too.
		/// </summary>
		public const ServiceTypes DefaultServiceType = ServiceTypes.Liquid;

		public const bool DefaultSteamSaturated = true;

		public const string DefaultFluidLiquid = "Water";

		public const string DefaultFluidGas = "Natural Gas";

		public const string DefaultPipeSchedule = "40";

		public const string DefaultValveModel = "2200/2220 Control Valve";

		private const double _secondsBeforeCalculate = -1.0;

		private VelbevoEntities _context;

		private ValveSizing _sizing;

		private PropertyObserver<ValveSizing> _modelObserver = null;

		private PropertyObserver<FlowUnit> _flowUnitObserver;

		private PropertyObserver<FlowUnit> _flowUnitTPGObserver;

		private PropertyObserver<PressureUnit> _pressureUnitObserver;

		private PropertyObserver<PressureUnit> _vaporPressureUnitObserver;

		private PropertyObserver<PressureUnit> _criticalPressureUnitObserver;

		private bool _isValid;

		private string _validationErrors;

		private bool _hasChanges;

		private bool _isSelected;

		private List<TranslatedString<ServiceTypes>> _translatedServiceTypes = DataCache.ServiceTypes;

		/// <summary>
		/// Both collections start empty rather than null, so cases and results can be added without
		/// first creating the collection.
		/// </summary>
		private ObservableCollection<ValveSizingCaseViewModel> _sizingCases = new ObservableCollection<ValveSizingCaseViewModel>();

		private ObservableCollection<ValveSizingResultsViewModel> _sizingResults = new ObservableCollection<ValveSizingResultsViewModel>();

		private bool _changingServiceType;

		private bool _inConstructor;

		private int _makingChanges;

		private bool _isCalculating;

		private CalculationType _calculationType;

		private CvInfo _cvInfo;

		/// <summary>
		/// One comparer instance is made per view model and can be reused for every comparison
		/// instead of allocating a new one each time.
		/// </summary>
		private AlphanumericComparer _ac = new AlphanumericComparer();

		/// <summary>
		/// The flow unit and gas flow measure are kept together as one pair, the same pair type
		/// that the translated calculated flow unit wraps.
		/// </summary>
		private Tuple<FlowUnits, GasFlowMeasures> _flowAndMeasureUnit;

		private Fluid[] _fluids;

		private Fluid[] _fluidsTPG;

		private PipeNominal[] _pipeSizes;

		private PipeSchedule[] _pipeSchedules;

		private ValveModel[] _valveModels;

		private PressureClass[] _pressureClasses;

		private CvInfo[] _valveSizes;

		private ValveTrimStyle[] _trimStyles;

		private CvInfo[] _trimSizes;

		private ValveSizingCaseViewModel _selectedSizingCase;

		private ValveSizingCaseViewModel _lastSelectedSizingCase;

		private TranslatedString _coefficientTypeName;

		private TranslatedString<Tuple<FlowUnits, GasFlowMeasures>> _calculatedFlowUnitAndMeasure;

		private TranslatedString<TimeUnits> _calculatedFlowPeriod;

		private TranslatedString _flowNoiseSPLUnit;

		private TranslatedString<PressureUnits> _pressureDropUnit;

		private TranslatedString<VelocityUnits> _outletVelocityUnit;

		private RelayCommand _calculateCommand;

		/// <summary>
		/// Because this object is private, no code outside the class can take a lock on it.
		/// </summary>
		private object _calculateSyncObj = new object();

		private DateTime _calculateTime;

		private uint _alreadyCalculatedIndex;

		private uint _needCalculateIndex;

		private Thread _calculateWaitThread;

		private Dispatcher _calculateDispatcher;

		private bool _disableCalculations;
	}
}
