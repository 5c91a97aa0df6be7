/*
 * Holds the inputs of a water or glycol coil on top of the shared UsageData fields. The
 * constructor copies each argument into a property. The internal setters let only code of this
 * assembly change them afterwards, as SetRowsCircuits does for rows and circuits before a
 * fixed-product rating. Required values such as capacity and outlet temperatures travel in the
 * same object that later receives the results.
 */
namespace CalcCoil.States
{
    /// <summary>Duty and usage of a water or glycol coil.</summary>
    public class UsageDataWater : UsageData
    {
        /// <summary>Fluid inlet temperature, °C.</summary>
        public double FluidInletTemperature { get; internal set; }
        /// <summary>Target fluid pressure drop, kPa (0 = none).</summary>
        public double RequiredFluidPressureDrop { get; internal set; }
        public int PressureLimit { get; internal set; }
        /// <summary>Required fluid outlet temperature, °C, or null.</summary>
        public double? RequiredFluidOutletTemperature { get; internal set; }
        public GlycolType GlycolType { get; internal set; }
        /// <summary>Glycol concentration as given, %.</summary>
        public double GlycolRatio { get; internal set; }
        public bool FreezeSensor { get; internal set; }
        public bool RelHumidityPriority { get; internal set; }
        public bool IsCheckVibration { get; internal set; }
        public ReturnFlowTempSensor ReturnFlowTempSensor { get; internal set; }

        /// <summary>Anti-freeze share by volume, %.</summary>
        public double GlycolVolRatio { get; internal set; }
        /// <summary>Anti-freeze share by mass, %.</summary>
        public double GlycolMassRatio { get; internal set; }
        /// <summary>Fluid flow, l/h: the given flow (0 = free), then the calculated one.</summary>
        public double FluidVolFlowrate { get; internal set; }

        /// <summary>
        /// Only the first fourteen arguments are required. The rest default to no reserve
        /// (ReserveType.Off, 0), level None, correction factor 1 and no return-flow sensor. The
        /// reserve is taken as an int and widened to the double Reserve, so this constructor passes
        /// only whole percentages.
        /// </summary>
        public UsageDataWater(double airVolFlowrate, double fluidInletTemperature, double fluidPressureDrop,
            double? airOutletTemperature, double capacity, int rows, int circuits, int atmosphericPressure, int pressureLimit,
            double? fluidOutletTemperature, double fluidVolFlowrate, GlycolType glycolType, double glycolRatio, bool freezeSensor,
            InspectionSide inspectionSide = InspectionSide.IS1, ReserveType reserveType = ReserveType.Off, int reserve = 0,
            string productName = "", bool relHumidityPriority = false, bool useFlanges = false,
            CalculationLevel calculationLevel = CalculationLevel.None, double heatTransferCorrection = 1,
            bool IsCheckVibration = false, ReturnFlowTempSensor returnFlowTempSensor = ReturnFlowTempSensor.No)
        {
            AirVolFlowrate = airVolFlowrate;
            FluidInletTemperature = fluidInletTemperature;
            // The pressure-drop argument becomes the target RequiredFluidPressureDrop, and the air
            // outlet temperature and capacity below likewise land in the base class's Required
            // properties.
            RequiredFluidPressureDrop = fluidPressureDrop;
            RequiredAirOutletTemperature = airOutletTemperature;
            RequiredCapacity = capacity;
            RowsNumber = rows;
            CircuitsNumber = circuits;
            AtmosphericPressure = atmosphericPressure;
            PressureLimit = pressureLimit;
            RequiredFluidOutletTemperature = fluidOutletTemperature;
            FluidVolFlowrate = fluidVolFlowrate;
            GlycolType = glycolType;
            GlycolRatio = glycolRatio;
            FreezeSensor = freezeSensor;
            InspectionSide = inspectionSide;
            ReserveType = reserveType;
            Reserve = reserve;
            ProductName = productName;
            RelHumidityPriority = relHumidityPriority;
            UseFlanges = useFlanges;
            CalculationLevel = calculationLevel;
            HeatTransferCorrection = heatTransferCorrection;
            // The parameter has the property's name, so without this. the assignment would copy
            // the parameter onto itself and the property would stay false.
            this.IsCheckVibration = IsCheckVibration;
            ReturnFlowTempSensor = returnFlowTempSensor;
        }

        /// <summary>Fixes rows and circuits to a catalogue product's values before CalculateFixed().</summary>
        public void SetRowsCircuits(int rows, int circuits)
        {
            // Both values are written as given, without a range check, replacing the ones passed
            // to the constructor.
            RowsNumber = rows;
            CircuitsNumber = circuits;
        }
    }
}
