namespace CalcCoil.Coils.Water
{
    /// <summary>Water or glycol cooler (dehumidifying).</summary>
    public class WaterCooler : WaterCoil
    {
        internal override bool IsCooler { get { return true; } }
    }
}
