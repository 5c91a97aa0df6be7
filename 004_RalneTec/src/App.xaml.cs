/*
 * Sets app-wide WPF defaults. The static constructor makes every FrameworkElement default to the
 * current culture's language, and the startup handler applies the Elysium light theme with a blue
 * accent and a white contrast brush.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Media;

namespace RalneTec
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App: Application
    {
        /// <summary>
        /// The default is overridden once, in the static constructor, so it holds for every element
        /// created after the App type is first used.
        /// </summary>
        static App()
        {
            // force all elements to the current culture
            FrameworkElement.LanguageProperty.OverrideMetadata(typeof(FrameworkElement), new FrameworkPropertyMetadata(System.Windows.Markup.XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag)));
        }

        private void StartupHandler(object sender, StartupEventArgs e)
        {
            var accentColor = new SolidColorBrush() { Color = Color.FromArgb(0xff, 0x20, 0x41, 0x9a) };

            Elysium.Manager.Apply(this, Elysium.Theme.Light, accentColor, Brushes.White);
        }
    }
}
