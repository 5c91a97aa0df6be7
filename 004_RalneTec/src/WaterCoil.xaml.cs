/*
 * Collects water-coil inputs in a WPF window, runs a heating or cooling calculation through the
 * CalcCoil library, and shows the results, a dimensioned sketch and several printable reports.
 * Control handlers keep input limits, masks and dependent options consistent. Calculate_Click
 * validates the inputs and builds InputData, UsageDataWater and WaterCoilDimensions from them,
 * then picks WaterHeater or WaterCooler and stores it in the shared coil field, which every
 * report, chart and pump button later reads. Schema sets _paskaiciuota after a successful sketch,
 * and any later edit seen by the process-wide class handlers calls AnyChanges, which clears it and
 * blanks the sketch and results. Window state is written to and read from WaterCoilSaver files
 * with DataContractSerializer on save, close, report generation and open.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Printing;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;
using System.Xml;
using RalneTec.Classes_etc;
using CalcCoil;
using CalcCoil.Coils.Water;
using CalcCoil.Dimensions;
using CalcCoil.States;
using CoilRes;
using numericTextBox;

namespace RalneTec
{
    public partial class WaterCoil
    {
        /// <summary>
        /// Holds the key names typed so far by Window_KeyDown; it is emptied as soon as it stops
        /// being a prefix of the target sequence or reaches its full length.
        /// </summary>
        private string _easter;
        /// <summary>
        /// True only after Schema has drawn a calculated sketch; the change handlers act only while
        /// it is true, and AnyChanges sets it back to false.
        /// </summary>
        private bool _paskaiciuota;
        /// <summary>
        /// The Report window built by the last SetDocument or FullReportGenerator_Click call;
        /// FullReportGenerator_Click reads its FlowDocument right after SetDocument assigns it.
        /// </summary>
        private Report rp;

        /// <summary>
        /// Result of the last Calculate_Click that got past input checks: a WaterHeater or
        /// WaterCooler. It stays null until then, so the report, chart and pump buttons read it
        /// only after a calculation.
        /// </summary>
        CalcCoil.Coils.Water.WaterCoil coil;

        /// <summary>
        /// The report document rebuilt from scratch on every SetDocument call; KoiloKodasOutside
        /// and the paginator both work against this instance.
        /// </summary>
        public FlowDocument FlowDocument;

        #region Constructor

        // Class handlers are registered once per process and forwarded to every open window.
        static bool _classHandlersRegistered;
        /// <summary>
        /// Every live window adds itself in the constructor and removes itself on Closed; the
        /// static class handlers loop over a ToArray copy so that a handler which closes a window
        /// cannot change the list mid-loop.
        /// </summary>
        static readonly List<WaterCoil> _openInstances = new List<WaterCoil>();

        /// <summary>
        /// Initializes a new instance of the <see cref="WaterCoil"/> class.
        /// </summary>
        public WaterCoil()
        {
            // Builds the XAML controls first, because the handlers registered below call members
            // that dereference those controls.
            InitializeComponent();

            _openInstances.Add(this);
            // Without this removal a closed window would keep receiving the forwarded class events
            // and stay reachable through the static list.
            Closed += (s, e) => _openInstances.Remove(this);
            // Class handlers cannot be removed, so they are registered by the first window only;
            // registering per window would run each forwarded handler once per window ever opened.
            if (!_classHandlersRegistered)
            {
                _classHandlersRegistered = true;
                // Class handlers fire for every TextBox, CheckBox and ComboBox in the whole
                // application; each open WaterCoil gets the call and filters it itself by
                // _paskaiciuota and by the type of the sender's window.
                EventManager.RegisterClassHandler(typeof(TextBox), TextBox.TextChangedEvent, new RoutedEventHandler((s, e) => { foreach (var w in _openInstances.ToArray()) w.AnyTextBox_OnTextChanged(s, e); }));
                EventManager.RegisterClassHandler(typeof(CheckBox), CheckBox.CheckedEvent, new RoutedEventHandler((s, e) => { foreach (var w in _openInstances.ToArray()) w.AnyCheckBox_OnChecked(s, e); }));
                EventManager.RegisterClassHandler(typeof(ComboBox), ComboBox.SelectionChangedEvent, new RoutedEventHandler((s, e) => { foreach (var w in _openInstances.ToArray()) w.AnyComboBox_OnSelectionChanged(s, e); }));
                EventManager.RegisterClassHandler(typeof(TextBox), TextBox.GotFocusEvent, new RoutedEventHandler((s, e) => { foreach (var w in _openInstances.ToArray()) w.AnyTextBox_OnGotFocus(s, e); }));

                // The last argument makes this handler run even for KeyDown events that a focused
                // control already marked handled, so typed keys reach Window_KeyDown from any
                // window of the application.
                EventManager.RegisterClassHandler(typeof(Window), KeyDownEvent, new KeyEventHandler((s, e) => { foreach (var w in _openInstances.ToArray()) w.Window_KeyDown(s, e); }), true);
            }
        }

        /// <summary>
        /// Handles the SelectionChanged event of any ComboBox. Resets the calculated results.
        /// </summary>
        private void AnyComboBox_OnSelectionChanged(object sender, RoutedEventArgs e)
        {
            // Before a calculation there is nothing to reset, so edits then do not rebuild the
            // blank sketch on every change.
            if (_paskaiciuota)
            {
                // Walks up the visual tree from the sender; a control whose chain of visual
                // parents ends before any Window gives null and is ignored.
                var mainWindow = GetParentWindow((ComboBox)sender);

                if (mainWindow != null)
                {
                    // The test is on the type name of the owning window, not on this instance, so
                    // a change inside any WaterCoil window resets every open WaterCoil that
                    // currently shows results.
                    if (mainWindow.GetType().Name == "WaterCoil")
                    {
                        AnyChanges();
                    }
                }
            }
        }

        /// <summary>
        /// Handles the Checked event of any CheckBox. Resets the calculated results.
        /// </summary>
        private void AnyCheckBox_OnChecked(object sender, RoutedEventArgs e)
        {
            // Only Checked is registered, so unchecking a box does not by itself reset the
            // results.
            if (_paskaiciuota)
            {
                var mainWindow = GetParentWindow((CheckBox)sender);

                if (mainWindow != null)
                {
                    if (mainWindow.GetType().Name == "WaterCoil")
                    {
                        AnyChanges();
                    }
                }
            }
        }

        /// <summary>
        /// When textbox is updated
        /// </summary>
        private void AnyTextBox_OnTextChanged(object sender, RoutedEventArgs e)
        {
            if (_paskaiciuota)
            {
                var textBox = (TextBox)sender;
                // Read-only text boxes are skipped, so text written into them does not count as a
                // change to the inputs.
                if (!textBox.IsReadOnly)
                {
                    var mainWindow = GetParentWindow(textBox);

                    if (mainWindow != null)
                    {
                        if (mainWindow.GetType().Name == "WaterCoil")
                        {
                            AnyChanges();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Recurses upward one visual parent at a time and returns the first ancestor that is a
        /// Window, or null when the chain ends; the child itself is never tested, so passing a
        /// Window looks at its parents.
        /// </summary>
        public static Window GetParentWindow(DependencyObject child)
        {
            var parentObject = VisualTreeHelper.GetParent(child);

            if (parentObject == null)
            {
                return null;
            }

            var window = parentObject as Window;

            if (window != null)
            {
                return window;
            }

            return GetParentWindow(parentObject);
        }

        /// <summary>
        /// Order matters: the flag is cleared first, then the sketch is redrawn blank for the
        /// current selections, then the results expander is collapsed and disabled so stale numbers
        /// cannot be read until Calculate_Click runs SetResults again.
        /// </summary>
        private void AnyChanges()
        {
            _paskaiciuota = false;

            // The sketch code is rebuilt from the current selections, so the blank sketch already
            // matches the edited inputs.
            var str = SketchCode();
            SchemaClear(str);

            resultsExpander.IsExpanded = false;
            resultsExpander.IsEnabled = false;
        }

        /// <summary>
        /// Selecting all text on focus means the first typed character replaces the old value
        /// instead of being inserted into it.
        /// </summary>
        private void AnyTextBox_OnGotFocus(object sender, RoutedEventArgs e)
        {
            ((TextBox)sender).SelectAll();
        }

        #endregion

        #region Events handling

        #region TabItem1

        // When coil height type is changed
        private void CoilHeight_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged can fire while InitializeComponent is still building the window,
            // before the value box exists, hence the null guard.
            if (coilHeightValue == null)
            {
                return;
            }

            // Overall-height mode clears and disables the flange choice and allows 220 to 1640;
            // finned-height mode selects flange item 2 and allows 180 to 1600, both bounds 40
            // lower. For the three M1 casing variants named in the else-if the flange and range
            // are left as they were.
            if (coilHeightType.SelectedItem == overalHeight)
            {
                topbottomFlangeValue.SelectedIndex = -1;
                topbottomFlangeValue.IsEnabled = false;
                TextBoxMaskBehavior.SetMinimumValue(coilHeightValue, 220);
                TextBoxMaskBehavior.SetMaximumValue(coilHeightValue, 1640);
            }
            else if (coilHeightType.SelectedItem == finnedHeight && coilTypeValue.SelectedItem != H2OM1CWT && coilTypeValue.SelectedItem != H2OM1CDE && coilTypeValue.SelectedItem != H2OM1CasingHousing)
            {
                topbottomFlangeValue.SelectedIndex = 2;
                topbottomFlangeValue.IsEnabled = true;
                TextBoxMaskBehavior.SetMinimumValue(coilHeightValue, 180);
                TextBoxMaskBehavior.SetMaximumValue(coilHeightValue, 1600);
            }

            // Height changes the number of tubes per height, so the circuit choices are
            // recomputed.
            AvailableCircuitCalc();
        }

        private void Calculate_Click(object sender, RoutedEventArgs e)
        {
            // The finally block clears any cursor override however the method exits, including
            // when a Parse call below throws.
            try
            {
                // Validation only checks that visible, enabled boxes are not empty; it does not
                // check that the text parses.
                if (!IvestuDuomenuTikrinimas())
                {
                    var messageDialog = new MessageDialog((string)Application.Current.Resources.MergedDictionaries[2]["error"], (string)Application.Current.Resources.MergedDictionaries[2]["emptyFields"], Left, Top, ActualWidth, ActualHeight, WindowState) { Owner = this };
                    // An arrow cursor is forced while the modal dialog is open, and the override
                    // is cleared once it closes.
                    Mouse.OverrideCursor = Cursors.Arrow;
                    messageDialog.ShowDialog();
                    Mouse.OverrideCursor = null;
                    return;
                }

                // Pasiruošiame numerius poskaiciavimui

                // Coil type
                var coilHeight = int.Parse(coilHeightValue.Text);
                var coilHeightSelectedIndex = coilHeightType.SelectedIndex;
                var coilLength = int.Parse(coilLengthValue.Text);
                var coilLengthSelectedIndex = coilLengthType.SelectedIndex;
                // Column 1 of the FinPitches table holds the value for the row picked in the fin
                // pitch list.
                var finPitch = Constants.FinPitches[finPitchValue.SelectedIndex, 1];

                // Air parameters
                double airFlowRate = 0;

                // Flow-rate index 0 is used as entered, index 1 is multiplied by 3600 and index 2
                // by 3.6; for example 2.5 at index 1 and 2500 at index 2 both give 9000. Any other
                // index leaves 0.
                var flowRateDim = flowRateDimensions.SelectedIndex;
                switch (flowRateDim)
                {
                    case 0:
                        airFlowRate = double.Parse(flowRateValue.Text);
                        break;
                    case 1:
                        airFlowRate = double.Parse(flowRateValue.Text) * 3600;
                        break;
                    case 2:
                        airFlowRate = double.Parse(flowRateValue.Text) * 3.6;
                        break;
                }

                // double.Parse uses the current culture and throws on text it cannot read; the
                // exception escapes this method and the finally block still runs.
                var airInletTemp = double.Parse(airInletTempValue.Text);
                var airInletRelHum = double.Parse(airInletRelHumValue.Text);
                var airOutletTemperatureCapacity = double.Parse(airOutlTempCapacityRowsValue.Text);
                // This index decides which one of three UsageDataWater slots receives
                // airOutlTempCapacityRowsValue: index 0 and 1 pass it as a double, index 2 passes
                // it as an integer.
                var outletParameterIndex = outletParameter.SelectedIndex;

                // Water parameters
                var waterInletTemp = double.Parse(waterInletTempValue.Text);
                var waterOutletTempFlow = double.Parse(waterOutletTempFlowValue.Text);
                var waterOutTempFlowIndex = waterOutTempFlow.SelectedIndex;

                // Water PD parameters
                double waterPressureDrop = 0;
                int waterAmountOfCurcits = 0;

                // A pressure drop is read only in modes 0 and 1 and only when noOfCircuitsPD is on
                // its first item; mode 2 reads the circuit count from CircuitsValue instead, and
                // whichever value is not read stays 0.
                if (outletParameterIndex == 0 || outletParameterIndex == 1)
                {
                    if (noOfCircuitsPD.SelectedIndex == 0)
                    {
                        waterPressureDrop = double.Parse(PDValue.Text);
                    }
                }
                else
                {
                    waterAmountOfCurcits = int.Parse(CircuitsValue.Text);
                }

                // Coil Connection
                double coilConnectionSize = 0;
                // Connection index 0 leaves the size at 0; any other index reads row index minus
                // one of ConnectionSizes, so index 3 reads row 2.
                if (coilConnection.SelectedIndex != 0)
                {
                    coilConnectionSize = Constants.ConnectionSizes[coilConnection.SelectedIndex - 1, 1];
                }

                // Geometry type
                var geometryTypeSelected = (GeometryType)geometryType.SelectedIndex;
                if (geometryType.SelectedItem == gAuto)
                {
                    geometryTypeSelected = GeometryType.Auto;
                }

                var coilTypeSelected = coilTypeValue.SelectedIndex;

                var top_and_bottom_Flange = 0;
                // TryParse leaves 0 when the flange box is empty, as it is in overall-height mode;
                // the three M1 casing types then override it with 40.
                int.TryParse(topbottomFlangeValue.Text, out top_and_bottom_Flange);

                if (coilTypeSelected == (int)CoilType.M1_CWT || coilTypeSelected == (int)CoilType.M1_CDE || coilTypeSelected == (int)CoilType.M1_CH)
                {
                    top_and_bottom_Flange = 40;
                }

                var connectionLngth = 0;
                // A blank connection length gives 0.
                int.TryParse(connectionLength.Text, out connectionLngth);

                // The first item of the freeze sensor list means the sensor is fitted.
                var freezeSensorCheck = freezSensorValue.SelectedIndex == 0;
                var addFlange = flanges.SelectedItem == flangesYes;
                
                var casingDptht = 0;
                // In standard-depth mode the box holds a localized word, not a number, so TryParse
                // fails and the depth passed on is 0.
                int.TryParse(casingDepthValue.Text, out casingDptht);

                // Water performance
                var fluidTypeSelected = fluidTypeValue.SelectedIndex;

                var glycolRatioTotal = double.Parse(glycol.Text);
                var reserveValue = int.Parse(inputtedReserve.Text);
                var reserveTypeSelind = ReserveType.SelectedIndex;
                var atmPress = int.Parse(atmPressureValue.Text);
                var inspectionSideSelected = inspectSide.SelectedIndex;

                var foilTypeSelected = foilType.SelectedIndex;

                // && binds tighter than ||, so this reads: inlet below zero, or outlet below zero
                // while the outlet box holds a temperature. Such input is refused when the glycol
                // ratio is 0, unless the fluid is the one GlycolType excluded on the next line.
                if (waterInletTemp < 0 || waterOutletTempFlow < 0 && waterOutTempFlowIndex == 0)
                {
                    if (glycolRatioTotal == 0 && fluidTypeSelected != (int)GlycolType.HyCool30)
                    {
                        var messageDialog = new MessageDialog((string)Application.Current.Resources.MergedDictionaries[2]["error"], (string)Application.Current.Resources.MergedDictionaries[2]["lowWaterTemp"], Left, Top, ActualWidth, ActualHeight, WindowState) { Owner = this };
                        Mouse.OverrideCursor = Cursors.Arrow;
                        messageDialog.ShowDialog();
                        Mouse.OverrideCursor = null;
                        return;
                    }
                }

                // Only in temperature mode, the two water temperatures must differ by at least 3:
                // 70 in and 68 out gives 2 and is refused, 70 and 67 gives 3 and passes.
                if (waterOutTempFlowIndex == 0 && Math.Abs(waterOutletTempFlow - waterInletTemp) < 3)
                {
                    var messageDialog = new MessageDialog((string)Application.Current.Resources.MergedDictionaries[2]["error"], (string)Application.Current.Resources.MergedDictionaries[2]["waterTempDif"], Left, Top, ActualWidth, ActualHeight, WindowState) { Owner = this };
                    Mouse.OverrideCursor = Cursors.Arrow;
                    messageDialog.ShowDialog();
                    Mouse.OverrideCursor = null;
                    return;
                }

                // Start calculation
                if (airInletTemp < waterInletTemp)
                {
                    coil = new WaterHeater();
                }
                else
                {
                    coil = new WaterCooler();
                }

                // Only the inlet states are known; the outlet AirParameters and WaterParameters
                // start with nulls and are filled by Calculate, which SetResults relies on when it
                // reads their .Value.
                var airParametersIn = new AirParameters(airInletRelHum, airInletTemp);
                var airParametersOut = new AirParameters(null, null);

                var waterParametersIn = new WaterParameters(waterInletTemp);
                var waterParametersOut = new WaterParameters(null);

                var inputData = new InputData(airParametersIn, airParametersOut, waterParametersIn, waterParametersOut);
                // The outlet value goes to exactly one slot by mode: mode 0 fills the nullable
                // slot and leaves the others 0, mode 1 the double slot, mode 2 the integer slot.
                // The water outlet value is split the same way by waterOutTempFlow, with null for
                // the unused nullable slot.
                var usageDataWater = new UsageDataWater(airFlowRate, waterInletTemp, waterPressureDrop,
                                             outletParameterIndex == 0 ? airOutletTemperatureCapacity : (double?)null,
                                             outletParameterIndex == 1 ? airOutletTemperatureCapacity : 0,
                                             outletParameterIndex == 2 ? (int)airOutletTemperatureCapacity : 0, waterAmountOfCurcits, atmPress, 250000,
                                             waterOutTempFlowIndex == 0 ? waterOutletTempFlow : (double?)null,
                                             waterOutTempFlowIndex == 1 ? waterOutletTempFlow : 0,
                                             (GlycolType)fluidTypeSelected,
                                             glycolRatioTotal, freezeSensorCheck, (InspectionSide)inspectionSideSelected, (ReserveType)reserveTypeSelind, reserveValue, "", false, addFlange, (CalculationLevel)Properties.Settings.Default.CalcLevel, Properties.Settings.Default.HeatCorrection, false, ReturnFlowTempSensor.No);
                // Height and length each land in one of two slot pairs: index 1 fills the third
                // and fourth arguments and index 0 the fifth and sixth, the other pair getting 0.
                // For example, finned height 600 at index 1 gives 600 as the third argument and 0
                // as the fifth.
                var waterCoilDimensions = new WaterCoilDimensions(geometryTypeSelected, finPitch, coilHeightSelectedIndex == 1 ? coilHeight : 0,
                                                      coilLengthSelectedIndex == 1 ? coilLength : 0, coilHeightSelectedIndex == 0 ? coilHeight : 0,
                                                      coilLengthSelectedIndex == 0 ? coilLength : 0, foilTypeSelected, coilConnectionSize, (CoilType)coilTypeSelected, connectionLngth, casingDptht, top_and_bottom_Flange, false, false, true);

                // Skaiciuojame
                coil.SetInputData(inputData, usageDataWater, waterCoilDimensions);
                coil.Calculate();

                // Parodome koilo schema, švieziame rezultatus
                if (coil.ErrorInfo.ErrorCode == 0)
                {
                    Schema(coil.WaterCoilDimensions.SketchCode);
                    SetResults();

                    // The prime cost setting is the calculated price times the user price factor,
                    // e.g. 1000 × 1.2 = 1200; SetDocument prints it later, and it is persisted
                    // only when ReportGenerator_Click saves the settings.
                    Properties.Settings.Default.PrimeCost = coil.WaterResults.CalculatedPrice * Properties.Settings.Default.PriceKoef;
                }
                else
                {
                    // On a library error its own message is shown and the sketch is redrawn blank
                    // for the current selections.
                    var messageDialog = new MessageDialog((string)Application.Current.Resources.MergedDictionaries[2]["error"], coil.ErrorInfo.ErrorMessage, Left, Top, ActualWidth, ActualHeight, WindowState) { Owner = this };
                    Mouse.OverrideCursor = Cursors.Arrow;
                    messageDialog.ShowDialog();
                    Mouse.OverrideCursor = null;
                    var str = SketchCode();
                    SchemaClear(str);
                }
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        // Nuskaitome gautus skaičiavimo duomenis
        private void SetResults()
        {
            // Capacity is multiplied by 0.001 before display, so 12345 is shown as "12.3".
            actCapacityResult.Text = (0.001 * coil.UsageDataWater.CoilCapacity).ToString("0.0");
            safetyCapacityResult.Text = coil.UsageDataWater.CalculatedReserveCapacity.ToString("0.0");
            shrResult.Text = coil.UsageDataWater.CoilSHR.ToString("0.00");
            airVolFlowRateResult.Text = coil.UsageDataWater.AirVolFlowrate.ToString("0.0");
            // These .Value reads assume the calculation filled the outlet and inlet states; a null
            // there would throw.
            airInTempResult.Text = coil.InputData.AirParametersIn.Temperature.Value.ToString("0.0");
            airInRhResult.Text = coil.InputData.AirParametersIn.RelHumidity.Value.ToString("0.0");
            airOutTempResult.Text = coil.InputData.AirParametersOut.Temperature.Value.ToString("0.0");
            airOutRhResult.Text = coil.InputData.AirParametersOut.RelHumidity.Value.ToString("0.0");
            airVelocityResult.Text = coil.WaterResults.AirVelocity.ToString("0.0");
            airPdResult.Text = coil.WaterResults.CalculatedAirWetPressureDrop.ToString("0.0");
            airCondensResult.Text = coil.UsageDataWater.CondensateFlowRate.ToString("0.0");

            // Fluid indexes 1, 3 and 7 show the volume ratio and 2, 4 and 8 the mass ratio; 0, 5
            // and 6 show fixed text, and an index outside 0–8 leaves the label empty.
            var fluidType = String.Empty;

            if (fluidTypeValue.SelectedIndex == 0)
            {
                fluidType = "Water 100 %";
            }
            else if (fluidTypeValue.SelectedIndex == 1)
            {
                fluidType = "Water + ethylene glycol by volume " + coil.UsageDataWater.GlycolVolRatio.ToString("0.0") + " %";
            }
            else if (fluidTypeValue.SelectedIndex == 2)
            {
                fluidType = "Water + ethylene glycol by mass " + coil.UsageDataWater.GlycolMassRatio.ToString("0.0") + " %";
            }
            else if (fluidTypeValue.SelectedIndex == 3)
            {
                fluidType = "Water + propylene glycol by volume " + coil.UsageDataWater.GlycolVolRatio.ToString("0.0") + " %";
            }
            else if (fluidTypeValue.SelectedIndex == 4)
            {
                fluidType = "Water + propylene glycol by mass " + coil.UsageDataWater.GlycolMassRatio.ToString("0.0") + " %";
            }
            else if (fluidTypeValue.SelectedIndex == 5)
            {
                fluidType = "HyCool 30";
            }
            else if (fluidTypeValue.SelectedIndex == 6)
            {
                fluidType = "Freezium -60°C";
            }
            else if (fluidTypeValue.SelectedIndex == 7)
            {
                fluidType = "Water + ethanol by volume " + coil.UsageDataWater.GlycolVolRatio.ToString("0.0") + " %";
            }
            else if (fluidTypeValue.SelectedIndex == 8)
            {
                fluidType = "Water + ethanol by mass " + coil.UsageDataWater.GlycolMassRatio.ToString("0.0") + " %";
            }

            fluidResult.Text = fluidType;

            fluidInTempResult.Text = coil.InputData.WaterParametersIn.Temperature.Value.ToString("0.0");
            FluidOutTempResult.Text = coil.InputData.WaterParametersOut.Temperature.Value.ToString("0.0");
            fluidFlowRateResult.Text = coil.UsageDataWater.FluidVolFlowrate.ToString("0");
            fluidPdResult.Text = coil.WaterResults.CalculatedWaterPressureDrop.ToString("0.0");
            fluidVelocityResult.Text = coil.WaterResults.FluidVelocity.ToString("0.0");

            // Expander'ius atidarome
            resultsExpander.IsEnabled = true;
            resultsExpander.IsExpanded = true;

            // The coil code shown here is cleared again by SchemaClear on the next input change.
            coilNomenclature.Text = coil.WaterResults.CoilNomenclature;
        }

        #endregion

        #region InputValidation

        // Validate input data
        private bool IvestuDuomenuTikrinimas()
        {
            // All three groups are checked into separate variables instead of one && chain, so
            // every empty box in every group is painted red even when an earlier group already
            // failed.
            var validateCoilSketch = IvestuDuomenuTikrinimas(coilSketchGroupBox);
            var validateCapacities = IvestuDuomenuTikrinimas(capacitiesGroupBox);
            var validateAvailableCorrections = IvestuDuomenuTikrinimas(availableCorrectioGroupBox);

            // CircuitsValue is checked separately because it is a ComboBox and the group scan only
            // looks at TextBoxes; this check returns before the three group results are combined.
            if (CircuitsValue.Visibility == Visibility.Visible && string.IsNullOrEmpty(CircuitsValue.Text))
            {
                var caption = (string)Application.Current.Resources.MergedDictionaries[2]["warning"];
                MessageBox.Show((string)Application.Current.Resources.MergedDictionaries[2]["autoCircuiting"], caption, MessageBoxButton.OK, MessageBoxImage.Warning);

                CircuitsValue.Focus();

                return false;
            }

            // The form is valid only when all three groups have no empty visible, enabled box.
            return validateCoilSketch && validateCapacities && validateAvailableCorrections;
        }

        // tikrinam ar duomenys suvesti
        private bool IvestuDuomenuTikrinimas(GroupBox container)
        {
            var rezultatas = true;

            // Only TextBoxes that are direct children of the group's Grid are scanned; boxes
            // nested in inner panels are not, and the cast throws if the group content is not a
            // Grid.
            foreach (var tb in ((Grid)container.Content).Children.OfType<TextBox>())
            {
                rezultatas = TusciuTextBoxuPaieska(rezultatas, tb);
            }

            return rezultatas;
        }

        // Tikrina tuščius textBox
        private static bool TusciuTextBoxuPaieska(bool neraTusciu, TextBox tb)
        {
            // A box counts as missing only when it is blank or whitespace and also enabled and
            // visible; hidden or disabled boxes never block a calculation.
            if (string.IsNullOrWhiteSpace(tb.Text) && tb.IsEnabled && tb.IsVisible)
            {
                tb.Background = Brushes.Red;

                // The result can only go from true to false, so one empty box keeps the whole
                // group invalid while the loop still recolours the rest.
                neraTusciu = neraTusciu && false;
            }
            else
            {
                // ClearValue removes the local red brush so the style or default background shows
                // again.
                tb.ClearValue(BackgroundProperty);
            }

            return neraTusciu;
        }

        #endregion

        #region Scheme handling

        /// <summary>
        /// Loads the sketch XAML named by the coil's sketch code from the CoilRes resources, puts
        /// it in the sketch host, and writes each calculated dimension into its named label.
        /// </summary>
        private void Schema(string s)
        {
            // Atkuriame koilo schemą
            var result = (Viewbox)XamlReader.Load(new XmlTextReader(CoilRes.Resources.GetResource(s)));
            sketch.Child = result;
            // The flag is set only after the sketch has loaded and been placed; if loading throws,
            // _paskaiciuota keeps its old value.
            _paskaiciuota = true;

            // Uzrasome dimensijas
            DimensionTyping(result, "d1", coil.WaterCoilDimensions.OverallLength.ToString());
            DimensionTyping(result, "d2", coil.WaterCoilDimensions.BottomFlange.ToString());
            DimensionTyping(result, "d2_2", coil.WaterCoilDimensions.TopFlange.ToString());
            DimensionTyping(result, "d3", coil.WaterCoilDimensions.OverallHeight.ToString());
            DimensionTyping(result, "d4", coil.WaterCoilDimensions.FinnedHeight.ToString());
            DimensionTyping(result, "d5", coil.WaterCoilDimensions.DrenazoAtvamzdys.ToString());
            DimensionTyping(result, "d6", coil.WaterCoilDimensions.ConnectionLength.ToString());
            DimensionTyping(result, "d7", coil.WaterCoilDimensions.LeftRightFlange.ToString());
            DimensionTyping(result, "d8", coil.WaterCoilDimensions.FinnedLength.ToString());
            DimensionTyping(result, "d9", coil.WaterCoilDimensions.FlansasKolektorius.ToString());
            DimensionTyping(result, "d10", coil.WaterCoilDimensions.CasingDepthA.ToString());
            DimensionTyping(result, "d11", coil.WaterCoilDimensions.CasingDepthB.ToString());
            DimensionTyping(result, "d12", coil.WaterCoilDimensions.CasingDepthC.ToString());
            DimensionTyping(result, "d13", coil.WaterCoilDimensions.CasingDepthTotal.ToString());
            DimensionTyping(result, "d14", coil.WaterCoilDimensions.D14.ToString());
            DimensionTyping(result, "d14_14", coil.WaterCoilDimensions.D14_14.ToString());
            DimensionTyping(result, "d15", coil.WaterCoilDimensions.D15.ToString());
            DimensionTyping(result, "d16", coil.WaterCoilDimensions.D16.ToString());
            DimensionTyping(result, "d17", coil.WaterCoilDimensions.D17.ToString());
            // The DE label always gets fixed text and the id label is blanked in every sketch.
            DimensionTyping(result, "DE", "DROP ELIMINATOR");
            DimensionTyping(result, "id", string.Empty);
            DimensionTyping(result, "dFlanges", coil.WaterCoilDimensions.CasingDepthWithFlanges.ToString());

            // Without flanges, paths in the Clip canvas whose Uid is "flange" are collapsed and
            // the dFlanges label set just above is blanked again. Every sketch is expected to
            // contain a Canvas named Clip.
            if (!coil.UsageData.UseFlanges)
            {
                var clip = (Canvas)result.FindName("Clip");

                foreach (var drawedPath in clip.Children.OfType<System.Windows.Shapes.Path>())
                {
                    if (drawedPath.Uid == "flange")
                    {
                        drawedPath.Visibility = Visibility.Collapsed;
                    }
                }

                DimensionTyping(result, "dFlanges", string.Empty);
            }
        }
        // Isvalome koilo schemą
        private void SchemaClear(string s)
        {
            // sketch and coilNomenclature can still be null when this runs from a handler during
            // InitializeComponent.
            if (sketch == null)
            {
                return;
            }

            if (coilNomenclature != null)
            {
                coilNomenclature.Text = string.Empty;
            }

            // Any failure, such as a sketch code with no matching resource, is swallowed; if
            // loading fails the previous sketch stays in place, and a later failure leaves the new
            // sketch partly labelled.
            try
            {
                var result = (Viewbox)XamlReader.Load(new XmlTextReader(CoilRes.Resources.GetResource(s)));
                sketch.Child = result;

                DimensionTyping(result, "d1", string.Empty);
                DimensionTyping(result, "d2", string.Empty);
                DimensionTyping(result, "d2_2", string.Empty);
                DimensionTyping(result, "d3", string.Empty);
                DimensionTyping(result, "d4", string.Empty);
                DimensionTyping(result, "d5", string.Empty);
                DimensionTyping(result, "d6", string.Empty);
                DimensionTyping(result, "d7", string.Empty);
                DimensionTyping(result, "d8", string.Empty);
                DimensionTyping(result, "d9", string.Empty);
                DimensionTyping(result, "d10", string.Empty);
                DimensionTyping(result, "d11", string.Empty);
                DimensionTyping(result, "d12", string.Empty);
                DimensionTyping(result, "d13", string.Empty);
                DimensionTyping(result, "d14", string.Empty);
                DimensionTyping(result, "d14_14", string.Empty);
                DimensionTyping(result, "d15", string.Empty);
                DimensionTyping(result, "d16", string.Empty);
                DimensionTyping(result, "d17", string.Empty);
                DimensionTyping(result, "DE", "DROP ELIMINATOR");
                DimensionTyping(result, "id", string.Empty);
                DimensionTyping(result, "dFlanges", string.Empty);

                // Without a calculation the flange choice is read from the flanges list, not from
                // the coil's usage data as in Schema.
                if (flanges.SelectedItem == flangesNo)
                {
                    var clip = (Canvas)result.FindName("Clip");

                    foreach (var drawedPath in clip.Children.OfType<System.Windows.Shapes.Path>())
                    {
                        if (drawedPath.Uid == "flange")
                        {
                            drawedPath.Visibility = Visibility.Collapsed;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Builds a separate, detached copy of the calculated sketch for the printed report; it is
        /// never placed in the window, and it needs coil to hold a finished calculation.
        /// </summary>
        public Viewbox KoiloKodasOutside(string s)
        {
            var result = (Viewbox)XamlReader.Load(new XmlTextReader(CoilRes.Resources.GetResource(s)));

            DimensionTyping(result, "d1", coil.WaterCoilDimensions.OverallLength.ToString());
            DimensionTyping(result, "d2", coil.WaterCoilDimensions.BottomFlange.ToString());
            DimensionTyping(result, "d2_2", coil.WaterCoilDimensions.TopFlange.ToString());
            DimensionTyping(result, "d3", coil.WaterCoilDimensions.OverallHeight.ToString());
            DimensionTyping(result, "d4", coil.WaterCoilDimensions.FinnedHeight.ToString());
            DimensionTyping(result, "d5", coil.WaterCoilDimensions.DrenazoAtvamzdys.ToString());
            DimensionTyping(result, "d6", coil.WaterCoilDimensions.ConnectionLength.ToString());
            DimensionTyping(result, "d7", coil.WaterCoilDimensions.LeftRightFlange.ToString());
            DimensionTyping(result, "d8", coil.WaterCoilDimensions.FinnedLength.ToString());
            DimensionTyping(result, "d9", coil.WaterCoilDimensions.FlansasKolektorius.ToString());
            DimensionTyping(result, "d10", coil.WaterCoilDimensions.CasingDepthA.ToString());
            DimensionTyping(result, "d11", coil.WaterCoilDimensions.CasingDepthB.ToString());
            DimensionTyping(result, "d12", coil.WaterCoilDimensions.CasingDepthC.ToString());
            DimensionTyping(result, "d13", coil.WaterCoilDimensions.CasingDepthTotal.ToString());
            DimensionTyping(result, "d14", coil.WaterCoilDimensions.D14.ToString());
            DimensionTyping(result, "d14_14", coil.WaterCoilDimensions.D14_14.ToString());
            DimensionTyping(result, "d15", coil.WaterCoilDimensions.D15.ToString());
            DimensionTyping(result, "d16", coil.WaterCoilDimensions.D16.ToString());
            DimensionTyping(result, "d17", coil.WaterCoilDimensions.D17.ToString());
            DimensionTyping(result, "DE", "DROP ELIMINATOR");
            DimensionTyping(result, "id", string.Empty);
            DimensionTyping(result, "dFlanges", coil.WaterCoilDimensions.CasingDepthWithFlanges.ToString());


            var clip = (Canvas)result.FindName("Clip");

            // Every path is stroked black for print before the flange paths are hidden.
            foreach (var d in clip.Children.OfType<System.Windows.Shapes.Path>())
            {
                d.Stroke = Brushes.Black;
            }

            if (!coil.UsageData.UseFlanges)
            {
                foreach (var d in clip.Children.OfType<System.Windows.Shapes.Path>())
                {
                    if (d.Uid == "flange")
                    {
                        d.Visibility = Visibility.Collapsed;
                    }
                }

                DimensionTyping(result, "dFlanges", string.Empty);
            }

            return result;
        }

        /// <summary>
        /// FindName searches the namescope created when the XAML was loaded; a missing name returns
        /// null and is skipped, while a name that belongs to a non-TextBlock element makes the cast
        /// throw.
        /// </summary>
        private static void DimensionTyping(Viewbox result, string textBlockName, string newText)
        {
            TextBlock textBlockToChange;
            textBlockToChange = (TextBlock)result.FindName(textBlockName);
            if (textBlockToChange != null)
            {
                // The label's inlines are replaced with one Run, so any earlier text or formatting
                // in it is dropped.
                Run run1 = new Run(newText);
                textBlockToChange.Inlines.Clear();
                textBlockToChange.Inlines.Add(run1);
            }
        }

        #endregion

        #region Easter

        /// <summary>
        /// Each key's enum name is appended, so letter keys add one character; a key with a longer
        /// name, such as a shift key, breaks the prefix and resets the buffer. Keys pressed in any
        /// window of the application reach every open WaterCoil.
        /// </summary>
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            _easter += e.Key.ToString();

            const string s = "TRALIWALI";

            // The length check comes before Substring so Substring never reads past the end of the
            // target.
            if (_easter.Length > s.Length)
            {
                _easter = string.Empty;

                return;
            }

            // A wrong key empties the buffer and is not kept as a new start: typing T then T
            // leaves it empty, not holding "T".
            if (_easter != s.Substring(0, _easter.Length))
            {
                _easter = string.Empty;
                return;
            }

            // Once the whole sequence matches, the buffer is emptied and a notification window is
            // shown.
            if (_easter == s)
            {
                _easter = string.Empty;

                var window = new NotificationWindow("a", "egg");
                window.Show();
            }
        }

        #endregion

        #region TabItem2

        private void CasingDepth_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The guard covers SelectionChanged firing during InitializeComponent.
            if (casingDepthValue != null)
            {
                // Standard depth puts a localized word in the box and locks it, which
                // Calculate_Click turns into depth 0; custom depth switches the box to an integer
                // mask, empties it and unlocks it.
                if (casingDepth.SelectedItem == standardDepth)
                {
                    casingDepthValue.Text = (string)Application.Current.Resources.MergedDictionaries[2]["standard"];
                    casingDepthValue.IsEnabled = false;
                }

                if (casingDepth.SelectedItem == customDepth)
                {
                    TextBoxMaskBehavior.SetMask(casingDepthValue, MaskType.Integer);
                    casingDepthValue.Text = string.Empty;
                    casingDepthValue.IsEnabled = true;
                }
            }
        }

        #endregion

        #region AvailableCorrections

        // Kad iškart važiuotų į coilLengthValue windowsload įvykį
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Focus starts on the coil length box when the window finishes loading.
            coilLengthValue.Focus();
        }

        // Norint pakeisti koilo tipą
        // Uždraudžiame freezestat ir rear connection'us
        private void CoilTypeValue_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Fires during InitializeComponent too, before the inspection side and freeze sensor
            // lists exist.
            if (inspectSide == null || freezSensorValue == null)
            {
                return;
            }

            // For every type except plain M1, inspection side is5 and freeze sensor "yes" are
            // disabled, and any current selection of them moves to is1 and "no".
            if (coilTypeValue.SelectedItem != H2OM1)
            {
                is5.IsEnabled = false;

                if (inspectSide.SelectedItem == is5)
                {
                    inspectSide.SelectedItem = is1;
                }

                freezSensorYes.IsEnabled = false;

                if (freezSensorValue.SelectedItem == freezSensorYes)
                {
                    freezSensorValue.SelectedItem = freezSensorNo;
                }

                // is2 is enabled only when the type is none of M2–M5; for those four types its
                // state is left as it was.
                if (coilTypeValue.SelectedItem != H2OM2 && coilTypeValue.SelectedItem != H2OM3 &&
                    coilTypeValue.SelectedItem != H2OM4 && coilTypeValue.SelectedItem != H2OM5)
                {
                    is2.IsEnabled = true;
                }
            }
            else
            {
                is2.IsEnabled = true;
                is5.IsEnabled = true;
                freezSensorYes.IsEnabled = true;
            }

            // CWT and CDE lock the flange choice; casing housing locks it and selects 40, the same
            // value Calculate_Click forces for these types; otherwise finned-height mode unlocks
            // it and selects item 2.
            if (coilTypeValue.SelectedItem == H2OM1CWT || coilTypeValue.SelectedItem == H2OM1CDE)
            {
                topbottomFlangeValue.IsEnabled = false;
            }
            else if (coilTypeValue.SelectedItem == H2OM1CasingHousing)
            {
                topbottomFlangeValue.IsEnabled = false;
                topbottomFlangeValue.SelectedValue = 40;
            }
            else if (coilHeightType.SelectedItem == finnedHeight)
            {
                topbottomFlangeValue.IsEnabled = true;

                topbottomFlangeValue.SelectedIndex = 2;
            }

            // Casing housing forces flanges on and locks the choice; leaving it resets flanges to
            // "no", but only when the list was locked, so a user's own choice is kept.
            if (coilTypeValue.SelectedItem == H2OM1CasingHousing)
            {
                flanges.IsEnabled = false;
                flanges.SelectedItem = flangesYes;
            }
            else
            {
                if (flanges.IsEnabled == false)
                {
                    flanges.IsEnabled = true;
                    flanges.SelectedItem = flangesNo;
                }
            }

            // The blank sketch is redrawn because the coil type is part of the sketch code.
            var s = SketchCode();
            SchemaClear(s);
        }

        private void Sketch_Loaded(object sender, RoutedEventArgs e)
        {
            // Skipped once results exist, so a calculated sketch with dimensions is not replaced
            // by a blank one when the host reloads.
            if (!_paskaiciuota)
            {
                var str = SketchCode();
                SchemaClear(str);
            }
        }

        /// <summary>
        /// Joins seven dash-separated parts into a CoilRes resource key, e.g. an M2 coil without
        /// freeze sensor, circuits text "1" and side is2 gives "h2o-m2-xx-cxx-1cir-1h-is2". A coil
        /// type or side matching none of the branches leaves its part empty.
        /// </summary>
        private string SketchCode()
        {
            var sketchCode = new StringBuilder();

            sketchCode.Append("h2o");
            sketchCode.Append("-");

            if (coilTypeValue.SelectedItem == H2OM1 || coilTypeValue.SelectedItem == H2OM1CDE || coilTypeValue.SelectedItem == H2OM1CWT || coilTypeValue.SelectedItem == H2OM1CasingHousing)
            {
                sketchCode.Append("m1");
            }
            else if (coilTypeValue.SelectedItem == H2OM2)
            {
                sketchCode.Append("m2");
            }
            else if (coilTypeValue.SelectedItem == H2OM3)
            {
                sketchCode.Append("m3");
            }
            else if (coilTypeValue.SelectedItem == H2OM4)
            {
                sketchCode.Append("m4");
            }
            else if (coilTypeValue.SelectedItem == H2OM5)
            {
                sketchCode.Append("m5");
            }

            sketchCode.Append("-");

            if (freezSensorValue.SelectedItem == freezSensorYes)
            {
                sketchCode.Append("fs");
            }
            else
            {
                sketchCode.Append("xx");
            }

            sketchCode.Append("-");

            if (coilTypeValue.SelectedItem == H2OM1CWT)
            {
                sketchCode.Append("cwt");
            }
            else if (coilTypeValue.SelectedItem == H2OM1CDE)
            {
                sketchCode.Append("cde");
            }
            else
            {
                sketchCode.Append("cxx");
            }

            sketchCode.Append("-");

            int circs;
            // Empty or non-numeric circuit text parses to 0, so anything other than exactly 1
            // gives "xcir".
            int.TryParse(CircuitsValue.Text, out circs);

            if (circs == 1)
            {
                sketchCode.Append("1cir");
            }
            else
            {
                sketchCode.Append("xcir");
            }

            sketchCode.Append("-");
            sketchCode.Append("1h");
            sketchCode.Append("-");

            if (inspectSide.SelectedItem == is1)
            {
                sketchCode.Append("is1");
            }
            else if (inspectSide.SelectedItem == is2)
            {
                sketchCode.Append("is2");
            }
            else if (inspectSide.SelectedItem == is5)
            {
                sketchCode.Append("is5");
            }

            return sketchCode.ToString();
        }

        // Skaičiuojame galimus kontūrų skaičius
        private void AvailableCircuitCalc()
        {
            // Circuit choices only matter in circuit mode, so pressure-drop mode leaves the list
            // untouched.
            if (noOfCircuitsPD.SelectedIndex == 0)
            {
                return;
            }

            if (coilHeightValue == null)
            {
                return;
            }

            // With no height or no row count the list is emptied instead of parsed.
            if (string.IsNullOrEmpty(coilHeightValue.Text) || string.IsNullOrEmpty(airOutlTempCapacityRowsValue.Text))
            {
                CircuitsValue.ItemsSource = new List<int>();
                return;
            }

            // Outside row mode the value box holds a temperature or a capacity, not a row count,
            // so the list is emptied.
            if (outletParameter.SelectedIndex != 2)
            {
                CircuitsValue.ItemsSource = new List<int>();
                return;
            }

            var rowNo = int.Parse(airOutlTempCapacityRowsValue.Text);

            var coiltype = coilTypeValue.SelectedIndex;
            var coilHeightIndex = coilHeightType.SelectedIndex;
            int tubesPerHeight;

            // How many row's finLength
            var coilHeight = int.Parse(coilHeightValue.Text);
            // 48 finned heights from 180 to 1590 in steps of 30; rowSize is therefore 30.
            var finnedHeights = new[] { 180, 210, 240, 270, 300, 330, 360, 390, 420, 450, 480, 510, 540, 570, 600, 630, 660, 690, 720, 750, 780, 810, 840, 870, 900, 930, 960, 990, 1020, 1050, 1080, 1110, 1140, 1170, 1200, 1230, 1260, 1290, 1320, 1350, 1380, 1410, 1440, 1470, 1500, 1530, 1560, 1590 };
            var rowSize = finnedHeights[1] - finnedHeights[0];

            int coilTopFlange;
            int.TryParse(topbottomFlangeValue.Text, out coilTopFlange);

            // A flange of 0, for example when the flange box is empty in overall-height mode, is
            // replaced by CoilDimensions.GetFlangeSelected for this height.
            if (coilTopFlange == 0)
            {
                coilTopFlange = CoilDimensions.GetFlangeSelected(coilHeight, finnedHeights);
            }

            // The three M1 casing types always use 40, matching Calculate_Click.
            if (coiltype == (int)CoilType.M1_CWT || coiltype == (int)CoilType.M1_CDE || coiltype == (int)CoilType.M1_CH)
            {
                coilTopFlange = 40;
            }

            // Overall height is first snapped to a listed height, then the two flanges are removed
            // to get a finned height, which is divided by 30; integer division truncates, so a
            // finned height of 610 would give 20 tubes, the same as 600.
            if (coilHeightIndex == 0)
            {
                // Jei selected OverallHeight
                tubesPerHeight = (CoilDimensions.GetFinnedHeight(CoilDimensions.GetOverallHeightSelected(coilHeight, finnedHeights),
                    coilTopFlange, coilTopFlange)) / rowSize;
            }
            else
            {
                // Jei finHeight
                tubesPerHeight = (CoilDimensions.GetFinnedHeight(coilHeight, finnedHeights)) / rowSize;
            }

            // The available circuit counts come from the library for this row count and tubes per
            // height.
            List<int> availableCircuits = CommonCoilCalculation.HydraulicWaterCircuits(rowNo, tubesPerHeight).TotalCircuits;

            // With no valid counts the list becomes free-entry, a warning is shown and focus goes
            // there; since this runs on every height or row edit, the warning can appear once per
            // edit.
            if (availableCircuits.Count == 0)
            {
                CircuitsValue.ItemsSource = new List<int>();

                CircuitsValue.IsEditable = true;

                var caption = (string)Application.Current.Resources.MergedDictionaries[2]["warning"];
                MessageBox.Show((string)Application.Current.Resources.MergedDictionaries[2]["autoCircuiting"], caption, MessageBoxButton.OK, MessageBoxImage.Warning);

                CircuitsValue.Focus();
            }
            else
            {
                // With valid counts the first one is selected and free entry is switched off, so
                // only listed counts can be chosen.
                CircuitsValue.ItemsSource = availableCircuits;
                CircuitsValue.SelectedIndex = 0;
                CircuitsValue.IsEditable = false;
            }
        }

        // Leidžiame įvesti tik skaitmenis
        private void NoOfCircuitsValue_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // The pattern matches any run of non-digits, so input containing any non-digit is
            // marked handled and blocked as a whole: "5" gets through, "5a" does not.
            var regex = new Regex("[^0-9]+");

            if (regex.IsMatch(e.Text))
            {
                e.Handled = regex.IsMatch(e.Text);
            }
        }

        // Kai parasyta ką matuosime, keičiasi atribojimai
        private void OutletParameter_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The guard covers SelectionChanged during InitializeComponent.
            if (airOutlTempCapacityRowsValue == null)
            {
                return;
            }

            // Mode 0 allows −40 to 60, mode 1 allows 0 to 3000, both as decimals with the
            // pressure-drop box shown; mode 2 allows 1 to 20 as an integer and shows the circuit
            // list instead.
            if (outletParameter.SelectedIndex == 0)
            {
                TextBoxMaskBehavior.SetMinimumValue(airOutlTempCapacityRowsValue, -40);
                TextBoxMaskBehavior.SetMaximumValue(airOutlTempCapacityRowsValue, 60);
                TextBoxMaskBehavior.SetMask(airOutlTempCapacityRowsValue, MaskType.Decimal);
                // Setting noOfCircuitsPD runs NoOfCircuitsPD_SelectionChanged; in modes 0 and 1 it
                // does not change outletParameter, and in mode 2 it sets the index that is already
                // selected, so the two handlers do not loop.
                noOfCircuitsPD.SelectedIndex = 0;
                CircuitsValue.Visibility = Visibility.Hidden;
                PDValue.Visibility = Visibility.Visible;
            }
            else if (outletParameter.SelectedIndex == 1)
            {
                TextBoxMaskBehavior.SetMinimumValue(airOutlTempCapacityRowsValue, 0);
                TextBoxMaskBehavior.SetMaximumValue(airOutlTempCapacityRowsValue, 3000);
                TextBoxMaskBehavior.SetMask(airOutlTempCapacityRowsValue, MaskType.Decimal);
                noOfCircuitsPD.SelectedIndex = 0;
                CircuitsValue.Visibility = Visibility.Hidden;
                PDValue.Visibility = Visibility.Visible;
            }
            else if (outletParameter.SelectedIndex == 2)
            {
                TextBoxMaskBehavior.SetMinimumValue(airOutlTempCapacityRowsValue, 1);
                TextBoxMaskBehavior.SetMaximumValue(airOutlTempCapacityRowsValue, 20);
                TextBoxMaskBehavior.SetMask(airOutlTempCapacityRowsValue, MaskType.Integer);
                noOfCircuitsPD.SelectedIndex = 1;
                CircuitsValue.Visibility = Visibility.Visible;
                PDValue.Visibility = Visibility.Hidden;
            }

            // Recomputed last, after the mask and mode are in place; outside mode 2 this just
            // empties the list.
            AvailableCircuitCalc();
        }

        private void OnKeyDownHandlerDecimal(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// Depth-first search of the visual tree that returns d itself if it is a TextBox,
        /// otherwise the first TextBox found among its descendants, or null when there is none or d
        /// is null.
        /// </summary>
        private TextBox FindTextBox(DependencyObject d)
        {
            var textBox = d as TextBox;

            if (d != null && textBox == null)
            {
                var count = VisualTreeHelper.GetChildrenCount(d);

                for (var i = 0; i < count; i++)
                {
                    textBox = FindTextBox(VisualTreeHelper.GetChild(d, i));

                    if (textBox != null)
                    {
                        break;
                    }
                }
            }

            return textBox;
        }

        // Kai pasirenkamas keiciam circuits skaičių
        private void NoOfCircuitsPD_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Both controls may not exist yet while the XAML is loading.
            if ((CircuitsValue == null || outletParameter == null))
            {
                return;
            }

            // Switching to pressure drop shows that box and, if the outlet is in row mode, moves
            // it to mode 0, whose handler selects the item already chosen here.
            if (noOfCircuitsPD.SelectedIndex == 0)
            {
                CircuitsValue.Visibility = Visibility.Hidden;
                PDValue.Visibility = Visibility.Visible;

                if (outletParameter.SelectedIndex == 2)
                {
                    outletParameter.SelectedIndex = 0;
                }
            }

            // Switching to circuits shows the list and then forces row mode. The first
            // AvailableCircuitCalc call runs before mode 2 is set and so empties the list; the
            // OutletParameter handler fired by the next line fills it.
            if (noOfCircuitsPD.SelectedIndex == 1)
            {
                CircuitsValue.Visibility = Visibility.Visible;
                PDValue.Visibility = Visibility.Hidden;

                AvailableCircuitCalc();

                outletParameter.SelectedIndex = 2;
            }
        }

        #endregion

        #region Results

        // When coil height value is changed
        private void CoilHeight_ValueChanged(object sender, TextChangedEventArgs e)
        {
            // Height text changes alter the tubes per height, so the circuit list is recomputed.
            AvailableCircuitCalc();
        }

        private void AirOutlTempCapacityRowsValue_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Row count changes alter the circuit choices, so the list is recomputed.
            AvailableCircuitCalc();
        }

        #endregion

        #region Help

        private void Help_Click(object sender, RoutedEventArgs e)
        {
            // Opens manual.pdf relative to the current working directory with the program the
            // shell associates with it.
            System.Diagnostics.Process.Start("manual.pdf");
        }

        #endregion

        #endregion

        #region methods

        /// <summary>
        /// Lets a left press anywhere not handled by a control drag the window; DragMove is called
        /// only while the button is still down because it throws otherwise.
        /// </summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);

            if (e.ButtonState == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // The current inputs are written to last/wc.acoil under the application folder on
            // every close; File.Create does not create the "last" folder, so it must already
            // exist.
            var path = AppDomain.CurrentDomain.BaseDirectory + "last/wc.acoil";

            IssaugomFaila(path);
        }

        private void FluidTypeValue_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The guard covers SelectionChanged during InitializeComponent.
            if (glycol == null)
            {
                return;
            }

            // Plain water sets the ratio to 0 and locks it; indexes 5 and 6 lock it at 100 and 50.
            if (fluidTypeValue.SelectedIndex == 0)
            {
                glycol.Text = 0.ToString();
                glycol.IsEnabled = false;
            }
            else if (fluidTypeValue.SelectedIndex == 5 || fluidTypeValue.SelectedIndex == 6)
            {
                glycol.IsEnabled = false;

                if (fluidTypeValue.SelectedIndex == 5)
                {
                    glycol.Text = 100.ToString();
                }
                else
                {
                    glycol.Text = 50.ToString();
                }
            }
            else
            {
                // Mixtures allow 0 to 60 and the current text is clamped into that range: coming
                // from index 5 with 100, the box becomes 60.
                TextBoxMaskBehavior.SetMinimumValue(glycol, 0);
                TextBoxMaskBehavior.SetMaximumValue(glycol, 60);
                double glycolValue;
                if (double.TryParse(glycol.Text, out glycolValue))
                {
                    glycol.Text = Math.Max(glycolValue, TextBoxMaskBehavior.GetMinimumValue(glycol)).ToString();
                    glycol.Text = Math.Min(double.Parse(glycol.Text), TextBoxMaskBehavior.GetMaximumValue(glycol)).ToString();
                }
                glycol.IsEnabled = true;
            }

            // Water temperature limits depend on the fluid, so the water outlet handler is rerun
            // with the current outlet mode.
            WaterOutTempFlow_SelectionChanged(waterOutTempFlow, null);
        }

        #region report

        /// <summary>
        /// Builds the one-page report as a FlowDocument of four tables, the sketch and rule lines,
        /// writes it into an in-memory XPS package and wraps it in a new Report window stored in
        /// rp. It reads report fields from settings.xml and the result values from coil.
        /// </summary>
        private void SetDocument()
        {
            // FileShare.None means the open fails if another handle already has settings.xml open.
            FileStream fs = new FileStream(AppDomain.CurrentDomain.BaseDirectory + "settings.xml", FileMode.Open, FileAccess.Read, FileShare.None);
            string str = new StreamReader(fs).ReadToEnd();
            fs.Close();

            XmlDocument xmlsettingsdocument = new XmlDocument();
            // With no resolver the document does not fetch any external DTD or entities while
            // loading.
            xmlsettingsdocument.XmlResolver = null;
            xmlsettingsdocument.LoadXml(str);
            // Each path must exist in settings.xml; a missing element makes the indexer return
            // null and the next access throw.
            XmlNode user = xmlsettingsdocument["root"]["report"]["name"]["value"];
            XmlNode note = xmlsettingsdocument["root"]["report"]["notes"]["value"];
            XmlNode market = xmlsettingsdocument["root"]["report"]["offer"]["value"];
            XmlNode reference = xmlsettingsdocument["root"]["report"]["reference"]["value"];

            // A blank author falls back to the Windows user name; this only changes the in-memory
            // copy, the file is not rewritten.
            if (string.IsNullOrWhiteSpace(user.InnerText))
                user.InnerText = Environment.UserName;

            ResourceDictionary dict = Application.Current.Resources.MergedDictionaries[2];

            // Heater or cooler decides which value column each result goes into and which notes
            // appear.
            bool isHeater = coil.GetType().Name == "WaterHeater";

            // The package lives in memory and is registered in PackageStore under a fixed pack
            // URI, which the XPS document is then opened through.
            Package package = Package.Open(new MemoryStream(), FileMode.Create, FileAccess.ReadWrite);
            Uri packageUri = new Uri("pack://WaterCoil.xps");

            // Any package already registered under this URI is removed first, because AddPackage
            // rejects a URI that is already in the store.
            try { PackageStore.RemovePackage(packageUri); } catch (Exception error) { throw; }
            PackageStore.AddPackage(packageUri, package);

            XpsDocument doc = new XpsDocument(package, CompressionOption.NotCompressed, packageUri.AbsoluteUri);
            XpsDocumentWriter writer = XpsDocument.CreateXpsDocumentWriter(doc);

            FlowDocument = new FlowDocument()
            {
                PageWidth = 793.7007874015748,
                PageHeight = 1122.51968503937,
            };
            // Setting the column width to the page width keeps the content in a single column.
            FlowDocument.ColumnWidth = FlowDocument.PageWidth;
            FlowDocument.PagePadding = new Thickness(67.19999999999999, 78.2, 67.19999999999999, 40);

            FontFamily fontfamily; int fontsize = 12;
            // The comma-separated list gives a fallback family when the first is not installed.
            fontfamily = new FontFamily("Calibri, Times New Roman");

            // Table 1
            Table table = new Table()
            {
                Margin = new Thickness(00, 05, 0, 0),
                FontFamily = fontfamily,
                FontSize = fontsize,
                CellSpacing = 0
            };

            // Table1 columns
            for (int i = 0; i < 7; i++)
            {
                table.Columns.Add(new TableColumn());
            }

            // Seven columns with fixed widths: label, value, label, value, label, value and a
            // unit.
            table.Columns[0].Width = new GridLength(85);
            table.Columns[1].Width = new GridLength(110);
            table.Columns[2].Width = new GridLength(85);
            table.Columns[3].Width = new GridLength(200);
            table.Columns[4].Width = new GridLength(100);
            table.Columns[5].Width = new GridLength(60);
            table.Columns[6].Width = new GridLength(20);

            // Table1 Group

            table.RowGroups.Add(new TableRowGroup());

            // Table1 First row
            table.RowGroups[0].Rows.Add(new TableRow());
            // currentRow always points at the row just added.
            var currentRow = table.RowGroups[0].Rows[table.RowGroups[0].Rows.Count - 1];

            // reportDate
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repDate"].ToString()))));
            // Cells that hold resource text are named after their resource key.
            currentRow.Cells[0].Name = "repDate";

            // value
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(DateTime.Today.ToShortDateString()))));

            // reportReference
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repReference"].ToString()))));
            currentRow.Cells[2].Name = "repReference";

            // value
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(coil.WaterResults.AccountingCode))));

            // reportPrice
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repPrice"].ToString()))));
            currentRow.Cells[4].Name = "repPrice";

            // value
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(Math.Round(Properties.Settings.Default.PrimeCost, 2, MidpointRounding.AwayFromZero).ToString()))));

            // A price factor of 0 hides the price value while leaving its label.
            if (Properties.Settings.Default.PriceKoef == 0)
            {
                currentRow.Cells[5].Blocks.Clear();
            }

            // euroSign
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repEuro"].ToString()))));
            currentRow.Cells[6].Name = "repEuro";

            // Table1 Second row
            table.RowGroups[0].Rows.Add(new TableRow());
            currentRow = table.RowGroups[0].Rows[table.RowGroups[0].Rows.Count - 1];

            // reportOffer
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repOffer"].ToString()))));
            currentRow.Cells[0].Name = "repOffer";

            // value
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(market.InnerText))));

            // repSelectionNo
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repSelectionNo"].ToString()))));
            currentRow.Cells[2].Name = "repSelectionNo";

            // value
            string prefix = string.Empty;
            // Pre-selection adds "p", selection adds "s" and any other level adds nothing; the
            // number is padded to five digits, so selection level with 42 prints "s00042".
            switch ((CalculationLevel)(Properties.Settings.Default.CalcLevel))
            {
                case CalculationLevel.PreSelection:
                    prefix = "p";
                    break;
                case CalculationLevel.Selection:
                    prefix = "s";
                    break;
                default:
                    break;
            }

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(prefix + Properties.Settings.Default.ReferenceNo.ToString("00000")))));

            // reportDiscount
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repDiscount"].ToString()))));
            currentRow.Cells[4].Name = "repDiscount";
            currentRow.Cells[4].FontWeight = FontWeights.DemiBold;

            // value
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(Properties.Settings.Default.Discount.ToString()))));

            if (Properties.Settings.Default.PriceKoef == 0)
            {
                currentRow.Cells[5].Blocks.Clear();
            }

            currentRow.Cells[5].FontWeight = FontWeights.DemiBold;

            // percentSign
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(("[%]")))));
            currentRow.Cells[6].FontWeight = FontWeights.DemiBold;

            // Table1 Third row
            table.RowGroups[0].Rows.Add(new TableRow());
            currentRow = table.RowGroups[0].Rows[table.RowGroups[0].Rows.Count - 1];

            // repWorkingOut
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repWorkOut"].ToString()))));
            currentRow.Cells[0].Name = "repWorkOut";

            // userName
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(user.InnerText))));

            // notes
            currentRow.Cells.Add(new TableCell());
            // The notes cell spans two columns, so this row has six cells over seven columns and
            // the price value is Cells[4], not Cells[5].
            currentRow.Cells[2].ColumnSpan = 2;

            // For coolers above velocity 2.2 the first matching case wins: CWT without flanges,
            // then any non-CDE coil with flanges, then any non-CDE coil without flanges. Otherwise
            // CDE or CWT coolers get an insulation note, other non-CDE coils with flanges a
            // sealing note, and the rest no note.
            if (coil.CoilDimensions.CoilType == CoilType.M1_CWT && !isHeater &&
                coil.WaterResults.AirVelocity > 2.2 && !coil.UsageData.UseFlanges)
            {
                currentRow.Cells[2].Blocks.Add(
                    new Paragraph(new Run(dict["warnDropElimAndInsulation"].ToString())));
                currentRow.Cells[2].Name = "warnDropElimAndInsulation";
                currentRow.Cells[2].FontStyle = FontStyles.Italic;
                currentRow.Cells[2].TextAlignment = TextAlignment.Left;
            }
            else if (coil.CoilDimensions.CoilType != CoilType.M1_CDE && !isHeater &&
                     coil.WaterResults.AirVelocity > 2.2 && coil.UsageData.UseFlanges)
            {
                currentRow.Cells[2].Blocks.Add(
                    new Paragraph(new Run(dict["warnDropElimAndSealing"].ToString())));
                currentRow.Cells[2].Name = "warnDropElimAndSealing";
                currentRow.Cells[2].FontStyle = FontStyles.Italic;
                currentRow.Cells[2].TextAlignment = TextAlignment.Left;
            }
            else if (coil.CoilDimensions.CoilType != CoilType.M1_CDE && !isHeater &&
                     coil.WaterResults.AirVelocity > 2.2 && !coil.UsageData.UseFlanges)
            {
                currentRow.Cells[2].Blocks.Add(new Paragraph(new Run(dict["warnDropElim"].ToString())));
                currentRow.Cells[2].Name = "warnDropElim";
                currentRow.Cells[2].FontStyle = FontStyles.Italic;
            }
            else
            {
                if ((coil.CoilDimensions.CoilType == CoilType.M1_CDE ||
                    coil.CoilDimensions.CoilType == CoilType.M1_CWT) && isHeater == false)
                {
                    currentRow.Cells[2].Blocks.Add(new Paragraph(new Run(dict["repNoteInsulationCW"].ToString())));
                    currentRow.Cells[2].Name = "repNoteInsulationCW";
                    currentRow.Cells[2].FontStyle = FontStyles.Italic;
                }
                else if (coil.CoilDimensions.CoilType != CoilType.M1_CDE && coil.UsageData.UseFlanges)
                {
                    currentRow.Cells[2].Blocks.Add(new Paragraph(new Run(dict["warnSealing"].ToString())));
                    currentRow.Cells[2].Name = "warnSealing";
                    currentRow.Cells[2].FontStyle = FontStyles.Italic;
                }
            }

            // repPrice
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repPrice"].ToString()))));
            currentRow.Cells[3].Name = "repPrice";
            currentRow.Cells[3].FontWeight = FontWeights.DemiBold;

            // value
            double production_cost = Properties.Settings.Default.PrimeCost * 0.01 * (100 - Properties.Settings.Default.Discount);
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(Math.Round(production_cost, 2, MidpointRounding.AwayFromZero).ToString()))));

            if (Properties.Settings.Default.PriceKoef == 0)
            {
                currentRow.Cells[4].Blocks.Clear();
            }

            currentRow.Cells[4].FontWeight = FontWeights.DemiBold;

            // euroSign
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repEuro"].ToString()))));
            currentRow.Cells[5].Name = "repEuro";
            currentRow.Cells[5].FontWeight = FontWeights.DemiBold;

            // Unless showPrice is "yes" in any letter case, all three price values are emptied;
            // the third row uses Cells[4] because of its two-column notes cell.
            if (xmlsettingsdocument["root"]["report"]["showPrice"].InnerText.ToLower() != "yes")
            {
                table.RowGroups[0].Rows[0].Cells[5].Blocks.Clear();
                table.RowGroups[0].Rows[1].Cells[5].Blocks.Clear();
                table.RowGroups[0].Rows[2].Cells[4].Blocks.Clear();
            }

            // Spacer
            Paragraph Spacer1 = new Paragraph()
            {
                Margin = new Thickness(0, 2, 0, 2),
                Padding = new Thickness(0.0),
                BorderThickness = new Thickness(0, 0, 0, 0.5),
                BorderBrush = Brushes.Black,
                FontSize = 1
            };

            // Table 2
            Table table2 = new Table()
            {
                Margin = new Thickness(00, 05, 0, 0),
                FontFamily = fontfamily,
                FontSize = fontsize,
                CellSpacing = 5
            };

            // Table columns
            for (int i = 0; i < 5; i++)
            {
                // Five columns: section label, row label, heating value, cooling value and unit.
                table2.Columns.Add(new TableColumn());
            }

            table2.Columns[0].Width = new GridLength(110);
            table2.Columns[1].Width = new GridLength(245);
            table2.Columns[2].Width = new GridLength(100);
            table2.Columns[3].Width = new GridLength(90);
            table2.Columns[4].Width = new GridLength(95);

            table2.RowGroups.Add(new TableRowGroup());

            // First row
            table2.RowGroups[0].Rows.Add(new TableRow());
            currentRow = table2.RowGroups[0].Rows[0];

            currentRow.FontWeight = FontWeights.DemiBold;

            currentRow.Cells.Add(new TableCell());
            // The empty first header cell spans two columns, so the heating and cooling headers
            // sit over the two value columns.
            currentRow.Cells[0].ColumnSpan = 2;

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repHeating"].ToString()))));
            currentRow.Cells[1].Name = "repHeating";
            currentRow.Cells[1].TextAlignment = TextAlignment.Right;

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repCooling"].ToString()))));
            currentRow.Cells[2].Name = "repCooling";
            currentRow.Cells[2].TextAlignment = TextAlignment.Right;

            // Second row
            table2.RowGroups[0].Rows.Add(new TableRow());
            currentRow = table2.RowGroups[0].Rows[1];

            currentRow.FontWeight = FontWeights.DemiBold;

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repAir"].ToString()))));
            currentRow.Cells[0].Name = "repAir";

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repActCapacity"].ToString()))));
            currentRow.Cells[1].Name = "repActCapacity";

            currentRow.Cells.Add(new TableCell());

            // Each result goes in the heating column for a heater and the cooling column for a
            // cooler; the other cell stays empty, and this pattern repeats for every row below.
            if (isHeater)
            {
                currentRow.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(0.001 * coil.UsageDataWater.CoilCapacity, 1, MidpointRounding.AwayFromZero).ToString())));
            }

            currentRow.Cells[2].TextAlignment = TextAlignment.Right;

            currentRow.Cells.Add(new TableCell());

            if (isHeater == false)
            {
                currentRow.Cells[3].Blocks.Add(new Paragraph(new Run(Math.Round(0.001 * coil.UsageDataWater.CoilCapacity, 1, MidpointRounding.AwayFromZero).ToString())));
            }

            currentRow.Cells[3].TextAlignment = TextAlignment.Right;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repkW"].ToString()))));
            currentRow.Cells[4].Name = "repkW";

            // Third row
            table2.RowGroups[0].Rows.Add(new TableRow());
            currentRow = table2.RowGroups[0].Rows[2];

            currentRow.Cells.Add(new TableCell());

            // This empty cell spans table rows 2 to 11 in the first column, so in rows 3 to 11
            // Cells[0] is the row label and the heating value is Cells[1].
            currentRow.Cells[0].RowSpan = 10;

            currentRow.Cells.Add(new TableCell());

            currentRow.Cells[1].Blocks.Add(new Paragraph(new Run(dict["repSafetySurfCapacity"].ToString())));
            currentRow.Cells[1].Name = "repSafetySurfCapacity";

            currentRow.Cells.Add(new TableCell());

            if (isHeater)
            {
                // The reserve is printed as surface and capacity rounded to one place, joined by "
                // / ".
                currentRow.Cells[2].Blocks.Add(new Paragraph(new Run(
                                                                 Math.Round(coil.UsageDataWater.CalculatedReserveSurface, 1, MidpointRounding.AwayFromZero) + " / " + Math.Round(coil.UsageDataWater.CalculatedReserveCapacity, 1, MidpointRounding.AwayFromZero))));
            }

            currentRow.Cells[2].TextAlignment = TextAlignment.Right;

            currentRow.Cells.Add(new TableCell());

            if (isHeater == false)
            {
                currentRow.Cells[3].Blocks.Add(new Paragraph(new Run(
                                                                 Math.Round(coil.UsageDataWater.CalculatedReserveSurface, 1, MidpointRounding.AwayFromZero) + " / " + Math.Round(coil.UsageDataWater.CalculatedReserveCapacity, 1, MidpointRounding.AwayFromZero))));
            }

            currentRow.Cells[3].TextAlignment = TextAlignment.Right;

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run("[%]"))));

            // Fourth row
            table2.RowGroups[0].Rows.Add(new TableRow());
            currentRow = table2.RowGroups[0].Rows[3];

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repShr"].ToString()))));
            currentRow.Cells[0].Name = "repShr";

            currentRow.Cells.Add(new TableCell());

            if (isHeater)
            {
                currentRow.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(coil.UsageDataWater.CoilSHR, 2, MidpointRounding.AwayFromZero).ToString())));
            }

            currentRow.Cells[1].TextAlignment = TextAlignment.Right;

            currentRow.Cells.Add(new TableCell());

            if (isHeater == false)
            {
                currentRow.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(coil.UsageDataWater.CoilSHR, 2, MidpointRounding.AwayFromZero).ToString())));
            }

            currentRow.Cells[2].TextAlignment = TextAlignment.Right;

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(""))));


            // Fifth row
            table2.RowGroups[0].Rows.Add(new TableRow());
            currentRow = table2.RowGroups[0].Rows[4];

            currentRow.FontWeight = FontWeights.DemiBold;

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repAirFlowRate"].ToString()))));
            currentRow.Cells[0].Name = "repAirFlowRate";

            currentRow.Cells.Add(new TableCell());

            if (isHeater)
            {
                currentRow.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(coil.UsageDataWater.AirVolFlowrate, 0, MidpointRounding.AwayFromZero).ToString())));
            }

            currentRow.Cells[1].TextAlignment = TextAlignment.Right;

            currentRow.Cells.Add(new TableCell());

            if (isHeater == false)
            {
                currentRow.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(coil.UsageDataWater.AirVolFlowrate, 0, MidpointRounding.AwayFromZero).ToString())));
            }

            currentRow.Cells[2].TextAlignment = TextAlignment.Right;

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repAirFlowDimens"].ToString()))));
            currentRow.Cells[3].Name = "repAirFlowDimens";

            // 6th row
            table2.RowGroups[0].Rows.Add(new TableRow());
            currentRow = table2.RowGroups[0].Rows[5];

            currentRow.FontWeight = FontWeights.DemiBold;

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repInletTemp"].ToString()))));
            currentRow.Cells[0].Name = "repInletTemp";

            currentRow.Cells.Add(new TableCell());

            if (isHeater)
            {
                currentRow.Cells[1].Blocks.Add(
                    new Paragraph(new Run(
                                      Math.Round(coil.InputData.AirParametersIn.Temperature.Value, 1, MidpointRounding.AwayFromZero)
                                          .ToString())));
            }

            currentRow.Cells[1].TextAlignment = TextAlignment.Right;

            currentRow.Cells.Add(new TableCell());

            if (isHeater == false)
            {
                currentRow.Cells[2].Blocks.Add(
                    new Paragraph(new Run(
                                      Math.Round(coil.InputData.AirParametersIn.Temperature.Value, 1, MidpointRounding.AwayFromZero)
                                          .ToString())));
            }

            currentRow.Cells[2].TextAlignment = TextAlignment.Right;

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(("[°C]")))));

            // 7th row
            table2.RowGroups[0].Rows.Add(new TableRow());
            currentRow = table2.RowGroups[0].Rows[6];

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repInletRh"].ToString()))));
            currentRow.Cells[0].Name = "repInletRh";

            currentRow.Cells.Add(new TableCell());

            if (isHeater)
            {
                currentRow.Cells[1].Blocks.Add(
                    new Paragraph(new Run(
                                      Math.Round(coil.InputData.AirParametersIn.RelHumidity.Value, 1, MidpointRounding.AwayFromZero)
                                          .ToString())));
            }

            currentRow.Cells[1].TextAlignment = TextAlignment.Right;

            currentRow.Cells.Add(new TableCell());

            if (isHeater == false)
            {
                currentRow.Cells[2].Blocks.Add(
                    new Paragraph(new Run(
                        Math.Round(coil.InputData.AirParametersIn.RelHumidity.Value, 1, MidpointRounding.AwayFromZero)
                            .ToString())));
            }

            currentRow.Cells[2].TextAlignment = TextAlignment.Right;

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(("[%]")))));

            // 8th row
            table2.RowGroups[0].Rows.Add(new TableRow());
            currentRow = table2.RowGroups[0].Rows[7];

            currentRow.FontWeight = FontWeights.DemiBold;

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repOutletTemp"].ToString()))));
            currentRow.Cells[0].Name = "repOutletTemp";

            currentRow.Cells.Add(new TableCell());

            if (isHeater)
            {
                currentRow.Cells[1].Blocks.Add(
                    new Paragraph(new Run(Math.Round(coil.InputData.AirParametersOut.Temperature.Value, 1, MidpointRounding.AwayFromZero)
                                              .ToString())));
            }

            currentRow.Cells[1].TextAlignment = TextAlignment.Right;

            currentRow.Cells.Add(new TableCell());

            if (isHeater == false)
            {
                currentRow.Cells[2].Blocks.Add(
                    new Paragraph(new Run(Math.Round(coil.InputData.AirParametersOut.Temperature.Value, 1, MidpointRounding.AwayFromZero).ToString())));
            }

            currentRow.Cells[2].TextAlignment = TextAlignment.Right;

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(("[°C]")))));

            // 9th row
            table2.RowGroups[0].Rows.Add(new TableRow());
            currentRow = table2.RowGroups[0].Rows[8];

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repOutletRh"].ToString()))));
            currentRow.Cells[0].Name = "repOutletRh";

            currentRow.Cells.Add(new TableCell());

            if (isHeater)
            {
                currentRow.Cells[1].Blocks.Add(
                    new Paragraph(new Run(
                                      Math.Round(coil.InputData.AirParametersOut.RelHumidity.Value, 1, MidpointRounding.AwayFromZero)
                                          .ToString())));
            }

            currentRow.Cells[1].TextAlignment = TextAlignment.Right;

            currentRow.Cells.Add(new TableCell());

            if (isHeater == false)
            {
                currentRow.Cells[2].Blocks.Add(
                    new Paragraph(new Run(
                        Math.Round(coil.InputData.AirParametersOut.RelHumidity.Value, 1, MidpointRounding.AwayFromZero)
                            .ToString())));
            }

            currentRow.Cells[2].TextAlignment = TextAlignment.Right;

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(("[%]")))));

            // 10th row
            table2.RowGroups[0].Rows.Add(new TableRow());
            currentRow = table2.RowGroups[0].Rows[9];

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repActAirVel"].ToString()))));
            currentRow.Cells[0].Name = "repActAirVel";


            currentRow.Cells.Add(new TableCell());

            if (isHeater)
            {

                currentRow.Cells[1].Blocks.Add(
                    new Paragraph(new Run(Math.Round(coil.WaterResults.AirVelocity, 1, MidpointRounding.AwayFromZero)
                        .ToString())));
            }

            currentRow.Cells[1].TextAlignment = TextAlignment.Right;

            currentRow.Cells.Add(new TableCell());

            if (isHeater == false)
            {
                currentRow.Cells[2].Blocks.Add(
                    new Paragraph(new Run(Math.Round(coil.WaterResults.AirVelocity, 1, MidpointRounding.AwayFromZero)
                        .ToString())));
            }

            currentRow.Cells[2].TextAlignment = TextAlignment.Right;

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repVelDimens"].ToString()))));
            currentRow.Cells[3].Name = "repVelDimens";

            // 11th
            table2.RowGroups[0].Rows.Add(new TableRow());
            currentRow = table2.RowGroups[0].Rows[10];

            // Heaters show one dry pressure drop; coolers show wet then dry, joined by " / ".
            if (isHeater)
            {
                currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repPresDrop"].ToString()))));
                currentRow.Cells[0].Name = "repPresDrop";
            }
            else
            {
                currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repPresDropWetDry"].ToString()))));
                currentRow.Cells[0].Name = "repPresDropWetDry";
            }

            currentRow.Cells.Add(new TableCell());

            if (isHeater)
            {
                currentRow.Cells[1].Blocks.Add(
                    new Paragraph(new Run(Math.Round(coil.WaterResults.CalculatedAirDryPressureDrop, 0, MidpointRounding.AwayFromZero)
                        .ToString())));
            }

            currentRow.Cells[1].TextAlignment = TextAlignment.Right;
            currentRow.Cells.Add(new TableCell());

            if (isHeater == false)
            {
                currentRow.Cells[2].Blocks.Add(
                    new Paragraph(new Run(Math.Round(coil.WaterResults.CalculatedAirWetPressureDrop, 0, MidpointRounding.AwayFromZero) + " / " + Math.Round(coil.WaterResults.CalculatedAirDryPressureDrop, 0, MidpointRounding.AwayFromZero))));
            }

            currentRow.Cells[2].TextAlignment = TextAlignment.Right;

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repPascal"].ToString()))));
            currentRow.Cells[3].Name = "repPascal";

            // 12th
            table2.RowGroups[0].Rows.Add(new TableRow());
            currentRow = table2.RowGroups[0].Rows[11];

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repCondWater"].ToString()))));
            currentRow.Cells[0].Name = "repCondWater";

            currentRow.Cells.Add(new TableCell());

            if (isHeater)
            {
                // Heaters always print 0 condensate instead of a calculated value.
                currentRow.Cells[1].Blocks.Add(new Paragraph(new Run(("0"))));
            }

            currentRow.Cells[1].TextAlignment = TextAlignment.Right;
            currentRow.Cells.Add(new TableCell());

            if (isHeater == false)
            {
                currentRow.Cells[2].Blocks.Add(
                    new Paragraph(new Run(Math.Round(coil.UsageDataWater.CondensateFlowRate, 1, MidpointRounding.AwayFromZero)
                        .ToString())));
            }

            currentRow.Cells[2].TextAlignment = TextAlignment.Right;

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repCondDimens"].ToString()))));
            currentRow.Cells[3].Name = "repCondDimens";

            // 13th
            table2.RowGroups[0].Rows.Add(new TableRow());
            currentRow = table2.RowGroups[0].Rows[12];

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repFluid"].ToString()))));
            currentRow.Cells[0].Name = "repFluid";
            currentRow.Cells[0].FontWeight = FontWeights.DemiBold;

            currentRow.Cells.Add(new TableCell());

            var fluidName = "";
            string glycolRatio = "";

            // Index 0 prints 100 as the ratio; indexes 5 and 6 print the mass ratio under fixed
            // names; only indexes 0–4 give the name cell a resource-key name.
            if (fluidTypeValue.SelectedIndex == 0)
            {
                fluidName = dict["repWater"].ToString();
                currentRow.Cells[1].Name = "repWater";
                glycolRatio = 100.ToString();
            }
            else if (fluidTypeValue.SelectedIndex == 1)
            {
                fluidName = dict["repWaterEGVol"].ToString();
                currentRow.Cells[1].Name = "repWaterEGVol";
                glycolRatio = Math.Round(coil.UsageDataWater.GlycolVolRatio, 1, MidpointRounding.AwayFromZero).ToString();
            }
            else if (fluidTypeValue.SelectedIndex == 2)
            {
                fluidName = dict["repWaterEGMass"].ToString();
                currentRow.Cells[1].Name = "repWaterEGMass";
                glycolRatio = Math.Round(coil.UsageDataWater.GlycolMassRatio, 1, MidpointRounding.AwayFromZero).ToString();
            }
            else if (fluidTypeValue.SelectedIndex == 3)
            {
                fluidName = dict["repWaterPGVol"].ToString();
                currentRow.Cells[1].Name = "repWaterPGVol";
                glycolRatio = Math.Round(coil.UsageDataWater.GlycolVolRatio, 1, MidpointRounding.AwayFromZero).ToString();
            }
            else if (fluidTypeValue.SelectedIndex == 4)
            {
                fluidName = dict["repWaterPGMass"].ToString();
                currentRow.Cells[1].Name = "repWaterPGMass";
                glycolRatio = Math.Round(coil.UsageDataWater.GlycolMassRatio, 1, MidpointRounding.AwayFromZero).ToString();
            }
            else if (fluidTypeValue.SelectedIndex == 5)
            {
                fluidName = "HyCool 30";
                glycolRatio = Math.Round(coil.UsageDataWater.GlycolMassRatio, 1, MidpointRounding.AwayFromZero).ToString();
            }
            else if (fluidTypeValue.SelectedIndex == 6)
            {
                fluidName = "Freezium -60°C";
                glycolRatio = Math.Round(coil.UsageDataWater.GlycolMassRatio, 1, MidpointRounding.AwayFromZero).ToString();
            }
            else if (fluidTypeValue.SelectedIndex == 7)
            {
                // Non-breaking spaces keep the fluid name from wrapping inside the cell.
                fluidName = "Water\u00A0+\u00A0ethanol\u00A0by\u00A0volume";
                glycolRatio = Math.Round(coil.UsageDataWater.GlycolVolRatio, 1, MidpointRounding.AwayFromZero).ToString();
            }
            else if (fluidTypeValue.SelectedIndex == 8)
            {
                fluidName = "Water\u00A0+\u00A0ethanol\u00A0by\u00A0mass";
                glycolRatio = Math.Round(coil.UsageDataWater.GlycolMassRatio, 1, MidpointRounding.AwayFromZero).ToString();
            }

            currentRow.Cells[1].Blocks.Add(new Paragraph(new Run((fluidName))));

            currentRow.Cells.Add(new TableCell());

            if (isHeater)
            {
                currentRow.Cells[2].Blocks.Add(
                    new Paragraph(new Run((glycolRatio))));
            }

            currentRow.Cells[2].TextAlignment = TextAlignment.Right;
            currentRow.Cells.Add(new TableCell());

            if (isHeater == false)
            {
                currentRow.Cells[3].Blocks.Add(
                    new Paragraph(new Run((glycolRatio))));
            }

            currentRow.Cells[3].TextAlignment = TextAlignment.Right;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(("[%]")))));

            // 14th
            table2.RowGroups[0].Rows.Add(new TableRow());
            currentRow = table2.RowGroups[0].Rows[13];

            currentRow.FontWeight = FontWeights.DemiBold;

            currentRow.Cells.Add(new TableCell());

            // This empty first-column cell spans the liquid rows that follow, so in them Cells[0]
            // is again the row label.
            currentRow.Cells[0].RowSpan = 6;

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repInletTemp"].ToString()))));
            currentRow.Cells[1].Name = "repInletTemp";

            currentRow.Cells.Add(new TableCell());

            if (isHeater)
            {
                currentRow.Cells[2].Blocks.Add(
                    new Paragraph(new Run(Math.Round(coil.InputData.WaterParametersIn.Temperature.Value,
                                                     1, MidpointRounding.AwayFromZero).ToString())));
            }

            currentRow.Cells[2].TextAlignment = TextAlignment.Right;

            currentRow.Cells.Add(new TableCell());

            if (isHeater == false)
            {
                currentRow.Cells[3].Blocks.Add(
                    new Paragraph(new Run(Math.Round(coil.InputData.WaterParametersIn.Temperature.Value,
                                                     1, MidpointRounding.AwayFromZero).ToString())));
            }

            currentRow.Cells[3].TextAlignment = TextAlignment.Right;

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(("[°C]")))));

            // 15th
            table2.RowGroups[0].Rows.Add(new TableRow());
            currentRow = table2.RowGroups[0].Rows[14];

            currentRow.FontWeight = FontWeights.DemiBold;

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repOutletTemp"].ToString()))));
            currentRow.Cells[0].Name = "repOutletTemp";

            currentRow.Cells.Add(new TableCell());

            if (isHeater)
            {
                currentRow.Cells[1].Blocks.Add(
                    new Paragraph(new Run(Math.Round(coil.InputData.WaterParametersOut.Temperature.Value,
                                                     1, MidpointRounding.AwayFromZero).ToString())));
            }

            currentRow.Cells[1].TextAlignment = TextAlignment.Right;

            currentRow.Cells.Add(new TableCell());

            if (isHeater == false)
            {
                currentRow.Cells[2].Blocks.Add(
                    new Paragraph(new Run(Math.Round(coil.InputData.WaterParametersOut.Temperature.Value,
                                                     1, MidpointRounding.AwayFromZero).ToString())));
            }

            currentRow.Cells[2].TextAlignment = TextAlignment.Right;

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(("[°C]")))));

            // 16th
            table2.RowGroups[0].Rows.Add(new TableRow());
            currentRow = table2.RowGroups[0].Rows[15];

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repLiqFlowRate"].ToString()))));
            currentRow.Cells[0].Name = "repLiqFlowRate";

            currentRow.Cells.Add(new TableCell());

            if (isHeater)
            {
                currentRow.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(coil.UsageDataWater.FluidVolFlowrate, 0, MidpointRounding.AwayFromZero).ToString())));
            }

            currentRow.Cells[1].TextAlignment = TextAlignment.Right;


            currentRow.Cells.Add(new TableCell());

            if (isHeater == false)
            {
                currentRow.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(coil.UsageDataWater.FluidVolFlowrate, 0, MidpointRounding.AwayFromZero).ToString())));
            }
            currentRow.Cells[2].TextAlignment = TextAlignment.Right;

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repLiqFlowDimens"].ToString()))));
            currentRow.Cells[3].Name = "repLiqFlowDimens";

            // 17th
            table2.RowGroups[0].Rows.Add(new TableRow());
            currentRow = table2.RowGroups[0].Rows[16];

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repPresDrop"].ToString()))));
            currentRow.Cells[0].Name = "repPresDrop";

            currentRow.Cells.Add(new TableCell());

            if (isHeater)
            {
                currentRow.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(coil.WaterResults.CalculatedWaterPressureDrop, 1, MidpointRounding.AwayFromZero).ToString())));
            }

            currentRow.Cells[1].TextAlignment = TextAlignment.Right;

            currentRow.Cells.Add(new TableCell());

            if (isHeater == false)
            {
                currentRow.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(coil.WaterResults.CalculatedWaterPressureDrop, 1, MidpointRounding.AwayFromZero).ToString())));
            }

            currentRow.Cells[2].TextAlignment = TextAlignment.Right;

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repLiqPDDimens"].ToString()))));
            currentRow.Cells[3].Name = "repLiqPDDimens";

            // 18th
            table2.RowGroups[0].Rows.Add(new TableRow());
            currentRow = table2.RowGroups[0].Rows[17];

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repActFluidVel"].ToString()))));
            currentRow.Cells[0].Name = "repActFluidVel";

            currentRow.Cells.Add(new TableCell());


            if (isHeater)
            {
                currentRow.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(coil.WaterResults.FluidVelocity, 1, MidpointRounding.AwayFromZero).ToString())));
                currentRow.Cells[1].TextAlignment = TextAlignment.Right;

                // A fluid velocity below 0.5 is printed in red in whichever column holds it.
                if (coil.WaterResults.FluidVelocity < 0.5)
                {
                    currentRow.Cells[1].Foreground = Brushes.Red;
                }
            }


            currentRow.Cells.Add(new TableCell());

            if (isHeater == false)
            {
                currentRow.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(coil.WaterResults.FluidVelocity, 1, MidpointRounding.AwayFromZero).ToString())));

                if (coil.WaterResults.FluidVelocity < 0.5)
                {
                    currentRow.Cells[2].Foreground = Brushes.Red;
                }
            }

            currentRow.Cells[2].TextAlignment = TextAlignment.Right;

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repVelDimens"].ToString()))));
            currentRow.Cells[3].Name = "repVelDimens";

            // Table 3
            Table table3 = new Table()
            {
                Margin = new Thickness(00, 05, 0, 0),
                FontFamily = fontfamily,
                FontSize = fontsize,
                CellSpacing = 5
            };

            // Table columns
            for (int i = 0; i < 3; i++)
            {
                table3.Columns.Add(new TableColumn());
            }

            table3.Columns[0].Width = new GridLength(110);
            table3.Columns[1].Width = new GridLength(90);
            table3.Columns[2].Width = new GridLength(450);

            table3.RowGroups.Add(new TableRowGroup());

            table3.RowGroups[0].Rows.Add(new TableRow());
            currentRow = table3.RowGroups[0].Rows[0];

            currentRow.FontWeight = FontWeights.DemiBold;

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repSketch"].ToString()))));
            currentRow.Cells[0].Name = "repSketch";

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repCoilCode"].ToString()))));
            currentRow.Cells[1].Name = "repCoilCode";

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run((coil.WaterResults.CoilNomenclature)))));
            currentRow.Cells[2].FontWeight = FontWeights.Normal;

            // The sketch is placed centred inside a paragraph, capped at 675 by 380 so it fits the
            // page width.
            Paragraph paragraph1 = new Paragraph()
            {
                Margin = new Thickness(0),
                TextAlignment = TextAlignment.Center,
            };
            InlineUIContainer container = new InlineUIContainer();
            // KoiloKodasOutside builds a fresh copy, since the Viewbox shown in the window already
            // has a parent and cannot be placed in a second tree.
            Viewbox image1 = KoiloKodasOutside(coil.WaterCoilDimensions.SketchCode);
            image1.MaxWidth = 675;
            image1.MaxHeight = 380;
            container.Child = image1;
            paragraph1.Inlines.Add(container);

            // Table 4
            Table table4 = new Table()
            {
                Margin = new Thickness(00, 05, 0, 0),
                FontFamily = fontfamily,
                FontSize = fontsize,
                CellSpacing = 5
            };

            // Table columns
            for (int i = 0; i < 5; i++)
            {
                table4.Columns.Add(new TableColumn());
            }

            // Five columns: label, text value, second label, number and unit.
            table4.Columns[0].Width = new GridLength(110);
            table4.Columns[1].Width = new GridLength(260);
            table4.Columns[2].Width = new GridLength(195);
            table4.Columns[3].Width = new GridLength(45);
            table4.Columns[4].Width = new GridLength(30);

            table4.RowGroups.Add(new TableRowGroup());

            // Row1
            table4.RowGroups[0].Rows.Add(new TableRow());
            currentRow = table4.RowGroups[0].Rows[table4.RowGroups[0].Rows.Count - 1];

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repTechnFeatures"].ToString()))));
            currentRow.Cells[0].Name = "repTechnFeatures";
            currentRow.Cells[0].ColumnSpan = 5;

            // Row2
            table4.RowGroups[0].Rows.Add(new TableRow());
            currentRow = table4.RowGroups[0].Rows[table4.RowGroups[0].Rows.Count - 1];

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repInlet"].ToString()))));
            currentRow.Cells[0].Name = "repInlet";

            var repINConnection = "pipe thread EN10226 " + coil.CoilDimensions.InletConnection;

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(repINConnection))));
            currentRow.Cells[1].FontWeight = FontWeights.DemiBold;

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repWeight"].ToString()))));
            currentRow.Cells[2].Name = "repWeight";

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(Math.Round(coil.WaterResults.CoilWeight, 1, MidpointRounding.AwayFromZero).ToString()))));
            currentRow.Cells[3].TextAlignment = TextAlignment.Right;
            currentRow.Cells[3].FontWeight = FontWeights.DemiBold;

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repWeightDimens"].ToString()))));
            currentRow.Cells[4].Name = "repWeightDimens";

            // Row3
            table4.RowGroups[0].Rows.Add(new TableRow());
            currentRow = table4.RowGroups[0].Rows[table4.RowGroups[0].Rows.Count - 1];

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repOutlet"].ToString()))));
            currentRow.Cells[0].Name = "repOutlet";

            var repOUTConnection = "pipe thread EN10226 " + coil.CoilDimensions.OutletConnection;

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(repOUTConnection))));
            currentRow.Cells[1].FontWeight = FontWeights.DemiBold;

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repIntVolume"].ToString()))));
            currentRow.Cells[2].Name = "repIntVolume";

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(Math.Round(coil.WaterResults.CoilInternalVolume, 1, MidpointRounding.AwayFromZero).ToString()))));
            currentRow.Cells[3].TextAlignment = TextAlignment.Right;
            currentRow.Cells[3].FontWeight = FontWeights.DemiBold;

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repIntVolumeDimens"].ToString()))));
            currentRow.Cells[4].Name = "repIntVolumeDimens";

            // Row4
            table4.RowGroups[0].Rows.Add(new TableRow());
            currentRow = table4.RowGroups[0].Rows[table4.RowGroups[0].Rows.Count - 1];

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repTubesManifold"].ToString()))));
            currentRow.Cells[0].Name = "repTubesManifold";

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(("Cu")))));
            currentRow.Cells[1].FontWeight = FontWeights.DemiBold;

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repExchSurface"].ToString()))));
            currentRow.Cells[2].Name = "repExchSurface";

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(Math.Round(coil.WaterCoilDimensions.TotalSurfaceArea, 1, MidpointRounding.AwayFromZero).ToString()))));
            currentRow.Cells[3].TextAlignment = TextAlignment.Right;
            currentRow.Cells[3].FontWeight = FontWeights.DemiBold;

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repExchSurfaceDimens"].ToString()))));
            currentRow.Cells[4].Name = "repExchSurfaceDimens";

            // Row5
            table4.RowGroups[0].Rows.Add(new TableRow());
            currentRow = table4.RowGroups[0].Rows[table4.RowGroups[0].Rows.Count - 1];

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repFines"].ToString()))));
            currentRow.Cells[0].Name = "repFines";

            // A coil reported with 0 fins prints "-" instead of the fin material.
            if (coil.WaterCoilDimensions.FinsNumberPerCoil == 0)
            {
                currentRow.Cells.Add(new TableCell(new Paragraph(new Run("-"))));
            }
            else
            {
                currentRow.Cells.Add(new TableCell(new Paragraph(new Run("Al"))));
            }
            currentRow.Cells[1].FontWeight = FontWeights.DemiBold;

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repMaxAllPress"].ToString()))));
            currentRow.Cells[2].Name = "repMaxAllPress";

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(coil.UsageData.MaxAllowedPressure.ToString()))));
            currentRow.Cells[3].TextAlignment = TextAlignment.Right;
            currentRow.Cells[3].FontWeight = FontWeights.DemiBold;

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repMaxAllPressDimens"].ToString()))));
            currentRow.Cells[4].Name = "repMaxAllPressDimens";

            // Row6
            table4.RowGroups[0].Rows.Add(new TableRow());
            currentRow = table4.RowGroups[0].Rows[table4.RowGroups[0].Rows.Count - 1];

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repFrame"].ToString()))));
            currentRow.Cells[0].Name = "repFrame";

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(("FeZn")))));
            currentRow.Cells[1].FontWeight = FontWeights.DemiBold;

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repMinMaxTemp"].ToString()))));
            currentRow.Cells[2].Name = "repMinMaxTemp";

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(coil.UsageData.MinAllowedTemperature + " / " + coil.UsageData.MaxAllowedTemperature))));
            currentRow.Cells[3].TextAlignment = TextAlignment.Right;
            currentRow.Cells[3].FontWeight = FontWeights.DemiBold;

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(("[°C]")))));

            // Row7
            table4.RowGroups[0].Rows.Add(new TableRow());
            currentRow = table4.RowGroups[0].Rows[table4.RowGroups[0].Rows.Count - 1];

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repConnections2"].ToString()))));
            currentRow.Cells[0].Name = "repConnections2";

            // Connection sizes below 2.5 print the brass text and 2.5 or more the steel text, so 2
            // is brass and 2.5 steel.
            if (coil.WaterCoilDimensions.ConnectionSize < 2.5)
            {
                currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repBrass"].ToString()))));
                currentRow.Cells[1].Name = "repBrass";
            }
            else
            {
                currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repSteel"].ToString()))));
                currentRow.Cells[1].Name = "repSteel";
            }
            currentRow.Cells[1].FontWeight = FontWeights.DemiBold;

            // The flange row is added only when the coil uses flanges.
            if (coil.UsageData.UseFlanges)
            {
                // Row8
                table4.RowGroups[0].Rows.Add(new TableRow());
                currentRow = table4.RowGroups[0].Rows[table4.RowGroups[0].Rows.Count - 1];

                currentRow.Cells.Add(new TableCell(new Paragraph(new Run(("flanges")))));
                currentRow.Cells[0].Name = "flanges";

                currentRow.Cells.Add(new TableCell(new Paragraph(new Run(coil.CoilDimensions.Flange.ToString()))));
                currentRow.Cells[1].FontWeight = FontWeights.DemiBold;
            }

            // Spacer
            Paragraph Spacer2 = new Paragraph()
            {
                Margin = new Thickness(0, 2, 0, 2),
                Padding = new Thickness(0.0),
                BorderThickness = new Thickness(0, 0, 0, 0.5),
                BorderBrush = Brushes.Black,
                FontSize = 1
            };

            // Spacer
            Paragraph Spacer3 = new Paragraph()
            {
                Margin = new Thickness(0, 2, 0, 2),
                Padding = new Thickness(0.0),
                BorderThickness = new Thickness(0, 0, 0, 0.5),
                BorderBrush = Brushes.Black,
                FontSize = 1
            };

            // Blocks are added in page order: header table, rule, performance table, rule, sketch
            // header, sketch, rule, technical table.
            FlowDocument.Blocks.Add(table);
            FlowDocument.Blocks.Add(Spacer1);
            FlowDocument.Blocks.Add(table2);
            FlowDocument.Blocks.Add(Spacer2);
            FlowDocument.Blocks.Add(table3);
            FlowDocument.Blocks.Add(paragraph1);
            FlowDocument.Blocks.Add(Spacer3);
            FlowDocument.Blocks.Add(table4);

            // The paginator is written into the XPS package before the Report window is created
            // from the same package, paginator and document.
            var paginator = new HeaderedFlowDocumentPaginator(FlowDocument);
            writer.Write(paginator);

            rp = new Report(doc, paginator, FlowDocument, this);
        }

        /// <summary>
        /// Serializes any paginator source to a XAML string with XamlWriter.
        /// </summary>
        public static String GetDocumentAsXaml(IDocumentPaginatorSource flowDocument)
        {
            return (XamlWriter.Save(flowDocument));
        }
        #endregion

        #region inspSideToolTip

        // Inspekcinių pusių image surandame
        // (Taip yra todėl, kad paskutinis resursas leidžia paversti viewbox į normalų image kaip Grid, tačiau deja neleidžia paveikslą padalinti
        // text boxais, todėl padalijam viewbox)
        private void InspSideToolTipLoaded(object sender, RoutedEventArgs e)
        {
            // Loads the inspection-side drawing from a component resource via a relative pack URI
            // and places it in the tooltip host each time the tooltip loads.
            var result = (Viewbox)XamlReader.Load(new XmlTextReader(Application.GetResourceStream(new Uri("AlmeTix;component/Resources/inspectionsides.xaml", UriKind.Relative)).Stream));
            inspSide.Child = result;
        }

        #endregion inspSideToolTip

        private void FlowRateDimensions_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The guard covers SelectionChanged during InitializeComponent.
            if (flowRateValue == null)
            {
                return;
            }

            // The caps match after conversion: 25 × 3600 and 25000 × 3.6 both equal the 90000
            // allowed at index 0.
            if (flowRateDimensions.SelectedIndex == 0)
            {
                TextBoxMaskBehavior.SetMaximumValue(flowRateValue, 90000);
            }

            if (flowRateDimensions.SelectedIndex == 1)
            {
                TextBoxMaskBehavior.SetMaximumValue(flowRateValue, 25);
            }

            if (flowRateDimensions.SelectedIndex == 2)
            {
                TextBoxMaskBehavior.SetMaximumValue(flowRateValue, 25000);
            }
        }

        private void WaterOutTempFlow_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (waterOutletTempFlowValue == null)
            {
                return;
            }

            // In temperature mode both water boxes get limits by fluid: plain water 0 to 130,
            // indexes 1–4 −30 to 130, index 5 −30 to 50, index 6 −40.15 to 39.85, and index 7 or
            // above −30 to 40.
            if (waterOutTempFlow.SelectedIndex == 0)
            {
                if (fluidTypeValue.SelectedIndex == 0)
                {
                    TextBoxMaskBehavior.SetMinimumValue(waterInletTempValue, 0);
                    TextBoxMaskBehavior.SetMaximumValue(waterInletTempValue, 130);
                    TextBoxMaskBehavior.SetMinimumValue(waterOutletTempFlowValue, 0);
                    TextBoxMaskBehavior.SetMaximumValue(waterOutletTempFlowValue, 130);
                }
                else if (fluidTypeValue.SelectedIndex >= 1 && fluidTypeValue.SelectedIndex <= 4)
                {
                    TextBoxMaskBehavior.SetMinimumValue(waterInletTempValue, -30);
                    TextBoxMaskBehavior.SetMaximumValue(waterInletTempValue, 130);
                    TextBoxMaskBehavior.SetMinimumValue(waterOutletTempFlowValue, -30);
                    TextBoxMaskBehavior.SetMaximumValue(waterOutletTempFlowValue, 130);
                }
                else if (fluidTypeValue.SelectedIndex == 5)
                {
                    TextBoxMaskBehavior.SetMinimumValue(waterInletTempValue, -30);
                    TextBoxMaskBehavior.SetMaximumValue(waterInletTempValue, 50);
                    TextBoxMaskBehavior.SetMinimumValue(waterOutletTempFlowValue, -30);
                    TextBoxMaskBehavior.SetMaximumValue(waterOutletTempFlowValue, 50);
                }
                else if (fluidTypeValue.SelectedIndex == 6)
                {
                    TextBoxMaskBehavior.SetMinimumValue(waterInletTempValue, -40.15);
                    TextBoxMaskBehavior.SetMaximumValue(waterInletTempValue, 39.85);
                    TextBoxMaskBehavior.SetMinimumValue(waterOutletTempFlowValue, -40.15);
                    TextBoxMaskBehavior.SetMaximumValue(waterOutletTempFlowValue, 39.85);
                }
                else if (fluidTypeValue.SelectedIndex >= 7)
                {
                    TextBoxMaskBehavior.SetMinimumValue(waterInletTempValue, -30);
                    TextBoxMaskBehavior.SetMaximumValue(waterInletTempValue, 40);
                    TextBoxMaskBehavior.SetMinimumValue(waterOutletTempFlowValue, -30);
                    TextBoxMaskBehavior.SetMaximumValue(waterOutletTempFlowValue, 40);
                }
            }
            else if (waterOutTempFlow.SelectedIndex == 1)
            {
                // In flow mode only the outlet box changes, to 0–150000; the inlet limits keep
                // their previous values.
                TextBoxMaskBehavior.SetMinimumValue(waterOutletTempFlowValue, 0);
                TextBoxMaskBehavior.SetMaximumValue(waterOutletTempFlowValue, 150000);
            }
        }

        private void CoilLengthType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The guard covers SelectionChanged during InitializeComponent.
            if (coilLengthValue == null)
            {
                return;
            }

            // Index 0 allows 322 to 2600 and index 1 allows 240 to 2429.
            if (coilLengthType.SelectedIndex == 0)
            {
                TextBoxMaskBehavior.SetMinimumValue(coilLengthValue, 322);
                TextBoxMaskBehavior.SetMaximumValue(coilLengthValue, 2600);
            }
            else if (coilLengthType.SelectedIndex == 1)
            {
                TextBoxMaskBehavior.SetMinimumValue(coilLengthValue, 240);
                TextBoxMaskBehavior.SetMaximumValue(coilLengthValue, 2429);
            }
        }

        private void InspectSide_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Side is5 rules out the freeze sensor and moves a "yes" to "no"; any other side
            // re-enables it only for plain M1 and casing housing.
            if (inspectSide.SelectedItem == is5)
            {
                freezSensorYes.IsEnabled = false;

                if (freezSensorValue.SelectedItem == freezSensorYes)
                {
                    freezSensorValue.SelectedItem = freezSensorNo;
                }
            }
            else if (coilTypeValue.SelectedItem == H2OM1 || coilTypeValue.SelectedItem == H2OM1CasingHousing)
            {
                freezSensorYes.IsEnabled = true;
            }

            // The inspection side is part of the sketch code, so the blank sketch is redrawn.
            var str = SketchCode();
            SchemaClear(str);
        }

        private void Flanges_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The flange choice decides which flange paths SchemaClear hides, so the blank sketch
            // is redrawn.
            var str = SketchCode();
            SchemaClear(str);
        }

        private void FreezSensorValue_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Choosing the sensor forces plain M1, whose handler re-enables the options, and moves
            // side is5 to is1, since the two cannot be combined.
            if (freezSensorValue.SelectedItem == freezSensorYes)
            {
                coilTypeValue.SelectedItem = H2OM1;

                if (inspectSide.SelectedItem == is5)
                {
                    inspectSide.SelectedItem = is1;
                }
            }
        }

        private void ReportGenerator_Click(object sender, RoutedEventArgs e)
        {
            // History files share the "CalcHistory/7_" prefix with the number padded to five
            // digits, so reference 41 becomes 42 and saves "CalcHistory/7_00042" with no
            // extension.
            var path = AppDomain.CurrentDomain.BaseDirectory;
            var repCalcHistPath = "CalcHistory/7_";

            // Pre-increment: this history file uses the new number, the same one that is stored and
            // printed. The setting is saved before the report is built, so the number is consumed
            // even if building the report fails.
            int repNo = ++Properties.Settings.Default.ReferenceNo;
            IssaugomFaila(path + repCalcHistPath + repNo.ToString("00000"));
            Properties.Settings.Default.Save();

            SetDocument();
            // rp is shown only after SetDocument has replaced it with the new report.
            rp.Show();
        }

        private void Expanded_or_collapsed(object sender, RoutedEventArgs e)
        {
            // The guard covers expander events during InitializeComponent.
            if (resultsExpander == null || sketchExpander == null)
            {
                return;
            }

            // Results take the spare width only when they are open and the sketch is closed; an
            // open sketch always takes the spare width, and a closed panel shrinks to its content.
            if (resultsExpander.IsExpanded && !sketchExpander.IsExpanded)
            {
                expanderGrid.ColumnDefinitions[1].Width = new GridLength(1, GridUnitType.Star);
            }
            else
            {
                expanderGrid.ColumnDefinitions[1].Width = new GridLength(1, GridUnitType.Auto);
            }

            if (sketchExpander.IsExpanded)
            {
                expanderGrid.ColumnDefinitions[0].Width = new GridLength(1, GridUnitType.Star);
            }
            else
            {
                expanderGrid.ColumnDefinitions[0].Width = new GridLength(1, GridUnitType.Auto);
            }
        }

        private void FinPitch_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (finPitchValue == null)
            {
                return;
            }

            // Only index 0 lets the user pick a fin pitch; otherwise the list is locked, though
            // Calculate_Click still reads its selected row.
            if (finPitchType.SelectedIndex == 0)
            {
                finPitchValue.IsEnabled = true;
            }
            else
            {
                finPitchValue.IsEnabled = false;
            }
        }

        private void OpenBtn_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog openFileDlg = new Microsoft.Win32.OpenFileDialog
            {
                Filter = "AlmeTix Files|*.acoil",
                Title = "Open AlmeTix project"
            };
            // The chosen file is passed to StartWindow.ReadWindowsType and this window then
            // closes, which also runs Window_Closed and saves its state.
            if (openFileDlg.ShowDialog() == true && openFileDlg.FileName != string.Empty)
            {
                StartWindow.ReadWindowsType(openFileDlg.FileName);
                Close();
            }
        }

        private void SaveBtn_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.SaveFileDialog saveFileDlg = new Microsoft.Win32.SaveFileDialog
            {
                Filter = "AlmeTix Files|*.acoil",
                Title = "Save AlmeTix project"

            };
            if (saveFileDlg.ShowDialog() == true && saveFileDlg.FileName != string.Empty)
            {
                IssaugomFaila(saveFileDlg.FileName);
            }
        }

        private void IssaugomFaila(string filename)
        {
            // Stores selected indexes and raw text of the inputs, plus the Windows user name and
            // current reference number; holFinPitch.IsChecked.Value throws if the box is ever
            // indeterminate.
            var wcs = new WaterCoilSaver(
                         coilLengthType.SelectedIndex, coilLengthValue.Text,
                         coilHeightType.SelectedIndex, coilHeightValue.Text,
                         finPitchType.SelectedIndex, finPitchValue.SelectedIndex,
                         holFinPitch.IsChecked.Value,
                         noOfCircuitsPD.SelectedIndex, CircuitsValue.SelectedIndex, PDValue.Text,
                         coilConnection.SelectedIndex,
                         atmPressureValue.Text,
                         ReserveType.SelectedIndex, inputtedReserve.Text, flowRateDimensions.SelectedIndex,
                         flowRateValue.Text, airInletTempValue.Text, airInletRelHumValue.Text,
                         outletParameter.SelectedIndex, airOutlTempCapacityRowsValue.Text, waterInletTempValue.Text,
                         waterOutTempFlow.SelectedIndex, waterOutletTempFlowValue.Text,
                         fluidTypeValue.SelectedIndex, glycol.Text,
                         coilTypeValue.SelectedIndex, geometryType.SelectedIndex, topbottomFlangeValue.SelectedIndex,
                         connectionLength.Text, freezSensorValue.SelectedIndex, casingDepth.SelectedIndex, casingDepthValue.Text, flowVariant.SelectedIndex, inspectSide.SelectedIndex, foilType.SelectedIndex, flanges.SelectedIndex,
                         Environment.UserName, Properties.Settings.Default.ReferenceNo
                         );

            // File.Create overwrites any existing file of the same name.
            var ser = new DataContractSerializer(typeof(WaterCoilSaver));

            using (var fs = File.Create(filename))
            {
                ser.WriteObject(fs, wcs);
            }
        }

        public void NuskaitomFaila(string failas)
        {
            // A missing file returns silently, and any read or assignment failure is caught and
            // ignored, leaving the controls partly restored.
            if (!File.Exists(failas))
            {
                return;
            }
            try
            {
                var ser = new DataContractSerializer(typeof(WaterCoilSaver));
                WaterCoilSaver wcs;

                using (var fs = File.OpenRead(failas))
                {
                    wcs = (WaterCoilSaver)ser.ReadObject(fs);
                }

                // Selectors are set before their value boxes, so the handlers that change masks
                // and limits run before the saved values are written.
                coilLengthType.SelectedIndex = wcs.LengthType;
                coilHeightType.SelectedIndex = wcs.HeightType;
                finPitchType.SelectedIndex = wcs.FinPitchType;
                noOfCircuitsPD.SelectedIndex = wcs.NoOfCircuitsPD;
                coilConnection.SelectedIndex = wcs.CoilConnection;
                ReserveType.SelectedIndex = wcs.ReserveType;
                flowRateDimensions.SelectedIndex = wcs.FlowRateDim;

                coilLengthValue.Text = wcs.LengthValue;
                coilHeightValue.Text = wcs.HeightValue;
                finPitchValue.SelectedIndex = wcs.FinPitch;
                holFinPitch.IsChecked = wcs.HoldFP;

                // An error writing the pressure drop is ignored on its own so the rest of the load
                // still runs.
                try
                {
                    PDValue.Text = wcs.PDValue;
                }
                catch (Exception ex) { }

                atmPressureValue.Text = wcs.AtmPressure;
                inputtedReserve.Text = wcs.ReserveValue;
                // Numbers are converted to the local number format before they go into masked
                // boxes; the other text fields are restored as saved.
                flowRateValue.Text = NumberHelper.ConvertToLocalNumberString(wcs.AirFlowRate);
                airInletTempValue.Text = NumberHelper.ConvertToLocalNumberString(wcs.AirInletTemp);
                airInletRelHumValue.Text = NumberHelper.ConvertToLocalNumberString(wcs.AirInletRH);
                outletParameter.SelectedIndex = wcs.OutletParameter;

                airOutlTempCapacityRowsValue.Text = NumberHelper.ConvertToLocalNumberString(wcs.OutlTempCapacityRowsValue);
                // The circuit index is restored after the outlet mode and row count, whose
                // handlers rebuild the circuit list.
                CircuitsValue.SelectedIndex = wcs.CircuitsValue;
                waterInletTempValue.Text = NumberHelper.ConvertToLocalNumberString(wcs.WaterInletTemp);
                waterOutTempFlow.SelectedIndex = wcs.WaterOutParameter;
                waterOutletTempFlowValue.Text = NumberHelper.ConvertToLocalNumberString(wcs.WaterOutValue);
                fluidTypeValue.SelectedIndex = wcs.FluidType;
                glycol.Text = wcs.GlycolRatio;

                // Koilo tipo indeksas ribojamas iki paskutinio sąrašo punkto
                wcs.CoilType = Math.Min(wcs.CoilType, coilTypeValue.Items.Count - 1);

                coilTypeValue.SelectedIndex = wcs.CoilType;
                geometryType.SelectedIndex = wcs.GeometryType;
                topbottomFlangeValue.SelectedIndex = wcs.Flange;
                connectionLength.Text = wcs.ConnectionLength;
                freezSensorValue.SelectedIndex = wcs.FreezSensor;
                casingDepth.SelectedIndex = wcs.CasingDepthType;
                casingDepthValue.Text = wcs.CasingDepth;
                flowVariant.SelectedIndex = wcs.FlowVariant;
                inspectSide.SelectedIndex = wcs.InspectSide;
                foilType.SelectedIndex = wcs.FoilType;
                flanges.SelectedIndex = wcs.AddFlange;
            }
            catch (Exception ex)
            {

            }
        }

        private void FactoryReportGenerator_Click(object sender, RoutedEventArgs e)
        {
            FactoryReport fr;

            RefrigerantStepsConfiguration headerConfig;

            // Two headers select the two-step configuration; any other header count selects one
            // step with one header.
            if (coil.WaterCoilDimensions.HeaderCount == 2)
            {
                headerConfig = RefrigerantStepsConfiguration.TwoStepsWithTopAndBottomHeaders;
            }
            else
            {
                headerConfig = RefrigerantStepsConfiguration.OneStepWithOneHeader;
            }

            fr = new FactoryReport(coil.WaterResults.CoilNomenclature, headerConfig,
                                              coil.WaterCoilDimensions.ConnectionLength, "");

            fr.MakeReport(this);
        }

        /// <summary>
        /// Builds the basic report, lets the user build a circuiting document, and if one is
        /// returned joins the two into one XPS report; with none, the basic report is shown alone.
        /// </summary>
        private void FullReportGenerator_Click(object sender, RoutedEventArgs e)
        {
            SetDocument();

            FlowDocument rp1 = rp.FlowDocument;

            CircuitingTool ct = new CircuitingTool(coil.UsageDataWater.RowsNumber, coil.WaterCoilDimensions.TubesNumberPerHeight,
                              coil.UsageDataWater.CircuitsNumber, (int)coil.UsageDataWater.InspectionSide,
                              coil.WaterResults.CoilNomenclature, coil.WaterResults.AccountingCode, true, coil.WaterCoilDimensions.ManifoldDimensions, "");
            ct.ShowDialog();



            FlowDocument rp2 = ct.FlowDocument;

            if (rp2 == null)
            {
                rp.Show();
                return;
            }

            // A tiny paragraph with a page break starts the circuiting part on a new page.
            rp1.Blocks.Add(new Paragraph()
            { BreakPageBefore = true, FontSize = 0.01 });

            string res1 = XamlWriter.Save(rp1);
            string res2 = XamlWriter.Save(rp2);

            // The first document loses its closing tag and the second loses its exact opening tag,
            // so the second's blocks become children of the first root; the namespace declarations
            // are added to the first root so prefixes from the second still resolve.
            string res1new = res1.Replace("</FlowDocument>", "").Replace("xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\"",
                "xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" xmlns:aca=\"clr-namespace:RalneTec;assembly=AlmeTix\" xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\"");
            res2 = res2.Replace(
                "<FlowDocument ColumnWidth=\"793.700787401575\" PageWidth=\"793.700787401575\" PageHeight=\"1122.51968503937\" PagePadding=\"67.2,78.2,67.2,47\" xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" xmlns:aca=\"clr-namespace:RalneTec;assembly=AlmeTix\" xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\">",
                "");

            string input = res1new + res2;
            XmlDocument XML = new XmlDocument();
            XML.LoadXml(input);

            // ReportHelper.counter is reset to 1 before ReassignAttributeFromAllNodes runs on the
            // parsed document.
            ReportHelper.counter = 1;

            // All Name attributes are stripped from the merged XML before it is parsed back into a
            // FlowDocument.
            ReportHelper.RemoveAttributeFromAllNodes(XML.DocumentElement, "Name");

            FlowDocument document = (FlowDocument)XamlReader.Parse(XML.InnerXml);

            ReportHelper.ReassignAttributeFromAllNodes(document);

            Package package = Package.Open(new MemoryStream(), FileMode.Create, FileAccess.ReadWrite);
            // A different pack URI from SetDocument's keeps the basic and full reports from
            // replacing each other in PackageStore.
            Uri packageUri = new Uri("pack://WaterCoilFull.xps");
            try { PackageStore.RemovePackage(packageUri); } catch (Exception error) { throw; }
            PackageStore.AddPackage(packageUri, package);

            XpsDocument doc = new XpsDocument(package, CompressionOption.NotCompressed, packageUri.AbsoluteUri);
            XpsDocumentWriter writer = XpsDocument.CreateXpsDocumentWriter(doc);

            DocumentPaginator paginator = new HeaderedFlowDocumentPaginator(document);
            writer.Write(paginator);

            rp = new Report(doc, paginator, document, this);
            rp.Show();
        }

        private void CircuitingReportGenerator_Click(object sender, RoutedEventArgs e)
        {
            // Same CircuitingTool as the full report, but with false instead of true and with the
            // coil's XML string as the last argument.
            CircuitingTool ct = new CircuitingTool(coil.UsageDataWater.RowsNumber, coil.WaterCoilDimensions.TubesNumberPerHeight,
                                 coil.UsageDataWater.CircuitsNumber, (int)coil.UsageDataWater.InspectionSide,
                                  coil.WaterResults.CoilNomenclature, coil.WaterResults.AccountingCode, false, coil.WaterCoilDimensions.ManifoldDimensions, coil.DriveWorksXml());
            ct.ShowDialog();
        }

        private void PpuReportGenerator_Click(object sender, RoutedEventArgs e)
        {
            // The glycol text is parsed again here, so it must still hold a number.
            new PPUWindow(coil.UsageDataWater.FluidVolFlowrate, coil.InputData.WaterParametersIn.Temperature.Value, coil.InputData.WaterParametersOut.Temperature.Value, fluidTypeValue.SelectedIndex, double.Parse(glycol.Text), coil.WaterResults.CalculatedWaterPressureDrop).ShowDialog();
        }

        private void NewBtn_Click(object sender, RoutedEventArgs e)
        {
            // A new StartWindow is opened and passed to SetIsMainWindow with true before this
            // window closes, which also saves its state through Window_Closed.
            Window mainWindow = new StartWindow();
            SetIsMainWindow(mainWindow, true);
            mainWindow.Show();
            Close();
        }

        private void OldBtn_Click(object sender, RoutedEventArgs e)
        {
            // The 7 matches the "7_" prefix used for this window's history files in
            // ReportGenerator_Click.
            using (RetrieveCalc win = new RetrieveCalc(7, typeof(WaterCoilSaver)))
            {
                SetIsMainWindow(win, false);
                if (win.ShowDialog() == true)
                {
                    try
                    {
                        var path = AppDomain.CurrentDomain.BaseDirectory + "CalcHistory/" + win.FileToOpen;
                        NuskaitomFaila(path);
                    }
                    catch (Exception ex)
                    {
                        return;
                    }
                }
            }
        }

        private void HxChartGenerator_Click(object sender, RoutedEventArgs e)
        {
            // The chart file is in the working directory; if it is locked the method returns
            // silently, otherwise the old file is deleted before a new one is made.
            var fi = new FileInfo("h_x_chart.pdf");

            if (fi.Exists)
            {
                if (RalneTec.Classes_etc.GlobVar.IsLocked(fi))
                {
                    return;
                }
                else
                {
                    fi.Delete();
                }
            }

            double[] chartPointsDb = new double[0];
            double[] chartPointsHx = new double[0];
            double[] process = new double[0];
            double[] point = new double[0];

            // Coolers and heaters build their chart points through different library calls; the
            // process and point arrays stay empty.
            if (coil is CalcCoil.Coils.Water.WaterCooler)
            {
                CommonCoilCalculation.GenerateWaterCoolerChartPoints(coil, out chartPointsDb, out chartPointsHx);
            }
            else
            {
                CommonCoilCalculation.GenerateHeatingCoilChartPoints(coil, out chartPointsDb, out chartPointsHx);
            }

            APsychroChart.Calc.GenerateChart(chartPointsDb, chartPointsHx, process, point);

            System.Diagnostics.Process.Start("h_x_chart.pdf");
        }

        private void Calculate_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Raises LostFocus on the focused text box before the click is processed, so handlers
            // that act on lost focus run before Calculate_Click reads the text; keyboard focus
            // itself does not move.
            if (Keyboard.FocusedElement is TextBox)
            {
                Keyboard.FocusedElement.RaiseEvent(new RoutedEventArgs(UIElement.LostFocusEvent));
            }
        }

        private void geometryType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        #endregion
    }
}
