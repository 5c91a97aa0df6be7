/*
 * Checks the coil library's building blocks against fixed or bounded values: moist-air properties,
 * finned-tube effectiveness and air-side correlations, circuit counting and tube splitting, both
 * circuit-layout solvers, standard height snapping, and the chart path of a heater and a cooler.
 * AssertCircuits is shared by the layout tests. Input, Usage and Dimensions build the common
 * records for the chart test.
 */
using System;
using System.Linq;
using CalcCoil;
using CalcCoil.Coils.Water;
using CircuitsSolver;
using CalcCoil.Dimensions;
using States = CalcCoil.States;
using Xunit;

namespace RalneTec.Tests.CalcCoil
{
    public class CoreTests
    {
        [Fact]
        public void MoistAirStateAt20C50PercentMatchesTextbook()
        {
            // HumidityRatio returns kg/kg, so it is scaled by 1000 before the comparison with 7.26
            // g/kg to one decimal.
            double x = MoistAir.HumidityRatio(20, 50, 101325);
            Assert.Equal(7.26, x * 1000, 1);
            Assert.Equal(38.6, MoistAir.Enthalpy(20, x), 1);
            Assert.Equal(50, MoistAir.RelativeHumidity(20, x, 101325), 6);
            // Temperature inverts Enthalpy for the same x, so the round trip must return 20 °C to
            // six decimals.
            Assert.Equal(20, MoistAir.Temperature(MoistAir.Enthalpy(20, x), x), 6);
            Assert.Equal(9.3, MoistAir.DewPoint(x, 101325), 1);
        }

        [Fact]
        public void SaturationPressureBelowZeroIsOverIce()
        {
            Assert.Equal(259.9, MoistAir.SaturationPressure(-10), 0);
            Assert.Equal(611.2, MoistAir.SaturationPressure(0), 0);
        }
    
        [Fact]
        public void CrossCounterflowEffectivenessTendsToItsLimits()
        {
            // No capacity-rate ratio (condensing): 1 - exp(-NTU); many rows: pure counterflow.
            Assert.Equal(1 - Math.Exp(-2), FinnedTube.EffectivenessCrossCounterflow(2, 0, 4, true), 9);
            // Counterflow effectiveness with NTU 2 and capacity ratio 0.5 is (1 − e^−1)/(1 −
            // 0.5·e^−1) ≈ 0.6321/0.8161 ≈ 0.775. With 200 rows the result must match this to four
            // decimals.
            double counterflow = (1 - Math.Exp(-1)) / (1 - 0.5 * Math.Exp(-1));
            Assert.Equal(counterflow, FinnedTube.EffectivenessCrossCounterflow(2, 0.5, 200, false), 4);
            // One row is a single cross-flow pass: fluid mixed, air unmixed.
            Assert.Equal((1 - Math.Exp(-0.5 * (1 - Math.Exp(-2)))) / 0.5, FinnedTube.EffectivenessCrossCounterflow(2, 0.5, 1, true), 9);
            // With NTU and the capacity ratio held fixed, four rows must beat two, so
            // effectiveness rises with the row count.
            Assert.True(FinnedTube.EffectivenessCrossCounterflow(2, 0.5, 2, true) < FinnedTube.EffectivenessCrossCounterflow(2, 0.5, 4, true));
        }

        [Fact]
        public void FourRowPlainFinCoilHasTypicalAirSide()
        {
            var air = FinnedTube.Air(new GeometryData(States.GeometryType.G1), 2.5, 0.12, 4, 2.5, 20, 1.2);
            // These asserts use bands, not exact values, so they catch only results outside
            // typical ranges.
            Assert.InRange(air.HeatTransferCoefficient, 45, 80);
            Assert.InRange(air.FinEfficiency, 0.7, 0.9);
            Assert.InRange(air.DryPressureDrop, 40, 90);
            Assert.True(air.WetPressureDrop > air.DryPressureDrop);
            // A deep coil keeps about the coefficient of a 6-row one (the correlations are not extrapolated past 6 rows).
            Assert.InRange(FinnedTube.Air(new GeometryData(States.GeometryType.G1), 2.5, 0.12, 12, 2.5, 20, 1.2).HeatTransferCoefficient
                / air.HeatTransferCoefficient, 0.9, 1);
        }
    
        [Fact]
        public void CircuitListsAndTubeSplit()
        {
            var info = CommonCoilCalculation.HydraulicWaterCircuits(3, 5);
            Assert.Equal(new[] { 1, 2, 3, 4, 5 }, info.TotalCircuits);
            // The four counts sum to 15, the product of the 3 and 5 passed to
            // HydraulicWaterCircuits. They differ by at most one, with the smaller count at the
            // end.
            Assert.Equal(new[] { 4, 4, 4, 3 }, CommonCoilCalculation.TubesPerCircuits(info, 4, 3));
            // One row: every circuit needs a hairpin of two tubes.
            Assert.Equal(new[] { 1, 2 }, CommonCoilCalculation.HydraulicWaterCircuits(1, 5).TotalCircuits);
            // Six circuits is outside the totals 1 to 5 held in info, so the split throws instead
            // of returning.
            Assert.Throws<ArgumentOutOfRangeException>(() => CommonCoilCalculation.TubesPerCircuits(info, 6, 3));
            Assert.Equal(new[] { 4, 8, 16, 20 }, CommonCoilCalculation.HydraulicCircuits(4, 20, 4));
            // With these arguments no count qualifies, so the result is an empty array, not an
            // exception.
            Assert.Empty(CommonCoilCalculation.HydraulicCircuits(1, 5, 4));
        }

        [Fact]
        public void SolvedLayoutsHoldEachCircuitsTubesOnce()
        {
            // Each solver must have Solve called before GerosMatricos holds the single layout that
            // AssertCircuits checks.
            var serial = new CircSolver(3, 4, 3, 0);
            serial.Solve();
            AssertCircuits(serial.GerosMatricos.Single(), serial.TubesPerCircuit);
            var parallel = new CircSolverParallel(4, 20, 10, 0);
            parallel.Solve();
            AssertCircuits(parallel.GerosMatricos.Single(), parallel.TubesPerCircuit);
        }

        // Auto on 6R24T8C: the search does not end by itself, so Auto cancels it after a fixed
        // time and places the best complete layout found by then.
        [Fact]
        public void CancelledSolveKeepsTheBestCompleteLayout()
        {
            var solver = new CircSolver(6, 24, 8, 0);
            var watch = System.Diagnostics.Stopwatch.StartNew();
            // Cancellation comes at three seconds. Solve must still return within six seconds of
            // the start and leave exactly one complete layout.
            solver.Solve(new System.Threading.CancellationTokenSource(TimeSpan.FromSeconds(3)).Token);
            Assert.True(watch.Elapsed < TimeSpan.FromSeconds(6));
            AssertCircuits(solver.GerosMatricos.Single(), solver.TubesPerCircuit);
        }

        /// <summary>
        /// Takes every matrix cell whose circuit number is not -1 and checks that circuit c holds
        /// positions 1 through its tube count, each exactly once. The final count check also fails
        /// if any cell carries a circuit number beyond the list.
        /// </summary>
        private static void AssertCircuits(CoilTube[,] matrix, int[] tubesPerCircuit)
        {
            var tubes = matrix.Cast<CoilTube>().Where(t => t.c != -1).ToList();
            for (int c = 1; c <= tubesPerCircuit.Length; c++)
                Assert.Equal(Enumerable.Range(1, tubesPerCircuit[c - 1]), tubes.Where(t => t.c == c).Select(t => t.p).OrderBy(p => p));
            Assert.Equal(tubes.Count, tubesPerCircuit.Sum());
        }

        [Fact]
        public void StandardHeightsSnapToFlangesAndFinnedHeights()
        {
            // 48 finned heights from 180 to 1590 mm in 30 mm steps.
            int[] finned = Enumerable.Range(0, 48).Select(i => 180 + 30 * i).ToArray();
            // 685 mm overall snaps down to 680 with a 40 mm flange. 680 minus two 40 mm flanges
            // gives the 600 finned height checked next.
            Assert.Equal(680, CoilDimensions.GetOverallHeightSelected(685, finned));
            Assert.Equal(40, CoilDimensions.GetFlangeSelected(685, finned));
            Assert.Equal(600, CoilDimensions.GetFinnedHeight(680, 40, 40));
            // 610 snaps down to the listed 600, and 100, below the smallest entry, is raised to
            // 180.
            Assert.Equal(600, CoilDimensions.GetFinnedHeight(610, finned));
            Assert.Equal(180, CoilDimensions.GetFinnedHeight(100, finned));
        }

        [Fact]
        public void ChartPathsOfHeaterAndDehumidifyingCooler()
        {
            // Heating 5 °C / 80 % air to 30 °C gives a two-point path at one humidity ratio,
            // ending at the enthalpy of 30 °C.
            var heater = new WaterHeater();
            heater.SetInputData(Input(5, 80, 30, null, 70, 50), Usage(), Dimensions());
            CommonCoilCalculation.GenerateHeatingCoilChartPoints(heater, out double[] x, out double[] h);
            Assert.Equal(2, x.Length);
            Assert.Equal(x[0], x[1], 9);
            // The chart points are in g/kg, so x is divided by 1000 before MoistAir.Enthalpy.
            Assert.Equal(MoistAir.Enthalpy(30, x[1] / 1000), h[1], 9);

            var cooler = new WaterCooler();
            // Cooling 28 °C / 50 % air to 14 °C / 95 % lowers the humidity ratio, so the path has
            // more than two points and ends at the outlet state's x.
            cooler.SetInputData(Input(28, 50, 14, 95, 7, 12), Usage(), Dimensions());
            CommonCoilCalculation.GenerateWaterCoolerChartPoints(cooler, out x, out h);
            Assert.Equal(x.Length, h.Length);
            Assert.True(x.Length > 2);
            Assert.Equal(MoistAir.HumidityRatio(14, 95, 101325) * 1000, x.Last(), 9);
            // Leaves the inlet almost at constant x (dry end), then dehumidifies toward the dew point.
            Assert.True(x[0] - x[1] < (x[0] - x.Last()) / x.Length);
        }

        /// <summary>
        /// Air parameters take relative humidity first, then temperature. The outlet humidity may
        /// be null.
        /// </summary>
        private static States.InputData Input(double tIn, double rhIn, double tOut, double? rhOut, double wIn, double wOut)
        {
            return new States.InputData(new States.AirParameters(rhIn, tIn), new States.AirParameters(rhOut, tOut),
                new States.WaterParameters(wIn), new States.WaterParameters(wOut));
        }

        /// <summary>
        /// The heater and the cooler share the same usage and dimension records, so only the
        /// temperatures passed to Input differ between them.
        /// </summary>
        private static States.UsageDataWater Usage()
        {
            return new States.UsageDataWater(3000, 7, 0, null, 0, 0, 0, 101325, 250000, null, 0, States.GlycolType.Water, 0, false);
        }

        private static WaterCoilDimensions Dimensions()
        {
            return new WaterCoilDimensions(States.GeometryType.G1, 2.5, 600, 1000, 0, 0, 0, 0, States.CoilType.M1, 0, 0, 0);
        }
    }
}
