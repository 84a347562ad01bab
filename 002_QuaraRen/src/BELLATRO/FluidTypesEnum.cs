namespace QuaraRen.BELLATRO
{
    /// <summary>
    /// The fluid types the noise prediction tells apart. Gas and SynGas share one prediction path.
    /// </summary>
    public enum FluidTypesEnum
    {
        Liquid = 0,
        Gas = 1,
        SynGas = 2,
        Steam = 3,
        TwoPhase = 4,
    }
}
