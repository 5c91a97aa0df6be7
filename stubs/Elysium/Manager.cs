// Stand-in for Elysium.Manager and Elysium.Theme of the Elysium theme library (not served).
// Apply puts the theme into the application's resources as exactly two merged dictionaries
// (brushes, then implicit styles), so that the program's language dictionary lands at index 2.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.codeplex.com/elysium", "Elysium.Controls")]

namespace Elysium
{
    public enum Theme
    {
        Light,
        Dark
    }

    public static class Manager
    {
        public static void Apply(Application application, Theme theme, Brush accentBrush, Brush contrastBrush)
        {
            var brushes = new ResourceDictionary();
            brushes["AccentBrush"] = accentBrush;
            brushes["ContrastBrush"] = contrastBrush;
            brushes["ForegroundBrush"] = theme == Theme.Light ? Brushes.Black : Brushes.White;
            brushes["BackgroundBrush"] = theme == Theme.Light ? Brushes.White : Brushes.Black;

            var styles = new ResourceDictionary();
            styles[typeof(TextBox)] = new Style(typeof(TextBox));

            application.Resources.MergedDictionaries.Add(brushes);
            application.Resources.MergedDictionaries.Add(styles);
        }
    }
}
