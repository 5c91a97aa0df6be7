/*
 * Defines the objects a project window's inputs are saved as through DataContractSerializer.
 * ProjectSaver carries the window type, a reference number and a user name. Its KnownType list
 * lets data written from any listed subclass be read back through the base type. WaterCoilSaver
 * adds a long flat set of ints, bools and strings, all filled at once by its constructor.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace RalneTec.Classes_etc
{
    /// <summary>
    /// Without an entry here, reading or writing a derived object through a ProjectSaver-typed
    /// reference fails with a SerializationException, so a new saver subclass needs its own
    /// KnownType.
    /// </summary>
    [DataContract]
    [KnownType(typeof(WaterCoilSaver))]
    [KnownType(typeof(ChangeOverSaver))]
    [KnownType(typeof(RunAroundSaver))]
    [KnownType(typeof(CondenserSaver))]
    [KnownType(typeof(EvaporatorSaver))]
    [KnownType(typeof(ReversibleSaver))]
    [KnownType(typeof(PPUToolSaver))]
    [KnownType(typeof(PPULCHXToolSaver))]
    [KnownType(typeof(CircuitingToolSaver))]
    [KnownType(typeof(DorlaniaProductSaver))]
    public class ProjectSaver
    {
        /// <summary>
        /// Base members have no EmitDefaultValue setting, so they are always written, even as 0 or
        /// null.
        /// </summary>
        [DataMember]
        public WindowTypes wt;
        [DataMember]
        public int ReferenceNumber;
        [DataMember]
        public string UserName;
    }

    [DataContract]
    public class WaterCoilSaver : ProjectSaver
    {
        /// <summary>
        /// EmitDefaultValue = false omits a member equal to its type default (0, false, null); on
        /// reading, a missing member stays at that default, so a stored 0 and an absent value look
        /// the same.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public int LengthType;
        /// <summary>
        /// Only null is a string's default, so an empty string is still written.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public string LengthValue;
        [DataMember(EmitDefaultValue = false)]
        public int HeightType;
        [DataMember(EmitDefaultValue = false)]
        public string HeightValue;
        [DataMember(EmitDefaultValue = false)]
        public int FinPitchType;
        [DataMember(EmitDefaultValue = false)]
        public int FinPitch;
        [DataMember(EmitDefaultValue = false)]
        public bool HoldFP;
        [DataMember(EmitDefaultValue = false)]
        public int NoOfCircuitsPD;
        [DataMember(EmitDefaultValue = false)]
        public int CircuitsValue;
        [DataMember(EmitDefaultValue = false)]
        public string PDValue;
        [DataMember(EmitDefaultValue = false)]
        public int CoilConnection;
        [DataMember(EmitDefaultValue = false)]
        public string AtmPressure;
        [DataMember(EmitDefaultValue = false)]
        public int ReserveType;
        [DataMember(EmitDefaultValue = false)]
        public string ReserveValue;
        [DataMember(EmitDefaultValue = false)]
        public int FlowRateDim;
        [DataMember(EmitDefaultValue = false)]
        public string AirFlowRate;
        [DataMember(EmitDefaultValue = false)]
        public string AirInletTemp;
        [DataMember(EmitDefaultValue = false)]
        public string AirInletRH;
        [DataMember(EmitDefaultValue = false)]
        public int OutletParameter;
        [DataMember(EmitDefaultValue = false)]
        public string OutlTempCapacityRowsValue;
        [DataMember(EmitDefaultValue = false)]
        public string WaterInletTemp;
        [DataMember(EmitDefaultValue = false)]
        public int WaterOutParameter;
        [DataMember(EmitDefaultValue = false)]
        public string WaterOutValue;
        [DataMember(EmitDefaultValue = false)]
        public int FluidType;
        [DataMember(EmitDefaultValue = false)]
        public string GlycolRatio;
        [DataMember(EmitDefaultValue = false)]
        public int CoilType;
        [DataMember(EmitDefaultValue = false)]
        public int GeometryType;
        [DataMember(EmitDefaultValue = false)]
        public int Flange;
        [DataMember(EmitDefaultValue = false)]
        public string ConnectionLength;
        [DataMember(EmitDefaultValue = false)]
        public int FreezSensor;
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
        public int AddFlange;

        /// <summary>
        /// DataContractSerializer does not call this constructor when reading, so on load every
        /// member, wt included, comes only from the data; here each argument is copied into its
        /// same-named member.
        /// </summary>
        public WaterCoilSaver(int lengthType, string lengthValue, int heightType, string heightValue, int finPitchType, int finPitch, bool holdFP, int noOfCircuitsPD, int circuitsValue, string pdValue, int coilConnection, string atmPressure,
            int reserveType, string reserveValue, int flowRateDim, string airFlowRate, string airInletTemp, string airInletRH, int outletParameter, string outlTempCapacityRowsValue, string waterInletTemp, int waterOutParameter, string waterOutValue, int fluidType, string glycolRatio, int coilType, int geometryType, int flange,
            string connectionLength, int freezSensor, int casingDepthType, string casingDepth, int flowVariant, int inspectSide, int foilType, int addFlange = 0, string userName = "", int referenceNumber = 0)
        {
            // Always wc when built in code; only data read back can carry another window type.
            this.wt = WindowTypes.wc;
            this.LengthType = lengthType;
            this.LengthValue = lengthValue;
            this.HeightType = heightType;
            this.HeightValue = heightValue;
            this.FinPitchType = finPitchType;
            this.FinPitch = finPitch;
            this.HoldFP = holdFP;
            this.NoOfCircuitsPD = noOfCircuitsPD;
            this.CircuitsValue = circuitsValue;
            this.PDValue = pdValue;
            this.CoilConnection = coilConnection;
            this.AtmPressure = atmPressure;
            this.ReserveType = reserveType;
            this.ReserveValue = reserveValue;
            this.FlowRateDim = flowRateDim;
            this.AirFlowRate = airFlowRate;
            this.AirInletTemp = airInletTemp;
            this.AirInletRH = airInletRH;
            this.OutletParameter = outletParameter;
            this.OutlTempCapacityRowsValue = outlTempCapacityRowsValue;
            this.WaterInletTemp = waterInletTemp;
            this.WaterOutParameter = waterOutParameter;
            this.WaterOutValue = waterOutValue;
            this.FluidType = fluidType;
            this.GlycolRatio = glycolRatio;
            this.CoilType = coilType;
            this.GeometryType = geometryType;
            this.Flange = flange;
            this.ConnectionLength = connectionLength;
            this.FreezSensor = freezSensor;
            this.CasingDepthType = casingDepthType;
            this.CasingDepth = casingDepth;
            this.FlowVariant = flowVariant;
            this.InspectSide = inspectSide;
            this.FoilType = foilType;
            // addFlange, userName and referenceNumber are optional (0, empty, 0); with the
            // default, AddFlange is left out of the output.
            this.AddFlange = addFlange;
            this.UserName = userName;
            this.ReferenceNumber = referenceNumber;
        }
    }
}
