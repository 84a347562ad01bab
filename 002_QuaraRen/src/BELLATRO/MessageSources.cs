/*
 * Records where a message came from; the warning sources use negative codes and Unknown uses zero.
 */
namespace QuaraRen.BELLATRO
{
    public enum MessageSources
    {
        Unknown = 0,
        FLOW_EQUATION_WARNING = -1,
        NOISE_PREDICTION_WARNING = -2,
    }
}
