/*
 * Handles the events of a coil product selection window and keeps its inputs, saved files and
 * outputs in step. Selector changes set the numeric limits of masked text boxes, and a product
 * choice loads preset inputs from the ProductData table through the shared SQLite connection
 * `con`. All inputs are saved to and restored from an XML-serialized DorlaniaProductSaver, either
 * in a chosen file or in a numbered CalcHistory file. Report, chart, factory report and 3D
 * download handlers read coil objects built elsewhere and the product-group flags, which are set
 * only when a product is selected. The ReferenceNo setting is shared: the report click increments
 * it and the saver stores it.
 */
using System;
using System.ComponentModel;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Net.Mail;
using System.Net.NetworkInformation;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Xml;
using RalneTec.Classes_etc;
using RalneTec.Properties;
using APsychroChart;
using CalcCoil;
using CalcCoil.Coils.Water;
using CalcCoil.States;
using CircuitsSolver;
using Microsoft.Win32;
using Window = Elysium.Controls.Window;

namespace RalneTec
{
    /// <summary>
    /// Interaction logic for DorlaniaProduct.xaml
    /// </summary>
    public partial class DorlaniaProduct : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Builds the inspection-side picture each time the tool tip loads. It parses a XAML
        /// resource from the application package and puts the resulting Viewbox into the inspSide
        /// container. The cast requires the resource's root element to be a Viewbox; any other root
        /// throws InvalidCastException.
        /// </summary>
        private void InspSideToolTipLoaded(object sender, RoutedEventArgs e)
        {
            var inspectionSidesUri = new Uri("AlmeTix;component/Resources/inspectionsides.xaml", UriKind.Relative);
            Viewbox viewbox = (Viewbox) XamlReader.Load(XmlReader.Create(Application.GetResourceStream(inspectionSidesUri).Stream));
            inspSide.Child = viewbox;
        }

        /// <summary>
        /// Sets the upper limit of the flow box from the chosen unit index: 0 allows up to 90000, 1
        /// up to 25 and 2 up to 25000. Any other index keeps the previous limit, and the minimum is
        /// never changed here.
        /// </summary>
        private void FlowRateDimensions_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged can fire while the window is still being built, before the flow box
            // exists, so a null box ends the handler.
            if (flowRateValue == null)
                return;
            switch (flowRateDimensions.SelectedIndex)
            {
                case 0:
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(flowRateValue, 90000);
                    break;
                case 1:
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(flowRateValue, 25);
                    break;
                case 2:
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(flowRateValue, 25000);
                    break;
            }
        }

        #region Tekstu ivedimai
        /// <summary>
        /// When index 0 is selected, all four inlet and outlet water temperature boxes, for cooling
        /// and heating alike, get one range chosen by the fluid index. When index 1 is selected,
        /// only the two outlet boxes switch to a 0 to 150000 range, and the inlet boxes keep
        /// whatever limits they had.
        /// </summary>
        private void WaterOutTempFlow_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Guards against the handler firing during window construction, before the outlet box
            // is created.
            if (waterOutletTempFlowValue == null)
                return;
            if (waterOutTempFlow.SelectedIndex == 0)
            {
                // Fluid index 0 gets 0 to 130. A fluid index of -1 (no selection) matches none of
                // the branches, so the limits stay unchanged.
                if (fluidTypeValue.SelectedIndex == 0)
                {
                    numericTextBox.TextBoxMaskBehavior.SetMinimumValue(waterInletTempValue, 0);
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(waterInletTempValue, 130);
                    numericTextBox.TextBoxMaskBehavior.SetMinimumValue(waterOutletTempFlowValue, 0);
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(waterOutletTempFlowValue, 130);
                    numericTextBox.TextBoxMaskBehavior.SetMinimumValue(waterInletTempValueHeating, 0);
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(waterInletTempValueHeating, 130);
                    numericTextBox.TextBoxMaskBehavior.SetMinimumValue(waterOutletTempFlowValueHeating, 0);
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(waterOutletTempFlowValueHeating, 130);
                }

                else if (fluidTypeValue.SelectedIndex >= 1 && fluidTypeValue.SelectedIndex <= 4)
                {
                    // Fluid indices 1 to 4 share one range, -30 to 130, so all four boxes accept
                    // the same values for any of these fluids.
                    numericTextBox.TextBoxMaskBehavior.SetMinimumValue(waterInletTempValue, -30);
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(waterInletTempValue, 130);
                    numericTextBox.TextBoxMaskBehavior.SetMinimumValue(waterOutletTempFlowValue, -30);
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(waterOutletTempFlowValue, 130);
                    numericTextBox.TextBoxMaskBehavior.SetMinimumValue(waterInletTempValueHeating, -30);
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(waterInletTempValueHeating, 130);
                    numericTextBox.TextBoxMaskBehavior.SetMinimumValue(waterOutletTempFlowValueHeating, -30);
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(waterOutletTempFlowValueHeating, 130);
                }
                else if (fluidTypeValue.SelectedIndex == 5)
                {
                    // Fluid index 5 keeps the -30 lower bound but lowers the upper bound to 50.
                    numericTextBox.TextBoxMaskBehavior.SetMinimumValue(waterInletTempValue, -30);
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(waterInletTempValue, 50);
                    numericTextBox.TextBoxMaskBehavior.SetMinimumValue(waterOutletTempFlowValue, -30);
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(waterOutletTempFlowValue, 50);
                    numericTextBox.TextBoxMaskBehavior.SetMinimumValue(waterInletTempValueHeating, -30);
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(waterInletTempValueHeating, 50);
                    numericTextBox.TextBoxMaskBehavior.SetMinimumValue(waterOutletTempFlowValueHeating, -30);
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(waterOutletTempFlowValueHeating, 50);
                }

                else if (fluidTypeValue.SelectedIndex == 6)
                {
                    // Fluid index 6 uses -40.15 to 39.85 on all four boxes; for example, -40 is
                    // accepted and 40 is above the limit.
                    numericTextBox.TextBoxMaskBehavior.SetMinimumValue(waterInletTempValue, -40.15);
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(waterInletTempValue, 39.85);
                    numericTextBox.TextBoxMaskBehavior.SetMinimumValue(waterOutletTempFlowValue, -40.15);
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(waterOutletTempFlowValue, 39.85);
                    numericTextBox.TextBoxMaskBehavior.SetMinimumValue(waterInletTempValueHeating, -40.15);
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(waterInletTempValueHeating, 39.85);
                    numericTextBox.TextBoxMaskBehavior.SetMinimumValue(waterOutletTempFlowValueHeating, -40.15);
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(waterOutletTempFlowValueHeating, 39.85);
                }
                else if (fluidTypeValue.SelectedIndex >= 7)
                {
                    // Every fluid index of 7 or more falls into this branch and gets -30 to 40.
                    numericTextBox.TextBoxMaskBehavior.SetMinimumValue(waterInletTempValue, -30);
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(waterInletTempValue, 40);
                    numericTextBox.TextBoxMaskBehavior.SetMinimumValue(waterOutletTempFlowValue, -30);
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(waterOutletTempFlowValue, 40);
                    numericTextBox.TextBoxMaskBehavior.SetMinimumValue(waterInletTempValueHeating, -30);
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(waterInletTempValueHeating, 40);
                    numericTextBox.TextBoxMaskBehavior.SetMinimumValue(waterOutletTempFlowValueHeating, -30);
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(waterOutletTempFlowValueHeating, 40);
                }
            }
            else if (waterOutTempFlow.SelectedIndex == 1)
            {
                // In flow mode the outlet boxes hold a flow rather than a temperature, hence the
                // wide 0 to 150000 range.
                numericTextBox.TextBoxMaskBehavior.SetMinimumValue(waterOutletTempFlowValue, 0);
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(waterOutletTempFlowValue, 150000);
                numericTextBox.TextBoxMaskBehavior.SetMinimumValue(waterOutletTempFlowValueHeating, 0);
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(waterOutletTempFlowValueHeating, 150000);
            }
        }
        #endregion

        /// <summary>
        /// Loads the preset inputs for the selected product. It finds the row whose coilgroup
        /// equals the group combo's text and whose name equals the selected list entry, and only
        /// the first matching row is used. After copying the values into the cooling inputs, it
        /// recomputes the product-group flags from the same group text, copies the flow into the
        /// heating flow where that applies, and redraws the sketch.
        /// </summary>
        private void DorlaniaProductsList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SQLiteCommand com = new SQLiteCommand();
            com.Connection = con;
            // Both values are passed as parameters, so group or product names that contain quotes
            // do not change the SQL text.
            com.CommandText = "SELECT * FROM ProductData WHERE coilgroup = @coilgroup AND name = @name";
            com.Parameters.AddWithValue("@coilgroup", (productGroup.SelectedItem as ComboBoxItem).Content as string);
            com.Parameters.AddWithValue("@name", (string) DorlaniaProductsList.SelectedItem);
            SQLiteDataReader dr = com.ExecuteReader();
            dr.Read();
            // Returns when the list has no selected item, which happens when its selection is
            // cleared.
            if (DorlaniaProductsList.SelectedItem == null)
            {
                return;
            }

            // Resetting the unit to index 0 before the flow text is written means the stored flow
            // is shown under the first unit. If the unit handler is attached, this also restores
            // the 90000 limit.
            flowRateDimensions.SelectedIndex = 0;

            flowRateValue.Text = dr["flow"].ToString();
            #region Vamzbėjimo be Lygiagretus režimas įvedimo blokai
            airInletTempValue.Text = dr["airintemp"].ToString();
            airInletRelHumValue.Text = dr["airinrh"].ToString();
            // Capacity mode (index 1) is switched back to index 0 because the stored value is an
            // outlet air temperature. Indices 0 and 2 stay as they are; for example, 2 stays 2 and
            // the box remains disabled.
            outletParameter.SelectedIndex = outletParameter.SelectedIndex == 1 ? 0 : outletParameter.SelectedIndex;
            airOutlTempCapacityRowsValue.Text = dr["airouttemp"].ToString();
            waterInletTempValue.Text = dr["waterintemp"].ToString();
            // Index 0 is set so that the outlet value read from the row is taken as a temperature,
            // not a flow.
            waterOutTempFlow.SelectedIndex = 0;
            waterOutletTempFlowValue.Text = dr["waterouttemp"].ToString();
            #endregion

            // The reader is closed here, once all columns are copied, and before the flags are
            // computed.
            dr.Close();
            // Each flag compares the group text exactly. "DCF" sets both isDX and isDCF, while
            // "VERSO DX" sets isDX only.
            isDX = (productGroup.SelectedItem as ComboBoxItem).Content as string == "DCF" || (productGroup.SelectedItem as ComboBoxItem).Content as string == "VERSO DX";
            isDH = (productGroup.SelectedItem as ComboBoxItem).Content as string == "DH";
            isDHCW = (productGroup.SelectedItem as ComboBoxItem).Content as string == "DHCW";
            isDCF = (productGroup.SelectedItem as ComboBoxItem).Content as string == "DCF";
            isDCW = (productGroup.SelectedItem as ComboBoxItem).Content as string == "DCW";
            isSVK = (productGroup.SelectedItem as ComboBoxItem).Content as string == "SVK";
            // The DCW and DHCW groups are the change-over groups. For these, and for DX groups,
            // the heating side uses the same air flow as the cooling side.
            isChangeOver = (productGroup.SelectedItem as ComboBoxItem).Content as string == "DCW" || (productGroup.SelectedItem as ComboBoxItem).Content as string == "DHCW";
            if (isDX || isChangeOver)
            {
                flowRateValueHeating.Text = flowRateValue.Text;
            }
            // The sketch is refreshed last, after the inputs and flags have changed.
            string sketchSide = SketchCode();
            SchemaClear(sketchSide);
        }

        /// <summary>
        /// Sets the outlet box limits from the outlet mode: index 0 allows -40 to 60 and index 1
        /// allows 0 to 3000, both with the decimal mask. The heating box is enabled only while
        /// heating mode is checked; if heating is unchecked, it is left as it was and not disabled
        /// here.
        /// </summary>
        private void OutletParameter_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Guards against calls during window construction, before the outlet box exists.
            if (airOutlTempCapacityRowsValue == null)
                return;
            switch (outletParameter.SelectedIndex)
            {
                case 0:
                    numericTextBox.TextBoxMaskBehavior.SetMinimumValue(airOutlTempCapacityRowsValue, -40);
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(airOutlTempCapacityRowsValue, 60);
                    numericTextBox.TextBoxMaskBehavior.SetMask(airOutlTempCapacityRowsValue, numericTextBox.MaskType.Decimal);
                    numericTextBox.TextBoxMaskBehavior.SetMinimumValue(airOutlTempCapacityRowsValueHeating, -40);
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(airOutlTempCapacityRowsValueHeating, 60);
                    numericTextBox.TextBoxMaskBehavior.SetMask(airOutlTempCapacityRowsValueHeating, numericTextBox.MaskType.Decimal);
                    airOutlTempCapacityRowsValue.IsEnabled = true;
                    if (HeatingModeEnabled.IsChecked == true)
                    {
                        airOutlTempCapacityRowsValueHeating.IsEnabled = true;
                    }

                    break;
                case 1:
                    numericTextBox.TextBoxMaskBehavior.SetMinimumValue(airOutlTempCapacityRowsValue, 0);
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(airOutlTempCapacityRowsValue, 3000);
                    numericTextBox.TextBoxMaskBehavior.SetMask(airOutlTempCapacityRowsValue, numericTextBox.MaskType.Decimal);
                    numericTextBox.TextBoxMaskBehavior.SetMinimumValue(airOutlTempCapacityRowsValueHeating, 0);
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(airOutlTempCapacityRowsValueHeating, 3000);
                    numericTextBox.TextBoxMaskBehavior.SetMask(airOutlTempCapacityRowsValueHeating, numericTextBox.MaskType.Decimal);
                    airOutlTempCapacityRowsValue.IsEnabled = true;
                    if (HeatingModeEnabled.IsChecked == true)
                    {
                        airOutlTempCapacityRowsValueHeating.IsEnabled = true;
                    }

                    break;
                case 2:
                    // Index 2 disables both outlet boxes and leaves their limits and text
                    // unchanged.
                    airOutlTempCapacityRowsValue.IsEnabled = false;
                    airOutlTempCapacityRowsValueHeating.IsEnabled = false;
                    break;
            }
        }

        /// <summary>
        /// Each click uses a new reference number, saves the current inputs as a history file,
        /// persists the setting, builds the report document that fits the mode and shows it. The
        /// increment must happen before IssaugomFaila, because the saver reads ReferenceNo from the
        /// settings, so the file carries the new number.
        /// </summary>
        private void ReportGenerator_Click(object sender, RoutedEventArgs e)
        {
            // Built from the application base directory, not the working directory. The
            // CalcHistory folder must already exist, because File.Create does not create
            // directories.
            string path = AppDomain.CurrentDomain.BaseDirectory + @"CalcHistory/";
            string historyFilePrefix = "0_";
            Settings settings = RalneTec.Properties.Settings.Default;
            // The prefix increment gives the new number to this report, its history file and the
            // saved project. For example, with ReferenceNo 42 the history file is "0_00043" and
            // the setting becomes 43.
            var number = ++settings.ReferenceNo;
            // The "00000" format pads to five digits but never truncates; for example, 7 gives
            // "0_00007" and 123456 gives "0_123456". No extension is added.
            IssaugomFaila(path + historyFilePrefix + number.ToString("00000"));
            // Saving the setting keeps the numbering going across restarts of the application.
            RalneTec.Properties.Settings.Default.Save();

            // The document is chosen as follows: DX with heating gives reversible, DX alone gives
            // DX, change-over with heating gives change-over, and everything else gives water. For
            // example, a DCW product with heating unchecked gets the water document.
            if (isDX)
            {
                if (HeatingModeEnabled.IsChecked == true)
                    SetDocumentReversible();
                else
                    SetDocumentDX();
            }
            else if(isChangeOver)
            {
                if (HeatingModeEnabled.IsChecked == true)
                    SetDocumentChangeOver();
                else
                    SetDocumentWater();
            }
            else
                SetDocumentWater();
            // rp is shown after one of the SetDocument methods above has run.
            rp.Show();
        }

        /// <summary>
        /// Sizes the two expander columns. Column 0 takes the remaining space whenever the sketch
        /// is expanded. Column 1 takes it only when the results are expanded and the sketch is
        /// collapsed; for example, with both expanded, column 0 is Star and column 1 is Auto.
        /// </summary>
        private void Expanded_or_collapsed(object sender, RoutedEventArgs e)
        {
            // Expanded events can fire during construction, before both expanders exist.
            if (resultsExpander == null || sketchExpander == null)
                return;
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

        private void FactoryReportGenerator_Click(object sender, RoutedEventArgs e)
        {
            // A water coil with two headers maps to the two-step top-and-bottom configuration, and
            // any other header count maps to one step with one header. Water coils pass an empty
            // distributor code.
            FactoryReport fr;
            // The rated coil: the DX cooler as the evaporator window builds it, else the water
            // supply coil as the water coil window builds it.
            if (isDX)
                fr = new FactoryReport(fCoilCooler.FreonResults.CoilNomenclature, fCoilCooler.UsageDataFreon.StepsConfiguration,
                    fCoilCooler.FreonCoilDimensions.ConnectionLength, fCoilCooler.FreonResults.DistributorCode);
            else
                fr = new FactoryReport(wCoilSupply.WaterResults.CoilNomenclature, wCoilSupply.WaterCoilDimensions.HeaderCount == 2 ?
                    RefrigerantStepsConfiguration.TwoStepsWithTopAndBottomHeaders : RefrigerantStepsConfiguration.OneStepWithOneHeader,
                    wCoilSupply.WaterCoilDimensions.ConnectionLength, "");
            // The report receives this window, so it can read the window's state while building.
            fr.MakeReport(this);
        }

        /// <summary>
        /// Hands the chosen file to StartWindow.ReadWindowsType and then closes this window, so the
        /// file is opened by whatever window that call creates rather than by this one.
        /// </summary>
        private void OpenBtn_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog
            {
                Filter = "AlmeTix Files|*.acoil",
                Title = "Open AlmeTix project"
            };
            if (openFileDialog.ShowDialog() == true)
            {
                if (openFileDialog.FileName != string.Empty)
                {
                    StartWindow.ReadWindowsType(openFileDialog.FileName);
                    Close();
                }
            }
        }

        /// <summary>
        /// Writes the inputs to a user-chosen file. Unlike the report click, this does not
        /// increment ReferenceNo, so the file stores the current number.
        /// </summary>
        private void SaveBtn_Click(object sender, RoutedEventArgs e)
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog
            {
                Filter = "AlmeTix Files|*.acoil",
                Title = "Save AlmeTix project",
            };
            if (saveFileDialog.ShowDialog() == true)
            {
                if (saveFileDialog.FileName != string.Empty)
                {
                    IssaugomFaila(saveFileDialog.FileName);
                }
            }
        }

        /// <summary>
        /// Collects every input as typed, as text or a selected index, together with the Windows
        /// user name, the current ReferenceNo and the heating check state. The result is written as
        /// DataContract XML. NuskaitomFaila reads the same properties back.
        /// </summary>
        private void IssaugomFaila(string filename)
        {
            // These arguments are positional, so their order must match the DorlaniaProductSaver
            // constructor.
            DorlaniaProductSaver saver = new DorlaniaProductSaver(productGroup.SelectedIndex,
                DorlaniaProductsList.SelectedIndex, flowRateDimensions.SelectedIndex, flowRateValue.Text,
                flowRateValueHeating.Text,
                #region Vamzbėjimo be Lygiagretus režimo įvedimai
                airInletTempValue.Text, airInletTempValueHeating.Text, airInletRelHumValue.Text,
                airInletRelHumValueHeating.Text, outletParameter.SelectedIndex,
                airOutlTempCapacityRowsValue.Text, airOutlTempCapacityRowsValueHeating.Text, waterInletTempValue.Text,
                waterInletTempValueHeating.Text, waterOutTempFlow.SelectedIndex, waterOutletTempFlowValue.Text,
                waterOutletTempFlowValueHeating.Text,
                #endregion
                fluidTypeValue.SelectedIndex, glycol.Text, atmPressureValue.Text, evaporationTempValue.Text,
                condensingTempValue.Text,
                condensingTempValueHeating.Text, subCoolValue.Text, subCoolValueHeating.Text, superHeatValue.Text,
                hotGasTempValueHeating.Text,
                refrigerantType.SelectedIndex, inspectSide.SelectedIndex, Environment.UserName, RalneTec.Properties.Settings.Default.ReferenceNo, HeatingModeEnabled.IsChecked);
            // The serializer is built for DorlaniaProductSaver only, so the file is written and
            // read with that root type.
            DataContractSerializer serializer = new DataContractSerializer(typeof(DorlaniaProductSaver));
            // File.Create replaces any existing file of the same name. The using block closes the
            // stream even if writing throws.
            using (Stream stream = File.Create(filename))
            {
                serializer.WriteObject(stream, saver);
            }
        }

        /// <summary>
        /// Restores a saved project into the controls. A missing file returns with no change. Any
        /// exception during reading or restoring is swallowed, and the controls set before it keep
        /// their new values. Each selector is set before the boxes it governs, so any range handler
        /// on it runs before the value is written.
        /// </summary>
        public void NuskaitomFaila(string failas)
        {
            if (!File.Exists(failas))
                return;
            try
            {
                DataContractSerializer NuskaitomFailaSerializeris =
                    new DataContractSerializer(typeof(DorlaniaProductSaver));
                DorlaniaProductSaver NuskaitomObjektas;
                using (Stream skaitomFailas = File.OpenRead(failas))
                {
                    NuskaitomObjektas = (DorlaniaProductSaver) NuskaitomFailaSerializeris.ReadObject(skaitomFailas);
                }
                productGroup.SelectedIndex = NuskaitomObjektas.ProductGroup;
                // The list is refilled for the restored group first, because the saved list index
                // refers to that group's list.
                FillProductsList();
                // Selecting the product can run DorlaniaProductsList_SelectionChanged, which loads
                // database presets. The saved values written below then overwrite those presets.
                DorlaniaProductsList.SelectedIndex = NuskaitomObjektas.DorlaniaProductsList;
                flowRateDimensions.SelectedIndex = NuskaitomObjektas.FlowRateDim;

                // Numeric strings pass through NumberHelper.ConvertToLocalNumberString before
                // display. The glycol text is restored exactly as stored.
                flowRateValue.Text = NumberHelper.ConvertToLocalNumberString(NuskaitomObjektas.AirFlowRate);
                flowRateValueHeating.Text = NumberHelper.ConvertToLocalNumberString(NuskaitomObjektas.AirFlowRateHeating);
                #region Vamzbėjimo be Lygiagretus režimo įvedimai
                airInletTempValue.Text = NumberHelper.ConvertToLocalNumberString(NuskaitomObjektas.AirInletTemp);
                airInletTempValueHeating.Text = NumberHelper.ConvertToLocalNumberString(NuskaitomObjektas.AirInletTempHeating);
                airInletRelHumValue.Text = NumberHelper.ConvertToLocalNumberString(NuskaitomObjektas.AirInletRH);
                airInletRelHumValueHeating.Text = NumberHelper.ConvertToLocalNumberString(NuskaitomObjektas.AirInletRHHeating);
                outletParameter.SelectedIndex = NuskaitomObjektas.OutletParameter;
                airOutlTempCapacityRowsValue.Text = NumberHelper.ConvertToLocalNumberString(NuskaitomObjektas.OutlTempCapacityRowsValue);
                airOutlTempCapacityRowsValueHeating.Text = NumberHelper.ConvertToLocalNumberString(NuskaitomObjektas.OutlTempCapacityRowsValueHeating);
                waterInletTempValue.Text = NumberHelper.ConvertToLocalNumberString(NuskaitomObjektas.WaterInletTemp);
                waterInletTempValueHeating.Text = NumberHelper.ConvertToLocalNumberString(NuskaitomObjektas.WaterInletTempHeating);
                waterOutTempFlow.SelectedIndex = NuskaitomObjektas.WaterOutParameter;
                waterOutletTempFlowValue.Text = NumberHelper.ConvertToLocalNumberString(NuskaitomObjektas.WaterOutValue);
                waterOutletTempFlowValueHeating.Text = NumberHelper.ConvertToLocalNumberString(NuskaitomObjektas.WaterOutValueHeating);
                #endregion
                fluidTypeValue.SelectedIndex = NuskaitomObjektas.FluidType;
                glycol.Text = NuskaitomObjektas.GlycolRatio;
                atmPressureValue.Text = NumberHelper.ConvertToLocalNumberString(NuskaitomObjektas.AtmPressure);
                evaporationTempValue.Text = NumberHelper.ConvertToLocalNumberString(NuskaitomObjektas.EvaporationTempHeating);
                condensingTempValue.Text = NumberHelper.ConvertToLocalNumberString(NuskaitomObjektas.CondensationTemp);
                condensingTempValueHeating.Text = NumberHelper.ConvertToLocalNumberString(NuskaitomObjektas.CondensationTempHeating);
                subCoolValue.Text = NumberHelper.ConvertToLocalNumberString(NuskaitomObjektas.SubcoolingTemp);
                subCoolValueHeating.Text = NumberHelper.ConvertToLocalNumberString(NuskaitomObjektas.SubcoolingTempHeating);
                superHeatValue.Text = NumberHelper.ConvertToLocalNumberString(NuskaitomObjektas.SuperheatingTemp);
                hotGasTempValueHeating.Text = NumberHelper.ConvertToLocalNumberString(NuskaitomObjektas.HotGasTempHeating);
                refrigerantType.SelectedIndex = NuskaitomObjektas.RefrigerantType;
                inspectSide.SelectedIndex = NuskaitomObjektas.InspectionSide;
                // IsChecked is restored as saved, so a null state in the file leaves the box
                // indeterminate.
                HeatingModeEnabled.IsChecked = NuskaitomObjektas.HeatingMode;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The new start window is marked as the main window and shown before this one closes, so
        /// one window stays open throughout.
        /// </summary>
        private void NewBtn_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Window window = new StartWindow();
            Window.SetIsMainWindow(window, true);
            window.Show();
            Close();
        }

        /// <summary>
        /// Shows the history picker modally and, if it is confirmed, loads the selected file from
        /// the same CalcHistory folder the report click writes to. The using block disposes of the
        /// picker once the load is done.
        /// </summary>
        private void OldBtn_Click(object sender, RoutedEventArgs e)
        {
            using (RetrieveCalc rasyk = new RetrieveCalc(0, typeof(DorlaniaProductSaver)))
            {
                Window.SetIsMainWindow(rasyk, false);
                if (rasyk.ShowDialog() == true)
                {
                    try
                    {
                        // NuskaitomFaila already catches its own errors; this catch also covers
                        // errors from building the path.
                        NuskaitomFaila(AppDomain.CurrentDomain.BaseDirectory + @"CalcHistory/" + rasyk.FileToOpen);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Offers a 3D package only in product mode and only for the DCF, DCW, DH, DHCW and SVK
        /// groups; for any other group, including "VERSO DX", it returns without doing anything.
        /// The flags are checked in order, so a DCF product, which also has isDX set, gets
        /// "3DM_DCF".
        /// </summary>
        private async void Revit_Click(object sender, RoutedEventArgs e)
        {
            #region Revit dokumento generavimas

            if (!IsProduct)
                return;
            string packageName = "3DM_";
            if (isDCF)
            {
                packageName += "DCF";
            }
            else if (isDCW)
            {
                packageName += "DCW";
            }
            else if (isDH)
            {
                packageName += "DH";
            }
            else if (isDHCW)
            {
                packageName += "DHCW";
            }
            else if (isSVK)
            {
                packageName += "SVK";
            }
            else
            {
                return;
            }
            // The request body lists the two files wanted for the package; for a DH product it is
            // {"1":"3DM_DH.rfa","2":"3DM_DH.txt"}.
            var json =
                $"{{\"1\":\"{packageName}.rfa\",\"2\":\"{packageName}.txt\"}}";
            // GetIsNetworkAvailable only reports whether some network interface is up. It does not
            // show that the download server can be reached.
            if (NetworkInterface.GetIsNetworkAvailable())
            {
                // The dialog proposes the package name as the file name and adds ".zip" when the
                // user types none.
                var saveFileDialog = new SaveFileDialog{AddExtension = true, DefaultExt = "zip", OverwritePrompt = true, FileName = packageName, Filter = "Zip Archive | *.zip" };
                 // Awaiting keeps the window responsive during the download. If the dialog is
                 // cancelled, nothing is sent.
                 if(saveFileDialog.ShowDialog()==true)
                    await Downloader(saveFileDialog.FileName, json, "3D", "test.zip");
            }
            else
            {
                MessageBox.Show("Coulnd't reach internet, please contact IT support or check your network connection.");
            }
            #endregion
        }

        /// <summary>
        /// Posts the JSON as a single multipart form part and, on a success status, writes the
        /// response body to storePath and opens it with the default program. A non-success status
        /// ends without writing a file or showing a message. Exceptions, including a timeout after
        /// 30 seconds, are written only to the console.
        /// </summary>
        async Task Downloader(string storePath, string json, string name, string filename)
        {
            const string url = "https://downloads.coils.example/Update/Verso/3D.php";
            try
            {
                using (var client = new HttpClient())
                {
                    client.Timeout = TimeSpan.FromSeconds(30);
                    // The part uses `name` as the form field name and `filename` as the file name;
                    // the 3D click passes "3D" and "test.zip".
                    var multiContent =new MultipartFormDataContent
                    {
                        {new StringContent(json), name, filename}
                    };
                    var result = await client.PostAsync(url, multiContent);
                    if (result.IsSuccessStatusCode)
                    {
                        // File.Create overwrites an existing file at the chosen path.
                        using (var fs = File.Create(storePath))
                        {
                            await result.Content.CopyToAsync(fs);
                            // The stream is closed before Process.Start so the file is released
                            // when the default program opens it. The later dispose by the using
                            // block does nothing more.
                            fs.Close();
                            Process.Start(storePath);
                            return; // downloaded fine
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Walks the whole InnerException chain. A request failure wrapping a socket error,
                // for example, prints two messages, outer first.
                do
                {
                    Console.WriteLine(ex.Message);
                    ex = ex.InnerException;
                } while (ex != null);
            }
        }

        /// <summary>
        /// Switching the group refills the product list, which may change or clear the product
        /// selection.
        /// </summary>
        private void ProductGroup_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            FillProductsList();
        }

        /// <summary>
        /// Sets the upper condensing temperature limit for both the cooling and heating boxes from
        /// the refrigerant index. For example, index 3 allows up to 90. A selection of -1, or any
        /// index above 11, returns without changes, and the minimum is never touched.
        /// </summary>
        private void RefrigerantType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            switch (refrigerantType.SelectedIndex)
            {
                default:
                    return;
                case 0:
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(condensingTempValue, 65);
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(condensingTempValueHeating, 65);
                    break;
                case 1:
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(condensingTempValue, 82);
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(condensingTempValueHeating, 82);
                    break;
                case 2:
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(condensingTempValue, 67);
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(condensingTempValueHeating, 67);
                    break;
                case 3:
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(condensingTempValue, 90);
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(condensingTempValueHeating, 90);
                    break;
                case 4:
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(condensingTempValue, 95);
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(condensingTempValueHeating, 95);
                    break;
                case 5:
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(condensingTempValue, 65);
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(condensingTempValueHeating, 65);
                    break;
                case 6:
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(condensingTempValue, 73);
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(condensingTempValueHeating, 73);
                    break;
                case 7:
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(condensingTempValue, 70);
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(condensingTempValueHeating, 70);
                    break;
                case 8:
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(condensingTempValue, 93);
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(condensingTempValueHeating, 93);
                    break;
                case 9:
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(condensingTempValue, 85);
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(condensingTempValueHeating, 85);
                    break;
                case 10:
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(condensingTempValue, 95);
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(condensingTempValueHeating, 95);
                    break;
                case 11:
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(condensingTempValue, 73);
                    numericTextBox.TextBoxMaskBehavior.SetMaximumValue(condensingTempValueHeating, 73);
                    break;
            }
        }

        /// <summary>
        /// The IsLoaded check skips the sketch refresh while the window is still initializing and
        /// its selection is first set.
        /// </summary>
        private void InspectSide_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (IsLoaded)
            {
                string sketchSide = SketchCode();
                SchemaClear(sketchSide);
            }
        }

        /// <returns>Apatines 2 tipai, kai yra 2 pusi vienoj eilėj</returns>
        private bool InspectionSideAllowed(CoilType coilType)
        {
            // Returns false only when the selected item is the is2 item and the coil type is M2,
            // M3, M4 or M5; every other combination is allowed. Each call also redraws the sketch,
            // whatever the result.
            bool okay = true;
            // This compares the selected item by reference with the is2 element, not by its text
            // or index.
            if (inspectSide.SelectedItem == is2)
            {
                if (coilType == CoilType.M2 || coilType == CoilType.M3 ||
                    coilType == CoilType.M4 || coilType == CoilType.M5)
                {
                    okay = false;
                }
            }
            // The sketch is redrawn on every call, including calls that return false.
            string sketchSide = SketchCode();
            SchemaClear(sketchSide);
            return okay;
        }

        /// <summary>
        /// Produces h_x_chart.pdf in the working directory and opens it. If an old file is locked,
        /// the handler returns silently. Otherwise the old file is deleted, the point arrays for
        /// the first coil and, when heating is checked, the second coil are filled, the chart is
        /// generated, and the PDF is opened with the default viewer.
        /// </summary>
        private void HxChartGenerator_Click(object sender, RoutedEventArgs e)
        {
            FileInfo tempFile = new FileInfo("h_x_chart.pdf");
            if (tempFile.Exists)
            {
                if (GlobVar.IsLocked(tempFile))
                {
                    return;
                }
                tempFile.Delete();
            }
            // Starting with empty arrays means the second series stays empty when heating is off,
            // since only the out calls replace these arrays.
            double[] tin = new double[0];
            double[] xin = new double[0];
            double[] tout = new double[0];
            double[] xout = new double[0];
            // DX products chart the evaporator and, with heating, the DX heater. Otherwise the
            // supply and exhaust water coils are charted, each by the generator that matches its
            // runtime type.
            if (isDX)
            {
                CommonCoilCalculation.GenerateEvaporatorChart(fCoilCooler, out tin, out xin);
                if (HeatingModeEnabled.IsChecked == true)
                {
                    CommonCoilCalculation.GenerateHeatingCoilChartPoints(fCoilHeater, out tout, out xout);
                }
            }
            else
            {
                // A WaterCooler gets the cooler point generator; any other supply coil is treated
                // as a heating coil.
                if (wCoilSupply is WaterCooler)
                {
                    CommonCoilCalculation.GenerateWaterCoolerChartPoints((WaterCooler)wCoilSupply, out tin, out xin);
                }
                else
                {
                    CommonCoilCalculation.GenerateHeatingCoilChartPoints(wCoilSupply, out tin, out xin);
                }

                if (HeatingModeEnabled.IsChecked == true)
                {
                    // The exhaust coil is checked by type the same way as the supply coil.
                    if (wCoilExhaust is WaterCooler)
                    {
                        CommonCoilCalculation.GenerateWaterCoolerChartPoints((WaterCooler)wCoilExhaust, out tout, out xout);
                    }
                    else
                    {
                        CommonCoilCalculation.GenerateHeatingCoilChartPoints(wCoilExhaust, out tout, out xout);
                    }
                }
            }

            Calc.GenerateChart(tin, xin, tout, xout);
            // Opened by relative name, so this resolves against the same working directory used
            // above.
            Process.Start("h_x_chart.pdf");
        }

        /// <summary>
        /// The preview event runs before the button's click. Raising LostFocus on a focused TextBox
        /// lets its LostFocus handlers run on the typed text before the calculation reads it, even
        /// though focus does not actually move.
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
