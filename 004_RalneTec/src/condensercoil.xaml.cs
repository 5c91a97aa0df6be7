/*
 * Runs a WPF window that collects condenser coil inputs, runs the coil calculation, shows the
 * results with a dimensioned sketch, and builds printable reports. Calculate_Click reads and
 * validates the form, builds input, usage and dimension objects for a new Condenser, and calls
 * Calculate. On success, Schema draws the numbered sketch and SetResults fills the result fields.
 * Schema sets _paskaiciuota; while it is set, application-wide class handlers send any edit in a
 * CondenserCoil window to AnyChanges, which clears it, blanks the sketch and hides the results.
 * Selection handlers keep the dependent combo boxes, step fields and numeric ranges consistent,
 * and AvailableCircuitCalc refills the circuit list. SetDocument turns the calculated coil into a
 * paginated flow document in an in-memory XPS package, and CondenserSaver carries the form state
 * to and from files.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;
using System.Xml;
using RalneTec.Classes_etc;
using APsychroChart;
using CalcCoil;
using CalcCoil.Dimensions;
using CalcCoil.States;
using CoilRes;
using Microsoft.Win32;
using Path = System.Windows.Shapes.Path;

using CalcCoil.Coils.Freon;

namespace RalneTec
{
    /// <summary>
    /// Interaction logic for CondenserCoil.xaml
    /// </summary>
    public partial class CondenserCoil : Elysium.Controls.Window
    {
        /// <summary>
        /// Holds the keys typed so far while they still match the start of the sequence checked in
        /// Window_KeyDown. It is reset to empty on any mismatch and on completion.
        /// </summary>
        private string _easter;
        /// <summary>
        /// Set only by Schema after a successful calculation and cleared by AnyChanges. While it is
        /// false the forwarded change handlers do nothing, so edits made before the first
        /// calculation cause no redraw.
        /// </summary>
        private bool _paskaiciuota;
        /// <summary>
        /// Built by SetDocument or FullReportGenerator_Click and shown by the report buttons. Each
        /// build replaces the previous report.
        /// </summary>
        private Report report;
        /// <summary>
        /// Replaced by a new Condenser on every Calculate_Click. The sketch, report, chart and
        /// circuiting methods read it without a null check, so they depend on a calculation having
        /// run first.
        /// </summary>
        private FreonCoil coil;
        /// <summary>
        /// Public, and rebuilt from scratch each time SetDocument runs.
        /// </summary>
        public FlowDocument FlowDocument;

        // Class handlers are registered once per process and forwarded to every open window.
        static bool _classHandlersRegistered;
        /// <summary>
        /// Every CondenserCoil that has not yet closed. The static class handlers loop over this
        /// list to reach each window's instance methods.
        /// </summary>
        static readonly List<CondenserCoil> _openInstances = new List<CondenserCoil>();

        /// <summary>
        /// InitializeComponent runs first, and the selection handlers it triggers can fire before
        /// later controls exist, which is why many handlers start with null checks. The window
        /// joins _openInstances and leaves it on Closed, so a closed window stops receiving
        /// forwarded events.
        /// </summary>
        public CondenserCoil()
        {
            InitializeComponent();
            _openInstances.Add(this);
            Closed += (s, e) => _openInstances.Remove(this);
            // The static flag makes registration happen once per process. A second registration
            // would forward every event a second time to each open window.
            if (!_classHandlersRegistered)
            {
                _classHandlersRegistered = true;
                // These are class handlers, so they fire for every TextBox, CheckBox and ComboBox in
                // the application, not only in this window. Each handler therefore checks the owning
                // window type before acting.
                EventManager.RegisterClassHandler(typeof(TextBox), TextBox.TextChangedEvent, new RoutedEventHandler((s, e) => { foreach (var w in _openInstances.ToArray()) w.AnyTextBox_OnTextChanged(s, e); }));
                // Each lambda copies _openInstances with ToArray before looping, so windows
                // opening or closing during the loop cannot invalidate the enumeration.
                EventManager.RegisterClassHandler(typeof(CheckBox), CheckBox.CheckedEvent, new RoutedEventHandler((s, e) => { foreach (var w in _openInstances.ToArray()) w.AnyCheckBox_OnChecked(s, e); }));
                EventManager.RegisterClassHandler(typeof(ComboBox), ComboBox.SelectionChangedEvent, new RoutedEventHandler((s, e) => { foreach (var w in _openInstances.ToArray()) w.AnyComboBox_OnSelectionChanged(s, e); }));
                // AnyTextBox_OnGotFocus has no window check, so it selects the text of any TextBox
                // in the application that gains focus while a CondenserCoil is open.
                EventManager.RegisterClassHandler(typeof(TextBox), TextBox.GotFocusEvent, new RoutedEventHandler((s, e) => { foreach (var w in _openInstances.ToArray()) w.AnyTextBox_OnGotFocus(s, e); }));
                // The final true registers with handledEventsToo, so key presses already handled
                // by a control still reach Window_KeyDown. That method also has no window check,
                // so keys typed in any window count.
                EventManager.RegisterClassHandler(typeof(Window), Keyboard.KeyDownEvent, new KeyEventHandler((s, e) => { foreach (var w in _openInstances.ToArray()) w.Window_KeyDown(s, e); }), true);
            }
        }

        /// <summary>
        /// Runs for every ComboBox selection in the application. It acts only after a calculation,
        /// and only when the combo sits in a CondenserCoil window, which is found by walking up the
        /// visual tree.
        /// </summary>
        private void AnyComboBox_OnSelectionChanged(object sender, RoutedEventArgs e)
        {
            if (_paskaiciuota)
            {
                var parentWindow = GetParentWindow(sender as ComboBox);
                // The test compares the type name, so it accepts any CondenserCoil window, not
                // only this instance. A null parent means the control is not inside a Window's
                // visual tree.
                if (parentWindow != null && parentWindow.GetType().Name == "CondenserCoil")
                {
                    AnyChanges();
                }
            }
        }

        /// <summary>
        /// Reacts only to the Checked event, with the same two conditions as for combo boxes.
        /// </summary>
        private void AnyCheckBox_OnChecked(object sender, RoutedEventArgs e)
        {
            if (_paskaiciuota)
            {
                var parentWindow = GetParentWindow(sender as CheckBox);
                if (parentWindow != null && parentWindow.GetType().Name == "CondenserCoil")
                {
                    AnyChanges();
                }
            }
        }

        /// <summary>
        /// Only editable boxes count. A read-only TextBox never triggers AnyChanges, so filling
        /// read-only fields leaves the calculated state intact.
        /// </summary>
        private void AnyTextBox_OnTextChanged(object sender, RoutedEventArgs e)
        {
            if (_paskaiciuota)
            {
                var tb = sender as TextBox;
                if (tb.IsReadOnly == false)
                {
                    var parentWindow = GetParentWindow(tb);
                    if (parentWindow != null && parentWindow.GetType().Name == "CondenserCoil")
                    {
                        AnyChanges();
                    }
                }
            }
        }

        /// <summary>
        /// Climbs one VisualTreeHelper parent per recursive call and returns the first Window it
        /// meets, or null when the chain ends first. For example, a TextBox inside a Grid inside a
        /// GroupBox in a CondenserCoil returns that window after a few steps.
        /// </summary>
        public static Window GetParentWindow(DependencyObject child)
        {
            DependencyObject parent = VisualTreeHelper.GetParent(child);

            //CHeck if this is the end of the tree
            if (parent == null) return null;

            var parentWindow = parent as Window;
            if (parentWindow != null)
            {
                return parentWindow;
            }
            else
            {
                //use recursion until it reaches a Window
                return GetParentWindow(parent);
            }
        }

        /// <summary>
        /// Invalidates a shown calculation. _paskaiciuota is cleared first so further edits do not
        /// repeat this work. The sketch for the current selections is then redrawn without numbers,
        /// and the results expander is collapsed and disabled until SetResults enables it again.
        /// </summary>
        private void AnyChanges()
        {
            _paskaiciuota = false;
            string sketchCode = SketchCode();
            SchemaClear(sketchCode);
            resultsExpander.IsExpanded = false;
            resultsExpander.IsEnabled = false;
        }

        /// <summary>
        /// Selecting all on focus lets a typed value replace the old one instead of being inserted
        /// into it.
        /// </summary>
        private void AnyTextBox_OnGotFocus(object sender, RoutedEventArgs e)
        {
            ((TextBox)sender).SelectAll();
        }

        /// <summary>
        /// Switches the height field between overall and finned limits and updates the flange
        /// combo. coilHeightValue is null while InitializeComponent is still building the window.
        /// </summary>
        private void CoilHeight_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (coilHeightValue == null)
                return;
            // In overall-height mode the flange choice is cleared and locked, and the range is 220
            // to 1640.
            if (coilHeightType.SelectedItem == overalHeight)
            {
                topbottomFlangeValue.SelectedIndex = -1;
                topbottomFlangeValue.IsEnabled = false;
                numericTextBox.TextBoxMaskBehavior.SetMinimumValue(this.coilHeightValue, 220);
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(this.coilHeightValue, 1640);
            }
            else if (coilHeightType.SelectedItem == finnedHeight && coilTypeValue.SelectedItem != CDM1CWT && coilTypeValue.SelectedItem != CDM1CDE && coilTypeValue.SelectedItem != CDM1CasingHousing)
            {
                // In finned-height mode, for types other than the three M1 variants, the flange
                // combo is re-enabled at index 2 and the range becomes 180 to 1600, 40 lower at
                // both ends. The M1 variants keep the flange lock set by
                // CoilTypeValue_SelectionChanged.
                topbottomFlangeValue.SelectedIndex = 2;
                topbottomFlangeValue.IsEnabled = true;
                numericTextBox.TextBoxMaskBehavior.SetMinimumValue(this.coilHeightValue, 180);
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(this.coilHeightValue, 1600);
            }
            // The available circuits depend on the height, so the list is refreshed after every
            // height mode change.
            AvailableCircuitCalc();
        }

        /// <summary>
        /// Validates the form, parses every input, runs a fresh Condenser calculation, and then
        /// shows either the results with a dimensioned sketch or the error message with a blank
        /// sketch. The wait cursor set first is always reset in the finally block, including on
        /// early return and on a parse exception.
        /// </summary>
        private void Calculate_Click(object sender, RoutedEventArgs e)
        {
            Mouse.OverrideCursor = Cursors.Wait;

            try
            {
                // All user-facing texts in this class come from the third merged resource
                // dictionary (index 2), so changing the order of merged dictionaries changes every
                // lookup. By the time this dialog shows, the blank check has already painted the
                // empty required boxes red.
                if (IvestuDuomenuTikrinimas() == false)
                {
                    MessageDialog dlg = new MessageDialog(
                            (string)Application.Current.Resources.MergedDictionaries[2]["error"],
                            (string)Application.Current.Resources.MergedDictionaries[2]["emptyFields"],
                            Left, Top, ActualWidth, ActualHeight, WindowState);
                    dlg.Owner = this;
                    // The cursor becomes an arrow so the modal dialog is usable, and is cleared
                    // once the dialog closes.
                    Mouse.OverrideCursor = Cursors.Arrow;
                    dlg.ShowDialog();
                    Mouse.OverrideCursor = null;

                    return;
                }

                // Values are parsed with the current culture. A value that is not blank but does
                // not parse throws out of this method, and the finally block still resets the
                // cursor.
                int coilHeight = Int32.Parse(coilHeightValue.Text);
                int coilHeightDim = coilHeightType.SelectedIndex;
                int coilLength = Int32.Parse(coilLengthValue.Text);
                int coilLengthDim = coilLengthType.SelectedIndex;
                // FinPitches is a two-dimensional table: the combo index picks the row, and column
                // 1 supplies the pitch passed to the calculation.
                double finPitch = Constants.FinPitches[finPitchValue.SelectedIndex, 1];

                double airFlowRate = 0.0,
                    relHum = double.Parse(this.airInletRelHumValue.Text),
                    projektineTemp = double.Parse(this.condensingTempValue.Text),
                    rP = double.Parse(this.subCoolValue.Text),
                    iT = double.Parse(this.hotGasValue.Text),
                    valveOpening = 0.0, glycolInTemp = 0.0,
                    PD = 0.0, _PD = 0.0;

                // Only one of PD, _PD and noPDV ends up non-zero. Which one is chosen below by
                // outletParameter and noOfCircuitsPD.
                int noPDV = 0;

                // The flow rate is brought to one unit before the calculation. Index 0 is taken as
                // is, index 1 is multiplied by 3600, and index 2 by 3.6. Example: 2.5 at index 1
                // gives 9000, and 2500 at index 2 also gives 9000. With no selection the rate
                // stays 0.
                switch (flowRateDimensions.SelectedIndex)
                {
                    case 0:
                        airFlowRate = Double.Parse(this.flowRateValue.Text);
                        break;
                    case 1:
                        airFlowRate = Double.Parse(this.flowRateValue.Text) * 3600;
                        break;
                    case 2:
                        airFlowRate = Double.Parse(this.flowRateValue.Text) * 3.6;
                        break;
                }

                var inTemp = double.Parse(this.airInletTempValue.Text);
                var outlTempCapacityRows = double.Parse(this.airOutlTempCapacityRowsValue.Text);
                int outletParameter = this.outletParameter.SelectedIndex;

                // Outlet modes 0 and 1 take a pressure-drop value from PD_V_Value, stored in PD
                // when noOfCircuitsPD is 0 and in _PD otherwise. Mode 2 instead takes the selected
                // circuit count from CircuitsValue.
                if (outletParameter == 0 || outletParameter == 1)
                {

                    if (this.noOfCircuitsPD.SelectedIndex == 0)
                    {
                        PD = Double.Parse(this.PD_V_Value.Text);
                    }
                    else
                    {
                        _PD = Double.Parse(this.PD_V_Value.Text);
                    }
                }
                else
                {
                    noPDV = Int32.Parse(this.CircuitsValue.Text);
                }

                // stepsCapacity stays null unless capacity mode 1 is chosen. In that mode it
                // always has six slots, and only enabled, non-blank step boxes are parsed, so
                // unused steps stay 0. Example: configuration index 3 enables three boxes, leaving
                // slots 3 to 5 at 0.
                double[] stepsCapacity = null;
                if (this.circByCapacityMode.SelectedIndex == 1)
                {
                    stepsCapacity = new double[6];
                    if (!String.IsNullOrWhiteSpace(firstStepCapacity.Text) && firstStepCapacity.IsEnabled == true)
                        stepsCapacity[0] = Double.Parse(this.firstStepCapacity.Text);
                    if (!String.IsNullOrWhiteSpace(secondStepCapacity.Text) && secondStepCapacity.IsEnabled == true)
                        stepsCapacity[1] = Double.Parse(this.secondStepCapacity.Text);
                    if (!String.IsNullOrWhiteSpace(thirdStepCapacity.Text) && thirdStepCapacity.IsEnabled == true)
                        stepsCapacity[2] = Double.Parse(this.thirdStepCapacity.Text);
                    if (!String.IsNullOrWhiteSpace(fourthStepCapacity.Text) && fourthStepCapacity.IsEnabled == true)
                        stepsCapacity[3] = Double.Parse(this.fourthStepCapacity.Text);
                    if (!String.IsNullOrWhiteSpace(fifthStepCapacity.Text) && fifthStepCapacity.IsEnabled == true)
                        stepsCapacity[4] = Double.Parse(this.fifthStepCapacity.Text);
                    if (!String.IsNullOrWhiteSpace(sixthStepCapacity.Text) && sixthStepCapacity.IsEnabled == true)
                        stepsCapacity[5] = Double.Parse(this.sixthStepCapacity.Text);
                }
                int geometryType = this.geometryType.SelectedIndex;
                int coilType = this.coilTypeValue.SelectedIndex;
                int flange;
                // Flange text that does not parse leaves flange at 0. The three M1 types always
                // override it with 40, the same value CoilTypeValue_SelectionChanged selects for
                // the casing-housing type.
                int.TryParse(this.topbottomFlangeValue.Text, out flange);
                if (coilType == (int)CoilType.M1_CWT || coilType == (int)CoilType.M1_CDE || coilType == (int)CoilType.M1_CH)
                    flange = 40;
                int connectionLength;
                // Unparsable text leaves 0 in connectionLength and casingDepth as well.
                Int32.TryParse(this.connectionLength.Text, out connectionLength);
                int casingDepth;
                int.TryParse(this.casingDepthValue.Text, out casingDepth);
                int inspectionSide = this.inspectSide.SelectedIndex;
                int foilType = this.foilType.SelectedIndex;
                int stepsConfiguration = this.circuitsConfiguration.SelectedIndex;
                var refrigerantType = this.refrigerantType.SelectedIndex;
                var inputtedReserveValue = int.Parse(inputtedReserve.Text);
                var reserveType = this.ReserveType.SelectedIndex;
                var atmPress = int.Parse(this.atmPressureValue.Text);
                // Flanges are on only when the flangesYes item is selected; no selection counts as
                // off.
                var useFlanges = (flanges.SelectedItem == flangesYes) ? true : false;

                // A new Condenser is created on every run, so nothing from a previous calculation
                // carries over.
                coil = new Condenser();

                var airParemetersIn = new AirParameters(relHum, inTemp);
                // The outlet air parameters start empty. SetResults and SetDocument later read
                // .Value from them, so a successful Calculate must have set them.
                var airParemetersOut = new AirParameters(null, null);

                var inputData = new InputData(airParemetersIn, airParemetersOut, null, null);

                // Of the three outlet slots, only the one matching outletParameter carries the
                // field value. Mode 0 passes it as a nullable value (null otherwise), mode 1 as a
                // double (0 otherwise), and mode 2 truncated to an int. Example: 4 in mode 2 gives
                // null, 0 and 4. Calculation level and heat correction come from application
                // settings.
                var usageData = new UsageDataFreon(
                    airFlowRate,
                    valveOpening,
                    projektineTemp,
                    iT,
                    rP,
                    glycolInTemp,
                    (RefrigerantType)refrigerantType,
                    (RefrigerantStepsConfiguration)stepsConfiguration,
                    stepsCapacity,
                    PD,
                    outletParameter == 0 ? (double?)outlTempCapacityRows : null,
                    outletParameter == 1 ? outlTempCapacityRows : 0d,
                    outletParameter == 2 ? (int)outlTempCapacityRows : 0,
                    noPDV,
                    null,
                    atmPress,
                    (InspectionSide)inspectionSide,
                    (ReserveType)reserveType,
                    inputtedReserveValue,
                    "",
                    false,
                    _PD,
                    useFlanges,
                    (CalculationLevel)RalneTec.Properties.Settings.Default.CalcLevel,
                    RalneTec.Properties.Settings.Default.HeatCorrection
                    );

                // Each dimension type index routes the typed value into one slot of a pair and 0
                // into the other: index 1 fills the first height and length slots, and index 0
                // fills the second. Example: height type 0 with 900 gives 0 in the first height
                // slot and 900 in the second.
                var coilDimensions = new FreonCoilDimensions(
                    (GeometryType)geometryType,
                    (coilHeightDim == 1) ? coilHeight : 0,
                    (coilLengthDim == 1) ? coilLength : 0,
                    (coilHeightDim == 0) ? coilHeight : 0,
                    (coilLengthDim == 0) ? coilLength : 0,
                    finPitch,
                    foilType,
                    flange,
                    connectionLength,
                    null,
                    null,
                    null,
                    null,
                    (CoilType)coilType,
                    casingDepth,
                    false,
                    true
                    );

                this.coil.SetInputData(inputData, usageData, coilDimensions);

                this.coil.Calculate();

                // ErrorCode 0 means success. Schema loads and numbers the sketch and sets
                // _paskaiciuota, which arms the change handlers; SetResults then fills the result
                // fields.
                if (this.coil.ErrorInfo.ErrorCode == 0)
                {
                    this.Schema(this.coil.FreonCoilDimensions.SketchCode);
                    
                    SetResults();

                    // PrimeCost is stored in application settings as the calculated price times
                    // PriceKoef, and SetDocument prints it later. Example: a price of 1000 with a
                    // PriceKoef of 1.2 stores 1200. Settings are not saved to disk here;
                    // ReportGenerator_Click calls Save.
                    RalneTec.Properties.Settings.Default.PrimeCost = this.coil.FreonResults.CalculatedPrice *
                                 RalneTec.Properties.Settings.Default.PriceKoef;
                }
                else
                {
                    MessageDialog dlg = new MessageDialog( (string)Application.Current.Resources.MergedDictionaries[2]["error"], this.coil.ErrorInfo.ErrorMessage, Left, Top, ActualWidth, ActualHeight, WindowState) { Owner = this };
                    Mouse.OverrideCursor = Cursors.Arrow;
                    dlg.ShowDialog();
                    Mouse.OverrideCursor = null;
                    // On failure the sketch for the current selections is shown without
                    // dimensions, and _paskaiciuota is left as it was.
                    string sketchCode = this.SketchCode();
                    this.SchemaClear(sketchCode);
                }
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Copies the calculated values into the result fields. Capacity is multiplied by 0.001, so
        /// 12345 shows as 12.3; other values use one or two decimals. Reading .Value on the inlet
        /// and outlet air throws if the calculation left either one unset.
        /// </summary>
        private void SetResults()
        {
            actCapacityResult.Text = (0.001 * this.coil.UsageDataFreon.CoilCapacity).ToString("0.0");
            safetyCapacityResult.Text = this.coil.UsageDataFreon.CalculatedReserveCapacity.ToString("0.0");
            shrResult.Text = this.coil.UsageDataFreon.CoilSHR.ToString("0.00");
            airVolFlowRateResult.Text = this.coil.UsageDataFreon.AirVolFlowrate.ToString("0.0");
            airInTempResult.Text = this.coil.InputData.AirParametersIn.Temperature.Value.ToString("0.0");
            airInRhResult.Text = this.coil.InputData.AirParametersIn.RelHumidity.Value.ToString("0.0");
            airOutTempResult.Text = this.coil.InputData.AirParametersOut.Temperature.Value.ToString("0.0");
            airOutRhResult.Text = this.coil.InputData.AirParametersOut.RelHumidity.Value.ToString("0.0");
            airVelocityResult.Text = this.coil.FreonResults.AirVelocity.ToString("0.0");
            airPdResult.Text = this.coil.FreonResults.CalculatedAirWetPressureDrop.ToString("0.0");
            airCondensResult.Text = this.coil.UsageDataFreon.CondensateFlowRate.ToString("0.0");
            // The refrigerant is shown by its enum name.
            fluidResult.Text = this.coil.UsageDataFreon.RefrigerantType.ToString();
            fluidInTempResult.Text = this.coil.UsageDataFreon.HotGasTemperature.ToString("0.0");
            // The outlet fluid temperature comes from point 4 of the refrigerant cycle, and the
            // inlet temperature from the hot-gas temperature.
            fluidOutTempResult.Text = this.coil.UsageDataFreon.RefrCycle.Point4.Temperature.ToString("0.0");
            fluidFlowRateResult.Text = this.coil.UsageDataFreon.FreonMassFlowRate.ToString("0.00");
            fluidPdResult.Text = this.coil.FreonResults.CalculatedFreonPressureDrop.ToString("0.0");
            fluidVelocityResult.Text = this.coil.FreonResults.FluidVelocity.ToString("0.0");

            // The expander is enabled and opened only after every field has been filled.
            resultsExpander.IsEnabled = true;
            resultsExpander.IsExpanded = true;

            coilNomenclature.Text = coil.FreonResults.CoilNomenclature;
        }

        #region Methods

        /// <summary>
        /// Returns true only when no visible, enabled TextBox in the three group boxes is blank
        /// and, when the circuit count box is visible, it has text. The &amp;= keeps every group
        /// checked, so all blank boxes are painted red in one pass instead of stopping at the first
        /// failing group.
        /// </summary>
        private bool IvestuDuomenuTikrinimas()
        {
            bool ivestaVisa = IvestuDuomenuTikrinimas(coilSketchGroupBox);
            ivestaVisa &= IvestuDuomenuTikrinimas(capacitiesGroupBox);
            ivestaVisa &= IvestuDuomenuTikrinimas(availableCorrectioGroupBox);

            // An empty visible circuit count gets its own warning and focus and returns false at
            // once; the red marks set above stay.
            if (this.CircuitsValue.Visibility == Visibility.Visible && String.IsNullOrEmpty(this.CircuitsValue.Text))
            {
                string warning = (string)Application.Current.Resources.MergedDictionaries[2]["warning"];
                MessageBox.Show((string)Application.Current.Resources.MergedDictionaries[2]["autoCircuiting"], warning, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                this.CircuitsValue.Focus();
                return false;
            }

            return ivestaVisa;
        }

        /// <summary>
        /// Only TextBoxes that are direct children of the Grid forming the group's content are
        /// checked; deeper boxes and other kinds of input are not examined. The cast throws if a
        /// group's content is not a Grid.
        /// </summary>
        private bool IvestuDuomenuTikrinimas(GroupBox container)
        {
            var viskoInfoIsTextBox = true;

            foreach (TextBox tb in ((Grid)container.Content).Children.OfType<TextBox>())
            {
                viskoInfoIsTextBox = TusciuTextBoxuPaieska(viskoInfoIsTextBox, tb);
            }

            return viskoInfoIsTextBox;
        }

        /// <summary>
        /// Takes the running result and returns it, switched to false when this box is blank; once
        /// false it stays false. Non-blank boxes, and blank ones that are disabled or hidden, lose
        /// their red background, so a corrected field is unmarked on the next check.
        /// </summary>
        private static bool TusciuTextBoxuPaieska(bool neraTusciu, TextBox tb)
        {
            if (string.IsNullOrWhiteSpace(tb.Text) && tb.IsEnabled && tb.IsVisible)
            {
                tb.Background = Brushes.Red;
                neraTusciu = false;
            }
            else
            {
                tb.ClearValue(BackgroundProperty);
            }

            return neraTusciu;
        }

        /// <summary>
        /// Loads the sketch XAML named by the sketch code from CoilRes resources, puts it in the
        /// sketch panel, and writes the calculated dimensions into its named TextBlocks. Setting
        /// _paskaiciuota here is what lets later edits clear the result.
        /// </summary>
        private void Schema(string s)
        {
            var result = (Viewbox)XamlReader.Load(new XmlTextReader(CoilRes.Resources.GetResource(s)));
            sketch.Child = result;
            _paskaiciuota = true;

            DimensionTyping(result, "d1", this.coil.FreonCoilDimensions.OverallLength.ToString());
            DimensionTyping(result, "d2", this.coil.FreonCoilDimensions.BottomFlange.ToString());
            DimensionTyping(result, "d2_2", this.coil.FreonCoilDimensions.TopFlange.ToString());
            DimensionTyping(result, "d3", this.coil.FreonCoilDimensions.OverallHeight.ToString());
            DimensionTyping(result, "d4", this.coil.FreonCoilDimensions.FinnedHeight.ToString());
            DimensionTyping(result, "d5", this.coil.FreonCoilDimensions.FinnedLength.ToString());
            DimensionTyping(result, "d6", this.coil.FreonCoilDimensions.FlansasKolektorius.ToString());
            DimensionTyping(result, "d7", this.coil.FreonCoilDimensions.LeftRightFlange.ToString());
            DimensionTyping(result, "d8", this.coil.FreonCoilDimensions.CasingDepthTotal.ToString());
            DimensionTyping(result, "d9", this.coil.FreonCoilDimensions.ConnectionLength.ToString());
            DimensionTyping(result, "d10", this.coil.FreonCoilDimensions.CasingDepthA.ToString());
            DimensionTyping(result, "d11", this.coil.FreonCoilDimensions.CasingDepthB.ToString());
            DimensionTyping(result, "d12", this.coil.FreonCoilDimensions.CasingDepthC.ToString());
            DimensionTyping(result, "d13", this.coil.FreonCoilDimensions.CasingDepthD.ToString());
            DimensionTyping(result, "d14", this.coil.FreonCoilDimensions.CasingDepthE.ToString());
            DimensionTyping(result, "d15", this.coil.FreonCoilDimensions.CasingDepthF.ToString());
            DimensionTyping(result, "d16", this.coil.FreonCoilDimensions.CasingDepthG.ToString());
            DimensionTyping(result, "d17", this.coil.FreonCoilDimensions.D17.ToString());
            DimensionTyping(result, "d18", this.coil.FreonCoilDimensions.D18.ToString());
            DimensionTyping(result, "d19", this.coil.FreonCoilDimensions.D19.ToString());
            DimensionTyping(result, "d20", this.coil.FreonCoilDimensions.D20.ToString());
            DimensionTyping(result, "d21", this.coil.FreonCoilDimensions.D21.ToString());
            // The id label is always left blank in the window's sketch.
            DimensionTyping(result, "id", string.Empty);
            DimensionTyping(result, "dFlanges", this.coil.FreonCoilDimensions.CasingDepthWithFlanges.ToString());

            // Flange paths are hidden by their Uid inside the canvas named Clip, and the flange
            // depth label is blanked. This reads the calculated coil's flag, whereas SchemaClear
            // reads the live flanges selection because it can run before any coil exists.
            if (this.coil.UsageData.UseFlanges == false)
            {
                foreach (var item in ((Canvas)result.FindName("Clip")).Children.OfType<Path>())
                {
                    if (item.Uid == "flange")
                    {
                        item.Visibility = Visibility.Hidden;
                    }
                }
                DimensionTyping(result, "dFlanges", string.Empty);
            }
        }



        /// <summary>
        /// Shows the sketch for a code with every dimension label blank and clears the coil
        /// nomenclature. It is called from selection handlers that can fire during
        /// InitializeComponent, hence the null checks.
        /// </summary>
        private void SchemaClear(string s)
        {
            if (this.sketch == null)
            {
                return;
            }

            if (this.coilNomenclature != null)
            {
                coilNomenclature.Text = string.Empty;
            }

            // Any exception while loading or labelling is swallowed. If loading itself fails,
            // sketch.Child keeps the previous drawing.
            try
            {
                Viewbox result = (Viewbox)XamlReader.Load(new XmlTextReader(CoilRes.Resources.GetResource(s)));

                this.sketch.Child = result;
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
                DimensionTyping(result, "id", string.Empty);
                DimensionTyping(result, "dFlanges", string.Empty);

                // Flange paths are hidden only when flangesNo is selected; with no selection they
                // stay visible.
                if (this.flanges.SelectedItem == this.flangesNo)
                {
                    foreach (var item in ((Canvas)result.FindName("Clip")).Children.OfType<Path>())
                    {
                        if (item.Uid == "flange")
                        {
                            item.Visibility = Visibility.Hidden;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// Builds a separate labelled sketch for the printed report, with the same labels and
        /// flange handling as Schema. It leaves the window's sketch and _paskaiciuota untouched and
        /// draws every path in black. It needs a calculated coil.
        /// </summary>
        public Viewbox KoiloKodasOutside(string s)
        {
            Viewbox result = (Viewbox)XamlReader.Load(new XmlTextReader(CoilRes.Resources.GetResource(s)));

            DimensionTyping(result, "d1", this.coil.FreonCoilDimensions.OverallLength.ToString());
            DimensionTyping(result, "d2", this.coil.FreonCoilDimensions.BottomFlange.ToString());
            DimensionTyping(result, "d2_2", this.coil.FreonCoilDimensions.TopFlange.ToString());
            DimensionTyping(result, "d3", this.coil.FreonCoilDimensions.OverallHeight.ToString());
            DimensionTyping(result, "d4", this.coil.FreonCoilDimensions.FinnedHeight.ToString());
            DimensionTyping(result, "d5", this.coil.FreonCoilDimensions.FinnedLength.ToString());
            DimensionTyping(result, "d6", this.coil.FreonCoilDimensions.FlansasKolektorius.ToString());
            DimensionTyping(result, "d7", this.coil.FreonCoilDimensions.LeftRightFlange.ToString());
            DimensionTyping(result, "d8", this.coil.FreonCoilDimensions.CasingDepthTotal.ToString());
            DimensionTyping(result, "d9", this.coil.FreonCoilDimensions.ConnectionLength.ToString());
            DimensionTyping(result, "d10", this.coil.FreonCoilDimensions.CasingDepthA.ToString());
            DimensionTyping(result, "d11", this.coil.FreonCoilDimensions.CasingDepthB.ToString());
            DimensionTyping(result, "d12", this.coil.FreonCoilDimensions.CasingDepthC.ToString());
            DimensionTyping(result, "d13", this.coil.FreonCoilDimensions.CasingDepthD.ToString());
            DimensionTyping(result, "d14", this.coil.FreonCoilDimensions.CasingDepthE.ToString());
            DimensionTyping(result, "d15", this.coil.FreonCoilDimensions.CasingDepthF.ToString());
            DimensionTyping(result, "d16", this.coil.FreonCoilDimensions.CasingDepthG.ToString());
            DimensionTyping(result, "d17", this.coil.FreonCoilDimensions.D17.ToString());
            DimensionTyping(result, "d18", this.coil.FreonCoilDimensions.D18.ToString());
            DimensionTyping(result, "d19", this.coil.FreonCoilDimensions.D19.ToString());
            DimensionTyping(result, "d20", this.coil.FreonCoilDimensions.D20.ToString());
            DimensionTyping(result, "d21", this.coil.FreonCoilDimensions.D21.ToString());
            DimensionTyping(result, "id", string.Empty);
            DimensionTyping(result, "dFlanges", this.coil.FreonCoilDimensions.CasingDepthWithFlanges.ToString());

            // Every path in the Clip canvas gets a black stroke, whatever stroke the resource
            // defines.
            Canvas canvasPaths = (Canvas)result.FindName("Clip");
            foreach (var item in canvasPaths.Children.OfType<Path>())
            {
                item.Stroke = Brushes.Black;
            }

            if (this.coil.UsageData.UseFlanges == false)
            {
                foreach (Path item in canvasPaths.Children.OfType<Path>())
                {
                    if (item.Uid == "flange")
                    {
                        item.Visibility = Visibility.Hidden;
                    }
                }
                DimensionTyping(result, "dFlanges", string.Empty);
            }

            return result;
        }

        /// <summary>
        /// Replaces the inlines of the named TextBlock with a single Run. A value of exactly "0"
        /// shows as blank, so dimensions that do not apply drop out; for example, a BottomFlange of
        /// 0 leaves d2 empty. A missing TextBlock is ignored, so sketches that lack some labels
        /// still load.
        /// </summary>
        private static void DimensionTyping(Viewbox result, string textBlockName, string newText)
        {
            if (newText == "0")
            {
                newText = string.Empty;
            }

            var tb1 = (TextBlock)result.FindName(textBlockName);

            if (tb1 != null)
            {
                Run run = new Run(newText);
                tb1.Inlines.Clear();
                tb1.Inlines.Add(run);
            }
        }

        #endregion
        /// <summary>
        /// Appends each key name and keeps the buffer only while it is a prefix of the target
        /// sequence. Example: T, R, A is a prefix; a following X breaks the match and empties the
        /// buffer. Typing the whole sequence shows a notification and empties the buffer.
        /// </summary>
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            this._easter += e.Key.ToString() ;
            string easteris = "TRALIWALI";
            // A buffer longer than the target can never match, so it is reset.
            if (this._easter.Length > easteris.Length)
            {
                this._easter = string.Empty;
            }
            else
            {
                if (this._easter != easteris.Substring(0, this._easter.Length))
                {
                    this._easter = string.Empty;
                }
                else
                {
                    if (this._easter == easteris)
                    {
                        this._easter = string.Empty;

                        NotificationWindow alert = new NotificationWindow("a", "egg");
                        alert.Show();
                    }
                }
            }
        }

        /// <summary>
        /// Standard depth puts a localized word in the depth box and locks it. Custom depth
        /// switches the box to an integer mask, empties it and unlocks it, so Calculate_Click's
        /// blank check flags it until a depth is typed.
        /// </summary>
        private void CasingDepth_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.casingDepthValue == null)
            {
                return;
            }

            if (casingDepth.SelectedItem == standardDepth)
            {
                casingDepthValue.Text = (string)Application.Current.Resources.MergedDictionaries[2]["standard"];
                casingDepthValue.IsEnabled = false;
            }

            if (casingDepth.SelectedItem == customDepth)
            {
                numericTextBox.TextBoxMaskBehavior.SetMask(casingDepthValue, numericTextBox.MaskType.Integer);
                casingDepthValue.Text = string.Empty;
                casingDepthValue.IsEnabled = true;
            }
        }

        /// <summary>
        /// Puts the caret in the length field once the window has loaded.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            coilLengthValue.Focus();
        }

        /// <summary>
        /// Aligns the flange, circuit configuration and flanges controls with the chosen coil type,
        /// then shows the blank sketch for the new code. inspectSide is null while
        /// InitializeComponent is still creating controls.
        /// </summary>
        private void CoilTypeValue_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (inspectSide == null)
            {
                return;
            }

            // The CWT and CDE variants lock the flange combo, and the casing-housing variant also
            // forces the value 40. Other types get an editable flange at index 2, but only in
            // finned-height mode.
            if (coilTypeValue.SelectedItem == CDM1CWT || coilTypeValue.SelectedItem == CDM1CDE)
            {
                topbottomFlangeValue.IsEnabled = false;
            }
            else if (coilTypeValue.SelectedItem == CDM1CasingHousing)
            {
                topbottomFlangeValue.IsEnabled = false;
                topbottomFlangeValue.SelectedValue = 40;
            }
            else
            {
                if (coilHeightType.SelectedItem == finnedHeight)
                {
                    topbottomFlangeValue.IsEnabled = true;
                    topbottomFlangeValue.SelectedIndex = 2;
                }
            }

            // Circuit configuration items 1 to 4 are enabled by type: CDM2 and CDM3 allow none of
            // them, CDM4 and CDM5 allow items 1 to 3, and other types allow all four. Item 5 is
            // not touched. EnableCoilTypes applies the same pairing from the other side.
            if (coilTypeValue.SelectedItem == CDM2 || coilTypeValue.SelectedItem == CDM3)
            {
                (circuitsConfiguration.Items[1] as ComboBoxItem).IsEnabled = false;
                (circuitsConfiguration.Items[2] as ComboBoxItem).IsEnabled = false;
                (circuitsConfiguration.Items[3] as ComboBoxItem).IsEnabled = false;
                (circuitsConfiguration.Items[4] as ComboBoxItem).IsEnabled = false;
            }
            else if (coilTypeValue.SelectedItem == CDM4 || coilTypeValue.SelectedItem == CDM5)
            {
                (circuitsConfiguration.Items[1] as ComboBoxItem).IsEnabled = true;
                (circuitsConfiguration.Items[2] as ComboBoxItem).IsEnabled = true;
                (circuitsConfiguration.Items[3] as ComboBoxItem).IsEnabled = true;
                (circuitsConfiguration.Items[4] as ComboBoxItem).IsEnabled = false;
            }
            else
            {
                (circuitsConfiguration.Items[1] as ComboBoxItem).IsEnabled = true;
                (circuitsConfiguration.Items[2] as ComboBoxItem).IsEnabled = true;
                (circuitsConfiguration.Items[3] as ComboBoxItem).IsEnabled = true;
                (circuitsConfiguration.Items[4] as ComboBoxItem).IsEnabled = true;
            }

            // Casing housing forces flanges to yes and locks the choice. Any other type re-enables
            // the combo and resets it to no, but only if it was locked, so a choice already made
            // on other types is kept.
            if (coilTypeValue.SelectedItem == CDM1CasingHousing)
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

            string sketchCode = this.SketchCode();
            this.SchemaClear(sketchCode);
        }

        /// <summary>
        /// Draws the empty sketch when the panel loads, unless a calculated sketch is already
        /// shown.
        /// </summary>
        private void Sketch_Loaded(object sender, RoutedEventArgs e)
        {
            if (!this._paskaiciuota)
            {
                string sketchCode = this.SketchCode();
                this.SchemaClear(sketchCode);
            }
        }

        /// <summary>
        /// Builds the resource key for the sketch from coil type, circuit configuration and
        /// inspection side. Example: CDM4, configuration index 3 and is2 give cd-m4-3steps-il-is2;
        /// all four M1 variants share m1. A selection with no match adds nothing, leaving an empty
        /// segment such as cd--1step-rc-is1.
        /// </summary>
        private string SketchCode()
        {
            var sb = new StringBuilder();

            sb.Append("cd");
            sb.Append("-");

            if (this.coilTypeValue.SelectedItem == this.CDM1 ||
                this.coilTypeValue.SelectedItem == this.CDM1CDE ||
                this.coilTypeValue.SelectedItem == this.CDM1CWT ||
                this.coilTypeValue.SelectedItem == this.CDM1CasingHousing)
            {
                sb.Append("m1");
            }
            else if (this.coilTypeValue.SelectedItem == this.CDM2)
            {
                sb.Append("m2");
            }
            else if (this.coilTypeValue.SelectedItem == this.CDM3)
            {
                sb.Append("m3");
            }
            else if (this.coilTypeValue.SelectedItem == this.CDM4)
            {
                sb.Append("m4");
            }
            else if (this.coilTypeValue.SelectedItem == this.CDM5)
            {
                sb.Append("m5");
            }

            sb.Append("-");

            switch (this.circuitsConfiguration.SelectedIndex)
            {
                case 0:
                    sb.Append("1step-rc");
                    break;
                case 1:
                    sb.Append("2steps-il");
                    break;
                case 2:
                    sb.Append("2steps-fc");
                    break;
                case 3:
                    sb.Append("3steps-il");
                    break;
                case 4:
                    sb.Append("4steps-mc");
                    break;
                case 5:
                    sb.Append("6steps-mc");
                    break;
            }

            sb.Append("-");

            if (this.inspectSide.SelectedItem == this.is1)
            {
                sb.Append("is1");
            }
            else if (this.inspectSide.SelectedItem == this.is2)
            {
                sb.Append("is2");
            }

            return sb.ToString();
        }

        /// <summary>
        /// Fills CircuitsValue with the counts CommonCoilCalculation.HydraulicCircuits returns for
        /// the current rows, tubes per height and step count. It works only when circuit mode is 2,
        /// outlet mode is 2, and both height and rows are filled; otherwise it leaves the list
        /// alone or empties it.
        /// </summary>
        private void AvailableCircuitCalc()
        {
            if (this.noOfCircuitsPD.SelectedIndex == 0 ||
                this.noOfCircuitsPD.SelectedIndex == 1)
            {
                return;
            }

            // Null while InitializeComponent is still building the window.
            if (this.coilHeightValue == null)
            {
                return;
            }

            // Without a height or a row count no list can be computed, so the choices are emptied.
            if (String.IsNullOrEmpty(this.coilHeightValue.Text) || String.IsNullOrEmpty(this.airOutlTempCapacityRowsValue.Text))
            {
                this.CircuitsValue.ItemsSource = new List<int>();
                return;
            }

            if (this.outletParameter.SelectedIndex != 2)
            {
                this.CircuitsValue.ItemsSource = new List<int>();
                return;
            }


            // In outlet mode 2, the mask set by OutletParameter_SelectionChanged limits this field
            // to integers from 1 to 12.
            var noOfRows = int.Parse(this.airOutlTempCapacityRowsValue.Text);

            int coilType = this.coilTypeValue.SelectedIndex;
            var coilHeightDim = this.coilHeightType.SelectedIndex;
            var coilHeight = Int32.Parse(this.coilHeightValue.Text);

            int flange;
                // Unparsable flange text leaves 0, and 0 is replaced by a flange derived from the
                // height and the table below. The three M1 types then force 40, as in
                // Calculate_Click.
                int.TryParse(this.topbottomFlangeValue.Text, out flange);

            // Heights run from 180 to 1590 in steps of 30; diff, the table step, is 30, and finned
            // heights are divided by it to count tubes.
            int[] heightCombos =
            {
                180, 210, 240, 270, 300, 330, 360, 390, 420, 450,
                480, 510, 540, 570, 600, 630, 660, 690, 720, 750,
                780, 810, 840, 870, 900, 930, 960, 990, 1020, 1050,
                1080, 1110, 1140, 1170, 1200, 1230, 1260, 1290, 1320, 1350,
                1380, 1410, 1440, 1470, 1500, 1530, 1560, 1590
            };

            int diff = heightCombos[1] - heightCombos[0];

            if (flange == 0)
            {
                flange = CoilDimensions.GetFlangeSelected(coilHeight, heightCombos);
            }

            if (coilType == (int)CoilType.M1_CWT || coilType == (int)CoilType.M1_CDE || coilType == (int)CoilType.M1_CH)
                flange = 40;

            int tubesPerHeight;
            // In overall mode (index 0), the height is first passed through
            // GetOverallHeightSelected and then GetFinnedHeight with the flange on both sides. In
            // finned mode, GetFinnedHeight takes the height and the table. Integer division by 30
            // then gives the tube count: a finned height of 600 gives 20, and 610 also gives 20.
            if (coilHeightDim == 0)
            {
                tubesPerHeight = CoilDimensions.GetFinnedHeight(CoilDimensions.GetOverallHeightSelected(coilHeight, heightCombos), flange, flange) / diff;
            }
            else
            {
                tubesPerHeight = CoilDimensions.GetFinnedHeight(coilHeight, heightCombos) / diff;
            }

            // Step count per configuration, matching SketchCode: 1, 2, 2, 3, 4 or 6. Twice this
            // value is passed on, so configuration index 3 passes 6.
            int div = 1;
            switch (this.circuitsConfiguration.SelectedIndex)
            {
                case 0:
                    div = 1;
                    break;
                case 1:
                case 2:
                    div = 2;
                    break;
                case 3:
                    div = 3;
                    break;
                case 4:
                    div = 4;
                    break;
                case 5:
                    div = 6;
                    break;
            }

            var outputs = CommonCoilCalculation.HydraulicCircuits(noOfRows, tubesPerHeight, 2 * div);

            // When no valid count exists, the list is emptied and made editable for manual entry,
            // and the user is warned and sent to it. Otherwise the list is read-only and its first
            // value is preselected.
            if (outputs.Length == 0)
            {

                this.CircuitsValue.ItemsSource = new List<int>();
                this.CircuitsValue.IsEditable = true;
                string warning = (string)Application.Current.Resources.MergedDictionaries[2]["warning"];
                MessageBox.Show((string)Application.Current.Resources.MergedDictionaries[2]["autoCircuiting"], warning, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                this.CircuitsValue.Focus();
            }
            else
            {
                this.CircuitsValue.ItemsSource = outputs;
                this.CircuitsValue.SelectedIndex = 0;
                this.CircuitsValue.IsEditable = false;
            }
        }

        /// <summary>
        /// The pattern [^0-9]+ matches any run of non-digits, so typed text containing a non-digit
        /// is blocked by marking it handled. A '7' passes; '-' or ',' does not.
        /// </summary>
        private void NoOfCircuitsValue_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new Regex("[^0-9]+"); //regex that matches disallowed text
            if (regex.IsMatch(e.Text))
            {
                e.Handled = regex.IsMatch(e.Text);
            }
        }
        /// <summary>
        /// Reconfigures the shared value field and the circuit controls for the outlet mode. Mode 0
        /// takes a decimal from -40 to 60, mode 1 a decimal from 0 to 3000, and mode 2 an integer
        /// from 1 to 12. Modes 0 and 2 force capacity mode 0 and disable its second item; mode 1
        /// enables that item.
        /// </summary>
        private void OutletParameter_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.airOutlTempCapacityRowsValue == null)
            {
                return;
            }
            if (outletParameter.SelectedIndex == 0)
            {
                var cbi = (ComboBoxItem)this.circByCapacityMode.Items[1];
                this.circByCapacityMode.SelectedIndex = 0;
                cbi.IsEnabled = false;
                numericTextBox.TextBoxMaskBehavior.SetMinimumValue(this.airOutlTempCapacityRowsValue, -40);
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(this.airOutlTempCapacityRowsValue, 60);
                numericTextBox.TextBoxMaskBehavior.SetMask(this.airOutlTempCapacityRowsValue, numericTextBox.MaskType.Decimal);
                // Modes 0 and 1 cannot use circuit mode 2, so it falls back to 0, and the
                // pressure-drop field takes the circuit list's place.
                if (this.noOfCircuitsPD.SelectedIndex == 2)
                {
                    this.noOfCircuitsPD.SelectedIndex = 0;
                }
                this.CircuitsValue.Visibility = Visibility.Hidden;
                this.PD_V_Value.Visibility = Visibility.Visible;
                // The manual item is enabled only in mode 1.
                this.comboBoxItemManual.IsEnabled = false;
                this.circByCapacityMode.SelectedIndex = 0;
            }
            else if (outletParameter.SelectedIndex == 1)
            {
                var cbi = (ComboBoxItem)this.circByCapacityMode.Items[1];
                cbi.IsEnabled = true;
                numericTextBox.TextBoxMaskBehavior.SetMinimumValue(this.airOutlTempCapacityRowsValue, 0);
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(this.airOutlTempCapacityRowsValue, 3000);
                numericTextBox.TextBoxMaskBehavior.SetMask(this.airOutlTempCapacityRowsValue, numericTextBox.MaskType.Decimal);
                if (this.noOfCircuitsPD.SelectedIndex == 2)
                {
                    this.noOfCircuitsPD.SelectedIndex = 0;
                }
                this.CircuitsValue.Visibility = Visibility.Hidden;
                this.PD_V_Value.Visibility = Visibility.Visible;
                this.comboBoxItemManual.IsEnabled = true;
            }
            else if (outletParameter.SelectedIndex == 2)
            {
                var cbi = (ComboBoxItem)this.circByCapacityMode.Items[1];
                this.circByCapacityMode.SelectedIndex = 0;
                cbi.IsEnabled = false;
                numericTextBox.TextBoxMaskBehavior.SetMinimumValue(this.airOutlTempCapacityRowsValue, 1);
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(this.airOutlTempCapacityRowsValue, 12);
                numericTextBox.TextBoxMaskBehavior.SetMask(this.airOutlTempCapacityRowsValue, numericTextBox.MaskType.Integer);
                // Mode 2 forces circuit mode 2. NoOfCircuitsPD_SelectionChanged then sets
                // outletParameter to 2, which is already selected, so no further event fires and
                // the two handlers do not loop.
                this.noOfCircuitsPD.SelectedIndex = 2;
                this.CircuitsValue.Visibility = Visibility.Visible;
                this.PD_V_Value.Visibility = Visibility.Hidden;
            }

            // The list is refreshed last, once both modes agree.
            this.AvailableCircuitCalc();
        }

        private void OnKeyDownHandlerDecimal(object sender, KeyEventArgs e)
        {

        }

        /// <summary>
        /// Depth-first search of the visual tree. It returns d itself if d is a TextBox, otherwise
        /// the first TextBox among its descendants, otherwise null.
        /// </summary>
        private TextBox FindTextBox(DependencyObject d)
        {
            // Walk down the visual tree to find element of the given type.
            TextBox foundChild = d as TextBox;
            if (d != null && foundChild == null)
            {
                int count = VisualTreeHelper.GetChildrenCount(d);
                for (int index = 0; index < count && foundChild == null; index++)
                {
                    foundChild = this.FindTextBox(VisualTreeHelper.GetChild(d, index));
                }
            }

            return foundChild;
        }

        private void NoOfRowsValue_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.AvailableCircuitCalc();
        }

        /// <summary>
        /// Keeps circuit mode and outlet mode paired. Modes 0 and 1 show the pressure-drop field
        /// and move the outlet mode away from 2; mode 2 shows the circuit list and selects outlet
        /// mode 2.
        /// </summary>
        private void NoOfCircuitsPD_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.CircuitsValue == null)
            {
                return;
            }

            if (this.outletParameter == null)
            {
                return;
            }

            if (this.noOfCircuitsPD.SelectedIndex == 0)
            {
                this.CircuitsValue.Visibility = Visibility.Hidden;
                this.PD_V_Value.Visibility = Visibility.Visible;
                if (this.outletParameter.SelectedIndex == 2)
                {
                    this.outletParameter.SelectedIndex = 0;
                }
            }

            if (this.noOfCircuitsPD.SelectedIndex == 1)
            {
                this.CircuitsValue.Visibility = Visibility.Hidden;
                this.PD_V_Value.Visibility = Visibility.Visible;
                if (this.outletParameter.SelectedIndex == 2)
                {
                    this.outletParameter.SelectedIndex = 0;
                }
            }

            if (this.noOfCircuitsPD.SelectedIndex == 2)
            {
                this.CircuitsValue.Visibility = Visibility.Visible;
                this.PD_V_Value.Visibility = Visibility.Hidden;
                // AvailableCircuitCalc runs before the outlet mode is set to 2. If the outlet mode
                // was not yet 2, this call empties the list, and OutletParameter_SelectionChanged
                // then recomputes it.
                this.AvailableCircuitCalc();
                this.outletParameter.SelectedIndex = 2;
            }
        }

        private void CoilHeight_ValueChanged(object sender, TextChangedEventArgs e)
        {
            AvailableCircuitCalc();
        }

        private void AirOutlTempCapacityRowsValue_TextChanged(object sender, TextChangedEventArgs e)
        {
            AvailableCircuitCalc();
        }

        /// <summary>
        /// Opens manual.pdf, resolved against the working directory, through the shell's associated
        /// viewer. A missing file makes Process.Start throw.
        /// </summary>
        private void Help_Click(object sender, RoutedEventArgs e)
        {
            Process.Start("manual.pdf");
        }

        /// <summary>
        /// A left press that no control has handled drags the window. The pressed-state check
        /// matters because DragMove requires the left button to be down.
        /// </summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            if (e.ButtonState == MouseButtonState.Pressed)
                DragMove();
        }

        /// <summary>
        /// Every close writes the current form to last/cc.acoil under the application folder.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            IssaugomFaila(AppDomain.CurrentDomain.BaseDirectory + "last/cc.acoil");
        }

        /// <summary>
        /// Builds the printable report for the calculated coil: a header table of date, references
        /// and prices; the performance table; the sketch with the coil code; and the technical data
        /// table, separated by thin rules. The document is paginated into a fresh in-memory XPS
        /// package and wrapped in a new Report, which the callers show. It reads settings.xml and
        /// depends on a completed calculation.
        /// </summary>
        private void SetDocument()
        {
            // settings.xml must contain root/report/name/value, root/report/offer/value and
            // root/report/showPrice. A missing element makes a chained indexer return null, and
            // the next access throws.
            FileStream fs = new FileStream(AppDomain.CurrentDomain.BaseDirectory + "settings.xml", FileMode.Open, FileAccess.Read, FileShare.None);
            string data = new StreamReader(fs).ReadToEnd();
            fs.Close();

            XmlDocument doc = new System.Xml.XmlDocument();
            doc.LoadXml(data);

            var reportName = doc["root"]["report"]["name"]["value"];
            var offer = doc["root"]["report"]["offer"]["value"];

            // A blank author name falls back to the Windows user name. Only the in-memory XML
            // changes, not the file.
            if (string.IsNullOrWhiteSpace(reportName.InnerText))
            {
                reportName.InnerText = Environment.UserName;
            }

            string cellText;

            ResourceDictionary res = Application.Current.Resources.MergedDictionaries[2];

            // The package lives in a MemoryStream and is registered under a fixed pack URI so
            // XpsDocument can resolve it. The previous report's registration is removed first
            // because PackageStore.AddPackage rejects a URI that is already present.
            Package pack = Package.Open(new MemoryStream(), FileMode.Create, FileAccess.ReadWrite);
            Uri docUri = new Uri("pack://InMemoryDocument.xps");

            try
            {
                PackageStore.RemovePackage(docUri);
            }
            catch (Exception)
            {
                throw;
            }

            PackageStore.AddPackage(docUri, pack);

            XpsDocument doc2 = new XpsDocument(pack, CompressionOption.Fast, docUri.AbsoluteUri);

            XpsDocumentWriter writer = XpsDocument.CreateXpsDocumentWriter(doc2);

            // 793.70 by 1122.52 device-independent units is A4 at 96 per inch: 210 mm / 25.4 × 96
            // and 297 mm / 25.4 × 96. Setting ColumnWidth to PageWidth gives a single column.
            this.FlowDocument = new FlowDocument
            {
                PageWidth = 793.7007874015748,
                PageHeight = 1122.51968503937
            };
            this.FlowDocument.ColumnWidth = this.FlowDocument.PageWidth;
            this.FlowDocument.PagePadding = new Thickness(67.2, 78.2, 67.2, 40);
            FontFamily fnt = new FontFamily("Calibri, Times New Roman");
            int fntSize = 12;
            // Header table of seven columns and three rows. Label cells are named after their
            // resource keys.
            Table table2 = new Table
            {
                Margin = new Thickness(0, 5, 0, 0),
                FontFamily = fnt,
                FontSize = fntSize,
                CellSpacing = 0
            };
            for (int index = 0; index < 7; index++)
            {
                table2.Columns.Add(new TableColumn());
            }

            table2.Columns[0].Width = new GridLength(85);
            table2.Columns[1].Width = new GridLength(110);
            table2.Columns[2].Width = new GridLength(85);
            table2.Columns[3].Width = new GridLength(200);
            table2.Columns[4].Width = new GridLength(100);
            table2.Columns[5].Width = new GridLength(60);
            table2.Columns[6].Width = new GridLength(40);
            table2.RowGroups.Add(new TableRowGroup());
            table2.RowGroups[0].Rows.Add(new TableRow());
            var row = table2.RowGroups[0].Rows[table2.RowGroups[0].Rows.Count - 1];
            // The first row holds the date label and today's date, the reference label with the
            // coil's accounting code, the price label with PrimeCost rounded to two decimals away
            // from zero, and the currency label.
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repDate"].ToString()))));
            row.Cells[0].Name = "repDate";
            row.Cells.Add(new TableCell(new Paragraph(new Run(DateTime.Today.ToShortDateString()))));
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repReference"].ToString()))));
            row.Cells[2].Name = "repReference";
            row.Cells.Add(new TableCell(new Paragraph(new Run(this.coil.FreonResults.AccountingCode))));
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repPrice"].ToString()))));
            row.Cells[4].Name = "repPrice";
            row.Cells.Add(new TableCell(new Paragraph(new Run(Math.Round(RalneTec.Properties.Settings.Default.PrimeCost, 2, MidpointRounding.AwayFromZero).ToString()))));
            // With a PriceKoef of 0 the price value cell is emptied but kept, so the cell
            // positions in the row do not change.
            if (RalneTec.Properties.Settings.Default.PriceKoef == 0)
            {
                row.Cells[5].Blocks.Clear();
            }
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repEuro"].ToString()))));
            row.Cells[6].Name = "repEuro";
            table2.RowGroups[0].Rows.Add(new TableRow());
            row = table2.RowGroups[0].Rows[table2.RowGroups[0].Rows.Count - 1];
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repOffer"].ToString()))));
            row.Cells[0].Name = "repOffer";

            row.Cells.Add(new TableCell(new Paragraph(new Run(offer.InnerText))));
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repSelectionNo"].ToString()))));
            row.Cells[2].Name = "repSelectionNo";
            // The selection number is a level prefix plus the reference number padded to five
            // digits. Selection with ReferenceNo 42 gives s00042, PreSelection gives p00042, and
            // any other level gives no prefix.
            string calcPrefix = string.Empty;
            switch ((CalculationLevel)RalneTec.Properties.Settings.Default.CalcLevel)
            {
                case CalculationLevel.PreSelection:
                    calcPrefix = "p";
                    break;
                case CalculationLevel.Selection:
                    calcPrefix = "s";
                    break;
            }
            row.Cells.Add(new TableCell(new Paragraph(new Run(calcPrefix + RalneTec.Properties.Settings.Default.ReferenceNo.ToString("00000")))));
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repDiscount"].ToString()))));
            row.Cells[4].Name = "repDiscount";
            row.Cells[4].FontWeight = FontWeights.DemiBold;
            row.Cells.Add(new TableCell(new Paragraph(new Run(RalneTec.Properties.Settings.Default.Discount.ToString()))));
            if (RalneTec.Properties.Settings.Default.PriceKoef == 0)
            {
                row.Cells[5].Blocks.Clear();
            }
            row.Cells[5].FontWeight = FontWeights.DemiBold;
            row.Cells.Add(new TableCell(new Paragraph(new Run("[%]"))));
            row.Cells[6].FontWeight = FontWeights.DemiBold;
            table2.RowGroups[0].Rows.Add(new TableRow());
            row = table2.RowGroups[0].Rows[table2.RowGroups[0].Rows.Count - 1];
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repWorkOut"].ToString()))));
            row.Cells[0].Name = "repWorkOut";
            row.Cells.Add(new TableCell(new Paragraph(new Run(reportName.InnerText))));
            // This cell spans two columns and holds the sealing warning only when the coil uses
            // flanges. Because of it, this row's price label is Cells[3] and its value Cells[4].
            row.Cells.Add(new TableCell());
            row.Cells[2].ColumnSpan = 2;
            if (this.coil.UsageData.UseFlanges)
            {
                row.Cells[2].Blocks.Add(new Paragraph(new Run(res["warnSealing"].ToString())));
                row.Cells[2].Name = "warnSealing";
                row.Cells[2].FontStyle = FontStyles.Italic;
            }
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repPrice"].ToString()))));
            row.Cells[3].Name = "repPrice";
            row.Cells[3].FontWeight = FontWeights.DemiBold;
            // The price after discount is PrimeCost × (100 − Discount) / 100; 1200 with a discount
            // of 10 gives 1080.
            var resultingPrice = RalneTec.Properties.Settings.Default.PrimeCost * 0.01 *
                                 (100 - RalneTec.Properties.Settings.Default.Discount);
            row.Cells.Add(new TableCell(new Paragraph(new Run(Math.Round(resultingPrice, 2, MidpointRounding.AwayFromZero).ToString()))));
            if (RalneTec.Properties.Settings.Default.PriceKoef == 0)
            {
                row.Cells[4].Blocks.Clear();
            }
            row.Cells[4].FontWeight = FontWeights.DemiBold;
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repEuro"].ToString()))));
            row.Cells[5].Name = "repEuro";
            row.Cells[5].FontWeight = FontWeights.DemiBold;


            // Unless settings.xml says yes (in any letter case), the three price values are
            // removed. Their cell indices differ because of the spanned cell in the third row.
            if (doc["root"]["report"]["showPrice"].InnerText.ToLower() != "yes")
            {
                table2.RowGroups[0].Rows[0].Cells[5].Blocks.Clear();
                table2.RowGroups[0].Rows[1].Cells[5].Blocks.Clear();
                table2.RowGroups[0].Rows[2].Cells[4].Blocks.Clear();
            }

            // Performance table of five columns. Rows are addressed by fixed index, so inserting a
            // row means renumbering every row after it.
            Table tableMain = new Table
            {
                Margin = new Thickness(0, 5, 0, 0),
                FontFamily = fnt,
                FontSize = fntSize,
                CellSpacing = 5
            };
            for (int index = 0; index < 5; index++)
            {
                tableMain.Columns.Add(new TableColumn());
            }
            tableMain.Columns[0].Width = new GridLength(110);
            tableMain.Columns[1].Width = new GridLength(245);
            tableMain.Columns[2].Width = new GridLength(100);
            tableMain.Columns[3].Width = new GridLength(90);
            tableMain.Columns[4].Width = new GridLength(95);

            tableMain.RowGroups.Add(new TableRowGroup());
            tableMain.RowGroups[0].Rows.Add(new TableRow());
            row = tableMain.RowGroups[0].Rows[0];
            row.FontWeight = FontWeights.DemiBold;
            // The empty first cell spans two columns, which puts the two heading labels over
            // columns 2 and 3, where the next row places its value and an empty cell.
            row.Cells.Add(new TableCell());
            row.Cells[0].ColumnSpan = 2;
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repHeating"].ToString()))));
            row.Cells[1].Name = "repHeating";
            row.Cells[1].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repCooling"].ToString()))));
            row.Cells[2].Name = "repCooling";
            row.Cells[2].TextAlignment = TextAlignment.Right; tableMain.RowGroups[0].Rows.Add(new TableRow());
            row = tableMain.RowGroups[0].Rows[1];
            row.FontWeight = FontWeights.DemiBold;
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repAir"].ToString()))));
            row.Cells[0].Name = "repAir";
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repActCapacity"].ToString()))));
            row.Cells[1].Name = "repActCapacity";
            row.Cells.Add(new TableCell());
            // Capacity is scaled by 0.001 and rounded to one decimal, away from zero on a tie,
            // matching the window's result field.
            row.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(0.001 * this.coil.UsageDataFreon.CoilCapacity, 1, MidpointRounding.AwayFromZero).ToString())));
            row.Cells[2].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell());
            row.Cells[3].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repkW"].ToString()))));
            row.Cells[4].Name = "repkW"; 
            tableMain.RowGroups[0].Rows.Add(new TableRow());
            row = tableMain.RowGroups[0].Rows[2];
            row.Cells.Add(new TableCell());
            // This empty cell spans ten rows in column 0. For those rows Cells[0] lands in column
            // 1, so each has one cell fewer.
            row.Cells[0].RowSpan = 10;
            row.Cells.Add(new TableCell());
            cellText = res["repSafetySurfCapacity"].ToString();
            row.Cells[1].Blocks.Add(new Paragraph(new Run(cellText)));
            row.Cells[1].Name = "repSafetySurfCapacity";
            row.Cells.Add(new TableCell());
            // The reserve is printed as surface reserve / capacity reserve, each rounded to one
            // decimal.
            row.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(this.coil.UsageDataFreon.CalculatedReserveSurface, 1, MidpointRounding.AwayFromZero).ToString() + " / " + Math.Round(this.coil.UsageDataFreon.CalculatedReserveCapacity, 1, MidpointRounding.AwayFromZero).ToString())));
            row.Cells[2].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell());
            row.Cells.Add(new TableCell(new Paragraph(new Run("[%]"))));
            tableMain.RowGroups[0].Rows.Add(new TableRow());
            row = tableMain.RowGroups[0].Rows[3];
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repShr"].ToString()))));
            row.Cells[0].Name = "repShr";
            row.Cells.Add(new TableCell());
            row.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(this.coil.UsageDataFreon.CoilSHR, 2, MidpointRounding.AwayFromZero).ToString())));
            row.Cells[1].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell());
            row.Cells[2].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell(new Paragraph(new Run(""))));
            tableMain.RowGroups[0].Rows.Add(new TableRow());
            row = tableMain.RowGroups[0].Rows[4];
            row.FontWeight = FontWeights.DemiBold;
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repAirFlowRate"].ToString()))));
            row.Cells[0].Name = "repAirFlowRate";
            row.Cells.Add(new TableCell());
            row.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(this.coil.UsageDataFreon.AirVolFlowrate, 0, MidpointRounding.AwayFromZero).ToString())));
            row.Cells[1].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell());
            row.Cells[2].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repAirFlowDimens"].ToString()))));
            row.Cells[3].Name = "repAirFlowDimens";
            tableMain.RowGroups[0].Rows.Add(new TableRow());
            row = tableMain.RowGroups[0].Rows[5];
            row.FontWeight = FontWeights.DemiBold;
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repInletTemp"].ToString()))));
            row.Cells[0].Name = "repInletTemp";
            row.Cells.Add(new TableCell());
            row.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(this.coil.InputData.AirParametersIn.Temperature.Value, 1, MidpointRounding.AwayFromZero).ToString())));
            row.Cells[1].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell());
            row.Cells[2].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell(new Paragraph(new Run("[\x00b0\x0043]"))));
            tableMain.RowGroups[0].Rows.Add(new TableRow());
            row = tableMain.RowGroups[0].Rows[6];
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repInletRh"].ToString()))));
            row.Cells[0].Name = "repInletRh";
            row.Cells.Add(new TableCell());
            row.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(this.coil.InputData.AirParametersIn.RelHumidity.Value, 1, MidpointRounding.AwayFromZero).ToString())));
            row.Cells[1].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell());
            row.Cells[2].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell(new Paragraph(new Run("[%]"))));
            tableMain.RowGroups[0].Rows.Add(new TableRow());
            row = tableMain.RowGroups[0].Rows[7];
            row.FontWeight = FontWeights.DemiBold;
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repOutletTemp"].ToString()))));
            row.Cells[0].Name = "repOutletTemp";
            row.Cells.Add(new TableCell());
            row.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(this.coil.InputData.AirParametersOut.Temperature.Value, 1, MidpointRounding.AwayFromZero).ToString())));
            row.Cells[1].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell());
            row.Cells[2].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell(new Paragraph(new Run("[\x00b0\x0043]"))));
            tableMain.RowGroups[0].Rows.Add(new TableRow());
            row = tableMain.RowGroups[0].Rows[8];
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repOutletRh"].ToString()))));
            row.Cells[0].Name = "repOutletRh";
            row.Cells.Add(new TableCell());
            row.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(this.coil.InputData.AirParametersOut.RelHumidity.Value, 1, MidpointRounding.AwayFromZero).ToString())));
            row.Cells[1].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell());
            row.Cells[2].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell(new Paragraph(new Run("[%]"))));
            tableMain.RowGroups[0].Rows.Add(new TableRow());
            row = tableMain.RowGroups[0].Rows[9];
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repActAirVel"].ToString()))));
            row.Cells[0].Name = "repActAirVel";
            row.Cells.Add(new TableCell());
            row.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(this.coil.FreonResults.AirVelocity, 1, MidpointRounding.AwayFromZero).ToString())));
            row.Cells[1].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell());
            row.Cells[2].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repVelDimens"].ToString()))));
            row.Cells[3].Name = "repVelDimens";
            tableMain.RowGroups[0].Rows.Add(new TableRow());
            row = tableMain.RowGroups[0].Rows[10];
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repPresDrop"].ToString()))));
            row.Cells[0].Name = "repPresDrop";
            row.Cells.Add(new TableCell());
            row.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(this.coil.FreonResults.CalculatedAirDryPressureDrop, 0, MidpointRounding.AwayFromZero).ToString())));
            row.Cells[1].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell());
            row.Cells[2].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repPascal"].ToString()))));
            row.Cells[3].Name = "repPascal";
            tableMain.RowGroups[0].Rows.Add(new TableRow());
            row = tableMain.RowGroups[0].Rows[11];
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repCondWater"].ToString()))));
            row.Cells[0].Name = "repCondWater";
            row.Cells.Add(new TableCell());
            // Condensate is printed as a literal 0.
            row.Cells[1].Blocks.Add(new Paragraph(new Run("0")));
            row.Cells[1].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell());
            row.Cells[2].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repCondDimens"].ToString()))));
            row.Cells[3].Name = "repCondDimens";
            tableMain.RowGroups[0].Rows.Add(new TableRow());
            row = tableMain.RowGroups[0].Rows[12];
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repRefrigerant"].ToString()))));
            row.Cells[0].Name = "repRefrigerant";
            row.Cells[0].FontWeight = FontWeights.DemiBold;
            row.Cells.Add(new TableCell());
            row.Cells[1].Blocks.Add(new Paragraph(new Run(this.coil.UsageDataFreon.RefrigerantType.ToString())));
            tableMain.RowGroups[0].Rows.Add(new TableRow());
            row = tableMain.RowGroups[0].Rows[13];
            row.FontWeight = FontWeights.DemiBold;
            row.Cells.Add(new TableCell());
            // A second spanning cell does the same for the refrigerant rows that follow.
            row.Cells[0].RowSpan = 6;
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repCondPres"].ToString()))));
            row.Cells[1].Name = "repCondPres";
            row.Cells.Add(new TableCell());
            // Condensing pressure and, in the next row, condensing temperature come from cycle
            // point 3ss.
            row.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(this.coil.UsageDataFreon.RefrCycle.Point3ss.Pressure, 1, MidpointRounding.AwayFromZero).ToString())));
            row.Cells[2].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell());
            row.Cells[3].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repCondPresDim"].ToString()))));
            row.Cells[4].Name = "repCondPresDim";
            tableMain.RowGroups[0].Rows.Add(new TableRow());
            row = tableMain.RowGroups[0].Rows[14];
            row.FontWeight = FontWeights.DemiBold;
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repCondTemp"].ToString()))));
            row.Cells[0].Name = "repCondTemp";
            row.Cells.Add(new TableCell());
            // Subcooling is re-read from subCoolValue rather than the coil, so the printed value
            // is the box's current text with at most one decimal. It throws if the text no longer
            // parses.
            row.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(this.coil.UsageDataFreon.RefrCycle.Point3ss.Temperature, 1, MidpointRounding.AwayFromZero).ToString() + " / " + double.Parse(subCoolValue.Text).ToString("0.#"))));
            row.Cells[1].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell());
            row.Cells[2].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell(new Paragraph(new Run("[\x00b0\x0043]"))));
            tableMain.RowGroups[0].Rows.Add(new TableRow());
            row = tableMain.RowGroups[0].Rows[15];
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repRefrFlowRate"].ToString()))));
            row.Cells[0].Name = "repRefrFlowRate";
            row.Cells.Add(new TableCell());
            row.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(this.coil.UsageDataFreon.FreonMassFlowRate, 2, MidpointRounding.AwayFromZero).ToString())));
            row.Cells[1].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell());
            row.Cells[2].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repRefrFlowDim"].ToString()))));
            row.Cells[3].Name = "repRefrFlowDim";
            tableMain.RowGroups[0].Rows.Add(new TableRow());
            row = tableMain.RowGroups[0].Rows[16];
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repPresDrop"].ToString()))));
            row.Cells[0].Name = "repPresDrop";
            row.Cells.Add(new TableCell());
            row.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(this.coil.FreonResults.CalculatedFreonPressureDrop, 1, MidpointRounding.AwayFromZero).ToString())));
            row.Cells[1].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell());
            row.Cells[2].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repLiqPDDimens"].ToString()))));
            row.Cells[3].Name = "repLiqPDDimens";
            tableMain.RowGroups[0].Rows.Add(new TableRow());
            row = tableMain.RowGroups[0].Rows[17];
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repActFluidVel"].ToString()))));
            row.Cells[0].Name = "repActFluidVel";
            row.Cells.Add(new TableCell());
            row.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(this.coil.FreonResults.FluidVelocity, 1, MidpointRounding.AwayFromZero).ToString())));
            row.Cells[1].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell());
            row.Cells[2].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repVelDimens"].ToString()))));
            row.Cells[3].Name = "repVelDimens";
            Table tableSketch = new Table
            {
                Margin = new Thickness(0, 5, 0, 0),
                FontFamily = fnt,
                FontSize = fntSize,
                CellSpacing = 5
            };
            for (int index = 0; index < 3; index++)
            {
                tableSketch.Columns.Add(new TableColumn());
            }
            tableSketch.Columns[0].Width = new GridLength(110);
            tableSketch.Columns[1].Width = new GridLength(90);
            tableSketch.Columns[2].Width = new GridLength(450);
            tableSketch.RowGroups.Add(new TableRowGroup());
            tableSketch.RowGroups[0].Rows.Add(new TableRow());
            row = tableSketch.RowGroups[0].Rows[0];
            row.FontWeight = FontWeights.DemiBold;
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repSketch"].ToString()))));
            row.Cells[0].Name = "repSketch";
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repCoilCode"].ToString()))));
            row.Cells[1].Name = "repCoilCode";
            row.Cells.Add(new TableCell(new Paragraph(new Run(this.coil.FreonResults.CoilNomenclature))));
            row.Cells[2].FontWeight = FontWeights.Normal;
            Paragraph para = new Paragraph { Margin = new Thickness(0), TextAlignment = TextAlignment.Center };

            InlineUIContainer image = new InlineUIContainer();
            // KoiloKodasOutside builds a new Viewbox, separate from the one shown in the window,
            // because a WPF visual can have only one parent. The report copy is centered and
            // capped at 675 by 380.
            var canvas = this.KoiloKodasOutside(this.coil.FreonCoilDimensions.SketchCode);
            canvas.MaxWidth = 675;
            canvas.MaxHeight = 380;
            image.Child = canvas;
            para.Inlines.Add(image);

            // Technical data table. Each row pairs a material or connection on the left with a
            // physical value and its unit on the right.
            Table subtable1 = new Table
            {
                Margin = new Thickness(0, 5, 0, 0),
                FontFamily = fnt,
                FontSize = fntSize,
                CellSpacing = 5
            };

            for (int index = 0; index < 5; index++)
            {
                subtable1.Columns.Add(new TableColumn());
            }
            subtable1.Columns[0].Width = new GridLength(110);
            subtable1.Columns[1].Width = new GridLength(260);
            subtable1.Columns[2].Width = new GridLength(195);
            subtable1.Columns[3].Width = new GridLength(45);
            subtable1.Columns[4].Width = new GridLength(30);
            subtable1.RowGroups.Add(new TableRowGroup());

            subtable1.RowGroups[0].Rows.Add(new TableRow());
            row = subtable1.RowGroups[0].Rows[subtable1.RowGroups[0].Rows.Count - 1];
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repTechnFeatures"].ToString()))));
            row.Cells[0].Name = "repTechnFeatures";
            row.Cells[0].ColumnSpan = 4;

            subtable1.RowGroups[0].Rows.Add(new TableRow());
            row = subtable1.RowGroups[0].Rows[subtable1.RowGroups[0].Rows.Count - 1];
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repInlet"].ToString()))));
            row.Cells[0].Name = "repInlet";
            // Connection texts are the fixed words plain end followed by the connection size from
            // the dimensions.
            cellText = "plain end " + this.coil.FreonCoilDimensions.InletConnection;
            row.Cells.Add(new TableCell(new Paragraph(new Run(cellText))));
            row.Cells[1].FontWeight = FontWeights.DemiBold;
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repWeight"].ToString()))));
            row.Cells[2].Name = "repWeight";
            row.Cells.Add(new TableCell(new Paragraph(new Run(Math.Round(this.coil.FreonResults.CoilWeight, 1, MidpointRounding.AwayFromZero).ToString()))));
            row.Cells[3].TextAlignment = TextAlignment.Right;
            row.Cells[3].FontWeight = FontWeights.DemiBold;
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repWeightDimens"].ToString()))));
            row.Cells[4].Name = "repWeightDimens";

            subtable1.RowGroups[0].Rows.Add(new TableRow());
            row = subtable1.RowGroups[0].Rows[subtable1.RowGroups[0].Rows.Count - 1];
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repOutlet"].ToString()))));
            row.Cells[0].Name = "repOutlet";
            cellText = "plain end " + this.coil.FreonCoilDimensions.OutletConnection;
            row.Cells.Add(new TableCell(new Paragraph(new Run(cellText))));
            row.Cells[1].FontWeight = FontWeights.DemiBold;
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repFreonMass"].ToString()))));
            row.Cells[2].Name = "repFreonMass";
            row.Cells.Add(new TableCell(new Paragraph(new Run(Math.Round(this.coil.FreonResults.FreonMass, 1, MidpointRounding.AwayFromZero).ToString()))));
            row.Cells[3].TextAlignment = TextAlignment.Right;
            row.Cells[3].FontWeight = FontWeights.DemiBold;
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repWeightDimens"].ToString()))));
            row.Cells[4].Name = "repWeightDimens";

            subtable1.RowGroups[0].Rows.Add(new TableRow());
            row = subtable1.RowGroups[0].Rows[subtable1.RowGroups[0].Rows.Count - 1];
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repTubesManifold"].ToString()))));
            row.Cells[0].Name = "repTubesManifold";
            row.Cells.Add(new TableCell(new Paragraph(new Run("Cu"))));
            row.Cells[1].FontWeight = FontWeights.DemiBold;
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repIntVolume"].ToString()))));
            row.Cells[2].Name = "repIntVolume";
            // The internal volume is the sum of the values in CoilInternalVolume, rounded to one
            // decimal.
            row.Cells.Add(new TableCell(new Paragraph(new Run(Math.Round(this.coil.FreonResults.CoilInternalVolume.Sum(), 1, MidpointRounding.AwayFromZero).ToString()))));
            row.Cells[3].TextAlignment = TextAlignment.Right;
            row.Cells[3].FontWeight = FontWeights.DemiBold;
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repIntVolumeDimens"].ToString()))));
            row.Cells[4].Name = "repIntVolumeDimens";

            subtable1.RowGroups[0].Rows.Add(new TableRow());
            row = subtable1.RowGroups[0].Rows[subtable1.RowGroups[0].Rows.Count - 1];
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repFines"].ToString()))));
            row.Cells[0].Name = "repFines";
            row.Cells.Add(new TableCell(new Paragraph(new Run("Al"))));
            row.Cells[1].FontWeight = FontWeights.DemiBold;
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repExchSurface"].ToString()))));
            row.Cells[2].Name = "repExchSurface";
            row.Cells.Add(new TableCell(new Paragraph(new Run(Math.Round(this.coil.FreonCoilDimensions.TotalSurfaceArea, 1, MidpointRounding.AwayFromZero).ToString()))));
            row.Cells[3].TextAlignment = TextAlignment.Right;
            row.Cells[3].FontWeight = FontWeights.DemiBold;
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repExchSurfaceDimens"].ToString()))));
            row.Cells[4].Name = "repExchSurfaceDimens";

            subtable1.RowGroups[0].Rows.Add(new TableRow());
            row = subtable1.RowGroups[0].Rows[subtable1.RowGroups[0].Rows.Count - 1];
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repFrame"].ToString()))));
            row.Cells[0].Name = "repFrame";
            row.Cells.Add(new TableCell(new Paragraph(new Run("FeZn"))));
            row.Cells[1].FontWeight = FontWeights.DemiBold;
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repMaxAllPress"].ToString()))));
            row.Cells[2].Name = "repMaxAllPress";
            row.Cells.Add(new TableCell(new Paragraph(new Run(this.coil.UsageData.MaxAllowedPressure.ToString()))));
            row.Cells[3].TextAlignment = TextAlignment.Right;
            row.Cells[3].FontWeight = FontWeights.DemiBold;
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repMaxAllPressDimens"].ToString()))));
            row.Cells[4].Name = "repMaxAllPressDimens";

            subtable1.RowGroups[0].Rows.Add(new TableRow());
            row = subtable1.RowGroups[0].Rows[subtable1.RowGroups[0].Rows.Count - 1];
            // With flanges, the row starts with the flange size. Without them, two empty cells
            // keep the later cells in columns 2 to 4.
            if (this.coil.UsageData.UseFlanges)
            {
                row.Cells.Add(new TableCell(new Paragraph(new Run("flanges"))));
                row.Cells[0].Name = "flanges";
                row.Cells.Add(new TableCell(new Paragraph(new Run(this.coil.CoilDimensions.Flange.ToString()))));
                row.Cells[1].FontWeight = FontWeights.DemiBold;
            }
            else
            {
                row.Cells.Add(new TableCell());
                row.Cells.Add(new TableCell());
            }
            row.Cells.Add(new TableCell(new Paragraph(new Run(res["repMinMaxTemp"].ToString()))));
            row.Cells[2].Name = "repMinMaxTemp";
            row.Cells.Add(new TableCell(new Paragraph(new Run(this.coil.UsageData.MinAllowedTemperature.ToString() + " / " + this.coil.UsageData.MaxAllowedTemperature.ToString()))));
            row.Cells[3].TextAlignment = TextAlignment.Right;
            row.Cells[3].FontWeight = FontWeights.DemiBold;
            row.Cells.Add(new TableCell(new Paragraph(new Run("[\x00b0\x0043]"))));

            // p2, p3 and p4 are 1-point paragraphs with only a 0.5 bottom border, so they draw as
            // horizontal rules. Each separator needs its own paragraph because a block can sit in
            // only one place in a document.
            Paragraph p2 = new Paragraph()
            {
                Margin = new Thickness(0, 2, 0, 2),
                Padding = new Thickness(0, 0, 0, 0),
                BorderThickness = new Thickness(0, 0, 0, 0.5),
                BorderBrush = Brushes.Black,
                FontSize = 1
            };
            Paragraph p3 = new Paragraph()
            {
                Margin = new Thickness(0, 2, 0, 2),
                Padding = new Thickness(0, 0, 0, 0),
                BorderThickness = new Thickness(0, 0, 0, 0.5),
                BorderBrush = Brushes.Black,
                FontSize = 1
            };
            Paragraph p4 = new Paragraph()
            {
                Margin = new Thickness(0, 2, 0, 2),
                Padding = new Thickness(0, 0, 0, 0),
                BorderThickness = new Thickness(0, 0, 0, 0.5),
                BorderBrush = Brushes.Black,
                FontSize = 1
            };
            this.FlowDocument.Blocks.Add(table2);
            this.FlowDocument.Blocks.Add(p2);
            this.FlowDocument.Blocks.Add(tableMain);
            this.FlowDocument.Blocks.Add(p3);
            this.FlowDocument.Blocks.Add(tableSketch);
            this.FlowDocument.Blocks.Add(para);
            this.FlowDocument.Blocks.Add(p4);
            this.FlowDocument.Blocks.Add(subtable1);
            // HeaderedFlowDocumentPaginator paginates the document. Writing it fills the XPS
            // package, and the new Report receives the package, the paginator and the document.
            var paginatorSource = new HeaderedFlowDocumentPaginator(this.FlowDocument);
            writer.Write(paginatorSource);
            report = new Report(doc2, paginatorSource, this.FlowDocument, this);
        }

        /// <summary>
        /// Opens the reportDetails dialog modally, passing this window to it.
        /// </summary>
        private void ProjectDetails(object sender, ExecutedRoutedEventArgs e)
        {
            var projekto_duomenys = new reportDetails(this);
            projekto_duomenys.ShowDialog();
        }

        /// <summary>
        /// When the tooltip loads, the inspection-side picture is read from a packaged XAML
        /// resource and put into the inspSide panel.
        /// </summary>
        private void InspSideToolTipLoaded(object sender, RoutedEventArgs e)
        {
            Viewbox result = (Viewbox)XamlReader.Load(new XmlTextReader(Application.GetResourceStream(new Uri("AlmeTix;component/Resources/inspectionsides.xaml", UriKind.Relative)).Stream));
            inspSide.Child = result;
        }

        /// <summary>
        /// Each unit's maximum works out to the same rate after Calculate_Click's conversion: 90000
        /// × 1, 25 × 3600 and 25000 × 3.6 all equal 90000.
        /// </summary>
        private void FlowRateDimensions_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.flowRateValue == null)
            {
                return;
            }

            if (flowRateDimensions.SelectedIndex == 0)
            {
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(this.flowRateValue, 90000);
            }
            else if (flowRateDimensions.SelectedIndex == 1)
            {
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(this.flowRateValue, 25);
            }
            else if (flowRateDimensions.SelectedIndex == 2)
            {
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(this.flowRateValue, 25000);
            }
        }

        /// <summary>
        /// Index 0 allows 357 to 2600 and index 1 allows 240 to 2429. Calculate_Click sends the
        /// typed value to the length slot matching the index.
        /// </summary>
        private void CoilLengthType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.coilLengthValue == null)
            {
                return;
            }

            if (coilLengthType.SelectedIndex == 0)
            {
                numericTextBox.TextBoxMaskBehavior.SetMinimumValue(this.coilLengthValue, 357);
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(this.coilLengthValue, 2600);
            }
            else if (coilLengthType.SelectedIndex == 1)
            {
                numericTextBox.TextBoxMaskBehavior.SetMinimumValue(this.coilLengthValue, 240);
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(this.coilLengthValue, 2429);
            }
        }

        private void ReportGenerator_Click(object sender, RoutedEventArgs e)
        {
            // The pre-increment means the file name uses the new number, the same one that is
            // stored and printed. Save makes the new counter persist even if the program stops
            // later.
            string destPath = AppDomain.CurrentDomain.BaseDirectory + @"CalcHistory/2_",
                projName = (++RalneTec.Properties.Settings.Default.ReferenceNo).ToString("00000");
            // Example: ReferenceNo 42 becomes 43, and the form is written to CalcHistory/2_00043
            // with no extension. SetDocument then prints 00043 behind the level prefix.
            IssaugomFaila(destPath + projName);
            RalneTec.Properties.Settings.Default.Save();
            // SetDocument needs a completed calculation, and it replaces report before report is
            // shown.
            this.SetDocument();
            report.Show();
        }

        /// <summary>
        /// Column 0 holds the sketch and takes the spare width whenever the sketch is open. Column
        /// 1 holds the results and takes it only when the results are open and the sketch is
        /// closed; otherwise each column sizes to its content. The null check covers events raised
        /// during InitializeComponent.
        /// </summary>
        private void Expanded_or_collapsed(object sender, RoutedEventArgs e)
        {
            if (resultsExpander == null || sketchExpander == null)
            {
                return;
            }

            if (resultsExpander.IsExpanded == true && sketchExpander.IsExpanded == false)
                this.expanderGrid.ColumnDefinitions[1].Width = new GridLength(1, GridUnitType.Star);
            else
                this.expanderGrid.ColumnDefinitions[1].Width = new GridLength(1, GridUnitType.Auto);

            if (sketchExpander.IsExpanded == true)
                this.expanderGrid.ColumnDefinitions[0].Width = new GridLength(1, GridUnitType.Star);
            else
                this.expanderGrid.ColumnDefinitions[0].Width = new GridLength(1, GridUnitType.Auto);
        }
        /// <summary>
        /// Passes a new configuration on to the step capacity fields, the allowed coil types, the
        /// circuit list and the blank sketch. Each null check skips a step whose controls do not
        /// exist yet during InitializeComponent.
        /// </summary>
        private void CircuitsConfiguration_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.circByCapacityMode != null)
            {
                EnableStepsCapacities();
            }
            if (this.circuitsConfiguration != null)
            {
                EnableCoilTypes();
            }
            if (this.noOfCircuitsPD != null)
            {
                AvailableCircuitCalc();
            }
            SchemaClear(SketchCode());
        }

        /// <summary>
        /// Configuration 0 allows all of CDM2 to CDM5, configurations 1 to 3 allow only CDM4 and
        /// CDM5, and configuration 4 allows none of them. The CDM1 variants are never disabled
        /// here, and configuration 5 leaves the current state unchanged.
        /// </summary>
        void EnableCoilTypes()
        {
            if (circuitsConfiguration.SelectedIndex == 0)
            {
                CDM2.IsEnabled = true;
                CDM3.IsEnabled = true;
                CDM4.IsEnabled = true;
                CDM5.IsEnabled = true;
            }
            else if (circuitsConfiguration.SelectedIndex == 1 || circuitsConfiguration.SelectedIndex == 2)
            {
                CDM2.IsEnabled = false;
                CDM3.IsEnabled = false;
                CDM4.IsEnabled = true;
                CDM5.IsEnabled = true;
            }
            else if (circuitsConfiguration.SelectedIndex == 3)
            {
                CDM2.IsEnabled = false;
                CDM3.IsEnabled = false;
                CDM4.IsEnabled = true;
                CDM5.IsEnabled = true;
            }
            else if (circuitsConfiguration.SelectedIndex == 4)
            {
                CDM2.IsEnabled = false;
                CDM3.IsEnabled = false;
                CDM4.IsEnabled = false;
                CDM5.IsEnabled = false;
            }
        }

        private void CircByCapacityMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.circuitsConfiguration != null)
            {
                EnableStepsCapacities();
            }
        }

        /// <summary>
        /// In capacity mode 0 all six step boxes are disabled. In any other mode the number enabled
        /// equals the configuration's step count: 1, 2, 2, 3, 4 or 6. Calculate_Click's blank check
        /// and its parsing both skip disabled boxes.
        /// </summary>
        void EnableStepsCapacities()
        {
            if (this.firstStepCapacity == null ||
                this.secondStepCapacity == null ||
                 this.thirdStepCapacity == null ||
                 this.fourthStepCapacity == null ||
                 this.fifthStepCapacity == null ||
                 this.sixthStepCapacity == null)
            {
                return;
            }

            if (circByCapacityMode.SelectedIndex == 0)
            {
                firstStepCapacity.IsEnabled = false;
                secondStepCapacity.IsEnabled = false;
                thirdStepCapacity.IsEnabled = false;
                fourthStepCapacity.IsEnabled = false;
                fifthStepCapacity.IsEnabled = false;
                sixthStepCapacity.IsEnabled = false;
            }
            else
            {
                switch (circuitsConfiguration.SelectedIndex)
                {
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
        /// IsLoaded skips the redraw while the window is still being constructed.
        /// </summary>
        private void InspectSide_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.IsLoaded)
            {
                var sk = this.SketchCode();
                this.SchemaClear(sk);
            }
        }

        private void Flanges_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.IsLoaded)
            {
                var sk = this.SketchCode();
                this.SchemaClear(sk);
            }
        }

        /// <summary>
        /// Creates a factory report from the nomenclature and connection length, with the default
        /// step configuration and an empty last argument, then calls MakeReport with this window.
        /// </summary>
        private void FactoryReportGenerator_Click(object sender, RoutedEventArgs e)
        {
            var fa = new FactoryReport(coil.FreonResults.CoilNomenclature, default(RefrigerantStepsConfiguration),
                coil.FreonCoilDimensions.ConnectionLength, "");
            fa.MakeReport(this);
        }

        /// <summary>
        /// Gathers the rows, tubes per height, circuit count, inspection side, codes and the coil's
        /// XML export from the last calculation. It then opens the circuiting tool modally with
        /// fromFullReport set to false.
        /// </summary>
        private void CircuitingReportGenerator_Click(object sender, RoutedEventArgs e)
        {
            var rowsNumber = coil.UsageDataFreon.RowsNumber;
            var tubesHeight = coil.FreonCoilDimensions.TubesNumberPerHeight;
            var circuitsNumber = coil.UsageDataFreon.CircuitsNumber;
            var iSide = coil.UsageDataFreon.InspectionSide;
            var label = coil.FreonResults.CoilNomenclature;
            var accountCode = coil.FreonResults.AccountingCode;
            var fromFullReport = false;
            var driveworks = coil.DriveWorksXml();
            var k = new CircuitingTool(rowsNumber, tubesHeight, circuitsNumber, (int)iSide, label, accountCode,
                fromFullReport, null, driveworks);
            k.ShowDialog();
        }

        /// <summary>
        /// Saves only when the dialog is confirmed with a non-empty file name.
        /// </summary>
        private void SaveBtn_Click(object sender, RoutedEventArgs e)
        {
            SaveFileDialog of = new Microsoft.Win32.SaveFileDialog() { Filter = "AlmeTix Files|*.acoil", Title = "Save AlmeTix project" };
            if (of.ShowDialog() == true && of.FileName != string.Empty)
            {
                this.IssaugomFaila(of.FileName);
            }
        }

        /// <summary>
        /// Captures the form as combo indices and raw box texts in a CondenserSaver, adds the
        /// Windows user name and the current reference number, and writes it with
        /// DataContractSerializer. File.Create overwrites any existing file. No calculated result
        /// is stored, so loading restores only the inputs.
        /// </summary>
        private void IssaugomFaila(string filename)
        {
            var cs = new CondenserSaver(this.coilLengthType.SelectedIndex, this.coilLengthValue.Text,
                                        this.coilHeightType.SelectedIndex, this.coilHeightValue.Text,
                                        this.finPitchValue.SelectedIndex, holFinPitch.IsChecked.Value,
                                        this.noOfCircuitsPD.SelectedIndex,
                                        this.CircuitsValue.SelectedIndex, this.PD_V_Value.Text,
                                        this.atmPressureValue.Text, this.ReserveType.SelectedIndex, this.inputtedReserve.Text,
                                        this.flowRateDimensions.SelectedIndex,
                                        this.flowRateValue.Text, this.airInletTempValue.Text,
                                        this.airInletRelHumValue.Text, this.outletParameter.SelectedIndex,
                                        this.airOutlTempCapacityRowsValue.Text, this.condensingTempValue.Text,
                                        this.subCoolValue.Text, this.hotGasValue.Text, this.refrigerantType.SelectedIndex,
                                        this.coilTypeValue.SelectedIndex, this.geometryType.SelectedIndex,
                                        this.topbottomFlangeValue.SelectedIndex,
                                        this.connectionLength.Text, this.casingDepth.SelectedIndex,
                                        this.casingDepthValue.Text,
                                        this.flowVariant.SelectedIndex, this.inspectSide.SelectedIndex,
                                        this.foilType.SelectedIndex,
                                        this.circuitsConfiguration.SelectedIndex,
                                        this.circByCapacityMode.SelectedIndex,
                                        new string[] {
                                            this.firstStepCapacity.Text,
                                            this.secondStepCapacity.Text,
                                            this.thirdStepCapacity.Text,
                                            this.fourthStepCapacity.Text,
                                            this.fifthStepCapacity.Text,
                                            this.sixthStepCapacity.Text,
                                        },
                                        this.flanges.SelectedIndex,
                                        Environment.UserName,
                                        RalneTec.Properties.Settings.Default.ReferenceNo
                );
            DataContractSerializer serializer = new DataContractSerializer(typeof(CondenserSaver));
            using (Stream writer = File.Create(filename))
            {
                serializer.WriteObject(writer, cs);
            }
        }

        /// <summary>
        /// The chosen file is passed to StartWindow.ReadWindowsType, and this window closes
        /// afterwards.
        /// </summary>
        private void OpenBtn_Click(object sender, RoutedEventArgs e)
        {
            var of = new OpenFileDialog { Filter = "AlmeTix Files|*.acoil", Title = "Open AlmeTix project" };
            if (of.ShowDialog() == true && of.FileName != string.Empty)
            {
                StartWindow.ReadWindowsType(of.FileName);
                this.Close();
            }
        }

        /// <summary>
        /// Restores a saved form. A missing file is ignored, and any failure while reading or
        /// assigning is swallowed, leaving whatever fields were already set. Each assignment fires
        /// its selection handler, so order matters: the type combos go first so their masks and
        /// ranges are in place before the values arrive.
        /// </summary>
        public void NuskaitomFaila(string failas)
        {
            if (!File.Exists(failas))
                return;

            try
            {
                DataContractSerializer desirializer = new DataContractSerializer(typeof(CondenserSaver));
                Object savedObject;

                using (Stream reader = File.OpenRead(failas))
                {
                    savedObject = desirializer.ReadObject(reader);
                }
                // A file holding another type makes cs null, and the first member access then
                // throws into the empty catch.
                CondenserSaver cs = savedObject as CondenserSaver;
                this.coilLengthType.SelectedIndex = cs.LengthType;
                this.coilHeightType.SelectedIndex = cs.HeightType;
                this.noOfCircuitsPD.SelectedIndex = cs.NoOfCircuitsPD;
                this.ReserveType.SelectedIndex = cs.ReserveType;

                this.flowRateDimensions.SelectedIndex = cs.FlowRateDim;

                this.coilLengthValue.Text = cs.LengthValue;
                this.coilHeightValue.Text = cs.HeightValue;
                this.finPitchValue.SelectedIndex = cs.FinPitch;
                this.holFinPitch.IsChecked = cs.HoldFP;
                this.PD_V_Value.Text = NumberHelper.ConvertToLocalNumberString(cs.PDValue);
                this.atmPressureValue.Text = cs.AtmPressure;
                this.inputtedReserve.Text = cs.ReserveValue;
                this.flowRateValue.Text = NumberHelper.ConvertToLocalNumberString(cs.AirFlowRate);
                this.airInletTempValue.Text = NumberHelper.ConvertToLocalNumberString(cs.AirInletTemp);
                this.airInletRelHumValue.Text = NumberHelper.ConvertToLocalNumberString(cs.AirInletRH);
                this.outletParameter.SelectedIndex = cs.OutletParameter;
                this.airOutlTempCapacityRowsValue.Text = NumberHelper.ConvertToLocalNumberString(cs.OutlTempCapacityRowsValue);
                // CircuitsValue is assigned twice. After circuitsConfiguration changes,
                // AvailableCircuitCalc rebuilds the list and resets the selection to 0, and the
                // second assignment restores the saved choice.
                this.CircuitsValue.SelectedIndex = cs.CircuitsValue;
                this.condensingTempValue.Text = NumberHelper.ConvertToLocalNumberString(cs.CondensationTemp);
                this.subCoolValue.Text = NumberHelper.ConvertToLocalNumberString(cs.Subcooling);
                this.hotGasValue.Text = NumberHelper.ConvertToLocalNumberString(cs.HotGasTemp);
                this.refrigerantType.SelectedIndex = cs.RefrigerantType;
                this.coilTypeValue.SelectedIndex = cs.CoilType;
                this.geometryType.SelectedIndex = cs.GeometryType;
                this.topbottomFlangeValue.SelectedIndex = cs.Flange;
                this.connectionLength.Text = cs.ConnectionLength;
                this.casingDepth.SelectedIndex = cs.CasingDepthType;
                this.casingDepthValue.Text = cs.CasingDepth;
                this.flowVariant.SelectedIndex = cs.FlowVariant;
                this.inspectSide.SelectedIndex = cs.InspectSide;
                this.foilType.SelectedIndex = cs.FoilType;
                this.circuitsConfiguration.SelectedIndex = cs.StepsConfiguration;
                this.CircuitsValue.SelectedIndex = cs.CircuitsValue;
                this.circByCapacityMode.SelectedIndex = cs.CircuitingByCapacity;
                // The saved StepsCapacity array must hold at least six entries.
                this.firstStepCapacity.Text = NumberHelper.ConvertToLocalNumberString(cs.StepsCapacity[0]);
                this.secondStepCapacity.Text = NumberHelper.ConvertToLocalNumberString(cs.StepsCapacity[1]);
                this.thirdStepCapacity.Text = NumberHelper.ConvertToLocalNumberString(cs.StepsCapacity[2]);
                this.fourthStepCapacity.Text = NumberHelper.ConvertToLocalNumberString(cs.StepsCapacity[3]);
                this.fifthStepCapacity.Text = NumberHelper.ConvertToLocalNumberString(cs.StepsCapacity[4]);
                this.sixthStepCapacity.Text = NumberHelper.ConvertToLocalNumberString(cs.StepsCapacity[5]);
                // Flanges are restored after the coil type because choosing the casing-housing
                // type overwrites the flanges selection.
                flanges.SelectedIndex = cs.AddFlange;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// A fresh start window is opened and marked as the main window before this one closes.
        /// </summary>
        private void NewBtn_Click(object sender, RoutedEventArgs e)
        {
            Window win;
            win = new StartWindow();
            Elysium.Controls.Window.SetIsMainWindow(win, true);
            win.Show();
            this.Close();
        }

        /// <summary>
        /// Shows the picker for stored calculations. On confirmation, the selected file under
        /// CalcHistory is loaded into this window. The using block disposes the picker afterwards.
        /// </summary>
        private void OldBtn_Click(object sender, RoutedEventArgs e)
        {
            var rs = new RetrieveCalc(2, typeof(CondenserSaver));
            using (rs)
            {
                Elysium.Controls.Window.SetIsMainWindow(rs, false);
                if (rs.ShowDialog() == true)
                {
                    try
                    {
                        this.NuskaitomFaila(AppDomain.CurrentDomain.BaseDirectory + @"CalcHistory/" + rs.FileToOpen);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Sets the maximum condensing temperature for each refrigerant index, for example 82 for
        /// index 1. Indices outside 0 to 11 keep the previous limit.
        /// </summary>
        private void RefrigerantType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            switch (this.refrigerantType.SelectedIndex)
            {
                case 0:
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(condensingTempValue, 65);
                    break;
                case 1:
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(condensingTempValue, 82);
                    break;
                case 2:
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(condensingTempValue, 67);
                    break;
                case 3:
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(condensingTempValue, 90);
                    break;
                case 4:
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(condensingTempValue, 95);
                    break;
                case 5:
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(condensingTempValue, 65);
                    break;
                case 6:
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(condensingTempValue, 73);
                    break;
                case 7:
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(condensingTempValue, 70);
                    break;
                case 8:
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(condensingTempValue, 93);
                    break;
                case 9:
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(condensingTempValue, 85);
                    break;
                case 10:
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(condensingTempValue, 95);
                    break;
                case 11:
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(condensingTempValue, 73);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Regenerates h_x_chart.pdf in the working directory from the coil's chart points and
        /// opens it. If the file exists and GlobVar.IsLocked reports it locked, nothing happens;
        /// otherwise the old file is deleted first.
        /// </summary>
        private void HxChartGenerator_Click(object sender, RoutedEventArgs e)
        {
            var file = new FileInfo("h_x_chart.pdf");
            if (file.Exists)
            {
                if (GlobVar.IsLocked(file))
                {
                    return;
                }
                else
                {
                    file.Delete();
                }
            }

            // nt and nk stay empty arrays; only tin and win are filled before the chart is
            // generated.
            double[] tin = new double[0], win = new double[0], nt = new double[0], nk = new double[0];

            CommonCoilCalculation.GenerateHeatingCoilChartPoints(this.coil, out tin, out win);

            Calc.GenerateChart(tin, win, nt, nk);

            Process.Start("h_x_chart.pdf");
        }

        /// <summary>
        /// Before the button handles the click, the focused TextBox is sent a LostFocus event, so
        /// handlers attached to that event run before Calculate_Click reads the text.
        /// </summary>
        private void Calculate_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (Keyboard.FocusedElement is TextBox)
            {
                Keyboard.FocusedElement.RaiseEvent(new RoutedEventArgs(TextBox.LostFocusEvent));
            }
        }

        /// <summary>
        /// Builds the standard report, lets the circuiting tool produce its document, and merges
        /// the two into one FlowDocument by editing their XAML text. If the tool yields no
        /// document, only the standard report is shown.
        /// </summary>
        private void FullReportGenerator_Click(object sender, RoutedEventArgs e)
        {
            this.SetDocument();
            var fd1 = this.report.FlowDocument;
            var circ = new CircuitingTool(coil.UsageDataFreon.RowsNumber, coil.FreonCoilDimensions.TubesNumberPerHeight, coil.UsageDataFreon.CircuitsNumber, (int)coil.UsageDataFreon.InspectionSide, coil.FreonResults.CoilNomenclature, coil.FreonResults.AccountingCode, true, null, "");
            circ.ShowDialog();
            var fd2 = circ.FlowDocument;
            if (fd2 == null)
            {
                this.report.Show();
                return;
            }
            // A tiny paragraph with BreakPageBefore makes the circuiting part start on a new page.
            fd1.Blocks.Add(new Paragraph() { BreakPageBefore = true, FontSize = 0.01 });
            string scheme1 = XamlWriter.Save(fd1);
            string scheme2 = XamlWriter.Save(fd2);
            // Removing the first document's closing tag and the second's opening tag leaves one
            // root whose content is both sets of blocks. The first root also gains the aca and x
            // namespace declarations, which the second document's content needs once its own root
            // tag is gone.
            string scheme1mod = scheme1.Replace("</FlowDocument>", "").Replace(@"xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation""", @"xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation"" xmlns:aca=""clr-namespace:RalneTec;assembly=AlmeTix"" xmlns:x=""http://schemas.microsoft.com/winfx/2006/xaml""");
            // This opening tag must match exactly what XamlWriter produced for the circuiting
            // document, including attributes and number formatting. If it differs, Replace removes
            // nothing.
            scheme2 = scheme2.Replace(@"<FlowDocument ColumnWidth=""793.700787401575"" PageWidth=""793.700787401575"" PageHeight=""1122.51968503937"" PagePadding=""67.2,78.2,67.2,47"" xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation"" xmlns:aca=""clr-namespace:RalneTec;assembly=AlmeTix"" xmlns:x=""http://schemas.microsoft.com/winfx/2006/xaml"">", "");
            string schemeFull = scheme1mod + scheme2;
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(schemeFull);
            RalneTec.Classes_etc.ReportHelper.counter = 1;
            // Name attributes are stripped before parsing because the merged text repeats names;
            // repVelDimens, repPresDrop and repPrice each appear twice in SetDocument alone, and
            // duplicate names in one XAML namescope make XamlReader fail. counter is reset to 1
            // before ReassignAttributeFromAllNodes runs on the parsed document.
            RalneTec.Classes_etc.ReportHelper.RemoveAttributeFromAllNodes(doc.DocumentElement, "Name");
            FlowDocument newSchemaFile = (FlowDocument)XamlReader.Parse(doc.InnerXml);
            RalneTec.Classes_etc.ReportHelper.ReassignAttributeFromAllNodes(newSchemaFile);
            // Uses a pack URI separate from SetDocument's, replaced in the PackageStore the same
            // way. This package is not compressed.
            Package pack = Package.Open(new MemoryStream(), FileMode.Create, FileAccess.ReadWrite);
            Uri docUri = new Uri("pack://WaterCoilFull.xps");
            try
            {
                PackageStore.RemovePackage(docUri);
            }
            catch (Exception)
            {
                throw;
            }
            PackageStore.AddPackage(docUri, pack);
            XpsDocument doc2 = new XpsDocument(pack, CompressionOption.NotCompressed, docUri.AbsoluteUri);
            XpsDocumentWriter writer = XpsDocument.CreateXpsDocumentWriter(doc2);
            var paginator = new RalneTec.Classes_etc.HeaderedFlowDocumentPaginator(
                newSchemaFile);
            writer.Write(paginator);
            // The merged report replaces the one SetDocument created.
            this.report = new Report(doc2, paginator, newSchemaFile, this);
            report.Show();
        }
    }
}
