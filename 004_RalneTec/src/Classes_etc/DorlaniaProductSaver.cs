/*
 * Captures one full input set as a DataContract subclass of ProjectSaver: the constructor copies
 * every argument into a same-named field, sets wt to WindowTypes.ap and fills the inherited
 * UserName and ReferenceNumber. A DataContractSerializer writes the DataMember fields, and since
 * it does not run this constructor when reading, any member absent from the stream keeps its
 * type's default.
 */
using System.Runtime.Serialization;

namespace RalneTec.Classes_etc
{
    [DataContract()]
    public class DorlaniaProductSaver : ProjectSaver
    {
        /// <summary>
        /// EmitDefaultValue = false drops a member whose value equals its type's default, so an int
        /// of 0 or a null string is not written and, on reading, stays 0 or null because the field
        /// is never assigned.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public int ProductGroup;
        [DataMember(EmitDefaultValue = false)]
        public int DorlaniaProductsList;
        [DataMember(EmitDefaultValue = false)]
        public int FlowRateDim;
        /// <summary>
        /// Numeric inputs are held as strings, so nothing here parses or range-checks them;
        /// whatever text the caller passes, including empty text, is stored and written as is.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public string AirFlowRate;
        /// <summary>
        /// Most inputs come as a pair of a plain field and a matching Heating field, so one object
        /// carries both sets; the constructor fills both sides whatever HeatingMode holds.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public string AirFlowRateHeating;
        [DataMember(EmitDefaultValue = false)]
        public string AirInletTemp;
        [DataMember(EmitDefaultValue = false)]
        public string AirInletTempHeating;
        [DataMember(EmitDefaultValue = false)]
        public string AirInletRH;
        [DataMember(EmitDefaultValue = false)]
        public string AirInletRHHeating;
        [DataMember(EmitDefaultValue = false)]
        public int OutletParameter;
        [DataMember(EmitDefaultValue = false)]
        public string OutlTempCapacityRowsValue;
        [DataMember(EmitDefaultValue = false)]
        public string OutlTempCapacityRowsValueHeating;
        [DataMember(EmitDefaultValue = false)]
        public string WaterInletTemp;
        [DataMember(EmitDefaultValue = false)]
        public string WaterInletTempHeating;
        [DataMember(EmitDefaultValue = false)]
        public int WaterOutParameter;
        [DataMember(EmitDefaultValue = false)]
        public string WaterOutValue;
        [DataMember(EmitDefaultValue = false)]
        public string WaterOutValueHeating;
        [DataMember(EmitDefaultValue = false)]
        public int FluidType;
        [DataMember(EmitDefaultValue = false)]
        public string GlycolRatio;
        [DataMember(EmitDefaultValue = false)]
        public string AtmPressure;
        [DataMember(EmitDefaultValue = false)]
        public string EvaporationTempHeating;
        [DataMember(EmitDefaultValue = false)]
        public string CondensationTemp;
        [DataMember(EmitDefaultValue = false)]
        public string CondensationTempHeating;
        [DataMember(EmitDefaultValue = false)]
        public string SubcoolingTemp;
        [DataMember(EmitDefaultValue = false)]
        public string SubcoolingTempHeating;
        [DataMember(EmitDefaultValue = false)]
        public string SuperheatingTemp;
        [DataMember(EmitDefaultValue = false)]
        public string HotGasTempHeating;
        [DataMember(EmitDefaultValue = false)]
        public int RefrigerantType;
        [DataMember(EmitDefaultValue = false)]
        public int InspectionSide;
        /// <summary>
        /// For bool? the default is null, not false, so false and true are both written and only
        /// null is left out; an object read from a stream without this member has null here even
        /// though the constructor defaults to false.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public bool? HeatingMode;


        /// <summary>
        /// Every argument is positional except the last three; userName, referenceNumber and
        /// heatingMode default to an empty string, 0 and false when a caller omits them.
        /// </summary>
        public DorlaniaProductSaver(int productGroup, int dorlaniaProductsList,
            int flowRateDim,
            string airFlowRate, string airFlowRateHeating,
            string airInletTemp, string airInletTempHeating,
            string airInletRH, string airInletRHHeating,
            int outletParameter, string outlTempCapacityRowsValue, string outlTempCapacityRowsValueHeating,
            string waterInletTemp, string waterInletTempHeating, 
            int waterOutParameter, string waterOutValue, string waterOutValueHeating,
            int fluidType, string glycolRatio,
            string atmPressure,
            string evaporationTempHeating,
            string condensationTemp, string condensationTempHeating,
            string subcoolingTemp, string subcoolingTempHeating,
            string superheatingTemp, string hotGasTempHeating,
            int refrigerantType,
            int inspectionSide,
            string userName = "", int referenceNumber = 0, bool? heatingMode = false)
        {
            wt = WindowTypes.ap;

            ProductGroup = productGroup;
            DorlaniaProductsList = dorlaniaProductsList;
            FlowRateDim = flowRateDim;
            AirFlowRate = airFlowRate;
            AirFlowRateHeating = airFlowRateHeating;
            AirInletTemp = airInletTemp;
            AirInletTempHeating = airInletTempHeating;
            AirInletRH = airInletRH;
            AirInletRHHeating = airInletRHHeating;
            OutletParameter = outletParameter;
            OutlTempCapacityRowsValue = outlTempCapacityRowsValue;
            OutlTempCapacityRowsValueHeating = outlTempCapacityRowsValueHeating;
            WaterInletTemp = waterInletTemp;
            WaterInletTempHeating = waterInletTempHeating;
            WaterOutParameter = waterOutParameter;
            WaterOutValue = waterOutValue;
            WaterOutValueHeating = waterOutValueHeating;
            FluidType = fluidType;
            GlycolRatio = glycolRatio;
            AtmPressure = atmPressure;
            EvaporationTempHeating = evaporationTempHeating;
            CondensationTemp = condensationTemp;
            CondensationTempHeating = condensationTempHeating;
            SubcoolingTemp = subcoolingTemp;
            SubcoolingTempHeating = subcoolingTempHeating;
            SuperheatingTemp = superheatingTemp;
            HotGasTempHeating = hotGasTempHeating;
            RefrigerantType = refrigerantType;
            InspectionSide = inspectionSide;

            // UserName and ReferenceNumber are not declared in this class but inherited; no
            // assignment here reads another field, so the order of these steps carries no meaning.
            UserName = userName;
            ReferenceNumber = referenceNumber;
            HeatingMode = heatingMode;
        }
    }
}
