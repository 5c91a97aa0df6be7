/*
 * Evaporator duty: it says the coil cools the air and uses the "DX" family code. On top of the
 * shared checks, it requires the evaporation temperature to be below both the inlet air and the
 * condensing temperatures, and any required outlet temperature to lie between them.
 */
namespace CalcCoil.Coils.Freon
{
    /// <summary>DX evaporator: the refrigerant evaporates, the air is cooled.</summary>
    public class Evaporator : FreonCoil
    {
        internal override bool Cooling { get { return true; } }
        protected override string Family { get { return "DX"; } }

        protected override string Validate()
        {
            string message = base.Validate();
            if (message != null)
                return message;
            double tIn = InputData.AirParametersIn.Temperature.Value;
            // The shared checks passed, so the inlet temperature is non-null here.
            if (UsageDataFreon.EvaporationTemperature >= tIn)
                return "The evaporation temperature must be below the inlet air temperature.";
            if (UsageDataFreon.EvaporationTemperature >= UsageDataFreon.CondensingTemperature)
                return "The evaporation temperature must be below the condensing temperature.";
            double? tOut = UsageDataFreon.RequiredAirOutletTemperature;
            if (tOut != null && (tOut >= tIn || tOut <= UsageDataFreon.EvaporationTemperature))
                return "The air outlet temperature must lie between the evaporation and the inlet air temperature.";
            return null;
        }
    }
}
