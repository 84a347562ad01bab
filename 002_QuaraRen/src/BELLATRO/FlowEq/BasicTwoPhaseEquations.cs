using System;
using QuaraRen.Data.Domain;
using QuaraRen.Units;

namespace QuaraRen.BELLATRO.FlowEq
{
    /// <summary>
    /// Two-phase flow equations defiend in BELLATRO-75.01
    /// </summary>
    public class BasicTwoPhaseEquations : FlowEquationProperties
	{
		#region Properties
		/// <summary>
		/// Like every field below, this starts at its default of false, zero or null, because the
		/// constructor only passes the case and calculation type to the base class.
		/// </summary>
		private bool isInitialized;
		/// <summary>
		/// Being nullable, a phase flow that was never set reads as null rather than zero, so the
		/// two can be told apart.
		/// </summary>
		internal Flow? liquidFlow;
		internal Flow? gasFlow;
		internal double liquidMassFraction;
		internal double gasMassFraction;
		internal double liquidDensity;
		internal double gasDensity;
		internal double mixtureDensity;
		internal double liquidCoefficient;
		internal double gasCoefficient;
		internal double pressureDropRatio;
		internal double expansionFactor;
		internal double recoveryFactor;
		internal double pipingFactor;
		internal double criticalPressureRatio;
		internal double previousFlow;
		internal double flowDifference;
		internal FlowEquationResults preliminaryResults;
		internal double effectivePressureDrop;
		internal double specificHeatRatio;
		internal double compressibilityFactor;
		internal double inletPressure;
		internal double outletPressure;
		internal double vaporPressure;
		internal double massFlow;
		internal double flowCoefficient;
		internal bool isUndersized;
		#endregion

		#region Constructors
		/// <summary>
		/// Creates an instance of TwoPhaseEquations
		/// </summary>
		/// <param name="caseData">Case used for calculation</param>
		/// <param name="calculationType">Type of calculation to perform</param>
		public BasicTwoPhaseEquations(ValveSizingCase caseData, CalculationType calculationType)
            : base(caseData, calculationType)
        {
        } 
		#endregion

		#region Methods
		/// <summary>
		/// Performs two-phase mass flow calculations
		/// </summary>
		/// <param name="results">The current flow calculations results</param>
		public virtual void CalcTwoPhaseFlowCoefficient(FlowEquationResults results)
        {
        }

		/// <summary>
		/// Calculates a preliminary mass flow
		/// </summary>
		/// <param name="results">The current flow calculation results</param>
		/// <returns>A preliminary mass flow</returns>
		public virtual double GetPreliminaryTwoPhaseFlow(FlowEquationResults results)
        {
			// Returns zero unless a derived class overrides this method, so callers of the base
			// class get no estimate.
			return 0;
		}

		/// <summary>
		/// Loads data for a undersized valve
		/// </summary>
		private void LoadServer()
        {
        }

		/// <summary>
		/// Compiles the final results
		/// </summary>
		public virtual void CompileResults()
        {
        }
        #endregion
    }
}
