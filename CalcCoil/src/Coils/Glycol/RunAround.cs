using System;
using CalcCoil.Coils.Water;

namespace CalcCoil.Coils.Glycol
{
    /// <summary>A run-around heat-recovery pair: a supply heater and an exhaust cooler on one glycol loop.</summary>
    public class RunAround
    {
        public WaterHeater Supply { get; private set; }
        public WaterCooler Exhaust { get; private set; }
        /// <summary>Temperature efficiency at the worst point, %.</summary>
        public double Efficiency { get; private set; }
        /// <summary>Temperature efficiency by the Ecodesign method, %.</summary>
        public double EfficiencyEcodesign { get; private set; }
        /// <summary>System effectiveness, %.</summary>
        public double Effectiveness { get; private set; }

        /// <summary>Couples the two coils and runs both calculations.</summary>
        public RunAround(WaterHeater supply, WaterCooler exhaust, int calculateOption, double value)
        {
            Supply = supply;
            Exhaust = exhaust;
            throw new NotImplementedException(); // owner: branch runaround
        }
    }
}
