// Stand-in for Elysium.Controls.ToggleSwitch of the Elysium theme library (not served):
// an on/off switch with a plain bool IsChecked, drawn as a check box.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Elysium.Controls
{
    public class ToggleSwitch : Control
    {
        public static readonly DependencyProperty IsCheckedProperty =
            DependencyProperty.Register("IsChecked", typeof(bool), typeof(ToggleSwitch),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public ToggleSwitch()
        {
            var box = new FrameworkElementFactory(typeof(CheckBox));
            box.SetBinding(System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty,
                new Binding("IsChecked") { RelativeSource = RelativeSource.TemplatedParent, Mode = BindingMode.TwoWay });
            Template = new ControlTemplate(typeof(ToggleSwitch)) { VisualTree = box };
        }

        public bool IsChecked
        {
            get { return (bool)GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }
    }
}
