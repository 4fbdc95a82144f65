/*
 * Mutable two-coordinate value type; the constructor only sets X and Y.
 */
using System.Windows;

namespace Diamond
{
    //! 2D Point class
    public struct Point2D
    {
        public double X { get; set; }
        public double Y { get; set; }

        public Point2D(double x, double y)
        {
            X = x;
            Y = y;
        }
    }
}
