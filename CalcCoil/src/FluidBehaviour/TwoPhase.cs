using System;

namespace CalcCoil.FluidBehaviour
{
    /// <summary>
    /// In-tube two-phase heat transfer and pressure drop of a refrigerant:
    /// evaporation by Gungor–Winterton (1987), condensation by Shah (1979, mean over full condensation),
    /// frictional pressure gradient by Müller-Steinhagen–Heck (1986), void fraction by Zivi (1964).
    /// SI units: d in m, G in kg/(m² s), q in W/m², h in W/(m² K), pressure gradient in Pa/m.
    /// </summary>
    internal static class TwoPhase
    {
        /// <summary>Liquid-only Dittus–Boelter coefficient for mass flux G with liquid fraction (1 − x).</summary>
        private static double LiquidHtc(Refrigerant r, double t, double g, double d, double liquidFraction)
        {
            double mu = r.LiquidViscosity(t);
            double k = r.LiquidConductivity(t);
            double pr = r.LiquidCp(t) * 1000 * mu / k;
            double re = Math.Max(g * liquidFraction * d / mu, 100);
            return 0.023 * Math.Pow(re, 0.8) * Math.Pow(pr, 0.4) * k / d;
        }

        /// <summary>Flow-boiling coefficient at mean quality x (Gungor–Winterton 1987).</summary>
        public static double EvaporationHtc(Refrigerant r, double t, double g, double d, double x, double q)
        {
            x = Math.Min(Math.Max(x, 0.05), 0.9);
            double p = r.SaturationPressure(t);
            double hl = LiquidHtc(r, t, g, d, 1 - x);
            double bo = q / (g * r.LatentHeat(t) * 1000);
            double e = 1 + 3000 * Math.Pow(bo, 0.86) + 1.12 * Math.Pow(x / (1 - x), 0.75) * Math.Pow(r.LiquidDensity(t) / r.VapourDensity(t, p), 0.41);
            return e * hl;
        }

        /// <summary>Mean condensation coefficient from saturated vapour to saturated liquid (Shah 1979).</summary>
        public static double CondensationHtc(Refrigerant r, double t, double g, double d)
        {
            double pr = r.SaturationPressure(t) / r.Pc;
            return LiquidHtc(r, t, g, d, 1) * (0.55 + 2.09 / Math.Pow(pr, 0.38));
        }

        /// <summary>Frictional pressure gradient at quality x (Müller-Steinhagen–Heck), Pa/m.</summary>
        public static double PressureGradient(Refrigerant r, double t, double g, double d, double x)
        {
            double p = r.SaturationPressure(t);
            double a = SinglePhaseGradient(g, d, r.LiquidDensity(t), r.LiquidViscosity(t));
            double b = SinglePhaseGradient(g, d, r.VapourDensity(t, p), r.VapourViscosity(t));
            double gmsh = a + 2 * (b - a) * x;
            return gmsh * Math.Pow(Math.Max(1 - x, 0), 1.0 / 3) + b * x * x * x; // x may pass 1 by rounding in the mean
        }

        /// <summary>Mean frictional gradient over a quality range (Simpson's rule), Pa/m.</summary>
        public static double MeanPressureGradient(Refrigerant r, double t, double g, double d, double x1, double x2)
        {
            const int n = 10;
            double step = (x2 - x1) / n, sum = 0;
            for (int i = 0; i <= n; i++)
            {
                double w = (i == 0 || i == n) ? 1 : (i % 2 == 1 ? 4 : 2);
                sum += w * PressureGradient(r, t, g, d, x1 + i * step);
            }
            return sum * step / 3 / (x2 - x1);
        }

        /// <summary>Single-phase gradient (Blasius/laminar friction factor), Pa/m.</summary>
        public static double SinglePhaseGradient(double g, double d, double rho, double mu)
        {
            double re = Math.Max(g * d / mu, 1);
            double f = re < 2000 ? 64 / re : 0.316 / Math.Pow(re, 0.25);
            return f * g * g / (2 * rho * d);
        }

        /// <summary>Mean refrigerant density over a quality range with Zivi's void fraction, kg/m³.</summary>
        public static double MeanDensity(Refrigerant r, double t, double x1, double x2)
        {
            double p = r.SaturationPressure(t);
            double rl = r.LiquidDensity(t), rv = r.VapourDensity(t, p);
            const int n = 20;
            double sum = 0;
            for (int i = 0; i < n; i++)
            {
                double x = x1 + (i + 0.5) * (x2 - x1) / n;
                double alpha = 1 / (1 + (1 - x) / Math.Max(x, 1e-6) * Math.Pow(rv / rl, 2.0 / 3));
                sum += alpha * rv + (1 - alpha) * rl;
            }
            return sum / n;
        }
    }
}
