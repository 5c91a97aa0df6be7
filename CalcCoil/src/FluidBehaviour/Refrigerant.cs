using System;
using CalcCoil.States;

namespace CalcCoil.FluidBehaviour
{
    /// <summary>
    /// Refrigerant properties from corresponding-states fits on each refrigerant's critical point, acentric factor,
    /// molar mass and ideal-gas heat capacity:
    /// saturation pressure by Lee–Kesler, latent heat by Clausius–Clapeyron with Haggenmacher's ΔZ,
    /// vapour departure functions by the Pitzer–Abbott second virial coefficient, liquid heat capacity by Rowlinson–Bondi,
    /// liquid density by Rackett, liquid viscosity by Letsou–Stiel, vapour viscosity by Yoon–Thodos, liquid conductivity by Sato–Riedel.
    /// Zeotropic blends are treated as one pseudo-pure fluid at the mean of dew and bubble temperature,
    /// with a fixed mean glide. Temperatures °C, pressures bar (absolute), enthalpies kJ/kg (IIR: saturated
    /// liquid 200 kJ/kg at 0 °C).
    /// </summary>
    internal sealed class Refrigerant
    {
        private const double Ru = 8.314462; // J/(mol K)
        private const double T0 = 273.15;

        /// <summary>Critical temperature, K.</summary>
        public readonly double Tc;
        /// <summary>Critical pressure, bar.</summary>
        public readonly double Pc;
        public readonly double Omega;
        /// <summary>Molar mass, kg/kmol.</summary>
        public readonly double M;
        /// <summary>Ideal-gas specific heat, kJ/(kg K).</summary>
        public readonly double CpIdeal;
        /// <summary>Mean temperature glide between dew and bubble point, K (0 for pure fluids and azeotropes).</summary>
        public readonly double Glide;

        private readonly double _r; // kJ/(kg K)
        private double _hOffset;

        private Refrigerant(double tcK, double pcBar, double omega, double m, double cpIdeal, double glide)
        {
            Tc = tcK;
            Pc = pcBar;
            Omega = omega;
            M = m;
            CpIdeal = cpIdeal;
            Glide = glide;
            _r = Ru / m;
            _hOffset = 200 + LatentHeat(0) - VapourEnthalpy(0, SaturationPressure(0));
        }

        // Index = RefrigerantType value.
        private static readonly Refrigerant[] All =
        {
            new Refrigerant(344.49, 49.01, 0.296, 72.58, 0.800, 0.1),  // R410A
            new Refrigerant(374.21, 40.59, 0.327, 102.03, 0.853, 0),   // R134a
            new Refrigerant(359.18, 46.30, 0.340, 86.20, 0.825, 6.0),  // R407C
            new Refrigerant(369.30, 49.90, 0.221, 86.47, 0.659, 0),    // R22
            new Refrigerant(369.89, 42.51, 0.152, 44.10, 1.670, 0),    // R290
            new Refrigerant(351.26, 57.82, 0.277, 52.02, 0.825, 0),    // R32
            new Refrigerant(345.27, 37.35, 0.293, 97.60, 0.858, 0.7),  // R404A
            new Refrigerant(343.77, 37.05, 0.286, 98.86, 0.851, 0),    // R507A
            new Refrigerant(382.51, 36.35, 0.313, 114.04, 0.830, 0),   // R1234ze(E)
            new Refrigerant(367.85, 33.82, 0.276, 114.04, 0.860, 0),   // R1234yf
            new Refrigerant(368.05, 37.66, 0.300, 108.40, 0.857, 0),   // R513A
            new Refrigerant(351.25, 52.70, 0.270, 62.60, 0.836, 1.2),  // R454B
            new Refrigerant(356.85, 46.60, 0.340, 86.30, 0.823, 5.0),  // R448A
            new Refrigerant(354.65, 44.50, 0.330, 87.20, 0.826, 4.5),  // R449A
        };

        public static Refrigerant Get(RefrigerantType type)
        {
            return All[(int)type];
        }

        /// <summary>Highest temperature the fits are used at, °C (a few kelvin below the critical point).</summary>
        public double MaxTemperature { get { return Tc - T0 - 3; } }

        /// <summary>Dew temperature → mean saturation temperature of the two-phase region.</summary>
        public double MeanFromDew(double tDew) { return tDew - Glide / 2; }

        // ln(p/pc) by Lee–Kesler, and its derivative d ln p / dT (1/K).
        private double LnPr(double tK)
        {
            double tr = tK / Tc;
            double f0 = 5.92714 - 6.09648 / tr - 1.28862 * Math.Log(tr) + 0.169347 * Math.Pow(tr, 6);
            double f1 = 15.2518 - 15.6875 / tr - 13.4721 * Math.Log(tr) + 0.43577 * Math.Pow(tr, 6);
            return f0 + Omega * f1;
        }

        private double DLnPrDT(double tK)
        {
            double tr = tK / Tc;
            double d0 = 6.09648 / (tr * tr) - 1.28862 / tr + 6 * 0.169347 * Math.Pow(tr, 5);
            double d1 = 15.6875 / (tr * tr) - 13.4721 / tr + 6 * 0.43577 * Math.Pow(tr, 5);
            return (d0 + Omega * d1) / Tc;
        }

        /// <summary>Saturation pressure at the mean two-phase temperature, bar.</summary>
        public double SaturationPressure(double t)
        {
            return Pc * Math.Exp(LnPr(t + T0));
        }

        /// <summary>Mean two-phase temperature at a saturation pressure, °C (Newton on the Lee–Kesler fit).</summary>
        public double SaturationTemperature(double p)
        {
            double lnTarget = Math.Log(p / Pc);
            double tK = Tc * 0.7;
            for (int i = 0; i < 50; i++)
            {
                double step = (LnPr(tK) - lnTarget) / DLnPrDT(tK);
                tK = Math.Min(Math.Max(tK - step, 0.3 * Tc), 0.999 * Tc);
                if (Math.Abs(step) < 1e-7) break;
            }
            return tK - T0;
        }

        /// <summary>Latent heat at the mean two-phase temperature, kJ/kg.</summary>
        public double LatentHeat(double t)
        {
            double tK = t + T0;
            double pr = Math.Exp(LnPr(tK));
            double tr = tK / Tc;
            double dz = Math.Sqrt(Math.Max(1 - pr / (tr * tr * tr), 0));
            return _r * tK * tK * DLnPrDT(tK) * dz;
        }

        // Pitzer–Abbott second virial coefficient: B·Pc/(R·Tc) = B0 + ω·B1, with derivatives.
        private void Virial(double tr, out double b, out double trDb, out double tr2D2b)
        {
            double b0 = 0.083 - 0.422 / Math.Pow(tr, 1.6);
            double b1 = 0.139 - 0.172 / Math.Pow(tr, 4.2);
            b = b0 + Omega * b1;
            trDb = 0.6752 / Math.Pow(tr, 1.6) + Omega * 0.7224 / Math.Pow(tr, 4.2);
            tr2D2b = -1.75552 / Math.Pow(tr, 1.6) - Omega * 3.75648 / Math.Pow(tr, 4.2);
        }

        /// <summary>Enthalpy of (saturated or superheated) vapour at t, °C, and p, bar; kJ/kg.</summary>
        public double VapourEnthalpy(double t, double p)
        {
            double tK = t + T0;
            double tr = tK / Tc;
            double b, trDb, tr2D2b;
            Virial(tr, out b, out trDb, out tr2D2b);
            double hRes = (p / Pc) * (b - trDb) * _r * Tc;
            return _hOffset + CpIdeal * t + hRes;
        }

        /// <summary>Specific heat of the vapour at t, °C, and p, bar; kJ/(kg K).</summary>
        public double VapourCp(double t, double p)
        {
            double tr = (t + T0) / Tc;
            double b, trDb, tr2D2b;
            Virial(tr, out b, out trDb, out tr2D2b);
            return CpIdeal - (p / Pc) * tr2D2b / tr * _r;
        }

        /// <summary>Enthalpy of saturated (and, incompressible, of subcooled) liquid at t, °C; kJ/kg: LiquidCp integrated from 0 °C (Simpson's rule).</summary>
        public double LiquidEnthalpy(double t)
        {
            const int n = 10;
            double step = t / n, sum = 0;
            for (int i = 0; i <= n; i++)
                sum += ((i == 0 || i == n) ? 1 : (i % 2 == 1 ? 4 : 2)) * LiquidCp(i * step);
            return 200 + sum * step / 3;
        }

        /// <summary>Liquid specific heat, kJ/(kg K) (Rowlinson–Bondi).</summary>
        public double LiquidCp(double t)
        {
            double tr = (t + T0) / Tc;
            return CpIdeal + _r * (1.586 + 0.49 / (1 - tr) + Omega * (4.2775 + 6.3 * Math.Pow(1 - tr, 1.0 / 3) / tr + 0.4355 / (1 - tr)));
        }

        /// <summary>Vapour density at t, °C, and p, bar; kg/m³ (virial equation of state).</summary>
        public double VapourDensity(double t, double p)
        {
            double tK = t + T0;
            double tr = tK / Tc;
            double b, trDb, tr2D2b;
            Virial(tr, out b, out trDb, out tr2D2b);
            double z = 1 + b * (p / Pc) / tr;
            return p * 1e5 * M * 1e-3 / (z * Ru * tK);
        }

        /// <summary>Saturated liquid density, kg/m³ (Rackett).</summary>
        public double LiquidDensity(double t)
        {
            double tr = Math.Min((t + T0) / Tc, 0.99);
            double zra = 0.29056 - 0.08775 * Omega;
            double v = Ru * Tc / (Pc * 1e5) * Math.Pow(zra, 1 + Math.Pow(1 - tr, 2.0 / 7));
            return M * 1e-3 / v;
        }

        /// <summary>Liquid dynamic viscosity, Pa s (Letsou–Stiel).</summary>
        public double LiquidViscosity(double t)
        {
            double tr = (t + T0) / Tc;
            double xi = 0.176 * Math.Pow(Tc / (M * M * M * Math.Pow(Pc, 4)), 1.0 / 6);
            double mx = 1e-3 * (2.648 - 3.725 * tr + 1.309 * tr * tr) + Omega * 1e-3 * (7.425 - 13.39 * tr + 5.933 * tr * tr);
            return mx / xi * 1e-3;
        }

        /// <summary>Vapour dynamic viscosity, Pa s (Yoon–Thodos, low pressure).</summary>
        public double VapourViscosity(double t)
        {
            double tr = (t + T0) / Tc;
            double xi = Math.Pow(Tc, 1.0 / 6) / (Math.Sqrt(M) * Math.Pow(Pc / 1.01325, 2.0 / 3));
            double mx = 4.610 * Math.Pow(tr, 0.618) - 2.04 * Math.Exp(-0.449 * tr) + 1.94 * Math.Exp(-4.058 * tr) + 0.1;
            return mx / xi * 1e-7;
        }

        /// <summary>Liquid thermal conductivity, W/(m K) (Sato–Riedel).</summary>
        public double LiquidConductivity(double t)
        {
            double tr = (t + T0) / Tc;
            double tbr = (SaturationTemperature(1.01325) + T0) / Tc;
            return 1.11 / Math.Sqrt(M) * (3 + 20 * Math.Pow(1 - tr, 2.0 / 3)) / (3 + 20 * Math.Pow(1 - tbr, 2.0 / 3));
        }
    }
}
