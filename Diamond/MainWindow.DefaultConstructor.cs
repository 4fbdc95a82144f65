/*
 * Gives MainWindow a parameterless constructor that forwards to its bool-parameter constructor,
 * passing true.
 */
using System.Windows;
using System.Windows.Controls;
using System.Xml.Serialization;
using System.Windows.Threading;
using Diamond.Common;
using System.Windows.Interop;

namespace Diamond
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// All setup runs in the chained overload, so this body stays empty.
        /// </summary>
        public MainWindow()
                : this(true)
        {

        }
    }
}
