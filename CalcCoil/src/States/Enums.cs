namespace CalcCoil.States
{
    /// <summary>User's calculation level (setting CalcLevel); 1 and 2 select the "p" and "s" prefixes of the selection number.</summary>
    public enum CalculationLevel
    {
        None = 0,
        PreSelection = 1,
        Selection = 2
    }

    /// <summary>Coil type, as the coil-type combo index (0-7).</summary>
    public enum CoilType
    {
        M1 = 0,
        /// <summary>M1 with condensate tray (cwt).</summary>
        M1_CWT = 1,
        /// <summary>M1 with drop eliminator (cde).</summary>
        M1_CDE = 2,
        M2 = 3,
        M3 = 4,
        M4 = 5,
        M5 = 6,
        /// <summary>M1 in a casing housing.</summary>
        M1_CH = 7
    }

    /// <summary>Tube/fin geometry, as the geometry combo index.</summary>
    public enum GeometryType
    {
        G1 = 0,
        G2 = 1,
        G3 = 2,
        Hygienic6mm = 3,
        Hygienic6mmSlim = 4,
        /// <summary>The library chooses the geometry.</summary>
        Auto = 5
    }

    /// <summary>Heat-transfer fluid, as the fluid combo index.</summary>
    public enum GlycolType
    {
        Water = 0,
        EthyleneGlycolVol = 1,
        EthyleneGlycolMass = 2,
        PropyleneGlycolVol = 3,
        PropyleneGlycolMass = 4,
        HyCool30 = 5,
        Freezium60 = 6,
        EthanolVol = 7,
        EthanolMass = 8
    }

    /// <summary>Refrigerant; the member names are the display names.</summary>
    public enum RefrigerantType
    {
        R410A = 0,
        R134a = 1,
        R407C = 2,
        R22 = 3,
        R290 = 4,
        R32 = 5,
        R404A = 6,
        R507A = 7,
        R1234ze = 8,
        R1234yf = 9,
        R513A = 10,
        R454B = 11,
        R448A = 12,
        R449A = 13
    }

    /// <summary>Refrigerant step layout (1, 2, 2, 3, 4, 6 steps for 0-5).</summary>
    public enum RefrigerantStepsConfiguration
    {
        OneStepWithOneHeader = 0,
        TwoStepsInterlaced = 1,
        TwoStepsWithTopAndBottomHeaders = 2,
        ThreeStepsInterlaced = 3,
        FourStepsMixedControl = 4,
        SixStepsMixedControl = 5,
        ManualStepsConfiguration = 6
    }

    /// <summary>Inspection side, as the inspection-side combo index.</summary>
    public enum InspectionSide
    {
        IS1 = 0,
        IS2 = 1,
        IS5 = 2
    }

    /// <summary>Reserve requirement: surface or capacity reserve in %, or none.</summary>
    public enum ReserveType
    {
        Surface = 0,
        Capacity = 1,
        Off = 2
    }

    /// <summary>Return-flow temperature sensor.</summary>
    public enum ReturnFlowTempSensor
    {
        No = 0,
        NEW_WATER = 1
    }
}
