/*
 * Keeps one full input set, with separate Heater and Cooler values for many inputs, as a
 * DataContract subclass of ProjectSaver. The constructor sets wt to WindowTypes.rc, copies each
 * argument into its field and fills the inherited UserName and ReferenceNumber; a
 * DataContractSerializer writes the DataMember fields and, as it does not run this constructor on
 * reading, leaves absent members at their defaults.
 */
using System.Runtime.Serialization;

namespace RalneTec.Classes_etc
{
    [DataContract()]
    public class ReversibleSaver : ProjectSaver
    {
        /// <summary>
        /// Several inputs are stored as an int choice plus a string value, such as LengthType with
        /// LengthValue; the two are kept side by side and nothing here checks one against the
        /// other.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public int LengthType;
        [DataMember(EmitDefaultValue = false)]
        public string LengthValue;
        [DataMember(EmitDefaultValue = false)]
        public int HeightType;
        [DataMember(EmitDefaultValue = false)]
        public string HeightValue;
        [DataMember(EmitDefaultValue = false)]
        public int FinPitch;
        /// <summary>
        /// A false HoldFP is omitted from output because EmitDefaultValue is false, and restores as
        /// false when absent.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public bool HoldFP;
        [DataMember(EmitDefaultValue = false)]
        public int CircuitsValue;

        [DataMember(EmitDefaultValue = false)]
        public int ReserveType;
        [DataMember(EmitDefaultValue = false)]
        public string ReserveValue;
        [DataMember(EmitDefaultValue = false)]
        public int FlowRateDim;
        /// <summary>
        /// Heater and Cooler fields hold the two sides of one input; the constructor takes them as
        /// adjacent arguments, Heater first.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public string AirFlowRateHeater;
        [DataMember(EmitDefaultValue = false)]
        public string AirFlowRateCooler;
        [DataMember(EmitDefaultValue = false)]
        public string AirInletTempHeater;
        [DataMember(EmitDefaultValue = false)]
        public string AirInletTempCooler;
        [DataMember(EmitDefaultValue = false)]
        public string AirInletRHHeater;
        [DataMember(EmitDefaultValue = false)]
        public string AirInletRHCooler;
        [DataMember(EmitDefaultValue = false)]
        public int OutletParameter;
        [DataMember(EmitDefaultValue = false)]
        public string OutlTempCapacityRowsValueHeater;
        [DataMember(EmitDefaultValue = false)]
        public string OutlTempCapacityRowsValueCooler;
        [DataMember(EmitDefaultValue = false)]
        public string EvaporationTemp;
        [DataMember(EmitDefaultValue = false)]
        public string CondensationTempHeater;
        [DataMember(EmitDefaultValue = false)]
        public string CondensationTempCooler;
        [DataMember(EmitDefaultValue = false)]
        public string SubcoolingHeater;
        [DataMember(EmitDefaultValue = false)]
        public string SubcoolingCooler;
        [DataMember(EmitDefaultValue = false)]
        public string Superheating;
        [DataMember(EmitDefaultValue = false)]
        public string HotGasTemperature;
        [DataMember(EmitDefaultValue = false)]
        public int RefrigerantType;
        [DataMember(EmitDefaultValue = false)]
        public string AtmPressure;
        [DataMember(EmitDefaultValue = false)]
        public int CoilType;
        [DataMember(EmitDefaultValue = false)]
        public int GeometryType;
        [DataMember(EmitDefaultValue = false)]
        public int Flange;
        [DataMember(EmitDefaultValue = false)]
        public string ConnectionLength;
        /// <summary>
        /// CasingDepthType and CasingDepth follow the same int-choice-plus-string pattern as
        /// LengthType and LengthValue.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public int CasingDepthType;
        [DataMember(EmitDefaultValue = false)]
        public string CasingDepth;
        [DataMember(EmitDefaultValue = false)]
        public int FlowVariant;
        [DataMember(EmitDefaultValue = false)]
        public int InspectSide;
        [DataMember(EmitDefaultValue = false)]
        public int FoilType;
        [DataMember(EmitDefaultValue = false)]
        public int StepsConfiguration;
        [DataMember(EmitDefaultValue = false)]
        public int CircuitingByCapacity;
        /// <summary>
        /// The array itself is stored, not a copy, so later changes to the caller's array show
        /// here; a null array is not written and reads back null, while an empty array is written.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public string[] StepsCapacity;
        /// <summary>
        /// AddFlange is 0 unless the caller passes addFlange, and 0 is not written, so an object
        /// restored without it also holds 0.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public int AddFlange;


        /// <summary>
        /// Arguments do not follow the field order: atmPressure comes eighth, straight after
        /// circuitsValue, and foilType comes after inspectSide, so positional callers must follow
        /// this list; only the last three are optional.
        /// </summary>
        public ReversibleSaver(int lengthType, string lengthValue, int heightType, string heightValue, int finPitch, bool holdFP, int circuitsValue, string atmPressure,
            int reserveType, string reserveValue,
            int flowRateDim,
            string airFlowRateHeater, string airFlowRateCooler,
            string airInletTempHeater, string airInletTempCooler,
            string airInletRHHeater, string airInletRHCooler,
            int outletParameter,
            string outlTempCapacityRowsValueHeater, string outlTempCapacityRowsValueCooler,
            string evaporationTemp,
            string condensationTempHeater, string condensationTempCooler,
            string subcoolingHeater, string subcoolingCooler,
            string superheating, string hotGasTemperature,
            int refrigerantType,
            int coilType, int geometryType, int flange, string connectionLength, int casingDepthType, string casingDepth, int flowVariant, int inspectSide, int foilType, 
            int stepsConfiguration, int circuitingByCapacity, string[] stepsCapacity, int addFlange = 0,
            string userName = "", int referenceNumber = 0)
        {
            wt = WindowTypes.rc;

            LengthType = lengthType;
            LengthValue = lengthValue;

            HeightType = heightType;
            HeightValue = heightValue;

            FinPitch = finPitch;
            HoldFP = holdFP;
            
            CircuitsValue = circuitsValue;
            ReserveType = reserveType;
            ReserveValue = reserveValue;
            FlowRateDim = flowRateDim;
            AirFlowRateHeater = airFlowRateHeater;
            AirFlowRateCooler = airFlowRateCooler;
            AirInletTempHeater = airInletTempHeater;
            AirInletTempCooler = airInletTempCooler;
            AirInletRHHeater = airInletRHHeater;
            AirInletRHCooler = airInletRHCooler;
            OutletParameter = outletParameter;
            OutlTempCapacityRowsValueHeater = outlTempCapacityRowsValueHeater;
            OutlTempCapacityRowsValueCooler = outlTempCapacityRowsValueCooler;
            EvaporationTemp = evaporationTemp;
            CondensationTempHeater = condensationTempHeater;
            CondensationTempCooler = condensationTempCooler;
            SubcoolingHeater = subcoolingHeater;
            SubcoolingCooler = subcoolingCooler;
            Superheating = superheating;
            HotGasTemperature = hotGasTemperature;
            RefrigerantType = refrigerantType;

            // AtmPressure is taken near the start of the argument list but assigned here; the
            // order of assignments has no effect, as none reads another field.
            AtmPressure = atmPressure;

            CoilType = coilType;
            FoilType = foilType;
            GeometryType = geometryType;
            Flange = flange;
            ConnectionLength = connectionLength;
            CasingDepthType = casingDepthType;
            CasingDepth = casingDepth;
            FlowVariant = flowVariant;
            InspectSide = inspectSide;
            StepsConfiguration = stepsConfiguration;
            CircuitingByCapacity = circuitingByCapacity;
            StepsCapacity = stepsCapacity;
            AddFlange = addFlange;

            // UserName and ReferenceNumber are declared outside this class and default to an empty
            // string and 0 when the caller omits them.
            UserName = userName;
            ReferenceNumber = referenceNumber;            
        }
    }
}
