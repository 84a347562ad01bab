/*
 * Lists valve styles starting from 1, so zero names no style.
 */
namespace QuaraRen.BELLATRO
{
    public enum ValveStyles
    {
        ControlValve = 1,
        ButterflyValve = 2,
        BallValve = 3,
        CheckValve = 4,
    }
}
