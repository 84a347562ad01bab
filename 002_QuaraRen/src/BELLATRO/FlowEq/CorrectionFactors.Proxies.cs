using System;
using System.Collections.Generic;

namespace QuaraRen.BELLATRO.FlowEq
{
    // The factors and terms of the control valve sizing equations (IEC 60534-2-1 / ISA-75.01.01)
    // that CorrectionFactors forwards to. Diameters d (valve) and D (pipe) in mm, pressures in bar,
    // flows in m³/h; N2, N4, N5, N32 are the equations' numerical constants for those units.
    // ProcessTree, TreeNodeTable, ToolboxTable, PcitureSerializer and SelectionLayout are declared
    // with the other proxies in QuaraRen.cs and WindowLoader.cs.

    /// <summary>Piping geometry factor FP(C, d, ΣK, N2).</summary>
    internal static class Bookmark
    {
        internal static readonly Func<double, double, double, double, double> filterHandle =
            (c, d, sumK, n2) => 1 / Math.Sqrt(1 + sumK / n2 * Math.Pow(c / (d * d), 2));
    }

    /// <summary>Liquid critical pressure ratio factor FF(pv, pc).</summary>
    internal static class AssistantManager
    {
        internal static readonly Func<double, double, double> filterHandle = (pv, pc) => 0.96 - 0.28 * Math.Sqrt(pv / pc);
    }

    /// <summary>Inlet resistance coefficient K1(d, D1) of a reducer.</summary>
    internal static class Partition
    {
        internal static readonly Func<double, double, double> filterHandle = (d, d1) => 0.5 * Math.Pow(1 - Math.Pow(d / d1, 2), 2);
    }

    /// <summary>Outlet resistance coefficient K2(d, D2) of an increaser.</summary>
    internal static class DockingPaneType
    {
        internal static readonly Func<double, double, double> filterHandle = (d, d2) => Math.Pow(1 - Math.Pow(d / d2, 2), 2);
    }

    /// <summary>Bernoulli coefficient KB(d, D).</summary>
    internal static class BookmarkSite
    {
        internal static readonly Func<double, double, double> filterHandle = (d, pipe) => 1 - Math.Pow(d / pipe, 4);
    }

    /// <summary>Valve Reynolds number Rev(N4, Fd, Q, ν, C, FL, N2, D).</summary>
    internal static class AddinInvoker
    {
        internal static readonly Func<double, double, double, double, double, double, double, double, double> filterHandle =
            (n4, fd, q, nu, c, fl, n2, d) => n4 * fd * q / (nu * Math.Sqrt(c * fl)) * Math.Pow(fl * fl * c * c / (n2 * Math.Pow(d, 4)) + 1, 0.25);
    }

    /// <summary>Reynolds number factor FR(Rev, C, d, FL, N2) of a full size trim (n1 = N2 / (C/d²)²).</summary>
    internal static class DriveAttribute
    {
        internal static readonly Func<double, double, double, double, double, List<FlowEquationWarnings>, double> filterHandle =
            (rev, c, d, fl, n2, warnings) => CorrectionFactors.LoadQueue(rev, fl, n2 / Math.Pow(c / (d * d), 2), warnings);
    }

    /// <summary>Combined liquid pressure recovery and piping geometry factor FLP(FL, C, d, ΣK1, N2).</summary>
    internal static class ActivityFactory
    {
        internal static readonly Func<double, double, double, double, double, double> filterHandle =
            (fl, c, d, sumK1, n2) => fl / Math.Sqrt(1 + fl * fl / n2 * sumK1 * Math.Pow(c / (d * d), 2));
    }

    /// <summary>Flow coefficient of a liquid C(Q, N1, FP, ρ1/ρ0, Δp).</summary>
    internal static class AssistantService
    {
        internal static readonly Func<double, double, double, double, double, double> filterHandle =
            (q, n1, fp, g, dp) => q / (n1 * fp) * Math.Sqrt(g / dp);
    }

    /// <summary>Flow rate of a liquid Q(C, N1, FP, Δp, ρ1/ρ0).</summary>
    internal static class ActivityEventArgs
    {
        internal static readonly Func<double, double, double, double, double, double> filterHandle =
            (c, n1, fp, dp, g) => c * n1 * fp * Math.Sqrt(dp / g);
    }

    /// <summary>Speed of sound (m/s) in a gas of heat capacity ratio γ at T (K) and molar mass M (kg/kmol).</summary>
    internal static class FormSet
    {
        internal static readonly Func<double, double, double, double> filterHandle = (gamma, t, m) => Math.Sqrt(gamma * 8314.46 * t / m);
    }

    /// <summary>Pressure differential ratio factor with fittings xTP(xT, FP, C, d, ΣKi, N5).</summary>
    internal static class ImageOptions
    {
        internal static readonly Func<double, double, double, double, double, double, double> filterHandle =
            (xt, fp, c, d, sumKi, n5) => xt / (fp * fp) / (1 + xt * sumKi / n5 * Math.Pow(c / (d * d), 2));
    }

    /// <summary>Mean velocity (m/s) of a flow of Q m³/h in a bore of d mm.</summary>
    internal static class IconDesigner
    {
        internal static readonly Func<double, double, double> filterHandle = (q, d) => q / 3600 / (Math.PI / 4 * Math.Pow(d / 1000, 2));
    }
}
