/*
 * Holds the three 3D corners of a triangle and formats them as text, two decimals per coordinate,
 * e.g. (1.00,2.50,0.00), with corners joined by dashes.
 */
using System.Windows.Media.Media3D;

namespace Diamond
{
    //! Triangle class that defines a triangle
    public class Triangle
    {
        public Point3D P1 { get; set; }
        public Point3D P2 { get; set; }
        public Point3D P3 { get; set; }

        public Triangle(Point3D p1, Point3D p2, Point3D p3)
        {
            this.P1 = p1;
            this.P2 = p2;
            this.P3 = p3;
        }

        public override string ToString()
        {
            return $"Triangle: ({P1.X:F2},{P1.Y:F2},{P1.Z:F2}) - ({P2.X:F2},{P2.Y:F2},{P2.Z:F2}) - ({P3.X:F2},{P3.Y:F2},{P3.Z:F2})";
        }
    }
}
