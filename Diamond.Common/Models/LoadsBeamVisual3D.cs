/*
 * Builds a frozen WPF 3D model of paired arrows from a flat list of points read four at a time.
 * Within each group, points 0→1 and 2→3 each become a square shaft ending in a pyramid tip at the
 * second point, a box joins the two shafts near their start points, and an optional Linen quad
 * fills the four points. The constructor drops fully degenerate groups, runs Compute once and
 * links the shared ScaleTransform3D to a DispatcherTimer. Scale_Changed only starts the timer; the
 * tick calls Compute again when ScaleX differs from the last value used, so thickness and tip size
 * follow the scale. OnVisualParentChanged keeps that link active only while the visual has a
 * parent.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Windows.Threading;

namespace Diamond.Common.Models
{
    public class LoadsBeamVisual3D : ModelVisual3D
    {
        #region Fields

        /// <summary>
        /// _model and _models are replaced by new instances on each Compute, because the previous
        /// ones are frozen once built.
        /// </summary>
        private Model3DGroup _model = new Model3DGroup();

        private Model3DCollection _models = new Model3DCollection();
        /// <summary>
        /// Held by reference: the constructor removes degenerate groups from this same list in
        /// place, so the caller's list shrinks too. Compute reads it as consecutive groups of four
        /// points.
        /// </summary>
        private List<Point3D> _linesPoints;

        /// <summary>
        /// Used for the shafts and the joining bars; _matTip is a separate frozen brush of the same
        /// color used for the pyramid tips.
        /// </summary>
        private readonly DiffuseMaterial _matArrow;
        /// <summary>
        /// Created only when background filling is requested; otherwise it stays null and Compute
        /// never reads it.
        /// </summary>
        private readonly DiffuseMaterial _matBack;
        private readonly DiffuseMaterial _matTip;
        /// <summary>
        /// Compute multiplies this by _scale.ScaleX to get the shaft half-width; the tip's base
        /// corners lie five times that far from the axis.
        /// </summary>
        private readonly double _ratio;
        private readonly ScaleTransform3D _scale;
        private bool _withBackgroundColorFilling;

        /// <summary>
        /// ScaleX that the current geometry was built with; the timer tick compares against it, so
        /// a rebuild happens only on a real change.
        /// </summary>
        private double _oldScale = 1;
        /// <summary>
        /// Started by each scale change and stopped on its first tick, so several changes within
        /// one interval lead to a single rebuild.
        /// </summary>
        private readonly DispatcherTimer _transDelayedTimer = new DispatcherTimer();

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Leaves _scale and _linesPoints null and builds nothing; OnVisualParentChanged checks
        /// _scale for null, so such an instance can still be placed in a tree.
        /// </summary>
        public LoadsBeamVisual3D()
        {
        }

        /// <summary>
        /// When scale is null, an identity ScaleTransform3D is used; this class only reads its
        /// ScaleX and never applies it to the model.
        /// </summary>
        public LoadsBeamVisual3D(List<Point3D> linesPoints, Color color, double ratio, bool withBackgroundColorFilling = true, ScaleTransform3D scale = null)
        {
            _linesPoints = linesPoints;
            _matTip = new DiffuseMaterial(new SolidColorBrush(color));
            _matTip.Freeze();

            _matArrow = new DiffuseMaterial(new SolidColorBrush(color));
            _matArrow.Freeze();

            _ratio = ratio;
            _withBackgroundColorFilling = withBackgroundColorFilling;

            _scale = scale == null ? new ScaleTransform3D(1, 1, 1) : scale;
            _oldScale = _scale.ScaleX;

            // Drops every group whose two pairs both have coinciding points. After the four
            // RemoveAt calls at i, the next group has shifted into i, so i -= 4 cancels the loop
            // increment and that group is checked as well. Example: degenerate group A at 0–3 and
            // group B at 4–7. A is removed, B moves to 0–3, and i returns to 0.
            for (int i = 0; i < linesPoints.Count; i += 4)
            {
                if (linesPoints[i] == linesPoints[i + 1] && linesPoints[i + 2] == linesPoints[i + 3])
                {
                    linesPoints.RemoveAt(i);
                    linesPoints.RemoveAt(i);
                    linesPoints.RemoveAt(i);
                    linesPoints.RemoveAt(i);

                    i -= 4;
                }
            }

            if (withBackgroundColorFilling)
            {
                _matBack = new DiffuseMaterial(Brushes.Linen);
                _matBack.Freeze();
            }

            // Must come after the materials are created and the list is filtered, since Compute
            // reads both.
            Compute();

            // The timer is started here even without a scale change; its first tick finds ScaleX
            // unchanged and does nothing.
            _scale.Changed += Scale_Changed;
            _transDelayedTimer.Tick += TransDelayedTimer_Tick;
            // 5,000,000 ticks of 100 ns each, i.e. half a second.
            _transDelayedTimer.Interval = new TimeSpan(5000000);
            _transDelayedTimer.Start();
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Unsubscribes and stops the timer on every parent change, then resubscribes only when a
        /// new parent exists. A visual removed from the tree therefore stops rebuilding, and
        /// removing the handler first prevents it from being attached twice.
        /// </summary>
        protected override void OnVisualParentChanged(DependencyObject oldParent)
        {
            base.OnVisualParentChanged(oldParent);
            if (_scale == null)
            {
                return;
            }
            _scale.Changed -= Scale_Changed;
            _transDelayedTimer.Stop();
            if (VisualTreeHelper.GetParent(this) != null)
            {
                _scale.Changed += Scale_Changed;
                _transDelayedTimer.Start();
            }
        }

        /// <summary>
        /// Stops the timer, then recomputes only if ScaleX differs from the value the model was
        /// last built with.
        /// </summary>
        private void TransDelayedTimer_Tick(object sender, EventArgs e)
        {
            _transDelayedTimer.Stop();
            if (_scale.ScaleX != _oldScale)
            {
                _oldScale = _scale.ScaleX;
                Compute();
            }
        }

        /// <summary>
        /// Only schedules the rebuild; Compute itself runs on the next tick.
        /// </summary>
        private void Scale_Changed(object sender, EventArgs e)
        {
            _transDelayedTimer.Start();
        }

        /// <summary>
        /// Returns a vector perpendicular to v. If a component is zero, the matching unit axis is
        /// already perpendicular; Double.Epsilon is the smallest positive double, so only a square
        /// that underflows to zero passes that test. Otherwise v·(yz/2, xz/2, −xy) = xyz/2 + xyz/2
        /// − xyz = 0; e.g. v = (1,1,1) gives (0.5, 0.5, −1). The result is not normalized; Compute
        /// normalizes it.
        /// </summary>
        private Vector3D FindPerpendicular(Vector3D v)
        {
            if (v.X*v.X < Double.Epsilon)
            {
                return new Vector3D(1, 0, 0);
            }
            if (v.Y*v.Y < Double.Epsilon)
            {
                return new Vector3D(0, 1, 0);
            }
            if (v.Z*v.Z < Double.Epsilon)
            {
                return new Vector3D(0, 0, 1);
            }
            return new Vector3D(v.Y*v.Z*0.5, v.X*v.Z*0.5, -v.X*v.Y);
        }

        /// <summary>
        /// Rebuilds Content from _linesPoints and the current ScaleX. Geometry goes into four
        /// buffers (shafts, tips, joining bars, fill). Each time 1250 groups have been added (20000
        /// shaft vertices at 16 per group), all buffers are frozen into GeometryModel3Ds and
        /// restarted, and the remainder is flushed after the loop. Capacities fit one such chunk:
        /// 10, 8 and 4 vertices and 36, 36 and 6 indices per group for the other buffers. Materials
        /// are set on both faces, so each triangle is drawn whichever side faces the camera.
        /// </summary>
        private void Compute()
        {
            Content = null;

            _model = new Model3DGroup();
            _models = new Model3DCollection();

            // Integer division, so any trailing points beyond a multiple of four are ignored here.
            int n = _linesPoints.Count/4;

            Point3DCollection points = new Point3DCollection(20000);
            Int32Collection tr = new Int32Collection(60000);

            Point3DCollection points2 = new Point3DCollection(12500);
            Int32Collection tr2 = new Int32Collection(45000);

            Point3DCollection points3 = new Point3DCollection(10000);
            Int32Collection tr3 = new Int32Collection(45000);

            Point3DCollection points4 = new Point3DCollection(5000);
            Int32Collection tr4 = new Int32Collection(7500);

            int t1, t2, t3, t4;
            Vector3D a, b, c, d, e;
            Point3D p;
            double size, offset, offset2, mindist, dl;
            int jm, jj, kk;
            for (int i = 0; i < n; i++)
            {
                // Tested before a group is added, so a chunk is flushed only when another group
                // follows. The exact equality works because 20000 is a multiple of the 16 shaft
                // vertices per group.
                if (points.Count == 20000)
                {
                    tr.Freeze();
                    points.Freeze();
                    MeshGeometry3D mesh = new MeshGeometry3D
                    {
                        Positions = points,
                        TriangleIndices = tr
                    };
                    mesh.Freeze();
                    GeometryModel3D m = new GeometryModel3D(mesh, _matArrow) {BackMaterial = _matArrow};
                    m.Freeze();
                    _models.Add(m);

                    tr2.Freeze();
                    points2.Freeze();
                    mesh = new MeshGeometry3D
                        {
                            Positions = points2,
                            TriangleIndices = tr2
                        };
                    mesh.Freeze();
                    m = new GeometryModel3D(mesh, _matTip) { BackMaterial = _matTip };
                    m.Freeze();
                    _models.Add(m);

                    tr3.Freeze();
                    points3.Freeze();
                    mesh = new MeshGeometry3D
                    {
                        Positions = points3,
                        TriangleIndices = tr3
                    };
                    mesh.Freeze();
                    m = new GeometryModel3D(mesh, _matArrow) { BackMaterial = _matArrow };
                    m.Freeze();
                    _models.Add(m);

                    // The fill buffers are filled and flushed only when background filling is on.
                    if (_withBackgroundColorFilling)
                    {
                        tr4.Freeze();
                        points4.Freeze();
                        mesh = new MeshGeometry3D
                                   {
                                       Positions = points4,
                                       TriangleIndices = tr4
                                   };
                        mesh.Freeze();
                        m = new GeometryModel3D(mesh, _matBack) {BackMaterial = _matBack};
                        m.Freeze();
                        _models.Add(m);
                    }

                    points = new Point3DCollection(20000);
                    tr = new Int32Collection(60000);

                    points2 = new Point3DCollection(12500);
                    tr2 = new Int32Collection(45000);

                    points3 = new Point3DCollection(10000);
                    tr3 = new Int32Collection(45000);

                    if (_withBackgroundColorFilling)
                    {
                        points4 = new Point3DCollection(5000);
                        tr4 = new Int32Collection(7500);
                    }
                }

                // a points from the pair's second point back toward its first; if the first pair
                // is degenerate, the second pair's direction is used. Both arrows of the group are
                // built along this same a.
                a = _linesPoints[i*4] - _linesPoints[i*4 + 1];
                if (a.LengthSquared == 0)
                {
                    a = _linesPoints[i*4 + 2] - _linesPoints[i*4 + 3];
                }
                dl = a.Length;
                a.Normalize();
                // Example: pair (0,0,10)→(0,0,0), ratio 0.1, ScaleX 2. Then a = (0,0,1), dl = 10,
                // size = 0.2, offset2 = 1 and offset = 1.25, so the tip base sits at z = 1.25 with
                // its apex at the origin.
                size = _ratio*_scale.ScaleX;
                offset2 = size*5;
                offset = dl/8;

                // b and c form an orthogonal frame with a; for a = (0,0,1), b = (1,0,0) and c =
                // a×b = (0,1,0).
                b = FindPerpendicular(a);
                c = Vector3D.CrossProduct(a, b);

                b.Normalize();
                c.Normalize();

                // ±d and ±e are the shaft's corner offsets, a square around the axis whose corners
                // lie size·√2 from it.
                d = (b + c)*size;
                e = (b - c)*size;

                // h = 0 draws the arrow for points 0→1 of the group, h = 1 the arrow for points
                // 2→3; kk is the start point and jm the tip point.
                for (int h = 0; h < 2; h++)
                {
                    t2 = points2.Count;
                    t1 = points.Count;

                    kk = jj = i*4 + h*2;
                    jm = ++jj;

                    // Vertices 0–3 form the square at the start point and 4–7 the same square at
                    // the tip base p; going around the ring, their order is 0, 2, 1, 3.
                    points.Add(_linesPoints[kk] + d);
                    points.Add(_linesPoints[kk] - d);
                    points.Add(_linesPoints[kk] + e);
                    points.Add(_linesPoints[kk] - e);

                    p = _linesPoints[jm] + a * offset;
                    points.Add(p + d);
                    points.Add(p - d);
                    points.Add(p + e);
                    points.Add(p - e);

                    // Tip base corners at ±offset2 along b and c around p, followed by the apex at
                    // the pair's end point as local index 4.
                    points2.Add(p + b * offset2);
                    points2.Add(p + b * -offset2);
                    points2.Add(p + c * offset2);
                    points2.Add(p + c * -offset2);
                    points2.Add(_linesPoints[jm]);

                    // Eight triangles form the four side faces of the shaft; both ends stay open.
                    tr.Add(t1 + 0);
                    tr.Add(t1 + 4);
                    tr.Add(t1 + 6);

                    tr.Add(t1 + 6);
                    tr.Add(t1 + 2);
                    tr.Add(t1 + 0);

                    tr.Add(t1 + 2);
                    tr.Add(t1 + 6);
                    tr.Add(t1 + 5);

                    tr.Add(t1 + 5);
                    tr.Add(t1 + 1);
                    tr.Add(t1 + 2);

                    tr.Add(t1 + 1);
                    tr.Add(t1 + 5);
                    tr.Add(t1 + 7);

                    tr.Add(t1 + 7);
                    tr.Add(t1 + 3);
                    tr.Add(t1 + 1);

                    tr.Add(t1 + 3);
                    tr.Add(t1 + 7);
                    tr.Add(t1 + 4);

                    tr.Add(t1 + 4);
                    tr.Add(t1 + 0);
                    tr.Add(t1 + 3);

                    // Two triangles close the tip's square base, and four join its edges to the
                    // apex.
                    tr2.Add(t2 + 0);
                    tr2.Add(t2 + 3);
                    tr2.Add(t2 + 1);

                    tr2.Add(t2 + 1);
                    tr2.Add(t2 + 2);
                    tr2.Add(t2 + 0);

                    tr2.Add(t2 + 0);
                    tr2.Add(t2 + 4);
                    tr2.Add(t2 + 3);

                    tr2.Add(t2 + 3);
                    tr2.Add(t2 + 4);
                    tr2.Add(t2 + 1);

                    tr2.Add(t2 + 1);
                    tr2.Add(t2 + 4);
                    tr2.Add(t2 + 2);

                    tr2.Add(t2 + 2);
                    tr2.Add(t2 + 4);
                    tr2.Add(t2 + 0);
                }
                // kk and jj index the start squares of the two shafts just added, 16 and 8
                // vertices back; mindist is the distance between the group's two start points.
                t3 = points3.Count;
                kk = points.Count - 16;
                jj = points.Count - 8;
                mindist = Point3D.Subtract(_linesPoints[i*4], _linesPoints[i * 4 + 2]).Length;

                // Each test measures a corner of the first start square against a corner of the
                // second. Depending on whether that distance exceeds mindist, it picks two corners
                // of each square; those four corners and their copies moved by a·size become the
                // eight vertices of the bar joining the shafts.
                if (Point3D.Subtract(points[kk], points[jj + 1]).Length > mindist)
                {
                    if (Point3D.Subtract(points[kk+3], points[jj + 2]).Length > mindist)
                    {
                        points3.Add(points[kk]);
                        points3.Add(points[kk + 3]);
                        points3.Add(points[kk] + a*size);
                        points3.Add(points[kk + 3] + a*size);

                        points3.Add(points[jj + 2]);
                        points3.Add(points[jj + 1]);
                        points3.Add(points[jj + 2] + a*size);
                        points3.Add(points[jj + 1] + a*size);
                    }
                    else
                    {
                        points3.Add(points[kk + 2]);
                        points3.Add(points[kk + 0]);
                        points3.Add(points[kk + 2] + a * size);
                        points3.Add(points[kk + 0] + a * size);

                        points3.Add(points[jj + 1]);
                        points3.Add(points[jj + 3]);
                        points3.Add(points[jj + 1] + a * size);
                        points3.Add(points[jj + 3] + a * size);
                    }
                }
                else
                {
                    if (Point3D.Subtract(points[kk+3], points[jj + 2]).Length > mindist)
                    {
                        points3.Add(points[kk + 3]);
                        points3.Add(points[kk + 1]);
                        points3.Add(points[kk + 3] + a * size);
                        points3.Add(points[kk + 1] + a * size);

                        points3.Add(points[jj + 0]);
                        points3.Add(points[jj + 2]);
                        points3.Add(points[jj + 0] + a * size);
                        points3.Add(points[jj + 2] + a * size);
                    }
                    else
                    {
                        points3.Add(points[kk + 1]);
                        points3.Add(points[kk + 2]);
                        points3.Add(points[kk + 1] + a * size);
                        points3.Add(points[kk + 2] + a * size);

                        points3.Add(points[jj + 3]);
                        points3.Add(points[jj + 0]);
                        points3.Add(points[jj + 3] + a * size);
                        points3.Add(points[jj + 0] + a * size);
                    }
                }

                // Twelve triangles enclose the eight bar vertices as a closed box: end faces
                // 0-1-2-3 and 4-5-6-7, then four sides.
                tr3.Add(t3 + 0);
                tr3.Add(t3 + 2);
                tr3.Add(t3 + 3);

                tr3.Add(t3 + 3);
                tr3.Add(t3 + 1);
                tr3.Add(t3 + 0);

                tr3.Add(t3 + 4);
                tr3.Add(t3 + 6);
                tr3.Add(t3 + 7);

                tr3.Add(t3 + 7);
                tr3.Add(t3 + 5);
                tr3.Add(t3 + 4);

                tr3.Add(t3 + 0);
                tr3.Add(t3 + 4);
                tr3.Add(t3 + 6);

                tr3.Add(t3 + 6);
                tr3.Add(t3 + 2);
                tr3.Add(t3 + 0);

                tr3.Add(t3 + 2);
                tr3.Add(t3 + 6);
                tr3.Add(t3 + 7);

                tr3.Add(t3 + 7);
                tr3.Add(t3 + 3);
                tr3.Add(t3 + 2);

                tr3.Add(t3 + 1);
                tr3.Add(t3 + 5);
                tr3.Add(t3 + 7);

                tr3.Add(t3 + 7);
                tr3.Add(t3 + 3);
                tr3.Add(t3 + 1);

                tr3.Add(t3  + 0);
                tr3.Add(t3 + 4);
                tr3.Add(t3 + 5);

                tr3.Add(t3 + 5);
                tr3.Add(t3 + 1);
                tr3.Add(t3 + 0);

                if (_withBackgroundColorFilling)
                {
                    t4 = points4.Count;
                    // The triangles 0-1-3 and 3-2-0 assume the four points run around the quad in
                    // the order 0, 1, 3, 2.
                    points4.Add(_linesPoints[i * 4]);
                    points4.Add(_linesPoints[i * 4 + 1]);
                    points4.Add(_linesPoints[i * 4 + 2]);
                    points4.Add(_linesPoints[i * 4 + 3]);

                    tr4.Add(t4);
                    tr4.Add(t4 + 1);
                    tr4.Add(t4 + 3);

                    tr4.Add(t4 + 3);
                    tr4.Add(t4 + 2);
                    tr4.Add(t4);
                }
            }

            // Flushes the last partial chunk; when no group remains, _models stays empty and
            // Content becomes an empty group.
            if (points.Count > 0)
            {
                tr.Freeze();
                points.Freeze();
                MeshGeometry3D mesh = new MeshGeometry3D
                {
                    Positions = points,
                    TriangleIndices = tr
                };
                mesh.Freeze();
                GeometryModel3D m = new GeometryModel3D(mesh, _matArrow) { BackMaterial = _matArrow };
                m.Freeze();
                _models.Add(m);

                tr2.Freeze();
                points2.Freeze();
                mesh = new MeshGeometry3D
                {
                    Positions = points2,
                    TriangleIndices = tr2
                };
                mesh.Freeze();
                m = new GeometryModel3D(mesh, _matTip) { BackMaterial = _matTip };
                m.Freeze();
                _models.Add(m);

                tr3.Freeze();
                points3.Freeze();
                mesh = new MeshGeometry3D
                {
                    Positions = points3,
                    TriangleIndices = tr3,
                };
                mesh.Freeze();
                m = new GeometryModel3D(mesh, _matArrow) { BackMaterial = _matArrow };
                m.Freeze();
                _models.Add(m);

                if (_withBackgroundColorFilling)
                {
                    tr4.Freeze();
                    points4.Freeze();
                    mesh = new MeshGeometry3D
                    {
                        Positions = points4,
                        TriangleIndices = tr4
                    };
                    mesh.Freeze();
                    m = new GeometryModel3D(mesh, _matBack) { BackMaterial = _matBack };
                    m.Freeze();
                    _models.Add(m);
                }
            }

            // The next Compute must create new instances because this collection and group are now
            // frozen.
            _models.Freeze();
            _model.Children = _models;
            _model.Freeze();
            Content = _model;
        }

        #endregion Methods
    }
}
