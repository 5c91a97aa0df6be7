namespace CalcCoil
{
    /// <summary>
    /// Valve package of a pump unit (PPU). The values equal the valve combo index of the PPU window.
    /// </summary>
    public enum PPUValveType
    {
        /// <summary>Two-way valve with actuator, driven by the main pump.</summary>
        TwoWayValve = 0,
        /// <summary>Three-way mixing valve with its own circulation pump.</summary>
        ThreeWayValve = 1,
        /// <summary>Mini kit: three-way valve in the coil branch, driven by the main pump.</summary>
        MiniKit = 2
    }
}
