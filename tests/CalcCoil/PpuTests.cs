using System.Linq;
using CalcCoil;
using Xunit;

namespace RalneTec.Tests.CalcCoil
{
    // The selections are built with the arguments the PPU window (PPUWindow.xaml.cs Calculate_Click)
    // and the PPU-LCHX window (ppu_lchx.xaml.cs Calculate_Click) pass.
    public class PpuTests
    {
        private static readonly double[] KvsSeries = { 0.25, 0.4, 0.63, 1.0, 1.6, 2.5, 4.0, 6.3, 10, 16, 25, 40 };

        // Pump codes carry the shut-off head in kPa after the dash ("EC 25-60", "LP 32-100/0.25").
        private static double ShutOffHead(string pumpCode)
        {
            return double.Parse(pumpCode.Split('-')[1].Split('/')[0]);
        }

        // The valve pressure drop follows from the chosen Kvs: Δp = 100·(Q/Kvs)² kPa, Q in m³/h.
        private static void AssertValveConsistent(double flowLh, double kvs, double valvePD)
        {
            Assert.Contains(kvs, KvsSeries);
            double ratio = flowLh / 1000 / kvs;
            Assert.Equal(100 * ratio * ratio, valvePD, 6);
        }

        [Fact]
        public void ThreeWayUnitFromCapacityGetsValveAndPumpForItsCircuit()
        {
            // 20 kW heating coil, water 80/60 °C, coil 15 kPa, main pump unknown, right side.
            var ppu = new DorlaniaPPU(20, 1, 80, 60, 15, 0, 0, 0, 0, 0, (int)PPUValveType.ThreeWayValve, 0);

            Assert.Equal(0, ppu.ErrorCode);
            // Water at 70 °C: ρ ≈ 977.8 kg/m³, cp ≈ 4.19 kJ/(kg·K) → 20 kW / 20 K ≈ 879 l/h (± 2 %).
            Assert.InRange(ppu.LiquidVolFlowRate, 861, 897);
            Assert.Equal(20000, ppu.TotalCapacity, 6);
            Assert.Equal(CommonCoilCalculation.KoiloRezimas.Sildymas, ppu.Rezimas);
            AssertValveConsistent(ppu.LiquidVolFlowRate, ppu.Kvs, ppu.FinalValvePD);
            Assert.InRange(ppu.Authority, 0.5, 1);
            Assert.True(ppu.SecCircuitPD >= 15 + ppu.FinalValvePD);
            Assert.True(ShutOffHead(ppu.PumpFullCode) >= ppu.SecCircuitPD);
            Assert.True(ppu.SafetyOnPressure > ShutOffHead(ppu.PumpFullCode));
            Assert.Null(ppu.WarningMessage);

            // A coil with four times the pressure drop needs a pump with more head.
            var steep = new DorlaniaPPU(20, 1, 80, 60, 60, 0, 0, 0, 0, 0, (int)PPUValveType.ThreeWayValve, 0);
            Assert.Equal(0, steep.ErrorCode);
            Assert.True(ShutOffHead(steep.PumpFullCode) > ShutOffHead(ppu.PumpFullCode));
            Assert.True(ShutOffHead(steep.PumpFullCode) >= steep.SecCircuitPD);
        }

        [Fact]
        public void TwoWayValveKvsFallsAsTheCoilPressureDropRises()
        {
            // Cooling 1500 l/h of 30 % propylene glycol 7/12 °C.
            var low = new DorlaniaPPU(1500, 0, 7, 12, 10, 0, 0, 0, 2, 30, (int)PPUValveType.TwoWayValve, 0);
            var high = new DorlaniaPPU(1500, 0, 7, 12, 80, 0, 0, 0, 2, 30, (int)PPUValveType.TwoWayValve, 0);

            foreach (var ppu in new[] { low, high })
            {
                Assert.Equal(0, ppu.ErrorCode);
                Assert.Equal(CommonCoilCalculation.KoiloRezimas.Vesinimas, ppu.Rezimas);
                AssertValveConsistent(1500, ppu.Kvs, ppu.FinalValvePD);
                Assert.InRange(ppu.Authority, 0.5, 1);
                Assert.Equal("", ppu.PumpFullCode);
                Assert.StartsWith("VVP", ppu.SelectedValve);
            }
            Assert.True(high.Kvs < low.Kvs);
            Assert.True(high.FinalValvePD > low.FinalValvePD);
        }

        [Fact]
        public void LoopUnitWithValveAndWithInverterCoverTheLoopLoss()
        {
            var valve = new DorlaniaPPULCHX_New(3000, 15, 20, 1, (int)OperationType.Tiekimas, 0);

            Assert.Equal(0, valve.ErrorCode);
            Assert.Equal(OperationType.Tiekimas, valve.OperationType);
            AssertValveConsistent(3000, valve.Kvs, valve.FinalValvePD);
            // The valve bypasses coil 1, so its authority is against that coil's 15 kPa.
            Assert.Equal(valve.FinalValvePD / (valve.FinalValvePD + 15), valve.Authority, 6);
            Assert.InRange(valve.Authority, 0.5, 1);
            Assert.True(valve.SecCircuitPD >= 15 + 20 + valve.FinalValvePD);
            Assert.True(ShutOffHead(valve.PumpCodeName) >= valve.SecCircuitPD);
            Assert.True(valve.WithCasing);

            var inverter = new DorlaniaPPULCHX_New(3000, 15, 20, 0, (int)OperationType.FrequencyInverter, 0);

            Assert.Equal(0, inverter.ErrorCode);
            Assert.Equal(0, inverter.Kvs);
            Assert.Equal(0, inverter.FinalValvePD);
            Assert.Equal(valve.SecCircuitPD - valve.FinalValvePD, inverter.SecCircuitPD, 6);
            Assert.True(ShutOffHead(inverter.PumpCodeName) >= inverter.SecCircuitPD);
            Assert.False(inverter.WithCasing);
        }

        [Fact]
        public void InputsBeyondTheCatalogueAreRefused()
        {
            // The window accepts up to 61000 l/h; the largest unit carries less.
            var tooMuchFlow = new DorlaniaPPU(40000, 0, 7, 12, 40, 0, 0, 0, 0, 0, (int)PPUValveType.TwoWayValve, 0);
            // Capacity given, but no temperature difference to turn it into a flow.
            var noDifference = new DorlaniaPPU(20, 1, 60, 60, 15, 0, 0, 0, 0, 0, (int)PPUValveType.TwoWayValve, 0);
            // A loop whose loss no loop pump delivers at this flow.
            var noPump = new DorlaniaPPULCHX_New(25000, 60, 60, 0, (int)OperationType.Tiekimas, 0);

            foreach (var error in new[] { tooMuchFlow.ErrorCode, noDifference.ErrorCode, noPump.ErrorCode })
                Assert.NotEqual(0, error);
            Assert.All(new[] { tooMuchFlow.ErrorMessage, noDifference.ErrorMessage, noPump.ErrorMessage }, m => Assert.False(string.IsNullOrEmpty(m)));
        }
    }
}
