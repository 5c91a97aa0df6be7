namespace CalcCoil
{
    /// <summary>Tables the input forms read.</summary>
    public static class Constants
    {
        /// <summary>Fin pitch table: row = fin-pitch combo index; column 0 = pitch code (0.1 mm), column 1 = fin pitch, mm.</summary>
        public static readonly double[,] FinPitches =
        {
            { 16, 1.6 }, { 18, 1.8 }, { 20, 2.0 }, { 21, 2.1 }, { 22, 2.2 }, { 25, 2.5 }, { 28, 2.8 },
            { 30, 3.0 }, { 32, 3.2 }, { 35, 3.5 }, { 40, 4.0 }, { 45, 4.5 }, { 50, 5.0 }
        };

        /// <summary>Connection (header) sizes: column 0 = row number, column 1 = size in inches (1/2 ... 5).</summary>
        public static readonly double[,] ConnectionSizes =
        {
            { 0, 0.5 }, { 1, 0.75 }, { 2, 1.0 }, { 3, 1.25 }, { 4, 1.5 }, { 5, 2.0 }, { 6, 2.5 }, { 7, 3.0 }, { 8, 4.0 }, { 9, 5.0 }
        };
    }
}
