namespace CalcCoil.Coils.Freon
{
    /// <summary>Condenser: the refrigerant condenses, the air is heated. Its coil stays dry, so the wet air pressure drop equals the dry one.</summary>
    public class Condenser : FreonCoil
    {
        internal override bool Cooling { get { return false; } }
        protected override string Family { get { return "CD"; } }

        protected override string Validate()
        {
            string message = base.Validate();
            if (message != null)
                return message;
            double tIn = InputData.AirParametersIn.Temperature.Value;
            if (UsageDataFreon.CondensingTemperature <= tIn)
                return "The condensing temperature must be above the inlet air temperature.";
            if (UsageDataFreon.HotGasTemperature < UsageDataFreon.CondensingTemperature)
                return "The hot-gas temperature cannot be below the condensing temperature.";
            double? tOut = UsageDataFreon.RequiredAirOutletTemperature;
            if (tOut != null && (tOut <= tIn || tOut >= UsageDataFreon.CondensingTemperature))
                return "The air outlet temperature must lie between the inlet air and the condensing temperature.";
            return null;
        }

        /// <summary>Price without a thermal calculation; stepIn/stepOut are connection sizes per step, mm.</summary>
        public void ExtPriceCalculationCond(double[] stepIn, double[] stepOut, ref string coilCode, ref double primeCost, ref double time)
        {
            PriceWithoutCalculation(stepIn, stepOut, ref coilCode, ref primeCost, ref time);
        }
    }
}
