/*
 * Runs a coil calculation for the product picked in the window. It checks the form, finds the
 * product's record in a SQLite database, and builds the calculation objects from the form values
 * and that record. When isDX is set, the record comes from nomenclatureDX and feeds an Evaporator,
 * plus a Condenser if heating mode is checked. Otherwise it comes from nomenclature and feeds a
 * WaterHeater or WaterCooler, plus a second water coil for heating. The shared con and cmd fields
 * run both queries, and the reader stays open until every coil object is built. A zero error code
 * sends the results to Schema, SetResults and the price setting; any other code shows a localized
 * dialog and clears the schema.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.Windows;
using System.Windows.Controls;
using System.Linq;
using System.Windows.Input;
using System.ComponentModel;
using System.Printing;
using Elysium.Controls;
using CalcCoil;
using CalcCoil.Coils.Water;
using CalcCoil.Coils.Freon;
using CalcCoil.Dimensions;
using CalcCoil.States;
using System.Data.Common;

namespace RalneTec
{
    public partial class DorlaniaProduct : Elysium.Controls.Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Every exit path leaves the cursor at its default. The validation returns reset it
        /// themselves, and the finally block resets it again on success, on the error dialog path
        /// and on exceptions. The reader is declared outside the try so that the finally block can
        /// close it however the method ends.
        /// </summary>
        private void Calculate_Click(object sender, RoutedEventArgs e)
        {
            // The wait cursor is shown for the whole calculation. Each dialog below switches it to
            // an arrow while the user reads the message.
            Mouse.OverrideCursor = Cursors.Wait;
            // This starts as null so the finally block can tell whether a reader was ever opened
            // before closing it.
            IDataReader reader = null;
            try
            {
                // The method stops before any database work when the field check fails, so no
                // query runs on an incomplete form.
                if (!IvestuDuomenuTikrinimas())
                {
                    // Every message text, here and below, is looked up by key in the third merged
                    // resource dictionary of the application. That dictionary must exist and hold
                    // keys such as error, emptyFields, lowWaterTemp, waterTempDif, coolingMode and
                    // heatingMode.
                    String caption = Application.Current.Resources.MergedDictionaries[2]["error"].ToString();
                    String message = Application.Current.Resources.MergedDictionaries[2]["emptyFields"].ToString();
                    // The dialog receives this window's position, size and state, presumably so it
                    // can place itself relative to the window, and it is owned by the window.
                    MessageDialog dlg = new MessageDialog(caption, message, Left, Top, ActualWidth, ActualHeight, WindowState);
                    dlg.Owner = this;
                    // The arrow cursor is set only while the modal dialog is open. It is cleared
                    // to the default afterwards, before the method returns.
                    Mouse.OverrideCursor = Cursors.Arrow;
                    dlg.ShowDialog();
                    Mouse.OverrideCursor = null;
                    return;
                }

                // The first query turns the selected product group and the product name typed or
                // picked in the list into the record ID. Both values are bound as parameters.
                cmd.CommandText = "SELECT ID FROM ProductData WHERE coilgroup = @coilgroup AND name = @name";
                // The shared command may still carry parameters from an earlier call, so they are
                // cleared before the two new ones are added.
                cmd.Parameters.Clear();
                cmd.Parameters.AddWithValue("@coilgroup", (productGroup.SelectedItem as ComboBoxItem).Content as string);
                cmd.Parameters.AddWithValue("@name", DorlaniaProductsList.Text);
                cmd.Connection = con;
                // The shared connection is opened only when it is closed, so repeated clicks reuse
                // an already open connection.
                if (con.State == ConnectionState.Closed)
                    con.Open();
                // ExecuteScalar returns the first column of the first matching row. With unique
                // group and name pairs, that is the single product ID.
                object resultID = cmd.ExecuteScalar();
                // The second query has no parameters, so the old ones are cleared to keep them
                // from travelling with it.
                cmd.Parameters.Clear();
                var tabGroup = (productGroup.SelectedItem as ComboBoxItem).Content as string;
                // The choice between the DX and the water table decides which columns the code
                // below reads. The DX branch reads circuits, inlets, outlets and distributors as
                // text, while the water branch reads circuits as an integer and intletsize as a
                // double.
                if (isDX)
                {
                    cmd.CommandText = "SELECT * FROM nomenclatureDX WHERE ID = " + resultID;
                }
                else
                {
                    cmd.CommandText = "SELECT * FROM nomenclature WHERE ID = " + resultID;
                }
                // Only the first row is read. Every later reader[...] access refers to that one
                // row, so the reader must not be closed or advanced until both coil setups are
                // done.
                reader = cmd.ExecuteReader();
                reader.Read();

                double flowRate = 0;
                // The selected index of the flow unit box converts the entered flow into one
                // common scale before it reaches the calculation. Index 0 keeps the value, index 1
                // multiplies it by 3600 and index 2 by 3.6; an entry of 2 with index 2 becomes
                // 7.2. Any other index leaves the flow at 0.
                switch (flowRateDimensions.SelectedIndex)
                {
                    case 0:
                        flowRate = double.Parse(flowRateValue.Text);
                        break;

                    case 1:
                        flowRate = double.Parse(flowRateValue.Text) * 3600;
                        break;

                    case 2:
                        flowRate = double.Parse(flowRateValue.Text) * 3.6;
                        break;
                }
                // The double.Parse and int.Parse calls use the current culture. Text that does not
                // parse throws, and the finally block then restores the cursor.
                double tIN = double.Parse(airInletTempValue.Text);
                double rhIN = double.Parse(airInletRelHumValue.Text);

                // The outlet parameter index picks what the single outlet value stands for. Index
                // 0 and index 1 send the entered number into different arguments of the usage
                // data; index 2 replaces it with the row count of the database record.
                int iOUTparam = outletParameter.SelectedIndex;
                double tOUT_RH;
                if (iOUTparam == 2)
                {
                    // The rows column is unboxed as int and widened to double. The column must
                    // hold an integer value, or the cast throws.
                    tOUT_RH = (int)reader["rows"];
                }
                else
                    tOUT_RH = double.Parse(airOutlTempCapacityRowsValue.Text);

                double tWIN = double.Parse(waterInletTempValue.Text);
                double tWOUT_FLOW = double.Parse(waterOutletTempFlowValue.Text);
                // Index 0 of this box treats the second water value as a temperature. That is why
                // the freezing check and the difference check below apply only when the index is
                // 0.
                int iTWOUT = waterOutTempFlow.SelectedIndex;
                int iGlycType = fluidTypeValue.SelectedIndex;
                double rGlyc = double.Parse(glycol.Text);
                int pAtm = int.Parse(atmPressureValue.Text);

                // The coiltype column is unboxed as int and then cast to the CoilType enum. Other
                // columns that feed enums are cast the same way.
                CoilType coilType = (CoilType)(int)reader["coiltype"];

                // If the coil type does not allow a choice of inspection side, side 0 is forced.
                // inspectionSide is read after this so it always sees the forced value.
                if (!InspectionSideAllowed(coilType))
                    inspectSide.SelectedIndex = 0;
                // From here on, the inspection side index is used both as the enum value for the
                // calculation and as the source of the -IS1 or -IS2 suffix.
                int inspectionSide = inspectSide.SelectedIndex;

                // A water inlet below zero, or a water outlet below zero when it is given as a
                // temperature, is accepted only with a nonzero glycol share. For example, an inlet
                // of -2 with glycol 0 shows the lowWaterTemp message, while the same inlet with
                // glycol 30 passes.
                if (tWIN < 0.0 || (tWOUT_FLOW < 0.0 && iTWOUT == 0))
                {
                    if (rGlyc == 0.0)
                    {
                        String caption = Application.Current.Resources.MergedDictionaries[2]["error"].ToString();
                        String message = Application.Current.Resources.MergedDictionaries[2]["lowWaterTemp"].ToString();
                        MessageDialog dlg = new MessageDialog(caption, message, Left, Top, ActualWidth, ActualHeight, WindowState);
                        dlg.Owner = this;
                        Mouse.OverrideCursor = Cursors.Arrow;
                        dlg.ShowDialog();
                        Mouse.OverrideCursor = null;
                        return;
                    }
                }

                // When the outlet is given as a temperature, inlet and outlet water must differ by
                // at least 3 in either direction. Inlets of 7 or 12 against an outlet of 9 are
                // rejected (differences 2 and 3 are checked as 2 < 3 fails and 3 < 3 passes, so 12
                // against 9 is accepted), while 7 against 12 passes with a difference of 5.
                if (iTWOUT == 0 && Math.Abs(tWOUT_FLOW - tWIN) < 3.0)
                {
                    String caption = Application.Current.Resources.MergedDictionaries[2]["error"].ToString();
                    String message = Application.Current.Resources.MergedDictionaries[2]["waterTempDif"].ToString();
                    MessageDialog dlg = new MessageDialog(caption, message, Left, Top, ActualWidth, ActualHeight, WindowState);
                    dlg.Owner = this;
                    Mouse.OverrideCursor = Cursors.Arrow;
                    dlg.ShowDialog();
                    Mouse.OverrideCursor = null;
                    return;
                }

                // Whether the water coil heats or cools is decided only by comparing the air inlet
                // with the water inlet. Air at 20 with water at 70 gives a WaterHeater; air at 28
                // with water at 7 gives a WaterCooler. Equal temperatures give a cooler.
                if (tIN < tWIN)
                {
                    wCoilSupply = new WaterHeater();
                }
                else
                {
                    wCoilSupply = new WaterCooler();
                }

                // The product name is passed into the usage data only for the listed groups. Every
                // other group sends an empty name.
                string productName = "";
                if (tabGroup == "DH" || tabGroup == "SVK" || tabGroup == "DCW" || tabGroup == "DCF" || tabGroup == "DHCW")
                    productName = DorlaniaProductsList.Text;

                // Groups DCF and DCW get a suffix for the inspection side: side index 0 adds -IS1
                // and any other index adds -IS2. A product named X on side 1 becomes X-IS2.
                if (tabGroup == "DCF" || tabGroup == "DCW")
                    productName += (inspectionSide == 0) ? "-IS1" : "-IS2";


                if (isDX)
                {
                    // The DX path reads all refrigerant inputs from the form before touching the
                    // record's circuit lists, so a bad number fails before any list parsing.
                    fCoilCooler = new Evaporator();
                    int iRefType = refrigerantType.SelectedIndex;
                    double evapTemp = double.Parse(evaporationTempValue.Text);
                    double condTemp = double.Parse(condensingTempValue.Text);
                    double subCool = double.Parse(subCoolValue.Text);
                    double superHeat = double.Parse(superHeatValue.Text);


                    // Each of these arrays has six slots, so the record's lists may hold at most
                    // six entries. Slots left without an entry stay 0, and those zeros count
                    // toward the circuit total below.
                    var circuits = new int[6];
                    var inlets = new int[6];
                    var outlets = new int[6];
                    var distributors = new int[6];
                    var distributorConn = new int[6];

                    // The circuit, inlet, outlet and distributor columns are semicolon-separated
                    // text lists read position by position. The distributor list sets the count,
                    // so the other three lists need at least as many entries as it has.
                    string[] circList = ((string)reader["circuits"]).Split(';');
                    string[] inleList = ((string)reader["inlets"]).Split(';');
                    string[] outlList = ((string)reader["outlets"]).Split(';');
                    string[] distList = ((string)reader["distributors"]).Split(';');

                    int j = 0;
                    // Each pass fills one slot of every array from the same list position, so all
                    // arrays line up by index.
                    foreach (var item in distList)
                    {
                        circuits[j] = int.Parse(circList[j]);
                        inlets[j] = int.Parse(inleList[j]);
                        outlets[j] = int.Parse(outlList[j]);

                        // The distributor number is the text between the first and the second
                        // hyphen of each entry. For an entry a-12-b, A is 2 and B is 4, and
                        // Substring(2, 2) gives 12. An entry with no second hyphen makes B equal
                        // to -1, and Substring then throws.
                        int A = item.IndexOf('-') + 1;
                        int B = item.IndexOf('-', A);
                        distributors[j] = int.Parse(item.Substring(A, B - A));

                        if (distList[0].Substring(distList[0].IndexOf('×') + 1, distList[0].Length - distList[0].IndexOf('×') - 1) == "1_4")
                            distributorConn[j] = 1;
                        else
                            distributorConn[j] = 0;
                        j++;
                    }

                    // The outlet air is passed with null humidity and temperature, leaving the
                    // outlet state for the calculation to work out.
                    AirParameters inputAir = new AirParameters(rhIN, tIN);
                    AirParameters outputAir = new AirParameters(null, null);
                    InputData inputData = new InputData(inputAir, outputAir, null, null);
                    // The argument order follows the constructor of UsageDataFreon. The outlet
                    // value goes into the nullable slot only for outlet index 0 and into the next
                    // slot only for index 1. The total circuit count is the sum of all six slots;
                    // entries 4;4;2 give 10.
                    UsageDataFreon fUsageData = new UsageDataFreon(
                                                                  flowRate,
                                                                  evapTemp,
                                                                  condTemp,
                                                                  0.0,
                                                                  subCool,
                                                                  superHeat,
                                                                  (RefrigerantType)iRefType,
                                                                  (RefrigerantStepsConfiguration)reader["steps"],
                                                                  null,
                                                                  80,
                                                                  iOUTparam == 0 ? tOUT_RH : (double?)null,
                                                                  iOUTparam == 1 ? tOUT_RH : 0.0,
                                                                  (int)reader["rows"],
                                                                  circuits.Sum(),
                                                                  circuits,
                                                                  pAtm,
                                                                  (InspectionSide)inspectionSide,
                                                                  ReserveType.Off,
                                                                  0,
                                                                  productName,
                                                                  false,
                                                                  0,
                                                                  false,
                                                                  (CalculationLevel)Properties.Settings.Default.CalcLevel,
                                                                  Properties.Settings.Default.HeatCorrection
                                                                  );

                    // Fin pitch is stored as an integer in tenths and scaled by 0.1 to one
                    // decimal, so a stored 25 becomes 2.5. The same scaling is used in the other
                    // three dimension objects.
                    FreonCoilDimensions freonCoilDimensions = new FreonCoilDimensions(
                                                                                    (GeometryType)(int)reader["geom"],
                                                                                    (int)reader["height"],
                                                                                    (int)reader["length"],
                                                                                    0,
                                                                                    0.0,
                                                                                    Math.Round((int)reader["finpitch"] * 0.1, 1),
                                                                                    0.0,
                                                                                    (int)reader["flange"],
                                                                                    (int)reader["connectionLength"],
                                                                                    inlets,
                                                                                    outlets,
                                                                                    distributors,
                                                                                    distributorConn,
                                                                                    coilType,
                                                                                    (int)reader["depth"],
                                                                                    true,
                                                                                    false
                                                                                    );
                    // SetInputData must come before CalculateFixed, because the calculation works
                    // on the data, usage and dimensions given here. Errors are not thrown; they
                    // are read later from ErrorInfo.
                    fCoilCooler.SetInputData(inputData, fUsageData, freonCoilDimensions);
                    fCoilCooler.CalculateFixed();

                    // Heating mode builds a second coil from the same database record but with the
                    // heating fields of the form. Its errors are checked together with the first
                    // coil's after the reader is closed.
                    if (HeatingModeEnabled.IsChecked == true)
                    {
                        //Siluma                                                                                           

                        double tIn = double.Parse(airInletTempValueHeating.Text);
                        double rhIn = double.Parse(airInletRelHumValueHeating.Text);
                        double flowRate2 = 0;
                        // The heating flow reuses the unit box of the cooling flow, so both flows
                        // are converted with the same factor.
                        switch (flowRateDimensions.SelectedIndex)
                        {
                            case 0:
                                flowRate2 = double.Parse(flowRateValueHeating.Text);
                                break;

                            case 1:
                                flowRate2 = double.Parse(flowRateValueHeating.Text) * 3600;
                                break;

                            case 2:
                                flowRate2 = double.Parse(flowRateValueHeating.Text) * 3.6;
                                break;
                        }
                        double condTempH = double.Parse(condensingTempValueHeating.Text);
                        double subCoolH = double.Parse(subCoolValueHeating.Text);
                        double tOutlTEMPCapacity = double.Parse(airOutlTempCapacityRowsValueHeating.Text);

                        // Here the heating coil is a Condenser. It is set up with the evaporation
                        // temperature and superheat at 0.0, a hot gas temperature taken from its
                        // own field, and the same refrigerant and step configuration as the
                        // evaporator.
                        fCoilHeater = new Condenser();

                        AirParameters inputAir2 = new AirParameters(rhIn, tIn);
                        AirParameters outputAir2 = new AirParameters(null, null);
                        InputData inputData2 = new InputData(inputAir2, outputAir2, null, null);
                        // The outlet selection is shared with cooling, so outlet index 0 or 1
                        // decides where the heating outlet value goes as well. The product name is
                        // left empty here, so the heating coil never carries the group name or
                        // inspection suffix.
                        UsageDataFreon fUsageData2 = new UsageDataFreon(
                                                                      flowRate2,
                                                                      0.0,
                                                                      condTempH,
                                                                      double.Parse(hotGasTempValueHeating.Text),
                                                                      subCoolH,
                                                                      0.0,
                                                                      (RefrigerantType)iRefType,
                                                                      (RefrigerantStepsConfiguration)reader["steps"],
                                                                      null,
                                                                      80,
                                                                      iOUTparam == 0 ? tOutlTEMPCapacity : (double?)null,
                                                                      iOUTparam == 1 ? tOutlTEMPCapacity : 0.0,
                                                                      (int)reader["rows"],
                                                                      circuits.Sum(),
                                                                      circuits,
                                                                      pAtm,
                                                                      (InspectionSide)inspectionSide,
                                                                      ReserveType.Off,
                                                                      0,
                                                                      "",
                                                                      false,
                                                                      0,
                                                                      false,
                                                                      (CalculationLevel)Properties.Settings.Default.CalcLevel,
                                                                      Properties.Settings.Default.HeatCorrection
                                                                      );

                        // Unlike the evaporator, the condenser dimensions pass null for the inlet,
                        // outlet, distributor and connection arrays. Only the circuit list,
                        // through the usage data, reaches this coil.
                        FreonCoilDimensions freonCoilDimensions2 = new FreonCoilDimensions(
                                                                                         (GeometryType)(int)reader["geom"],
                                                                                         (int)reader["height"],
                                                                                         (int)reader["length"],
                                                                                         0,
                                                                                         0.0,
                                                                                         Math.Round((int)reader["finpitch"] * 0.1, 1),
                                                                                         0.0,
                                                                                         (int)reader["flange"],
                                                                                         (int)reader["connectionLength"],
                                                                                         null,
                                                                                         null,
                                                                                         null,
                                                                                         null,
                                                                                         coilType,
                                                                                         (int)reader["depth"],
                                                                                         true,
                                                                                         false
                                                                                         );

                        fCoilHeater.SetInputData(inputData2, fUsageData2, freonCoilDimensions2);
                        fCoilHeater.CalculateFixed();
                    }
                }
                else
                {
                    // The water path sets only the inlet conditions of air and water. Both outlets
                    // are left null for the calculation to determine.
                    AirParameters inputAir = new AirParameters(rhIN, tIN);
                    AirParameters outputAir = new AirParameters(null, null);
                    WaterParameters waterInput = new WaterParameters(tWIN);
                    WaterParameters waterOutput = new WaterParameters(null);
                    InputData inputData = new InputData(inputAir, outputAir, waterInput, waterOutput);

                    // For the rows argument, outlet index 2 passes the record's row count and any
                    // other index passes 0. The second water value goes into the nullable slot
                    // when its box index is 0 and into the following slot when it is 1.
                    UsageDataWater wUsageData = new UsageDataWater(
                                                                  flowRate,
                                                                   tWIN,
                                                                  0.0,
                                                                  iOUTparam == 0 ? tOUT_RH : (double?)null,
                                                                  iOUTparam == 1 ? tOUT_RH : 0.0,
                                                                  iOUTparam == 2 ? (int)reader["rows"] : 0,
                                                                  (int)reader["circuits"],
                                                                  pAtm,
                                                                  250000,
                                                                  iTWOUT == 0 ? tWOUT_FLOW : (double?)null,
                                                                  iTWOUT == 1 ? tWOUT_FLOW : 0.0,
                                                                  (GlycolType)iGlycType,
                                                                  rGlyc,
                                                                  Convert.ToBoolean(reader["freezsen"]),
                                                                  (InspectionSide)inspectionSide,
                                                                  ReserveType.Off,
                                                                  0,
                                                                  productName,
                                                                  false,
                                                                  false,
                                                                  (CalculationLevel)Properties.Settings.Default.CalcLevel,
                                                                  Properties.Settings.Default.HeatCorrection,
                                                                  false,
                                                                  default(ReturnFlowTempSensor)
                                                                  );

                    // Rows and circuits are set again from the record after construction. The coil
                    // therefore carries the record's geometry even when outlet index 2 was not
                    // chosen and the constructor received 0 rows.
                    wUsageData.SetRowsCircuits((int)reader["rows"], (int)reader["circuits"]);

                    // The water dimensions take the inlet size as a double straight from the
                    // intletsize column. That column must hold a real number, or the unboxing cast
                    // throws.
                    WaterCoilDimensions wCoilDims = new WaterCoilDimensions(
                                                                           (GeometryType)(int)reader["geom"],
                                                                           Math.Round((int)reader["finpitch"] * 0.1, 1),
                                                                           (int)reader["height"],
                                                                           (int)reader["length"],
                                                                           0,
                                                                           0.0,
                                                                           0.0,
                                                                           (double)reader["intletsize"],
                                                                           coilType,
                                                                           (int)reader["connectionLength"],
                                                                           (int)reader["depth"],
                                                                           (int)reader["flange"],
                                                                           false,
                                                                           true,
                                                                           false
                                                                           );

                    wCoilSupply.SetInputData(inputData, wUsageData, wCoilDims);
                    wCoilSupply.CalculateFixed();

                    // The second water coil has its own inlet air and water values but uses the
                    // same glycol, pressure, inspection side and product name as the first.
                    if (HeatingModeEnabled.IsChecked == true)
                    {
                        //Siluma                                                                                           

                        double tIn = double.Parse(airInletTempValueHeating.Text);
                        double rhIn = double.Parse(airInletRelHumValueHeating.Text);
                        double flowRate2 = 0;
                        switch (flowRateDimensions.SelectedIndex)
                        {
                            case 0:
                                flowRate2 = double.Parse(flowRateValueHeating.Text);
                                break;

                            case 1:
                                flowRate2 = double.Parse(flowRateValueHeating.Text) * 3600;
                                break;

                            case 2:
                                flowRate2 = double.Parse(flowRateValueHeating.Text) * 3.6;
                                break;
                        }
                        // The heating water outlet reuses the outlet box index of the first coil,
                        // so both coils interpret their second water value the same way. The two
                        // validation checks above were applied only to the first coil's values.
                        double tWIN2 = double.Parse(waterInletTempValueHeating.Text);
                        double tWOUT_FLOW2 = double.Parse(waterOutletTempFlowValueHeating.Text);
                        double tOutlTEMPCapacity = double.Parse(airOutlTempCapacityRowsValueHeating.Text);

                        AirParameters inputAir2 = new AirParameters(rhIn, tIn);
                        AirParameters outputAir2 = new AirParameters(null, null);
                        WaterParameters waterInput2 = new WaterParameters(tWIN2);
                        WaterParameters waterOutput2 = new WaterParameters(null);
                        InputData inputData2 = new InputData(inputAir2, outputAir2, waterInput2, waterOutput2);

                        UsageDataWater wUsageData2 = new UsageDataWater(
                        flowRate2,
                        tWIN2,
                        0.0,
                        iOUTparam == 0 ? tOutlTEMPCapacity : (double?)null,
                        iOUTparam == 1 ? tOutlTEMPCapacity : 0.0,
                        iOUTparam == 2 ? (int)reader["rows"] : 0,
                        (int)reader["circuits"],
                        pAtm,
                        250000,
                        iTWOUT == 0 ? tWOUT_FLOW2 : (double?)null,
                        iTWOUT == 1 ? tWOUT_FLOW2 : 0.0,
                        (GlycolType)iGlycType,
                        rGlyc,
                        Convert.ToBoolean(reader["freezsen"]),
                        (InspectionSide)inspectionSide,
                        ReserveType.Off,
                        0,
                        productName,
                        false,
                        false,
                        (CalculationLevel)Properties.Settings.Default.CalcLevel,
                        Properties.Settings.Default.HeatCorrection,
                        false,
                        default(ReturnFlowTempSensor)
                        );

                        wUsageData2.SetRowsCircuits((int)reader["rows"], (int)reader["circuits"]);

                        WaterCoilDimensions wCoilDims2 = new WaterCoilDimensions(
                        (GeometryType)(int)reader["geom"],
                        Math.Round((int)reader["finpitch"] * 0.1, 1),
                        (int)reader["height"],
                        (int)reader["length"],
                        0,
                        0.0,
                        0.0,
                        (double)reader["intletsize"],
                        coilType,
                        (int)reader["connectionLength"],
                        (int)reader["depth"],
                        (int)reader["flange"],
                        false,
                        true,
                        false
                        );

                        // The heater or cooler choice for the second coil is made from its own air
                        // and water inlets, independently of the first coil.
                        if (tIn < tWIN2)
                        {
                            wCoilExhaust = new WaterHeater();
                        }
                        else
                        {
                            wCoilExhaust = new WaterCooler();
                        }

                        wCoilExhaust.SetInputData(inputData2, wUsageData2, wCoilDims2);
                        wCoilExhaust.CalculateFixed();
                    }
                }
                // The reader is closed once all coils are built, because nothing below reads the
                // record. The finally block closes it too, which covers the earlier returns and
                // exceptions.
                reader.Close();

                // The error codes are collected into one value, and any nonzero value switches to
                // the message path. When both the cooling and the heating coil fail, the heating
                // code is checked last and is the one stored.
                int error = 0;
                if (isDX)
                {
                    if (fCoilCooler.ErrorInfo.ErrorCode != 0)
                    {
                        error = fCoilCooler.ErrorInfo.ErrorCode;
                    }

                    if (HeatingModeEnabled.IsChecked == true && fCoilHeater.ErrorInfo.ErrorCode != 0)
                    {
                        error = fCoilHeater.ErrorInfo.ErrorCode;
                    }
                }
                else
                {
                    // The second water coil's error is looked at only when isChangeOver is set.
                    // Without it, only the supply coil's code counts, even if heating mode was
                    // checked.
                    if (isChangeOver)
                    {
                        if (wCoilSupply.ErrorInfo.ErrorCode != 0)
                        {
                            error = wCoilSupply.ErrorInfo.ErrorCode;
                        }
                        if (HeatingModeEnabled.IsChecked == true && wCoilExhaust.ErrorInfo.ErrorCode != 0)
                        {
                            error = wCoilExhaust.ErrorInfo.ErrorCode;
                        }
                    }
                    else
                    {
                        error = wCoilSupply.ErrorInfo.ErrorCode;
                    }
                }

                // On success, the sketch code of the first coil picks the drawing and SetResults
                // fills the results. The price is then written into the application settings.
                if (error == 0)
                {
                    if (isDX)
                    {
                        Schema(fCoilCooler.FreonCoilDimensions.SketchCode);
                        SetResults();
                        // When IsProduct is true the calculated price is stored unchanged;
                        // otherwise it is multiplied by PriceKoef. A price of 1000 with a factor
                        // of 1.2 stores 1200.
                        Properties.Settings.Default.PrimeCost = IsProduct == true ? fCoilCooler.FreonResults.CalculatedPrice :
                        Properties.Settings.Default.PriceKoef * fCoilCooler.FreonResults.CalculatedPrice;
                    }
                    else
                    {
                        // The water path always draws and prices from the supply coil, even when a
                        // second coil was calculated.
                        Schema(wCoilSupply.WaterCoilDimensions.SketchCode);
                        SetResults();
                        Properties.Settings.Default.PrimeCost = IsProduct == true ? wCoilSupply.WaterResults.CalculatedPrice :
                        Properties.Settings.Default.PriceKoef * wCoilSupply.WaterResults.CalculatedPrice;
                    }
                }
                else
                {
                    String caption = Application.Current.Resources.MergedDictionaries[2]["error"].ToString();
                    // The message mirrors the code checks above. Each failing coil sets the whole
                    // text, so when both fail the heating message replaces the cooling one instead
                    // of being added to it.
                    String errorMessages = "";
                    if (isDX)
                    {
                        if (fCoilCooler.ErrorInfo.ErrorCode != 0)
                        {
                            errorMessages = Application.Current.Resources.MergedDictionaries[2]["coolingMode"].ToString() + ". "
                            + fCoilCooler.ErrorInfo.ErrorMessage;
                        }

                        if (HeatingModeEnabled.IsChecked == true && fCoilHeater.ErrorInfo.ErrorCode != 0)
                        {
                            errorMessages = Application.Current.Resources.MergedDictionaries[2]["heatingMode"].ToString() + ". "
                           + fCoilHeater.ErrorInfo.ErrorMessage;
                        }
                    }
                    else
                    {
                        if (isChangeOver)
                        {
                            if (wCoilSupply.ErrorInfo.ErrorCode != 0)
                            {
                                errorMessages = Application.Current.Resources.MergedDictionaries[2]["coolingMode"].ToString() + ". "
                            + wCoilSupply.ErrorInfo.ErrorMessage;
                            }
                            if (HeatingModeEnabled.IsChecked == true && wCoilExhaust.ErrorInfo.ErrorCode != 0)
                            {
                                errorMessages = Application.Current.Resources.MergedDictionaries[2]["heatingMode"].ToString() + ". "
                                + wCoilExhaust.ErrorInfo.ErrorMessage;
                            }
                        }
                        else
                        {
                            // Without isChangeOver the message is the supply coil's text alone,
                            // with no mode prefix.
                            errorMessages = wCoilSupply.ErrorInfo.ErrorMessage;
                        }
                    }

                    MessageDialog dlg = new MessageDialog(caption, errorMessages, Left, Top, ActualWidth, ActualHeight, WindowState);
                    dlg.Owner = this;
                    Mouse.OverrideCursor = Cursors.Arrow;
                    dlg.ShowDialog();
                    Mouse.OverrideCursor = null;

                    // After the error dialog closes, the drawing for the current sketch code is
                    // cleared, so no schema from an earlier result stays on screen next to the
                    // failed one.
                    string code = SketchCode();
                    SchemaClear(code);
                    return;
                }
            }
            finally
            {
                // Clearing the override cursor here covers every path through the try, including
                // exceptions from parsing or database access.
                Mouse.OverrideCursor = null;
                // The null check skips closing when the method returned before any reader was
                // opened, such as after the empty-field check.
                if (reader != null)
                    reader.Close();
            }
        }
    }
}
