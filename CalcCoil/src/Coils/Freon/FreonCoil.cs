/*
 * Sizes, rates, prices and codes refrigerant coils for the evaporator and condenser subclasses.
 * SetInputData stores and validates the inputs. Calculate or CalculateFixed then runs Prepare,
 * which fixes the finned sizes, tubes per height, step count and refrigeration cycle. Next it
 * either rates the given rows and circuits or searches row counts upwards in Select. Fill copies
 * the chosen Rating into the usage data, dimensions and FreonResults. Rate, sizing, weight and
 * price all read the private geometry fields Prepare sets, so Prepare must run first;
 * PriceWithoutCalculation reuses the same chain without a thermal rating.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using CalcCoil.Dimensions;
using CalcCoil.FluidBehaviour;
using CalcCoil.States;

namespace CalcCoil.Coils.Freon
{
    /// <summary>
    /// Base of the DX evaporator and the condenser. The refrigerant sits at its saturation temperature over the coil,
    /// so the coil effectiveness is 1 − exp(−NTU) whatever the circuiting; the air side is dry (condenser) or wet
    /// where the fin surface is below the dew point (evaporator, enthalpy-potential method of Braun et al.).
    /// </summary>
    public abstract class FreonCoil : GenericCoil
    {
        /// <summary>
        /// A direct cast: it throws if CoilDimensions or UsageData hold a different type.
        /// </summary>
        public FreonCoilDimensions FreonCoilDimensions { get { return (FreonCoilDimensions)CoilDimensions; } }
        public UsageDataFreon UsageDataFreon { get { return (UsageDataFreon)UsageData; } }
        /// <summary>Results of the last calculation.</summary>
        public FreonResults FreonResults { get; protected set; }

        /// <summary>Standard finned heights, mm (30 mm tube pitch).</summary>
        private static readonly int[] FinnedHeights = Enumerable.Range(0, 48).Select(i => 180 + 30 * i).ToArray();
        /// <summary>Refrigerant steps of the layouts 0-5.</summary>
        private static readonly int[] StepCounts = { 1, 2, 2, 3, 4, 6 };
        /// <summary>
        /// Indexed by the same step layout as StepCounts; SetSketchCode clamps the index to the
        /// last entry.
        /// </summary>
        private static readonly string[] StepCodes = { "1step-rc", "2steps-il", "2steps-fc", "3steps-il", "4steps-mc", "6steps-mc" };
        /// <summary>Copper header outer diameters, mm: the collector sizes the factory report holds.</summary>
        private static readonly double[] HeaderSizes = { 22, 28, 35, 42, 54, 64, 76.1, 88.9 };

        /// <summary>
        /// Bounds both the row search in Select and the Validate check.
        /// </summary>
        internal const int MaxRows = 12;
        /// <summary>
        /// Casing allowances in mm: Prepare subtracts them from the overall length and FillSizes
        /// adds them back.
        /// </summary>
        private const double HeaderSideCasing = 100, BendSideCasing = 40;
        /// <summary>Velocity limits that size the headers, m/s (vapour and liquid).</summary>
        private const double VapourHeaderVelocity = 15, LiquidHeaderVelocity = 1.0;
        /// <summary>Default refrigerant pressure-drop limit when the caller gives none, kPa.</summary>
        private const double DefaultPressureDrop = 40;

        /// <summary>
        /// Refrigerant is set in SetInputData before Validate reads its limit; Cycle is set in
        /// Prepare.
        /// </summary>
        internal Refrigerant Refrigerant;
        internal RefrigerationCycle Cycle;

        protected FreonCoil()
        {
            // Results exist even before any input is given.
            FreonResults = new FreonResults();
        }

        /// <summary>True for the evaporator (air cooled), false for the condenser (air heated).</summary>
        internal abstract bool Cooling { get; }
        /// <summary>"DX" or "CD".</summary>
        protected abstract string Family { get; }

        /// <summary>Stores and validates the inputs and sets ErrorInfo.</summary>
        public void SetInputData(InputData input, UsageDataFreon usage, FreonCoilDimensions dimensions)
        {
            InputData = input;
            UsageData = usage;
            CoilDimensions = dimensions;
            // A fresh result object, so nothing from an earlier calculation survives new inputs.
            FreonResults = new FreonResults();
            Refrigerant = Refrigerant.Get(usage.RefrigerantType);
            // Clears an earlier error first; error code 1 marks invalid input and makes Run skip
            // the calculation.
            SetError(0, null);
            string message = Validate();
            if (message != null)
                SetError(1, message);
        }

        internal void SetError(int code, string message)
        {
            ErrorInfo.ErrorCode = code;
            ErrorInfo.ErrorMessage = message;
        }

        /// <summary>The checks both duties share; returns the message of the first failed one, or null.</summary>
        protected virtual string Validate()
        {
            UsageDataFreon u = UsageDataFreon;
            FreonCoilDimensions d = FreonCoilDimensions;
            AirParameters air = InputData.AirParametersIn;
            if (u.AirVolFlowrate <= 0)
                return "The air flow rate must be greater than zero.";
            // Rate later reads both values with .Value, so it depends on this check having passed.
            if (air.Temperature == null || air.RelHumidity == null || air.RelHumidity < 0 || air.RelHumidity > 100)
                return "The inlet air temperature and relative humidity (0-100 %) are required.";
            if (u.CondensingTemperature > Refrigerant.MaxTemperature)
                return "The condensing temperature is above the limit of " + u.RefrigerantType + " (" + Refrigerant.MaxTemperature.ToString("0", CultureInfo.InvariantCulture) + " °C).";
            if (u.Subcooling < 0 || u.Superheat < 0)
                return "Subcooling and superheat cannot be negative.";
            // With only a row count given there is no duty target, and every rating then counts as
            // meeting the duty.
            if (u.RequiredAirOutletTemperature == null && u.RequiredCapacity <= 0 && u.RowsNumber <= 0)
                return "Give the air outlet temperature, the capacity or the number of rows.";
            if (u.RowsNumber > MaxRows)
                return "The number of rows must not exceed " + MaxRows + ".";
            // Each size may come either as finned or as overall; Prepare derives the missing one.
            if ((d.FinnedHeight <= 0 && d.OverallHeight <= 0) || (d.FinnedLength <= 0 && d.OverallLength <= 0) || d.FinPitch <= 0)
                return "The coil height, length and fin pitch are required.";
            return null;
        }

        public override void Calculate()
        {
            Run(false);
        }

        public override void CalculateFixed()
        {
            Run(true);
        }

        private void Run(bool fixedGeometry)
        {
            // Errors use code 1 for invalid input, 2 for a failed selection and 3 for a coil too
            // small.
            if (ErrorInfo.ErrorCode != 0)
                return;
            if (!Prepare())
                return;
            // Calculate searches geometries; CalculateFixed rates exactly the stored rows and
            // circuits.
            Rating rating = fixedGeometry ? Rate(UsageDataFreon.RowsNumber, UsageDataFreon.CircuitsNumber) : Select(new[] { this });
            // Select returns null after putting error code 2 on every duty.
            if (rating != null)
                Fill(rating);
        }

        /// <summary>Selection of one geometry for one or more duties (a reversible coil gives two).</summary>
        internal static Rating Select(FreonCoil[] coils)
        {
            FreonCoil first = coils[0];
            // When any duty gives a row count, only that count is tried; otherwise rows run from 1
            // to MaxRows. The geometry and circuit options come from the first coil.
            int givenRows = coils.Max(c => c.UsageDataFreon.RowsNumber);
            int firstRows = givenRows > 0 ? givenRows : 1, lastRows = givenRows > 0 ? givenRows : MaxRows;
            Rating[] last = null;
            // Rows rise, so the first passing rating has the fewest rows.
            for (int rows = firstRows; rows <= lastRows; rows++)
            {
                int[] options = first.CircuitOptions(rows);
                if (options.Length == 0)
                    continue;
                Rating[] chosen = null;
                // Takes the first circuit count at which every duty keeps the refrigerant limits.
                // If none does, the last option tried is kept, so the failure message can tell
                // limits from duty.
                foreach (int circuits in options)
                {
                    Rating[] r = coils.Select(c => c.Rate(rows, circuits)).ToArray();
                    chosen = r;
                    if (r.All(x => x.WithinRefrigerantLimits))
                        break;
                }
                last = chosen;
                // The extra duties of a reversible coil are filled here; the first is returned for
                // Run to fill.
                if (chosen.All(x => x.WithinRefrigerantLimits && x.MeetsDuty))
                {
                    for (int i = 1; i < coils.Length; i++)
                        coils[i].Fill(chosen[i]);
                    return chosen[0];
                }
            }
            string message;
            // last stays null only when no row count offered any circuit option.
            if (last == null)
                message = "No circuiting fits this coil height, number of rows and refrigerant step layout.";
            else if (!last.All(x => x.WithinRefrigerantLimits))
                message = "The refrigerant pressure drop or velocity limit cannot be kept with any circuiting.";
            else
                message = "The required duty cannot be reached with up to " + MaxRows + " rows; enlarge the coil face or lower the requirement.";
            foreach (FreonCoil c in coils)
                c.SetError(2, message);
            return null;
        }

        #region Geometry

        /// <summary>
        /// Set by Prepare and read by Rate, FillSizes, HeaderVolume, Weight and PrimeCost.
        /// </summary>
        private int _tubesPerHeight, _steps;
        private double _finnedHeight, _finnedLength; // m
        private double _do, _di; // tube outer and inner diameter, m
        private GeometryData _geometry;
        private double _finThickness; // mm

        /// <summary>Completes the finned sizes and the cycle; false (with ErrorInfo set) when they do not fit.</summary>
        internal bool Prepare()
        {
            FreonCoilDimensions d = FreonCoilDimensions;
            UsageDataFreon u = UsageDataFreon;
            int flange = d.TopFlange;
            // Without a finned height the flange is chosen from the overall height when not given,
            // and the flanges are subtracted.
            if (d.FinnedHeight <= 0)
            {
                if (flange <= 0)
                    flange = CoilDimensions.GetFlangeSelected(d.OverallHeight, FinnedHeights);
                d.FinnedHeight = CoilDimensions.GetFinnedHeight(d.OverallHeight, flange, flange);
            }
            // The height then goes through the overload taking the standard FinnedHeights list;
            // every later step uses the returned value.
            d.FinnedHeight = CoilDimensions.GetFinnedHeight(d.FinnedHeight, FinnedHeights);
            // All flange fields take the same value.
            d.TopFlange = d.BottomFlange = d.Flange = flange;
            if (d.FinnedLength <= 0)
                d.FinnedLength = (int)(d.OverallLength - HeaderSideCasing - BendSideCasing);
            if (d.FinnedHeight < 180 || d.FinnedLength < 200)
            {
                SetError(3, "The coil is too small: finned height at least 180 mm and finned length at least 200 mm.");
                return false;
            }
            // 30 mm tube pitch with integer division: 600 mm gives 20 tubes, and 610 mm also gives
            // 20.
            _tubesPerHeight = d.FinnedHeight / 30;
            int layout = (int)u.StepsConfiguration;
            // A layout outside the table falls back to one refrigerant step.
            _steps = layout < StepCounts.Length ? StepCounts[layout] : 1;
            _finnedHeight = d.FinnedHeight * 0.001;
            _finnedLength = d.FinnedLength * 0.001;
            _geometry = new GeometryData(d.GeometryType);
            _finThickness = CommonCoilCalculation.FinsAlThickness(d.GeometryType, d.FinPitch, d.FinCoating, false);
            _do = _geometry.TubeOuterDiameter * 0.001;
            _di = _geometry.TubeInnerDiameter * 0.001;
            // The cycle is computed with both saturation temperatures whichever duty this coil
            // has.
            Cycle = RefrigerationCycle.Calculate(u.RefrigerantType, u.EvaporationTemperature, u.CondensingTemperature,
                u.HotGasTemperature, u.Subcooling, u.Superheat, Cooling);
            return true;
        }

        /// <summary>Allowed circuit counts for the rows: the given count, or the standard list.</summary>
        internal int[] CircuitOptions(int rows)
        {
            // A given circuit count is used alone, whether or not it is among the standard
            // options.
            if (UsageDataFreon.CircuitsNumber > 0)
                return new[] { UsageDataFreon.CircuitsNumber };
            return CommonCoilCalculation.HydraulicCircuits(rows, _tubesPerHeight, 2 * _steps);
        }

        /// <summary>Circuits of each refrigerant step: as given, split by the step capacities, or even.</summary>
        private int[] StepCircuits(int circuits)
        {
            UsageDataFreon u = UsageDataFreon;
            // Given per-step circuits are used only when the first _steps entries add up to the
            // total.
            if (u.StepCircuits != null && u.StepCircuits.Take(_steps).Sum() == circuits)
                return u.StepCircuits.Take(_steps).ToArray();
            int[] result = new int[_steps];
            double[] caps = u.StepCapacities;
            double total = caps == null ? 0 : caps.Take(_steps).Sum();
            int given = 0;
            for (int i = 0; i < _steps; i++)
            {
                // Example: 10 circuits with step capacities 30 and 10: 7.5 rounds to 8 and 2.5
                // rounds to 2 (Math.Round rounds halves to even). With no capacities, 10 circuits
                // over 3 steps give 3, 3, 3.
                result[i] = total > 0 ? Math.Max(1, (int)Math.Round(circuits * caps[i] / total)) : circuits / _steps;
                given += result[i];
            }
            // The remainder goes to the largest step (the first on a tie), so 3, 3, 3 becomes 4,
            // 3, 3. It can be negative when Max(1, …) pushed the rounded sum above the total.
            result[Array.IndexOf(result, result.Max())] += circuits - given;
            return result;
        }

        #endregion

        #region Rating

        /// <summary>One rated geometry.</summary>
        internal class Rating
        {
            public int Rows, Circuits;
            public int[] StepCircuits;
            public double Capacity, SensibleCapacity; // W
            public double AirOutTemperature, AirOutHumidityRatio, Condensate; // °C, kg/kg, kg/h
            public double FreonMassFlow, FreonPressureDrop, FreonVelocity; // kg/s, kPa, m/s
            public double AirVelocity, AirDryPressureDrop, AirWetPressureDrop; // m/s, Pa
            public double ReserveCapacity, ReserveSurface; // %
            public double OuterArea, InnerVolume; // m², m³
            /// <summary>
            /// The two flags Select uses to accept or reject a geometry.
            /// </summary>
            public bool WithinRefrigerantLimits, MeetsDuty;
        }

        /// <summary>Rates the coil with the given rows and circuits.</summary>
        internal Rating Rate(int rows, int circuits)
        {
            UsageDataFreon u = UsageDataFreon;
            FreonCoilDimensions d = FreonCoilDimensions;
            Refrigerant r = Refrigerant;
            double p = u.AtmosphericPressure;
            double tIn = InputData.AirParametersIn.Temperature.Value;
            double xIn = MoistAir.HumidityRatio(tIn, InputData.AirParametersIn.RelHumidity.Value, p);
            double hIn = MoistAir.Enthalpy(tIn, xIn);
            double rho = MoistAir.Density(tIn, xIn, p);
            // m³/h to m³/s, times moist-air density, divided by 1 + x to get the dry-air flow.
            // Example: 3600 m³/h, 1.2 kg/m³, x = 0.01 gives 1.2 / 1.01 ≈ 1.188 kg/s.
            double mAir = u.AirVolFlowrate / 3600 * rho / (1 + xIn); // dry air, kg/s
            double cpAir = 1006 + 1860 * xIn;

            int tubes = rows * _tubesPerHeight;
            // Fractional when the tubes do not divide evenly among circuits.
            double tubesPerCircuit = (double)tubes / circuits;
            double faceArea = FinnedTube.FaceArea(d.FinnedHeight, d.FinnedLength);
            double faceVelocity = FinnedTube.FaceVelocity(u.AirVolFlowrate, d.FinnedHeight, d.FinnedLength);
            FinnedTube.AirSide air = FinnedTube.Air(_geometry, d.FinPitch, _finThickness, rows, faceVelocity, tIn, rho);
            double outerArea = FinnedTube.OuterAreaPerFaceArea(_geometry, d.FinPitch, _finThickness, rows) * faceArea;
            double innerArea = FinnedTube.InnerAreaPerFaceArea(_geometry, rows) * faceArea;
            // Solves surface efficiency = 1 − share·(1 − fin efficiency) for the fin share of the
            // outer area, which the wet surface efficiency below reuses; 0 when the fins are fully
            // efficient.
            double finShare = air.FinEfficiency < 1 ? (1 - air.SurfaceEfficiency) / (1 - air.FinEfficiency) : 0;
            double ho = air.HeatTransferCoefficient;
            double flowArea = Math.PI * _di * _di / 4;
            double circuitLength = tubesPerCircuit * (_finnedLength + 30 * _di);

            // Refrigerant side: the two-phase temperature and the enthalpy change per kg.
            double tSat = r.MeanFromDew(Cooling ? u.EvaporationTemperature : u.CondensingTemperature);
            // Specific enthalpy change of the refrigerant: points 5 to 61 when evaporating, 2 to 4
            // when condensing.
            double dh = Cooling ? Cycle.Point61.Enthalpy - Cycle.Point5.Enthalpy : Cycle.Point2.Enthalpy - Cycle.Point4.Enthalpy;
            double correction = u.HeatTransferCorrection;

            // hi starts from a guess of 3000 W/(m²·K).
            double q = 0, hi = 3000, mRef = 0, g = 0, xOut = xIn, ntu = 0;
            // Fixed-point loop: capacity needs hi, and hi needs the mass flux that follows from
            // capacity. Up to 30 passes with damped averaging, stopping when hi changes by less
            // than 0.1.
            for (int it = 0; it < 30; it++)
            {
                // Inner and outer resistances in series, scaled by the caller's heat-transfer
                // correction.
                double uaDry = correction / (1 / (hi * innerArea) + 1 / (air.SurfaceEfficiency * ho * outerArea));
                ntu = uaDry / (mAir * cpAir);
                // The absolute temperature difference lets the same dry formula serve heating and
                // cooling.
                double qNew = mAir * cpAir * Math.Abs(tIn - tSat) * FinnedTube.EffectivenessCrossCounterflow(ntu, 0, rows, true);
                xOut = xIn;
                if (Cooling)
                {
                    // Wet coil: enthalpy potential between the air and saturated air at the refrigerant temperature.
                    double hsRef = MoistAir.Enthalpy(tSat, MoistAir.HumidityRatio(tSat, 100, p));
                    // Slope of saturated-air enthalpy from a central difference over 1 K, times
                    // 1000 to get J/(kg·K).
                    double cpSat = (MoistAir.Enthalpy(tSat + 0.5, MoistAir.HumidityRatio(tSat + 0.5, 100, p))
                        - MoistAir.Enthalpy(tSat - 0.5, MoistAir.HumidityRatio(tSat - 0.5, 100, p))) * 1000;
                    // The fin efficiency is recomputed with ho scaled by cpSat/cpAir, and only the
                    // fin share is corrected.
                    double etaWet = 1 - finShare * (1 - FinnedTube.FinEfficiency(_geometry, _finThickness, ho * cpSat / cpAir));
                    double uaWet = correction / (cpSat / (hi * innerArea) + cpAir / (etaWet * ho * outerArea));
                    double ntuWet = uaWet / mAir;
                    double qWet = mAir * (hIn - hsRef) * 1000 * FinnedTube.EffectivenessCrossCounterflow(ntuWet, 0, rows, true);
                    // The wet result replaces the dry one only when it gives more duty; otherwise
                    // the air leaves at the inlet humidity.
                    if (qWet > qNew)
                    {
                        qNew = qWet;
                        ntu = ntuWet;
                        // Outlet state on the line towards the effective surface state.
                        double ntuAir = etaWet * ho * outerArea * correction / (mAir * cpAir);
                        double hOutWet = hIn - qWet / mAir / 1000;
                        // Inverts hOut = hs + (hIn − hs)·exp(−ntuAir) to find the effective
                        // surface enthalpy.
                        double hSurface = hIn - (hIn - hOutWet) / (1 - Math.Exp(-ntuAir));
                        double tSurface = SaturationTemperatureAt(hSurface, p);
                        double tOutWet = tSurface + (tIn - tSurface) * Math.Exp(-ntuAir);
                        // Solves h = 1.006·t + x·(2501 + 1.86·t) for x, capped at xIn so the coil
                        // never adds moisture.
                        xOut = Math.Min(xIn, (hOutWet - 1.006 * tOutWet) / (2501 + 1.86 * tOutWet));
                    }
                }
                q = qNew;
                // W divided by J/kg gives kg/s.
                mRef = q / (dh * 1000);
                // Mass flux per circuit in kg/(m²·s).
                g = mRef / circuits / flowArea;
                double flux = q / innerArea;
                double hiNew = Cooling
                    ? TwoPhase.EvaporationHtc(r, tSat, g, _di, (Cycle.Quality5 + 1) / 2, flux)
                    : TwoPhase.CondensationHtc(r, tSat, g, _di);
                if (Math.Abs(hiNew - hi) < 0.1) { hi = hiNew; break; }
                hi = 0.5 * (hi + hiNew);
            }

            Rating rating = new Rating { Rows = rows, Circuits = circuits, StepCircuits = StepCircuits(circuits) };
            rating.Capacity = q;
            // The sign follows the duty: the evaporator lowers the air enthalpy and the condenser
            // raises it.
            double hOut = hIn + (Cooling ? -1 : 1) * q / mAir / 1000;
            rating.AirOutHumidityRatio = xOut;
            rating.AirOutTemperature = MoistAir.Temperature(hOut, xOut);
            rating.SensibleCapacity = mAir * cpAir * Math.Abs(tIn - rating.AirOutTemperature);
            rating.Condensate = mAir * (xIn - xOut) * 3600;
            rating.FreonMassFlow = mRef;
            double xFrom = Cooling ? Cycle.Quality5 : 0;
            // Gradient integrated over quality from xFrom to 1 along one circuit; times 0.001
            // gives kPa.
            rating.FreonPressureDrop = TwoPhase.MeanPressureGradient(r, tSat, g, _di, xFrom, 1) * circuitLength * 0.001;
            double tVapour = Cooling ? Cycle.Point61.Temperature : Cycle.Point2.Temperature;
            double pVapour = Cooling ? Cycle.Point61.Pressure : Cycle.Point2.Pressure;
            // Vapour velocity uses the same per-circuit mass flux at the vapour-end state.
            rating.FreonVelocity = g / r.VapourDensity(tVapour, pVapour);
            rating.AirVelocity = faceVelocity;
            rating.AirDryPressureDrop = air.DryPressureDrop;
            // The wet drop applies only when moisture was actually removed.
            rating.AirWetPressureDrop = Cooling && xOut < xIn ? air.WetPressureDrop : air.DryPressureDrop;
            rating.OuterArea = outerArea;
            rating.InnerVolume = flowArea * _finnedLength * tubes;

            // With no limits given, 40 kPa applies; with only a velocity limit, the pressure drop
            // is unlimited.
            double maxDp = u.MaxFreonPressureDrop > 0 ? u.MaxFreonPressureDrop : (u.MaxFreonVelocity > 0 ? double.MaxValue : DefaultPressureDrop);
            double maxV = u.MaxFreonVelocity > 0 ? u.MaxFreonVelocity : double.MaxValue;
            rating.WithinRefrigerantLimits = rating.FreonPressureDrop <= maxDp && rating.FreonVelocity <= maxV;

            // Reserves against the requirement: capacity in W, surface as transfer units (UA is proportional to the area).
            double required = 0;
            if (u.RequiredAirOutletTemperature != null)
                required = q * Math.Abs(tIn - u.RequiredAirOutletTemperature.Value) / Math.Max(Math.Abs(tIn - rating.AirOutTemperature), 1e-6);
            else if (u.RequiredCapacity > 0)
                required = u.RequiredCapacity * 1000;
            if (required > 0)
            {
                // Example: ntu 1 gives effectiveness 0.632; needing 1.2 × q gives 0.759 required
                // and −ln(0.241) ≈ 1.423, so the surface reserve is 1/1.423 − 1 ≈ −29.7 % against
                // a capacity reserve of −16.7 %.
                double effectiveness = 1 - Math.Exp(-ntu);
                double requiredEffectiveness = effectiveness * required / q;
                rating.ReserveCapacity = (q / required - 1) * 100;
                // A required effectiveness of 1 or more cannot be reached, so the surface reserve
                // is set to −100 %.
                rating.ReserveSurface = requiredEffectiveness >= 1 ? -100 : (ntu / -Math.Log(1 - requiredEffectiveness) - 1) * 100;
                double reserve = u.ReserveType == ReserveType.Off ? 0 : u.Reserve;
                double achieved = u.ReserveType == ReserveType.Surface ? rating.ReserveSurface : rating.ReserveCapacity;
                // The small tolerance stops rounding noise from failing a reserve that is met
                // exactly.
                rating.MeetsDuty = achieved >= reserve - 1e-9;
            }
            else
                rating.MeetsDuty = true;
            return rating;
        }

        /// <summary>Temperature of saturated air with enthalpy h (kJ/kg), by bisection.</summary>
        private static double SaturationTemperatureAt(double h, double p)
        {
            // Bisects from −40 to 80 °C; 50 halvings of 120 K leave a negligible width, and
            // enthalpies outside the range end at an end point.
            double lo = -40, hi = 80;
            for (int i = 0; i < 50; i++)
            {
                double mid = 0.5 * (lo + hi);
                if (MoistAir.Enthalpy(mid, MoistAir.HumidityRatio(mid, 100, p)) < h) lo = mid; else hi = mid;
            }
            return 0.5 * (lo + hi);
        }

        #endregion

        #region Results

        /// <summary>Writes a rating and everything that follows from its geometry into the result objects.</summary>
        internal void Fill(Rating rating)
        {
            UsageDataFreon u = UsageDataFreon;
            FreonCoilDimensions d = FreonCoilDimensions;
            double p = u.AtmosphericPressure;

            // The chosen rows and circuits are written back into the usage data, so a later
            // CalculateFixed on the same object rates them.
            u.RowsNumber = rating.Rows;
            u.CircuitsNumber = rating.Circuits;
            u.CoilCapacity = rating.Capacity;
            // The sensible heat ratio is capped at 1; the condenser reports 1.
            u.CoilSHR = Cooling ? Math.Min(1, rating.SensibleCapacity / rating.Capacity) : 1;
            u.CondensateFlowRate = rating.Condensate;
            u.CalculatedReserveCapacity = rating.ReserveCapacity;
            u.CalculatedReserveSurface = rating.ReserveSurface;
            u.FreonMassFlowRate = rating.FreonMassFlow;
            u.RefrCycle = Cycle;
            u.MaxAllowedPressure = 45;
            u.MinAllowedTemperature = -40;
            u.MaxAllowedTemperature = 130;
            InputData.AirParametersOut.Temperature = rating.AirOutTemperature;
            // Capped at 100 % because the outlet point can land slightly past saturation.
            InputData.AirParametersOut.RelHumidity = Math.Min(100, MoistAir.RelativeHumidity(rating.AirOutTemperature, rating.AirOutHumidityRatio, p));

            FreonResults res = FreonResults;
            res.AirVelocity = rating.AirVelocity;
            res.CalculatedAirDryPressureDrop = rating.AirDryPressureDrop;
            res.CalculatedAirWetPressureDrop = rating.AirWetPressureDrop;
            res.CalculatedFreonPressureDrop = rating.FreonPressureDrop;
            res.FluidVelocity = rating.FreonVelocity;

            // Must come before HeaderVolume, FreonCharge and FillCodesAndPrice, which read the
            // connection sizes and step capacities it leaves, and the overall sizes Weight uses.
            FillSizes(rating.Rows, rating.StepCircuits, rating.FreonMassFlow, rating.OuterArea);
            if (!string.IsNullOrEmpty(u.ProductName))
                d.ProductDimensions = new ProductDimensions { L = d.CasingDepthTotal, L1 = d.CasingDepthWithFlanges, B = d.OverallLength,
                                                              H = d.OverallHeight, b = d.FinnedLength, h = d.FinnedHeight };
            double headerVolume = HeaderVolume(rating.StepCircuits);
            // In litres: tubes first, then headers.
            res.CoilInternalVolume = new[] { rating.InnerVolume * 1000, headerVolume * 1000 };
            res.FreonMass = FreonCharge(rating.InnerVolume, headerVolume);
            FillCodesAndPrice(rating.Rows, rating.StepCircuits);
        }

        /// <summary>
        /// Evaporator inlets hold eighths of an inch (5, 7 or 9); every other entry holds mm × 10,
        /// such as 350 for 35 mm.
        /// </summary>
        private int[] _inletSizes, _outletSizes; // per step: distributor inlet (1/8 inch) or header (mm·10)
        private double[] _stepCapacity; // W

        /// <summary>Casing and sketch sizes, connections and the drawing name.</summary>
        private void FillSizes(int rows, int[] stepCircuits, double mRef, double outerArea)
        {
            FreonCoilDimensions d = FreonCoilDimensions;
            // Row depth plus 60 mm, rounded up to 10 mm: 4 rows at 33 mm give 132 + 60 = 192, so
            // 200.
            int depth = (int)(Math.Ceiling((rows * _geometry.RowPitch + 60) / 10) * 10);
            // A larger casing depth given by the caller is kept.
            if (d.CasingDepth >= depth) depth = d.CasingDepth;
            d.TubesNumberPerHeight = _tubesPerHeight;
            d.OverallHeight = d.FinnedHeight + d.TopFlange + d.BottomFlange;
            d.OverallLength = d.FinnedLength + (int)(HeaderSideCasing + BendSideCasing);
            d.LeftRightFlange = d.TopFlange;
            d.FlansasKolektorius = (int)(HeaderSideCasing / 2);
            d.CasingDepthTotal = depth;
            d.CasingDepthWithFlanges = depth + 2 * d.TopFlange;
            if (d.ConnectionLength <= 0) d.ConnectionLength = 100;
            // Span between the first and last row, where the headers sit.
            int headerSpan = (int)Math.Round((rows - 1) * _geometry.RowPitch);
            d.CasingDepthA = (depth - headerSpan) / 2;
            d.CasingDepthB = headerSpan;
            d.CasingDepthC = depth - d.CasingDepthA - d.CasingDepthB;
            // Integer height of one step; the last step absorbs any remainder in the sketch.
            int stepHeight = d.FinnedHeight / _steps;
            d.CasingDepthD = d.BottomFlange + d.FinnedHeight / 2;
            d.CasingDepthE = d.CasingDepthD;
            d.CasingDepthF = _steps > 1 ? stepHeight : 0;
            d.CasingDepthG = _steps > 1 ? d.FinnedHeight - stepHeight : 0;
            d.D17 = d.CoilType == CoilType.M1_CWT ? 40 : 0;
            // Six fixed slots; slots beyond the step count stay 0.
            int[] stepHeights = new int[6];
            for (int i = 0; i < _steps && i < 6; i++)
                stepHeights[i] = d.BottomFlange + stepHeight * i + stepHeight / 2;
            d.D18 = stepHeights[0]; d.D19 = stepHeights[1]; d.D20 = stepHeights[2];
            d.D21 = stepHeights[3]; d.D22 = stepHeights[4]; d.D23 = stepHeights[5];
            d.TotalSurfaceArea = Math.Round(outerArea, 1);

            // Connections per step from the step's share of the refrigerant flow.
            int circuits = stepCircuits.Sum();
            // Splits the coil capacity by circuit share; Fill writes CoilCapacity first, while
            // PriceWithoutCalculation uses the value already stored.
            _stepCapacity = stepCircuits.Select(c => UsageDataFreon.CoilCapacity * c / circuits).ToArray();
            Refrigerant r = Refrigerant;
            _inletSizes = new int[_steps];
            _outletSizes = new int[_steps];
            for (int i = 0; i < _steps; i++)
            {
                double m = mRef * stepCircuits[i] / circuits;
                // Vapour volume flow at the vapour-end state of the cycle for this step.
                double vapour = Cooling ? m / r.VapourDensity(Cycle.Point61.Temperature, Cycle.Point61.Pressure)
                                        : m / r.VapourDensity(Cycle.Point2.Temperature, Cycle.Point2.Pressure);
                double liquid = m / r.LiquidDensity(Cycle.Point4.Temperature);
                int vapourHeader = HeaderFor(vapour, VapourHeaderVelocity);
                if (Cooling)
                {
                    // Example: a 20 kW step gets 7, a 7/8 inch distributor inlet.
                    _inletSizes[i] = _stepCapacity[i] <= 15000 ? 5 : (_stepCapacity[i] <= 40000 ? 7 : 9); // 5/8, 7/8, 1 1/8 inch
                    _outletSizes[i] = vapourHeader;
                }
                else
                {
                    _inletSizes[i] = vapourHeader;
                    // The condenser liquid outlet is sized for 1 m/s.
                    _outletSizes[i] = HeaderFor(liquid, LiquidHeaderVelocity);
                }
            }
            d.InletConnection = string.Join("_", _inletSizes.Select(s => Cooling ? InchText(s) : MmText(s)));
            d.OutletConnection = string.Join("_", _outletSizes.Select(MmText));
            SetSketchCode();
        }

        private static readonly string[] DcfTwoHeaders = { "DCF-3,0-20-2", "DCF-4,0-27-2", "DCF-4,5-31-2", "DCF-7,0-48-2" };

        /// <summary>Drawing name: dx-{m}-{cwt|cde|cxx}-{steps}-{is}, cd-{m}-{steps}-{is}, or a DCF product drawing.</summary>
        private void SetSketchCode()
        {
            FreonCoilDimensions d = FreonCoilDimensions;
            int type = (int)d.CoilType;
            string model = (type >= 3 && type <= 6) ? "m" + (type - 1) : "m1";
            // Clamped so any layout index maps to a drawing code.
            int layout = Math.Min((int)UsageDataFreon.StepsConfiguration, StepCodes.Length - 1);
            string side = UsageDataFreon.InspectionSide == InspectionSide.IS2 ? "is2" : "is1";
            string product = UsageDataFreon.ProductName ?? "";
            if (product.StartsWith("DCF", StringComparison.Ordinal))
            {
                // Catalogue DCF products have drawings of their own, as the product window names them
                // (DCF-3,0-20-2-IS1: two headers; DCF-7,0-48-3-IS1: three).
                string name = product.Substring(0, product.Length - 4);
                d.SketchCode = "DCF-" + side + (DcfTwoHeaders.Contains(name) ? "-2H" : name == "DCF-7,0-48-3" ? "-3H" : "");
            }
            else if (Cooling)
            {
                string casing = d.CoilType == CoilType.M1_CWT ? "cwt" : (d.CoilType == CoilType.M1_CDE ? "cde" : "cxx");
                d.SketchCode = "dx-" + model + "-" + casing + "-" + StepCodes[layout] + "-" + side;
            }
            else
                d.SketchCode = "cd-" + model + "-" + StepCodes[layout] + "-" + side;
        }

        /// <summary>Smallest header (mm × 10) that keeps the velocity of a volume flow (m³/s) at the limit; wall 1 mm.</summary>
        private static int HeaderFor(double volumeFlow, double velocity)
        {
            // The first size, in ascending order, whose bore (outer diameter − 2 mm) keeps the
            // velocity within the limit. Example: 0.01 m³/s at 15 m/s gives 31.8 m/s in 22 mm and
            // 18.8 m/s in 28 mm, then 11.7 m/s in 35 mm, so 350.
            foreach (double size in HeaderSizes)
            {
                double inner = (size - 2) * 0.001;
                if (volumeFlow / (Math.PI * inner * inner / 4) <= velocity)
                    return (int)Math.Round(size * 10);
            }
            // A flow too large for every size still gets the largest one.
            return (int)Math.Round(HeaderSizes[HeaderSizes.Length - 1] * 10);
        }

        private static string MmText(int size10)
        {
            // For example, 761 gives "76.1" and 350 gives "35".
            return (size10 / 10.0).ToString("0.#", CultureInfo.InvariantCulture);
        }

        private static string InchText(int eighths)
        {
            // Any value other than 5 or 7 reads as 1 1/8.
            return eighths == 5 ? "5/8" : (eighths == 7 ? "7/8" : "1 1/8");
        }

        private static string InchGlyph(int eighths)
        {
            return eighths == 5 ? "⅝" : (eighths == 7 ? "⅞" : "1⅛");
        }

        /// <summary>Volume of the headers (outlet headers of an evaporator, both of a condenser), m³.</summary>
        private double HeaderVolume(int[] stepCircuits)
        {
            double volume = 0;
            // Each step's header runs along its share of the finned height.
            double stepLength = _finnedHeight / _steps;
            for (int i = 0; i < _steps; i++)
            {
                double outlet = (_outletSizes[i] / 10.0 - 2) * 0.001;
                volume += Math.PI * outlet * outlet / 4 * stepLength;
                // The condenser also counts its inlet headers; evaporator inlets are distributors
                // and add no volume here.
                if (!Cooling)
                {
                    double inlet = (_inletSizes[i] / 10.0 - 2) * 0.001;
                    volume += Math.PI * inlet * inlet / 4 * stepLength;
                }
            }
            return volume;
        }

        /// <summary>Refrigerant charge, kg: two-phase tubes by Zivi's void fraction, vapour (evaporator) or liquid-vapour headers.</summary>
        private double FreonCharge(double tubeVolume, double headerVolume)
        {
            Refrigerant r = Refrigerant;
            if (Cooling)
            {
                double t = r.MeanFromDew(UsageDataFreon.EvaporationTemperature);
                // Tube charge from the mean two-phase density between the inlet quality and dry
                // vapour.
                return tubeVolume * TwoPhase.MeanDensity(r, t, Cycle.Quality5, 1)
                     + headerVolume * r.VapourDensity(Cycle.Point61.Temperature, Cycle.Point61.Pressure);
            }
            double tc = r.MeanFromDew(UsageDataFreon.CondensingTemperature);
            // Condenser headers are counted at the mean of the liquid and vapour densities.
            return tubeVolume * TwoPhase.MeanDensity(r, tc, 0, 1)
                 + headerVolume * 0.5 * (r.LiquidDensity(Cycle.Point4.Temperature) + r.VapourDensity(Cycle.Point2.Temperature, Cycle.Point2.Pressure));
        }

        #endregion

        #region Codes, weight and price

        /// <summary>Coil code, accounting code, distributors, weight and prime cost of the sized coil.</summary>
        private void FillCodesAndPrice(int rows, int[] stepCircuits)
        {
            FreonCoilDimensions d = FreonCoilDimensions;
            FreonResults res = FreonResults;
            res.CoilNomenclature = Nomenclature(rows, stepCircuits);
            // Example: family "DX", geometry index 0, 4 rows, 20 tubes, 860 mm, 10 circuits gives
            // "DX10420086010".
            res.AccountingCode = Family + ((int)d.GeometryType + 1) + rows.ToString("00") + _tubesPerHeight.ToString("00")
                                 + d.FinnedLength.ToString("0000") + stepCircuits.Sum().ToString("00");
            res.DistributorCode = Cooling ? DistributorCode(stepCircuits) : "";
            double time;
            // Weight is stored before PrimeCost, which reads it from FreonResults.
            res.CoilWeight = Weight(rows, stepCircuits.Sum());
            res.CalculatedPrice = PrimeCost(rows, stepCircuits.Sum(), out time);
        }

        /// <summary>Coil code in the format the factory report reads (13 fields split on '-').</summary>
        private string Nomenclature(int rows, int[] stepCircuits)
        {
            FreonCoilDimensions d = FreonCoilDimensions;
            int type = (int)d.CoilType;
            string model = (type >= 3 && type <= 6) ? "M" + (type - 1) : "M1";
            // Any other casing is "C" with the two-digit flange.
            string casing = d.CoilType == CoilType.M1_CWT ? "CWT" : (d.CoilType == CoilType.M1_CDE ? "CDE" : "C" + d.TopFlange.ToString("00"));
            // The coating number is clamped to one digit, 0 to 9.
            string geometry = (d.GeometryType == GeometryType.G2 ? "G2" : "G1") + Math.Max(0, Math.Min(9, d.FinCoating));
            string inlets = Grouped(_inletSizes.Select(s => Cooling ? InchGlyph(s) : MmText(s)).ToArray());
            string outlets = Grouped(_outletSizes.Select(MmText).ToArray());
            return string.Join("-", new[]
            {
                Family, geometry, rows.ToString("00") + "R", d.FinnedLength.ToString("0000"), d.FinnedHeight.ToString("0000"),
                (d.CasingDepth > 0 ? d.CasingDepthTotal : 0).ToString("000"),
                Grouped(stepCircuits.Select(c => c.ToString("00") + "C").ToArray()),
                Math.Round(d.FinPitch * 10).ToString("00") + "F", model, casing,
                UsageDataFreon.InspectionSide == InspectionSide.IS2 ? "IS2" : "IS1", "XX", inlets + "/" + outlets
            });
        }

        /// <summary>Runs of equal items written "n×item" and joined by '_'.</summary>
        private static string Grouped(string[] items)
        {
            List<string> parts = new List<string>();
            int i = 0;
            while (i < items.Length)
            {
                // Only neighbouring equal items merge: {"05C", "05C", "04C"} gives "2×05C_1×04C",
                // but "A, B, A" stays three groups.
                int n = 1;
                while (i + n < items.Length && items[i + n] == items[i]) n++;
                parts.Add(n + "×" + items[i]);
                i += n;
            }
            return string.Join("_", parts);
        }

        /// <summary>
        /// One distributor per step, "n×D{inlet}-{nozzle}-{circuits}-{capillary}": inlet 58/78/118 (5/8, 7/8, 1 1/8 inch),
        /// nozzle size by step capacity (one size per 3.5 kW), capillary 14 (6.35 × 1) or 316 (4.75 × 0.9) below 1.5 kW a circuit.
        /// </summary>
        private string DistributorCode(int[] stepCircuits)
        {
            string[] parts = new string[_steps];
            for (int i = 0; i < _steps; i++)
            {
                string inlet = _inletSizes[i] == 5 ? "58" : (_inletSizes[i] == 7 ? "78" : "118");
                // Example: an 8 kW step gives ceil(2.29) = 3.
                int nozzle = Math.Max(1, (int)Math.Ceiling(_stepCapacity[i] / 3500));
                // Example: 8 kW over 6 circuits is 1333 W each, below 1500, so "316".
                string capillary = _stepCapacity[i] / stepCircuits[i] < 1500 ? "316" : "14";
                parts[i] = "D" + inlet + "-" + nozzle + "-" + stepCircuits[i] + "-" + capillary;
            }
            return Grouped(parts);
        }

        private const double CopperDensity = 8940, AluminiumDensity = 2720, SteelDensity = 7850;

        /// <summary>Weight, kg: copper tubes and bends, aluminium fins, headers and a 1 mm galvanised steel casing.</summary>
        private double Weight(int rows, int circuits)
        {
            FreonCoilDimensions d = FreonCoilDimensions;
            int tubes = rows * _tubesPerHeight;
            double wall = (_do - _di) / 2;
            // Finned length plus fixed allowances in mm, with 1.5 % added, rounded up, then in
            // metres.
            double tubeLength = Math.Ceiling((25 + d.FinnedLength + 10 + 26) * 1.015) * 0.001;
            // Wall cross-section taken as π·(do − wall)·wall; the extra length is half a circle of
            // the tube pitch per tube.
            double copper = Math.PI * (_do - wall) * wall * CopperDensity * (tubes * tubeLength + tubes * Math.PI * _geometry.TubePitch * 0.0005);
            double finThickness = _finThickness * 0.001;
            int fins = (int)(Math.Floor(d.FinnedLength / d.FinPitch) - 1);
            // Fin plate area over the coil depth, less the tube holes.
            double finArea = _finnedHeight * rows * _geometry.RowPitch * 0.001 - tubes * Math.PI * _do * _do / 4;
            double aluminium = fins * finArea * finThickness * AluminiumDensity;
            double headers = 0;
            for (int i = 0; i < _steps; i++)
                headers += HeaderMass(_outletSizes[i]) + (Cooling ? 0.3 : HeaderMass(_inletSizes[i]));
            // 1 mm sheet: thickness times density times casing perimeter times depth.
            double casing = 0.001 * SteelDensity * (2 * d.OverallLength * 0.001 + 2 * d.OverallHeight * 0.001) * d.CasingDepthTotal * 0.001;
            return copper + aluminium + headers + casing;
        }

        private double HeaderMass(int size10)
        {
            // mm × 10 to metres: 350 gives 0.035 m; the wall is 1 mm.
            double od = size10 * 0.0001;
            return Math.PI * (od - 0.001) * 0.001 * CopperDensity * _finnedHeight / _steps;
        }

        /// <summary>Prime cost, €: materials plus labour; time in seconds.</summary>
        private double PrimeCost(int rows, int circuits, out double time)
        {
            int tubes = rows * _tubesPerHeight;
            double weight = FreonResults.CoilWeight;
            // Expanding and bending per tube, brazing per joint (bends, circuit ends, headers, distributors).
            time = 1800 + 25 * tubes + 40 * (tubes + 2 * circuits) + 300 * _steps;
            double materials = 9.5 * weight + (Cooling ? 35 * _steps + 0.8 * circuits : 0);
            // Labour at 32 per hour: 8400 s adds about 74.67.
            return materials + time / 3600 * 32;
        }

        #endregion

        /// <summary>DriveWorks CAD export: the parameters of the calculated coil.</summary>
        public override string DriveWorksXml()
        {
            // Missing connection strings are exported as empty attributes.
            return DriveWorksXml(FreonResults.CoilNomenclature,
                new XAttribute("Inlet", FreonCoilDimensions.InletConnection ?? ""),
                new XAttribute("Outlet", FreonCoilDimensions.OutletConnection ?? ""));
        }

        /// <summary>Code, prime cost and time of a coil given by its geometry, rows and circuits, with given step connections (mm).</summary>
        protected void PriceWithoutCalculation(double[] stepIn, double[] stepOut, ref string coilCode, ref double primeCost, ref double time)
        {
            // Prepare's error leaves the ref values untouched; no thermal rating runs, so the
            // stored rows and circuits are used as they are.
            if (!Prepare())
                return;
            UsageDataFreon u = UsageDataFreon;
            int rows = u.RowsNumber, circuits = u.CircuitsNumber;
            int[] stepCircuits = StepCircuits(circuits);
            Rating sized = new Rating { Rows = rows, Circuits = circuits, StepCircuits = stepCircuits };
            // Zero mass flow and area: the computed connections come only from the stored
            // capacity, then given sizes replace them.
            FillSizes(rows, stepCircuits, 0, 0);
            for (int i = 0; i < _steps; i++)
            {
                // Given sizes in mm become mm × 10; both arrays need at least one entry per step.
                if (stepIn[i] > 0) _inletSizes[i] = (int)Math.Round(stepIn[i] * 10);
                if (stepOut[i] > 0) _outletSizes[i] = (int)Math.Round(stepOut[i] * 10);
            }
            // Set before PrimeCost, which reads the weight from FreonResults.
            FreonResults.CoilWeight = Weight(rows, circuits);
            coilCode = Nomenclature(sized.Rows, stepCircuits);
            primeCost = PrimeCost(rows, circuits, out time);
        }
    }
}
