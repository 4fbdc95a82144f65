/*
 * Draws a set of line segments in WPF 3D as flat strips that face the viewer and keep the same
 * apparent width as the view zooms or turns. The constructor turns each pair of points into six
 * vertices and four triangles. It packs up to 3333 segments into each mesh and can record which
 * segment owns each triangle. Two half-second dispatcher timers watch the shared scale and
 * rotation transforms. When either value differs from the one last built, transformations_Changed
 * recomputes only the vertex positions of the existing meshes. Attaching the visual to, or
 * removing it from, the visual tree rewires these handlers and timers.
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
    public class LineGroupVisual3D : ModelVisual3D
    {
        /// <summary>
        /// When not null, this gets one entry per triangle. The key is the mesh plus three vertex
        /// indices, and the value is an Element whose Id is the segment's index after zero-length
        /// segments are removed.
        /// </summary>
        public Dictionary<Facet, Element> elemByFacet;

        /// <summary>
        /// Points 2i and 2i+1 are the ends of segment i, so an odd trailing point is ignored. The
        /// constructor removes zero-length pairs from the caller's list in place.
        /// </summary>
        private readonly List<Point3D> linesPoints;

        private readonly DiffuseMaterial mat;

        private readonly double ratio;

        private List<Vector3D> rVec;

        private readonly ScaleTransform3D scale;

        private readonly RotateTransform3D rotate;

        private readonly Vector3D lookDir;

        private readonly double thickness;
        
        /// <summary>
        /// This is the rotation the current vertex positions were built for; each rotation timer
        /// tick compares against it.
        /// </summary>
        private Quaternion oldRod;

        public int Count
        {
            get { return this.linesPoints.Count / 2; }
        }

        public LineGroupVisual3D() : this(new List<Point3D>(), Colors.Black, 1, 1, new ScaleTransform3D(), new RotateTransform3D(), new Vector3D(0,0,1), null) {}

        public TypeOfElement type = TypeOfElement.None;
        private readonly Model3DGroup model = new Model3DGroup();
        private readonly Model3DCollection models = new Model3DCollection();

        /// <summary>
        /// This is the ScaleX value the current positions were built for; the strip half-width is
        /// ratio * thickness * this value.
        /// </summary>
        private double oldScale = 1;

        private readonly DispatcherTimer transDelayedTimer = new DispatcherTimer();
        private readonly DispatcherTimer rotDelayedTimer = new DispatcherTimer();

        public LineGroupVisual3D(List<Point3D> linesPoints, Color color, double thickness, double ratio, ScaleTransform3D scale, RotateTransform3D rotate, Vector3D lookDir, 
            Dictionary<Facet, Element> elemFacets=null, TypeOfElement type=TypeOfElement.None)
        {
            RenderOptions.SetEdgeMode(this, EdgeMode.Unspecified);

            this.linesPoints = linesPoints;
            this.thickness = thickness;
            mat = new DiffuseMaterial(new SolidColorBrush(color));
            mat.Freeze();
            this.scale = scale;
            this.rotate = rotate;
            this.lookDir = lookDir;
            this.ratio = ratio;
            this.rVec = new List<Vector3D>(linesPoints.Count);
            this.elemByFacet = elemFacets;
            this.type = type;
            this.oldScale = scale.ScaleX;
            // The cast throws unless rotate.Rotation is a QuaternionRotation3D.
            oldRod = ((QuaternionRotation3D)rotate.Rotation).Quaternion;

            // Stepping back by 2 after removing a pair makes the next pass re-check the pair that
            // has moved into slot j.
            for (int j = 0; j < linesPoints.Count - 1; j+=2)
            {
                if (linesPoints[j] == linesPoints[j+1])
                {
                    linesPoints.RemoveAt(j);
                    linesPoints.RemoveAt(j);
                    j -= 2;
                }
            }

            var mesh = new MeshGeometry3D();
            // Each segment uses 6 vertices and 12 indices, so a full mesh holds 3333 segments,
            // which is 19998 positions. This index table is built once and shared by every full
            // mesh.
            var positions = new Point3DCollection(3333 * 6);
            var indices = new Int32Collection(3333 * 12);
            var r = ratio*thickness*scale.ScaleX;
            const double mag = 1e-5;

            // For a segment starting at j, triangles (j,j+1,j+2) and (j+3,j+4,j+5) form the
            // pointed ends, and (j+2,j+3,j+5) with (j+5,j,j+2) fill the rectangle between them.
            for (int i = 0, j=0; i < 3333; i++, j+=6)
            {
                indices.Add(j); indices.Add(j + 1); indices.Add(j + 2);
                indices.Add(j + 3); indices.Add(j + 4); indices.Add(j + 5);
                indices.Add(j + 2); indices.Add(j + 3); indices.Add(j + 5);
                indices.Add(j + 5); indices.Add(j); indices.Add(j + 2);
            }
            indices.Freeze();

            var newLookDir = rotate.Transform(lookDir);
            newLookDir.Normalize();
            // A component whose square is below 1e-5 (magnitude under about 0.0032) is set to
            // zero, and the vector is not renormalized afterwards.
            if (newLookDir.X * newLookDir.X < mag) newLookDir.X = 0;
            if (newLookDir.Y * newLookDir.Y < mag) newLookDir.Y = 0;
            if (newLookDir.Z * newLookDir.Z < mag) newLookDir.Z = 0;

            for (int i = 0; i < Count; i++)
            {
                int pos;
                // When the current mesh is full it is sealed with the shared index table and a new
                // mesh is started. pos is the first vertex index of this segment within its mesh.
                if ((pos = positions.Count) == 19998)
                {
                    positions.Freeze();
                    mesh.TriangleIndices = indices;
                    mesh.Positions = positions;
                    models.Add(new GeometryModel3D(mesh, mat));
                    mesh = new MeshGeometry3D();
                    positions = new Point3DCollection(19998);
                    pos = 0;
                }

                var pt1 = i*2;
                var pt2 = pt1 + 1;
                var dir = linesPoints[pt2] - linesPoints[pt1];
                // r3 is perpendicular to both the segment and the view direction, so it gives the
                // strip's width direction.
                var r3 = Vector3D.CrossProduct(dir, newLookDir);
                r3.Normalize();
                dir.Normalize();

                var x1 = linesPoints[pt1] - newLookDir*r;
                var x2 = linesPoints[pt2] - newLookDir*r;

                var rad = r3*r;
                var sn = dir*r;

                // Vertices 0, 2, 3 and 5 lie at ±r across the strip, while 1 and 4 stick out by r
                // past each end. For example, segment (0,0,0)-(10,0,0) with look (0,0,1) and r=1
                // gives r3=(0,-1,0) and x1=(0,0,-1). The vertices are then (0,-1,-1), (-1,0,-1),
                // (0,1,-1), (10,1,-1), (11,0,-1) and (10,-1,-1).
                positions.Add(x1 + rad); //0
                positions.Add(x1 - sn); //1
                positions.Add(x1 - rad); //2
                positions.Add(x2 - rad); //3
                positions.Add(x2 + sn); //4
                positions.Add(x2 + rad); //5

                if (elemByFacet != null)
                {
                    // The four facets match the four triangles in the index table. If an equal key
                    // is already present, its earlier Element is kept.
                    var elem = new Element {Type = type, Id = i};
                    var facet = new Facet {Mesh = mesh, I1 = pos, I2 = pos + 1, I3 = pos + 2};

                    if (!elemByFacet.ContainsKey(facet))
                        elemByFacet.Add(facet, elem);

                    facet = new Facet {Mesh = mesh, I1 = pos + 3, I2 = pos + 4, I3 = pos + 5};

                    if (!elemByFacet.ContainsKey(facet))
                        elemByFacet.Add(facet, elem);

                    facet = new Facet {Mesh = mesh, I1 = pos + 2, I2 = pos + 3, I3 = pos + 5};

                    if (!elemByFacet.ContainsKey(facet))
                        elemByFacet.Add(facet, elem);

                    facet = new Facet {Mesh = mesh, I1 = pos + 5, I2 = pos, I3 = pos + 2};

                    if (!elemByFacet.ContainsKey(facet))
                        elemByFacet.Add(facet, elem);
                }
            }
            // The last, partial mesh uses only the leading part of the index table. For example,
            // 10 segments give 60 positions and 120 indices.
            if (positions.Count > 0)
            {
                var remCount = (positions.Count / 6) * 12;
                var ind = new Int32Collection(remCount);
                for (var j = 0; j < remCount; j++) ind.Add(indices[j]);
                ind.Freeze();
                positions.Freeze();
                mesh.TriangleIndices = ind;
                mesh.Positions = positions;
                models.Add(new GeometryModel3D(mesh, mat));
            }
            model.Children = models;

            Content = model;

            // A transform change only restarts a timer; the positions are rebuilt on a later tick.
            scale.Changed += Scale_Changed;
            rotate.Changed += Rotate_Changed;
            transDelayedTimer.Tick += TransDelayedTimer_Tick;
            // 5,000,000 ticks of 100 ns make 0.5 seconds, and the timer repeats until it is
            // stopped.
            transDelayedTimer.Interval = new TimeSpan(5000000);
            transDelayedTimer.Start();
            rotDelayedTimer.Tick += RotDelayedTimer_Tick;
            rotDelayedTimer.Interval = new TimeSpan(5000000);
            rotDelayedTimer.Start();
        }

        /// <summary>
        /// Handlers are removed first so that moving the visual never subscribes twice. They and
        /// the timers come back only while the visual has a parent.
        /// </summary>
        protected override void OnVisualParentChanged(DependencyObject oldParent)
        {
            base.OnVisualParentChanged(oldParent);
            scale.Changed -= Scale_Changed;
            rotate.Changed -= Rotate_Changed;
            transDelayedTimer.Stop();
            rotDelayedTimer.Stop();
            if (VisualTreeHelper.GetParent(this) == null) return;
            scale.Changed += Scale_Changed;
            rotate.Changed += Rotate_Changed;
            transDelayedTimer.Start();
            rotDelayedTimer.Start();
        }

        #region Transformations

        private void Scale_Changed(object sender, EventArgs e)
        {
            transDelayedTimer.Start();
        }

        private void Rotate_Changed(object sender, EventArgs e)
        {
            rotDelayedTimer.Start();
        }

        private void TransDelayedTimer_Tick(object sender, EventArgs e)
        {
            // Only the X scale factor is compared, and only it sets the width.
            if (scale.ScaleX != oldScale)
            {
                oldScale = scale.ScaleX;

                transformations_Changed(null, null);
            }
        }
        private void RotDelayedTimer_Tick(object sender, EventArgs e)
        {
            if (((QuaternionRotation3D)rotate.Rotation).Quaternion != oldRod)
            {
                oldRod = ((QuaternionRotation3D)rotate.Rotation).Quaternion;

                transformations_Changed(null, null);
            }
        }

        /// <summary>
        /// Segment i is rebuilt into models[i / 3333], the same packing the constructor used. Only
        /// Positions are replaced, so the triangle indices and the Mesh references in elemByFacet
        /// stay valid. Content is cleared during the update and set again at the end.
        /// </summary>
        private void transformations_Changed(object sender, EventArgs e)
        {
            Content = null;
            model.Children = null;

            // With no meshes, Content stays null.
            if (models.Count == 0) return;

            var modCount = 0;
            var newLookDir = rotate.Transform(lookDir);
            newLookDir.Normalize();
            int pt1, pt2;
            var r = ratio * thickness * scale.ScaleX;
            Vector3D dir, rad, tra;
            Point3D x1, x2;
            var modelPositions = new Point3DCollection(19998);
            const double mag = 1e-5;
            if (newLookDir.X * newLookDir.X < mag) newLookDir.X = 0;
            if (newLookDir.Y * newLookDir.Y < mag) newLookDir.Y = 0;
            if (newLookDir.Z * newLookDir.Z < mag) newLookDir.Z = 0;

            for (var i = 0; i < Count; i++)
            {
                // Crossing a multiple of 3333 hands the filled positions to the current mesh and
                // moves on to the next one.
                if (i / 3333 != modCount)
                {
                    modelPositions.Freeze();
                    ((MeshGeometry3D) ((GeometryModel3D) models[modCount]).Geometry).Positions = modelPositions;
                    modelPositions = new Point3DCollection(19998);
                    modCount++;
                }
                pt2 = pt1 = i*2;
                pt2++;

                dir = linesPoints[pt2] - linesPoints[pt1];
                rad = Vector3D.CrossProduct(dir, newLookDir);
                rad.Normalize();
                dir.Normalize();

                x1 = linesPoints[pt1] - newLookDir*r;
                x2 = linesPoints[pt2] - newLookDir*r;
                tra = rad*r;
                // rad is reused for the offset along the segment; the vertex order matches the
                // constructor.
                rad = dir*r;

                modelPositions.Add(x1 + tra);
                modelPositions.Add(x1 - rad);
                modelPositions.Add(x1 - tra);
                modelPositions.Add(x2 - tra);
                modelPositions.Add(x2 + rad);
                modelPositions.Add(x2 + tra);
            }
            modelPositions.Freeze();
            ((MeshGeometry3D)((GeometryModel3D)models[modCount]).Geometry).Positions = modelPositions;
            model.Children = models;

            Content = model;
        }
        #endregion
    }
}
