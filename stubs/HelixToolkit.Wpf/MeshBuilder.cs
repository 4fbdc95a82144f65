// Stand-in for HelixToolkit.Wpf, which no NuGet registry here serves: builds the triangle mesh of a
// polygon (the void cross-sections of the temperature views) and hands it over as a MeshGeometry3D.

using System.Collections.Generic;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace HelixToolkit.Wpf
{
    public class MeshBuilder
    {
        private readonly bool generateNormals;
        private readonly Int32Collection triangleIndices = new Int32Collection();

        /// <summary>
        /// A builder with no triangles yet. With generateNormals the mesh gets a normal per position;
        /// texture coordinates and tangents are not made by this stand-in.
        /// </summary>
        public MeshBuilder(bool generateNormals, bool generateTextureCoordinates, bool generateTangents)
        {
            this.generateNormals = generateNormals;
            Positions = new Point3DCollection();
        }

        /// <summary>The positions of the mesh; the triangles refer to them by index.</summary>
        public Point3DCollection Positions { get; private set; }

        #region Polygons

        /// <summary>
        /// Triangulates (ear clipping) the simple planar polygon whose corners are the given indices into
        /// Positions, in order. Throws ArgumentException when it cannot (too few corners, no area, the
        /// polygon crosses itself).
        /// </summary>
        public void AddPolygonByTriangulation(IList<int> vertexIndices)
        {
            int n = vertexIndices.Count;
            double[] x = new double[n];
            double[] y = new double[n];
            double[] z = new double[n];
            for (int i = 0; i < n; i++)
            {
                Point3D p = Positions[vertexIndices[i]];
                x[i] = p.X;
                y[i] = p.Y;
                z[i] = p.Z;
            }
            foreach (int corner in PolygonTriangulator.Triangulate(x, y, z))
            {
                triangleIndices.Add(vertexIndices[corner]);
            }
        }

        /// <summary>Adds the points as new positions and joins them by a fan of triangles from the first.</summary>
        public void AddPolygon(IList<Point3D> points)
        {
            int first = Positions.Count;
            foreach (Point3D p in points)
            {
                Positions.Add(p);
            }
            for (int i = 1; i + 1 < points.Count; i++)
            {
                triangleIndices.Add(first);
                triangleIndices.Add(first + i);
                triangleIndices.Add(first + i + 1);
            }
        }

        #endregion

        #region Mesh

        /// <summary>The mesh of everything added; frozen (read-only, usable from any thread) when freeze.</summary>
        public MeshGeometry3D ToMesh(bool freeze)
        {
            MeshGeometry3D mesh = new MeshGeometry3D
            {
                Positions = Positions.Clone(),
                TriangleIndices = triangleIndices.Clone()
            };
            if (generateNormals)
            {
                mesh.Normals = ComputeNormals();
            }
            if (freeze)
            {
                mesh.Freeze();
            }
            return mesh;
        }

        /// <summary>Normal of each position: the sum of the normals of the triangles around it.</summary>
        private Vector3DCollection ComputeNormals()
        {
            Vector3D[] normals = new Vector3D[Positions.Count];
            for (int i = 0; i + 2 < triangleIndices.Count; i += 3)
            {
                int a = triangleIndices[i];
                int b = triangleIndices[i + 1];
                int c = triangleIndices[i + 2];
                Vector3D normal = Vector3D.CrossProduct(Positions[b] - Positions[a], Positions[c] - Positions[a]);
                normals[a] += normal;
                normals[b] += normal;
                normals[c] += normal;
            }
            Vector3DCollection result = new Vector3DCollection(normals.Length);
            foreach (Vector3D normal in normals)
            {
                Vector3D unit = normal;
                if (unit.LengthSquared > 0)
                {
                    unit.Normalize();
                }
                result.Add(unit);
            }
            return result;
        }

        #endregion
    }
}
