using System;
using System.Collections.Generic;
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
using System.Xml;
using System.Xml.Schema;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;
using System.Xml.XPath;
using System.Runtime.Serialization;
using CoilRes;
using System.Diagnostics;
using Microsoft.Win32;

using RalneTec.Classes_etc;

using CalcCoil;
using CalcCoil.States;
using CalcCoil.Dimensions;
using CalcCoil.Coils.Freon;

using Path = System.Windows.Shapes.Path;
using MenuItem = System.Windows.Controls.MenuItem;

namespace RalneTec
    {
    /// <summary>
    /// Interaction logic for EvaporatorCoil.xaml
    /// </summary>
    public partial class EvaporatorCoil : Elysium.Controls.Window
        {
        private string _easter;
        private bool _paskaiciuota = false;
        private Report rp;
        private FreonCoil coil;
        public FlowDocument FlowDocument;

        // Class handlers are registered once per process and forwarded to every open window.
        static bool _classHandlersRegistered;
        static readonly List<EvaporatorCoil> _openInstances = new List<EvaporatorCoil>();

        public EvaporatorCoil()
            {
            InitializeComponent();

            _openInstances.Add(this);
            Closed += (s, e) => _openInstances.Remove(this);
            if(!_classHandlersRegistered)
                {
                _classHandlersRegistered = true;
                EventManager.RegisterClassHandler(typeof(TextBox), TextBoxBase.TextChangedEvent, new RoutedEventHandler((s, e) => { foreach (var w in _openInstances.ToArray()) w.AnyTextBox_OnTextChanged(s, e); }));
                EventManager.RegisterClassHandler(typeof(CheckBox), CheckBox.CheckedEvent, new RoutedEventHandler((s, e) => { foreach (var w in _openInstances.ToArray()) w.AnyCheckBox_OnChecked(s, e); }));
                EventManager.RegisterClassHandler(typeof(ComboBox), Selector.SelectionChangedEvent, new RoutedEventHandler((s, e) => { foreach (var w in _openInstances.ToArray()) w.AnyComboBox_OnSelectionChanged(s, e); }));
                EventManager.RegisterClassHandler(typeof(TextBox), TextBoxBase.GotFocusEvent, new RoutedEventHandler((s, e) => { foreach (var w in _openInstances.ToArray()) w.AnyTextBox_OnGotFocus(s, e); }));
                EventManager.RegisterClassHandler(typeof(Window), Keyboard.KeyDownEvent, new KeyEventHandler((s, e) => { foreach (var w in _openInstances.ToArray()) w.Window_KeyDown(s, e); }), true);
                }
            }

        private void AnyComboBox_OnSelectionChanged(object sender, RoutedEventArgs e)
            {
            if(_paskaiciuota)
                {
                Visual child = (ComboBox)sender;
                Window parent = GetParentWindow(child);
                if(parent != null)
                    {
                    if(parent.GetType().Name == "EvaporatorCoil")
                        {
                        AnyChanges();
                        }
                    }
                }
            }

        private void AnyCheckBox_OnChecked(object sender, RoutedEventArgs e)
            {
            if(_paskaiciuota)
                {
                Visual child = (CheckBox)sender;
                Window parent = GetParentWindow(child);
                if(parent != null)
                    {
                    if(parent.GetType().Name == "EvaporatorCoil")
                        {
                        AnyChanges();
                        }
                    }
                }
            }

        private void AnyTextBox_OnTextChanged(object sender, RoutedEventArgs e)
            {
            if(_paskaiciuota)
                {
                TextBox tb = (TextBox)sender;
                if(tb.IsReadOnly == false)
                    {
                    Window parent = GetParentWindow(tb);
                    if(parent != null)
                        {
                        if(parent.GetType().Name == "EvaporatorCoil")
                            {
                            AnyChanges();
                            }
                        }
                    }
                }
            }

        public static Window GetParentWindow(DependencyObject child)
            {
            DependencyObject parentObject = VisualTreeHelper.GetParent(child);

            if(parentObject == null) return null;
            Window parent = parentObject as Window;
            if(parent != null)
                return parent;
            return GetParentWindow(parentObject);
            }

        private void AnyChanges()
            {
            _paskaiciuota = false;
            string sketch_code = SketchCode();
            SchemaClear(sketch_code);
            resultsExpander.IsExpanded = false;
            resultsExpander.IsEnabled = false;
            }

        private void AnyTextBox_OnGotFocus(object sender, RoutedEventArgs e)
            {
            ((TextBox)sender).SelectAll();
            }

        private void CoilHeight_SelectionChanged(object sender, SelectionChangedEventArgs e)
            {
            if(coilHeightValue == null) return;
            if(coilHeightType.SelectedItem == overalHeight)
                {
                topbottomFlangeValue.SelectedIndex = -1;
                topbottomFlangeValue.IsEnabled = false;
                numericTextBox.TextBoxMaskBehavior.SetMinimumValue(coilHeightValue, 220);
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(coilHeightValue, 1640);
                }
            else if(coilHeightType.SelectedItem == finnedHeight && (coilTypeValue.SelectedItem != DXM1CWT) && (coilTypeValue.SelectedItem != DXM1CDE) && (coilTypeValue.SelectedItem != DXM1CasingHousing))
                {
                topbottomFlangeValue.SelectedIndex = 2;
                topbottomFlangeValue.IsEnabled = true;
                numericTextBox.TextBoxMaskBehavior.SetMinimumValue(coilHeightValue, 180);
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(coilHeightValue, 1600);
                }
            AvailableCircuitCalc();
            }

        private void Calculate_Click(object sender, RoutedEventArgs e)
            {
            Mouse.OverrideCursor = Cursors.Wait;
            try
                {
                if(!IvestuDuomenuTikrinimas())
                    {
                    string errorCaption = (string)Application.Current.Resources.MergedDictionaries[2]["error"];
                    string errorText = (string)Application.Current.Resources.MergedDictionaries[2]["emptyFields"];
                    MessageDialog emptyDialog = new MessageDialog(errorCaption, errorText, this.Left, this.Top, this.ActualWidth, this.ActualHeight, this.WindowState);
                    emptyDialog.Owner = this;
                    Mouse.OverrideCursor = Cursors.Arrow;
                    emptyDialog.ShowDialog();
                    Mouse.OverrideCursor = null;
                    return;
                    }

                #region Variables

                int coil_height = int.Parse(coilHeightValue.Text);
                int coil_height_type = coilHeightType.SelectedIndex;
                int coil_length = int.Parse(coilLengthValue.Text);
                int coil_length_type = coilLengthType.SelectedIndex;
                double pg = Constants.FinPitches[finPitchValue.SelectedIndex, 1];
                double vg = 0;
                switch(flowRateDimensions.SelectedIndex)
                    {
                    case 0:
                        vg = double.Parse(flowRateValue.Text);
                        break;
                    case 1:
                        vg = double.Parse(flowRateValue.Text) * 3600;
                        break;
                    case 2:
                        vg = double.Parse(flowRateValue.Text) * 3.6;
                        break;
                    }
                double tG = double.Parse(airInletTempValue.Text);
                double fg = double.Parse(airInletRelHumValue.Text);
                double p = double.Parse(airOutlTempCapacityRowsValue.Text);
                int p_type = outletParameter.SelectedIndex;
                double t0 = double.Parse(evaporationTempValue.Text);
                double tc = double.Parse(condensingTempValue.Text);
                double tch = double.Parse(subCoolValue.Text);
                double SH = double.Parse(superHeatValue.Text);
                double pv = 0;
                double c = 0;
                int r = 0;
                if(p_type == 0 || p_type == 1)
                    {
                    if(noOfCircuitsPD.SelectedIndex == 0)
                        pv = double.Parse(PD_V_Value.Text);
                    else
                        c = double.Parse(PD_V_Value.Text);
                    }
                else
                    r = int.Parse(CircuitsValue.Text);
                RefrigerantStepsConfiguration circuitsConfiguration_index = (RefrigerantStepsConfiguration)this.circuitsConfiguration.SelectedIndex;
                double[] refrigerantStepsCapacity = null;
                if(circByCapacityMode.SelectedIndex == 1)
                    {
                    refrigerantStepsCapacity = new double[6];
                    if(!String.IsNullOrWhiteSpace(firstStepCapacity.Text) && firstStepCapacity.IsEnabled)
                        refrigerantStepsCapacity[0] = double.Parse(firstStepCapacity.Text);
                    if(!String.IsNullOrWhiteSpace(secondStepCapacity.Text) && secondStepCapacity.IsEnabled)
                        refrigerantStepsCapacity[1] = double.Parse(secondStepCapacity.Text);
                    if(!String.IsNullOrWhiteSpace(thirdStepCapacity.Text) && thirdStepCapacity.IsEnabled)
                        refrigerantStepsCapacity[2] = double.Parse(thirdStepCapacity.Text);
                    if(!String.IsNullOrWhiteSpace(fourthStepCapacity.Text) && fourthStepCapacity.IsEnabled)
                        refrigerantStepsCapacity[3] = double.Parse(fourthStepCapacity.Text);
                    if(!String.IsNullOrWhiteSpace(fifthStepCapacity.Text) && fifthStepCapacity.IsEnabled)
                        refrigerantStepsCapacity[4] = double.Parse(fifthStepCapacity.Text);
                    if(!String.IsNullOrWhiteSpace(sixthStepCapacity.Text) && sixthStepCapacity.IsEnabled)
                        refrigerantStepsCapacity[5] = double.Parse(sixthStepCapacity.Text);
                    }
                int geometry_type = geometryType.SelectedIndex;
                int coil_type;
                int step;
                coil_type = coilTypeValue.SelectedIndex;
                int.TryParse(topbottomFlangeValue.Text, out step);
                if((coil_type == (int)CoilType.M1_CWT) || (coil_type == (int)CoilType.M1_CDE) || (coil_type == (int)CoilType.M1_CH))
                    step = 40;
                int connection_length;
                int.TryParse(connectionLength.Text, out connection_length);
                int casingDepth;
                int.TryParse(casingDepthValue.Text, out casingDepth);
                int refrigerant = refrigerantType.SelectedIndex;
                double reserve_value = int.Parse(inputtedReserve.Text);
                int reserve_type = ReserveType.SelectedIndex;
                int atm_pressure = int.Parse(atmPressureValue.Text);
                int inspect_side = inspectSide.SelectedIndex;
                int fins_type = foilType.SelectedIndex;
                bool use_flanges = (flanges.SelectedItem == flangesYes);

                #endregion
                
                coil = new Evaporator();
                AirParameters in_parameters = new AirParameters(fg, tG);
                AirParameters out_parameters = new AirParameters(null, null);
                InputData inputData = new InputData(in_parameters, out_parameters, null, null);
                UsageDataFreon usageData = new UsageDataFreon(vg,
                                                              t0,
                                                              tc,
                                                              0,
                                                              tch,
                                                              SH,
                                                              (RefrigerantType)refrigerant,
                                                              circuitsConfiguration_index,
                                                              refrigerantStepsCapacity,
                                                              pv,
                                                              (p_type == 0 ? (double?)p : null),
                                                              (p_type == 1 ? p : 0),
                                                              (p_type == 2 ? (int)p : 0),
                                                              r,
                                                              null,
                                                              atm_pressure,
                                                              (InspectionSide)inspect_side,
                                                              (CalcCoil.States.ReserveType)reserve_type,
                                                              reserve_value,
                                                              "",
                                                              false,
                                                              c,
                                                              use_flanges,
                                                              (CalcCoil.States.CalculationLevel)RalneTec.Properties.Settings.Default.CalcLevel,
                                                              RalneTec.Properties.Settings.Default.HeatCorrection);
                FreonCoilDimensions dimensions = new FreonCoilDimensions((GeometryType)geometry_type, 
                                                                         (coil_height_type == 1 ? coil_height : 0), 
                                                                         (coil_length_type == 1 ? coil_length : 0), 
                                                                         (coil_height_type == 0 ? coil_height : 0), 
                                                                         (coil_length_type == 0 ? coil_length : 0),
                                                                         pg,
                                                                         fins_type,
                                                                         step,
                                                                         connection_length,
                                                                         null,
                                                                         null,
                                                                         null,
                                                                         null,
                                                                         (CoilType)coil_type,
                                                                         casingDepth,
                                                                         false,
                                                                         true);
                coil.SetInputData(inputData, usageData, dimensions);
                coil.Calculate();
                if(coil.ErrorInfo.ErrorCode == 0)
                    {
                    Schema(coil.FreonCoilDimensions.SketchCode);
                    SetResults();
                    RalneTec.Properties.Settings.Default.PrimeCost = coil.FreonResults.CalculatedPrice * RalneTec.Properties.Settings.Default.PriceKoef;
                    }
                else
                    {
                    MessageDialog md = new MessageDialog((string)Application.Current.Resources.MergedDictionaries[2]["error"], coil.ErrorInfo.ErrorMessage, this.Left, this.Top, this.ActualWidth, this.ActualHeight, this.WindowState);
                    md.Owner = this;
                    Mouse.OverrideCursor = Cursors.Arrow;
                    md.ShowDialog();
                    Mouse.OverrideCursor = null;
                    string sketch_code = SketchCode();
                    SchemaClear(sketch_code);
                    }
                }
            finally
                {
                Mouse.OverrideCursor = null;
                }
            }

        /// <summary>
        /// Rezultatu grupei textboxu suvedimas
        /// </summary>
        private void SetResults()
            {
            actCapacityResult.Text = (0.001 * coil.UsageDataFreon.CoilCapacity).ToString("0.0");
            safetyCapacityResult.Text = (coil.UsageDataFreon.CalculatedReserveCapacity).ToString("0.0");
            shrResult.Text = (coil.UsageDataFreon.CoilSHR).ToString("0.00");
            airVolFlowRateResult.Text = (coil.UsageDataFreon.AirVolFlowrate).ToString("0.0");
            airInTempResult.Text = (coil.InputData.AirParametersIn.Temperature.Value).ToString("0.0");
            airInRhResult.Text = (coil.InputData.AirParametersIn.RelHumidity.Value).ToString("0.0");
            airOutTempResult.Text = (coil.InputData.AirParametersOut.Temperature.Value).ToString("0.0");
            airOutRhResult.Text = (coil.InputData.AirParametersOut.RelHumidity.Value).ToString("0.0");
            airVelocityResult.Text = (coil.FreonResults.AirVelocity).ToString("0.0");
            airPdResult.Text = (coil.FreonResults.CalculatedAirWetPressureDrop).ToString("0.0");
            airCondensResult.Text = (coil.UsageDataFreon.CondensateFlowRate).ToString("0.0");
            fluidResult.Text = coil.UsageDataFreon.RefrigerantType.ToString();
            fluidInTempResult.Text = coil.UsageDataFreon.RefrCycle.Point5.Temperature.ToString("0.0");
            fluidOutTempResult.Text = coil.UsageDataFreon.RefrCycle.Point61.Temperature.ToString("0.0");
            fluidFlowRateResult.Text = coil.UsageDataFreon.FreonMassFlowRate.ToString("0.00");
            fluidPdResult.Text = coil.FreonResults.CalculatedFreonPressureDrop.ToString("0.0");
            fluidVelocityResult.Text = coil.FreonResults.FluidVelocity.ToString("0.00");
            resultsExpander.IsEnabled = true;
            resultsExpander.IsExpanded = true;
            coilNomenclature.Text = coil.FreonResults.CoilNomenclature;
            }

        /// <summary>
        /// Tikrina ar uzpildyti visi isnaudojami duomenu laukai
        /// </summary>
        /// <returns></returns>
        private bool IvestuDuomenuTikrinimas()
            {
            bool sketchGroupFilled = IvestuDuomenuTikrinimas(coilSketchGroupBox);
            bool capacitiesGroupFilled = IvestuDuomenuTikrinimas(capacitiesGroupBox);
            bool correctionGroupFilled = IvestuDuomenuTikrinimas(availableCorrectioGroupBox);
            if(CircuitsValue.Visibility == Visibility.Visible && string.IsNullOrEmpty(CircuitsValue.Text))
                {
                string caption = (string)Application.Current.Resources.MergedDictionaries[2]["warning"];
                MessageBox.Show((string)Application.Current.Resources.MergedDictionaries[2]["autoCircuiting"], caption, MessageBoxButton.OK, MessageBoxImage.Warning);
                CircuitsValue.Focus();
                return false;
                }
            return sketchGroupFilled & capacitiesGroupFilled & correctionGroupFilled;
            }

        /// <summary>
        /// Tikrina ar uzpildyti visi isnaudojami duomenu laukai tam tikroje groupboxe
        /// </summary>
        /// <returns></returns>
        private bool IvestuDuomenuTikrinimas(GroupBox container)
            {
            bool neraTusciu = true;
            foreach(TextBox tb in ((Grid)container.Content).Children.OfType<TextBox>())
                neraTusciu = TusciuTextBoxuPaieska(neraTusciu, tb);

            return neraTusciu;
            }

        /// <summary>
        /// Nustato ar tuscias ir pabarveja
        /// </summary>
        private static bool TusciuTextBoxuPaieska(bool neraTusciu, TextBox tb)
            {
            if(string.IsNullOrWhiteSpace(tb.Text) && tb.IsEnabled == true && tb.IsVisible == true)
                {
                tb.Background = Brushes.Red;
                neraTusciu = (!neraTusciu ? false : false);
                }
            else
                tb.ClearValue(Control.BackgroundProperty);
            return neraTusciu;
            }

        /// <summary>
        /// Istraukia konkretu koila is obejkto
        /// </summary>
        private void Schema(string s)
            {
            //to put externally generated xaml into a Viewbox
            Viewbox result = (Viewbox)XamlReader.Load(new XmlTextReader(CoilRes.Resources.GetResource(s)));
            sketch.Child = result;
            _paskaiciuota = true;
            DimensionTyping(result, "d1", coil.FreonCoilDimensions.OverallLength.ToString());
            DimensionTyping(result, "d2", coil.FreonCoilDimensions.BottomFlange.ToString());
            DimensionTyping(result, "d2_2", coil.FreonCoilDimensions.TopFlange.ToString());
            DimensionTyping(result, "d3", coil.FreonCoilDimensions.OverallHeight.ToString());
            DimensionTyping(result, "d4", coil.FreonCoilDimensions.FinnedHeight.ToString());
            DimensionTyping(result, "d5", coil.FreonCoilDimensions.FinnedLength.ToString());
            DimensionTyping(result, "d6", coil.FreonCoilDimensions.FlansasKolektorius.ToString());
            DimensionTyping(result, "d7", coil.FreonCoilDimensions.LeftRightFlange.ToString());
            DimensionTyping(result, "d8", coil.FreonCoilDimensions.CasingDepthTotal.ToString());
            DimensionTyping(result, "d9", coil.FreonCoilDimensions.ConnectionLength.ToString());
            DimensionTyping(result, "d10", coil.FreonCoilDimensions.CasingDepthA.ToString());
            DimensionTyping(result, "d11", coil.FreonCoilDimensions.CasingDepthB.ToString());
            DimensionTyping(result, "d12", coil.FreonCoilDimensions.CasingDepthC.ToString());
            DimensionTyping(result, "d13", coil.FreonCoilDimensions.CasingDepthD.ToString());
            DimensionTyping(result, "d14", coil.FreonCoilDimensions.CasingDepthE.ToString());
            DimensionTyping(result, "d15", coil.FreonCoilDimensions.CasingDepthF.ToString());
            DimensionTyping(result, "d16", coil.FreonCoilDimensions.CasingDepthG.ToString());
            DimensionTyping(result, "d17", coil.FreonCoilDimensions.D17.ToString());
            DimensionTyping(result, "d18", coil.FreonCoilDimensions.D18.ToString());
            DimensionTyping(result, "d19", coil.FreonCoilDimensions.D19.ToString());
            DimensionTyping(result, "d20", coil.FreonCoilDimensions.D20.ToString());
            DimensionTyping(result, "d21", coil.FreonCoilDimensions.D21.ToString());
            DimensionTyping(result, "d22", coil.FreonCoilDimensions.D22.ToString());
            DimensionTyping(result, "d23", coil.FreonCoilDimensions.D23.ToString());

            DimensionTyping(result, "id", "");
            DimensionTyping(result, "dFlanges", coil.FreonCoilDimensions.CasingDepthWithFlanges.ToString());
            if(!coil.UsageData.UseFlanges)
                {
                Canvas clip = (Canvas)result.FindName("Clip");
                foreach(Path path in clip.Children.OfType<Path>())
                    {
                    if(path.Uid == "flange")
                        {
                        path.Visibility = Visibility.Hidden;
                        }
                    }
                //hide the text
                DimensionTyping(result, "dFlanges", "");
                }
            }

        /// <summary>
        /// Išsitrina koilo skeičio rezultatus ekrane, jeigu naujame skeiče kodas nesutampa su senuoju
        /// </summary>
        /// <param name="s"></param>
        private void SchemaClear(string s)
            {
            if(sketch == null) return;
            if(coilNomenclature != null) coilNomenclature.Text = "";
            try
                {
                Viewbox result = (Viewbox)XamlReader.Load(new XmlTextReader(CoilRes.Resources.GetResource(s)));
                sketch.Child = result;
                DimensionTyping(result, "d1", "");
                DimensionTyping(result, "d2", "");
                DimensionTyping(result, "d2_2", "");
                DimensionTyping(result, "d3", "");
                DimensionTyping(result, "d4", "");
                DimensionTyping(result, "d5", "");
                DimensionTyping(result, "d6", "");
                DimensionTyping(result, "d7", "");
                DimensionTyping(result, "d8", "");
                DimensionTyping(result, "d9", "");
                DimensionTyping(result, "d10", "");
                DimensionTyping(result, "d11", "");
                DimensionTyping(result, "d12", "");
                DimensionTyping(result, "d13", "");
                DimensionTyping(result, "d14", "");
                DimensionTyping(result, "d15", "");
                DimensionTyping(result, "d16", "");
                DimensionTyping(result, "d17", "");
                DimensionTyping(result, "d18", "");
                DimensionTyping(result, "d19", "");
                DimensionTyping(result, "d20", "");
                DimensionTyping(result, "d21", "");
                DimensionTyping(result, "d22", "");
                DimensionTyping(result, "d23", "");
                DimensionTyping(result, "id", "");
                DimensionTyping(result, "dFlanges", "");
                if(flanges.SelectedItem == flangesNo)
                    {
                    Canvas clip = (Canvas)result.FindName("Clip");
                    foreach(Path path in clip.Children.OfType<Path>())
                        {
                        if(path.Uid == "flange")
                            {
                            path.Visibility = Visibility.Hidden;
                            }
                        }
                    }
                }
            catch(Exception)
                {
                }
            }

        public Viewbox KoiloKodasOutside(string s)
            {
            //to put externally generated xaml into a Viewbox
            Viewbox result = (Viewbox)XamlReader.Load(new XmlTextReader(CoilRes.Resources.GetResource(s)));
            DimensionTyping(result, "d1", coil.FreonCoilDimensions.OverallLength.ToString());
            DimensionTyping(result, "d2", coil.FreonCoilDimensions.BottomFlange.ToString());
            DimensionTyping(result, "d2_2", coil.FreonCoilDimensions.TopFlange.ToString());
            DimensionTyping(result, "d3", coil.FreonCoilDimensions.OverallHeight.ToString());
            DimensionTyping(result, "d4", coil.FreonCoilDimensions.FinnedHeight.ToString());
            DimensionTyping(result, "d5", coil.FreonCoilDimensions.FinnedLength.ToString());
            DimensionTyping(result, "d6", coil.FreonCoilDimensions.FlansasKolektorius.ToString());
            DimensionTyping(result, "d7", coil.FreonCoilDimensions.LeftRightFlange.ToString());
            DimensionTyping(result, "d8", coil.FreonCoilDimensions.CasingDepthTotal.ToString());
            DimensionTyping(result, "d9", coil.FreonCoilDimensions.ConnectionLength.ToString());
            DimensionTyping(result, "d10", coil.FreonCoilDimensions.CasingDepthA.ToString());
            DimensionTyping(result, "d11", coil.FreonCoilDimensions.CasingDepthB.ToString());
            DimensionTyping(result, "d12", coil.FreonCoilDimensions.CasingDepthC.ToString());
            DimensionTyping(result, "d13", coil.FreonCoilDimensions.CasingDepthD.ToString());
            DimensionTyping(result, "d14", coil.FreonCoilDimensions.CasingDepthE.ToString());
            DimensionTyping(result, "d15", coil.FreonCoilDimensions.CasingDepthF.ToString());
            DimensionTyping(result, "d16", coil.FreonCoilDimensions.CasingDepthG.ToString());
            DimensionTyping(result, "d17", coil.FreonCoilDimensions.D17.ToString());
            DimensionTyping(result, "d18", coil.FreonCoilDimensions.D18.ToString());
            DimensionTyping(result, "d19", coil.FreonCoilDimensions.D19.ToString());
            DimensionTyping(result, "d20", coil.FreonCoilDimensions.D20.ToString());
            DimensionTyping(result, "d21", coil.FreonCoilDimensions.D21.ToString());
            DimensionTyping(result, "d22", coil.FreonCoilDimensions.D22.ToString());
            DimensionTyping(result, "d23", coil.FreonCoilDimensions.D23.ToString());

            DimensionTyping(result, "id", "");
            DimensionTyping(result, "dFlanges", coil.FreonCoilDimensions.CasingDepthWithFlanges.ToString());
            
            Canvas clip = (Canvas)result.FindName("Clip");
            foreach(Path path in clip.Children.OfType<Path>())
                {
                path.Stroke = Brushes.Black;
                }
            if(!coil.UsageData.UseFlanges)
                {
                foreach(Path path in clip.Children.OfType<Path>())
                    {
                    if(path.Uid == "flange")
                        {
                        path.Visibility = Visibility.Hidden;
                        }
                    }
                //hide the text
                DimensionTyping(result, "dFlanges", "");
                }

            return result;
            }


        /// <summary>
        /// Pakeicia TextBlock viduj nurodytus tageus (d1 ir t.t.) tekstu
        /// </summary>
        /// <param name="result"></param>
        /// <param name="textBlockName"></param>
        /// <param name="newText"></param>
        private static void DimensionTyping(Viewbox result, string textBlockName, string newText)
            {
            if(newText == "0")
                newText = "";

            TextBlock block = (TextBlock)result.FindName(textBlockName);
            if(block != null)
                {
                Run replacementText = new Run(newText);
                block.Inlines.Clear();
                block.Inlines.Add(replacementText);
                }
            }

        private void Window_KeyDown(object sender, KeyEventArgs e)
            {
            _easter += e.Key.ToString();
            string magicCode = "TRALIWALI";
            if(_easter.Length > magicCode.Length)
                {
                _easter = string.Empty;
                return;
                }
            if(_easter != magicCode.Substring(0, _easter.Length))
                {
                _easter = string.Empty;
                return;
                }
            if(_easter == magicCode)
                {
                _easter = string.Empty;
                NotificationWindow notif = new NotificationWindow("a", "egg");
                notif.Show();
                }
            }

        private void CasingDepth_SelectionChanged(object sender, SelectionChangedEventArgs e)
            {
            if(casingDepthValue != null)
                {
                if(casingDepth.SelectedItem == standardDepth)
                    {
                    casingDepthValue.Text = (string)Application.Current.Resources.MergedDictionaries[2]["standard"];
                    casingDepthValue.IsEnabled = false;
                    }

                if(casingDepth.SelectedItem == customDepth)
                    {
                    numericTextBox.TextBoxMaskBehavior.SetMask(casingDepthValue, numericTextBox.MaskType.Integer);
                    casingDepthValue.Text = "";
                    casingDepthValue.IsEnabled = true;
                    }
                }
            }

        private void Window_Loaded(object sender, RoutedEventArgs e)
            {
            coilLengthValue.Focus();
            }

        private void CoilTypeValue_SelectionChanged(object sender, SelectionChangedEventArgs e)
            {
            if(inspectSide == null)
                return;
            if(coilTypeValue.SelectedItem == DXM1CWT || coilTypeValue.SelectedItem == DXM1CDE)
                {
                topbottomFlangeValue.IsEnabled = false;
                }
            else if(coilTypeValue.SelectedItem == DXM1CasingHousing)
                {
                topbottomFlangeValue.IsEnabled = false;
                topbottomFlangeValue.SelectedValue = 40;
                }
            else if(coilHeightType.SelectedItem == finnedHeight)
                {
                topbottomFlangeValue.IsEnabled = true;
                topbottomFlangeValue.SelectedIndex = 2;

                }
            if(coilTypeValue.SelectedItem == DXM1 || coilTypeValue.SelectedItem == DXM1CWT || coilTypeValue.SelectedItem == DXM1CDE || coilTypeValue.SelectedItem == DXM1CasingHousing)
                {
                (circuitsConfiguration.Items[1] as ComboBoxItem).IsEnabled = true;
                (circuitsConfiguration.Items[3] as ComboBoxItem).IsEnabled = true;
                (circuitsConfiguration.Items[4] as ComboBoxItem).IsEnabled = true;
                }
            else if(coilTypeValue.SelectedItem == DXM3)
                {
                (circuitsConfiguration.Items[1] as ComboBoxItem).IsEnabled = false;
                (circuitsConfiguration.Items[3] as ComboBoxItem).IsEnabled = false;
                (circuitsConfiguration.Items[4] as ComboBoxItem).IsEnabled = false;
                }
            else if(coilTypeValue.SelectedItem == DXM4 || coilTypeValue.SelectedItem == DXM5)
                {
                (circuitsConfiguration.Items[1] as ComboBoxItem).IsEnabled = true;
                (circuitsConfiguration.Items[3] as ComboBoxItem).IsEnabled = true;
                (circuitsConfiguration.Items[4] as ComboBoxItem).IsEnabled = false;

                }

            if(coilTypeValue.SelectedItem == DXM1CasingHousing)
                {
                flanges.IsEnabled = false;
                flanges.SelectedItem = flangesYes;
                }
            else
                {
                if(flanges.IsEnabled == false)
                    {
                    flanges.IsEnabled = true;
                    flanges.SelectedItem = flangesNo;
                    }
                }
            string sketch_code = SketchCode();
            SchemaClear(sketch_code);
            }

        private void Sketch_Loaded(object sender, RoutedEventArgs e)
            {
            if(!_paskaiciuota)
                {
                string sketch_code = SketchCode();
                SchemaClear(sketch_code);
                }
            }

        private string SketchCode()
            {
            StringBuilder str = new StringBuilder();
            str.Append("dx");
            str.Append("-");
            if(coilTypeValue.SelectedItem == DXM1 || coilTypeValue.SelectedItem == DXM1CDE || coilTypeValue.SelectedItem == DXM1CWT || coilTypeValue.SelectedItem == DXM1CasingHousing)
                {
                str.Append("m1");
                }
            else if(coilTypeValue.SelectedItem == DXM2)
                {
                str.Append("m2");
                }
            else if(coilTypeValue.SelectedItem == DXM3)
                {
                str.Append("m3");
                }
            else if(coilTypeValue.SelectedItem == DXM4)
                {
                str.Append("m4");
                }
            else if(coilTypeValue.SelectedItem == DXM5)
                {
                str.Append("m5");
                }
            str.Append("-");
            if(coilTypeValue.SelectedItem == DXM1CWT)
                {
                str.Append("cwt");
                }
            else if(coilTypeValue.SelectedItem == DXM1CDE)
                {
                str.Append("cde");
                }
            else
                str.Append("cxx");
            str.Append("-");
            switch(circuitsConfiguration.SelectedIndex)
                {
                case 0:
                    str.Append("1step-rc");
                    break;
                case 1:
                    str.Append("2steps-il");
                    break;
                case 2:
                    str.Append("2steps-fc");
                    break;
                case 3:
                    str.Append("3steps-il");
                    break;
                case 4:
                    str.Append("4steps-mc");
                    break;
                case 5:
                    str.Append("6steps-mc");
                    break;
                default:
                    break;
                }
            str.Append("-");
            if(inspectSide.SelectedItem == is1)
                {
                str.Append("is1");
                }
            else if(inspectSide.SelectedItem == is2)
                {
                str.Append("is2");
                }
            return str.ToString();
            }

        private void AvailableCircuitCalc()
            {
            if(noOfCircuitsPD.SelectedIndex == 0 || noOfCircuitsPD.SelectedIndex == 1) return;
            if(coilHeightValue == null) return;
            if(string.IsNullOrEmpty(coilHeightValue.Text) || string.IsNullOrEmpty(airOutlTempCapacityRowsValue.Text))
                {
                CircuitsValue.ItemsSource = new List<int>();
                return;
                }
            if(outletParameter.SelectedIndex != 2)
                {
                CircuitsValue.ItemsSource = new List<int>();
                return;
                }

            int number_of_rows = int.Parse(airOutlTempCapacityRowsValue.Text);
            int coil_type = coilTypeValue.SelectedIndex;
            int coil_height_type = coilHeightType.SelectedIndex;
            int coil_hieght;
            int step;
            int tube_rows;

            coil_hieght = int.Parse(coilHeightValue.Text);
            int.TryParse(topbottomFlangeValue.Text, out step);
            int[] standardHeights = new int[] { 180, 210, 240, 270, 300, 330, 360, 390, 420, 450, 480, 510, 540, 570, 600, 630, 660, 690, 720, 750, 780, 810, 840, 870, 900, 930, 960, 990, 1020, 1050, 1080, 1110, 1140, 1170, 1200, 1230, 1260, 1290, 1320, 1350, 1380, 1410, 1440, 1470, 1500, 1530, 1560, 1590 };
            int row_distance = standardHeights[1] - standardHeights[0];
            if(step == 0)
                step = CoilDimensions.GetFlangeSelected(coil_hieght, standardHeights);
            if((coil_type == (int)CoilType.M1_CWT) || (coil_type == (int)CoilType.M1_CDE) || (coil_type == (int)CoilType.M1_CH))
                step = 40;
            if(coil_height_type == 0)
                {
                tube_rows = CoilDimensions.GetFinnedHeight(CoilDimensions.GetOverallHeightSelected(coil_hieght, standardHeights), step, step) / row_distance;
                }
            else
                {
                tube_rows = CoilDimensions.GetFinnedHeight(coil_hieght, standardHeights) / row_distance;
                }
            int stepN = 1;
            switch(circuitsConfiguration.SelectedIndex)
                {
                case 0:
                    stepN = 1;
                    break;
                case 1:
                case 2:
                    stepN = 2;
                    break;
                case 3:
                    stepN = 3;
                    break;
                case 4:
                    stepN = 4;
                    break;
                case 5:
                    stepN = 6;
                    break;
                }
            int[] hydraulic_circuits = CommonCoilCalculation.HydraulicCircuits(number_of_rows, tube_rows, 2 * stepN);
            if(hydraulic_circuits.Length == 0)
                {
                CircuitsValue.ItemsSource = new List<int>();
                CircuitsValue.IsEditable = true;
                string caption = (string)Application.Current.Resources.MergedDictionaries[2]["warning"];
                MessageBox.Show((string)Application.Current.Resources.MergedDictionaries[2]["autoCircuiting"], caption, MessageBoxButton.OK, MessageBoxImage.Warning);
                CircuitsValue.Focus();
                return;
                }

            CircuitsValue.ItemsSource = hydraulic_circuits;
            CircuitsValue.SelectedIndex = 0;
            CircuitsValue.IsEditable = false;
            }

        private void NoOfCircuitsValue_PreviewTextInput(object sender, TextCompositionEventArgs e)
            {
            Regex regex = new Regex("[^0-9]+"); //regex that matches disallowed text
            if(regex.IsMatch(e.Text))
                e.Handled = regex.IsMatch(e.Text);
            }

        private void OutletParameter_SelectionChanged(object sender, SelectionChangedEventArgs e)
            {
            if(airOutlTempCapacityRowsValue == null)
                return;
            if(outletParameter.SelectedIndex == 0)
                {
                ComboBoxItem temp = (ComboBoxItem)circByCapacityMode.Items[1];
                circByCapacityMode.SelectedIndex = 0;
                temp.IsEnabled = false;
                numericTextBox.TextBoxMaskBehavior.SetMinimumValue(airOutlTempCapacityRowsValue, -40);
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(airOutlTempCapacityRowsValue, 60);
                numericTextBox.TextBoxMaskBehavior.SetMask(airOutlTempCapacityRowsValue, numericTextBox.MaskType.Decimal);
                if(noOfCircuitsPD.SelectedIndex == 2) noOfCircuitsPD.SelectedIndex = 0;
                CircuitsValue.Visibility = Visibility.Hidden;
                PD_V_Value.Visibility = Visibility.Visible;
                comboBoxItemManual.IsEnabled = false;
                circByCapacityMode.SelectedIndex = 0;
                }

            else if(outletParameter.SelectedIndex == 1)
                {
                ((ComboBoxItem)circByCapacityMode.Items[1]).IsEnabled = true;
                numericTextBox.TextBoxMaskBehavior.SetMinimumValue(airOutlTempCapacityRowsValue, 0);
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(airOutlTempCapacityRowsValue, 3000);
                numericTextBox.TextBoxMaskBehavior.SetMask(airOutlTempCapacityRowsValue, numericTextBox.MaskType.Decimal);
                if(noOfCircuitsPD.SelectedIndex == 2) noOfCircuitsPD.SelectedIndex = 0;
                CircuitsValue.Visibility = Visibility.Hidden;
                PD_V_Value.Visibility = Visibility.Visible;
                comboBoxItemManual.IsEnabled = true;
                }
            else if(outletParameter.SelectedIndex == 2)
                {
                ComboBoxItem temp = (ComboBoxItem)circByCapacityMode.Items[1];
                circByCapacityMode.SelectedIndex = 0;
                temp.IsEnabled = false;
                numericTextBox.TextBoxMaskBehavior.SetMinimumValue(airOutlTempCapacityRowsValue, 1);
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(airOutlTempCapacityRowsValue, 12);
                numericTextBox.TextBoxMaskBehavior.SetMask(airOutlTempCapacityRowsValue, numericTextBox.MaskType.Integer);
                noOfCircuitsPD.SelectedIndex = 2;
                CircuitsValue.Visibility = Visibility.Visible;
                PD_V_Value.Visibility = Visibility.Hidden;
                }
            AvailableCircuitCalc();
            }

        private void OnKeyDownHandlerDecimal(object sender, KeyEventArgs e)
            {

            }

        private TextBox FindTextBox(DependencyObject d)
            {
            TextBox tb = d as TextBox;
            if(d != null && tb == null)
                {
                for(int i = 0, count = VisualTreeHelper.GetChildrenCount(d); i < count; ++i)
                    {
                    tb = FindTextBox(VisualTreeHelper.GetChild(d, i));
                    if(tb != null)
                        break;
                    }
                }
            return tb;
            }

        private void NoOfRowsValue_SelectionChanged(object sender, SelectionChangedEventArgs e)
            {
            AvailableCircuitCalc();
            }

        private void NoOfCircuitsPD_SelectionChanged(object sender, SelectionChangedEventArgs e)
            {
            if(CircuitsValue == null || outletParameter == null)
                return;
            if(noOfCircuitsPD.SelectedIndex == 0)
                {
                CircuitsValue.Visibility = Visibility.Hidden;
                PD_V_Value.Visibility = Visibility.Visible;
                if(outletParameter.SelectedIndex == 2)
                    outletParameter.SelectedIndex = 0;

                }
            if(noOfCircuitsPD.SelectedIndex == 1)
                {
                CircuitsValue.Visibility = Visibility.Hidden;
                PD_V_Value.Visibility = Visibility.Visible;
                if(outletParameter.SelectedIndex == 2)
                    outletParameter.SelectedIndex = 0;
                }
            if(noOfCircuitsPD.SelectedIndex == 2)
                {
                CircuitsValue.Visibility = Visibility.Visible;
                PD_V_Value.Visibility = Visibility.Hidden;
                AvailableCircuitCalc();
                outletParameter.SelectedIndex = 2;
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

        private void Help_Click(object sender, RoutedEventArgs e)
            {
            Process.Start("manual.pdf");
            }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
            {
            base.OnMouseLeftButtonDown(e);

            if(e.ButtonState == MouseButtonState.Pressed)
                DragMove();
            }

        private void Window_Closed(object sender, EventArgs e)
            {
            IssaugomFaila(AppDomain.CurrentDomain.BaseDirectory + "last/ec.acoil");
            }

        #region Report Generator

        /// <summary>
        /// Builds the report document and prepares the report window for it
        /// </summary>
        private void SetDocument()
            {
            #region Header

            FileStream fs = new FileStream(AppDomain.CurrentDomain.BaseDirectory + "settings.xml", FileMode.Open, FileAccess.Read, FileShare.None);
            string str = new StreamReader(fs).ReadToEnd();
            fs.Close();
            XmlDocument settingsXml = new XmlDocument();
            settingsXml.LoadXml(str);
            XmlNode currNodeName = settingsXml["root"]["report"]["name"]["value"];
            XmlNode currNodeNotes = settingsXml["root"]["report"]["notes"]["value"];
            XmlNode currNodeOffer = settingsXml["root"]["report"]["offer"]["value"];
            XmlNode currNodeReference = settingsXml["root"]["report"]["reference"]["value"];

            if (string.IsNullOrWhiteSpace(currNodeName.InnerText))
                {
                currNodeName.InnerText = Environment.UserName;
                }
            ResourceDictionary rd = Application.Current.Resources.MergedDictionaries[2];
                    
            #endregion
            
            Package dPackage = Package.Open(new MemoryStream(), FileMode.Create, FileAccess.ReadWrite);
            // Server-relative URI used to identify the package when it is added
            // to the PackageStore.
            Uri docUriPackage = new Uri("pack://InMemoryDocument.xps");
        try
            {
            //removing package before creating document flow to window
            PackageStore.RemovePackage(docUriPackage);
            }
        catch(Exception)
            {
            throw;
            }
            // Add the Package to the Package Store.
            PackageStore.AddPackage(docUriPackage, dPackage);
            // Create an XpsDocument out of the Package
            XpsDocument doc = new XpsDocument(dPackage, CompressionOption.Fast, docUriPackage.AbsoluteUri);
            // Create the XpsDocumentWriter using the doc
            XpsDocumentWriter xdw = XpsDocument.CreateXpsDocumentWriter(doc);
            // A4 page size in WPF units
            FlowDocument = new FlowDocument() {PageWidth = 793.7007874015748, PageHeight = 1122.51968503937 };
            #region Table
            FlowDocument.ColumnWidth = FlowDocument.PageWidth;
            FlowDocument.PagePadding = new Thickness(67.2, 78.2, 67.2, 40);

            //First table for the whole program
            //The font and size is set in constructor once for the entire document
            int fontSize = 12;
            FontFamily font = new FontFamily("Calibri, Times New Roman");
            Table tForAll = new Table() { Margin = new Thickness(0, 5, 0, 0), FontFamily = font, FontSize = fontSize, CellSpacing = 0 };
            for(int ix = 0; ix < 7; ix++)
                {
                tForAll.Columns.Add(new TableColumn()); //Adding columns to table tForAll
                }
            tForAll.Columns[0].Width = new GridLength(85); //First Column width
            tForAll.Columns[1].Width = new GridLength(110);
            tForAll.Columns[2].Width = new GridLength(85);
            tForAll.Columns[3].Width = new GridLength(200);
            tForAll.Columns[4].Width = new GridLength(100);
            tForAll.Columns[5].Width = new GridLength(60);
            tForAll.Columns[6].Width = new GridLength(40);

            tForAll.RowGroups.Add(new TableRowGroup()); //Creating a Row Group (combining rows in a group, creates additional head rows)
            /*--- HEADER1 ---*/
            tForAll.RowGroups[0].Rows.Add(new TableRow());
            TableRow tableRow = tForAll.RowGroups[0].Rows[tForAll.RowGroups[0].Rows.Count - 1]; //get last row (currently created)

            tableRow.Cells.Add(new TableCell(new Paragraph(new Run($"{rd["repDate"].ToString()}"))));
            tableRow.Cells[0].Name = "repDate";
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run($"{DateTime.Today.ToShortDateString()}"))));
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run($"{rd["repReference"].ToString()}"))));
            tableRow.Cells[2].Name = "repReference";
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run($"{coil.FreonResults.AccountingCode}"))));
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run($"{rd["repPrice"].ToString()}"))));
            tableRow.Cells[4].Name = "repPrice";
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run($"{Math.Round(RalneTec.Properties.Settings.Default.PrimeCost, 2, MidpointRounding.AwayFromZero)}"))));
                if(RalneTec.Properties.Settings.Default.PriceKoef == 0)
                    {
                    tableRow.Cells[5].Blocks.Clear();
                    }
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run($"{rd["repEuro"].ToString()}"))));
            tableRow.Cells[6].Name = "repEuro";

            /*--- HEADER2 ---*/
            tForAll.RowGroups[0].Rows.Add(new TableRow());
            tableRow = tForAll.RowGroups[0].Rows[tForAll.RowGroups[0].Rows.Count - 1]; //get last row (currently created)
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run($"{rd["repOffer"].ToString()}"))));
            tableRow.Cells[0].Name = "repOffer";
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run($"{currNodeOffer.InnerText}"))));
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run($"{rd["repSelectionNo"].ToString()}"))));
            tableRow.Cells[2].Name = "repSelectionNo";
            string procPridetas = "";
            switch (RalneTec.Properties.Settings.Default.CalcLevel)
                {
                case (int)CalculationLevel.PreSelection:
                    procPridetas = "p";
                break;
                case (int)CalculationLevel.Selection:
                    procPridetas = "s";
                break;
                default:
                break;
                }
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run($"{ procPridetas + RalneTec.Properties.Settings.Default.ReferenceNo.ToString("00000")}"))));
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run($"{rd["repDiscount"].ToString()}"))));
            tableRow.Cells[4].Name = "repDiscount";
            tableRow.Cells[4].FontWeight = FontWeights.DemiBold;
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run($"{RalneTec.Properties.Settings.Default.Discount.ToString()}"))));
                if(RalneTec.Properties.Settings.Default.PriceKoef == 0)
                    {
                    tableRow.Cells[5].Blocks.Clear();
                    }
            tableRow.Cells[5].FontWeight = FontWeights.DemiBold;
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run($"[%]"))));
            tableRow.Cells[6].FontWeight = FontWeights.DemiBold;
            /*--- HEADER3 ---*/
            tForAll.RowGroups[0].Rows.Add(new TableRow());
            tableRow = tForAll.RowGroups[0].Rows[tForAll.RowGroups[0].Rows.Count - 1]; //get last row (currently created)
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run($"{rd["repWorkOut"].ToString()}"))));
            tableRow.Cells[0].Name = "repWorkOut";
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run($"{currNodeName.InnerText}"))));
            tableRow.Cells.Add(new TableCell());
            tableRow.Cells[2].ColumnSpan = 2;
           
            if(coil.CoilDimensions.CoilType == CoilType.M1_CWT && coil.FreonResults.AirVelocity > 2.2 && coil.UsageData.UseFlanges == false)
                {
                tableRow.Cells[2].Blocks.Add(new Paragraph(new Run($"{rd["warnDropElimAndInsulation"].ToString()}")));
                tableRow.Cells[2].Name = "warnDropElimAndInsulation";
                tableRow.Cells[2].FontStyle = FontStyles.Italic;
                tableRow.Cells[2].TextAlignment = TextAlignment.Left;
                }
            else if(coil.CoilDimensions.CoilType != CoilType.M1_CDE && coil.FreonResults.AirVelocity > 2.2 && coil.UsageData.UseFlanges == true)
                {
                tableRow.Cells[2].Blocks.Add(new Paragraph(new Run($"{rd["warnDropElimAndSealing"].ToString()}")));
                tableRow.Cells[2].Name = "warnDropElimAndSealing";
                tableRow.Cells[2].FontStyle = FontStyles.Italic;
                tableRow.Cells[2].TextAlignment = TextAlignment.Left;
                }
            else if(coil.CoilDimensions.CoilType != CoilType.M1_CDE && coil.FreonResults.AirVelocity > 2.2 && coil.UsageData.UseFlanges == false)
                {
                tableRow.Cells[2].Blocks.Add(new Paragraph(new Run($"{rd["warnDropElim"].ToString()}")));
                tableRow.Cells[2].Name = "warnDropElim";
                tableRow.Cells[2].FontStyle = FontStyles.Italic;
                }
            else if(coil.CoilDimensions.CoilType == CoilType.M1_CDE || coil.CoilDimensions.CoilType == CoilType.M1_CWT)
                {
                tableRow.Cells[2].Blocks.Add(new Paragraph(new Run($"{rd["repNoteInsulationCW"].ToString()}")));
                tableRow.Cells[2].Name = "repNoteInsulationCW";
                tableRow.Cells[2].FontStyle = FontStyles.Italic;
                }
            else if(coil.CoilDimensions.CoilType != CoilType.M1_CDE && coil.UsageData.UseFlanges == true)
                {
                tableRow.Cells[2].Blocks.Add(new Paragraph(new Run($"{rd["warnSealing"].ToString()}")));
                tableRow.Cells[2].Name = "warnSealing";
                tableRow.Cells[2].FontStyle = FontStyles.Italic;
                }
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run($"{rd["repPrice"].ToString()}"))));
            tableRow.Cells[3].Name = "repPrice";
            tableRow.Cells[3].FontWeight = FontWeights.DemiBold;
            double price = RalneTec.Properties.Settings.Default.PrimeCost * 0.01 * (100 - RalneTec.Properties.Settings.Default.Discount);
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run($"{Math.Round(price, 2, MidpointRounding.AwayFromZero)}"))));
                if(RalneTec.Properties.Settings.Default.PriceKoef == 0)
                    {
                    tableRow.Cells[4].Blocks.Clear();
                    }
            tableRow.Cells[4].FontWeight = FontWeights.DemiBold;
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run($"{rd["repEuro"].ToString()}"))));
            tableRow.Cells[5].Name = "repEuro";
            tableRow.Cells[5].FontWeight = FontWeights.DemiBold;

            if (settingsXml["root"]["report"]["showPrice"].InnerText.ToLower() != "yes")
                {
                tForAll.RowGroups[0].Rows[0].Cells[5].Blocks.Clear();
                tForAll.RowGroups[0].Rows[1].Cells[5].Blocks.Clear();
                tForAll.RowGroups[0].Rows[2].Cells[4].Blocks.Clear();
                }

            Table tForAll2 = new Table() { Margin = new Thickness(0, 0, 0, 0), FontFamily = font, FontSize = fontSize, CellSpacing = 5 };
            for(int ix = 0; ix < 5; ix++)
                {
                tForAll2.Columns.Add(new TableColumn()); //Adding columns to table tForAll2
                }
            tForAll2.Columns[0].Width = new GridLength(110); //First Column width
            tForAll2.Columns[1].Width = new GridLength(245);
            tForAll2.Columns[2].Width = new GridLength(100);
            tForAll2.Columns[3].Width = new GridLength(90);
            tForAll2.Columns[4].Width = new GridLength(95);
            tForAll2.RowGroups.Add(new TableRowGroup()); //Creating a Row Group (combining rows in a group, creates additional head rows)

            tForAll2.RowGroups[0].Rows.Add(new TableRow());
            tableRow = tForAll2.RowGroups[0].Rows[0];
            tableRow.FontWeight = FontWeights.DemiBold;
            tableRow.Cells.Add(new TableCell());
            tableRow.Cells[0].ColumnSpan = 2;
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run($"{rd["repHeating"].ToString()}"))));
            tableRow.Cells[1].Name = "repHeating";
            tableRow.Cells[1].TextAlignment = TextAlignment.Right;   
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run($"{rd["repCooling"].ToString()}"))));
            tableRow.Cells[2].Name = "repCooling";
            tableRow.Cells[2].TextAlignment = TextAlignment.Right;

            tForAll2.RowGroups[0].Rows.Add(new TableRow());
            tableRow = tForAll2.RowGroups[0].Rows[1];
            tableRow.FontWeight = FontWeights.DemiBold;
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run($"{rd["repAir"].ToString()}"))));
            tableRow.Cells[0].Name = "repAir";
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run($"{rd["repActCapacity"].ToString()}"))));
            tableRow.Cells[1].Name = "repActCapacity";
            tableRow.Cells.Add(new TableCell());
            tableRow.Cells.Add(new TableCell());
            tableRow.Cells[3].Blocks.Add(new Paragraph(new Run($"{Math.Round(0.001 * coil.UsageDataFreon.CoilCapacity, 1, MidpointRounding.AwayFromZero)}")));
            tableRow.Cells[3].TextAlignment = TextAlignment.Right;
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run($"{rd["repkW"].ToString()}"))));
            tableRow.Cells[4].Name = "repkW";

            tForAll2.RowGroups[0].Rows.Add(new TableRow());
            tableRow = tForAll2.RowGroups[0].Rows[2];
            tableRow.Cells.Add(new TableCell());
            tableRow.Cells[0].RowSpan = 10;
            tableRow.Cells.Add(new TableCell());
            tableRow.Cells[1].Blocks.Add(new Paragraph(new Run($"{rd["repSafetySurfCapacity"].ToString()}")));
            tableRow.Cells[1].Name = "repSafetySurfCapacity";

                tableRow.Cells.Add(new TableCell());
            tableRow.Cells.Add(new TableCell());
            tableRow.Cells[3].Blocks.Add(new Paragraph(new Run($"{Math.Round(coil.UsageDataFreon.CalculatedReserveSurface, 1, MidpointRounding.AwayFromZero)} / {Math.Round(coil.UsageDataFreon.CalculatedReserveCapacity, 1, MidpointRounding.AwayFromZero)}")));
            tableRow.Cells[3].TextAlignment = TextAlignment.Right;
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run($"[%]"))));

            tForAll2.RowGroups[0].Rows.Add(new TableRow());
            tableRow = tForAll2.RowGroups[0].Rows[3];
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run($"{rd["repShr"].ToString()}"))));
            tableRow.Cells[0].Name = "repShr";
            tableRow.Cells.Add(new TableCell());
            tableRow.Cells.Add(new TableCell());
            tableRow.Cells[2].Blocks.Add(new Paragraph(new Run($"{Math.Round(coil.UsageDataFreon.CoilSHR, 2, MidpointRounding.AwayFromZero)}")));
            tableRow.Cells[2].TextAlignment = TextAlignment.Right;
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run($""))));

            tForAll2.RowGroups[0].Rows.Add(new TableRow());
            tableRow = tForAll2.RowGroups[0].Rows[4];
            tableRow.FontWeight = FontWeights.DemiBold;
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run($"{rd["repAirFlowRate"].ToString()}"))));
            tableRow.Cells[0].Name = "repAirFlowRate";
            tableRow.Cells.Add(new TableCell());
            tableRow.Cells.Add(new TableCell());
            tableRow.Cells[2].Blocks.Add(new Paragraph(new Run($"{Math.Round(coil.UsageDataFreon.AirVolFlowrate, 0, MidpointRounding.AwayFromZero)}")));
            tableRow.Cells[2].TextAlignment = TextAlignment.Right;
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run($"{rd["repAirFlowDimens"].ToString()}"))));
            tableRow.Cells[3].Name = "repAirFlowDimens";

            tForAll2.RowGroups[0].Rows.Add(new TableRow());
            tableRow = tForAll2.RowGroups[0].Rows[5];
            tableRow.FontWeight = FontWeights.DemiBold;
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run($"{rd["repInletTemp"].ToString()}"))));
            tableRow.Cells[0].Name = "repInletTemp";
            tableRow.Cells.Add(new TableCell());
            tableRow.Cells.Add(new TableCell());
            tableRow.Cells[2].Blocks.Add(new Paragraph(new Run($"{Math.Round(coil.InputData.AirParametersIn.Temperature.Value, 1, MidpointRounding.AwayFromZero)}")));
            tableRow.Cells[2].TextAlignment = TextAlignment.Right;
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run($"[°C]"))));

            tForAll2.RowGroups[0].Rows.Add(new TableRow());
            tableRow = tForAll2.RowGroups[0].Rows[6];
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run($"{rd["repInletRh"].ToString()}"))));
            tableRow.Cells[0].Name = "repInletRh";
            tableRow.Cells.Add(new TableCell());
            tableRow.Cells.Add(new TableCell());
            tableRow.Cells[2].Blocks.Add(new Paragraph(new Run($"{Math.Round(coil.InputData.AirParametersIn.RelHumidity.Value, 1, MidpointRounding.AwayFromZero)}")));
            tableRow.Cells[2].TextAlignment = TextAlignment.Right;
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run($"[%]"))));

            tForAll2.RowGroups[0].Rows.Add(new TableRow());
            tableRow = tForAll2.RowGroups[0].Rows[7];
            tableRow.FontWeight = FontWeights.DemiBold;
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run($"{rd["repOutletTemp"].ToString()}"))));
            tableRow.Cells[0].Name = "repOutletTemp";
            tableRow.Cells.Add(new TableCell());
            tableRow.Cells.Add(new TableCell());
            tableRow.Cells[2].Blocks.Add(new Paragraph(new Run($"{Math.Round(coil.InputData.AirParametersOut.Temperature.Value, 1, MidpointRounding.AwayFromZero)}")));
            tableRow.Cells[2].TextAlignment = TextAlignment.Right;
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run($"[°C]"))));

            tForAll2.RowGroups[0].Rows.Add(new TableRow());
            tableRow = tForAll2.RowGroups[0].Rows[8];
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run($"{rd["repOutletRh"].ToString()}"))));
            tableRow.Cells[0].Name = "repOutletRh";
            tableRow.Cells.Add(new TableCell());
            tableRow.Cells.Add(new TableCell());
            tableRow.Cells[2].Blocks.Add(new Paragraph(new Run($"{Math.Round(coil.InputData.AirParametersOut.RelHumidity.Value, 1, MidpointRounding.AwayFromZero)}")));
            tableRow.Cells[2].TextAlignment = TextAlignment.Right;
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run($"[%]"))));

            tForAll2.RowGroups[0].Rows.Add(new TableRow());
            tableRow = tForAll2.RowGroups[0].Rows[9];
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run($"{rd["repActAirVel"].ToString()}"))));
            tableRow.Cells[0].Name = "repActAirVel";
            tableRow.Cells.Add(new TableCell());
            tableRow.Cells.Add(new TableCell());
            tableRow.Cells[2].Blocks.Add(new Paragraph(new Run($"{Math.Round(coil.FreonResults.AirVelocity, 1, MidpointRounding.AwayFromZero)}")));
            tableRow.Cells[2].TextAlignment = TextAlignment.Right;
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run($"{rd["repVelDimens"].ToString()}"))));
            tableRow.Cells[3].Name = "repVelDimens";

            tForAll2.RowGroups[0].Rows.Add(new TableRow());
            tableRow = tForAll2.RowGroups[0].Rows[10];
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run($"{rd["repPresDropWetDry"].ToString()}"))));
            tableRow.Cells[0].Name = "repPresDropWetDry";
            tableRow.Cells.Add(new TableCell());
            tableRow.Cells.Add(new TableCell());
            tableRow.Cells[2].Blocks.Add(new Paragraph(new Run($"{Math.Round(coil.FreonResults.CalculatedAirWetPressureDrop, 0, MidpointRounding.AwayFromZero)} / {Math.Round(coil.FreonResults.CalculatedAirDryPressureDrop, 0, MidpointRounding.AwayFromZero)}")));
            tableRow.Cells[2].TextAlignment = TextAlignment.Right;
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run($"{rd["repPascal"].ToString()}"))));
            tableRow.Cells[3].Name = "repPascal";

            tForAll2.RowGroups[0].Rows.Add(new TableRow());
            tableRow = tForAll2.RowGroups[0].Rows[11];
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run($"{rd["repCondWater"].ToString()}"))));
            tableRow.Cells[0].Name = "repCondWater";
            tableRow.Cells.Add(new TableCell());
            tableRow.Cells.Add(new TableCell());
            tableRow.Cells[2].Blocks.Add(new Paragraph(new Run($"{Math.Round(coil.UsageDataFreon.CondensateFlowRate, 1, MidpointRounding.AwayFromZero)}")));
            tableRow.Cells[2].TextAlignment = TextAlignment.Right;
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run($"{rd["repCondDimens"].ToString()}"))));
            tableRow.Cells[3].Name = "repCondDimens";

            tForAll2.RowGroups[0].Rows.Add(new TableRow());
            tableRow = tForAll2.RowGroups[0].Rows[12];
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run($"{rd["repRefrigerant"].ToString()}"))));
            tableRow.Cells[0].Name = "repRefrigerant";
            tableRow.Cells[0].FontWeight = FontWeights.DemiBold;
            tableRow.Cells.Add(new TableCell());
            tableRow.Cells[1].Blocks.Add(new Paragraph(new Run($"{coil.UsageDataFreon.RefrigerantType.ToString()}")));

            tForAll2.RowGroups[0].Rows.Add(new TableRow());
            tableRow = tForAll2.RowGroups[0].Rows[13];
            tableRow.FontWeight = FontWeights.DemiBold;
            tableRow.Cells.Add(new TableCell());
            tableRow.Cells[0].RowSpan = 6;
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run($"{rd["repEvapPres"].ToString()}"))));
            tableRow.Cells[1].Name = "repEvapPres";
            tableRow.Cells.Add(new TableCell());
            tableRow.Cells.Add(new TableCell());
            tableRow.Cells[3].Blocks.Add(new Paragraph(new Run($"{Math.Round(coil.UsageDataFreon.RefrCycle.Point6ss.Pressure, 1, MidpointRounding.AwayFromZero)}")));
            tableRow.Cells[3].TextAlignment = TextAlignment.Right;
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run($"{rd["repEvapPresDim"].ToString()}"))));
            tableRow.Cells[4].Name = "repEvapPresDim";

            tForAll2.RowGroups[0].Rows.Add(new TableRow());
            tableRow = tForAll2.RowGroups[0].Rows[14];
            tableRow.FontWeight = FontWeights.DemiBold;
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run($"{rd["repEvapTemp"].ToString()}"))));
            tableRow.Cells[0].Name = "repEvapTemp";
            tableRow.Cells.Add(new TableCell());
            tableRow.Cells.Add(new TableCell());
            tableRow.Cells[2].Blocks.Add(new Paragraph(new Run($"{Math.Round(coil.UsageDataFreon.RefrCycle.Point6ss.Temperature, 1, MidpointRounding.AwayFromZero)} / { double.Parse(superHeatValue.Text).ToString("0.#")}")));
            tableRow.Cells[2].TextAlignment = TextAlignment.Right;
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run($"[°C]"))));

            tForAll2.RowGroups[0].Rows.Add(new TableRow());
            tableRow = tForAll2.RowGroups[0].Rows[15];
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run($"{rd["repRefrFlowRate"].ToString()}"))));
            tableRow.Cells[0].Name = "repRefrFlowRate";
            tableRow.Cells.Add(new TableCell());
            tableRow.Cells.Add(new TableCell());
            tableRow.Cells[2].Blocks.Add(new Paragraph(new Run($"{Math.Round(coil.UsageDataFreon.FreonMassFlowRate, 2, MidpointRounding.AwayFromZero)}")));
            tableRow.Cells[2].TextAlignment = TextAlignment.Right;
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run($"{rd["repRefrFlowDim"].ToString()}"))));
            tableRow.Cells[3].Name = "repRefrFlowDim";

            tForAll2.RowGroups[0].Rows.Add(new TableRow());
            tableRow = tForAll2.RowGroups[0].Rows[16];
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run($"{rd["repPresDrop"].ToString()}"))));
            tableRow.Cells[0].Name = "repPresDrop";
            tableRow.Cells.Add(new TableCell());
            tableRow.Cells.Add(new TableCell());
            tableRow.Cells[2].Blocks.Add(new Paragraph(new Run($"{Math.Round(coil.FreonResults.CalculatedFreonPressureDrop, 1, MidpointRounding.AwayFromZero)}")));
            tableRow.Cells[2].TextAlignment = TextAlignment.Right;
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run($"{rd["repLiqPDDimens"].ToString()}"))));
            tableRow.Cells[3].Name = "repLiqPDDimens";

            tForAll2.RowGroups[0].Rows.Add(new TableRow());
            tableRow = tForAll2.RowGroups[0].Rows[17];
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run($"{rd["repActFluidVel"].ToString()}"))));
            tableRow.Cells[0].Name = "repActFluidVel";
            tableRow.Cells.Add(new TableCell());
            tableRow.Cells.Add(new TableCell());
            tableRow.Cells[2].Blocks.Add(new Paragraph(new Run($"{Math.Round(coil.FreonResults.FluidVelocity, 2, MidpointRounding.AwayFromZero)}")));
            tableRow.Cells[2].TextAlignment = TextAlignment.Right;
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run($"{rd["repVelDimens"].ToString()}"))));
            tableRow.Cells[3].Name = "repVelDimens";

            Table tForAll3 = new Table() { Margin = new Thickness(0, 5, 0, 0), FontFamily = font, FontSize = fontSize ,CellSpacing = 5 };
            for(int ix = 0; ix < 3; ix++)
                {
                tForAll3.Columns.Add(new TableColumn()); //Adding columns to table tForAll3
                }
            tForAll3.Columns[0].Width = new GridLength(110); //First Column width
            tForAll3.Columns[1].Width = new GridLength(90);
            tForAll3.Columns[2].Width = new GridLength(450);
            tForAll3.RowGroups.Add(new TableRowGroup());
            tForAll3.RowGroups[0].Rows.Add(new TableRow());
            tableRow = tForAll3.RowGroups[0].Rows[0];
            tableRow.FontWeight = FontWeights.DemiBold;
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run($"{rd["repSketch"].ToString()}"))));
            tableRow.Cells[0].Name = "repSketch";
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run($"{rd["repCoilCode"].ToString()}"))));
            tableRow.Cells[1].Name = "repCoilCode";
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run($"{coil.FreonResults.CoilNomenclature}"))));
            tableRow.Cells[2].FontWeight = FontWeights.Normal;

            tForAll3.RowGroups[0].Rows.Add(new TableRow());
            tableRow = tForAll3.RowGroups[0].Rows[1];
            tableRow.Cells.Add(new TableCell());
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run($"{rd["repDistributor"].ToString()}"))));
            tableRow.Cells[1].Name = "repDistributor";
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run($"{coil.FreonResults.DistributorCode}"))));

            Paragraph ph = new Paragraph() {Margin = new Thickness(0), TextAlignment = TextAlignment.Center};
            InlineUIContainer iuiContainer = new InlineUIContainer(); //Used so that image Grid/Canvas could be put inside Paragraph (Paragraph requires shape/figure to be put inline)
            Viewbox vb = KoiloKodasOutside(coil.FreonCoilDimensions.SketchCode); //Colored sketch
            vb.MaxWidth = 675;
            vb.MaxHeight = 380;
            iuiContainer.Child = vb;
            ph.Inlines.Add(iuiContainer);
            
            Table tForAll4 = new Table() { Margin = new Thickness(0, 5, 0, 0), FontFamily = font, FontSize = fontSize,CellSpacing = 5 };
            for(int ix = 0; ix < 5; ix++)
                {
                tForAll4.Columns.Add(new TableColumn()); //Adding columns to table tForAll4
                }
            tForAll4.Columns[0].Width = new GridLength(110); //First Column width
            tForAll4.Columns[1].Width = new GridLength(260);
            tForAll4.Columns[2].Width = new GridLength(195);
            tForAll4.Columns[3].Width = new GridLength(45);
            tForAll4.Columns[4].Width = new GridLength(30);

            tForAll4.RowGroups.Add(new TableRowGroup());

            tForAll4.RowGroups[0].Rows.Add(new TableRow());
            tableRow = tForAll4.RowGroups[0].Rows[tForAll4.RowGroups[0].Rows.Count - 1];
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run($"{rd["repTechnFeatures"].ToString()}"))));
            tableRow.Cells[0].Name = "repTechnFeatures";
            tableRow.Cells[0].ColumnSpan = 4;

            tForAll4.RowGroups[0].Rows.Add(new TableRow());
            tableRow = tForAll4.RowGroups[0].Rows[tForAll4.RowGroups[0].Rows.Count - 1];
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run($"{rd["repInlet"].ToString()}"))));
            tableRow.Cells[0].Name = "repInlet";
            string procduomuo = "plain end " + coil.FreonCoilDimensions.InletConnection;
            procduomuo = procduomuo.Replace("_", "″_");
            procduomuo += "″";
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run($"{procduomuo}"))));
            tableRow.Cells[1].FontWeight = FontWeights.DemiBold;
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run($"{rd["repWeight"].ToString()}"))));
            tableRow.Cells[2].Name = "repWeight";
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run($"{Math.Round(coil.FreonResults.CoilWeight, 1, MidpointRounding.AwayFromZero)}"))));
            tableRow.Cells[3].TextAlignment = TextAlignment.Right;
            tableRow.Cells[3].FontWeight = FontWeights.DemiBold;
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run($"{rd["repWeightDimens"].ToString()}"))));
            tableRow.Cells[4].Name = "repWeightDimens";

            tForAll4.RowGroups[0].Rows.Add(new TableRow());
            tableRow = tForAll4.RowGroups[0].Rows[tForAll4.RowGroups[0].Rows.Count - 1];
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run($"{rd["repOutlet"].ToString()}"))));
            tableRow.Cells[0].Name = "repOutlet";
            procduomuo = "plain end " + coil.FreonCoilDimensions.OutletConnection;
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run($"{procduomuo}"))));
            tableRow.Cells[1].FontWeight = FontWeights.DemiBold;
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run($"{rd["repFreonMass"].ToString()}"))));
            tableRow.Cells[2].Name = "repFreonMass";
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run($"{Math.Round(coil.FreonResults.FreonMass, 1, MidpointRounding.AwayFromZero)}"))));
            tableRow.Cells[3].TextAlignment = TextAlignment.Right;
            tableRow.Cells[3].FontWeight = FontWeights.DemiBold;
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run($"{rd["repWeightDimens"].ToString()}"))));
            tableRow.Cells[4].Name = "repWeightDimens";

            tForAll4.RowGroups[0].Rows.Add(new TableRow());
            tableRow = tForAll4.RowGroups[0].Rows[tForAll4.RowGroups[0].Rows.Count - 1];
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run($"{rd["repTubesManifold"].ToString()}"))));
            tableRow.Cells[0].Name = "repTubesManifold";
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run($"Cu"))));
            tableRow.Cells[1].FontWeight = FontWeights.DemiBold;
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run($"{rd["repIntVolume"].ToString()}"))));
            tableRow.Cells[2].Name = "repIntVolume";
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run($"{Math.Round(coil.FreonResults.CoilInternalVolume.Sum(), 1, MidpointRounding.AwayFromZero)}"))));
            tableRow.Cells[3].TextAlignment = TextAlignment.Right;
            tableRow.Cells[3].FontWeight = FontWeights.DemiBold;
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run($"{rd["repIntVolumeDimens"].ToString()}"))));
            tableRow.Cells[4].Name = "repIntVolumeDimens";

            tForAll4.RowGroups[0].Rows.Add(new TableRow());
            tableRow = tForAll4.RowGroups[0].Rows[tForAll4.RowGroups[0].Rows.Count - 1];
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run($"{rd["repFines"].ToString()}"))));
            tableRow.Cells[0].Name = "repFines";
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run($"Al"))));
            tableRow.Cells[1].FontWeight = FontWeights.DemiBold;
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run($"{rd["repExchSurface"].ToString()}"))));
            tableRow.Cells[2].Name = "repExchSurface";
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run($"{Math.Round(coil.FreonCoilDimensions.TotalSurfaceArea, 1, MidpointRounding.AwayFromZero)}"))));
            tableRow.Cells[3].TextAlignment = TextAlignment.Right;
            tableRow.Cells[3].FontWeight = FontWeights.DemiBold;
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run($"{rd["repExchSurfaceDimens"].ToString()}"))));
            tableRow.Cells[4].Name = "repExchSurfaceDimens";

            tForAll4.RowGroups[0].Rows.Add(new TableRow());
            tableRow = tForAll4.RowGroups[0].Rows[tForAll4.RowGroups[0].Rows.Count - 1];
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run($"{rd["repFrame"].ToString()}"))));
            tableRow.Cells[0].Name = "repFrame";
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run($"FeZn"))));
            tableRow.Cells[1].FontWeight = FontWeights.DemiBold;
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run($"{rd["repMaxAllPress"].ToString()}"))));
            tableRow.Cells[2].Name = "repMaxAllPress";
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run($"{coil.UsageData.MaxAllowedPressure}"))));
            tableRow.Cells[3].TextAlignment = TextAlignment.Right;
            tableRow.Cells[3].FontWeight = FontWeights.DemiBold;
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run($"{rd["repMaxAllPressDimens"].ToString()}"))));
            tableRow.Cells[4].Name = "repMaxAllPressDimens";

            tForAll4.RowGroups[0].Rows.Add(new TableRow());
            tableRow = tForAll4.RowGroups[0].Rows[tForAll4.RowGroups[0].Rows.Count-1];

            if(coil.UsageData.UseFlanges == true)
                {
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run($"{"flanges"}"))));
                tableRow.Cells[0].Name = "flanges";
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run($"{coil.CoilDimensions.Flange}"))));
                tableRow.Cells[1].FontWeight = FontWeights.DemiBold;
                }
            else
                {
                tableRow.Cells.Add(new TableCell());
                tableRow.Cells.Add(new TableCell());
                }
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run($"{rd["repMinMaxTemp"].ToString()}"))));
            tableRow.Cells[2].Name = "repMinMaxTemp";
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run($"{coil.UsageData.MinAllowedTemperature} / {coil.UsageData.MaxAllowedTemperature}"))));
            tableRow.Cells[3].TextAlignment = TextAlignment.Right;
            tableRow.Cells[3].FontWeight = FontWeights.DemiBold;
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run($"[°C]"))));

            Paragraph ph2 = new Paragraph() {Margin = new Thickness(0, 2, 0, 2), Padding = new Thickness(0), BorderThickness = new Thickness(0, 0, 0, 0.5), BorderBrush = Brushes.Black, FontSize = 1 };
            Paragraph ph3 = new Paragraph() {Margin = new Thickness(0, 2, 0, 2), Padding = new Thickness(0), BorderThickness = new Thickness(0, 0, 0, 0.5), BorderBrush = Brushes.Black, FontSize = 1 };
            Paragraph ph4 = new Paragraph() {Margin = new Thickness(0, 2, 0, 2), Padding = new Thickness(0), BorderThickness = new Thickness(0, 0, 0, 0.5), BorderBrush = Brushes.Black, FontSize = 1 };
            #endregion

            FlowDocument.Blocks.Add(tForAll);
            FlowDocument.Blocks.Add(ph2);
            FlowDocument.Blocks.Add(tForAll2);
            FlowDocument.Blocks.Add(ph3);
            FlowDocument.Blocks.Add(tForAll3);
            FlowDocument.Blocks.Add(ph);
            FlowDocument.Blocks.Add(ph4);
            FlowDocument.Blocks.Add(tForAll4);

        DocumentPaginator dp = new HeaderedFlowDocumentPaginator(FlowDocument);
            // Write the contents of dp into the XpsDocumentWriter
            xdw.Write(dp);

            rp = new Report(doc, dp, FlowDocument, this);
            }

        #endregion

        private void ProjectDetails(object sender, ExecutedRoutedEventArgs e)
            {
            reportDetails rd = new reportDetails(this);
            rd.ShowDialog();
            }

        private void InspSideToolTipLoaded(object sender, RoutedEventArgs e)
            {
            Viewbox result = (Viewbox)XamlReader.Load(new XmlTextReader(Application.GetResourceStream(new Uri("AlmeTix;component/Resources/inspectionsides.xaml", UriKind.Relative)).Stream));
            inspSide.Child = result;
            }

        private void FlowRateDimensions_SelectionChanged(object sender, SelectionChangedEventArgs e)
            {
            if(flowRateValue == null)
                return;
            if(flowRateDimensions.SelectedIndex == 0)
                {
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(flowRateValue, 90000);
                }
            else if(flowRateDimensions.SelectedIndex == 1)
                {
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(flowRateValue, 25);
                }
            else if(flowRateDimensions.SelectedIndex == 2)
                {
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(flowRateValue, 25000);
                }
            }

        private void CoilLengthType_SelectionChanged(object sender, SelectionChangedEventArgs e)
            {
            if(coilLengthValue == null)
                return;
            if(coilLengthType.SelectedIndex == 0)
                {
                numericTextBox.TextBoxMaskBehavior.SetMinimumValue(coilLengthValue, 385);
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(coilLengthValue, 2600);
                }
            else if(coilLengthType.SelectedIndex == 1)
                {
                numericTextBox.TextBoxMaskBehavior.SetMinimumValue(coilLengthValue, 240);
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(coilLengthValue, 2429);
                }
            }

        private void ReportGenerator_Click(object sender, RoutedEventArgs e)
            {
            string baseDir = AppDomain.CurrentDomain.BaseDirectory;
            string historyPrefix = @"CalcHistory/3_" ;
            var r = ++RalneTec.Properties.Settings.Default.ReferenceNo;
            IssaugomFaila(baseDir + historyPrefix + r.ToString("00000"));
            RalneTec.Properties.Settings.Default.Save();
            SetDocument();
            rp.Show();
            }

        private void Expanded_or_collapsed(object sender, RoutedEventArgs e)
            {
            if(resultsExpander == null || sketchExpander == null)
                return;
            if(resultsExpander.IsExpanded == true && sketchExpander.IsExpanded == false)
                expanderGrid.ColumnDefinitions[1].Width = new GridLength(1, GridUnitType.Star);
            else
                expanderGrid.ColumnDefinitions[1].Width = new GridLength(1, GridUnitType.Auto);
            if(sketchExpander.IsExpanded == true)
                expanderGrid.ColumnDefinitions[0].Width = new GridLength(1, GridUnitType.Star);
            else
                expanderGrid.ColumnDefinitions[0].Width = new GridLength(1, GridUnitType.Auto);
            }

        private void CircuitsConfiguration_SelectionChanged(object sender, SelectionChangedEventArgs e)
            {
            if (circByCapacityMode != null) EnableStepsCapacities();
            if (circuitsConfiguration != null) EnableCoilTypes();
            AvailableCircuitCalc();
            SchemaClear(SketchCode());            
            }

        private void EnableCoilTypes()
            {
            if((circuitsConfiguration.SelectedIndex == 0 || circuitsConfiguration.SelectedIndex == 2))
                {
                DXM3.IsEnabled = true;
                DXM4.IsEnabled = true;
                DXM5.IsEnabled = true;
                }
            else if((circuitsConfiguration.SelectedIndex == 1 || circuitsConfiguration.SelectedIndex == 3))
                {
                DXM3.IsEnabled = false;
                DXM4.IsEnabled = true;
                DXM5.IsEnabled = true;
                }
            else if(circuitsConfiguration.SelectedIndex == 4)
                {
                DXM3.IsEnabled = false;
                DXM4.IsEnabled = false;
                DXM5.IsEnabled = false;
                }
            }

        private void CircByCapacityMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
            {
            if (circuitsConfiguration != null)  EnableStepsCapacities();
            }

        private void EnableStepsCapacities()
            {
            if(firstStepCapacity == null || secondStepCapacity == null || thirdStepCapacity == null || fourthStepCapacity == null || fifthStepCapacity == null || sixthStepCapacity == null)
                {
                return;
                }
            if(circByCapacityMode.SelectedIndex == 0)
                {
                firstStepCapacity.IsEnabled = false;
                secondStepCapacity.IsEnabled = false;
                thirdStepCapacity.IsEnabled = false;
                fourthStepCapacity.IsEnabled = false;
                fifthStepCapacity.IsEnabled = false;
                sixthStepCapacity.IsEnabled = false;

                circuitsConfiguration.SelectedIndex = 0;
                circuitsConfiguration.IsEnabled = false;
                }
            else
                {
                circuitsConfiguration.IsEnabled = true;
                switch(circuitsConfiguration.SelectedIndex)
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

        private void InspectSide_SelectionChanged(object sender, SelectionChangedEventArgs e)
            {
            if(this.IsLoaded)
                {
                string sketch_code = SketchCode();
                SchemaClear(sketch_code);
                }
            }

        private void Flanges_SelectionChanged(object sender, SelectionChangedEventArgs e)
            {
            if(this.IsLoaded)
                {
                string sketch_code = SketchCode();
                SchemaClear(sketch_code);
                }
            }

        private void FactoryReportGenerator_Click(object sender, RoutedEventArgs e)
            {
            FactoryReport fr = new FactoryReport(
                coil.FreonResults.CoilNomenclature,
                coil.UsageDataFreon.StepsConfiguration,
                coil.FreonCoilDimensions.ConnectionLength,
                coil.FreonResults.DistributorCode
                );
            fr.MakeReport(this);
            }

        private void CircuitingReportGenerator_Click(object sender, RoutedEventArgs e)
            {
            int rowsNumber = coil.UsageDataFreon.RowsNumber;
            int tubesNumberPerHeight = coil.FreonCoilDimensions.TubesNumberPerHeight;
            int curcuitsNumber = coil.UsageDataFreon.CircuitsNumber;
            InspectionSide inspectionSide = coil.UsageDataFreon.InspectionSide;
            string coilNomenclature = coil.FreonResults.CoilNomenclature;
            string accountingCode = coil.FreonResults.AccountingCode;
            bool isReport = false;
            string driveWorksXml = coil.DriveWorksXml();
            CircuitingTool ct = new CircuitingTool(rowsNumber, tubesNumberPerHeight, curcuitsNumber, (int)inspectionSide,
                coilNomenclature, accountingCode, isReport, null, driveWorksXml);
            ct.ShowDialog();
            }

        private void SaveBtn_Click(object sender, RoutedEventArgs e)
            {
            var dialog = new SaveFileDialog
                {
                Filter = "AlmeTix Files|*.acoil",
                Title = "Save AlmeTix project"
                };
            if(dialog.ShowDialog() == true)
                {
                if(dialog.FileName != string.Empty)
                    {
                    IssaugomFaila(dialog.FileName);
                    }
                }
            }

        private void IssaugomFaila(string filename)
            {
            EvaporatorSaver wcs = new EvaporatorSaver(
                    coilLengthType.SelectedIndex,
                    coilLengthValue.Text,
                    coilHeightType.SelectedIndex,
                    coilHeightValue.Text,
                    finPitchValue.SelectedIndex,
                    (bool)holFinPitch.IsChecked,
                    noOfCircuitsPD.SelectedIndex,
                    this.CircuitsValue.SelectedIndex,
                    this.PD_V_Value.Text,
                    this.atmPressureValue.Text,
                    this.ReserveType.SelectedIndex,
                    this.inputtedReserve.Text,
                    flowRateDimensions.SelectedIndex,
                    flowRateValue.Text,
                    airInletTempValue.Text,
                    airInletRelHumValue.Text,
                    outletParameter.SelectedIndex,
                    airOutlTempCapacityRowsValue.Text,
                    evaporationTempValue.Text,
                    condensingTempValue.Text,
                    subCoolValue.Text,
                    superHeatValue.Text,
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
                    new string[] { this.firstStepCapacity.Text, this.secondStepCapacity.Text, this.thirdStepCapacity.Text, this.fourthStepCapacity.Text, this.fifthStepCapacity.Text, this.sixthStepCapacity.Text },
                    flanges.SelectedIndex,
                    Environment.UserName,
                    RalneTec.Properties.Settings.Default.ReferenceNo
                    );
            DataContractSerializer serializer = new DataContractSerializer(typeof(EvaporatorSaver));
            using(Stream stream = System.IO.File.Create(filename))
                {
                serializer.WriteObject(stream, wcs);
                }
            }

        private void OpenBtn_Click(object sender, RoutedEventArgs e)
            {
            var dialog = new OpenFileDialog
                {
                Filter = "AlmeTix Files|*.acoil",
                Title = "Open AlmeTix project"
                };
            if(dialog.ShowDialog() == true)
                {
                if(dialog.FileName != string.Empty)
                    {
                    StartWindow.ReadWindowsType(dialog.FileName);
                    this.Close();
                    }
                }
            }

        public void NuskaitomFaila(string failas)
            {
            if(!File.Exists(failas)) return;
            try
                {
                DataContractSerializer deserializer = new DataContractSerializer(typeof(EvaporatorSaver));
                EvaporatorSaver wcs;
                using(Stream stream = File.OpenRead(failas))
                    {
                    wcs = (EvaporatorSaver)deserializer.ReadObject(stream);
                    }

                this.coilLengthType.SelectedIndex = wcs.LengthType;
                this.coilHeightType.SelectedIndex = wcs.HeightType;
                this.noOfCircuitsPD.SelectedIndex = wcs.NoOfCircuitsPD;
                this.ReserveType.SelectedIndex = wcs.ReserveType;
                this.flowRateDimensions.SelectedIndex = wcs.FlowRateDim;
                this.coilLengthValue.Text = wcs.LengthValue;
                this.coilHeightValue.Text = wcs.HeightValue;
                this.finPitchValue.SelectedIndex = wcs.FinPitch;
                this.holFinPitch.IsChecked = wcs.HoldFP;
                this.PD_V_Value.Text = NumberHelper.ConvertToLocalNumberString(wcs.PDValue);
                this.atmPressureValue.Text = wcs.AtmPressure;
                this.inputtedReserve.Text = wcs.ReserveValue;
                this.flowRateValue.Text = NumberHelper.ConvertToLocalNumberString(wcs.AirFlowRate);
                this.airInletTempValue.Text = NumberHelper.ConvertToLocalNumberString(wcs.AirInletTemp);
                this.airInletRelHumValue.Text = NumberHelper.ConvertToLocalNumberString(wcs.AirInletRH);
                this.outletParameter.SelectedIndex = wcs.OutletParameter;
                this.airOutlTempCapacityRowsValue.Text = NumberHelper.ConvertToLocalNumberString(wcs.OutlTempCapacityRowsValue);
                this.CircuitsValue.SelectedIndex = wcs.CircuitsValue;
                this.evaporationTempValue.Text = NumberHelper.ConvertToLocalNumberString(wcs.EvaporationTemp);
                this.condensingTempValue.Text = NumberHelper.ConvertToLocalNumberString(wcs.CondensationTemp);
                this.subCoolValue.Text = NumberHelper.ConvertToLocalNumberString(wcs.Subcooling);
                this.superHeatValue.Text = NumberHelper.ConvertToLocalNumberString(wcs.Superheating);
                this.refrigerantType.SelectedIndex = wcs.RefrigerantType;
                this.coilTypeValue.SelectedIndex = wcs.CoilType;
                this.geometryType.SelectedIndex = wcs.GeometryType;
                this.topbottomFlangeValue.SelectedIndex = wcs.Flange;
                this.connectionLength.Text = wcs.ConnectionLength;
                this.casingDepth.SelectedIndex = wcs.CasingDepthType;
                if(this.casingDepth.SelectedIndex == 1)
                    {
                    this.casingDepthValue.Text = wcs.CasingDepth;
                    }
                this.flowVariant.SelectedIndex = wcs.FlowVariant;
                this.inspectSide.SelectedIndex = wcs.InspectSide;
                this.foilType.SelectedIndex = wcs.FoilType;
                this.circByCapacityMode.SelectedIndex = wcs.CircuitingByCapacity;
                this.circuitsConfiguration.SelectedIndex = wcs.StepsConfiguration;
                this.CircuitsValue.SelectedIndex = wcs.CircuitsValue;

                this.firstStepCapacity.Text = NumberHelper.ConvertToLocalNumberString(wcs.StepsCapacity[0]);
                this.secondStepCapacity.Text = NumberHelper.ConvertToLocalNumberString(wcs.StepsCapacity[1]);
                this.thirdStepCapacity.Text = NumberHelper.ConvertToLocalNumberString(wcs.StepsCapacity[2]);
                this.fourthStepCapacity.Text = NumberHelper.ConvertToLocalNumberString(wcs.StepsCapacity[3]);
                this.fifthStepCapacity.Text = NumberHelper.ConvertToLocalNumberString(wcs.StepsCapacity[4]);
                this.sixthStepCapacity.Text = NumberHelper.ConvertToLocalNumberString(wcs.StepsCapacity[5]);
                this.flanges.SelectedIndex = wcs.AddFlange;
                }
            catch(Exception)
                {

                }
            }

        private void NewBtn_Click(object sender, RoutedEventArgs e)
            {
            Window mainWindow = new StartWindow();
            Elysium.Controls.Window.SetIsMainWindow(mainWindow, true);
            mainWindow.Show();
            this.Close();
            }

        private void OldBtn_Click(object sender, RoutedEventArgs e)
            {
            using(RetrieveCalc rc = new RetrieveCalc(3, typeof(EvaporatorSaver)))
                {
                Elysium.Controls.Window.SetIsMainWindow(rc, false);
                if(rc.ShowDialog() == true)
                    {
                    try
                        {
                        NuskaitomFaila(AppDomain.CurrentDomain.BaseDirectory + "CalcHistory/" + rc.FileToOpen);
                        }
                    catch(Exception)
                        {
                        }
                    }
                }
            }

        private void RefrigerantType_SelectionChanged(object sender, SelectionChangedEventArgs e)
            {
            switch(refrigerantType.SelectedIndex)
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

        private void HxChartGenerator_Click(object sender, RoutedEventArgs e)
            {
            FileInfo existingFile = new FileInfo("h_x_chart.pdf");
            if(existingFile.Exists)
                {
                if(GlobVar.IsLocked(existingFile))
                    {
                    return;
                    }
                else
                    existingFile.Delete();
                }
            double[] hA = new double[0];
            double[] xA = new double[0];
            double[] hData = new double[0];
            double[] xData = new double[0];

            CommonCoilCalculation.GenerateEvaporatorChart((Evaporator)coil, out hA, out xA);
            APsychroChart.Calc.GenerateChart(hA, xA, hData, xData);
            Process.Start("h_x_chart.pdf");
            }

        private void Calculate_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
            {
            if(Keyboard.FocusedElement is TextBox)
                {
                Keyboard.FocusedElement.RaiseEvent(new RoutedEventArgs(TextBox.LostFocusEvent));
                }
            }

        private void FullReportGenerator_Click(object sender, RoutedEventArgs e)
            {
            SetDocument();
            FlowDocument fReport = rp.FlowDocument;
            CircuitingTool ct = new CircuitingTool(coil.UsageDataFreon.RowsNumber, coil.FreonCoilDimensions.TubesNumberPerHeight,
                                                        coil.UsageDataFreon.CircuitsNumber, (int)coil.UsageDataFreon.InspectionSide, 
                                                        coil.FreonResults.CoilNomenclature, coil.FreonResults.AccountingCode, true, null, "");
            ct.ShowDialog();
            FlowDocument cReport = ct.FlowDocument;
            if(cReport == null)
                {
                rp.Show();
                return;
                }
            fReport.Blocks.Add(new Paragraph() {BreakPageBefore = true, FontSize = 0.01 });

            string strFileautogenerate = XamlWriter.Save(fReport);
            string strFilecodegenerate = XamlWriter.Save(cReport);
            string strFilerepl = strFileautogenerate.Replace("</FlowDocument>", "");
            strFilerepl = strFilerepl.Replace(@"xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation""", @"xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation"" xmlns:aca=""clr-namespace:RalneTec;assembly=AlmeTix"" xmlns:x=""http://schemas.microsoft.com/winfx/2006/xaml""");
            strFilecodegenerate = strFilecodegenerate.Replace(@"<FlowDocument ColumnWidth=""793.700787401575"" PageWidth=""793.700787401575"" PageHeight=""1122.51968503937"" PagePadding=""67.2,78.2,67.2,47"" xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation"" xmlns:aca=""clr-namespace:RalneTec;assembly=AlmeTix"" xmlns:x=""http://schemas.microsoft.com/winfx/2006/xaml"">", "");
            string strjoined = strFilerepl + strFilecodegenerate;
            XmlDocument xDoc = new XmlDocument();
            xDoc.LoadXml(strjoined);
            ReportHelper.counter = 1;
            ReportHelper.RemoveAttributeFromAllNodes(xDoc.DocumentElement, "Name");
            FlowDocument fReportUnlinked = (FlowDocument)XamlReader.Parse(xDoc.InnerXml);
            ReportHelper.ReassignAttributeFromAllNodes(fReportUnlinked);
            Package dPackage = Package.Open(new MemoryStream(), FileMode.Create, FileAccess.ReadWrite);
            Uri docUriPackage = new Uri("pack://WaterCoilFull.xps");
    try
        {
        PackageStore.RemovePackage(docUriPackage);
        }
    catch (Exception)
        {
        throw;
        }
            PackageStore.AddPackage(docUriPackage, dPackage);
            XpsDocument doc = new XpsDocument(dPackage, CompressionOption.NotCompressed, docUriPackage.AbsoluteUri);
            XpsDocumentWriter xdw = XpsDocument.CreateXpsDocumentWriter(doc);
            DocumentPaginator fReportPaginator = new HeaderedFlowDocumentPaginator(fReportUnlinked);
            xdw.Write(fReportPaginator);
            rp = new Report(doc, fReportPaginator, fReportUnlinked, this);
            rp.Show();
            }
        }
    }
