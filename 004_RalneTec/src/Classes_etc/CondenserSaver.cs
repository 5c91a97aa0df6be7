/*
 * Holds the inputs for one coil selection with a single air side and refrigerant-side values:
 * condensation temperature, subcooling, hot gas temperature and refrigerant type. It is a data
 * contract, so a DataContract serializer can save and restore it. The constructor copies each
 * argument into the matching public field and tags the instance with WindowTypes.cc. Members
 * marked EmitDefaultValue false are dropped from the output when they hold 0, false or null. When
 * reading, the serializer skips the constructor, so missing members come back as defaults.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Policy;

namespace RalneTec.Classes_etc
{
    /// <summary>
    /// This is the same DataContract attribute used by the sibling savers, only written fully
    /// qualified. Only DataMember fields are serialized, each keyed by its field name.
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public class CondenserSaver : ProjectSaver
    {
        [DataMember(EmitDefaultValue = false)] public int LengthType;
        [DataMember(EmitDefaultValue = false)] public String LengthValue;
        [DataMember(EmitDefaultValue = false)] public int HeightType;
        [DataMember(EmitDefaultValue = false)] public String HeightValue;
        [DataMember(EmitDefaultValue = false)] public int FinPitch;
        [DataMember(EmitDefaultValue = false)] public bool HoldFP;
        [DataMember(EmitDefaultValue = false)] public int NoOfCircuitsPD;
        [DataMember(EmitDefaultValue = false)] public int CircuitsValue;
        [DataMember(EmitDefaultValue = false)] public String PDValue;
        [DataMember(EmitDefaultValue = false)] public int ReserveType;
        [DataMember(EmitDefaultValue = false)] public String ReserveValue;
        [DataMember(EmitDefaultValue = false)] public int FlowRateDim;
        [DataMember(EmitDefaultValue = false)] public String AirFlowRate;
        [DataMember(EmitDefaultValue = false)] public String AirInletTemp;
        [DataMember(EmitDefaultValue = false)] public String AirInletRH;
        [DataMember(EmitDefaultValue = false)] public int OutletParameter;
        /// <summary>
        /// OutletParameter is an int, while this value is free text. Nothing here ties the text to
        /// the selected parameter.
        /// </summary>
        [DataMember(EmitDefaultValue = false)] public String OutlTempCapacityRowsValue;
        [DataMember(EmitDefaultValue = false)] public String CondensationTemp;
        [DataMember(EmitDefaultValue = false)] public String Subcooling;
        [DataMember(EmitDefaultValue = false)] public String HotGasTemp;
        [DataMember(EmitDefaultValue = false)] public int RefrigerantType;
        [DataMember(EmitDefaultValue = false)] public string AtmPressure;
        [DataMember(EmitDefaultValue = false)] public int CoilType;
        [DataMember(EmitDefaultValue = false)] public int GeometryType;
        [DataMember(EmitDefaultValue = false)] public int Flange;
        [DataMember(EmitDefaultValue = false)] public string ConnectionLength;
        [DataMember(EmitDefaultValue = false)] public int CasingDepthType;
        [DataMember(EmitDefaultValue = false)] public String CasingDepth;
        [DataMember(EmitDefaultValue = false)] public int FlowVariant;
        [DataMember(EmitDefaultValue = false)] public int InspectSide;
        [DataMember(EmitDefaultValue = false)] public int FoilType;
        /// <summary>
        /// StepsConfiguration and CircuitingByCapacity are plain ints, so a 0 for either is left
        /// out of the output.
        /// </summary>
        [DataMember(EmitDefaultValue = false)] public int StepsConfiguration;
        [DataMember(EmitDefaultValue = false)] public int CircuitingByCapacity;
        /// <summary>
        /// A null array is omitted. An empty array is not a default, so it is written as an empty
        /// list, and null elements inside the array are written individually.
        /// </summary>
        [DataMember(EmitDefaultValue = false)] public String[] StepsCapacity;
        [DataMember(EmitDefaultValue = false)] public int AddFlange;

        /// <summary>
        /// The parameter order does not follow the field order: atmPressure comes right after
        /// pdValue here but appears much later among the fields. Since many neighbouring arguments
        /// are strings, a misordered call still compiles.
        /// </summary>
        public CondenserSaver(int lengthType, string lengthValue, int heightType, string heightValue, int finPitch, bool holdFP, int noOfCircuitsPD, int circuitsValue, string pdValue,
            string atmPressure, int reserveType, string reserveValue, int flowRateDim, string airFlowRate, string airInletTemp, string airInletRH, int outletParameter, string outlTempCapacityRowsValue,
            string condensationTemp, string subcooling, string hotGasTemp, int refrigerantType, int coilType, int geometryType, int flange, string connectionLength, int casingDepthType, 
            string casingDepth, int flowVariant, int inspectSide, int foilType, int stepsConfiguration, int circuitingByCapacity, String[] stepsCapacity, int addFlange = 0, string userName = "", int referenceNumber = 0)
        {
            // Fixes the inherited wt to WindowTypes.cc, setting this saver apart from the other
            // savers, which assign their own values.
            wt = WindowTypes.cc;
            LengthType = lengthType;
            LengthValue = lengthValue;
            HeightType = heightType;
            HeightValue = heightValue;
            FinPitch = finPitch;
            HoldFP = holdFP;
            NoOfCircuitsPD = noOfCircuitsPD;
            CircuitsValue = circuitsValue;
            PDValue = pdValue;
            ReserveType = reserveType;
            ReserveValue = reserveValue;
            FlowRateDim = flowRateDim;
            AirFlowRate = airFlowRate;
            AirInletTemp = airInletTemp;
            AirInletRH = airInletRH;
            OutletParameter = outletParameter;
            OutlTempCapacityRowsValue = outlTempCapacityRowsValue;
            CondensationTemp = condensationTemp;
            Subcooling = subcooling;
            HotGasTemp = hotGasTemp;
            RefrigerantType = refrigerantType;
            AtmPressure = atmPressure;
            CoilType = coilType;
            // FoilType is assigned out of field order. This has no effect, because each line
            // writes a distinct field and the serialized order is alphabetical.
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
            // The array reference is stored, not copied, so later changes the caller makes to its
            // array show up in what this instance serializes.
            StepsCapacity = stepsCapacity;
            AddFlange = addFlange;
            // Both values are inherited. When omitted, they default to an empty string and 0.
            UserName = userName;
            ReferenceNumber = referenceNumber;
        }
    }
}
