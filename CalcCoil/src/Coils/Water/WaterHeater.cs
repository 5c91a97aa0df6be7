using System;

namespace CalcCoil.Coils.Water
{
    /// <summary>Water or glycol heater.</summary>
    public class WaterHeater : WaterCoil
    {
        public override void Calculate()
        {
            throw new NotImplementedException(); // owner: branch water
        }

        /// <summary>Price without a thermal calculation: code, prime cost (€) and manufacturing time (s).</summary>
        public void ExtPriceCalculation(ref string coilCode, ref double primeCost, ref double time)
        {
            throw new NotImplementedException(); // owner: branch water
        }
    }
}
