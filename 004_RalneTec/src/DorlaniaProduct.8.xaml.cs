/*
 * Gives the window class one SQLite connection, shared by every instance.
 */
using System.ComponentModel;
using System.Data.SQLite;


namespace RalneTec
{
    /// <summary>
    /// Interaction logic for DorlaniaProduct.xaml
    /// </summary>
    public partial class DorlaniaProduct : Elysium.Controls.Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Constructing it does not open it; "amprod" resolves against the working directory.
        /// </summary>
        static SQLiteConnection con = new SQLiteConnection("data source=amprod");
    }
}
