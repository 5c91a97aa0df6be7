/*
 * Fills the RunAround window's results panel and two coil sketches from two calculated coils,
 * coilSupply and coilExhaust, plus system efficiencies from RunAroundSystem, and checks that the
 * input boxes are filled. SetResults copies the two coils' data into text blocks, using one fluid
 * description for both, then opens the results expander. Schema loads one XAML sketch per coil
 * from resources and passes each named dimension label and its value to DimensionTyping. It hides
 * flange drawings when a coil uses no flanges and sets _paskaiciuota. SchemaClear loads the same
 * sketches with blank dimensions, and the IvestuDuomenuTikrinimas overloads mark empty required
 * text boxes red.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Xml;

namespace RalneTec
{
    /// <summary>
    ///     Logika interakcji dla klasy RunAround.xaml
    /// </summary>
    public partial class RunAround : Elysium.Controls.Window
    {
        /// <summary>
        /// Formats every value with the current culture, so the decimal separator follows the
        /// user's regional settings. The patterns set the precision: "0.0" gives one decimal place,
        /// "0.00" two, and "0" none.
        /// </summary>
        private void SetResults()
        {
            // The coil capacity is the only value scaled here. It is multiplied by 0.001 before
            // formatting, so a CoilCapacity of 12340 becomes 12.34 and is shown as "12.3".
            actCapacityResult.Text = (0.001 * coilSupply.UsageDataWater.CoilCapacity).ToString("0.0");
            safetyCapacityResult.Text = coilSupply.UsageDataWater.CalculatedReserveCapacity.ToString("0.0");
            shrResult.Text = coilSupply.UsageDataWater.CoilSHR.ToString("0.00");
            airVolFlowRateResult.Text = coilSupply.UsageDataWater.AirVolFlowrate.ToString("0.0");
            airInTempResult.Text = coilSupply.InputData.AirParametersIn.Temperature.Value.ToString("0.0");
            airInRhResult.Text = coilSupply.InputData.AirParametersIn.RelHumidity.Value.ToString("0.0");
            airOutTempResult.Text = coilSupply.InputData.AirParametersOut.Temperature.Value.ToString("0.0");
            airOutRhResult.Text = coilSupply.InputData.AirParametersOut.RelHumidity.Value.ToString("0.0");
            airVelocityResult.Text = coilSupply.WaterResults.AirVelocity.ToString("0.0");
            airPdResult.Text = coilSupply.WaterResults.CalculatedAirWetPressureDrop.ToString("0.0");
            airCondensResult.Text = coilSupply.UsageDataWater.CondensateFlowRate.ToString("0.0");
            // FluidText stays empty when the combo box has no selection (SelectedIndex -1) or an
            // index above 5, so the fluid field is then blank.
            string FluidText = string.Empty;
            if (fluidTypeValue.SelectedIndex == 0)
            {
                // The label comes from the third merged application dictionary, so this relies on
                // the order in which dictionaries are merged. Indexes 0 and 2 show the volume
                // ratio, and indexes 1 and 3 show the mass ratio.
                FluidText = (string)Application.Current.Resources.MergedDictionaries[2]["repWaterEGVol"] + " " + coilSupply.UsageDataWater.GlycolVolRatio.ToString("0.0") + " %";
            }
            else if (fluidTypeValue.SelectedIndex == 1)
            {
                FluidText = (string)Application.Current.Resources.MergedDictionaries[2]["repWaterEGMass"] + " " + coilSupply.UsageDataWater.GlycolMassRatio.ToString("0.0") + " %";
            }
            else if (fluidTypeValue.SelectedIndex == 2)
            {
                FluidText = (string)Application.Current.Resources.MergedDictionaries[2]["repWaterPGVol"] + " " + coilSupply.UsageDataWater.GlycolVolRatio.ToString("0.0") + " %";
            }
            else if (fluidTypeValue.SelectedIndex == 3)
            {
                FluidText = (string)Application.Current.Resources.MergedDictionaries[2]["repWaterPGMass"] + " " + coilSupply.UsageDataWater.GlycolMassRatio.ToString("0.0") + " %";
            }
            else if (fluidTypeValue.SelectedIndex == 4)
            {
                // Indexes 4 and 5 are fixed fluid names shown without any ratio.
                FluidText = "Hycool 30";
            }
            else if (fluidTypeValue.SelectedIndex == 5)
            {
                FluidText = "Freezium -60°C";
            }
            fluidResult.Text = FluidText;
            fluidInTempResult.Text = coilSupply.InputData.WaterParametersIn.Temperature.Value.ToString("0.0");
            FluidOutTempResult.Text = coilSupply.InputData.WaterParametersOut.Temperature.Value.ToString("0.0");
            // The fluid flow rate is rounded to a whole number, unlike the neighbouring values.
            fluidFlowRateResult.Text = coilSupply.UsageDataWater.FluidVolFlowrate.ToString("0");
            fluidPdResult.Text = coilSupply.WaterResults.CalculatedWaterPressureDrop.ToString("0.0");
            fluidVelocityResult.Text = coilSupply.WaterResults.FluidVelocity.ToString("0.0");

            // The exhaust coil fills the same fields as the supply coil, with a "Cooler" suffix,
            // except that no actual-capacity field is written for it.
            safetyCapacityResultCooler.Text = coilExhaust.UsageDataWater.CalculatedReserveCapacity.ToString("0.0");
            shrResultCooler.Text = coilExhaust.UsageDataWater.CoilSHR.ToString("0.00");
            airVolFlowRateResultCooler.Text = coilExhaust.UsageDataWater.AirVolFlowrate.ToString("0.0");
            airInTempResultCooler.Text = coilExhaust.InputData.AirParametersIn.Temperature.Value.ToString("0.0");
            airInRhResultCooler.Text = coilExhaust.InputData.AirParametersIn.RelHumidity.Value.ToString("0.0");
            airOutTempResultCooler.Text = coilExhaust.InputData.AirParametersOut.Temperature.Value.ToString("0.0");
            airOutRhResultCooler.Text = coilExhaust.InputData.AirParametersOut.RelHumidity.Value.ToString("0.0");
            airVelocityResultCooler.Text = coilExhaust.WaterResults.AirVelocity.ToString("0.0");
            airPdResultCooler.Text = coilExhaust.WaterResults.CalculatedAirWetPressureDrop.ToString("0.0");
            airCondensResultCooler.Text = coilExhaust.UsageDataWater.CondensateFlowRate.ToString("0.0");

            // Reuses the description built above, so both coils show the fluid chosen in the
            // single fluidTypeValue box, with coilSupply's glycol ratio.
            fluidResultCooler.Text = FluidText;
            fluidInTempResultCooler.Text = coilExhaust.InputData.WaterParametersIn.Temperature.Value.ToString("0.0");
            FluidOutTempResultCooler.Text = coilExhaust.InputData.WaterParametersOut.Temperature.Value.ToString("0.0");
            fluidFlowRateResultCooler.Text = coilExhaust.UsageDataWater.FluidVolFlowrate.ToString("0");
            fluidPdResultCooler.Text = coilExhaust.WaterResults.CalculatedWaterPressureDrop.ToString("0.0");
            fluidVelocityResultCooler.Text = coilExhaust.WaterResults.FluidVelocity.ToString("0.0");

            // These efficiencies describe the whole run-around system rather than either coil.
            sysEfficiency.Text = RunAroundSystem.Efficiency.ToString("0.0");
            erpEfficiency.Text = RunAroundSystem.EfficiencyEcodesign.ToString("0.0");


            // The expander is enabled and opened only once every result field has been written.
            resultsExpander.IsEnabled = true;
            resultsExpander.IsExpanded = true;

            coilNomenclatureSupply.Text = coilSupply.WaterResults.CoilNomenclature;
            coilNomenclatureExhaust.Text = coilExhaust.WaterResults.CoilNomenclature;

        }

        /// <summary>
        /// Uses &amp;= instead of &amp;&amp;, so all three group boxes are always checked. Every
        /// empty box is therefore highlighted even after an earlier group has failed.
        /// </summary>
        private bool IvestuDuomenuTikrinimas()
        {
            bool neraTusciu = IvestuDuomenuTikrinimas(coilSketchGroupBox);
            neraTusciu &= IvestuDuomenuTikrinimas(capacitiesGroupBox);
            neraTusciu &= IvestuDuomenuTikrinimas(availableCorrectioGroupBox);

            return neraTusciu;
        }

        /// <summary>
        /// Assumes the group box's Content is a Grid; any other content throws
        /// InvalidCastException. Only text boxes that are direct children of that Grid are checked,
        /// so boxes nested deeper are skipped.
        /// </summary>
        private bool IvestuDuomenuTikrinimas(GroupBox container)
        {
            bool neraTusciu = true;
            var txtBoxes = ((Grid)container.Content).Children.OfType<TextBox>();
            foreach (var tb in txtBoxes)
            {
                // The running result is passed in and returned, so once a box fails the result
                // stays false. Later boxes are still visited so they get highlighted or cleared.
                neraTusciu = TusciuTextBoxuPaieska(neraTusciu, tb);
            }

            return neraTusciu;
        }

        /// <summary>
        /// Returns false only when the box is blank or whitespace and is also enabled and visible.
        /// Otherwise it returns the incoming value unchanged. For example, a filled box given false
        /// still returns false, but its red background is removed.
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
                // ClearValue drops the local red brush so the style or default background shows
                // again, instead of fixing the background to a set colour.
                tb.ClearValue(BackgroundProperty);
            }

            return neraTusciu;
        }

        /// <summary>
        /// s1 and s2 are the resource names of the supply and exhaust sketches, in that order. Each
        /// resource must load as XAML whose root element is a Viewbox, or the cast throws.
        /// </summary>
        private void Schema(string s1, string s2)
        {
            var xmlNode = new XmlTextReader(CoilRes.Resources.GetResource(s1));
            Viewbox toshow = (Viewbox)System.Windows.Markup.XamlReader.Load(xmlNode);
            sketch.Child = toshow;
            // Marks that a sketch with computed dimensions is now on screen; SchemaClear does not
            // reset this flag.
            _paskaiciuota = true;

            // Dimension values use the default ToString with no format pattern, so they show full
            // precision in the current culture.
            DimensionTyping(toshow, "d1", coilSupply.WaterCoilDimensions.OverallLength.ToString());
            DimensionTyping(toshow, "d2", coilSupply.WaterCoilDimensions.BottomFlange.ToString());
            DimensionTyping(toshow, "d2_2", coilSupply.WaterCoilDimensions.TopFlange.ToString());
            DimensionTyping(toshow, "d3", coilSupply.WaterCoilDimensions.OverallHeight.ToString());
            DimensionTyping(toshow, "d4", coilSupply.WaterCoilDimensions.FinnedHeight.ToString());
            DimensionTyping(toshow, "d5", coilSupply.WaterCoilDimensions.DrenazoAtvamzdys.ToString());
            DimensionTyping(toshow, "d6", coilSupply.WaterCoilDimensions.ConnectionLength.ToString());
            DimensionTyping(toshow, "d7", coilSupply.WaterCoilDimensions.LeftRightFlange.ToString());
            DimensionTyping(toshow, "d8", coilSupply.WaterCoilDimensions.FinnedLength.ToString());
            DimensionTyping(toshow, "d9", coilSupply.WaterCoilDimensions.FlansasKolektorius.ToString());
            DimensionTyping(toshow, "d10", coilSupply.WaterCoilDimensions.CasingDepthA.ToString());
            DimensionTyping(toshow, "d11", coilSupply.WaterCoilDimensions.CasingDepthB.ToString());
            DimensionTyping(toshow, "d12", coilSupply.WaterCoilDimensions.CasingDepthC.ToString());
            DimensionTyping(toshow, "d13", coilSupply.WaterCoilDimensions.CasingDepthTotal.ToString());
            DimensionTyping(toshow, "d14", coilSupply.WaterCoilDimensions.D14.ToString());
            DimensionTyping(toshow, "d14_14", coilSupply.WaterCoilDimensions.D14_14.ToString());
            DimensionTyping(toshow, "d15", coilSupply.WaterCoilDimensions.D15.ToString());
            DimensionTyping(toshow, "d16", coilSupply.WaterCoilDimensions.D16.ToString());
            DimensionTyping(toshow, "d17", coilSupply.WaterCoilDimensions.D17.ToString());
            // The "DE" label always shows the fixed text, and the "id" label is always blanked.
            DimensionTyping(toshow, "DE", "DROP ELIMINATOR");
            DimensionTyping(toshow, "id", string.Empty);
            DimensionTyping(toshow, "dFlanges", coilSupply.WaterCoilDimensions.CasingDepthWithFlanges.ToString());

            // Without flanges, each Path with Uid "flange" inside the Canvas named "Clip" is
            // hidden. Hidden keeps the layout space, unlike Collapsed. The sketch must contain
            // that Canvas, or FindName returns null and the loop throws.
            if (!coilSupply.UsageData.UseFlanges)
            {
                foreach (Path child in ((Canvas)toshow.FindName("Clip")).Children.OfType<Path>())
                {
                    if (child.Uid == "flange")
                        child.Visibility = Visibility.Hidden;
                }
                // Blanks the flange-depth label after it was filled above, so a coil without
                // flanges shows no depth.
                DimensionTyping(toshow, "dFlanges", string.Empty);
            }



            // The exhaust sketch follows the same steps but reads coilExhaust throughout,
            // including its own UseFlanges setting. This means the two sketches can differ in
            // whether flanges are drawn.
            xmlNode = new XmlTextReader(CoilRes.Resources.GetResource(s2));
            Viewbox toshow2 = (Viewbox)System.Windows.Markup.XamlReader.Load(xmlNode);
            sketch2.Child = toshow2;
            _paskaiciuota = true;

            DimensionTyping(toshow2, "d1", coilExhaust.WaterCoilDimensions.OverallLength.ToString());
            DimensionTyping(toshow2, "d2", coilExhaust.WaterCoilDimensions.BottomFlange.ToString());
            DimensionTyping(toshow2, "d2_2", coilExhaust.WaterCoilDimensions.TopFlange.ToString());
            DimensionTyping(toshow2, "d3", coilExhaust.WaterCoilDimensions.OverallHeight.ToString());
            DimensionTyping(toshow2, "d4", coilExhaust.WaterCoilDimensions.FinnedHeight.ToString());
            DimensionTyping(toshow2, "d5", coilExhaust.WaterCoilDimensions.DrenazoAtvamzdys.ToString());
            DimensionTyping(toshow2, "d6", coilExhaust.WaterCoilDimensions.ConnectionLength.ToString());
            DimensionTyping(toshow2, "d7", coilExhaust.WaterCoilDimensions.LeftRightFlange.ToString());
            DimensionTyping(toshow2, "d8", coilExhaust.WaterCoilDimensions.FinnedLength.ToString());
            DimensionTyping(toshow2, "d9", coilExhaust.WaterCoilDimensions.FlansasKolektorius.ToString());
            DimensionTyping(toshow2, "d10", coilExhaust.WaterCoilDimensions.CasingDepthA.ToString());
            DimensionTyping(toshow2, "d11", coilExhaust.WaterCoilDimensions.CasingDepthB.ToString());
            DimensionTyping(toshow2, "d12", coilExhaust.WaterCoilDimensions.CasingDepthC.ToString());
            DimensionTyping(toshow2, "d13", coilExhaust.WaterCoilDimensions.CasingDepthTotal.ToString());
            DimensionTyping(toshow2, "d14", coilExhaust.WaterCoilDimensions.D14.ToString());
            DimensionTyping(toshow2, "d14_14", coilExhaust.WaterCoilDimensions.D14_14.ToString());
            DimensionTyping(toshow2, "d15", coilExhaust.WaterCoilDimensions.D15.ToString());
            DimensionTyping(toshow2, "d16", coilExhaust.WaterCoilDimensions.D16.ToString());
            DimensionTyping(toshow2, "d17", coilExhaust.WaterCoilDimensions.D17.ToString());
            DimensionTyping(toshow2, "DE", "DROP ELIMINATOR");
            DimensionTyping(toshow2, "id", string.Empty);
            DimensionTyping(toshow2, "dFlanges", coilExhaust.WaterCoilDimensions.CasingDepthWithFlanges.ToString());

            if (!coilExhaust.UsageData.UseFlanges)
            {
                foreach (Path child in ((Canvas)toshow2.FindName("Clip")).Children.OfType<Path>())
                {
                    if (child.Uid == "flange")
                        child.Visibility = Visibility.Hidden;
                }
                DimensionTyping(toshow2, "dFlanges", string.Empty);
            }
        }

        /// <summary>
        /// s must hold at least two resource names: s[0] for the supply sketch and s[1] for the
        /// exhaust sketch. Each step runs in its own try block, so a failure in one does not stop
        /// the others, and no error is reported to the caller.
        /// </summary>
        private void SchemaClear(string[] s)
        {

            // Any exception while clearing the nomenclature texts is swallowed, so the sketch
            // reloads below still run.
            try
            {
                coilNomenclatureSupply.Text = string.Empty;
                coilNomenclatureExhaust.Text = string.Empty;
            }
            catch (Exception) { }


            try
            {
                // Loads the supply sketch afresh rather than editing the one already shown, so no
                // value from an earlier Schema call survives.
                var xmlNode = new XmlTextReader(CoilRes.Resources.GetResource(s[0]));
                Viewbox toshow = (Viewbox)System.Windows.Markup.XamlReader.Load(xmlNode);
                sketch.Child = toshow;

                DimensionTyping(toshow, "d1", string.Empty);
                DimensionTyping(toshow, "d2", string.Empty);
                DimensionTyping(toshow, "d2_2", string.Empty);
                DimensionTyping(toshow, "d3", string.Empty);
                DimensionTyping(toshow, "d4", string.Empty);
                DimensionTyping(toshow, "d5", string.Empty);
                DimensionTyping(toshow, "d6", string.Empty);
                DimensionTyping(toshow, "d7", string.Empty);
                DimensionTyping(toshow, "d8", string.Empty);
                DimensionTyping(toshow, "d9", string.Empty);
                DimensionTyping(toshow, "d10", string.Empty);
                DimensionTyping(toshow, "d11", string.Empty);
                DimensionTyping(toshow, "d12", string.Empty);
                DimensionTyping(toshow, "d13", string.Empty);
                DimensionTyping(toshow, "d14", string.Empty);
                DimensionTyping(toshow, "d14_14", string.Empty);
                DimensionTyping(toshow, "d15", string.Empty);
                DimensionTyping(toshow, "d16", string.Empty);
                DimensionTyping(toshow, "d17", string.Empty);
                // Only the "DE" label keeps text in a cleared sketch; every dimension label is set
                // to empty.
                DimensionTyping(toshow, "DE", "DROP ELIMINATOR");
                DimensionTyping(toshow, "id", string.Empty);
                DimensionTyping(toshow, "dFlanges", string.Empty);
                // Unlike Schema, the flanges are hidden here whatever the coil's UseFlanges
                // setting is. If the sketch has no "Clip" canvas, the exception is caught and the
                // sketch stays shown without this step.
                foreach (Path child in ((Canvas)toshow.FindName("Clip")).Children.OfType<Path>())
                {
                    if (child.Uid == "flange")
                        child.Visibility = Visibility.Hidden;
                }
            }
            catch (Exception) { }

            try
            {
                // Clears the exhaust sketch the same way. Because it has its own try block, an
                // invalid or missing s[1] does not undo the supply sketch loaded above.
                var xmlNode = new XmlTextReader(CoilRes.Resources.GetResource(s[1]));
                Viewbox toshow2 = (Viewbox)System.Windows.Markup.XamlReader.Load(xmlNode);
                sketch2.Child = toshow2;

                DimensionTyping(toshow2, "d1", string.Empty);
                DimensionTyping(toshow2, "d2", string.Empty);
                DimensionTyping(toshow2, "d2_2", string.Empty);
                DimensionTyping(toshow2, "d3", string.Empty);
                DimensionTyping(toshow2, "d4", string.Empty);
                DimensionTyping(toshow2, "d5", string.Empty);
                DimensionTyping(toshow2, "d6", string.Empty);
                DimensionTyping(toshow2, "d7", string.Empty);
                DimensionTyping(toshow2, "d8", string.Empty);
                DimensionTyping(toshow2, "d9", string.Empty);
                DimensionTyping(toshow2, "d10", string.Empty);
                DimensionTyping(toshow2, "d11", string.Empty);
                DimensionTyping(toshow2, "d12", string.Empty);
                DimensionTyping(toshow2, "d13", string.Empty);
                DimensionTyping(toshow2, "d14", string.Empty);
                DimensionTyping(toshow2, "d14_14", string.Empty);
                DimensionTyping(toshow2, "d15", string.Empty);
                DimensionTyping(toshow2, "d16", string.Empty);
                DimensionTyping(toshow2, "d17", string.Empty);
                DimensionTyping(toshow2, "DE", "DROP ELIMINATOR");
                DimensionTyping(toshow2, "id", string.Empty);
                DimensionTyping(toshow2, "dFlanges", string.Empty);
                foreach (Path child in ((Canvas)toshow2.FindName("Clip")).Children.OfType<Path>())
                {
                    if (child.Uid == "flange")
                        child.Visibility = Visibility.Hidden;
                }
            }
            catch (Exception) { }

        }
    }
}
