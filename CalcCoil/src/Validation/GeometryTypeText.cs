namespace CalcCoil.Validation
{
    /// <summary>Item indexes of the run-around geometry combos (also cast to GeometryType).</summary>
    public enum GeometryTypeText
    {
        FullCoil = 0,
        HalfCoilCentered = 3
    }
}
