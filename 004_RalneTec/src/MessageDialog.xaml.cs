using System.Windows;

namespace RalneTec
{
    /// <summary>
    /// A modal message with one OK button, centred over the rectangle of the window that opens it
    /// (over the screen when that window is maximised).
    /// </summary>
    public partial class MessageDialog : Elysium.Controls.Window
    {
        public MessageDialog(string caption, string message, double left, double top, double width, double height, WindowState state)
        {
            InitializeComponent();
            Title = caption;
            messageText.Text = message;
            if (state == WindowState.Maximized)
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            else
            {
                Loaded += (s, e) =>
                {
                    Left = left + (width - ActualWidth) / 2;
                    Top = top + (height - ActualHeight) / 2;
                };
            }
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
