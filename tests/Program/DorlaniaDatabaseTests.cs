/*
 * Opens the shipped amprod SQLite database and walks it in the same steps as the Dorlania product
 * window. Group names come from the window's XAML, models come from ProductData, and each model's
 * geometry row comes from nomenclature or nomenclatureDX by the product ID. One test checks every
 * row for the columns and casts relied on and for an even split of tubes over circuits. Another
 * queries the separate CircSol database, and the last rates one DX product and one water product
 * with CalculateFixed from their rows. Readers from Nomenclature stay open on their row and are
 * disposed by the caller.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using CalcCoil.Coils.Freon;
using CalcCoil.Coils.Water;
using CalcCoil.Dimensions;
using CalcCoil.States;
using Xunit;

namespace RalneTec.Tests.Program
{
    // The Dorlania product window on the shipped database amprod (program.md 6.4): its queries, the casts it makes on
    // the rows, and the calculation it builds from them (DorlaniaProduct.2.xaml.cs, Calculate_Click).
    public class DorlaniaDatabaseTests
    {
        /// <summary>
        /// XAML namespace, needed to match x:Name when looking up the group list.
        /// </summary>
        private static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";

        // The connection string of DorlaniaProduct.8.xaml.cs, with the file's place beside the program.
        private static SQLiteConnection Open()
        {
            // The database file sits in 004_RalneTec under the root found by RepoDir.Root; callers
            // dispose the opened connection.
            var con = new SQLiteConnection("data source=" + Path.Combine(RepoDir.Root(), "004_RalneTec", "amprod"));
            con.Open();
            return con;
        }

        // The productGroup item texts of DorlaniaProduct.xaml, in index order.
        private static List<string> ProductGroups()
        {
            // Items are read in document order, so list positions match the item indices the
            // window tests.
            var xaml = XDocument.Load(Path.Combine(RepoDir.Root(), "004_RalneTec", "src", "DorlaniaProduct.xaml"));
            return xaml.Descendants().Single(e => (string)e.Attribute(X + "Name") == "productGroup")
                .Elements().Select(e => (string)e.Attribute("Content")).ToList();
        }

        private static List<string> Models(SQLiteConnection con, string group)
        {
            // Names come back sorted and bound through a parameter; the (string) cast fails if a
            // stored name is not text.
            var cmd = new SQLiteCommand("SELECT name FROM ProductData WHERE coilgroup = @coilgroup ORDER BY name", con);
            cmd.Parameters.AddWithValue("@coilgroup", group);
            var names = new List<string>();
            using (var rdr = cmd.ExecuteReader())
                while (rdr.Read())
                    names.Add((string)rdr["name"]);
            return names;
        }

        // The product's geometry row, found as Calculate_Click finds it; the reader is left on that row.
        private static SQLiteDataReader Nomenclature(SQLiteConnection con, string group, string name, bool isDX)
        {
            // Two queries: first the product's ID from ProductData, then the row with that ID from
            // the water or DX geometry table.
            var cmd = new SQLiteCommand("SELECT ID FROM ProductData WHERE coilgroup = @coilgroup AND name = @name", con);
            cmd.Parameters.AddWithValue("@coilgroup", group);
            cmd.Parameters.AddWithValue("@name", name);
            object resultID = cmd.ExecuteScalar();
            // Clearing the parameters lets the same command run the second query with only @id
            // bound.
            cmd.Parameters.Clear();
            cmd.CommandText = isDX ? "SELECT * FROM nomenclatureDX WHERE ID = @id" : "SELECT * FROM nomenclature WHERE ID = @id";
            cmd.Parameters.AddWithValue("@id", resultID);
            var reader = cmd.ExecuteReader();
            // Read moves onto the geometry row, and if there is none the assertion reports group
            // and name.
            Assert.True(reader.Read(), group + " " + name);
            return reader;
        }

        private static InputData Input(double rh, double t, double? tWater)
        {
            // DX products pass a null fluid temperature, which leaves both water parameters null;
            // water products set the inlet and leave the outlet for the calculation.
            return new InputData(new AirParameters(rh, t), new AirParameters(null, null),
                tWater == null ? null : new WaterParameters(tWater), tWater == null ? null : new WaterParameters(null));
        }

        // Calculate_Click for the DX groups, cooling mode, with the window's refrigerant defaults (R410A, 7/45 °C, 3 K, 5 K).
        private static Evaporator CalculateDX(SQLiteDataReader reader, string productName, double flow, double tIn, double rhIn, double tOut)
        {
            // Six slots per array; j runs over the distributor entries, so more than six entries,
            // or fewer circuit, inlet or outlet entries than distributor entries, throws
            // IndexOutOfRangeException.
            var circuits = new int[6];
            var inlets = new int[6];
            var outlets = new int[6];
            var distributors = new int[6];
            var distributorConn = new int[6];
            string[] circList = ((string)reader["circuits"]).Split(';');
            string[] inleList = ((string)reader["inlets"]).Split(';');
            string[] outlList = ((string)reader["outlets"]).Split(';');
            string[] distList = ((string)reader["distributors"]).Split(';');
            int j = 0;
            foreach (var item in distList)
            {
                circuits[j] = int.Parse(circList[j]);
                inlets[j] = int.Parse(inleList[j]);
                outlets[j] = int.Parse(outlList[j]);
                // The distributor number is the text between the first and second '-': for
                // "x-12-y", A is 2, B is 4 and the substring is "12".
                int A = item.IndexOf('-') + 1;
                int B = item.IndexOf('-', A);
                distributors[j] = int.Parse(item.Substring(A, B - A));
                distributorConn[j] = distList[0].Substring(distList[0].IndexOf('×') + 1) == "1_4" ? 1 : 0;
                j++;
            }
            // The total circuit count is the sum of the per-step counts, and the per-step array is
            // passed alongside; steps is unboxed straight to the enum, so the column must come
            // back as an Int32.
            var usage = new UsageDataFreon(flow, 7, 45, 0.0, 3, 5, RefrigerantType.R410A, (RefrigerantStepsConfiguration)reader["steps"],
                null, 80, tOut, 0.0, (int)reader["rows"], circuits.Sum(), circuits, 101325, InspectionSide.IS1, ReserveType.Off, 0,
                productName, false, 0, false, CalculationLevel.None, 1);
            // finpitch is stored in tenths of a millimetre, and rounding to one decimal removes
            // floating-point noise from the multiplication, so 25 gives 2.5; each (int) cast is an
            // unboxing that throws InvalidCastException if the reader returns another numeric
            // type.
            var dimensions = new FreonCoilDimensions((GeometryType)(int)reader["geom"], (int)reader["height"], (int)reader["length"], 0, 0.0,
                Math.Round((int)reader["finpitch"] * 0.1, 1), 0.0, (int)reader["flange"], (int)reader["connectionLength"],
                inlets, outlets, distributors, distributorConn, (CoilType)(int)reader["coiltype"], (int)reader["depth"], true, false);
            var coil = new Evaporator();
            coil.SetInputData(Input(rhIn, tIn, null), usage, dimensions);
            coil.CalculateFixed();
            return coil;
        }

        // Calculate_Click for the water groups: heater or cooler by the air and fluid inlet temperatures, water as fluid.
        private static WaterCoil CalculateWater(SQLiteDataReader reader, string productName,
            double flow, double tIn, double rhIn, double tOut, double tWIn, double tWOut)
        {
            // freezsen goes through Convert.ToBoolean, so a stored 0 or 1 becomes false or true
            // whatever its numeric type.
            var usage = new UsageDataWater(flow, tWIn, 0.0, tOut, 0.0, 0, (int)reader["circuits"], 101325, 250000, tWOut, 0.0,
                GlycolType.Water, 0, Convert.ToBoolean(reader["freezsen"]), InspectionSide.IS1, ReserveType.Off, 0, productName,
                false, false, CalculationLevel.None, 1, false, default(ReturnFlowTempSensor));
            // Rows and circuits are fixed from the row, so CalculateFixed rates that geometry.
            usage.SetRowsCircuits((int)reader["rows"], (int)reader["circuits"]);
            // intletsize is unboxed as double while the other geometry columns are ints; the
            // column name is used as the table spells it.
            var dimensions = new WaterCoilDimensions((GeometryType)(int)reader["geom"], Math.Round((int)reader["finpitch"] * 0.1, 1),
                (int)reader["height"], (int)reader["length"], 0, 0.0, 0.0, (double)reader["intletsize"], (CoilType)(int)reader["coiltype"],
                (int)reader["connectionLength"], (int)reader["depth"], (int)reader["flange"], false, true, false);
            // Air colder than the fluid selects a heater: −10 °C air with 60 °C water gives
            // WaterHeater, as the last test asserts.
            WaterCoil coil = tIn < tWIn ? (WaterCoil)new WaterHeater() : new WaterCooler();
            coil.SetInputData(Input(rhIn, tIn, tWIn), usage, dimensions);
            coil.CalculateFixed();
            return coil;
        }

        [Fact]
        public void EveryProductGroupOfTheWindowHasModelsWithTheColumnsTheWindowCasts()
        {
            List<string> groups = ProductGroups();
            // FillProductsList and Calculate_Click test these item indices and texts.
            Assert.Equal(new[] { "DH", "SVK", "DCW", "DCF", "DHCW" }, groups.Take(5));
            // Index 7 must read VERSO DX; together with DCF it selects the DX geometry table
            // below.
            Assert.Equal("VERSO DX", groups[7]);

            using (var con = Open())
            {
                foreach (string group in groups)
                {
                    List<string> names = Models(con, group);
                    // Every group listed in the window must have at least one model in
                    // ProductData.
                    Assert.True(names.Count > 0, group);
                    // DCF and VERSO DX read nomenclatureDX, and all other groups read
                    // nomenclature.
                    bool isDX = group == "DCF" || group == "VERSO DX";
                    foreach (string name in names)
                    {
                        // DorlaniaProductsList_SelectionChanged: the preset conditions, shown with ToString().
                        var preset = new SQLiteCommand("SELECT * FROM ProductData WHERE coilgroup = @coilgroup AND name = @name", con);
                        preset.Parameters.AddWithValue("@coilgroup", group);
                        preset.Parameters.AddWithValue("@name", name);
                        using (var dr = preset.ExecuteReader())
                        {
                            Assert.True(dr.Read());
                            // Each preset value must print as text that double.Parse accepts; a
                            // failing parse throws and fails the test.
                            foreach (string column in new[] { "flow", "airintemp", "airinrh", "airouttemp", "waterintemp", "waterouttemp" })
                                double.Parse(dr[column].ToString());
                            // Calculate_Click refuses fluid temperatures closer than 3 K, in every group.
                            Assert.True(Math.Abs((double)dr["waterouttemp"] - (double)dr["waterintemp"]) >= 3, name);
                        }

                        using (SQLiteDataReader reader = Nomenclature(con, group, name, isDX))
                        {
                            int rows = (int)reader["rows"], height = (int)reader["height"];
                            // The height must divide by 30 with no remainder, and length and fin
                            // pitch must be positive.
                            Assert.True(rows > 0 && height % 30 == 0 && (int)reader["length"] > 0 && (int)reader["finpitch"] > 0, name);
                            Assert.True(Enum.IsDefined(typeof(CoilType), (CoilType)(int)reader["coiltype"]), name);
                            if (isDX)
                            {
                                Assert.True(Enum.IsDefined(typeof(RefrigerantStepsConfiguration), (RefrigerantStepsConfiguration)reader["steps"]), name);
                                // (rows × height / 30) must split evenly over the summed circuits:
                                // rows 2 and height 600 give 40, which 20 circuits divide and 30
                                // do not.
                                Assert.Equal(0, rows * height / 30 % ((string)reader["circuits"]).Split(';').Sum(int.Parse));
                            }
                            else
                            {
                                Assert.True((double)reader["intletsize"] > 0, name);
                                // Water rows hold a single circuit count, and the same even split
                                // applies to it.
                                Assert.Equal(0, rows * height / 30 % (int)reader["circuits"]);
                            }
                        }
                    }
                }
            }
        }

        // GlobVar.circuitingExists on the shipped CircSol: a stored circuiting is found, another is not.
        [Fact]
        public void CircSolAnswersTheStandardCircuitingQuery()
        {
            // CircSol is a second SQLite file beside amprod.
            using (var con = new SQLiteConnection("data source=" + Path.Combine(RepoDir.Root(), "004_RalneTec", "CircSol")))
            {
                con.Open();
                var cmd = new SQLiteCommand("SELECT * FROM CircuitsToExport WHERE CircName = @circName", con);
                cmd.Parameters.AddWithValue("@circName", "4R20T5C");
                using (var reader = cmd.ExecuteReader())
                    Assert.True(reader.Read());
                // The same command runs again with only the parameter value changed; the first
                // name must return a row and the second none.
                cmd.Parameters["@circName"].Value = "4R20T7C";
                using (var reader = cmd.ExecuteReader())
                    Assert.False(reader.Read());
            }
        }

        [Fact]
        public void ADXAndAWaterProductAreRatedFromTheirRows()
        {
            using (var con = Open())
            {
                Evaporator dx;
                // The reader is disposed as soon as CalculateDX has read every column it needs;
                // the product name passed on adds the -IS1 side suffix.
                using (SQLiteDataReader reader = Nomenclature(con, "DCF", "DCF-3,0-20-2", true))
                    dx = CalculateDX(reader, "DCF-3,0-20-2-IS1", 800, 27, 50, 17);
                Assert.Equal(0, dx.ErrorInfo.ErrorCode);
                Assert.True(dx.UsageDataFreon.CoilCapacity > 0);
                // Temperature is nullable here, so the comparison is false when no outlet was
                // written, and the assertion fails then too.
                Assert.True(dx.InputData.AirParametersOut.Temperature < 27);
                // The sketch code must be one of the names that DrawingsTests requires as a
                // drawing file.
                Assert.Equal("DCF-is1-2H", dx.FreonCoilDimensions.SketchCode);

                WaterCoil water;
                using (SQLiteDataReader reader = Nomenclature(con, "DH", "DH-250", false))
                    water = CalculateWater(reader, "DH-250", 600, -10, 85, 18, 60, 40);
                Assert.IsType<WaterHeater>(water);
                Assert.Equal(0, water.ErrorInfo.ErrorCode);
                Assert.True(water.UsageDataWater.CoilCapacity > 0);
                Assert.True(water.InputData.AirParametersOut.Temperature > -10);
                // Water products report the group outline DH as their sketch code.
                Assert.Equal("DH", water.WaterCoilDimensions.SketchCode);
            }
        }
    }
}
