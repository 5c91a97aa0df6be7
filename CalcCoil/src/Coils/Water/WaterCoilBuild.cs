/*
 * Turns a water coil's chosen geometry, rows and circuits into its dimensions, weight, internal
 * volume, prime cost, manufacturing time, codes and CAD parameters, with no thermal calculation.
 * Build is the centre: it reads the geo, rows and circuits fields of the partial class and picks a
 * connection from the volume flow through ConnectionSizeFor and SizeIndex. It writes into
 * WaterCoilDimensions and WaterResults, calling SketchCode, Product and Nomenclature on the way.
 * PriceOnly sets geometry and circuits itself and then calls Build, while DriveWorksXml only reads
 * what an earlier Build stored. Sizes, Bores, Headers and InchNames are parallel tables read at
 * one shared index.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using CalcCoil.Dimensions;
using CalcCoil.States;

namespace CalcCoil.Coils.Water
{
    /// <summary>Sizes, code, weight, volume, prime cost and CAD export of the rated water coil.</summary>
    public abstract partial class WaterCoil
    {
        /// <summary>Maximum operating pressure, bar.</summary>
        const double MaxOperatingPressure = 16;
        const double MinOperatingTemperature = -30;
        const double MaxOperatingTemperature = 120;
        /// <summary>Highest velocity in the connections the automatic connection size accepts, m/s.</summary>
        const double MaxConnectionVelocity = 1.5;

        /// <summary>Connection sizes (inch), their pipe bores (mm, EN 10255 medium) and the copper headers (mm) behind them.</summary>
        static readonly double[] Sizes = { 0.5, 0.75, 1, 1.25, 1.5, 2, 2.5, 3, 4, 5 };
        static readonly double[] Bores = { 16.1, 21.7, 27.3, 36.0, 41.9, 53.0, 68.8, 80.8, 105.1, 130.0 };
        static readonly double[] Headers = { 22, 28, 35, 42, 54, 64, 76.1, 88.9, 108, 133 };
        /// <summary>
        /// Same order as Sizes, giving the "R" connection names and the nomenclature suffix.
        /// </summary>
        static readonly string[] InchNames = { "½", "¾", "1", "1¼", "1½", "2", "2½", "3", "4", "5" };

        // Material prices (€/kg), parts (€), labour (€/h) and working times (s) of the prime cost.
        const double CopperPrice = 9.5, AluminiumPrice = 4.5, SteelPrice = 1.8, ConnectionPrice = 4, FreezeSensorPrice = 35, LabourRate = 28;
        /// <summary>
        /// Times in seconds; FinTime is charged per fin and per row.
        /// </summary>
        const double SetupTime = 900, TubeTime = 20, JointTime = 30, FinTime = 0.5, CasingTime = 600;
        /// <summary>
        /// Densities in kg/m³, turning the volumes computed in Build into kg.
        /// </summary>
        const double CopperDensity = 8940, AluminiumDensity = 2700, SteelDensity = 7850;
        /// <summary>Casing sheet and header wall thickness, m.</summary>
        const double CasingSheet = 0.001, HeaderWall = 0.0015;

        /// <summary>
        /// Returns the first tabulated size at or above the given one, so 1.1 gives index 3 (1¼).
        /// The 1e-6 tolerance lets a computed 1.25 still match index 3, and anything above 5 clamps
        /// to the last entry.
        /// </summary>
        static int SizeIndex(double inch)
        {
            for (int i = 0; i < Sizes.Length; i++)
                if (inch <= Sizes[i] + 1e-6) return i;
            return Sizes.Length - 1;
        }

        /// <summary>Smallest connection (inch) whose velocity stays within the limit at a volume flow (m³/s), or the size given.</summary>
        double ConnectionSizeFor(double volumeFlow)
        {
            // A required size is returned unchanged, and Build snaps it to the table through
            // SizeIndex.
            if (WaterCoilDimensions.RequiredConnectionSize > 0) return WaterCoilDimensions.RequiredConnectionSize;
            // Velocity is flow divided by bore area. At 0.001 m³/s, ½ gives 4.9 m/s, ¾ gives 2.7
            // and 1 gives 1.71, so 1¼ (0.98 m/s) is chosen. Flows too large even for 5 fall
            // through to 5.
            for (int i = 0; i < Sizes.Length; i++)
                if (volumeFlow / (Math.PI * Math.Pow(Bores[i] / 1000, 2) / 4) <= MaxConnectionVelocity) return Sizes[i];
            return Sizes[Sizes.Length - 1];
        }

        /// <summary>Pipe bore of a connection size, m.</summary>
        static double ConnectionBore(double inch) { return Bores[SizeIndex(inch)] / 1000; }

        /// <summary>Fills the dimensions and the non-thermal results for the current geometry, rows and circuits.</summary>
        void Build(double volumeFlow)
        {
            var d = WaterCoilDimensions;
            var u = UsageDataWater;
            d.GeometryData = new GeometryData(geo.Geometry);
            d.TubesNumberPerHeight = geo.TubesPerHeight;
            d.FinnedHeight = geo.FinnedHeightMm;
            d.FinnedLength = geo.FinnedLengthMm;
            d.TopFlange = d.BottomFlange = d.LeftRightFlange = d.Flange = geo.Flange;
            d.OverallHeight = geo.FinnedHeightMm + 2 * geo.Flange;
            // End allowance is added at both ends; the flange-to-header distance is half of it.
            d.OverallLength = geo.FinnedLengthMm + 2 * TubeGeometry.EndAllowance;
            d.FlansasKolektorius = TubeGeometry.EndAllowance / 2;
            // A non-positive length is replaced by 100 and stored, so later builds keep 100.
            if (d.ConnectionLength <= 0) d.ConnectionLength = 100;
            // Rows × row pitch in mm plus 40, rounded up to whole 10 mm, at least 100. Four rows
            // at 0.022 m give 88 + 40 = 128, so 130.
            var depth = (int)Math.Max(100, Math.Ceiling((rows * geo.RowPitch * 1000 + 40) / 10) * 10);
            // A given casing depth overrides the computed one.
            d.CasingDepthTotal = d.CasingDepth > 0 ? d.CasingDepth : depth;
            // A and C grow with row pitch (0.022 m gives 31), and B takes the rest of the total
            // depth.
            d.CasingDepthA = d.CasingDepthC = (int)Math.Round(20 + geo.RowPitch * 500);
            d.CasingDepthB = d.CasingDepthTotal - d.CasingDepthA - d.CasingDepthC;
            d.CasingDepthWithFlanges = d.CasingDepthTotal + 60;
            // Only the two M1 casing variants get the 40 mm drain stub.
            d.DrenazoAtvamzdys = d.CoilType == CoilType.M1_CWT || d.CoilType == CoilType.M1_CDE ? 40 : 0;

            var size = ConnectionSizeFor(volumeFlow);
            var index = SizeIndex(size);
            d.ConnectionSize = Sizes[index];
            d.InletConnection = d.OutletConnection = "R" + InchNames[index];
            d.HeaderCount = 1;
            d.D14 = d.D14_14 = geo.Flange + 15;
            d.D15 = geo.FinnedHeightMm;
            d.D16 = (int)Math.Round(Headers[index]);
            d.D17 = d.OverallHeight - d.D14 - d.D14_14;
            d.TotalSurfaceArea = geo.AirSurface(rows);
            // Fins fitting the finned length, less one: 1000 mm at 2.5 mm pitch gives 399.
            d.FinsNumberPerCoil = (int)(Math.Floor(geo.FinnedLengthMm / d.FinPitch) - 1);
            d.ManifoldDimensions = new ManifoldDimensions();
            d.SketchCode = SketchCode();
            // Product reads the name, so it runs only when a product name is set.
            if (!string.IsNullOrEmpty(u.ProductName)) d.ProductDimensions = Product();

            // Tubes of one circuit are joined by bends, so bends = tubes − circuits. For example 4
            // rows × 12 tubes with 6 circuits give 48 tubes and 42 bends, each a half circle of
            // diameter TubePitch.
            var tubes = rows * geo.TubesPerHeight;
            var bends = tubes - circuits;
            var tubeLength = geo.TubeLength(rows) + bends * Math.PI * geo.TubePitch / 2;
            var header = Headers[index] / 1000;
            // Tube copper is length × mean circumference (Do − Wall) × wall. Two headers as long
            // as the finned height are added, and the total is multiplied by density.
            var copper = (tubeLength * Math.PI * (geo.Do - geo.Wall) * geo.Wall + 2 * geo.FinnedHeight * Math.PI * header * HeaderWall) * CopperDensity;
            // Each fin is a plate of finned height by coil depth, less the collar holes, times
            // thickness (divided by 1000) and density.
            var fins = d.FinsNumberPerCoil * (geo.FinnedHeight * rows * geo.RowPitch - tubes * Math.PI * geo.Dc * geo.Dc / 4) * geo.FinThickness / 1000 * AluminiumDensity;
            // Front perimeter × casing depth in mm², divided by 1e6 to get m², times sheet
            // thickness and steel density.
            var casing = 2.0 * (d.OverallLength + d.OverallHeight) * d.CasingDepthTotal / 1e6 * CasingSheet * SteelDensity;
            WaterResults.CoilWeight = copper + fins + casing;
            // Tube bore plus the two headers' bore (header less two walls), in m³ × 1000, which
            // gives litres.
            WaterResults.CoilInternalVolume = 1000 * (tubeLength * Math.PI * geo.Di * geo.Di / 4
                + 2 * geo.FinnedHeight * Math.PI * Math.Pow(header - 2 * HeaderWall, 2) / 4);

            // One joint per bend, two per circuit and two more.
            var joints = bends + 2 * circuits + 2;
            ManufacturingTime = SetupTime + tubes * TubeTime + joints * JointTime + d.FinsNumberPerCoil * rows * FinTime + CasingTime;
            // Coated fins raise the aluminium cost by 20 %. Two connections are priced, and labour
            // turns seconds into hours.
            WaterResults.CalculatedPrice = copper * CopperPrice + fins * AluminiumPrice * (d.FinCoating > 0 ? 1.2 : 1)
                + casing * SteelPrice + 2 * ConnectionPrice + (u.FreezeSensor ? FreezeSensorPrice : 0)
                + ManufacturingTime / 3600 * LabourRate;

            WaterResults.CoilNomenclature = Nomenclature(index);
            // Heater or cooler, geometry number, then fixed-width digits. Four rows, 1000 × 600 mm
            // and 12 circuits give 04 1000 0600 12 after the geometry number.
            WaterResults.AccountingCode = (IsCooler ? "CW" : "HW") + ((int)geo.Geometry + 1) + rows.ToString("00")
                + geo.FinnedLengthMm.ToString("0000") + geo.FinnedHeightMm.ToString("0000") + circuits.ToString("00");
        }

        /// <summary>Manufacturing time of the last built coil, s.</summary>
        internal double ManufacturingTime { get; private set; }

        string ModuleCode
        {
            get
            {
                // Every type other than M2–M5, including the M1 casing variants, maps to M1.
                switch (WaterCoilDimensions.CoilType)
                {
                    case CoilType.M2: return "M2";
                    case CoilType.M3: return "M3";
                    case CoilType.M4: return "M4";
                    case CoilType.M5: return "M5";
                    default: return "M1";
                }
            }
        }

        /// <summary>Coil code, e.g. HW-G10-04R-1000-0600-000-1×12C-25F-M1-C40-IS1-XX-1×1¼/1×1¼.</summary>
        string Nomenclature(int sizeIndex)
        {
            var d = WaterCoilDimensions;
            var u = UsageDataWater;
            // The depth segment uses the given casing depth, so a standard depth prints "000". Fin
            // pitch is written in tenths of a millimetre, so 2.5 gives "25F". IS5 is written as 5,
            // and other sides as their enum value plus one.
            var casing = d.CoilType == CoilType.M1_CWT ? "CWT" : d.CoilType == CoilType.M1_CDE ? "CDE" : "C" + geo.Flange;
            // A single connection of the chosen size is written for both inlet and outlet.
            var connection = "1×" + InchNames[sizeIndex];
            return string.Join("-", new[]
            {
                IsCooler ? "CW" : "HW",
                (geo.Geometry == GeometryType.G1 ? "G1" : "G2") + d.FinCoating,
                rows.ToString("00") + "R",
                geo.FinnedLengthMm.ToString("0000"),
                geo.FinnedHeightMm.ToString("0000"),
                d.CasingDepth.ToString("000"),
                "1×" + circuits + "C",
                Math.Round(d.FinPitch * 10).ToString("00") + "F",
                ModuleCode,
                casing,
                "IS" + (u.InspectionSide == InspectionSide.IS5 ? 5 : (int)u.InspectionSide + 1),
                u.FreezeSensor ? "FS" : "XX",
                connection + "/" + connection
            });
        }

        /// <summary>Name of the dimensioned drawing: h2o-{m1…m5}-{fs|xx}-{cwt|cde|cxx}-{1cir|xcir}-1h-{is1|is2|is5}, or a product drawing.</summary>
        string SketchCode()
        {
            var d = WaterCoilDimensions;
            var u = UsageDataWater;
            // Any side other than IS5 and IS2 draws as is1.
            var side = u.InspectionSide == InspectionSide.IS5 ? "is5" : u.InspectionSide == InspectionSide.IS2 ? "is2" : "is1";
            var group = ProductGroup;
            // These product groups have their own drawings and skip the generic h2o name.
            if (group == "DH" || group == "DHCW") return group;
            if (group == "DCW") return "DCW-" + (side == "is2" ? "is2" : "is1");
            if (group == "SVK") return u.ProductName.StartsWith("SVK-400×200-2", StringComparison.Ordinal) ? "SVK-1C" : "SVK";
            var module = ModuleCode.ToLowerInvariant();
            // The freeze-sensor variant is drawn only for a plain M1 casing.
            return "h2o-" + module + "-" + (u.FreezeSensor && d.CoilType == CoilType.M1 ? "fs" : "xx") + "-"
                   + (d.CoilType == CoilType.M1_CWT ? "cwt" : d.CoilType == CoilType.M1_CDE ? "cde" : "cxx") + "-"
                   + (circuits == 1 ? "1cir" : "xcir") + "-1h-" + side;
        }

        /// <summary>Product group: the product name up to its first '-'.</summary>
        string ProductGroup
        {
            get
            {
                // A missing name counts as empty. With no dash, or a dash in first place, the
                // whole name is the group, so "SVK-400×200-2" gives "SVK".
                var name = UsageDataWater.ProductName ?? "";
                var dash = name.IndexOf('-');
                return dash > 0 ? name.Substring(0, dash) : name;
            }
        }

        /// <summary>Outer dimensions of a catalogue product: duct size from its name (ø D, or b×h), casing from the coil.</summary>
        ProductDimensions Product()
        {
            var d = WaterCoilDimensions;
            var name = UsageDataWater.ProductName;
            // The casing sizes come from the coil Build has just dimensioned.
            var p = new ProductDimensions { L = d.CasingDepthTotal, L1 = d.CasingDepthWithFlanges, B = d.OverallLength, H = d.OverallHeight };
            // The first "digits × digits" pair (×, x or X) gives b and h, so "SVK-400×200-2" gives
            // 400 and 200.
            var rect = Regex.Match(name, @"(\d+)\s*[×xX]\s*(\d+)");
            if (rect.Success)
            {
                p.b = int.Parse(rect.Groups[1].Value, CultureInfo.InvariantCulture);
                p.h = int.Parse(rect.Groups[2].Value, CultureInfo.InvariantCulture);
            }
            // A dash followed by three or four digits gives D. A name can match both patterns and
            // fill both.
            var round = Regex.Match(name, @"-(\d{3,4})\b");
            if (round.Success) p.D = int.Parse(round.Groups[1].Value, CultureInfo.InvariantCulture);
            return p;
        }

        /// <summary>DriveWorks export: the parameters the CAD model of the coil is driven by.</summary>
        public override string DriveWorksXml()
        {
            var d = WaterCoilDimensions;
            var ci = CultureInfo.InvariantCulture;
            // Without a prepared geometry, the geometry as given is exported.
            return DriveWorksXml(WaterResults.CoilNomenclature,
                new XAttribute("Geometry", geo == null ? d.GeometryType.ToString() : geo.Geometry.ToString()),
                new XAttribute("Flange", d.TopFlange),
                new XAttribute("ConnectionSize", d.ConnectionSize.ToString(ci)),
                new XAttribute("ConnectionLength", d.ConnectionLength),
                new XAttribute("HeaderDiameter", d.D16),
                new XAttribute("InspectionSide", UsageDataWater.InspectionSide.ToString()));
        }

        /// <summary>Code, prime cost (€) and manufacturing time (s) of the given geometry, rows and circuits, without a thermal calculation.</summary>
        internal void PriceOnly(ref string coilCode, ref double primeCost, ref double time)
        {
            var u = UsageDataWater;
            // Auto geometry is priced as G1, and at least one row is used.
            Prepare(WaterCoilDimensions.GeometryType == GeometryType.Auto ? GeometryType.G1 : WaterCoilDimensions.GeometryType, Math.Max(1, u.RowsNumber));
            // Given circuits win; otherwise the first allowed count is used, and 1 if none is
            // allowed.
            circuits = u.CircuitsNumber > 0 ? u.CircuitsNumber : AllowedCircuits().FirstOrDefault();
            if (circuits <= 0) circuits = 1;
            // Zero flow makes ConnectionSizeFor return ½ unless a size is required.
            Build(0);
            coilCode = WaterResults.CoilNomenclature;
            primeCost = WaterResults.CalculatedPrice;
            time = ManufacturingTime;
        }
    }
}
