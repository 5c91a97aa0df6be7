/*
 * Holds one coil selection's inputs with a single air side and refrigerant-side values:
 * evaporation temperature, condensation temperature, subcooling, superheating and refrigerant
 * type. It is a data contract, so a DataContract serializer can persist it. Its layout matches
 * CondenserSaver, except that EvaporationTemp and Superheating take the place of HotGasTemp. The
 * constructor copies each argument into the field of the same name and tags the instance with
 * WindowTypes.ec. Members marked EmitDefaultValue false that hold 0, false or null are not
 * written, and they come back as those defaults on reading.
 */
using System;
using System.Runtime.Serialization;

namespace RalneTec.Classes_etc
{
    /// <summary>
    /// Only DataMember fields are part of the stored form. With no explicit names, the field names
    /// are the keys, so renaming one breaks reading data saved earlier.
    /// </summary>
    [DataContract]
    public class EvaporatorSaver : ProjectSaver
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
        [DataMember(EmitDefaultValue = false)] public String OutlTempCapacityRowsValue;
        /// <summary>
        /// All temperature and ratio inputs are strings, stored as passed. No parsing or unit
        /// conversion happens in this class.
        /// </summary>
        [DataMember(EmitDefaultValue = false)] public String EvaporationTemp;
        [DataMember(EmitDefaultValue = false)] public String CondensationTemp;
        [DataMember(EmitDefaultValue = false)] public String Subcooling;
        [DataMember(EmitDefaultValue = false)] public String Superheating;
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
        /// A 0 in StepsConfiguration or CircuitingByCapacity is omitted from the output and reads
        /// back as 0.
        /// </summary>
        [DataMember(EmitDefaultValue = false)] public int StepsConfiguration;
        [DataMember(EmitDefaultValue = false)] public int CircuitingByCapacity;
        /// <summary>
        /// Null is left out of the output, while an empty array is still written. This lets a
        /// reader tell "no steps given" apart from "zero steps".
        /// </summary>
        [DataMember(EmitDefaultValue = false)] public String[] StepsCapacity;
        [DataMember(EmitDefaultValue = false)] public int AddFlange;

        /// <summary>
        /// The four refrigerant strings (evaporationTemp, condensationTemp, subcooling,
        /// superheating) are adjacent and all the same type. Swapping any two in a call compiles
        /// and stores them in the wrong fields.
        /// </summary>
        public EvaporatorSaver(int lengthType, string lengthValue, int heightType, string heightValue, int finPitch, bool holdFP, int noOfCircuitsPD, int circuitsValue, string pdValue,
            string atmPressure, int reserveType, string reserveValue, int flowRateDim, string airFlowRate, string airInletTemp, string airInletRH, int outletParameter, string outlTempCapacityRowsValue,
            string evaporationTemp, string condensationTemp, string subcooling, string superheating, int refrigerantType, int coilType, int geometryType, int flange, string connectionLength, int casingDepthType, 
            string casingDepth, int flowVariant, int inspectSide, int foilType, int stepsConfiguration, int circuitingByCapacity, String[] stepsCapacity, int addFlange = 0, string userName = "", int referenceNumber = 0)
        {
            // Fixes the inherited wt to WindowTypes.ec for this saver type.
            wt = WindowTypes.ec;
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
            EvaporationTemp = evaporationTemp;
            CondensationTemp = condensationTemp;
            Subcooling = subcooling;
            Superheating = superheating;
            RefrigerantType = refrigerantType;
            AtmPressure = atmPressure;
            CoilType = coilType;
            // FoilType is set ahead of GeometryType, unlike the field order. The assignment order
            // has no effect on the result.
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
            // Only the reference is kept, so the saver and the caller share one array until it is
            // serialized.
            StepsCapacity = stepsCapacity;
            AddFlange = addFlange;
            // UserName and ReferenceNumber are inherited from ProjectSaver. Omitted arguments give
            // an empty string and 0.
            UserName = userName;
            ReferenceNumber = referenceNumber;
        }
    }
}
