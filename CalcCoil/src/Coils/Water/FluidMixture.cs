using System;
using CalcCoil.States;

namespace CalcCoil.Coils.Water
{
    /// <summary>
    /// Properties of the heat-transfer fluid (water, glycol, ethanol or formate brine) against temperature (°C).
    /// Water and the glycols follow M. Conde, "Thermophysical properties of brines" (2011):
    /// P = A1 + A2·ξ + A3·(273.15/T) + A4·ξ·(273.15/T) + A5·(273.15/T)², ξ = mass fraction (viscosity as ln μ).
    /// Ethanol mixes pure ethanol with water (ideal volume and heat capacity, Filippov conductivity,
    /// logarithmic viscosity with one interaction term fitted to the viscosity maximum near 45 % by mass).
    /// The formate brines (HyCool 30, Freezium −60) use short linear/Andrade fits of typical supplier data.
    /// </summary>
    internal sealed class FluidMixture
    {
        // Conde coefficients A1..A5: density kg/m³, cp kJ/(kg·K), conductivity W/(m·K), ln(viscosity Pa·s).
        static readonly double[] EgRho = { 658.49825, -54.81501, 664.71643, 232.72605, -322.61661 };
        static readonly double[] EgCp = { 5.36449, 0.78863, -2.59001, -2.73187, 1.43759 };
        static readonly double[] EgK = { 0.83818, -1.37620, -0.07629, 1.07720, -0.20174 };
        static readonly double[] EgMu = { -4.63024, -2.14817, -12.70106, 5.40536, 10.98289 };
        static readonly double[] PgRho = { 508.41109, -182.40820, 965.76507, 280.29104, -472.22510 };
        static readonly double[] PgCp = { 4.47642, 0.60863, -0.71497, -1.93855, 0.47873 };
        static readonly double[] PgK = { 1.18886, -1.49110, -0.69682, 1.13633, 0.06735 };
        static readonly double[] PgMu = { -1.02798, -10.03298, -19.93497, 14.65802, 14.62050 };

        // Pure densities at 20 °C for converting volume shares to mass shares, kg/m³.
        const double RhoWater20 = 998.2, RhoEg20 = 1113.2, RhoPg20 = 1036.1, RhoEthanol20 = 789.3;

        public GlycolType Type { get; private set; }
        /// <summary>Anti-freeze share by mass, 0-1.</summary>
        public double MassFraction { get; private set; }
        /// <summary>Anti-freeze share by volume, 0-1.</summary>
        public double VolumeFraction { get; private set; }

        /// <summary>The fluid of the given type and concentration (%: by volume for 1, 3, 7, by mass for 2, 4, 8; ignored for water and the brines).</summary>
        public FluidMixture(GlycolType type, double concentration)
        {
            Type = type;
            var share = Math.Max(0, concentration) / 100.0;
            var rhoPure = PureDensity(type);
            switch (type)
            {
                case GlycolType.EthyleneGlycolVol:
                case GlycolType.PropyleneGlycolVol:
                case GlycolType.EthanolVol:
                    VolumeFraction = share;
                    MassFraction = share * rhoPure / (share * rhoPure + (1 - share) * RhoWater20);
                    break;
                case GlycolType.EthyleneGlycolMass:
                case GlycolType.PropyleneGlycolMass:
                case GlycolType.EthanolMass:
                    MassFraction = share;
                    VolumeFraction = share / rhoPure / (share / rhoPure + (1 - share) / RhoWater20);
                    break;
                case GlycolType.HyCool30:
                case GlycolType.Freezium60:
                    MassFraction = share;
                    VolumeFraction = share;
                    break;
            }
        }

        static double PureDensity(GlycolType type)
        {
            switch (type)
            {
                case GlycolType.EthyleneGlycolVol:
                case GlycolType.EthyleneGlycolMass:
                    return RhoEg20;
                case GlycolType.PropyleneGlycolVol:
                case GlycolType.PropyleneGlycolMass:
                    return RhoPg20;
                default:
                    return RhoEthanol20;
            }
        }

        bool IsPropylene { get { return Type == GlycolType.PropyleneGlycolVol || Type == GlycolType.PropyleneGlycolMass; } }
        bool IsEthanol { get { return Type == GlycolType.EthanolVol || Type == GlycolType.EthanolMass; } }
        bool IsEthylene { get { return Type == GlycolType.EthyleneGlycolVol || Type == GlycolType.EthyleneGlycolMass; } }

        static double Conde(double[] a, double xi, double t)
        {
            var r = 273.15 / (t + 273.15);
            return a[0] + a[1] * xi + a[2] * r + a[3] * xi * r + a[4] * r * r;
        }

        /// <summary>Glycol mixture (or water for ξ = 0) by the Conde model.</summary>
        double Glycol(double[] eg, double[] pg, double t)
        {
            return IsPropylene ? Conde(pg, MassFraction, t) : Conde(eg, IsEthylene ? MassFraction : 0, t);
        }

        /// <summary>Density, kg/m³.</summary>
        public double Density(double t)
        {
            if (IsEthanol)
            {
                var rhoE = 806.6 - 0.85 * t;
                return 1 / (MassFraction / rhoE + (1 - MassFraction) / Conde(EgRho, 0, t));
            }
            if (Type == GlycolType.HyCool30) return 1210 - 0.45 * t;
            if (Type == GlycolType.Freezium60) return 1345 - 0.55 * t;
            return Glycol(EgRho, PgRho, t);
        }

        /// <summary>Specific heat, J/(kg·K).</summary>
        public double SpecificHeat(double t)
        {
            if (IsEthanol)
            {
                return MassFraction * (2300 + 5.6 * t) + (1 - MassFraction) * 1000 * Conde(EgCp, 0, t);
            }
            if (Type == GlycolType.HyCool30) return 2950 + 2.0 * t;
            if (Type == GlycolType.Freezium60) return 2650 + 2.5 * t;
            return 1000 * Glycol(EgCp, PgCp, t);
        }

        /// <summary>Thermal conductivity, W/(m·K).</summary>
        public double Conductivity(double t)
        {
            if (IsEthanol)
            {
                double kE = 0.171 - 0.0002 * t, kW = Conde(EgK, 0, t), w = MassFraction;
                return w * kE + (1 - w) * kW - 0.72 * w * (1 - w) * Math.Abs(kW - kE);
            }
            if (Type == GlycolType.HyCool30) return 0.50 + 0.0010 * t;
            if (Type == GlycolType.Freezium60) return 0.45 + 0.0009 * t;
            return Glycol(EgK, PgK, t);
        }

        /// <summary>Dynamic viscosity, Pa·s.</summary>
        public double Viscosity(double t)
        {
            var tk = t + 273.15;
            if (IsEthanol)
            {
                double w = MassFraction, lnE = -12.248 + 1619 / tk, lnW = Conde(EgMu, 0, t);
                return Math.Exp(w * lnE + (1 - w) * lnW + 4.13 * w * (1 - w));
            }
            if (Type == GlycolType.HyCool30) return Math.Exp(-13.454 + 2038 / tk);
            if (Type == GlycolType.Freezium60) return Math.Exp(-14.695 + 2514 / tk);
            return Math.Exp(Glycol(EgMu, PgMu, t));
        }

        /// <summary>Freezing point, °C: quadratic fits in the mass fraction of the published freezing curves.</summary>
        public double FreezingPoint
        {
            get
            {
                var w = MassFraction;
                if (IsEthylene) return -(26.9 * w + 81.3 * w * w);
                if (IsPropylene) return -(5.34 * w + 123.3 * w * w);
                if (IsEthanol) return -(36.5 * w + 90.0 * w * w);
                if (Type == GlycolType.HyCool30) return -30;
                if (Type == GlycolType.Freezium60) return -60;
                return 0;
            }
        }
    }
}
