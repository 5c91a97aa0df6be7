/*
 * Drives a window that sizes one reversible refrigerant coil for two duties. A shared set of
 * geometry inputs and separate cooling and heating air and refrigerant inputs are parsed into an
 * Evaporator and a Condenser, and a Reversible object calculates the two together. A successful
 * calculation fills the result fields, draws a dimensioned sketch loaded as XAML from CoilRes
 * resources, and sets _paskaiciuota. After that, any edit caught by the process-wide class
 * handlers calls AnyChanges, which clears the flag, blanks the sketch and hides the results. The
 * report, chart, factory and circuiting buttons read coilCooler and coilHeater, which only
 * Calculate_Click assigns, so they rely on a calculation having run first. All inputs round-trip
 * through ReversibleSaver with DataContractSerializer: on explicit save and open, automatically on
 * close, and on each report.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Xps.Packaging;
using System.Xml;
using RalneTec.Classes_etc;
using RalneTec.Properties;
using APsychroChart;
using CalcCoil;
using CalcCoil.Coils.Freon;
using CalcCoil.Dimensions;
using CalcCoil.States;
using CoilRes;
using Path = System.Windows.Shapes.Path;

namespace RalneTec
{
    public partial class ReversibleCoil
    {
        /// <summary>
        /// Accumulates the names of keys pressed, in order, for Window_KeyDown. It is emptied as
        /// soon as it stops being a prefix of the magic code, or once that code is completed.
        /// </summary>
        private string _easter;
        /// <summary>
        /// True only after Schema has drawn the sketch of a successful calculation. The Any* change
        /// handlers return early while it is false, so edits made before a calculation, or after
        /// one has already been invalidated, do nothing extra. AnyChanges sets it back to false.
        /// </summary>
        private bool _paskaiciuota = false;
        /// <summary>
        /// Report window built by SetDocument or FullReportGenerator_Click and shown by the report
        /// buttons. Each generation replaces it with a new Report.
        /// </summary>
        private Report rp;
        /// <summary>
        /// Cooling-duty coil, created anew on every Calculate_Click even when that calculation then
        /// reports an error. SetResults, Schema, KoiloKodasOutside, SetDocument and the report
        /// buttons read it, and it is null until the first calculation.
        /// </summary>
        private Evaporator coilCooler;
        /// <summary>
        /// Heating-duty coil, created in Calculate_Click right after coilCooler and with the same
        /// geometry inputs. Its values fill the heating column of the results and of the report.
        /// </summary>
        private Condenser coilHeater;
        /// <summary>
        /// Report layout rebuilt from scratch by every SetDocument call. Report and
        /// FullReportGenerator_Click read it afterwards through rp.FlowDocument.
        /// </summary>
        public FlowDocument FlowDocument;

        // Class handlers are registered once per process and forwarded to every open window.
        static bool _classHandlersRegistered;
        /// <summary>
        /// Every constructed window adds itself here and removes itself on Closed. The static class
        /// handlers loop over this list because EventManager class handlers are static and cannot
        /// target one instance.
        /// </summary>
        static readonly List<ReversibleCoil> _openInstances = new List<ReversibleCoil>();

        /// <summary>
        /// InitializeComponent runs first, so named controls exist before the window is registered
        /// and before any forwarded handler can touch them.
        /// </summary>
        public ReversibleCoil() {
            InitializeComponent();
            _openInstances.Add(this);
            Closed += (s, e) => _openInstances.Remove(this);
            // Class handlers cannot be unregistered and apply to the whole process. Registering
            // them again for each new window would make every event run once more per window ever
            // opened, so the static flag limits registration to the first construction.
            if (!_classHandlersRegistered) {
                _classHandlersRegistered = true;
                // The handler fires for every TextBox in the application, not just this window's,
                // so each forwarded method checks the parent window itself. ToArray copies the
                // list so an instance can drop out on Closed without disturbing the loop.
                EventManager.RegisterClassHandler(typeof (TextBox), TextBox.TextChangedEvent, new RoutedEventHandler((s, e) => { foreach (var w in _openInstances.ToArray()) w.AnyTextBox_OnTextChanged(s, e); }));
                EventManager.RegisterClassHandler(typeof (CheckBox), ToggleButton.CheckedEvent, new RoutedEventHandler((s, e) => { foreach (var w in _openInstances.ToArray()) w.AnyCheckBox_OnChecked(s, e); }));
                EventManager.RegisterClassHandler(typeof (ComboBox), Selector.SelectionChangedEvent, new RoutedEventHandler((s, e) => { foreach (var w in _openInstances.ToArray()) w.AnyComboBox_OnSelectionChanged(s, e); }));
                //Select all contents of TextBox on focus
                EventManager.RegisterClassHandler(typeof (TextBox), GotFocusEvent, new RoutedEventHandler((s, e) => { foreach (var w in _openInstances.ToArray()) w.AnyTextBox_OnGotFocus(s, e); }));
                // The last argument, true, delivers key events even after a control has marked
                // them handled. Because the class is Window, keys pressed in any window are
                // forwarded to every open ReversibleCoil.
                EventManager.RegisterClassHandler(typeof (Window), Keyboard.KeyDownEvent, new KeyEventHandler((s, e) => { foreach (var w in _openInstances.ToArray()) w.Window_KeyDown(s, e); }), true);
            }
        }

        /// <summary>
        /// Selecting the whole text on focus means typing replaces the old value instead of
        /// inserting into it. Like the other forwarded handlers, it runs once for each open
        /// ReversibleCoil.
        /// </summary>
        private void AnyTextBox_OnGotFocus(object sender, RoutedEventArgs e) {
            ((TextBox) sender).SelectAll();
        }

        /// <summary>
        /// A selection change counts as an edit only once a result is on screen.
        /// </summary>
        private void AnyComboBox_OnSelectionChanged(object sender, RoutedEventArgs e) {
            if (!_paskaiciuota) return;
            var parentWindow = GetParentWindow((ComboBox) sender);
            // GetParentWindow returns null for elements whose visual root is not a Window.
            // Comparing the runtime type name restricts the reset to controls inside a
            // ReversibleCoil window.
            if (parentWindow == null || parentWindow.GetType().Name != "ReversibleCoil") return;
            AnyChanges();
        }

        /// <summary>
        /// Same gate and window check as the ComboBox handler, for CheckBox Checked events.
        /// </summary>
        private void AnyCheckBox_OnChecked(object sender, RoutedEventArgs e) {
            if (!_paskaiciuota) return;
            var parentWindow = GetParentWindow((CheckBox) sender);
            if (parentWindow == null || parentWindow.GetType().Name != "ReversibleCoil") return;
            AnyChanges();
        }

        /// <summary>
        /// Text edits invalidate a displayed result under the same conditions as the selection
        /// handlers.
        /// </summary>
        private void AnyTextBox_OnTextChanged(object sender, RoutedEventArgs e) {
            if (!_paskaiciuota) return;
            var textBox = (TextBox) sender;
            // Read-only boxes are skipped, so only text in editable boxes counts as a user edit.
            if (textBox.IsReadOnly) return;
            var parentWindow = GetParentWindow(textBox);
            if (parentWindow == null || parentWindow.GetType().Name != "ReversibleCoil") return;
            AnyChanges();
        }


        /// <summary>
        /// Walks up the visual tree one parent at a time, recursing until it meets a Window or runs
        /// out of parents. The first Window found is returned, and a null parent at any step yields
        /// null.
        /// </summary>
        public static Window GetParentWindow(DependencyObject child) {
            var parentObject = VisualTreeHelper.GetParent(child);
            if (parentObject == null) {
                return null;
            }
            // The as-cast lets any Window subclass match, so callers compare the type name
            // themselves.
            var window = parentObject as Window;
            if (window != null) {
                return window;
            }
            return GetParentWindow(parentObject);
        }

        /// <summary>
        /// Invalidates a calculated result after an input changes, leaving coilCooler and
        /// coilHeater in place.
        /// </summary>
        private void AnyChanges() {
            // The flag is cleared first, so further edits return early in the Any* handlers until
            // the next successful Calculate_Click.
            _paskaiciuota = false;
            string koilas = SketchCode();
            SchemaClear(koilas);
            resultsExpander.IsExpanded = false;
            resultsExpander.IsEnabled = false;
        }

        /// <summary>
        /// Switches the height input between two modes and sets the min and max allowed in
        /// coilHeightValue accordingly. The overall range 220–1640 sits 40 above the finned range
        /// 180–1600 at both ends.
        /// </summary>
        private void CoilHeight_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            // SelectionChanged can fire while InitializeComponent is still building the window.
            // The null check skips that pass, before coilHeightValue exists.
            if (coilHeightValue == null) return;
            // With overall height, no top or bottom flange is selectable. Calculate_Click's
            // TryParse then sees empty text and passes flangeSize 0, unless the coil type forces
            // 40.
            if (coilHeightType.SelectedItem == overalHeight) {
                topbottomFlangeValue.SelectedIndex = -1;
                topbottomFlangeValue.IsEnabled = false;
                numericTextBox.TextBoxMaskBehavior.SetMinimumValue(coilHeightValue, 220);
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(coilHeightValue, 1640);
            }
            else {
                // For the three M1 casing variants, finned height leaves the flange combo and
                // limits as they were. CoilTypeValue_SelectionChanged controls the flange for
                // those types.
                if (coilHeightType.SelectedItem == finnedHeight &&
                    coilTypeValue.SelectedItem != DXM1CWT &&
                    coilTypeValue.SelectedItem != DXM1CDE &&
                    coilTypeValue.SelectedItem != DXM1CasingHousing) {
                    topbottomFlangeValue.SelectedIndex = 2;
                    topbottomFlangeValue.IsEnabled = true;
                    numericTextBox.TextBoxMaskBehavior.SetMinimumValue(coilHeightValue, 180);
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(coilHeightValue, 1600);
                }
            }
            // Height mode changes the tube count used for circuit options, so the circuit list is
            // rebuilt.
            AvailableCircuitCalc();
        }


        /// <summary>
        /// Full calculation path: validate empty fields, parse every input, build an Evaporator and
        /// a Condenser with identical geometry, and calculate them as one Reversible. Then either
        /// show results and the sketch, or show the first error. A parse failure throws out of the
        /// method; the finally block still restores the cursor.
        /// </summary>
        private void Calculate_Click(object sender, RoutedEventArgs e) {
            Mouse.OverrideCursor = Cursors.Wait;
            try {
                if (!IvestuDuomenuTikrinimas()) {
                    // Index 2 of the merged dictionaries is used as the localized string table
                    // throughout this class, so reordering the dictionaries changes every message.
                    var error = (string) Application.Current.Resources.MergedDictionaries[2]["error"];
                    var emptyFields = (string) Application.Current.Resources.MergedDictionaries[2]["emptyFields"];
                    var mDialog = new MessageDialog(error, emptyFields, Left, Top, ActualWidth, ActualHeight, WindowState) {Owner = this};
                    Mouse.OverrideCursor = Cursors.Arrow;
                    mDialog.ShowDialog();
                    Mouse.OverrideCursor = null;
                    return;
                }

                //Calculation values set
                int inputtedCoilHeight = int.Parse(coilHeightValue.Text);
                // AvailableCircuitCalc treats height index 0 as overall height. Below, index 0
                // routes the value into the fourth argument of FreonCoilDimensions and index 1
                // into the second, with 0 in the unused slot.
                int heightMode = coilHeightType.SelectedIndex;
                int inputtedCoilLength = int.Parse(coilLengthValue.Text);
                int lengthMode = coilLengthType.SelectedIndex;
                // The fin-pitch combo index selects a row of Constants.FinPitches, and column 1 of
                // that row is the value passed on.
                double finPitch = Constants.FinPitches[finPitchValue.SelectedIndex, 1];

                double airFlowRateCooler = 0;
                // Flow is converted into the unit of index 0: index 1 multiplies by 3600 and index
                // 2 by 3.6. For example, 2.5 at index 1 and 2500 at index 2 both become 9000.
                // Their input maximums, 25 and 25000, both map to 90000, the index-0 maximum.
                switch (flowRateDimensions.SelectedIndex) {
                    case 0:
                        airFlowRateCooler = double.Parse(flowRateValueCooler.Text);
                        break;
                    case 1:
                        airFlowRateCooler = double.Parse(flowRateValueCooler.Text) * 3600;
                        break;
                    case 2:
                        airFlowRateCooler = double.Parse(flowRateValueCooler.Text) * 3.6;
                        break;
                }
                double airInletTempCooler = double.Parse(airInletTempValueCooler.Text);
                double airInletRhCooler = double.Parse(airInletRelHumValueCooler.Text);
                double airOutletTempCooler = double.Parse(airOutlTempCapacityRowsValueCooler.Text);
                // The shared outlet box holds a value from −40 to 60 in mode 0, from 0 to 3000 in
                // mode 1, or an integer from 1 to 12 in mode 2, as set by
                // OutletParameter_SelectionChanged. The constructor calls below pass it in the
                // argument matching the mode, and pass null or 0 in the other two.
                int outletMode = outletParameter.SelectedIndex;
                double maxPressureDrop = 0;
                int circuitsNumber = 0;
                // Modes 0 and 1 use a fixed maximum pressure drop of 80 and leave the circuit
                // count at 0. Only mode 2 reads a circuit count from CircuitsValue.
                if (outletMode == 0 || outletMode == 1) {
                    maxPressureDrop = 80;
                }
                else {
                    circuitsNumber = int.Parse(CircuitsValue.Text);
                }
               

                // Geometry, coil type, refrigerant and inspection side indices are cast straight
                // to enums below, so combo item order must match enum order.
                var geometryMode = geometryType.SelectedIndex;
                var coilType = coilTypeValue.SelectedIndex;
                int flangeSize;
                // TryParse leaves 0 for an empty or non-numeric flange, for example when overall
                // height has cleared the flange combo.
                int.TryParse(topbottomFlangeValue.Text, out flangeSize);
                // The three M1 casing variants always use a 40 flange, whatever the combo shows,
                // matching the value CoilTypeValue_SelectionChanged shows for casing housing.
                if (coilType == (int)CoilType.M1_CWT || coilType == (int)CoilType.M1_CDE || coilType == (int)CoilType.M1_CH) flangeSize = 40;
                int connLength;
                int.TryParse(connectionLength.Text, out connLength);
                int casingDepthInput;
                int.TryParse(casingDepthValue.Text, out casingDepthInput);
                var flowVariant1 = flowVariant.SelectedIndex;
                var freonType = refrigerantType.SelectedIndex;
                // The reserve is read with int.Parse, so text such as "5.5" throws a
                // FormatException. For the type, index 0 gives 2 (Off), 1 gives 1 (Capacity) and 2
                // gives 0 (Surface).
                double reserveValue = int.Parse(inputtedReserve.Text);
                // Items are 0 no reserve, 1 capacity, 2 surface; the enum is Surface = 0, Capacity = 1, Off = 2.
                int reserveType = 2 - ReserveType.SelectedIndex;

                int pressureValue = int.Parse(atmPressureValue.Text);
                int inspectionSide = inspectSide.SelectedIndex;
                int foilTypeMode = foilType.SelectedIndex;

                double evapTempCooler = double.Parse(evaporationTempValueCooler.Text);
                double condTempFrigCooler = double.Parse(condensingTempValueCooler.Text);
                double subCoolCooler = double.Parse(subCoolValueCooler.Text);
                double superHeatCooler = double.Parse(superHeatValueCooler.Text);

                // Step capacities are passed only when circuiting by capacity (index 1) is chosen.
                // A blank or disabled step box stays 0, so with configuration index 1, where
                // EnableStepsCapacities enables two boxes, slots 2 to 5 are always 0.
                double[] configurationValues = null;
                var useFlanges = flanges.SelectedItem == flangesYes;
                RefrigerantStepsConfiguration dxRefSteps;
                if (circByCapacityMode.SelectedIndex == 1) {
                    configurationValues = new double[6];
                    if (!string.IsNullOrWhiteSpace(firstStepCapacity.Text) && firstStepCapacity.IsEnabled) {
                        configurationValues[0] = double.Parse(firstStepCapacity.Text);
                    }

                    if (!string.IsNullOrWhiteSpace(secondStepCapacity.Text) && secondStepCapacity.IsEnabled) {
                        configurationValues[1] = double.Parse(secondStepCapacity.Text);
                    }

                    if (!string.IsNullOrWhiteSpace(thirdStepCapacity.Text) && thirdStepCapacity.IsEnabled) {
                        configurationValues[2] = double.Parse(thirdStepCapacity.Text);
                    }

                    if (!string.IsNullOrWhiteSpace(fourthStepCapacity.Text) && fourthStepCapacity.IsEnabled) {
                        configurationValues[3] = double.Parse(fourthStepCapacity.Text);
                    }

                    if (!string.IsNullOrWhiteSpace(fifthStepCapacity.Text) && fifthStepCapacity.IsEnabled) {
                        configurationValues[4] = double.Parse(fifthStepCapacity.Text);
                    }

                    if (!string.IsNullOrWhiteSpace(sixthStepCapacity.Text) && sixthStepCapacity.IsEnabled) {
                        configurationValues[5] = double.Parse(sixthStepCapacity.Text);
                    }
                    // The circuits configuration index is cast directly to
                    // RefrigerantStepsConfiguration, so the combo order must follow that enum.
                    dxRefSteps = (RefrigerantStepsConfiguration) circuitsConfiguration.SelectedIndex;
                }
                else {
                    // Without capacity circuiting the steps configuration is the enum's default,
                    // and configurationValues stays null.
                    dxRefSteps = default(RefrigerantStepsConfiguration);
                }

                // The outlet AirParameters starts empty; after Calculate, SetResults reads its
                // Temperature and RelHumidity through .Value, so the calculation is expected to
                // fill them. The cooler passes 0 in the fourth UsageDataFreon argument, where the
                // heater passes the hot-gas temperature.
                coilCooler = new Evaporator();
                coilCooler.SetInputData(new InputData (new AirParameters (airInletRhCooler, airInletTempCooler),
                                                       new AirParameters (),
                                                       null, null),
                                        new UsageDataFreon (airFlowRateCooler, evapTempCooler, condTempFrigCooler,
                                                            0, subCoolCooler, superHeatCooler, (RefrigerantType)freonType, dxRefSteps, configurationValues, maxPressureDrop,
                                                            outletMode == 0 ? airOutletTempCooler : (double?)null, 
                                                            outletMode == 1 ? airOutletTempCooler : 0,
                                                            outletMode == 2 ? (int)airOutletTempCooler : 0,
                                                            circuitsNumber, null, pressureValue, (InspectionSide)inspectionSide,
                                                            (ReserveType)reserveType, reserveValue, "", false, 0, useFlanges, (CalculationLevel)Settings.Default.CalcLevel, Settings.Default.HeatCorrection),
                                        new FreonCoilDimensions((GeometryType)geometryMode,
                                                                heightMode == 1 ? inputtedCoilHeight : 0,
                                                                lengthMode == 1 ? inputtedCoilLength : 0,
                                                                heightMode == 0 ? inputtedCoilHeight : 0,
                                                                lengthMode == 0 ? inputtedCoilLength : 0,
                                                                finPitch,
                                                                foilTypeMode,
                                                                flangeSize,
                                                                connLength,
                                                                null, null, null, null, (CoilType)coilType, casingDepthInput, false, true));

                //Calculation values set
                double airInletTempHeater = double.Parse(airInletTempValueHeater.Text);
                // Heater inputs are read only after the cooler is fully built. A blank heater
                // field that validation missed throws here, and coilCooler has already been
                // replaced.
                double airInletRhHeater = double.Parse(airInletRelHumValueHeater.Text);
                // Same unit conversion as for the cooler, applied to the separately entered
                // heating flow with the same unit combo.
                double airFlowRateHeater = 0;
                switch (flowRateDimensions.SelectedIndex) {
                    case 0:
                        airFlowRateHeater = double.Parse(flowRateValueHeater.Text);
                        break;
                    case 1:
                        airFlowRateHeater = double.Parse(flowRateValueHeater.Text) * 3600;
                        break;
                    case 2:
                        airFlowRateHeater = double.Parse(flowRateValueHeater.Text) * 3.6;
                        break;
                }
                double condTempFrigHeater = double.Parse(condensingTempValueHeater.Text);
                double subCoolHeater = double.Parse(subCoolValueHeater.Text);
                double airOutletTempHeater = double.Parse(airOutlTempCapacityRowsValueHeater.Text);

                // The condenser gets 0 evaporation temperature and 0 superheat, no step
                // capacities, and the hot-gas text parsed inline. Refrigerant, steps
                // configuration, circuits, reserve, pressure and the whole FreonCoilDimensions
                // argument list are the same as the cooler's, so both describe one physical coil.
                coilHeater = new Condenser();
                coilHeater.SetInputData(new InputData (new AirParameters (airInletRhHeater, airInletTempHeater), 
                                                       new AirParameters (),
                                                       null, null),
                                        new UsageDataFreon (airFlowRateHeater, 0, condTempFrigHeater, double.Parse(hotGasValueHeater.Text), subCoolHeater, 0,
                                                            (RefrigerantType)freonType, dxRefSteps, null, maxPressureDrop,
                                                            outletMode == 0 ? airOutletTempHeater : (double?)null,
                                                            outletMode == 1 ? airOutletTempHeater : 0,
                                                            outletMode == 2 ? (int)airOutletTempHeater : 0,
                                                            circuitsNumber, null, pressureValue, (InspectionSide)inspectionSide,
                                                            (ReserveType)reserveType, reserveValue, "", false, 0, useFlanges, (CalculationLevel)Settings.Default.CalcLevel, Settings.Default.HeatCorrection),
                                        new FreonCoilDimensions((GeometryType)geometryMode,
                                                    heightMode == 1 ? inputtedCoilHeight : 0,
                                                    lengthMode == 1 ? inputtedCoilLength : 0,
                                                    heightMode == 0 ? inputtedCoilHeight : 0,
                                                    lengthMode == 0 ? inputtedCoilLength : 0,
                                                    finPitch,
                                                    foilTypeMode,
                                                    flangeSize,
                                                    connLength,
                                                    null, null, null, null, (CoilType)coilType, casingDepthInput, false, true));

                // Results are read back from coilCooler and coilHeater afterwards rather than from
                // revCoil, so Calculate writes into the two coil objects passed to it.
                Reversible revCoil = new Reversible(coilCooler, coilHeater);
                revCoil.Calculate();

                // Only whether errorCode is nonzero is used below; when both coils fail, the
                // cooler's code is stored here.
                int errorCode = 0;
                if (coilHeater.ErrorInfo.ErrorCode != 0)
                    errorCode = coilHeater.ErrorInfo.ErrorCode;
                if (coilCooler.ErrorInfo.ErrorCode != 0)
                    errorCode = coilCooler.ErrorInfo.ErrorCode;

                // On success the sketch is drawn first, which sets _paskaiciuota, then the result
                // fields are filled and the price stored.
                if (errorCode == 0) {
                    
                    // The sketch resource name comes from the calculated cooler dimensions, not
                    // from SketchCode, which the empty sketch uses.
                    Schema(coilCooler.FreonCoilDimensions.SketchCode);

                    SetResults();
                    // The calculated price times the PriceKoef setting is stored in application
                    // settings. SetDocument reads it back for the price rows, and when PriceKoef
                    // is 0 it blanks those cells.
                    Settings.Default.PrimeCost = coilCooler.FreonResults.CalculatedPrice * Settings.Default.PriceKoef;
                }
                else {
                    var error = (string) Application.Current.Resources.MergedDictionaries[2]["error"];
                    // The message shown is the heater's whenever the heater has an error,
                    // otherwise the cooler's.
                    string errorMessage = coilHeater.ErrorInfo.ErrorCode != 0 ? coilHeater.ErrorInfo.ErrorMessage : coilCooler.ErrorInfo.ErrorMessage;
                    var mDialog = new MessageDialog(error, errorMessage, Left, Top, ActualWidth, ActualHeight, WindowState) {Owner = this};
                    Mouse.OverrideCursor = Cursors.Arrow;
                    mDialog.ShowDialog();
                    Mouse.OverrideCursor = null;
                    // The failed result leaves an empty sketch for the current selections;
                    // _paskaiciuota is left as it was.
                    string koilas = SketchCode();
                    SchemaClear(koilas);
                }
            }
            finally {
                // Clears any override even if parsing or calculation threw, so the wait cursor
                // never sticks.
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Copies calculated values into the result text boxes with current-culture formatting,
        /// heating fields first and then cooling fields, and finally opens the results expander.
        /// </summary>
        private void SetResults() {
            // Capacity is shown in thousands of its calculated unit, for example 12345 becomes
            // "12.3".
            actCapacityResult.Text = (0.001*coilHeater.UsageDataFreon.CoilCapacity).ToString("0.0");
            safetyCapacityResult.Text = coilHeater.UsageDataFreon.CalculatedReserveCapacity.ToString("0.0");
            shrResult.Text = coilHeater.UsageDataFreon.CoilSHR.ToString("0.00");
            airVolFlowRateResult.Text = coilHeater.UsageDataFreon.AirVolFlowrate.ToString("0.0");
            // Inlet air values are the inputs echoed back; outlet values come from the
            // AirParametersOut object the calculation filled.
            airInTempResult.Text = coilHeater.InputData.AirParametersIn.Temperature.Value.ToString("0.0");
            airInRhResult.Text = coilHeater.InputData.AirParametersIn.RelHumidity.Value.ToString("0.0");
            airOutTempResult.Text = coilHeater.InputData.AirParametersOut.Temperature.Value.ToString("0.0");
            airOutRhResult.Text = coilHeater.InputData.AirParametersOut.RelHumidity.Value.ToString("0.0");
            airVelocityResult.Text = coilHeater.FreonResults.AirVelocity.ToString("0.0");
            airPdResult.Text = coilHeater.FreonResults.CalculatedAirDryPressureDrop.ToString("0.0");
            airCondensResult.Text = coilHeater.UsageDataFreon.CondensateFlowRate.ToString("0.0");
            fluidResult.Text = coilHeater.UsageDataFreon.RefrigerantType.ToString();
            // For the heater, fluid inlet is the hot-gas temperature and fluid outlet is
            // refrigerant-cycle Point4.
            fluidInTempResult.Text = coilHeater.UsageDataFreon.HotGasTemperature.ToString("0.0");
            fluidOutTempResult.Text = coilHeater.UsageDataFreon.RefrCycle.Point4.Temperature.ToString("0.0");
            fluidFlowRateResult.Text = coilHeater.UsageDataFreon.FreonMassFlowRate.ToString("0.00");
            fluidPdResult.Text = coilHeater.FreonResults.CalculatedFreonPressureDrop.ToString("0.0");
            fluidVelocityResult.Text = coilHeater.FreonResults.FluidVelocity.ToString("0.00");

            // The cooling fields use the same properties as the heating ones except for the fluid
            // temperatures and the missing refrigerant name field.
            actCapacityResultCooler.Text = (0.001*coilCooler.UsageDataFreon.CoilCapacity).ToString("0.0");
            safetyCapacityResultCooler.Text = coilCooler.UsageDataFreon.CalculatedReserveCapacity.ToString("0.0");
            shrResultCooler.Text = coilCooler.UsageDataFreon.CoilSHR.ToString("0.00");
            airVolFlowRateResultCooler.Text = coilCooler.UsageDataFreon.AirVolFlowrate.ToString("0.0");
            airInTempResultCooler.Text = coilCooler.InputData.AirParametersIn.Temperature.Value.ToString("0.0");
            airInRhResultCooler.Text = coilCooler.InputData.AirParametersIn.RelHumidity.Value.ToString("0.0");
            airOutTempResultCooler.Text = coilCooler.InputData.AirParametersOut.Temperature.Value.ToString("0.0");
            airOutRhResultCooler.Text = coilCooler.InputData.AirParametersOut.RelHumidity.Value.ToString("0.0");
            airVelocityResultCooler.Text = coilCooler.FreonResults.AirVelocity.ToString("0.0");
            airPdResultCooler.Text = coilCooler.FreonResults.CalculatedAirDryPressureDrop.ToString("0.0");
            airCondensResultCooler.Text = coilCooler.UsageDataFreon.CondensateFlowRate.ToString("0.0");
            // For the cooler, fluid inlet and outlet come from cycle points Point5 and Point61.
            fluidInTempResultCooler.Text = coilCooler.UsageDataFreon.RefrCycle.Point5.Temperature.ToString("0.0");
            fluidOutTempResultCooler.Text = coilCooler.UsageDataFreon.RefrCycle.Point61.Temperature.ToString("0.0");
            fluidFlowRateResultCooler.Text = coilCooler.UsageDataFreon.FreonMassFlowRate.ToString("0.00");
            fluidPdResultCooler.Text = coilCooler.FreonResults.CalculatedFreonPressureDrop.ToString("0.0");
            fluidVelocityResultCooler.Text = coilCooler.FreonResults.FluidVelocity.ToString("0.00");

            // The expander is enabled before it is expanded; AnyChanges does the reverse,
            // collapsing and then disabling it.
            resultsExpander.IsEnabled = true;
            resultsExpander.IsExpanded = true;
            // The nomenclature comes from the cooler only; SchemaClear blanks this box when the
            // result is invalidated.
            coilNomenclature.Text = coilCooler.FreonResults.CoilNomenclature;
        }

        /// <summary>
        /// Validates the three input group boxes and the manual circuit count; it returns true only
        /// if all pass.
        /// </summary>
        private bool IvestuDuomenuTikrinimas() {
            // All three checks run into locals before anything is combined, so every empty box in
            // every group is painted red, not just those of the first failing group.
            var kanaluTikrinimas = IvestuDuomenuTikrinimas(coilSketchGroupBox);
            var kapasitetuTikrinimas = IvestuDuomenuTikrinimas(capacitiesGroupBox);
            var dCorrTikrinimas = IvestuDuomenuTikrinimas(availableCorrectioGroupBox);
            // An enabled but empty circuit count shows a warning, focuses the box and fails
            // validation whatever the group results were.
            if (CircuitsValue.IsEnabled && string.IsNullOrEmpty(CircuitsValue.Text)) {
                var warning = (string) Application.Current.Resources.MergedDictionaries[2]["warning"];
                MessageBox.Show((string) Application.Current.Resources.MergedDictionaries[2]["autoCircuiting"],
                                warning, MessageBoxButton.OK,
                                MessageBoxImage.Warning);
                CircuitsValue.Focus();
                return false;
            }

            // The group results are combined only after the circuit check, which has its own
            // message and early return.
            return kanaluTikrinimas && kapasitetuTikrinimas && dCorrTikrinimas;
        }

        /// <summary>
        /// Checks only TextBoxes that are direct children of the Grid that is the group box's
        /// Content. Boxes nested in other panels are not checked, and content that is not a Grid
        /// throws InvalidCastException.
        /// </summary>
        private bool IvestuDuomenuTikrinimas(GroupBox container) {
            var neraTusciu = true;
            // Each box passes the running result through, so one empty box makes the result false
            // for the whole group.
            foreach (TextBox tb in ((Grid) container.Content).Children.OfType<TextBox>()) {
                neraTusciu = TusciuTextBoxuPaieska(neraTusciu, tb);
            }
            return neraTusciu;
        }

        /// <summary>
        /// Paints an enabled, visible, blank box red and returns false; any other box gets its
        /// local Background cleared so its styled background returns. The expression on the flagged
        /// branch evaluates to false whatever neraTusciu was, and a false input stays false.
        /// </summary>
        private static bool TusciuTextBoxuPaieska(bool neraTusciu, TextBox tb) {
            // Disabled or hidden boxes are never flagged, so fields switched off by the mode
            // handlers may stay blank.
            if (string.IsNullOrWhiteSpace(tb.Text) && tb.IsEnabled && tb.IsVisible) {
                tb.Background = Brushes.Red;
                neraTusciu = (neraTusciu ? 0 : 0) != 0;
            }
            else
                tb.ClearValue(BackgroundProperty);
            return neraTusciu;
        }

        /// <summary>
        /// Loads the sketch template named by the calculated sketch code, writes dimensions into
        /// its named TextBlocks, and places it in the sketch host. Unlike SchemaClear, nothing here
        /// catches exceptions, so a missing resource or a missing "Clip" canvas propagates into
        /// Calculate_Click.
        /// </summary>
        private void Schema(string s) {
            // A new Viewbox is parsed on every call; the previous child of sketch is simply
            // replaced.
            Viewbox result = (Viewbox) XamlReader.Load(new XmlTextReader(CoilRes.Resources.GetResource(s)));
            sketch.Child = result;
            // The flag is set as soon as the calculated sketch is placed, before the labels are
            // filled, enabling the change handlers that reset it.
            _paskaiciuota = true;
            DimensionTyping(result, "d1", coilCooler.FreonCoilDimensions.OverallLength.ToString());
            DimensionTyping(result, "d2", coilCooler.FreonCoilDimensions.BottomFlange.ToString());
            DimensionTyping(result, "d2_2", coilCooler.FreonCoilDimensions.TopFlange.ToString());
            DimensionTyping(result, "d3", coilCooler.FreonCoilDimensions.OverallHeight.ToString());
            DimensionTyping(result, "d4", coilCooler.FreonCoilDimensions.FinnedHeight.ToString());
            DimensionTyping(result, "d5", coilCooler.FreonCoilDimensions.FinnedLength.ToString());
            DimensionTyping(result, "d6", coilCooler.FreonCoilDimensions.FlansasKolektorius.ToString());
            DimensionTyping(result, "d7", coilCooler.FreonCoilDimensions.LeftRightFlange.ToString());
            DimensionTyping(result, "d8", coilCooler.FreonCoilDimensions.CasingDepthTotal.ToString());
            DimensionTyping(result, "d9", coilCooler.FreonCoilDimensions.ConnectionLength.ToString());
            DimensionTyping(result, "d10", coilCooler.FreonCoilDimensions.CasingDepthA.ToString());
            DimensionTyping(result, "d11", coilCooler.FreonCoilDimensions.CasingDepthB.ToString());
            DimensionTyping(result, "d12", coilCooler.FreonCoilDimensions.CasingDepthC.ToString());
            DimensionTyping(result, "d13", coilCooler.FreonCoilDimensions.CasingDepthD.ToString());
            DimensionTyping(result, "d14", coilCooler.FreonCoilDimensions.CasingDepthE.ToString());
            DimensionTyping(result, "d15", coilCooler.FreonCoilDimensions.CasingDepthF.ToString());
            DimensionTyping(result, "d16", coilCooler.FreonCoilDimensions.CasingDepthG.ToString());

            DimensionTyping(result, "d17", coilCooler.FreonCoilDimensions.D17.ToString());
            DimensionTyping(result, "d18", coilCooler.FreonCoilDimensions.D18.ToString());
            DimensionTyping(result, "d19", coilCooler.FreonCoilDimensions.D19.ToString());
            DimensionTyping(result, "d20", coilCooler.FreonCoilDimensions.D20.ToString());
            DimensionTyping(result, "d21", coilCooler.FreonCoilDimensions.D21.ToString());
            DimensionTyping(result, "d22", coilCooler.FreonCoilDimensions.D22.ToString());
            DimensionTyping(result, "d23", coilCooler.FreonCoilDimensions.D23.ToString());

            // Each label name maps to one dimension property; DimensionTyping ignores names a
            // template lacks, so templates may carry any subset of d1–d23. "id" is always blanked.
            DimensionTyping(result, "id", string.Empty);
            DimensionTyping(result, "dFlanges", coilCooler.FreonCoilDimensions.CasingDepthWithFlanges.ToString());
            // Flange visibility follows the calculated UsageData.UseFlanges, where SchemaClear
            // follows the flanges combo. The dFlanges label is blanked again even though it was
            // just written.
            if (!coilCooler.UsageData.UseFlanges) {
                foreach (Path child in ((Canvas) result.FindName("Clip")).Children.OfType<Path>()) {
                    if (child.Uid == "flange") {
                        child.Visibility = Visibility.Collapsed;
                    }
                }
                DimensionTyping(result, "dFlanges", string.Empty);
            }
        }

        /// <summary>
        /// Shows the template for the current selections with every dimension label blank, for the
        /// state before or after a calculation. Nothing here changes _paskaiciuota.
        /// </summary>
        private void SchemaClear(string s) {
            // Selection handlers can run during InitializeComponent before the sketch host exists;
            // without it there is nothing to draw into.
            if (sketch == null) return;
            if (coilNomenclature != null) coilNomenclature.Text = string.Empty;
            // Every exception in loading or labelling is swallowed. If the resource for the code
            // cannot be loaded, the previous sketch stays in place.
            try {
                // The code comes from SketchCode, so it reflects the combos as they are now, not
                // the last calculation.
                var result = (Viewbox) XamlReader.Load(new XmlTextReader(CoilRes.Resources.GetResource(s)));
                sketch.Child = result;


                // All labels that Schema fills are blanked, so no number from an earlier result
                // survives on the empty sketch.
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
                DimensionTyping(result, "d15", string.Empty);
                DimensionTyping(result, "d16", string.Empty);
                DimensionTyping(result, "d17", string.Empty);
                DimensionTyping(result, "d18", string.Empty);
                DimensionTyping(result, "d19", string.Empty);
                DimensionTyping(result, "d20", string.Empty);
                DimensionTyping(result, "d21", string.Empty);
                DimensionTyping(result, "d22", string.Empty);
                DimensionTyping(result, "d23", string.Empty);
                DimensionTyping(result, "id", string.Empty);
                DimensionTyping(result, "dFlanges", string.Empty);
                // Without a calculation, flange paths are hidden according to the flanges combo
                // selection.
                if (flanges.SelectedItem == flangesNo) {
                    foreach (Path child in ((Canvas) result.FindName("Clip")).Children.OfType<Path>()) {
                        if (child.Uid == "flange") {
                            child.Visibility = Visibility.Collapsed;
                        }
                    }
                }
            }
            catch (Exception) {}
        }

        /// <summary>
        /// Builds a separate copy of the calculated sketch for the printed report. A WPF element
        /// can have only one parent, and the on-screen Viewbox is already the child of sketch. It
        /// fills the same labels as Schema, does not touch _paskaiciuota or the window, and returns
        /// the Viewbox.
        /// </summary>
        public Viewbox KoiloKodasOutside(string s) {
            // Uses the same resource lookup as Schema; the caller passes the cooler's calculated
            // sketch code.
            var sketchTemp = (Viewbox) XamlReader.Load(new XmlTextReader(CoilRes.Resources.GetResource(s)));

            DimensionTyping(sketchTemp, "d1", coilCooler.FreonCoilDimensions.OverallLength.ToString());
            DimensionTyping(sketchTemp, "d2", coilCooler.FreonCoilDimensions.BottomFlange.ToString());
            DimensionTyping(sketchTemp, "d2_2", coilCooler.FreonCoilDimensions.TopFlange.ToString());
            DimensionTyping(sketchTemp, "d3", coilCooler.FreonCoilDimensions.OverallHeight.ToString());
            DimensionTyping(sketchTemp, "d4", coilCooler.FreonCoilDimensions.FinnedHeight.ToString());
            DimensionTyping(sketchTemp, "d5", coilCooler.FreonCoilDimensions.FinnedLength.ToString());
            DimensionTyping(sketchTemp, "d6", coilCooler.FreonCoilDimensions.FlansasKolektorius.ToString());
            DimensionTyping(sketchTemp, "d7", coilCooler.FreonCoilDimensions.LeftRightFlange.ToString());
            DimensionTyping(sketchTemp, "d8", coilCooler.FreonCoilDimensions.CasingDepthTotal.ToString());
            DimensionTyping(sketchTemp, "d9", coilCooler.FreonCoilDimensions.ConnectionLength.ToString());
            DimensionTyping(sketchTemp, "d10", coilCooler.FreonCoilDimensions.CasingDepthA.ToString());
            DimensionTyping(sketchTemp, "d11", coilCooler.FreonCoilDimensions.CasingDepthB.ToString());
            DimensionTyping(sketchTemp, "d12", coilCooler.FreonCoilDimensions.CasingDepthC.ToString());
            DimensionTyping(sketchTemp, "d13", coilCooler.FreonCoilDimensions.CasingDepthD.ToString());
            DimensionTyping(sketchTemp, "d14", coilCooler.FreonCoilDimensions.CasingDepthE.ToString());
            DimensionTyping(sketchTemp, "d15", coilCooler.FreonCoilDimensions.CasingDepthF.ToString());
            DimensionTyping(sketchTemp, "d16", coilCooler.FreonCoilDimensions.CasingDepthG.ToString());

            DimensionTyping(sketchTemp, "d17", coilCooler.FreonCoilDimensions.D17.ToString());
            DimensionTyping(sketchTemp, "d18", coilCooler.FreonCoilDimensions.D18.ToString());
            DimensionTyping(sketchTemp, "d19", coilCooler.FreonCoilDimensions.D19.ToString());
            DimensionTyping(sketchTemp, "d20", coilCooler.FreonCoilDimensions.D20.ToString());
            DimensionTyping(sketchTemp, "d21", coilCooler.FreonCoilDimensions.D21.ToString());
            DimensionTyping(sketchTemp, "d22", coilCooler.FreonCoilDimensions.D22.ToString());
            DimensionTyping(sketchTemp, "d23", coilCooler.FreonCoilDimensions.D23.ToString());

            DimensionTyping(sketchTemp, "id", String.Empty);
            DimensionTyping(sketchTemp, "dFlanges", coilCooler.FreonCoilDimensions.CasingDepthWithFlanges.ToString());
            // The cast assumes the template contains a Canvas named "Clip"; a template without it
            // throws here.
            Canvas c = (Canvas) sketchTemp.FindName("Clip");
            // Every path on the canvas is stroked black for print, whatever stroke the template
            // defines.
            foreach (Path child in c.Children.OfType<Path>()) {
                child.Stroke = Brushes.Black;
            }
            // Flange paths and the flange depth label are hidden when the calculated coil has no
            // flanges, as in Schema.
            if (!coilCooler.UsageData.UseFlanges) {
                foreach (Path child in c.Children.OfType<Path>()) {
                    if (child.Uid == "flange") {
                        child.Visibility = Visibility.Collapsed;
                    }
                }
                DimensionTyping(sketchTemp, "dFlanges", string.Empty);
            }
            return sketchTemp;
        }

        /// <summary>
        /// Replaces the content of the named TextBlock with a single Run of the given text; an
        /// empty string clears it.
        /// </summary>
        private static void DimensionTyping(Viewbox result, string textBlockName, string newText) {
            var tb = (TextBlock) result.FindName(textBlockName);
            // A template without the named element is skipped silently, so callers can request
            // names a template does not have.
            if (tb == null) return;
            // Clearing Inlines and adding a Run replaces any formatted runs the template had, so
            // the new text takes the block's own formatting.
            var run = new Run(newText);
            tb.Inlines.Clear();
            tb.Inlines.Add(run);
        }

        /// <summary>
        /// Matches key presses against a fixed key sequence and shows a notification when the whole
        /// sequence has been typed.
        /// </summary>
        private void Window_KeyDown(object sender, KeyEventArgs e) {
            // Key names are appended as Key.ToString gives them. Letter keys add one letter, while
            // keys such as LeftShift add a longer name that breaks the prefix and resets.
            _easter += e.Key.ToString();
            const string magicCode = "TRALIWALI";
            // Longer than the code means it cannot match any more, so the buffer resets.
            if (_easter.Length > magicCode.Length) {
                _easter = string.Empty;
                return;
            }
            // Any buffer that is not a prefix resets. For example, "TRA" is kept, but "TRAX"
            // empties the buffer.
            if (_easter != magicCode.Substring(0, _easter.Length)) {
                _easter = string.Empty;
                return;
            }
            // A valid but incomplete prefix is kept and waits for the next key.
            if (_easter != magicCode) return;
            _easter = string.Empty;
            // The buffer is emptied before the notification opens, so the sequence must be typed
            // in full again to repeat it.
            var notification = new NotificationWindow("a", "egg");
            notification.Show();
        }

        /// <summary>
        /// Switches the casing depth box between a fixed localized label and free integer entry.
        /// </summary>
        private void CasingDepth_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (casingDepthValue == null) return;
            // The standard label is shown in a disabled box. Calculate_Click reads this box with
            // int.TryParse, so a non-numeric label arrives as casing depth 0.
            if (casingDepth.SelectedItem == standardDepth) {
                casingDepthValue.Text = (string) Application.Current.Resources.MergedDictionaries[2]["standard"];
                casingDepthValue.IsEnabled = false;
            }
            // Custom depth sets an integer mask and clears the label so the user starts from an
            // empty field, which validation flags red until filled.
            if (casingDepth.SelectedItem == customDepth) {
                numericTextBox.TextBoxMaskBehavior.SetMask(casingDepthValue, numericTextBox.MaskType.Integer);
                casingDepthValue.Text = string.Empty;
                casingDepthValue.IsEnabled = true;
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e) {
            coilLengthValue.Focus();
        }

        /// <summary>
        /// Applies coil-type rules for inspection side, flange size and the flanges option, then
        /// redraws the empty sketch, since the type is part of the sketch code.
        /// </summary>
        private void CoilTypeValue_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (inspectSide == null) return;
            // Types M2 to M5 allow only inspection side 1. A selection on side 2 is moved to side
            // 1 before that item is disabled.
            if (coilTypeValue.SelectedItem != DXM1) {
                if (coilTypeValue.SelectedItem == DXM2 || coilTypeValue.SelectedItem == DXM3 ||
                    coilTypeValue.SelectedItem == DXM4 || coilTypeValue.SelectedItem == DXM5) {
                    is2.IsEnabled = false;
                    if (inspectSide.SelectedItem == is2) inspectSide.SelectedItem = is1;
                }
                else
                    is2.IsEnabled = true;
            }
            else
                is2.IsEnabled = true;

            // CWT and CDE lock the flange combo without changing its value; Calculate_Click forces
            // 40 for them anyway.
            if (coilTypeValue.SelectedItem == DXM1CWT || coilTypeValue.SelectedItem == DXM1CDE) {
                topbottomFlangeValue.IsEnabled = false;
            }
            else {
                // Casing housing locks the flange combo and shows 40, the value Calculate_Click
                // uses for it.
                if (coilTypeValue.SelectedItem == DXM1CasingHousing) {
                    topbottomFlangeValue.IsEnabled = false;
                    topbottomFlangeValue.SelectedValue = 40;
                }
                else {
                    // Other types re-enable the flange and reset it to index 2, but only in
                    // finned-height mode, matching CoilHeight_SelectionChanged.
                    if (coilHeightType.SelectedItem == finnedHeight) {
                        topbottomFlangeValue.IsEnabled = true;
                        topbottomFlangeValue.SelectedIndex = 2;
                    }
                }
            }

            // Casing housing always uses flanges, so the combo is locked on yes.
            if (coilTypeValue.SelectedItem == DXM1CasingHousing) {
                flanges.IsEnabled = false;
                flanges.SelectedItem = flangesYes;
            }
            else {
                // Leaving casing housing resets flanges to no only when the combo was locked, so a
                // user's own choice on other types is kept.
                if (!flanges.IsEnabled) {
                    flanges.IsEnabled = true;
                    flanges.SelectedItem = flangesNo;
                }
            }

            // The sketch code depends on coil type and inspection side, both possibly changed
            // above.
            string koilas = SketchCode();
            SchemaClear(koilas);
        }

        /// <summary>
        /// Loaded can fire again whenever the host re-enters the visual tree, for example when its
        /// expander reopens. A calculated sketch is kept, and otherwise the empty sketch is
        /// redrawn.
        /// </summary>
        private void Sketch_Loaded(object sender, RoutedEventArgs e) {
            if (_paskaiciuota) return;
            string koilas = SketchCode();
            SchemaClear(koilas);
        }

        /// <summary>
        /// Builds the sketch resource name from the combos as "dx-model-variant-steps-side". For
        /// example, M2 with circuit configuration index 1 on side 1 gives
        /// "dx-m2-cxx-2steps-il-is1". A combo whose selection matches no branch adds nothing,
        /// leaving two dashes next to each other.
        /// </summary>
        private string SketchCode() {
     
                // The same code also names the resources Schema loads, so every combination
                // produced here must exist in CoilRes.
                var koilas = new StringBuilder();
                koilas.Append("dx");
                koilas.Append("-");
                // All four M1 variants share the "m1" model part and differ only in the next part.
                if (coilTypeValue.SelectedItem == DXM1 || coilTypeValue.SelectedItem == DXM1CDE ||
                    coilTypeValue.SelectedItem == DXM1CWT || coilTypeValue.SelectedItem == DXM1CasingHousing) {
                    koilas.Append("m1");
                }
                else if (coilTypeValue.SelectedItem == DXM2) {
                    koilas.Append("m2");
                }
                else if (coilTypeValue.SelectedItem == DXM3) {
                    koilas.Append("m3");
                }
                else if (coilTypeValue.SelectedItem == DXM4) {
                    koilas.Append("m4");
                }
                else if (coilTypeValue.SelectedItem == DXM5) {
                    koilas.Append("m5");
                }
                koilas.Append("-");

                // Only CWT and CDE have their own variant part; every other type, including casing
                // housing, uses "cxx".
                if (coilTypeValue.SelectedItem == DXM1CWT) {
                    koilas.Append("cwt");
                }
                else if (coilTypeValue.SelectedItem == DXM1CDE) {
                    koilas.Append("cde");
                }
                else {
                    koilas.Append("cxx");
                }
                koilas.Append("-");

                // The step count in each name matches how many step capacity boxes
                // EnableStepsCapacities enables for that index, apart from index 0, which enables
                // one box for "1step".
                switch (circuitsConfiguration.SelectedIndex) {
                    case 0:
                        koilas.Append("1step-rc");
                        break;
                    case 1:
                        koilas.Append("2steps-il");
                        break;
                    case 2:
                        koilas.Append("2steps-fc");
                        break;
                    case 3:
                        koilas.Append("3steps-il");
                        break;
                    case 4:
                        koilas.Append("4steps-mc");
                        break;
                    case 5:
                        koilas.Append("6steps-mc");
                        break;
                }

                koilas.Append("-");
                // Only sides 1 and 2 have a part; no selection leaves the name ending in a dash.
                if (inspectSide.SelectedItem == is1) {
                    koilas.Append("is1");
                }
                else if (inspectSide.SelectedItem == is2) {
                    koilas.Append("is2");
                }
                return koilas.ToString();
        }

        /// <summary>
        /// Recomputes the circuit-count options for the manual circuiting mode from rows and
        /// height. The result is either a list to choose from or an empty, editable combo with a
        /// warning.
        /// </summary>
        private void AvailableCircuitCalc() {
            // Only outlet mode 2 (rows and circuits) uses this list; other modes leave
            // CircuitsValue as it is.
            if (outletParameter.SelectedIndex != 2) return;
            
            if (coilHeightValue == null) return;
            // A missing height or row count leaves no options but no warning; the circuit check in
            // validation still stops a calculation.
            if (string.IsNullOrEmpty(coilHeightValue.Text) || string.IsNullOrEmpty(airOutlTempCapacityRowsValueCooler.Text)) {
                CircuitsValue.ItemsSource = new List<int>();
                return;
            }

            if (outletParameter.SelectedIndex != 2) {
                CircuitsValue.ItemsSource = new List<int>();
            }
            else {
                // int.Parse relies on the integer mask that mode 2 puts on the rows box; text that
                // is not an integer throws.
                int tempRows = int.Parse(airOutlTempCapacityRowsValueCooler.Text);
                var coiltype = coilTypeValue.SelectedIndex;
                var hMode = coilHeightType.SelectedIndex;
                int tubesPerHeight;
                // The entered height is read as overall or finned according to hMode below.
                int h = int.Parse(coilHeightValue.Text);

                int flangeSize;
                int.TryParse(topbottomFlangeValue.Text, out flangeSize);

                // Standard heights from 180 to 1590 in steps of 30; step, taken as the first
                // difference, is 30.
                int[] std = {180, 210, 240, 270, 300, 330, 360, 390, 420, 450, 480, 510, 540, 570, 600, 630, 660, 690, 720, 750, 780, 810, 840, 870, 900, 930, 960, 990, 1020, 1050, 1080, 1110, 1140, 1170, 1200, 1230, 1260, 1290, 1320, 1350, 1380, 1410, 1440, 1470, 1500, 1530, 1560, 1590};
                int step = std[1] - std[0];

                // With no flange chosen, for example in overall-height mode where the combo is
                // cleared, CoilDimensions.GetFlangeSelected supplies one from h and the standard
                // list.
                if (flangeSize == 0)
                    flangeSize = CoilDimensions.GetFlangeSelected(h, std);

                // The forced 40 flange for the M1 casing variants is applied after the fallback,
                // as in Calculate_Click.
                if (coiltype == (int)CoilType.M1_CWT || coiltype == (int)CoilType.M1_CDE || coiltype == (int)CoilType.M1_CH) flangeSize = 40;
                // Overall height is first matched to a standard overall height, then reduced to
                // finned height with the same flange top and bottom. Integer division by 30 gives
                // tubes per height; if the finned height comes back as 600, that is 20 tubes.
                if (hMode == 0) {
                    tubesPerHeight = CoilDimensions.GetFinnedHeight(CoilDimensions.GetOverallHeightSelected(h, std), flangeSize, flangeSize) / step;
                }
                else {
                    // A finned height is passed with the standard list directly; a result that is
                    // not a multiple of 30 is truncated by the integer division.
                    tubesPerHeight = CoilDimensions.GetFinnedHeight(h, std) / step;
                }
                // The helper's TotalCircuits for the row count and tube count become the
                // selectable circuit counts.
                var circuitCounts = CommonCoilCalculation.HydraulicWaterCircuits(tempRows, tubesPerHeight).TotalCircuits;
                
                // With no valid count the combo becomes editable and empty so a number can be
                // typed; the warning uses the same text as validation.
                if (circuitCounts.Count == 0) {
                    CircuitsValue.ItemsSource = new List<int>();
                    CircuitsValue.IsEditable = true;
                    var warning = (string) Application.Current.Resources.MergedDictionaries[2]["warning"];
                    MessageBox.Show((string) Application.Current.Resources.MergedDictionaries[2]["autoCircuiting"],
                                    warning, MessageBoxButton.OK,
                                    MessageBoxImage.Warning);
                    CircuitsValue.Focus();
                    return;
                }
                // Valid counts replace the list, select the first and disable typing, so only
                // listed counts can be chosen.
                CircuitsValue.ItemsSource = circuitCounts;
                CircuitsValue.SelectedIndex = 0;
                CircuitsValue.IsEditable = false;
            }
        }
        /// <summary>
        /// Blocks typed input containing any non-digit character, so only digits are accepted by
        /// typing.
        /// </summary>
        private void NoOfCircuitsValue_PreviewTextInput(object sender, TextCompositionEventArgs e) {
            var regex = new Regex("[^0-9]+"); //regex that matches disallowed text
            // The pattern matches any run of non-digits; Handled is set only when it matches, so
            // digit input is left alone.
            if (regex.IsMatch(e.Text)) {
                e.Handled = regex.IsMatch(e.Text);
            }
        }

        /// <summary>
        /// Sets masks and ranges on both outlet boxes for the chosen outlet mode and enables the
        /// matching circuit controls. It then rebuilds the circuit list, since mode 2 is the only
        /// mode that uses it.
        /// </summary>
        private void OutletParameter_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (airOutlTempCapacityRowsValueCooler == null) return;
            // Mode 0: values from −40 to 60 with decimals, capacity circuiting and the manual item
            // disabled. Selection moves to index 0 before item 1 is disabled, so a disabled item
            // never stays selected.
            if (outletParameter.SelectedIndex == 0) {
                // Item 1 of circByCapacityMode is the capacity circuiting option read by
                // Calculate_Click.
                var capacityComboBoxItem = (ComboBoxItem) circByCapacityMode.Items[1];
                circByCapacityMode.SelectedIndex = 0;
                capacityComboBoxItem.IsEnabled = false;
                numericTextBox.TextBoxMaskBehavior.SetMinimumValue(airOutlTempCapacityRowsValueCooler, -40);
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(airOutlTempCapacityRowsValueCooler, 60);
                numericTextBox.TextBoxMaskBehavior.SetMask(airOutlTempCapacityRowsValueCooler, numericTextBox.MaskType.Decimal);
                numericTextBox.TextBoxMaskBehavior.SetMinimumValue(airOutlTempCapacityRowsValueHeater, -40);
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(airOutlTempCapacityRowsValueHeater, 60);
                numericTextBox.TextBoxMaskBehavior.SetMask(airOutlTempCapacityRowsValueHeater, numericTextBox.MaskType.Decimal);
                CircuitsValue.IsEnabled = false;
                comboBoxItemManual.IsEnabled = false;
                circByCapacityMode.SelectedIndex = 0;
            }
            else if (outletParameter.SelectedIndex == 1) {
                // Mode 1: values from 0 to 3000 with decimals; capacity circuiting and the manual
                // item become available, and the circuit count stays disabled.
                var capacityComboBoxItem = (ComboBoxItem) circByCapacityMode.Items[1];
                capacityComboBoxItem.IsEnabled = true;
                numericTextBox.TextBoxMaskBehavior.SetMinimumValue(airOutlTempCapacityRowsValueCooler, 0);
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(airOutlTempCapacityRowsValueCooler, 3000);
                numericTextBox.TextBoxMaskBehavior.SetMask(airOutlTempCapacityRowsValueCooler, numericTextBox.MaskType.Decimal);
                numericTextBox.TextBoxMaskBehavior.SetMinimumValue(airOutlTempCapacityRowsValueHeater, 0);
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(airOutlTempCapacityRowsValueHeater, 3000);
                numericTextBox.TextBoxMaskBehavior.SetMask(airOutlTempCapacityRowsValueHeater, numericTextBox.MaskType.Decimal);
                CircuitsValue.IsEnabled = false;
                comboBoxItemManual.IsEnabled = true;
            }
            else if (outletParameter.SelectedIndex == 2) {
                // Mode 2: integers from 1 to 12, no capacity circuiting, and the circuit count
                // enabled so validation checks it.
                var capacityComboBoxItem = (ComboBoxItem) circByCapacityMode.Items[1];
                circByCapacityMode.SelectedIndex = 0;
                capacityComboBoxItem.IsEnabled = false;
                numericTextBox.TextBoxMaskBehavior.SetMinimumValue(airOutlTempCapacityRowsValueCooler, 1);
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(airOutlTempCapacityRowsValueCooler, 12);
                numericTextBox.TextBoxMaskBehavior.SetMask(airOutlTempCapacityRowsValueCooler, numericTextBox.MaskType.Integer);
                numericTextBox.TextBoxMaskBehavior.SetMinimumValue(airOutlTempCapacityRowsValueHeater, 1);
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(airOutlTempCapacityRowsValueHeater, 12);
                numericTextBox.TextBoxMaskBehavior.SetMask(airOutlTempCapacityRowsValueHeater, numericTextBox.MaskType.Integer);
                CircuitsValue.IsEnabled = true;
            }
            // Runs after the mode change; for modes 0 and 1 AvailableCircuitCalc returns at once.
            AvailableCircuitCalc();
        }

        private void OnKeyDownHandlerDecimal(object sender, KeyEventArgs e) {
        }

        /// <summary>
        /// Depth-first search of the visual tree. It returns d itself if d is a TextBox, otherwise
        /// the first TextBox among its descendants in child order, or null when there is none or d
        /// is null.
        /// </summary>
        private TextBox FindTextBox(DependencyObject d) {
            var textBox = d as TextBox;
            // Recursion goes only into elements that are not already a TextBox, so a TextBox's own
            // template is not searched.
            if (d != null && textBox == null) {
                int count = VisualTreeHelper.GetChildrenCount(d);

                for (int i = 0; i < count; i++) {
                    textBox = FindTextBox(VisualTreeHelper.GetChild(d, i));
                    if (textBox != null) break;
                }
            }

            return textBox;
        }

        /// <summary>
        /// Any height text change may change the tube count and so the available circuits.
        /// </summary>
        private void CoilHeight_ValueChanged(object sender, TextChangedEventArgs e) {
            AvailableCircuitCalc();
        }

        /// <summary>
        /// Keeps the cooler and heater outlet boxes equal and, in mode 2, limits the row count.
        /// Empty or non-numeric text parses as 0 and is written back as "0", while 7, 9, 11,
        /// negatives and anything over 12 become 1; typing 9 shows 1 in both boxes.
        /// </summary>
        private void AirOutlTempCapacityRowsValue_TextChanged(object sender, TextChangedEventArgs e) {
            // Only in rows mode are the values restricted and copied; in modes 0 and 1 the two
            // boxes keep independent values.
            if (outletParameter.SelectedIndex == 2) {
                int tempRows;
                // The sender may be either box, so the value is taken from whichever one changed.
                int.TryParse(((TextBox)sender).Text, out tempRows);
                if (tempRows < 0 || tempRows == 7 || tempRows == 9 || tempRows == 11 || tempRows > 12) {
                    tempRows = 1;
                }
                // Both boxes are written, so the coil is calculated with the same row count for
                // both duties.
                airOutlTempCapacityRowsValueCooler.Text = tempRows.ToString();
                airOutlTempCapacityRowsValueHeater.Text = tempRows.ToString();
            }
            AvailableCircuitCalc();
        }

        /// <summary>
        /// Opens the file through the shell's associated application. The name is relative to the
        /// process's current directory.
        /// </summary>
        private void Help_Click(object sender, RoutedEventArgs e) {
            Process.Start("manual.pdf");
        }

        /// <summary>
        /// Lets the window be moved by dragging its surface when no control has handled the click.
        /// </summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e) {
            base.OnMouseLeftButtonDown(e);
            // DragMove throws unless the left button is down, so it is called only for a press.
            if (e.ButtonState == MouseButtonState.Pressed) DragMove();
        }

        /// <summary>
        /// Saves the current inputs to last/rc.acoil under the application folder when the window
        /// closes. File.Create needs that folder to exist.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e) {
            //Automatic save on close
            IssaugomFaila(AppDomain.CurrentDomain.BaseDirectory + "last/rc.acoil");
        }

        /// <summary>
        /// Builds the printable report. It reads project details from settings.xml, lays out
        /// header, duty, sketch and coil tables in a new FlowDocument, writes them through a
        /// paginator into an in-memory XPS document, and wraps everything in a new Report in rp. It
        /// reads coilCooler and coilHeater, so a calculation must have run.
        /// </summary>
        private void SetDocument() {
            var fr = new FileStream(AppDomain.CurrentDomain.BaseDirectory + "settings.xml", FileMode.Open, FileAccess.Read, FileShare.None);
            var settings = new StreamReader(fr).ReadToEnd();
            fr.Close();
            var readSideSettings = new XmlDocument();
            readSideSettings.LoadXml(settings);
            XmlNode projectName = readSideSettings["root"]["report"]["name"]["value"];
            XmlNode projectNote = readSideSettings["root"]["report"]["notes"]["value"];
            XmlNode projectOfferText = readSideSettings["root"]["report"]["offer"]["value"];
            XmlNode projectReference = readSideSettings["root"]["report"]["reference"]["value"];

            // A blank project name is replaced by the Windows user name in memory only;
            // settings.xml is not written back.
            if (string.IsNullOrWhiteSpace(projectName.InnerText)) projectName.InnerText = Environment.UserName;
            //Creation of a temporary document (using system assets - for adequate fonts)
            ResourceDictionary resources = Application.Current.Resources.MergedDictionaries[2];

            // The package lives in a MemoryStream and is registered in PackageStore under a fixed
            // URI, which XpsDocument uses to resolve it.
            var pkgDoc = Package.Open(new MemoryStream(), FileMode.Create, FileAccess.ReadWrite);
            // The same URI is used on every report, so a registration left by the previous report
            // is removed before this one is added.
            var uriDoc = new Uri("pack://InMemoryDocument.xps");
            try {
                PackageStore.RemovePackage(uriDoc);
            }
            catch (Exception) {
                throw;
            }
            // PackageStore.AddPackage throws if the URI is already registered, which is why
            // RemovePackage runs first.
            PackageStore.AddPackage(uriDoc, pkgDoc);
            // Fast compression is used here; the full report uses its own URI and no compression.
            var doc = new XpsDocument(pkgDoc, CompressionOption.Fast, uriDoc.AbsoluteUri);
            var writer = XpsDocument.CreateXpsDocumentWriter(doc);
            // 793.70 by 1122.52 device-independent pixels is A4 at 96 per inch (210 mm / 25.4 × 96
            // ≈ 793.7). The column width equals the page width, so content flows in one column.
            FlowDocument = new FlowDocument { PageWidth = 793.7007874015748, PageHeight = 1122.51968503937 };
            FlowDocument.ColumnWidth = FlowDocument.PageWidth;
            // 0.7 inch at 96 per inch gives 67.2 left and right; top is 78.2 and bottom 40.
            FlowDocument.PagePadding = new Thickness(0.7 * 96, 78.2, 0.7 * 96, 40);
            // Calibri is requested with Times New Roman as the fallback font family.
            FontFamily font = new FontFamily("Calibri, Times New Roman");

            const int fontSize = 12;

            //Table with production data
            var headerTable = new Table { Margin = new Thickness(0, 5, 0, 0), FontFamily = font, FontSize = fontSize, CellSpacing = 0 };
            //Creation of columns
            for (int i = 0; i < 7; i++) {
                // Seven fixed-width columns hold label, value and unit pairs across the header
                // rows.
                headerTable.Columns.Add(new TableColumn());
            }
            // The column widths sum to 680, which fits inside the page width less the 134.4 of
            // side padding.
            headerTable.Columns[0].Width = new GridLength(85);
            headerTable.Columns[1].Width = new GridLength(110);
            headerTable.Columns[2].Width = new GridLength(85);
            headerTable.Columns[3].Width = new GridLength(200);
            headerTable.Columns[4].Width = new GridLength(100);
            headerTable.Columns[5].Width = new GridLength(60);
            headerTable.Columns[6].Width = new GridLength(40);
            // Every table here has one row group; rows are addressed through RowGroups[0].
            headerTable.RowGroups.Add(new TableRowGroup());

            // Each row is added and then fetched as the last row, so later cell indices refer to
            // this row.
            headerTable.RowGroups[0].Rows.Add(new TableRow());
            // Cell Name values set in this method are removed again by the full report before the
            // two documents are merged.
            TableRow currentRow = headerTable.RowGroups[0].Rows[headerTable.RowGroups[0].Rows.Count - 1];
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resources["repDate"].ToString()))));
            currentRow.Cells[0].Name = "repDate";
            // The date is today's date in the current culture's short format, not the calculation
            // time.
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(DateTime.Today.ToShortDateString()))));
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resources["repReference"].ToString()))));
            currentRow.Cells[2].Name = "repReference";
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(coilCooler.FreonResults.AccountingCode))));
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resources["repPrice"].ToString()))));
            currentRow.Cells[4].Name = "repPrice";
            // The price is the stored PrimeCost rounded to 2 decimals away from zero, for example
            // 1234.565 becomes 1234.57.
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(Math.Round(Settings.Default.PrimeCost, 2, MidpointRounding.AwayFromZero).ToString()))));
            // With a zero price factor the price value cells are emptied; the labels stay.
            if (Settings.Default.PriceKoef == 0) currentRow.Cells[5].Blocks.Clear();
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resources["repEuro"].ToString()))));
            currentRow.Cells[6].Name = "repEuro";

            headerTable.RowGroups[0].Rows.Add(new TableRow());
            currentRow = headerTable.RowGroups[0].Rows[headerTable.RowGroups[0].Rows.Count - 1];
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resources["repOffer"].ToString()))));
            currentRow.Cells[0].Name = "repOffer";
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(projectOfferText.InnerText))));
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resources["repSelectionNo"].ToString()))));
            currentRow.Cells[2].Name = "repSelectionNo";
            // The selection number is a level prefix ("p" or "s", empty for any other level) plus
            // ReferenceNo padded to five digits, for example s00042. ReportGenerator_Click
            // increments it just before calling here.
            var calcMode = string.Empty;
            switch ((CalculationLevel)Settings.Default.CalcLevel) {
                case CalculationLevel.PreSelection:
                    calcMode = "p";
                    break;
                case CalculationLevel.Selection:
                    calcMode = "s";
                    break;
            }
            // The number matches the file name ReportGenerator_Click saved for this report.
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(calcMode + Settings.Default.ReferenceNo.ToString("00000")))));

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resources["repDiscount"].ToString()))));
            currentRow.Cells[4].Name = "repDiscount";
            currentRow.Cells[4].FontWeight = FontWeights.DemiBold;
            // The discount is printed as stored; the value cell is emptied when the price factor
            // is 0.
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(Settings.Default.Discount.ToString()))));
            if (Settings.Default.PriceKoef == 0) currentRow.Cells[5].Blocks.Clear();
            currentRow.Cells[5].FontWeight = FontWeights.DemiBold;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run("[%]"))));
            currentRow.Cells[6].FontWeight = FontWeights.DemiBold;


            // The third row holds the project author, a notice chosen from the calculated cooler,
            // and the price after discount.
            headerTable.RowGroups[0].Rows.Add(new TableRow());
            currentRow = headerTable.RowGroups[0].Rows[headerTable.RowGroups[0].Rows.Count - 1];
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resources["repWorkOut"].ToString()))));
            currentRow.Cells[0].Name = "repWorkOut";
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(projectName.InnerText))));
            // The notice cell spans columns 2 and 3, so this row has only six cells and the
            // discounted price sits at index 4.
            currentRow.Cells.Add(new TableCell());
            currentRow.Cells[2].ColumnSpan = 2;
            // Branches are checked in order and only the first match adds a notice. CWT without
            // flanges above 2.2 gets the insulation notice, and any non-CDE type with flanges
            // above 2.2 gets the sealing one.
            if (coilCooler.CoilDimensions.CoilType == CoilType.M1_CWT && coilCooler.FreonResults.AirVelocity > 2.2 && !coilCooler.UsageData.UseFlanges) {
                currentRow.Cells[2].Blocks.Add(new Paragraph(new Run(resources["warnDropElimAndInsulation"].ToString())));
                    currentRow.Cells[2].Name = "warnDropElimAndInsulation";
                    currentRow.Cells[2].FontStyle = FontStyles.Italic;
                    currentRow.Cells[2].TextAlignment = TextAlignment.Left;
            }
            else if (coilCooler.CoilDimensions.CoilType != CoilType.M1_CDE && coilCooler.FreonResults.AirVelocity > 2.2 && coilCooler.UsageData.UseFlanges) {
                currentRow.Cells[2].Blocks.Add(new Paragraph(new Run(resources["warnDropElimAndSealing"].ToString())));
                    currentRow.Cells[2].Name = "warnDropElimAndSealing";
                    currentRow.Cells[2].FontStyle = FontStyles.Italic;
                    currentRow.Cells[2].TextAlignment = TextAlignment.Left;
            }
            else if (coilCooler.CoilDimensions.CoilType != CoilType.M1_CDE && coilCooler.FreonResults.AirVelocity > 2.2 && !coilCooler.UsageData.UseFlanges) {
                currentRow.Cells[2].Blocks.Add(new Paragraph(new Run(resources["warnDropElim"].ToString())));
                    currentRow.Cells[2].Name = "warnDropElim";
                    currentRow.Cells[2].FontStyle = FontStyles.Italic;
            }
            else if (coilCooler.CoilDimensions.CoilType == CoilType.M1_CDE || coilCooler.CoilDimensions.CoilType == CoilType.M1_CWT) {
                currentRow.Cells[2].Blocks.Add(new Paragraph(new Run(resources["repNoteInsulationCW"].ToString())));
                    currentRow.Cells[2].Name = "repNoteInsulationCW";
                    currentRow.Cells[2].FontStyle = FontStyles.Italic;
            }
            else if (coilCooler.CoilDimensions.CoilType != CoilType.M1_CDE && coilCooler.UsageData.UseFlanges) {
                currentRow.Cells[2].Blocks.Add(new Paragraph(new Run(resources["warnSealing"].ToString())));
                    currentRow.Cells[2].Name = "warnSealing";
                    currentRow.Cells[2].FontStyle = FontStyles.Italic;
            }
            // The price label sits in cell 3, after the two-column notice.
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resources["repPrice"].ToString()))));
            currentRow.Cells[3].Name = "repPrice";
            currentRow.Cells[3].FontWeight = FontWeights.DemiBold;
            // Price after discount is PrimeCost × 0.01 × (100 − Discount); for example, 1000 with
            // a discount of 15 gives 850.
            var price = Settings.Default.PrimeCost*0.01*(100 - Settings.Default.Discount);
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(Math.Round(price, 2, MidpointRounding.AwayFromZero).ToString()))));
            // As in the first two rows, a zero price factor empties the value but keeps the label.
            if (Settings.Default.PriceKoef == 0) currentRow.Cells[4].Blocks.Clear();
            currentRow.Cells[4].FontWeight = FontWeights.DemiBold;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resources["repEuro"].ToString()))));
            currentRow.Cells[5].Name = "repEuro";
            currentRow.Cells[5].FontWeight = FontWeights.DemiBold;

            // Unless showPrice in settings.xml is "yes" in any letter case, the three price value
            // cells are emptied. A missing showPrice element throws.
            if (readSideSettings["root"]["report"]["showPrice"].InnerText.ToLower() != "yes") {
                headerTable.RowGroups[0].Rows[0].Cells[5].Blocks.Clear();
                headerTable.RowGroups[0].Rows[1].Cells[5].Blocks.Clear();
                headerTable.RowGroups[0].Rows[2].Cells[4].Blocks.Clear();
            }

            // Duty table with a label column, a description column, a heating value, a cooling
            // value and a unit column.
            var moduleParamTable = new Table { Margin = new Thickness(0), FontFamily = font, FontSize = fontSize, CellSpacing = 5 };
            for (int i = 0; i < 5; i++) {
                moduleParamTable.Columns.Add(new TableColumn());
            }
            // The widths sum to 640; CellSpacing 5 adds space between cells.
            moduleParamTable.Columns[0].Width = new GridLength(110);
            moduleParamTable.Columns[1].Width = new GridLength(245);
            moduleParamTable.Columns[2].Width = new GridLength(100);
            moduleParamTable.Columns[3].Width = new GridLength(90);
            moduleParamTable.Columns[4].Width = new GridLength(95);
            moduleParamTable.RowGroups.Add(new TableRowGroup());

            //Air heading
            moduleParamTable.RowGroups[0].Rows.Add(new TableRow());
            // Rows here are taken by fixed index, so each must be added in exactly this order.
            currentRow = moduleParamTable.RowGroups[0].Rows[0];
            currentRow.FontWeight = FontWeights.DemiBold;
            // An empty cell spanning two columns pushes the headings over the two value columns.
            currentRow.Cells.Add(new TableCell());
            // The heating heading comes before the cooling heading, matching the
            // heater-then-cooler order of every value row.
            currentRow.Cells[0].ColumnSpan = 2;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resources["repHeating"].ToString()))));
            currentRow.Cells[1].Name = "repHeating";
            currentRow.Cells[1].TextAlignment = TextAlignment.Right;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resources["repCooling"].ToString()))));
            currentRow.Cells[2].Name = "repCooling";
            currentRow.Cells[2].TextAlignment = TextAlignment.Right;

            // Capacities are divided by 1000 and rounded to 1 decimal, as in SetResults.
            moduleParamTable.RowGroups[0].Rows.Add(new TableRow());
            currentRow = moduleParamTable.RowGroups[0].Rows[1];
            currentRow.FontWeight = FontWeights.DemiBold;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resources["repAir"].ToString()))));
            currentRow.Cells[0].Name = "repAir";
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resources["repActCapacity"].ToString()))));
            currentRow.Cells[1].Name = "repActCapacity";
            currentRow.Cells.Add(new TableCell());
            // The heater's capacity goes in the first value column, the cooler's in the second.
            currentRow.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(0.001*coilHeater.UsageDataFreon.CoilCapacity, 1, MidpointRounding.AwayFromZero).ToString())));
            currentRow.Cells[2].TextAlignment = TextAlignment.Right;
            currentRow.Cells.Add(new TableCell());
            currentRow.Cells[3].Blocks.Add(new Paragraph(new Run(Math.Round(0.001*coilCooler.UsageDataFreon.CoilCapacity, 1, MidpointRounding.AwayFromZero).ToString())));
            currentRow.Cells[3].TextAlignment = TextAlignment.Right;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resources["repkW"].ToString()))));
            currentRow.Cells[4].Name = "repkW";

            // The first cell of this row spans 10 rows in column 0. In the rows below, the first
            // cell added therefore lands in column 1, which is why their labels are Cells[0] yet
            // line up with this row's description.
            moduleParamTable.RowGroups[0].Rows.Add(new TableRow());
            currentRow = moduleParamTable.RowGroups[0].Rows[2];
            currentRow.Cells.Add(new TableCell());
            // The span covers this row and the nine that follow, ending before the refrigerant
            // row, which uses column 0 again.
            currentRow.Cells[0].RowSpan = 10;
            currentRow.Cells.Add(new TableCell());
                currentRow.Cells[1].Blocks.Add(new Paragraph(new Run(resources["repSafetySurfCapacity"].ToString())));
                currentRow.Cells[1].Name = "repSafetySurfCapacity";
            
            currentRow.Cells.Add(new TableCell());
            // Reserve is shown as surface reserve / capacity reserve, each rounded to 1 decimal,
            // for example "10.5 / 8.2".
            currentRow.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(coilHeater.UsageDataFreon.CalculatedReserveSurface, 1, MidpointRounding.AwayFromZero) + " / " + Math.Round(coilHeater.UsageDataFreon.CalculatedReserveCapacity, 1, MidpointRounding.AwayFromZero))));
            currentRow.Cells[2].TextAlignment = TextAlignment.Right;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(Math.Round(coilCooler.UsageDataFreon.CalculatedReserveSurface, 1, MidpointRounding.AwayFromZero) + " / " + Math.Round(coilCooler.UsageDataFreon.CalculatedReserveCapacity, 1, MidpointRounding.AwayFromZero)))));
            currentRow.Cells[3].TextAlignment = TextAlignment.Right;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run("[%]"))));

            // From here until the refrigerant row, cell indices are one less than the visual
            // column because of the row span above.
            moduleParamTable.RowGroups[0].Rows.Add(new TableRow());
            currentRow = moduleParamTable.RowGroups[0].Rows[3];
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resources["repShr"].ToString()))));
            currentRow.Cells[0].Name = "repShr";
            currentRow.Cells.Add(new TableCell());
            // Ratios keep 2 decimals, as in the result field.
            currentRow.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(coilHeater.UsageDataFreon.CoilSHR, 2, MidpointRounding.AwayFromZero).ToString())));
            currentRow.Cells[1].TextAlignment = TextAlignment.Right;
            currentRow.Cells.Add(new TableCell());
            currentRow.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(coilCooler.UsageDataFreon.CoilSHR, 2, MidpointRounding.AwayFromZero).ToString())));
            currentRow.Cells[2].TextAlignment = TextAlignment.Right;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(string.Empty))));

            moduleParamTable.RowGroups[0].Rows.Add(new TableRow());
            currentRow = moduleParamTable.RowGroups[0].Rows[4];
            currentRow.FontWeight = FontWeights.DemiBold;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resources["repAirFlowRate"].ToString()))));
            currentRow.Cells[0].Name = "repAirFlowRate";
            currentRow.Cells.Add(new TableCell());
            // Air flow is rounded to whole units.
            currentRow.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(coilHeater.UsageDataFreon.AirVolFlowrate, 0, MidpointRounding.AwayFromZero).ToString())));
            currentRow.Cells[1].TextAlignment = TextAlignment.Right;
            currentRow.Cells.Add(new TableCell());
            currentRow.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(coilCooler.UsageDataFreon.AirVolFlowrate, 0, MidpointRounding.AwayFromZero).ToString())));
            currentRow.Cells[2].TextAlignment = TextAlignment.Right;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resources["repAirFlowDimens"].ToString()))));
            currentRow.Cells[3].Name = "repAirFlowDimens";

            moduleParamTable.RowGroups[0].Rows.Add(new TableRow());
            currentRow = moduleParamTable.RowGroups[0].Rows[5];
            currentRow.FontWeight = FontWeights.DemiBold;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resources["repInletTemp"].ToString()))));
            currentRow.Cells[0].Name = "repInletTemp";
            currentRow.Cells.Add(new TableCell());
            // The nullable temperature is cast to double; a null value would throw here.
            currentRow.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round((double) coilHeater.InputData.AirParametersIn.Temperature, 1, MidpointRounding.AwayFromZero).ToString())));
            currentRow.Cells[1].TextAlignment = TextAlignment.Right;
            currentRow.Cells.Add(new TableCell());
            currentRow.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round((double) coilCooler.InputData.AirParametersIn.Temperature, 1, MidpointRounding.AwayFromZero).ToString())));
            currentRow.Cells[2].TextAlignment = TextAlignment.Right;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run("[°C]"))));

            moduleParamTable.RowGroups[0].Rows.Add(new TableRow());
            currentRow = moduleParamTable.RowGroups[0].Rows[6];
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resources["repInletRh"].ToString()))));
            currentRow.Cells[0].Name = "repInletRh";
            currentRow.Cells.Add(new TableCell());
            currentRow.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round((double) coilHeater.InputData.AirParametersIn.RelHumidity, 1, MidpointRounding.AwayFromZero).ToString())));
            currentRow.Cells[1].TextAlignment = TextAlignment.Right;
            currentRow.Cells.Add(new TableCell());
            currentRow.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round((double) coilCooler.InputData.AirParametersIn.RelHumidity, 1, MidpointRounding.AwayFromZero).ToString())));
            currentRow.Cells[2].TextAlignment = TextAlignment.Right;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run("[%]"))));

            moduleParamTable.RowGroups[0].Rows.Add(new TableRow());
            currentRow = moduleParamTable.RowGroups[0].Rows[7];
            currentRow.FontWeight = FontWeights.DemiBold;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resources["repOutletTemp"].ToString()))));
            currentRow.Cells[0].Name = "repOutletTemp";
            currentRow.Cells.Add(new TableCell());
            currentRow.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round((double) coilHeater.InputData.AirParametersOut.Temperature, 1, MidpointRounding.AwayFromZero).ToString())));
            currentRow.Cells[1].TextAlignment = TextAlignment.Right;
            currentRow.Cells.Add(new TableCell());
            currentRow.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round((double) coilCooler.InputData.AirParametersOut.Temperature, 1, MidpointRounding.AwayFromZero).ToString())));
            currentRow.Cells[2].TextAlignment = TextAlignment.Right;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run("[°C]"))));

            moduleParamTable.RowGroups[0].Rows.Add(new TableRow());
            currentRow = moduleParamTable.RowGroups[0].Rows[8];
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resources["repOutletRh"].ToString()))));
            currentRow.Cells[0].Name = "repOutletRh";
            currentRow.Cells.Add(new TableCell());
            currentRow.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round((double) coilHeater.InputData.AirParametersOut.RelHumidity, 1, MidpointRounding.AwayFromZero).ToString())));
            currentRow.Cells[1].TextAlignment = TextAlignment.Right;
            currentRow.Cells.Add(new TableCell());
            currentRow.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round((double) coilCooler.InputData.AirParametersOut.RelHumidity, 1, MidpointRounding.AwayFromZero).ToString())));
            currentRow.Cells[2].TextAlignment = TextAlignment.Right;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run("[%]"))));

            moduleParamTable.RowGroups[0].Rows.Add(new TableRow());
            currentRow = moduleParamTable.RowGroups[0].Rows[9];
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resources["repActAirVel"].ToString()))));
            currentRow.Cells[0].Name = "repActAirVel";
            currentRow.Cells.Add(new TableCell());
            currentRow.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(coilHeater.FreonResults.AirVelocity, 1, MidpointRounding.AwayFromZero).ToString())));
            currentRow.Cells[1].TextAlignment = TextAlignment.Right;
            currentRow.Cells.Add(new TableCell());
            currentRow.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(coilCooler.FreonResults.AirVelocity, 1, MidpointRounding.AwayFromZero).ToString())));
            currentRow.Cells[2].TextAlignment = TextAlignment.Right;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resources["repVelDimens"].ToString()))));
            currentRow.Cells[3].Name = "repVelDimens";

            moduleParamTable.RowGroups[0].Rows.Add(new TableRow());
            currentRow = moduleParamTable.RowGroups[0].Rows[10];
            // The heater shows only dry pressure drop; the cooler shows wet / dry.
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resources["repPresDropWetDry"].ToString()))));
            currentRow.Cells[0].Name = "repPresDropWetDry";
            currentRow.Cells.Add(new TableCell());
            currentRow.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(coilHeater.FreonResults.CalculatedAirDryPressureDrop, 0, MidpointRounding.AwayFromZero).ToString())));
            currentRow.Cells[1].TextAlignment = TextAlignment.Right;
            currentRow.Cells.Add(new TableCell());
            // Both drops are rounded to whole pascals and joined with " / ".
            currentRow.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(coilCooler.FreonResults.CalculatedAirWetPressureDrop, 0, MidpointRounding.AwayFromZero) + " / " +
                                                                 Math.Round(coilCooler.FreonResults.CalculatedAirDryPressureDrop, 0, MidpointRounding.AwayFromZero))));
            currentRow.Cells[2].TextAlignment = TextAlignment.Right;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resources["repPascal"].ToString()))));
            currentRow.Cells[3].Name = "repPascal";

            moduleParamTable.RowGroups[0].Rows.Add(new TableRow());
            currentRow = moduleParamTable.RowGroups[0].Rows[11];
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resources["repCondWater"].ToString()))));
            currentRow.Cells[0].Name = "repCondWater";
            currentRow.Cells.Add(new TableCell());
            // Condensate for the heater is always printed as 0; only the cooler's calculated value
            // is used.
            currentRow.Cells[1].Blocks.Add(new Paragraph(new Run("0")));
            currentRow.Cells[1].TextAlignment = TextAlignment.Right;
            currentRow.Cells.Add(new TableCell());
            currentRow.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(coilCooler.UsageDataFreon.CondensateFlowRate, 1, MidpointRounding.AwayFromZero).ToString())));
            currentRow.Cells[2].TextAlignment = TextAlignment.Right;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resources["repCondDimens"].ToString()))));
            currentRow.Cells[3].Name = "repCondDimens";

            // The refrigerant row sits in column 0, since the ten-row span has ended.
            moduleParamTable.RowGroups[0].Rows.Add(new TableRow());
            currentRow = moduleParamTable.RowGroups[0].Rows[12];
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resources["repRefrigerant"].ToString()))));
            currentRow.Cells[0].Name = "repRefrigerant";
            currentRow.Cells[0].FontWeight = FontWeights.DemiBold;
            currentRow.Cells.Add(new TableCell());
            // The refrigerant name comes from the cooler; both coils were built with the same
            // refrigerant index.
            currentRow.Cells[1].Blocks.Add(new Paragraph(new Run(coilCooler.UsageDataFreon.RefrigerantType.ToString())));

            // This row starts a second spanning cell, six rows high, so the refrigerant-side rows
            // below again start in column 1.
            moduleParamTable.RowGroups[0].Rows.Add(new TableRow());
            currentRow = moduleParamTable.RowGroups[0].Rows[13];
            currentRow.FontWeight = FontWeights.DemiBold;
            // The span is six rows though only five refrigerant rows follow; the remaining span
            // falls after the last row.
            currentRow.Cells.Add(new TableCell());
            // Only this row uses five cells, with separate heater and cooler pressure columns like
            // the capacity row.
            currentRow.Cells[0].RowSpan = 6;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resources["repCondEvapPres"].ToString()))));
            currentRow.Cells[1].Name = "repCondEvapPres";
            currentRow.Cells.Add(new TableCell());
            // The heater column shows the pressure at cycle point Point3ss and the cooler column
            // the pressure at Point6ss.
            currentRow.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(coilHeater.UsageDataFreon.RefrCycle.Point3ss.Pressure, 1, MidpointRounding.AwayFromZero).ToString())));
            currentRow.Cells[2].TextAlignment = TextAlignment.Right;
            currentRow.Cells.Add(new TableCell());
            currentRow.Cells[3].Blocks.Add(new Paragraph(new Run(Math.Round(coilCooler.UsageDataFreon.RefrCycle.Point6ss.Pressure, 1, MidpointRounding.AwayFromZero).ToString())));
            currentRow.Cells[3].TextAlignment = TextAlignment.Right;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resources["repEvapPresDim"].ToString()))));
            currentRow.Cells[4].Name = "repEvapPresDim";

            moduleParamTable.RowGroups[0].Rows.Add(new TableRow());
            currentRow = moduleParamTable.RowGroups[0].Rows[14];
            currentRow.FontWeight = FontWeights.DemiBold;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resources["repCondTemp"].ToString()))));
            currentRow.Cells[0].Name = "repCondTemp";
            currentRow.Cells.Add(new TableCell());
            // The subcooling shown after each temperature is read from the text boxes when the
            // report is made, not from the calculated coil, and formatted with "0.#"; 5 prints as
            // 5 and 5.25 as 5.3.
            currentRow.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(coilHeater.UsageDataFreon.RefrCycle.Point3ss.Temperature, 1, MidpointRounding.AwayFromZero) + " / " +
                                                                 double.Parse(subCoolValueHeater.Text).ToString("0.#"))));
            currentRow.Cells[1].TextAlignment = TextAlignment.Right;
            currentRow.Cells.Add(new TableCell());
            currentRow.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(coilCooler.UsageDataFreon.RefrCycle.Point3ss.Temperature, 1, MidpointRounding.AwayFromZero) + " / " +
                                                                 double.Parse(subCoolValueCooler.Text).ToString("0.#"))));
            currentRow.Cells[2].TextAlignment = TextAlignment.Right;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run("[°C]"))));

            // The evaporation row leaves the heater cell empty, since only the cooler has an
            // evaporation temperature.
            moduleParamTable.RowGroups[0].Rows.Add(new TableRow());
            currentRow = moduleParamTable.RowGroups[0].Rows[15];
            currentRow.FontWeight = FontWeights.DemiBold;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resources["repEvapTemp"].ToString()))));
            currentRow.Cells[0].Name = "repEvapTemp";
            currentRow.Cells.Add(new TableCell());
            // The empty cell keeps the cooler value in the cooling column.
            currentRow.Cells.Add(new TableCell());
            currentRow.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(coilCooler.UsageDataFreon.RefrCycle.Point6ss.Temperature, 1, MidpointRounding.AwayFromZero) + " / " +
                                                                 double.Parse(superHeatValueCooler.Text).ToString("0.#"))));
            currentRow.Cells[2].TextAlignment = TextAlignment.Right;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run("[°C]"))));

            moduleParamTable.RowGroups[0].Rows.Add(new TableRow());
            currentRow = moduleParamTable.RowGroups[0].Rows[16];
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resources["repRefrFlowRate"].ToString()))));
            currentRow.Cells[0].Name = "repRefrFlowRate";
            currentRow.Cells.Add(new TableCell());
            currentRow.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(coilHeater.UsageDataFreon.FreonMassFlowRate, 2, MidpointRounding.AwayFromZero).ToString())));
            currentRow.Cells[1].TextAlignment = TextAlignment.Right;
            currentRow.Cells.Add(new TableCell());
            currentRow.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(coilCooler.UsageDataFreon.FreonMassFlowRate, 2, MidpointRounding.AwayFromZero).ToString())));
            currentRow.Cells[2].TextAlignment = TextAlignment.Right;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resources["repRefrFlowDim"].ToString()))));
            currentRow.Cells[3].Name = "repRefrFlowDim";

            moduleParamTable.RowGroups[0].Rows.Add(new TableRow());
            currentRow = moduleParamTable.RowGroups[0].Rows[17];
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resources["repActFluidVel"].ToString()))));
            currentRow.Cells[0].Name = "repActFluidVel";
            currentRow.Cells.Add(new TableCell());
            currentRow.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(coilHeater.FreonResults.FluidVelocity, 1, MidpointRounding.AwayFromZero).ToString())));
            currentRow.Cells[1].TextAlignment = TextAlignment.Right;
            currentRow.Cells.Add(new TableCell());
            currentRow.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(coilCooler.FreonResults.FluidVelocity, 1, MidpointRounding.AwayFromZero).ToString())));
            currentRow.Cells[2].TextAlignment = TextAlignment.Right;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resources["repVelDimens"].ToString()))));
            currentRow.Cells[3].Name = "repVelDimens";


            // Three-column table with the sketch heading, the coil code and the distributor code.
            var paramsTable = new Table { Margin = new Thickness(0, 5, 0, 0), FontFamily = font, FontSize = fontSize, CellSpacing = 5 };
            for (int i = 0; i < 3; i++) {
                paramsTable.Columns.Add(new TableColumn());
            }
            paramsTable.Columns[0].Width = new GridLength(110);
            paramsTable.Columns[1].Width = new GridLength(90);
            paramsTable.Columns[2].Width = new GridLength(450);

            paramsTable.RowGroups.Add(new TableRowGroup());

            paramsTable.RowGroups[0].Rows.Add(new TableRow());
            currentRow = paramsTable.RowGroups[0].Rows[0];
            currentRow.FontWeight = FontWeights.DemiBold;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resources["repSketch"].ToString()))));
            currentRow.Cells[0].Name = "repSketch";
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resources["repCoilCode"].ToString()))));
            currentRow.Cells[1].Name = "repCoilCode";
            // The nomenclature comes from the cooler's results, the same value shown in
            // coilNomenclature.
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(coilCooler.FreonResults.CoilNomenclature))));
            currentRow.Cells[2].FontWeight = FontWeights.Normal;

            paramsTable.RowGroups[0].Rows.Add(new TableRow());
            currentRow = paramsTable.RowGroups[0].Rows[1];
            // An empty first cell keeps the distributor label in column 1 under the coil code
            // label.
            currentRow.Cells.Add(new TableCell());
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resources["repDistributor"].ToString()))));
            currentRow.Cells[1].Name = "repDistributor";
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(coilCooler.FreonResults.DistributorCode))));

            // The sketch is a separate paragraph, centered between the tables.
            var coilSchemaParagraph = new Paragraph { Margin = new Thickness(0), TextAlignment = TextAlignment.Center };
            var coilSchemaUIC = new InlineUIContainer();
            // KoiloKodasOutside returns a new Viewbox, because the on-screen sketch cannot also be
            // a child of the document.
            var sketchTemp = KoiloKodasOutside(coilCooler.FreonCoilDimensions.SketchCode);
            // The size limits keep the scaled drawing inside the printable width and a fixed
            // height.
            sketchTemp.MaxWidth = 675;
            sketchTemp.MaxHeight = 380;
            coilSchemaUIC.Child = sketchTemp;
            coilSchemaParagraph.Inlines.Add(coilSchemaUIC);
           

            //CoilParameters
            var coilParamTable = new Table { Margin = new Thickness(0, 5, 0, 0), FontFamily = font, FontSize = fontSize, CellSpacing = 5 };

            // Five columns: label, value, second label, right-aligned value and unit.
            for (int i = 0; i < 5; i++) {
                coilParamTable.Columns.Add(new TableColumn());
            }
            coilParamTable.Columns[0].Width = new GridLength(110);
            coilParamTable.Columns[1].Width = new GridLength(260);
            coilParamTable.Columns[2].Width = new GridLength(195);
            coilParamTable.Columns[3].Width = new GridLength(45);
            coilParamTable.Columns[4].Width = new GridLength(30);

            // Rows are added and then taken as the last row, so this table can have rows inserted
            // without renumbering.
            coilParamTable.RowGroups.Add(new TableRowGroup());
            coilParamTable.RowGroups[0].Rows.Add(new TableRow());
            currentRow = coilParamTable.RowGroups[0].Rows[coilParamTable.RowGroups[0].Rows.Count - 1];
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resources["repTechnFeatures"].ToString()))));
            currentRow.Cells[0].Name = "repTechnFeatures";
            currentRow.Cells[0].ColumnSpan = 4;

            coilParamTable.RowGroups[0].Rows.Add(new TableRow());
            currentRow = coilParamTable.RowGroups[0].Rows[coilParamTable.RowGroups[0].Rows.Count - 1];
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resources["repInlet"].ToString()))));
            currentRow.Cells[0].Name = "repInlet";
            // The inlet text is "plain end " plus the connection; every "_" is preceded by ″ and a
            // final ″ is added, so "A_B" becomes "plain end A″_B″".
            string inlet = "plain end " + coilCooler.FreonCoilDimensions.InletConnection;
            // Only the inlet gets these marks; the outlet below is printed as given.
            inlet = inlet.Replace("_", "″_");
            inlet += "″";
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(inlet))));
            currentRow.Cells[1].FontWeight = FontWeights.DemiBold;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resources["repWeight"].ToString()))));
            currentRow.Cells[2].Name = "repWeight";
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(Math.Round(coilCooler.FreonResults.CoilWeight, 1, MidpointRounding.AwayFromZero).ToString()))));
            currentRow.Cells[3].TextAlignment = TextAlignment.Right;
            currentRow.Cells[3].FontWeight = FontWeights.DemiBold;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resources["repWeightDimens"].ToString()))));
            currentRow.Cells[4].Name = "repWeightDimens";

            coilParamTable.RowGroups[0].Rows.Add(new TableRow());
            currentRow = coilParamTable.RowGroups[0].Rows[coilParamTable.RowGroups[0].Rows.Count - 1];
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resources["repOutlet"].ToString()))));
            currentRow.Cells[0].Name = "repOutlet";
            // The outlet connection is printed without added marks.
            string outlet = "plain end " + coilCooler.FreonCoilDimensions.OutletConnection;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(outlet))));
            currentRow.Cells[1].FontWeight = FontWeights.DemiBold;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resources["repFreonMass"].ToString()))));
            currentRow.Cells[2].Name = "repFreonMass";
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(Math.Round(coilCooler.FreonResults.FreonMass, 1, MidpointRounding.AwayFromZero).ToString()))));
            currentRow.Cells[3].TextAlignment = TextAlignment.Right;
            currentRow.Cells[3].FontWeight = FontWeights.DemiBold;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resources["repWeightDimens"].ToString()))));
            currentRow.Cells[4].Name = "repWeightDimens";

            coilParamTable.RowGroups[0].Rows.Add(new TableRow());
            currentRow = coilParamTable.RowGroups[0].Rows[coilParamTable.RowGroups[0].Rows.Count - 1];
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resources["repTubesManifold"].ToString()))));
            currentRow.Cells[0].Name = "repTubesManifold";
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run("Cu"))));
            currentRow.Cells[1].FontWeight = FontWeights.DemiBold;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resources["repIntVolume"].ToString()))));
            currentRow.Cells[2].Name = "repIntVolume";
            // The internal volume is the sum of all values in CoilInternalVolume.
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(Math.Round(coilCooler.FreonResults.CoilInternalVolume.Sum(), 1, MidpointRounding.AwayFromZero).ToString()))));
            currentRow.Cells[3].TextAlignment = TextAlignment.Right;
            currentRow.Cells[3].FontWeight = FontWeights.DemiBold;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resources["repIntVolumeDimens"].ToString()))));
            currentRow.Cells[4].Name = "repIntVolumeDimens";

            coilParamTable.RowGroups[0].Rows.Add(new TableRow());
            currentRow = coilParamTable.RowGroups[0].Rows[coilParamTable.RowGroups[0].Rows.Count - 1];
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resources["repFines"].ToString()))));
            currentRow.Cells[0].Name = "repFines";
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run("Al"))));
            currentRow.Cells[1].FontWeight = FontWeights.DemiBold;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resources["repExchSurface"].ToString()))));
            currentRow.Cells[2].Name = "repExchSurface";
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(Math.Round(coilCooler.FreonCoilDimensions.TotalSurfaceArea, 1, MidpointRounding.AwayFromZero).ToString()))));
            currentRow.Cells[3].TextAlignment = TextAlignment.Right;
            currentRow.Cells[3].FontWeight = FontWeights.DemiBold;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resources["repExchSurfaceDimens"].ToString()))));
            currentRow.Cells[4].Name = "repExchSurfaceDimens";

            coilParamTable.RowGroups[0].Rows.Add(new TableRow());
            currentRow = coilParamTable.RowGroups[0].Rows[coilParamTable.RowGroups[0].Rows.Count - 1];
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resources["repFrame"].ToString()))));
            currentRow.Cells[0].Name = "repFrame";
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run("FeZn"))));
            currentRow.Cells[1].FontWeight = FontWeights.DemiBold;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resources["repMaxAllPress"].ToString()))));
            currentRow.Cells[2].Name = "repMaxAllPress";
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(coilCooler.UsageData.MaxAllowedPressure.ToString()))));
            currentRow.Cells[3].TextAlignment = TextAlignment.Right;
            currentRow.Cells[3].FontWeight = FontWeights.DemiBold;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resources["repMaxAllPressDimens"].ToString()))));
            currentRow.Cells[4].Name = "repMaxAllPressDimens";

            coilParamTable.RowGroups[0].Rows.Add(new TableRow());
            currentRow = coilParamTable.RowGroups[0].Rows[coilParamTable.RowGroups[0].Rows.Count - 1];
            // The flange label and size appear only for a coil calculated with flanges; otherwise
            // two empty cells keep the columns aligned.
            if (coilCooler.UsageData.UseFlanges) {
                currentRow.Cells.Add(new TableCell(new Paragraph(new Run("flanges"))));
                currentRow.Cells[0].Name = "flanges";
                currentRow.Cells.Add(new TableCell(new Paragraph(new Run(coilCooler.CoilDimensions.Flange.ToString()))));
                currentRow.Cells[1].FontWeight = FontWeights.DemiBold;
            }
            else {
                // The empty cells keep the minimum and maximum temperature label in column 2.
                currentRow.Cells.Add(new TableCell());
                currentRow.Cells.Add(new TableCell());
            }
            // Minimum and maximum allowed temperatures come from the cooler's usage data and are
            // joined with " / ".
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(resources["repMinMaxTemp"].ToString()))));
            currentRow.Cells[2].Name = "repMinMaxTemp";
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(coilCooler.UsageData.MinAllowedTemperature + " / " + coilCooler.UsageData.MaxAllowedTemperature))));
            currentRow.Cells[3].TextAlignment = TextAlignment.Right;
            currentRow.Cells[3].FontWeight = FontWeights.DemiBold;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run("[°C]"))));


            // Three identical separators, each a paragraph with a 0.5 bottom border and font size
            // 1, so it prints as a thin rule. Separate instances are needed because one block
            // cannot belong to two places in a document.
            var regularSpaceBlock = new Paragraph { Margin = new Thickness(0, 2, 0, 2), Padding = new Thickness(0), BorderThickness = new Thickness(0, 0, 0, 0.5), BorderBrush = Brushes.Black, FontSize = 1 };
            var spaceBlock = new Paragraph { Margin = new Thickness(0, 2, 0, 2), Padding = new Thickness(0), BorderThickness = new Thickness(0, 0, 0, 0.5), BorderBrush = Brushes.Black, FontSize = 1 };
            var schemaSpaceBlock = new Paragraph { Margin = new Thickness(0, 2, 0, 2), Padding = new Thickness(0), BorderThickness = new Thickness(0, 0, 0, 0.5), BorderBrush = Brushes.Black, FontSize = 1 };

            // The block order here is the printed order: header, separator, duty table, separator,
            // code table, sketch, separator, coil table.
            FlowDocument.Blocks.Add(headerTable);
            FlowDocument.Blocks.Add(spaceBlock);
            FlowDocument.Blocks.Add(moduleParamTable);
            FlowDocument.Blocks.Add(regularSpaceBlock);
            FlowDocument.Blocks.Add(paramsTable);
            FlowDocument.Blocks.Add(coilSchemaParagraph);
            FlowDocument.Blocks.Add(schemaSpaceBlock);
            FlowDocument.Blocks.Add(coilParamTable);

            // HeaderedFlowDocumentPaginator wraps the flow document for the XPS writer and the
            // Report window.
            var paginator = new HeaderedFlowDocumentPaginator(FlowDocument);

            // Writing fills the in-memory XPS package; rp then gets the document, the paginator
            // and the FlowDocument.
            writer.Write(paginator);
            // The FlowDocument is passed on as well, so FullReportGenerator_Click can take it from
            // rp to merge.
            rp = new Report(doc, paginator, FlowDocument, this);
        }

        /// <summary>
        /// Opens the report details dialog modally with this window passed in.
        /// </summary>
        private void ProjectDetails(object sender, ExecutedRoutedEventArgs e) {
            new reportDetails(this).ShowDialog();
        }

        /// <summary>
        /// Loads the inspection side drawing from a pack resource each time the tooltip loads,
        /// giving a new Viewbox each time.
        /// </summary>
        private void InspSideToolTipLoaded(object sender, RoutedEventArgs e) {
            // The relative pack URI names an assembly component; a missing resource throws here.
            var result = (Viewbox) XamlReader.Load(new XmlTextReader(Application.GetResourceStream(new Uri("AlmeTix;component/Resources/inspectionsides.xaml", UriKind.Relative)).Stream));
            inspSide.Child = result;
        }

        /// <summary>
        /// Sets the maximum of both flow boxes for the chosen unit; 90000, 25 and 25000 all equal
        /// 90000 after the conversion in Calculate_Click. The text already entered is not
        /// converted.
        /// </summary>
        private void FlowRateDimensions_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (flowRateValueCooler == null) return;
            if (flowRateDimensions.SelectedIndex == 0) {
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(flowRateValueHeater, 90000);
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(flowRateValueCooler, 90000);
            }
            else if (flowRateDimensions.SelectedIndex == 1) {
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(flowRateValueHeater, 25);
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(flowRateValueCooler, 25);
            }
            else if (flowRateDimensions.SelectedIndex == 2) {
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(flowRateValueHeater, 25000);
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(flowRateValueCooler, 25000);
            }
        }

        /// <summary>
        /// Length limits for the two length modes: 385–2600 for index 0 and 240–2429 for index 1.
        /// </summary>
        private void CoilLengthType_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (coilLengthValue == null) return;
            if (coilLengthType.SelectedIndex == 0) {
                numericTextBox.TextBoxMaskBehavior.SetMinimumValue(coilLengthValue, 385);
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(coilLengthValue, 2600);
            }
            else if (coilLengthType.SelectedIndex == 1) {
                numericTextBox.TextBoxMaskBehavior.SetMinimumValue(coilLengthValue, 240);
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(coilLengthValue, 2429);
            }
        }

        /// <summary>
        /// Inspection side is part of the sketch code, so the empty sketch is redrawn.
        /// </summary>
        private void InspectSide_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            // Skipped while the window is not yet loaded, when SelectionChanged can fire during
            // InitializeComponent.
            if (!IsLoaded) return;
            var koilas = SketchCode();
            SchemaClear(koilas);
        }

        /// <summary>
        /// Changing flanges redraws the empty sketch, which hides or shows the flange paths
        /// according to this combo.
        /// </summary>
        private void Flanges_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (!IsLoaded) return;
            var koilas = SketchCode();
            SchemaClear(koilas);
        }

        /// <summary>
        /// The heater and cooler boxes copy into each other only while the other is blank, so an
        /// existing entry is never overwritten.
        /// </summary>
        private void FlowRateValueHeater_LostFocus(object sender, RoutedEventArgs e) {
            if (string.IsNullOrWhiteSpace(flowRateValueCooler.Text)) flowRateValueCooler.Text = flowRateValueHeater.Text;
        }
        /// <summary>
        /// Same rule in the other direction; Calculate_PreviewMouseLeftButtonDown raises LostFocus
        /// so this runs before a calculation reads the boxes.
        /// </summary>
        private void FlowRateValueCooler_LostFocus(object sender, RoutedEventArgs e) {
            if (string.IsNullOrWhiteSpace(flowRateValueHeater.Text)) flowRateValueHeater.Text = flowRateValueCooler.Text;
        }

        /// <summary>
        /// Condensing temperatures mirror in the same blank-only way.
        /// </summary>
        private void CondensingTempValueHeater_LostFocus(object sender, RoutedEventArgs e) {
            if (string.IsNullOrWhiteSpace(condensingTempValueCooler.Text)) condensingTempValueCooler.Text = condensingTempValueHeater.Text;
        }

        /// <summary>
        /// Mirrors cooler condensing temperature into a blank heater box.
        /// </summary>
        private void CondensingTempValueCooler_LostFocus(object sender, RoutedEventArgs e) {
            if (string.IsNullOrWhiteSpace(condensingTempValueHeater.Text)) condensingTempValueHeater.Text = condensingTempValueCooler.Text;
        }

        /// <summary>
        /// Subcooling mirrors in the same blank-only way.
        /// </summary>
        private void SubCoolValueHeater_LostFocus(object sender, RoutedEventArgs e) {
            if (string.IsNullOrWhiteSpace(subCoolValueCooler.Text)) subCoolValueCooler.Text = subCoolValueHeater.Text;
        }

        /// <summary>
        /// Mirrors cooler subcooling into a blank heater box.
        /// </summary>
        private void SubCoolValueCooler_LostFocus(object sender, RoutedEventArgs e) {
            if (string.IsNullOrWhiteSpace(subCoolValueHeater.Text)) subCoolValueHeater.Text = subCoolValueCooler.Text;
        }

        /// <summary>
        /// Each report advances the reference number and saves the inputs to the history folder
        /// under the new number, the one the report prints. Consecutive reports therefore never
        /// overwrite each other's history file.
        /// </summary>
        private void ReportGenerator_Click(object sender, RoutedEventArgs e) {
            // The history file path is built from the application folder, so running from another
            // current directory does not move it.
            var path = AppDomain.CurrentDomain.BaseDirectory;
            // The "5_" prefix groups these files; OldBtn_Click passes 5 and ReversibleSaver to
            // RetrieveCalc to list the same kind of history.
            const string dir = "CalcHistory/5_";
            // Incrementing the settings property first means the file name and the printed
            // selection number use the new value; 41 becomes 42 and the file is
            // CalcHistory/5_00042.
            var refno = ++Settings.Default.ReferenceNo;
            // The file is written before settings are saved. If writing fails, the increment is
            // not persisted, though the in-memory value already changed.
            IssaugomFaila(path + dir + refno.ToString("00000"));
            // Persisting the counter keeps numbering across restarts.
            Settings.Default.Save();
            // SetDocument needs coilCooler and coilHeater from a previous calculation; without
            // one, it throws.
            SetDocument();
            rp.Show();
        }

        /// <summary>
        /// Gives the star-sized share of width to whichever expanders are open.
        /// </summary>
        private void Expanded_or_collapsed(object sender, RoutedEventArgs e) {
            if (resultsExpander == null || sketchExpander == null) return;
            // The results column takes the remaining width only when results are open and the
            // sketch is closed; otherwise it sizes to content.
            if ((resultsExpander.IsExpanded == true) && (sketchExpander.IsExpanded == false)) {
                expanderGrid.ColumnDefinitions[1].Width = new GridLength(1, GridUnitType.Star);
            }
            else {
                expanderGrid.ColumnDefinitions[1].Width = new GridLength(1, GridUnitType.Auto);
            }
            // The sketch column stretches whenever the sketch is open.
            if (sketchExpander.IsExpanded) {
                expanderGrid.ColumnDefinitions[0].Width = new GridLength(1, GridUnitType.Star);
            }
            else {
                expanderGrid.ColumnDefinitions[0].Width = new GridLength(1, GridUnitType.Auto);
            }
        }

        /// <summary>
        /// The configuration sets how many step capacity boxes are enabled and is part of the
        /// sketch code, so both are refreshed.
        /// </summary>
        private void CircuitsConfiguration_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            // During InitializeComponent circByCapacityMode may not exist yet, so enabling is
            // skipped then.
            if (circByCapacityMode != null) EnableStepsCapacities();
            var koilas = SketchCode();
            SchemaClear(koilas);
        }

        /// <summary>
        /// The capacity mode only affects which boxes are enabled; the sketch code does not include
        /// it.
        /// </summary>
        private void CircByCapacityMode_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (circuitsConfiguration != null)  EnableStepsCapacities();
        }

        /// <summary>
        /// Enables as many step capacity boxes as the configuration has steps, and only in capacity
        /// circuiting mode. Calculate_Click reads disabled boxes as 0.
        /// </summary>
        private void EnableStepsCapacities() {
            // Any box still missing during initialization stops the update.
            if (firstStepCapacity == null || secondStepCapacity == null || thirdStepCapacity == null || fourthStepCapacity == null || fifthStepCapacity == null || sixthStepCapacity == null) return;
            // Without capacity circuiting, every step box and the configuration combo are
            // disabled.
            if (circByCapacityMode.SelectedIndex == 0) {
                firstStepCapacity.IsEnabled = false;
                secondStepCapacity.IsEnabled = false;
                thirdStepCapacity.IsEnabled = false;
                fourthStepCapacity.IsEnabled = false;
                fifthStepCapacity.IsEnabled = false;
                sixthStepCapacity.IsEnabled = false;
                circuitsConfiguration.IsEnabled = false;
            }
            else {
                // The configuration combo is enabled first, then the boxes for its selected index.
                circuitsConfiguration.IsEnabled = true;
                // Enabled box counts per index: 0→1, 1→2, 2→2, 3→3, 4→4, 5→6. Indices 1 and 2 are
                // both two-step configurations.
                switch (circuitsConfiguration.SelectedIndex) {
                    case 0:
                        firstStepCapacity.IsEnabled = true;
                        secondStepCapacity.IsEnabled = false;
                        thirdStepCapacity.IsEnabled = false;
                        fourthStepCapacity.IsEnabled = false;
                        fifthStepCapacity.IsEnabled = false;
                        sixthStepCapacity.IsEnabled = false;
                        break;
                    case 1:
                        firstStepCapacity.IsEnabled = true;
                        secondStepCapacity.IsEnabled = true;
                        thirdStepCapacity.IsEnabled = false;
                        fourthStepCapacity.IsEnabled = false;
                        fifthStepCapacity.IsEnabled = false;
                        sixthStepCapacity.IsEnabled = false;
                        break;
                    // Index 2, the second two-step layout, enables the same two boxes as index 1.
                    case 2:
                        firstStepCapacity.IsEnabled = true;
                        secondStepCapacity.IsEnabled = true;
                        thirdStepCapacity.IsEnabled = false;
                        fourthStepCapacity.IsEnabled = false;
                        fifthStepCapacity.IsEnabled = false;
                        sixthStepCapacity.IsEnabled = false;
                        break;
                    case 3:
                        firstStepCapacity.IsEnabled = true;
                        secondStepCapacity.IsEnabled = true;
                        thirdStepCapacity.IsEnabled = true;
                        fourthStepCapacity.IsEnabled = false;
                        fifthStepCapacity.IsEnabled = false;
                        sixthStepCapacity.IsEnabled = false;
                        break;
                    case 4:
                        firstStepCapacity.IsEnabled = true;
                        secondStepCapacity.IsEnabled = true;
                        thirdStepCapacity.IsEnabled = true;
                        fourthStepCapacity.IsEnabled = true;
                        fifthStepCapacity.IsEnabled = false;
                        sixthStepCapacity.IsEnabled = false;
                        break;
                    // Index 5, the six-step layout, is the only one that enables all six boxes.
                    case 5:
                        firstStepCapacity.IsEnabled = true;
                        secondStepCapacity.IsEnabled = true;
                        thirdStepCapacity.IsEnabled = true;
                        fourthStepCapacity.IsEnabled = true;
                        fifthStepCapacity.IsEnabled = true;
                        sixthStepCapacity.IsEnabled = true;
                        break;
                }
            }
        }
        
        /// <summary>
        /// Builds the factory report from the cooler's nomenclature, steps configuration,
        /// connection length and distributor code, then lets it run with this window passed in.
        /// </summary>
        private void FactoryReportGenerator_Click(object sender, RoutedEventArgs e) {
            var facRep = new Classes_etc.FactoryReport(coilCooler.FreonResults.CoilNomenclature,
                                                       coilCooler.UsageDataFreon.StepsConfiguration,
                                                       coilCooler.FreonCoilDimensions.ConnectionLength,
                                                       coilCooler.FreonResults.DistributorCode);
            facRep.MakeReport(this);
        }

        /// <summary>
        /// Opens the circuiting tool modally with the cooler's rows, tubes, circuits, side and
        /// codes; the full report passes true instead of false and then reads the tool's
        /// FlowDocument.
        /// </summary>
        private void CircuitingReportGenerator_Click(object sender, RoutedEventArgs e) {
            new CircuitingTool(coilCooler.UsageDataFreon.RowsNumber,
                               coilCooler.FreonCoilDimensions.TubesNumberPerHeight,
                               coilCooler.UsageDataFreon.CircuitsNumber, (int) coilCooler.UsageDataFreon.InspectionSide,
                               coilCooler.FreonResults.CoilNomenclature, coilCooler.FreonResults.AccountingCode, false, null, coilCooler.DriveWorksXml()).ShowDialog();
        }

        /// <summary>
        /// Save dialog limited to .acoil files; cancelling writes nothing.
        /// </summary>
        private void SaveBtn_Click(object sender, RoutedEventArgs e) {
            var saveDialog = new Microsoft.Win32.SaveFileDialog { Filter = "AlmeTix Files|*.acoil", Title = "Save AlmeTix project" };
            // Checking for an empty file name as well as true stops IssaugomFaila from being
            // called without a path.
            if (saveDialog.ShowDialog() == true && saveDialog.FileName != string.Empty)
                IssaugomFaila(saveDialog.FileName);
        }

        /// <summary>
        /// Snapshots every input into a ReversibleSaver and serializes it to the given file. Texts
        /// are stored raw and combos as indices, together with the user name and the current
        /// reference number.
        /// </summary>
        private void IssaugomFaila(string filename) {
            var rs = new ReversibleSaver(coilLengthType.SelectedIndex,
                                         coilLengthValue.Text,
                                         coilHeightType.SelectedIndex,
                                         coilHeightValue.Text,
                                         finPitchValue.SelectedIndex,
                                         holFinPitch.IsChecked.Value,
                                         CircuitsValue.SelectedIndex,
                                         atmPressureValue.Text,
                                         ReserveType.SelectedIndex,
                                         inputtedReserve.Text,
                                         flowRateDimensions.SelectedIndex,
                                         flowRateValueHeater.Text,
                                         flowRateValueCooler.Text,
                                         airInletTempValueHeater.Text,
                                         airInletTempValueCooler.Text,
                                         airInletRelHumValueHeater.Text,
                                         airInletRelHumValueCooler.Text,
                                         outletParameter.SelectedIndex,
                                         airOutlTempCapacityRowsValueHeater.Text,
                                         airOutlTempCapacityRowsValueCooler.Text,
                                         evaporationTempValueCooler.Text,
                                         condensingTempValueHeater.Text,
                                         condensingTempValueCooler.Text,
                                         subCoolValueHeater.Text,
                                         subCoolValueCooler.Text,
                                         superHeatValueCooler.Text,
                                         hotGasValueHeater.Text,
                                         refrigerantType.SelectedIndex,
                                         coilTypeValue.SelectedIndex,
                                         geometryType.SelectedIndex,
                                         topbottomFlangeValue.SelectedIndex,
                                         connectionLength.Text,
                                         casingDepth.SelectedIndex,
                                         casingDepthValue.Text,
                                         flowVariant.SelectedIndex,
                                         inspectSide.SelectedIndex,
                                         foilType.SelectedIndex,
                                         circuitsConfiguration.SelectedIndex,
                                         circByCapacityMode.SelectedIndex,
                                         new[] {
                                                   firstStepCapacity.Text, secondStepCapacity.Text, thirdStepCapacity.Text, fourthStepCapacity.Text, fifthStepCapacity.Text, sixthStepCapacity.Text
                                               },
                                         flanges.SelectedIndex,
                                         Environment.UserName, Settings.Default.ReferenceNo);
            // DataContractSerializer writes XML for the saver type; NuskaitomFaila reads the same
            // type back.
            var serializer = new System.Runtime.Serialization.DataContractSerializer(typeof (ReversibleSaver));
            // File.Create overwrites an existing file, so a repeated save or auto-save replaces
            // it.
            using (Stream s = File.Create(filename)) {
                serializer.WriteObject(s, rs);
            }
        }

        /// <summary>
        /// Hands the chosen file to StartWindow.ReadWindowsType and closes this window.
        /// </summary>
        private void OpenBtn_Click(object sender, RoutedEventArgs e) {
            var openDialog = new Microsoft.Win32.OpenFileDialog { Filter = "AlmeTix Files|*.acoil", Title = "Open AlmeTix project" };
            if (openDialog.ShowDialog() == true && openDialog.FileName != string.Empty) {
                // The file is handled outside this window, which closes whatever happens there.
                StartWindow.ReadWindowsType(openDialog.FileName);
                Close();
            }
        }

        /// <summary>
        /// Restores inputs from a saved file. A missing file returns silently, and any failure
        /// during reading or assignment is swallowed, so fields set before the failure keep their
        /// new values.
        /// </summary>
        public void NuskaitomFaila(string failas) {
            // Nonexistent paths are ignored without a message.
            if (!File.Exists(failas)) return;

            // Mode combos are set before their values because their handlers set masks and ranges
            // and rebuild the circuit list. The length type, height type and flow unit come before
            // their texts, and the outlet mode before the outlet values.
            try {
                var serializer = new System.Runtime.Serialization.DataContractSerializer(typeof (ReversibleSaver));
                ReversibleSaver rs;
                using (Stream s = File.OpenRead(failas)) {
                    rs = (ReversibleSaver) serializer.ReadObject(s);
                }
                // Assigning SelectedIndex raises the selection handlers, which can redraw the
                // sketch or change other controls before the next line runs.
                coilLengthType.SelectedIndex = rs.LengthType;
                coilHeightType.SelectedIndex = rs.HeightType;
                ReserveType.SelectedIndex = rs.ReserveType;
                flowRateDimensions.SelectedIndex = rs.FlowRateDim;
                coilLengthValue.Text = rs.LengthValue;
                coilHeightValue.Text = rs.HeightValue;
                finPitchValue.SelectedIndex = rs.FinPitch;
                holFinPitch.IsChecked = rs.HoldFP;
                atmPressureValue.Text = rs.AtmPressure;
                inputtedReserve.Text = rs.ReserveValue;
                flowRateValueHeater.Text = NumberHelper.ConvertToLocalNumberString(rs.AirFlowRateHeater);
                flowRateValueCooler.Text = NumberHelper.ConvertToLocalNumberString(rs.AirFlowRateCooler);
                airInletTempValueHeater.Text = NumberHelper.ConvertToLocalNumberString(rs.AirInletTempHeater);
                airInletTempValueCooler.Text = NumberHelper.ConvertToLocalNumberString(rs.AirInletTempCooler);
                airInletRelHumValueHeater.Text = NumberHelper.ConvertToLocalNumberString(rs.AirInletRHHeater);
                airInletRelHumValueCooler.Text = NumberHelper.ConvertToLocalNumberString(rs.AirInletRHCooler);
                // The outlet mode is set before the outlet texts, so mode 2 normalizes the row
                // count and AvailableCircuitCalc fills CircuitsValue's list first.
                outletParameter.SelectedIndex = rs.OutletParameter;
                airOutlTempCapacityRowsValueHeater.Text = NumberHelper.ConvertToLocalNumberString(rs.OutlTempCapacityRowsValueHeater);
                airOutlTempCapacityRowsValueCooler.Text = NumberHelper.ConvertToLocalNumberString(rs.OutlTempCapacityRowsValueCooler);
                // The circuit index is restored only after its list has been rebuilt by the outlet
                // and height changes above.
                CircuitsValue.SelectedIndex = rs.CircuitsValue;
                condensingTempValueHeater.Text = NumberHelper.ConvertToLocalNumberString(rs.CondensationTempHeater);
                condensingTempValueCooler.Text = NumberHelper.ConvertToLocalNumberString(rs.CondensationTempCooler);
                evaporationTempValueCooler.Text = NumberHelper.ConvertToLocalNumberString(rs.EvaporationTemp);
                subCoolValueHeater.Text = NumberHelper.ConvertToLocalNumberString(rs.SubcoolingHeater);
                subCoolValueCooler.Text = NumberHelper.ConvertToLocalNumberString(rs.SubcoolingCooler);
                superHeatValueCooler.Text = NumberHelper.ConvertToLocalNumberString(rs.Superheating);
                hotGasValueHeater.Text = NumberHelper.ConvertToLocalNumberString(rs.HotGasTemperature);
                refrigerantType.SelectedIndex = rs.RefrigerantType;
                coilTypeValue.SelectedIndex = rs.CoilType;
                geometryType.SelectedIndex = rs.GeometryType;
                topbottomFlangeValue.SelectedIndex = rs.Flange;
                connectionLength.Text = rs.ConnectionLength;
                casingDepth.SelectedIndex = rs.CasingDepthType;
                casingDepthValue.Text = rs.CasingDepth;
                flowVariant.SelectedIndex = rs.FlowVariant;
                inspectSide.SelectedIndex = rs.InspectSide;
                foilType.SelectedIndex = rs.FoilType;
                // The configuration is restored before the capacity mode so EnableStepsCapacities
                // sees the right configuration when the mode enables the boxes.
                circuitsConfiguration.SelectedIndex = rs.StepsConfiguration;
                circByCapacityMode.SelectedIndex = rs.CircuitingByCapacity;
                // StepsCapacity needs at least six entries; fewer throws an exception, which the
                // catch swallows, leaving the later fields unchanged.
                firstStepCapacity.Text = NumberHelper.ConvertToLocalNumberString(rs.StepsCapacity[0]);
                secondStepCapacity.Text = NumberHelper.ConvertToLocalNumberString(rs.StepsCapacity[1]);
                thirdStepCapacity.Text = NumberHelper.ConvertToLocalNumberString(rs.StepsCapacity[2]);
                fourthStepCapacity.Text = NumberHelper.ConvertToLocalNumberString(rs.StepsCapacity[3]);
                fifthStepCapacity.Text = NumberHelper.ConvertToLocalNumberString(rs.StepsCapacity[4]);
                sixthStepCapacity.Text = NumberHelper.ConvertToLocalNumberString(rs.StepsCapacity[5]);
                // Flanges are restored last, after the coil type, whose handler may have locked or
                // reset this combo.
                flanges.SelectedIndex = rs.AddFlange;
            }
            catch (Exception) {
            }
        }

        /// <summary>
        /// Opens a new start window, calls SetIsMainWindow on it with true, shows it and closes
        /// this one.
        /// </summary>
        private void NewBtn_Click(object sender, RoutedEventArgs e) {
            var window = new StartWindow();
            SetIsMainWindow(window, true);
            window.Show();
            Close();
        }

        /// <summary>
        /// Lets the user pick a saved calculation from the history folder and restores it into this
        /// window.
        /// </summary>
        private void OldBtn_Click(object sender, RoutedEventArgs e) {
            // RetrieveCalc is disposable and is disposed when the block ends, whether or not a
            // file was chosen.
            using (var calcHistory = new RetrieveCalc(5, typeof (ReversibleSaver))) {
                SetIsMainWindow(calcHistory, false);
                // Anything but an explicit true result leaves the current inputs unchanged.
                if (calcHistory.ShowDialog() != true) return;
                try {
                    // FileToOpen is relative to the CalcHistory folder, where
                    // ReportGenerator_Click writes the 5_ files.
                    NuskaitomFaila(AppDomain.CurrentDomain.BaseDirectory + "CalcHistory/" + calcHistory.FileToOpen);
                }
                catch (Exception) {
                }
            }
        }

        /// <summary>
        /// Sets the maximum condensing temperature of both boxes for the selected refrigerant
        /// index; for example, index 1 allows up to 82. Text already entered is not changed.
        /// </summary>
        private void RefrigerantType_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            switch (refrigerantType.SelectedIndex) {
                case 0:
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(condensingTempValueCooler, 65);
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(condensingTempValueHeater, 65);
                    break;
                case 1:
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(condensingTempValueCooler, 82);
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(condensingTempValueHeater, 82);
                    break;
                case 2:
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(condensingTempValueCooler, 67);
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(condensingTempValueHeater, 67);
                    break;
                case 3:
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(condensingTempValueCooler, 90);
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(condensingTempValueHeater, 90);
                    break;
                case 4:
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(condensingTempValueCooler, 95);
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(condensingTempValueHeater, 95);
                    break;
                case 5:
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(condensingTempValueCooler, 65);
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(condensingTempValueHeater, 65);
                    break;
                case 6:
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(condensingTempValueCooler, 73);
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(condensingTempValueHeater, 73);
                    break;
                case 7:
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(condensingTempValueCooler, 70);
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(condensingTempValueHeater, 70);
                    break;
                case 8:
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(condensingTempValueCooler, 93);
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(condensingTempValueHeater, 93);
                    break;
                case 9:
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(condensingTempValueCooler, 85);
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(condensingTempValueHeater, 85);
                    break;
                case 10:
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(condensingTempValueCooler, 95);
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(condensingTempValueHeater, 95);
                    break;
                case 11:
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(condensingTempValueCooler, 73);
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(condensingTempValueHeater, 73);
                    break;
            }
        }
        
        /// <summary>
        /// Exports a psychrometric chart with both coils' air states to a PDF and opens it with the
        /// shell.
        /// </summary>
        private void HxChartGenerator_Click(object sender, RoutedEventArgs e) {
            // The PDF path is relative to the current directory and is reused on every export.
            var hfi = new FileInfo("h_x_chart.pdf");
            if (hfi.Exists) {
                // If the old file is locked, for example still open in a viewer, nothing happens
                // and no message is shown.
                if (GlobVar.IsLocked(hfi)) return;
                hfi.Delete();
            }

            // The empty arrays are replaced through the out parameters below.
            double[] heatPoints = new double[0];
            double[] heatPointsTemp = new double[0];
            double[] coolPoints = new double[0];
            double[] coolPointsTemp = new double[0];
            // Heating points come from the condenser and cooling points from the evaporator, each
            // as values plus temperatures.
            CommonCoilCalculation.GenerateHeatingCoilChartPoints(coilHeater, out heatPoints, out heatPointsTemp);
            CommonCoilCalculation.GenerateEvaporatorChart(coilCooler, out coolPoints, out coolPointsTemp);
           
            //Exporting chart data to .pdf file
            Calc.GenerateChart(heatPoints, heatPointsTemp, coolPoints, coolPointsTemp);
           
            // The file is opened through its associated application after generation.
            Process.Start("h_x_chart.pdf");
        }

        /// <summary>
        /// Runs before the button's click, raising LostFocus on a focused TextBox. The LostFocus
        /// mirror handlers and any commit logic then run before Calculate_Click reads the boxes.
        /// </summary>
        private void Calculate_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            // Only text boxes are handled; other focused elements are left alone.
            if (Keyboard.FocusedElement is TextBox) {
                Keyboard.FocusedElement.RaiseEvent(new RoutedEventArgs(LostFocusEvent));
            }
        }

        /// <summary>
        /// Builds the normal report, asks the circuiting tool for its document, and merges both
        /// into one XPS report by joining their XAML text.
        /// </summary>
        private void FullReportGenerator_Click(object sender, RoutedEventArgs e) {
            // SetDocument replaces rp, so doc1 below is this call's fresh document.
            SetDocument();
            var doc1 = rp.FlowDocument;
            // Passing true makes the tool produce a FlowDocument, read after its dialog closes.
            var circuitingTool = new CircuitingTool(coilCooler.UsageDataFreon.RowsNumber,
                                         coilCooler.FreonCoilDimensions.TubesNumberPerHeight,
                                         coilCooler.UsageDataFreon.CircuitsNumber, (int) coilCooler.UsageDataFreon.InspectionSide,
                                         coilCooler.FreonResults.CoilNomenclature, coilCooler.FreonResults.AccountingCode, true, null, coilCooler.DriveWorksXml());
            circuitingTool.ShowDialog();
            var doc2 = circuitingTool.FlowDocument;
            // Without a circuiting document, only the normal report from SetDocument is shown.
            if (doc2 == null) {
                rp.Show();
                return;
            }
            // The tiny page-break paragraph starts the circuiting content on a new page while
            // adding almost no height.
            doc1.Blocks.Add(new Paragraph { BreakPageBefore = true, FontSize = 0.01 });
            // XamlWriter serializes both documents so their blocks can be joined as text.
            var xamlString = XamlWriter.Save(doc1);
            var xamlString2 = XamlWriter.Save(doc2);
            // The first document loses its closing tag and gains the aca and x namespace
            // declarations that the second document's content uses.
            var xaml1 = xamlString.Replace("</FlowDocument>", "").Replace("xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\"", "xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" xmlns:aca=\"clr-namespace:RalneTec;assembly=AlmeTix\" xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\"");
            // The second document's opening tag is removed only when it matches this text exactly.
            // Otherwise the joined text keeps two root elements and LoadXml throws.
            var xaml2 = xamlString2.Replace("<FlowDocument ColumnWidth=\"793.700787401575\" PageWidth=\"793.700787401575\" PageHeight=\"1122.51968503937\" PagePadding=\"67.2,78.2,67.2,47\" xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" xmlns:aca=\"clr-namespace:RalneTec;assembly=AlmeTix\" xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\">", "");
            var fullReport = xaml1 + xaml2;
            var fullReportDoc = new XmlDocument();
            // Parsing as XML first allows attributes to be edited before the text goes back
            // through XamlReader.
            fullReportDoc.LoadXml(fullReport);
            // The helper's counter is reset to 1 before every merge.
            ReportHelper.counter = 1;
            // Both documents reuse the same cell names, and duplicate names in one XAML name scope
            // make XamlReader fail, so every Name attribute is stripped.
            ReportHelper.RemoveAttributeFromAllNodes(fullReportDoc.DocumentElement, "Name");

            // The merged XAML is parsed into a new FlowDocument, then
            // ReportHelper.ReassignAttributeFromAllNodes processes it.
            var document = (FlowDocument) XamlReader.Parse(fullReportDoc.InnerXml);
            ReportHelper.ReassignAttributeFromAllNodes(document);
            // A new in-memory package under its own fixed URI, registered the same way as in
            // SetDocument.
            Package fullPackage = Package.Open(new MemoryStream(), FileMode.Create, FileAccess.ReadWrite);
            var fuulPackageUri = new Uri("pack://WaterCoilFull.xps");
            // Removing first keeps the second and later full reports from colliding with the
            // earlier registration.
            try {
                PackageStore.RemovePackage(fuulPackageUri);
            }
            catch (Exception) {
                throw;
            }
            // The package must be registered before XpsDocument can resolve the pack URI.
            PackageStore.AddPackage(fuulPackageUri, fullPackage);
            // This package is left uncompressed, unlike the one SetDocument creates.
            var fullReportXpsDoc = new XpsDocument(fullPackage, CompressionOption.NotCompressed, fuulPackageUri.AbsoluteUri);
            var fullWriter = XpsDocument.CreateXpsDocumentWriter(fullReportXpsDoc);
            // The merged document gets its own paginator, written into the new package and handed
            // to the Report.
            var paginator = new HeaderedFlowDocumentPaginator(document);
            fullWriter.Write(paginator);

            //InitializeReportWindow
            rp = new Report(fullReportXpsDoc, paginator, document, this);

            // rp now holds the merged report, replacing the one SetDocument built at the start.
            rp.Show();
        }
    }
}
