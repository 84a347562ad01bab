/*
 * Adds no members of its own; it passes the case and calculation type to BasicNoiseEquations.
 */
using QuaraRen.Data.Domain;

namespace QuaraRen.BELLATRO.Noise.BELLATRO1989
{
    public class NoiseEquations : BasicNoiseEquations
    {
        #region Constructors
        public NoiseEquations(ValveSizingCase caseData, CalculationType calculationType) : base(caseData, calculationType) { }
        #endregion
    }
}
