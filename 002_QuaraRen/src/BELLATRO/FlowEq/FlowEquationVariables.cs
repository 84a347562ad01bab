using System.Collections.Generic;

namespace QuaraRen.BELLATRO.FlowEq
{
    /// <summary>
    /// The calculation variables of one flow equation pass, by name. Only variables that hold a
    /// value are entries, so enumerating lists what the pass computed (CompileResults reports them
    /// as local variables); CleanProperties empties it for the next pass.
    /// </summary>
    public class FlowEquationVariables : Dictionary<string, object>
    {
        private T? Get<T>(string name) where T : struct
        {
            object value;
            return TryGetValue(name, out value) ? (T?)value : null;
        }

        private void Set<T>(string name, T? value) where T : struct
        {
            if (value.HasValue) this[name] = value.Value; else Remove(name);
        }

        /// <summary>The flow coefficient (Cv) the pass arrives at.</summary>
        public double? Coefficient { get { return Get<double>("Coefficient"); } set { Set("Coefficient", value); } }

        /// <summary>The coefficient the case's equation gives, before it is capped at the rated Cv.</summary>
        public double? PrelimCoefficient { get { return Get<double>("PrelimCoefficient"); } set { Set("PrelimCoefficient", value); } }

        public FlowType FlowRateType { get { return Get<FlowType>("FlowRateType") ?? FlowType.LiquidFlow; } set { Set<FlowType>("FlowRateType", value); } }

        /// <summary>
        /// The coefficient the flow needs with the pressure drop limited to the choked drop (the
        /// equations compute the preliminary coefficient that way, so the two are equal).
        /// </summary>
        public double? ChokedFlowRatio { get { return Get<double>("ChokedFlowRatio"); } set { Set("ChokedFlowRatio", value); } }

        /// <summary>The flow rate a given coefficient passes, in the case's flow unit.</summary>
        public double? Volume { get { return Get<double>("Volume"); } set { Set("Volume", value); } }

        /// <summary>Mass flow rate, kg/h.</summary>
        public double MassFlowRate { get { return Get<double>("MassFlowRate") ?? 0; } set { Set<double>("MassFlowRate", value); } }

        /// <summary>Volumetric flow rate at flowing conditions, m³/h.</summary>
        public double VolumetricFlowRate { get { return Get<double>("VolumetricFlowRate") ?? 0; } set { Set<double>("VolumetricFlowRate", value); } }

        /// <summary>Flow velocity in the inlet pipe, m/s.</summary>
        public double? Velocity { get { return Get<double>("Velocity"); } set { Set("Velocity", value); } }

        /// <summary>Inside diameter of the inlet pipe, mm.</summary>
        public double InletPipeDiameter { get { return Get<double>("InletPipeDiameter") ?? 0; } set { Set<double>("InletPipeDiameter", value); } }

        /// <summary>Pressure drop across the valve and the choked pressure drop, bar.</summary>
        public double? PressureDrop { get { return Get<double>("PressureDrop"); } set { Set("PressureDrop", value); } }
        public double? CriticalPressureDrop { get { return Get<double>("CriticalPressureDrop"); } set { Set("CriticalPressureDrop", value); } }

        /// <summary>Reynolds number factor FR (null when not determined).</summary>
        public double? SmallFlowReynoldsNumberFactor { get { return Get<double>("SmallFlowReynoldsNumberFactor"); } set { Set("SmallFlowReynoldsNumberFactor", value); } }

        public void CleanProperties()
        {
            Clear();
        }
    }
}
