namespace CalcCoil.States
{
    /// <summary>
    /// Duty and usage of a coil: the inputs shared by water and refrigerant coils and the outputs of the calculation.
    /// Capacities are given in kW and returned in W; air flow in m³/h.
    /// </summary>
    public abstract class UsageData
    {
        /// <summary>Flanges added (sketch flange outlines, report notes).</summary>
        public bool UseFlanges { get; internal set; }
        /// <summary>Maximum allowed operating pressure.</summary>
        public double MaxAllowedPressure { get; internal set; }
        /// <summary>Minimum operating temperature, °C.</summary>
        public double MinAllowedTemperature { get; internal set; }
        /// <summary>Maximum operating temperature, °C.</summary>
        public double MaxAllowedTemperature { get; internal set; }
        public string ProductName { get; internal set; }

        /// <summary>Coil capacity, W.</summary>
        public double CoilCapacity { get; internal set; }
        /// <summary>Capacity reserve, %.</summary>
        public double CalculatedReserveCapacity { get; internal set; }
        /// <summary>Surface reserve, %.</summary>
        public double CalculatedReserveSurface { get; internal set; }
        /// <summary>Sensible heat ratio, 0-1.</summary>
        public double CoilSHR { get; internal set; }
        /// <summary>Air volume flow, m³/h.</summary>
        public double AirVolFlowrate { get; internal set; }
        /// <summary>Condensate, kg/h.</summary>
        public double CondensateFlowRate { get; internal set; }
        /// <summary>Rows: the given rows (0 = free), then the rows of the calculated coil.</summary>
        public int RowsNumber { get; internal set; }
        /// <summary>Circuits: the given circuits (0 = automatic), then the circuits of the calculated coil.</summary>
        public int CircuitsNumber { get; internal set; }
        public InspectionSide InspectionSide { get; internal set; }

        /// <summary>Required air outlet temperature, °C, or null.</summary>
        public double? RequiredAirOutletTemperature { get; internal set; }
        /// <summary>Required capacity, kW, or 0.</summary>
        public double RequiredCapacity { get; internal set; }
        /// <summary>Atmospheric pressure, Pa.</summary>
        public int AtmosphericPressure { get; internal set; }
        public ReserveType ReserveType { get; internal set; }
        /// <summary>Required reserve, %.</summary>
        public double Reserve { get; internal set; }
        public CalculationLevel CalculationLevel { get; internal set; }
        /// <summary>Heat-transfer correction factor.</summary>
        public double HeatTransferCorrection { get; internal set; }
    }
}
