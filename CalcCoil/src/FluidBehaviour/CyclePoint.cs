namespace CalcCoil.FluidBehaviour
{
    /// <summary>A state point of the refrigeration cycle.</summary>
    public class CyclePoint
    {
        /// <summary>Temperature, °C.</summary>
        public double Temperature { get; internal set; }
        /// <summary>Pressure.</summary>
        public double Pressure { get; internal set; }
        /// <summary>Specific enthalpy, kJ/kg.</summary>
        public double Enthalpy { get; internal set; }
    }
}
