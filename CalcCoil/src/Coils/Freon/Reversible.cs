namespace CalcCoil.Coils.Freon
{
    /// <summary>
    /// A reversible DX coil: one geometry calculated in cooling (evaporator) and heating (condenser) mode.
    /// The rows and circuits are the smallest that meet both duties within both refrigerant limits.
    /// </summary>
    public class Reversible
    {
        public Evaporator Cooler { get; private set; }
        public Condenser Heater { get; private set; }

        public Reversible(Evaporator cooler, Condenser heater)
        {
            Cooler = cooler;
            Heater = heater;
        }

        /// <summary>Calculates both modes together; each coil's error info and results are set as after its own Calculate().</summary>
        public void Calculate()
        {
            if (Cooler.ErrorInfo.ErrorCode != 0 || Heater.ErrorInfo.ErrorCode != 0)
                return;
            if (!Cooler.Prepare() || !Heater.Prepare())
                return;
            FreonCoil.Rating rating = FreonCoil.Select(new FreonCoil[] { Cooler, Heater });
            if (rating != null)
                Cooler.Fill(rating);
        }
    }
}
