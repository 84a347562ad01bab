namespace QuaraRen.Units
{
    #region namespaces

    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;

    using QuaraRen.BELLATRO;
    using QuaraRen.Data.Domain;

    #endregion namespaces

    /// <summary>
    /// Represent Flow units
    /// </summary>
    [DebuggerDisplay("{Value} {Unit}/{Period} (Measure: {Measure})")]
    public struct Flow
    {
        #region FIELDS

        /// <summary>
        /// The value for the class.
        /// </summary>
        private double? _value;

        /// <summary>
        /// The unit for the class.
        /// </summary>
        private FlowUnits _unit;

        /// <summary>
        /// The period for the class.
        /// </summary>
        private TimeUnits _period;

        /// <summary>
        /// The gas flow measure for the class.
        /// </summary>
        private GasFlowMeasures _measure;
        #endregion

        #region CONSTRUCTORS

        /// <summary>
        /// Initializes a new instance of the <see cref="Flow"/> struct.
        /// This constructor set all input values.
        /// </summary>
        /// <param name="unit">the Flow <see cref="FlowUnits">unit</see> for the new class</param>
        /// <param name="period">The time period for the new class</param>
        public Flow(FlowUnits unit, TimeUnits period)
            : this(null, unit, period)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Flow"/> struct.
        /// Set also the gas flow <see cref="GasFlowMeasures">measure</see>
        /// </summary>
        /// <param name="unit">the Flow <see cref="FlowUnits">unit</see> for the new class</param>
        /// <param name="period">The time period for the new class</param>
        /// <param name="measure">The gas flow measure for the new class</param>
        public Flow(FlowUnits unit, TimeUnits period, GasFlowMeasures measure)
            : this((double?)null, unit, period, measure)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Flow"/> struct.
        /// This constructor set also the value for the instance. If null no value is set.
        /// </summary>
        /// <param name="value">the value of type <see cref="double"/> for the new class.</param>
        /// <param name="unit">the Flow unit for the new class</param>
        /// <param name="period">The time period for the new class</param>
        public Flow(double? value, FlowUnits unit, TimeUnits period) : this()
        {
            // The chained this() sets every field to its default first. A flow built without a
            // measure therefore holds the default GasFlowMeasures value.
            _value = value;
            _unit = unit;
            _period = period;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Flow"/> struct from the decimal value the
        /// entities store. If null no value is set.
        /// </summary>
        public Flow(decimal? value, FlowUnits unit, TimeUnits period, GasFlowMeasures measure)
            : this((double?)value, unit, period, measure)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Flow"/> struct.
        /// This constructor set also the value for the instance. If null no value is set.
        /// Set also the gas flow <see cref="GasFlowMeasures">measure</see>
        /// </summary>
        /// <param name="value">The value of type <see cref="double"/> for the new class.</param>
        /// <param name="unit">The Flow unit for the new class</param>
        /// <param name="period">The time period for the new class</param>
        /// <param name="measure">The gas flow measure for the new class</param>
        public Flow(double? value, FlowUnits unit, TimeUnits period, GasFlowMeasures measure)
            : this(value, unit, period)
        {
            // The measure is set after the three-argument constructor has run, so it overrides the
            // default that constructor left.
            _measure = measure;
        }
        #endregion

        #region properties

        /// <summary>
        /// Gets the value in Flow units. If Not Set is null
        /// </summary>
        public double? Value
        {
            get { return _value; }
            set { _value = value; }
        }

        /// <summary>
        /// Gets the value in Flow units. If Not Set exception is raised.
        /// </summary>
        /// <exception cref="InvalidOperationException">The value is null</exception>
        public double ValueDbl =>
            Value.Value;

        /// <summary>
        /// Gets the value as decimal in Flow units. If Not Set is null
        /// </summary>
        /// <value>decimal?</value>
        public decimal? ValueAsDec
        {
            get
            {
                double? val = Value;
                // A double that is NaN, infinite or outside the decimal range makes this cast
                // throw an OverflowException rather than return null.
                return val.HasValue ? (decimal)val.GetValueOrDefault() : (decimal?)null;
            }
        }

        /// <summary>
        /// Gets or sets the actual units of <see cref="Flow">Flow</see>.
        /// </summary>
        public FlowUnits Unit
        {
            get { return _unit; }
            set { _unit = value; }
        }

        /// <summary>
        /// Gets or sets the actual units of <see cref="Flow">Volume/Time</see>.
        /// </summary>
        public TimeUnits Period
        {
            get { return _period; }
            set { _period = value; }
        }

        /// <summary>
        /// Gets or sets the actual gas flow <see cref="GasFlowMeasures">measure</see> of <see cref="Flow">Flow</see>.
        /// </summary>
        public GasFlowMeasures Measure
        {
            get { return _measure; }
            set { _measure = value; }
        }

       
        /// <summary>
        /// Determines whether [is flow unit mass flow] [the specified unit].
        /// </summary>
        /// <param name="unit">The unit.</param>
        /// <returns><c>true</c> if [is flow unit mass flow] [the specified unit]; otherwise, <c>false</c>.</returns>
        /// <exception cref="Exception">Unknown unit!</exception>
        public static bool IsFlowUnitMassFlow(FlowUnits unit)
        {
            // Every FlowUnits member must appear in one of the two groups below. A new member that
            // is left out makes IsMassFlow, IsVolumeFlow and both unit conversions throw.
            switch (unit)
            {
                    // Volume flow
                case FlowUnits.Barrel:
                case FlowUnits.CubicFoot:
                case FlowUnits.MMCubicFoot:
                case FlowUnits.CubicInch:
                case FlowUnits.CubicMeter:
                case FlowUnits.Litre:
                case FlowUnits.Gallon:
                    return false;

                    // Mass flow
                case FlowUnits.Pound:
                case FlowUnits.Kilogram:
                    return true;
                default:
                    // This throws instead of returning false, so an unlisted unit is never treated
                    // as a volume flow by default.
                    throw new Exception("Unknown unit!");
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is mass flow.
        /// </summary>
        /// <value><c>true</c> if this instance is mass flow; otherwise, <c>false</c>.</value>
        public bool IsMassFlow => IsFlowUnitMassFlow(_unit);

        /// <summary>
        /// Gets a value indicating whether this instance is volume flow.
        /// </summary>
        /// <value><c>true</c> if this instance is volume flow; otherwise, <c>false</c>.</value>
        public bool IsVolumeFlow => (IsFlowUnitMassFlow(_unit) == false);

        #endregion

        #region CONVERSION VolumeFlow

        /// <summary>
        /// Gets this value converted to the Barrel/Day Volume equivalence.
        /// </summary>
        /// <value>A <see cref="Flow"/> instance representing the same volume flow with different unit.</value>
        public Flow Barrel => ConvertVolumeFlowTo(FlowUnits.Barrel);

        /// <summary>
        /// Gets this value converted to the Cubic Foot/Second Volume equivalence.
        /// </summary>
        /// <value>A <see cref="Flow"/> instance representing the same volume flow with different unit.</value>
        public Flow CubicFoot => ConvertVolumeFlowTo(FlowUnits.CubicFoot);

        /// <summary>
        /// Gets this value converted to the Million Cubic Foot/Day Volume equivalence.
        /// </summary>
        /// <value>A <see cref="Flow"/> instance representing the same volume flow with different unit.</value>
        public Flow MMCubicFoot => ConvertVolumeFlowTo(FlowUnits.MMCubicFoot);

        /// <summary>
        /// Gets this value converted to the Cubic Inch/Second Volume equivalence.
        /// </summary>
        /// <value>A <see cref="Flow"/> instance representing the same volume flow with different unit.</value>
        public Flow CubicInch => ConvertVolumeFlowTo(FlowUnits.CubicInch);

        /// <summary>
        /// Gets this value converted to the Cubic Meter/Second Volume equivalence.
        /// </summary>
        /// <value>A <see cref="Flow"/> instance representing the same volume flow with different unit.</value>
        public Flow CubicMeter => ConvertVolumeFlowTo(FlowUnits.CubicMeter);

        /// <summary>
        /// Gets this value converted to the Litre/Second Volume equivalence.
        /// </summary>
        /// <value>A <see cref="Flow"/> instance representing the same volume flow with different unit.</value>
        public Flow Litre => ConvertVolumeFlowTo(FlowUnits.Litre);

        /// <summary>
        /// Gets this value converted to the Gallon Imperial/Second Volume equivalence.
        /// </summary>
        /// <value>A <see cref="Flow"/> instance representing the same volume flow with different unit.</value>
        public Flow Gallon => ConvertVolumeFlowTo(FlowUnits.Gallon);

        /// <summary>
        /// Convert this value to <see cref="newUnit"/> specified.
        /// </summary>
        /// <param name="newUnit">The new unit <see cref="Flow"/> will have.</param> 
        /// <returns>
        /// A <see cref="Flow"/> instance representing the same Volume flow with different unit.
        /// </returns>
        /// <exception cref="Exception">
        /// An exception will raise if this is a Mass flow instance.
        /// </exception>
        private Flow ConvertVolumeFlowTo(FlowUnits newUnit)
        {
            // Returning this unchanged skips the mass check, so asking a flow for its own unit
            // never throws, even for a mass unit.
            if (_unit == newUnit)
                return this;
            if (IsMassFlow)
                throw new Exception("This method is for VOLUME FLOW, Flow contains a MASS FLOW");
            // A flow with no value still gets the new unit, and keeps its period and measure, so
            // callers can carry a unit choice before a value is known.
            if (!_value.HasValue)
                return new Flow(newUnit, _period, _measure);
            
            // The FlowUnits value is cast straight to VolumeUnits, so every volume member of
            // FlowUnits must share its numeric value with the VolumeUnits member of the same unit.
            Volume volume = new Volume(_value, (VolumeUnits)_unit);
            // Only the volume part is rescaled here. The time base is carried over unchanged, so a
            // rate per second stays per second even for units usually quoted per day (Barrel, MMCubicFoot).
            Volume volumeConvertedTo = volume.ConvertUnitsTo((VolumeUnits)newUnit);
           
            return new Flow(
                volumeConvertedTo.ValueDbl,
                newUnit,
                _period,
                _measure);
        }

        #endregion

        #region CONVERSION MassFlow

        /// <summary>
        /// Gets this value converted to target unit.
        /// </summary>
        public Flow Pound => ConvertMassFlowTo(FlowUnits.Pound);

        /// <summary>
        /// Gets this value converted to target unit.
        /// </summary>
        public Flow Kilogram => ConvertMassFlowTo(FlowUnits.Kilogram);

        /// <summary>
        /// Convert the mass flow in the new unit setted.
        /// </summary>
        /// <param name="newUnit">A <see cref="FlowUnits"/> indicating the new unit TO BE CONVERTED.</param>
        /// <returns>
        /// A <see cref="Flow"/> instance with the converted newUnit.
        /// </returns>
        private Flow ConvertMassFlowTo(FlowUnits newUnit)
        {
            // An unchanged unit returns early before the volume check, mirroring
            // ConvertVolumeFlowTo.
            if (_unit == newUnit)
                return this;
            if (!IsMassFlow)
                throw new Exception("This method is for MASS FLOW, Flow contains a VOLUME FLOW");
            // A flow with no value still gets the new unit, and keeps its period and measure.
            if (!_value.HasValue)
                return new Flow(newUnit, _period, _measure);


            // The same cast rule holds for mass: each mass member of FlowUnits must share its
            // numeric value with the matching MassUnits member.
            Mass mass = new Mass(_value, (MassUnits)_unit);
            Mass massConvertedTo = mass.ConvertTo((MassUnits)newUnit);
            return new Flow(
                massConvertedTo.ValueDbl,
                newUnit,
                _period,
                _measure);
        }
        #endregion

        #region CONVERSION Period
       
        /// <summary>
        /// Convert the flow to the new unit <see cref="FlowUnits"/> and to the <see cref="TimeUnits"/>.
        /// If this <see cref="Flow"/> instance is VOLUME RATE than the result will be a VOLUME RATE, otherwise it will be a MASS RATE as per input.
        /// </summary>
        /// <param name="newFlowUnit">Tgiven unit ro convert the flow into.</param>
        /// <param name="newTimeUnit">The <see cref="TimeUnits" /> to convert the flow into.</param>
        /// <returns>A new <see cref="Flow"/> instance converted to the <see cref="FlowUnits"/></returns>
        /// <exception cref="Exception">
        /// An exception will raise if this instance contains MASS VALUE when convert to VOLUME RATE otherwise if this instance contains 
        /// VOLUME VALUE when convert to MASS RATE. Also an exception will raise if the <see cref="newFlowUnit"/> does not exists.
        /// </exception>
        public Flow ConvertTo(FlowUnits newFlowUnit, TimeUnits newTimeUnit) =>
            ConvertUnitsTo(newFlowUnit).ConvertPeriodTo(newTimeUnit);

        /// <summary>
        /// Convert the flow to the new unit <see cref="FlowUnits"/> maintaining the <see cref="TimeUnits"/>.
        /// If this <see cref="Flow"/> instance is VOLUME RATE than the result will be a VOLUME RATE, otherwise it will be a MASS RATE as per input.
        /// </summary>
        /// <param name="newUnit">The target <see cref="FlowUnits"/></param>
        /// <returns>A new <see cref="Flow"/> instance converted to the <see cref="FlowUnits"/></returns>
        /// <exception cref="Exception"> An exception will raise if this instance contains MASS VALUE when convert to VOLUME RATE otherwise if this instance contains 
        /// VOLUME VALUE when convert to MASS RATE. Also an exception will raise if the <see cref="FlowUnits"/> does not exists.</exception>

        public Flow ConvertUnitsTo(FlowUnits newUnit)
        {
            // The mass or volume check happens inside the chosen conversion. Asking a volume flow
            // for a mass unit, or a mass flow for a volume unit, throws there and not here.
            switch (newUnit)
            {
                // Volume flow
                case FlowUnits.Barrel:
                    return Barrel;
                case FlowUnits.CubicFoot:
                    return CubicFoot;
                case FlowUnits.MMCubicFoot:
                    return MMCubicFoot;
                case FlowUnits.CubicInch:
                    return CubicInch;
                case FlowUnits.CubicMeter:
                    return CubicMeter;
                case FlowUnits.Litre:
                    return Litre;
                case FlowUnits.Gallon:
                    return Gallon;

                // Mass flow
                case FlowUnits.Pound:
                    return Pound;
                case FlowUnits.Kilogram:
                    return Kilogram;

                default:
                    // This throws ArgumentException, while IsFlowUnitMassFlow throws a plain
                    // Exception for an unlisted unit.
                    throw new ArgumentException("Unknown unit!", nameof(newUnit));
            }
        }

        /// <summary>
        /// Convert the flow to the time set, maintaining current Unit:
        /// for VOLUME FLOW you obtain 'Unit'/<see cref="newUnit"/>.
        /// for MASS FLOW you obtain 'Unit_2'/<see cref="newUnit"/>
        /// </summary>
        /// <param name="newUnit">A time conversion in <see cref="TimeUnits"/> indicating where to convert instance value</param>
        /// <returns>A new <see cref="Flow"/> instance with the converted time value.</returns>
        public Flow ConvertPeriodTo(TimeUnits newUnit)
        {
            // Each target period is reached through its property, and every property goes through
            // the per-second rate except when the period already matches.
            switch (newUnit)
            {
                case TimeUnits.Second:
                    return Second;

                case TimeUnits.Minute:
                    return Minute;

                case TimeUnits.Hour:
                    return Hour;

                case TimeUnits.Day:
                    return Day;

                case TimeUnits.Year:
                    return Year;

                default:
                    throw new ArgumentException("Unknown unit!", nameof(newUnit));
            }
        }

        #endregion

        #region CONVERSION TIMES

        /// <summary>
        /// Gets the volume flow/NEW time equivalent value.
        /// </summary>
        /// <value>
        /// The volume flow <see cref="Second"/> equivalent value.
        /// </value>
        public Flow Second
        {
            get
            {
                // A flow with no value still gets the new period, and keeps its unit and measure.
                if (!_value.HasValue)
                    return new Flow(_unit, TimeUnits.Second, _measure);
              
                double v;
                // Every other period is converted through this per-second value. A new TimeUnits
                // member must get a divisor here, or all period conversions throw.
                switch (_period)
                {
                    case TimeUnits.Second:
                        v = _value.Value;
                        break;

                    case TimeUnits.Minute:
                        // For example, 120 per minute divided by 60 gives 2 per second.
                        v = _value.Value / 60d;
                        break;

                    case TimeUnits.Hour:
                        // For example, 7200 per hour divided by 3600 gives 2 per second.
                        v = _value.Value / 3600d;
                        break;

                    case TimeUnits.Day:
                        // 86400 is 24 × 3600 seconds. For example, 172800 per day gives 2 per
                        // second.
                        v = _value.Value / 86400d;
                        break;

                    case TimeUnits.Year:
                        // 31536000 is 365 × 86400 seconds. A year is taken as 365 days, so no leap
                        // day is counted.
                        v = _value.Value / 31536000d;
                        break;

                    default:
                        throw new ArgumentOutOfRangeException();
                }

                return new Flow(v, _unit, TimeUnits.Second, _measure);
            }
        }

        /// <summary>
        /// Gets the volume flow/NEW time equivalent value.
        /// </summary>
        /// <value>
        /// The volume flow <see cref="Minute"/> equivalent value.
        /// </value>
        public Flow Minute
        {
            get
            {
                // This early return keeps the original value as it is, with no round trip through
                // seconds and no rounding from it.
                if(_period == TimeUnits.Minute)
                    return this;
                
                if (!_value.HasValue)
                    return new Flow(_unit, TimeUnits.Minute, _measure);

                // Going through Second means any source period works. For example, 7200 per hour
                // gives 2 per second, and 2 × 60 gives 120 per minute.
                Flow flow = Second;
                var v = flow._value * 60d;

                return new Flow(v, _unit, TimeUnits.Minute, _measure);
            }
        }

        /// <summary>
        /// Gets the volume flow/NEW time equivalent value.
        /// </summary>
        /// <value>
        /// The volume flow <see cref="Hour"/> equivalent value.
        /// </value>
        public Flow Hour
        {
            get
            {
                if (_period == TimeUnits.Hour)
                    return this;
                
                if (!_value.HasValue)
                    return new Flow(_unit, TimeUnits.Hour, _measure);

                // For example, 1 per minute gives 1/60 per second, and that × 3600 gives 60 per
                // hour.
                Flow flow = Second;
                var v = flow._value * 3600d;

                return new Flow(v, _unit, TimeUnits.Hour, _measure);
            }
        }

        /// <summary>
        /// Gets the volume flow/NEW time equivalent value.
        /// </summary>
        /// <value>
        /// The volume flow <see cref="Day"/> equivalent value.
        /// </value>
        public Flow Day
        {
            get
            {
                if (_period == TimeUnits.Day)
                    return this;
               
                if (!_value.HasValue)
                    return new Flow(_unit, TimeUnits.Day, _measure);

                // For example, 2 per hour gives 2/3600 per second, and that × 86400 gives 48 per
                // day.
                Flow flow = Second;
                var v = flow._value * 86400d;

                return new Flow(v, _unit, TimeUnits.Day, _measure);
            }
        }

        /// <summary>
        /// Gets the volume flow/NEW time equivalent value.
        /// </summary>
        /// <value>
        /// The volume flow <see cref="Year"/> equivalent value.
        /// </value>
        public Flow Year
        {
            get
            {
                if (_period == TimeUnits.Year)
                    return this;

                if (!_value.HasValue)
                    return new Flow(_unit, TimeUnits.Year, _measure);

                // For example, 1 per day gives 1/86400 per second, and that × 31536000 gives 365
                // per year.
                Flow flow = Second;
                var v = flow._value * 31536000d;

                return new Flow(v, _unit, TimeUnits.Year, _measure);
            }
        }

        #endregion

        #region CONVERSION to Mass Flow

        /// <summary>
        /// Converts a mass flow into a volume flow by calculating the volume from the mass via a given density.
        /// </summary>
        /// <param name="rho">Density of gas (see <see cref="Gas"/>).</param>
        /// <param name="measure">Defines what the volume flow represents.</param>
        /// <returns>A <see cref="Flow"/> instance.</returns>
        public Flow ToVolumeFlowGas(double rho, GasFlowMeasures measure)
        {
            // The unit is not checked here, so the caller must pass a mass flow whose mass unit
            // matches the density unit of rho. The result is always labelled cubic foot.
            if (!_value.HasValue)
                return new Flow(FlowUnits.CubicFoot, _period, measure);

            // The period is carried over unchanged, so the volume flow keeps the mass flow's time
            // base.
            double d = ValueDbl;
            // A rho of zero gives infinity or NaN here rather than an exception.
            return new Flow(d / rho, FlowUnits.CubicFoot, _period, measure);
        }

        /// <summary>
        /// Converts a mass flow into a volume flow by calculating the volume from the mass via a given density.
        /// </summary>
        /// <param name="specificGravity">Specific Gravity (See <see cref="Liquid"/>)</param>
        /// <returns>A <see cref="Flow"/> instance.</returns>
        public Flow ToVolumeFlowLiquid(double specificGravity)
        {
            if (!_value.HasValue)
                return new Flow(FlowUnits.Barrel, _period, _measure);

            var v = ValueDbl / (specificGravity * Mass.CubicMeterPerLongTonToBarrelPerDay);
            return new Flow(v, FlowUnits.Barrel, _period, _measure);
        }

        /// <summary>
        /// Converts a volume flow into a mass flow by calculating the mass from the volume via a given density.
        /// </summary>
        /// <param name="specificGravity">Specific Gravity (See <see cref="Gas"/>)</param>
        /// <param name="pressure">Pressure (free to choose)</param>
        /// <param name="temperature">Temperature (free to choose</param>
        /// <returns>A new <see cref="Flow"/> instance</returns>
        public Flow ToMassFlowGas(double specificGravity, Pressure pressure, Temperature temperature)
        {
            // An empty flow returns pound with no density work, so the state arguments
            // are not used in that case.
            if (!_value.HasValue)
                return new Flow(FlowUnits.Pound, _period, _measure);

            // The density is built from the given gas state and read in pound per cubic foot, to
            // match the cubic-foot volume taken below.
            double rho = new States(MediaStates.Gas, null, temperature, pressure, null, specificGravity).Density.Value.lbft3.ValueDbl;
          
            // The flow is first brought to cubic foot, so this throws if the instance
            // holds a mass flow.
            double d = CubicFoot.ValueDbl;
            return new Flow(rho * d, FlowUnits.Pound, _period, _measure);
        }

        /// <summary>
        /// Converts a volume flow into a mass flow by calculating the mass from the volume via a given density.
        /// </summary>
        /// <param name="specificGravity">Specific Gravity (See <see cref="Liquid"/>)</param>
        /// <returns>A new <see cref="Flow"/> instance</returns>
        public Flow ToMassFlowLiquid(double specificGravity)
        {
            if (!_value.HasValue)
                return new Flow(FlowUnits.Pound, _period, _measure);

            var v = specificGravity * CubicFoot.ValueDbl * Mass.CubicMeterPerLongTonToBarrelPerDay;
            return new Flow(v, FlowUnits.Pound, _period, _measure);
        }
        #endregion

        #region CONVERSION UNIT

        /// <summary>
        /// Converts a mass or molar flow into a volume flow by calculating the volume from the mass or the number
        /// of moles via a given density.
        /// </summary>
        /// <param name="fluid">Reference to <see cref="Fluid">Fluid</see>.</param>
        /// <param name="fluidState">State <see cref="MediaStates"/> of the <see cref="Fluid">Fluid</see> (can be null for already volume flows).</param>
        /// <param name="molecularMass">A value of type <see cref="double"/> representing the molecular mass (can be null, in this case the
        /// <see cref="Fluid.MolecularMass">Fluid.MolecularMass</see> will be used.</param>
        /// <param name="temperature">The nullable <see cref="Temperature"/> used to calculate new state</param>
        /// <param name="pressure">The nullable <see cref="Pressure"/> used to calculate new state</param>
        /// <param name="compressibility">The nullable compressibility used to calculate new state</param>
        /// <param name="specificGravity">The nullable specific gravity used to calculate new state</param>
        /// <returns>A new <see cref="Flow"/> instance.</returns>
        /// <exception cref="Exception">if exception occour</exception>
        public Flow ToVolumeFlow(Fluid fluid, MediaStates? fluidState, double? molecularMass, Temperature? temperature, Pressure? pressure, double? compressibility, double? specificGravity)
        {
            // A flow already in a volume unit comes back as it is, and none of the fluid arguments
            // are read.
            switch (_unit)
            {
                case FlowUnits.Barrel:
                case FlowUnits.CubicFoot:
                case FlowUnits.MMCubicFoot:
                case FlowUnits.CubicInch:
                case FlowUnits.CubicMeter:
                case FlowUnits.Litre:
                case FlowUnits.Gallon:
                    return this; // Unit is fine.
                case FlowUnits.Pound:
                case FlowUnits.Kilogram:
                    break;// Continue converting.
                default:
                    throw new Exception("This exception cannot occur!");
            }

            // An empty mass flow gets the volume unit that matches its mass system: pound goes to
            // cubic foot and kilogram goes to cubic metre.
            if (!_value.HasValue)
            {
                switch (_unit)
                {
                    case FlowUnits.Pound:
                        return new Flow(FlowUnits.CubicFoot, _period, _measure);
                    case FlowUnits.Kilogram:
                        return new Flow(FlowUnits.CubicMeter, _period, _measure);
                }
            }

            // The state is checked only after the early returns, so it may be null for volume
            // flows and for empty flows.
            if (!fluidState.HasValue)
                throw new Exception(@"fluid, temperature and pressure can not be null.");

            switch (fluidState.Value)
            {
                case MediaStates.Gas:
                {
                    // A gas needs the fluid plus a temperature and a pressure that both hold
                    // values, because the density comes from the gas state.
                    if (fluid == null || !temperature.HasValue || !temperature.Value.Value.HasValue || !pressure.HasValue || !pressure.Value.Value.HasValue)
                        throw new Exception(@"fluid, temperature and pressure can not be null.");

                    // A specific gravity passed in takes priority over the fluid's own value. In
                    // the same way, the molecular mass and compressibility passed in take priority
                    // over the values from the fluid.
                    double? SG = specificGravity ?? (double?) fluid.SpecificGravity;
                    Density? density = new States(fluidState.Value, molecularMass ?? (double?) fluid.MolecularMass, temperature.Value, pressure,
                                compressibility ?? fluid.GetCompressibility(temperature.Value, pressure.Value), SG).Density;

                    if(!density.HasValue)
                        throw new Exception(@"fluid, temperature and pressure can not be null.");
                    switch (_unit)
                    {
                        // The density unit is chosen to match the mass unit, so each division
                        // yields a volume in the same system: lb ÷ lb/ft³ gives ft³.
                        case FlowUnits.Pound:
                            return new Flow(ValueDbl / density.Value.lbft3.ValueDbl, FlowUnits.CubicFoot, _period, _measure);
                        case FlowUnits.Kilogram:
                            return new Flow(ValueDbl / density.Value.kgm3.ValueDbl, FlowUnits.CubicMeter, _period, _measure);
                    }
                }
                    break;
                case MediaStates.Liquid:
                {
                    // A specific gravity passed in replaces the fluid lookup, and in that case the
                    // fluid and temperature are not needed.
                    double? density = specificGravity;
                    if (!density.HasValue)
                    {
                        if (fluid == null || !temperature.HasValue)
                            throw new Exception(@"fluid and temperature cannot be null.");
                        double? dd = molecularMass ?? (double?) fluid.MolecularMass;
                        density = fluid.GetSpecificGravity(fluidState.Value, temperature.Value, dd);
                    }

                    double? value;
                    switch (_unit)
                    {
                        case FlowUnits.Pound:
                            value = Value / (density * Mass.CubicMeterPerLongTonToBarrelPerDay);
                            return new Flow(value, FlowUnits.CubicFoot, _period, _measure);

                        // kg ÷ kg/m³ (the specific gravity times water's 999 kg/m³) gives m³.
                        case FlowUnits.Kilogram:
                            value = Value / (density * 1000 * Fluid.QUANT_WATER_DENSITY);
                            return new Flow(value, FlowUnits.CubicMeter, _period, _measure);
                    }
                }
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            Debugger.Break();
            throw new Exception("This exception cannot occur!");
            
        }

        /// <summary>
        /// This converts a volume flow into a mass flow through the fluid's density. It mirrors
        /// ToVolumeFlow and throws the same way when its inputs are missing.
        /// </summary>
        public Flow ToMassFlow(Fluid fluid, MediaStates? fluidState, double? molecularMass, Temperature? temperature, Pressure? pressure, double? compressibility, double? specificGravity)
        {
            // A flow already in a mass unit comes back as it is, and none of the fluid arguments
            // are read.
            switch (_unit)
            {
                case FlowUnits.Barrel:
                case FlowUnits.CubicFoot:
                case FlowUnits.MMCubicFoot:
                case FlowUnits.CubicInch:
                case FlowUnits.CubicMeter:
                case FlowUnits.Litre:
                case FlowUnits.Gallon:
                    break;// Continue converting.
                case FlowUnits.Pound:
                case FlowUnits.Kilogram:
                    return this;// Unit is fine.
                default:
                    throw new Exception("This exception cannot occur!");
            }
            // An empty volume flow gets a mass unit by system: metric volumes go to kilogram and
            // the rest go to pound.
            if (!_value.HasValue)
            {
                switch (_unit)
                {
                    case FlowUnits.CubicMeter:
                    case FlowUnits.Litre:
                        return new Flow(FlowUnits.Kilogram, _period, _measure);
                    case FlowUnits.Barrel:
                    case FlowUnits.CubicFoot:
                    case FlowUnits.MMCubicFoot:
                    case FlowUnits.CubicInch:
                    case FlowUnits.Gallon:
                        return new Flow(FlowUnits.Pound, _period, _measure);
                }
            }

            // The state is checked only after the early returns, so it may be null for mass flows
            // and for empty flows.
            if (!fluidState.HasValue)
                throw new Exception(@"fluid and temperature cannot be null.");

            switch (fluidState.Value)
            {
                case MediaStates.Gas:
                {
                    if (fluid == null || !temperature.HasValue || !temperature.Value.Value.HasValue || !pressure.HasValue || !pressure.Value.Value.HasValue)
                        throw new Exception(@"fluid and temperature cannot be null.");

                    double? sg = specificGravity ?? (double?) fluid.SpecificGravity;
                    Density? density = new States(fluidState.Value, molecularMass ?? (double?)fluid.MolecularMass, temperature.Value, pressure,
                                compressibility ?? fluid.GetCompressibility(temperature.Value, pressure.Value), sg).Density;

                    if (!density.HasValue)
                        throw new Exception(@"fluid and temperature cannot be null.");
                    if (_value.HasValue)
                    {
                        switch (_unit)
                        {
                            // A cubic-metre value is multiplied directly by kg/m³. Litres are
                            // first brought to cubic metres so that the units still match.
                            case FlowUnits.CubicMeter:
                                return new Flow(ValueDbl * density.Value.kgm3.ValueDbl, FlowUnits.Kilogram, _period, _measure);
                            case FlowUnits.Litre:
                                return new Flow(CubicMeter.ValueDbl * density.Value.kgm3.ValueDbl, FlowUnits.Kilogram, _period, _measure);
                            case FlowUnits.CubicFoot:
                                return new Flow(ValueDbl * density.Value.lbft3.ValueDbl, FlowUnits.Pound, _period, _measure);
                            // The other volume units go through cubic foot so that
                            // lb/ft³ applies. The time base stays that of the instance.
                            case FlowUnits.Barrel:
                            case FlowUnits.MMCubicFoot:
                            case FlowUnits.CubicInch:
                            case FlowUnits.Gallon:
                                return new Flow(CubicFoot.ValueDbl * density.Value.lbft3.ValueDbl, FlowUnits.Pound, _period, _measure);
                        }
                    }
                }
                    break;
                case MediaStates.Liquid:
                {
                    // A specific gravity passed in replaces the fluid lookup. Otherwise the fluid
                    // and temperature must be given.
                    double? density = specificGravity;
                    if (!density.HasValue)
                    {
                        if (fluid == null || !temperature.HasValue)
                            throw new Exception(@"fluid and temperature cannot be null.");
                        double? dd = molecularMass ?? (double?) fluid.MolecularMass;
                        density = fluid.GetSpecificGravity(fluidState.Value, temperature.Value, dd);
                    }
                    if(!density.HasValue)
                        throw new Exception(@"fluid and temperature cannot be null.");

                    double? d = density * CubicFoot.ValueDbl;
                    return new Flow(d * Mass.CubicMeterPerLongTonToBarrelPerDay, FlowUnits.Pound, _period, _measure);
                }
                default:
                    throw new ArgumentOutOfRangeException();
            }
            Debugger.Break();
            throw new Exception("This exception cannot occur!");

        }

        #endregion
    }
}
