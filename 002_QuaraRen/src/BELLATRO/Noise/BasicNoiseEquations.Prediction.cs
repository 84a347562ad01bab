namespace QuaraRen.BELLATRO.Noise
{
    public partial class BasicNoiseEquations
    {
        /// <summary>
        /// Above this Mach number (and with cavitation) the exit velocity is taken at the vena
        /// contracta (7.4.3).
        /// </summary>
        protected internal const double NoiseMachValueMin = 0.25;
        /// <summary>The least vena contracta velocity (7.4.3(d)) and the least 1 - FL the Pvc term takes; no equation set here sets them, so both are 0.</summary>
        protected internal double NoisePvcMin;
        protected internal double NoisePsubvc;

        /// <summary>Cavitation: the liquid's pressure drop reached the choked drop.</summary>
        protected internal bool IsCavitationPresent()
        {
            return !Fluid.FlowType.Equals(FlowType.CompressibleFluid) && Sizing.PressureDrop >= Sizing.CriticalPressureDrop;
        }

        /// <summary>
        /// Each prediction starts from the exit velocity of the fluid; the sound levels rest on the
        /// noise constants of the equation set.
        /// </summary>
        protected internal virtual void CalcGasNoisePrediction() { CalcFlowVelocity(); }
        protected internal virtual void CalcLiquidNoisePrediction() { CalcFlowVelocity(); }
        protected internal virtual void CalcSteamNoisePrediction() { CalcFlowVelocity(); }
        protected internal virtual void CalcTwoPhaseNoisePrediction() { CalcFlowVelocity(); }

        protected internal virtual void CompileResults()
        {
            Results.Regime = Regime;
            Results.Vsubvc = Sizing.Velocities.Vsubvc;
        }
    }
}
