using CalcCoil.Coils.Water;
using CalcCoil.Dimensions;
using CalcCoil.States;
using Xunit;

namespace RalneTec.Tests.CalcCoil
{
    public class RunAroundTests
    {
        /// <summary>
        /// The two coils as RunAround.xaml.cs Calculate_Click builds them: 1000 x 700 mm overall, fin pitch 2.2,
        /// 30 % ethylene glycol by volume, fluid temperature and flow left automatic (0 and null), no reserve.
        /// </summary>
        static (WaterHeater, WaterCooler) Coils(double supplyAir, double supplyRh, double exhaustAir, double exhaustRh, int rows, int circuits = 0, int limit = 30)
        {
            WaterCoil Build(WaterCoil coil, double t, double rh)
            {
                var input = new InputData(new AirParameters(rh, t), new AirParameters(), new WaterParameters(0), new WaterParameters());
                var usage = new UsageDataWater(5000, 0, limit, null, 0, rows, circuits, 101325, 250000, null, 0,
                    (GlycolType)1, 30, false, InspectionSide.IS1, ReserveType.Off, 0, "", false, false,
                    (CalculationLevel)0, 1, IsCheckVibration: false, ReturnFlowTempSensor.NEW_WATER);
                var dimensions = new WaterCoilDimensions((GeometryType)0, 2.2, 0, 0, 700, 1000, 0, 0, (CoilType)0, 180, 0, 0, true, false, true);
                coil.SetInputData(input, usage, dimensions);
                return coil;
            }
            return ((WaterHeater)Build(new WaterHeater(), supplyAir, supplyRh), (WaterCooler)Build(new WaterCooler(), exhaustAir, exhaustRh));
        }

        // Outlet modes of the window: efficiency 40 % by the supply air, by the exhaust air, and 4 given rows; with a
        // 2 kPa fluid limit the circuits the library chose are rated again on the loop without failing the limit.
        [Theory]
        [InlineData(0, 40, 0, 30)]
        [InlineData(1, 40, 0, 30)]
        [InlineData(2, 0, 4, 30)]
        [InlineData(0, 40, 0, 2)]
        public void LoopBalancesBetweenTheAirStreams(int option, double value, int rows, int limit)
        {
            var (supply, exhaust) = Coils(-10, 85, 22, 40, rows, 0, limit);

            var system = new global::CalcCoil.Coils.Glycol.RunAround(supply, exhaust, option, value);

            Assert.Equal(0, supply.ErrorInfo.ErrorCode);
            Assert.Equal(0, exhaust.ErrorInfo.ErrorCode);
            double recovered = exhaust.UsageDataWater.CoilCapacity, given = supply.UsageDataWater.CoilCapacity;
            Assert.True(given > 0);
            Assert.True(System.Math.Abs(recovered - given) <= 0.01 * given, $"exhaust {recovered} W, supply {given} W");
            double cold = supply.InputData.WaterParametersOut.Temperature.Value;
            double warm = supply.InputData.WaterParametersIn.Temperature.Value;
            Assert.Equal(cold, exhaust.InputData.WaterParametersIn.Temperature.Value, 0.005);
            Assert.Equal(warm, exhaust.InputData.WaterParametersOut.Temperature.Value, 6);
            Assert.True(-10 < cold && cold < warm && warm < 22, $"loop {cold} / {warm} °C");
            double supplyOut = supply.InputData.AirParametersOut.Temperature.Value;
            Assert.Equal((supplyOut + 10) / 32 * 100, system.Efficiency, 6);
            if (option == 0) Assert.True(system.Efficiency >= value - 0.1);
            Assert.InRange(system.EfficiencyEcodesign, 1, 99);
        }

        [Fact]
        public void GivenCircuitsKeepTheFluidPressureDropLimit()
        {
            // Rows mode with 6 rows and 1 circuit each: far above the 30 kPa the window passes.
            var (supply, exhaust) = Coils(-10, 85, 22, 40, 6, 1);

            new global::CalcCoil.Coils.Glycol.RunAround(supply, exhaust, 2, 0);

            Assert.Equal("The given rows and circuits cannot meet the fluid condition.",
                supply.ErrorInfo.ErrorMessage ?? exhaust.ErrorInfo.ErrorMessage);
        }

        [Fact]
        public void SupplyAirWarmerThanExhaustAirIsAnError()
        {
            var (supply, exhaust) = Coils(25, 40, 20, 50, 0);

            new global::CalcCoil.Coils.Glycol.RunAround(supply, exhaust, 0, 50);

            Assert.NotEqual(0, supply.ErrorInfo.ErrorCode);
            Assert.False(string.IsNullOrEmpty(supply.ErrorInfo.ErrorMessage));
        }
    }
}
