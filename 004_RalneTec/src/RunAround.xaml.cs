/*
 * A WPF window that gathers inputs for a supply-side water heater and an exhaust-side water
 * cooler, builds CalcCoil input objects from its controls and runs them together as a run-around
 * system. Process-wide class handlers pass text, check and selection changes from TextBox,
 * CheckBox and ComboBox controls to the RunAround window that contains them. While _paskaiciuota
 * is true, such a change invalidates the shown result through AnyChanges. Calculate_Click
 * validates and parses the form, configures both coils, builds the system, and then draws the
 * schema and results or shows the coil error and clears the schema.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml.Serialization;
using CalcCoil;
using CalcCoil.Coils.Water;
using CalcCoil.Dimensions;
using CalcCoil.States;
using CalcCoil.Validation;
using CoilRes;

namespace RalneTec
{
    /// <summary>
    /// Interaction logic for RunAround.xaml
    /// </summary>
    public partial class RunAround : Elysium.Controls.Window
    {
        private string _easter;
        /// <summary>
        /// Gates the change handlers: an edit invalidates the result only while this is true, and
        /// AnyChanges sets it back to false, so later edits do nothing until it is set again.
        /// </summary>
        private bool _paskaiciuota;
        /// <summary>
        /// Saved row heights of oldExpanderGrid, indexed by the Grid row of each expander.
        /// Collapsing stores the current height here and expanding puts it back.
        /// </summary>
        private GridLength[] starHeight;
        private Report rp;
        /// <summary>
        /// Static, so it is shared by every RunAround instance: the first window constructed
        /// registers the class handlers, and later windows reuse them.
        /// </summary>
        private static bool _classHandlersRegistered;

        public RunAround()
        {
            // Must run before oldExpanderGrid is read below, because the XAML elements are only
            // created here.
            InitializeComponent();

            // Class handlers stay registered for the whole process and cannot be removed, so they
            // are registered once and pass each event on to the window that owns the control.
            if (!_classHandlersRegistered)
            {
                // Set before registering, so a second window skips this block and no handler is
                // added twice for the same class.
                _classHandlersRegistered = true;
                EventManager.RegisterClassHandler(typeof(TextBox), TextBoxBase.TextChangedEvent,
                    new RoutedEventHandler(OnAnyTextBoxTextChanged));
                EventManager.RegisterClassHandler(typeof(CheckBox), ToggleButton.CheckedEvent,
                    new RoutedEventHandler(OnAnyCheckBoxChecked));
                EventManager.RegisterClassHandler(typeof(ComboBox), Selector.SelectionChangedEvent,
                    new RoutedEventHandler(OnAnyComboBoxSelectionChanged));
                EventManager.RegisterClassHandler(typeof(TextBox), GotFocusEvent,
                    new RoutedEventHandler(AnyTextBox_OnGotFocus));
                // The last argument, true, makes the handler also run for KeyDown events a child
                // has already marked handled. It is registered on Window, so OnAnyWindowKeyDown
                // passes on only those whose sender is a RunAround.
                EventManager.RegisterClassHandler(typeof(Window), KeyDownEvent,
                    new KeyEventHandler(OnAnyWindowKeyDown), true);
            }

            // The array has one slot per row, but only the first two are seeded from the XAML
            // heights, so the grid must have at least two rows. Other slots get a value only when
            // their expander collapses.
            starHeight = new GridLength[oldExpanderGrid.RowDefinitions.Count];
            starHeight[0] = oldExpanderGrid.RowDefinitions[0].Height;
            starHeight[1] = oldExpanderGrid.RowDefinitions[1].Height;
        }

        /// <summary>
        /// Walks the visual tree up to the containing window. For a control in a non-RunAround
        /// window, or with no Window above it, the cast gives null and the event is dropped.
        /// </summary>
        private static void OnAnyTextBoxTextChanged(object sender, RoutedEventArgs e)
        {
            (GetParentWindow((DependencyObject)sender) as RunAround)?.AnyTextBox_OnTextChanged(sender, e);
        }

        private static void OnAnyCheckBoxChecked(object sender, RoutedEventArgs e)
        {
            (GetParentWindow((DependencyObject)sender) as RunAround)?.AnyCheckBox_OnChecked(sender, e);
        }

        private static void OnAnyComboBoxSelectionChanged(object sender, RoutedEventArgs e)
        {
            (GetParentWindow((DependencyObject)sender) as RunAround)?.AnyComboBox_OnSelectionChanged(sender, e);
        }

        /// <summary>
        /// For a window class handler the sender is the window itself, so no tree walk is needed.
        /// </summary>
        private static void OnAnyWindowKeyDown(object sender, KeyEventArgs e)
        {
            (sender as RunAround)?.Window_KeyDown(sender, e);
        }

        /// <summary>
        /// Assigned in Calculate_Click: coilSupply always holds a WaterHeater and coilExhaust a
        /// WaterCooler, which lets them be cast back when the RunAround system is built.
        /// </summary>
        private CalcCoil.Coils.Glycol.RunAround RunAroundSystem;
        private CalcCoil.Coils.Water.WaterCoil coilSupply, coilExhaust;
        public FlowDocument FlowDocument;

        #region EXPANDERIU_FUNKCIJOS

        private void ExpandedOrCollapsed(object sender, RoutedEventArgs e)
        {
            // Shared handler for the Expanded and Collapsed events; the cast gives null if the
            // sender is not an Expander.
            ExpandedOrCollapsed(sender as Expander);
        }

        private void ExpandedOrCollapsed(Expander expander)
        {
            // starHeight is built only after InitializeComponent, so expander events raised while
            // the XAML loads find it null and are ignored.
            if (starHeight == null)
                return;
            // The expander's Grid row is the index into both RowDefinitions and starHeight.
            var row = Grid.GetRow(expander);
            var rowdefinition = oldExpanderGrid.RowDefinitions[row];
            if (expander.IsExpanded)
            {
                // Restores the height saved at the last collapse (or from the constructor) and
                // keeps an expanded row at least 50 tall.
                rowdefinition.Height = starHeight[row];
                rowdefinition.MinHeight = 50;
            }
            else
            {
                // Saving the height before switching to Auto keeps any size the row had, for
                // example a star height, so the next expand returns to it instead of a fixed
                // value.
                starHeight[row] = rowdefinition.Height;
                rowdefinition.Height = GridLength.Auto;
                rowdefinition.MinHeight = 0;
            }
        }

        #endregion

        /// <summary>
        /// Pazymi visa teksto lauko turini, kai jis gauna fokusa
        /// </summary>
        private static void AnyTextBox_OnGotFocus(object sender,RoutedEventArgs e)
        {
            ((TextBox)sender).SelectAll();
        }

        /// <summary>
        /// Atitinka, kas vyksta, kai keiciasi kombo reiksme.
        /// </summary>
        private void AnyComboBox_OnSelectionChanged(object sender, RoutedEventArgs e)
        {
            // Changes before a result exists, or after it was already invalidated, need no action.
            if (_paskaiciuota)
            {
                var parentWindow = GetParentWindow((ComboBox)sender);
                // Compares the runtime type name, so only a window whose class is named RunAround
                // triggers the reset.
                if (parentWindow != null && parentWindow.GetType().Name == "RunAround")
                {
                    AnyChanges();
                }
            }
        }

        /// <summary>
        /// Atitinka, kas vyksta, kai pazymimas ar atzymimas langelis.
        /// </summary>
        private void AnyCheckBox_OnChecked(object sender, RoutedEventArgs e)
        {
            if (_paskaiciuota)
            {
                var parentWindow = GetParentWindow((CheckBox)sender);
                if (parentWindow != null && parentWindow.GetType().Name == "RunAround")
                {
                    AnyChanges();
                }
            }
        }

        /// <summary>
        /// Atitinka, kas vyksta, kai keiciamas teksto laukas
        /// </summary>
        private void AnyTextBox_OnTextChanged(object sender, RoutedEventArgs e)
        {
            if (_paskaiciuota)
            {
                var textbox = (TextBox)sender;
                // A read-only box cannot be typed into, so its text changes do not count as new
                // input and leave the result standing.
                if (!textbox.IsReadOnly)
                {
                    var parentWindow = GetParentWindow(textbox);
                    if (parentWindow != null && parentWindow.GetType().Name == "RunAround")
                    {
                        AnyChanges();
                    }
                }
            }
        }

        /// <summary>
        /// Suranda elemento tevine
        /// </summary>
        /// <param name="child">Vaikas, kurio tevines suzinoti</param>
        /// <returns>Tevine sekanti tevine</returns>
        public static Window GetParentWindow(DependencyObject child)
        {
            // Recursive upward walk: each step takes the visual parent, stops with that parent if
            // it is a Window, and returns null on reaching a root that is not one.
            DependencyObject parentObject = VisualTreeHelper.GetParent(child);

            if (parentObject == null) return null;

            Window parent = parentObject as Window;
            if (parent != null)
            {
                return parent;
            }
            else
            {
                return GetParentWindow(parentObject);
            }
        }

        /// <summary>
        /// Turi ivykti, kai keiciasi bet koks skaiciavimui reikalingas parametras
        /// </summary>
        private void AnyChanges()
        {
            // Clearing the flag first turns the change handlers off, so further edits skip this
            // work until a new result sets it again.
            _paskaiciuota = false;
            string[] codes = SketchCode();
            SchemaClear(codes);
            // The results panel is collapsed and disabled, so results from the old inputs cannot
            // be viewed.
            resultsExpander.IsExpanded = false;
            resultsExpander.IsEnabled = false;
        }

        private void CoilHeight_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // This handler can fire while the XAML is still loading, before the height text boxes
            // exist, so it returns until they are created.
            if (coilHeightValueSupply == null)
                return;
            // Overall height disables both flange combos with no selection and sets the height
            // range to 220–1640. Finned height enables them at index 2 and sets the range to
            // 180–1600. Both coils always get the same limits.
            if (coilHeightType.SelectedItem == overalHeight)
            {
                topbottomFlangeValueSupply.SelectedIndex = -1;
                topbottomFlangeValueSupply.IsEnabled = false;
                topbottomFlangeValueExhaust.SelectedIndex = -1;
                topbottomFlangeValueExhaust.IsEnabled = false;
                numericTextBox.TextBoxMaskBehavior.SetMinimumValue(coilHeightValueSupply, 220);
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(coilHeightValueSupply, 1640);
                numericTextBox.TextBoxMaskBehavior.SetMinimumValue(coilHeightValueExhaust, 220);
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(coilHeightValueExhaust, 1640);
            }
            else if (coilHeightType.SelectedItem == finnedHeight)
            {
                topbottomFlangeValueSupply.SelectedIndex = 2;
                topbottomFlangeValueSupply.IsEnabled = true;
                topbottomFlangeValueExhaust.SelectedIndex = 2;
                topbottomFlangeValueExhaust.IsEnabled = true;
                numericTextBox.TextBoxMaskBehavior.SetMinimumValue(coilHeightValueSupply, 180);
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(coilHeightValueSupply, 1600);
                numericTextBox.TextBoxMaskBehavior.SetMinimumValue(coilHeightValueExhaust, 180);
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(coilHeightValueExhaust, 1600);
            }
        }

        /// <summary>
        /// Mygtuko Calculate reakcija i paspaudima
        /// </summary>
        private void Calculate_Click(object sender, RoutedEventArgs e)
        {
            // Wait cursor for the whole calculation; the finally block resets it on every exit
            // path.
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                if (!IvestuDuomenuTikrinimas())
                {
                    // Message texts are looked up by key in the third merged resource dictionary;
                    // the cast throws if a value is not a string.
                    string error = (string)Application.Current.Resources.MergedDictionaries[2]["error"];
                    string msg = (string)Application.Current.Resources.MergedDictionaries[2]["emptyFields"];
                    MessageDialog messageDialog = new MessageDialog(error, msg, Left, Top, ActualWidth, ActualHeight, WindowState)
                    {
                        Owner = this
                    };
                    // The override is set to Arrow while the modal dialog is open, so the wait
                    // cursor does not show over it, and is then cleared.
                    Mouse.OverrideCursor = Cursors.Arrow;
                    messageDialog.ShowDialog();
                    Mouse.OverrideCursor = null;
                    return;
                }

                // PIRMU DVIEJU COIL'U DUOMENYS
                // Siu liniju kodas suveda duomenis is naudotojo interfeiso
                // i vidinius aplikacijos kintamuosius.
                int coilSupplyWidth = int.Parse(coilLengthValueSupply.Text);
                // int.Parse throws on text that is not an integer; the method has only a finally,
                // so such an exception leaves it after the cursor is reset.
                int coilExhaustWidth = int.Parse(coilLengthValueExhaust.Text);
                // Index 0 or 1 later decides which of two WaterCoilDimensions arguments receives
                // the width; the other gets 0.
                int lengthSelected = coilLengthType.SelectedIndex; // combo index

                int coilSupplyHeight = int.Parse(coilHeightValueSupply.Text);
                int coilExhaustHeight = int.Parse(coilHeightValueExhaust.Text);
                int heightSelected = coilHeightType.SelectedIndex; // combo index

                // The selected combo index picks the row of FinPitches, and column 1 gives the
                // pitch value passed on. An index of -1 would throw.
                double finPitchSupply = Constants.FinPitches[this.finPitchValueSupply.SelectedIndex, 1];
                double finPitchExhaust = Constants.FinPitches[this.finPitchValueExhaust.SelectedIndex, 1];

                // FlowRate reiksmes gali tureti jau su reiksme nesusietus listbox indeksus
                // ir reikia permesti sias reiksmes i vidine aplikacijos duomenu grupe
                double airFlowSupply = 0, airFlowExhaust = 0;
                // The flow value is scaled by the selected dimension: index 0 as typed, index 1
                // times 3600, index 2 times 3.6. For example, 1.5 at index 1 gives 5400 and 500 at
                // index 2 gives 1800. Any other index leaves both flows at 0.
                switch (flowRateDimensions.SelectedIndex)
                {
                    case 0:
                        airFlowSupply = double.Parse(flowRateValueSupply.Text);
                        airFlowExhaust = double.Parse(flowRateValueExhaust.Text);
                        break;
                    case 1:
                        airFlowSupply = double.Parse(flowRateValueSupply.Text)*3600;
                        airFlowExhaust = double.Parse(flowRateValueExhaust.Text) * 3600;
                        break;
                    case 2:
                        airFlowSupply = double.Parse(flowRateValueSupply.Text)*3.6;
                        airFlowExhaust = double.Parse(flowRateValueExhaust.Text) * 3.6;
                        break;
                }

                double inletAirTemp = double.Parse(airInletTempValueSupply.Text);
                double inletAirTempOption = double.Parse(airInletTempValueExhaust.Text);
                double inletRh = double.Parse(airInletRelHumValueSupply.Text);
                double inletRhOption = double.Parse(airInletRelHumValueExhaust.Text);

                int calculateOption = outletParameter.SelectedIndex; // combo index
                double calcOptval = 0;
                // Only the outlet air and outlet water modes read a target value from this box;
                // other modes pass 0.
                if (calculateOption == (int)OutletParameterText.OutletAir || calculateOption == (int)OutletParameterText.OutletWater)
                {
                    calcOptval = double.Parse(airOutlTempCapacityRowsValueSupply.Text);
                }

                double waterInputTemp = 0;
                // Index 1 means the water inlet temperature is given. Otherwise it stays 0 here
                // and the usage data gets null for it.
                if (waterInTemp.SelectedIndex == 1)
                {
                    waterInputTemp = double.Parse(waterInletTempValueSupply.Text);
                }

                double waterFlowOutputTemp = 0;
                int waterFlowRateSelectedOption = waterFlowRate.SelectedIndex;
                // Index 1 means an outlet water temperature is given; otherwise 0 is passed.
                if (waterFlowRateSelectedOption == 1)
                {
                    waterFlowOutputTemp = double.Parse(waterOutletTempFlowValueSupply.Text);
                }

                // OPTIONAL CONTENT

                // optional values initial declaratiosns
                double PdValueSupply = 0, PdValueExhaust = 0;
                int outletCapacitySupply = 0, outletCapacityExhaust = 0;
                int minCircuitsSupply = 0, minCircuitsExhaust = 0;
                double headerSize = 0;
                int geometryTypeSelectedSupply, geometryTypeSelectedExhaust;
                int coilTypeSupply, coilTypeExhaust;
                int topbottomFlangeSupply, topbottomFlangeExhaust;
                int casingSupply, casingExhaust;
                int flowDirectionSupply, flowDirectionExhaust;
                int fluidTypeValueSelected;
                double glycolPercentageSelected;
                int atmPressure;
                int inspSideSupply, inspSideExhaust;
                int foilTypeSelectedSupply, foilTypeSelectedExhaust;

                // surenka duomenis is antros matricos
                PdValueSupply = int.Parse(pdValueSupply.Text);
                // The pressure drop is parsed as an int before being widened to double, so text
                // with a decimal part throws.
                PdValueExhaust = int.Parse(pdValueExhaust.Text);
                // Only the row/circuit mode reads capacity or rows and the minimum circuit counts;
                // other modes leave them at 0.
                if (calculateOption == (int)OutletParameterText.RowCircuit)
                {
                    // surenka galutini oro temperatura nuo antros ir trecios veiksmo eilusciu
                    outletCapacitySupply = int.Parse(airOutlTempCapacityRowsValueSupply.Text);
                    outletCapacityExhaust = int.Parse(airOutlTempCapacityRowsValueExhaust.Text);
                    // surenka min eiluciu skaiciu
                    minCircuitsSupply = int.Parse(CircuitsValueSupply.Text);
                    minCircuitsExhaust = int.Parse(CircuitsValueExhaust.Text);
                }

                //HeaderSize
                headerSize = 0;
                // Index 0 means no header size, which stays 0. Other indices are shifted down one
                // into ConnectionSizes, so index 3 reads row 2, column 1.
                if (coilConnection.SelectedIndex != 0)
                {
                    headerSize = Constants.ConnectionSizes[coilConnection.SelectedIndex - 1, 1];
                }

                geometryTypeSelectedSupply = geometryTypeSupply.SelectedIndex;
                geometryTypeSelectedExhaust = geometryTypeExhaust.SelectedIndex;
                coilTypeSupply = coilTypeValueSupply.SelectedIndex;
                coilTypeExhaust = coilTypeValueExhaust.SelectedIndex;

                // galima tusciu eilutciu vieta
                Int32.TryParse(topbottomFlangeValueSupply.Text, out topbottomFlangeSupply);
                // TryParse turns empty or invalid text into 0 instead of throwing, so these fields
                // may be blank, as the flange combos are after overall height clears their
                // selection.
                Int32.TryParse(topbottomFlangeValueExhaust.Text, out topbottomFlangeExhaust);
                Int32.TryParse(casingDepthValueSupply.Text, out casingSupply);
                Int32.TryParse(casingDepthValueExhaust.Text, out casingExhaust);

                flowDirectionSupply = flowVariantSupply.SelectedIndex;
                flowDirectionExhaust = flowVariantExhaust.SelectedIndex;

                // The +1 maps the zero-based combo index onto GlycolType values, so index 0
                // becomes (GlycolType)1.
                fluidTypeValueSelected = fluidTypeValue.SelectedIndex + 1;
                glycolPercentageSelected = double.Parse(glycol.Text);
                atmPressure = int.Parse(atmPressureValue.Text);
                inspSideSupply = inspectSideSupply.SelectedIndex;
                inspSideExhaust = inspectSideExhaust.SelectedIndex;
                foilTypeSelectedSupply = foilTypeSupply.SelectedIndex;
                foilTypeSelectedExhaust = foilTypeExhaust.SelectedIndex;

                // The bypass flag is fixed at false for both coils.
                bool isBypass = false;
                // A water inlet below zero with 0 % glycol is rejected before any coil is built.
                // When no inlet temperature is given, waterInputTemp is 0 and this check cannot
                // trigger.
                if (waterInputTemp < 0 && glycolPercentageSelected == 0)
                {
                    string error = (string)Application.Current.Resources.MergedDictionaries[2]["error"];
                    string msg = (string)Application.Current.Resources.MergedDictionaries[2]["lowWaterTemp"];
                    MessageDialog messageDialog = new MessageDialog(error, msg, Left, Top, ActualWidth, ActualHeight, WindowState)
                    {
                        Owner = this
                    };
                    Mouse.OverrideCursor = Cursors.Arrow;
                    messageDialog.ShowDialog();
                    Mouse.OverrideCursor = null;
                    return;
                }

                // inputData objekto konstruktoriaus pirmas parametras, AIR SeasonInput objektas
                AirParameters airParametersSupply = new AirParameters(inletRh, inletAirTemp);
                // inputData objekto konstruktoriaus antras parametras, AIR SeasonInputOption objektas
                AirParameters airParametersSupplyOption = new AirParameters();
                // inputData objekto konstruktoriaus trecias parametras, WATER SeasonInput objektas
                WaterParameters waterParametersSupply = new WaterParameters(waterInputTemp);
                // inputData objekto konstruktoriaus ketvirtas parametras, WATER SeasonInputOption objektas
                WaterParameters waterParametersSupplyOption = new WaterParameters();

                // made input data
                InputData inputDataSupply = new InputData(airParametersSupply, airParametersSupplyOption,
                    waterParametersSupply, waterParametersSupplyOption);

                // ADDITIONAL INPUT PARAMETERS FOR BOTH MODES
                const double minSpeed = 0.0;
                // These extra parameters are shared by the supply and exhaust usage data.
                double? massFlowPercent = null;
                const string coilNames = "";
                const bool relHumPriority = false;

                // inputData objekto konstruktoriaus penktas parametras, UsageData objektas
                UsageDataWater usageDataSupply = new UsageDataWater(
                    airFlowSupply, waterInputTemp, PdValueSupply, massFlowPercent,
                    minSpeed, outletCapacitySupply,
                    minCircuitsSupply, atmPressure, 250000, 
                    waterInTemp.SelectedIndex == 1 ? (double?)waterInputTemp : null, waterFlowRateSelectedOption == 1 ? waterFlowOutputTemp : 0,
                    (GlycolType)fluidTypeValueSelected, glycolPercentageSelected, false,
                    (InspectionSide)inspSideSupply, ReserveType.Off, 0, coilNames, relHumPriority, isBypass,
                    (CalculationLevel)Properties.Settings.Default.CalcLevel, Properties.Settings.Default.HeatCorrection,
                    IsCheckVibration: false, ReturnFlowTempSensor.NEW_WATER);

                // The height and width each go into the first of their two slots when their combo
                // index is 1 and into the second when it is 0, with 0 in the slot not used. For
                // example, height index 0 with 600 passes 0 then 600.
                WaterCoilDimensions waterCoilDimensionsSupply = new WaterCoilDimensions((GeometryType)geometryTypeSelectedSupply,
                    finPitchSupply,
                    heightSelected == 1 ? coilSupplyHeight : 0,
                    lengthSelected == 1 ? coilSupplyWidth : 0,
                    heightSelected == 0 ? coilSupplyHeight : 0,
                    lengthSelected == 0 ? coilSupplyWidth : 0,
                    foilTypeSelectedSupply, headerSize, (CoilType)coilTypeSupply, 180, casingSupply, topbottomFlangeSupply, true, false, true);

                // instancing the Coil and input parameters in that coil
                coilSupply = new WaterHeater();
                // Each coil gets its input data before the RunAround system is built from the two
                // coils below.
                coilSupply.SetInputData(inputDataSupply, usageDataSupply, waterCoilDimensionsSupply);

                // Making a second cooler's pack of input data
                // First is common for both
                AirParameters airParametersExhaust = new AirParameters(inletRhOption, inletAirTempOption);
                // second is for every type of the coil separately
                AirParameters airParametersExhaustOption = new AirParameters();
                // The exhaust coil gets the same water inlet temperature as the supply coil.
                WaterParameters waterParametersExhaust = new WaterParameters(waterInputTemp);
                WaterParameters waterParametersExhaustOption = new WaterParameters();

                // bendrinamas objektas, kurio vertes patenka vidiniu kintamuju forma i konstruktoriu
                InputData inputDataExhaust = new InputData(airParametersExhaust, airParametersExhaustOption,
                    waterParametersExhaust, waterParametersExhaustOption);

                UsageDataWater usageDataExhaust = new UsageDataWater(
                    airFlowExhaust, waterInputTemp, PdValueExhaust, massFlowPercent,
                    minSpeed, outletCapacityExhaust,
                    minCircuitsExhaust, atmPressure, 250000,
                    waterInTemp.SelectedIndex == 1 ? (double?)waterInputTemp : null, waterFlowRateSelectedOption == 1 ? waterFlowOutputTemp : 0,
                    (GlycolType)fluidTypeValueSelected, glycolPercentageSelected, false,
                    (InspectionSide)inspSideExhaust, ReserveType.Off, 0, coilNames, relHumPriority, isBypass,
                    (CalculationLevel)Properties.Settings.Default.CalcLevel, Properties.Settings.Default.HeatCorrection,
                    IsCheckVibration: false, ReturnFlowTempSensor.NEW_WATER);
                // class instance
                WaterCoilDimensions waterCoilDimensionsExhaust = new WaterCoilDimensions((GeometryType)geometryTypeSelectedExhaust,
                    finPitchExhaust,
                    heightSelected == 1 ? coilExhaustHeight : 0,
                    lengthSelected == 1 ? coilExhaustWidth : 0,
                    heightSelected == 0 ? coilExhaustHeight : 0,
                    lengthSelected == 0 ? coilExhaustWidth : 0,
                    foilTypeSelectedExhaust, headerSize, (CoilType)coilTypeExhaust, 180, casingExhaust, topbottomFlangeExhaust, true, false, true);

                // class instance
                coilExhaust = new WaterCooler();
                // and finanly the parameter transfer into the aplication
                coilExhaust.SetInputData(inputDataExhaust, usageDataExhaust, waterCoilDimensionsExhaust);


                // The casts hold because the two fields were just assigned a WaterHeater and a
                // WaterCooler. After construction, the result is judged by reading each coil's
                // ErrorInfo.
                RunAroundSystem = new CalcCoil.Coils.Glycol.RunAround((WaterHeater)coilSupply, (WaterCooler)coilExhaust,
                    calculateOption, calcOptval);

                int isHeatError = coilSupply.ErrorInfo.ErrorCode;
                int isCoolError = coilExhaust.ErrorInfo.ErrorCode;
                // An error code of 0 on both coils means success; any other code goes to the error
                // branch.
                if (isHeatError == 0 && isCoolError == 0)
                {
                    // Successful calculation - now make the graphical scheme
                    Schema(coilSupply.WaterCoilDimensions.SketchCode, coilExhaust.WaterCoilDimensions.SketchCode);

                    SetResults();
                    // Prime cost is each coil's calculated price times PriceKoef, added together:
                    // prices 100 and 150 with a factor of 1.2 give 300.
                    Properties.Settings.Default.PrimeCost = coilSupply.WaterResults.CalculatedPrice * Properties.Settings.Default.PriceKoef + 
                                                            coilExhaust.WaterResults.CalculatedPrice * Properties.Settings.Default.PriceKoef;
                }
                else
                {
                    // neteisingo duomens klaidos zinutes generavimas
                    // nuskaitoma klaidos aprasymo eilute is kalbos failo

                    // centering the message window to the main window
                    string error = (string)Application.Current.Resources.MergedDictionaries[2]["error"];
                    // The supply coil's error message comes first; the exhaust message is shown
                    // only when the supply code is 0.
                    string msg = coilSupply.ErrorInfo.ErrorCode == 0 ? coilExhaust.ErrorInfo.ErrorMessage : coilSupply.ErrorInfo.ErrorMessage;
                    MessageDialog messageDialog = new MessageDialog(error, msg, Left, Top, ActualWidth, ActualHeight, WindowState)
                    {
                        Owner = this
                    };
                    Mouse.OverrideCursor = Cursors.Arrow;
                    messageDialog.ShowDialog();
                    Mouse.OverrideCursor = null;

                    // if wrong input data clear whole schema
                    string[] codes = SketchCode();
                    // On failure the schema is cleared, so no drawing of the rejected inputs
                    // remains.
                    SchemaClear(codes);
                }
            }
            finally
            {
                // Runs on every exit, including the early returns and exceptions from parsing, so
                // the wait cursor never stays on.
                Mouse.OverrideCursor = null;
            }
        }
    }
}
