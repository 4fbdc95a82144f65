// Stand-in for HelixToolkit.Wpf, which no NuGet registry here serves: ear-clipping triangulation of a
// simple planar polygon in 3D, used by MeshBuilder.AddPolygonByTriangulation (void cross-sections).
// Plain doubles only, so that it runs without WPF.

using System;
using System.Collections.Generic;

namespace HelixToolkit.Wpf
{
    internal static class PolygonTriangulator
    {
        /// <summary>
        /// Triangulates the polygon whose corners, in order, are (x[i], y[i], z[i]). Returns the corner
        /// numbers three by three; each triangle turns the same way as the polygon. Corners that repeat
        /// the previous one (or the last repeating the first) are skipped. Throws ArgumentException when
        /// the polygon has fewer than three distinct corners, no area, or crosses itself.
        /// </summary>
        internal static List<int> Triangulate(double[] x, double[] y, double[] z)
        {
            List<int> corners = DistinctCorners(x, y, z);
            if (corners.Count < 3)
            {
                throw new ArgumentException("A polygon needs at least three distinct corners.");
            }

            // Normal by Newell's method: it follows the turning of the polygon.
            double nx = 0, ny = 0, nz = 0;
            for (int i = 0; i < corners.Count; i++)
            {
                int a = corners[i];
                int b = corners[(i + 1) % corners.Count];
                nx += (y[a] - y[b]) * (z[a] + z[b]);
                ny += (z[a] - z[b]) * (x[a] + x[b]);
                nz += (x[a] - x[b]) * (y[a] + y[b]);
            }
            double length = Math.Sqrt(nx * nx + ny * ny + nz * nz);
            double size = Extent(x, y, z, corners);
            if (length <= 1e-12 * size * size)
            {
                throw new ArgumentException("The polygon has no area.");
            }
            nx /= length;
            ny /= length;
            nz /= length;

            // Plane axes u, v with u x v = n: seen in (u, v) the polygon turns counterclockwise.
            double ux, uy, uz;
            if (Math.Abs(nx) < 0.9)
            {
                ux = 0; uy = nz; uz = -ny;
            }
            else
            {
                ux = -nz; uy = 0; uz = nx;
            }
            double ul = Math.Sqrt(ux * ux + uy * uy + uz * uz);
            ux /= ul;
            uy /= ul;
            uz /= ul;
            double vx = ny * uz - nz * uy;
            double vy = nz * ux - nx * uz;
            double vz = nx * uy - ny * ux;

            int n = corners.Count;
            double[] pu = new double[n];
            double[] pv = new double[n];
            for (int i = 0; i < n; i++)
            {
                int c = corners[i];
                pu[i] = x[c] * ux + y[c] * uy + z[c] * uz;
                pv[i] = x[c] * vx + y[c] * vy + z[c] * vz;
            }

            List<int> triangles = new List<int>(3 * (n - 2));
            foreach (int t in ClipEars(pu, pv, 1e-12 * size * size))
            {
                triangles.Add(corners[t]);
            }
            return triangles;
        }

        #region Ear clipping in the plane

        /// <summary>Ear clipping of a counterclockwise polygon; returns local corner numbers.</summary>
        private static List<int> ClipEars(double[] u, double[] v, double areaTolerance)
        {
            List<int> remaining = new List<int>(u.Length);
            for (int i = 0; i < u.Length; i++)
            {
                remaining.Add(i);
            }
            List<int> triangles = new List<int>();

            int guard = 0;
            int k = 0;
            while (remaining.Count > 3)
            {
                if (guard > remaining.Count)
                {
                    throw new ArgumentException("The polygon crosses itself: it cannot be triangulated.");
                }
                int count = remaining.Count;
                int prev = remaining[(k + count - 1) % count];
                int cur = remaining[k % count];
                int next = remaining[(k + 1) % count];
                double cross = Cross(u, v, prev, cur, next);

                if (Math.Abs(cross) <= areaTolerance)
                {
                    // A straight corner (or a zero-width spike): drop it, no triangle.
                    remaining.RemoveAt(k % count);
                    guard = 0;
                }
                else if (cross > 0 && IsEar(u, v, remaining, prev, cur, next))
                {
                    triangles.Add(prev);
                    triangles.Add(cur);
                    triangles.Add(next);
                    remaining.RemoveAt(k % count);
                    guard = 0;
                }
                else
                {
                    k++;
                    guard++;
                }
                if (remaining.Count > 0)
                {
                    k %= remaining.Count;
                }
            }
            if (remaining.Count == 3)
            {
                double cross = Cross(u, v, remaining[0], remaining[1], remaining[2]);
                if (cross < -areaTolerance)
                {
                    throw new ArgumentException("The polygon crosses itself: it cannot be triangulated.");
                }
                if (cross > areaTolerance)
                {
                    triangles.Add(remaining[0]);
                    triangles.Add(remaining[1]);
                    triangles.Add(remaining[2]);
                }
            }
            if (triangles.Count == 0)
            {
                throw new ArgumentException("The polygon has no area.");
            }
            return triangles;
        }

        /// <summary>A convex corner is an ear when no other corner lies in (or on) its triangle.</summary>
        private static bool IsEar(double[] u, double[] v, List<int> remaining, int a, int b, int c)
        {
            foreach (int p in remaining)
            {
                if (p == a || p == b || p == c)
                {
                    continue;
                }
                if ((u[p] == u[a] && v[p] == v[a]) || (u[p] == u[b] && v[p] == v[b]) || (u[p] == u[c] && v[p] == v[c]))
                {
                    // A corner met twice (the polygon touches itself there): only a real crossing blocks.
                    continue;
                }
                if (Cross(u, v, a, b, p) >= 0 && Cross(u, v, b, c, p) >= 0 && Cross(u, v, c, a, p) >= 0)
                {
                    return false;
                }
            }
            return true;
        }

        private static double Cross(double[] u, double[] v, int a, int b, int c)
        {
            return (u[b] - u[a]) * (v[c] - v[a]) - (v[b] - v[a]) * (u[c] - u[a]);
        }

        #endregion

        #region Helpers

        private static List<int> DistinctCorners(double[] x, double[] y, double[] z)
        {
            List<int> corners = new List<int>(x.Length);
            for (int i = 0; i < x.Length; i++)
            {
                if (corners.Count > 0 && Same(x, y, z, corners[corners.Count - 1], i))
                {
                    continue;
                }
                corners.Add(i);
            }
            while (corners.Count > 1 && Same(x, y, z, corners[0], corners[corners.Count - 1]))
            {
                corners.RemoveAt(corners.Count - 1);
            }
            return corners;
        }

        private static bool Same(double[] x, double[] y, double[] z, int a, int b)
        {
            return x[a] == x[b] && y[a] == y[b] && z[a] == z[b];
        }

        /// <summary>The largest side of the box around the corners.</summary>
        private static double Extent(double[] x, double[] y, double[] z, List<int> corners)
        {
            return Math.Max(Span(x, corners), Math.Max(Span(y, corners), Span(z, corners)));
        }

        private static double Span(double[] values, List<int> corners)
        {
            double min = double.MaxValue;
            double max = double.MinValue;
            foreach (int c in corners)
            {
                min = Math.Min(min, values[c]);
                max = Math.Max(max, values[c]);
            }
            return max - min;
        }

        #endregion
    }
}
