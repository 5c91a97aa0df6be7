namespace CalcCoil.Validation
{
    /// <summary>Outlet-mode combo index of the run-around window.</summary>
    public enum OutletParameterText
    {
        OutletAir = 0,
        OutletWater = 1,
        RowCircuit = 2
    }
}
