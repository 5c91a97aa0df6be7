using System.Collections.Generic;

namespace CalcCoil.Coils.Freon
{
    // TEMPORARY: stands in for the core phase-2 helpers (CommonCoilCalculation.HydraulicCircuits, FinsAlThickness,
    // CoilDimensions.GetFlangeSelected / GetFinnedHeight) until branch calccoil-core lands them; deleted then.
    internal static class FreonPending
    {
        public static int[] HydraulicCircuits(int rows, int tubesPerHeight, int divisor)
        {
            List<int> list = new List<int>();
            int tubes = rows * tubesPerHeight;
            for (int c = 1; c <= tubes / 2; c++)
                if (tubes % c == 0 && c % (divisor / 2) == 0)
                    list.Add(c);
            return list.ToArray();
        }

        public static double FinsAlThickness() { return 0.12; }

        public static int GetFlangeSelected() { return 40; }

        public static int GetFinnedHeight(int overallHeight, int top, int bottom) { return overallHeight - top - bottom; }

        public static int GetFinnedHeight(int finnedHeight) { return finnedHeight / 30 * 30; }
    }
}
