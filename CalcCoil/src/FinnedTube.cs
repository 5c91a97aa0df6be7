using System;
using CalcCoil.Dimensions;

namespace CalcCoil
{
    /// <summary>
    /// Air side of a plate-fin-and-tube coil: face velocity, surface areas, heat transfer coefficient and pressure drop
    /// (Wang, Chi &amp; Chang 2000 plain-fin correlations), Schmidt fin efficiency, and the effectiveness of a
    /// cross-counterflow coil with N rows. Lengths in mm unless stated, fin pitch and thickness in mm.
    /// </summary>
    public static class FinnedTube
    {
        /// <summary>Thermal conductivity of the aluminium fins, W/(m K).</summary>
        public const double FinConductivity = 205;
        /// <summary>Wet-to-dry air pressure drop ratio of a condensing plain-fin coil (Wang et al. report 1.2-1.5).</summary>
        public const double WetPressureDropRatio = 1.3;

        /// <summary>Air-side performance of a coil at one operating point.</summary>
        public class AirSide
        {
            /// <summary>Air velocity in the minimum free-flow area, m/s.</summary>
            public double MaxVelocity { get; internal set; }
            /// <summary>Reynolds number on the collar diameter.</summary>
            public double Reynolds { get; internal set; }
            /// <summary>Dry heat transfer coefficient, W/(m² K).</summary>
            public double HeatTransferCoefficient { get; internal set; }
            /// <summary>Fin efficiency (Schmidt), 0-1, at HeatTransferCoefficient.</summary>
            public double FinEfficiency { get; internal set; }
            /// <summary>Overall surface efficiency, 0-1.</summary>
            public double SurfaceEfficiency { get; internal set; }
            /// <summary>Dry air pressure drop, Pa.</summary>
            public double DryPressureDrop { get; internal set; }
            /// <summary>Wet (condensing) air pressure drop, Pa.</summary>
            public double WetPressureDrop { get; internal set; }
        }

        /// <summary>Face (frontal) area, m².</summary>
        public static double FaceArea(int finnedHeight, int finnedLength)
        {
            return finnedHeight * 0.001 * finnedLength * 0.001;
        }

        /// <summary>Face velocity, m/s, for an air flow in m³/h.</summary>
        public static double FaceVelocity(double airVolFlowrate, int finnedHeight, int finnedLength)
        {
            return airVolFlowrate / 3600.0 / FaceArea(finnedHeight, finnedLength);
        }

        /// <summary>Minimum free-flow area over face area (transverse gap between fin collars and fins).</summary>
        public static double FreeFlowRatio(GeometryData g, double finPitch, double finThickness)
        {
            return (g.TubePitch - CollarDiameter(g, finThickness)) / g.TubePitch * (finPitch - finThickness) / finPitch;
        }

        /// <summary>Outer (fin + bare tube) surface per face area, m²/m².</summary>
        public static double OuterAreaPerFaceArea(GeometryData g, double finPitch, double finThickness, int rows)
        {
            return FinAreaPerFaceArea(g, finPitch, finThickness, rows) + TubeAreaPerFaceArea(g, finPitch, finThickness, rows);
        }

        /// <summary>Inner tube surface per face area, m²/m².</summary>
        public static double InnerAreaPerFaceArea(GeometryData g, int rows)
        {
            return rows / g.TubePitch * Math.PI * g.TubeInnerDiameter;
        }

        /// <summary>Air-side heat transfer coefficient, fin efficiency and pressure drops at the given face velocity, air temperature (°C) and density (kg/m³).</summary>
        public static AirSide Air(GeometryData g, double finPitch, double finThickness, int rows, double faceVelocity, double airTemperature, double airDensity)
        {
            double dc = CollarDiameter(g, finThickness) * 0.001, fp = finPitch * 0.001, pt = g.TubePitch * 0.001, pl = g.RowPitch * 0.001;
            double sigma = FreeFlowRatio(g, finPitch, finThickness);
            double ao = OuterAreaPerFaceArea(g, finPitch, finThickness, rows);
            double dh = 4 * sigma * rows * pl / ao;
            double tk = airTemperature + 273.15;
            double mu = 1.716e-5 * Math.Pow(tk / 273.15, 1.5) * (273.15 + 110.4) / (tk + 110.4);
            double k = 0.0241 * Math.Pow(tk / 273.15, 1.5) * (273.15 + 194) / (tk + 194);
            const double cp = 1006;
            double pr = mu * cp / k;
            double vmax = faceVelocity / sigma;
            double re = airDensity * vmax * dc / mu;
            double lnRe = Math.Log(re);
            // The correlations were fitted to coils of 1-6 rows; deeper coils take the 6-row values.
            int n = Math.Min(rows, 6);

            double j;
            if (n == 1)
                j = 0.108 * Math.Pow(re, -0.29) * Math.Pow(pt / pl, 1.9 - 0.23 * lnRe) * Math.Pow(fp / dc, -1.084)
                    * Math.Pow(fp / dh, -0.786) * Math.Pow(fp / pt, -0.236 + 0.126 * lnRe);
            else
            {
                double p3 = -0.361 - 0.042 * n / lnRe + 0.158 * Math.Log(n * Math.Pow(fp / dc, 0.41));
                double p4 = -1.224 - 0.076 * Math.Pow(pl / dh, 1.42) / lnRe;
                double p5 = -0.083 + 0.058 * n / lnRe;
                double p6 = -5.735 + 1.21 * Math.Log(re / n);
                j = 0.086 * Math.Pow(re, p3) * Math.Pow(n, p4) * Math.Pow(fp / dc, p5) * Math.Pow(fp / dh, p6) * Math.Pow(fp / pt, -0.93);
            }
            double f1 = -0.764 + 0.739 * pt / pl + 0.177 * fp / dc - 0.00758 / n;
            double f2 = -15.689 + 64.021 / lnRe;
            double f3 = 1.696 - 15.695 / lnRe;
            double f = 0.0267 * Math.Pow(re, f1) * Math.Pow(pt / pl, f2) * Math.Pow(fp / dc, f3);

            double gMass = airDensity * vmax;
            double h = j * gMass * cp / Math.Pow(pr, 2.0 / 3.0);
            double eta = FinEfficiency(g, finThickness, h);
            double finShare = FinAreaPerFaceArea(g, finPitch, finThickness, rows) / ao;
            double dp = gMass * gMass / (2 * airDensity) * f * ao / sigma;
            return new AirSide
            {
                MaxVelocity = vmax,
                Reynolds = re,
                HeatTransferCoefficient = h,
                FinEfficiency = eta,
                SurfaceEfficiency = 1 - finShare * (1 - eta),
                DryPressureDrop = dp,
                WetPressureDrop = dp * WetPressureDropRatio
            };
        }

        /// <summary>Schmidt fin efficiency of the hexagonal fin around a staggered tube, for a heat transfer coefficient h W/(m² K).</summary>
        public static double FinEfficiency(GeometryData g, double finThickness, double h)
        {
            double r = CollarDiameter(g, finThickness) * 0.0005;
            double xm = g.TubePitch * 0.0005;
            double xl = 0.5 * Math.Sqrt(Math.Pow(g.TubePitch * 0.0005, 2) + Math.Pow(g.RowPitch * 0.001, 2));
            double reqR = 1.27 * xm / r * Math.Sqrt(xl / xm - 0.3);
            double phi = (reqR - 1) * (1 + 0.35 * Math.Log(reqR));
            double mrphi = Math.Sqrt(2 * h / (FinConductivity * finThickness * 0.001)) * r * phi;
            return mrphi < 1e-9 ? 1 : Math.Tanh(mrphi) / mrphi;
        }

        /// <summary>
        /// Effectiveness of a coil with N rows in cross-counterflow: each row a cross-flow pass (air unmixed, tube fluid
        /// mixed), the passes in overall counterflow. ntu = UA/Cmin, cr = Cmin/Cmax.
        /// </summary>
        public static double EffectivenessCrossCounterflow(double ntu, double cr, int rows, bool cMinIsAir)
        {
            if (cr < 1e-9)
                return 1 - Math.Exp(-ntu);
            double ntuRow = ntu / rows;
            double e = cMinIsAir
                ? (1 - Math.Exp(-cr * (1 - Math.Exp(-ntuRow)))) / cr
                : 1 - Math.Exp(-(1 - Math.Exp(-cr * ntuRow)) / cr);
            if (rows == 1)
                return e;
            if (Math.Abs(1 - cr) < 1e-9)
                return rows * e / (1 + (rows - 1) * e);
            double q = Math.Pow((1 - e * cr) / (1 - e), rows);
            return (q - 1) / (q - cr);
        }

        private static double CollarDiameter(GeometryData g, double finThickness)
        {
            return g.TubeOuterDiameter + 2 * finThickness;
        }

        private static double FinAreaPerFaceArea(GeometryData g, double finPitch, double finThickness, int rows)
        {
            double dc = CollarDiameter(g, finThickness);
            return 2 / finPitch * rows * (g.RowPitch - Math.PI * dc * dc / 4 / g.TubePitch);
        }

        private static double TubeAreaPerFaceArea(GeometryData g, double finPitch, double finThickness, int rows)
        {
            return rows / g.TubePitch * Math.PI * CollarDiameter(g, finThickness) * (1 - finThickness / finPitch);
        }
    }
}
