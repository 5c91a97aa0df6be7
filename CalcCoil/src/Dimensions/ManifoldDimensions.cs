namespace CalcCoil.Dimensions
{
    /// <summary>Header (manifold) sizes of a water coil, handed to the circuiting window.</summary>
    public class ManifoldDimensions
    {
    }
}
