using System.Collections.Generic;

namespace CalcCoil
{
    /// <summary>The circuit counts a water coil of Rows x TubesPerHeight tubes can be split into.</summary>
    public class HydraulicWaterCircuits
    {
        public int Rows { get; private set; }
        public int TubesPerHeight { get; private set; }
        /// <summary>Allowed circuit counts, ascending; empty when no standard circuiting fits.</summary>
        public List<int> TotalCircuits { get; private set; }

        public HydraulicWaterCircuits(int rows, int tubesPerHeight, List<int> totalCircuits)
        {
            Rows = rows;
            TubesPerHeight = tubesPerHeight;
            TotalCircuits = totalCircuits;
        }
    }
}
