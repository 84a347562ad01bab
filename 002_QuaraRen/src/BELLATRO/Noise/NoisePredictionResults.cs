using System.Collections.Generic;

namespace QuaraRen.BELLATRO.Noise
{
    /// <summary>
    /// The outcome of one noise prediction for one case.
    /// </summary>
    public class NoisePredictionResults
    {
        /// <summary>Sound pressure level, in UnitSPL.</summary>
        public double? SPL { get; set; }
        public string UnitSPL { get; set; }
        /// <summary>The noise regime the flow is in (compressible flow).</summary>
        public Regime? Regime { get; set; }
        /// <summary>Velocity at the vena contracta, m/s.</summary>
        public double? Vsubvc { get; set; }
        /// <summary>Warnings and notes registered for the case.</summary>
        public readonly List<CaseMessage> Messages = new List<CaseMessage>();
    }
}
