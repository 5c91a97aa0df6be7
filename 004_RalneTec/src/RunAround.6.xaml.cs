using System.Windows;
using System.Windows.Controls;

namespace RalneTec
{
    /// <summary>
    ///     Interaction logic for RunAround.xaml
    /// </summary>
    public partial class RunAround
    {
    }
}
