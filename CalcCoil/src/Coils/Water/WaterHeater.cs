namespace CalcCoil.Coils.Water
{
    /// <summary>Water or glycol heater.</summary>
    public class WaterHeater : WaterCoil
    {
        internal override bool IsCooler { get { return false; } }

        /// <summary>Price without a thermal calculation: code, prime cost (€) and manufacturing time (s).</summary>
        public void ExtPriceCalculation(ref string coilCode, ref double primeCost, ref double time)
        {
            PriceOnly(ref coilCode, ref primeCost, ref time);
        }
    }
}
