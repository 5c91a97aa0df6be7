using System;
using System.Collections.Generic;
using CalcCoil.Coils.Water;
using CalcCoil.States;

namespace CalcCoil
{
    /// <summary>
    /// Pump package (PPU-LCHX) for a run-around loop of two coils. Constructing it runs the
    /// selection: connection size, 3-way valve (or frequency inverter), loop pump, safety valve,
    /// codes, mass and prime cost. ErrorCode 0 means success; ErrorMessage then holds advice or null.
    /// </summary>
    public class DorlaniaPPULCHX_New
    {
        /// <summary>The loop is taken as ethylene glycol of this volume share, %, at this temperature, °C.</summary>
        private const double LoopGlycolShare = 30, LoopTemperature = 5;

        /// <summary>Frequency inverter price (EUR) and mass (kg): a base plus a part per kW of motor power.</summary>
        private const double InverterPrice = 150, InverterPricePerKW = 110, InverterMass = 1.5, InverterMassPerKW = 1.2;

        /// <param name="flowRate">Loop liquid flow, l/h.</param>
        /// <param name="pd1">Pressure drop of coil 1, kPa; the 3-way valve bypasses this coil.</param>
        /// <param name="pd2">Pressure drop of coil 2, kPa.</param>
        /// <param name="withCasing">1 = with casing, 0 = without.</param>
        /// <param name="operationType">An <see cref="CalcCoil.OperationType"/> value.</param>
        /// <param name="inspectionSide">Inspection side; the loop unit has one layout, so it does not change the selection.</param>
        public DorlaniaPPULCHX_New(double flowRate, double pd1, double pd2, int withCasing, int operationType, int inspectionSide)
        {
            if (operationType < 0 || operationType > 1)
            {
                Fail(1, "Unknown operation type of the pump unit.");
                return;
            }

            OperationType = (OperationType)operationType;
            WithCasing = withCasing == 1;
            LiquidVolFlowRate = flowRate;

            if (flowRate <= 0)
            {
                Fail(3, "The liquid flow must be greater than zero.");
                return;
            }

            double flow = flowRate / 1000; // m³/h
            int size = PPUParts.SelectSize(flow);
            if (size < 0)
            {
                Fail(4, string.Format("The liquid flow {0:0} l/h exceeds the largest pump unit ({1:0} l/h).", flowRate, PPUParts.MaxFlow() * 1000));
                return;
            }
            PPUParts.Size connection = PPUParts.Sizes[size];

            double density = new FluidMixture(GlycolType.EthyleneGlycolVol, LoopGlycolShare).Density(LoopTemperature);
            double unitPD = PPUParts.PathPressureDrop(PPUParts.LoopPackage, size, density, flow);

            double price = 0, mass = 0;
            PPUParts.AddParts(PPUParts.LoopPackage, size, ref price, ref mass);

            var warnings = new List<string>();
            if (OperationType == OperationType.Tiekimas)
            {
                // The valve varies the flow through coil 1, so its authority is measured against that coil.
                PPUParts.Valve valve = PPUParts.SelectValve(flow, pd1, connection.DN);
                Kvs = valve.Kvs;
                ValveDN = valve.DN;
                SelectedActuator = valve.Actuator.Name;
                FinalValvePD = PPUParts.ValvePressureDrop(flow, Kvs);
                Authority = FinalValvePD / (FinalValvePD + pd1);
                price += valve.Price * PPUParts.ThreeWayValvePriceFactor + valve.Actuator.Price;
                mass += valve.Mass + valve.Actuator.Mass;
                PPUParts.AddValveWarnings(warnings, Authority, FinalValvePD);
            }

            // The loop: both coils, the valve and the unit's fittings.
            SecCircuitPD = pd1 + pd2 + FinalValvePD + unitPD;

            PPUParts.Pump pump = PPUParts.SelectPump(PPUParts.LoopPumps, flow, SecCircuitPD);
            if (pump == null)
            {
                Fail(5, string.Format("No loop pump delivers {0:0} l/h against {1:0.0} kPa.", flowRate, SecCircuitPD));
                return;
            }
            PumpCodeName = pump.Code;
            PumpType = pump.Type;
            PumpDN = pump.DN;
            Capacity = pump.Power;
            price += pump.Price;
            mass += pump.Mass;

            if (OperationType == OperationType.FrequencyInverter)
            {
                price += InverterPrice + InverterPricePerKW * pump.Power;
                mass += InverterMass + InverterMassPerKW * pump.Power;
            }
            if (WithCasing)
                PPUParts.AddPart(PPUParts.Casing, 1, size, ref price, ref mass);

            SafetyOnPressure = PPUParts.SafetyValvePressure(pump.ShutOffHead);
            ErrorMessage = warnings.Count > 0 ? string.Join(" ", warnings) : null;

            ConnectionSize = "Rp " + connection.Thread;
            string tag = OperationType == OperationType.Tiekimas ? string.Format(PPUParts.Invariant, "3W-{0}", Kvs) : "FI";
            PPUCode = string.Format("PPU-LCHX-DN{0}-{1}", connection.DN, tag) + (WithCasing ? "-C" : "");
            PPUAccCode = string.Format(PPUParts.Invariant, "LCHX.{0}.{1:000}.{2:0000}.{3}", operationType + 1, connection.DN, Kvs * 100, withCasing);
            PrimeCost = Math.Round(price, 2);
            Mass = mass;
        }

        private void Fail(int code, string message)
        {
            ErrorCode = code;
            ErrorMessage = message;
        }

        /// <summary>0 = success.</summary>
        public int ErrorCode { get; private set; }
        /// <summary>The error, or on success the advice printed in the report (null when none).</summary>
        public string ErrorMessage { get; private set; }
        /// <summary>Sum of the parts' prices.</summary>
        public double PrimeCost { get; private set; }
        public string PPUCode { get; private set; }
        public string PPUAccCode { get; private set; }
        /// <summary>Loop flow, l/h.</summary>
        public double LiquidVolFlowRate { get; private set; }
        /// <summary>Loop pressure loss (coils, valve, unit), kPa; the pump's duty head.</summary>
        public double SecCircuitPD { get; private set; }
        /// <summary>Safety valve opening pressure, kPa.</summary>
        public double SafetyOnPressure { get; private set; }
        /// <summary>Valve Kvs, m³/h; 0 with the frequency inverter.</summary>
        public double Kvs { get; private set; }
        /// <summary>Valve pressure drop, kPa: 100·(Q/Kvs)².</summary>
        public double FinalValvePD { get; private set; }
        public int ValveDN { get; private set; }
        /// <summary>Actuator of the 3-way valve; null with the frequency inverter.</summary>
        public string SelectedActuator { get; private set; }
        /// <summary>Valve pressure drop / (valve pressure drop + coil 1 pressure drop).</summary>
        public double Authority { get; private set; }
        public string PumpCodeName { get; private set; }
        public string PumpType { get; private set; }
        public int PumpDN { get; private set; }
        public OperationType OperationType { get; private set; }
        /// <summary>Pipe thread of the connections (EN 10226).</summary>
        public string ConnectionSize { get; private set; }
        /// <summary>kg.</summary>
        public double Mass { get; private set; }
        public bool WithCasing { get; private set; }
        /// <summary>Pump motor power, kW.</summary>
        public double Capacity { get; private set; }
    }
}
