using System;
using System.Collections.Generic;
using System.Linq;
using CalcCoil.Coils.Freon;
using CalcCoil.Coils.Water;
using CalcCoil.States;

namespace CalcCoil
{
    /// <summary>Calculations shared by the coil kinds and the input forms.</summary>
    public static class CommonCoilCalculation
    {
        /// <summary>Duty of a coil in a pump package.</summary>
        public enum KoiloRezimas
        {
            Sildymas = 0,
            Vesinimas = 1
        }

        /// <summary>
        /// Allowed circuit counts of a water coil with rows x tubesPerHeight tubes: every circuit holds at least one tube
        /// per row, so that it runs from the inlet rows at the back to the outlet rows, and at least two tubes (a hairpin).
        /// </summary>
        public static HydraulicWaterCircuits HydraulicWaterCircuits(int rows, int tubesPerHeight)
        {
            var circuits = new List<int>();
            if (rows > 0)
                for (int c = 1; c <= rows * tubesPerHeight / Math.Max(rows, 2); c++)
                    circuits.Add(c);
            return new HydraulicWaterCircuits(rows, tubesPerHeight, circuits);
        }

        /// <summary>
        /// Allowed circuit counts of a refrigerant coil; divisor = 2 x refrigerant steps. A count is allowed when every
        /// circuit has the same length (it divides rows x tubesPerHeight) and it splits evenly into the divisor, within
        /// the water-coil limits. Empty when none fits.
        /// </summary>
        public static int[] HydraulicCircuits(int rows, int tubesPerHeight, int divisor)
        {
            int tubes = rows * tubesPerHeight;
            return HydraulicWaterCircuits(rows, tubesPerHeight).TotalCircuits
                .Where(c => c % divisor == 0 && tubes % c == 0).ToArray();
        }

        /// <summary>
        /// Tubes in each circuit: the rows x tubes per height of the coil split as evenly as possible, the longer
        /// circuits first. The entries sum to rows x tubes per height.
        /// </summary>
        public static int[] TubesPerCircuits(HydraulicWaterCircuits info, int circuits, int rows)
        {
            if (!info.TotalCircuits.Contains(circuits))
                throw new ArgumentOutOfRangeException("circuits", circuits, "Not an allowed circuit count for this coil.");
            int tubes = rows * info.TubesPerHeight;
            var result = new int[circuits];
            for (int i = 0; i < circuits; i++)
                result[i] = tubes / circuits + (i < tubes % circuits ? 1 : 0);
            return result;
        }

        /// <summary>
        /// Aluminium fin thickness, mm: 0.10 mm foil for fin pitches below 2.5 mm, 0.12 mm from 2.5 mm, so that wider
        /// fins keep their stiffness. The geometry, the coating digit and the flag do not change the foil.
        /// </summary>
        public static double FinsAlThickness(GeometryType geometry, double finPitch, int foilType, bool flag)
        {
            return finPitch < 2.5 ? 0.10 : 0.12;
        }

        /// <summary>Air process through a heating coil, inlet to outlet: x in g/kg, h in kJ/kg.</summary>
        public static void GenerateHeatingCoilChartPoints(GenericCoil coil, out double[] x, out double[] h)
        {
            ChartPoints(coil, double.NaN, out x, out h);
        }

        /// <summary>
        /// Air process through a water cooler: x in g/kg, h in kJ/kg. A dehumidifying path bends from dry cooling at the
        /// inlet toward the apparatus dew point at the mean fluid temperature.
        /// </summary>
        public static void GenerateWaterCoolerChartPoints(WaterCoil coil, out double[] x, out double[] h)
        {
            double tIn = coil.InputData.WaterParametersIn.Temperature.Value;
            double? tOut = coil.InputData.WaterParametersOut == null ? null : coil.InputData.WaterParametersOut.Temperature;
            ChartPoints(coil, tOut.HasValue ? 0.5 * (tIn + tOut.Value) : tIn, out x, out h);
        }

        /// <summary>
        /// Air process through a DX evaporator: x in g/kg, h in kJ/kg. A dehumidifying path bends from dry cooling at the
        /// inlet toward the apparatus dew point at the evaporation temperature.
        /// </summary>
        public static void GenerateEvaporatorChart(Evaporator coil, out double[] x, out double[] h)
        {
            ChartPoints(coil, coil.UsageDataFreon.EvaporationTemperature, out x, out h);
        }

        /// <summary>
        /// Inlet-to-outlet air path of a coil. Without dehumidification (or without a surface temperature) it is the
        /// straight line. With dehumidification it is a quadratic Bezier curve: it leaves the inlet at constant x (the
        /// warm end of the coil is dry) and reaches the outlet along the line from the apparatus dew point (saturated
        /// air at surfaceTemperature) through the outlet.
        /// </summary>
        private static void ChartPoints(GenericCoil coil, double surfaceTemperature, out double[] x, out double[] h)
        {
            double p = coil.UsageData.AtmosphericPressure > 0 ? coil.UsageData.AtmosphericPressure : 101325;
            AirParameters airIn = coil.InputData.AirParametersIn, airOut = coil.InputData.AirParametersOut;
            double t1 = airIn.Temperature.Value, x1 = MoistAir.HumidityRatio(t1, airIn.RelHumidity.Value, p);
            double t2 = airOut.Temperature.Value;
            double x2 = airOut.RelHumidity.HasValue ? MoistAir.HumidityRatio(t2, airOut.RelHumidity.Value, p) : x1;
            double xa = double.IsNaN(surfaceTemperature) ? double.NaN : MoistAir.HumidityRatio(surfaceTemperature, 100, p);
            // Temperature at which the line from the apparatus dew point through the outlet reaches the inlet's x.
            double tBend = xa < x2 && x2 < x1 ? t2 + (x1 - x2) * (t2 - surfaceTemperature) / (x2 - xa) : double.NaN;
            if (!(tBend > t2 && tBend < t1))
            {
                x = new[] { x1 * 1000, x2 * 1000 };
                h = new[] { MoistAir.Enthalpy(t1, x1), MoistAir.Enthalpy(t2, x2) };
                return;
            }
            const int n = 10;
            x = new double[n + 1];
            h = new double[n + 1];
            for (int i = 0; i <= n; i++)
            {
                double s = (double)i / n, a = (1 - s) * (1 - s), b = 2 * s * (1 - s), c = s * s;
                double ti = a * t1 + b * tBend + c * t2, xi = a * x1 + b * x1 + c * x2;
                x[i] = xi * 1000;
                h[i] = MoistAir.Enthalpy(ti, xi);
            }
        }
    }
}
