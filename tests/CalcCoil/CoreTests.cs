using CalcCoil;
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
    }
}
