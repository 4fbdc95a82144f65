/*
 * Draws line segments in WPF 3D as thin prisms with a square cross-section, whose thickness
 * follows a shared scale transform. For each segment, the constructor finds two unit vectors
 * perpendicular to it and stores them in rVec. It builds eight vertices and twelve triangles per
 * segment, packs up to 1666 segments into each mesh, and can map each triangle to its segment. A
 * half-second dispatcher timer compares the scale with the value last built. When it changes,
 * transformations_Changed rescales the stored vectors and replaces each mesh's positions. No
 * rotation is read, because the prism shape does not depend on the view.
 */
#region

using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Windows.Threading;
using Diamond.Common.Entities;

#endregion

namespace Diamond.Common.Models
{
    public class LineGroupVisual3D_old : ModelVisual3D
    {
        /// <summary>
        /// When not null, this maps each triangle, keyed by its mesh plus three vertex indices, to
        /// an Element whose Id is the segment index.
        /// </summary>
        public Dictionary<Facet, Element> elemByFacet;

        /// <summary>
        /// Points 2i and 2i+1 are the ends of segment i.
        /// </summary>
        private readonly List<Point3D> linesPoints;

        private readonly DiffuseMaterial mat;

        private readonly double ratio;

        /// <summary>
        /// Holds two unit vectors per segment, at indices 2i and 2i+1. Both are perpendicular to
        /// the segment and to each other, and every rescale reuses them so that only the length r
        /// changes.
        /// </summary>
        private readonly List<Vector3D> rVec;

        private readonly ScaleTransform3D scale;

        private readonly double thickness;

        public int Count
        {
            get { return this.linesPoints.Count / 2; }
        }

        public LineGroupVisual3D_old() : this(new List<Point3D>(), Colors.Black, 1, 1, new ScaleTransform3D(), null) {}

        public TypeOfElement type = TypeOfElement.None;
        private readonly Model3DGroup model = new Model3DGroup();
        private readonly Model3DCollection models = new Model3DCollection();

        private double oldScale = 1;

        private readonly DispatcherTimer transDelayedTimer = new DispatcherTimer();
        public LineGroupVisual3D_old(List<Point3D> linesPoints, Color color, double thickness, double ratio, ScaleTransform3D scale,
            Dictionary<Facet, Element> elemFacets=null, TypeOfElement type=TypeOfElement.None)
        {
            
            this.linesPoints = linesPoints;
            this.thickness = thickness;
            mat = new DiffuseMaterial(new SolidColorBrush(color));
            mat.Freeze();
            this.scale = scale;
            this.ratio = ratio;
            this.rVec = new List<Vector3D>(linesPoints.Count);
            this.elemByFacet = elemFacets;
            this.type = type;
            this.oldScale = scale.ScaleX;

            Point3D p1, p2;
            var mesh = new MeshGeometry3D();
            // Each segment uses 8 vertices and 36 indices, so a full mesh holds 1666 segments,
            // which is 13328 positions.
            var positions = new Point3DCollection(13328);
            var indices = new Int32Collection(1666 * 36);
            Vector3D dir, r1, r2;
            var r = ratio * this.thickness * scale.ScaleX;

            // For a segment starting at j, vertices j to j+3 surround the first end and j+4 to j+7
            // surround the second. The first four triangles close the two end caps, and the other
            // eight form four side quads joining them.
            for (int i = 0, j = 0; i < 1666; i++, j += 8)
            {
                indices.Add(j);
                indices.Add(j + 2);
                indices.Add(j + 1);

                indices.Add(j + 1);
                indices.Add(j + 3);
                indices.Add(j);

                indices.Add(j + 4);
                indices.Add(j + 6);
                indices.Add(j + 5);

                indices.Add(j + 5);
                indices.Add(j + 7);
                indices.Add(j + 4);

                indices.Add(j);
                indices.Add(j + 4);
                indices.Add(j + 6);

                indices.Add(j + 6);
                indices.Add(j + 2);
                indices.Add(j);

                indices.Add(j + 2);
                indices.Add(j + 6);
                indices.Add(j + 5);

                indices.Add(j + 5);
                indices.Add(j + 1);
                indices.Add(j + 2);

                indices.Add(j + 1);
                indices.Add(j + 5);
                indices.Add(j + 7);

                indices.Add(j + 7);
                indices.Add(j + 3);
                indices.Add(j + 1);

                indices.Add(j + 3);
                indices.Add(j + 7);
                indices.Add(j + 4);

                indices.Add(j + 4);
                indices.Add(j);
                indices.Add(j + 3);
            }
            indices.Freeze();

            for (var i = 0; i < Count; i++)
            {
                int pos;
                // A full mesh is sealed with the shared index table. Setting BackMaterial as well
                // makes both faces of each triangle visible.
                if ((pos = positions.Count) == 13328)
                {
                    positions.Freeze();
                    mesh.TriangleIndices = indices;
                    mesh.Positions = positions;
                    models.Add(new GeometryModel3D(mesh, mat){BackMaterial = mat});
                    mesh = new MeshGeometry3D();
                    positions = new Point3DCollection(13328);
                    pos = 0;
                }
                var pt1 = i*2;
                var pt2 = pt1 + 1;
                dir = linesPoints[pt2] - linesPoints[pt1];
                // r2 is perpendicular to dir, and r1 = dir × r2 is perpendicular to both, which
                // gives two orthogonal directions across the segment.
                r2 = FindPerpendicular(dir);
                r1 = Vector3D.CrossProduct(dir, r2);
                r2.Normalize();
                r1.Normalize();
                // These are stored before scaling: rVec[2i] holds the FindPerpendicular direction
                // and rVec[2i+1] holds the cross product.
                rVec.Add(r2);
                rVec.Add(r1);
                // This swap makes r1 the perpendicular scaled by r and r2 the cross product scaled
                // by r, the same order in which transformations_Changed reads them back from rVec.
                var side = r1*r;
                r1 = r2*r;
                r2 = side;

                p1 = linesPoints[pt1];
                p2 = linesPoints[pt2];
                // The four points at each end form a square with half-diagonal r. Going round its
                // edge visits the vertices in the order 0, 2, 1, 3.
                positions.Add(p1 + r1); //1
                positions.Add(p1 - r1); //2
                positions.Add(p1 + r2); //3
                positions.Add(p1 - r2); //4
                positions.Add(p2 + r1); //5
                positions.Add(p2 - r1); //6
                positions.Add(p2 + r2); //7
                positions.Add(p2 - r2); //8

                if (elemByFacet != null)
                {
                    var elem = new Element {Type = type, Id = i};
                    // The twelve facets repeat this segment's twelve triangles from the index
                    // table. If an equal key is already present, its earlier Element is kept.
                    var facet = new Facet {Mesh = mesh, I1 = pos, I2 = pos + 2, I3 = pos + 1};

                    if (!elemByFacet.ContainsKey(facet))
                        elemByFacet.Add(facet, elem);

                    facet = new Facet {Mesh = mesh, I1 = pos + 1, I2 = pos + 3, I3 = pos};

                    if (!elemByFacet.ContainsKey(facet))
                        elemByFacet.Add(facet, elem);

                    facet = new Facet {Mesh = mesh, I1 = pos + 4, I2 = pos + 6, I3 = pos + 5};

                    if (!elemByFacet.ContainsKey(facet))
                        elemByFacet.Add(facet, elem);

                    facet = new Facet {Mesh = mesh, I1 = pos + 5, I2 = pos + 7, I3 = pos + 4};

                    if (!elemByFacet.ContainsKey(facet))
                        elemByFacet.Add(facet, elem);

                    facet = new Facet {Mesh = mesh, I1 = pos, I2 = pos + 4, I3 = pos + 6};

                    if (!elemByFacet.ContainsKey(facet))
                        elemByFacet.Add(facet, elem);

                    facet = new Facet {Mesh = mesh, I1 = pos + 6, I2 = pos + 2, I3 = pos};

                    if (!elemByFacet.ContainsKey(facet))
                        elemByFacet.Add(facet, elem);

                    facet = new Facet {Mesh = mesh, I1 = pos + 2, I2 = pos + 6, I3 = pos + 5};

                    if (!elemByFacet.ContainsKey(facet))
                        elemByFacet.Add(facet, elem);

                    facet = new Facet {Mesh = mesh, I1 = pos + 5, I2 = pos + 1, I3 = pos + 2};

                    if (!elemByFacet.ContainsKey(facet))
                        elemByFacet.Add(facet, elem);

                    facet = new Facet {Mesh = mesh, I1 = pos + 1, I2 = pos + 5, I3 = pos + 7};

                    if (!elemByFacet.ContainsKey(facet))
                        elemByFacet.Add(facet, elem);

                    facet = new Facet {Mesh = mesh, I1 = pos + 7, I2 = pos + 3, I3 = pos + 1};

                    if (!elemByFacet.ContainsKey(facet))
                        elemByFacet.Add(facet, elem);

                    facet = new Facet {Mesh = mesh, I1 = pos + 3, I2 = pos + 7, I3 = pos + 4};

                    if (!elemByFacet.ContainsKey(facet))
                        elemByFacet.Add(facet, elem);

                    facet = new Facet {Mesh = mesh, I1 = pos + 4, I2 = pos, I3 = pos + 3};

                    if (!elemByFacet.ContainsKey(facet))
                        elemByFacet.Add(facet, elem);
                }
            }
            // The final partial mesh takes only the start of the index table. For example, 5
            // segments give 40 positions and (40/8)*36 = 180 indices.
            if (positions.Count > 0)
            {
                var remCount = (positions.Count / 8) * 36;
                var ind = new Int32Collection(remCount);
                for (var j = 0; j < remCount; j++) ind.Add(indices[j]);
                ind.Freeze();
                positions.Freeze();
                mesh.TriangleIndices = ind;
                mesh.Positions = positions;
                models.Add(new GeometryModel3D(mesh, mat){BackMaterial = mat});
            }
            model.Children = models;

            Content = model;

            scale.Changed += Scale_Changed;
            transDelayedTimer.Tick += TransDelayedTimer_Tick;
            // This is a repeating 0.5 second interval (5,000,000 ticks of 100 ns).
            transDelayedTimer.Interval = new TimeSpan(5000000);
            transDelayedTimer.Start();
        }

        #region Transformations

        private void Scale_Changed(object sender, EventArgs e)
        {
            transDelayedTimer.Start();
        }

        /// <summary>
        /// Moving the visual unsubscribes first, so the handler is never attached twice. The
        /// handler and the timer are restored only while the visual has a parent.
        /// </summary>
        protected override void OnVisualParentChanged(DependencyObject oldParent)
        {
            base.OnVisualParentChanged(oldParent);
            scale.Changed -= Scale_Changed;
            transDelayedTimer.Stop();
            if (VisualTreeHelper.GetParent(this) != null)
            {
                scale.Changed += Scale_Changed;
                transDelayedTimer.Start();
            }
        }

        /// <summary>
        /// Returns a vector perpendicular to v, without normalizing it. If a component squares to
        /// less than double.Epsilon, that component is effectively zero, so its unit axis is
        /// already perpendicular. Otherwise the dot product with v is XYZ/2 + XYZ/2 − XYZ = 0. For
        /// example, v=(1,2,2) gives (2,1,−2), and 2+2−4=0.
        /// </summary>
        private Vector3D FindPerpendicular(Vector3D v)
        {
            const double epsilon = double.Epsilon;
            if (v.X*v.X < epsilon)
            {
                return new Vector3D(1, 0, 0);
            }
            if (v.Y*v.Y < epsilon)
            {
                return new Vector3D(0, 1, 0);
            }
            if (v.Z*v.Z < epsilon)
            {
                return new Vector3D(0, 0, 1);
            }
            return new Vector3D(v.Y*v.Z/2, v.X*v.Z/2, (-v.X*v.Y));
        }

        private void TransDelayedTimer_Tick(object sender, EventArgs e)
        {
            // Ticks where ScaleX has not changed do nothing; the rebuild runs only when it differs
            // from the last value built.
            if (scale.ScaleX != oldScale)
            {
                oldScale = scale.ScaleX;

                transformations_Changed(null, null);
            }
        }

        /// <summary>
        /// Segment i is rebuilt into models[i / 1666], the same packing the constructor used. The
        /// new half-width r scales the stored unit vectors, so no perpendiculars are recomputed.
        /// Because only Positions are replaced, the index tables and the Mesh keys in elemByFacet
        /// stay valid.
        /// </summary>
        private void transformations_Changed(object sender, EventArgs e)
        {
            Content = null;
            model.Children = null;

            // With no meshes, Content stays null.
            if (models.Count == 0) return;

            var modCount = 0;
            int pt1, pt2;
            var r = ratio * thickness * scale.ScaleX;
            Vector3D dir, r1, r2;
            Point3D p1, p2;
            var modelPositions = new Point3DCollection(13328);

            for (var i = 0; i < Count; i++)
            {
                // Crossing a multiple of 1666 hands the filled positions to the current mesh and
                // moves on to the next one.
                if (i/1666 != modCount)
                {
                    modelPositions.Freeze();
                    ((MeshGeometry3D) ((GeometryModel3D) models[modCount]).Geometry).Positions = modelPositions;
                    modelPositions = new Point3DCollection(13328);
                    modCount++;
                }
                pt2 = pt1 = i*2;
                pt2++;
                dir = linesPoints[pt2] - linesPoints[pt1];
                p1 = linesPoints[pt1];
                p2 = linesPoints[pt2];
                // rVec[pt1] and rVec[pt2] are this segment's two stored directions, in the order
                // the constructor stored them.
                r1 = rVec[pt1]*r;
                r2 = rVec[pt2]*r;
                modelPositions.Add(p1 + r1);
                modelPositions.Add(p1 - r1);
                modelPositions.Add(p1 + r2);
                modelPositions.Add(p1 - r2);
                modelPositions.Add(p2 + r1);
                modelPositions.Add(p2 - r1);
                modelPositions.Add(p2 + r2);
                modelPositions.Add(p2 - r2);
            }
            modelPositions.Freeze();
            ((MeshGeometry3D) ((GeometryModel3D) models[modCount]).Geometry).Positions = modelPositions;
            model.Children = models;

            Content = model;
        }

        #endregion
    }
}
