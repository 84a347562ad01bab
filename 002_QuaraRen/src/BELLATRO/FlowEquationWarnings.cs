namespace QuaraRen.BELLATRO
{
    /// <summary>
    /// The numbers have gaps (3, 4 and 9 are unused). Keep the existing values, because stored or
    /// mapped codes depend on them.
    /// </summary>
    public enum FlowEquationWarnings
    {
        WARNING_REYNOLDS_FACTOR_TRAVEL = 1,
        WARNING_REYNOLDS_FACTOR_CRATIO_CSUBV = 2,
        WARNING_CHOKED_FLOW = 5,
        WARNING_LIQUID_VELOCITY = 6,
        WARNING_FLOW_NOISE = 7,
        WARNING_RATED_CV = 8,
        WARNING_LAMINAR_FLOW = 10,
        WARNING_REYNOLDS_FACTOR_CRATIO_KSUBV = 11,
        WARNING_CALCULATIONS_APPROXIMATE = 12,
    }
}
