/*
 * Exposes the fluid, media-data, pipe and valve selections of a valve sizing view model and writes
 * them into the backing _sizing object. Lookup lists for fluids, pipe sizes, pipe schedules and
 * valve models are built from the entity context's Local cache on first read and then held in
 * fields. Setters follow one pattern: skip unchanged values, raise _makingChanges inside
 * try/finally, write to _sizing, raise change notifications, cascade to dependent values, then set
 * HasChanges. Fluid changes go through UpdateCasesForFluid. UpdateCaseForFluid refreshes one
 * case's fluid-derived values and ends by calling Calculate.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Entity;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FluentValidation;
using GongSolutions.Wpf.DragDrop;
using QuaraRen;
using QuaraRen.Data;
using QuaraRen.Data.Domain;
using QuaraRen.Data.Domain.Extensions;
using QuaraRen.BELLATRO;
using QuaraRen.Units;
using QuaraRen.Validators;

#endregion

namespace MelveVo.ViewModel
{
  public partial class ValveSizingViewModel : WorkspaceViewModel, IDataErrorInfo, IDropTarget
  {
    #region Properties

    #region Summary & Service Conditions

    #region TPG Fluid

    /// <summary>
    /// Fluids that allow gas sizing, with library fluids first (false sorts before true) and then
    /// by name. The array is cached in _fluidsTPG, so fluids added to the context later are not
    /// listed.
    /// </summary>
    public Fluid[] FluidsTPG
    {
      get
      {
        // Local reads only entities already tracked by the context and does not query the
        // database.
        if (_fluidsTPG == null)
        {
          // Load Fluids
          _fluidsTPG = _context.Fluids
            .Local
            .Where(x => x.AllowValveSizingAsGas)
            .OrderBy(x => x.IsCustomFluid)
            .ThenBy(x => x.Name)
            .ToArray();
        }
        return _fluidsTPG;
      }
    }

    public Fluid FluidTPG
    {
      get
      {
        // With no fluid set, EnsureFluidSelected runs before the value is returned, so reading
        // this property can change state.
        if (_sizing.FluidTPG == null)
        {
          EnsureFluidSelected();
        }
        return _sizing.FluidTPG;
      }
      set
      {
        // True when exactly one side is null, or both are set and differ. Assigning the current
        // fluid again does nothing and does not mark the sizing as changed.
        if ((_sizing.FluidTPG == null) != (value == null) ||
            (_sizing.FluidTPG != null && value != null && _sizing.FluidTPG != value))
        {
          // _makingChanges is a counter, so nested setters reached from here can raise and lower
          // it in turn. The finally block keeps it balanced if an update throws.
          _makingChanges++;
          try
          {
            // Set Fluid
            _sizing.FluidTPG = value;
            RaisePropertyChanged(() => FluidTPG);
            // Both dependent properties read FluidTPG, so their bindings must be refreshed as
            // well.
            RaisePropertyChanged(() => HasAnyCustomFluid);
            RaisePropertyChanged(() => FluidDataOverride);

            // Update Fluid Cases
            UpdateCasesForFluid(null);
          }
          finally
          {
            _makingChanges--;
          }

          // Mark Changed
          HasChanges = true;
        }
      }
    }

    /// <summary>
    /// The two-phase secondary fluid is always treated as gas, so UpdateCaseForFluid takes gas
    /// viscosity for it.
    /// </summary>
    public MediaStates FluidStateTPG
    {
      get { return MediaStates.Gas; }
    }

    #endregion

    #region Media Data

    /// <summary>
    ///   Returns True when the user overrides the fluid data or any Custom Fluid is in use
    /// </summary>
    public bool FluidDataOverride
    {
      // Reads true whenever a fluid is missing or custom, even if the stored flag is false.
      // Setting false in that case still reads back true.
      get { return HasAnyCustomFluid || (_sizing.FluidDataOverride); }
      set
      {
        if (_sizing.FluidDataOverride != value)
        {
          _makingChanges++;
          try
          {
            // Set Value
            _sizing.FluidDataOverride = value;
            RaisePropertyChanged(() => FluidDataOverride);

            // Determine Behaviour
            if (!FluidDataOverride)
            {
              // Update Cases
              var primary = Fluid != null;
              var tpg = IsTwoPhase && FluidTPG != null;

              if (primary && tpg)
                UpdateCasesForFluid(null);
              else if (primary)
                UpdateCasesForFluid(true);
              else if (tpg)
                UpdateCasesForFluid(false);
            }
          }
          finally
          {
            _makingChanges--;
          }

          // Mark Changed
          HasChanges = true;
        }
      }
    }

    public bool HasAnyCustomFluid
    {
      get
      {
        // A two-phase fluid counts only in TwoPhase service. For example, in Gas service with a
        // library primary fluid and a null FluidTPG, the result is false.
        return Fluid == null || Fluid.IsCustomFluid ||
               (ServiceType == ServiceTypes.TwoPhase && (FluidTPG == null || FluidTPG.IsCustomFluid));
      }
    }

    /// <summary>
    /// Refreshes one case's fluid-derived values for the primary fluid (updatePrimary true) or the
    /// TPG fluid. The change flags limit recalculation to the values that depend on what changed;
    /// fluidChanged reloads every value that applies.
    /// </summary>
    public void UpdateCaseForFluid(ValveSizingCase c, bool updatePrimary, bool fluidChanged = true,
      bool tempChanged = false, bool pressureChanged = false, bool criticalPressureChanged = false, bool criticalTemperatureChanged = false)
    {
      // Load Fluid
      var fluid = updatePrimary ? Fluid : FluidTPG;
      var state = updatePrimary ? FluidState : FluidStateTPG;
      // Vapour pressure applies only to the primary fluid in liquid or two-phase service.
      var updateSpHr = updatePrimary && (ServiceType == ServiceTypes.Liquid || ServiceType == ServiceTypes.TwoPhase);
      // updateCritical is set for the primary fluid in Gas service, the TPG fluid in TwoPhase
      // service, or either fluid in Steam service. updateFlow picks the flowing side: the primary
      // fluid unless the service is TwoPhase, where it is the TPG fluid. In TwoPhase with
      // updatePrimary, updateSpHr is true while updateCritical and updateFlow are false.
      var updateCritical = (updatePrimary && ServiceType == ServiceTypes.Gas) || (!updatePrimary && ServiceType == ServiceTypes.TwoPhase);
      // Steam service needs the critical values for either fluid.
      updateCritical = updateCritical || (ServiceType == ServiceTypes.Steam);
      var updateFlow = (updatePrimary && ServiceType != ServiceTypes.TwoPhase) || (!updatePrimary && ServiceType == ServiceTypes.TwoPhase);
      
      // Update Fluid Data
      _makingChanges++;
      try
      {
        // Molecular Mass for Flowing State
        if (fluidChanged)
        {
          // Molecular mass comes straight from the fluid, so only a fluid change reloads it.
          decimal? molecularMass = fluid != null ? fluid.MolecularMass : null;
          if (updatePrimary)
            c.MolecularMass = molecularMass;
          else
            c.MolecularMassTPG = molecularMass;
        }

        // Specific Gravity
        if (fluidChanged ||
            (fluid != null && !fluid.IsCustomFluid && tempChanged))
        {
          decimal? specificGravity;
          if (fluid == null)
            specificGravity = null; // Clear
          else if (fluid.IsCustomFluid)
            specificGravity = fluid.SpecificGravity;
          else if (c.Temperature == null)
            specificGravity = null; // Clear
          else
            specificGravity = (decimal?) QuaraRen.Media.SpecificGravity.CalculateSpecificGravity(fluid, state,
              c.GetTemperature().Value, updatePrimary ? (double?) c.MolecularMass : (double?) c.MolecularMassTPG);
          if (updatePrimary)
            c.SpecificGravity = specificGravity;
          else
            c.SpecificGravityTPG = specificGravity;
        }

        // Vapor Pressure
        if (updateSpHr &&
          (fluidChanged || (fluid != null && !fluid.IsCustomFluid && tempChanged != false)))
        {
          Pressure? vp;
          if (fluid == null)
            vp = null; // Clear
          else if (fluid.IsCustomFluid)
            vp = fluid.GetVaporPressure();
          else
          {
            if (c.Temperature == null)
              vp = null; // Clear
            else
              vp = fluid.VaporPressureAt(c.GetTemperature().Value);
          }
          // The value is converted to the sizing's vapour pressure unit and gauge setting. It is
          // null when there is no pressure or its value is empty.
          var value = (vp != null && vp.Value.Value != null)
            ? vp.Value.ConvertTo(_sizing.VaporPressureUnit.Unit, _sizing.VaporPressureUnit.Gauge)
              .ValueAsDec
            : (decimal?) null;
          c.VaporPressure = value;
        }

        // Critical Pressure
        if (fluidChanged)
        {
          // The critical pressure is converted to the sizing's critical pressure unit and gauge
          // setting, and is null when no fluid is set.
          decimal? criticalPressure = fluid != null ? new Pressure(fluid.CriticalPressure,
            fluid.CriticalPressureUnit.Unit, !fluid.CriticalPressureUnit.Gauge)
            .ConvertTo(_sizing.CriticalPressureUnit.Unit, _sizing.CriticalPressureUnit.Gauge)
            .ValueAsDec : null;
          if (updatePrimary)
            c.CriticalPressure = criticalPressure;
          else
            c.CriticalPressureTPG = criticalPressure;
        }

        // Viscosity
        if (fluidChanged ||
            (fluid != null && !fluid.IsCustomFluid && tempChanged))
        {
          Viscosity? viscosity;
          if (fluid == null)
            viscosity = null; // Clear
          else if (fluid.IsCustomFluid)
            viscosity = fluid.GetViscosity();
          else
          {
            if (c.Temperature == null)
              viscosity = null; // Clear
            else
            {
              // Any state other than Gas or Liquid throws ArgumentOutOfRangeException. A library
              // fluid with a set temperature therefore needs its state to be one of these two.
              switch (state)
              {
                case MediaStates.Gas:
                  viscosity = fluid.GasViscosityAt(c.GetTemperature().Value);
                  break;
                case MediaStates.Liquid:
                  viscosity = fluid.LiquidViscosityAt(c.GetTemperature().Value);
                  break;
                default:
                  throw new ArgumentOutOfRangeException();
              }
            }
          }
          decimal? value;
          // The value is cleared when there is no viscosity, or when the sizing unit differs from
          // the fluid's unit and the fluid has no specific gravity, because that conversion needs
          // specific gravity. When the fluid is null, viscosity is null and the first test
          // short-circuits.
          if ((viscosity == null) || ((_sizing.ViscosityUnit != fluid.ViscosityUnit) && (fluid.SpecificGravity == null)))
            value = null;
          else
          {
            if (viscosity.Value.Unit == _sizing.ViscosityUnit)
              value = viscosity.Value.ValueAsDec;
            else
              value = viscosity.Value.ConvertToUsingSpecificGravity(_sizing.ViscosityUnit, (double) fluid.SpecificGravity.Value).ValueAsDec;
          }
          if (updatePrimary)
            c.Viscosity = value;
          else
            c.ViscosityTPG = value;
        }

        // Specific Heats Ratio
        if (updateCritical)
        {
          // The specific heats ratio and critical temperature have no TPG fields. They are written
          // only for the side that updateFlow marks as flowing, and only when the fluid changed.
          if (updateFlow)
          {
            if (fluidChanged)
              c.SpecificHeatsRatio = fluid != null ? fluid.SpecificHeatsRatio : null;
          }
        }

        // Critical Temperature
        if (updateCritical)
        {
          if (updateFlow)
          {
            if (fluidChanged)
              c.CriticalTemperature = fluid != null && fluid.CriticalTemperature != null && fluid.CriticalTemperatureUnit != null ?
                new Temperature(fluid.CriticalTemperature, fluid.CriticalTemperatureUnit.GetValueOrDefault()).ConvertTo(_sizing.CriticalTemperatureUnit).ValueAsDec : null;
          }
        }

        // Compressibility
        if (updateCritical)
        {
          if (updateFlow)
          {
            // Compressibility is recalculated on a fluid change, or for a set fluid when
            // temperature, pressure or either critical value changed. It needs temperature, inlet
            // pressure, critical temperature and the critical pressure for that side, and is null
            // when any is missing.
            if (fluidChanged || (fluid != null && (tempChanged || pressureChanged || criticalTemperatureChanged || criticalPressureChanged)))
            {
              // Calculate Compressibility
              var value = (fluid != null && c.Temperature != null && c.InletPressure != null && c.CriticalTemperature != null && (updatePrimary ? c.CriticalPressure != null : c.CriticalPressureTPG != null)) ?
                (decimal?)QuaraRen.BELLATRO.FluidCalcs.CalculateCompressibility(c.GetTemperature().Value, c.GetInletPressure().Value, c.GetCriticalTemperature().Value, updatePrimary ? c.GetCriticalPressure().Value : c.GetCriticalPressureTPG().Value) : (decimal?)null;
              
              // Save
              c.Compressibility = value;
            }
          }
        }
      }
      finally
      {
        _makingChanges--;
      }

      // Update Calculations
      Calculate(false, true);
    }

    #endregion

    #region Upstream Pipe

    /// <summary>
    /// Nominal sizes sorted ascending. The pipe size setters run BinarySearch on this order.
    /// </summary>
    public PipeNominal[] PipeNominalSizes
    {
      get
      {
        if (_pipeSizes == null)
        {
          _pipeSizes =
            _context.PipeNominals.Local.OrderBy(x => x.NominalSize)
              .Distinct()
              .ToArray();
        }
        return _pipeSizes;
      }
    }

    public decimal? UpstreamPipeNominalSize
    {
      get { return _sizing.UpstreamPipeNominalSize; }
      set
      {
        // Set
        if ((_sizing.UpstreamPipeNominalSize != value)
            && (!(_sizing.UpstreamPipeNominalSize.HasValue && value.HasValue) ||
                (_sizing.UpstreamPipeNominalSize.Value != value.Value)))
        {
          _makingChanges++;
          try
          {
            // Set Value
            _sizing.UpstreamPipeNominalSize = value;

            // Select Domain Obect
            if (value == null)
              _sizing.UpstreamPipeNominal = null;
            else
            {
              // The domain object is found by nominal size in the sorted PipeNominalSizes array.
              _sizing.UpstreamPipeNominal = PipeNominalSizes.BinarySearch(x => x.NominalSize, value.Value);
            }

            // Notify
            RaisePropertyChanged(() => UpstreamPipeNominalSize);

            // Copy to Downstream
            DownstreamPipeNominalSize = value;
          }
          finally
          {
            _makingChanges--;
          }

          // Mark Changed
          HasChanges = true;
        }
      }
    }

    public decimal? DownstreamPipeNominalSize
    {
      get { return _sizing.DownstreamPipeNominalSize; }
      set
      {
        // Set
        if ((_sizing.DownstreamPipeNominalSize != value)
            && (!(_sizing.DownstreamPipeNominalSize.HasValue && value.HasValue) ||
                (_sizing.DownstreamPipeNominalSize.Value != value.Value)))
        {
          _makingChanges++;
          try
          {
            // Set Value
            _sizing.DownstreamPipeNominalSize = value;

            // Select Domain Obect
            if (value == null)
              _sizing.DownstreamPipeNominal = null;
            else
            {
              _sizing.DownstreamPipeNominal = PipeNominalSizes.BinarySearch(x => x.NominalSize, value.Value);
            }

            // Notify
            RaisePropertyChanged(() => DownstreamPipeNominalSize);
          }
          finally
          {
            _makingChanges--;
          }

          // Mark Changed
          HasChanges = true;
        }
      }
    }

    public PipeSchedule[] PipeSchedules
    {
      get
      {
        if (_pipeSchedules == null)
        {
          // Schedules are collected from every wall thickness of every nominal size, deduplicated,
          // and sorted by name with _ac. BinarySearch in the schedule setters uses the same
          // comparer, so the sort and the lookup agree.
          var wt = PipeNominalSizes.SelectMany(x => x.WallThicknesses).Distinct();
          _pipeSchedules = wt.Select(x => x.PipeSchedule).Distinct().OrderBy(x => x.Name, _ac).ToArray();
        }
        return _pipeSchedules;
      }
    }

    public string UpstreamPipeSchedule
    {
      get { return _sizing.UpstreamPipeScheduleName; }
      set
      {
        // Set
        if (_sizing.UpstreamPipeScheduleName != value)
        {
          _makingChanges++;
          try
          {
            // Set Value
            _sizing.UpstreamPipeScheduleName = value;

            // Select Domain Obect
            if (value == null)
              _sizing.UpstreamPipeSchedule = null;
            else
            {
              // The search runs on the _pipeSchedules field, which the first read of PipeSchedules
              // fills.
              _sizing.UpstreamPipeSchedule = _pipeSchedules.BinarySearch(_ac, x => x.Name, value);
            }

            // Notify
            RaisePropertyChanged(() => UpstreamPipeSchedule);

            // Copy to Downstream
            DownstreamPipeSchedule = value;
          }
          finally
          {
            _makingChanges--;
          }

          // Mark Changed
          HasChanges = true;
        }
      }
    }

    public string DownstreamPipeSchedule
    {
      get { return _sizing.DownstreamPipeScheduleName; }
      set
      {
        // Set
        if (_sizing.DownstreamPipeScheduleName != value)
        {
          _makingChanges++;
          try
          {
            // Set Value
            _sizing.DownstreamPipeScheduleName = value;

            // Select Domain Obect
            if (value == null)
              _sizing.DownstreamPipeSchedule = null;
            else
            {
              _sizing.DownstreamPipeSchedule = _pipeSchedules.BinarySearch(_ac, x => x.Name, value);
            }

            // Notify
            RaisePropertyChanged(() => DownstreamPipeSchedule);
          }
          finally
          {
            _makingChanges--;
          }

          // Mark Changed
          HasChanges = true;
        }
      }
    }
    #endregion

    #endregion

    #region Valve

    public bool TravelIsDegreesOpen
    {
      get
      {
        if (_sizing.ValveModel == null)
        {
          // With no valve model selected, travel is reported as not in degrees.
          return false;
        }
        // True when any Cv info entry of the selected model has its ratings in degrees.
        return _sizing.ValveModel.CvInfo.Any(c => c.AreRatingsInDegrees());
      }
    }

    /// <summary>
    /// Valve models sorted by name, loaded from the Local cache once and then held in _valveModels.
    /// </summary>
    public ValveModel[] ValveModels
    {
      get
      {
        if (_valveModels == null)
        {
          // Load Valve Models
          _valveModels =
            _context.ValveModels.Local.OrderBy(x => x.Name).ToArray();
        }
        return _valveModels;
      }
    }

    #endregion

    #endregion
  }
}
