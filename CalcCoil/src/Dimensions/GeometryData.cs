using CalcCoil.States;

namespace CalcCoil.Dimensions
{
    /// <summary>The tube and fin geometry a coil is calculated with.</summary>
    public class GeometryData
    {
        /// <summary>Geometry actually used (Auto resolved).</summary>
        public GeometryType GeometryType { get; private set; }

        public GeometryData(GeometryType geometryType)
        {
            GeometryType = geometryType;
        }
    }
}
