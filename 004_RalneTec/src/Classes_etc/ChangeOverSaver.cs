/*
 * Holds the inputs for one coil selection as a data contract, so a DataContract serializer can
 * write it out and read it back. Most air and water values come in heater and cooler pairs, while
 * dimensions, fin pitch, circuiting, fluid and casing settings are single values. The constructor
 * copies each argument into the field of the same name and tags the instance with WindowTypes.co.
 * The inherited UserName and ReferenceNumber come from the optional trailing parameters. Members
 * marked EmitDefaultValue false are left out of the output when they hold 0, false or null. When
 * reading, the serializer does not run this constructor, so any member absent from the data keeps
 * its type's default.
 */
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Security.Cryptography;

namespace RalneTec.Classes_etc
{
    /// <summary>
    /// Serialization is opt-in: only members carrying DataMember are written. No Name or Order is
    /// given, so each field's own name is its key, and members are written alphabetically after the
    /// base class's members. Renaming a field therefore changes its stored key, and data saved
    /// under the old name will no longer fill it.
    /// </summary>
    [DataContract]
    public class ChangeOverSaver : ProjectSaver 
    {
        /// <summary>
        /// Numeric settings are stored exactly as passed, with no range check. A value of 0 is
        /// omitted from the output, so a reader cannot tell an explicit 0 from a value that was
        /// never set.
        /// </summary>
        [DataMember(EmitDefaultValue = false)] public int LengthType;
        /// <summary>
        /// Text values are kept as the caller's unparsed strings. A null is omitted when writing,
        /// but an empty string is not a default value and is written out.
        /// </summary>
        [DataMember(EmitDefaultValue = false)] public String LengthValue;
        [DataMember(EmitDefaultValue = false)] public int HeightType;
        [DataMember(EmitDefaultValue = false)] public String HeightValue;
        [DataMember(EmitDefaultValue = false)] public int FinPitch;
        /// <summary>
        /// False is the bool default, so only a true HoldFP appears in saved output.
        /// </summary>
        [DataMember(EmitDefaultValue = false)] public bool HoldFP;
        [DataMember(EmitDefaultValue = false)] public int NoOfCircuitsPD;
        [DataMember(EmitDefaultValue = false)] public int CircuitsValue;
        [DataMember(EmitDefaultValue = false)] public String PDValue;
        [DataMember(EmitDefaultValue = false)] public int CoilConnection;
        [DataMember(EmitDefaultValue = false)] public string AtmPressure;
        [DataMember(EmitDefaultValue = false)] public int ReserveType;
        [DataMember(EmitDefaultValue = false)] public String ReserveValue;
        [DataMember(EmitDefaultValue = false)] public int FlowRateDim;
        [DataMember(EmitDefaultValue = false)] public String AirFlowRateHeater;
        [DataMember(EmitDefaultValue = false)] public String AirFlowRateCooler;
        [DataMember(EmitDefaultValue = false)] public String AirInletTempHeater;
        [DataMember(EmitDefaultValue = false)] public String AirInletTempCooler;
        [DataMember(EmitDefaultValue = false)] public String AirInletRHHeater;
        [DataMember(EmitDefaultValue = false)] public String AirInletRHCooler;
        [DataMember(EmitDefaultValue = false)] public int OutletParameter;
        [DataMember(EmitDefaultValue = false)] public String OutlTempCapacityRowsValueHeater;
        [DataMember(EmitDefaultValue = false)] public String OutlTempCapacityRowsValueCooler;
        [DataMember(EmitDefaultValue = false)] public String WaterInletTempHeater;
        [DataMember(EmitDefaultValue = false)] public String WaterInletTempCooler;
        [DataMember(EmitDefaultValue = false)] public int WaterOutParameter;
        [DataMember(EmitDefaultValue = false)] public String WaterOutValueHeater;
        [DataMember(EmitDefaultValue = false)] public String WaterOutValueCooler;
        [DataMember(EmitDefaultValue = false)] public int FluidType;
        [DataMember(EmitDefaultValue = false)] public string GlycolRatio;
        [DataMember(EmitDefaultValue = false)] public int CoilType;
        [DataMember(EmitDefaultValue = false)] public int GeometryType;
        [DataMember(EmitDefaultValue = false)] public int Flange;
        [DataMember(EmitDefaultValue = false)] public string ConnectionLength;
        [DataMember(EmitDefaultValue = false)] public int FreezSensor;
        [DataMember(EmitDefaultValue = false)] public int CasingDepthType;
        [DataMember(EmitDefaultValue = false)] public String CasingDepth;
        [DataMember(EmitDefaultValue = false)] public int FlowVariant;
        [DataMember(EmitDefaultValue = false)] public int InspectSide;
        [DataMember(EmitDefaultValue = false)] public int FoilType;
        /// <summary>
        /// The constructor's optional addFlange is 0 when the caller omits it, and 0 is omitted
        /// when writing. Such a call therefore produces output without this member.
        /// </summary>
        [DataMember(EmitDefaultValue = false)] public int AddFlange;
        


        /// <summary>
        /// Arguments are positional, and long runs share a type, for example the heater and cooler
        /// string pairs. Swapping two adjacent arguments still compiles but silently stores the
        /// values in each other's fields. Note that coilConnection and atmPressure sit between
        /// pdValue and reserveType here, so match callers against the parameter names.
        /// </summary>
        public ChangeOverSaver(int lengthType, string lengthValue, int heightType, string heightValue,
            int finPitch, bool holdFP, int noOfCircuitsPD, int circuitsValue, string pdValue, int coilConnection, string atmPressure,
            int reserveType, string reserveValue, int flowRateDim, string airFlowRateHeater, string airFlowRateCooler, string airInletTempHeater,
            string airInletTempCooler, string airInletRHHeater, string airInletRHCooler, int outletParameter, string outlTempCapacityRowsValueHeater,
            string outlTempCapacityRowsValueCooler, string waterInletTempHeater, string waterInletTempCooler, int waterOutParameter,
            string waterOutValueHeater, string waterOutValueCooler, int fluidType, string glycolRatio, int coilType, int geometryType, int flange,
            string connectionLength, int freezSensor, int casingDepthType, string casingDepth, int flowVariant, int inspectSide,
            int foilType, int addFlange = 0, string userName = "", int referenceNumber = 0)
        {
            // wt is inherited from ProjectSaver and is the only field set to a fixed value rather
            // than an argument. Each saver class in this folder assigns a different WindowTypes
            // value here.
            wt = WindowTypes.co;
            LengthType = lengthType;
            LengthValue = lengthValue;
            HeightType = heightType;
            HeightValue = heightValue;
            FinPitch = finPitch;
            HoldFP = holdFP;
            NoOfCircuitsPD = noOfCircuitsPD;
            CircuitsValue = circuitsValue;
            PDValue = pdValue;
            CoilConnection = coilConnection;
            AtmPressure = atmPressure;
            ReserveType = reserveType; 
            ReserveValue = reserveValue;
            FlowRateDim = flowRateDim;
            // Heater and cooler values are assigned as independent pairs, and nothing here checks
            // that both members of a pair are supplied.
            AirFlowRateHeater = airFlowRateHeater;
            AirFlowRateCooler = airFlowRateCooler;
            AirInletTempHeater = airInletTempHeater;
            AirInletTempCooler = airInletTempCooler;
            AirInletRHHeater = airInletRHHeater;
            AirInletRHCooler = airInletRHCooler;
            OutletParameter = outletParameter;
            OutlTempCapacityRowsValueHeater = outlTempCapacityRowsValueHeater;
            OutlTempCapacityRowsValueCooler = outlTempCapacityRowsValueCooler;
            WaterInletTempHeater = waterInletTempHeater;
            WaterInletTempCooler = waterInletTempCooler;
            WaterOutParameter = waterOutParameter;
            WaterOutValueHeater = waterOutValueHeater;
            WaterOutValueCooler = waterOutValueCooler;
            FluidType = fluidType;
            GlycolRatio = glycolRatio;
            CoilType = coilType;
            GeometryType = geometryType;
            Flange = flange;
            ConnectionLength = connectionLength;
            FreezSensor = freezSensor;
            CasingDepthType = casingDepthType;
            CasingDepth = casingDepth;
            FlowVariant = flowVariant;
            InspectSide = inspectSide;
            FoilType = foilType;
            AddFlange = addFlange;
            // UserName and ReferenceNumber belong to ProjectSaver. Callers that omit them store an
            // empty string and 0.
            UserName = userName;
            ReferenceNumber = referenceNumber;
        }
    }
}
