/*
 * Builds the coil sketch shown in the window from a XAML resource, writes the current dimensions
 * into its named text blocks, and handles window-level events. SketchCode turns the product flags,
 * the selected product and the inspection side into a resource key. Sketch_Loaded passes that key
 * to SchemaClear while nothing has been calculated yet, and KoiloKodasOutside loads a resource by
 * key and fills it from the dimension object the flags select. DimensionTyping is the shared step
 * that swaps a named TextBlock's text and skips names the sketch lacks. Other handlers drag the
 * window, track a key sequence, keep the glycol box in step with the fluid choice, write an .acoil
 * file on close and raise PropertyChanged.
 */
#region

using CalcCoil.Coils.Freon;
using CalcCoil.Coils.Water;
using CalcCoil.Dimensions;
using CalcCoil.FluidBehaviour;
using CoilRes;
using Elysium.Controls;
using System;
using System.ComponentModel;
using System.Data.SQLite;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Printing;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Xps.Packaging;
using System.Xml;


#endregion

namespace RalneTec
{
    public partial class DorlaniaProduct : Elysium.Controls.Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Sąsajos ir duomenų įvedimas
        /// </summary>
        #region

        public Viewbox KoiloKodasOutside(string s)
        {
            // The resource named by s is parsed as XAML and its root is cast to Viewbox, so a
            // resource whose root is another element type makes the cast throw.
            var xmlReader = new XmlTextReader(CoilRes.Resources.GetResource(s));
            var result = (Viewbox)XamlReader.Load(xmlReader); //Sukuriam koilo eskizą iš resurso

            // The flags are checked in order and only the first true branch fills the sketch, so
            // DH or DHCW wins over DCW or SVK if several are set. With no flag set, the last
            // branch fills the d1 to d17 layout from the water dimensions.
            if ( isDH || isDHCW )
            {
                // These variants prefix the diameter with ø, so a D of 315 is shown as ø315.
                DimensionTyping(result, "D", "ø" + wCoilSupply.WaterCoilDimensions.ProductDimensions.D);
                DimensionTyping(result, "L1", wCoilSupply.WaterCoilDimensions.ProductDimensions.L1.ToString());
                DimensionTyping(result, "L", wCoilSupply.WaterCoilDimensions.ProductDimensions.L.ToString());
                DimensionTyping(result, "B", wCoilSupply.WaterCoilDimensions.ProductDimensions.B.ToString());
                DimensionTyping(result, "H", wCoilSupply.WaterCoilDimensions.ProductDimensions.H.ToString());
            }
            else if ( isDCW || isSVK )
            {
                // These variants join b and h into the single b_h label, so a b of 400 and an h of
                // 200 show as 400×200.
                DimensionTyping(result, "b_h", wCoilSupply.WaterCoilDimensions.ProductDimensions.b + "×" + wCoilSupply.WaterCoilDimensions.ProductDimensions.h);
                DimensionTyping(result, "L1", wCoilSupply.WaterCoilDimensions.ProductDimensions.L1.ToString());
                DimensionTyping(result, "L", wCoilSupply.WaterCoilDimensions.ProductDimensions.L.ToString());
                DimensionTyping(result, "B", wCoilSupply.WaterCoilDimensions.ProductDimensions.B.ToString());
                DimensionTyping(result, "H", wCoilSupply.WaterCoilDimensions.ProductDimensions.H.ToString());
            }
            else if ( isDCF )
            {
                // This is the same label set as the branch above, but it is read from
                // fCoilCooler's freon dimensions instead of the water ones.
                DimensionTyping(result, "b_h", fCoilCooler.FreonCoilDimensions.ProductDimensions.b + "×" + fCoilCooler.FreonCoilDimensions.ProductDimensions.h);
                DimensionTyping(result, "L1", fCoilCooler.FreonCoilDimensions.ProductDimensions.L1.ToString());
                DimensionTyping(result, "L", fCoilCooler.FreonCoilDimensions.ProductDimensions.L.ToString());
                DimensionTyping(result, "B", fCoilCooler.FreonCoilDimensions.ProductDimensions.B.ToString());
                DimensionTyping(result, "H", fCoilCooler.FreonCoilDimensions.ProductDimensions.H.ToString());
            }
            else if ( isDX )
            {
                // The dN labels map to different properties than in the water branch (d5 is
                // FinnedLength here, while the water branch puts FinnedLength in d8). The names
                // must therefore match the text blocks in the sketch that SketchCode chooses for
                // this product.
                DimensionTyping(result, "d1", fCoilCooler.FreonCoilDimensions.OverallLength.ToString());
                DimensionTyping(result, "d2", fCoilCooler.FreonCoilDimensions.BottomFlange.ToString());
                DimensionTyping(result, "d2_2", fCoilCooler.FreonCoilDimensions.TopFlange.ToString());
                DimensionTyping(result, "d3", fCoilCooler.FreonCoilDimensions.OverallHeight.ToString());
                DimensionTyping(result, "d4", fCoilCooler.FreonCoilDimensions.FinnedHeight.ToString());
                DimensionTyping(result, "d5", fCoilCooler.FreonCoilDimensions.FinnedLength.ToString());
                DimensionTyping(result, "d6", fCoilCooler.FreonCoilDimensions.FlansasKolektorius.ToString());
                DimensionTyping(result, "d7", fCoilCooler.FreonCoilDimensions.LeftRightFlange.ToString());
                DimensionTyping(result, "d8", fCoilCooler.FreonCoilDimensions.CasingDepthTotal.ToString());
                DimensionTyping(result, "d9", fCoilCooler.FreonCoilDimensions.ConnectionLength.ToString());
                DimensionTyping(result, "d10", fCoilCooler.FreonCoilDimensions.CasingDepthA.ToString());
                DimensionTyping(result, "d11", fCoilCooler.FreonCoilDimensions.CasingDepthB.ToString());
                DimensionTyping(result, "d12", fCoilCooler.FreonCoilDimensions.CasingDepthC.ToString());
                DimensionTyping(result, "d13", fCoilCooler.FreonCoilDimensions.CasingDepthD.ToString());
                DimensionTyping(result, "d14", fCoilCooler.FreonCoilDimensions.CasingDepthE.ToString());
                DimensionTyping(result, "d15", fCoilCooler.FreonCoilDimensions.CasingDepthF.ToString());
                DimensionTyping(result, "d16", fCoilCooler.FreonCoilDimensions.CasingDepthG.ToString());
                DimensionTyping(result, "d17", fCoilCooler.FreonCoilDimensions.D17.ToString());
                DimensionTyping(result, "d18", fCoilCooler.FreonCoilDimensions.D18.ToString());
                DimensionTyping(result, "d19", fCoilCooler.FreonCoilDimensions.D19.ToString());
                DimensionTyping(result, "d20", fCoilCooler.FreonCoilDimensions.D20.ToString());
                DimensionTyping(result, "d21", fCoilCooler.FreonCoilDimensions.D21.ToString());
                DimensionTyping(result, "d22", fCoilCooler.FreonCoilDimensions.D22.ToString());
                DimensionTyping(result, "d23", fCoilCooler.FreonCoilDimensions.D23.ToString());
                // The id text block is emptied rather than given a value.
                DimensionTyping(result, "id", string.Empty);
            }
            else
            {
                DimensionTyping(result, "d1", wCoilSupply.WaterCoilDimensions.OverallLength.ToString());
                DimensionTyping(result, "d2", wCoilSupply.WaterCoilDimensions.BottomFlange.ToString());
                DimensionTyping(result, "d2_2", wCoilSupply.WaterCoilDimensions.TopFlange.ToString());
                DimensionTyping(result, "d3", wCoilSupply.WaterCoilDimensions.OverallHeight.ToString());
                DimensionTyping(result, "d4", wCoilSupply.WaterCoilDimensions.FinnedHeight.ToString());
                DimensionTyping(result, "d5", wCoilSupply.WaterCoilDimensions.DrenazoAtvamzdys.ToString());
                DimensionTyping(result, "d6", wCoilSupply.WaterCoilDimensions.ConnectionLength.ToString());
                DimensionTyping(result, "d7", wCoilSupply.WaterCoilDimensions.LeftRightFlange.ToString());
                DimensionTyping(result, "d8", wCoilSupply.WaterCoilDimensions.FinnedLength.ToString());
                DimensionTyping(result, "d9", wCoilSupply.WaterCoilDimensions.FlansasKolektorius.ToString());
                DimensionTyping(result, "d10", wCoilSupply.WaterCoilDimensions.CasingDepthA.ToString());
                DimensionTyping(result, "d11", wCoilSupply.WaterCoilDimensions.CasingDepthB.ToString());
                DimensionTyping(result, "d12", wCoilSupply.WaterCoilDimensions.CasingDepthC.ToString());
                DimensionTyping(result, "d13", wCoilSupply.WaterCoilDimensions.CasingDepthTotal.ToString());
                DimensionTyping(result, "d14", wCoilSupply.WaterCoilDimensions.D14.ToString());
                DimensionTyping(result, "d14_14", wCoilSupply.WaterCoilDimensions.D14_14.ToString());
                DimensionTyping(result, "d15", wCoilSupply.WaterCoilDimensions.D15.ToString());
                DimensionTyping(result, "d16", wCoilSupply.WaterCoilDimensions.D16.ToString());
                DimensionTyping(result, "d17", wCoilSupply.WaterCoilDimensions.D17.ToString());

                // DE gets fixed text instead of a dimension, and a sketch without a DE block is
                // skipped by DimensionTyping.
                DimensionTyping(result, "DE", "DROP ELIMINATOR");
                DimensionTyping(result, "id", string.Empty);
            }

            // FindName returns null when there is no element named Clip, and reading cv.Children
            // below would then throw. Every sketch loaded here is expected to contain a Canvas
            // named Clip.
            var cv = (Canvas)result.FindName("Clip"); //Pažymim korpusą

            // Only direct Path children of Clip are restroked, so paths nested in inner panels
            // keep their own stroke.
            foreach ( var path in cv.Children.OfType<Path>() )
            {
                path.Stroke = Brushes.Black;
            }

            foreach ( var path in cv.Children.OfType<Path>() )
            {
                // Paths whose Uid is flange are set to Hidden rather than removed, so they stay in
                // the tree and could be shown again.
                if ( path.Uid == "flange" )
                {
                    path.Visibility = Visibility.Hidden;
                }
            }

            // The dFlanges label is emptied for every product type, after the branch-specific
            // labels have been written.
            DimensionTyping(result, "dFlanges", string.Empty);

            return result;
        }

        /// <summary>
        /// Replaces all inlines of the named TextBlock with one Run, so any formatting runs in the
        /// template text are dropped. A name that is not found is ignored, which lets one call list
        /// serve sketches that lack some labels.
        /// </summary>
        private static void DimensionTyping(Viewbox result, string textBlockName, string newText)
        {
            var txt = (TextBlock)result.FindName(textBlockName);

            if ( txt != null )
            {
                var run = new Run(newText);
                txt.Inlines.Clear();
                txt.Inlines.Add(run);
            }
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            // The key's enum name is appended, so a letter key adds one character but keys such as
            // Space or D1 add several. Those keys break the prefix check below and clear the
            // buffer.
            _easter += e.Key.ToString();

            var secretCode = "TRALIWALI";

            // The buffer is cleared when it grows past the code or stops being a prefix of it, and
            // also after a full match. For example, T, R, A leaves TRA; a following X makes TRAX,
            // which is no longer a prefix, so the buffer resets and the X is lost too.
            if ( _easter.Length > secretCode.Length )
            {
                _easter = string.Empty;
            }
            else if ( _easter != secretCode.Substring(0, _easter.Length) )
            {
                _easter = string.Empty;
            }
            else if ( _easter == secretCode )
            {
                _easter = string.Empty;
                var nw = new NotificationWindow("a", "egg");
                nw.Show();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Keyboard focus starts in the flow rate box once the window has loaded.
            flowRateValue.Focus();
        }

        private void Sketch_Loaded(object sender, RoutedEventArgs e)
        {
            // The sketch is reset from the computed key only while _paskaiciuota is false; once it
            // is true, loading the sketch leaves it as it is.
            if ( !_paskaiciuota )
            {
                var svgKodas = SketchCode();
                SchemaClear(svgKodas);
            }
        }

        /// <summary>
        /// Builds the resource key from the first matching flag, checked in the same order as
        /// KoiloKodasOutside. With isDCF, side is2 and product DCF-7,0-48-3 the key is DCF-is2-3H.
        /// With no flag set and side is1 it is h2o-m1-xx-cxx-xcir-1h-is1.
        /// </summary>
        private string SketchCode()
        {
            var svgKodas = new StringBuilder();

            if ( isDH )
            {
                svgKodas.Append("DH");
            }
            else if ( isDCW )
            {
                svgKodas.Append("DCW");
                svgKodas.Append("-");

                // If inspectSide holds neither is1 nor is2, nothing is appended and the key ends
                // with the dash.
                if ( inspectSide.SelectedItem == is1 )
                {
                    svgKodas.Append("is1");
                }

                if ( inspectSide.SelectedItem == is2 )
                {
                    svgKodas.Append("is2");
                }
            }
            else if ( isDHCW )
            {
                svgKodas.Append("DHCW");
            }
            else if ( isDCF )
            {
                svgKodas.Append("DCF");
                svgKodas.Append("-");

                if ( inspectSide.SelectedItem == is1 )
                {
                    svgKodas.Append("is1");
                }

                if ( inspectSide.SelectedItem == is2 )
                {
                    svgKodas.Append("is2");
                }

                // The match is an exact string comparison, so the decimal comma and spelling must
                // equal the list items. Only these four products get -2H and only DCF-7,0-48-3
                // gets -3H; any other DCF product gets no suffix.
                if ( (string)DorlaniaProductsList.SelectedItem == "DCF-3,0-20-2" || (string)DorlaniaProductsList.SelectedItem == "DCF-4,0-27-2" || (string)DorlaniaProductsList.SelectedItem == "DCF-4,5-31-2" || (string)DorlaniaProductsList.SelectedItem == "DCF-7,0-48-2" )
                {
                    svgKodas.Append("-2H");
                }
                else if ( (string)DorlaniaProductsList.SelectedItem == "DCF-7,0-48-3" )
                {
                    svgKodas.Append("-3H");
                }
            }
            else if ( isSVK )
            {
                svgKodas.Append("SVK");

                // SVK keys carry no dash or inspection side: the one listed product gives SVK-1C
                // and every other product gives plain SVK.
                if ( (string)DorlaniaProductsList.SelectedItem == "SVK-400×200-2" )
                {
                    svgKodas.Append("-1C");
                }
            }
            else if ( isDX )
            {
                // The dx key is fixed except for the inspection side, for example
                // dx-m1-cxx-1step-rc-is1.
                svgKodas.Append("dx");
                svgKodas.Append("-");
                svgKodas.Append("m1");
                svgKodas.Append("-");
                svgKodas.Append("cxx");
                svgKodas.Append("-");
                svgKodas.Append("1step-rc");
                svgKodas.Append("-");

                if ( inspectSide.SelectedItem == is1 )
                {
                    svgKodas.Append("is1");
                }

                if ( inspectSide.SelectedItem == is2 )
                {
                    svgKodas.Append("is2");
                }
            }
            else
            {
                svgKodas.Append("h2o");
                svgKodas.Append("-");
                svgKodas.Append("m1");
                svgKodas.Append("-");
                svgKodas.Append("xx");
                svgKodas.Append("-");
                svgKodas.Append("cxx");
                svgKodas.Append("-");
                svgKodas.Append("xcir");
                svgKodas.Append("-");
                svgKodas.Append("1h");
                svgKodas.Append("-");

                if ( inspectSide.SelectedItem == is1 )
                {
                    svgKodas.Append("is1");
                }

                if ( inspectSide.SelectedItem == is2 )
                {
                    svgKodas.Append("is2");
                }
            }

            return svgKodas.ToString();
        }

        #endregion

        /// <summary>
        /// A depth-first search that returns d itself if it is a TextBox, otherwise the first
        /// TextBox among its visual descendants in child order. It returns null when d is null or
        /// no TextBox exists. Only the visual tree is walked, so elements that have not been
        /// rendered into it are not found.
        /// </summary>
        private TextBox FindTextBox(DependencyObject d)
        {
            var tb = d as TextBox;

            if ( d != null && tb == null )
            {
                for ( int i = 0, count = VisualTreeHelper.GetChildrenCount(d); i < count; i++ )
                {
                    tb = FindTextBox(VisualTreeHelper.GetChild(d, i));
                    if ( tb != null )
                    {
                        break;
                    }
                }
            }

            return tb;
        }

        /// <summary>
        /// Mygtukų valdymas
        /// </summary>
        #region

        private void Help_Click(object sender, RoutedEventArgs e)
        {
            // The relative file name is resolved against the process's current directory and
            // opened with the handler the shell associates with PDF files.
            Process.Start("manual.pdf");
        }

        #endregion

        /// <summary>
        /// Tempimas kojįlentės
        /// </summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            // The base handler runs first. DragMove is only called while the button is still
            // pressed, because it requires the left mouse button to be down.
            base.OnMouseLeftButtonDown(e);
            if ( e.ButtonState == MouseButtonState.Pressed )
            {
                DragMove();
            }
        }

        /// <summary>
        /// The file path is built from the application base directory plus last/ap.acoil, and the
        /// save runs on every close, whether or not the connection was closed.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            // The connection is closed before the last session is saved, unless a product window
            // opened from this one still reads through it.
            if (!Application.Current.Windows.OfType<DorlaniaProduct>().Any(w => w != this))
                con.Close();
            // Išsaugomas .acoil failas
            IssaugomFaila(AppDomain.CurrentDomain.BaseDirectory + @"last/ap.acoil");
        }

        private void FluidTypeValue_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // glycol can still be null when this fires, and in that case the handler does nothing
            // at all, not even the water-out refresh at the end.
            if ( glycol == null )
            {
                return;
            }

            // Index 0 forces the value to 0 and locks the box. Indices 5 and 6 lock it at 100 and
            // 50 respectively.
            if ( fluidTypeValue.SelectedIndex == 0 )
            {
                glycol.Text = "0";
                glycol.IsEnabled = false;
            }
            else if ( fluidTypeValue.SelectedIndex == 5 || fluidTypeValue.SelectedIndex == 6 )
            {
                glycol.IsEnabled = false;
                if ( fluidTypeValue.SelectedIndex == 5 )
                {
                    glycol.Text = "100";
                }
                else
                {
                    glycol.Text = "50";
                }
            }
            else
            {
                // Every other index unlocks the box and sets its allowed range to 0 through 60
                // through the mask behaviour.
                numericTextBox.TextBoxMaskBehavior.SetMinimumValue(glycol, 0.0);
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(glycol, 60.0);

                // The text is clamped into the new range. For example, "75" becomes "60" and "-5"
                // becomes "0". Text that is not a number is left as it is.
                double glycolValue;
                if (double.TryParse(glycol.Text, out glycolValue))
                {
                    glycol.Text = Math
                       .Max(glycolValue, numericTextBox.TextBoxMaskBehavior.GetMinimumValue(glycol))
                       .ToString();
                    glycol.Text = Math
                       .Min(double.Parse(glycol.Text), numericTextBox.TextBoxMaskBehavior.GetMaximumValue(glycol))
                       .ToString();
                }
                glycol.IsEnabled = true;
            }

            // Every path except the early return ends by rerunning the water-out handler with null
            // event args, so that handler must not rely on its args.
            WaterOutTempFlow_SelectionChanged(waterOutTempFlow, null);
        }

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string name = null)
        {
            // The null-conditional call skips raising the event when nothing is subscribed.
            // CallerMemberName fills name with the calling member's name when no argument is
            // passed.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        #endregion
    }
}
