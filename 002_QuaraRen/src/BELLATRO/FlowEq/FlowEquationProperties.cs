/*
 * Holds the inputs and intermediate results shared by a flow-equation calculation for one valve
 * sizing case. The constructor checks the case, sets SI as the unit system and copies the service
 * type, while ValveSizing and Fluid read the case live on each access. InitCaseDataProperties
 * resets the derived values and reloads the valve factors before a run. GetFlowRates and
 * GetCriticalPressureDrop pick the liquid or gas calculator by media state. Each calculator is
 * created lazily and receives this object. Subclasses fill the protected setters and override the
 * virtual members.
 */
namespace QuaraRen.BELLATRO.FlowEq
{
    //====================
    public class FlowEquationProperties
    {
        //----------------------------------
        // Buried members

        protected Data.Domain.ValveSizingCase _caseData;

        /// <summary>
        /// Starts as an empty list, and being a public field, callers can add to it or replace it.
        /// </summary>
        public System.Collections.Generic.List<CaseMessage> Messages = new System.Collections.Generic.List<CaseMessage>();

        //----------------------------------
        public FlowEquationProperties(Data.Domain.ValveSizingCase caseData, CalculationType calculationType)
        {
            // Both checks run before any field is set, so a case without a ValveSizing never
            // yields an instance whose ValveSizing, Fluid and InitCaseDataProperties accessors
            // would dereference null.
            if (caseData == null) { throw new System.ArgumentNullException("caseData"); }
            if (caseData.ValveSizing == null) { throw new System.ArgumentException(Strings.General.MsgErrCaseMissingValveSizing, "caseData"); }

            CalculationType = calculationType;
            // SI is only the starting unit system; the protected setter lets subclasses switch it.
            System = Units.UnitSystems.SI;
            _caseData = caseData;
            // ServiceType is captured once here, so a later change to the case's
            // ValveSizing.ServiceType is not seen by ServiceType or IsTwoPhase, unlike ValveSizing
            // and Fluid, which read the case each time.
            ServiceType = caseData.ValveSizing.ServiceType;
        }

        //----------------------------------
        public CalculationType CalculationType { get; set; }

        public FlowCoefficient CoefficientType { get; set; }

        public Data.Domain.ValveSizing ValveSizing { get { return _caseData.ValveSizing; } }

        public Data.Domain.ValveSizingCase CaseData { get { return _caseData; } }

        /// <summary>
        /// The liquid and gas calculations of this case. CalcVariables is the liquid one, which
        /// holds the vapour pressure GetLiquidFlowRates loads.
        /// </summary>
        protected internal LiquidCalcs LiquidCalcs { get { return _liquidCalcs ?? (_liquidCalcs = new LiquidCalcs(this)); } }
        /// <summary>
        /// Created on first access and cached, so every caller shares one GasCalcs built around
        /// this object.
        /// </summary>
        protected internal GasCalcs GasCalcs { get { return _gasCalcs ?? (_gasCalcs = new GasCalcs(this)); } }
        /// <summary>
        /// Returns the same cached instance as LiquidCalcs rather than a new one, which is why
        /// state loaded through one is visible through the other.
        /// </summary>
        protected internal LiquidCalcs CalcVariables { get { return LiquidCalcs; } }
        private LiquidCalcs _liquidCalcs;
        private GasCalcs _gasCalcs;

        public ServiceTypes ServiceType { get; private set; }

        public bool IsTwoPhase { get { return (ServiceType == ServiceTypes.TwoPhase); } }

        public Data.Domain.Fluid Fluid { get { return _caseData.ValveSizing.Fluid; } }

        public Data.Domain.Fluid FluidTPG { get { return _caseData.ValveSizing.FluidTPG; } }

        /// <summary>
        /// The private setter means only this class changes it, and the shown code only ever sets
        /// it to false.
        /// </summary>
        public bool FluidDataOverride { get; private set; }

        //----------------------------------
        public Units.UnitSystems System { get; protected set; }
        public double Tsub1 { get; protected set; }
        public double Psub1 { get; protected set; }
        public double Psub2 { get; protected set; }
        public double DeltaP { get; protected set; }
        public double Psubv { get; protected set; }
        public double Psubc { get; protected set; }
        public double v { get; protected set; }
        public double v_TPG { get; protected set; }
        public double RhosubO { get; protected set; }
        public double Rhosub1 { get; protected set; }
        public double Rhosub1_TPG { get; protected set; }
        public double M { get; protected set; }
        public double M_TPG { get; protected set; }
        public double Z { get; protected set; }
        public double DeltaPsubc { get; protected set; }
        public double FsubF { get; protected set; }
        public double FsubLR { get; protected set; }
        public double x { get; protected set; }
        public double Gamma { get; protected set; }
        public double Fsubgamma { get; protected set; }
        public double Gsubf { get; protected set; }
        /// <summary>
        /// Nullable, so this value can be left unset, unlike Gsubf, which defaults to 0.
        /// </summary>
        public double? Gsubf_TPG { get; protected set; }

        public bool MassFlow { get; protected set; }
        public double W { get; protected set; }
        public double Q { get; protected set; }

        public Units.Flow Mass { get; protected set; }
        public Units.Flow Vol { get; set; }
        /// <summary>
        /// Reads Vol into a local, sets its Value and assigns it back, so the change reaches the
        /// property even if Units.Flow is a struct. A null argument stores a null value.
        /// </summary>
        public void SetVolFlowValue(decimal? value) { var vol = Vol; vol.Value = (double?)value; Vol = vol; }

        public double FsubL { get; set; }
        public double XsubT { get; set; }

        //----------------------------------
        // Validations

        protected void ExceptionIfValvePipeTrimMissing()
        {
            // Throws if any one of the three is null, not only when all are missing.
            if (ValveSizing.ValveModel == null || ValveSizing.Pipe == null || ValveSizing.TrimStyle == null)
            {
                throw new System.InvalidOperationException(Strings.General.MsgErrCaseMissingValveSizing);
            }
        }

        //----------------------------------
        protected internal void InitCaseDataProperties()
        {
            // Clears the specific volumes to 0 and sets Z to 1.0, then reloads FsubF, FsubLR and
            // XsubT from the valve sizing, so figures from an earlier run on this object are
            // overwritten.
            v = 0;
            v_TPG = 0;
            Z = 1.0;
            FluidDataOverride = false;
            FsubF = ValveSizing.FlowFactor;
            FsubLR = ValveSizing.RecovFactor;
            XsubT = ValveSizing.TabXT;

            // Runs after the factors are loaded, as the last step of initialisation.
            _caseData.CheckForVersionCompatabilityIssues();
        }

        /// <summary>
        /// Returns the flow-rate table from the calculator that matches the fluid state, and for
        /// liquids also refreshes Psubv at temperature t.
        /// </summary>
        protected internal virtual System.Collections.Hashtable GetFlowRates(Units.Flow flow, Units.Pressure ip, Units.Temperature t, Units.MediaStates fluidState)
        {
            System.Collections.Hashtable flowRates;

            switch (fluidState)
            {
                case Units.MediaStates.Gas:
                    // The gas path leaves Psubv unchanged, so it keeps whatever value an earlier
                    // liquid call or subclass stored.
                    flowRates = GasCalcs.GetVaporFlowRates(flow, ip, t);
                    break;
                case Units.MediaStates.Liquid:
                    // Passes the current RhosubO, which is 0 unless a subclass has set it, so it
                    // has to be assigned before this call.
                    flowRates = LiquidCalcs.GetLiquidFlowRates(flow, ip, t, RhosubO);

                    // Vapor pressure data should already be loaded from
                    // previous call to GetLiquidFlowRates, so we can
                    // call CalcVariables.GetVaporPressure() for Psubv.
                    Psubv = CalcVariables.GetVaporPressure(t);
                    break;
                default:
                    // Any state other than Gas or Liquid throws instead of returning an empty
                    // table.
                    throw new System.InvalidOperationException("The state of the fluid is unknown.");
            }

            return flowRates;
        }

        /// <summary>
        /// Only returns the value; it does not store it in Psubc or DeltaPsubc, so callers must
        /// assign the result themselves.
        /// </summary>
        protected internal virtual double GetCriticalPressureDrop(Units.MediaStates state)
        {
            double psubc;

            switch (state)
            {
                case Units.MediaStates.Gas:
                    psubc = GasCalcs.GetCriticalPressureDrop();
                    break;
                case Units.MediaStates.Liquid:
                    psubc = LiquidCalcs.GetCriticalPressureDrop();
                    break;
                default:
                    throw new System.InvalidOperationException("Unknown Media State for Critical Pressure Drop Calc.");
            }

            return psubc;
        }

        /// <summary>
        /// Returns 0.0 here; subclasses override it to supply a real factor.
        /// </summary>
        protected internal virtual double SpecificHeatsRatioFactor { get { return 0.0; } }

        /// <summary>
        /// Because of the Conditional attribute, calls to this method are removed at compile time
        /// unless SHOW_CALC_RESULTS is defined where the call is compiled.
        /// </summary>
        [System.Diagnostics.Conditional("SHOW_CALC_RESULTS")]
        protected void LogCalc(string message)
        {
            global::System.Diagnostics.Debug.WriteLine(message);
        }

        /// <summary>
        /// Has the same compile-time condition as LogCalc, and overrides inherit it.
        /// </summary>
        [System.Diagnostics.Conditional("SHOW_CALC_RESULTS")]
        protected virtual void PrintProperties()
        {
            global::System.Diagnostics.Debug.WriteLine(string.Format("Psub1: {0}", Psub1));
            global::System.Diagnostics.Debug.WriteLine(string.Format("Psub2: {0}", Psub2));
            global::System.Diagnostics.Debug.WriteLine(string.Format("Psubv: {0}", Psubv));
            global::System.Diagnostics.Debug.WriteLine(string.Format("Psubc: {0}", Psubc));
            global::System.Diagnostics.Debug.WriteLine(string.Format("v: {0}", v));
            global::System.Diagnostics.Debug.WriteLine(string.Format("RhosubO: {0}", RhosubO));
            global::System.Diagnostics.Debug.WriteLine(string.Format("Rhosub1: {0}", Rhosub1));
            global::System.Diagnostics.Debug.WriteLine(string.Format("M: {0}", M));
            global::System.Diagnostics.Debug.WriteLine(string.Format("Z: {0}", Z));
            global::System.Diagnostics.Debug.WriteLine(string.Format("DeltaPsubc: {0}", DeltaPsubc));
            global::System.Diagnostics.Debug.WriteLine(string.Format("FsubF: {0}", FsubF));
            global::System.Diagnostics.Debug.WriteLine(string.Format("FsubLR: {0}", FsubLR));
            global::System.Diagnostics.Debug.WriteLine(string.Format("x: {0}", x));
            global::System.Diagnostics.Debug.WriteLine(string.Format("Gamma: {0}", Gamma));
            global::System.Diagnostics.Debug.WriteLine(string.Format("Fsubgamma: {0}", Fsubgamma));
            global::System.Diagnostics.Debug.WriteLine(string.Format("Gsubf: {0}", Gsubf));
            global::System.Diagnostics.Debug.WriteLine(string.Format("Gsubf_TPG: {0}", Gsubf_TPG));
            global::System.Diagnostics.Debug.WriteLine(string.Format("MassFlow: {0}", MassFlow));
            global::System.Diagnostics.Debug.WriteLine(string.Format("W: {0}", W));
            global::System.Diagnostics.Debug.WriteLine(string.Format("Q: {0}", Q));
            global::System.Diagnostics.Debug.WriteLine(string.Format("Mass: {0}", Mass));
            global::System.Diagnostics.Debug.WriteLine(string.Format("Vol: {0}", Vol));
            global::System.Diagnostics.Debug.WriteLine(string.Format("FsubL: {0}", FsubL));
            global::System.Diagnostics.Debug.WriteLine(string.Format("XsubT: {0}", XsubT));
        }
    }
}
