using System;

namespace CalcCoil.Coils.Water
{
    /// <summary>Water or glycol cooler (dehumidifying).</summary>
    public class WaterCooler : WaterCoil
    {
        public override void Calculate()
        {
            throw new NotImplementedException(); // owner: branch water
        }
    }
}
