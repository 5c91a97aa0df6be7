namespace CalcCoil.FluidBehaviour
{
    /// <summary>Vapour-compression cycle points of a refrigerant coil calculation.</summary>
    public class RefrigerationCycle
    {
        /// <summary>Saturation point at the condensing pressure.</summary>
        public CyclePoint Point3ss { get; internal set; }
        /// <summary>Condenser refrigerant outlet (subcooled liquid).</summary>
        public CyclePoint Point4 { get; internal set; }
        /// <summary>Evaporator refrigerant inlet after expansion.</summary>
        public CyclePoint Point5 { get; internal set; }
        /// <summary>Evaporator refrigerant outlet (superheated vapour).</summary>
        public CyclePoint Point61 { get; internal set; }
        /// <summary>Saturation point at the evaporating pressure.</summary>
        public CyclePoint Point6ss { get; internal set; }
    }
}
