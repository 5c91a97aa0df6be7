namespace CalcCoil.Validation
{
    /// <summary>Item indexes of the run-around geometry combos (also cast to GeometryType).</summary>
    public enum GeometryTypeText
    {
        /// <summary>G1, the item the selection falls back to.</summary>
        FullCoil = 0,
        /// <summary>G3, disabled in the rows/circuits mode (its circuiting is not supported).</summary>
        HalfCoilCentered = 2
    }
}
