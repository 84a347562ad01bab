using System;
using QuaraRen.Units;

namespace QuaraRen.BELLATRO
{
    // What SizingResult's computed properties give, read from its flow and noise results (each
    // documented on its property). VectorSerializer, TextFileSite, TextFileType, TextFileEditor,
    // TreeNodeConverter and VectorSet are declared with the other proxies in WindowLoader.cs.

    internal static class PathFactory
    {
        internal static readonly Func<SizingResult, double?> filterHandle = r => r.FlowResults == null ? null : r.FlowResults.Coefficient;
    }

    internal static class DomainList
    {
        internal static readonly Func<SizingResult, double?> filterHandle = r => r.FlowResults == null ? null : r.InPressureUnit(r.FlowResults.PressureDrop);
    }

    /// <summary>FL the valve needs so that the liquid is not choked: FL √(Δp / Δp choked).</summary>
    internal static class MenuItemTable
    {
        internal static readonly Func<SizingResult, double?> filterHandle = r => r.FlowResults == null || r.ServiceType != ServiceTypes.Liquid ? null
            : r.FlowResults.RatedFL * Math.Sqrt((r.FlowResults.PressureDrop / r.FlowResults.CriticalPressureDrop).GetValueOrDefault());
    }

    internal static class FileTable
    {
        internal static readonly Func<SizingResult, double?> filterHandle = r => r.FlowResults == null ? null : r.FlowResults.RatedFL;
    }

    internal static class DialogInvoker
    {
        internal static readonly Func<SizingResult, Velocity?> filterHandle = r => r.FlowResults == null ? null : r.InVelocityUnit(r.FlowResults.Velocities.Uv);
    }

    internal static class PaneConverter
    {
        internal static readonly Func<SizingResult, Velocity?> filterHandle = r => r.FlowResults == null ? null : r.InVelocityUnit(r.FlowResults.Velocities.Up);
    }

    internal static class ActionHelper
    {
        internal static readonly Func<SizingResult, double?> filterHandle = r => r.FlowResults == null ? null : r.FlowResults.Coefficient / r.FlowResults.RatedCoefficient * 100;
    }
}
