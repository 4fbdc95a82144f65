/*
 * A WPF control for force display options whose code-behind refills an emptied numeric box with
 * its default when it loses focus.
 */
using System.Windows;
using System.Windows.Controls;
using Xceed.Wpf.Toolkit;

namespace Diamond
{
    /// <summary>
    /// Lógica de interacción para forcesOptions.xaml
    /// </summary>
    public partial class forcesOptions : UserControl
    {
        public forcesOptions() {
            InitializeComponent();
        }

        /// <summary>
        /// Only DoubleUpDown senders are handled, so a cleared null or empty box falls back to its
        /// DefaultValue text.
        /// </summary>
        private void Dud_LostFocus(object sender, System.Windows.RoutedEventArgs e) {
            if (sender is DoubleUpDown) {
                DoubleUpDown dud = (DoubleUpDown)sender;
                if (dud.Text == null || dud.Text == "")
                    dud.Text = dud.DefaultValue.ToString();
            }
        }
    }
}
