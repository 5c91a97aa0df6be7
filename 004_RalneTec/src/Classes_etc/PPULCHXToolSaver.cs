/*
 * Stores six inputs of one tool as a DataContract subclass of ProjectSaver; the constructor sets
 * wt to WindowTypes.pl and copies each argument into its field.
 */
using System.Runtime.Serialization;

namespace RalneTec.Classes_etc
{
    [DataContract()]
    public class PPULCHXToolSaver : ProjectSaver
    {
        [DataMember(EmitDefaultValue = false)]
        public string FlowRateValue;        
        [DataMember(EmitDefaultValue = false)]
        public string HydrPD1;
        [DataMember(EmitDefaultValue = false)]
        public string HydrPD2;
        [DataMember(EmitDefaultValue = false)]
        public int OperType;
        [DataMember(EmitDefaultValue = false)]
        public int InspectionSide;
        /// <summary>
        /// With EmitDefaultValue = false a false WithCasing is not written, so only true appears in
        /// output, and a missing member reads back as false.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public bool WithCasing;


        public PPULCHXToolSaver(string flowRateValue, string hydrPD1, string hydrPD2, int operType, int inspectionSide, bool withCasing)
        {
            wt = WindowTypes.pl;

            FlowRateValue = flowRateValue;
            HydrPD1 = hydrPD1;
            HydrPD2 = hydrPD2;
            OperType = operType;
            InspectionSide = inspectionSide;
            WithCasing = withCasing;
        }
    }
}
