/*
 * Holds the inputs for a paired supply and exhaust coil setup as a data contract, so a
 * DataContract serializer can save and reload it. Most geometry, air and coil values exist once
 * per side. LengthType, HeightType, CasingDepthType, OutletParameter, the water settings and the
 * fluid are shared by both sides. The constructor copies arguments into the matching fields, tags
 * the instance with WindowTypes.ra, and fills the inherited UserName and ReferenceNumber. Unlike
 * the other savers, a few members use EmitDefaultValue true, so they are written even when they
 * hold 0 or null.
 */
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Security.Cryptography;

namespace RalneTec.Classes_etc
{
    /// <summary>
    /// Only DataMember fields are serialized, keyed by field name and written alphabetically after
    /// the base class's members. The supply and exhaust pairs therefore end up apart in the output.
    /// </summary>
    [DataContract]
    public class RunAroundSaver: ProjectSaver
    {
        /// <summary>
        /// One length type applies to both LengthValueSupply and LengthValueExhaust. The two sides
        /// cannot use different length types.
        /// </summary>
        [DataMember(EmitDefaultValue = false)] public int LengthType;
        [DataMember(EmitDefaultValue = false)] public String LengthValueSupply;
        [DataMember(EmitDefaultValue = false)] public String LengthValueExhaust;
        [DataMember(EmitDefaultValue = false)] public int HeightType;
        [DataMember(EmitDefaultValue = false)] public String HeightValueSupply;
        [DataMember(EmitDefaultValue = false)] public String HeightValueExhaust;
        [DataMember(EmitDefaultValue = false)] public int FinPitchSupply;
        [DataMember(EmitDefaultValue = false)] public int FinPitchExhaust;
        /// <summary>
        /// EmitDefaultValue true makes a circuit count of 0 appear as an explicit 0 rather than a
        /// missing key. This differs from the neighbouring fields, where 0 is dropped.
        /// </summary>
        [DataMember(EmitDefaultValue = true)] public int CircuitsValueSupply;
        [DataMember(EmitDefaultValue = true)] public int CircuitsValueExhaust;
        [DataMember(EmitDefaultValue = false)] public int CoilConnection;
        [DataMember(EmitDefaultValue = false)] public String AtmPressure;
        [DataMember(EmitDefaultValue = false)] public int FlowRateDim;
        [DataMember(EmitDefaultValue = false)] public String AirFlowRateSupply;
        [DataMember(EmitDefaultValue = false)] public String AirFlowRateExhaust;
        [DataMember(EmitDefaultValue = false)] public String AirInletTempSupply;
        [DataMember(EmitDefaultValue = false)] public String AirInletTempExhaust;
        [DataMember(EmitDefaultValue = false)] public String AirInletRHSupply;
        [DataMember(EmitDefaultValue = false)] public String AirInletRHExhaust;
        [DataMember(EmitDefaultValue = false)] public int OutletParameter;
        [DataMember(EmitDefaultValue = false)] public String OutlTempCapacityRowsValueSupply;
        /// <summary>
        /// Only the exhaust value uses EmitDefaultValue true. A null exhaust value is written as an
        /// explicit null, while a null OutlTempCapacityRowsValueSupply is left out entirely.
        /// </summary>
        [DataMember(EmitDefaultValue = true)] public String OutlTempCapacityRowsValueExhaust;
        /// <summary>
        /// The water inlet temperature and water flow are single type-and-value pairs shared by
        /// both sides, not split into supply and exhaust.
        /// </summary>
        [DataMember(EmitDefaultValue = false)] public int WaterInletTempType;
        [DataMember(EmitDefaultValue = false)] public string WaterInletTempValue;
        [DataMember(EmitDefaultValue = false)] public int WaterFlowType;
        [DataMember(EmitDefaultValue = false)] public string WaterFlowValue;
        [DataMember(EmitDefaultValue = false)] public int FluidType;
        [DataMember(EmitDefaultValue = false)] public string GlycolRatio;
        [DataMember(EmitDefaultValue = false)] public int GeometryTypeSupply;
        [DataMember(EmitDefaultValue = false)] public int GeometryTypeExhaust;
        [DataMember(EmitDefaultValue = false)] public int CoilTypeSupply;
        [DataMember(EmitDefaultValue = false)] public int CoilTypeExhaust;
        [DataMember(EmitDefaultValue = false)] public int FlangeSupply;
        [DataMember(EmitDefaultValue = false)] public int FlangeExhaust;
        [DataMember(EmitDefaultValue = false)] public int CasingDepthType;
        [DataMember(EmitDefaultValue = false)] public String CasingDepthSupply;
        [DataMember(EmitDefaultValue = false)] public String CasingDepthExhaust;
        [DataMember(EmitDefaultValue = false)] public int FlowVariantSupply;
        [DataMember(EmitDefaultValue = false)] public int FlowVariantExhaust;
        [DataMember(EmitDefaultValue = false)] public int InspectSideSupply;
        [DataMember(EmitDefaultValue = false)] public int InspectSideExhaust;
        [DataMember(EmitDefaultValue = false)] public int FoilTypeSupply;
        [DataMember(EmitDefaultValue = false)] public int FoilTypeExhaust;
        /// <summary>
        /// The constructor never sets SystemHydraulicPD, so a freshly built instance holds null.
        /// Because EmitDefaultValue is true, that null is written explicitly.
        /// </summary>
        [DataMember(EmitDefaultValue = true)] public string SystemHydraulicPD;
        /// <summary>
        /// The supply and exhaust pressure drops keep the default rule, so null values are omitted.
        /// </summary>
        [DataMember(EmitDefaultValue = false)] public string SupplyHydraulicPD;
        [DataMember(EmitDefaultValue = false)] public string ExhaustHydraulicPD;
        [DataMember(EmitDefaultValue = false)] public int AddFlange;
        

        /// <summary>
        /// Most parameters come in supply-then-exhaust pairs of the same type, so reversing a pair
        /// compiles but swaps the two sides. supplyPD and exhaustPD feed SupplyHydraulicPD and
        /// ExhaustHydraulicPD; no parameter feeds SystemHydraulicPD.
        /// </summary>
        public RunAroundSaver(int lengthType, string lengthValueSupply, string lengthValueExhaust, int heightType, string heightValueSupply, string heightValueExhaust,
            int finPitchSupply, int finPitchExhaust, int circuitsValueSupply, int circuitsValueExhaust, int coilConnection, string atmPressure, int flowRateDim, string airFlowRateSupply,
            string airFlowRateExhaust, string airInletTempSupply, string airInletTempExhaust, string airInletRHSupply, string airInletRHExhaust, int outletParameter,
            string outlTempCapacityRowsValueSupply, string outlTempCapacityRowsValueExhaust, int waterInletTempType, string waterInletTempValue, int waterFlowType, string waterFlowValue,
            int fluidType, string glycolRatio, int coilTypeSupply, int coilTypeExhaust, int geometryTypeSupply, int geometryTypeExhaust, int flangeSupply, int flangeExhaust, int casingDepthType, string casingDepthSupply,
            string casingDepthExhaust, int flowVariantSupply, int flowVariantExhaust, int inspectSideSupply, int inspectSideExhaust, int foilTypeSupply, int foilTypeExhaust,
            string supplyPD, string exhaustPD, int addFlange = 0, string userName = "", int referenceNumber = 0)
        {
            // Fixes the inherited wt to WindowTypes.ra for this saver.
            wt = WindowTypes.ra;
            LengthType = lengthType;
            LengthValueSupply = lengthValueSupply;
            LengthValueExhaust = lengthValueExhaust;
            HeightType = heightType;
            HeightValueSupply = heightValueSupply;
            HeightValueExhaust = heightValueExhaust;
            FinPitchSupply = finPitchSupply;
            FinPitchExhaust = finPitchExhaust;
            // A 0 passed for either circuit count is still stored and, because of its
            // EmitDefaultValue setting, still written.
            CircuitsValueSupply = circuitsValueSupply;
            CircuitsValueExhaust = circuitsValueExhaust;
            CoilConnection = coilConnection;
            AtmPressure = atmPressure;
            FlowRateDim = flowRateDim;
            AirFlowRateSupply = airFlowRateSupply;
            AirFlowRateExhaust = airFlowRateExhaust;
            AirInletTempSupply = airInletTempSupply;
            AirInletTempExhaust = airInletTempExhaust;
            AirInletRHSupply = airInletRHSupply;
            AirInletRHExhaust = airInletRHExhaust;
            OutletParameter = outletParameter;
            OutlTempCapacityRowsValueSupply = outlTempCapacityRowsValueSupply;
            OutlTempCapacityRowsValueExhaust = outlTempCapacityRowsValueExhaust;
            WaterInletTempType = waterInletTempType;
            WaterInletTempValue = waterInletTempValue;
            WaterFlowType = waterFlowType;
            WaterFlowValue = waterFlowValue;
            FluidType = fluidType;
            GlycolRatio = glycolRatio;
            CoilTypeSupply = coilTypeSupply;
            CoilTypeExhaust = coilTypeExhaust;
            GeometryTypeSupply = geometryTypeSupply;
            GeometryTypeExhaust = geometryTypeExhaust;
            FlangeSupply = flangeSupply;
            FlangeExhaust = flangeExhaust;
            CasingDepthType = casingDepthType;
            CasingDepthSupply = casingDepthSupply;
            CasingDepthExhaust = casingDepthExhaust;
            FlowVariantSupply = flowVariantSupply;
            FlowVariantExhaust = flowVariantExhaust;
            InspectSideSupply = inspectSideSupply;
            InspectSideExhaust = inspectSideExhaust;
            FoilTypeSupply = foilTypeSupply;
            FoilTypeExhaust = foilTypeExhaust;
            // The short parameter names map onto the longer field names. These fields use the
            // default rule, so null values are not written.
            SupplyHydraulicPD = supplyPD;
            ExhaustHydraulicPD = exhaustPD;
            AddFlange = addFlange;
            // Inherited members. When the optional arguments are omitted, they get an empty string
            // and 0.
            UserName = userName;
            ReferenceNumber = referenceNumber;
        }
    }
}
