using System;
using CalcCoil.Dimensions;
using CalcCoil.States;

namespace CalcCoil.Coils.Water
{
    /// <summary>
    /// Tube and fin geometry of one water coil and its resolved finned size (SI units). G1 uses 9.52 × 0.4 mm copper
    /// tubes, the other geometries 12.7 × 0.5 mm (the tubes the factory report names); tubes sit on a 30 mm pitch
    /// across the height (the finned heights step by 30 mm) and rows are 26 mm apart.
    /// </summary>
    internal sealed class TubeGeometry
    {
        public GeometryType Geometry { get; private set; }
        public double Do { get; private set; }
        public double Wall { get; private set; }
        public double Di { get { return Do - 2 * Wall; } }
        public double FinThickness { get; private set; }
        /// <summary>Collar diameter: tube outside plus fin collar.</summary>
        public double Dc { get { return Do + 2 * FinThickness; } }
        public double TubePitch { get { return 0.030; } }
        public double RowPitch { get { return 0.026; } }
        public double FinPitch { get; private set; }
        public int Flange { get; private set; }
        public int FinnedHeightMm { get; private set; }
        public int FinnedLengthMm { get; private set; }
        public double FinnedHeight { get { return FinnedHeightMm / 1000.0; } }
        public double FinnedLength { get { return FinnedLengthMm / 1000.0; } }
        public int TubesPerHeight { get { return FinnedHeightMm / 30; } }

        /// <summary>Space at each end of the finned block for tube plates, bends and headers, mm.</summary>
        public const int EndAllowance = 50;

        public TubeGeometry(GeometryType geometry, WaterCoilDimensions d)
        {
            Geometry = geometry;
            Do = geometry == GeometryType.G1 ? 0.00952 : 0.0127;
            Wall = geometry == GeometryType.G1 ? 0.0004 : 0.0005;
            FinPitch = d.FinPitch / 1000;
            FinThickness = PendingSizes.FinThickness(geometry) / 1000;
            var forcedFlange = d.CoilType == CoilType.M1_CWT || d.CoilType == CoilType.M1_CDE || d.CoilType == CoilType.M1_CH;
            Flange = forcedFlange ? 40 : d.TopFlange > 0 ? d.TopFlange : PendingSizes.Flange(d.OverallHeight);
            FinnedHeightMm = d.FinnedHeight > 0 && d.OverallHeight <= 0
                ? PendingSizes.Snap(d.FinnedHeight)
                : PendingSizes.Snap(d.OverallHeight - 2 * Flange);
            FinnedLengthMm = d.FinnedLength > 0 ? d.FinnedLength : d.OverallLength - 2 * EndAllowance;
        }

        /// <summary>Fins per metre of tube.</summary>
        double FinsPerMetre { get { return 1 / FinPitch; } }
        /// <summary>Fin surface (both sides) per fin and tube.</summary>
        double FinSurface { get { return 2 * (TubePitch * RowPitch - Math.PI * Dc * Dc / 4); } }
        /// <summary>Bare tube surface between the fins per metre of tube.</summary>
        double BareSurface { get { return Math.PI * Dc * (1 - FinThickness * FinsPerMetre); } }

        /// <summary>Share of the air-side surface that is fin.</summary>
        public double FinShare { get { return FinsPerMetre * FinSurface / (FinsPerMetre * FinSurface + BareSurface); } }

        /// <summary>Equivalent circular fin radius (Schmidt, staggered tubes).</summary>
        public double FinRadius
        {
            get
            {
                double xm = TubePitch / 2, xl = Math.Sqrt(xm * xm + RowPitch * RowPitch) / 2, r = Dc / 2;
                return r * 1.27 * (xm / r) * Math.Sqrt(xl / xm - 0.3);
            }
        }

        /// <summary>Total tube length of the coil, m.</summary>
        public double TubeLength(int rows) { return rows * TubesPerHeight * FinnedLength; }

        /// <summary>Air-side (fin and tube) surface, m².</summary>
        public double AirSurface(int rows) { return TubeLength(rows) * (FinsPerMetre * FinSurface + BareSurface); }

        /// <summary>Fluid-side surface, m².</summary>
        public double InnerSurface(int rows) { return TubeLength(rows) * Math.PI * Di; }

        /// <summary>Air velocity in the narrowest section between tubes and fins, m/s, at an air flow in m³/h.</summary>
        public double MaxVelocity(double airFlow)
        {
            var face = airFlow / 3600 / (FinnedLength * FinnedHeight);
            return face * TubePitch / (TubePitch - Dc) * FinPitch / (FinPitch - FinThickness);
        }
    }
}
