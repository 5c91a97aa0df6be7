using System;
using System.Collections.Generic;
using CalcCoil.States;

namespace CalcCoil.Coils.Water
{
    // TEMPORARY: stands in for CalcCoil.MoistAir / CalcCoil.FinnedTube and the core phase-2 helpers until
    // branch calccoil-core lands them; deleted then.
    internal static class Pending
    {
        public static double Psat(double t)
        {
            return 610.94 * Math.Exp(17.625 * t / (t + 243.04));
        }
        public static double W(double t, double rh, double p)
        {
            var pv = rh / 100 * Psat(t);
            return 0.621945 * pv / (p - pv);
        }
        public static double Rh(double t, double w, double p)
        {
            var pv = w * p / (0.621945 + w);
            return 100 * pv / Psat(t);
        }
        public static double H(double t, double w) { return 1006 * t + w * (2501000 + 1860 * t); }
        public static double Density(double t, double w, double p) { return p / (287.055 * (t + 273.15) * (1 + 1.6078 * w)) * (1 + w); }
        public static double TsatFromH(double h, double p)
        {
            double lo = -40, hi = 100;
            for (int i = 0; i < 60; i++) { var m = (lo + hi) / 2; if (H(m, W(m, 100, p)) > h) hi = m; else lo = m; }
            return (lo + hi) / 2;
        }
        public static double AirH(double vMax, double dc) { return 50 * Math.Pow(vMax / 3, 0.6); }
        public static double AirDp(double vFace, int rows, bool wet) { return rows * 12 * Math.Pow(vFace / 2.5, 1.8) * (wet ? 1.3 : 1); }
        public static double FinEff(double h, double t, double r, double rf)
        {
            var m = Math.Sqrt(2 * h / (200 * t));
            var phi = (rf / r - 1) * (1 + 0.35 * Math.Log(rf / r));
            var x = m * r * phi;
            return Math.Tanh(x) / x;
        }
        public static double Eff(double ntu, double cr)
        {
            if (Math.Abs(1 - cr) < 1e-6) return ntu / (1 + ntu);
            var e = Math.Exp(-ntu * (1 - cr));
            return (1 - e) / (1 - cr * e);
        }
        public static List<int> Circuits(int rows, int tph)
        {
            var l = new List<int>();
            for (int c = 1; c <= tph; c++) if (rows * tph % c == 0) l.Add(c);
            return l;
        }
    }
}
namespace CalcCoil.Coils.Water
{
    internal static class PendingSizes
    {
        public static int Flange(int overallHeight) { return 40; }
        public static int Snap(int h) { var n = Math.Max(6, Math.Min(53, h / 30)); return n * 30; }
        public static double FinThickness(GeometryType g) { return g == GeometryType.G1 ? 0.12 : 0.15; }
    }
}
