using System;
using CalcCoil.Coils.Water;
using CalcCoil.Dimensions;
using CalcCoil.States;
using CalcCoil.Validation;

namespace CalcCoil.Coils.Glycol
{
    /// <summary>
    /// A run-around heat-recovery pair: a supply heater and an exhaust cooler on one glycol loop. The same fluid
    /// mass flow leaves the exhaust cooler warm, gives its heat to the supply air in the heater and comes back
    /// cold. The loop temperatures are iterated, each coil rated by its own calculation, until the fluid leaving
    /// the heater enters the cooler at the temperature the cooler was rated with; the heat taken from the exhaust
    /// air then equals the heat given to the supply air.
    /// </summary>
    public class RunAround
    {
        /// <summary>The loop balances when the two heats differ by less than this share of the supply heat.</summary>
        const double BalanceTolerance = 0.01;
        /// <summary>Convergence of the cold loop temperature, K.</summary>
        const double LoopTolerance = 0.001;
        const int MaxIterations = 200;
        /// <summary>Ecodesign reference (Regulation (EU) No 1253/2014): outdoor and exhaust air, °C, dry, balanced mass flows.</summary>
        const double EcodesignOutdoor = 5, EcodesignExhaust = 25;
        /// <summary>Relative humidities, %, that keep the exhaust coil dry at the Ecodesign reference.</summary>
        const double EcodesignOutdoorRh = 50, EcodesignExhaustRh = 25;

        /// <summary>Temperature efficiency at the worst point (the design point), %.</summary>
        public double Efficiency { get; private set; }
        /// <summary>Temperature efficiency by the Ecodesign method, %.</summary>
        public double EfficiencyEcodesign { get; private set; }
        /// <summary>System effectiveness: recovered heat over the most the smaller air capacity rate could take, %.</summary>
        public double Effectiveness { get; private set; }

        /// <summary>
        /// Couples the two coils (SetInputData already called) and runs both calculations; afterwards each coil's
        /// ErrorInfo, results and outlet states are set. calculateOption is the OutletParameterText index: OutletAir
        /// and OutletWater size both coils for the temperature efficiency value (%) of the supply or of the exhaust
        /// air; RowCircuit rates the given rows and circuits. The fluid flow and the fluid temperature entering the
        /// exhaust coil are taken when given (UsageDataWater.FluidVolFlowrate, RequiredFluidOutletTemperature),
        /// otherwise the loop is designed for balanced capacity rates.
        /// </summary>
        public RunAround(WaterHeater supply, WaterCooler exhaust, int calculateOption, double value)
        {
            var us = supply.UsageDataWater;
            double ts1 = supply.InputData.AirParametersIn.Temperature.Value;
            double te1 = exhaust.InputData.AirParametersIn.Temperature.Value;
            if (ts1 >= te1)
            {
                Fail(supply, "The supply air must enter colder than the exhaust air.");
                return;
            }
            var fluid = new FluidMixture(us.GlycolType, us.GlycolRatio);
            double? coldGiven = us.RequiredFluidOutletTemperature;
            double span = te1 - ts1;
            double cSupply = AirCapacityRate(supply), cExhaust = AirCapacityRate(exhaust);

            double cold, massFlow;
            if (calculateOption == (int)OutletParameterText.RowCircuit)
            {
                cold = coldGiven ?? ts1 + span / 3;
                massFlow = us.FluidVolFlowrate > 0
                    ? us.FluidVolFlowrate * fluid.Density(cold) / 3.6e6
                    : cSupply / fluid.SpecificHeat((ts1 + te1) / 2);
            }
            else
            {
                // Design loop for balanced capacity rates: the fluid span equals the air temperature change, and the
                // remaining difference is shared equally by the two coils.
                double rise = value / 100 * span;
                cold = coldGiven ?? ts1 + (span - rise) / 2;
                double warm = cold + rise;
                bool bySupply = calculateOption == (int)OutletParameterText.OutletAir;
                WaterCoil first = bySupply ? (WaterCoil)supply : exhaust;
                WaterCoil second = bySupply ? (WaterCoil)exhaust : supply;
                double firstIn = bySupply ? warm : cold, firstOut = bySupply ? cold : warm;

                var u = first.UsageDataWater;
                u.RequiredAirOutletTemperature = bySupply ? ts1 + rise : te1 - rise;
                u.RequiredCapacity = 0;
                if (us.FluidVolFlowrate > 0)
                    SetFluid(first, firstIn, us.FluidVolFlowrate * fluid.Density(cold) / 3.6e6, fluid);
                else
                    SetFluid(first, firstIn, firstOut);
                if (!Run(first, second)) return;
                massFlow = u.FluidVolFlowrate * fluid.Density(firstIn) / 3.6e6;

                u = second.UsageDataWater;
                u.RequiredAirOutletTemperature = null;
                u.RequiredCapacity = 0.001 * first.UsageDataWater.CoilCapacity;
                SetFluid(second, firstOut, massFlow, fluid);
                if (!Run(second, first)) return;
            }

            if (!Balance(supply, exhaust, cold, massFlow, fluid)) return;

            double ts2 = supply.InputData.AirParametersOut.Temperature.Value;
            Efficiency = (ts2 - ts1) / span * 100;
            Effectiveness = us.CoilCapacity / (Math.Min(cSupply, cExhaust) * span) * 100;
            EfficiencyEcodesign = Ecodesign(supply, exhaust, massFlow, fluid);
        }

        /// <summary>
        /// Rates both coils (rows and circuits fixed) on the loop until the fluid leaving the heater is the fluid
        /// entering the cooler. Returns false with an error set on a coil when that fails.
        /// </summary>
        static bool Balance(WaterHeater supply, WaterCooler exhaust, double cold, double massFlow, FluidMixture fluid)
        {
            for (int i = 0; i < MaxIterations; i++)
            {
                Fix(exhaust);
                SetFluid(exhaust, cold, massFlow, fluid);
                if (!Run(exhaust, supply)) return false;
                Fix(supply);
                SetFluid(supply, exhaust.InputData.WaterParametersOut.Temperature.Value, massFlow, fluid);
                if (!Run(supply, exhaust)) return false;
                double back = supply.InputData.WaterParametersOut.Temperature.Value;
                if (Math.Abs(back - cold) < LoopTolerance)
                {
                    double qs = supply.UsageData.CoilCapacity, qe = exhaust.UsageData.CoilCapacity;
                    if (Math.Abs(qs - qe) <= BalanceTolerance * qs) return true;
                    break;
                }
                cold = back;
            }
            Fail(supply, "The glycol loop does not balance; change the fluid flow or the coils.");
            return false;
        }

        /// <summary>
        /// Supply temperature efficiency of the same coils and fluid flow at the Ecodesign reference: outdoor 5 °C,
        /// exhaust 25 °C, dry, the exhaust air mass flow equal to the supply air mass flow. Rated on copies, so the
        /// design results stay on the coils.
        /// </summary>
        static double Ecodesign(WaterHeater supply, WaterCooler exhaust, double massFlow, FluidMixture fluid)
        {
            var p = supply.UsageData.AtmosphericPressure;
            double xs = MoistAir.HumidityRatio(EcodesignOutdoor, EcodesignOutdoorRh, p);
            double xe = MoistAir.HumidityRatio(EcodesignExhaust, EcodesignExhaustRh, p);
            double airFlow = supply.UsageData.AirVolFlowrate;
            double exhaustFlow = airFlow * MoistAir.Density(EcodesignOutdoor, xs, p) / MoistAir.Density(EcodesignExhaust, xe, p);
            var heater = new WaterHeater();
            Copy(supply, heater, EcodesignOutdoor, EcodesignOutdoorRh, airFlow);
            var cooler = new WaterCooler();
            Copy(exhaust, cooler, EcodesignExhaust, EcodesignExhaustRh, exhaustFlow);
            double cold = EcodesignOutdoor + (EcodesignExhaust - EcodesignOutdoor) / 3;
            if (!Balance(heater, cooler, cold, massFlow, fluid)) return 0;
            return (heater.InputData.AirParametersOut.Temperature.Value - EcodesignOutdoor) / (EcodesignExhaust - EcodesignOutdoor) * 100;
        }

        /// <summary>Gives copy the geometry, rows, circuits and fluid of coil with another inlet air state.</summary>
        static void Copy(WaterCoil coil, WaterCoil copy, double airTemperature, double rh, double airFlow)
        {
            var u = coil.UsageDataWater;
            var d = coil.WaterCoilDimensions;
            var usage = new UsageDataWater(airFlow, 0, 0, null, 0, u.RowsNumber, u.CircuitsNumber, u.AtmosphericPressure,
                u.PressureLimit, null, 0, u.GlycolType, u.GlycolRatio, u.FreezeSensor, u.InspectionSide, ReserveType.Off, 0,
                u.ProductName, false, u.UseFlanges, u.CalculationLevel, u.HeatTransferCorrection);
            var dimensions = new WaterCoilDimensions(d.GeometryType, d.FinPitch, d.FinnedHeight, d.FinnedLength, 0, 0,
                d.FinCoating, d.RequiredConnectionSize, d.CoilType, d.ConnectionLength, d.CasingDepth, d.TopFlange);
            var input = new InputData(new AirParameters(rh, airTemperature), new AirParameters(), new WaterParameters(), new WaterParameters());
            copy.SetInputData(input, usage, dimensions);
            copy.CircuitsChosen = true;
        }

        /// <summary>Air heat capacity rate of a coil's air stream, W/K.</summary>
        static double AirCapacityRate(WaterCoil coil)
        {
            var air = coil.InputData.AirParametersIn;
            var p = coil.UsageData.AtmosphericPressure;
            double x = MoistAir.HumidityRatio(air.Temperature.Value, air.RelHumidity.Value, p);
            double dryAir = coil.UsageData.AirVolFlowrate / 3600 * MoistAir.Density(air.Temperature.Value, x, p) / (1 + x);
            return dryAir * (1006 + 1860 * x);
        }

        /// <summary>Drops the duty: the coil keeps the rows and circuits found so far and is only rated.</summary>
        static void Fix(WaterCoil coil)
        {
            var u = coil.UsageDataWater;
            u.RequiredAirOutletTemperature = null;
            u.RequiredCapacity = 0;
        }

        /// <summary>Fluid inlet temperature and mass flow (kg/s), given as the volume flow at the inlet temperature.</summary>
        static void SetFluid(WaterCoil coil, double inlet, double massFlow, FluidMixture fluid)
        {
            var u = coil.UsageDataWater;
            u.FluidInletTemperature = inlet;
            coil.InputData.WaterParametersIn.Temperature = inlet;
            u.RequiredFluidOutletTemperature = null;
            u.FluidVolFlowrate = massFlow / fluid.Density(inlet) * 3.6e6;
        }

        /// <summary>Fluid inlet and outlet temperatures; the coil finds the flow.</summary>
        static void SetFluid(WaterCoil coil, double inlet, double outlet)
        {
            var u = coil.UsageDataWater;
            u.FluidInletTemperature = inlet;
            coil.InputData.WaterParametersIn.Temperature = inlet;
            u.RequiredFluidOutletTemperature = outlet;
            u.FluidVolFlowrate = 0;
        }

        /// <summary>
        /// Validates the changed inputs again and calculates; true when the coil reports no error. On an error the
        /// other coil's error from the window's first validation (no fluid temperature or flow yet) is cleared, so
        /// the caller shows this coil's message.
        /// </summary>
        static bool Run(WaterCoil coil, WaterCoil other)
        {
            coil.SetInputData(coil.InputData, coil.UsageDataWater, coil.WaterCoilDimensions);
            coil.Calculate();
            if (coil.ErrorInfo.ErrorCode == 0) return true;
            other.ErrorInfo.ErrorCode = 0;
            other.ErrorInfo.ErrorMessage = null;
            return false;
        }

        static void Fail(WaterCoil coil, string message)
        {
            coil.ErrorInfo.ErrorCode = 1;
            coil.ErrorInfo.ErrorMessage = message;
        }
    }
}
