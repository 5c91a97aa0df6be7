/*
 * Restricts a TextBox to integer or decimal text as an attached behaviour. Setting Mask to
 * anything other than Any hooks three handlers: typed input, paste and focus loss. Setting it back
 * to Any unhooks them. Typed and pasted text are checked the same way. The text is built as it
 * would read after the edit, with the selection replaced by the new characters, and the edit is
 * rejected when IsAllowed fails. When the box loses focus, a parseable number is clamped into the
 * minimum and maximum and written back.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace numericTextBox
{
    /// <summary>
    /// Attached behaviour that restricts a text box to integer or decimal input. While typing only what the mask
    /// allows is accepted (an empty text too); on LostFocus the number is clamped into [MinimumValue, MaximumValue].
    /// </summary>
    public static class TextBoxMaskBehavior
    {
        /// <summary>
        /// The default Any attaches no handlers, so a plain TextBox is untouched until a mask is
        /// set; MaskChanged runs on every change of the value.
        /// </summary>
        public static readonly DependencyProperty MaskProperty =
            DependencyProperty.RegisterAttached("Mask", typeof(MaskType), typeof(TextBoxMaskBehavior),
                new FrameworkPropertyMetadata(MaskType.Any, MaskChanged));

        /// <summary>
        /// The defaults double.MinValue and double.MaxValue make an unset bound never clamp.
        /// </summary>
        public static readonly DependencyProperty MinimumValueProperty =
            DependencyProperty.RegisterAttached("MinimumValue", typeof(double), typeof(TextBoxMaskBehavior),
                new FrameworkPropertyMetadata(double.MinValue));

        public static readonly DependencyProperty MaximumValueProperty =
            DependencyProperty.RegisterAttached("MaximumValue", typeof(double), typeof(TextBoxMaskBehavior),
                new FrameworkPropertyMetadata(double.MaxValue));

        public static MaskType GetMask(DependencyObject obj) { return (MaskType)obj.GetValue(MaskProperty); }
        public static void SetMask(DependencyObject obj, MaskType value) { obj.SetValue(MaskProperty, value); }
        public static double GetMinimumValue(DependencyObject obj) { return (double)obj.GetValue(MinimumValueProperty); }
        public static void SetMinimumValue(DependencyObject obj, double value) { obj.SetValue(MinimumValueProperty, value); }
        public static double GetMaximumValue(DependencyObject obj) { return (double)obj.GetValue(MaximumValueProperty); }
        public static void SetMaximumValue(DependencyObject obj, double value) { obj.SetValue(MaximumValueProperty, value); }

        private static void MaskChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var box = d as TextBox;
            if (box == null)
                return;
            // Removing before adding means a switch between Integer and Decimal leaves each
            // handler subscribed once, not twice.
            box.PreviewTextInput -= Box_PreviewTextInput;
            box.LostFocus -= Box_LostFocus;
            DataObject.RemovePastingHandler(box, Box_Pasting);
            if ((MaskType)e.NewValue == MaskType.Any)
                return;
            box.PreviewTextInput += Box_PreviewTextInput;
            box.LostFocus += Box_LostFocus;
            DataObject.AddPastingHandler(box, Box_Pasting);
        }

        private static void Box_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            var box = (TextBox)sender;
            // Selected text is replaced, not kept: text "1234" with characters 1-2 selected and
            // "9" typed is checked as "194".
            string text = box.Text.Remove(box.SelectionStart, box.SelectionLength).Insert(box.SelectionStart, e.Text);
            // Setting Handled swallows the keystroke, so rejected characters never reach the box.
            e.Handled = !IsAllowed(GetMask(box), text);
        }

        private static void Box_Pasting(object sender, DataObjectPastingEventArgs e)
        {
            var box = (TextBox)sender;
            string pasted = e.DataObject.GetData(typeof(string)) as string;
            // Clipboard data that is not text gives null and the paste is cancelled too.
            if (pasted == null || !IsAllowed(GetMask(box), box.Text.Remove(box.SelectionStart, box.SelectionLength).Insert(box.SelectionStart, pasted)))
                e.CancelCommand();
        }

        private static void Box_LostFocus(object sender, RoutedEventArgs e)
        {
            var box = (TextBox)sender;
            double value;
            // Text that does not parse, such as "", "-" or "1," mid-typing, is left as it is.
            if (!double.TryParse(box.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out value))
                return;
            // Example: minimum 0, maximum 100, value 150 gives Min(100, 150) = 100, then Max(0,
            // 100) = 100; if the minimum exceeds the maximum the minimum wins.
            double clamped = Math.Max(GetMinimumValue(box), Math.Min(GetMaximumValue(box), value));
            // Text is only rewritten when clamping changed the value, so an in-range entry such as
            // "1.50" keeps its own formatting.
            if (clamped != value)
                box.Text = clamped.ToString(CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Integer: an optional minus and digits. Decimal: also one decimal separator of the current culture.
        /// A text that is still being typed ("", "-", "1,") is allowed.
        /// </summary>
        private static bool IsAllowed(MaskType mask, string text)
        {
            // The separator can be longer than one character, so it is matched as a substring
            // rather than as a char.
            string separator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            bool separatorSeen = false;
            for (int i = 0; i < text.Length; i++)
            {
                // A minus is accepted only as the very first character; char.IsDigit also accepts
                // other Unicode decimal digits.
                if (char.IsDigit(text[i]) || (text[i] == '-' && i == 0))
                    continue;
                if (mask == MaskType.Decimal && !separatorSeen && string.CompareOrdinal(text, i, separator, 0, separator.Length) == 0)
                {
                    separatorSeen = true;
                    // Skips the rest of a multi-character separator; with "," the step adds 0 and
                    // the loop moves on normally.
                    i += separator.Length - 1;
                    continue;
                }
                // Any other character ends the check, including a second separator or a minus
                // after position 0.
                return false;
            }
            return true;
        }
    }
}
