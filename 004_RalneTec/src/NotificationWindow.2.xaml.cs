using System.Windows;

namespace RalneTec
{
    public partial class NotificationWindow
    {
        /// <summary>
        /// Top of the popup (Top in NotificationWindow.xaml): its Height (120) and 30 above the bottom
        /// of the work area; WindowLoaded slides in only Left.
        /// </summary>
        public static double PopupTop
        {
            get { return SystemParameters.WorkArea.Bottom - 120 - 30; }
        }
    }
}
