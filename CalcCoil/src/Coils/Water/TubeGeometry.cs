using System.Linq;
using CalcCoil.Dimensions;
using CalcCoil.States;

namespace CalcCoil.Coils.Water
{
    /// <summary>The tube and fin geometry of one water coil and its finned size, resolved from the given dimensions.</summary>
    internal sealed class TubeGeometry
    {
        /// <summary>Standard finned heights, mm: 180 … 1590 in steps of the 30 mm tube pitch.</summary>
        public static readonly int[] FinnedHeights = Enumerable.Range(0, 48).Select(i => 180 + 30 * i).ToArray();
        /// <summary>Space at each end of the finned block for tube plates, bends and headers, mm.</summary>
        public const int EndAllowance = 50;

        public GeometryData Data { get; private set; }
        public GeometryType Geometry { get { return Data.GeometryType; } }
        /// <summary>Fin pitch and thickness, mm.</summary>
        public double FinPitch { get; private set; }
        public double FinThickness { get; private set; }
        public int Flange { get; private set; }
        public int FinnedHeightMm { get; private set; }
        public int FinnedLengthMm { get; private set; }
        public int TubesPerHeight { get { return FinnedHeightMm / (int)Data.TubePitch; } }

        /// <summary>Tube outer and inner diameter, wall, tube and row pitch, collar diameter, finned length: m.</summary>
        public double Do { get { return Data.TubeOuterDiameter / 1000; } }
        public double Di { get { return Data.TubeInnerDiameter / 1000; } }
        public double Wall { get { return Data.TubeWallThickness / 1000; } }
        public double TubePitch { get { return Data.TubePitch / 1000; } }
        public double RowPitch { get { return Data.RowPitch / 1000; } }
        public double Dc { get { return Do + 2 * FinThickness / 1000; } }
        public double FinnedLength { get { return FinnedLengthMm / 1000.0; } }
        public double FinnedHeight { get { return FinnedHeightMm / 1000.0; } }
        public double FaceArea { get { return FinnedTube.FaceArea(FinnedHeightMm, FinnedLengthMm); } }

        public TubeGeometry(GeometryType geometry, WaterCoilDimensions d)
        {
            Data = new GeometryData(geometry);
            FinPitch = d.FinPitch;
            FinThickness = CommonCoilCalculation.FinsAlThickness(geometry, d.FinPitch, d.FinCoating, false);
            var forcedFlange = d.CoilType == CoilType.M1_CWT || d.CoilType == CoilType.M1_CDE || d.CoilType == CoilType.M1_CH;
            if (d.FinnedHeight > 0 && d.OverallHeight <= 0)
            {
                Flange = forcedFlange ? 40 : d.TopFlange > 0 ? d.TopFlange : 40;
                FinnedHeightMm = CoilDimensions.GetFinnedHeight(d.FinnedHeight, FinnedHeights);
            }
            else
            {
                Flange = forcedFlange ? 40 : d.TopFlange > 0 ? d.TopFlange : CoilDimensions.GetFlangeSelected(d.OverallHeight, FinnedHeights);
                var overall = CoilDimensions.GetOverallHeightSelected(d.OverallHeight, FinnedHeights);
                FinnedHeightMm = CoilDimensions.GetFinnedHeight(CoilDimensions.GetFinnedHeight(overall, Flange, Flange), FinnedHeights);
            }
            FinnedLengthMm = d.FinnedLength > 0 ? d.FinnedLength : d.OverallLength - 2 * EndAllowance;
        }

        /// <summary>Total tube length of the coil, m.</summary>
        public double TubeLength(int rows) { return rows * TubesPerHeight * FinnedLength; }

        /// <summary>Air-side (fin and tube) surface, m².</summary>
        public double AirSurface(int rows) { return FinnedTube.OuterAreaPerFaceArea(Data, FinPitch, FinThickness, rows) * FaceArea; }

        /// <summary>Fluid-side surface, m².</summary>
        public double InnerSurface(int rows) { return FinnedTube.InnerAreaPerFaceArea(Data, rows) * FaceArea; }
    }
}
