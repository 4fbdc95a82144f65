/*
 * Splash window that fills its labels from application settings and the running assembly's
 * version, then sleeps five seconds on its own thread once first rendered and closes itself.
 */
using System.Reflection;
using System.Threading;
using System.Windows;

namespace Diamond
{
    /// <summary>
    /// Logique d'interaction pour SplashScreen.xaml
    /// </summary>
    public partial class SplashScreen : Window
    {
        public SplashScreen()
        {
            InitializeComponent();

            title.Content = Properties.Settings.Default.progName + " " + Properties.Settings.Default.progYear;
            copyright.Content = Properties.Settings.Default.progCopyright + Properties.Settings.Default.progYear + "\n" + Properties.Settings.Default.progCompany;

            version.Content = "Version " + Assembly.GetExecutingAssembly().GetName().Version?.ToString();
        }

        private void Window_ContentRendered(object sender, System.EventArgs e)
        {
            // The rendered content stays on screen, unresponsive, until Close runs.
            Thread.Sleep(5000);
            this.Close();
        }
    }
}
