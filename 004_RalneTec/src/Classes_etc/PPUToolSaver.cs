/*
 * Holds thirteen inputs of one tool as a DataContract subclass of ProjectSaver, for writing and
 * restoring with a DataContractSerializer; the constructor sets wt to WindowTypes.pp, copies each
 * argument into its same-named field and then fills the inherited UserName and ReferenceNumber.
 */
using System.Runtime.Serialization;

namespace RalneTec.Classes_etc
{
    [DataContract()]
    public class PPUToolSaver : ProjectSaver
    {
        /// <summary>
        /// Int selections such as this one are dropped from output when 0 and read back as 0, so a
        /// 0 and an absent member cannot be told apart.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public int FlowRateType;
        /// <summary>
        /// Values are kept as strings with no parsing here; a null string is left out of the output
        /// and restores as null.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public string FlowRateValue;
        [DataMember(EmitDefaultValue = false)]
        public string WaterInletTemp;
        [DataMember(EmitDefaultValue = false)]
        public string WaterOutletTemp;
        [DataMember(EmitDefaultValue = false)]
        public int FluidType;
        [DataMember(EmitDefaultValue = false)]
        public string GlycolRatio;
        [DataMember(EmitDefaultValue = false)]
        public string FluidSidePD;
        [DataMember(EmitDefaultValue = false)]
        public int PressureType;
        [DataMember(EmitDefaultValue = false)]
        public string PressureValue;
        [DataMember(EmitDefaultValue = false)]
        public string TotalLength;
        [DataMember(EmitDefaultValue = false)]
        public string PressureLoss;
        [DataMember(EmitDefaultValue = false)]
        public int ValveType;
        [DataMember(EmitDefaultValue = false)]
        public int InspectionSide;


        /// <summary>
        /// Only userName and referenceNumber are optional, defaulting to an empty string and 0.
        /// </summary>
        public PPUToolSaver(int flowRateType, string flowRateValue,
            string waterInletTemp, string waterOutletTemp,
            int fluidType, string glycolRatio,
            string fluidSidePD, int pressureType, string pressureValue,
            string totalLength, string pressureLoss,
            int valveType, int inspectionSide,
            string userName = "", int referenceNumber = 0)
        {
            wt = WindowTypes.pp;

            FlowRateType = flowRateType;
            FlowRateValue = flowRateValue;
            WaterInletTemp = waterInletTemp;
            WaterOutletTemp = waterOutletTemp;
            FluidType = fluidType;
            GlycolRatio = glycolRatio;
            FluidSidePD = fluidSidePD;
            PressureType = pressureType;
            PressureValue = pressureValue;
            TotalLength = totalLength;
            PressureLoss = pressureLoss;
            ValveType = valveType;
            InspectionSide = inspectionSide;

            UserName = userName;
            ReferenceNumber = referenceNumber;
        }
    }
}
