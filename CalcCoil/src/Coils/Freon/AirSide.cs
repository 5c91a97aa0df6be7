using System;
using CalcCoil.States;

namespace CalcCoil.Coils.Freon
{
    /// <summary>TEMPORARY air side until CalcCoil.FinnedTube lands (Gray–Webb plain-fin j and f, Schmidt fin efficiency).</summary>
    internal class AirSide
    {
        public double FaceVelocity, Htc, OuterArea, FinArea, DryPressureDrop, WetPressureDrop;
        private double _mrPhi, _t, _k = 200;

        public static AirSide Of(GeometryType geometry, double finPitchMm, double dout, int rows, double h, double l, double volumeFlow)
        {
            const double st = 0.030, sl = 0.026, rho = 1.2, mu = 1.81e-5, cp = 1006, pr = 0.71;
            AirSide a = new AirSide();
            double s = finPitchMm * 0.001, t = 0.00012;
            a._t = t;
            int tubes = (int)Math.Round(h / st) * rows;
            double fins = Math.Floor(l / s);
            a.FinArea = 2 * fins * (h * rows * sl - tubes * Math.PI * dout * dout / 4);
            a.OuterArea = a.FinArea + tubes * Math.PI * dout * l * (1 - t / s);
            a.FaceVelocity = volumeFlow / (h * l);
            double sigma = (st - dout) / st * (s - t) / s;
            double vmax = a.FaceVelocity / sigma;
            double re = rho * vmax * dout / mu;
            double j = 0.14 * Math.Pow(re, -0.328) * Math.Pow(st / sl, -0.502) * Math.Pow(s / dout, 0.0312);
            a.Htc = j * rho * vmax * cp / Math.Pow(pr, 2.0 / 3) * (geometry == GeometryType.G2 ? 1 : 1.3);
            double ff = 0.508 * Math.Pow(re, -0.521) * Math.Pow(st / dout, 1.318);
            a.DryPressureDrop = ff * a.OuterArea / (sigma * h * l) * rho * vmax * vmax / 2 * (geometry == GeometryType.G2 ? 1 : 1.4);
            a.WetPressureDrop = 1.3 * a.DryPressureDrop;
            double r = dout / 2, psi = st / dout, beta = 1.0;
            double req = r * 1.28 * psi * Math.Sqrt(beta - 0.2);
            a._mrPhi = r * (req / r - 1) * (1 + 0.35 * Math.Log(req / r));
            return a;
        }

        /// <summary>Surface efficiency of the finned surface for an air-side coefficient h.</summary>
        public double Efficiency(double h)
        {
            double x = Math.Sqrt(2 * h / (_k * _t)) * _mrPhi;
            double eta = Math.Tanh(x) / x;
            return 1 - FinArea / OuterArea * (1 - eta);
        }
    }
}
