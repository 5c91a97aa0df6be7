using System;

namespace CalcCoil.Coils.Water
{
    /// <summary>
    /// Fluid side of the tubes: heat-transfer coefficient (Hausen laminar, Gnielinski turbulent, blended across the
    /// transition as Gnielinski proposes) and pressure drop (Darcy friction, return bends, tube entry/exit, headers).
    /// </summary>
    internal static class TubeSide
    {
        /// <summary>Loss coefficient of one 180° return bend (r/d ≈ 1.5), excluding friction along it.</summary>
        public const double ReturnBendK = 0.4;
        /// <summary>Header to tube entry plus tube to header exit.</summary>
        public const double TubeEntryExitK = 1.5;
        /// <summary>Header branch and connection, inlet and outlet together, on the connection velocity.</summary>
        public const double HeaderK = 3.0;

        /// <summary>Darcy friction factor of a smooth tube: 64/Re laminar, Petukhov turbulent, linear in between.</summary>
        public static double Friction(double re)
        {
            if (re < 2300) return 64 / Math.Max(re, 1);
            var turb = Math.Pow(0.790 * Math.Log(Math.Max(re, 4000)) - 1.64, -2);
            if (re >= 4000) return turb;
            var g = (re - 2300) / 1700;
            return (1 - g) * 64 / 2300 + g * turb;
        }

        static double Gnielinski(double re, double pr)
        {
            var f = Math.Pow(0.790 * Math.Log(re) - 1.64, -2);
            return f / 8 * (re - 1000) * pr / (1 + 12.7 * Math.Sqrt(f / 8) * (Math.Pow(pr, 2.0 / 3) - 1));
        }

        static double Laminar(double re, double pr, double di, double length)
        {
            var gz = re * pr * di / length;
            return 3.66 + 0.0668 * gz / (1 + 0.04 * Math.Pow(gz, 2.0 / 3));
        }

        /// <summary>Nusselt number for a tube of inner diameter di and circuit length (m).</summary>
        public static double Nusselt(double re, double pr, double di, double length)
        {
            if (re <= 2300) return Laminar(re, pr, di, length);
            if (re >= 1e4) return Gnielinski(re, pr);
            var g = (re - 2300) / (1e4 - 2300);
            return (1 - g) * Laminar(2300, pr, di, length) + g * Gnielinski(1e4, pr);
        }

        /// <summary>
        /// Fluid pressure drop of the coil, Pa: friction over the circuit length, the return bends of one circuit,
        /// tube entry/exit, and header/connection losses at the connection velocity.
        /// </summary>
        public static double PressureDrop(double rho, double mu, double velocity, double di, double circuitLength,
            int bends, double connectionVelocity)
        {
            var re = rho * velocity * di / mu;
            var dyn = rho * velocity * velocity / 2;
            return (Friction(re) * circuitLength / di + bends * ReturnBendK + TubeEntryExitK) * dyn
                   + HeaderK * rho * connectionVelocity * connectionVelocity / 2;
        }
    }
}
