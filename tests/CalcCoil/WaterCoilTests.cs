/*
 * Drives the water heater and cooler models end to end through Run, which leaves the outlet air
 * and outlet fluid states open and calls SetInputData then Calculate. The tests then read the
 * outlet state that the calculation wrote back into InputData. They check it against an
 * independent psychrometric balance built from W, H and Balance. Other tests cover a fluid
 * pressure drop limit, a cooler that stays dry, a fixed product rated with CalculateFixed, pricing
 * through ExtPriceCalculation without any calculation, and fluid below its freezing point.
 */
using System;
using CalcCoil.Coils.Water;
using CalcCoil.Dimensions;
using CalcCoil.States;
using Xunit;

namespace RalneTec.Tests.CalcCoil
{
    public class WaterCoilTests
    {
        // Builds the inputs as WaterCoil.xaml.cs Calculate_Click does (outlet given as air temperature, fluid as
        // outlet temperature, 1000 x 600 mm finned, fin pitch 2.5 mm, G1, M1) and runs SetInputData + Calculate.
        private static WaterCoil Run(WaterCoil coil, double airFlow, double airT, double airRh, double waterIn,
            double waterOut, double airOut, GlycolType fluid = GlycolType.Water, double glycol = 0, double waterPd = 0)
        {
            // Outlet air and outlet fluid are left null, so every caller relies on Calculate
            // filling AirParametersOut and WaterParametersOut; Balance reads both with .Value and
            // would throw if either were still empty.
            var input = new InputData(new AirParameters(airRh, airT), new AirParameters((double?)null, (double?)null),
                new WaterParameters(waterIn), new WaterParameters((double?)null));
            // waterPd goes in as the third argument; only the pressure drop test passes a value
            // there, and the others pass 0.
            var usage = new UsageDataWater(airFlow, waterIn, waterPd, airOut, 0, 0, 0, 101325, 250000, waterOut, 0, fluid, glycol,
                false, InspectionSide.IS1, ReserveType.Surface, 0, "", false, false, CalculationLevel.None, 1, false, ReturnFlowTempSensor.No);
            var dims = new WaterCoilDimensions(GeometryType.G1, 2.5, 600, 1000, 0, 0, 0, 0, CoilType.M1, 0, 0, 40, false, false, true);
            coil.SetInputData(input, usage, dims);
            coil.Calculate();
            return coil;
        }

        // Psychrometrics of the test itself (Magnus saturation pressure), to check the library from outside.
        private static double W(double t, double rh) { var pv = rh / 100 * 610.94 * Math.Exp(17.625 * t / (t + 243.04)); return 0.622 * pv / (101325 - pv); }
        /// <summary>
        /// Moist air enthalpy in J per kg of dry air, using 1006 J/kg·K for dry air, 2501000 J/kg
        /// latent heat at 0 °C and 1860 J/kg·K for vapour; 25 °C with w = 0.01 gives 25150 + 0.01 ×
        /// 2547500 = 50625 J/kg.
        /// </summary>
        private static double H(double t, double w) { return 1006 * t + w * (2501000 + 1860 * t); }

        /// <summary>
        /// Returns both heat flows in watts so a test can compare them, plus the inlet and outlet
        /// humidity ratios and the dry air mass flow in kg/s that the condensate check needs; it is
        /// only meaningful after Calculate has filled the outlet states.
        /// </summary>
        private static (double air, double water, double wIn, double wOut, double mAir) Balance(WaterCoil coil, double waterRho, double waterCp)
        {
            var i = coil.InputData;
            double tIn = i.AirParametersIn.Temperature.Value, tOut = i.AirParametersOut.Temperature.Value;
            // W turns temperature and relative humidity into kg vapour per kg dry air as
            // 0.622·pv/(p − pv) at 101325 Pa; the heater's inlet at −5 °C and 80 % gives pv ≈ 337
            // Pa and w ≈ 0.0021.
            double wIn = W(tIn, i.AirParametersIn.RelHumidity.Value), wOut = W(tOut, i.AirParametersOut.RelHumidity.Value);
            // m³/h becomes m³/s and is divided by the moist air specific volume Ra·T·(1 +
            // 1.6078·w)/p; 5000 m³/h at −5 °C with w ≈ 0.0021 gives about 1.82 kg/s of dry air.
            var mAir = coil.UsageDataWater.AirVolFlowrate / 3600 * 101325 / (287.055 * (tIn + 273.15) * (1 + 1.6078 * wIn));
            // Abs lets one formula serve heating and cooling; on a wet cooler the enthalpy
            // difference includes the latent part, so the fluid side can still balance against it.
            var air = mAir * Math.Abs(H(tIn, wIn) - H(tOut, wOut));
            // Dividing by 3.6e6 treats the fluid flow as litres per hour and gives m³/s; the
            // caller supplies density and specific heat for its fluid, 975 and 4195 for hot water,
            // 1000 and 4200 for chilled water.
            var water = coil.UsageDataWater.FluidVolFlowrate / 3.6e6 * waterRho * waterCp
                        * Math.Abs(i.WaterParametersOut.Temperature.Value - i.WaterParametersIn.Temperature.Value);
            return (air, water, wIn, wOut, mAir);
        }

        [Fact]
        public void HeaterMeetsOutletAirWithAirAndWaterCapacityInBalance()
        {
            // 5000 m³/h of air at −5 °C and 80 % heated to 25 °C with water at 80/60 °C.
            var coil = Run(new WaterHeater(), 5000, -5, 80, 80, 60, 25);

            Assert.Equal(0, coil.ErrorInfo.ErrorCode);
            var b = Balance(coil, 975, 4195);
            // The fluid flow read back from the model must carry the air duty within 3 %.
            Assert.InRange(b.water / b.air, 0.97, 1.03);
            Assert.InRange(coil.UsageDataWater.CoilCapacity / b.air, 0.97, 1.03);
            Assert.InRange(coil.InputData.AirParametersOut.Temperature.Value, -5, 80);
            // With precision 1 both values are rounded to one decimal, so the solved outlet must
            // land within about 0.05 K of the requested 25 °C; the range check above would accept
            // anything between the two inlets.
            Assert.Equal(25, coil.InputData.AirParametersOut.Temperature.Value, 1);
            Assert.Equal(0, coil.UsageDataWater.CondensateFlowRate);
            Assert.True(coil.UsageDataWater.CalculatedReserveSurface >= 0);
            Assert.StartsWith("HW-G1", coil.WaterResults.CoilNomenclature);
            // The nomenclature must start with the heater and geometry code and split into 13
            // dash-separated fields.
            Assert.Equal(13, coil.WaterResults.CoilNomenclature.Split('-').Length);
        }

        [Fact]
        public void WetCoolerCondensesAndBalancesOnEnthalpy()
        {
            // Air at 28 °C and 50 % has a dew point near 16.6 °C, well above the 7/12 °C water, so
            // the coil must run wet on its way to 14 °C.
            var coil = Run(new WaterCooler(), 5000, 28, 50, 7, 12, 14);

            Assert.Equal(0, coil.ErrorInfo.ErrorCode);
            var b = Balance(coil, 1000, 4200);
            Assert.InRange(b.water / b.air, 0.97, 1.03);
            Assert.InRange(coil.InputData.AirParametersOut.Temperature.Value, 7, 28);
            Assert.True(b.wOut < b.wIn);
            // Condensate is compared in kg/h as dry air kg/s times the drop in humidity ratio
            // times 3600, with a 5 % tolerance.
            Assert.InRange(coil.UsageDataWater.CondensateFlowRate / (b.mAir * (b.wIn - b.wOut) * 3600), 0.95, 1.05);
            Assert.True(coil.UsageDataWater.CoilSHR < 1);
            // Wet fins must show a higher air pressure drop than the same coil reported dry.
            Assert.True(coil.WaterResults.CalculatedAirWetPressureDrop > coil.WaterResults.CalculatedAirDryPressureDrop);
        }

        [Fact]
        public void FluidPressureDropLimitTakesMoreCircuits()
        {
            var free = Run(new WaterCooler(), 5000, 28, 50, 7, 12, 14);
            // The same duty with a fluid pressure drop limit of 10; the unlimited run must exceed
            // 10 for the comparison to mean anything, and the limited run must meet it with more
            // circuits.
            var limited = Run(new WaterCooler(), 5000, 28, 50, 7, 12, 14, waterPd: 10);

            Assert.Equal(0, limited.ErrorInfo.ErrorCode);
            Assert.True(free.WaterResults.CalculatedWaterPressureDrop > 10);
            Assert.True(limited.WaterResults.CalculatedWaterPressureDrop <= 10);
            Assert.True(limited.UsageDataWater.CircuitsNumber > free.UsageDataWater.CircuitsNumber);
        }

        [Fact]
        public void CoolerAboveTheDewPointStaysDry()
        {
            // At 28 °C and 30 % the dew point is about 8.8 °C, below the 14 °C fluid inlet, so no
            // condensate forms and the sensible heat ratio must equal 1 to three decimals.
            var coil = Run(new WaterCooler(), 5000, 28, 30, 14, 18, 22);

            Assert.Equal(0, coil.ErrorInfo.ErrorCode);
            Assert.Equal(0, coil.UsageDataWater.CondensateFlowRate);
            Assert.Equal(1, coil.UsageDataWater.CoilSHR, 3);
        }

        // As DorlaniaProduct.2.xaml.cs Calculate_Click for a water product: rows and circuits fixed, CalculateFixed()
        // against the air outlet temperature of the window.
        [Fact]
        public void ProductRatedAgainstAnOutletTemperatureReportsItsReserves()
        {
            // A fixed product: 3000 m³/h at −10 °C and 80 %, water at 70/50 °C, and two rows with
            // six circuits set through SetRowsCircuits, rated by CalculateFixed against the
            // requested outlet temperature.
            WaterCoil Product(double airOut)
            {
                var coil = new WaterHeater();
                var input = new InputData(new AirParameters(80, -10), new AirParameters(), new WaterParameters(70), new WaterParameters());
                var usage = new UsageDataWater(3000, 70, 0, airOut, 0, 0, 6, 101325, 250000, 50, 0, GlycolType.Water, 0, false);
                usage.SetRowsCircuits(2, 6);
                coil.SetInputData(input, usage, new WaterCoilDimensions(GeometryType.G1, 2.5, 600, 1000, 0, 0, 0, 0, CoilType.M1, 0, 0, 40));
                coil.CalculateFixed();
                Assert.Equal(0, coil.ErrorInfo.ErrorCode);
                return coil;
            }

            var met = Product(15);
            var missed = Product(35);

            // The coil's actual outlet lies between the two requests, so it overshoots 15 °C and
            // falls short of 35 °C; this shows as positive reserves in the first case and negative
            // reserves in the second.
            Assert.InRange(met.InputData.AirParametersOut.Temperature.Value, 15, 35);
            Assert.True(met.UsageDataWater.CalculatedReserveCapacity > 0 && met.UsageDataWater.CalculatedReserveSurface > 0);
            Assert.True(missed.UsageDataWater.CalculatedReserveCapacity < 0 && missed.UsageDataWater.CalculatedReserveSurface < 0);
        }

        // As PriceCalculator.xaml.cs CalculatePrice_Click variant 0: fixed conditions, rows and circuits given, no Calculate().
        private static (string code, double cost, double time) Price(int rows)
        {
            var heater = new WaterHeater();
            var input = new InputData(new AirParameters(95, 0), new AirParameters(), new WaterParameters(80), new WaterParameters());
            // rows goes in as the sixth argument and 4 as the seventh, which the code check reads
            // back as 1×4C.
            var usage = new UsageDataWater(1000, 80, 40, null, 0, rows, 4, 101325, 250000, 60, 0, (GlycolType)0, 0, false);
            var dims = new WaterCoilDimensions(GeometryType.G1, 2.5, 0, 0, 700, 1100, 0, 1.0, CoilType.M1, 100, 0, 0);
            heater.SetInputData(input, usage, dims);
            // ExtPriceCalculation runs straight after SetInputData, without Calculate, so the
            // inputs must already be accepted here.
            Assert.Equal(0, heater.ErrorInfo.ErrorCode);
            string code = ""; double cost = 0, time = 0;
            heater.ExtPriceCalculation(ref code, ref cost, ref time);
            return (code, cost, time);
        }

        [Fact]
        public void PriceCalculatorPricesTheGivenRowsAndCircuits()
        {
            var two = Price(2);
            var four = Price(4);

            // Field 2 of the code carries the row count padded to two digits, and field 6 carries
            // the circuits.
            Assert.Equal("02R", two.code.Split('-')[2]);
            Assert.Equal("1×4C", two.code.Split('-')[6]);
            Assert.True(two.cost > 0 && two.time > 0);
            // Four rows must cost more and take longer than two with everything else equal.
            Assert.True(four.cost > two.cost && four.time > two.time);
        }

        [Fact]
        public void FluidBelowItsFreezingPointIsRejected()
        {
            // With fluid entering at −2 °C, plain water must be refused with a message, while the
            // ethylene glycol setting at 30 calculates the same temperatures without error.
            var water = Run(new WaterCooler(), 5000, 28, 50, -2, 4, 14);
            var glycol = Run(new WaterCooler(), 5000, 28, 50, -2, 4, 14, GlycolType.EthyleneGlycolVol, 30);

            Assert.NotEqual(0, water.ErrorInfo.ErrorCode);
            Assert.False(string.IsNullOrEmpty(water.ErrorInfo.ErrorMessage));
            Assert.Equal(0, glycol.ErrorInfo.ErrorCode);
        }
    }
}
