using System;

namespace CalcCoil.Coils.Freon
{
    /// <summary>DX evaporator: the refrigerant evaporates, the air is cooled.</summary>
    public class Evaporator : FreonCoil
    {
        public override void Calculate()
        {
            throw new NotImplementedException(); // owner: branch freon
        }
    }
}
