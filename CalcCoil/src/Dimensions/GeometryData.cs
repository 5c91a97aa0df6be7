using CalcCoil.States;

namespace CalcCoil.Dimensions
{
    /// <summary>
    /// The tube and fin geometry a coil is calculated with: staggered 1/2" copper tubes, 30 mm tube pitch in the
    /// height (finned height / 30 = tubes per height) and 26 mm row pitch (equilateral pattern), aluminium plate fins.
    /// </summary>
    public class GeometryData
    {
        /// <summary>Geometry actually used (Auto resolved).</summary>
        public GeometryType GeometryType { get; private set; }
        /// <summary>Tube outer diameter, mm.</summary>
        public double TubeOuterDiameter { get; private set; }
        /// <summary>Tube wall thickness, mm.</summary>
        public double TubeWallThickness { get; private set; }
        /// <summary>Tube pitch in the height (across the air flow), mm.</summary>
        public double TubePitch { get; private set; }
        /// <summary>Row pitch (along the air flow), mm.</summary>
        public double RowPitch { get; private set; }

        /// <summary>Tube inner diameter, mm.</summary>
        public double TubeInnerDiameter { get { return TubeOuterDiameter - 2 * TubeWallThickness; } }

        public GeometryData(GeometryType geometryType)
        {
            GeometryType = geometryType;
            TubeOuterDiameter = 12.7;
            TubeWallThickness = 0.41;
            TubePitch = 30;
            RowPitch = 26;
        }
    }
}
