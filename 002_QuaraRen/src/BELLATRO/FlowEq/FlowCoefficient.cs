/*
 * Lists the two valve capacity measures, each with a short name and a long description.
 */
namespace QuaraRen.BELLATRO.FlowEq
{
    public enum FlowCoefficient
    {
        [EnumExt.Descriptions("Cv", "Flow Coefficient")]
        Cv = 0,
        [EnumExt.Descriptions("Kv", "Flow Factor")]
        Kv = 1,
    }
}
