using System;
using System.Collections.Generic;
using QuaraRen;
using QuaraRen.Data.Domain;
using QuaraRen.BELLATRO;
using QuaraRen.BELLATRO.FlowEq;
using QuaraRen.BELLATRO.Noise;
using QuaraRen.Units;

namespace QuaraRen.BELLATRO
{
    /// <summary>
    /// Holds the unit choices, results and captured errors for one sizing case. Most result
    /// properties are computed on each read through delegates held elsewhere rather than stored
    /// here.
    /// </summary>
    public class SizingResult
    {
        /// <summary>
        /// Initializes a new instance of the QuaraRen.BELLATRO.SizingResult class.
        /// </summary>
        public SizingResult()
        {

        }

        /// <summary>The sizing the result is of.</summary>
        public ValveSizing Sizing { get; set; }

        /// <summary>
        /// The main figures of the result: the flow capacity as coefficient (Cv) and as the
        /// coefficient of the service (Cg for gas, C otherwise), the flow volume, the liquid pressure
        /// recovery factor Cf (FL) and critical pressure ratio factor (FF), and the pressure drop
        /// ratio Xk (x). Zero until the flow equations have run; FF and Xk are set by none of them.
        /// </summary>
        public double FlowCapacityCv { get; set; }
        public double FlowCapacityC { get; set; }
        public double VolumeFlow { get; set; }
        public double Cf { get; set; }
        public double Cf_Coefficient_of_liquid_critical_pressure_ratio_factor { get; set; }
        public double Xk { get; set; }

        /// <summary>A pressure difference of the results (bar) in the pressure unit of the input.</summary>
        internal double? InPressureUnit(double? bar)
        {
            return bar == null ? null : new Pressure(bar, PressureUnits.bar, true).ConvertTo(pressureUnit).Value;
        }

        /// <summary>A velocity of the results (m/s) in the velocity unit of the input.</summary>
        internal Velocity? InVelocityUnit(double? metersPerSecond)
        {
            if (metersPerSecond == null) return null;
            return new Velocity(velocityUnit == VelocityUnits.FeetPerSec ? metersPerSecond / Length.MetersPerFoot : metersPerSecond, velocityUnit);
        }
        #region Calc::Settings       
        /// <summary>
        /// Defaults to false, so travel is reported as a percentage unless it is set.
        /// </summary>
        private bool travelUnitsAreDegrees = false;
        
        private bool allowCS = false;

        private bool allowSST = false;

        #region Flowing
        ServiceTypes serviceType;

        /// <summary>
        /// Stays null until the flow equations have run; the getters that forward to delegates
        /// receive this instance and must handle a null value here.
        /// </summary>
        FlowEquationResults flowResults = null;

        /// <summary>
        /// The flow, noise and other exceptions are stored instead of thrown, so one failing case
        /// can still be recorded alongside the others.
        /// </summary>
        System.Exception flowException = null;

        System.Exception otherException = null;


        
        FlowCoefficient coefficientType;

        
        CalculationType calculationType;

        FlowUnits flowUnit;

        TimeUnits flowPeriod;

        GasFlowMeasures flowMeasure;

        PressureUnits pressureUnit;


        
        string flowNoiseSPLUnit;

        VelocityUnits velocityUnit;

        #endregion

        /// <summary>
        /// Null both when noise was not calculated and when the calculation failed; NoiseException
        /// tells these two apart.
        /// </summary>
        NoisePredictionResults noiseResults = null;

        System.Exception noiseException = null;

        bool pressureGauge;

        /// <summary>
        /// Nullable because no maximum pressure applies when the CS check was not made.
        /// </summary>
        Pressure? maxPressureCS;

        /// <summary>
        /// Three states: null means not evaluated, and true or false is the result of the check.
        /// </summary>
        bool? tempOutsidePressureRangeCS;

        Pressure? maxPressureSST;

        bool? tempOutsidePressureRangeSST;

        #endregion

        #region Columns
        #region General
        /// <summary>
        /// Gets or sets the valve service type.
        /// </summary>
        /// <value>The valve service type.</value>
        public ServiceTypes ServiceType
        {
            get { return serviceType; }
            set { serviceType = value; }
        }
        /// <summary>
        /// Gets the coefficient used to calculate flow rate. Can be Unknown if case creation status is other than valid.
        /// </summary>
        /// <value>The coefficient used to calculate flow rate.</value>
        public FlowCoefficient CoefficientType
        {
            get { return coefficientType; }
            set { coefficientType = value; }
        }
        /// <summary>
        /// Gets the type of calculation performed, i.e., size a valve by calculating Cs, Cd, Cg.sh(SR), determine output for a stated Cs, Cg.sh(SR), and/or Cd, or estimate the maximum flow rate possible for a given valve.
        /// </summary>
        /// <value>The type of calculation performed.</value>
        public CalculationType CalculationType
        {
            get { return calculationType; }
            set { calculationType = value; }
        }
        #endregion

        #region Noise
        /// <summary>
        /// Gets or sets the a string that indicates how ApSPL/Lweb/LpAe1m/LpAe should be interpreted (Lweb, dBmW, dBW).
        /// </summary>
        public string FlowNoiseSPLUnit
        {
            get { return flowNoiseSPLUnit; }
            set { flowNoiseSPLUnit = value; }
        }

        #endregion
        #region Flow Units       

        /// <summary>
        /// The flow unit used to size the valve. Unused if ValveInputReference.Output.
        /// </summary>
        /// <value>The flow unit.</value>
        public FlowUnits FlowUnit
        {
            get { return flowUnit; }
            set { flowUnit = value; }
        }
        /// <summary>
        /// The time unit used to size the valve. Unused if ValveInputReference.Output.
        /// </summary>
        /// <value>The time unit.</value>
        public TimeUnits FlowPeriod
        {
            get { return flowPeriod; }
            set { flowPeriod = value; }
        }
        /// <summary>
        /// The flow measure used to size the valve. Unused if ValveInputReference.Output.
        /// </summary>
        /// <value>The flow measure.</value>
        public GasFlowMeasures FlowMeasure
        {
            get { return flowMeasure; }
            set { flowMeasure = value; }
        }
        #endregion
        #region Pressure Units

        /// <summary>
        /// Gets or sets the pressure unit (unused if output).
        /// </summary>
        /// <value>The pressure unit.</value>
        public PressureUnits PressureUnit
        {
            get { return pressureUnit; }
            set { pressureUnit = value; }
        }
        /// <summary>
        /// Gets or sets a value that indicated whether a pressure value is gauge (as opposed to absolute).
        /// </summary>
        public  bool PressureGauge
        {
            get { return pressureGauge; }
            set { pressureGauge = value; }
        }
        
        #endregion

        #region Velocity Units

        /// <summary>
        /// Gets or sets the velocity unit (unused if output).
        /// </summary>
        /// <value>The velocity unit.</value>
        public VelocityUnits VelocityUnit
        {
            get { return velocityUnit; }
            set { velocityUnit = value; }
        }
        #endregion

        #region Travel Units
        /// <summary>
        /// Gets or sets a value indicating whether travel units are degrees (not percentage).
        /// </summary>
        /// <value>If travel units are degrees, <c>true</c>, otherwise <c>false</c>.</value>
        public bool TravelUnitsAreDegrees
        {
            get { return travelUnitsAreDegrees; }
            set { travelUnitsAreDegrees = value; }
        }
        #endregion
        #endregion

        #region Results
        #region Theoretical And Messages
        /// <summary>
        /// Gets the calculated coefficient (i.e., Cv, Kv, Cd).
        /// </summary>
        /// <value>The calculated coefficient.</value>
        public double? CalculatedCoefficient
        {
            // Computed on every read through a delegate, so repeated reads repeat the work, and
            // the value follows the current state of this object.
            get { return PathFactory.filterHandle.Invoke(this); }
        }

        /// <summary>
        /// Readonly keeps the same list instance for the object's lifetime, but its contents can
        /// still change; callers add messages to it rather than replace it.
        /// </summary>
        public readonly List<CaseMessage> PressureRatingMessages = new List<CaseMessage>();
        #region Ignore
        /// <summary>
        /// Gets the flow rate, which for liquids is the weight-based flow rate. Only used for gas and vapor when converting to mass is not required.
        /// </summary>
        /// <value>The calculated flow.</value>
        public Flow CalculatedFlow { get { return VectorSerializer.filterHandle.Invoke(this); } }

        public string FlowNoiseSPLUnits { get { return TextFileSite.filterHandle.Invoke(this); } }
        /// <summary>
        /// Gets the noise level in dBmW, dBA, dBsp, dBw or dBSPL.
        /// </summary>
        /// <value>The noise level.</value>
        public object FlowNoiseSPL { get { return TextFileType.filterHandle.Invoke(this); } }

        /// <summary>
        /// Gets The differential pressure where flow is choked (in engineering units of input) when calculating coefficients, otherwise null on failure of FlowResults.Status.
        /// </summary>
        public double? CriticalPressureDrop { get { return TextFileEditor.filterHandle.Invoke(this); } }
        /// <summary>
        /// Gets the differential pressure at a given flow rate (in engineering units of input) when calculating coefficients or effective Cg.sh(SR), otherwise null on failure of FlowResults.Status.
        /// </summary>
        public double? ActualPressureDrop { get { return DomainList.filterHandle.Invoke(this); } }
        /// <summary>
        /// Gets the liquid pressure recovery factor at the stated or calculated flow coefficient (Cv, Kv).
        /// </summary>
        public double? RequiredFL { get { return MenuItemTable.filterHandle.Invoke(this); } }
        /// <summary>
        /// Gets the rated liquid pressure recovery factor (Ff). Actual FL =< RatedFl at full travel, larger = move travel percentage towards closure.
        /// </summary>
        public double? RatedFL { get { return FileTable.filterHandle.Invoke(this); } }
        /// <summary>
        /// Gets the outlet velocity across the valve body at the specified openings.
        /// </summary>
        public Velocity? ValveOutletVelocity { get { return DialogInvoker.filterHandle.Invoke(this); } }
        /// <summary>
        /// Gets the velocity in the pipe outlet immediately after the valve body.
        /// </summary>
        public Velocity? PipeOutletVelocity { get { return PaneConverter.filterHandle.Invoke(this); } }
        #endregion
        /// <summary>
        /// Gets the travel percentage (0-100).
        /// </summary>
        public double? PercentageLift { get { return TreeNodeConverter.filterHandle.Invoke(this); } }
        /// <summary>
        /// Gets the required Cv percentage (0-100) of rated Cv at full travel.
        /// </summary>
        public double? PercentageCv { get { return ActionHelper.filterHandle.Invoke(this); } }
        /// <summary>
        /// Gets the Mach number at the vena contracta.
        /// </summary>
        public double? ValveMachNumber { get { return VectorSet.filterHandle.Invoke(this); } }

        #endregion
        #region Results

        /// <summary>
        /// Gets the results of the flow equations.
        /// </summary>
        public FlowEquationResults FlowResults
        {
            get { return flowResults; }
            // The internal setters on the result properties limit writes to this assembly, so
            // outside callers can read results but not replace them.
            internal set { flowResults = value; }
        }

        /// <summary>
        /// Gets the exception reported when computing flow equations.
        /// </summary>
        public System.Exception FlowException
        {
            get { return flowException; }
            internal set { flowException = value; }
        }

        /// <summary>
        /// Gets valid result when FlowResults.Status == SpecificationStatus.OK.
        /// </summary>
        public NoisePredictionResults NoiseResults
        {
            // Documented as valid only when FlowResults reports OK, so callers should check the
            // flow status before trusting this value.
            get { return noiseResults; }
            internal set { noiseResults = value; }
        }

        /// <summary>
        /// Gets result exception when NoiseResults == null.
        /// </summary>
        public System.Exception NoiseException
        {
            get { return noiseException; }
            internal set { noiseException = value; }
        }

        /// <summary>
        /// Gets a value indicating when use of Caveat Code CS is allowed. Valid only when GravityCheckResults.AllowGEGT_1 == false.
        /// </summary>
        public bool AllowCS
        {
            get { return allowCS; }
            // Meaningful only together with the gravity check result named in the summary; false
            // is also the default when the check never ran.
            internal set { allowCS = value; }
        }

        /// <summary>
        /// Gets maximum inlet pressure allowed for use with Caveat Code CS.
        /// </summary>
        public Pressure? MaxPressureCS
        {
            get { return maxPressureCS; }
            internal set { maxPressureCS = value; }
        }

        /// <summary>
        /// Gets a flag for the use of Caveat Code CS when pressure is within range but temperature is outside range.
        /// </summary>
        public bool? TempOutsidePressureRangeCS
        {
            get { return tempOutsidePressureRangeCS; }
            internal set { tempOutsidePressureRangeCS = value; }
        }

        /// <summary>
        /// Gets a value indicating when use of Caveat Code SST is allowed. Valid only when GravityCheckResults.AllowGEGT_1 == false.
        /// </summary>
        public bool AllowSST
        {
            get { return allowSST; }
            internal set { allowSST = value; }
        }

        /// <summary>
        /// Gets maximum inlet pressure allowed for use with Caveat Code SST.
        /// </summary>
        public Pressure? MaxPressureSST
        {
            get { return maxPressureSST; }
            internal set { maxPressureSST = value; }
        }

        /// <summary>
        /// Gets a flag for the use of Caveat Code SST when pressure is within range but temperature is outside range.
        /// </summary>
        public bool? TempOutsidePressureRangeSST
        {
            get { return tempOutsidePressureRangeSST; }
            internal set { tempOutsidePressureRangeSST = value; }
        }

        /// <summary>
        /// Gets the exception object captured when the calculation had an unhandled error.
        /// Settable for integration purposes only. Used to mitigate unhandled issues without having to release a cumumlative release for a client.
        /// </summary>
        public System.Exception OtherException
        {
            get { return otherException; }
            // Has a public setter, unlike the other exception properties, so integrating code can
            // record an error of its own on the result.
            set { otherException = value; }
        }
        #endregion
        #endregion
    }
}
