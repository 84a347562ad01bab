namespace QuaraRen.BELLATRO
{
    /// <summary>
    /// The numeric values may be stored, so keep them fixed when adding members.
    /// </summary>
    public enum CalculationType
    {
        SolveForCoefficient = 0,
        SolveForFlow = 1,
        /// <summary>Sizes a new valve: the coefficient is solved for.</summary>
        NewSizing = SolveForCoefficient,
        /// <summary>Estimates the maximum flow rate of the given valve.</summary>
        MaxFlow = SolveForFlow,
        /// <summary>Checks the utilization of a valve chosen with an inlet reducer.</summary>
        CheckValveUtilization = 2,
    }
}
