using System;
using CalcCoil;
using CalcCoil.Dimensions;
using CalcCoil.States;
using Xunit;

namespace RalneTec.Tests.CalcCoil
{
    public class CoreTests
    {
        [Fact]
        public void MoistAirStateAt20C50PercentMatchesTextbook()
        {
            double x = MoistAir.HumidityRatio(20, 50, 101325);
            Assert.Equal(7.26, x * 1000, 1);
            Assert.Equal(38.6, MoistAir.Enthalpy(20, x), 1);
            Assert.Equal(50, MoistAir.RelativeHumidity(20, x, 101325), 6);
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
            double counterflow = (1 - Math.Exp(-1)) / (1 - 0.5 * Math.Exp(-1));
            Assert.Equal(counterflow, FinnedTube.EffectivenessCrossCounterflow(2, 0.5, 200, false), 4);
            // One row is a single cross-flow pass: fluid mixed, air unmixed.
            Assert.Equal((1 - Math.Exp(-0.5 * (1 - Math.Exp(-2)))) / 0.5, FinnedTube.EffectivenessCrossCounterflow(2, 0.5, 1, true), 9);
            Assert.True(FinnedTube.EffectivenessCrossCounterflow(2, 0.5, 2, true) < FinnedTube.EffectivenessCrossCounterflow(2, 0.5, 4, true));
        }

        [Fact]
        public void FourRowPlainFinCoilHasTypicalAirSide()
        {
            var air = FinnedTube.Air(new GeometryData(GeometryType.G1), 2.5, 0.12, 4, 2.5, 20, 1.2);
            Assert.InRange(air.HeatTransferCoefficient, 45, 80);
            Assert.InRange(air.FinEfficiency, 0.7, 0.9);
            Assert.InRange(air.DryPressureDrop, 40, 90);
            Assert.True(air.WetPressureDrop > air.DryPressureDrop);
        }
    }
}
