namespace QuaraRen.BELLATRO
{
    /// <summary>
    /// The numeric values may be stored, so keep them fixed when adding members.
    /// </summary>
    public enum CalculationType
    {
        SolveForCoefficient = 0,
        SolveForFlow = 1,
    }
}
