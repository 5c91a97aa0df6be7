using System;
using System.Collections.Generic;
using CalcCoil.Coils.Water;
using CalcCoil.States;

namespace CalcCoil
{
    /// <summary>
    /// Pump and valve package (PPU) for one water coil. Constructing it runs the selection:
    /// flow (or capacity and water temperatures), connection size, valve Kvs and authority,
    /// circulation pump, safety valve, codes, mass and prime cost. ErrorCode 0 means success.
    /// </summary>
    public class DorlaniaPPU
    {
        /// <param name="flowRateCapacity">Liquid flow in l/h, or capacity in kW (see <paramref name="flowOrCapacity"/>).</param>
        /// <param name="flowOrCapacity">0 = the first argument is a flow in l/h, 1 = a capacity in kW.</param>
        /// <param name="waterInTemp">Water inlet temperature, °C.</param>
        /// <param name="waterOutTemp">Water outlet temperature, °C.</param>
        /// <param name="coilPD">Coil water pressure drop, kPa.</param>
        /// <param name="pumpPD">Main pump pressure, kPa; 0 when unknown.</param>
        /// <param name="distance">Pipe distance to the main pump, m; 0 when unknown.</param>
        /// <param name="friction">Pipe losses, kPa/m; 0 when unknown.</param>
        /// <param name="fluidType">0 water, 1 ethylene glycol, 2 propylene glycol.</param>
        /// <param name="glycolRatio">Glycol share, volume %.</param>
        /// <param name="valveType">A <see cref="PPUValveType"/> value.</param>
        /// <param name="inspectionSide">0 = right, 1 = left.</param>
        public DorlaniaPPU(double flowRateCapacity, int flowOrCapacity, double waterInTemp, double waterOutTemp, double coilPD,
            double pumpPD, double distance, double friction, int fluidType, double glycolRatio, int valveType, int inspectionSide)
        {
            if (fluidType < 0 || fluidType > 2)
            {
                Fail(1, "The pump unit is selected for water, ethylene glycol or propylene glycol only.");
                return;
            }
            if (valveType < 0 || valveType > 2)
            {
                Fail(1, "Unknown valve type of the pump unit.");
                return;
            }

            ValveType = (PPUValveType)valveType;
            InspSide = inspectionSide == 0 ? "R" : "L";
            Rezimas = waterInTemp > waterOutTemp ? CommonCoilCalculation.KoiloRezimas.Sildymas : CommonCoilCalculation.KoiloRezimas.Vesinimas;

            // Fluid properties at the mean water temperature.
            var fluid = new FluidMixture(PPUParts.Fluids[fluidType], glycolRatio);
            double meanTemp = 0.5 * (waterInTemp + waterOutTemp);
            double density = fluid.Density(meanTemp);
            double heatCapacity = fluid.SpecificHeat(meanTemp);
            double tempDifference = Math.Abs(waterInTemp - waterOutTemp);

            // Q [m³/s] · ρ · cp · ΔT = capacity [W].
            if (flowOrCapacity == 0)
            {
                LiquidVolFlowRate = flowRateCapacity;
                TotalCapacity = flowRateCapacity / 3.6e6 * density * heatCapacity * tempDifference;
            }
            else
            {
                if (tempDifference == 0)
                {
                    Fail(2, "The water inlet and outlet temperatures must differ to find the flow from the capacity.");
                    return;
                }
                TotalCapacity = flowRateCapacity * 1000;
                LiquidVolFlowRate = TotalCapacity / (density * heatCapacity * tempDifference) * 3.6e6;
            }

            if (LiquidVolFlowRate <= 0)
            {
                Fail(3, "The liquid flow must be greater than zero.");
                return;
            }

            double flow = LiquidVolFlowRate / 1000; // m³/h
            int size = PPUParts.SelectSize(flow);
            if (size < 0)
            {
                Fail(4, string.Format("The liquid flow {0:0} l/h exceeds the largest pump unit ({1:0} l/h).",
                    LiquidVolFlowRate, PPUParts.MaxFlow() * 1000));
                return;
            }

            PPUParts.PartCount[] package = PPUParts.Packages[valveType];
            double unitPD = PPUParts.PathPressureDrop(package, size, density, flow);
            double pipesPD = distance * friction;

            // The valve's authority is measured against the part of the circuit whose flow it
            // varies: the primary side for the mixing (3-way) unit, the coil branch otherwise.
            double variablePD = ValveType == PPUValveType.ThreeWayValve ? pipesPD + unitPD : coilPD + unitPD + pipesPD;

            PPUParts.Valve valve = PPUParts.SelectValve(flow, variablePD, PPUParts.Sizes[size].DN);
            Kvs = valve.Kvs;
            FinalValvePD = PPUParts.ValvePressureDrop(flow, Kvs);
            Authority = FinalValvePD / (FinalValvePD + variablePD);
            SelectedValve = ValveType == PPUValveType.TwoWayValve ? valve.TwoWayName : valve.ThreeWayName;
            SelectedActuator = valve.Actuator.Name;

            // The coil loop: coil, valve and the unit's own fittings. The 2-way report shows it as the
            // coil's loss next to the valve's, so there it leaves the valve out.
            SecCircuitPD = coilPD + unitPD + (ValveType == PPUValveType.TwoWayValve ? 0 : FinalValvePD);

            double price = 0, mass = 0;
            PPUParts.AddParts(package, size, ref price, ref mass);
            price += valve.Price * (ValveType == PPUValveType.TwoWayValve ? 1 : PPUParts.ThreeWayValvePriceFactor) + valve.Actuator.Price;
            mass += valve.Mass + valve.Actuator.Mass;

            var warnings = new List<string>();
            if (ValveType == PPUValveType.ThreeWayValve)
            {
                // What the main pump has to deliver to the unit: pipes, primary fittings and valve.
                PrimCircPD = pipesPD + unitPD + FinalValvePD;

                PPUParts.Pump pump = PPUParts.SelectPump(PPUParts.CirculationPumps, flow, SecCircuitPD);
                if (pump == null)
                {
                    Fail(5, string.Format("No circulation pump delivers {0:0} l/h against {1:0.0} kPa.", LiquidVolFlowRate, SecCircuitPD));
                    return;
                }
                PumpFullCode = pump.Code;
                PumpType = pump.Type;
                price += pump.Price;
                mass += pump.Mass;
                SafetyOnPressure = PPUParts.SafetyValvePressure(pumpPD + pump.ShutOffHead);
            }
            else
            {
                PrimCircPD = pipesPD + coilPD + unitPD + FinalValvePD;
                PumpFullCode = "";
                PumpType = "";
            }

            PPUParts.AddValveWarnings(warnings, Authority, FinalValvePD);
            if (pumpPD > 0 && pumpPD < PrimCircPD)
                warnings.Add(string.Format("The main pump pressure {0:0.0} kPa is below the {1:0.0} kPa the unit needs.", pumpPD, PrimCircPD));
            WarningMessage = warnings.Count > 0 ? string.Join(" ", warnings) : null;

            PPUParts.Size connection = PPUParts.Sizes[size];
            ConnectionSize = "Rp " + connection.Thread;
            string tag = ValveType == PPUValveType.TwoWayValve ? "2W" : ValveType == PPUValveType.ThreeWayValve ? "3W" : "MK";
            PPUCode = string.Format(PPUParts.Invariant, "PPU-{0}-DN{1}-{2}", tag, connection.DN, Kvs)
                + (ValveType == PPUValveType.TwoWayValve ? "" : "-" + InspSide);
            PPUAccCode = string.Format(PPUParts.Invariant, "PPU.{0}.{1:000}.{2:0000}.{3}", valveType + 1, connection.DN, Kvs * 100, InspSide);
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
        public string ErrorMessage { get; private set; }
        /// <summary>Advice printed in the report; null when there is none.</summary>
        public string WarningMessage { get; private set; }
        /// <summary>Sum of the parts' prices.</summary>
        public double PrimeCost { get; private set; }
        public string PPUCode { get; private set; }
        public string PPUAccCode { get; private set; }
        /// <summary>Coil capacity, W.</summary>
        public double TotalCapacity { get; private set; }
        /// <summary>Valve Kvs, m³/h.</summary>
        public double Kvs { get; private set; }
        /// <summary>Valve pressure drop at the flow, kPa: 100·(Q/Kvs)².</summary>
        public double FinalValvePD { get; private set; }
        /// <summary>Valve pressure drop / (valve pressure drop + pressure drop of the varied circuit).</summary>
        public double Authority { get; private set; }
        public string PumpFullCode { get; private set; }
        public string PumpType { get; private set; }
        public PPUValveType ValveType { get; private set; }
        /// <summary>Coil loop pressure drop (coil, valve but for the 2-way unit, fittings), kPa; the circulation pump's duty head.</summary>
        public double SecCircuitPD { get; private set; }
        /// <summary>Safety valve opening pressure, kPa (3-way unit only).</summary>
        public double SafetyOnPressure { get; private set; }
        /// <summary>Pressure the main pump must deliver to the unit, kPa.</summary>
        public double PrimCircPD { get; private set; }
        public string SelectedActuator { get; private set; }
        public string SelectedValve { get; private set; }
        public CommonCoilCalculation.KoiloRezimas Rezimas { get; private set; }
        /// <summary>Liquid flow, l/h.</summary>
        public double LiquidVolFlowRate { get; private set; }
        /// <summary>"R" right, "L" left.</summary>
        public string InspSide { get; private set; }
        /// <summary>Pipe thread of the connections (EN 10226).</summary>
        public string ConnectionSize { get; private set; }
        /// <summary>kg.</summary>
        public double Mass { get; private set; }
    }

    /// <summary>
    /// The pump units' catalogue (connection sizes, fittings, valves, actuators, pumps) and the
    /// hydraulic rules both PPU selections share.
    /// </summary>
    internal static class PPUParts
    {
        internal static readonly IFormatProvider Invariant = System.Globalization.CultureInfo.InvariantCulture;

        /// <summary>The PPU window's fluid list: water, ethylene and propylene glycol (share by volume).</summary>
        internal static readonly GlycolType[] Fluids = { GlycolType.Water, GlycolType.EthyleneGlycolVol, GlycolType.PropyleneGlycolVol };

        /// <summary>Highest liquid velocity in the unit's pipes, m/s.</summary>
        internal const double MaxVelocity = 1.5;
        /// <summary>Valve pressure drop above which noise and close-off become a concern, kPa.</summary>
        internal const double MaxValvePD = 100;
        /// <summary>Static fill pressure of a closed loop, kPa.</summary>
        internal const double FillPressure = 100;
        internal static readonly double[] SafetyValveSettings = { 300, 400, 600, 1000 };
        internal const double ThreeWayValvePriceFactor = 1.15;

        internal sealed class Size
        {
            public Size(string thread, int dn, double innerDiameter, double priceFactor, double massFactor)
            {
                Thread = thread; DN = dn; InnerDiameter = innerDiameter; PriceFactor = priceFactor; MassFactor = massFactor;
            }
            public readonly string Thread;
            public readonly int DN;
            /// <summary>Pipe bore, mm (EN 10255 medium series).</summary>
            public readonly double InnerDiameter;
            /// <summary>Price and mass of a fitting relative to its 1/2" size.</summary>
            public readonly double PriceFactor, MassFactor;
        }

        internal static readonly Size[] Sizes =
        {
            new Size("1/2", 15, 16.1, 1.0, 1.0),
            new Size("3/4", 20, 21.7, 1.3, 1.4),
            new Size("1", 25, 27.3, 1.75, 2.0),
            new Size("1 1/4", 32, 36.0, 2.5, 3.0),
            new Size("1 1/2", 40, 41.9, 3.2, 3.8),
            new Size("2", 50, 53.1, 4.6, 5.5),
            new Size("2 1/2", 65, 68.9, 7.5, 9.0),
            new Size("3", 80, 80.8, 10.0, 12.0),
        };

        internal sealed class Part
        {
            public Part(double price, double mass, double zeta, bool bySize)
            {
                Price = price; Mass = mass; Zeta = zeta; BySize = bySize;
            }
            /// <summary>Price (EUR) and mass (kg) at 1/2", scaled by the size when BySize.</summary>
            public readonly double Price, Mass;
            /// <summary>Loss coefficient in the flow path.</summary>
            public readonly double Zeta;
            public readonly bool BySize;
        }

        internal static readonly Part BallValve = new Part(9, 0.25, 0.1, true);
        internal static readonly Part Filter = new Part(14, 0.35, 2.2, true);
        internal static readonly Part BalancingValve = new Part(38, 0.45, 1.5, true);
        internal static readonly Part CheckValve = new Part(11, 0.2, 2.0, true);
        internal static readonly Part RegulatingValve = new Part(24, 0.35, 0, true);
        internal static readonly Part Elbow = new Part(2, 0.1, 0.5, true);
        internal static readonly Part DrainValve = new Part(6, 0.1, 0, false);
        internal static readonly Part AirValve = new Part(8, 0.1, 0, false);
        internal static readonly Part Thermometer = new Part(12, 0.1, 0, false);
        internal static readonly Part ThermoManometer = new Part(22, 0.15, 0, false);
        internal static readonly Part Manometer = new Part(10, 0.1, 0, false);
        internal static readonly Part SafetyValve = new Part(28, 0.25, 0, false);
        internal static readonly Part ExpansionVessel = new Part(45, 3.5, 0, false);
        internal static readonly Part Casing = new Part(120, 6, 0, true);

        internal struct PartCount
        {
            public PartCount(Part part, int count, int inPath)
            {
                Part = part; Count = count; InPath = inPath;
            }
            public readonly Part Part;
            public readonly int Count;
            /// <summary>How many of them the coil loop's flow passes.</summary>
            public readonly int InPath;
        }

        /// <summary>Fittings of each package, indexed by PPUValveType.</summary>
        internal static readonly PartCount[][] Packages =
        {
            new[] { new PartCount(BallValve, 2, 2), new PartCount(Filter, 1, 1), new PartCount(BalancingValve, 1, 1), new PartCount(Elbow, 2, 2) },
            new[] { new PartCount(BallValve, 4, 2), new PartCount(BalancingValve, 1, 1), new PartCount(RegulatingValve, 1, 0), new PartCount(CheckValve, 1, 1),
                new PartCount(Filter, 1, 1), new PartCount(ThermoManometer, 2, 0), new PartCount(Elbow, 4, 4) },
            new[] { new PartCount(BallValve, 2, 2), new PartCount(BalancingValve, 1, 1), new PartCount(CheckValve, 1, 1), new PartCount(Filter, 1, 1),
                new PartCount(DrainValve, 1, 0), new PartCount(Thermometer, 2, 0), new PartCount(Elbow, 3, 3) },
        };

        /// <summary>Fittings of the run-around loop package (both operation types).</summary>
        internal static readonly PartCount[] LoopPackage =
        {
            new PartCount(BallValve, 4, 4), new PartCount(Filter, 1, 1), new PartCount(BalancingValve, 1, 1), new PartCount(AirValve, 1, 0),
            new PartCount(ExpansionVessel, 1, 0), new PartCount(SafetyValve, 1, 0), new PartCount(DrainValve, 2, 0),
            new PartCount(Thermometer, 2, 0), new PartCount(Manometer, 1, 0), new PartCount(Elbow, 4, 4)
        };

        internal sealed class Actuator
        {
            public Actuator(string name, double price, double mass)
            {
                Name = name; Price = price; Mass = mass;
            }
            public readonly string Name;
            public readonly double Price, Mass;
        }

        internal static readonly Actuator SmallActuator = new Actuator("SSC61", 98, 0.3);
        internal static readonly Actuator StrokeActuator = new Actuator("SAX619.03", 225, 1.9);

        internal sealed class Valve
        {
            public Valve(string twoWayName, string threeWayName, int dn, double kvs, Actuator actuator, double price, double mass)
            {
                TwoWayName = twoWayName; ThreeWayName = threeWayName; DN = dn; Kvs = kvs; Actuator = actuator; Price = price; Mass = mass;
            }
            public readonly string TwoWayName, ThreeWayName;
            public readonly int DN;
            public readonly double Kvs;
            public readonly Actuator Actuator;
            /// <summary>Two-way body price (EUR) and mass (kg).</summary>
            public readonly double Price, Mass;
        }

        /// <summary>Standard Kvs series, ascending.</summary>
        internal static readonly Valve[] Valves =
        {
            new Valve("VVP47.10-0.25", "VXP47.10-0.25", 10, 0.25, SmallActuator, 62, 0.55),
            new Valve("VVP47.10-0.4", "VXP47.10-0.4", 10, 0.4, SmallActuator, 62, 0.55),
            new Valve("VVP47.10-0.63", "VXP47.10-0.63", 10, 0.63, SmallActuator, 62, 0.55),
            new Valve("VVP47.10-1.0", "VXP47.10-1.0", 10, 1.0, SmallActuator, 64, 0.55),
            new Valve("VVP47.10-1.6", "VXP47.10-1.6", 10, 1.6, SmallActuator, 66, 0.6),
            new Valve("VVP47.15-2.5", "VXP47.15-2.5", 15, 2.5, SmallActuator, 70, 0.7),
            new Valve("VVP47.20-4.0", "VXP47.20-4.0", 20, 4.0, SmallActuator, 82, 0.9),
            new Valve("VVP45.25-6.3", "VXP45.25-6.3", 25, 6.3, StrokeActuator, 118, 1.4),
            new Valve("VVP45.32-10", "VXP45.32-10", 32, 10, StrokeActuator, 146, 1.9),
            new Valve("VVP45.32-16", "VXP45.32-16", 32, 16, StrokeActuator, 168, 2.1),
            new Valve("VVP45.40-25", "VXP45.40-25", 40, 25, StrokeActuator, 210, 2.8),
            new Valve("VVG41.50", "VXG41.50", 50, 40, StrokeActuator, 390, 8.5),
        };

        internal sealed class Pump
        {
            public Pump(string code, string type, int dn, double shutOffHead, double maxFlow, double power, double price, double mass)
            {
                Code = code; Type = type; DN = dn; ShutOffHead = shutOffHead; MaxFlow = maxFlow; Power = power; Price = price; Mass = mass;
            }
            /// <summary>Type, DN and shut-off head in kPa, e.g. "EC 25-60".</summary>
            public readonly string Code, Type;
            public readonly int DN;
            /// <summary>kPa at zero flow; m³/h at zero head.</summary>
            public readonly double ShutOffHead, MaxFlow;
            /// <summary>Rated motor power, kW.</summary>
            public readonly double Power;
            public readonly double Price, Mass;

            /// <summary>Head at full speed, kPa, on the parabola H = H0·(1 − (Q/Qmax)²).</summary>
            public double Head(double flow)
            {
                double ratio = flow / MaxFlow;
                return ShutOffHead * (1 - ratio * ratio);
            }
        }

        /// <summary>EC wet-rotor circulators of the 3-way unit, by ascending price.</summary>
        internal static readonly Pump[] CirculationPumps =
        {
            new Pump("EC 25-40", "EC", 25, 40, 3.0, 0.04, 180, 2.2),
            new Pump("EC 25-60", "EC", 25, 60, 3.5, 0.06, 210, 2.4),
            new Pump("EC 25-80", "EC", 25, 80, 8.0, 0.14, 330, 3.8),
            new Pump("EC 32-80", "EC", 32, 80, 10, 0.18, 420, 5.5),
            new Pump("EC 32-120", "EC", 32, 120, 14, 0.45, 690, 8.0),
            new Pump("EC 40-120", "EC", 40, 120, 22, 0.8, 1150, 17),
            new Pump("EC 50-120", "EC", 50, 120, 32, 1.2, 1500, 22),
        };

        /// <summary>Dry-rotor in-line pumps of the run-around loop (3~400 V), by ascending price.</summary>
        internal static readonly Pump[] LoopPumps =
        {
            new Pump("LP 32-100/0.25", "In-line, 3~400 V", 32, 100, 8, 0.25, 620, 18),
            new Pump("LP 32-160/0.55", "In-line, 3~400 V", 32, 160, 10, 0.55, 780, 22),
            new Pump("LP 40-160/0.75", "In-line, 3~400 V", 40, 160, 18, 0.75, 960, 29),
            new Pump("LP 50-160/1.5", "In-line, 3~400 V", 50, 160, 30, 1.5, 1350, 41),
            new Pump("LP 50-250/2.2", "In-line, 3~400 V", 50, 250, 35, 2.2, 1700, 52),
            new Pump("LP 65-250/4.0", "In-line, 3~400 V", 65, 250, 60, 4.0, 2400, 78),
        };

        /// <summary>Liquid velocity in a size's bore, m/s, for a flow in m³/h.</summary>
        internal static double Velocity(double flow, Size size)
        {
            double d = size.InnerDiameter / 1000;
            return flow / 3600 / (Math.PI / 4 * d * d);
        }

        /// <summary>Smallest size whose velocity stays within MaxVelocity; −1 when none does.</summary>
        internal static int SelectSize(double flow)
        {
            for (int i = 0; i < Sizes.Length; i++)
                if (Velocity(flow, Sizes[i]) <= MaxVelocity)
                    return i;
            return -1;
        }

        /// <summary>Largest flow the largest size carries, m³/h.</summary>
        internal static double MaxFlow()
        {
            double d = Sizes[Sizes.Length - 1].InnerDiameter / 1000;
            return MaxVelocity * Math.PI / 4 * d * d * 3600;
        }

        /// <summary>Pressure drop of the fittings in the flow path, kPa: Σζ · ρv²/2.</summary>
        internal static double PathPressureDrop(PartCount[] package, int size, double density, double flow)
        {
            double zeta = 0;
            foreach (PartCount item in package)
                zeta += item.Part.Zeta * item.InPath;
            double velocity = Velocity(flow, Sizes[size]);
            return zeta * density * velocity * velocity / 2 / 1000;
        }

        internal static void AddParts(PartCount[] package, int size, ref double price, ref double mass)
        {
            foreach (PartCount item in package)
                AddPart(item.Part, item.Count, size, ref price, ref mass);
        }

        internal static void AddPart(Part part, int count, int size, ref double price, ref double mass)
        {
            price += count * part.Price * (part.BySize ? Sizes[size].PriceFactor : 1);
            mass += count * part.Mass * (part.BySize ? Sizes[size].MassFactor : 1);
        }

        /// <summary>
        /// Valve for an authority of at least 0.5: the largest Kvs not above Q/√Δp of the varied
        /// circuit, among the valves no wider than the connection. When even the smallest valve is
        /// larger, that one is taken (authority below 0.5).
        /// </summary>
        internal static Valve SelectValve(double flow, double variablePD, int maxDN)
        {
            double kvsRequired = flow / Math.Sqrt(variablePD / 100);
            Valve chosen = null;
            foreach (Valve valve in Valves)
                if (valve.DN <= maxDN && (chosen == null || valve.Kvs <= kvsRequired))
                    chosen = valve;
            return chosen;
        }

        /// <summary>kPa, for a flow in m³/h: Δp[bar] = (Q/Kvs)².</summary>
        internal static double ValvePressureDrop(double flow, double kvs)
        {
            double ratio = flow / kvs;
            return 100 * ratio * ratio;
        }

        /// <summary>The cheapest pump whose full-speed head at the flow covers the required head; null if none.</summary>
        internal static Pump SelectPump(Pump[] pumps, double flow, double head)
        {
            foreach (Pump pump in pumps)
                if (flow < pump.MaxFlow && pump.Head(flow) >= head)
                    return pump;
            return null;
        }

        /// <summary>Smallest standard setting at least 10 % above the fill pressure plus the given pressure, kPa.</summary>
        internal static double SafetyValvePressure(double pressure)
        {
            double needed = 1.1 * (FillPressure + pressure);
            foreach (double setting in SafetyValveSettings)
                if (setting >= needed)
                    return setting;
            return SafetyValveSettings[SafetyValveSettings.Length - 1];
        }

        internal static void AddValveWarnings(List<string> warnings, double authority, double valvePD)
        {
            if (authority < 0.5)
                warnings.Add(string.Format("Valve authority {0:0.00} is below 0.5: even the smallest valve is oversized.", authority));
            if (valvePD > MaxValvePD)
                warnings.Add(string.Format("The valve pressure drop {0:0} kPa exceeds {1:0} kPa: noise and close-off risk.", valvePD, MaxValvePD));
        }
    }
}
