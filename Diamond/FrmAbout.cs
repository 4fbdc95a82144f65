using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using Diamond.Properties;

namespace Diamond
{
    /// <summary>
    /// About window: program name, version and copyright
    /// </summary>
    public class FrmAbout : Window
    {
        #region Constructor

        /// <summary>
        /// Builds the window from the settings and the assembly version
        /// </summary>
        public FrmAbout()
        {
            Title = "About " + Settings.Default.progName;
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            // CenterOwner has an effect only when Owner is set, which ShowDialog(Window) does.
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            ShowInTaskbar = false;

            var panel = new StackPanel { Margin = new Thickness(20, 10, 20, 10) };
            panel.Children.Add(new Label { Content = Settings.Default.progName + " " + Settings.Default.progYear + " for SAFIR", FontSize = 24, HorizontalAlignment = HorizontalAlignment.Center });
            // The version comes from the running assembly, not from the settings.
            panel.Children.Add(new Label { Content = "Version " + Assembly.GetExecutingAssembly().GetName().Version });
            panel.Children.Add(new Label { Content = Settings.Default.progCopyright + Settings.Default.progYear + "\n" + Settings.Default.progCompany });

            // IsDefault and IsCancel are both set, so Enter and Escape both trigger OK, and OK
            // closes the window.
            var ok = new Button { Content = "OK", IsDefault = true, IsCancel = true, Width = 75, Margin = new Thickness(5), HorizontalAlignment = HorizontalAlignment.Right };
            ok.Click += (sender, e) => Close();
            panel.Children.Add(ok);
            Content = panel;
        }

        #endregion

        #region Show

        /// <summary>
        /// Shows the window as a dialog of the given owner
        /// </summary>
        /// <param name="owner">the window that opens it</param>
        /// <returns>the dialog result</returns>
        public bool? ShowDialog(Window owner)
        {
            // Owner must be set before ShowDialog, because it places the dialog over that window
            // and keeps it above it.
            Owner = owner;
            return ShowDialog();
        }

        #endregion
    }
}
