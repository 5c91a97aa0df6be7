using System;
using System.Collections.Generic;
using System.Linq;
using CalcCoil.Dimensions;
using CalcCoil.States;
using CalcCoil.Validation;

namespace CalcCoil.Coils.Water
{
    /// <summary>
    /// Base of the water and glycol heaters and coolers. The thermal model rates the whole coil by the
    /// effectiveness-NTU method for the cross-counterflow arrangement (dry), and for a cooler also by the
    /// enthalpy-based method of Braun, Klein and Mitchell (fully wet), taking the larger duty of the two.
    /// Selection keeps the duty (outlet air or capacity) and the fluid condition as given and scales the
    /// exchange surface to meet them exactly: the coil's surface over that scaled surface is the surface reserve.
    /// </summary>
    public abstract partial class WaterCoil : GenericCoil
    {
        public WaterCoilDimensions WaterCoilDimensions { get { return (WaterCoilDimensions)CoilDimensions; } }
        public UsageDataWater UsageDataWater { get { return (UsageDataWater)UsageData; } }
        /// <summary>Results of the last calculation.</summary>
        public WaterResults WaterResults { get; protected set; }

        /// <summary>Most rows a selection tries.</summary>
        const int MaxRows = 20;
        /// <summary>Highest fluid velocity the automatic circuiting accepts, m/s.</summary>
        const double MaxFluidVelocity = 1.5;

        /// <summary>True for the cooler, whose air may be dehumidified.</summary>
        internal abstract bool IsCooler { get; }

        FluidMixture fluid;
        TubeGeometry geo;
        int rows, circuits;
        /// <summary>True once a selection chose the circuits: rated again (the run-around loop), they are not held to the limit twice.</summary>
        internal bool CircuitsChosen;
        double airIn, rhIn, wIn, pAtm, fluidIn, rhoAir;
        FinnedTube.AirSide air;

        protected WaterCoil()
        {
            WaterResults = new WaterResults();
        }

        /// <summary>Stores and validates the inputs and sets ErrorInfo.</summary>
        public void SetInputData(InputData input, UsageDataWater usage, WaterCoilDimensions dimensions)
        {
            InputData = input;
            UsageData = usage;
            CoilDimensions = dimensions;
            ErrorInfo = new ErrorInfo();
            var message = Validate();
            if (message != null)
            {
                Fail(message);
            }
        }

        void Fail(string message)
        {
            ErrorInfo.ErrorCode = 1;
            ErrorInfo.ErrorMessage = message;
        }

        string Validate()
        {
            var u = UsageDataWater;
            var d = WaterCoilDimensions;
            if (InputData == null || u == null || d == null || InputData.AirParametersIn == null || InputData.WaterParametersIn == null)
                return "Input data are missing.";
            var air = InputData.AirParametersIn;
            if (!air.Temperature.HasValue || !air.RelHumidity.HasValue || air.RelHumidity < 0 || air.RelHumidity > 100)
                return "The air inlet temperature and a relative humidity of 0-100 % are required.";
            if (u.AirVolFlowrate <= 0)
                return "The air flow must be greater than 0.";
            if (!InputData.WaterParametersIn.Temperature.HasValue)
                return "The fluid inlet temperature is required.";
            double ta = air.Temperature.Value, tw = InputData.WaterParametersIn.Temperature.Value;
            if (IsCooler ? tw >= ta : tw <= ta)
                return IsCooler ? "A cooler needs a fluid inlet temperature below the air inlet temperature."
                                : "A heater needs a fluid inlet temperature above the air inlet temperature.";
            var glycolRatio = u.GlycolRatio;
            if (u.GlycolType != GlycolType.Water && u.GlycolType != GlycolType.HyCool30 && u.GlycolType != GlycolType.Freezium60
                && (glycolRatio < 0 || glycolRatio > 60))
                return "The anti-freeze concentration must be 0-60 %.";
            var f = new FluidMixture(u.GlycolType, glycolRatio);
            var tMin = Math.Min(tw, u.RequiredFluidOutletTemperature ?? tw);
            if (tMin < f.FreezingPoint)
                return "The fluid freezes at " + f.FreezingPoint.ToString("0.0") + " °C, above the fluid temperature.";
            if (!u.RequiredFluidOutletTemperature.HasValue && u.FluidVolFlowrate <= 0)
                return "Give either the fluid outlet temperature or the fluid flow.";
            if (u.RequiredFluidOutletTemperature.HasValue)
            {
                var two = u.RequiredFluidOutletTemperature.Value;
                if (IsCooler ? two <= tw || two >= ta : two >= tw || two <= ta)
                    return "The fluid outlet temperature must lie between the fluid inlet and the air inlet temperatures.";
            }
            if (u.RequiredAirOutletTemperature.HasValue)
            {
                var tao = u.RequiredAirOutletTemperature.Value;
                if (IsCooler ? tao >= ta || tao <= tw : tao <= ta || tao >= tw)
                    return "The air outlet temperature must lie between the air inlet and the fluid inlet temperatures.";
            }
            else if (u.RequiredCapacity <= 0 && u.RowsNumber <= 0)
                return "Give the air outlet temperature, the capacity or the number of rows.";
            if (u.RowsNumber < 0 || u.RowsNumber > 24)
                return "The number of rows must be 1-24.";
            if (d.FinPitch <= 0)
                return "The fin pitch is required.";
            if (d.FinnedHeight <= 0 && d.OverallHeight <= 0 || d.FinnedLength <= 0 && d.OverallLength <= 0)
                return "The coil height and length are required.";
            return null;
        }

        /// <summary>Selects rows and circuits (and the geometry when Auto) that meet the duty, and fills every output.</summary>
        public override void Calculate()
        {
            if (ErrorInfo.ErrorCode != 0) return;
            var u = UsageDataWater;
            var geometries = WaterCoilDimensions.GeometryType == GeometryType.Auto
                ? new[] { GeometryType.G1, GeometryType.G2 }
                : new[] { WaterCoilDimensions.GeometryType };
            Selection best = null;
            foreach (var g in geometries)
            {
                var s = Select(g, u.RowsNumber, u.CircuitsNumber);
                if (s != null && (best == null || s.Rows < best.Rows)) best = s;
            }
            if (best == null)
            {
                Fail(u.RowsNumber > 0
                    ? "The given rows and circuits cannot meet the fluid condition."
                    : "No coil up to " + MaxRows + " rows meets the duty; enlarge the coil face or change the temperatures.");
                return;
            }
            Publish(best);
        }

        /// <summary>Rates a catalogue product: its geometry, rows and circuits are fixed.</summary>
        public override void CalculateFixed()
        {
            if (ErrorInfo.ErrorCode != 0) return;
            var u = UsageDataWater;
            if (u.RowsNumber <= 0 || u.CircuitsNumber <= 0)
            {
                Fail("The product's rows and circuits are required.");
                return;
            }
            Prepare(WaterCoilDimensions.GeometryType == GeometryType.Auto ? GeometryType.G1 : WaterCoilDimensions.GeometryType, u.RowsNumber);
            circuits = u.CircuitsNumber;
            var s = RateAsIs();
            if (s == null)
            {
                Fail("The product cannot meet the fluid condition.");
                return;
            }
            // Rated against a duty, the product reports its reserves as a selection does.
            var design = u.RequiredAirOutletTemperature.HasValue || u.RequiredCapacity > 0 ? Design() : null;
            if (design != null)
            {
                s.SurfaceReserve = design.SurfaceReserve;
                s.CapacityReserve = design.CapacityReserve;
            }
            Publish(s);
        }

        /// <summary>One rated or selected coil.</summary>
        sealed class Selection
        {
            public GeometryType Geometry;
            public int Rows, Circuits;
            public RatingPoint Point;
            public double FluidFlow, SurfaceReserve, CapacityReserve;
        }

        /// <summary>Finds the smallest coil (rows, then circuits) of one geometry that meets the duty.</summary>
        Selection Select(GeometryType g, int givenRows, int givenCircuits)
        {
            var u = UsageDataWater;
            var fromRows = givenRows > 0 ? givenRows : 1;
            var toRows = givenRows > 0 ? givenRows : MaxRows;
            for (int r = fromRows; r <= toRows; r++)
            {
                Prepare(g, r);
                var allowed = AllowedCircuits();
                if (allowed.Count == 0 && givenCircuits <= 0) continue;
                var ratingOnly = !u.RequiredAirOutletTemperature.HasValue && u.RequiredCapacity <= 0;
                circuits = givenCircuits > 0 ? givenCircuits : allowed[0];
                var s = ratingOnly ? RateAsIs() : Design();
                if (s == null) continue;
                if (givenCircuits <= 0)
                {
                    circuits = ChooseCircuits(allowed, s.FluidFlow);
                    CircuitsChosen = true;
                    s = ratingOnly ? RateAsIs() : Design();
                    if (s == null) continue;
                }
                else if (!CircuitsChosen && !WithinLimit(Hydraulics(s.FluidFlow))) continue;
                if (ratingOnly || MeetsReserve(s)) return s;
            }
            return null;
        }

        bool MeetsReserve(Selection s)
        {
            var u = UsageDataWater;
            switch (u.ReserveType)
            {
                case ReserveType.Surface: return s.SurfaceReserve >= u.Reserve - 1e-9;
                case ReserveType.Capacity: return s.CapacityReserve >= u.Reserve - 1e-9;
                default: return s.SurfaceReserve >= 0;
            }
        }

        /// <summary>Fewest circuits that keep the fluid pressure drop (when a limit is given) or the velocity within bounds.</summary>
        int ChooseCircuits(List<int> allowed, double flow)
        {
            foreach (var c in allowed)
            {
                circuits = c;
                if (WithinLimit(Hydraulics(flow))) return c;
            }
            return allowed[allowed.Count - 1];
        }

        /// <summary>The fluid pressure drop (when a limit is given) or the velocity is within bounds.</summary>
        bool WithinLimit(Hydraulic h)
        {
            var limit = UsageDataWater.RequiredFluidPressureDrop;
            return limit > 0 ? h.PressureDrop <= limit : h.Velocity <= MaxFluidVelocity;
        }

        List<int> AllowedCircuits()
        {
            return CommonCoilCalculation.HydraulicWaterCircuits(rows, geo.TubesPerHeight).TotalCircuits;
        }

        /// <summary>
        /// Design point: the given duty and fluid condition, met by scaling the exchange surface. Returns null when the
        /// duty cannot be reached at any surface (the fluid flow is too small).
        /// </summary>
        Selection Design()
        {
            var u = UsageDataWater;
            Func<RatingPoint, double> excess;
            if (u.RequiredAirOutletTemperature.HasValue)
            {
                var target = u.RequiredAirOutletTemperature.Value;
                excess = p => IsCooler ? target - p.AirOutT : p.AirOutT - target;
            }
            else
            {
                var q = u.RequiredCapacity * 1000;
                excess = p => p.Capacity - q;
            }
            double flow;
            RatingPoint point;
            if (!RateAtScale(1000, out flow, out point) || excess(point) < 0) return null;
            double lo = Math.Log(1e-4), hi = Math.Log(1000);
            for (int i = 0; i < 50; i++)
            {
                var mid = (lo + hi) / 2;
                if (!RateAtScale(Math.Exp(mid), out flow, out point) || excess(point) < 0) lo = mid; else hi = mid;
            }
            var scale = Math.Exp(hi);
            RateAtScale(scale, out flow, out point);
            var full = Rate(flow, 1);
            return new Selection
            {
                Geometry = geo.Geometry, Rows = rows, Circuits = circuits, Point = point, FluidFlow = flow,
                SurfaceReserve = (1 / scale - 1) * 100,
                CapacityReserve = (full.Capacity / point.Capacity - 1) * 100
            };
        }

        /// <summary>Rates the coil as it is (surface scale 1): the fluid flow given or found from the fluid outlet temperature.</summary>
        Selection RateAsIs()
        {
            double flow;
            RatingPoint point;
            if (!RateAtScale(1, out flow, out point)) return null;
            return new Selection { Geometry = geo.Geometry, Rows = rows, Circuits = circuits, Point = point, FluidFlow = flow };
        }

        /// <summary>Rates at a surface scale with the fluid flow given, or solved so that the fluid leaves at its required temperature.</summary>
        bool RateAtScale(double scale, out double flow, out RatingPoint point)
        {
            var u = UsageDataWater;
            if (!u.RequiredFluidOutletTemperature.HasValue)
            {
                flow = u.FluidVolFlowrate / 3.6e6 * fluid.Density(fluidIn);
                point = Rate(flow, scale);
                return true;
            }
            var dtTarget = Math.Abs(u.RequiredFluidOutletTemperature.Value - fluidIn);
            double lo = Math.Log(1e-7), hi = Math.Log(500);
            point = Rate(Math.Exp(lo), scale);
            flow = Math.Exp(lo);
            if (Math.Abs(point.FluidOutT - fluidIn) < dtTarget) return false;
            for (int i = 0; i < 50; i++)
            {
                var mid = (lo + hi) / 2;
                var p = Rate(Math.Exp(mid), scale);
                if (Math.Abs(p.FluidOutT - fluidIn) > dtTarget) lo = mid; else hi = mid;
            }
            flow = Math.Exp((lo + hi) / 2);
            point = Rate(flow, scale);
            return true;
        }

        /// <summary>Fixes the geometry and rows being rated and the inlet states.</summary>
        void Prepare(GeometryType g, int rowCount)
        {
            var u = UsageDataWater;
            rows = rowCount;
            airIn = InputData.AirParametersIn.Temperature.Value;
            rhIn = InputData.AirParametersIn.RelHumidity.Value;
            pAtm = u.AtmosphericPressure > 0 ? u.AtmosphericPressure : 101325;
            wIn = MoistAir.HumidityRatio(airIn, rhIn, pAtm);
            fluidIn = InputData.WaterParametersIn.Temperature.Value;
            fluid = new FluidMixture(u.GlycolType, u.GlycolRatio);
            geo = new TubeGeometry(g, WaterCoilDimensions);
            rhoAir = MoistAir.Density(airIn, wIn, pAtm);
            air = FinnedTube.Air(geo.Data, geo.FinPitch, geo.FinThickness, rows, u.AirVolFlowrate / 3600 / geo.FaceArea, airIn, rhoAir);
        }

        /// <summary>Outlet states and duty of one rating.</summary>
        internal struct RatingPoint
        {
            /// <summary>Duty, W (positive for heater and cooler).</summary>
            public double Capacity;
            public double Sensible;
            public double AirOutT, AirOutW;
            public double FluidOutT;
            /// <summary>Condensate, kg/s.</summary>
            public double Condensate;
        }

        internal struct Hydraulic
        {
            public double Velocity, PressureDrop;
        }

        /// <summary>Fluid velocity (m/s) and pressure drop (kPa) at a mass flow (kg/s).</summary>
        Hydraulic Hydraulics(double flow)
        {
            var t = fluidIn;
            double rho = fluid.Density(t), mu = fluid.Viscosity(t);
            var area = circuits * Math.PI * geo.Di * geo.Di / 4;
            var v = flow / rho / area;
            var tubesPerCircuit = (double)rows * geo.TubesPerHeight / circuits;
            var bends = Math.Max(0, (int)Math.Round(tubesPerCircuit) - 1);
            var length = tubesPerCircuit * geo.FinnedLength + bends * Math.PI * geo.TubePitch / 2;
            var bore = ConnectionBore(ConnectionSizeFor(flow / rho));
            var vConn = flow / rho / (Math.PI * bore * bore / 4);
            return new Hydraulic
            {
                Velocity = v,
                PressureDrop = TubeSide.PressureDrop(rho, mu, v, geo.Di, length, bends, vConn) / 1000
            };
        }

        /// <summary>
        /// Rates the coil at a fluid mass flow (kg/s) with the exchange surface multiplied by scale.
        /// Dry: ε-NTU on the temperature difference. Wet (cooler): ε-NTU on the enthalpy difference between the air and
        /// saturated air at the fluid temperature, with the saturation slope c_s between the fluid temperatures.
        /// </summary>
        internal RatingPoint Rate(double flow, double scale)
        {
            var u = UsageDataWater;
            var correction = u.HeatTransferCorrection > 0 ? u.HeatTransferCorrection : 1;
            var mAir = u.AirVolFlowrate / 3600 * rhoAir / (1 + wIn);
            var cpAir = 1006 + 1860 * wIn;
            var hIn = Enthalpy(airIn, wIn);
            double ho = air.HeatTransferCoefficient, etaO = air.SurfaceEfficiency;
            var ao = geo.AirSurface(rows) * scale;
            var ai = geo.InnerSurface(rows) * scale;

            var tMean = fluidIn;
            var point = new RatingPoint();
            for (int pass = 0; pass < 2; pass++)
            {
                double rho = fluid.Density(tMean), cp = fluid.SpecificHeat(tMean), mu = fluid.Viscosity(tMean), k = fluid.Conductivity(tMean);
                var v = flow / rho / (circuits * Math.PI * geo.Di * geo.Di / 4);
                var re = rho * v * geo.Di / mu;
                // The return bends mix the flow again, so each tube length starts a new thermal entry.
                var hi = TubeSide.Nusselt(re, mu * cp / k, geo.Di, geo.FinnedLength) * k / geo.Di;

                double cAir = mAir * cpAir, cFluid = flow * cp;
                var ua = correction / (1 / (etaO * ho * ao) + 1 / (hi * ai));
                double cMin = Math.Min(cAir, cFluid), cMax = Math.Max(cAir, cFluid);
                var qDry = FinnedTube.EffectivenessCrossCounterflow(ua / cMin, cMin / cMax, rows, cAir <= cFluid)
                           * cMin * Math.Abs(fluidIn - airIn);
                point = new RatingPoint
                {
                    Capacity = qDry,
                    Sensible = qDry,
                    AirOutT = airIn + (IsCooler ? -qDry : qDry) / cAir,
                    AirOutW = wIn,
                    FluidOutT = fluidIn + (IsCooler ? qDry : -qDry) / cFluid
                };

                if (IsCooler)
                {
                    var hsIn = SaturatedEnthalpy(fluidIn);
                    var tOut = point.FluidOutT;
                    var qWet = 0.0;
                    for (int i = 0; i < 4; i++)
                    {
                        var dt = Math.Max(tOut - fluidIn, 0.1);
                        var cs = (SaturatedEnthalpy(fluidIn + dt) - hsIn) / dt;
                        var uaWet = correction / (cs / (hi * ai) + cpAir / (etaO * ho * ao));
                        double cA = mAir, cF = cFluid / cs, cmin = Math.Min(cA, cF), cmax = Math.Max(cA, cF);
                        qWet = Math.Max(0, FinnedTube.EffectivenessCrossCounterflow(uaWet / cmin, cmin / cmax, rows, cA <= cF)
                                           * cmin * (hIn - hsIn));
                        tOut = fluidIn + qWet / cFluid;
                    }
                    if (qWet <= qDry && point.AirOutT < MoistAir.DewPoint(wIn, pAtm))
                    {
                        // Dry duty, but air cannot leave a dry surface colder than its dew point: it leaves
                        // saturated at the enthalpy the duty leaves it.
                        var tSat = SaturationTemperature(hIn - qDry / mAir);
                        var wSat = MoistAir.HumidityRatio(tSat, 100, pAtm);
                        point.AirOutT = tSat;
                        point.AirOutW = wSat;
                        point.Sensible = Math.Min(qDry, cAir * (airIn - tSat));
                        point.Condensate = mAir * (wIn - wSat);
                    }
                    else if (qWet > qDry)
                    {
                        var hOut = hIn - qWet / mAir;
                        var ntuAir = correction * etaO * ho * ao / cAir;
                        var hsEff = hIn - (hIn - hOut) / (1 - Math.Exp(-ntuAir));
                        var tsEff = SaturationTemperature(hsEff);
                        var tAirOut = tsEff + (airIn - tsEff) * Math.Exp(-ntuAir);
                        var wOut = (hOut / 1000 - 1.006 * tAirOut) / (2501 + 1.86 * tAirOut);
                        wOut = Math.Min(wIn, Math.Min(wOut, MoistAir.HumidityRatio(tAirOut, 100, pAtm)));
                        point = new RatingPoint
                        {
                            Capacity = qWet,
                            Sensible = Math.Min(qWet, mAir * cpAir * (airIn - tAirOut)),
                            AirOutT = tAirOut,
                            AirOutW = wOut,
                            FluidOutT = tOut,
                            Condensate = mAir * (wIn - wOut)
                        };
                    }
                }
                tMean = (fluidIn + point.FluidOutT) / 2;
            }
            return point;
        }

        /// <summary>Enthalpy of moist air, J/kg dry air.</summary>
        static double Enthalpy(double t, double w) { return 1000 * MoistAir.Enthalpy(t, w); }

        /// <summary>Enthalpy of saturated air at t °C, J/kg dry air.</summary>
        double SaturatedEnthalpy(double t) { return Enthalpy(t, MoistAir.HumidityRatio(t, 100, pAtm)); }

        /// <summary>Temperature of saturated air with enthalpy h J/kg (bisection), °C.</summary>
        double SaturationTemperature(double h)
        {
            double lo = -60, hi = 100;
            for (int i = 0; i < 50; i++)
            {
                var mid = (lo + hi) / 2;
                if (SaturatedEnthalpy(mid) > h) hi = mid; else lo = mid;
            }
            return (lo + hi) / 2;
        }

        /// <summary>Writes a selection into the outlet states, usage data, dimensions and results.</summary>
        void Publish(Selection s)
        {
            Prepare(s.Geometry, s.Rows);
            circuits = s.Circuits;
            var u = UsageDataWater;
            var p = s.Point;
            InputData.AirParametersOut.Temperature = p.AirOutT;
            InputData.AirParametersOut.RelHumidity = Math.Min(100, MoistAir.RelativeHumidity(p.AirOutT, p.AirOutW, pAtm));
            InputData.WaterParametersOut.Temperature = p.FluidOutT;

            u.RowsNumber = rows;
            u.CircuitsNumber = circuits;
            u.CoilCapacity = p.Capacity;
            u.CoilSHR = p.Capacity > 0 ? Math.Min(1, p.Sensible / p.Capacity) : 1;
            u.CondensateFlowRate = p.Condensate * 3600;
            u.CalculatedReserveSurface = s.SurfaceReserve;
            u.CalculatedReserveCapacity = s.CapacityReserve;
            u.FluidVolFlowrate = s.FluidFlow / fluid.Density(fluidIn) * 3.6e6;
            u.GlycolMassRatio = fluid.MassFraction * 100;
            u.GlycolVolRatio = fluid.VolumeFraction * 100;
            u.MaxAllowedPressure = MaxOperatingPressure;
            u.MinAllowedTemperature = Math.Max(MinOperatingTemperature, Math.Floor(fluid.FreezingPoint));
            u.MaxAllowedTemperature = MaxOperatingTemperature;

            var h = Hydraulics(s.FluidFlow);
            WaterResults.FluidVelocity = h.Velocity;
            WaterResults.CalculatedWaterPressureDrop = h.PressureDrop;
            WaterResults.AirVelocity = u.AirVolFlowrate / 3600 / geo.FaceArea;
            WaterResults.CalculatedAirDryPressureDrop = air.DryPressureDrop;
            WaterResults.CalculatedAirWetPressureDrop = p.Condensate > 0 ? air.WetPressureDrop : air.DryPressureDrop;

            Build(s.FluidFlow / fluid.Density(fluidIn));
        }
    }
}
