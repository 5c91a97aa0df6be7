/*
 * Runs a WPF window that takes a flow rate, two pressure-drop values, an operation type and a
 * casing option, sizes a unit through DorlaniaPPULCHX_New, and shows the results next to a
 * labelled XAML sketch. It also builds a printable XPS report from those results. Calculate_Click
 * validates and parses the inputs, stores a successful result in the static apump, and fills the
 * result fields through SetResults, which sets _paskaiciuota. While that flag is true, any edit of
 * a text box, check box or combo box in this window runs AnyChanges, which clears the flag,
 * redraws the sketch and hides the results. The report, datasheet and valve buttons all read
 * apump, so each needs an earlier successful calculation. Inputs are saved and restored as a
 * serialized PPULCHXToolSaver, and they are also saved automatically when the window closes.
 */
using RalneTec.Classes_etc;
using CalcCoil;
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;
using System.Xml;

using Color = System.Windows.Media.Color;
using Path = System.Windows.Shapes.Path;
using Window = System.Windows.Window;

namespace RalneTec
{
	public partial class PPU_LCHX
	{
		/// <summary>
		/// True only from a successful SetResults until the next input change. The change handlers
		/// act only while it is set, and Sketch_Loaded skips redrawing while it is set so the shown
		/// sketch is kept.
		/// </summary>
		private bool _paskaiciuota;

		/// <summary>
		/// Report viewer built by SetDocument and shown by ReportGenerator_Click; each report
		/// replaces it with a new instance.
		/// </summary>
		private Report rp;

		/// <summary>
		/// Last result whose ErrorCode was 0, written by Calculate_Click. It is static, so every
		/// PPU_LCHX window shares it, and it outlives AnyChanges, which hides the results but does
		/// not clear it. The report and datasheet buttons read from it.
		/// </summary>
		protected internal static DorlaniaPPULCHX_New apump;
		/// <summary>
		/// Document laid out by the latest SetDocument call and handed to Report together with its
		/// paginator.
		/// </summary>
		public FlowDocument FlowDocument;

		public PPU_LCHX()
		{
			InitializeComponent();

			//event changes

			this.AddHandler(TextBox.TextChangedEvent, new RoutedEventHandler(this.AnyTextBox_OnTextChanged));
			// Handlers registered here receive the routed events bubbling up from the CheckBoxes,
			// TextBoxes and ComboBoxes of this window; each handler below still filters by the
			// owning window before reacting.
			this.AddHandler(CheckBox.CheckedEvent, new RoutedEventHandler(this.AnyCheckBox_OnChecked));
			// Checking and unchecking share one handler, since either state change invalidates the
			// shown results.
			this.AddHandler(CheckBox.UncheckedEvent, new RoutedEventHandler(this.AnyCheckBox_OnChecked));
			this.AddHandler(ComboBox.SelectionChangedEvent, new RoutedEventHandler(this.AnyComboBox_OnSelectionChanged));
			// Unlike the other three handlers, the GotFocus handler is not gated by _paskaiciuota
			// or by the owning window; it acts on any focused TextBox.
			this.AddHandler(TextBox.GotFocusEvent, new RoutedEventHandler(this.AnyTextBox_OnGotFocus));
		}

		private void AnyComboBox_OnSelectionChanged(object sender, RoutedEventArgs e)
		{
			// Only a ComboBox that is itself the original source of the routed event counts.
			// Changes are ignored until results exist, since before that there is nothing to
			// invalidate.
			if (_paskaiciuota && e.OriginalSource is ComboBox cb)
			{
				var parent = GetParentWindow(cb);
				if (parent != null)
				{
					// The type-name check keeps controls that do not belong to this window from
					// resetting this window's results.
					if (parent.GetType().Name == "PPU_LCHX")
					{
						AnyChanges();
					}
				}
			}
		}

		private void AnyCheckBox_OnChecked(object sender, RoutedEventArgs e)
		{
			// Same gate as the combo box handler: the original source must be a CheckBox, and
			// results must be showing.
			if (_paskaiciuota && e.OriginalSource is CheckBox chb)
			{
				var parent = GetParentWindow(chb);
				if (parent != null)
				{
					if (parent.GetType().Name == "PPU_LCHX")
					{
						AnyChanges();
					}
				}
			}
		}

		private void AnyTextBox_OnTextChanged(object sender, RoutedEventArgs e)
		{
			if (_paskaiciuota)
			{
				var tb = e.OriginalSource as TextBox;
				// Read-only boxes are skipped, so text written into them by code does not reset
				// the results; only user-editable inputs count.
				if (tb != null && !tb.IsReadOnly)
				{
					var parent = GetParentWindow(tb);
					if (parent != null)
					{
						if (parent.GetType().Name == "PPU_LCHX")
						{
							AnyChanges();
						}
					}
				}
			}
		}

		/// <summary>
		/// Climbs the visual tree one parent at a time until it reaches a Window. It returns null
		/// if the chain ends first, as for an element not attached to any window. The recursion
		/// depth equals the number of visual ancestors between the element and its window.
		/// </summary>
		public static Window GetParentWindow(DependencyObject child)
		{
			var parentObject = VisualTreeHelper.GetParent(child);

			// Check if this is the end of the tree
			if (parentObject == null) return null;

			// return the parent if its the right type
			if (parentObject is Window parent) return parent;

			// Otherwise, try the next level
			return GetParentWindow(parentObject);
		}

		/// <summary>
		/// Returns the window to its not-calculated state. Clearing the flag means further edits
		/// are ignored until the next successful calculation. The sketch is then rebuilt for the
		/// currently chosen operation type.
		/// </summary>
		private void AnyChanges()
		{
			_paskaiciuota = false;
			string snam = SketchCode();
			Schema(snam);
			resultsExpander.IsExpanded = false; // gali but taip, kad bus per mazas langelis rezu surasymui
			// Disabling as well as collapsing keeps the stale results from being reopened until
			// Calculate_Click succeeds again.
			resultsExpander.IsEnabled = false;
		}

		/// <summary>
		/// Selects the whole text on focus, so typing replaces the previous value instead of
		/// appending to it.
		/// </summary>
		private void AnyTextBox_OnGotFocus(object sender, RoutedEventArgs e)
		{
			if (e.OriginalSource is TextBox tb)
			{
				tb.SelectAll();
			}
		}

		/// <summary>
		/// Shares the grid width between the sketch in column 0 and the results in column 1. The
		/// early return covers calls made before both expanders are assigned.
		/// </summary>
		private void Expanded_or_collapsed(object sender, RoutedEventArgs e)
		{
			if (resultsExpander == null || sketchExpander == null)
			{
				return;
			}

			// The results column takes the spare width only when the results are open and the
			// sketch is closed; otherwise it sizes to content. Example: with both open, column 0
			// is star and column 1 is auto, so the sketch gets the extra room.
			if (resultsExpander.IsExpanded && !sketchExpander.IsExpanded)
			{
				expanderGrid.ColumnDefinitions[1].Width = new GridLength(1, GridUnitType.Star);
			}
			else
			{
				expanderGrid.ColumnDefinitions[1].Width = new GridLength(1, GridUnitType.Auto);
			}

			// The sketch column grows only while its expander is open; otherwise it shrinks to the
			// collapsed header.
			if (sketchExpander.IsExpanded)
			{
				expanderGrid.ColumnDefinitions[0].Width = new GridLength(1, GridUnitType.Star);
			}
			else
			{
				expanderGrid.ColumnDefinitions[0].Width = new GridLength(1, GridUnitType.Auto);
			}
		}

		private void Sketch_Loaded(object sender, RoutedEventArgs e)
		{
			// parodo koiloKoda schemoje, jeigu apskaiciuota, kad nepersiparstu sketcho, kai apskaiciuota
			if (!_paskaiciuota)
			{
				string snam = SketchCode();
				Schema(snam);
			}
		}

		/// <summary>
		/// Loads the sketch XAML named by the code from SketchCode, puts it in the sketch border,
		/// and fills its legend text blocks from the language dictionary. It does nothing before
		/// the sketch element exists. Any exception while loading or labelling is caught and
		/// dropped. Because the child is assigned before labelling, a labelling failure leaves the
		/// new sketch in place with only some labels filled.
		/// </summary>
		private void Schema(string s)
		{
			if (sketch == null)
				return;
			try
			{
				Viewbox r = (Viewbox)XamlReader.Load(new XmlTextReader(CoilRes.Resources.GetResource(s)));
				sketch.Child = r;

				if (operationType.SelectedItem == ThreeWayValve)
				{
					// Merged dictionary 2 is the one PassportView_Click compares against the
					// language file sources, so every label here follows the current language. The
					// three-way valve layout uses eleven blocks: d0 for the legend title plus
					// numbered items 1 to 10.
					DimensionTyping(r, "d0", (string)Application.Current.Resources.MergedDictionaries
						[2]["ppuLegend"]);
					DimensionTyping(r, "d1", "1. " + (string)Application.Current.Resources.MergedDictionaries
						[2]["ppu3wayValve"]);
					DimensionTyping(r, "d2", "2. " + (string)Application.Current.Resources.MergedDictionaries
						[2]["ppuCircPump"]);
					DimensionTyping(r, "d3", "3. " + (string)Application.Current.Resources.MergedDictionaries
						[2]["ppuThermometer"]);
					DimensionTyping(r, "d4", "4. " + (string)Application.Current.Resources.MergedDictionaries
						[2]["ppuBallValve"]);
					DimensionTyping(r, "d5", "5. " + (string)Application.Current.Resources.MergedDictionaries
						[2]["ppuWaterFilter"]);
					DimensionTyping(r, "d6", "6. " + (string)Application.Current.Resources.MergedDictionaries
						[2]["ppuBalancValve"]);
					DimensionTyping(r, "d7", "7. " + (string)Application.Current.Resources.MergedDictionaries
						[2]["ppuAirValve"]);
					DimensionTyping(r, "d8", "8. " + (string)Application.Current.Resources.MergedDictionaries
						[2]["ppuExpansion"]);
					DimensionTyping(r, "d9", "9. " + (string)Application.Current.Resources.MergedDictionaries
						[2]["ppuSafety"]);
					DimensionTyping(r, "d10", "10. " + (string)Application.Current.Resources.MergedDictionaries
						[2]["ppuDrain"]);
				}
				else
				{
					// Any other operation type uses thirteen blocks, d0 plus items 1 to 12, with a
					// different set and order of items than the three-way layout.
					DimensionTyping(r, "d0", (string)Application.Current.Resources.MergedDictionaries
						[2]["ppuLegend"]);
					DimensionTyping(r, "d1", "1. " + (string)Application.Current.Resources.MergedDictionaries
						[2]["ppuCircPump"]);
					DimensionTyping(r, "d2", "2. " + (string)Application.Current.Resources.MergedDictionaries
						[2]["ppuFreqConv"]);
					DimensionTyping(r, "d3", "3. " + (string)Application.Current.Resources.MergedDictionaries
						[2]["ppuThermometer"]);
					DimensionTyping(r, "d4", "4. " + (string)Application.Current.Resources.MergedDictionaries
						[2]["ppuBallValve"]);
					DimensionTyping(r, "d5", "5. " + (string)Application.Current.Resources.MergedDictionaries
						[2]["ppuWaterFilter"]);
					DimensionTyping(r, "d6", "6. " + (string)Application.Current.Resources.MergedDictionaries
						[2]["ppuExpansion"]);
					DimensionTyping(r, "d7", "7. " + (string)Application.Current.Resources.MergedDictionaries
						[2]["ppuSupplyCoil"]);
					DimensionTyping(r, "d8", "8. " + (string)Application.Current.Resources.MergedDictionaries
						[2]["ppuSafety"]);
					DimensionTyping(r, "d9", "9. " + (string)Application.Current.Resources.MergedDictionaries
						[2]["ppuDrain"]);
					DimensionTyping(r, "d10", "10. " + (string)Application.Current.Resources.MergedDictionaries
						[2]["ppuManometer"]);
					DimensionTyping(r, "d11", "11. " + (string)Application.Current.Resources.MergedDictionaries
						[2]["ppuExtractCoil"]);
					DimensionTyping(r, "d12", "12. " + (string)Application.Current.Resources.MergedDictionaries
						[2]["ppuBalancValve"]);
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Replaces all inlines of the named TextBlock with a single Run holding the new text.
		/// FindName returns null for a name the sketch does not define, and that case is skipped,
		/// so one list of names can serve sketches with fewer blocks.
		/// </summary>
		internal static void DimensionTyping(Viewbox result, string textBlockName, string newText)
		{
			TextBlock dimension = (TextBlock)result.FindName(textBlockName);

			if (dimension != null)
			{
				Run dimensionRun = new Run(newText);
				dimension.Inlines.Clear();
				dimension.Inlines.Add(dimensionRun);
			}
		}

		// is esmes 2 metodai daro ta pati, bet sitas atlieka su kitais (skirtingais) parametrais
		public Viewbox KoiloKodasOutside(string s)
		{
			// Builds a separate sketch instance for the report. It loads and labels the sketch the
			// same way as Schema but has no try/catch, so a failure reaches the caller. A fresh
			// Viewbox is needed because a WPF element can have only one parent, and the on-screen
			// copy already belongs to the sketch border.
			Viewbox r = (Viewbox)XamlReader.Load(new XmlTextReader(CoilRes.Resources.GetResource(s)));

			if (operationType.SelectedItem == ThreeWayValve)
			{
				DimensionTyping(r, "d0", (string)Application.Current.Resources.MergedDictionaries
					[2]["ppuLegend"]);
				DimensionTyping(r, "d1", "1. " + (string)Application.Current.Resources.MergedDictionaries
					[2]["ppu3wayValve"]);
				DimensionTyping(r, "d2", "2. " + (string)Application.Current.Resources.MergedDictionaries
					[2]["ppuCircPump"]);
				DimensionTyping(r, "d3", "3. " + (string)Application.Current.Resources.MergedDictionaries
					[2]["ppuThermometer"]);
				DimensionTyping(r, "d4", "4. " + (string)Application.Current.Resources.MergedDictionaries
					[2]["ppuBallValve"]);
				DimensionTyping(r, "d5", "5. " + (string)Application.Current.Resources.MergedDictionaries
					[2]["ppuWaterFilter"]);
				DimensionTyping(r, "d6", "6. " + (string)Application.Current.Resources.MergedDictionaries
					[2]["ppuBalancValve"]);
				DimensionTyping(r, "d7", "7. " + (string)Application.Current.Resources.MergedDictionaries
					[2]["ppuAirValve"]);
				DimensionTyping(r, "d8", "8. " + (string)Application.Current.Resources.MergedDictionaries
					[2]["ppuExpansion"]);
				DimensionTyping(r, "d9", "9. " + (string)Application.Current.Resources.MergedDictionaries
					[2]["ppuSafety"]);
				DimensionTyping(r, "d10", "10. " + (string)Application.Current.Resources.MergedDictionaries
					[2]["ppuDrain"]);
			}
			else
			{
				DimensionTyping(r, "d0", (string)Application.Current.Resources.MergedDictionaries
					[2]["ppuLegend"]);
				DimensionTyping(r, "d1", "1. " + (string)Application.Current.Resources.MergedDictionaries
					[2]["ppuCircPump"]);
				DimensionTyping(r, "d2", "2. " + (string)Application.Current.Resources.MergedDictionaries
					[2]["ppuFreqConv"]);
				DimensionTyping(r, "d3", "3. " + (string)Application.Current.Resources.MergedDictionaries
					[2]["ppuThermometer"]);
				DimensionTyping(r, "d4", "4. " + (string)Application.Current.Resources.MergedDictionaries
					[2]["ppuBallValve"]);
				DimensionTyping(r, "d5", "5. " + (string)Application.Current.Resources.MergedDictionaries
					[2]["ppuWaterFilter"]);
				DimensionTyping(r, "d6", "6. " + (string)Application.Current.Resources.MergedDictionaries
					[2]["ppuExpansion"]);
				DimensionTyping(r, "d7", "7. " + (string)Application.Current.Resources.MergedDictionaries
					[2]["ppuSupplyCoil"]);
				DimensionTyping(r, "d8", "8. " + (string)Application.Current.Resources.MergedDictionaries
					[2]["ppuSafety"]);
				DimensionTyping(r, "d9", "9. " + (string)Application.Current.Resources.MergedDictionaries
					[2]["ppuDrain"]);
				DimensionTyping(r, "d10", "10. " + (string)Application.Current.Resources.MergedDictionaries
					[2]["ppuManometer"]);
				DimensionTyping(r, "d11", "11. " + (string)Application.Current.Resources.MergedDictionaries
					[2]["ppuExtractCoil"]);
				DimensionTyping(r, "d12", "12. " + (string)Application.Current.Resources.MergedDictionaries
					[2]["ppuBalancValve"]);
			}

			// Every Path that is a direct child of the canvas named Clip gets a black stroke for
			// the printed copy; paths nested deeper are left unchanged. The loaded sketch must
			// contain that canvas.
			Canvas canvas = (Canvas)r.FindName("Clip");
			var pathsInCanvas = canvas.Children.OfType<Path>();

			foreach (Path path in pathsInCanvas)
			{
				path.Stroke = Brushes.Black;
			}
			return r;
		}

		/// <summary>
		/// Builds the sketch resource name from the operation type: "LCHX", then "3" for the
		/// three-way valve item, "F" for the frequency inverter item, or nothing for any other
		/// item. Example: with FreqInverter selected, the result is "LCHXF".
		/// </summary>
		private string SketchCode()
		{
			StringBuilder sketchCode = new StringBuilder();

			sketchCode.Append("LCHX");
			if (operationType.SelectedItem == ThreeWayValve)
			{
				sketchCode.Append("3");
			}
			else if (operationType.SelectedItem == FreqInverter)
			{
				sketchCode.Append("F");
			}

			return sketchCode.ToString();
		}

		private void OperationType_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Redraws the sketch for the newly chosen type whether or not results are showing.
			string snam = SketchCode();
			Schema(snam);
		}

		/// <summary>
		/// Validates, parses and sizes, in that order. The wait cursor set here is switched to the
		/// arrow while any dialog is open, and the finally block clears it on every exit path,
		/// including the early return after failed validation.
		/// </summary>
		private void Calculate_Click(object sender, RoutedEventArgs e)
		{
			Mouse.OverrideCursor = Cursors.Wait;
			try
			{
				// The check paints empty enabled, visible inputs red; nothing is parsed until all
				// of them are filled.
				if (!IvestuDuomenuTikrinimas())
				{
					string error = (string)Application.Current.Resources.MergedDictionaries[2]["error"];
					string emptyfield = (string)Application.Current.Resources.MergedDictionaries[2]["emptyFields"];
					MessageDialog fail = new MessageDialog(error, emptyfield, this.Left, this.Top, this.ActualWidth,
						this.ActualHeight, this.WindowState)
					{ Owner = this };
					Mouse.OverrideCursor = Cursors.Arrow;
					fail.ShowDialog();
					Mouse.OverrideCursor = null;
					return;
				}
				// input data
				double flowRate = double.Parse(flowRateCapacityValue.Text);
				// double.Parse uses the current culture, so the decimal separator must match the
				// system locale. Text that cannot be parsed raises the FormatException handled
				// below.
				double PD1 = double.Parse(hydrPD1Value.Text);
				double PD2 = double.Parse(hydrPD2Value.Text);
				// The combo box index itself is passed as the operation type, so the order of its
				// items matters to the calculation.
				int opType = operationType.SelectedIndex;
				// Casing is passed as an integer flag: checked gives 1, unchecked gives 0.
				int cas = ((withCasingCheck.IsChecked.Value != true) ? 0 : 1);

				// create pump tool
				DorlaniaPPULCHX_New appump = new DorlaniaPPULCHX_New(flowRate, PD1, PD2, cas, opType, 0);

				// ErrorCode 0 marks a usable result. Only then is it kept in apump and shown, and
				// its PrimeCost copied into the application settings that SetDocument reads for
				// the price cells.
				if (appump.ErrorCode == 0)
				{
					apump = appump;

					SetResults(appump);

					Properties.Settings.Default.PrimeCost = appump.PrimeCost;
				}
				else
				{
					// On a calculation error, the previous apump is kept, the tool's message is
					// shown, and the sketch is reloaded; the results panel keeps whatever state it
					// had.
					MessageDialog fail = new
					MessageDialog((string)Application.Current.Resources.MergedDictionaries[2]["error"],
						appump.ErrorMessage, this.Left, this.Top, this.ActualWidth, this.ActualHeight, this.WindowState);
					fail.Owner = this;
					Mouse.OverrideCursor = Cursors.Arrow;
					fail.ShowDialog();
					Mouse.OverrideCursor = null;

					string snam = SketchCode();
					Schema(snam);
				}
			}

			catch (FormatException ex)
			{
				// Reached when a filled box holds text that double.Parse cannot read; the parser's
				// own message is shown instead of a localized one.
				MessageDialog fail = new MessageDialog((string)Application.Current.Resources.MergedDictionaries[2]["error"],
					ex.Message, this.Left, this.Top, this.ActualWidth, this.ActualHeight, this.WindowState)
				{ Owner = this };
				Mouse.OverrideCursor = Cursors.Arrow;
				fail.ShowDialog();
			}
			catch (Exception)
			{
				// Data missing, error, etc
				throw;
			}
			finally
			{
				Mouse.OverrideCursor = null;
			}
		}

		/// <summary>
		/// Both group boxes are checked before the results are combined, so every empty field in
		/// either box is highlighted at once. Joining the two calls with &amp;&amp; in one
		/// expression would skip the second box whenever the first one fails.
		/// </summary>
		private bool IvestuDuomenuTikrinimas()
		{
			bool duomOk = true;

			bool coilSketch = IvestuDuomenuTikrinimas(coilSketchGroupBox);
			bool results = IvestuDuomenuTikrinimas(capacitiesGroupBox);

			duomOk = coilSketch && results;

			return duomOk;
		}

		/// <summary>
		/// Checks only TextBoxes that are direct children of the Grid held as the group box
		/// content; boxes nested in other panels are not visited. duomOk is passed through each
		/// call, so once a box is empty the result stays false while the remaining boxes are still
		/// painted or cleared.
		/// </summary>
		private bool IvestuDuomenuTikrinimas(GroupBox container)
		{
			var objects = container.Content as Grid;

			bool duomOk = true;

			var textboxes = objects.Children.OfType<TextBox>();

			foreach (TextBox tb in textboxes)
			{
				duomOk = TusciuTextBoxuPaieska(duomOk, tb);
			}
			return duomOk;
		}

		private static bool TusciuTextBoxuPaieska(bool duomOk, TextBox tb)
		{
			// A box counts as missing only when it is blank or whitespace and also enabled and
			// visible, so hidden or disabled fields never block calculation. A box that passes has
			// its local background cleared, removing the red from an earlier failed check.
			if (String.IsNullOrWhiteSpace(tb.Text) && tb.IsEnabled && tb.IsVisible)
			{
				tb.Background = Brushes.Red;
				duomOk = false;
			}
			else
			{
				tb.ClearValue(Control.BackgroundProperty);
			}
			return duomOk;
		}

		/// <summary>
		/// Copies the sizing result into the display fields with fixed formats; for example, a Kvs
		/// of 6.3 shows as "6.3" and an authority of 0.456 as "0.46".
		/// </summary>
		private void SetResults(DorlaniaPPULCHX_New appu)
		{
			// first results
			PPUCodeResult.Text = appu.PPUCode;
			fluidFlowRate.Text = appu.LiquidVolFlowRate.ToString("0.0");
			secCircPDResult.Text = appu.SecCircuitPD.ToString("0.0");
			safetyOnPDResult.Text = appu.SafetyOnPressure.ToString("0");
			KvsResult.Text = appu.Kvs.ToString("0.0");
			valvePDResult.Text = appu.FinalValvePD.ToString("0.0");
			valveDNvalue.Text = appu.ValveDN.ToString("0");
			authorityResult.Text = appu.Authority.ToString("0.00");
			waterPumpResult.Text = appu.PumpCodeName;
			pumpTypeResult.Text = appu.PumpType;
			pumpDN.Text = "DN " + appu.PumpDN.ToString("0");

			// The panel is enabled and opened here, and AnyChanges disables it again.
			resultsExpander.IsEnabled = true;
			resultsExpander.IsExpanded = true;

			// Only the Tiekimas operation type, which SetDocument also treats as the three-way
			// case, has a valve. For other types, the valve figures written above are replaced by
			// dashes.
			if (appu.OperationType == OperationType.Tiekimas)
			{
				valveTypeResult.Text = (string)Application.Current.Resources.MergedDictionaries[2]["ppu3wayValve"];
			}
			else
			{
				KvsResult.Text = "-";
				valveTypeResult.Text = "-";
				valvePDResult.Text = "-";
				authorityResult.Text = "-";
				valveDNvalue.Text = "-";
			}

			// Set only after every field is written; from here on, editing any input resets the
			// results.
			_paskaiciuota = true;
		}

		private void PPULangas_Loaded(object sender, RoutedEventArgs e)
		{
			flowRateCapacityValue.Focus();
		}

		private void ReportGenerator_Click(object sender, RoutedEventArgs e)
		{
			// Builds a fresh report from apump, the last successful result, each time the button
			// is pressed, and then shows it.
			SetDocument(apump);
			rp.Show();
		}

		private void PassportView_Click(object sender, RoutedEventArgs e)
		{
			string file;

			// Picks the installation PDF whose language matches the Source of merged dictionary 2,
			// comparing it with each known language file URI in turn; any other source falls back
			// to the EN file. Process.Start with a file path opens it in the program associated
			// with its extension.
			if (Application.Current.Resources.MergedDictionaries[2].Source == new Uri("..\\Resources\\Lithuanian.xaml",
						UriKind.Relative))
			{
				file = AppDomain.CurrentDomain.BaseDirectory + "Resources\\PPU-LCHX_installation_LT.pdf";
			}
			else if (Application.Current.Resources.MergedDictionaries[2].Source == new Uri("..\\Resources\\Russian.xaml",
						UriKind.Relative))
			{
				file = AppDomain.CurrentDomain.BaseDirectory + "Resources\\PPU-LCHX_installation_RU.pdf";
			}
			else if (Application.Current.Resources.MergedDictionaries[2].Source == new Uri("..\\Resources\\French.xaml",
						UriKind.Relative))
			{
				file = AppDomain.CurrentDomain.BaseDirectory + "Resources\\PPU-LCHX_installation_FR.pdf";
			}
			else if (Application.Current.Resources.MergedDictionaries[2].Source == new Uri("..\\Resources\\Finnish.xaml",
						UriKind.Relative))
			{
				file = AppDomain.CurrentDomain.BaseDirectory + "Resources\\PPU-LCHX_installation_FI.pdf";
			}
			else if (Application.Current.Resources.MergedDictionaries[2].Source == new Uri("..\\Resources\\Latvian.xaml",
						UriKind.Relative))
			{
				file = AppDomain.CurrentDomain.BaseDirectory + "Resources\\PPU-LCHX_installation_LV.pdf";
			}
			else if (Application.Current.Resources.MergedDictionaries[2].Source == new Uri("..\\Resources\\Germany.xaml",
						UriKind.Relative))
			{
				file = AppDomain.CurrentDomain.BaseDirectory + "Resources\\PPU-LCHX_installation_DE.pdf";
			}
			else if (Application.Current.Resources.MergedDictionaries[2].Source == new Uri("..\\Resources\\Ukrainian.xaml",
						UriKind.Relative))
			{
				file = AppDomain.CurrentDomain.BaseDirectory + "Resources\\PPU-LCHX_installation_UK.pdf";
			}
			else
			{
				file = AppDomain.CurrentDomain.BaseDirectory + "Resources\\PPU-LCHX_installation_EN.pdf";
			}
			Process.Start(file);
		}

		private void ActuatorView_Click(object sender, RoutedEventArgs e)
		{
			string file;

			// Only the SAX619.03 actuator has its own sheet; every other actuator opens the common one.
			if (apump.SelectedActuator == "SAX619.03")
			{
				file = AppDomain.CurrentDomain.BaseDirectory + "Resources\\SAX.pdf";
			}
			else
			{
				file = AppDomain.CurrentDomain.BaseDirectory + "Resources\\Siemens_actuators.pdf";
			}
			Process.Start(file);
		}

		private void ValveView_Click(object sender, RoutedEventArgs e)
		{
			string file;

			// A Kvs below 4 opens the first valve sheet, and 4 or more opens the second; for
			// example, 2.5 opens the first file and 4.0 the second.
			if (apump.Kvs < 4)
			{
				file = AppDomain.CurrentDomain.BaseDirectory + "Resources\\VVP47_0.25_2.5.pdf";
			}
			else
			{
				file = AppDomain.CurrentDomain.BaseDirectory + "Resources\\VVP45_4.0_10.pdf";
			}
			Process.Start(file);
		}

		/// <summary>
		/// Lays out the report for the given result as a FlowDocument, writes it into an in-memory
		/// XPS package, and builds the Report viewer around it in rp. Report details come from
		/// settings.xml beside the executable, prices and numbering from the application settings,
		/// and captions from language dictionary 2.
		/// </summary>
		private void SetDocument(DorlaniaPPULCHX_New pompa)
		{
			// The file is opened exclusively for reading and must exist; it is read in full into a
			// string before parsing.
			FileStream fp = new FileStream(AppDomain.CurrentDomain.BaseDirectory + "settings.xml", FileMode.Open, FileAccess.Read, FileShare.None);
			string nustatymaiXML = new StreamReader(fp).ReadToEnd();
			fp.Close();

			XmlDocument nustatymuDok = new XmlDocument();    // nustatymu failo pavadinimas nusetintas "settings.xml"
			// A null resolver keeps LoadXml from fetching any external DTD or entity that the file
			// refers to.
			nustatymuDok.XmlResolver = null;
			nustatymuDok.LoadXml(nustatymaiXML);

			// Each of these element paths must exist in settings.xml, because the indexers return
			// null for a missing element.
			XmlNode pavadinimasNode = nustatymuDok["root"]["report"]["name"]["value"];
			XmlNode pastabosNode = nustatymuDok["root"]["report"]["notes"]["value"];
			XmlNode pasiulymoNrNode = nustatymuDok["root"]["report"]["offer"]["value"];
			XmlNode adresatoNode = nustatymuDok["root"]["report"]["reference"]["value"];

			// An empty name value is replaced with the current user name in the loaded copy only;
			// settings.xml itself is not rewritten.
			if (String.IsNullOrWhiteSpace(pavadinimasNode.InnerText))
			{
				pavadinimasNode.InnerText = Environment.UserName;
			}

			ResourceDictionary languageResources = Application.Current.Resources.MergedDictionaries[2];
			//fill report layer//

			/***************************
			 * SetDocumentPreWindow
			 * ************************/
			bool threeway = pompa.OperationType == OperationType.Tiekimas;

			// The XPS package lives in a MemoryStream rather than a file. It is registered in
			// PackageStore under a fixed pack URI so the XPS document can be opened through that
			// URI.
			MemoryStream xpsMemStream = new MemoryStream();
			Package package = Package.Open(xpsMemStream, FileMode.Create, FileAccess.ReadWrite);
			Uri packageUri = new Uri(@"pack://InMemoryDocument.xps");

			try
			{
				// PackageStore.AddPackage rejects a URI that is already registered, and every
				// report uses the same URI, so the package from the previous report is removed
				// first.
				PackageStore.RemovePackage(packageUri);
			}
			catch (Exception)
			{
				throw;
			}

			PackageStore.AddPackage(packageUri, package);

			XpsDocument xpsDocument =
				new XpsDocument(package, CompressionOption.Fast, packageUri.AbsoluteUri);
			XpsDocumentWriter xpsWriter = XpsDocument.CreateXpsDocumentWriter(xpsDocument);

			FlowDocument = new FlowDocument();
			// Sizes are in WPF device-independent units of 1/96 inch. Setting ColumnWidth to the
			// page width keeps the content in one column instead of the automatic multi-column
			// layout.
			FlowDocument.PageWidth = 793.7007874015748;
			FlowDocument.PageHeight = 1122.51968503937;
			FlowDocument.ColumnWidth = FlowDocument.PageWidth;
			// Side padding of 67.2 on each side leaves 793.7 − 134.4 = 659.3 units of line width.
			FlowDocument.PagePadding = new Thickness(67.2,78.2,67.2,47);

			/***************************
			 *  style
			 * ************************/

			int fontsize = 12;
			FontFamily fontfamily = new FontFamily("Calibri, Times New Roman");

			/***************************
			 * first table
			 * ************************/
			Table table0 = new Table();
			table0.Margin = new Thickness(0, 5, 0, 0);
			table0.FontFamily = fontfamily;
			table0.FontSize = fontsize;
			table0.CellSpacing = 0;

			// Seven columns hold caption and value pairs, with the last column reserved for a unit
			// caption.
			for (int columnIndex = 0; columnIndex < 7; ++columnIndex)
				table0.Columns.Add(new TableColumn());

			table0.Columns[0].Width = new GridLength(85);
			table0.Columns[1].Width = new GridLength(110);
			table0.Columns[2].Width = new GridLength(85);
			table0.Columns[3].Width = new GridLength(200);
			table0.Columns[4].Width = new GridLength(100);
			table0.Columns[5].Width = new GridLength(60);
			table0.Columns[6].Width = new GridLength(40);

			table0.RowGroups.Add(new TableRowGroup());

			///1
			table0.RowGroups[0].Rows.Add(new TableRow());
			// Each new row is read back as the last row of the group; the same pattern repeats for
			// every row below.
			TableRow row = table0.RowGroups[0].Rows[table0.RowGroups[0].Rows.Count - 1];

			row.Cells.Add(new TableCell(new Paragraph(new Run(languageResources["repDate"].ToString()))));
			// Each caption cell is named after the resource key its text was read from.
			row.Cells[0].Name = "repDate";
			row.Cells.Add(new TableCell(new Paragraph(new Run(System.DateTime.Today.ToShortDateString()))));
			row.Cells.Add(new TableCell(new Paragraph(new Run(languageResources["repReference"].ToString()))));
			row.Cells[2].Name = "repReference";
			row.Cells.Add(new TableCell(new Paragraph(new Run(pompa.PPUAccCode))));
			row.Cells.Add(new TableCell(new Paragraph(new Run(languageResources["repPrice"].ToString()))));
			row.Cells[4].Name = "repPrice";
			// The price is rounded to two decimals with ties away from zero; for example, 10.125
			// gives 10.13, where banker's rounding would give 10.12.
			row.Cells.Add(new TableCell(new Paragraph(new Run(Math.Round(Properties.Settings.Default.PrimeCost, 2, MidpointRounding.AwayFromZero).ToString()))));
			// A PriceKoef of 0 empties the price value cell but keeps its caption. The same test
			// is repeated below for the discount and the discounted price.
			if (Properties.Settings.Default.PriceKoef == 0)
			{
				row.Cells[5].Blocks.Clear();
			}
			row.Cells.Add(new TableCell(new Paragraph(new Run(languageResources["repEuro"].ToString()))));
			row.Cells[6].Name = "repEuro";

			///2
			table0.RowGroups[0].Rows.Add(new TableRow());
			row = table0.RowGroups[0].Rows[table0.RowGroups[0].Rows.Count - 1];

			row.Cells.Add(new TableCell(new Paragraph(new Run(languageResources["repOffer"].ToString()))));
			row.Cells[0].Name = "repOffer";
			row.Cells.Add(new TableCell(new Paragraph(new Run(pasiulymoNrNode.InnerText))));
			row.Cells.Add(new TableCell(new Paragraph(new Run(languageResources["repSelectionNo"].ToString()))));
			row.Cells[2].Name = "repSelectionNo";
			// The selection number is zero-padded to five digits; for example, 42 becomes "00042".
			row.Cells.Add(new TableCell(new Paragraph(new Run(Properties.Settings.Default.ReferenceNo.ToString("00000")))));
			row.Cells.Add(new TableCell(new Paragraph(new Run(languageResources["repDiscount"].ToString()))));
			row.Cells[4].Name = "repDiscount";
			row.Cells[4].FontWeight = FontWeights.DemiBold;
			row.Cells.Add(new TableCell(new Paragraph(new Run(Properties.Settings.Default.Discount.ToString()))));
			if (Properties.Settings.Default.PriceKoef == 0)
			{
				row.Cells[5].Blocks.Clear();
			}
			row.Cells[5].FontWeight = FontWeights.DemiBold;
			row.Cells.Add(new TableCell(new Paragraph(new Run("[%]"))));
			row.Cells[6].FontWeight = FontWeights.DemiBold;

			///3
			table0.RowGroups[0].Rows.Add(new TableRow());
			row = table0.RowGroups[0].Rows[table0.RowGroups[0].Rows.Count - 1];

			row.Cells.Add(new TableCell(new Paragraph(new Run(languageResources["repWorkOut"].ToString()))));
			row.Cells[0].Name = "repWorkOut";
			row.Cells.Add(new TableCell(new Paragraph(new Run(pavadinimasNode.InnerText))));
			row.Cells.Add(new TableCell());
			// This cell spans columns 2 and 3, so from here on the cell indices run one behind the
			// column indices. Cells[3] sits in column 4, and Cells[4], the discounted price, sits
			// in column 5 under the prices above.
			row.Cells[2].ColumnSpan = 2;
			row.Cells[2].Blocks.Add(new Paragraph(new Run(languageResources["repNoteInsulationPPUCW"].ToString())));
			row.Cells[2].Name = "repNoteInsulationPPUCW";
			row.Cells[2].FontStyle = FontStyles.Italic;
			row.Cells.Add(new TableCell(new Paragraph(new Run(languageResources["repPrice"].ToString()))));
			row.Cells[3].Name = "repPrice";
			row.Cells[3].FontWeight = FontWeights.DemiBold;

			// Discounted price = PrimeCost × (100 − Discount) / 100; for example, 1000 with a
			// discount of 15 gives 850.
			double disTemp = Properties.Settings.Default.PrimeCost * 0.01 * (100
				- Properties.Settings.Default.Discount);

			row.Cells.Add(new TableCell(new Paragraph(new Run(Math.Round(disTemp, 2, MidpointRounding.AwayFromZero).ToString()))));
			if (Properties.Settings.Default.PriceKoef == 0)
			{
				row.Cells[4].Blocks.Clear();
			}
			row.Cells[4].FontWeight = FontWeights.DemiBold;
			row.Cells.Add(new TableCell(new Paragraph(new Run(languageResources["repEuro"].ToString()))));
			row.Cells[5].Name = "repEuro";
			row.Cells[5].FontWeight = FontWeights.DemiBold;

			// Unless showPrice reads "yes" in any letter case, all three price values are emptied.
			// This is independent of the PriceKoef test, so either one hides them.
			// Rows[2].Cells[4] is the discounted price because of the column span above.
			if (nustatymuDok["root"]["report"]["showPrice"].InnerText.ToLower() != "yes") //false kaina
			{
				table0.RowGroups[0].Rows[0].Cells[5].Blocks.Clear();
				table0.RowGroups[0].Rows[1].Cells[5].Blocks.Clear();
				table0.RowGroups[0].Rows[2].Cells[4].Blocks.Clear();
			}

			/***************************
			 * second main table
			 * ************************/
			Table table1 = new Table();
			table1.Margin = new Thickness(0);
			table1.FontFamily = fontfamily;
			table1.FontSize = fontsize;
			// Four columns: caption, value, unit, and a spare column; the first row is the product
			// code, centered over the first three columns.
			table1.CellSpacing = 5;
			// create the table columns
			for (int columnIndex = 0; columnIndex < 4; ++columnIndex)
				table1.Columns.Add(new TableColumn());
			table1.Columns[0].Width = new GridLength(270);
			table1.Columns[1].Width = new GridLength(200);
			table1.Columns[2].Width = new GridLength(50);
			table1.Columns[3].Width = new GridLength(150);
			// create the table row groups
			table1.RowGroups.Add(new TableRowGroup());
			table1.RowGroups[0].Rows.Add(new TableRow());
			row = table1.RowGroups[0].Rows[table1.RowGroups[0].Rows.Count - 1];
			row.FontWeight = FontWeights.DemiBold;
			row.FontSize = fontsize + 2;
			row.Cells.Add(new TableCell(new Paragraph(new Run(pompa.PPUCode))));
			row.Cells[0].ColumnSpan = 3;
			row.Cells[0].TextAlignment = TextAlignment.Center;
			/***************************
			 * input
			 * ************************/
			table1.RowGroups[0].Rows.Add(new TableRow());
			row = table1.RowGroups[0].Rows[table1.RowGroups[0].Rows.Count - 1];
			row.Cells.Add(new TableCell(new Paragraph(new Run(languageResources["repRegime"].ToString()))));
			row.Cells[0].Name = "repRegime";
			row.Cells[0].TextAlignment = TextAlignment.Right;
			row.Cells.Add(new TableCell());
			row.Cells[1].Blocks.Add(new Paragraph(new Run(languageResources["repHeatRecovery"].ToString())));
			row.Cells[1].Name = "repHeatRecovery";
			row.Cells[1].TextAlignment = TextAlignment.Left;
			///yra errors
			table1.RowGroups[0].Rows.Add(new TableRow());
			row = table1.RowGroups[0].Rows[table1.RowGroups[0].Rows.Count - 1];
			row.Cells.Add(new TableCell());
			row.Cells[0].ColumnSpan = 4;
			// The error row is always added but stays empty unless the result carries a message,
			// which is then printed in red across all four columns.
			if (pompa.ErrorMessage != null)
			{
				row.Cells[0].Blocks.Add(new Paragraph(new Run(pompa.ErrorMessage)));
				row.Cells[0].Foreground = Brushes.Red;
			}
			table1.RowGroups[0].Rows.Add(new TableRow());
			row = table1.RowGroups[0].Rows[table1.RowGroups[0].Rows.Count - 1];
			row.Cells.Add(new TableCell(new Paragraph(new Run(languageResources["repLiqFlowRate"].ToString()))));
			row.Cells[0].Name = "repLiqFlowRate";
			row.Cells.Add(new TableCell());
			// Report values are rounded here independently of the display formats in SetResults:
			// the flow rate to whole numbers and the pressure drops to one decimal.
			row.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(pompa.LiquidVolFlowRate,
				0, MidpointRounding.AwayFromZero).ToString())));
			row.Cells[1].TextAlignment = TextAlignment.Right;
			row.Cells.Add(new TableCell(new Paragraph(new Run(languageResources["repLiqFlowDimens"].ToString()))));
			row.Cells[2].Name = "repLiqFlowDimens";
			table1.RowGroups[0].Rows.Add(new TableRow());
			row = table1.RowGroups[0].Rows[table1.RowGroups[0].Rows.Count - 1];
			row.Cells.Add(new TableCell(new Paragraph(new Run(languageResources["repLoopPressLoss"].ToString()))));
			row.Cells[0].Name = "repLoopPressLoss";
			row.Cells.Add(new TableCell());
			row.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(pompa.SecCircuitPD,
				1, MidpointRounding.AwayFromZero).ToString())));
			row.Cells[1].TextAlignment = TextAlignment.Right;
			row.Cells.Add(new TableCell(new Paragraph(new Run(languageResources["repLiqPDDimens"].ToString()))));
			row.Cells[2].Name = "repLiqPDDimens";
			table1.RowGroups[0].Rows.Add(new TableRow());
			row = table1.RowGroups[0].Rows[table1.RowGroups[0].Rows.Count - 1];
			row.Cells.Add(new TableCell(new Paragraph(new Run(languageResources["repSafetyOnPD"].ToString()))));
			row.Cells[0].Name = "repSafetyOnPD";
			row.Cells.Add(new TableCell());
			row.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(pompa.SafetyOnPressure,
				1, MidpointRounding.AwayFromZero).ToString())));
			row.Cells[1].TextAlignment = TextAlignment.Right;
			row.Cells.Add(new TableCell(new Paragraph(new Run(languageResources["repLiqPDDimens"].ToString()))));
			row.Cells[2].Name = "repLiqPDDimens";
			table1.RowGroups[0].Rows.Add(new TableRow());
			row = table1.RowGroups[0].Rows[table1.RowGroups[0].Rows.Count - 1];
			row.Cells.Add(new TableCell(new Paragraph(new Run(languageResources["pumpDN"].ToString()))));
			row.Cells[0].Name = "pumpDN";
			row.Cells.Add(new TableCell());
			row.Cells[1].Blocks.Add(new Paragraph(new Run("DN " + pompa.PumpDN.ToString("0"))));
			row.Cells[1].TextAlignment = TextAlignment.Right;

			// The Kvs, valve type, valve pressure drop and authority rows exist only in the
			// three-way case, matching the dashes SetResults shows otherwise.
			if (threeway)//3-way valve
			{
				table1.RowGroups[0].Rows.Add(new TableRow());
				row = table1.RowGroups[0].Rows[table1.RowGroups[0].Rows.Count - 1];
				row.Cells.Add(new TableCell(new Paragraph(new Run("Kvs"))));
				row.Cells.Add(new TableCell());
				row.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(pompa.Kvs,
					2, MidpointRounding.AwayFromZero).ToString())));
				row.Cells[1].TextAlignment = TextAlignment.Right;
				row.Cells.Add(new TableCell(new Paragraph(new Run(languageResources["repAirFlowDimens"].ToString()))));
				row.Cells[2].Name = "repAirFlowDimens";

				table1.RowGroups[0].Rows.Add(new TableRow());
				row = table1.RowGroups[0].Rows[table1.RowGroups[0].Rows.Count - 1];
				row.Cells.Add(new TableCell(new Paragraph(new Run(languageResources["valveType"].ToString()))));
				row.Cells[0].Name = "valveType";
				row.Cells.Add(new TableCell());
				row.Cells[1].Blocks.Add(new Paragraph(new Run(languageResources["ppu3wayValve"].ToString())));
				row.Cells[1].TextAlignment = TextAlignment.Right;
				row.Cells[1].Name = "ppu3wayValve";

				table1.RowGroups[0].Rows.Add(new TableRow());
				row = table1.RowGroups[0].Rows[table1.RowGroups[0].Rows.Count - 1];
				row.Cells.Add(new TableCell(new Paragraph(new Run(languageResources["repValvePD"].ToString()))));
				row.Cells[0].Name = "repValvePD";
				row.Cells.Add(new TableCell());
				row.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(pompa.FinalValvePD,
					0, MidpointRounding.AwayFromZero).ToString())));
				row.Cells[1].TextAlignment = TextAlignment.Right;
				row.Cells.Add(new TableCell(new Paragraph(new Run(languageResources["repLiqPDDimens"].ToString()))));
				row.Cells[2].Name = "repLiqPDDimens";

				table1.RowGroups[0].Rows.Add(new TableRow());
				row = table1.RowGroups[0].Rows[table1.RowGroups[0].Rows.Count - 1];
				row.Cells.Add(new TableCell(new Paragraph(new Run(languageResources["valveAuthority"].ToString()))));
				row.Cells[0].Name = "valveAuthority";
				row.Cells.Add(new TableCell());
				// Authority is printed with one decimal, while SetResults shows two; for example,
				// 0.456 reads 0.5 here and 0.46 on screen.
				row.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(pompa.Authority,
					1, MidpointRounding.AwayFromZero).ToString())));
				row.Cells[1].TextAlignment = TextAlignment.Right;
			}

			table1.RowGroups[0].Rows.Add(new TableRow());
			row = table1.RowGroups[0].Rows[table1.RowGroups[0].Rows.Count - 1];
			row.Cells.Add(new TableCell(new Paragraph(new Run(languageResources["waterPumpName"].ToString()))));
			row.Cells[0].Name = "waterPumpName";
			row.Cells.Add(new TableCell());
			row.Cells[1].Blocks.Add(new Paragraph(new Run(pompa.PumpCodeName)));
			row.Cells[1].TextAlignment = TextAlignment.Right;

			table1.RowGroups[0].Rows.Add(new TableRow());
			row = table1.RowGroups[0].Rows[table1.RowGroups[0].Rows.Count - 1];
			row.Cells.Add(new TableCell(new Paragraph(new Run(languageResources["waterPumpType"].ToString()))));
			row.Cells[0].Name = "waterPumpType";
			row.Cells.Add(new TableCell());
			row.Cells[1].Blocks.Add(new Paragraph(new Run(pompa.PumpType)));
			row.Cells[1].TextAlignment = TextAlignment.Right;

			// The valve size row comes after the pump rows, so in the three-way case it is the
			// last row of this table.
			if (threeway)
			{
				table1.RowGroups[0].Rows.Add(new TableRow());
				row = table1.RowGroups[0].Rows[table1.RowGroups[0].Rows.Count - 1];
				row.Cells.Add(new TableCell(new Paragraph(new Run(languageResources["valveDN"].ToString()))));
				row.Cells[0].Name = "valveDN";
				row.Cells.Add(new TableCell());
				row.Cells[1].Blocks.Add(new Paragraph(new Run(pompa.ValveDN.ToString("0"))));
				row.Cells[1].TextAlignment = TextAlignment.Right;
			}

			// sketch
			Paragraph sketchP = new Paragraph();
			sketchP.Name = "PPULCHXsketchToTranslate";
			sketchP.Margin = new Thickness(0);
			sketchP.TextAlignment = TextAlignment.Center;
			InlineUIContainer sketch = new InlineUIContainer();
			// The sketch code is taken from the window's current operation type selection, not
			// from pompa.
			var pic = this.KoiloKodasOutside(this.SketchCode());
			// The maximum sizes bound the Viewbox, which scales the sketch down to fit while
			// keeping its proportions.
			pic.MaxWidth = 660;
			pic.MaxHeight = 630;
			sketch.Child = pic;
			sketchP.Inlines.Add(sketch);

			/***************************
			 * third main table
			 * ************************/
			Table table3 = new Table();
			table3.Margin = new Thickness(0, 5, 0, 0);
			table3.FontFamily = fontfamily;
			table3.FontSize = fontsize;
			table3.CellSpacing = 5;
			// Five columns: caption, value, second caption, right-aligned figure and unit.
			for (int columnIndex = 0; columnIndex < 5; ++columnIndex)
				table3.Columns.Add(new TableColumn());
			table3.Columns[0].Width = new GridLength(110);
			table3.Columns[1].Width = new GridLength(260);
			table3.Columns[2].Width = new GridLength(195);
			table3.Columns[3].Width = new GridLength(45);
			table3.Columns[4].Width = new GridLength(30);
			// create the table row groups
			table3.RowGroups.Add(new TableRowGroup());
			//1
			table3.RowGroups[0].Rows.Add(new TableRow());
			row = table3.RowGroups[0].Rows[table3.RowGroups[0].Rows.Count - 1];
			row.Cells.Add(new TableCell(new Paragraph(new Run(languageResources["repTechnFeatures"].ToString()))));
			row.Cells[0].Name = "repTechnFeatures";
			row.Cells[0].ColumnSpan = 5;
			//2
			table3.RowGroups[0].Rows.Add(new TableRow());
			row = table3.RowGroups[0].Rows[table3.RowGroups[0].Rows.Count - 1];
			row.Cells.Add(new TableCell(new Paragraph(new Run(languageResources["repInlet"].ToString()))));
			row.Cells[0].Name = "repInlet";
			// The inlet and outlet both use the same connection size from the result.
			string inlet = "pipe thread EN10226 " + pompa.ConnectionSize;
			row.Cells.Add(new TableCell(new Paragraph(new Run(inlet))));
			row.Cells[1].FontWeight = FontWeights.DemiBold;
			row.Cells.Add(new TableCell(new Paragraph(new Run(languageResources["repWeight"].ToString()))));
			row.Cells[2].Name = "repWeight";
			row.Cells.Add(new TableCell(new Paragraph(new Run(Math.Round(pompa.Mass, 1, MidpointRounding.AwayFromZero).ToString()))));
			row.Cells[3].TextAlignment = TextAlignment.Right;
			row.Cells[3].FontWeight = FontWeights.DemiBold;
			row.Cells.Add(new TableCell(new Paragraph(new Run(languageResources["repWeightDimens"].ToString()))));
			row.Cells[4].Name = "repWeightDimens";
			//3
			table3.RowGroups[0].Rows.Add(new TableRow());
			row = table3.RowGroups[0].Rows[table3.RowGroups[0].Rows.Count - 1];
			row.Cells.Add(new TableCell(new Paragraph(new Run(languageResources["repOutlet"].ToString()))));
			row.Cells[0].Name = "repOutlet";
			string outlet = "pipe thread EN10226 " + pompa.ConnectionSize;
			row.Cells.Add(new TableCell(new Paragraph(new Run(outlet))));
			row.Cells[1].FontWeight = FontWeights.DemiBold;
			row.Cells.Add(new TableCell(new Paragraph(new Run(languageResources["repMaxAllPress"].ToString()))));
			row.Cells[2].Name = "repMaxAllPress";
			// This figure, like the temperature range and supply text below, is fixed text rather
			// than a value from the calculation.
			row.Cells.Add(new TableCell(new Paragraph(new Run("21"))));
			row.Cells[3].TextAlignment = TextAlignment.Right;
			row.Cells[3].FontWeight = FontWeights.DemiBold;
			row.Cells.Add(new TableCell(new Paragraph(new Run(languageResources["repMaxAllPressDimens"].ToString()))));
			row.Cells[4].Name = "repMaxAllPressDimens";
			//4
			table3.RowGroups[0].Rows.Add(new TableRow());
			row = table3.RowGroups[0].Rows[table3.RowGroups[0].Rows.Count - 1];
			row.Cells.Add(new TableCell(new Paragraph(new Run(languageResources["repMaterials"].ToString()))));
			row.Cells[0].Name = "repMaterials";
			row.Cells.Add(new TableCell(new Paragraph(new Run(languageResources["repSteelPipe"].ToString()))));
			row.Cells[1].Name = "repSteelPipe";
			row.Cells.Add(new TableCell(new Paragraph(new Run(languageResources["repMinMaxTemp"].ToString()))));
			row.Cells[2].Name = "repMinMaxTemp";
			row.Cells.Add(new TableCell(new Paragraph(new Run("-21 / 130"))));
			row.Cells[3].TextAlignment = TextAlignment.Right;
			row.Cells[3].FontWeight = FontWeights.DemiBold;
			row.Cells.Add(new TableCell(new Paragraph(new Run("[°C]"))));
			//5
			table3.RowGroups[0].Rows.Add(new TableRow());
			row = table3.RowGroups[0].Rows[table3.RowGroups[0].Rows.Count - 1];
			row.Cells.Add(new TableCell(new Paragraph(new Run(languageResources["repCasingYesNo"].ToString()))));
			row.Cells[0].Name = "repCasingYesNo";

			// The casing answer comes from the result, not from the check box, so it reflects the
			// inputs of that calculation.
			if (pompa.WithCasing)
			{
				row.Cells.Add(new TableCell(new Paragraph(new Run(languageResources["repCasingYes"].ToString()))));
				row.Cells[1].Name = "repCasingYes";
			}
			else
			{
				row.Cells.Add(new TableCell(new Paragraph(new Run(languageResources["repCasingNo"].ToString()))));
				row.Cells[1].Name = "repCasingNo";
			}
			row.Cells.Add(new TableCell(new Paragraph(new Run(languageResources["repPowerSupply"].ToString()))));
			row.Cells[2].Name = "repPowerSupply";
			row.Cells.Add(new TableCell(new Paragraph(new Run("3~ 400"))));
			row.Cells[3].TextAlignment = TextAlignment.Right;
			row.Cells[3].FontWeight = FontWeights.DemiBold;
			row.Cells.Add(new TableCell(new Paragraph(new Run(languageResources["repVoltage"].ToString()))));
			row.Cells[4].Name = "repVoltage";
			//6
			table3.RowGroups[0].Rows.Add(new TableRow());
			row = table3.RowGroups[0].Rows[table3.RowGroups[0].Rows.Count - 1];
			// Two empty cells keep the capacity caption and value in the same columns as the rows
			// above.
			row.Cells.Add(new TableCell(new Paragraph(new Run())));
			row.Cells.Add(new TableCell(new Paragraph(new Run())));
			row.Cells.Add(new TableCell(new Paragraph(new Run(languageResources["repPumpCapacity"].ToString()))));
			row.Cells[2].Name = "repPumpCapacity";
			row.Cells.Add(new TableCell(new Paragraph(new Run(pompa.Capacity.ToString()))));
			row.Cells[3].TextAlignment = TextAlignment.Right;
			row.Cells[3].FontWeight = FontWeights.DemiBold;
			row.Cells.Add(new TableCell(new Paragraph(new Run(languageResources["repkW"].ToString()))));
			row.Cells[4].Name = "repkW";

			// Each separator is a near-empty paragraph with font size 1 and a 0.5 bottom border,
			// which draws a thin rule. Three separate instances are needed because a block can sit
			// in only one place in the document.
			Paragraph newLine1 = new Paragraph()
			{
				Margin = new Thickness(0, 2, 0, 2),
				Padding = new Thickness(0),
				BorderThickness = new Thickness(0, 0, 0, 0.5),
				BorderBrush = Brushes.Black,
				FontSize = 1
			};

			Paragraph newLine2 = new Paragraph()
			{
				Margin = new Thickness(0, 2, 0, 2),
				Padding = new Thickness(0),
				BorderThickness = new Thickness(0, 0, 0, 0.5),
				BorderBrush = Brushes.Black,
				FontSize = 1
			};

			Paragraph newLine3 = new Paragraph()
			{
				Margin = new Thickness(0, 2, 0, 2),
				Padding = new Thickness(0),
				BorderThickness = new Thickness(0, 0, 0, 0.5),
				BorderBrush = Brushes.Black,
				FontSize = 1
			};

			// The order of the blocks sets the printed layout: header table, rule, data table,
			// rule, sketch, rule, features table.
			FlowDocument.Blocks.Add(table0);
			FlowDocument.Blocks.Add(newLine1);
			FlowDocument.Blocks.Add(table1);
			FlowDocument.Blocks.Add(newLine2);
			FlowDocument.Blocks.Add(sketchP);
			FlowDocument.Blocks.Add(newLine3);
			FlowDocument.Blocks.Add(table3);

			/******************************/

			var paginator = new HeaderedFlowDocumentPaginator(FlowDocument);

			// The pages are written into the in-memory package before the viewer is built, so
			// Report receives a filled XpsDocument along with the paginator and the flow document.
			xpsWriter.Write(paginator);

			rp = new Report(xpsDocument, paginator, FlowDocument, this);
		}

		private void OpenBtn_Click(object sender, RoutedEventArgs e)
		{
			OpenFileDialog op = new OpenFileDialog
			{
				Filter = "AlmeTix Files|*.acoil",
				Title = "Open AlmeTix project"
			};
			// A cancelled dialog leaves the window as it is. Otherwise loading is handed to
			// StartWindow.ReadWindowsType, and this window closes only after that call returns.
			if (op.ShowDialog() == true)
			{
				if (op.FileName != string.Empty)
				{
					StartWindow.ReadWindowsType(op.FileName);
					this.Close();
				}
			}
		}

		private void SaveBtn_Click(object sender, RoutedEventArgs e)
		{
			SaveFileDialog saveFileDialog = new SaveFileDialog
			{
				Filter = "AlmeTix Files|*.acoil",
				Title = "Save AlmeTix project"
			};
			// Saves only after the dialog is confirmed with a non-empty file name.
			if (saveFileDialog.ShowDialog() == true)
			{
				if (saveFileDialog.FileName != String.Empty)
				{
					IssaugomFaila(saveFileDialog.FileName);
				}
			}
		}

		private void IssaugomFaila(string filename)
		{
			// Stores the raw input texts rather than parsed numbers, so a value is saved exactly
			// as typed, even if it could not be parsed.
			var IssaugomasFailas = new PPULCHXToolSaver(flowRateCapacityValue.Text, hydrPD1Value.Text,
				hydrPD2Value.Text, operationType.SelectedIndex, 0,
				withCasingCheck.IsChecked.Value);

			DataContractSerializer serB = new DataContractSerializer(typeof(PPULCHXToolSaver));
			// File.Create overwrites any existing file with the same name.
			using (Stream fileStream1 = File.Create(filename))
			{
				serB.WriteObject(fileStream1, IssaugomasFailas);
			}
		}

		public void NuskaitomFaila(string failas)
		{
			// Restores the inputs saved by IssaugomFaila. A missing file does nothing, and any
			// read or deserialization error is ignored, leaving whichever fields were already set.
			if (File.Exists(failas))
			{
				try
				{
					DataContractSerializer serB = new DataContractSerializer(typeof(PPULCHXToolSaver));
					PPULCHXToolSaver r;
					using (Stream fileStream1 = File.OpenRead(failas))
					{
						r = (PPULCHXToolSaver)serB.ReadObject(fileStream1);
					}

					// Stored values pass through NumberHelper.ConvertToLocalNumberString before
					// reaching the boxes that Calculate_Click reads with the culture-dependent
					// double.Parse.
					flowRateCapacityValue.Text = NumberHelper.ConvertToLocalNumberString(r.FlowRateValue);
					hydrPD1Value.Text = NumberHelper.ConvertToLocalNumberString(r.HydrPD1);
					hydrPD2Value.Text = NumberHelper.ConvertToLocalNumberString(r.HydrPD2);
					// The saved index is applied as is, so it depends on the combo box keeping the
					// same item order.
					operationType.SelectedIndex = r.OperType;
					withCasingCheck.IsChecked = r.WithCasing;
				}
				catch (Exception)
				{
				}
			}
		}

		private void Help_Click(object sender, RoutedEventArgs e)
		{
			// This relative path is resolved against the current working directory, not the
			// application folder used for the other PDFs.
			Process.Start("manual.pdf");
		}

		private void NewBtn_Click(object sender, RoutedEventArgs e)
		{
			// The new window is shown before this one closes, so an application window stays open
			// throughout the switch.
			Window newWindow = new StartWindow();
			Elysium.Controls.Window.SetIsMainWindow(newWindow, true);
			newWindow.Show();
			this.Close();
		}

		private void PPULCHXLangas_Closed(object sender, EventArgs e)
		{
			// Every close writes the current inputs to last/pl.acoil under the application folder,
			// including the closes triggered by OpenBtn_Click and NewBtn_Click.
			IssaugomFaila(AppDomain.CurrentDomain.BaseDirectory + "last/pl.acoil");
		}

		//sketch bug fix
		private void Calculate_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// Raises LostFocus on the focused text box before the button handles the press, so
			// anything that reacts to a box losing focus has already run when Calculate_Click
			// reads the inputs. Focus itself is not moved.
			if (Keyboard.FocusedElement is TextBox)
			{
				Keyboard.FocusedElement.RaiseEvent(new RoutedEventArgs(LostFocusEvent));
			}
		}
	}
}
