using System;

namespace CalcCoil
{
    /// <summary>
    /// Psychrometric properties of moist air (ASHRAE Handbook Fundamentals, ch. 1, Hyland-Wexler saturation pressure).
    /// Temperatures in °C, pressures in Pa, relative humidity in % (0-100), humidity ratio x in kg/kg dry air,
    /// enthalpy in kJ/kg dry air.
    /// </summary>
    public static class MoistAir
    {
        /// <summary>Ratio of the molar masses of water vapour and dry air.</summary>
        private const double Epsilon = 0.621945;
        /// <summary>Gas constant of dry air, J/(kg K).</summary>
        private const double Rda = 287.042;

        /// <summary>Saturation vapour pressure, Pa: over ice below 0 °C, over liquid water from 0 °C (-100 … 200 °C).</summary>
        public static double SaturationPressure(double t)
        {
            double T = t + 273.15;
            if (t < 0)
                return Math.Exp(-5.6745359e3 / T + 6.3925247 - 9.6778430e-3 * T + 6.2215701e-7 * T * T
                    + 2.0747825e-9 * T * T * T - 9.4840240e-13 * T * T * T * T + 4.1635019 * Math.Log(T));
            return Math.Exp(-5.8002206e3 / T + 1.3914993 - 4.8640239e-2 * T + 4.1764768e-5 * T * T
                - 1.4452093e-8 * T * T * T + 6.5459673 * Math.Log(T));
        }

        /// <summary>Humidity ratio, kg/kg, of air at t °C and rh % at pressure p Pa.</summary>
        public static double HumidityRatio(double t, double rh, double p)
        {
            double pw = rh * 0.01 * SaturationPressure(t);
            return Epsilon * pw / (p - pw);
        }

        /// <summary>Relative humidity, %, of air at t °C with humidity ratio x kg/kg at pressure p Pa.</summary>
        public static double RelativeHumidity(double t, double x, double p)
        {
            return 100.0 * VapourPressure(x, p) / SaturationPressure(t);
        }

        /// <summary>Enthalpy, kJ/kg dry air, of air at t °C with humidity ratio x kg/kg.</summary>
        public static double Enthalpy(double t, double x)
        {
            return 1.006 * t + x * (2501.0 + 1.86 * t);
        }

        /// <summary>Dry-bulb temperature, °C, of air with enthalpy h kJ/kg and humidity ratio x kg/kg.</summary>
        public static double Temperature(double h, double x)
        {
            return (h - 2501.0 * x) / (1.006 + 1.86 * x);
        }

        /// <summary>Dew-point (frost-point below 0 °C) temperature, °C, of air with humidity ratio x kg/kg at pressure p Pa.</summary>
        public static double DewPoint(double x, double p)
        {
            double pw = VapourPressure(x, p);
            // Bisection on the monotonic saturation curve.
            double lo = -100, hi = 200;
            for (int i = 0; i < 60; i++)
            {
                double mid = 0.5 * (lo + hi);
                if (SaturationPressure(mid) < pw) lo = mid; else hi = mid;
            }
            return 0.5 * (lo + hi);
        }

        /// <summary>Density of moist air, kg/m³, at t °C with humidity ratio x kg/kg at pressure p Pa.</summary>
        public static double Density(double t, double x, double p)
        {
            return p / (Rda * (t + 273.15)) * (1 + x) / (1 + x / Epsilon);
        }

        /// <summary>Partial pressure of water vapour, Pa, for humidity ratio x kg/kg at pressure p Pa.</summary>
        private static double VapourPressure(double x, double p)
        {
            return p * x / (Epsilon + x);
        }
    }
}
