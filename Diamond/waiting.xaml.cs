using System.Windows;

namespace Diamond
{
    /// <summary>
    /// Interaction logic for waiting.xaml
    /// </summary>
    public partial class Waiting : Window
    {
        public Waiting()
        {
            InitializeComponent();
            // Replaces the registered empty-string default, so the window opens showing this text.
            this.ProgressText = "Please Wait";
        }

        /// <summary>
        /// Backed by a dependency property, so bindings get change notification; set it only on the
        /// window's thread, as WaitManager does.
        /// </summary>
        public string ProgressText
        {
            get => (string) this.GetValue(ProgressTextProperty);
            set => this.SetValue(ProgressTextProperty, value);
        }

        // Using a DependencyProperty as the backing store for ProgressText.This enables animation, styling, binding, etc...
        public static readonly DependencyProperty ProgressTextProperty =
            DependencyProperty.Register("ProgressText", typeof(string), typeof(Waiting), new UIPropertyMetadata(string.Empty));
    }
}
