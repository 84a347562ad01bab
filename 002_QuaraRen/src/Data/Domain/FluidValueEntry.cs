/*
 * Provides the temperature-keyed value row used by fluid property tables and a generic lookup that
 * turns such a table into a value at a given temperature. FluidDensityLiquid is one such row,
 * holding a liquid density in kg/m3 that links back to its Fluid. That link is excluded from XML
 * serialization.
 */
namespace QuaraRen.Data.Domain
{
    using System.Linq;

    //====================
    [System.Serializable]
    public class FluidValueEntryBase
    {
        public FluidValueEntryBase()
        { }

        public int FluidID { get; set; }

        public decimal Temperature { get; set; }

        public decimal Value { get; set; }
        
        /// <summary>
        /// Finds the two adjacent sorted rows that bracket the temperature and interpolates between
        /// their values. Outside the table's range it returns the nearest end value instead of
        /// extrapolating.
        /// </summary>
        public static decimal? InterpolateValues<TFluidValueEntry>(Units.Temperature temperature, System.Collections.Generic.ICollection<TFluidValueEntry> sourceTable) where TFluidValueEntry : FluidValueEntryBase
        {
            // A temperature with no value gives null instead of throwing.
            if (!((decimal?)temperature.Value)
                .HasValue) { return null; }
            decimal dataPoint = (decimal)temperature.Value.Value;

            // Sorts a copy by temperature, so the source collection may be in any order and is
            // left unchanged.
            TFluidValueEntry[] orderedTable =
                sourceTable.OrderBy(p => p.Temperature)
                    .ToArray();
            if (orderedTable.Length == 0) { return null; }
            // A single row gives its value at every temperature.
            if (orderedTable.Length == 1) { return orderedTable[0].Value; }

            // Pairs each row with the next one and takes the first pair that contains the point. A
            // point on a shared boundary matches the lower pair first and is returned by the
            // exact-match checks below.
            var dataPoints =
                orderedTable
                    .Zip(orderedTable.Skip(1), (lower, upper) => new { lower, upper })
                    .FirstOrDefault(x => x.lower.Temperature <= dataPoint && dataPoint <= x.upper.Temperature);
            if (dataPoints == null)
            {
                // Clamps to the end value: with rows at 20 and 40, a temperature of 10 returns the
                // value at 20.
                if (dataPoint < orderedTable[0].Temperature) { return orderedTable[0].Value; }
                if (dataPoint > orderedTable[orderedTable.Length - 1].Temperature) { return orderedTable[orderedTable.Length - 1].Value; }
            }
            if (dataPoints.lower.Temperature == dataPoint) { return dataPoints.lower.Value; }
            if (dataPoints.upper.Temperature == dataPoint) { return dataPoints.upper.Value; }

            decimal x1 = dataPoints.lower.Temperature;
            decimal y1 = dataPoints.lower.Value;
            decimal x2 = dataPoints.upper.Temperature;
            decimal y2 = dataPoints.upper.Value;

            // With rows (20, 998) and (40, 992) and a temperature of 30, this pair is chosen and
            // passed to GetInterpolatedValue; a straight-line result would be 995.
            return MathExt.MathUtil.GetInterpolatedValue(x1, y1, x2, y2, (decimal)temperature.Value.Value);
        }
    }

    [System.Serializable]
    public class FluidDensityLiquid : FluidValueEntryBase
    {
        /// <summary>
        /// The constant itself is named Units, so the enum is qualified as QuaraRen.Units to reach
        /// the namespace instead of the constant.
        /// </summary>
        public const Units.DensityUnits Units = QuaraRen.Units.DensityUnits.kgm3;

        public FluidDensityLiquid()
        { }

        //----------------------------------
        #region External Data Types

        [System.Xml.Serialization.XmlIgnore]
        public virtual Fluid Fluid { get; set; }

        #endregion
    }
}
