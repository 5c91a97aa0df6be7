/*
 * Runs the evaporator, condenser and reversible freon coil calculations end to end with the
 * argument orders the windows use, then checks the results for physical consistency. The reported
 * coil capacity must match both an air-side capacity computed independently from inlet and outlet
 * states and the refrigerant mass flow times its enthalpy change. Every coil is set up with
 * SetInputData before Calculate, CalculateFixed or the price call, and ErrorInfo is read after
 * each step. Other tests pin nomenclature fields, sketch codes, error codes and messages.
 */
using System;
using System.Linq;
using CalcCoil;
using CalcCoil.Coils.Freon;
using CalcCoil.Dimensions;
using CalcCoil.States;
using Xunit;

namespace RalneTec.Tests.CalcCoil
{
    public class FreonCoilTests
    {
        // The arguments in the order the evaporator and condenser windows pass them.
        private static UsageDataFreon Usage(double tEvap, double tCond, double tHotGas, double superheat, RefrigerantType refrigerant,
            double? tOut, double capacity, int rows, int circuits, ReserveType reserveType = ReserveType.Surface, double reserve = 0)
        {
            // The other arguments stay fixed, among them 101325 Pa, a pressure-drop limit of 50
            // and a single step with one header, so each test varies only the duty.
            return new UsageDataFreon(5000, tEvap, tCond, tHotGas, 3, superheat, refrigerant, RefrigerantStepsConfiguration.OneStepWithOneHeader,
                null, 50, tOut, capacity, rows, circuits, null, 101325, InspectionSide.IS1, reserveType, reserve, "", false, 0, true,
                CalculationLevel.None, 1);
        }

        private static FreonCoilDimensions Dimensions()
        {
            return new FreonCoilDimensions(GeometryType.G1, 600, 1000, 0, 0, 2.5, 0, 40, 0, null, null, null, null, CoilType.M1, 0, false, true);
        }

        private static InputData Air(double rh, double t)
        {
            // Only the inlet air is given. The outlet air starts with null temperature and
            // humidity, which a successful calculation fills.
            return new InputData(new AirParameters(rh, t), new AirParameters(null, null), null, null);
        }

        /// <summary>Capacity seen by the air: dry-air mass flow × enthalpy change, W.</summary>
        private static double AirSideCapacity(FreonCoil coil)
        {
            // Reads the outlet state written by the calculation, so call it only after a
            // successful Calculate or CalculateFixed, or the .Value reads throw.
            AirParameters i = coil.InputData.AirParametersIn, o = coil.InputData.AirParametersOut;
            double xIn = MoistAir.HumidityRatio(i.Temperature.Value, i.RelHumidity.Value, 101325);
            double xOut = MoistAir.HumidityRatio(o.Temperature.Value, o.RelHumidity.Value, 101325);
            // Volume flow in m³/h is divided by 3600, multiplied by the inlet moist-air density
            // and divided by 1 + x to leave dry air. For example, 5000 m³/h at about 1.16 kg/m³
            // and x ≈ 0.012 gives about 1.59 kg/s.
            double mAir = coil.UsageDataFreon.AirVolFlowrate / 3600 * MoistAir.Density(i.Temperature.Value, xIn, 101325) / (1 + xIn);
            // The enthalpy change in kJ/kg is taken as an absolute value, so the same formula
            // serves cooling and heating. Multiplying by 1000 gives W.
            return mAir * Math.Abs(MoistAir.Enthalpy(o.Temperature.Value, xOut) - MoistAir.Enthalpy(i.Temperature.Value, xIn)) * 1000;
        }

        [Fact]
        public void EvaporatorCoolsAndDriesTheAirAndBalancesWithTheRefrigerant()
        {
            Evaporator coil = new Evaporator();
            // R410A evaporating at 5 °C with 5 K superheat and condensing at 45 °C cools 28 °C /
            // 50 % air to at most 14 °C, with capacity, rows and circuits passed as zero.
            coil.SetInputData(Air(50, 28), Usage(5, 45, 0, 5, RefrigerantType.R410A, 14, 0, 0, 0), Dimensions());
            coil.Calculate();

            Assert.Equal(0, coil.ErrorInfo.ErrorCode);
            UsageDataFreon u = coil.UsageDataFreon;
            Assert.True(coil.InputData.AirParametersOut.Temperature <= 14);
            Assert.True(u.CondensateFlowRate > 0 && u.CoilSHR < 1);
            // The independent air-side estimate must agree within 1 %, while the refrigerant-side
            // product below must match almost exactly.
            Assert.Equal(AirSideCapacity(coil), u.CoilCapacity, u.CoilCapacity * 0.01);
            Assert.Equal(u.FreonMassFlowRate * (u.RefrCycle.Point61.Enthalpy - u.RefrCycle.Point5.Enthalpy) * 1000, u.CoilCapacity, u.CoilCapacity * 1e-6);
            // R410A: 9.3 bar at 5 °C, 27.3 bar at 45 °C; the outlet is superheated by 5 K.
            Assert.Equal(9.3, u.RefrCycle.Point6ss.Pressure, 9.3 * 0.02);
            Assert.Equal(27.3, u.RefrCycle.Point3ss.Pressure, 27.3 * 0.02);
            // 5 °C evaporating plus 5 K superheat puts Point61 at 10 °C.
            Assert.Equal(10, u.RefrCycle.Point61.Temperature, 6);
            Assert.True(coil.FreonResults.CalculatedFreonPressureDrop <= 50);
            Assert.Equal("dx-m1-cxx-1step-rc-is1", coil.FreonCoilDimensions.SketchCode);
            string[] code = coil.FreonResults.CoilNomenclature.Split('-');
            Assert.Equal(13, code.Length);
            // The third dash field is the row count in two digits followed by R, for example 04R
            // for four rows.
            Assert.Equal(u.RowsNumber.ToString("00") + "R", code[2]);
            // Every circuit of the code is fed by the distributors (the factory report checks the same).
            int distributed = coil.FreonResults.DistributorCode.Split('_').Sum(p => (p[0] - '0') * int.Parse(p.Split('-')[2]));
            Assert.Equal(u.CircuitsNumber, distributed);
        }

        [Fact]
        public void CondenserHeatsTheAirAndBalancesWithTheRefrigerant()
        {
            // Hot gas at the condensing temperature: the refrigerant gives its latent heat and the subcooling.
            Condenser coil = new Condenser();
            // R134a condensing at 40 °C with 40 °C hot gas heats 10 °C / 40 % air, with a capacity
            // of 30, a capacity-type reserve of 10 and no outlet temperature.
            coil.SetInputData(Air(40, 10), Usage(0, 40, 40, 0, RefrigerantType.R134a, null, 30, 0, 0, ReserveType.Capacity, 10), Dimensions());
            coil.Calculate();

            Assert.Equal(0, coil.ErrorInfo.ErrorCode);
            UsageDataFreon u = coil.UsageDataFreon;
            Assert.True(coil.InputData.AirParametersOut.Temperature > 10);
            // Heating air forms no condensate, which is also why the dry and wet air pressure
            // drops are asserted equal below.
            Assert.Equal(0, u.CondensateFlowRate);
            Assert.True(u.CalculatedReserveCapacity >= 10);
            Assert.Equal(AirSideCapacity(coil), u.CoilCapacity, u.CoilCapacity * 0.01);
            // The condenser balance runs from Point3ss to Point4, where the evaporator used Point5
            // to Point61.
            Assert.Equal(u.FreonMassFlowRate * (u.RefrCycle.Point3ss.Enthalpy - u.RefrCycle.Point4.Enthalpy) * 1000, u.CoilCapacity, u.CoilCapacity * 1e-6);
            // R134a: 10.2 bar at 40 °C; the liquid leaves subcooled by 3 K, at 252 kJ/kg (IIR).
            Assert.Equal(10.17, u.RefrCycle.Point3ss.Pressure, 10.17 * 0.02);
            // 40 °C condensing less 3 K subcooling puts Point4 at 37 °C.
            Assert.Equal(37, u.RefrCycle.Point4.Temperature, 6);
            Assert.Equal(252, u.RefrCycle.Point4.Enthalpy, 252 * 0.015);
            Assert.Equal(coil.FreonResults.CalculatedAirDryPressureDrop, coil.FreonResults.CalculatedAirWetPressureDrop);
            Assert.StartsWith("cd-m1-", coil.FreonCoilDimensions.SketchCode);
        }

        [Fact]
        public void ReversibleCoilServesBothDutiesWithOneGeometry()
        {
            Evaporator cooler = new Evaporator();
            cooler.SetInputData(Air(50, 28), Usage(5, 45, 0, 5, RefrigerantType.R410A, 16, 0, 0, 0), Dimensions());
            Condenser heater = new Condenser();
            heater.SetInputData(Air(60, -5), Usage(0, 40, 65, 0, RefrigerantType.R410A, 25, 0, 0, 0), Dimensions());
            // Reversible solves both coils together. The asserts then compare rows, circuits and
            // surface area directly between them.
            new Reversible(cooler, heater).Calculate();

            Assert.Equal(0, cooler.ErrorInfo.ErrorCode);
            Assert.Equal(0, heater.ErrorInfo.ErrorCode);
            Assert.Equal(cooler.UsageDataFreon.RowsNumber, heater.UsageDataFreon.RowsNumber);
            Assert.Equal(cooler.UsageDataFreon.CircuitsNumber, heater.UsageDataFreon.CircuitsNumber);
            Assert.Equal(cooler.FreonCoilDimensions.TotalSurfaceArea, heater.FreonCoilDimensions.TotalSurfaceArea);
            Assert.True(cooler.InputData.AirParametersOut.Temperature <= 16);
            Assert.True(heater.InputData.AirParametersOut.Temperature >= 25);
            Assert.Equal(AirSideCapacity(cooler), cooler.UsageDataFreon.CoilCapacity, cooler.UsageDataFreon.CoilCapacity * 0.01);
            Assert.Equal(AirSideCapacity(heater), heater.UsageDataFreon.CoilCapacity, heater.UsageDataFreon.CoilCapacity * 0.01);
            // The rows are the fewest that carry the harder duty: one row less fails one of them.
            int rows = cooler.UsageDataFreon.RowsNumber;
            // With a single row there is no smaller coil to try.
            if (rows > 1)
            {
                Evaporator c2 = new Evaporator();
                // The check coils get one row fewer and the same circuits, with no outlet target,
                // so their computed outlet temperatures show what the smaller coil reaches.
                c2.SetInputData(Air(50, 28), Usage(5, 45, 0, 5, RefrigerantType.R410A, null, 0, rows - 1, cooler.UsageDataFreon.CircuitsNumber), Dimensions());
                c2.Calculate();
                Condenser h2 = new Condenser();
                h2.SetInputData(Air(60, -5), Usage(0, 40, 65, 0, RefrigerantType.R410A, null, 0, rows - 1, cooler.UsageDataFreon.CircuitsNumber), Dimensions());
                h2.Calculate();
                // At least one duty must then miss: the cooler stays above 16 °C or the heater
                // stays below 25 °C.
                Assert.True(c2.InputData.AirParametersOut.Temperature > 16 || h2.InputData.AirParametersOut.Temperature < 25);
            }
        }

        [Fact]
        public void CalculateFixedRatesTheCatalogueGeometryAsGiven()
        {
            // As the product window: rows, circuits per step and the distributor arrays from the database.
            Evaporator coil = new Evaporator();
            // The catalogue geometry has three rows and twelve circuits given as six per step
            // across two interlaced steps, inspection side IS2 and a 510 × 800 face.
            coil.SetInputData(Air(50, 28), new UsageDataFreon(3000, 5, 45, 0, 3, 5, RefrigerantType.R32,
                RefrigerantStepsConfiguration.TwoStepsInterlaced, null, 80, 16, 0, 3, 12, new[] { 6, 6, 0, 0, 0, 0 }, 101325,
                InspectionSide.IS2, ReserveType.Off, 0, "VERSO DX 3", false, 0, false, CalculationLevel.None, 1), new FreonCoilDimensions(
                GeometryType.G1, 510, 800, 0, 0.0, 2.5, 0.0, 40, 100, new int[6], new int[6], new int[6], new int[6], CoilType.M1, 0, true, false));
            // CalculateFixed rates the given geometry instead of selecting one, so rows, circuits
            // and height come back as passed in.
            coil.CalculateFixed();

            Assert.Equal(0, coil.ErrorInfo.ErrorCode);
            Assert.Equal(3, coil.UsageDataFreon.RowsNumber);
            Assert.Equal(12, coil.UsageDataFreon.CircuitsNumber);
            // Two steps of six circuits appear as 2×06C in the seventh dash field.
            Assert.Equal("2×06C", coil.FreonResults.CoilNomenclature.Split('-')[6]);
            Assert.Equal("dx-m1-cxx-2steps-il-is2", coil.FreonCoilDimensions.SketchCode);
            Assert.Equal(510, coil.FreonCoilDimensions.ProductDimensions.h);
            Assert.Equal(AirSideCapacity(coil), coil.UsageDataFreon.CoilCapacity, coil.UsageDataFreon.CoilCapacity * 0.01);
        }

        [Fact]
        public void InvalidOrUnreachableDutiesSetTheErrorAndLeaveNoResults()
        {
            // Evaporating above the air temperature: refused by SetInputData, Calculate does nothing.
            Evaporator warm = new Evaporator();
            // Evaporating at 22 °C is above the 20 °C air, so SetInputData itself sets a non-zero
            // error code.
            warm.SetInputData(Air(50, 20), Usage(22, 45, 0, 5, RefrigerantType.R410A, 14, 0, 0, 0), Dimensions());
            Assert.NotEqual(0, warm.ErrorInfo.ErrorCode);
            warm.Calculate();
            // The outlet temperature is still null, which is how the test sees that no result was
            // written.
            Assert.Null(warm.InputData.AirParametersOut.Temperature);

            // Condensing above what R410A allows.
            Condenser hot = new Condenser();
            // Condensing at 75 °C with 90 °C hot gas is rejected already at input.
            hot.SetInputData(Air(40, 10), Usage(0, 75, 90, 0, RefrigerantType.R410A, 30, 0, 0, 0), Dimensions());
            Assert.NotEqual(0, hot.ErrorInfo.ErrorCode);

            // A valid request that no coil of this face can carry.
            Condenser big = new Condenser();
            // A capacity of 500 passes the input checks. The error appears only after Calculate
            // finds no coil that carries it.
            big.SetInputData(Air(40, 10), Usage(0, 40, 60, 0, RefrigerantType.R410A, null, 500, 0, 0), Dimensions());
            Assert.Equal(0, big.ErrorInfo.ErrorCode);
            big.Calculate();
            Assert.NotEqual(0, big.ErrorInfo.ErrorCode);

            // A reversible pair with one invalid side keeps both unsolved.
            Condenser heater = new Condenser();
            heater.SetInputData(Air(60, -5), Usage(0, 40, 65, 0, RefrigerantType.R410A, 25, 0, 0, 0), Dimensions());
            // warm still carries its input error, so neither side is computed and the heater's
            // outlet temperature stays null.
            new Reversible(warm, heater).Calculate();
            Assert.Null(heater.InputData.AirParametersOut.Temperature);
        }

        [Fact]
        public void CondenserCollectorsAreSizesTheFactoryReportHolds()
        {
            // The collector sizes of the factory report's tables (ArPapildomiElementai_Classes.cs), mm.
            string[] collectors = { "22", "28", "35", "42", "54", "64", "76.1", "88.9" };
            Condenser coil = new Condenser();
            // R410A condensing at 48 °C with 70 °C hot gas heats 30 °C / 40 % air to 40 °C.
            coil.SetInputData(Air(40, 30), Usage(0, 48, 70, 0, RefrigerantType.R410A, 40, 0, 0, 0), Dimensions());
            coil.Calculate();

            Assert.Equal(0, coil.ErrorInfo.ErrorCode);
            // The thirteenth dash field lists collector connections separated by "/" and "_". Each
            // entry has a two-character prefix, such as "2×" in 2×28, that is dropped before the
            // size is looked up.
            string[] sizes = coil.FreonResults.CoilNomenclature.Split('-')[12].Split('/', '_');
            Assert.All(sizes, s => Assert.Contains(s.Substring(2), collectors));
        }

        [Fact]
        public void GivenCircuitsKeepThePressureDropLimit()
        {
            // As the evaporator window in rows mode: 4 rows, 2 circuits.
            Evaporator coil = new Evaporator();
            // R134a evaporating at 2 °C with 4 rows and 2 circuits fixed by the caller, so the
            // calculation cannot change the circuiting to meet the limits.
            coil.SetInputData(Air(60, 30), Usage(2, 45, 0, 5, RefrigerantType.R134a, null, 0, 4, 2), Dimensions());
            coil.Calculate();

            // Error code 2 and this exact message are both pinned, so changing either one breaks
            // the test.
            Assert.Equal(2, coil.ErrorInfo.ErrorCode);
            Assert.Equal("The refrigerant pressure drop or velocity limit cannot be kept with any circuiting.", coil.ErrorInfo.ErrorMessage);
        }

        [Fact]
        public void CondenserPriceWithoutCalculationUsesTheGivenStepConnections()
        {
            // As the price calculator: fixed conditions, rows and circuits given, two steps of 28 / 16 mm.
            Condenser coil = new Condenser();
            // Fixed conditions for pricing: 0 °C / 95 % air, R410A condensing at 45 °C with 60 °C
            // hot gas, 4 rows and 8 circuits in two interlaced steps.
            coil.SetInputData(Air(95, 0), new UsageDataFreon(1000, 0, 45, 60, 5, 0, RefrigerantType.R410A,
                RefrigerantStepsConfiguration.TwoStepsInterlaced, new double[6], 40, null, 0, 4, 8, null, 101325), new FreonCoilDimensions(
                GeometryType.G1, 600, 1000, 0, 0, 2.5, 0, 40, 0, null, null, null, null, CoilType.M1, 0));
            Assert.Equal(0, coil.ErrorInfo.ErrorCode);
            string code = "";
            double cost = 0, time = 0;
            // The two arrays give per-step connection diameters, 28 and 16 mm for the two steps in
            // use. The code, cost and time come back through the ref arguments.
            coil.ExtPriceCalculationCond(new double[] { 28, 28, 0, 0, 0, 0 }, new double[] { 16, 16, 0, 0, 0, 0 }, ref code, ref cost, ref time);

            string[] fields = code.Split('-');
            Assert.Equal("CD", fields[0]);
            Assert.Equal("04R", fields[2]);
            // Eight circuits in two steps give 2×04C. The thirteenth field joins both diameters as
            // 2×28/2×16.
            Assert.Equal("2×04C", fields[6]);
            Assert.Equal("2×28/2×16", fields[12]);
            // Only that cost and time are positive is checked, not their values.
            Assert.True(cost > 0 && time > 0);
        }
    }
}
