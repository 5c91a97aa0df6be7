/*
 * Shows a popup with a caption and message. The constructor fills in the text and runs a progress
 * bar from 0 to 100 over seven seconds. Once loaded, the window slides in from beyond the right
 * edge of the work area. The button closes it, and holding the left mouse button drags it.
 */
using System;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Elysium.Controls;
using System.Windows;
using System.Media;
using System.Windows.Media.Animation;

namespace RalneTec
{
    /// <summary>
    /// Interaction logic for NotificationWindow.xaml
    /// </summary>
    public partial class NotificationWindow : Elysium.Controls.Window
    {
        /// <summary>
        /// Top of the popup (Top in NotificationWindow.xaml): its Height (120) and 30 above the bottom
        /// of the work area; WindowLoaded slides in only Left.
        /// </summary>
        public static double PopupTop
        {
            get { return SystemParameters.WorkArea.Bottom - 120 - 30; }
        }

        public NotificationWindow(string caption, string message)
        {
            InitializeComponent();
            Loaded += WindowLoaded;
            
            captionTextBlock.Text = caption;
            messageTextBlock.Text = message;

            var duration = new Duration(TimeSpan.FromSeconds(7));
            var animation = new DoubleAnimation(0, 100, duration);
            notifyProgress.BeginAnimation(RangeBase.ValueProperty, animation);
        }

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            var sb = new Storyboard();

            var da = new DoubleAnimation();
            var screenHeight = SystemParameters.PrimaryScreenHeight;

            da.From = SystemParameters.WorkArea.Right + 50;
            // For example, with the work area's right edge at 1920 and Width 300, Left animates
            // from 1970 (off screen) to 1590, leaving a 30-pixel margin.
            da.To = SystemParameters.WorkArea.Right - this.Width - 30;

            da.Duration = new Duration(new TimeSpan(0, 0, 0, 0, 750));
            // The slide speeds up over its first quarter (about 190 ms) instead of starting at
            // full speed.
            da.AccelerationRatio = 0.25;

            sb.Children.Add(da);
            Storyboard.SetTargetProperty(da, new PropertyPath(LeftProperty));
            sb.Begin(this);
        }

        void Storyboard_Completed(object sender, EventArgs e)
        {
            Close();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);

            // DragMove needs the left button held down, so it is called only while it is pressed.
            if (e.ButtonState == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }
    }
}
