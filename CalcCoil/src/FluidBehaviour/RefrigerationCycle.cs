using CalcCoil.States;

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

        /// <summary>Condenser inlet (hot gas), kept for the condenser balance.</summary>
        internal CyclePoint Point2 { get; private set; }
        /// <summary>Vapour quality at the evaporator inlet.</summary>
        internal double Quality5 { get; private set; }

        /// <summary>
        /// The cycle around a coil. Given temperatures are dew temperatures (°C); a zeotrope's bubble point lies
        /// its glide lower. The liquid leaves the condenser subcooled and expands at constant enthalpy.
        /// Evaporating points are filled when an evaporating temperature is given (evaporator), the hot gas when a
        /// hot-gas temperature is given (condenser).
        /// </summary>
        internal static RefrigerationCycle Calculate(RefrigerantType type, double tEvap, double tCond, double tHotGas,
            double subcooling, double superheat, bool evaporating)
        {
            Refrigerant r = Refrigerant.Get(type);
            RefrigerationCycle c = new RefrigerationCycle();
            double pc = r.SaturationPressure(r.MeanFromDew(tCond));
            c.Point3ss = new CyclePoint { Temperature = tCond, Pressure = pc, Enthalpy = r.VapourEnthalpy(tCond, pc) };
            double t4 = tCond - r.Glide - subcooling;
            c.Point4 = new CyclePoint { Temperature = t4, Pressure = pc, Enthalpy = r.LiquidEnthalpy(t4) };
            if (!evaporating)
            {
                c.Point2 = new CyclePoint { Temperature = tHotGas, Pressure = pc, Enthalpy = r.VapourEnthalpy(tHotGas, pc) };
                return c;
            }
            double tm = r.MeanFromDew(tEvap);
            double pe = r.SaturationPressure(tm);
            c.Quality5 = (c.Point4.Enthalpy - r.LiquidEnthalpy(tm)) / r.LatentHeat(tm);
            c.Point5 = new CyclePoint { Temperature = tEvap - r.Glide * (1 - c.Quality5), Pressure = pe, Enthalpy = c.Point4.Enthalpy };
            c.Point6ss = new CyclePoint { Temperature = tEvap, Pressure = pe, Enthalpy = r.VapourEnthalpy(tEvap, pe) };
            c.Point61 = new CyclePoint { Temperature = tEvap + superheat, Pressure = pe, Enthalpy = r.VapourEnthalpy(tEvap + superheat, pe) };
            return c;
        }
    }
}
