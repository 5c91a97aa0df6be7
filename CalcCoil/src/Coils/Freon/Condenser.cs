using System;

namespace CalcCoil.Coils.Freon
{
    /// <summary>Condenser: the refrigerant condenses, the air is heated.</summary>
    public class Condenser : FreonCoil
    {
        public override void Calculate()
        {
            throw new NotImplementedException(); // owner: branch freon
        }

        /// <summary>Price without a thermal calculation; stepIn/stepOut are connection sizes per step, mm.</summary>
        public void ExtPriceCalculationCond(double[] stepIn, double[] stepOut, ref string coilCode, ref double primeCost, ref double time)
        {
            throw new NotImplementedException(); // owner: branch freon
        }
    }
}
