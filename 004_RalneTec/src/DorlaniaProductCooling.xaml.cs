/*
 * Fills the cooling coil window's results panel and dimension sketch from one of two calculation
 * objects: fCoilCooler for the refrigerant (isDX) case, or wCoilSupply for all other product
 * types. SetResults copies computed and input values into result text boxes with fixed number
 * formats, then opens the results expander. The input check marks blank, enabled, visible text
 * boxes in the capacities group red. Schema loads a XAML sketch resource into the sketch host and
 * fills its dimension labels from the chosen coil's dimension data. SchemaClear loads a sketch
 * with blank labels instead. All of these read the product flags (isDX, isDH, isDCW and others)
 * and the coil objects as shared state, so the coil objects must already hold calculated data
 * before SetResults or Schema is called.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.ComponentModel;
using CalcCoil.Coils.Water;
using CalcCoil.Coils.Freon;
using CoilRes;
using System.IO;
using System.Xml;

namespace RalneTec
{
    /// <summary>
    /// Interaction logic for DorlaniaProduct.xaml
    /// </summary>
    public partial class DorlaniaProduct : Elysium.Controls.Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Picks the refrigerant coil when isDX is true and the water coil otherwise. Both branches
        /// write the same set of result fields, so the panel layout does not change between modes.
        /// Both coil objects are dereferenced without a null check, so the chosen one must hold
        /// results from a finished calculation.
        /// </summary>
        private void SetResults()
        {
            
            //CoilCapacity
            if (isDX)
            {
                // The raw coil capacity is scaled by 0.001 before formatting. For example, 12500
                // becomes 12.5 and shows as "12.5".
                this.actCapacityResult.Text = (0.001 * fCoilCooler.UsageDataFreon.CoilCapacity).ToString("0.0");
                this.safetyCapacityResult.Text = fCoilCooler.UsageDataFreon.CalculatedReserveCapacity.ToString("0.0");
                this.shrResult.Text = fCoilCooler.UsageDataFreon.CoilSHR.ToString("0.00");
                this.airVolFlowRateResult.Text = fCoilCooler.UsageDataFreon.AirVolFlowrate.ToString("0.0");

                // The air inlet and outlet states are read back from InputData rather than from
                // the results objects, so these fields echo the parameters the calculation was run
                // with.
                this.airInTempResult.Text = fCoilCooler.InputData.AirParametersIn.Temperature.Value.ToString("0.0");
                this.airInRhResult.Text = fCoilCooler.InputData.AirParametersIn.RelHumidity.Value.ToString("0.0");
                this.airOutTempResult.Text = fCoilCooler.InputData.AirParametersOut.Temperature.Value.ToString("0.0");
                this.airOutRhResult.Text = fCoilCooler.InputData.AirParametersOut.RelHumidity.Value.ToString("0.0");
                this.airVelocityResult.Text = fCoilCooler.FreonResults.AirVelocity.ToString("0.0");
                this.airPdResult.Text = fCoilCooler.FreonResults.CalculatedAirWetPressureDrop.ToString("0.0");
                this.airCondensResult.Text = fCoilCooler.UsageDataFreon.CondensateFlowRate.ToString("0.0");

                // The fluid field shows the refrigerant type's own string form. The inlet and
                // outlet temperatures come from cycle points Point5 and Point61 of the refrigerant
                // cycle.
                this.fluidResult.Text = fCoilCooler.UsageDataFreon.RefrigerantType.ToString();
                this.fluidInTempResult.Text = fCoilCooler.UsageDataFreon.RefrCycle.Point5.Temperature.ToString("0.0");
                this.fluidOutTempResult.Text = fCoilCooler.UsageDataFreon.RefrCycle.Point61.Temperature.ToString("0.0");
                
                // The label above the flow rate changes with the mode. It is looked up by key in
                // the third merged resource dictionary (index 2), so reordering the application's
                // merged dictionaries changes which dictionary is searched.
                this.fluidFlowRateName.Text = (string)Application.Current.Resources.MergedDictionaries[2]["refrFlowRate"];                
                // Refrigerant flow is a mass flow shown with two decimals, while the water branch
                // shows a volume flow with none.
                this.fluidFlowRateResult.Text = fCoilCooler.UsageDataFreon.FreonMassFlowRate.ToString("0.00");
                this.fluidPdResult.Text = fCoilCooler.FreonResults.CalculatedFreonPressureDrop.ToString("0.0");
                this.fluidVelocityResult.Text = fCoilCooler.FreonResults.FluidVelocity.ToString("0.00");

                this.coilNomenclature.Text = fCoilCooler.FreonResults.CoilNomenclature;
            }
            else
            {
                this.actCapacityResult.Text = (0.001 * wCoilSupply.UsageDataWater.CoilCapacity).ToString("0.0");
                this.safetyCapacityResult.Text = wCoilSupply.UsageDataWater.CalculatedReserveCapacity.ToString("0.0");
                this.shrResult.Text = wCoilSupply.UsageDataWater.CoilSHR.ToString("0.00");
                this.airVolFlowRateResult.Text = wCoilSupply.UsageDataWater.AirVolFlowrate.ToString("0.0");

                this.airInTempResult.Text = wCoilSupply.InputData.AirParametersIn.Temperature.Value.ToString("0.0");
                this.airInRhResult.Text = wCoilSupply.InputData.AirParametersIn.RelHumidity.Value.ToString("0.0");
                this.airOutTempResult.Text = wCoilSupply.InputData.AirParametersOut.Temperature.Value.ToString("0.0");
                this.airOutRhResult.Text = wCoilSupply.InputData.AirParametersOut.RelHumidity.Value.ToString("0.0");
                this.airVelocityResult.Text = wCoilSupply.WaterResults.AirVelocity.ToString("0.0");
                this.airPdResult.Text = wCoilSupply.WaterResults.CalculatedAirWetPressureDrop.ToString("0.0");
                this.airCondensResult.Text = wCoilSupply.UsageDataWater.CondensateFlowRate.ToString("0.0");

                // Builds the fluid description from the fluid combo box's selected index, 0
                // through 8. Any other index, including -1 when nothing is selected, leaves the
                // string empty.
                string glikolis = string.Empty;
                if (this.fluidTypeValue.SelectedIndex == 0)
                {
                    glikolis = "Water 100 %";
                }
                else if (this.fluidTypeValue.SelectedIndex == 1)
                {
                    // Entries described "by volume" use GlycolVolRatio and entries described "by
                    // mass" use GlycolMassRatio. For example, index 1 with a volume ratio of 30
                    // gives "Water + ethylene glycol by volume 30.0 %".
                    glikolis = "Water + ethylene glycol by volume " + wCoilSupply.UsageDataWater.GlycolVolRatio.ToString("0.0") + " %";
                }
                else if (this.fluidTypeValue.SelectedIndex == 2)
                {
                    glikolis = "Water + ethylene glycol by mass " + wCoilSupply.UsageDataWater.GlycolMassRatio.ToString("0.0") + " %";
                }
                else if (this.fluidTypeValue.SelectedIndex == 3)
                {
                    glikolis = "Water + propylene glycol by volume " + wCoilSupply.UsageDataWater.GlycolVolRatio.ToString("0.0") + " %";
                }
                else if (this.fluidTypeValue.SelectedIndex == 4)
                {
                    glikolis = "Water + propylene glycol by mass " + wCoilSupply.UsageDataWater.GlycolMassRatio.ToString("0.0") + " %";
                }
                else if (this.fluidTypeValue.SelectedIndex == 5)
                {
                    // Indices 5 and 6 are named products shown without any ratio.
                    glikolis = "HyCool 30";
                }
                else if (this.fluidTypeValue.SelectedIndex == 6)
                {
                    glikolis = "Freezium -60°C";
                }
                else if (this.fluidTypeValue.SelectedIndex == 7)
                {
                    glikolis = "Water + ethanol by volume " + wCoilSupply.UsageDataWater.GlycolVolRatio.ToString("0.0") + " %";
                }
                else if (this.fluidTypeValue.SelectedIndex == 8)
                {
                    glikolis = "Water + ethanol by mass " + wCoilSupply.UsageDataWater.GlycolMassRatio.ToString("0.0") + " %";
                }
                this.fluidResult.Text = glikolis;

                // Here the fluid temperatures are the water inlet and outlet inputs, not values
                // computed by the calculation.
                this.fluidInTempResult.Text = wCoilSupply.InputData.WaterParametersIn.Temperature.Value.ToString("0.0");
                this.fluidOutTempResult.Text = wCoilSupply.InputData.WaterParametersOut.Temperature.Value.ToString("0.0");

                this.fluidFlowRateName.Text = (string)Application.Current.Resources.MergedDictionaries[2]["waterFlowRate"];
                // The volume flow is rounded to a whole number. For example, 1234.6 shows as
                // "1235".
                this.fluidFlowRateResult.Text = wCoilSupply.UsageDataWater.FluidVolFlowrate.ToString("0");
                this.fluidPdResult.Text = wCoilSupply.WaterResults.CalculatedWaterPressureDrop.ToString("0.0");
                this.fluidVelocityResult.Text = wCoilSupply.WaterResults.FluidVelocity.ToString("0.0");

                this.coilNomenclature.Text = wCoilSupply.WaterResults.CoilNomenclature;
            }
            
            // The expander is enabled and opened only after every field is written, so it never
            // opens with values left over from the other mode.
            this.resultsExpander.IsEnabled = true;
            this.resultsExpander.IsExpanded = true;            
            
        }

        /// <summary>
        /// Only the capacities group box is validated. Text boxes outside it are neither checked
        /// nor recoloured.
        /// </summary>
        private bool IvestuDuomenuTikrinimas()
        {
            return this.IvestuDuomenuTikrinimas(this.capacitiesGroupBox);
        }

        /// <summary>
        /// Expects the group box content to be a Grid, and the cast throws otherwise. Only
        /// TextBoxes that are direct children of that Grid are checked. The loop does not stop at
        /// the first blank box, so every box is recoloured or reset on each call. A Grid with no
        /// TextBoxes returns true.
        /// </summary>
        private bool IvestuDuomenuTikrinimas(GroupBox container)
        {
            var neraTusciu = true;

            foreach (var textBox in ((Grid)container.Content).Children.OfType<TextBox>())
            {
                // The flag is passed through each call, so once one box is blank the result stays
                // false for the rest of the loop.
                neraTusciu = TusciuTextBoxuPaieska(neraTusciu, textBox);
            }

            return neraTusciu;
        }

        /// <summary>
        /// A box counts as missing when its text is null, empty or whitespace only and it is both
        /// enabled and visible. Disabled or hidden boxes are treated as filled even when they are
        /// blank, and their background is reset.
        /// </summary>
        private static bool TusciuTextBoxuPaieska(bool neraTusciu, TextBox tb)
        {
            if (string.IsNullOrWhiteSpace(tb.Text) && tb.IsEnabled && tb.IsVisible)
            {
                tb.Background = Brushes.Red;
                // This always yields false, whatever flag came in.
                neraTusciu = neraTusciu ? false : false;
            }
            else
            {
                // Clearing the local value removes any red set by an earlier check, so the
                // background falls back to its style or default.
                tb.ClearValue(TextBox.BackgroundProperty);
            }

            return neraTusciu;
        }
        
        /// <summary>
        /// The argument is a resource key passed to CoilRes.Resources.GetResource. The XAML loaded
        /// from that resource must have a Viewbox root, or the cast throws. Each name passed to
        /// DimensionTyping pairs a label in the loaded sketch with the text for it.
        /// </summary>
        private void Schema(string s)
        {
            
            XmlTextReader reader = new XmlTextReader(CoilRes.Resources.GetResource(s));            

            // pakeiciam parodoma paveiksla
            Viewbox viewbox = (Viewbox)System.Windows.Markup.XamlReader.Load(reader);
            // Replaces whatever sketch was shown before, so labels filled on an earlier sketch do
            // not carry over.
            sketch.Child = viewbox;

            // The flag is set before any label is filled, so it is already true even if a later
            // DimensionTyping call throws.
            _paskaiciuota = true;

            // The flags are tested in order and only the first match is used. isDH and isDHCW come
            // first, then isDCW and isSVK, then isDCF, then isDX, with the water coil layout as
            // the fallback.
            if (isDH || isDHCW)
            {
                // The D label gets a "ø" prefix. For example, 250 shows as "ø250".
                DimensionTyping(viewbox, "D", "ø" + wCoilSupply.WaterCoilDimensions.ProductDimensions.D.ToString());
                DimensionTyping(viewbox, "L1", wCoilSupply.WaterCoilDimensions.ProductDimensions.L1.ToString());
                DimensionTyping(viewbox, "L", wCoilSupply.WaterCoilDimensions.ProductDimensions.L.ToString());
                DimensionTyping(viewbox, "B", wCoilSupply.WaterCoilDimensions.ProductDimensions.B.ToString());
                DimensionTyping(viewbox, "H", wCoilSupply.WaterCoilDimensions.ProductDimensions.H.ToString());                
            }
            else if (isDCW || isSVK)
            {
                // Width and height share one label joined by "×". For example, b 500 and h 300
                // give "500×300".
                DimensionTyping(viewbox, "b_h", wCoilSupply.WaterCoilDimensions.ProductDimensions.b.ToString() + "×" + wCoilSupply.WaterCoilDimensions.ProductDimensions.h.ToString());
                DimensionTyping(viewbox, "L1", wCoilSupply.WaterCoilDimensions.ProductDimensions.L1.ToString());
                DimensionTyping(viewbox, "L", wCoilSupply.WaterCoilDimensions.ProductDimensions.L.ToString());
                DimensionTyping(viewbox, "B", wCoilSupply.WaterCoilDimensions.ProductDimensions.B.ToString());
                DimensionTyping(viewbox, "H", wCoilSupply.WaterCoilDimensions.ProductDimensions.H.ToString());
            }
            else if (isDCF)
            {
                // isDCF uses the same duct-style labels as the water branch above but takes its
                // values from the refrigerant coil's dimensions.
                DimensionTyping(viewbox, "b_h", fCoilCooler.FreonCoilDimensions.ProductDimensions.b.ToString() + "×" + fCoilCooler.FreonCoilDimensions.ProductDimensions.h.ToString());
                DimensionTyping(viewbox, "L1", fCoilCooler.FreonCoilDimensions.ProductDimensions.L1.ToString());
                DimensionTyping(viewbox, "L", fCoilCooler.FreonCoilDimensions.ProductDimensions.L.ToString());
                DimensionTyping(viewbox, "B", fCoilCooler.FreonCoilDimensions.ProductDimensions.B.ToString());
                DimensionTyping(viewbox, "H", fCoilCooler.FreonCoilDimensions.ProductDimensions.H.ToString());
            }
            else if (isDX)
            {
                // The refrigerant coil sketch uses labels d1 through d23. The mapping differs from
                // the water coil: here d5 is FinnedLength and d6 is FlansasKolektorius.
                DimensionTyping(viewbox, "d1", fCoilCooler.FreonCoilDimensions.OverallLength.ToString());
                DimensionTyping(viewbox, "d2", fCoilCooler.FreonCoilDimensions.BottomFlange.ToString());
                DimensionTyping(viewbox, "d2_2", fCoilCooler.FreonCoilDimensions.TopFlange.ToString());
                DimensionTyping(viewbox, "d3", fCoilCooler.FreonCoilDimensions.OverallHeight.ToString());
                DimensionTyping(viewbox, "d4", fCoilCooler.FreonCoilDimensions.FinnedHeight.ToString());
                DimensionTyping(viewbox, "d5", fCoilCooler.FreonCoilDimensions.FinnedLength.ToString());
                DimensionTyping(viewbox, "d6", fCoilCooler.FreonCoilDimensions.FlansasKolektorius.ToString());
                DimensionTyping(viewbox, "d7", fCoilCooler.FreonCoilDimensions.LeftRightFlange.ToString());
                DimensionTyping(viewbox, "d8", fCoilCooler.FreonCoilDimensions.CasingDepthTotal.ToString());

                DimensionTyping(viewbox, "d9", fCoilCooler.FreonCoilDimensions.ConnectionLength.ToString());
                DimensionTyping(viewbox, "d10", fCoilCooler.FreonCoilDimensions.CasingDepthA.ToString());
                DimensionTyping(viewbox, "d11", fCoilCooler.FreonCoilDimensions.CasingDepthB.ToString());
                DimensionTyping(viewbox, "d12", fCoilCooler.FreonCoilDimensions.CasingDepthC.ToString());
                DimensionTyping(viewbox, "d13", fCoilCooler.FreonCoilDimensions.CasingDepthD.ToString());
                DimensionTyping(viewbox, "d14", fCoilCooler.FreonCoilDimensions.CasingDepthE.ToString());
                DimensionTyping(viewbox, "d15", fCoilCooler.FreonCoilDimensions.CasingDepthF.ToString());
                DimensionTyping(viewbox, "d16", fCoilCooler.FreonCoilDimensions.CasingDepthG.ToString());
                DimensionTyping(viewbox, "d17", fCoilCooler.FreonCoilDimensions.D17.ToString());
                DimensionTyping(viewbox, "d18", fCoilCooler.FreonCoilDimensions.D18.ToString());
                DimensionTyping(viewbox, "d19", fCoilCooler.FreonCoilDimensions.D19.ToString());
                DimensionTyping(viewbox, "d20", fCoilCooler.FreonCoilDimensions.D20.ToString());
                DimensionTyping(viewbox, "d21", fCoilCooler.FreonCoilDimensions.D21.ToString());
                DimensionTyping(viewbox, "d22", fCoilCooler.FreonCoilDimensions.D22.ToString());
                DimensionTyping(viewbox, "d23", fCoilCooler.FreonCoilDimensions.D23.ToString());
                
                // The "id" label is always given empty text.
                DimensionTyping(viewbox, "id", string.Empty);
            }
            else
            {
                // The water coil fallback fills labels d1 through d17 plus d14_14. Here d5 is
                // DrenazoAtvamzdys and d8 is FinnedLength.
                DimensionTyping(viewbox, "d1", wCoilSupply.WaterCoilDimensions.OverallLength.ToString());
                DimensionTyping(viewbox, "d2", wCoilSupply.WaterCoilDimensions.BottomFlange.ToString());
                DimensionTyping(viewbox, "d2_2", wCoilSupply.WaterCoilDimensions.TopFlange.ToString());
                DimensionTyping(viewbox, "d3", wCoilSupply.WaterCoilDimensions.OverallHeight.ToString());
                DimensionTyping(viewbox, "d4", wCoilSupply.WaterCoilDimensions.FinnedHeight.ToString());
                DimensionTyping(viewbox, "d5", wCoilSupply.WaterCoilDimensions.DrenazoAtvamzdys.ToString());
                DimensionTyping(viewbox, "d6", wCoilSupply.WaterCoilDimensions.ConnectionLength.ToString());
                DimensionTyping(viewbox, "d7", wCoilSupply.WaterCoilDimensions.LeftRightFlange.ToString());
                DimensionTyping(viewbox, "d8", wCoilSupply.WaterCoilDimensions.FinnedLength.ToString());
                DimensionTyping(viewbox, "d9", wCoilSupply.WaterCoilDimensions.FlansasKolektorius.ToString());
                DimensionTyping(viewbox, "d10", wCoilSupply.WaterCoilDimensions.CasingDepthA.ToString());
                DimensionTyping(viewbox, "d11", wCoilSupply.WaterCoilDimensions.CasingDepthB.ToString());
                DimensionTyping(viewbox, "d12", wCoilSupply.WaterCoilDimensions.CasingDepthC.ToString());
                DimensionTyping(viewbox, "d13", wCoilSupply.WaterCoilDimensions.CasingDepthTotal.ToString());
                DimensionTyping(viewbox, "d14", wCoilSupply.WaterCoilDimensions.D14.ToString());
                DimensionTyping(viewbox, "d14_14", wCoilSupply.WaterCoilDimensions.D14_14.ToString());
                DimensionTyping(viewbox, "d15", wCoilSupply.WaterCoilDimensions.D15.ToString());
                DimensionTyping(viewbox, "d16", wCoilSupply.WaterCoilDimensions.D16.ToString());
                DimensionTyping(viewbox, "d17", wCoilSupply.WaterCoilDimensions.D17.ToString());

                // The "DE" label gets fixed text instead of a dimension.
                DimensionTyping(viewbox, "DE", "DROP ELIMINATOR");

                DimensionTyping(viewbox, "id", string.Empty);
            }


            // Runs for every product type. The sketch must contain an element named "Clip" that is
            // a Canvas; otherwise FindName yields null and reading Children throws. Every Path in
            // it whose Uid is "flange" is set to Hidden, which keeps its layout space.
            foreach (var p in from p in ((Canvas)viewbox.FindName("Clip")).Children.OfType<System.Windows.Shapes.Path>()
                              where p.Uid == "flange"
                              select p)
            {
                p.Visibility = Visibility.Hidden;
            }

            // The "dFlanges" label is blanked alongside the hidden flange paths.
            DimensionTyping(viewbox, "dFlanges", string.Empty);

        }

        /// <summary>
        /// Loads a sketch the same way as Schema but leaves every dimension label empty and clears
        /// the coil nomenclature. Unlike Schema, it does not set _paskaiciuota.
        /// </summary>
        private void SchemaClear(string s)
        {
            this.coilNomenclature.Text = string.Empty;

            XmlTextReader reader = new XmlTextReader(CoilRes.Resources.GetResource(s));

            // pakeiciam parodoma paveiksla
            Viewbox viewbox = (Viewbox)System.Windows.Markup.XamlReader.Load(reader);
            sketch.Child = viewbox;

            // Here isDCF is grouped with isDCW and isSVK, because no values are needed to blank
            // the duct labels.
            if (isDH || isDHCW )
            {
                DimensionTyping(viewbox, "D", string.Empty);
                DimensionTyping(viewbox, "L1", string.Empty);
                DimensionTyping(viewbox, "L", string.Empty);
                DimensionTyping(viewbox, "B", string.Empty);
                DimensionTyping(viewbox, "H", string.Empty);
            }
            else if (isDCW || isSVK || isDCF)
            {
                DimensionTyping(viewbox, "b_h", string.Empty);
                DimensionTyping(viewbox, "L1", string.Empty);
                DimensionTyping(viewbox, "L", string.Empty);
                DimensionTyping(viewbox, "B", string.Empty);
                DimensionTyping(viewbox, "H", string.Empty);
            }
            else if (isDX)
            {
                // An exception from any call in this block skips the remaining labels and is
                // discarded. The flange hiding below still runs. The isDH/isDHCW and duct branches
                // have no such wrapper.
                try
                {
                    DimensionTyping(viewbox, "d1", string.Empty);
                    DimensionTyping(viewbox, "d2", string.Empty);
                    DimensionTyping(viewbox, "d2_2", string.Empty);
                    DimensionTyping(viewbox, "d3", string.Empty);
                    DimensionTyping(viewbox, "d4", string.Empty);
                    DimensionTyping(viewbox, "d5", string.Empty);
                    DimensionTyping(viewbox, "d6", string.Empty);
                    DimensionTyping(viewbox, "d7", string.Empty);
                    DimensionTyping(viewbox, "d8", string.Empty);

                    DimensionTyping(viewbox, "d9", string.Empty);
                    DimensionTyping(viewbox, "d10", string.Empty);
                    DimensionTyping(viewbox, "d11", string.Empty);
                    DimensionTyping(viewbox, "d12", string.Empty);
                    DimensionTyping(viewbox, "d13", string.Empty);
                    DimensionTyping(viewbox, "d14", string.Empty);
                    // This list also clears d14_14 and d24, which Schema does not fill for the
                    // refrigerant coil.
                    DimensionTyping(viewbox, "d14_14", string.Empty);
                    DimensionTyping(viewbox, "d15", string.Empty);
                    DimensionTyping(viewbox, "d16", string.Empty);
                    DimensionTyping(viewbox, "d17", string.Empty);
                    DimensionTyping(viewbox, "d18", string.Empty);
                    DimensionTyping(viewbox, "d19", string.Empty);
                    DimensionTyping(viewbox, "d20", string.Empty);
                    DimensionTyping(viewbox, "d21", string.Empty);
                    DimensionTyping(viewbox, "d22", string.Empty);
                    DimensionTyping(viewbox, "d23", string.Empty);
                    DimensionTyping(viewbox, "d24", string.Empty);

                    DimensionTyping(viewbox, "id", string.Empty);
                }
                catch (Exception)
                {

                }
            }

            else
            {
                try
                {
                    DimensionTyping(viewbox, "d1", string.Empty);
                    DimensionTyping(viewbox, "d2", string.Empty);
                    DimensionTyping(viewbox, "d2_2", string.Empty);
                    DimensionTyping(viewbox, "d3", string.Empty);
                    DimensionTyping(viewbox, "d4", string.Empty);
                    DimensionTyping(viewbox, "d5", string.Empty);
                    DimensionTyping(viewbox, "d6", string.Empty);
                    DimensionTyping(viewbox, "d7", string.Empty);
                    DimensionTyping(viewbox, "d8", string.Empty);
                    DimensionTyping(viewbox, "d9", string.Empty);
                    DimensionTyping(viewbox, "d10", string.Empty);
                    DimensionTyping(viewbox, "d11", string.Empty);
                    DimensionTyping(viewbox, "d12", string.Empty);
                    DimensionTyping(viewbox, "d13", string.Empty);
                    DimensionTyping(viewbox, "d14", string.Empty);
                    DimensionTyping(viewbox, "d14_14", string.Empty);
                    DimensionTyping(viewbox, "d15", string.Empty);
                    DimensionTyping(viewbox, "d16", string.Empty);
                    DimensionTyping(viewbox, "d17", string.Empty);

                    // "DE" keeps its fixed text even when the sketch is cleared, matching what
                    // Schema writes.
                    DimensionTyping(viewbox, "DE", "DROP ELIMINATOR");


                    DimensionTyping(viewbox, "id", string.Empty);
                }
                catch (Exception)
                {

                }


            }

            // This code sits outside the try blocks, so a sketch without a "Clip" canvas throws
            // here just as it does in Schema.
            foreach (var p in from p in ((Canvas)viewbox.FindName("Clip")).Children.OfType<System.Windows.Shapes.Path>()
                              where p.Uid == "flange"
                              select p)
            {
                p.Visibility = Visibility.Hidden;
            }

            DimensionTyping(viewbox, "dFlanges", string.Empty);

        }




    }
}
