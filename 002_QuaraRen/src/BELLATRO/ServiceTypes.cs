/*
 * Lists the fluid services a sizing can run for, each with a short name and a description; Steam
 * is zero, the default value.
 */
namespace QuaraRen.BELLATRO
{
    public enum ServiceTypes
    {
        [EnumExt.Descriptions("Steam", "Steam service mode for valve sizing.")]
        Steam = 0,
        [EnumExt.Descriptions("Liquid", "Liquid service mode for valve sizing.")]
        Liquid = 1,
        [EnumExt.Descriptions("Gas", "Gas service mode for valve sizing.")]
        Gas = 2,
        [EnumExt.Descriptions("Two-Phase", "Two-Phase service mode for valve sizing.")]
        TwoPhase = 3,
    }
}
