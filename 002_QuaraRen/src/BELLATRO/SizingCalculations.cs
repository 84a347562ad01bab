using System;
using System.Linq;
using QuaraRen.Data.Domain;

namespace QuaraRen.BELLATRO
{
    public partial class SizingCalculations
    {
        #region Constructors


        /// <summary>Initializes a new instance of the SizingCalculations class.</summary>
        /// <param name="sizing">Ventildimensjonering som skal beregnes.</param>
        /// <param name="context">Databasekobling til VelbevoEntities.</param>
        /// <exception cref="System.ArgumentNullException">sizing er null.</exception>
        public SizingCalculations(ValveSizing sizing, VelbevoEntities context)
        {

            // Checked before the context is chosen, so a null sizing never creates a context that
            // would need disposing.
            if (sizing == null)
                throw new ArgumentNullException("sizing");
            this.valveSizing = sizing;

            // With no context passed, this instance creates its own and marks it for disposal; a
            // caller-supplied context is left for the caller to dispose.
            if (context == null)
            {
                this.context = new VelbevoEntities();
                this.disposeContext = true;
            }
            else
            {
                this.context = context;
                this.disposeContext = false;
            }
        }

        #endregion

        #region Properties

        public CalculationType CalculationType
        {
            get { return this.calculationType; }
            set { this.calculationType = value; }
        }

        public SizingResult NewSizingResult(ValveSizing sizing)
        {
            return new SizingResult()
            {
                Cf = 0,
                Cf_Coefficient_of_liquid_critical_pressure_ratio_factor = 0,
                FlowCapacityC = 0, //Cg CV
                FlowCapacityCv = 0, //Cv
                VolumeFlow = 0, //C
                Xk = 0,
                Sizing = sizing
            };
        }
        #endregion

        #region Utility methods

        /// <summary>Preliminary screening of control valve models etc.</summary>
        /// <returns>Preliminary results</returns>
        public SizingResult[] CalcPrelimCoefficient()
        {
            // Only valve data with at least one flow curve point is screened; entries without
            // curve data yield no result.
            Func<CvInfo, bool> valveDataFilter = x => CurveFlowData(x).Any();

            // Valves with no qualifying valve data are dropped first, and each remaining valve
            // data entry gets its own fresh zeroed result for each case, so two valves with three
            // curve-bearing entries each give six results per case.
            var results = from valve in Valves(this.valveSizing).Where(x => ValveData(x).Any(valveDataFilter)).ToList()
                      from valveData in ValveData(valve).Where(valveDataFilter).ToList()
                      from sizingCase in this.valveSizing.ValveSizingCases
                      let sizingResult = NewSizingResult(valveSizing)
                      select UnityCheck(valveData, sizingCase, sizingResult);

            // ToArray runs the query once, so UnityCheck is called once per valve data entry and case here.
            return results.ToArray();
        }

        #endregion

        #region Private methods

        private void CheckPreconditions(ValveSizing sizing)
        {
            switch (calculationType)
            {
                case CalculationType.NewSizing:
                    break;
                case CalculationType.CheckValveUtilization:
                    #region Precondtitions

                    // Repeats the case label's test; CheckValveUtilization requires at least one
                    // valve with an upstream reducer, otherwise it throws.
                    if (this.calculationType == CalculationType.CheckValveUtilization) {
                        if (Valves(sizing).All(valve => !IsUpStreamReducer(sizing)))
                            throw new InvalidOperationException(
                                "CalculationType.CheckValveUtilization-er valgt, men valvet " +
                                "må være valgt med en innløpsreduksjon. UpStreamReducer from er bestemmende for " +
                                "hvilke valg i CalculationType.NewSizing som er tilgjengelige.");
                    }
                    #endregion

                    break;
                case CalculationType.MaxFlow:
                    break;
            }
        }

        /// <summary>Calculates the control valve size for mutiple operation cases and/or control valves.</summary>
        /// <param name="skipNoiseCalcs">Determines if noise calculations should be skipped.</param>
        /// <returns>Sizing results</returns>
        /// <exception cref="System.NullReferenceException">ValveSizing er ikke initialisert.</exception>
        public SizingResult[] Calculate(bool skipNoiseCalcs = false)
        {
            #region Preconditions

            // Only reachable if valveSizing is cleared after construction, since the constructor
            // rejects null.
            if (this.valveSizing == null)
                throw new NullReferenceException("ValveSizing er ikke initialisert.");

            #endregion

            // Nested sizings compute no results here and return null; only the compressible-fluid
            // flag is reset.
            if (IsNested(this.valveSizing)) {
                if (this.valveSizing.Fluid.FlowType == FlowType.CompressibleFluid && this.valveSizing.Fluid.IsVaporPressureOrDensitySet)
                {
                    this.valveSizing.Fluid.IsVaporPressureOrDensitySet = false;
                }
            } else
            {
                // Unlike CalcPrelimCoefficient, valves are not prefiltered, but the inner filter
                // still skips valve data without curve data.
                Func<CvInfo, bool> valveDataFilter = x => CurveFlowData(x).Any();

                var results = from valve in Valves(this.valveSizing)
                              from valveData in ValveData(valve).Where(valveDataFilter).ToList()
                              from sizingCase in this.valveSizing.ValveSizingCases
                              let sizingResult = NewSizingResult(this.valveSizing)
                              select UnityCheck(valveData, sizingCase, sizingResult, skipNoiseCalcs);

                return results.ToArray();
            }

            return null;
        }

        #region Preliminary of design calculation
        /// <summary>Ventildimensjonering som beregnes.</summary>
        private ValveSizing valveSizing;
        /// <summary>Databasekobling til VelbevoEntities.</summary>
        private VelbevoEntities context;
        /// <summary>Do we need to dispose</summary>
        private readonly bool disposeContext;
        private CalculationType calculationType;
        private PropertyObserver<ValveSizing> sizingObserver;
        #endregion
        #endregion
    }
}
