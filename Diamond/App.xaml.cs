using System.Windows;
using Diamond.Library;

namespace Diamond
{
    /// <summary>
    /// Logique d'interaction pour App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Starts the main window, whose layout is built in code (it shows the splash screen first)
        /// </summary>
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // WPF makes the first window created the Application.MainWindow, so this one takes
            // that role.
            new MainWindow().Show();
        }
    }
}
