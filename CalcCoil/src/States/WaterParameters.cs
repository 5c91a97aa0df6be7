/*
 * Carries one fluid temperature, left null until given or filled by the calculation.
 */
namespace CalcCoil.States
{
    /// <summary>Fluid state: temperature in °C.</summary>
    public class WaterParameters
    {
        public double? Temperature { get; set; }

        public WaterParameters(double? temperature = null)
        {
            Temperature = temperature;
        }
    }
}
