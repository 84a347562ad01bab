namespace QuaraRen.Units
{
    /// <summary>
    /// Pressure conversion factors. A name A_B is the number of A in one B, so a value in B times
    /// A_B gives A; the X_kg_m2 factors read the other way (kg/m² in one X). Atmospheric pressure
    /// is the standard atmosphere.
    /// </summary>
    internal static class Conversions
    {
        public const double APsi = 14.6959488;
        public const double Abar = 1.01325;

        public const double psi_bar = 14.5037738;
        public const double psi_kPa = 0.145037738;
        public const double psi_MPa = 145.037738;
        public const double psi_Pa = 0.000145037738;
        public const double psi_N_cm2 = 1.45037738;
        public const double psi_kg_m2 = 0.00142233433;

        public const double bar_psi = 0.0689475729;
        public const double bar_kPa = 0.01;
        public const double bar_MPa = 10.0;
        public const double bar_Pa = 0.00001;
        public const double bar_N_cm2 = 0.1;
        public const double bar_kg_m2 = 0.0000980665;
        public const double bar_kg_cm2 = 0.980665;

        public const double kg_m2_kg_cm2 = 10000.0;
        public const double kPa_kg_m2 = 101.971621;
        public const double MPa_kg_m2 = 101971.621;
        public const double Pa_kg_m2 = 0.101971621;
    }
}
