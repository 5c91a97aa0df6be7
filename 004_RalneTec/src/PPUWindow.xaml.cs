/*
 * Sizes a pump-and-valve unit from flow, temperature, fluid and pressure-drop inputs, draws its
 * schematic and builds a printable report. Calculate_Click checks the inputs and builds a
 * CalcCoil.DorlaniaPPU. If its ErrorCode is 0, it keeps the result in the static apump and shows
 * it through SetResults, which sets _paskaiciuota. Class handlers are registered once and pass
 * control events to all open windows, so an edit made after a result clears it through AnyChanges.
 * SketchCode picks the XAML sketch that Schema and KoiloKodasOutside load and label in the current
 * language. Inputs are saved as a PPUToolSaver. A report first saves them under a new reference
 * number, then SetDocument lays apump out as an XPS-backed FlowDocument.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;
using System.Xml;
using RalneTec.Classes_etc;

namespace RalneTec
{
    public partial class PPUWindow
    {
        #region Global Variables
        /// <summary>
        /// This bool is to know if calculation has been made.
        /// </summary>
        private bool _paskaiciuota;

        /// <summary>
        /// A field to store a pointer to report.
        /// </summary>
        private Report rp;
        #endregion

        #region Variables
        /// <summary>
        /// Rebuilt from scratch by each SetDocument call and handed to the Report, so it only ever
        /// holds the blocks of the latest report.
        /// </summary>
        public FlowDocument FlowDocument;
        
        /// <summary>
        /// Shared by every PPUWindow and set only when a calculation ends with ErrorCode 0. The
        /// report and the actuator and valve document buttons read it, so a successful calculation
        /// must have happened first. A later successful calculation in any window replaces it.
        /// </summary>
        internal static CalcCoil.DorlaniaPPU apump;
        #endregion

        // Class handlers are registered once per process and forwarded to every open window.
        static bool _classHandlersRegistered;
        /// <summary>
        /// Windows that receive the forwarded class events. Each constructor adds its window and
        /// the Closed lambda removes it, so only live windows handle events.
        /// </summary>
        static readonly List<PPUWindow> _openInstances = new List<PPUWindow>();

        /// <summary>
        /// Loads the XAML, joins _openInstances and, only on the first construction in the process,
        /// registers the shared class handlers.
        /// </summary>
        public PPUWindow()
        {
            InitializeComponent();

            // Register custom events.
            _openInstances.Add(this);
            // Removing the window on close stops a closed window from reacting to controls that
            // live in other windows.
            Closed += (s, e) => _openInstances.Remove(this);
            // EventManager class handlers cannot be unregistered and would run once per
            // registration. The static flag keeps a single set for all windows, and each set
            // forwards to every window in the list.
            if (!_classHandlersRegistered)
            {
                _classHandlersRegistered = true;
                // Each lambda loops over a ToArray snapshot. A handler that closes a window, which
                // removes it from the list, therefore cannot change the collection mid-loop. The
                // handler runs for that control type in every window of the application, which is
                // why the targets check the parent window.
                EventManager.RegisterClassHandler(
                    typeof(TextBox),
                    TextBoxBase.TextChangedEvent,
                    new RoutedEventHandler((s, e) => { foreach (var w in _openInstances.ToArray()) w.AnyTextBox_OnTextChanged(s, e); }));

                // Only CheckedEvent is registered, so checking a box reaches AnyCheckBox_OnChecked
                // and unchecking it raises nothing here.
                EventManager.RegisterClassHandler(
                    typeof(CheckBox),
                    CheckBox.CheckedEvent,
                    new RoutedEventHandler((s, e) => { foreach (var w in _openInstances.ToArray()) w.AnyCheckBox_OnChecked(s, e); }));

                // Any ComboBox selection change, including one made from code such as
                // NuskaitomFaila, reaches AnyComboBox_OnSelectionChanged in every open window.
                EventManager.RegisterClassHandler(
                    typeof(ComboBox),
                    ComboBox.SelectionChangedEvent,
                    new RoutedEventHandler((s, e) => { foreach (var w in _openInstances.ToArray()) w.AnyComboBox_OnSelectionChanged(s, e); }));

                // Applies to every TextBox in the application, not only those inside a PPUWindow,
                // because AnyTextBox_OnGotFocus does no window check.
                EventManager.RegisterClassHandler(
                    typeof(TextBox),
                    TextBox.GotFocusEvent,
                    new RoutedEventHandler((s, e) => { foreach (var w in _openInstances.ToArray()) w.AnyTextBox_OnGotFocus(s, e); }));
            }
        }

        /// <summary>
        /// Opens the window pre-filled with a caller's values and locks those inputs, so the user
        /// edits only the remaining fields. this() runs first, so the event forwarding is already
        /// in place before any control is set here.
        /// </summary>
        public PPUWindow(double fluidFlowRate, double tempin, double tempout, int glygoltype, double glycolratio, double coilPD)
            : this()
        {

            // The caller's flow rate is read as the index-0 kind of flow value. If this changes
            // the selection, FlowRateCapacity_SelectionChanged limits the value box to 0 to 61000.
            flowRateCapacity.SelectedIndex = 0;
            flowRateCapacity.IsEnabled = false;

            // double.ToString uses the current culture, the same culture double.Parse uses in
            // Calculate_Click, so the value reads back unchanged on this machine.
            flowRateCapacityValue.Text = fluidFlowRate.ToString();
            flowRateCapacityValue.IsEnabled = false;

            waterInTempValue.Text = tempin.ToString();
            waterInTempValue.IsEnabled = false;

            waterOutTempValue.Text = tempout.ToString();
            waterOutTempValue.IsEnabled = false;

            // GlycolType 0 water, 1-2 ethylene and 3-4 propylene glycol (vol/mass %) map to this
            // window's 3-item fluid list; the other fluids have none and leave no selection.
            fluidTypeValue.SelectedIndex = glygoltype <= 4 ? (glygoltype + 1) / 2 : -1;
            // With the integer division above, glygoltype 0 gives index 0, 2 gives (2+1)/2 = 1 and
            // 4 gives 2. A value of 5 or more gives -1, so no fluid is selected. The combo is
            // locked in every case.
            fluidTypeValue.IsEnabled = false;


            // The glycol ratio is locked even when the mapped fluid is water; Calculate_Click
            // still parses it.
            glycolRatio.Text = glycolratio.ToString();
            glycolRatio.IsEnabled = false;

            coilPDValue.Text = coilPD.ToString();
            coilPDValue.IsEnabled = false;

            // Index 0 on pdmainpump makes Calculate_Click use zero for the main pump pressure,
            // distance and friction, and skip reading their boxes.
            pdmainpump.SelectedIndex = 0;
        }

        #region Change tracking functions.

        /// <summary>
        /// Runs once per open PPUWindow for every ComboBox selection change in the application.
        /// Only a window that holds a result reacts, and only when the combo sits inside a
        /// PPUWindow.
        /// </summary>
        private void AnyComboBox_OnSelectionChanged(object sender, RoutedEventArgs e)
        {
            // If calculation has been made
            if (_paskaiciuota)
            {
                var combo = (ComboBox)sender;

                // A combo that is not in any window's visual tree gives null here, and the event
                // is then ignored.
                var window = PPUWindow.GetParentWindow(combo);

                // Comparing the runtime type name means a window of a class derived from PPUWindow
                // would not match.
                if (null != window)
                {
                    // If the parent window of the ComboBox is a PPUWindow, the window has been changed.
                    if (window.GetType().Name == "PPUWindow")
                        AnyChanges();
                }
            }
        }

        /// <summary>
        /// Same gate as the combo handler, applied to a CheckBox that has just become checked.
        /// </summary>
        private void AnyCheckBox_OnChecked(object sender, RoutedEventArgs e)
        {
            // If calculation has been made
            if (_paskaiciuota)
            {
                var box = (CheckBox)sender;

                var window = PPUWindow.GetParentWindow(box);

                if (null != window)
                {
                    // If the parent window of the CheckBox is a PPUWindow, the window has been changed.
                    if (window.GetType().Name == "PPUWindow")
                        AnyChanges();
                }
            }
        }

        /// <summary>
        /// Same gate as the combo handler. Read-only boxes are also skipped, so SetResults can
        /// write its read-only result boxes without clearing the result it is showing.
        /// </summary>
        private void AnyTextBox_OnTextChanged(object sender, RoutedEventArgs e)
        {
            // If calculation has been made
            if (_paskaiciuota)
            {
                var textBox = (TextBox)sender;

                // If the TextBox is read-only, it is most probably a result text box, for showing the actual result.
                // We don't need to take action when it had been changed.
                if (textBox.IsReadOnly)
                    return;

                var window = PPUWindow.GetParentWindow(textBox);

                if (null != window)
                {
                    // If the parent window of the TextBox is a PPUWindow, the window has been changed.
                    if (window.GetType().Name == "PPUWindow")
                        AnyChanges();
                }
            }
        }

        /// <summary>
        /// Recursive method to find out a dependency object's parent window.
        /// </summary>
        /// <param name="child">Dependency object.</param>
        /// <returns>Parent window.</returns>
        public static Window GetParentWindow(DependencyObject child)
        {
            // Climbs one visual parent per call until a Window is found. A null parent means the
            // element is the tree root or not attached, and null is returned. The recursion depth
            // equals the element's depth in the visual tree.
            DependencyObject parent = VisualTreeHelper.GetParent(child);

            if (null == parent)
                return null;

            Window parentWindow = parent as Window;
            if (null != parentWindow)
                return parentWindow;

            return GetParentWindow(parent);
        }

        /// <summary>
        /// Returns the window to its not-calculated state. The result boxes keep their old text,
        /// but the collapsed, disabled expander hides them until SetResults runs again. apump is
        /// not cleared, so it still holds the last good result.
        /// </summary>
        private void AnyChanges()
        {
            // Reset the result information.
            _paskaiciuota = false;

            // Rebuilds the sketch from the current valve and inspection-side selections.
            string s = SketchCode();
            Schema(s);
            resultsExpander.IsExpanded = false;
            resultsExpander.IsEnabled = false;
        }

        /// <summary>
        /// Selecting the whole text on focus lets a typed value replace the old one. It runs for
        /// any TextBox in the application, once per open PPUWindow.
        /// </summary>
        private void AnyTextBox_OnGotFocus(object sender, RoutedEventArgs e)
        {
            TextBox textBox = (TextBox)sender;

            textBox.SelectAll();
        }

        #endregion



        #region sketch & expanders

        /// <summary>
        /// Column 0 is sized by the sketch expander and column 1 by the results expander. An
        /// expanded sketch takes the star share, and the results take it only while the sketch is
        /// collapsed. Both expanded gives column 0 star and column 1 auto. Only the results
        /// expanded gives column 0 auto and column 1 star.
        /// </summary>
        private void Expanded_or_collapsed(object sender, RoutedEventArgs e)
        {
            // Either expander field can still be null when the event is raised while the XAML is
            // being loaded.
            if (null == resultsExpander || null == sketchExpander)
                return;

            if (resultsExpander.IsExpanded && !sketchExpander.IsExpanded)
            {
                this.expanderGrid.ColumnDefinitions[1].Width = new GridLength(1, GridUnitType.Star);
            }
            else
            {
                this.expanderGrid.ColumnDefinitions[1].Width = new GridLength(1, GridUnitType.Auto);
            }

            if (sketchExpander.IsExpanded)
            {
                this.expanderGrid.ColumnDefinitions[0].Width = new GridLength(1, GridUnitType.Star);
            }
            else
            {
                this.expanderGrid.ColumnDefinitions[0].Width = new GridLength(1, GridUnitType.Auto);
            }
        }

        /// <summary>
        /// Draws the plain sketch when the sketch host loads, unless a result is already held.
        /// </summary>
        private void Sketch_Loaded(object sender, RoutedEventArgs e)
        {
            if (false == _paskaiciuota)
            {
                string s = SketchCode();
                Schema(s);
            }
        }

        /// <summary>
        /// Loads the sketch XAML named by s from CoilRes.Resources, shows it and writes the
        /// numbered legend for the selected valve type. Any exception is swallowed. A failure
        /// before the new sketch is assigned leaves the previous one on screen, and a failure while
        /// writing labels leaves a partly labelled sketch.
        /// </summary>
        private void Schema(string s)
        {
            // Returns when sketch is not yet assigned, as during XAML loading.
            if (null == sketch)
                return;

            try
            {
                var resource = CoilRes.Resources.GetResource(s);

                var reader = new XmlTextReader(resource);

                // The cast requires the resource's root element to be a Viewbox; anything else
                // throws and is caught below.
                var result = (Viewbox)System.Windows.Markup.XamlReader.Load(reader);

                // The legend is written into the new tree after it is attached. This works because
                // FindName searches the loaded tree's own name scope, not the window's.
                this.sketch.Child = result;

                // Update the text before typing dimensions
                if (valveType.SelectedItem == this.TwoWayValve)
                {
                    // Dictionary 2 is the language dictionary, as the Source checks in
                    // PassportView_Click show. d0 gets the legend heading and d1 onward get
                    // numbered part names.
                    DimensionTyping(result, "d0", (string)Application.Current.Resources.MergedDictionaries[2]["ppuLegend"]);
                    DimensionTyping(result, "d1", "1. " + (string)Application.Current.Resources.MergedDictionaries[2]["ppu2wayValve"]);
                    DimensionTyping(result, "d2", "2. " + (string)Application.Current.Resources.MergedDictionaries[2]["ppuBallValve"]);
                    DimensionTyping(result, "d3", "3. " + (string)Application.Current.Resources.MergedDictionaries[2]["ppuWaterFilter"]);
                    DimensionTyping(result, "d4", "4. " + (string)Application.Current.Resources.MergedDictionaries[2]["ppuBalancValve"]);
                    DimensionTyping(result, "d5", "5. " + (string)Application.Current.Resources.MergedDictionaries[2]["ppuPrimaryPump"]);
                }
                else if (valveType.SelectedItem == this.ThreeWayValve)
                {
                    // The three-way sketch has nine numbered parts, d1 to d9.
                    DimensionTyping(result, "d0", (string)Application.Current.Resources.MergedDictionaries[2]["ppuLegend"]);
                    DimensionTyping(result, "d1", "1. " + (string)Application.Current.Resources.MergedDictionaries[2]["ppu3wayValve"]);
                    DimensionTyping(result, "d2", "2. " + (string)Application.Current.Resources.MergedDictionaries[2]["ppuCircPump"]);
                    DimensionTyping(result, "d3", "3. " + (string)Application.Current.Resources.MergedDictionaries[2]["ppuThermoManom"]);
                    DimensionTyping(result, "d4", "4. " + (string)Application.Current.Resources.MergedDictionaries[2]["ppuBallValve"]);
                    DimensionTyping(result, "d5", "5. " + (string)Application.Current.Resources.MergedDictionaries[2]["ppuBalancValve"]);
                    DimensionTyping(result, "d6", "6. " + (string)Application.Current.Resources.MergedDictionaries[2]["ppuRegulatValve"]);
                    DimensionTyping(result, "d7", "7. " + (string)Application.Current.Resources.MergedDictionaries[2]["ppuCheckValve"]);
                    DimensionTyping(result, "d8", "8. " + (string)Application.Current.Resources.MergedDictionaries[2]["ppuWaterFilter"]);
                    DimensionTyping(result, "d9", "9. " + (string)Application.Current.Resources.MergedDictionaries[2]["ppuPrimaryPump"]);
                }
                else if (valveType.SelectedItem == this.MiniKit)
                {
                    // The mini kit uses d1 to d7. Its right and left sketches share these labels,
                    // since both keys come from the same branch.
                    DimensionTyping(result, "d0", (string)Application.Current.Resources.MergedDictionaries[2]["ppuLegend"]);
                    DimensionTyping(result, "d1", "1. " + (string)Application.Current.Resources.MergedDictionaries[2]["ppuRutulinisRankena"]);
                    DimensionTyping(result, "d2", "2. " + (string)Application.Current.Resources.MergedDictionaries[2]["ppu3wayValve"]);
                    DimensionTyping(result, "d3", "3. " + (string)Application.Current.Resources.MergedDictionaries[2]["ppuBalancValve"]);
                    DimensionTyping(result, "d4", "4. " + (string)Application.Current.Resources.MergedDictionaries[2]["ppuCheckValve"]);
                    DimensionTyping(result, "d5", "5. " + (string)Application.Current.Resources.MergedDictionaries[2]["ppuWaterFilter"]);
                    DimensionTyping(result, "d6", "6. " + (string)Application.Current.Resources.MergedDictionaries[2]["ppuRutulinisNuleidimas"]);
                    DimensionTyping(result, "d7", "7. " + (string)Application.Current.Resources.MergedDictionaries[2]["ppuThermometer"]);
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Replaces every inline of the named TextBlock with one Run of newText, dropping any
        /// formatting runs the sketch had. A name the sketch does not define gives null and is
        /// skipped, so one label list also works for a sketch with fewer legend entries.
        /// </summary>
        internal static void DimensionTyping(Viewbox result, String textBlockName, String newText)
        {
            TextBlock textBlock = (TextBlock)result.FindName(textBlockName);
            if (null != textBlock)
            {
                Run run = new Run(newText);
                textBlock.Inlines.Clear();
                textBlock.Inlines.Add(run);
            }
        }

        /// <summary>
        /// Fancy version of the method for the report
        /// </summary>
        /// <param name="s">sketch code</param>
        /// <returns>sketch xaml stream</returns>
        public Viewbox KoiloKodasOutside(string s)
        {
            // Builds a second, independent copy of the sketch for the report, because a WPF
            // element can have only one parent and the Viewbox shown in the window is already
            // placed. Unlike Schema there is no catch, so a missing resource throws out to
            // SetDocument.
            var resource = CoilRes.Resources.GetResource(s);

            var reader = new XmlTextReader(resource);

            var result = (Viewbox)System.Windows.Markup.XamlReader.Load(reader);

            #region update the text before typing dimensions

            if (valveType.SelectedItem == this.TwoWayValve)
            {
                DimensionTyping(result, "d0", (string)System.Windows.Application.Current.Resources.MergedDictionaries[2]["ppuLegend"]);
                DimensionTyping(result, "d1", "1. " + (string)System.Windows.Application.Current.Resources.MergedDictionaries[2]["ppu2wayValve"]);
                DimensionTyping(result, "d2", "2. " + (string)System.Windows.Application.Current.Resources.MergedDictionaries[2]["ppuBallValve"]);
                DimensionTyping(result, "d3", "3. " + (string)System.Windows.Application.Current.Resources.MergedDictionaries[2]["ppuWaterFilter"]);
                DimensionTyping(result, "d4", "4. " + (string)System.Windows.Application.Current.Resources.MergedDictionaries[2]["ppuBalancValve"]);
                DimensionTyping(result, "d5", "5. " + (string)System.Windows.Application.Current.Resources.MergedDictionaries[2]["ppuPrimaryPump"]);
            }
            else if (valveType.SelectedItem == this.ThreeWayValve)
            {
                DimensionTyping(result, "d0", (string)System.Windows.Application.Current.Resources.MergedDictionaries[2]["ppuLegend"]);
                DimensionTyping(result, "d1", "1. " + (string)System.Windows.Application.Current.Resources.MergedDictionaries[2]["ppu3wayValve"]);
                DimensionTyping(result, "d2", "2. " + (string)System.Windows.Application.Current.Resources.MergedDictionaries[2]["ppuCircPump"]);
                DimensionTyping(result, "d3", "3. " + (string)System.Windows.Application.Current.Resources.MergedDictionaries[2]["ppuThermoManom"]);
                DimensionTyping(result, "d4", "4. " + (string)System.Windows.Application.Current.Resources.MergedDictionaries[2]["ppuBallValve"]);
                DimensionTyping(result, "d5", "5. " + (string)System.Windows.Application.Current.Resources.MergedDictionaries[2]["ppuBalancValve"]);
                DimensionTyping(result, "d6", "6. " + (string)System.Windows.Application.Current.Resources.MergedDictionaries[2]["ppuRegulatValve"]);
                DimensionTyping(result, "d7", "7. " + (string)System.Windows.Application.Current.Resources.MergedDictionaries[2]["ppuCheckValve"]);
                DimensionTyping(result, "d8", "8. " + (string)System.Windows.Application.Current.Resources.MergedDictionaries[2]["ppuWaterFilter"]);
                DimensionTyping(result, "d9", "9. " + (string)System.Windows.Application.Current.Resources.MergedDictionaries[2]["ppuPrimaryPump"]);
            }
            else if (valveType.SelectedItem == this.MiniKit)
            {
                DimensionTyping(result, "d0", (string)System.Windows.Application.Current.Resources.MergedDictionaries[2]["ppuLegend"]);
                DimensionTyping(result, "d1", "1. " + (string)System.Windows.Application.Current.Resources.MergedDictionaries[2]["ppuRutulinisRankena"]);
                DimensionTyping(result, "d2", "2. " + (string)System.Windows.Application.Current.Resources.MergedDictionaries[2]["ppu3wayValve"]);
                DimensionTyping(result, "d3", "3. " + (string)System.Windows.Application.Current.Resources.MergedDictionaries[2]["ppuBalancValve"]);
                DimensionTyping(result, "d4", "4. " + (string)System.Windows.Application.Current.Resources.MergedDictionaries[2]["ppuCheckValve"]);
                DimensionTyping(result, "d5", "5. " + (string)System.Windows.Application.Current.Resources.MergedDictionaries[2]["ppuWaterFilter"]);
                DimensionTyping(result, "d6", "6. " + (string)System.Windows.Application.Current.Resources.MergedDictionaries[2]["ppuRutulinisNuleidimas"]);
                DimensionTyping(result, "d7", "7. " + (string)System.Windows.Application.Current.Resources.MergedDictionaries[2]["ppuThermometer"]);
            }
            #endregion

            #region black colouring
            //Line related formatting
            foreach (var item in ((Canvas)result.FindName("Clip")).Children.OfType<System.Windows.Shapes.Path>())
            {
                // Every Path that is a direct child of the Canvas named Clip gets a black stroke;
                // paths nested deeper are not reached. The sketch must contain that Canvas, since
                // a missing one casts to null and reading Children throws.
                item.Stroke = Brushes.Black;
            }
            #endregion

            return result;
        }

        /// <summary>
        /// Builds the resource key from the selections. Two-way gives "ppu2way" and three-way
        /// "ppu3way". The mini kit gives "ppu_minikit_r" when is1 is the inspection side and
        /// "ppu_minikit_l" otherwise. The inspection side only affects the mini kit key, and with
        /// no matching valve selection the key is just "ppu".
        /// </summary>
        private string SketchCode()
        {
            StringBuilder s = new StringBuilder();

            s.Append("ppu");

            if (valveType.SelectedItem == TwoWayValve)
                s.Append("2way");

            else if (valveType.SelectedItem == ThreeWayValve)
                s.Append("3way");

            else if (valveType.SelectedItem == MiniKit)
                if ((inspectSide.SelectedItem == is1))
                    s.Append("_minikit_r");
                else
                    s.Append("_minikit_l");

            return s.ToString();
        }

        #endregion


        #region Events
        /// <summary>
        /// Index 0 locks the inspection side and forces the main-pump choice to index 0. Any other
        /// index unlocks both. The sketch is rebuilt on every change, including while inspectSide
        /// is still null.
        /// </summary>
        private void ValveType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Guards the case where inspectSide is not yet assigned, as when XAML loading raises
            // this for the initial selection.
            if (this.inspectSide != null)
            {
                if ((sender as ComboBox).SelectedIndex == 0)
                {
                    inspectSide.IsEnabled = false;
                    // Resetting to 0 matters because Calculate_Click reads the three pump boxes
                    // only when pdmainpump is not at index 0.
                    pdmainpump.SelectedIndex = 0;
                    pdmainpump.IsEnabled = false;
                }
                else if ((sender as ComboBox).SelectedIndex == 1)
                {
                    inspectSide.IsEnabled = true;
                    pdmainpump.IsEnabled = true;
                }
                else
                {
                    inspectSide.IsEnabled = true;
                    pdmainpump.IsEnabled = true;
                }
            }
            var s = SketchCode();
            Schema(s);
        }

        /// <summary>
        /// Inputs are checked, parsed and passed to CalcCoil.DorlaniaPPU. Only an ErrorCode of 0
        /// updates apump, the result boxes and the stored PrimeCost, so a failed calculation leaves
        /// all three as they were.
        /// </summary>
        private void Calculate_Click(object sender, RoutedEventArgs e)
        {
            // We'll display system hourglass as long as the calculation is going on
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                // Validation paints empty required boxes red before returning, so nothing is
                // parsed unless every enabled, visible box has text.
                if (!IvestuDuomenuTikrinimas())
                {
                    string s1 = (string)System.Windows.Application.Current.Resources.MergedDictionaries[2]["error"];
                    string s2 = (string)System.Windows.Application.Current.Resources.MergedDictionaries[2]["emptyFields"];

                    // The dialog receives this window's position, size and state, and is owned by
                    // it.
                    MessageDialog messageDialog = new MessageDialog(s1, s2, Left, Top, ActualWidth, ActualHeight, WindowState)
                    {
                        Owner = this
                    };

                    // Display Windows standard arrow when cursoring over the window
                    Mouse.OverrideCursor = Cursors.Arrow;

                    // ShowDialog blocks until the dialog closes. The arrow cursor is set first
                    // because the hourglass override would otherwise stay over the dialog.
                    messageDialog.ShowDialog();

                    // Reset the mouse cursor to default.
                    Mouse.OverrideCursor = null;
                    // The finally block below also clears the cursor on this early return.
                    return;
                }

                // double.Parse uses the current culture. A text it cannot read throws, and the
                // exception is rethrown after finally clears the cursor.
                double fluidFlowRate = double.Parse(this.flowRateCapacityValue.Text);
                double waterInTemp = double.Parse(this.waterInTempValue.Text);
                double waterOutTemp = double.Parse(this.waterOutTempValue.Text);
                double coilPD = double.Parse(this.coilPDValue.Text);

                double pumpPD, distance, friction;
                // With pdmainpump at index 0 the pump, distance and friction boxes are not read at
                // all, so their contents do not matter.
                if (pdmainpump.SelectedIndex == 0)
                {
                    pumpPD = 0;
                    distance = 0;
                    friction = 0;
                }
                else
                {
                    pumpPD = double.Parse(this.pdmainpumpValue.Text);
                    distance = double.Parse(this.atstumasValue.Text);
                    friction = double.Parse(this.nuostoliaiValue.Text);
                }

                // List indexes are passed as they are, so the item order in the XAML lists must
                // match what DorlaniaPPU expects.
                int VType = valveType.SelectedIndex;
                int fluidType = this.fluidTypeValue.SelectedIndex;
                double glycolRatio = double.Parse(this.glycolRatio.Text);

                var ppu = new CalcCoil.DorlaniaPPU(fluidFlowRate, this.flowRateCapacity.SelectedIndex, waterInTemp, waterOutTemp, coilPD, pumpPD, distance,
                        friction, fluidType, glycolRatio, VType, this.inspectSide.SelectedIndex);

                if (ppu.ErrorCode == 0)
                {
                    // Stored in the static field, so the report and the document buttons in any
                    // PPUWindow use this result.
                    apump = ppu;
                    SetResults(ppu);
                    // Only set in memory here. It reaches disk when Settings.Default.Save runs, as
                    // it does in ReportGenerator_Click.
                    Properties.Settings.Default.PrimeCost = ppu.PrimeCost;
                }
                else
                {
                    MessageDialog dialog = new MessageDialog((string)System.Windows.Application.Current.Resources.MergedDictionaries[2]["error"], ppu.ErrorMessage, Left, Top, ActualWidth, ActualHeight, WindowState)
                    {
                        Owner = this
                    };

                    // Display Windows standard arrow when cursoring over the window
                    Mouse.OverrideCursor = Cursors.Arrow;

                    dialog.ShowDialog();

                    // Reset the mouse cursor to default.
                    Mouse.OverrideCursor = null;

                    // Redraws the plain sketch after an error. The earlier result boxes and
                    // _paskaiciuota are left as they were.
                    string sketchCode = SketchCode();

                    Schema(sketchCode);
                }
            }
            catch (Exception)
            {
                throw;
            }
            // We'll take hourglass off
            finally
            {
                // Runs on every path, including the early return and a rethrown exception.
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Both group boxes are checked before combining, not short-circuited, so every empty box
        /// in either group is painted red in one pass.
        /// </summary>
        private bool IvestuDuomenuTikrinimas()
        {
            bool b = IvestuDuomenuTikrinimas(coilSketchGroupBox);

            bool c = IvestuDuomenuTikrinimas(capacitiesGroupBox);

            return b && c;
        }

        /// <summary>
        /// Only TextBoxes that are direct children of the group box's Grid are checked; boxes
        /// nested in inner panels are not seen. The content must be a Grid or the cast throws.
        /// </summary>
        private bool IvestuDuomenuTikrinimas(GroupBox container)
        {
            bool neraTusciu = true;
            var textBoxes =
                ((Grid) container.Content).Children.OfType<TextBox>();

            foreach (var tb in textBoxes)
            {
                // The flag is threaded through each call. One empty box turns it false and it
                // stays false for the rest, while every box still gets its background updated.
                neraTusciu = TusciuTextBoxuPaieska(neraTusciu, tb);
            }

            return neraTusciu;
        }

        private static bool TusciuTextBoxuPaieska(bool neraTusciu, TextBox tb)
        {
            // Only enabled and visible boxes count as required, so fields locked or hidden by the
            // current choices may stay empty.
            if (String.IsNullOrWhiteSpace(tb.Text) && tb.IsEnabled && tb.IsVisible)
            {
                // Empty TextBox(es) notification: red background

                tb.Background = Brushes.Red;

                // This expression is false whatever neraTusciu held, so any empty box makes the
                // check fail.
                neraTusciu = !neraTusciu && false;
            }
            else
            {
                // ClearValue removes the local red value, so the background from the style or
                // default returns once the box is filled.
                tb.ClearValue(BackgroundProperty);
            }

            return neraTusciu;
        }

        /// <summary>
        /// Writes the result into the read-only result boxes, picks the fields and document buttons
        /// that apply to the valve type, then opens the results. Capacity is shown as 0.001 times
        /// TotalCapacity, so 12345 becomes 12.345 and is shown as "12.3".
        /// </summary>
        private void SetResults(CalcCoil.DorlaniaPPU appu)
        {
            PPUCodeResult.Text = appu.PPUCode;
            actCapacityResult.Text = (0.001 * appu.TotalCapacity).ToString("0.0");
            KvsResult.Text = appu.Kvs.ToString("0.0");
            valvePDResult.Text = appu.FinalValvePD.ToString("0.0");
            authorityResult.Text = appu.Authority.ToString("0.00");
            waterPumpResult.Text = appu.PumpFullCode;

            if (appu.ValveType == CalcCoil.PPUValveType.TwoWayValve)
            {
                pumpTypeResult.Text = "";
                secCircPDResult.Text = "";
                safetyOnPDResult.Text = "";
                primCircPressResult.Text = "";
            }
            else if (appu.ValveType == CalcCoil.PPUValveType.ThreeWayValve)
            {
                // For the three-way valve the pump type is always the fixed text "EC"; the other
                // types leave it blank.
                pumpTypeResult.Text = "EC";
                secCircPDResult.Text = appu.SecCircuitPD.ToString("0.0");
                safetyOnPDResult.Text = appu.SafetyOnPressure.ToString("0");
                primCircPressResult.Text = appu.PrimCircPD.ToString("0.0");
            }
            else if (appu.ValveType == CalcCoil.PPUValveType.MiniKit)
            {
                pumpTypeResult.Text = "";
                secCircPDResult.Text = appu.SecCircuitPD.ToString("0.0");
                safetyOnPDResult.Text = "";
                primCircPressResult.Text = "";
            }
            this.resultsExpander.IsEnabled = true;
            this.resultsExpander.IsExpanded = true;

            if (appu.ValveType == CalcCoil.PPUValveType.TwoWayValve)
            {
                // The actuator and valve buttons are shown only for the two-way valve and the
                // passport button only for the three-way valve. Hidden keeps their layout space.
                actuatorView.Visibility = Visibility.Visible;
                valveView.Visibility = Visibility.Visible;
                passportView.Visibility = Visibility.Hidden;
            }
            else if (appu.ValveType == CalcCoil.PPUValveType.ThreeWayValve)
            {
                actuatorView.Visibility = Visibility.Hidden;
                valveView.Visibility = Visibility.Hidden;
                passportView.Visibility = Visibility.Visible;
            }
            else if (appu.ValveType == CalcCoil.PPUValveType.MiniKit)
            {
                actuatorView.Visibility = Visibility.Hidden;
                valveView.Visibility = Visibility.Hidden;
                passportView.Visibility = Visibility.Hidden;
            }
            // Set last, so the result boxes written above are never treated as user edits. From
            // here on, an edit in a tracked control calls AnyChanges.
            this._paskaiciuota = true;
        }
        #endregion Events

        #region Other
        private void PPULangas_Loaded(object sender, RoutedEventArgs e)
        {
            // The caret starts in the first input, and the GotFocus class handler selects its
            // text.
            flowRateCapacityValue.Focus();
        }

        /// <summary>
        /// Sets the allowed range of the flow value box by kind: index 0 allows 0 to 61000 and
        /// index 1 allows 0 to 1500. Any other index keeps the last range.
        /// </summary>
        private void FlowRateCapacity_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Guards the call raised during XAML loading, before flowRateCapacityValue is
            // assigned.
            if (this.flowRateCapacityValue == null)
                return;

            if (flowRateCapacity.SelectedIndex == 0)
            {
                numericTextBox.TextBoxMaskBehavior.SetMinimumValue(this.flowRateCapacityValue, 0);
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(this.flowRateCapacityValue, 61000);
            }
            else if (this.flowRateCapacity.SelectedIndex == 1)
            {
                numericTextBox.TextBoxMaskBehavior.SetMinimumValue(this.flowRateCapacityValue, 0);
                numericTextBox.TextBoxMaskBehavior.SetMaximumValue(this.flowRateCapacityValue, 1500);
            }
        }

        /// <summary>
        /// Saves the current inputs to the calculation history, then builds and shows the report
        /// for apump. The file name is the base folder plus "CalcHistory/4_" and the new number in
        /// five digits. For example, ReferenceNo 41 becomes 42 and the file is 4_00042. The 4
        /// matches the value OldBtn_Click passes to RetrieveCalc.
        /// </summary>
        private void ReportGenerator_Click(object sender, RoutedEventArgs e)
        {
            var path = AppDomain.CurrentDomain.BaseDirectory + "CalcHistory/" + 4.ToString() + "_";

            #region Reference number
            var st = Properties.Settings.Default;

            // The counter is advanced before saving. The saved file has the new number in its
            // name, as the report does, and Save persists the increment so the next report gets a
            // new one.
            var num = ++st.ReferenceNo;

            IssaugomFaila(path + num.ToString("00000"));

            Properties.Settings.Default.Save();
            #endregion

            // SetDocument reads ReferenceNo again for the selection number, so it must run after
            // the increment to match the file name. It needs apump from a successful calculation.
            SetDocument(apump);
            // rp was just assigned by SetDocument.
            rp.Show();

        }

        /// <summary>
        /// Picks the unit manual PDF by the Source of the language dictionary, and any language not
        /// listed opens the EN file. Process.Start opens the PDF with its associated program and
        /// throws if the file is missing.
        /// </summary>
        private void PassportView_Click(object sender, RoutedEventArgs e)
        {
            string myfile;
            if (Application.Current.Resources.MergedDictionaries[2].Source == new Uri("..\\Resources\\Lithuanian.xaml", UriKind.Relative))
                myfile = AppDomain.CurrentDomain.BaseDirectory + "Resources\\PPU_manual_LT.pdf";
            else if (Application.Current.Resources.MergedDictionaries[2].Source == new Uri("..\\Resources\\Russian.xaml", UriKind.Relative))
                myfile = AppDomain.CurrentDomain.BaseDirectory + "Resources\\PPU_manual_RU.pdf";
            else if (Application.Current.Resources.MergedDictionaries[2].Source == new Uri("..\\Resources\\French.xaml", UriKind.Relative))
                myfile = AppDomain.CurrentDomain.BaseDirectory + "Resources\\PPU_manual_FR.pdf";
            else if (Application.Current.Resources.MergedDictionaries[2].Source == new Uri("..\\Resources\\Finnish.xaml", UriKind.Relative))
                myfile = AppDomain.CurrentDomain.BaseDirectory + "Resources\\PPU_manual_FI.pdf";
            else if (Application.Current.Resources.MergedDictionaries[2].Source == new Uri("..\\Resources\\Latvian.xaml", UriKind.Relative))
                myfile = AppDomain.CurrentDomain.BaseDirectory + "Resources\\PPU_manual_LV.pdf";
            else if (Application.Current.Resources.MergedDictionaries[2].Source == new Uri("..\\Resources\\Germany.xaml", UriKind.Relative))
                myfile = AppDomain.CurrentDomain.BaseDirectory + "Resources\\PPU_manual_DE.pdf";
            else if (Application.Current.Resources.MergedDictionaries[2].Source == new Uri("..\\Resources\\Ukrainian.xaml", UriKind.Relative))
                myfile = AppDomain.CurrentDomain.BaseDirectory + "Resources\\PPU_manual_UK.pdf";
            else
                myfile = AppDomain.CurrentDomain.BaseDirectory + "Resources\\PPU_manual_EN.pdf";

            System.Diagnostics.Process.Start(myfile);
        }

        private void ActuatorView_Click(object sender, RoutedEventArgs e)
        {
            String myfile;
            // One exact actuator code opens its own sheet and any other code opens the general
            // actuator file. apump must already hold a result.
            if (apump.SelectedActuator == "SAX619.03")
                myfile = AppDomain.CurrentDomain.BaseDirectory + "Resources\\SAX.pdf";
            else
                myfile = AppDomain.CurrentDomain.BaseDirectory + "Resources\\Siemens_actuators.pdf";

            System.Diagnostics.Process.Start(myfile);
        }

        private void ValveView_Click(object sender, RoutedEventArgs e)
        {
            String myfile;

            // The sheet follows apump.Kvs: up to 4, up to 25, or above. For example, Kvs 6.3 fails
            // the first test and passes the second, so the middle file opens.
            if (apump.Kvs <= 4)
                myfile = AppDomain.CurrentDomain.BaseDirectory + "Resources\\VVP47_0.25_2.5.pdf";
            else if (apump.Kvs <= 25)
                myfile = AppDomain.CurrentDomain.BaseDirectory + "Resources\\VVP45_4.0_10.pdf";
            else
                myfile = AppDomain.CurrentDomain.BaseDirectory + "Resources\\VVG41.pdf";

            System.Diagnostics.Process.Start(myfile);
        }
        #endregion

        #region Report Document
        /// <summary>
        /// Lays the report out as a header table, a results table, the sketch and a technical
        /// table, built from apump, user settings and settings.xml. It writes the document through
        /// a paginator into an in-memory XPS package and keeps the result in rp. settings.xml must
        /// contain root/report with name, notes, offer, reference and showPrice, or an indexer
        /// returns null and the next access throws.
        /// </summary>
        private void SetDocument(CalcCoil.DorlaniaPPU pompa)
        {
            // FileShare.None asks for exclusive access, so the open throws if another process
            // holds the file.
            var configurationFile = new FileStream(AppDomain.CurrentDomain.BaseDirectory + "settings.xml", FileMode.Open, FileAccess.Read, FileShare.None);

            StreamReader configurationFileReader = new StreamReader(configurationFile);
            string content = configurationFileReader.ReadToEnd();

            configurationFile.Close();

            XmlDocument configurationFileParser = new XmlDocument();

            configurationFileParser.LoadXml(content);


            // Each XmlNode indexer returns the first child element with that name, or null when
            // there is none.
            XmlNode reportName = configurationFileParser["root"]["report"]["name"]["value"];

            XmlNode reportNotes = configurationFileParser["root"]["report"]["notes"]["value"];

            XmlNode reportOffer = configurationFileParser["root"]["report"]["offer"]["value"];

            XmlNode reportReference = configurationFileParser["root"]["report"]["reference"]["value"];

            // An empty name falls back to the Windows user name. The change stays in memory, since
            // the XML is never written back.
            if (string.IsNullOrWhiteSpace(reportName.InnerText))
                reportName.InnerText = Environment.UserName;

            // All report labels come from this language dictionary.
            ResourceDictionary dictionary = Application.Current.Resources.MergedDictionaries[2];

            bool valve2way = pompa.ValveType == CalcCoil.PPUValveType.TwoWayValve;
            bool valveMiniKit = pompa.ValveType == CalcCoil.PPUValveType.MiniKit;

            // Create a MemoryStream to be used as place to hold the document
            MemoryStream ms = new MemoryStream();
            // Create a Package for this MemoryStream.
            Package package = Package.Open(ms, FileMode.Create, FileAccess.ReadWrite);
            // The Uri under which the in-memory package is registered in the package store.
            Uri packageUri = new Uri("pack://InMemoryDocument.xps");
            // The package is registered under a fixed URI. Removing the previous one lets a second
            // report register it again, since AddPackage rejects a URI already in the store.
            try
            {
                PackageStore.RemovePackage(packageUri);
            }
            catch (Exception)
            {
                throw;
            }
            // Add package to the package store with the corresponding Uri.
            PackageStore.AddPackage(packageUri, package);
            // Create our XPS Document based on the Package
            XpsDocument xpsDocument = new XpsDocument(package, CompressionOption.Fast, packageUri.AbsoluteUri);

            // Get a XPS Document Writer for Print
            XpsDocumentWriter xpsDocumentWriter = XpsDocument.CreateXpsDocumentWriter(xpsDocument);

            FlowDocument = new System.Windows.Documents.FlowDocument();
            // A4 in device-independent units at 96 per inch: 210 mm / 25.4 * 96 = 793.7 wide, and
            // 297 mm gives 1122.5 high.
            FlowDocument.PageWidth = (210 / 25.4 * 96);
            FlowDocument.PageHeight = (297 / 25.4 * 96);
            // A column as wide as the page keeps the flow document in a single column.
            FlowDocument.ColumnWidth =  FlowDocument.PageWidth;
            // Side padding is 0.7 inch, which is 0.7 * 96 = 67.2 units; the top and bottom are
            // 78.2 and 47 units.
            FlowDocument.PagePadding = new Thickness(0.7 * 96, 78.2, 0.7 * 96, 47);

            int fontSize = 12;
            // A comma list in FontFamily falls back to Times New Roman where Calibri is not
            // installed.
            FontFamily font = new FontFamily("Calibri, Times New Roman");
            var sourceTable = new Table { Margin = new Thickness(0, 5, 0, 0), FontFamily = font, FontSize = fontSize, CellSpacing = 0 };
            // Seven columns hold three label-value pairs plus a unit column, and the widths below
            // add up to 680.
            for (int i = 0; i < 7; i++)
            {
                sourceTable.Columns.Add(new TableColumn());
            }
            sourceTable.Columns[0].Width = new GridLength(85);
            sourceTable.Columns[1].Width = new GridLength(110);
            sourceTable.Columns[2].Width = new GridLength(85);
            sourceTable.Columns[3].Width = new GridLength(200);
            sourceTable.Columns[4].Width = new GridLength(100);
            sourceTable.Columns[5].Width = new GridLength(60);
            sourceTable.Columns[6].Width = new GridLength(40);

            sourceTable.RowGroups.Add(new TableRowGroup());

            // Table date, reference, price.
            #region Row 1
            sourceTable.RowGroups[0].Rows.Add(new TableRow());
            // The last row of the group is the one just added; every row below is built the same
            // way.
            var currentRow = sourceTable.RowGroups[0].Rows[sourceTable.RowGroups[0].Rows.Count - 1];

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dictionary["repDate"].ToString()))));
            // Each label cell's Name is the dictionary key its text came from, so the key can be
            // recovered from the cell.
            currentRow.Cells[0].Name = "repDate";

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(DateTime.Today.ToShortDateString()))));

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dictionary["repReference"].ToString()))));
            currentRow.Cells[2].Name = "repReference";

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(pompa.PPUAccCode))));

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dictionary["repPrice"].ToString()))));
            currentRow.Cells[4].Name = "repPrice";

            // The price is the PrimeCost stored by the last successful calculation, rounded half
            // away from zero to 2 places, so 123.125 gives 123.13.
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(Math.Round(Properties.Settings.Default.PrimeCost, 2, MidpointRounding.AwayFromZero).ToString()))));

            // A PriceKoef of zero blanks only the value, and the price label and unit stay.
            if (Properties.Settings.Default.PriceKoef == 0)
                currentRow.Cells[5].Blocks.Clear();

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dictionary["repEuro"].ToString()))));
            currentRow.Cells[6].Name = "repEuro";

            #endregion

            // Table Offer number, selection number, Discount %.

            #region Row 2
            sourceTable.RowGroups[0].Rows.Add(new TableRow());
            currentRow = sourceTable.RowGroups[0].Rows[sourceTable.RowGroups[0].Rows.Count - 1];

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dictionary["repOffer"].ToString()))));
            currentRow.Cells[0].Name = "repOffer";

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(reportOffer.InnerText))));

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dictionary["repSelectionNo"].ToString()))));
            currentRow.Cells[2].Name = "repSelectionNo";

            // ReferenceNo was incremented by ReportGenerator_Click just before, so this matches
            // the history file name.
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(Properties.Settings.Default.ReferenceNo.ToString("00000")))));

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dictionary["repDiscount"].ToString()))));
            currentRow.Cells[4].Name = "repDiscount";
            currentRow.Cells[4].FontWeight = System.Windows.FontWeights.DemiBold;

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(Properties.Settings.Default.Discount.ToString()))));
            if (Properties.Settings.Default.PriceKoef == 0)
                currentRow.Cells[5].Blocks.Clear();
            currentRow.Cells[5].FontWeight = System.Windows.FontWeights.DemiBold;

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run("[%]"))));
            currentRow.Cells[6].FontWeight = System.Windows.FontWeights.DemiBold;
            #endregion

            // Table Worked out, Author's name, insulation note, Price, Currency

            #region Row 3
            sourceTable.RowGroups[0].Rows.Add(new TableRow());
            currentRow = sourceTable.RowGroups[0].Rows[sourceTable.RowGroups[0].Rows.Count - 1];

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dictionary["repWorkOut"].ToString()))));
            currentRow.Cells[0].Name = "repWorkOut";

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(reportName.InnerText))));

            currentRow.Cells.Add(new TableCell());
            // The note spans two columns, so the next cell added, index 3, sits in the fifth
            // column and this row has only six cells.
            currentRow.Cells[2].ColumnSpan = 2;
            // Mode Sildymas gets the repNoteInsulationPPUHW text and any other mode gets the CW
            // note.
            if (pompa.Rezimas == CalcCoil.CommonCoilCalculation.KoiloRezimas.Sildymas)
            {
                currentRow.Cells[2].Blocks.Add(new Paragraph(new Run(dictionary["repNoteInsulationPPUHW"].ToString())));
                currentRow.Cells[2].Name = "repNoteInsulationPPUHW";
                currentRow.Cells[2].FontStyle = System.Windows.FontStyles.Italic;
            }
            else
            {
                currentRow.Cells[2].Blocks.Add(new Paragraph(new Run(dictionary["repNoteInsulationPPUCW"].ToString())));
                currentRow.Cells[2].Name = "repNoteInsulationPPUCW";
                currentRow.Cells[2].FontStyle = System.Windows.FontStyles.Italic;
            }

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dictionary["repPrice"].ToString()))));
            currentRow.Cells[3].Name = "repPrice";
            currentRow.Cells[3].FontWeight = System.Windows.FontWeights.DemiBold;

            // The final price is PrimeCost less the discount percentage. For example, PrimeCost
            // 1000 with Discount 15 gives 1000 * 0.01 * 85 = 850.
            double finalCost = Properties.Settings.Default.PrimeCost * 0.01 * (100 - Properties.Settings.Default.Discount);
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(Math.Round(finalCost, 2, MidpointRounding.AwayFromZero).ToString()))));
            if (Properties.Settings.Default.PriceKoef == 0)
                currentRow.Cells[4].Blocks.Clear();
            currentRow.Cells[4].FontWeight = System.Windows.FontWeights.DemiBold;

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dictionary["repEuro"].ToString()))));
            currentRow.Cells[5].Name = "repEuro";
            currentRow.Cells[5].FontWeight = FontWeights.DemiBold;


            // Any showPrice text other than yes, in any letter case, hides the prime cost,
            // discount and final price values. The indexes follow the layout above, where the span
            // in the third row puts the final price at index 4.
            if (configurationFileParser["root"]["report"]["showPrice"].InnerText.ToLower() != "yes")
            {

                sourceTable.RowGroups[0].Rows[0].Cells[5].Blocks.Clear();
                sourceTable.RowGroups[0].Rows[1].Cells[5].Blocks.Clear();
                sourceTable.RowGroups[0].Rows[2].Cells[4].Blocks.Clear();
            }

            #endregion

            // Calculation results table.
            #region Control legend

            var table = new Table() { Margin = new Thickness(0, 0, 0, 0), FontFamily = font, FontSize = fontSize, CellSpacing = 5 };
            // Four columns hold label, value and unit; the fourth is only reached by the rows that
            // span all four.
            for (int i = 0; i < 4; i++)
            {
                table.Columns.Add(new TableColumn());
            }
            table.Columns[0].Width = new GridLength(270);
            table.Columns[1].Width = new GridLength(200);
            table.Columns[2].Width = new GridLength(50);
            table.Columns[3].Width = new GridLength(150);


            table.RowGroups.Add(new TableRowGroup());

            // Title.
            #region Row 1
            table.RowGroups[0].Rows.Add(new TableRow());
            currentRow = table.RowGroups[0].Rows[table.RowGroups[0].Rows.Count - 1];
            currentRow.FontWeight = System.Windows.FontWeights.DemiBold;
            currentRow.FontSize = fontSize + 2;

            // The two-way report shows a fixed localized title in the first column. The others
            // show PPUCode across three columns.
            if (valve2way)
            {
                currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dictionary["rep2waytitle"].ToString()))));
                currentRow.Cells[0].Name = "rep2waytitle";
                currentRow.Cells[0].TextAlignment = TextAlignment.Center;
            }
            else
            {
                currentRow.Cells.Add(new TableCell(new Paragraph(new Run(pompa.PPUCode))));
                currentRow.Cells[0].ColumnSpan = 3;
                currentRow.Cells[0].TextAlignment = TextAlignment.Center;
            }
            #endregion

            // Unit regime.
            #region Row 2
            if (!valve2way)
            {

                // The regime row is added only when the valve is not two-way.
                table.RowGroups[0].Rows.Add(new TableRow());
                currentRow = table.RowGroups[0].Rows[table.RowGroups[0].Rows.Count - 1];

                currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dictionary["repRegime"].ToString()))));
                currentRow.Cells[0].Name = "repRegime";
                currentRow.Cells[0].TextAlignment = TextAlignment.Right;

                currentRow.Cells.Add(new TableCell());

                if (pompa.Rezimas == CalcCoil.CommonCoilCalculation.KoiloRezimas.Sildymas)
                {
                    currentRow.Cells[1].Blocks.Add(new Paragraph(new Run(dictionary["repHW"].ToString())));
                    currentRow.Cells[1].Name = "repHW";
                }
                else
                {
                    currentRow.Cells[1].Blocks.Add(new Paragraph(new Run(dictionary["repCW"].ToString())));
                    currentRow.Cells[1].Name = "repCW";
                }
                currentRow.Cells[1].TextAlignment = TextAlignment.Left;
            }
            #endregion

            // Warnings
            #region Row 3
            table.RowGroups[0].Rows.Add(new TableRow());
            currentRow = table.RowGroups[0].Rows[table.RowGroups[0].Rows.Count - 1];

            currentRow.Cells.Add(new TableCell());
            currentRow.Cells[0].ColumnSpan = 4;

            // The warning row is always added. Without a message it stays an empty full-width
            // line.
            if (pompa.WarningMessage != null)
            {
                currentRow.Cells[0].Blocks.Add(new Paragraph(new Run(pompa.WarningMessage)));
                currentRow.Cells[0].Foreground = System.Windows.Media.Brushes.Red;
            }
            #endregion

            //Capacity Title
            #region Row 4
            table.RowGroups[0].Rows.Add(new TableRow());
            currentRow = table.RowGroups[0].Rows[table.RowGroups[0].Rows.Count - 1];

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dictionary["repCapacity"].ToString()))));
            currentRow.Cells[0].Name = "repCapacity";

            currentRow.Cells.Add(new TableCell());
            // TotalCapacity 8760 becomes 8.76, rounded to 8.8.
            currentRow.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(0.001 * pompa.TotalCapacity, 1, MidpointRounding.AwayFromZero).ToString())));
            currentRow.Cells[1].TextAlignment = TextAlignment.Right;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dictionary["repkW"].ToString()))));
            currentRow.Cells[2].Name = "repkW";
            #endregion

            // Capacity of carrier
            #region Row 5
            table.RowGroups[0].Rows.Add(new TableRow());
            currentRow = table.RowGroups[0].Rows[table.RowGroups[0].Rows.Count - 1];

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dictionary["repLiqFlowRate"].ToString()))));
            currentRow.Cells[0].Name = "repLiqFlowRate";

            currentRow.Cells.Add(new TableCell());
            // Flow rate is rounded to a whole number.
            currentRow.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(pompa.LiquidVolFlowRate, 0, MidpointRounding.AwayFromZero).ToString())));
            currentRow.Cells[1].TextAlignment = TextAlignment.Right;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dictionary["repLiqFlowDimens"].ToString()))));
            currentRow.Cells[2].Name = "repLiqFlowDimens";
            #endregion

            // Circuits pressure drop
            #region Row 6
            if (!valve2way)
            {

                table.RowGroups[0].Rows.Add(new TableRow());
                currentRow = table.RowGroups[0].Rows[table.RowGroups[0].Rows.Count - 1];

                currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dictionary["repSecCircPD"].ToString()))));
                currentRow.Cells[0].Name = "repSecCircPD";

                currentRow.Cells.Add(new TableCell());
                currentRow.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(pompa.SecCircuitPD, 1, MidpointRounding.AwayFromZero).ToString())));
                currentRow.Cells[1].TextAlignment = TextAlignment.Right;

                currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dictionary["repLiqPDDimens"].ToString()))));
                currentRow.Cells[2].Name = "repLiqPDDimens";

                // The safety-on pressure row is added only for units that are neither two-way nor
                // mini kit.
                if (!valveMiniKit)
                {
                    table.RowGroups[0].Rows.Add(new TableRow());
                    currentRow = table.RowGroups[0].Rows[table.RowGroups[0].Rows.Count - 1];

                    currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dictionary["repSafetyOnPD"].ToString()))));
                    currentRow.Cells[0].Name = "repSafetyOnPD";

                    currentRow.Cells.Add(new TableCell());
                    currentRow.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(pompa.SafetyOnPressure, 1, MidpointRounding.AwayFromZero).ToString())));
                    currentRow.Cells[1].TextAlignment = TextAlignment.Right;

                    currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dictionary["repLiqPDDimens"].ToString()))));
                    currentRow.Cells[2].Name = "repLiqPDDimens";
                }
            }
            else
            {
                // The two-way report shows the same SecCircuitPD value under the repCoilLoss
                // label.
                table.RowGroups[0].Rows.Add(new TableRow());
                currentRow = table.RowGroups[0].Rows[table.RowGroups[0].Rows.Count - 1];

                currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dictionary["repCoilLoss"].ToString()))));
                currentRow.Cells[0].Name = "repCoilLoss";

                currentRow.Cells.Add(new TableCell());
                currentRow.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(pompa.SecCircuitPD, 1, MidpointRounding.AwayFromZero).ToString())));
                currentRow.Cells[1].TextAlignment = TextAlignment.Right;

                currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dictionary["repLiqPDDimens"].ToString()))));
                currentRow.Cells[2].Name = "repLiqPDDimens";
            }
            #endregion

            // An empty full-width row separates the pressure rows from the next group.
            table.RowGroups[0].Rows.Add(new TableRow());
            currentRow = table.RowGroups[0].Rows[table.RowGroups[0].Rows.Count - 1];
            currentRow.Cells.Add(new TableCell());
            currentRow.Cells[0].ColumnSpan = 4;

            // Inspection Side
            #region Row 8
            if (!valve2way)
            {
                table.RowGroups[0].Rows.Add(new TableRow());
                currentRow = table.RowGroups[0].Rows[table.RowGroups[0].Rows.Count - 1];

                currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dictionary["inspSide"].ToString()))));
                currentRow.Cells[0].Name = "inspSide";

                currentRow.Cells.Add(new TableCell());
                // InspSide "R" picks the Right text, and any other value, null included, picks
                // Left.
                currentRow.Cells[1].Blocks.Add(new Paragraph(new Run(pompa.InspSide == "R" ? dictionary["Right"].ToString() : dictionary["Left"].ToString())));
                currentRow.Cells[1].TextAlignment = TextAlignment.Right;

                currentRow.Cells[1].Name = pompa.InspSide == "R" ? "Right" : "Left";
            }
            else
            {
                table.RowGroups[0].Rows.Add(new TableRow());
                currentRow = table.RowGroups[0].Rows[table.RowGroups[0].Rows.Count - 1];

                currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dictionary["rep2wayValve"].ToString()))));
                currentRow.Cells[0].Name = "rep2wayValve";

                currentRow.Cells.Add(new TableCell());
                currentRow.Cells[1].Blocks.Add(new Paragraph(new Run(pompa.SelectedValve)));
                currentRow.Cells[1].TextAlignment = TextAlignment.Right;

                table.RowGroups[0].Rows.Add(new TableRow());
                currentRow = table.RowGroups[0].Rows[table.RowGroups[0].Rows.Count - 1];

                currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dictionary["rep2wayActuator"].ToString()))));
                currentRow.Cells[0].Name = "rep2wayActuator";

                currentRow.Cells.Add(new TableCell());
                currentRow.Cells[1].Blocks.Add(new Paragraph(new Run(pompa.SelectedActuator)));
                currentRow.Cells[1].TextAlignment = TextAlignment.Right;
            }
            #endregion

            // Valve parameters
            # region Row 9
            table.RowGroups[0].Rows.Add(new TableRow());
            currentRow = table.RowGroups[0].Rows[table.RowGroups[0].Rows.Count - 1];

            // Kvs is rounded to 2 places here, while the window shows one decimal.
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run("Kvs"))));
            currentRow.Cells.Add(new TableCell());
            currentRow.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(pompa.Kvs, 2, MidpointRounding.AwayFromZero).ToString())));
            currentRow.Cells[1].TextAlignment = TextAlignment.Right;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dictionary["repAirFlowDimens"].ToString()))));
            currentRow.Cells[2].Name = "repAirFlowDimens";

            table.RowGroups[0].Rows.Add(new TableRow());
            currentRow = table.RowGroups[0].Rows[table.RowGroups[0].Rows.Count - 1];

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dictionary["repValvePD"].ToString()))));
            currentRow.Cells[0].Name = "repValvePD";

            currentRow.Cells.Add(new TableCell());
            // Valve pressure drop is rounded to a whole number here and to one decimal in the
            // window.
            currentRow.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(pompa.FinalValvePD, 0, MidpointRounding.AwayFromZero).ToString())));
            currentRow.Cells[1].TextAlignment = TextAlignment.Right;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dictionary["repLiqPDDimens"].ToString()))));
            currentRow.Cells[2].Name = "repLiqPDDimens";
            if (!valve2way && !valveMiniKit)
            {
                table.RowGroups[0].Rows.Add(new TableRow());
                currentRow = table.RowGroups[0].Rows[table.RowGroups[0].Rows.Count - 1];

                currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dictionary["repPrimCircPress"].ToString()))));
                currentRow.Cells[0].Name = "repPrimCircPress";

                currentRow.Cells.Add(new TableCell());
                currentRow.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(pompa.PrimCircPD, 1, MidpointRounding.AwayFromZero).ToString())));
                currentRow.Cells[1].TextAlignment = TextAlignment.Right;

                currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dictionary["repLiqPDDimens"].ToString()))));
                currentRow.Cells[2].Name = "repLiqPDDimens";
            }
            table.RowGroups[0].Rows.Add(new TableRow());
            currentRow = table.RowGroups[0].Rows[table.RowGroups[0].Rows.Count - 1];

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dictionary["valveAuthority"].ToString()))));
            currentRow.Cells[0].Name = "valveAuthority";

            currentRow.Cells.Add(new TableCell());
            // Authority is rounded to one place here against two in the window, so 0.46 shows as
            // 0.5 here and 0.46 there.
            currentRow.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(pompa.Authority, 1, MidpointRounding.AwayFromZero).ToString())));
            currentRow.Cells[1].TextAlignment = TextAlignment.Right;

            #endregion

            // Valve regulation members
            #region Row 10
            table.RowGroups[0].Rows.Add(new TableRow());
            currentRow = table.RowGroups[0].Rows[table.RowGroups[0].Rows.Count - 1];

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dictionary["valveType"].ToString()))));
            currentRow.Cells[0].Name = "valveType";

            currentRow.Cells.Add(new TableCell());
            // Only the two-way valve gets the twway text; every other type, mini kit included,
            // gets thway.
            currentRow.Cells[1].Blocks.Add(new Paragraph(new Run(pompa.ValveType == CalcCoil.PPUValveType.TwoWayValve ? dictionary["twway"].ToString() : dictionary["thway"].ToString())));
            currentRow.Cells[1].TextAlignment = TextAlignment.Right;
            currentRow.Cells[1].Name = pompa.ValveType == CalcCoil.PPUValveType.TwoWayValve ? "twway" : "thway";

            #endregion

            // Circulation pump members
            #region Row 11
            if (!valve2way && !valveMiniKit)
            {
                // Pump code and pump type rows appear only for units that are neither two-way nor
                // mini kit.
                table.RowGroups[0].Rows.Add(new TableRow());
                currentRow = table.RowGroups[0].Rows[table.RowGroups[0].Rows.Count - 1];

                currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dictionary["waterPumpName"].ToString()))));
                currentRow.Cells[0].Name = "waterPumpName";

                currentRow.Cells.Add(new TableCell());
                currentRow.Cells[1].Blocks.Add(new Paragraph(new Run(pompa.PumpFullCode)));
                currentRow.Cells[1].TextAlignment = TextAlignment.Right;

                table.RowGroups[0].Rows.Add(new TableRow());
                currentRow = table.RowGroups[0].Rows[table.RowGroups[0].Rows.Count - 1];

                currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dictionary["waterPumpType"].ToString()))));
                currentRow.Cells[0].Name = "waterPumpType";

                currentRow.Cells.Add(new TableCell());
                currentRow.Cells[1].Blocks.Add(new Paragraph(new Run(pompa.PumpType)));
                currentRow.Cells[1].TextAlignment = TextAlignment.Right;
            }
            #endregion
            #endregion


            var system = new Paragraph
            {
                Name = "PPUsketchToTranslate",
                Margin = new Thickness(0),
                TextAlignment = TextAlignment.Center
            };

            var inlineSystemScheme = new InlineUIContainer();

            // A new Viewbox is built rather than reusing the window's sketch, because an element
            // can have only one parent. It follows the window's current valve and side selections.
            var v = KoiloKodasOutside(SketchCode());

            // Size caps keep the sketch on the page: 660 wide and 520 high, or 620 high for the
            // two-way sketch.
            v.MaxWidth = 660;

            v.MaxHeight = 520;

            if (valve2way)
            {
                v.MaxHeight = 620;
            }

            inlineSystemScheme.Child = v;
            system.Inlines.Add(inlineSystemScheme);

            var table2 = new Table() { Margin = new Thickness(0, 5, 0, 0), FontFamily = font, FontSize = fontSize, CellSpacing = 5 };
            // Five columns hold a label, a value, a second label, its value and a unit.
            for (int i = 0; i < 5; i++)
            {
                table2.Columns.Add(new TableColumn());
            }
            table2.Columns[0].Width = new GridLength(110);
            table2.Columns[1].Width = new GridLength(260);
            table2.Columns[2].Width = new GridLength(195);
            table2.Columns[3].Width = new GridLength(45);
            table2.Columns[4].Width = new GridLength(30);
            table2.RowGroups.Add(new TableRowGroup());

            table2.RowGroups[0].Rows.Add(new TableRow());
            currentRow = table2.RowGroups[0].Rows[table2.RowGroups[0].Rows.Count - 1];
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dictionary["repTechnFeatures"].ToString()))));
            currentRow.Cells[0].Name = "repTechnFeatures";
            currentRow.Cells[0].ColumnSpan = 5;

            //Table inlet parameters
            table2.RowGroups[0].Rows.Add(new TableRow());
            currentRow = table2.RowGroups[0].Rows[table2.RowGroups[0].Rows.Count - 1];

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dictionary["repInlet"].ToString()))));
            currentRow.Cells[0].Name = "repInlet";

            // ConnectionSize comes from the calculation, and the thread text around it is fixed
            // English rather than taken from the dictionary.
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run("pipe thread EN10226 " + pompa.ConnectionSize))));
            currentRow.Cells[1].FontWeight = System.Windows.FontWeights.DemiBold;

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dictionary["repWeight"].ToString()))));
            currentRow.Cells[2].Name = "repWeight";
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(Math.Round(pompa.Mass, 1, MidpointRounding.AwayFromZero).ToString()))));
            currentRow.Cells[3].TextAlignment = System.Windows.TextAlignment.Right;
            currentRow.Cells[3].FontWeight = System.Windows.FontWeights.DemiBold;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dictionary["repWeightDimens"].ToString()))));
            currentRow.Cells[4].Name = "repWeightDimens";

            //Table outlet parameters
            table2.RowGroups[0].Rows.Add(new TableRow());
            currentRow = table2.RowGroups[0].Rows[table2.RowGroups[0].Rows.Count - 1];

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dictionary["repOutlet"].ToString()))));
            currentRow.Cells[0].Name = "repOutlet";
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run("pipe thread EN10226 " + pompa.ConnectionSize))));
            currentRow.Cells[1].FontWeight = System.Windows.FontWeights.DemiBold;

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dictionary["repMaxAllPress"].ToString()))));
            currentRow.Cells[2].Name = "repMaxAllPress";
            // The maximum pressure value is fixed text, not taken from the calculation.
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run("10"))));
            currentRow.Cells[3].TextAlignment = System.Windows.TextAlignment.Right;
            currentRow.Cells[3].FontWeight = System.Windows.FontWeights.DemiBold;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dictionary["repMaxAllPressDimens"].ToString()))));
            currentRow.Cells[4].Name = "repMaxAllPressDimens";

            table2.RowGroups[0].Rows.Add(new TableRow());
            currentRow = table2.RowGroups[0].Rows[table2.RowGroups[0].Rows.Count - 1];

            // Two-way units describe the valve body and the others describe the pipes.
            if (valve2way)
            {
                currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dictionary["rep2wayValveBody"].ToString()))));
                currentRow.Cells[0].Name = "rep2wayValveBody";
                currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dictionary["rep2wayValveBodyR"].ToString()))));
                currentRow.Cells[1].Name = "rep2wayValveBodyR";
                currentRow.Cells[1].FontWeight = System.Windows.FontWeights.DemiBold;
            }
            else
            {
                currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dictionary["repPipes"].ToString()))));
                currentRow.Cells[0].Name = "repPipes";
                currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dictionary["repGalvanized"].ToString()))));
                currentRow.Cells[1].Name = "repGalvanized";
                currentRow.Cells[1].FontWeight = System.Windows.FontWeights.DemiBold;
            }

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dictionary["repMinMaxTemp"].ToString()))));
            currentRow.Cells[2].Name = "repMinMaxTemp";
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run("2 / 130"))));
            currentRow.Cells[3].TextAlignment = System.Windows.TextAlignment.Right;
            currentRow.Cells[3].FontWeight = System.Windows.FontWeights.DemiBold;
            // This unit cell has no Name because its text is not a dictionary key.
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run("[°C]"))));

            // Separator
            var separator1 = new Paragraph()
            {
                Margin = new Thickness(0, 2, 0, 2),
                Padding = new Thickness(0),
                BorderThickness = new Thickness(0, 0, 0, 0.5),
                BorderBrush = Brushes.Black,
                FontSize = 1
            };
            // Three separate, identical separators are needed because one Block can belong to only
            // one BlockCollection.
            var separator2 = new Paragraph()
            {
                Margin = new Thickness(0, 2, 0, 2),
                Padding = new Thickness(0),
                BorderThickness = new Thickness(0, 0, 0, 0.5),
                BorderBrush = Brushes.Black,
                FontSize = 1
            };
            var separator3 = new Paragraph()
            {
                Margin = new Thickness(0, 2, 0, 2),
                Padding = new Thickness(0),
                BorderThickness = new Thickness(0, 0, 0, 0.5),
                BorderBrush = Brushes.Black,
                FontSize = 1
            };

            // Add the blocks to the document
            FlowDocument.Blocks.Add(sourceTable);
            // Block order sets page order: header table, results, sketch and technical data, with
            // a thin rule between each pair.
            FlowDocument.Blocks.Add(separator1);
            FlowDocument.Blocks.Add(table);
            FlowDocument.Blocks.Add(separator2);
            FlowDocument.Blocks.Add(system);
            FlowDocument.Blocks.Add(separator3);
            FlowDocument.Blocks.Add(table2);

            // The same paginator instance is written to XPS and passed on to Report.
            var paginator = new HeaderedFlowDocumentPaginator(FlowDocument);

            // Write the FlowDocument to the XPS Document.
            xpsDocumentWriter.Write(paginator);

            // rp keeps this report until ReportGenerator_Click shows it, and the next call
            // replaces it.
            rp = new Report(xpsDocument, paginator, FlowDocument, this);
        }
        #endregion

        #region PPUToolSaver
        /// <summary>
        /// Passes a chosen .acoil file to StartWindow.ReadWindowsType and closes this window. A
        /// cancelled dialog changes nothing.
        /// </summary>
        private void OpenBtn_Click(object sender, RoutedEventArgs e)
        {
            var dlg = new Microsoft.Win32.OpenFileDialog()
            {
                Filter = "AlmeTix Files|*.acoil",
                Title = "Open AlmeTix project"
            };

            // Show open file dialog box
            var result = dlg.ShowDialog();

            // Process open file dialog box results
            if (result == true)
            {
                // Open document
                string location = dlg.FileName;
                if (String.IsNullOrEmpty(location))
                    return;


                StartWindow.ReadWindowsType(location);

                this.Close();
            }
        }
        /// <summary>
        /// Saves the current inputs to a chosen file through IssaugomFaila. Cancelling writes
        /// nothing.
        /// </summary>
        private void SaveBtn_Click(object sender, RoutedEventArgs e)
        {
            var dlg = new Microsoft.Win32.SaveFileDialog()
            {
                Filter = "AlmeTix Files|*.acoil",
                Title = "Save AlmeTix project"
            };

            // Show save file dialog box
            var result = dlg.ShowDialog();

            // Process save file dialog box results
            if (result == true)
            {
                // Save document
                string filename = dlg.FileName;
                if (String.IsNullOrEmpty(filename))
                    return;

                IssaugomFaila(filename);
            }
        }

        /// <summary>
        /// Copies the raw control values into a PPUToolSaver with the user name and current
        /// ReferenceNo, then writes it as DataContract XML. Texts go in as typed and lists as
        /// indexes. File.Create replaces an existing file and throws if the folder, such as
        /// CalcHistory or last, does not exist.
        /// </summary>
        private void IssaugomFaila(string filename)
        {
            var issaugomas = new PPUToolSaver(this.flowRateCapacity.SelectedIndex, this.flowRateCapacityValue.Text, this.waterInTempValue.Text,
                this.waterOutTempValue.Text, this.fluidTypeValue.SelectedIndex, this.glycolRatio.Text, this.coilPDValue.Text, this.pdmainpump.SelectedIndex,
                this.pdmainpumpValue.Text, this.atstumasValue.Text, this.nuostoliaiValue.Text, this.valveType.SelectedIndex, this.inspectSide.SelectedIndex,
                Environment.UserName, Properties.Settings.Default.ReferenceNo);

            //atskiriame įrašomus duomenis nuo programos duomenų. Nurodome, kad bus įrašoma į duomenis į PPUToolSaver klasę
            DataContractSerializer serializer = new DataContractSerializer(typeof(PPUToolSaver));

            using (Stream s = File.Create(filename))
            {
                //Įrašome duomenis iš saver į PPU failą
                serializer.WriteObject(s, issaugomas);
            }
        }
        /// <summary>
        /// Reads a PPUToolSaver file back into the controls. A missing file returns at once, and
        /// any read or assignment error is swallowed, leaving whatever controls were already set.
        /// Every assignment raises the usual change handlers, so a held result is cleared and the
        /// sketch is redrawn.
        /// </summary>
        public void NuskaitomFaila(string failas)
        {
            if (!File.Exists(failas))
                return;

            try
            {
                DataContractSerializer deserializer = new DataContractSerializer(typeof(PPUToolSaver));
                PPUToolSaver nuskaitymas;
                using (Stream s = File.OpenRead(failas))
                {
                    // Suderiname atributus su nuskaitymo duomenimis
                    nuskaitymas = (PPUToolSaver)deserializer.ReadObject(s);
                }
                //Jei sėkmingai nuskaityta:
                this.flowRateCapacity.SelectedIndex = nuskaitymas.FlowRateType;
                // The flow kind is set first, so the box already has the range of the loaded kind
                // when the value is written. Numeric texts are converted to the local format, but
                // GlycolRatio is copied as stored.
                this.flowRateCapacityValue.Text = NumberHelper.ConvertToLocalNumberString(nuskaitymas.FlowRateValue);
                this.waterInTempValue.Text = NumberHelper.ConvertToLocalNumberString(nuskaitymas.WaterInletTemp);
                this.waterOutTempValue.Text = NumberHelper.ConvertToLocalNumberString(nuskaitymas.WaterOutletTemp);
                this.fluidTypeValue.SelectedIndex = nuskaitymas.FluidType;
                this.glycolRatio.Text = nuskaitymas.GlycolRatio;
                this.coilPDValue.Text = NumberHelper.ConvertToLocalNumberString(nuskaitymas.FluidSidePD);
                this.pdmainpump.SelectedIndex = nuskaitymas.PressureType;
                this.pdmainpumpValue.Text = NumberHelper.ConvertToLocalNumberString(nuskaitymas.PressureValue);
                this.atstumasValue.Text = NumberHelper.ConvertToLocalNumberString(nuskaitymas.TotalLength);
                this.nuostoliaiValue.Text = NumberHelper.ConvertToLocalNumberString(nuskaitymas.PressureLoss);
                // This is set after pdmainpump. If it changes the valve to index 0,
                // ValveType_SelectionChanged puts pdmainpump back to 0 and disables it.
                this.valveType.SelectedIndex = nuskaitymas.ValveType;
                // Set last, so the sketch ends up matching both loaded selections.
                this.inspectSide.SelectedIndex = nuskaitymas.InspectionSide;
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region Menu Buttons Click Events
        private void Help_Click(object sender, RoutedEventArgs e)
        {
            // manual.pdf is a relative path, resolved against the process working directory rather
            // than BaseDirectory like the other documents.
            System.Diagnostics.Process.Start("manual.pdf");
        }
        /// <summary>
        /// Opens a new StartWindow and closes this one.
        /// </summary>
        private void NewBtn_Click(object sender, RoutedEventArgs e)
        {
            Window mainWindow = new StartWindow();
            SetIsMainWindow(mainWindow, true);
            mainWindow.Show();

            this.Close();
        }
        private void OldBtn_Click(object sender, RoutedEventArgs e)
        {
            // The 4 matches the prefix ReportGenerator_Click gives history files. The chosen name
            // is joined to the CalcHistory folder, and NuskaitomFaila already swallows read
            // errors.
            using (RetrieveCalc dialog = new RetrieveCalc(4, typeof(PPUToolSaver)))
            {
                SetIsMainWindow(dialog, false);
                bool? result = dialog.ShowDialog();

                if (result == true)
                {
                    try
                    {
                        // Open a "old calculation"
                        string file = AppDomain.CurrentDomain.BaseDirectory + "CalcHistory/" + dialog.FileToOpen;
                        NuskaitomFaila(file);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        #endregion Menu Buttons Click Events

        private void PPULangas_Closed(object sender, EventArgs e)
        {
            // Saves the inputs to last/pp.acoil under the base folder each time the window closes,
            // replacing the previous save.
            IssaugomFaila(AppDomain.CurrentDomain.BaseDirectory + "last/pp.acoil");
        }

        /// <summary>
        /// The side only changes the sketch key for the mini kit, but the sketch is rebuilt on any
        /// change.
        /// </summary>
        private void InspectSide_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var s = SketchCode();
            Schema(s);
        }

        /// <summary>
        /// RaiseEvent only runs the LostFocus handlers, and keyboard focus stays where it is.
        /// Preview events come before the button's click, so those handlers finish before
        /// Calculate_Click reads the text.
        /// </summary>
        private void Calculate_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // This part will make a lostfocus event to line edits while mouse pointer over
            // calculate button. This will ensure that validation canges based on
            // result information will be in place when calculating
            if (Keyboard.FocusedElement is TextBox)
            {
                (Keyboard.FocusedElement as TextBox).RaiseEvent(new RoutedEventArgs(LostFocusEvent));
            }
        }
    }
}
