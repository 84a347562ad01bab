using System;
using System.Collections.Generic;
using System.Linq;
using QuaraRen;
using QuaraRen.MathExt;
using QuaraRen.Units;
using Xunit;

namespace MelveVo.Tests
{
    // Temperature and Mass convert through numbers in the hidden table (DialogStack), which is not
    // in the repository; they are not tested here.
    public class UnitsTests
    {
        [Theory]
        [InlineData(PressureUnits.bar, 1.0, PressureUnits.kPa, 100.0)]
        [InlineData(PressureUnits.psi, 14.5037738, PressureUnits.bar, 1.0)]
        [InlineData(PressureUnits.kg_cm2, 1.0, PressureUnits.psi, 14.2233)]
        [InlineData(PressureUnits.N_cm2, 1.0, PressureUnits.kg_m2, 1019.716)]
        [InlineData(PressureUnits.MPa, 1.0, PressureUnits.kg_cm2, 10.19716)]
        public void Pressure_UsesTheUnitFactors(PressureUnits from, double value, PressureUnits to, double expected)
        {
            Assert.Equal(expected, new Pressure(value, from, true).ConvertTo(to).ValueDbl, 3);
        }

        [Fact]
        public void Pressure_GaugeAndAbsoluteDifferByOneAtmosphere()
        {
            var gauge = new Pressure(0.0, PressureUnits.psi, false);
            Assert.Equal(14.6959, gauge.ToAbsolute().ValueDbl, 4);
            Assert.Equal(1.01325, gauge.ConvertTo(PressureUnits.bar, false).ValueDbl, 5);
            Assert.True(new Pressure(-1.0, PressureUnits.bar, false).IsValid);
            Assert.False(new Pressure(-1.1, PressureUnits.bar, false).IsValid);
            Assert.False(new Pressure(0.0, PressureUnits.bar, true).IsValid);
            Assert.False(new Pressure(PressureUnits.bar, true).IsValid);
            // Different units and gauge modes compare after conversion.
            Assert.True(new Pressure(1.0, PressureUnits.bar, true) == new Pressure(100.0, PressureUnits.kPa, true));
        }

        [Fact]
        public void LengthVolumeDensity_ConvertAndBack()
        {
            var mm = new Length(2.0, LengthUnits.Inch).ConvertTo(LengthUnits.Millimeter);
            Assert.Equal(50.8, mm.ValueDbl, 9);
            Assert.Equal(2.0, mm.ConvertTo(LengthUnits.Inch).ValueDbl, 9);

            var barrels = new Volume(84.0, VolumeUnits.Gallon).ConvertUnitsTo(VolumeUnits.Barrel);
            Assert.Equal(2.0, barrels.ValueDbl, 9);
            var litres = new Volume(2.0, VolumeUnits.CubicMeter).ConvertUnitsTo(VolumeUnits.Litre);
            Assert.Equal(2000.0, litres.ValueDbl, 9);
            Assert.Equal(2.0, litres.ConvertUnitsTo(VolumeUnits.CubicMeter).ValueDbl, 9);

            var lbft3 = new Density(100.0, DensityUnits.kgm3).ConvertTo(DensityUnits.lbft3);
            Assert.Equal(6.2428, lbft3.ValueDbl, 4);
            Assert.Equal(100.0, lbft3.ConvertTo(DensityUnits.kgm3).ValueDbl, 9);

            var cP = new Viscosity(10.0, ViscosityUnits.centistoke).ConvertToUsingSpecificGravity(ViscosityUnits.centipoise, 0.8);
            Assert.Equal(8.0, cP.ValueDbl, 9);
        }

        [Fact]
        public void Flow_ConvertsUnitAndPeriodButNotMassToVolume()
        {
            var perMinute = new Flow(7200m, FlowUnits.Barrel, TimeUnits.Hour, GasFlowMeasures.Standard).ConvertPeriodTo(TimeUnits.Minute);
            Assert.Equal(120.0, perMinute.ValueDbl, 9);
            Assert.Equal(GasFlowMeasures.Standard, perMinute.Measure);

            var cubicFeet = new Flow(1.0, FlowUnits.Barrel, TimeUnits.Day).ConvertTo(FlowUnits.CubicFoot, TimeUnits.Day);
            Assert.Equal(5.614583, cubicFeet.ValueDbl, 6);
            Assert.Equal(1.0, cubicFeet.ConvertUnitsTo(FlowUnits.Barrel).ValueDbl, 9);
            var cubicMeters = new Flow(2.5, FlowUnits.MMCubicFoot, TimeUnits.Day).ConvertUnitsTo(FlowUnits.CubicMeter);
            Assert.Equal(70792.1165, cubicMeters.ValueDbl, 3);
            Assert.Equal(2.5, cubicMeters.ConvertUnitsTo(FlowUnits.MMCubicFoot).ValueDbl, 9);
            var gallonsInCubicFeet = new Flow(1000.0, FlowUnits.Gallon, TimeUnits.Minute).ConvertUnitsTo(FlowUnits.CubicFoot);
            Assert.Equal(133.680556, gallonsInCubicFeet.ValueDbl, 6);
            Assert.Equal(1000.0, gallonsInCubicFeet.ConvertUnitsTo(FlowUnits.Gallon).ValueDbl, 9);

            Assert.True(Flow.IsFlowUnitMassFlow(FlowUnits.Pound));
            Assert.False(Flow.IsFlowUnitMassFlow(FlowUnits.Litre));
            Assert.Throws<Exception>(() => new Flow(1.0, FlowUnits.Pound, TimeUnits.Second).ConvertUnitsTo(FlowUnits.Litre));
            Assert.Throws<Exception>(() => Flow.IsFlowUnitMassFlow((FlowUnits)999));
        }

        [Fact]
        public void Units_RejectUndefinedMembers()
        {
            Assert.Throws<Exception>(() => new Pressure(1.0, (PressureUnits)42, true));
            Assert.Throws<Exception>(() => new Length(1.0, (LengthUnits)42));
            Assert.Throws<ArgumentException>(() => new Volume(1.0, VolumeUnits.Litre).ConvertUnitsTo((VolumeUnits)42));
            Assert.Throws<ArgumentException>(() => new Flow(1.0, FlowUnits.Litre, TimeUnits.Second).ConvertPeriodTo((TimeUnits)42));
        }

        [Fact]
        public void MathUtil_InterpolatesLinearlyAndHoldsTheEnds()
        {
            Assert.Equal(150m, MathUtil.GetInterpolatedValue(10m, 100m, 20m, 200m, 15m));
            Assert.Equal(100m, MathUtil.GetInterpolatedValue(10m, 100m, 10m, 200m, 15m));

            var table = new SortedDictionary<decimal, decimal> { { 10m, 100m }, { 20m, 200m }, { 40m, 100m } };
            Assert.Equal(150m, MathUtil.GetMappedValue(30m, table));
            Assert.Equal(100m, MathUtil.GetMappedValue(5m, table));
            Assert.Equal(100m, MathUtil.GetMappedValue(50m, table));
            Assert.Null(MathUtil.GetMappedValue(1m, new SortedDictionary<decimal, decimal>()));

            // Mapped through an alternate key: all entries share it, so the first primary key comes back.
            var byAlternate = new Dictionary<int, Tuple<decimal>> { { 2, Tuple.Create(5m) }, { 4, Tuple.Create(5m) } };
            Assert.Equal(2m, MathUtil.GetMappedValue(3m, 7m, byAlternate, typeof(Tuple<decimal>).GetProperty("Item1"), null));
        }

        [Fact]
        public void CubicSpline_PassesThroughKnotsAndStaysInRange()
        {
            // Knots given out of order; the spline sorts them. Straight-line data give a straight line.
            var spline = new CubicSpline(new[] { 3m, 0m, 2m, 1m }, new[] { 7m, 1m, 5m, 3m });
            Assert.Equal(4, spline.PointCount);
            Assert.Equal(5.0, spline.GetAt(2.0), 9);
            Assert.Equal(4.0, spline.GetAt(1.5), 9);
            Assert.Equal(2.0, spline.TangentAt(1.5), 9);

            var curve = new CubicSpline(new[] { 0m, 1m, 2m, 3m }, new[] { 0m, 1m, 8m, 27m });
            // Natural spline (zero curvature at the ends) through x³ at 0..3: 3.15 at 1.5, not 3.375.
            Assert.Equal(3.15, curve.PointAt(1.5).Y, 9);
            Assert.Equal(27.0, curve.GetAt(3.0), 9);

            Assert.Throws<Exception>(() => curve.TangentAt(3.5));
            Assert.Throws<Exception>(() => new CubicSpline(new[] { 0m, 1m }, new[] { 0m }));
        }

        [Fact]
        public void AlphanumericComparer_PutsNumbersFirstInNumericOrder()
        {
            var sorted = new[] { "B", "10", "A", "2", null, "1" }.OrderBy(s => s, new AlphanumericComparer()).ToArray();
            Assert.Equal(new[] { "1", "2", "10", null, "A", "B" }, sorted);
        }
    }
}
