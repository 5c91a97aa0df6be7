using CalcCoil.FluidBehaviour;

namespace CalcCoil.States
{
    /// <summary>Duty and usage of a refrigerant coil (evaporator or condenser).</summary>
    public class UsageDataFreon : UsageData
    {
        /// <summary>Evaporation temperature, °C (0 for a condenser).</summary>
        public double EvaporationTemperature { get; internal set; }
        /// <summary>Condensing temperature, °C.</summary>
        public double CondensingTemperature { get; internal set; }
        /// <summary>Refrigerant inlet (hot-gas) temperature of a condenser, °C.</summary>
        public double HotGasTemperature { get; internal set; }
        /// <summary>Subcooling, K.</summary>
        public double Subcooling { get; internal set; }
        /// <summary>Superheat, K.</summary>
        public double Superheat { get; internal set; }
        public RefrigerantType RefrigerantType { get; internal set; }
        /// <summary>Step layout actually used.</summary>
        public RefrigerantStepsConfiguration StepsConfiguration { get; internal set; }
        /// <summary>Capacity per refrigerant step, kW, 6 entries, or null for an automatic split.</summary>
        public double[] StepCapacities { get; internal set; }
        /// <summary>Maximum refrigerant pressure drop, kPa (0 = none).</summary>
        public double MaxFreonPressureDrop { get; internal set; }
        /// <summary>Circuits per refrigerant step, 6 entries, or null.</summary>
        public int[] StepCircuits { get; internal set; }
        public bool Option21 { get; internal set; }
        /// <summary>Maximum refrigerant velocity, m/s (0 = none).</summary>
        public double MaxFreonVelocity { get; internal set; }

        /// <summary>The calculated refrigeration cycle.</summary>
        public RefrigerationCycle RefrCycle { get; internal set; }
        /// <summary>Refrigerant mass flow, kg/s.</summary>
        public double FreonMassFlowRate { get; internal set; }

        public UsageDataFreon(double airVolFlowrate, double evaporationTemperature, double condensingTemperature,
            double hotGasTemperature, double subcooling, double superheat, RefrigerantType refrigerantType,
            RefrigerantStepsConfiguration stepsConfiguration, double[] stepCapacities, double maxFreonPressureDrop,
            double? airOutletTemperature, double capacity, int rows, int circuits, int[] stepCircuits, int atmosphericPressure,
            InspectionSide inspectionSide = InspectionSide.IS1, ReserveType reserveType = ReserveType.Off, double reserve = 0,
            string productName = "", bool option21 = false, double maxFreonVelocity = 0, bool useFlanges = false,
            CalculationLevel calculationLevel = CalculationLevel.None, double heatTransferCorrection = 1)
        {
            AirVolFlowrate = airVolFlowrate;
            EvaporationTemperature = evaporationTemperature;
            CondensingTemperature = condensingTemperature;
            HotGasTemperature = hotGasTemperature;
            Subcooling = subcooling;
            Superheat = superheat;
            RefrigerantType = refrigerantType;
            StepsConfiguration = stepsConfiguration;
            StepCapacities = stepCapacities;
            MaxFreonPressureDrop = maxFreonPressureDrop;
            RequiredAirOutletTemperature = airOutletTemperature;
            RequiredCapacity = capacity;
            RowsNumber = rows;
            CircuitsNumber = circuits;
            StepCircuits = stepCircuits;
            AtmosphericPressure = atmosphericPressure;
            InspectionSide = inspectionSide;
            ReserveType = reserveType;
            Reserve = reserve;
            ProductName = productName;
            Option21 = option21;
            MaxFreonVelocity = maxFreonVelocity;
            UseFlanges = useFlanges;
            CalculationLevel = calculationLevel;
            HeatTransferCorrection = heatTransferCorrection;
        }
    }
}
