/*
 * Handles the inputs, files and reports of a window that sizes a supply coil and an exhaust coil
 * side by side. Most handlers either copy a value from one side to the other or change the allowed
 * range or choices of the other side. IssaugomFaila writes every input control into a
 * RunAroundSaver file, and NuskaitomFaila reads that type back into the same controls. The
 * reference-number setting names the history files that OldBtn_Click reopens. The report, chart
 * and circuiting handlers read the coilSupply and coilExhaust calculation objects.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Resources;
using CalcCoil.Coils.Water;
using CalcCoil.States;
using System.IO;
using System.Xml;
using System.Diagnostics;
using Microsoft.Win32;
using RalneTec.Properties;
using RalneTec.Classes_etc;
using System.Windows.Markup;
using Elysium.Controls;
using System.Windows.Threading;
using APsychroChart;
using System.Runtime.Serialization;
using System.Windows.Media.TextFormatting;

namespace RalneTec
{
    /// <summary>
    /// Interaction logic for runaround.xaml
    /// </summary>
    public partial class RunAround : Elysium.Controls.Window
    {
        private void InspSideToolTipLoaded(object sender, RoutedEventArgs e)
        {
            // Each time the tooltip loads, a XAML resource from the assembly is parsed and placed
            // in inspSide. The resource's root element must be a Viewbox, or the cast throws.
            Uri uri = new Uri("AlmeTix;component/Resources/inspectionsides.xaml", UriKind.Relative);
            StreamResourceInfo streamInfo = Application.GetResourceStream(uri);
            XmlTextReader reader = new XmlTextReader(streamInfo.Stream);
            Viewbox v = (Viewbox)XamlReader.Load(reader);
            inspSide.Child = v;
        }
        
        private void FlowRateDimensions_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged can fire while the window is still being built, before the flow
            // text boxes exist, so the handler waits until they do.
            if (flowRateValueSupply == null)
                return;
            // Each unit index sets the same cap on both flow boxes. An index outside 0 to 2 leaves
            // the current caps unchanged.
            if (flowRateDimensions.SelectedIndex == 0)
            {
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(flowRateValueSupply, 90000);
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(flowRateValueExhaust, 90000);
                return;                
            }
            else if (flowRateDimensions.SelectedIndex == 1)
            {
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(flowRateValueSupply, 25);
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(flowRateValueExhaust, 25);
                return;
            }
            else if (flowRateDimensions.SelectedIndex == 2)
            {
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(flowRateValueSupply, 25000);
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(flowRateValueExhaust, 25000);
                return;
            }
        }

        private void CoilLengthType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Both sides always get the same limits: index 0 allows 322 to 2600 and index 1 allows
            // 240 to 2429. Any other index keeps the previous limits.
            if (coilLengthValueSupply == null)
                return;
            if (coilLengthType.SelectedIndex == 0)
            {
                numericTextBox.TextBoxMaskBehavior.SetMinimumValue(coilLengthValueSupply, 322);
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(coilLengthValueSupply, 2600);
                numericTextBox.TextBoxMaskBehavior.SetMinimumValue(coilLengthValueExhaust, 322);
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(coilLengthValueExhaust, 2600);
            }
            else if (coilLengthType.SelectedIndex == 1)
            {
                numericTextBox.TextBoxMaskBehavior.SetMinimumValue(coilLengthValueSupply, 240);
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(coilLengthValueSupply, 2429);
                numericTextBox.TextBoxMaskBehavior.SetMinimumValue(coilLengthValueExhaust, 240);
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(coilLengthValueExhaust, 2429);
                return;
            }
        }

        private void FlowRateValueSupply_LostFocus(object sender, RoutedEventArgs e)
        {
            // Mirrors the supply flow into the exhaust box only while the exhaust box is blank or
            // whitespace, so a value already typed on the exhaust side is never overwritten.
            if (string.IsNullOrWhiteSpace(flowRateValueExhaust.Text))
                flowRateValueExhaust.Text = flowRateValueSupply.Text;
        }
        private void FlowRateValueExhaust_LostFocus(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrWhiteSpace(flowRateValueSupply.Text))
                flowRateValueSupply.Text = flowRateValueExhaust.Text;
        }

        private void CoilLengthValueSupply_LostFocus(object sender, RoutedEventArgs e)
        {
            // The length and height mirrors use IsNullOrEmpty, unlike the flow mirrors. Here a box
            // holding only spaces counts as filled and is not copied into.
            if (string.IsNullOrEmpty(coilLengthValueExhaust.Text))
                coilLengthValueExhaust.Text = coilLengthValueSupply.Text;
        }
        private void CoilLengthValueExhaust_LostFocus(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(coilLengthValueSupply.Text))
                coilLengthValueSupply.Text = coilLengthValueExhaust.Text;
        }
        private void CoilHeightValueSupply_LostFocus(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(coilHeightValueExhaust.Text))
                coilHeightValueExhaust.Text = coilHeightValueSupply.Text;
            // Runs after the copy, so the circuit calculation sees both heights filled when only
            // one was typed.
            AvailableCircuitCalc();
        }
        private void CoilHeightValueExhaust_LostFocus(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(coilHeightValueSupply.Text))
                coilHeightValueSupply.Text = coilHeightValueExhaust.Text;
            AvailableCircuitCalc();
        }
       
        private void ReportGenerator_Click(object sender, RoutedEventArgs e)
        {
            // Pre-increment: refNo is the new number, the one the saved project and the report
            // show. For example, ReferenceNo 42 writes "CalcHistory/6_00043" and leaves the
            // setting at 43. The "6_" prefix matches the 6 that OldBtn_Click passes to
            // RetrieveCalc.
            int refNo = ++Properties.Settings.Default.ReferenceNo;
            IssaugomFaila(AppDomain.CurrentDomain.BaseDirectory + "CalcHistory/6_" + refNo.ToString("00000"));
            // The incremented number is stored only after the file has been written. If
            // IssaugomFaila throws, Save is not reached and the stored setting keeps the old
            // number.
            Properties.Settings.Default.Save();
            SetDocument();
            rp.Show();
        }

        private void FactoryReportGenerator_Click(object sender, RoutedEventArgs e)
        {
            RefrigerantStepsConfiguration headerConfig;
            // A header count of 2 selects the two-step layout and any other count selects one
            // step. The same choice is repeated below for the exhaust coil.
            if (coilSupply.WaterCoilDimensions.HeaderCount == 2)
                headerConfig = RefrigerantStepsConfiguration.TwoStepsWithTopAndBottomHeaders;
            else
                headerConfig = RefrigerantStepsConfiguration.OneStepWithOneHeader;
            FactoryReport fr = new FactoryReport(coilSupply.WaterResults.CoilNomenclature, headerConfig, coilSupply.WaterCoilDimensions.ConnectionLength, "");
            // Writes one factory report per coil, supply first and then exhaust, each from that
            // coil's own nomenclature and connection length.
            fr.MakeReport(this);


            if (coilExhaust.WaterCoilDimensions.HeaderCount == 2)
                headerConfig = RefrigerantStepsConfiguration.TwoStepsWithTopAndBottomHeaders;
            else
                headerConfig = RefrigerantStepsConfiguration.OneStepWithOneHeader;
            FactoryReport fr2 = new FactoryReport(coilExhaust.WaterResults.CoilNomenclature, headerConfig, coilExhaust.WaterCoilDimensions.ConnectionLength, "");
            fr2.MakeReport(this);
        }

        private void SaveBtn_Click(object sender, RoutedEventArgs e)
        {
            var saveFileDialog = new SaveFileDialog
            {
                Filter = "AlmeTix Files|*.acoil",
                Title = "Save AlmeTix project"
            };
            // ShowDialog returns a nullable bool, so "== true" skips both Cancel and a null
            // result. The file is written only when a non-empty name was chosen.
            if (saveFileDialog.ShowDialog() == true)
                if (saveFileDialog.FileName != "")
                    IssaugomFaila(saveFileDialog.FileName);
        }
        private void IssaugomFaila(string fileName)
        {
            // The constructor is positional, so the arguments must stay in the order of its
            // parameters. Combo boxes are stored by SelectedIndex and text boxes by their raw
            // text. ReferenceNo is read at this moment. When called from ReportGenerator_Click it
            // is already the new number (43 in that example), and from SaveBtn_Click it is the
            // last number used.
            RunAroundSaver r = new RunAroundSaver(coilLengthType.SelectedIndex, coilLengthValueSupply.Text, coilLengthValueExhaust.Text,
                 coilHeightType.SelectedIndex, coilHeightValueSupply.Text, coilHeightValueExhaust.Text,
                 finPitchValueSupply.SelectedIndex, finPitchValueExhaust.SelectedIndex, 
                 CircuitsValueSupply.SelectedIndex, CircuitsValueExhaust.SelectedIndex,
                 coilConnection.SelectedIndex, 
                 atmPressureValue.Text, flowRateDimensions.SelectedIndex, flowRateValueSupply.Text, flowRateValueExhaust.Text,
                 airInletTempValueSupply.Text, airInletTempValueExhaust.Text, airInletRelHumValueSupply.Text, airInletRelHumValueExhaust.Text,
                 outletParameter.SelectedIndex, airOutlTempCapacityRowsValueSupply.Text, airOutlTempCapacityRowsValueExhaust.Text, waterInTemp.SelectedIndex,
                 waterInletTempValueSupply.Text,
                 waterFlowRate.SelectedIndex, waterOutletTempFlowValueSupply.Text, fluidTypeValue.SelectedIndex, glycol.Text,
                coilTypeValueSupply.SelectedIndex,coilTypeValueExhaust.SelectedIndex, geometryTypeSupply.SelectedIndex, geometryTypeExhaust.SelectedIndex ,
                 topbottomFlangeValueSupply.SelectedIndex, topbottomFlangeValueExhaust.SelectedIndex, casingDepth.SelectedIndex,
                 casingDepthValueSupply.Text, casingDepthValueExhaust.Text,
                 flowVariantSupply.SelectedIndex, flowVariantExhaust.SelectedIndex, inspectSideSupply.SelectedIndex, inspectSideExhaust.SelectedIndex,foilTypeSupply.SelectedIndex
                 ,foilTypeExhaust.SelectedIndex, pdValueSupply.Text, pdValueExhaust.Text, 0,
                 Environment.UserName, Properties.Settings.Default.ReferenceNo);

            DataContractSerializer serializer = new DataContractSerializer(typeof(RunAroundSaver));
            // File.Create replaces any existing file of that name, and the using block closes the
            // stream even when serialization throws.
            using (Stream stream = File.Create(fileName))
            {
                serializer.WriteObject(stream, r);
            }
        }
        private void OpenBtn_Click(object sender, RoutedEventArgs e)
        {
            var openFileDialog = new OpenFileDialog
            {
                Filter = "AlmeTix Files|*.acoil",
                Title = "Open AlmeTix project"
            };
            if (openFileDialog.ShowDialog() == true)
                if (openFileDialog.FileName != "")
                {
                    // Loading is left to StartWindow.ReadWindowsType, and this window then closes.
                    StartWindow.ReadWindowsType(openFileDialog.FileName);
                    this.Close();
                }
        }
        public void NuskaitomFaila(string failas)
        {
            // A missing file is ignored without a message and leaves every control as it is.
            if (!File.Exists(failas))
                return;
            try
            {
                DataContractSerializer serializer = new DataContractSerializer(typeof(RunAroundSaver));
                RunAroundSaver calc;
                using (Stream stream = File.OpenRead(failas))
                {
                    calc = (RunAroundSaver)serializer.ReadObject(stream);
                }
                // The unit and type selectors are set before the values. Their SelectionChanged
                // handlers then set the text-box limits before the saved numbers arrive.
                coilLengthType.SelectedIndex = calc.LengthType;
                coilHeightType.SelectedIndex = calc.HeightType;
                outletParameter.SelectedIndex = calc.OutletParameter;

                coilConnection.SelectedIndex = calc.CoilConnection;
                flowRateDimensions.SelectedIndex = calc.FlowRateDim;
                coilLengthValueSupply.Text = calc.LengthValueSupply;
                coilLengthValueExhaust.Text = calc.LengthValueExhaust;
                coilHeightValueSupply.Text = calc.HeightValueSupply;
                coilHeightValueExhaust.Text = calc.HeightValueExhaust;
                finPitchValueSupply.SelectedIndex = calc.FinPitchSupply;
                finPitchValueExhaust.SelectedIndex = calc.FinPitchExhaust;
                waterInTemp.SelectedIndex = calc.WaterInletTempType;
                // Numeric fields pass through NumberHelper.ConvertToLocalNumberString before
                // display. Fields such as AtmPressure, GlycolRatio and the casing depths are
                // assigned exactly as stored.
                airOutlTempCapacityRowsValueSupply.Text = NumberHelper.ConvertToLocalNumberString(calc.OutlTempCapacityRowsValueSupply);
                airOutlTempCapacityRowsValueExhaust.Text = NumberHelper.ConvertToLocalNumberString(calc.OutlTempCapacityRowsValueExhaust);
                CircuitsValueSupply.SelectedIndex = calc.CircuitsValueSupply;
                CircuitsValueExhaust.SelectedIndex = calc.CircuitsValueExhaust;
                atmPressureValue.Text = calc.AtmPressure;
                flowRateValueSupply.Text = NumberHelper.ConvertToLocalNumberString(calc.AirFlowRateSupply);
                flowRateValueExhaust.Text = NumberHelper.ConvertToLocalNumberString(calc.AirFlowRateExhaust);
                airInletTempValueSupply.Text = NumberHelper.ConvertToLocalNumberString(calc.AirInletTempSupply);
                airInletTempValueExhaust.Text = NumberHelper.ConvertToLocalNumberString(calc.AirInletTempExhaust);
                airInletRelHumValueSupply.Text = NumberHelper.ConvertToLocalNumberString(calc.AirInletRHSupply);
                airInletRelHumValueExhaust.Text = NumberHelper.ConvertToLocalNumberString(calc.AirInletRHExhaust);
                waterInletTempValueSupply.Text = NumberHelper.ConvertToLocalNumberString(calc.WaterInletTempValue);
                waterFlowRate.SelectedIndex = calc.WaterFlowType;
                waterOutletTempFlowValueSupply.Text = NumberHelper.ConvertToLocalNumberString(calc.WaterFlowValue);
                // The fluid type is set before the glycol text, so the saved ratio replaces the
                // 100 or 50 that FluidTypeValue_SelectionChanged may have just written.
                fluidTypeValue.SelectedIndex = calc.FluidType;
                glycol.Text = calc.GlycolRatio;

                coilTypeValueSupply.SelectedIndex = calc.CoilTypeSupply;
                coilTypeValueExhaust.SelectedIndex = calc.CoilTypeExhaust;
                // Exhaust geometry is set first, so the supply handler that fires next can still
                // change it. For example, a saved supply index of 3 forces the exhaust to 3
                // whatever was saved for it.
                geometryTypeExhaust.SelectedIndex = calc.GeometryTypeExhaust;
                geometryTypeSupply.SelectedIndex = calc.GeometryTypeSupply;
                topbottomFlangeValueSupply.SelectedIndex = calc.FlangeSupply;
                topbottomFlangeValueExhaust.SelectedIndex = calc.FlangeExhaust;
                casingDepth.SelectedIndex = calc.CasingDepthType;
                casingDepthValueSupply.Text = calc.CasingDepthSupply;
                casingDepthValueExhaust.Text = calc.CasingDepthExhaust;
                flowVariantSupply.SelectedIndex = calc.FlowVariantSupply;
                flowVariantExhaust.SelectedIndex = calc.FlowVariantExhaust;
                inspectSideSupply.SelectedIndex = calc.InspectSideSupply;
                inspectSideExhaust.SelectedIndex = calc.InspectSideExhaust;
                foilTypeSupply.SelectedIndex = calc.FoilTypeSupply;                
                foilTypeExhaust.SelectedIndex = calc.FoilTypeExhaust;
                // Separate per-coil pressure drops win when both are present. Otherwise a single
                // system value is split evenly: "30" gives 15 to each side and "25" gives 12.5. If
                // neither is present, both boxes keep their current text.
                if (!string.IsNullOrEmpty(calc.SupplyHydraulicPD) && !string.IsNullOrEmpty(calc.ExhaustHydraulicPD))
                {
                    pdValueSupply.Text = calc.SupplyHydraulicPD.ToString();
                    pdValueExhaust.Text = calc.ExhaustHydraulicPD.ToString();
                }
                else if (!string.IsNullOrEmpty(calc.SystemHydraulicPD))
                {
                    // Int32.Parse throws on text that is not a whole number, which ends the load
                    // in the catch below.
                    pdValueSupply.Text = (0.5 * Int32.Parse(calc.SystemHydraulicPD)).ToString();
                    pdValueExhaust.Text = (0.5 * Int32.Parse(calc.SystemHydraulicPD)).ToString();
                }

            }
            catch (Exception ex)
            {

            }
        }

        private void NewBtn_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Window sw = new StartWindow();
            // The new start window is marked as main and shown before this window closes, so a
            // window is still open when this one goes.
            SetIsMainWindow(sw, true);
            sw.Show();
            this.Close();
        }
        private void OldBtn_Click(object sender, RoutedEventArgs e)
        {  
            // The 6 pairs with the "6_" prefix that ReportGenerator_Click gives history file
            // names. The chosen name is joined to the same CalcHistory folder. The using block
            // disposes the dialog after it closes.
            using (RetrieveCalc rr = new RetrieveCalc(6, typeof(RunAroundSaver)))
            {
                SetIsMainWindow(rr, false);
                if (rr.ShowDialog() == true)
                {
                    try
                    {
                        NuskaitomFaila(AppDomain.CurrentDomain.BaseDirectory + "CalcHistory/" + rr.FileToOpen);
                    }
                    catch (Exception ex)
                    {
                    }
                }
            }
        }

        private void FluidTypeValue_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (glycol == null)
                return;
            // Indices 4 and 5 fix the ratio at 100 and 50 and lock the box. Every other fluid
            // unlocks it with a range of 0 to 60.
            if (fluidTypeValue.SelectedIndex == 4 || fluidTypeValue.SelectedIndex == 5)
            {
                glycol.IsEnabled = false;
                if (fluidTypeValue.SelectedIndex == 4)
                    glycol.Text = "100";
                else
                    glycol.Text = "50";
            }
            else
            {
                numericTextBox.TextBoxMaskBehavior.SetMinimumValue(glycol, 0);
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(glycol, 60);
                // Clamping keeps a value left over from a fixed fluid inside the new range. For
                // example, 100 from index 4 becomes 60. Text that is not a number is left as it
                // is.
                double glycolValue;
                if (double.TryParse(glycol.Text, out glycolValue))
                {
                    // The value is raised to the minimum first and then lowered to the maximum.
                    // For example, -5 becomes 0.
                    glycol.Text = Math.Max(glycolValue, numericTextBox.TextBoxMaskBehavior.GetMinimumValue(glycol)).ToString();
                    glycol.Text = Math.Min(double.Parse(glycol.Text), numericTextBox.TextBoxMaskBehavior.GetMaximumValue(glycol)).ToString();
                }
                glycol.IsEnabled = true;
            }
        }

        private void Expanded_or_collapsed(object sender, RoutedEventArgs e)
        {
            if (resultsExpander == null)
                return;
            if (sketchExpander == null)
                return;
            // The results column stretches only when results are open and the sketch is closed.
            // With both open, the sketch column stretches and the results column sizes to its
            // content.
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
        private void HxChartGenerator_Click(object sender, RoutedEventArgs e)
        {
            // The chart always uses the same relative file name in the working folder. If that
            // file is locked, for example still open in a viewer, the handler stops without
            // drawing a new one.
            FileInfo fi = new FileInfo("h_x_chart.pdf");
            if (fi.Exists)
            {
                if (!GlobVar.IsLocked(fi))
                    fi.Delete();
                else
                    return;
            }
            double[] airTemp;
            double[] airRh;
            double[] airTemp2;
            double[] airRh2;
            // Supply points come from the heating-coil routine and exhaust points from the cooler
            // routine. Both sets are drawn on one chart.
            CalcCoil.CommonCoilCalculation.GenerateHeatingCoilChartPoints(coilSupply, out airTemp, out airRh);
            CalcCoil.CommonCoilCalculation.GenerateWaterCoolerChartPoints(coilExhaust, out airTemp2, out airRh2);
            Calc.GenerateChart(airTemp, airRh, airTemp2, airRh2);
            // Opens the PDF with the program Windows associates with that file type.
            System.Diagnostics.Process.Start("h_x_chart.pdf");
        }
       
        private void GeometryTypeSupply_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if(geometryTypeExhaust==null)
                return;
            // Supply indices 0 and 1 leave the exhaust a choice between 0 and 1. The exhaust is
            // moved only if it sits on 2 or 3. For example, supply 1 with exhaust 3 gives exhaust
            // 1, while supply 1 with exhaust 0 keeps 0.
            if(geometryTypeSupply.SelectedIndex == 0 || geometryTypeSupply.SelectedIndex == 1)
            {
                (geometryTypeExhaust.Items[0] as ComboBoxItem).IsEnabled = true;
                (geometryTypeExhaust.Items[1] as ComboBoxItem).IsEnabled = true;
                (geometryTypeExhaust.Items[2] as ComboBoxItem).IsEnabled = false;
                (geometryTypeExhaust.Items[3] as ComboBoxItem).IsEnabled = false;
                if (geometryTypeExhaust.SelectedIndex > 1)
                    geometryTypeExhaust.SelectedIndex = geometryTypeSupply.SelectedIndex;

            }
            else if(geometryTypeSupply.SelectedIndex == 2)
            {
                (geometryTypeExhaust.Items[0] as ComboBoxItem).IsEnabled = false;
                (geometryTypeExhaust.Items[1] as ComboBoxItem).IsEnabled = false;
                (geometryTypeExhaust.Items[2] as ComboBoxItem).IsEnabled = true;
                (geometryTypeExhaust.Items[3] as ComboBoxItem).IsEnabled = false;
                // Supply 2 allows only exhaust 2, and every higher index allows only exhaust 3.
                geometryTypeExhaust.SelectedIndex = 2;
            }
            else
            {
                (geometryTypeExhaust.Items[0] as ComboBoxItem).IsEnabled = false;
                (geometryTypeExhaust.Items[1] as ComboBoxItem).IsEnabled = false;
                (geometryTypeExhaust.Items[2] as ComboBoxItem).IsEnabled = false;
                (geometryTypeExhaust.Items[3] as ComboBoxItem).IsEnabled = true;

                geometryTypeExhaust.SelectedIndex = 3;
            }

        }
        /// <summary>
        /// This preview event arrives before the button's click is handled. Raising LostFocus on
        /// the focused text box runs the mirroring handlers, and AvailableCircuitCalc for heights,
        /// for an edit not yet committed. Raising the event does not move keyboard focus.
        /// </summary>
        private void Calculate_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            var focusedElement = System.Windows.Input.Keyboard.FocusedElement;
            if (focusedElement is System.Windows.Controls.TextBox)
            {
                focusedElement.RaiseEvent(new RoutedEventArgs(UIElement.LostFocusEvent));
            }
        }

        private void CircuitingReportGeneratorSupply_Click(object sender, RoutedEventArgs e)
        {
            // Coils with G3 geometry get an error dialog instead of the circuiting tool. The
            // dialog title comes from the "error" key of the third merged resource dictionary.
            if (coilSupply.WaterCoilDimensions.GeometryData.GeometryType == CalcCoil.States.GeometryType.G3)
            {
                var header = (string)Application.Current.Resources.MergedDictionaries[2]["error"];
                String message = "Not supported geometry type (G3)";

                var md = new MessageDialog(header, message, this.Left, this.Top, this.ActualWidth, this.ActualHeight, this.WindowState);
                md.Owner = this;
                // The arrow cursor is forced only while the modal dialog is open, and the override
                // is cleared once it closes.
                Mouse.OverrideCursor = Cursors.Arrow;
                md.ShowDialog();
                Mouse.OverrideCursor = null;
            }
            else
            {   
                // Opens the circuiting tool modally with the supply coil's rows, tubes per height,
                // circuits, inspection side as a number, nomenclature, accounting code, manifold
                // dimensions and generated XML.
                new CircuitingTool(coilSupply.UsageDataWater.RowsNumber, coilSupply.WaterCoilDimensions.TubesNumberPerHeight,
                    coilSupply.UsageDataWater.CircuitsNumber, (int)coilSupply.UsageDataWater.InspectionSide, coilSupply.WaterResults.CoilNomenclature,coilSupply.WaterResults.AccountingCode, false, coilSupply.WaterCoilDimensions.ManifoldDimensions, coilSupply.DriveWorksXml()).ShowDialog();
            }
        }

        private void CircuitingReportGeneratorExhaust_Click(object sender, RoutedEventArgs e)
        {
            // Same check and tool as the supply handler, reading the exhaust coil instead.
            if (coilExhaust.WaterCoilDimensions.GeometryData.GeometryType == CalcCoil.States.GeometryType.G3)
            {
                var header = (string)Application.Current.Resources.MergedDictionaries[2]["error"];
                String message = "Not supported geometry type (G3)";

                var md = new MessageDialog(header, message, this.Left, this.Top, this.ActualWidth, this.ActualHeight, this.WindowState);
                md.Owner = this;
                Mouse.OverrideCursor = Cursors.Arrow;
                md.ShowDialog();
                Mouse.OverrideCursor = null;
            }
            else
            {   
                new CircuitingTool(coilExhaust.UsageDataWater.RowsNumber, coilExhaust.WaterCoilDimensions.TubesNumberPerHeight,
                    coilExhaust.UsageDataWater.CircuitsNumber, (int)coilExhaust.UsageDataWater.InspectionSide, coilExhaust.WaterResults.CoilNomenclature,coilExhaust.WaterResults.AccountingCode, false, coilExhaust.WaterCoilDimensions.ManifoldDimensions, coilExhaust.DriveWorksXml()).ShowDialog();
            }
        }

        private void geometryTypeExhaust_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
    }
}
