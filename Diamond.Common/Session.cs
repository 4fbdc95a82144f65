/*
 * Holds one process-wide, mutable list of WPF windows.
 */
using System.Collections.Generic;
using System.Windows;

namespace Diamond.Common
{
    public static class Session
    {
        public static List<Window> Windows = new List<Window>();
    }
}
