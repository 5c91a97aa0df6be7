namespace CalcCoil.Coils.Water
{
    /// <summary>Results of a water-coil calculation.</summary>
    public class WaterResults
    {
        /// <summary>Prime cost before the price factor, €.</summary>
        public double CalculatedPrice { get; internal set; }
        /// <summary>Face air velocity, m/s.</summary>
        public double AirVelocity { get; internal set; }
        /// <summary>Air pressure drop, wet coil, Pa.</summary>
        public double CalculatedAirWetPressureDrop { get; internal set; }
        /// <summary>Air pressure drop, dry coil, Pa.</summary>
        public double CalculatedAirDryPressureDrop { get; internal set; }
        /// <summary>Fluid pressure drop, kPa.</summary>
        public double CalculatedWaterPressureDrop { get; internal set; }
        /// <summary>Fluid velocity in the tubes, m/s.</summary>
        public double FluidVelocity { get; internal set; }
        public string CoilNomenclature { get; internal set; }
        public string AccountingCode { get; internal set; }
        /// <summary>kg.</summary>
        public double CoilWeight { get; internal set; }
        /// <summary>Internal volume, l.</summary>
        public double CoilInternalVolume { get; internal set; }
    }
}
