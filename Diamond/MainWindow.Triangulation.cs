using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Media3D;

namespace Diamond
{
    public partial class MainWindow
    {
        #region Triangulation

        /// <summary>
        /// Triangulates the points where an isothermal surface cuts a solid: the points lie in one plane and bound a convex polygon,
        /// so they are sorted by angle around their centre in that plane and joined as a fan
        /// </summary>
        /// <param name="points">distinct points of the cut</param>
        /// <returns>the triangles covering the polygon; none when the points are fewer than three or on one line</returns>
        private List<Triangle> TriangulerPoints3D(List<Point3D> points)
        {
            // Fewer than three points cannot bound a polygon, so no triangles are returned.
            var triangles = new List<Triangle>();
            if (points.Count < 3)
                return triangles;

            var centre = new Point3D(points.Average(p => p.X), points.Average(p => p.Y), points.Average(p => p.Z));

            // In-plane axes: u towards the farthest point, v perpendicular to u in the plane of the points
            Vector3D u = points.Select(p => p - centre).OrderByDescending(d => d.LengthSquared).First();
            // The longest cross product is kept, so a point lying almost on the u line cannot
            // decide which way the plane faces.
            Vector3D normal = points.Select(p => Vector3D.CrossProduct(u, p - centre)).OrderByDescending(n => n.LengthSquared).First();
            // Each cross product grows with both offset lengths, so the bound scales with u
            // squared. Equal or collinear points give no triangles.
            if (u.Length < 1e-12 || normal.Length < 1e-12 * u.LengthSquared)
                return triangles;
            u.Normalize();
            normal.Normalize();
            // Normal and u are perpendicular unit vectors, so v is already of unit length.
            Vector3D v = Vector3D.CrossProduct(normal, u);

            List<Point3D> sorted = points.OrderBy(p => Math.Atan2(Vector3D.DotProduct(p - centre, v), Vector3D.DotProduct(p - centre, u))).ToList();
            // The fan from the first sorted point is valid only for a convex polygon. Five points,
            // for example, give three triangles.
            for (int i = 1; i < sorted.Count - 1; i++)
                triangles.Add(new Triangle(sorted[0], sorted[i], sorted[i + 1]));
            return triangles;
        }

        #endregion
    }
}
