namespace QuaraRen.BELLATRO
{
    /// <summary>
    /// The values are not contiguous (3 and 4 are skipped). Members added later take numbers
    /// above 20 rather than filling the gaps. Members from HighPLevelNote on are warnings, the
    /// ones before it notes.
    /// </summary>
    public enum NoisePredictionWarnings
    {
        WARNING_FLOW_VELOCITY_VALVE_FT = 1,
        WARNING_FLOW_VELOCITY_VALVE_M = 2,
        WARNING_SONIC3_VALVE = 5,
        WARNING_SONIC5_VALVE = 6,
        WARNING_SONIC3_PIPE = 7,
        WARNING_SONIC5_PIPE = 8,
        HighPLevelNote = 9,
        WARNING_INCIPIENT_CAV = 10,
        WARNING_INCIPIENT_NEG_INDEX = 11,
        WARNING_VENA_CONTRACTA_BELOW_ABS_ZERO = 12,
        WARNING_CAVII_ENG = 13,
        WARNING_CAVITATION = 14,
        WARNING_FLASHING = 15,
        WARNING_NOISE_LEVEL = 16,
        WARNING_NOISE_LEVEL_BETWEEN = 17,
        WARNING_NOISE_LEVEL_LIMIT = 18,
        WARNING_SONIC10_VALVE = 19,
        WARNING_SONIC10_PIPE = 20,
    }
}
