namespace QuaraRen.Units
{
    /// <summary>
    /// How a calculation profile reports noise; stored as an integer (migration NoiseRatioType).
    /// </summary>
    public enum NoiseRatioType
    {
        NoiseLevel = 1,
    }
}
