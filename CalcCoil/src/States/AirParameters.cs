namespace CalcCoil.States
{
    /// <summary>Moist-air state: relative humidity in % and dry-bulb temperature in °C.</summary>
    public class AirParameters
    {
        public double? RelHumidity { get; set; }
        public double? Temperature { get; set; }

        public AirParameters(double? relHumidity = null, double? temperature = null)
        {
            RelHumidity = relHumidity;
            Temperature = temperature;
        }
    }
}
