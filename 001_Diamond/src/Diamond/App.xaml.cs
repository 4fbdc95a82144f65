using System.Windows;
using Diamond.Library;

namespace Diamond
{
    /// <summary>
    /// Logique d'interaction pour App.xaml
    /// </summary>
    public partial class App : Application
    {

    }
}
