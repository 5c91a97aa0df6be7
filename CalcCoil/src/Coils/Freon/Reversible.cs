using System;

namespace CalcCoil.Coils.Freon
{
    /// <summary>A reversible DX coil: one geometry calculated in cooling (evaporator) and heating (condenser) mode.</summary>
    public class Reversible
    {
        public Evaporator Cooler { get; private set; }
        public Condenser Heater { get; private set; }

        public Reversible(Evaporator cooler, Condenser heater)
        {
            Cooler = cooler;
            Heater = heater;
        }

        /// <summary>Calculates both modes together.</summary>
        public void Calculate()
        {
            throw new NotImplementedException(); // owner: branch freon
        }
    }
}
