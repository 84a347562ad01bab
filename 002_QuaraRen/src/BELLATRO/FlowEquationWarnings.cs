namespace QuaraRen.BELLATRO
{
    /// <summary>
    /// The numbers have gaps (3 and 9 are unused). Keep the existing values, because stored or
    /// mapped codes depend on them. Members after PossibleInlineReducerNeeded are warnings, the
    /// ones before it notes.
    /// </summary>
    public enum FlowEquationWarnings
    {
        WARNING_REYNOLDS_FACTOR_TRAVEL = 1,
        WARNING_REYNOLDS_FACTOR_CRATIO_CSUBV = 2,
        PossibleInlineReducerNeeded = 4,
        WARNING_CHOKED_FLOW = 5,
        WARNING_LIQUID_VELOCITY = 6,
        WARNING_FLOW_NOISE = 7,
        WARNING_RATED_CV = 8,
        WARNING_LAMINAR_FLOW = 10,
        WARNING_REYNOLDS_FACTOR_CRATIO_KSUBV = 11,
        WARNING_CALCULATIONS_APPROXIMATE = 12,
    }
}
