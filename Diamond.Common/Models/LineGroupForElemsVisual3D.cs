/*
 * Draws line segments, one per element, as flat six-point ribbons whose width follows a shared
 * scale and which are widened perpendicular to a view direction given by a shared rotation. The
 * constructor builds the vertices, splits them into meshes of at most 3333 segments each, and can
 * fill a map from each triangle to its element. Two dispatcher timers poll the scale and rotation.
 * On a change they rewrite only the vertex positions in the existing meshes, so index lists and
 * facet keys stay valid.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Windows.Threading;
using Diamond.Common.Entities;

namespace Diamond.Common.Models
{
    public class LineGroupForElemsVisual3D : ModelVisual3D
    {
        /// <summary>
        /// Keys pair a mesh with three vertex indices. Rebuilds keep the same meshes and vertex
        /// order, so the keys stay valid after scale or rotation changes.
        /// </summary>
        public Dictionary<Facet, Element> elemByFacet;
        public TypeOfElement type = TypeOfElement.None;

        /// <summary>
        /// Holds two points per segment: segment k runs from index 2k to 2k+1. It must have at
        /// least twice as many entries as the element list.
        /// </summary>
        private readonly List<Point3D> linesPoints;
        private readonly List<Element> listOfElems;
        private readonly DiffuseMaterial mat;
        private readonly double ratio;
        private readonly List<Vector3D> rVec;
        private readonly ScaleTransform3D scale;

        /// <summary>
        /// Holds one GeometryModel3D per chunk of up to 3333 segments, in chunk order. The rebuild
        /// relies on that order to find each chunk's mesh.
        /// </summary>
        readonly Model3DGroup model = new Model3DGroup();
        readonly Model3DCollection models = new Model3DCollection();
        private readonly RotateTransform3D rotate;
        double oldScale = 1;

        private readonly DispatcherTimer transDelayedTimer = new DispatcherTimer();
        private readonly DispatcherTimer rotDelayedTimer = new DispatcherTimer();
        private readonly Vector3D lookDir;
        readonly double thickness;
        private Quaternion oldRod;

        public int Count
        {
            get { return linesPoints.Count / 2; }
        }
        //---------------------------------------------------------------------------------------------
        public LineGroupForElemsVisual3D()
            : this(new List<Point3D>(), new List<Element>(), Colors.Black, 1, 1, new ScaleTransform3D(), new RotateTransform3D(), new Vector3D(0,0,1), null)
        { }

        /// <summary>
        /// The cast below requires rotate.Rotation to be a QuaternionRotation3D, here and on every
        /// rotation tick. The point and element lists are kept by reference, not copied.
        /// </summary>
        public LineGroupForElemsVisual3D(List<Point3D> linesPoints, List<Element> elements, Color color, double thickness, double ratio, ScaleTransform3D scale, RotateTransform3D rotate, Vector3D lookDir, Dictionary<Facet, Element> elemFacets = null, TypeOfElement type = TypeOfElement.None)
        {
            System.Windows.Media.RenderOptions.SetEdgeMode(this, EdgeMode.Unspecified);
            
            this.linesPoints = linesPoints;
            this.listOfElems = elements;
            this.thickness = thickness;
            mat = new DiffuseMaterial(new SolidColorBrush(color));
            mat.Freeze();
            this.scale = scale;
            this.rotate = rotate;
            this.lookDir = lookDir;
            this.ratio = ratio;
            rVec = new List<Vector3D>(linesPoints.Count);
            elemByFacet = elemFacets;
            this.type = type;

            oldScale = scale.ScaleX;
            oldRod = ((QuaternionRotation3D)rotate.Rotation).Quaternion;

            MeshGeometry3D mg3 = new MeshGeometry3D();
            // These capacities fit one full chunk: 3333 segments times 6 is 19998 positions, and
            // times 12 is 39996 indices.
            Point3DCollection pc = new Point3DCollection(3333 * 6);
            Int32Collection tic = new Int32Collection(3333 * 12);
            
            Point3D p0, p1;
            Vector3D posXPart, posZPart, posYPart, vecY, vecYrot;

            // Half-width of every ribbon. For example, ratio 0.01, thickness 2 and ScaleX 5 give
            // 0.1, so ribbons are 0.2 wide. Only ScaleX is used.
            var sThick = ratio * thickness * scale.ScaleX;
            //-----------------------------------------------------------------
            for (int i = 0, j = 0; i < 3333; i++, j += 6)
            {
                // One index template for a full chunk, shared by every full mesh. For each
                // segment, triangles 0-1-2 and 3-4-5 are the pointed ends, and 2-3-5 plus 5-0-2
                // fill the body.
                tic.Add(j);
                tic.Add(j + 1);
                tic.Add(j + 2);
                //--
                tic.Add(j + 3);
                tic.Add(j + 4);
                tic.Add(j + 5);
                //--
                tic.Add(j + 2);
                tic.Add(j + 3);
                tic.Add(j + 5);
                //--
                tic.Add(j + 5);
                tic.Add(j);
                tic.Add(j + 2);
            }
            tic.Freeze();
            //------------------------------------------------------------------
            vecY = rotate.Transform(lookDir);
            vecY.Normalize();
            // After normalizing, any component whose square is below 0.00001 (absolute value under
            // about 0.0032) is set to zero.
            if (vecY.X * vecY.X < 0.00001) vecY.X = 0;
            if (vecY.Y * vecY.Y < 0.00001) vecY.Y = 0;
            if (vecY.Z * vecY.Z < 0.00001) vecY.Z = 0;
            //-----------------------------------------------------------------
            for (int eI = 0; eI < elements.Count; eI++)
            {
                Element elem = elements[eI];

                int ind1;
                // A chunk holding 19998 positions (at element 3333, 6666 and so on) is closed with
                // the full template, and a new mesh starts at index 0. Meshes stay unfrozen so
                // their Positions can be replaced later.
                if ((ind1 = pc.Count) == 3333 * 6)
                {
                    pc.Freeze();
                    mg3.TriangleIndices = tic;
                    mg3.Positions = pc;
                    models.Add(new GeometryModel3D(mg3, mat));

                    mg3 = new MeshGeometry3D();
                    pc = new Point3DCollection(3333 * 6);

                    ind1 = 0;
                }

                int ind2, ind3;
                ind3 = ind2 = eI * 2;
                ind3++;
                vecYrot = linesPoints[ind3] - linesPoints[ind2];
                // This side vector is perpendicular to both the segment and the view direction. A
                // zero-length segment, or one parallel to the view direction, gives a zero vector
                // here, and normalizing it yields NaN coordinates.
                posXPart = Vector3D.CrossProduct(vecYrot, vecY);
                posXPart.Normalize();
                vecYrot.Normalize();

                p0 = linesPoints[ind2] - vecY * sThick;
                p1 = linesPoints[ind3] - vecY * sThick;
                posYPart = posXPart * sThick;
                posZPart = vecYrot * sThick;

                // Vertex order: 0 start+side, 1 start minus sThick along the segment, 2
                // start-side, 3 end-side, 4 end plus sThick along the segment, 5 end+side. Both
                // ends were first shifted sThick against the view direction. The template relies
                // on this order.
                pc.Add(p0 + posYPart);
                pc.Add(p0 - posZPart);
                pc.Add(p0 - posYPart);

                pc.Add(p1 - posYPart);
                pc.Add(p1 + posZPart);
                pc.Add(p1 + posYPart);

                if (elemByFacet != null)
                {
                    // Each of the four triangles is keyed by this mesh and its chunk-local
                    // indices. A key already present keeps its first element.
                    Facet facet = new Facet { Mesh = mg3, I1 = ind1, I2 = ind1 + 1, I3 = ind1 + 2 };
                    if (!elemByFacet.ContainsKey(facet))
                        elemByFacet.Add(facet, elem);
                    facet = new Facet { Mesh = mg3, I1 = ind1 + 3, I2 = ind1 + 4, I3 = ind1 + 5 };
                    if (!elemByFacet.ContainsKey(facet))
                        elemByFacet.Add(facet, elem);
                    facet = new Facet { Mesh = mg3, I1 = ind1 + 2, I2 = ind1 + 3, I3 = ind1 + 5 };
                    if (!elemByFacet.ContainsKey(facet))
                        elemByFacet.Add(facet, elem);
                    facet = new Facet { Mesh = mg3, I1 = ind1 + 5, I2 = ind1, I3 = ind1 + 2 };
                    if (!elemByFacet.ContainsKey(facet))
                        elemByFacet.Add(facet, elem);
                }
            }

            if (pc.Count > 0)
            {
                // The last chunk is partial, so only count*12 template indices are copied: 10
                // segments give 60 positions and 120 indices. With no elements, no model is added.
                var ind1 = pc.Count / 6;
                var l = ind1 * 12;
                
                var ti2c = new Int32Collection(l);
                for (var tii = 0; tii < l; tii++)
                    ti2c.Add(tic[tii]);
                ti2c.Freeze();
                
                pc.Freeze();
                mg3.TriangleIndices = ti2c;
                mg3.Positions = pc;

                models.Add(new GeometryModel3D(mg3, mat));
            }
            //--------------------------------
            
            model.Children = models;
            Content = model;
            //--------------------------------
            scale.Changed += Scale_Changed;
            // A change only makes sure the timer runs; the rebuild happens on a tick. 5,000,000
            // ticks of 100 ns make the interval half a second.
            rotate.Changed += Rotate_Changed;

            transDelayedTimer.Tick += TransDelayedTimer_Tick;
            transDelayedTimer.Interval = new TimeSpan(5000000);
            transDelayedTimer.Start();

            rotDelayedTimer.Tick += RotDelayedTimer_Tick;
            rotDelayedTimer.Interval = new TimeSpan(5000000);
            rotDelayedTimer.Start();
        }

        private void Scale_Changed(object sender, EventArgs e)
        {
            transDelayedTimer.Start();
        }

        private void Rotate_Changed(object sender, EventArgs e)
        {
            rotDelayedTimer.Start();
        }

        protected override void OnVisualParentChanged(DependencyObject oldParent)
        {
            base.OnVisualParentChanged(oldParent);
            // Removing before adding keeps exactly one subscription per handler however often the
            // parent changes. When detached, events stay unhooked and both timers stop.
            scale.Changed -= Scale_Changed;
            rotate.Changed -= Rotate_Changed;
            if (VisualTreeHelper.GetParent(this) == null)
            {
                transDelayedTimer.Stop();
                rotDelayedTimer.Stop();
                return;
            }
            scale.Changed += Scale_Changed;
            rotate.Changed += Rotate_Changed;
            transDelayedTimer.Start();
            rotDelayedTimer.Start();
        }

        private void TransDelayedTimer_Tick(object sender, EventArgs e)
        {
            // Only ScaleX is compared, since it is the only scale component used in sThick.
            if (scale.ScaleX == oldScale) return;
            oldScale = scale.ScaleX;
            transformations_Changed(null, null);
        }

        private void RotDelayedTimer_Tick(object sender, EventArgs e)
        {
            if (((QuaternionRotation3D)rotate.Rotation).Quaternion == oldRod) return;
            oldRod = ((QuaternionRotation3D)rotate.Rotation).Quaternion;
            transformations_Changed(null, null);
        }

        private void transformations_Changed(object sender, EventArgs e)
        {
            // Content and the group's children are detached while positions are rewritten and
            // reattached at the end. With no chunks, Content stays null.
            Content = null;
            model.Children = null;

            if (models.Count == 0) return;

            int curModel = 0;

            int ind1, ind2;

            var sThick = ratio * thickness * scale.ScaleX;
            Point3D p0, p1;
            Vector3D vecY, posXPart, posZPart, posYPart, vecYrot;

            Point3DCollection pc = new Point3DCollection(3333 * 6);

            // The names are swapped from the constructor here: vecYrot is the view direction and
            // vecY the segment direction.
            vecYrot = rotate.Transform(lookDir);
            vecYrot.Normalize();

            if (vecYrot.X * vecYrot.X < 0.00001) vecYrot.X = 0;
            if (vecYrot.Y * vecYrot.Y < 0.00001) vecYrot.Y = 0;
            if (vecYrot.Z * vecYrot.Z < 0.00001) vecYrot.Z = 0;

            int j = 0;
            foreach (Element elem in listOfElems)
            {
                // Segments 0 to 3332 go to chunk 0, 3333 to 6665 to chunk 1, and so on, matching
                // the constructor's split. The element list must keep its constructed count.
                if (j/3333 != curModel)
                {
                    pc.Freeze();
                    ((MeshGeometry3D) ((GeometryModel3D) models[curModel]).Geometry).Positions = pc;
                    pc = new Point3DCollection(3333 * 6);
                    curModel++;
                }
                ind2 = ind1 = j*2;
                ind2++;
                vecY = linesPoints[ind2] - linesPoints[ind1];
                posXPart = Vector3D.CrossProduct(vecY, vecYrot);
                posXPart.Normalize();
                vecY.Normalize();

                p0 = linesPoints[ind1] - vecYrot * sThick;
                p1 = linesPoints[ind2] - vecYrot * sThick;

                posYPart = posXPart * sThick;
                posZPart = vecY * sThick;

                pc.Add(p0 + posYPart);
                pc.Add(p0 - posZPart);
                pc.Add(p0 - posYPart);

                pc.Add(p1 - posYPart);
                pc.Add(p1 + posZPart);
                pc.Add(p1 + posYPart);

                j++;
            }
            // The last, possibly partial chunk is committed after the loop; its index list is left
            // as it was.
            pc.Freeze();
            ((MeshGeometry3D) ((GeometryModel3D) models[curModel]).Geometry).Positions = pc;
            //-----------------------
            model.Children = models;
            Content = model;
            //-----------------------
        }
    }
}
