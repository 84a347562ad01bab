/*
 * Numbers five noise regimes from 1, matching their Roman-numeral names.
 */
namespace QuaraRen.BELLATRO.Noise
{
    public enum Regime
    {
        I = 1,
        II = 2,
        III = 3,
        IV = 4,
        V = 5,
    }
}
