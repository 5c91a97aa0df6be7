namespace CalcCoil.Validation
{
    /// <summary>Outlet-mode combo index of the run-around window (the calculateOption of Coils.Glycol.RunAround).</summary>
    public enum OutletParameterText
    {
        /// <summary>Temperature efficiency of the supply air given, %.</summary>
        OutletAir = 0,
        /// <summary>Temperature efficiency of the exhaust air given, %.</summary>
        OutletWater = 1,
        /// <summary>Rows and circuits of both coils given.</summary>
        RowCircuit = 2
    }
}
