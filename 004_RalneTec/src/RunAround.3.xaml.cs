/*
 * Handles part of the RunAround window: dimensioned coil sketches, keeping the form's controls
 * consistent with each other, and the list of available circuit counts. KoiloKodasOutside loads a
 * Viewbox from a XAML resource and writes the supply or exhaust coil's dimensions into its named
 * labels through DimensionTyping. SketchCode builds a pair of codes, supply first and exhaust
 * second, that Sketch_Loaded and Flanges_SelectionChanged pass to SchemaClear.
 * AvailableCircuitCalc runs when the outlet parameter switches to RowCircuit and whenever the rows
 * or outlet text changes. It fills both circuit combo boxes from
 * CommonCoilCalculation.HydraulicWaterCircuits. The remaining handlers filter input, move the
 * window, open help and save to a file when the window closes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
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
using CalcCoil;
using CalcCoil.Coils.Water;
using CalcCoil.Dimensions;
using CalcCoil.Validation;
using CoilRes;
using Elysium;

namespace RalneTec
{
    public partial class RunAround : Elysium.Controls.Window
    {
        #region Schemos

        /// <summary>
        /// Builds the sketch from resource s and labels it from coilSupply when supply is true,
        /// otherwise from coilExhaust. The loaded root must be a Viewbox that contains a Canvas
        /// named "Clip"; otherwise the cast throws or later code dereferences null.
        /// </summary>
        public Viewbox KoiloKodasOutside(string s, bool supply)
        {
            System.Xml.XmlTextReader xmlReader = new System.Xml.XmlTextReader(CoilRes.Resources.GetResource(s));
            Viewbox result = (Viewbox)System.Windows.Markup.XamlReader.Load(xmlReader);

            // Both branches fill the same 20 label names, so one sketch resource can serve either
            // side. Any name that is absent from the resource is skipped by DimensionTyping.
            if (supply)
            {
                DimensionTyping(result, "d1", coilSupply.WaterCoilDimensions.OverallLength.ToString());
                DimensionTyping(result, "d2", coilSupply.WaterCoilDimensions.BottomFlange.ToString());
                DimensionTyping(result, "d2_2", coilSupply.WaterCoilDimensions.TopFlange.ToString());
                DimensionTyping(result, "d3", coilSupply.WaterCoilDimensions.OverallHeight.ToString());
                DimensionTyping(result, "d4", coilSupply.WaterCoilDimensions.FinnedHeight.ToString());
                DimensionTyping(result, "d5", coilSupply.WaterCoilDimensions.DrenazoAtvamzdys.ToString());
                DimensionTyping(result, "d6", coilSupply.WaterCoilDimensions.ConnectionLength.ToString());
                DimensionTyping(result, "d7", coilSupply.WaterCoilDimensions.LeftRightFlange.ToString());
                DimensionTyping(result, "d8", coilSupply.WaterCoilDimensions.FinnedLength.ToString());
                DimensionTyping(result, "d9", coilSupply.WaterCoilDimensions.FlansasKolektorius.ToString());
                DimensionTyping(result, "d10", coilSupply.WaterCoilDimensions.CasingDepthA.ToString());
                DimensionTyping(result, "d11", coilSupply.WaterCoilDimensions.CasingDepthB.ToString());
                DimensionTyping(result, "d12", coilSupply.WaterCoilDimensions.CasingDepthC.ToString());
                DimensionTyping(result, "d13", coilSupply.WaterCoilDimensions.CasingDepthTotal.ToString());
                DimensionTyping(result, "d14", coilSupply.WaterCoilDimensions.D14.ToString());
                DimensionTyping(result, "d14_14", coilSupply.WaterCoilDimensions.D14_14.ToString());
                DimensionTyping(result, "d15", coilSupply.WaterCoilDimensions.D15.ToString());
                DimensionTyping(result, "d16", coilSupply.WaterCoilDimensions.D16.ToString());
                DimensionTyping(result, "d17", coilSupply.WaterCoilDimensions.D17.ToString());
                DimensionTyping(result, "dFlanges", coilSupply.WaterCoilDimensions.CasingDepthWithFlanges.ToString());
            }
            else
            {
                DimensionTyping(result, "d1", coilExhaust.WaterCoilDimensions.OverallLength.ToString());
                DimensionTyping(result, "d2", coilExhaust.WaterCoilDimensions.BottomFlange.ToString());
                DimensionTyping(result, "d2_2", coilExhaust.WaterCoilDimensions.TopFlange.ToString());
                DimensionTyping(result, "d3", coilExhaust.WaterCoilDimensions.OverallHeight.ToString());
                DimensionTyping(result, "d4", coilExhaust.WaterCoilDimensions.FinnedHeight.ToString());
                DimensionTyping(result, "d5", coilExhaust.WaterCoilDimensions.DrenazoAtvamzdys.ToString());
                DimensionTyping(result, "d6", coilExhaust.WaterCoilDimensions.ConnectionLength.ToString());
                DimensionTyping(result, "d7", coilExhaust.WaterCoilDimensions.LeftRightFlange.ToString());
                DimensionTyping(result, "d8", coilExhaust.WaterCoilDimensions.FinnedLength.ToString());
                DimensionTyping(result, "d9", coilExhaust.WaterCoilDimensions.FlansasKolektorius.ToString());
                DimensionTyping(result, "d10", coilExhaust.WaterCoilDimensions.CasingDepthA.ToString());
                DimensionTyping(result, "d11", coilExhaust.WaterCoilDimensions.CasingDepthB.ToString());
                DimensionTyping(result, "d12", coilExhaust.WaterCoilDimensions.CasingDepthC.ToString());
                DimensionTyping(result, "d13", coilExhaust.WaterCoilDimensions.CasingDepthTotal.ToString());
                DimensionTyping(result, "d14", coilExhaust.WaterCoilDimensions.D14.ToString());
                DimensionTyping(result, "d14_14", coilExhaust.WaterCoilDimensions.D14_14.ToString());
                DimensionTyping(result, "d15", coilExhaust.WaterCoilDimensions.D15.ToString());
                DimensionTyping(result, "d16", coilExhaust.WaterCoilDimensions.D16.ToString());
                DimensionTyping(result, "d17", coilExhaust.WaterCoilDimensions.D17.ToString());
                DimensionTyping(result, "dFlanges", coilExhaust.WaterCoilDimensions.CasingDepthWithFlanges.ToString());
            }

            // "DE" gets fixed text and does not depend on the coil side.
            DimensionTyping(result, "DE", "DROP ELIMINATOR");

            Canvas clip = (Canvas)result.FindName("Clip");
            // Every Path directly under Clip gets a black stroke on each load, whatever stroke the
            // resource declared.
            foreach (Path p in clip.Children.OfType<Path>())
            {
                p.Stroke = Brushes.Black;
            }

            // Flange outlines are hidden only when neither coil uses flanges. If either coil uses
            // them, both the supply and the exhaust sketch keep them.
            if (!coilSupply.UsageData.UseFlanges && !coilExhaust.UsageData.UseFlanges)
            {
                foreach (Path p in clip.Children.OfType<Path>())
                {
                    if (p.Uid == "flange")
                    {
                        p.Visibility = Visibility.Hidden;
                    }
                }

                // Overwrites the "dFlanges" value written above, so the flange depth label is
                // blank whenever the flange outlines are hidden.
                DimensionTyping(result, "dFlanges", string.Empty);
            }

            return result;
        }

        /// <summary>
        /// Replaces the content of the TextBlock named textBlockName with newText. When the name
        /// does not resolve, or resolves to nothing, the call does nothing; a non-TextBlock element
        /// with that name makes the cast throw.
        /// </summary>
        private static void DimensionTyping(Viewbox result, string textBlockName, string newText)
        {
            TextBlock t = (TextBlock)result.FindName(textBlockName);

            if (t != null)
            {
                Run r = new Run(newText);

                // Clearing first leaves exactly one Run, so no earlier inline text or formatting
                // survives next to the new value.
                t.Inlines.Clear();

                t.Inlines.Add(r);
            }
        }
        #endregion
        
        /// <summary>
        /// Matches typed keys against "TRALIWALI" by appending each Key name to _easter. For
        /// example, T then R gives "TR", which is still a prefix, but a following X gives "TRX" and
        /// resets. After a reset the wrong key is dropped rather than starting a new attempt.
        /// </summary>
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            _easter += e.Key.ToString();
            string tralyValue = "TRALIWALI";

            // Multi-character key names such as "Return" can push the length past 9. Substring
            // would then throw, so this guard must come before the prefix check.
            if (_easter.Length > tralyValue.Length)
            {
                _easter = string.Empty;
                return;
            }

            if (_easter != tralyValue.Substring(0, _easter.Length))
            {
                _easter = string.Empty;
                return;
            }

            // A full match resets the buffer before showing the window, so the sequence can be
            // typed again.
            if (_easter == tralyValue)
            {
                _easter = string.Empty;
                NotificationWindow nw = new NotificationWindow("a", "egg");
                nw.Show();
            }
        }

        /// <summary>
        /// Standard depth locks both depth fields with the text "Standard". Custom depth unlocks
        /// them empty and with an integer mask. Any other selection leaves the fields unchanged.
        /// </summary>
        private void CasingDepth_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged can fire while the XAML is still initializing, before the depth
            // fields exist.
            if (casingDepthValueSupply != null)
            {
                if (casingDepth.SelectedItem == standardDepth)
                {
                    casingDepthValueSupply.Text = "Standard";
                    casingDepthValueSupply.IsEnabled = false;

                    casingDepthValueExhaust.Text = "Standard";
                    casingDepthValueExhaust.IsEnabled = false;
                }

                if (casingDepth.SelectedItem == customDepth)
                {
                    // The mask is set again each time custom is chosen, before the text is
                    // cleared, so the user starts from an empty integer-only field.
                    numericTextBox.TextBoxMaskBehavior.SetMask(casingDepthValueSupply, numericTextBox.MaskType.Integer);
                    casingDepthValueSupply.Text = string.Empty;
                    casingDepthValueSupply.IsEnabled = true;

                    numericTextBox.TextBoxMaskBehavior.SetMask(casingDepthValueExhaust, numericTextBox.MaskType.Integer);
                    casingDepthValueExhaust.Text = string.Empty;
                    casingDepthValueExhaust.IsEnabled = true;
                }
            }
        }

        #region Events

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            coilLengthValueSupply.Focus();
        }

        /// <summary>
        /// Draws the initial sketches only while _paskaiciuota is false.
        /// </summary>
        private void Sketch_Loaded(object sender, RoutedEventArgs e)
        {
            if (!_paskaiciuota)
            {
                string[] sketchCode = this.SketchCode();
                this.SchemaClear(sketchCode);
            }
        }
        #endregion

        private void Flanges_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Guards against the event firing during initialization, before the sketch element
            // exists.
            if (sketch == null)
            {
                return;
            }

            string[] sketchCode = this.SketchCode();
            this.SchemaClear(sketchCode);
        }

        /// <summary>
        /// Returns two codes, supply at index 0 and exhaust at index 1, which share a fixed prefix
        /// and differ only in the inspection-side suffix. For example, is2 selected on the supply
        /// side gives "h2o-m1-xx-cxx-xcir-1h-is2". With none of the three items selected, the code
        /// ends in a bare "-".
        /// </summary>
        private string[] SketchCode()
        {
                StringBuilder sb0 = new StringBuilder();
                sb0.Append("h2o");
                sb0.Append("-");
                sb0.Append("m1");
                sb0.Append("-");
                sb0.Append("xx");
                sb0.Append("-");
                sb0.Append("cxx");
                sb0.Append("-");
                sb0.Append("xcir");
                sb0.Append("-");
                sb0.Append("1h");
                sb0.Append("-");
                if (inspectSideSupply.SelectedItem == is1)
                {
                    sb0.Append("is1");
                }
                else if (inspectSideSupply.SelectedItem == is2)
                {
                    sb0.Append("is2");
                }
                else if (inspectSideSupply.SelectedItem == is5)
                {
                    sb0.Append("is5");
                }

                StringBuilder sb1 = new StringBuilder();
                sb1.Append("h2o");
                sb1.Append("-");
                sb1.Append("m1");
                sb1.Append("-");
                sb1.Append("xx");
                sb1.Append("-");
                sb1.Append("cxx");
                sb1.Append("-");
                sb1.Append("xcir");
                sb1.Append("-");
                sb1.Append("1h");
                sb1.Append("-");
                // The exhaust combo box uses its own items (is12, is22, is52) but maps them to the
                // same suffixes as the supply side.
                if (inspectSideExhaust.SelectedItem == is12)
                {
                    sb1.Append("is1");
                }
                else if (inspectSideExhaust.SelectedItem == is22)
                {
                    sb1.Append("is2");
                }
                else if (inspectSideExhaust.SelectedItem == is52)
                {
                    sb1.Append("is5");
                }

            return new string[] { sb0.ToString(), sb1.ToString() };
        }

        /// <summary>
        /// Fills CircuitsValueSupply and CircuitsValueExhaust with the circuit counts returned for
        /// each side's rows and finned height. Outside RowCircuit mode both lists are emptied. Each
        /// side is skipped, with its list emptied, while its height or rows text is empty.
        /// </summary>
        private void AvailableCircuitCalc()
        {
            if (outletParameter.SelectedIndex != (int)OutletParameterText.RowCircuit)
            {
                CircuitsValueSupply.ItemsSource = new List<int>();
                CircuitsValueExhaust.ItemsSource = new List<int>();
                return;
            }

            int rows;
            int finnedHeight;
            int height;
            int heightMode = coilHeightType.SelectedIndex;
            int flange = 0;
            // Allowed heights run from 180 to 1590 in steps of 30, 48 entries in total.
            int[] heightListAvailable = new[] { 180, 210, 240, 270, 300, 330, 360, 390, 420, 450, 480, 510, 540, 570, 600, 630, 660, 690, 720, 750, 780, 810, 840, 870, 900, 930, 960, 990, 1020, 1050, 1080, 1110, 1140, 1170, 1200, 1230, 1260, 1290, 1320, 1350, 1380, 1410, 1440, 1470, 1500, 1530, 1560, 1590 };
            // The step is 210 - 180 = 30 and is later used to turn a finned height into a count of
            // steps.
            int incrementHeight = heightListAvailable[1] - heightListAvailable[0];

            if (coilHeightValueSupply != null && !string.IsNullOrEmpty(coilHeightValueSupply.Text) && !string.IsNullOrEmpty(airOutlTempCapacityRowsValueSupply.Text))
            {
                // int.Parse throws on non-numeric text, so these fields must hold integers
                // whenever they are non-empty.
                rows = int.Parse(airOutlTempCapacityRowsValueSupply.Text);
                height = int.Parse(coilHeightValueSupply.Text);
                // A failed parse leaves flange at 0, which falls through to GetFlangeSelected
                // below; an explicit 0 is treated the same way.
                int.TryParse(topbottomFlangeValueSupply.Text, out flange);

                if (flange == 0)
                {
                    flange = CoilDimensions.GetFlangeSelected(height, heightListAvailable);
                }

                // Mode 0 first maps the entered height through GetOverallHeightSelected and passes
                // the flange for both sides. Other modes pass the entered height and the list
                // directly.
                if (heightMode == 0)
                {
                    finnedHeight = CoilDimensions.GetFinnedHeight(CoilDimensions.GetOverallHeightSelected(height, heightListAvailable), flange, flange);
                    // Integer division truncates, for example 540 / 30 = 18, and any remainder
                    // such as 555 / 30 = 18 is dropped.
                    finnedHeight = finnedHeight / incrementHeight;
                }
                else
                {
                    finnedHeight = CoilDimensions.GetFinnedHeight(height, heightListAvailable);
                    finnedHeight = finnedHeight / incrementHeight;
                }

                List<int> autoCircuiting = CommonCoilCalculation.HydraulicWaterCircuits(rows, finnedHeight).TotalCircuits;
                // When no circuit count fits, the supply list is emptied and made editable so a
                // value can be typed, and a warning is shown.
                if (autoCircuiting.Count == 0)
                {
                    CircuitsValueSupply.ItemsSource = new List<int>();
                    CircuitsValueSupply.IsEditable = true;

                    // Requires the third merged resource dictionary to hold the "warning" and
                    // "autoCircuiting" strings.
                    string warning = (string)Application.Current.Resources.MergedDictionaries[2]["warning"];
                    MessageBox.Show((string)Application.Current.Resources.MergedDictionaries[2]["autoCircuiting"], warning, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    CircuitsValueSupply.Focus();
                }
                else
                {
                    CircuitsValueSupply.ItemsSource = autoCircuiting;
                    CircuitsValueSupply.SelectedIndex = 0;
                    // A computed list selects its first entry and is made non-editable, so only
                    // offered counts can be chosen.
                    CircuitsValueSupply.IsEditable = false;
                }
            }
            else
            {
                CircuitsValueSupply.ItemsSource = new List<int>();
            }

            if (coilHeightValueExhaust != null && !string.IsNullOrEmpty(coilHeightValueExhaust.Text) && !string.IsNullOrEmpty(airOutlTempCapacityRowsValueExhaust.Text))
            {
                rows = int.Parse(airOutlTempCapacityRowsValueExhaust.Text);
                height = int.Parse(coilHeightValueExhaust.Text);
                int.TryParse(topbottomFlangeValueExhaust.Text, out flange);

                // Same table and step as the supply side, kept as a separate local copy.
                int[] heightList = new[] { 180, 210, 240, 270, 300, 330, 360, 390, 420, 450, 480, 510, 540, 570, 600, 630, 660, 690, 720, 750, 780, 810, 840, 870, 900, 930, 960, 990, 1020, 1050, 1080, 1110, 1140, 1170, 1200, 1230, 1260, 1290, 1320, 1350, 1380, 1410, 1440, 1470, 1500, 1530, 1560, 1590 };
                int heightIncrement = heightList[1] - heightList[0];
                if (flange == 0)
                {
                    flange = CoilDimensions.GetFlangeSelected(height, heightList);
                }

                if (heightMode == 0)
                {
                    finnedHeight = CoilDimensions.GetFinnedHeight(CoilDimensions.GetOverallHeightSelected(height, heightList), flange, flange);
                    finnedHeight = finnedHeight / heightIncrement;
                }
                else
                {
                    finnedHeight = CoilDimensions.GetFinnedHeight(height, heightList);
                    finnedHeight = finnedHeight / heightIncrement;
                }

                List<int> autoCircuiting = CommonCoilCalculation.HydraulicWaterCircuits(rows, finnedHeight).TotalCircuits;
                // When the exhaust result is empty, the method warns and returns without touching
                // the exhaust list or its editability, so the previous entries stay in place.
                if (autoCircuiting.Count == 0)
                {
                    string warning = (string)Application.Current.Resources.MergedDictionaries[2]["warning"];
                    MessageBox.Show((string)Application.Current.Resources.MergedDictionaries[2]["autoCircuiting"], warning, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    CircuitsValueExhaust.Focus();
                    return;
                }

                CircuitsValueExhaust.ItemsSource = autoCircuiting;
                CircuitsValueExhaust.SelectedIndex = 0;
                CircuitsValueExhaust.IsEditable = false;
            }
            else
            {
                CircuitsValueExhaust.ItemsSource = new List<int>();
            }
        }

        /// <summary>
        /// Marks typed input as handled when it contains any non-digit character, so that input
        /// never reaches the control. For example, "7" passes while "-" or "7a" is blocked.
        /// </summary>
        private void NoOfCircuitsValue_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new Regex("[^0-9]+");
            if (regex.IsMatch(e.Text))
            {
                e.Handled = regex.IsMatch(e.Text);
            }
        }

        /// <summary>
        /// The two outlet modes set different ranges and masks on the shared rows/value field.
        /// OutletAir and OutletWater give a decimal between 20 and 95 on the supply field only.
        /// RowCircuit gives an integer between 1 and 24 on both fields. Any other index changes
        /// nothing.
        /// </summary>
        private void OutletParameter_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Guards against the event firing during initialization before the field exists.
            if (airOutlTempCapacityRowsValueSupply == null)
            {
                return;
            }

            if (outletParameter.SelectedIndex == (int)OutletParameterText.OutletAir || outletParameter.SelectedIndex == (int)OutletParameterText.OutletWater)
            {
                airOutlTempCapacityRowsValueSupply.IsEnabled = true;
                // In the outlet modes only the supply field takes input, and both circuit combo
                // boxes are disabled.
                airOutlTempCapacityRowsValueExhaust.IsEnabled = false;

                numericTextBox.TextBoxMaskBehavior.SetMinimumValue(airOutlTempCapacityRowsValueSupply, 20);
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(airOutlTempCapacityRowsValueSupply, 95);
                numericTextBox.TextBoxMaskBehavior.SetMask(airOutlTempCapacityRowsValueSupply, numericTextBox.MaskType.Decimal);

                CircuitsValueSupply.IsEnabled = false;
                CircuitsValueExhaust.IsEnabled = false;

                if (geometryTypeSupply != null)
                {
                    ((ComboBoxItem)geometryTypeSupply.Items[(int)GeometryTypeText.HalfCoilCentered]).IsEnabled = true;
                }

                if (geometryTypeExhaust != null)
                {
                    ((ComboBoxItem)geometryTypeExhaust.Items[(int)GeometryTypeText.HalfCoilCentered]).IsEnabled = true;
                }
            }
            else if (outletParameter.SelectedIndex == (int)OutletParameterText.RowCircuit)
            {
                airOutlTempCapacityRowsValueSupply.IsEnabled = true;
                airOutlTempCapacityRowsValueExhaust.IsEnabled = true;
                numericTextBox.TextBoxMaskBehavior.SetMinimumValue(airOutlTempCapacityRowsValueSupply, 1);
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(airOutlTempCapacityRowsValueSupply, 24);
                numericTextBox.TextBoxMaskBehavior.SetMask(airOutlTempCapacityRowsValueSupply, numericTextBox.MaskType.Integer);

                numericTextBox.TextBoxMaskBehavior.SetMinimumValue(airOutlTempCapacityRowsValueExhaust, 1);
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(airOutlTempCapacityRowsValueExhaust, 24);
                numericTextBox.TextBoxMaskBehavior.SetMask(airOutlTempCapacityRowsValueExhaust, numericTextBox.MaskType.Integer);

                CircuitsValueSupply.IsEnabled = true;
                CircuitsValueExhaust.IsEnabled = true;

                // Runs after the circuit combo boxes are enabled and the masks are set, so both
                // lists are filled as soon as RowCircuit is chosen.
                this.AvailableCircuitCalc();
                ((ComboBoxItem)geometryTypeSupply.Items[(int)GeometryTypeText.HalfCoilCentered]).IsEnabled = false;
                ((ComboBoxItem)geometryTypeExhaust.Items[(int)GeometryTypeText.HalfCoilCentered]).IsEnabled = false;

                // The HalfCoilCentered item has just been disabled, so a coil that still selects
                // it is moved to FullCoil.
                if (geometryTypeSupply.SelectedIndex == (int)GeometryTypeText.HalfCoilCentered)
                {
                    geometryTypeSupply.SelectedIndex = (int)GeometryTypeText.FullCoil;
                }

                if (geometryTypeExhaust.SelectedIndex == (int)GeometryTypeText.HalfCoilCentered)
                {
                    geometryTypeExhaust.SelectedIndex = (int)GeometryTypeText.FullCoil;
                }
            }
        }

        /// <summary>
        /// Depth-first search that returns d itself when it is a TextBox, otherwise the first
        /// TextBox among its visual descendants. It returns null when d is null or no TextBox
        /// exists below it.
        /// </summary>
        private TextBox FindTextBox(DependencyObject d)
        {
            // Walk down the visual tree to find the TextBox instance
            TextBox result = d as TextBox;

            if (d != null && result == null)
            {
                int n = VisualTreeHelper.GetChildrenCount(d);

                for (int i = 0; i < n; i++)
                {
                    result = FindTextBox(VisualTreeHelper.GetChild(d, i));

                    if (result != null)
                    {
                        break;
                    }
                }
            }

            return result;
        }


        /// <summary>
        /// Recomputes the circuit lists on every text change; outside RowCircuit mode this only
        /// empties them.
        /// </summary>
        private void AirOutlTempCapacityRowsValue_TextChanged(object sender, TextChangedEventArgs e)
        {
            AvailableCircuitCalc();
        }

        private void Help_Click(object sender, RoutedEventArgs e)
        {
            // Opens "manual.pdf" through the shell. The relative name resolves against the current
            // working directory.
            Process.Start("manual.pdf");
        }

        protected override void OnMouseLeftButtonDown(System.Windows.Input.MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);

            // DragMove throws unless the left button is pressed, hence the state check.
            if (e.ButtonState == System.Windows.Input.MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // Saves with IssaugomFaila to "last/ra.acoil" under the application's base directory
            // when the window closes.
            IssaugomFaila(System.AppDomain.CurrentDomain.BaseDirectory + "last/ra.acoil");
        }
    }
}
