using System.Collections.Generic;

namespace CalcCoil.Coils.Freon
{
    /// <summary>Results of a refrigerant-coil calculation.</summary>
    public class FreonResults
    {
        /// <summary>Prime cost before the price factor, €.</summary>
        public double CalculatedPrice { get; internal set; }
        /// <summary>Face air velocity, m/s.</summary>
        public double AirVelocity { get; internal set; }
        /// <summary>Air pressure drop, wet coil, Pa.</summary>
        public double CalculatedAirWetPressureDrop { get; internal set; }
        /// <summary>Air pressure drop, dry coil, Pa.</summary>
        public double CalculatedAirDryPressureDrop { get; internal set; }
        /// <summary>Refrigerant pressure drop, kPa.</summary>
        public double CalculatedFreonPressureDrop { get; internal set; }
        /// <summary>Refrigerant velocity, m/s.</summary>
        public double FluidVelocity { get; internal set; }
        public string CoilNomenclature { get; internal set; }
        public string AccountingCode { get; internal set; }
        public string DistributorCode { get; internal set; }
        /// <summary>kg.</summary>
        public double CoilWeight { get; internal set; }
        /// <summary>Refrigerant charge, kg.</summary>
        public double FreonMass { get; internal set; }
        /// <summary>Internal volume per part, l.</summary>
        public IEnumerable<double> CoilInternalVolume { get; internal set; }
    }
}
