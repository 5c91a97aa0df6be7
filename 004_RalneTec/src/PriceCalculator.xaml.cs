/*
 * Implements a window that estimates the price, labour time and product code of a heat exchanger
 * coil from the dimensions and options entered in the form. The selection handlers keep the form
 * consistent: they set value ranges, enable or disable fields, tie the freeze sensor to the coil
 * type, and rebuild the list of circuit counts whenever rows, height, flange or coil type change.
 * When the button is clicked, CalculatePrice_Click checks the required boxes and reads the form.
 * It then passes the values to either a water heater or a condenser model and writes the result
 * boxes. Class-wide handlers clear those result boxes whenever any input changes, so a stale price
 * is never left beside edited inputs.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using CalcCoil.Coils.Freon;
using CalcCoil.Coils.Water;
using CalcCoil.Dimensions;
using CalcCoil.States;

namespace RalneTec
{



    public partial class PriceCalculator

    {
        // Class handlers are registered once per process and forwarded to every open window.
        static bool _classHandlersRegistered;
        /// <summary>
        /// Holds every calculator window that is currently open; the shared class handlers loop
        /// over it, and each window removes itself when closed, so closed windows receive no more
        /// events.
        /// </summary>
        static readonly List<PriceCalculator> _openInstances = new List<PriceCalculator>();

        /// <summary>
        /// InitializeComponent runs before the instance is registered, so selection and text events
        /// raised while the XAML loads reach the per-control handlers only; those handlers guard
        /// against fields that are still null.
        /// </summary>
        public PriceCalculator()
        {
            this.InitializeComponent();



         

            _openInstances.Add(this);
            // The removal must happen on Closed; otherwise a closed window would stay referenced
            // and keep receiving the forwarded events.
            Closed += (s, e) => _openInstances.Remove(this);
            // EventManager.RegisterClassHandler applies to every TextBox or ComboBox in the
            // process, not just this window, and cannot be undone. Registering it again for each
            // new window would run each forwarded handler once per registration.
            if (!_classHandlersRegistered)
            {
                _classHandlersRegistered = true;
                // Each forwarding lambda iterates over a ToArray copy, so a window that opens or
                // closes during dispatch does not change the list being enumerated.
                EventManager.RegisterClassHandler(typeof(TextBox),

                TextBox.TextChangedEvent,

                new RoutedEventHandler((s, e) => { foreach (var w in _openInstances.ToArray()) w.AnyTextBox_OnTextChanged(s, e); }));

            EventManager.RegisterClassHandler(typeof(ComboBox),

                ComboBox.SelectionChangedEvent,

                new RoutedEventHandler((s, e) => { foreach (var w in _openInstances.ToArray()) w.AnyComboBox_OnSelectionChanged(s, e); }));



            EventManager.RegisterClassHandler(typeof(TextBox),

                TextBox.GotFocusEvent,

                new RoutedEventHandler((s, e) => { foreach (var w in _openInstances.ToArray()) w.AnyTextBox_OnGotFocus(s, e); }));
            }



        }

       
       

        



      

       


        /// <summary>
        /// Selects the whole content when a box gains focus, so typing replaces the old value
        /// instead of appending to it; as a class handler, it acts on text boxes in any window.
        /// </summary>
        private void AnyTextBox_OnGotFocus(

            object sender, RoutedEventArgs e)
        
        
        {

            ((TextBox)sender).SelectAll();

        }





        /// <summary>
        /// Any combo box selection in the application clears this window's price, time and code,
        /// because a changed option makes the shown result stale.
        /// </summary>
        private void AnyComboBox_OnSelectionChanged(

            object sender, RoutedEventArgs e)

        {
            this.priceValue.Text = string.Empty;
            this.timeValue.Text = string.Empty;
            this.coilCodeValue.Text = string.Empty;
           

        }



        /// <summary>
        /// Clears the three result boxes when any other text box changes, so an edited input never
        /// sits beside a price computed from old inputs.
        /// </summary>
        private void AnyTextBox_OnTextChanged(

            object sender, RoutedEventArgs e)

        {
            TextBox tb = (TextBox)sender;
            Window parentWindow = GetParentWindow(tb);   


            // Writing a result into priceValue, timeValue or coilCodeValue also raises
            // TextChanged; without this exit, displaying a result would immediately wipe it.
            if (tb == this.priceValue || tb == this.timeValue || tb==this.coilCodeValue)
            {
                return;
            }
            else
            {
                // A box that is not yet attached to a window's visual tree yields null here, and
                // its change does not clear the results.
                if (parentWindow != null)
                {
                    this.priceValue.Text = string.Empty;
                    this.timeValue.Text = string.Empty;
                    this.coilCodeValue.Text = string.Empty;
                }
            }


        }

        /// <summary>
        /// Walks up the visual tree one parent at a time and returns the first Window it meets, or
        /// null when the root is reached without finding one.
        /// </summary>
        static Window GetParentWindow(DependencyObject child)
        {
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
        /// Lets the user move the window by pressing the left button on any area that does not
        /// handle the click itself.
        /// </summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);



            // DragMove throws unless the left button is actually down, so it is called only for
            // the Pressed state.
            if (e.ButtonState == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

      

        

        /// <summary>
        /// Validates the form and reads its values, then builds the input objects for the selected
        /// variant: index 0 is water, 1 and 2 are freon. It calls the matching price routine and
        /// shows price × PriceKoef, the time and the coil code; the finally block always restores
        /// the cursor.
        /// </summary>
        private void CalculatePrice_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The wait cursor is set for the whole calculation and is reset to null in the
                // finally block on every exit path, including the early returns and exceptions.
                Mouse.OverrideCursor = Cursors.Wait;
                if (!IvestuDuomenuTikrinimas())
                {
                    // Localized strings are read from the third merged resource dictionary by
                    // position, so changing the order of the application's merged dictionaries
                    // would change which dictionary these lookups reach.
                    string error = (string)Application.Current.Resources.MergedDictionaries[2]["error"];
                    string emptyFields = (string)Application.Current.Resources.MergedDictionaries[2]["emptyFields"];

                    MessageDialog messageDialog2 = new MessageDialog(error, emptyFields, this.Left, this.Top, this.ActualWidth, this.ActualHeight, this.WindowState) { Owner = this };
                    // Switching to the arrow before ShowDialog keeps the wait cursor from showing
                    // over the modal dialog.
                    Mouse.OverrideCursor = Cursors.Arrow;
                    messageDialog2.ShowDialog();
                    Mouse.OverrideCursor = null;
                    return;
                }

                // int.Parse is reached only after validation has confirmed these boxes are
                // non-empty; a non-numeric value would still throw.
                int coilHeight = int.Parse(coilHeightValue.Text);
                int coilHeightTypeI = coilHeightType.SelectedIndex;
                int coilLength = int.Parse(coilLengthValue.Text);
                int coilLengthTypeI = coilLengthType.SelectedIndex;
                // Column 1 of the FinPitches table gives the numeric pitch for the selected row.
                double finPitchN = CalcCoil.Constants.FinPitches[finPitchValue.SelectedIndex, 1];



                // These operating conditions are fixed, not read from the form; only geometry,
                // rows, circuits and options come from the user, and the price routines receive
                // these same constants on every run.
                double v = 1000;
                double tOut = 0;
                double rh = 95;
                double rows = int.Parse(rowsValue.Text);
                // flowType 2 picks the third of the three row arguments below: with 4 rows the
                // constructors get (null, 0, 4). volumeFlowFactor 0 likewise sends waterFlow as
                // the first flow argument and 0 as the second.
                int flowType = 2;
                double tIn = 80;
                double waterFlow = 60;
                int volumeFlowFactor = 0;
                int circuitsNr;
                // An empty or editable circuit list may hold text that is not a whole number; in
                // that case a dialog is shown and nothing is calculated.
                if (!int.TryParse(CircuitsValue.Text, out circuitsNr))
                {
                    MessageDialog circuitsDialog = new MessageDialog((string)Application.Current.Resources.MergedDictionaries[2]["error"], (string)Application.Current.Resources.MergedDictionaries[2]["autoCircuiting"], this.Left, this.Top, this.ActualWidth, this.ActualHeight, this.WindowState) { Owner = this };
                    Mouse.OverrideCursor = Cursors.Arrow;
                    circuitsDialog.ShowDialog();
                    return;
                }
                // The connection size is looked up the same way as the fin pitch, from column 1 of
                // the selected row.
                double connectionSize = CalcCoil.Constants.ConnectionSizes[coilConnection.SelectedIndex, 1];

                double[] stepIn = new double[6];
                double[] stepOut = new double[6];

                // Each circuit configuration uses a fixed number of step pairs: index 0 uses one,
                // 1 and 2 use two, 3 uses three, 4 uses four and 5 uses all six. Unused entries
                // stay 0. The water variant has no steps. Variant 2 takes its inlets in inches from
                // the inch boxes; the price takes mm.
                double StepIn(ComboBox mm, ComboBox inch) { return coilVariantValue.SelectedIndex == 2 ? double.Parse(inch.Text) * 25.4 : double.Parse(mm.Text); }
                // The water variant (index 0) never reads the step boxes, so stepIn and stepOut
                // stay all zeros for it. The switch reads exactly the boxes that
                // InputsOutputsEnabled enables for each configuration.
                if (coilVariantValue.SelectedIndex != 0)
                switch (circuitsConfiguration.SelectedIndex)
                {
                    case 0: 
                        stepIn[0] = StepIn(fStepInmm, fStepInInch);
                        stepOut[0] = double.Parse(fStepOutmm.Text);
                        break;

                    case 1:
                    case 2:
                        stepIn[0] = StepIn(fStepInmm, fStepInInch);
                        stepOut[0] = double.Parse(fStepOutmm.Text);
                        stepIn[1] = StepIn(sStepInmm, sStepInInch);
                        stepOut[1] = double.Parse(sStepOutmm.Text);
                        break;
                    case 3:
                        stepIn[0] = StepIn(fStepInmm, fStepInInch);
                        stepOut[0] = double.Parse(fStepOutmm.Text);
                        stepIn[1] = StepIn(sStepInmm, sStepInInch);
                        stepOut[1] = double.Parse(sStepOutmm.Text);
                        stepIn[2] = StepIn(tStepInmm, tStepInInch);
                        stepOut[2] = double.Parse(tStepOutmm.Text);
                        break;
                    case 4:

                        stepIn[0] = StepIn(fStepInmm, fStepInInch);
                        stepOut[0] = double.Parse(fStepOutmm.Text);
                        stepIn[1] = StepIn(sStepInmm, sStepInInch);
                        stepOut[1] = double.Parse(sStepOutmm.Text);
                        stepIn[2] = StepIn(tStepInmm, tStepInInch);
                        stepOut[2] = double.Parse(tStepOutmm.Text);
                        stepIn[3] = StepIn(foStepInmm, foStepInInch);
                        stepOut[3] = double.Parse(foStepOutmm.Text);
                        break;
                    case 5:
                        stepIn[0] = StepIn(fStepInmm, fStepInInch);
                        stepOut[0] = double.Parse(fStepOutmm.Text);
                        stepIn[1] = StepIn(sStepInmm, sStepInInch);
                        stepOut[1] = double.Parse(sStepOutmm.Text);
                        stepIn[2] = StepIn(tStepInmm, tStepInInch);
                        stepOut[2] = double.Parse(tStepOutmm.Text);
                        stepIn[3] = StepIn(foStepInmm, foStepInInch);
                        stepOut[3] = double.Parse(foStepOutmm.Text);
                        stepIn[4] = StepIn(fioStepInmm, fioStepInInch);
                        stepOut[4] = double.Parse(fioStepOutmm.Text);
                        stepIn[5] = StepIn(sioStepInmm, sioStepInInch);
                        stepOut[5] = double.Parse(sioStepOutmm.Text);
                        break;
                }



                int geometryTypeNr = geometryType.SelectedIndex;
                int coilTypeNr = coilTypeValue.SelectedIndex;
                int topbottomFlange;
                // A blank or non-numeric flange or connection length becomes 0 through TryParse,
                // and neither stops the calculation.
                int.TryParse(topbottomFlangeValue.Text, out topbottomFlange);
                int connectionLengthV;
                int.TryParse(connectionLength.Text, out connectionLengthV);
                bool freezSensorFlag = freezSensorValue.SelectedIndex == 0 ? true : false;
                int casingDepthMM = 0;
                // The casing depth box shows the localized "standard" word when the standard depth
                // is chosen; that word and an empty box both map to 0.
                if (string.IsNullOrEmpty(casingDepthValue.Text) || casingDepthValue.Text == (string)Application.Current.Resources.MergedDictionaries[2]["standard"])
                {
                    casingDepthMM = 0;
                }
                else
                {
                    casingDepthMM = int.Parse(casingDepthValue.Text);
                }
                int glycol = 0;
                double glycolConcentration = 0;
                int atmosPressure = 101325;
                var foilType = foilTypeValue.SelectedIndex;
                
                // The variant index chooses the model: water builds a WaterHeater, while 1 and 2
                // build a Condenser. Any other index leaves the results untouched.
                if (coilVariantValue.SelectedIndex == 0)
                {
                    // When FinPitch_SelectionChanged has disabled the fin pitch list, the water
                    // branch ends here and shows no price or message.
                    if (!this.finPitchValue.IsEnabled)
                    {
                        return;
                    }
                    var heater = new WaterHeater();                    
                    var airParams1 = new AirParameters(rh, tOut);
                    var airParams2 = new AirParameters();
                    var inletWaterParams = new WaterParameters(tIn);
                    var outletWaterParams = new WaterParameters();
                    var inputData = new InputData(airParams1, airParams2, inletWaterParams, outletWaterParams);

                    // The numeric arguments here are fixed values as well, and the glycol type is
                    // cast from 0. The freeze sensor flag is true only when the first sensor
                    // option is selected.
                    var usageDataWater = new UsageDataWater(v,tIn,40,flowType==0?(double?)rows:null, flowType==1?rows:0, flowType==2? (int)rows:0, circuitsNr, atmosPressure,250000,
                           volumeFlowFactor == 0 ? waterFlow : (double?)null, volumeFlowFactor == 1 ? waterFlow : 0, (GlycolType)glycol, glycolConcentration,freezSensorFlag);


                    // The height type decides which argument slot receives the height: with type 0
                    // and 800 mm the slots read (0, …, 800). With type 1 they read (800, …, 0).
                    // Length follows the same pattern.
                    var coilDimensions = new WaterCoilDimensions((GeometryType)geometryTypeNr, finPitchN, coilHeightTypeI == 1 ? coilHeight : 0, 
                        coilLengthTypeI == 1 ? coilLength : 0, coilHeightTypeI == 0 ? coilHeight : 0, 
                        coilLengthTypeI == 0 ? coilLength : 0, foilType, connectionSize, (CalcCoil.States.CoilType)coilTypeNr,
                        connectionLengthV, casingDepthMM, topbottomFlange);
                    heater.SetInputData(inputData, usageDataWater, coilDimensions);



                    // A price is computed only if SetInputData reports error code 0; otherwise the
                    // result boxes keep whatever they held, which the change handlers will have
                    // cleared.
                    if (heater.ErrorInfo.ErrorCode == 0)
                    {
                        string coilCode = "";
                        double primeCost = 0;
                        double time = 0;

                        // The routine fills coilCode, primeCost and time through ref; these values
                        // are what the form shows.
                        heater.ExtPriceCalculation(ref coilCode, ref primeCost, ref time);

                        Properties.Settings.Default.PrimeCost = primeCost;




                        // The prime cost is stored in application settings, and the displayed
                        // price is that cost times the PriceKoef setting. For example, 100 × 1.25
                        // shows "125.00".
                        double priceToView = Properties.Settings.Default.PrimeCost * Properties.Settings.Default.PriceKoef;




                        this.priceValue.Text = priceToView.ToString("0.00");



                        try
                        {
                            // TimeSpan.FromSeconds throws for NaN or out-of-range values; the
                            // catch only writes to debug output, and the time box then keeps its
                            // previous text. For example, 3725 s shows as "01 val. 2 min. 5 sek.".
                            TimeSpan t = TimeSpan.FromSeconds(time);
                            this.timeValue.Text = string.Format("{0:D2} val. {1:D1} min. {2:D1} sek.", t.Hours, t.Minutes, t.Seconds);

                        }
                        catch (Exception ex)
                        {
                            Debug.WriteLine(ex.Message);
                        }
                        this.coilCodeValue.Text = coilCode;
                    }
                }



                else  if (coilVariantValue.SelectedIndex == 1 || coilVariantValue.SelectedIndex == 2)
                {
                    // Both freon variants use the condenser model; variant 2 differs only in
                    // reading its inlet steps in inches, which StepIn converts to mm.
                    var condenser = new Condenser();

                    var airParams1 = new AirParameters(rh, tOut);
                    var airParams2 = new AirParameters();
                    var inputData = new InputData(airParams1, airParams2, null, null);

                    // These refrigerant temperatures and the zero refrigerant flow are constants,
                    // and the refrigerant type is cast from the same 0 used for glycol.
                    const double tFi = 45, tFo = 60, tRe = 5, refrigerantFlow = 0;
                    var refrigerant = (RefrigerantType)glycol;
                    // The circuits configuration index is cast straight to the enum, so the combo
                    // box items must stay in the enum's order.
                    var freonConfiguration = (CalcCoil.States.RefrigerantStepsConfiguration) circuitsConfiguration.SelectedIndex;

                    // UsageDataFreon receives a fresh all-zero step array; the steps read from the
                    // form go to ExtPriceCalculationCond instead.
                    var usageData = new UsageDataFreon(v, 0, tFi, tFo, tRe, refrigerantFlow, refrigerant, freonConfiguration,
                        new double[6], 40, flowType == 0 ? (double?)rows : null, flowType == 1 ? rows : 0, 
                                        flowType == 2 ? (int)rows : 0, circuitsNr, null, atmosPressure);
                    
                    var coilDimensions = new FreonCoilDimensions((GeometryType)geometryTypeNr, coilHeightTypeI == 1 ? coilHeight : 0,
                        coilLengthTypeI == 1 ? coilLength : 0, coilHeightTypeI == 0 ? coilHeight : 0,
                        coilLengthTypeI == 0 ? coilLength : 0, finPitchN, foilType, topbottomFlange, 
                        connectionLengthV, null, null, null, null, (CalcCoil.States.CoilType)coilTypeNr, casingDepthMM);
                    condenser.SetInputData(inputData, usageData, coilDimensions);




                    if (condenser.ErrorInfo.ErrorCode == 0)
                    {
                        var coilCode = "";
                        double primeCost = 0; double time = 0;

                        // The stepIn and stepOut arrays (mm, six entries, unused ones 0) are
                        // passed here together with the ref outputs for code, cost and time.
                        condenser.ExtPriceCalculationCond(stepIn, stepOut, ref coilCode, ref primeCost, ref time);
                       

                        Properties.Settings.Default.PrimeCost = primeCost;


                        double priceToView = Properties.Settings.Default.PrimeCost * Properties.Settings.Default.PriceKoef;


                        this.priceValue.Text = priceToView.ToString("0.00");



                        try
                        {
                            TimeSpan t = TimeSpan.FromSeconds(time);
                            this.timeValue.Text = string.Format("{0:D2} val. {1:D1} min. {2:D1} sek.", t.Hours, t.Minutes, t.Seconds);

                        }
                        catch (Exception ex)
                        {
                            Debug.WriteLine(ex.Message);

                        }



                        this.coilCodeValue.Text = coilCode;
                    }
            }



            }

            finally
            {
                // With a zero PriceKoef the price and time are blanked after every calculation
                // path, while the coil code is left as written.
                if(Properties.Settings.Default.PriceKoef==0)
                {
                    this.priceValue.Text = "";
                    this.timeValue.Text = "";
                }



                Mouse.OverrideCursor = null;
            }
        }




        // Atsakomybė - patikrinti ar neliko tusčių laukų paspaudus mygtuką "Skaičiuoti'
        private bool IvestuDuomenuTikrinimas()
        {
            bool neraTusciu = true;

            // Only TextBoxes that are direct children of priceGrid are checked; combo boxes and
            // boxes nested in other panels are not. The loop visits every box rather than stopping
            // at the first empty one, so all empty fields get highlighted at once.
            foreach (TextBox tb in this.priceGrid.Children.OfType<TextBox>())
            {
                neraTusciu = TusciuTextBoxuPaieska(neraTusciu, tb);
            }



            return neraTusciu;
        }

        // Atsakomybė - ieškoti tuščų textbox'ų irjuos paryškint
        private static bool TusciuTextBoxuPaieska(bool neraTusciu, TextBox tb)

        {
            // Disabled or hidden boxes and the three result boxes are exempt, so a field switched
            // off for the current variant never blocks the calculation.
            if (string.IsNullOrWhiteSpace(tb.Text) && tb.IsEnabled == true && tb.IsVisible == true && tb.Name != "priceValue" && tb.Name != "timeValue"&&tb.Name!= "coilCodeValue")
            {
                tb.Background = Brushes.Red;
                // This expression always evaluates to false, so once any box is empty, the result
                // stays false for the rest of the loop.
                neraTusciu = neraTusciu == false && false;
            }
            else
            {
                // ClearValue removes the red local value, so the style's background returns once
                // the box is filled.
                tb.ClearValue(TextBox.BackgroundProperty);
            }

            return neraTusciu;
        }


        /// <summary>
        /// Sets the allowed length range for the chosen length type: 320–2600 for index 0 and
        /// 240–2429 for index 1. It then rebuilds the circuit list; the null check covers events
        /// raised while the XAML is still loading.
        /// </summary>
        private void CoilLengthType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            if (coilLengthValue == null)
            {
                return;
            }
            if (this.coilLengthType.SelectedIndex == 0)
            {
                numericTextBox.TextBoxMaskBehavior.SetMinimumValue(this.coilLengthValue, 320);
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(this.coilLengthValue, 2600);
            }
            else if (this.coilLengthType.SelectedIndex == 1)
            {
                numericTextBox.TextBoxMaskBehavior.SetMinimumValue(this.coilLengthValue, 320 - 80);
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(this.coilLengthValue, 2429);
            }

            this.AvailableCircuitCalc();

        }


        /// <summary>
        /// Switches the height range and flange box to match the height type, then rebuilds the
        /// circuit list.
        /// </summary>
        private void CoilHeight_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.coilHeightValue == null)
            {

                return;

            }
            // An overall height already includes the flanges, so the flange choice is cleared and
            // disabled, and the range is 220–1640.
            if (this.coilHeightType.SelectedItem == this.overalHeight)
            {
                topbottomFlangeValue.SelectedIndex = -1;
                topbottomFlangeValue.IsEnabled = false;
                numericTextBox.TextBoxMaskBehavior.SetMinimumValue(this.coilHeightValue, 220);
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(this.coilHeightValue, 1640);
            }
            else if (this.coilHeightType.SelectedItem == this.finnedHeight && this.coilTypeValue.SelectedItem != H2OM1CWT
               && this.coilTypeValue.SelectedItem != H2OM1CDE && this.coilTypeValue.SelectedItem != H2OM1CasingHousing)
            {
                // A finned height re-enables the flange box at its third option and allows
                // 180–1600. Coil types H2OM1CWT, H2OM1CDE and H2OM1CasingHousing skip this branch
                // and keep the flange box and range as they were.
                topbottomFlangeValue.SelectedIndex = 2;
                topbottomFlangeValue.IsEnabled = true;
                numericTextBox.TextBoxMaskBehavior.SetMinimumValue(this.coilHeightValue, 220 - 40);
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(this.coilHeightValue, 1600);
            }

            this.AvailableCircuitCalc();

        }


        /// <summary>
        /// Rebuilds the circuit count choices from rows and finned height, which is expressed as a
        /// number of 30 mm steps. Missing rows or height give an empty list. An empty result from
        /// the hydraulic calculation makes the box editable so the user can type a count.
        /// </summary>
        private void AvailableCircuitCalc()
        {
            int.TryParse(this.rowsValue.Text, out int rows);
            var coilType = this.coilTypeValue.SelectedIndex;
            var coilHeightType = this.coilHeightType.SelectedIndex;
            int.TryParse(this.coilHeightValue.Text, out int coilHeight);

            // TryParse turns blank or non-numeric text into 0, so an incomplete form ends here
            // with no choices instead of throwing.
            if (rows == 0 || coilHeight == 0)
            {
                this.CircuitsValue.ItemsSource = new System.Collections.Generic.List<int>();
                return;
            }

            // A flange that is not chosen or not numeric becomes 0 and is then derived from the
            // height below.
            int.TryParse(this.topbottomFlangeValue.Text, out int flange);

            // Standard finned heights run from 180 to 1590 mm in 30 mm steps, 48 values in all;
            // the table serves both for snapping heights and for the step size.
            int[] finnedHeights = { 180     , 210, 240, 270, 300, 330, 360, 390, 420, 450, 480, 510, 540,
                                    570, 600, 630, 660, 690, 720, 750, 780, 810, 840, 870, 900, 930, 960,
                                    990, 1020, 1050, 1080, 1110, 1140, 1170, 1200, 1230, 1260, 1290, 1320,
                                    1350, 1380, 1410, 1440, 1470, 1500, 1530, 1560, 1590};

            // The step is the gap between the first two entries, 30 mm; every entry in the table
            // must keep that spacing.
            double step = (finnedHeights[1] - finnedHeights[0]);
            if (flange == 0)
            { 
                flange = CoilDimensions.GetFlangeSelected(coilHeight, finnedHeights);
            }

            // Coil types M1_CWT and M1_CDE always use a 40 mm flange, overriding both the chosen
            // and the derived value.
            if (coilType== (int)CoilType.M1_CWT || coilType==(int)CoilType.M1_CDE)
            { 
            flange = 40;
            }

            // Height type 0 converts the typed height to a finned height by passing it through
            // GetOverallHeightSelected and then GetFinnedHeight with the flange on both sides.
            // Type 1 only snaps the height with GetFinnedHeight. If the finned height comes out at
            // 600 mm, integer division gives n = 20.
            int n= coilHeightType == 0
                ?
                (
                    CoilDimensions.GetFinnedHeight(CoilDimensions.GetOverallHeightSelected(coilHeight, finnedHeights), flange, flange)
                )/(int)step
                :
                (CoilDimensions.GetFinnedHeight(coilHeight, finnedHeights))/(int)step;
            // TotalCircuits is the list of circuit counts that the hydraulic routine allows for
            // this number of rows and height steps.
            var circuits = CalcCoil.CommonCoilCalculation.HydraulicWaterCircuits(rows, n).TotalCircuits;

           

            // With no valid counts the list is emptied and made editable, a localized warning
            // appears, and focus moves to the circuits box for manual entry.
            if (circuits.Count == 0)
            {
                this.CircuitsValue.ItemsSource = new System.Collections.Generic.List<int>();
                this.CircuitsValue.IsEditable = true;


                string warning = (string)Application.Current.Resources.MergedDictionaries[2]["warning"];
                MessageBox.Show(

                                  (string)Application.Current.Resources.MergedDictionaries[2]["autoCircuiting"],
                                   warning, MessageBoxButton.OK, MessageBoxImage.Warning);
                this.CircuitsValue.Focus();
            }
            else
            {
                // The list is replaced only when its contents differ, so the user's current
                // selection survives repeated keystrokes that yield the same choices. A new list
                // selects its first count and becomes read-only again.
                if (!circuits.SequenceEqual((System.Collections.Generic.List<int>)this.CircuitsValue.ItemsSource))
                {
                    this.CircuitsValue.ItemsSource = circuits;
                    this.CircuitsValue.SelectedIndex = 0;
                    this.CircuitsValue.IsEditable = false;
                }
            }
        }



        /// <summary>
        /// Keeps the freeze sensor and flange options consistent with the coil type, then rebuilds
        /// the circuit list. The null check covers events raised during XAML loading.
        /// </summary>
        private void CoilTypeValue_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (freezSensorValue == null)
            {
                return;
            }

            // The "yes" sensor option is available only for coil type H2OM1; any other type
            // disables it and switches an existing "yes" to "no".
            if (this.coilTypeValue.SelectedItem != this.H2OM1)
            {
                this.freezSensorYes.IsEnabled = false;
                if (this.freezSensorValue.SelectedItem == this.freezSensorYes)
                {
                    this.freezSensorValue.SelectedItem = this.freezSensorNo;
                }
            }
            else
            {
                this.freezSensorYes.IsEnabled = true;
            }



            // The H2OM1CWT and H2OM1CDE types lock the flange box; AvailableCircuitCalc uses 40 mm
            // for the matching enum values.
            if (this.coilTypeValue.SelectedItem == H2OM1CWT || this.coilTypeValue.SelectedItem == H2OM1CDE)
            {
                this.topbottomFlangeValue.IsEnabled = false;

            }
            else if (this.coilTypeValue.SelectedItem == H2OM1CasingHousing)
            {
                this.topbottomFlangeValue.IsEnabled = false;
                // Casing housing also locks the flange box but selects the 40 value in it, so the
                // calculation reads 40 from its text.
                this.topbottomFlangeValue.SelectedValue = 40;

            }
            else if (this.coilHeightType.SelectedItem == this.finnedHeight)
            {
                this.topbottomFlangeValue.IsEnabled = true;
                this.topbottomFlangeValue.SelectedIndex = 2;
            }

            this.AvailableCircuitCalc();

        }

        /// <summary>
        /// Choosing the sensor forces coil type H2OM1. That change runs
        /// CoilTypeValue_SelectionChanged, which keeps the "yes" option enabled.
        /// </summary>
        private void FreezSensorValue_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.freezSensorValue.SelectedItem == this.freezSensorYes)
            {
                this.coilTypeValue.SelectedItem = this.H2OM1;
            }
        }

        /// <summary>
        /// Standard depth shows the localized "standard" word, which CalculatePrice maps to 0, and
        /// locks the box. Custom depth clears the box, enables it and applies an integer mask, so
        /// validation flags it until a number is typed.
        /// </summary>
        private void CasingDepth_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.casingDepthValue != null)
            {


                if (this.casingDepth.SelectedItem == this.standardDepth)
                {
                    this.casingDepthValue.Text = (string)Application.Current.Resources.MergedDictionaries[2]["standard"];
                    this.casingDepthValue.IsEnabled = false;
                }

                if (this.casingDepth.SelectedItem == this.customDepth)
                {
                    numericTextBox.TextBoxMaskBehavior.SetMask(casingDepthValue, numericTextBox.MaskType.Integer);
                    this.casingDepthValue.Text = string.Empty;
                    this.casingDepthValue.IsEnabled = true;
                }
            }
        }

        /// <summary>
        /// Row count, length, height and flange edits all rebuild the circuit list because they
        /// feed AvailableCircuitCalc.
        /// </summary>
        private void RowsValue_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            this.AvailableCircuitCalc();
        }

        private void CoilLengthValue_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            this.AvailableCircuitCalc();
        }

        private void TopbottomFlangeValue_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            this.AvailableCircuitCalc();
        }

        /// <summary>
        /// Focus starts in the length box when the window opens; the GotFocus class handler then
        /// selects its text.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.coilLengthValue.Focus();
        }

        private void CoilHeightValue_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            this.AvailableCircuitCalc();
        }

        private void Help_Click(object sender, RoutedEventArgs e)
        {


           // The manual is opened by file name alone, so the path is resolved against the
           // process's current directory.
           System.Diagnostics.Process.Start("manual.pdf");
        }

        /// <summary>
        /// Only the first fin pitch type enables the fin pitch list. A disabled list makes the
        /// water calculation return without a result.
        /// </summary>
        private void FinPitch_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.finPitchValue == null)
            {
                return;
            }
            if (this.finPitchType.SelectedIndex == 0)
            {
                this.finPitchValue.IsEnabled = true;
            }
            else
            {
                this.finPitchValue.IsEnabled = false;
            }
        }

        /// <summary>
        /// Freon variants cannot use the neraFinPitch type, so they disable it and switch to
        /// yraFinPitch when it is selected. The step and connection boxes are then re-enabled to
        /// fit the variant.
        /// </summary>
        private void CoilVariantValue_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.finPitchType == null)
            {
                return;
            }
            if (this.coilVariantValue.SelectedIndex == 0)
            {
                this.neraFinPitch.IsEnabled = true;
            }
            else
            {
                this.neraFinPitch.IsEnabled = false;
                if (this.finPitchType.SelectedItem == this.neraFinPitch)
                {
                    this.finPitchType.SelectedItem = this.yraFinPitch;
                }
            }



            InputsOutputsEnabled();
        }

        /// <summary>
        /// The connection list is enabled only for water and the configuration list only for freon.
        /// Inlet boxes in mm serve variant 1 and those in inches variant 2, while outlet boxes in
        /// mm serve both. For example, variant 2 with configuration 3 enables the first three inch
        /// inlets and the first three outlets.
        /// </summary>
        private void InputsOutputsEnabled()
        {
            this.coilConnection.IsEnabled = this.coilVariantValue.SelectedIndex == 0;

            this.circuitsConfiguration.IsEnabled = this.coilVariantValue.SelectedIndex != 0;
            // The thresholds 0, 1, 3, 4 and 5 match the step pairs read by the switch in
            // CalculatePrice_Click: configuration 2 enables two pairs, as configuration 1 does.
            // With no configuration selected (−1), no step box is enabled.
            this.fStepInmm.IsEnabled = this.coilVariantValue.SelectedIndex == 1 && this.circuitsConfiguration.SelectedIndex >= 0;
            this.sStepInmm.IsEnabled = this.coilVariantValue.SelectedIndex == 1 && this.circuitsConfiguration.SelectedIndex >= 1;
            this.tStepInmm.IsEnabled = this.coilVariantValue.SelectedIndex == 1 && this.circuitsConfiguration.SelectedIndex >= 3;
            this.foStepInmm.IsEnabled = this.coilVariantValue.SelectedIndex == 1 && this.circuitsConfiguration.SelectedIndex >= 4;
            this.fioStepInmm.IsEnabled = this.coilVariantValue.SelectedIndex == 1 && this.circuitsConfiguration.SelectedIndex >= 5;
            this.sioStepInmm.IsEnabled = this.coilVariantValue.SelectedIndex == 1 && this.circuitsConfiguration.SelectedIndex >= 5;
            this.fStepInInch.IsEnabled = this.coilVariantValue.SelectedIndex == 2 && this.circuitsConfiguration.SelectedIndex >= 0;
            this.sStepInInch.IsEnabled = this.coilVariantValue.SelectedIndex == 2 && this.circuitsConfiguration.SelectedIndex >= 1;
            this.tStepInInch.IsEnabled = this.coilVariantValue.SelectedIndex == 2 && this.circuitsConfiguration.SelectedIndex >= 3;
            this.foStepInInch.IsEnabled = this.coilVariantValue.SelectedIndex == 2 && this.circuitsConfiguration.SelectedIndex >= 4;
            this.fioStepInInch.IsEnabled = this.coilVariantValue.SelectedIndex == 2 && this.circuitsConfiguration.SelectedIndex >= 5;
            this.sioStepInInch.IsEnabled = this.coilVariantValue.SelectedIndex == 2 && this.circuitsConfiguration.SelectedIndex >= 5;
            this.fStepOutmm.IsEnabled = this.coilVariantValue.SelectedIndex != 0 && this.circuitsConfiguration.SelectedIndex >= 0;
            this.sStepOutmm.IsEnabled = this.coilVariantValue.SelectedIndex != 0 && this.circuitsConfiguration.SelectedIndex >= 1;
            this.tStepOutmm.IsEnabled = this.coilVariantValue.SelectedIndex != 0 && this.circuitsConfiguration.SelectedIndex >= 3;
            this.foStepOutmm.IsEnabled = this.coilVariantValue.SelectedIndex != 0 && this.circuitsConfiguration.SelectedIndex >= 4;
            this.fioStepOutmm.IsEnabled = this.coilVariantValue.SelectedIndex != 0 && this.circuitsConfiguration.SelectedIndex >= 5;
            this.sioStepOutmm.IsEnabled = this.coilVariantValue.SelectedIndex != 0 && this.circuitsConfiguration.SelectedIndex >= 5;
        }

        private void CircuitsConfiguration_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // sioStepOutmm is used as a marker that the XAML has finished loading, because this
            // handler can fire before the step boxes exist.
            if (sioStepOutmm != null)
            {
                InputsOutputsEnabled();
            }

        }





        /// <summary>
        /// Raises LostFocus on the focused box before the click reaches the button, so its
        /// lost-focus handlers run before CalculatePrice_Click reads the Text values.
        /// </summary>
        private void Calculate_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

            if (Keyboard.FocusedElement is TextBox)
            {
                Keyboard.FocusedElement.RaiseEvent(new RoutedEventArgs(LostFocusEvent));
            }
        }



    }


}
