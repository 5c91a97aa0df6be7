// Stand-in for Elysium.Controls.Window of the Elysium theme library (not served): a plain WPF window
// that the program's windows derive from. Dispose does nothing; SetIsMainWindow only stores the flag.
using System;

namespace Elysium.Controls
{
    public class Window : System.Windows.Window, IDisposable
    {
        public static readonly System.Windows.DependencyProperty IsMainWindowProperty =
            System.Windows.DependencyProperty.RegisterAttached("IsMainWindow", typeof(bool), typeof(Window),
                new System.Windows.PropertyMetadata(false));

        public static void SetIsMainWindow(System.Windows.Window window, bool value)
        {
            window.SetValue(IsMainWindowProperty, value);
        }

        public static bool GetIsMainWindow(System.Windows.Window window)
        {
            return (bool)window.GetValue(IsMainWindowProperty);
        }

        public void Dispose()
        {
        }
    }
}
