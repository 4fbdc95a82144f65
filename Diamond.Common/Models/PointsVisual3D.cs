/*
 * Draws each point of a list as a small axis-aligned cube in one color, split across meshes of at
 * most 1666 cubes (13328 vertices). All full meshes share one prebuilt triangle-index list, and
 * the last mesh gets a truncated copy. The constructor builds everything and, when elemByFacet is
 * set, records which point each triangle belongs to. Scale changes start a DispatcherTimer whose
 * tick calls transformations_Changed when ScaleX has changed; that method rewrites only the vertex
 * positions of the existing meshes, so cube size follows the scale.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Windows.Threading;

namespace Diamond.Common.Models
{
    public class PointsVisual3D : ModelVisual3D
    {
        #region Fields

        /// <summary>
        /// When not null during construction, receives one entry per cube triangle keyed by mesh
        /// and vertex indices; an existing key keeps its first Element.
        /// </summary>
        public Dictionary<Entities.Facet, Element> elemByFacet = null;

        /// <summary>
        /// Kept unfrozen, along with its meshes, because transformations_Changed reassigns Children
        /// and replaces mesh positions in place.
        /// </summary>
        private readonly Model3DGroup model = new Model3DGroup();

        private readonly Model3DCollection models = new Model3DCollection();

        private readonly DiffuseMaterial mat;

        private readonly List<Point3D> points;
        private readonly double ratio;
        private readonly ScaleTransform3D scale;
        /// <summary>
        /// Cube edge length is ratio · thickness · ScaleX; both the constructor and
        /// transformations_Changed derive the half-edge m from these.
        /// </summary>
        private readonly double thickness;

        /// <summary>
        /// ScaleX that the current positions were built with.
        /// </summary>
        private double oldScale = 1;

        private readonly DispatcherTimer transDelayedTimer = new DispatcherTimer();

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Empty point list, black, thickness and ratio 1, identity scale; no meshes are created.
        /// </summary>
        public PointsVisual3D() : this(new List<Point3D>(), Colors.Black, 1, 1, new ScaleTransform3D())
        {
        }

        public PointsVisual3D(List<Point3D> points, Color color, double thickness, double ratio,
                              ScaleTransform3D scale)
        {
            this.points = points;
            this.thickness = thickness;

            mat = new DiffuseMaterial(new SolidColorBrush(color));
            mat.Freeze();

            this.scale = scale;
            this.ratio = ratio;
            oldScale = scale.ScaleX;

            #region original

            // Vertices per mesh: 1666 cubes of 8 vertices each. transformations_Changed hardcodes
            // the same 1666 and 13328, so the two must stay in step.
            const int CONTROLLEDNUMBER = 13328;
            int firstIndex;
            int numOfPoints = Count;

            MeshGeometry3D mesh = new MeshGeometry3D();
            Point3DCollection positions = new Point3DCollection(CONTROLLEDNUMBER);
            // Index list for a full mesh, 36 indices (12 triangles) per cube; it is built once and
            // frozen so every full mesh can share it.
            Int32Collection tr = new Int32Collection(CONTROLLEDNUMBER/8*36);

            for (int i = 0, indexArray = 0; i < CONTROLLEDNUMBER/8; i++, indexArray += 8)
            {
                tr.Add(indexArray + 0);
                tr.Add(indexArray + 1);
                tr.Add(indexArray + 3);

                tr.Add(indexArray + 3);
                tr.Add(indexArray + 2);
                tr.Add(indexArray + 0);

                tr.Add(indexArray + 2);
                tr.Add(indexArray + 6);
                tr.Add(indexArray + 7);

                tr.Add(indexArray + 7);
                tr.Add(indexArray + 3);
                tr.Add(indexArray + 2);

                tr.Add(indexArray + 4);
                tr.Add(indexArray + 5);
                tr.Add(indexArray + 7);

                tr.Add(indexArray + 7);
                tr.Add(indexArray + 6);
                tr.Add(indexArray + 4);

                tr.Add(indexArray + 0);
                tr.Add(indexArray + 4);
                tr.Add(indexArray + 5);

                tr.Add(indexArray + 5);
                tr.Add(indexArray + 1);
                tr.Add(indexArray + 0);

                tr.Add(indexArray + 1);
                tr.Add(indexArray + 5);
                tr.Add(indexArray + 7);

                tr.Add(indexArray + 7);
                tr.Add(indexArray + 3);
                tr.Add(indexArray + 1);

                tr.Add(indexArray + 0);
                tr.Add(indexArray + 4);
                tr.Add(indexArray + 6);

                tr.Add(indexArray + 6);
                tr.Add(indexArray + 2);
                tr.Add(indexArray + 0);
            }
            tr.Freeze();

            Element el;

            // Half-edge of each cube; l1–l8 are its corner offsets. E.g. ratio 0.2, thickness 5
            // and ScaleX 1 give m = 0.5, i.e. a unit cube.
            double m = ratio*thickness*scale.ScaleX*0.5;
            Vector3D l1 = new Vector3D(-m, m, m);
            Vector3D l2 = new Vector3D(m, m, m);

            Vector3D l3 = new Vector3D(-m, m, -m);
            Vector3D l4 = new Vector3D(m, m, -m);

            Vector3D l5 = new Vector3D(-m, -m, m);
            Vector3D l6 = new Vector3D(m, -m, m);

            Vector3D l7 = new Vector3D(-m, -m, -m);
            Vector3D l8 = new Vector3D(m, -m, -m);

            Entities.Facet facet;
            for (int i = 0; i < numOfPoints; i++)
            {
                el = new Element { Type = TypeOfElement.None, Id = i };
                // When the current mesh already holds 1666 cubes, it is finished and a new one is
                // started before this point's vertices are added. firstIndex is the point's first
                // vertex within its mesh.
                if ((firstIndex = positions.Count) == CONTROLLEDNUMBER)
                {
                    positions.Freeze();
                    mesh.TriangleIndices = tr;
                    mesh.Positions = positions;
                    models.Add(new GeometryModel3D(mesh, mat) { BackMaterial = mat });

                    mesh = new MeshGeometry3D();
                    positions = new Point3DCollection(CONTROLLEDNUMBER);
                    firstIndex = 0;
                }

                positions.Add(this.points[i] + l1);
                positions.Add(this.points[i] + l2);
                positions.Add(this.points[i] + l3);
                positions.Add(this.points[i] + l4);
                positions.Add(this.points[i] + l5);
                positions.Add(this.points[i] + l6);
                positions.Add(this.points[i] + l7);
                positions.Add(this.points[i] + l8);

                // The twelve facets match the triangles of the index list, so a triangle on a mesh
                // can be mapped back to the point's Element, whose Id is the point index.
                if(elemByFacet!=null)
                {
                    facet = new Entities.Facet {Mesh = mesh, I1 = firstIndex + 0, I2 = firstIndex + 1, I3 = firstIndex + 3};
                    if (!elemByFacet.ContainsKey(facet))
                        elemByFacet.Add(facet, el);

                    facet = new Entities.Facet { Mesh = mesh, I1 = firstIndex + 3, I2 = firstIndex + 2, I3 = firstIndex + 0 };
                    if (!elemByFacet.ContainsKey(facet))
                        elemByFacet.Add(facet, el);

                    facet = new Entities.Facet { Mesh = mesh, I1 = firstIndex + 2, I2 = firstIndex + 6, I3 = firstIndex + 7 };
                    if (!elemByFacet.ContainsKey(facet))
                        elemByFacet.Add(facet, el);

                    facet = new Entities.Facet { Mesh = mesh, I1 = firstIndex + 7, I2 = firstIndex + 3, I3 = firstIndex + 2 };
                    if (!elemByFacet.ContainsKey(facet))
                        elemByFacet.Add(facet, el);

                    facet = new Entities.Facet { Mesh = mesh, I1 = firstIndex + 4, I2 = firstIndex + 5, I3 = firstIndex + 7 };
                    if (!elemByFacet.ContainsKey(facet))
                        elemByFacet.Add(facet, el);

                    facet = new Entities.Facet { Mesh = mesh, I1 = firstIndex + 7, I2 = firstIndex + 6, I3 = firstIndex + 4 };
                    if (!elemByFacet.ContainsKey(facet))
                        elemByFacet.Add(facet, el);

                    facet = new Entities.Facet { Mesh = mesh, I1 = firstIndex + 0, I2 = firstIndex + 4, I3 = firstIndex + 5 };
                    if (!elemByFacet.ContainsKey(facet))
                        elemByFacet.Add(facet, el);

                    facet = new Entities.Facet { Mesh = mesh, I1 = firstIndex + 5, I2 = firstIndex + 1, I3 = firstIndex + 0 };
                    if (!elemByFacet.ContainsKey(facet))
                        elemByFacet.Add(facet, el);

                    facet = new Entities.Facet { Mesh = mesh, I1 = firstIndex + 1, I2 = firstIndex + 5, I3 = firstIndex + 7 };
                    if (!elemByFacet.ContainsKey(facet))
                        elemByFacet.Add(facet, el);

                    facet = new Entities.Facet { Mesh = mesh, I1 = firstIndex + 7, I2 = firstIndex + 3, I3 = firstIndex + 1 };
                    if (!elemByFacet.ContainsKey(facet))
                        elemByFacet.Add(facet, el);

                    facet = new Entities.Facet { Mesh = mesh, I1 = firstIndex + 0, I2 = firstIndex + 4, I3 = firstIndex + 6 };
                    if (!elemByFacet.ContainsKey(facet))
                        elemByFacet.Add(facet, el);

                    facet = new Entities.Facet { Mesh = mesh, I1 = firstIndex + 6, I2 = firstIndex + 2, I3 = firstIndex + 0 };
                    if (!elemByFacet.ContainsKey(facet))
                        elemByFacet.Add(facet, el);
                }
            }

            // The last mesh gets a prefix of the index list sized to its cube count. Example: 4000
            // points give meshes of 1666, 1666 and 668 cubes; 4000 % 1666 = 668, so tr1 holds 668
            // · 36 = 24048 indices. A zero remainder means the last mesh is full.
            if (positions.Count > 0)
            {
                int newPointsCount = numOfPoints%(CONTROLLEDNUMBER/8);
                if (newPointsCount == 0)
                    newPointsCount = CONTROLLEDNUMBER/8;
                Int32Collection tr1 = new Int32Collection(newPointsCount*36);
                for (int i = 0; i < 36*newPointsCount; i++)
                    tr1.Add(tr[i]);
                tr1.Freeze();

                positions.Freeze();
                mesh.TriangleIndices = tr1;
                mesh.Positions = positions;
                models.Add(new GeometryModel3D(mesh, mat) { BackMaterial = mat });
            }
            #endregion

            #region visualmodel
            // The timer is started here even without a scale change; its first tick then finds
            // ScaleX unchanged and does nothing.
            model.Children = models;
            Content = model;

            scale.Changed += Scale_Changed;
            transDelayedTimer.Tick += TransDelayedTimer_Tick;
            // 5,000,000 ticks of 100 ns each, i.e. half a second.
            transDelayedTimer.Interval = new TimeSpan(5000000);
            transDelayedTimer.Start();
            #endregion
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Number of source points, which is also the number of cubes built.
        /// </summary>
        public int Count
        {
            get { return points.Count; }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Only schedules the update, so scale notifications within one interval lead to a single
        /// rewrite on the next tick.
        /// </summary>
        private void Scale_Changed(object sender, EventArgs e)
        {
            transDelayedTimer.Start();
        }

        /// <summary>
        /// Stops reacting to scale changes on every parent change and resumes only if a parent
        /// exists; removing the handler first prevents a duplicate subscription.
        /// </summary>
        protected override void OnVisualParentChanged(DependencyObject oldParent)
        {
            base.OnVisualParentChanged(oldParent);
            scale.Changed -= Scale_Changed;
            transDelayedTimer.Stop();
            if (VisualTreeHelper.GetParent(this) == null) return;
            scale.Changed += Scale_Changed;
            transDelayedTimer.Start();
        }

        /// <summary>
        /// Stops the timer and rewrites positions only if ScaleX differs from the last built value.
        /// </summary>
        private void TransDelayedTimer_Tick(object sender, EventArgs e)
        {
            transDelayedTimer.Stop();
            if (scale.ScaleX != oldScale)
            {
                oldScale = scale.ScaleX;
                transformations_Changed(null, null);
            }
        }

        /// <summary>
        /// Recomputes cube corners with the current ScaleX and assigns them to the existing meshes
        /// in order. Triangle indices are left as they are, since the cube count per mesh does not
        /// change. With no meshes, it returns with Content cleared.
        /// </summary>
        private void transformations_Changed(object sender, EventArgs e)
        {
            // Model and meshes are detached before their positions change and reattached at the
            // end.
            Content = null;
            model.Children = null;

            if (models.Count == 0)
                return;

            #region original

            int index = 0;
            double m = ratio * thickness * scale.ScaleX * 0.5;
            Vector3D l1 = new Vector3D(-m, m, m);
            Vector3D l2 = new Vector3D(m, m, m);

            Vector3D l3 = new Vector3D(-m, m, -m);
            Vector3D l4 = new Vector3D(m, m, -m);

            Vector3D l5 = new Vector3D(-m, -m, m);
            Vector3D l6 = new Vector3D(m, -m, m);

            Vector3D l7 = new Vector3D(-m, -m, -m);
            Vector3D l8 = new Vector3D(m, -m, -m);

            Point3DCollection points = new Point3DCollection(13328);
            for (int i = 0; i < Count; i++)
            {
                // Point i belongs to mesh i / 1666, the same split the constructor used; when i
                // moves to the next mesh, the finished positions are frozen and assigned.
                if (i/1666 != index)
                {
                    points.Freeze();
                    ((MeshGeometry3D)((GeometryModel3D)models[index]).Geometry).Positions = points;
                    points = new Point3DCollection(13328);
                    index++;
                }
                points.Add(this.points[i] + l1);
                points.Add(this.points[i] + l2);
                points.Add(this.points[i] + l3);
                points.Add(this.points[i] + l4);
                points.Add(this.points[i] + l5);
                points.Add(this.points[i] + l6);
                points.Add(this.points[i] + l7);
                points.Add(this.points[i] + l8);
            }
            points.Freeze();
            ((MeshGeometry3D)((GeometryModel3D)models[index]).Geometry).Positions = points;

            #endregion

            #region visualmodel
            model.Children = models;
            Content = model;
            #endregion
        }

        #endregion Methods
    }
}
