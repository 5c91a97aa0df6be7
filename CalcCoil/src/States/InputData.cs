namespace CalcCoil.States
{
    /// <summary>Inlet and outlet air and fluid states of one coil calculation; the outlet objects are filled by the calculation.</summary>
    public class InputData
    {
        public AirParameters AirParametersIn { get; private set; }
        public AirParameters AirParametersOut { get; private set; }
        public WaterParameters WaterParametersIn { get; private set; }
        public WaterParameters WaterParametersOut { get; private set; }

        public InputData(AirParameters airIn, AirParameters airOut, WaterParameters waterIn, WaterParameters waterOut)
        {
            AirParametersIn = airIn;
            AirParametersOut = airOut;
            WaterParametersIn = waterIn;
            WaterParametersOut = waterOut;
        }
    }
}
