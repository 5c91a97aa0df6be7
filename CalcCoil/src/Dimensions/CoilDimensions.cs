using System.Linq;
using CalcCoil.States;

namespace CalcCoil.Dimensions
{
    /// <summary>
    /// Sizes of a coil (mm): the given geometry and the casing and sketch dimensions the calculation completes,
    /// with the standard-height helpers of the input forms.
    /// </summary>
    public abstract class CoilDimensions
    {
        /// <summary>Geometry as given (may be Auto).</summary>
        public GeometryType GeometryType { get; internal set; }
        /// <summary>Fin pitch, mm.</summary>
        public double FinPitch { get; internal set; }
        /// <summary>Fin coating: 0 untreated, 1 hydrophilic, 2 hydrophobic, 3 Blygold, 4 Temadur.</summary>
        public int FinCoating { get; internal set; }
        /// <summary>Casing depth as given, mm (0 = standard).</summary>
        public int CasingDepth { get; internal set; }

        public CoilType CoilType { get; internal set; }
        public string InletConnection { get; internal set; }
        public string OutletConnection { get; internal set; }
        public int Flange { get; internal set; }

        /// <summary>Name of the dimensioned drawing in CoilRes.</summary>
        public string SketchCode { get; internal set; }
        /// <summary>Outer dimensions of a catalogue product, after CalculateFixed().</summary>
        public ProductDimensions ProductDimensions { get; internal set; }
        public int OverallLength { get; internal set; }
        public int BottomFlange { get; internal set; }
        public int TopFlange { get; internal set; }
        public int OverallHeight { get; internal set; }
        public int FinnedHeight { get; internal set; }
        public int FinnedLength { get; internal set; }
        /// <summary>Distance from flange to header.</summary>
        public int FlansasKolektorius { get; internal set; }
        public int LeftRightFlange { get; internal set; }
        public int CasingDepthTotal { get; internal set; }
        /// <summary>Connection stub length (0 = default).</summary>
        public int ConnectionLength { get; internal set; }
        public int CasingDepthA { get; internal set; }
        public int CasingDepthB { get; internal set; }
        public int CasingDepthC { get; internal set; }
        public int D17 { get; internal set; }
        public int CasingDepthWithFlanges { get; internal set; }
        /// <summary>Heat-exchange surface, m².</summary>
        public double TotalSurfaceArea { get; internal set; }
        public int TubesNumberPerHeight { get; internal set; }

        /// <summary>Standard top/bottom flanges, mm.</summary>
        private static readonly int[] StandardFlanges = { 20, 30, 40, 50, 60 };

        /// <summary>
        /// Top/bottom flange (mm) that goes with an entered overall height: the smallest standard flange that leaves a
        /// standard finned height in the (snapped) overall height.
        /// </summary>
        public static int GetFlangeSelected(int height, int[] finnedHeights)
        {
            int overall = GetOverallHeightSelected(height, finnedHeights);
            return StandardFlanges.First(f => finnedHeights.Contains(overall - 2 * f));
        }

        /// <summary>
        /// Snaps an entered overall height to a standard overall height (a standard finned height plus two standard
        /// flanges): the largest one not above the entered height, or the smallest one.
        /// </summary>
        public static int GetOverallHeightSelected(int height, int[] finnedHeights)
        {
            var overall = finnedHeights.SelectMany(fh => StandardFlanges.Select(f => fh + 2 * f)).ToList();
            var below = overall.Where(o => o <= height).ToList();
            return below.Count > 0 ? below.Max() : overall.Min();
        }

        /// <summary>Finned height = overall height - top flange - bottom flange.</summary>
        public static int GetFinnedHeight(int overallHeight, int topFlange, int bottomFlange)
        {
            return overallHeight - topFlange - bottomFlange;
        }

        /// <summary>Snaps an entered finned height to the standard list: the largest not above it, or the smallest.</summary>
        public static int GetFinnedHeight(int finnedHeight, int[] finnedHeights)
        {
            var below = finnedHeights.Where(fh => fh <= finnedHeight).ToList();
            return below.Count > 0 ? below.Max() : finnedHeights.Min();
        }
    }
}
