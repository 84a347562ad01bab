namespace QuaraRen.BELLATRO
{
    /// <summary>
    /// The kind of flow an equation set handles. The first five are the flow rate types the
    /// flow equations select by case; CompressibleFluid is a fluid's flow type for gases and
    /// vapours.
    /// </summary>
    public enum FlowType
    {
        LiquidFlow = 0,
        GasFlow = 1,
        SaturatedSteamFlow = 2,
        SuperheatedSteamFlow = 3,
        TwoPhaseFlow = 4,
        CompressibleFluid = 5,
    }
}
