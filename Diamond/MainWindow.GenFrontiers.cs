/*
 * Turns the frontier numbers stored on each visible solid into display geometry, grouped by
 * frontier so that each frontier gets its own colour. In two dimensions each tagged element edge
 * becomes a line segment. In three dimensions each tagged element face becomes one or two
 * triangles. Every tagged edge or face also yields a text label carrying its frontier number.
 * GenFrontiers reads the window's mesh state (Solids, ListNodes, ListFrontiers, ColorFrontiers,
 * NDim) together with the camera and viewport, and writes the result into the ModelVisual3D it
 * receives, while ScrambledEquals is a separate static helper that compares two sequences as
 * multisets, ignoring order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using OxyPlot;
using OxyPlot.Series;
using OxyPlot.Wpf;
using Diamond.Common;
using Diamond.Common.Entities;
using Diamond.Library;
using HelixToolkit.Wpf;
using System.Windows.Media.Media3D;
using ToggleButton = System.Windows.Controls.Primitives.ToggleButton;
using Xceed.Wpf.Toolkit;
using OxyPlot.Annotations;
using OxyPlot.Axes;
using Diamond.Common.Models;
using System.Windows.Threading;
using OxyPlot.Legends;
using LineSeries = OxyPlot.Series.LineSeries;
using OxyColors = OxyPlot.OxyColors;
using ThicknessOx = OxyPlot.OxyThickness;
using Diamond.Viewport3DExt;

namespace Diamond
{
    /// <summary>
    /// Logique d'interaction pour MainWindow.xaml
    /// </summary>
    public partial class MainWindow 
    {
        /// <summary>
        /// Adds to modFrontiers one LineGroupVisual3D for each frontier that has segments and a
        /// single text group holding all labels, and sets a Model3DGroup as its Content when any
        /// faces were collected. The work runs in three passes: allocate per-frontier buffers, walk
        /// every visible solid to sort its tagged edges or faces into those buffers, then turn each
        /// non-empty buffer into a visual. No existing children of modFrontiers are removed here.
        /// </summary>
        private void GenFrontiers(ref ModelVisual3D modFrontiers)
        {
            // Variables
            double FLThickd = Convert.ToDouble(FrontiersLineThick);
            // Nothing is added when there are no solids or no frontiers defined; the thickness
            // conversion above runs in either case.
            if (NbSolids > 0 && ListFrontiers.Count > 0)
            {
                curView.Vp.GetTotalTransform2().Invert();
                // vv is perpendicular to both the camera up direction and the reversed look
                // direction, so together with vw it spans the plane facing the camera; both are
                // passed to the label group at the end.
                var vv = Vector3D.CrossProduct(Camera.UpDirection, -Camera.LookDirection);
                var vw = Camera.UpDirection;
                // Every buffer array below is indexed by frontier number minus one, so every
                // FrontierK value on a solid must lie in 1..nf, otherwise the array access throws.
                int nf = ListFrontiers.Count;
                Color cw;
                System.Windows.Media.Media3D.Material material;
                // A capacity of six labels per solid matches the largest case below, a hexahedron
                // with all six faces tagged; it is only a sizing hint.
                List<TextModel3D> tm = new List<TextModel3D>(6 * NbSolids);
                Model3DGroup fol = new Model3DGroup();
                // pt holds 2D segment endpoints as consecutive pairs, p and si hold 3D vertex
                // positions and triangle indices, and gm holds the model that will own p and si;
                // each array has one slot per frontier.
                List<Point3D>[] pt = new List<Point3D>[nf];
                Point3DCollection[] p = new Point3DCollection[nf];
                Int32Collection[] si = new Int32Collection[nf];
                GeometryModel3D[] gm = new GeometryModel3D[nf];

                // Etablir les lignes des frontieres
                for (int i = 0; i < nf; i++)
                {
                    // Geometrie
                    cw = i < ColorFrontiers.Count() ? ColorFrontiers[i] : ColorFrontiers.Last();
                    // cw is taken from ColorFrontiers by index and falls back to the last entry
                    // when there are fewer colours than frontiers. Freezing makes the material
                    // read-only before it is attached to gm below.
                    material = new DiffuseMaterial(new SolidColorBrush(cw));
                    material.Freeze();
                    // Capacities assume at most four edges per solid with two points each in 2D,
                    // and six faces of four vertices with six indices each in 3D.
                    pt[i] = new List<Point3D>(NbSolids * 4 * 2);
                    p[i] = new Point3DCollection(NbSolids * 6 * 4);
                    si[i] = new Int32Collection(NbSolids * 6 * 6);
                    // Setting BackMaterial as well keeps faces coloured from both sides, whatever
                    // winding order a face was emitted with.
                    gm[i] = new GeometryModel3D()
                    {
                        Material = material,
                        BackMaterial = material,
                    };
                }
                // Second pass: each visible solid adds its tagged edges or faces to the buffer of
                // its frontier; hidden solids contribute nothing, not even labels.
                for (int i = 0; i < NbSolids; i++)
                {
                    var sol = Solids[i];
                    if (sol.Visible == false)
                        continue;
                    var s = sol;
                    int n;
                    // In 2D a solid is a triangle when Node4 is -1 and a quadrilateral otherwise;
                    // FrontierK tags the K-th edge, and 0 means that edge lies on no frontier.
                    if (NDim == 2)
                    {
                        // Triangle edges are 1 = Node1-Node2, 2 = Node2-Node3 and 3 = Node3-Node1,
                        // which closes the loop.
                        if (s.Node4 == -1)
                        {
                            if (s.Frontier1 != 0)
                            {
                                // Two points are appended per edge so that pt[n] stays a flat list
                                // of segment pairs. The label shows the frontier number n+1 at
                                // MathLib.Center of the edge's end nodes. Example: Frontier1 = 3
                                // puts the segment in pt[2] and labels it "3".
                                n = s.Frontier1 - 1;
                                pt[n].Add(ListNodes[s.Node1]);
                                pt[n].Add(ListNodes[s.Node2]);
                                tm.Add(new TextModel3D((n + 1).ToString(),
                                    MathLib.Center(ListNodes[s.Node2], ListNodes[s.Node1])));
                            }
                            if (s.Frontier2 != 0)
                            {
                                n = s.Frontier2 - 1;
                                pt[n].Add(ListNodes[s.Node2]);
                                pt[n].Add(ListNodes[s.Node3]);
                                tm.Add(new TextModel3D((n + 1).ToString(),
                                    MathLib.Center(ListNodes[s.Node3], ListNodes[s.Node2])));
                            }
                            if (s.Frontier3 != 0)
                            {
                                n = s.Frontier3 - 1;
                                pt[n].Add(ListNodes[s.Node3]);
                                pt[n].Add(ListNodes[s.Node1]);
                                tm.Add(new TextModel3D((n + 1).ToString(),
                                    MathLib.Center(ListNodes[s.Node1], ListNodes[s.Node3])));
                            }
                        }
                        else
                        {
                            // Quadrilateral edges run 1-2, 2-3, 3-4 and 4-1, each handled exactly
                            // like the triangle edges above.
                            if (s.Frontier1 != 0)
                            {
                                n = s.Frontier1 - 1;
                                pt[n].Add(ListNodes[s.Node1]);
                                pt[n].Add(ListNodes[s.Node2]);
                                tm.Add(new TextModel3D((n + 1).ToString(),
                                    MathLib.Center(ListNodes[s.Node2], ListNodes[s.Node1])));
                            }
                            if (s.Frontier2 != 0)
                            {
                                n = s.Frontier2 - 1;
                                pt[n].Add(ListNodes[s.Node2]);
                                pt[n].Add(ListNodes[s.Node3]);
                                tm.Add(new TextModel3D((n + 1).ToString(),
                                    MathLib.Center(ListNodes[s.Node3], ListNodes[s.Node2])));
                            }
                            if (s.Frontier3 != 0)
                            {
                                n = s.Frontier3 - 1;
                                pt[n].Add(ListNodes[s.Node3]);
                                pt[n].Add(ListNodes[s.Node4]);
                                tm.Add(new TextModel3D((n + 1).ToString(),
                                    MathLib.Center(ListNodes[s.Node4], ListNodes[s.Node3])));
                            }
                            if (s.Frontier4 != 0)
                            {
                                n = s.Frontier4 - 1;
                                pt[n].Add(ListNodes[s.Node4]);
                                pt[n].Add(ListNodes[s.Node1]);
                                tm.Add(new TextModel3D((n + 1).ToString(),
                                    MathLib.Center(ListNodes[s.Node1], ListNodes[s.Node4])));
                            }
                        }
                    }
                    else
                    {
                        // sid is the vertex count of the target frontier buffer before a face is
                        // appended, so the indices written refer to that face's own freshly added
                        // copies; vertices are never shared between faces or between solids.
                        int sid;
                        // Node5 of -1 marks a four-node solid. Its faces are (1,2,3), (1,3,4),
                        // (1,4,2) and (2,4,3), and each is emitted as one triangle.
                        if (s.Node5 == -1)
                        {
                            if (s.Frontier1 != 0)
                            {
                                n = s.Frontier1 - 1;
                                sid = p[n].Count;
                                p[n].Add(ListNodes[s.Node1]);
                                p[n].Add(ListNodes[s.Node2]);
                                p[n].Add(ListNodes[s.Node3]);
                                si[n].Add(sid);
                                si[n].Add(sid + 1);
                                si[n].Add(sid + 2);
                                // The label anchor is the centroid: the three corner positions are
                                // summed as vectors and divided by 3.
                                tm.Add(new TextModel3D((n + 1).ToString(),
                                    (Point3D)(((Vector3D)ListNodes[s.Node1] + (Vector3D)ListNodes[s.Node2] +
                                    (Vector3D)ListNodes[s.Node3]) / 3.0)));
                            }
                            if (s.Frontier2 != 0)
                            {
                                n = s.Frontier2 - 1;
                                sid = p[n].Count;
                                p[n].Add(ListNodes[s.Node1]);
                                p[n].Add(ListNodes[s.Node3]);
                                p[n].Add(ListNodes[s.Node4]);
                                si[n].Add(sid);
                                si[n].Add(sid + 1);
                                si[n].Add(sid + 2);
                                tm.Add(new TextModel3D((n + 1).ToString(),
                                    (Point3D)(((Vector3D)ListNodes[s.Node1] + (Vector3D)ListNodes[s.Node3] +
                                    (Vector3D)ListNodes[s.Node4]) / 3.0)));
                            }
                            if (s.Frontier3 != 0)
                            {
                                n = s.Frontier3 - 1;
                                sid = p[n].Count;
                                p[n].Add(ListNodes[s.Node1]);
                                p[n].Add(ListNodes[s.Node4]);
                                p[n].Add(ListNodes[s.Node2]);
                                si[n].Add(sid);
                                si[n].Add(sid + 1);
                                si[n].Add(sid + 2);
                                tm.Add(new TextModel3D((n + 1).ToString(),
                                    (Point3D)(((Vector3D)ListNodes[s.Node1] + (Vector3D)ListNodes[s.Node4] +
                                    (Vector3D)ListNodes[s.Node2]) / 3.0)));
                            }
                            if (s.Frontier4 != 0)
                            {
                                n = s.Frontier4 - 1;
                                sid = p[n].Count;
                                p[n].Add(ListNodes[s.Node2]);
                                p[n].Add(ListNodes[s.Node4]);
                                p[n].Add(ListNodes[s.Node3]);
                                si[n].Add(sid);
                                si[n].Add(sid + 1);
                                si[n].Add(sid + 2);
                                tm.Add(new TextModel3D((n + 1).ToString(),
                                    (Point3D)(((Vector3D)ListNodes[s.Node2] + (Vector3D)ListNodes[s.Node4] +
                                    (Vector3D)ListNodes[s.Node3]) / 3.0)));
                            }
                        }
                        else
                        {
                            // Node7 of -1 marks a six-node solid. Faces 1 to 3 are quadrilaterals
                            // (1,4,6,3), (3,6,5,2) and (2,5,4,1), and faces 4 and 5 are triangles
                            // (1,3,2) and (4,6,5). Every other solid with Node5 set goes to the
                            // eight-node branch.
                            if (s.Node7 == -1)
                            {
                                if (s.Frontier1 != 0)
                                {
                                    n = s.Frontier1 - 1;
                                    sid = p[n].Count;
                                    p[n].Add(ListNodes[s.Node1]);
                                    p[n].Add(ListNodes[s.Node4]);
                                    p[n].Add(ListNodes[s.Node6]);
                                    p[n].Add(ListNodes[s.Node3]);
                                    // A quadrilateral is split along its sid to sid+2 diagonal
                                    // into triangles (sid, sid+1, sid+2) and (sid+2, sid+3, sid).
                                    // Example: with 12 positions already in p[n], the indices
                                    // added are 12, 13, 14, 14, 15, 12.
                                    si[n].Add(sid);
                                    si[n].Add(sid + 1);
                                    si[n].Add(sid + 2);
                                    si[n].Add(sid + 2);
                                    si[n].Add(sid + 3);
                                    si[n].Add(sid);
                                    // Quadrilateral labels sit at the plain average of the four
                                    // corner positions.
                                    tm.Add(new TextModel3D((n + 1).ToString(),
                                        (Point3D)(((Vector3D)ListNodes[s.Node1] + (Vector3D)ListNodes[s.Node4] +
                                        (Vector3D)ListNodes[s.Node6] + (Vector3D)ListNodes[s.Node3]) / 4.0)));
                                }
                                if (s.Frontier2 != 0)
                                {
                                    n = s.Frontier2 - 1;
                                    sid = p[n].Count;
                                    p[n].Add(ListNodes[s.Node3]);
                                    p[n].Add(ListNodes[s.Node6]);
                                    p[n].Add(ListNodes[s.Node5]);
                                    p[n].Add(ListNodes[s.Node2]);
                                    si[n].Add(sid);
                                    si[n].Add(sid + 1);
                                    si[n].Add(sid + 2);
                                    si[n].Add(sid + 2);
                                    si[n].Add(sid + 3);
                                    si[n].Add(sid);
                                    tm.Add(new TextModel3D((n + 1).ToString(),
                                        (Point3D)(((Vector3D)ListNodes[s.Node3] + (Vector3D)ListNodes[s.Node6] +
                                        (Vector3D)ListNodes[s.Node5] + (Vector3D)ListNodes[s.Node2]) / 4.0)));
                                }
                                if (s.Frontier3 != 0)
                                {
                                    n = s.Frontier3 - 1;
                                    sid = p[n].Count;
                                    p[n].Add(ListNodes[s.Node2]);
                                    p[n].Add(ListNodes[s.Node5]);
                                    p[n].Add(ListNodes[s.Node4]);
                                    p[n].Add(ListNodes[s.Node1]);
                                    si[n].Add(sid);
                                    si[n].Add(sid + 1);
                                    si[n].Add(sid + 2);
                                    si[n].Add(sid + 2);
                                    si[n].Add(sid + 3);
                                    si[n].Add(sid);
                                    tm.Add(new TextModel3D((n + 1).ToString(),
                                        (Point3D)(((Vector3D)ListNodes[s.Node2] + (Vector3D)ListNodes[s.Node5] +
                                        (Vector3D)ListNodes[s.Node4] + (Vector3D)ListNodes[s.Node1]) / 4.0)));
                                }
                                if (s.Frontier4 != 0)
                                {
                                    n = s.Frontier4 - 1;
                                    sid = p[n].Count;
                                    p[n].Add(ListNodes[s.Node1]);
                                    p[n].Add(ListNodes[s.Node3]);
                                    p[n].Add(ListNodes[s.Node2]);
                                    // Triangular faces add one triangle of three indices, like the
                                    // four-node faces.
                                    si[n].Add(sid);
                                    si[n].Add(sid + 1);
                                    si[n].Add(sid + 2);
                                    tm.Add(new TextModel3D((n + 1).ToString(),
                                        (Point3D)(((Vector3D)ListNodes[s.Node1] + (Vector3D)ListNodes[s.Node3] +
                                        (Vector3D)ListNodes[s.Node2]) / 3.0)));
                                }
                                if (s.Frontier5 != 0)
                                {
                                    n = s.Frontier5 - 1;
                                    sid = p[n].Count;
                                    p[n].Add(ListNodes[s.Node4]);
                                    p[n].Add(ListNodes[s.Node6]);
                                    p[n].Add(ListNodes[s.Node5]);
                                    si[n].Add(sid);
                                    si[n].Add(sid + 1);
                                    si[n].Add(sid + 2);
                                    tm.Add(new TextModel3D((n + 1).ToString(),
                                        (Point3D)(((Vector3D)ListNodes[s.Node4] + (Vector3D)ListNodes[s.Node6] +
                                        (Vector3D)ListNodes[s.Node5]) / 3.0)));
                                }
                            }
                            else
                            {
                                // Eight-node solid: six quadrilateral faces (1,5,8,4), (4,8,7,3),
                                // (3,7,6,2), (2,6,5,1), (1,4,3,2) and (8,5,6,7), each split into
                                // two triangles as above.
                                if (s.Frontier1 != 0)
                                {
                                    n = s.Frontier1 - 1;
                                    sid = p[n].Count;
                                    p[n].Add(ListNodes[s.Node1]);
                                    p[n].Add(ListNodes[s.Node5]);
                                    p[n].Add(ListNodes[s.Node8]);
                                    p[n].Add(ListNodes[s.Node4]);
                                    si[n].Add(sid);
                                    si[n].Add(sid + 1);
                                    si[n].Add(sid + 2);
                                    si[n].Add(sid + 2);
                                    si[n].Add(sid + 3);
                                    si[n].Add(sid);
                                    tm.Add(new TextModel3D((n + 1).ToString(),
                                        (Point3D)(((Vector3D)ListNodes[s.Node1] + (Vector3D)ListNodes[s.Node5] +
                                        (Vector3D)ListNodes[s.Node8] + (Vector3D)ListNodes[s.Node4]) / 4.0)));
                                }
                                if (s.Frontier2 != 0)
                                {
                                    n = s.Frontier2 - 1;
                                    sid = p[n].Count;
                                    p[n].Add(ListNodes[s.Node4]);
                                    p[n].Add(ListNodes[s.Node8]);
                                    p[n].Add(ListNodes[s.Node7]);
                                    p[n].Add(ListNodes[s.Node3]);
                                    si[n].Add(sid);
                                    si[n].Add(sid + 1);
                                    si[n].Add(sid + 2);
                                    si[n].Add(sid + 2);
                                    si[n].Add(sid + 3);
                                    si[n].Add(sid);
                                    tm.Add(new TextModel3D((n + 1).ToString(),
                                        (Point3D)(((Vector3D)ListNodes[s.Node4] + (Vector3D)ListNodes[s.Node8] +
                                        (Vector3D)ListNodes[s.Node7] + (Vector3D)ListNodes[s.Node3]) / 4.0)));
                                }
                                if (s.Frontier3 != 0)
                                {
                                    n = s.Frontier3 - 1;
                                    sid = p[n].Count;
                                    p[n].Add(ListNodes[s.Node3]);
                                    p[n].Add(ListNodes[s.Node7]);
                                    p[n].Add(ListNodes[s.Node6]);
                                    p[n].Add(ListNodes[s.Node2]);
                                    si[n].Add(sid);
                                    si[n].Add(sid + 1);
                                    si[n].Add(sid + 2);
                                    si[n].Add(sid + 2);
                                    si[n].Add(sid + 3);
                                    si[n].Add(sid);
                                    tm.Add(new TextModel3D((n + 1).ToString(),
                                        (Point3D)(((Vector3D)ListNodes[s.Node3] + (Vector3D)ListNodes[s.Node7] +
                                        (Vector3D)ListNodes[s.Node6] + (Vector3D)ListNodes[s.Node2]) / 4.0)));
                                }
                                if (s.Frontier4 != 0)
                                {
                                    n = s.Frontier4 - 1;
                                    sid = p[n].Count;
                                    p[n].Add(ListNodes[s.Node2]);
                                    p[n].Add(ListNodes[s.Node6]);
                                    p[n].Add(ListNodes[s.Node5]);
                                    p[n].Add(ListNodes[s.Node1]);
                                    si[n].Add(sid);
                                    si[n].Add(sid + 1);
                                    si[n].Add(sid + 2);
                                    si[n].Add(sid + 2);
                                    si[n].Add(sid + 3);
                                    si[n].Add(sid);
                                    tm.Add(new TextModel3D((n + 1).ToString(),
                                        (Point3D)(((Vector3D)ListNodes[s.Node2] + (Vector3D)ListNodes[s.Node6] +
                                        (Vector3D)ListNodes[s.Node5] + (Vector3D)ListNodes[s.Node1]) / 4.0)));
                                }
                                if (s.Frontier5 != 0)
                                {
                                    n = s.Frontier5 - 1;
                                    sid = p[n].Count;
                                    p[n].Add(ListNodes[s.Node1]);
                                    p[n].Add(ListNodes[s.Node4]);
                                    p[n].Add(ListNodes[s.Node3]);
                                    p[n].Add(ListNodes[s.Node2]);
                                    si[n].Add(sid);
                                    si[n].Add(sid + 1);
                                    si[n].Add(sid + 2);
                                    si[n].Add(sid + 2);
                                    si[n].Add(sid + 3);
                                    si[n].Add(sid);
                                    tm.Add(new TextModel3D((n + 1).ToString(),
                                        (Point3D)(((Vector3D)ListNodes[s.Node1] + (Vector3D)ListNodes[s.Node4] +
                                        (Vector3D)ListNodes[s.Node3] + (Vector3D)ListNodes[s.Node2]) / 4.0)));
                                }
                                if (s.Frontier6 != 0)
                                {
                                    n = s.Frontier6 - 1;
                                    sid = p[n].Count;
                                    p[n].Add(ListNodes[s.Node8]);
                                    p[n].Add(ListNodes[s.Node5]);
                                    p[n].Add(ListNodes[s.Node6]);
                                    p[n].Add(ListNodes[s.Node7]);
                                    si[n].Add(sid);
                                    si[n].Add(sid + 1);
                                    si[n].Add(sid + 2);
                                    si[n].Add(sid + 2);
                                    si[n].Add(sid + 3);
                                    si[n].Add(sid);
                                    tm.Add(new TextModel3D((n + 1).ToString(),
                                        (Point3D)(((Vector3D)ListNodes[s.Node8] + (Vector3D)ListNodes[s.Node5] +
                                        (Vector3D)ListNodes[s.Node6] + (Vector3D)ListNodes[s.Node7]) / 4.0)));
                                }
                            }
                        }
                    }
                }
                // Third pass: visuals are built only for frontiers that collected something.
                // Within one call only pt or only p can be filled, because NDim decides which
                // buffers the solid loop writes.
                for (int i = 0; i < nf; i++)
                {
                    if (pt[i].Count > 0)
                    {
                        // Same colour rule as the first pass; for example, with three colours and
                        // five frontiers, frontiers 4 and 5 both use ColorFrontiers[2].
                        var cf = i < ColorFrontiers.Count() ? ColorFrontiers[i] : ColorFrontiers.Last();
                        // The alpha of 50 is overwritten below; only the RGB values of the
                        // frontier colour are kept.
                        Color cew = Color.FromArgb(50, 255, 255, 255);
                        cew.R = cf.R;
                        cew.G = cf.G;
                        cew.B = cf.B;
                        // FrontiersLineOpacity is read as a percentage: 40 gives 0.4 * 255 = 102
                        // as the line alpha.
                        cew.A = (byte)((Convert.ToDouble(FrontiersLineOpacity) / 100) * 255.0);
                        // The fourth argument is the reciprocal of the viewport's pixel diagonal:
                        // an 800 by 600 viewport gives 1 / 1000 = 0.001.
                        modFrontiers.Children.Add(new LineGroupVisual3D(pt[i], cew,
                        FLThickd, 1 / Math.Sqrt(curView.Vp.ActualWidth * curView.Vp.ActualWidth +
                        curView.Vp.ActualHeight * curView.Vp.ActualHeight), Scale, Rot,
                        Camera.LookDirection, null, TypeOfElement.None));
                    }
                    if (p[i].Count > 0)
                    {
                        // Geometry is assigned before Freeze because a frozen GeometryModel3D can
                        // no longer be modified. Models of frontiers without faces are neither
                        // frozen nor added.
                        gm[i].Geometry = new MeshGeometry3D()
                        {
                            Positions = p[i],
                            TriangleIndices = si[i],
                        };
                        gm[i].Freeze();
                        fol.Children.Add(gm[i]);
                    }
                }
                // Labels from all frontiers go into one black text group, centred on their anchors
                // and using the same 1/diagonal factor as the lines. The group is added even when
                // no label was collected.
                Diamond.Common.Models.TextGroupVisual3D ttf = new Diamond.Common.Models.TextGroupVisual3D(tm, PlotFont.Name,
                    PlotFont.Size, Colors.Black, vv, vw, 1 / Math.Sqrt(curView.Vp.ActualWidth *
                    curView.Vp.ActualWidth + curView.Vp.ActualHeight * curView.Vp.ActualHeight),
                    System.Windows.HorizontalAlignment.Center, System.Windows.VerticalAlignment.Center, Rot, Scale);
                modFrontiers.Children.Add(ttf);
                // Content is set only when at least one frontier produced faces, so in 2D, or when
                // no face is tagged, Content keeps whatever it already held.
                if (fol.Children.Count > 0)
                    modFrontiers.Content = fol;
            }
        }

        /// <summary>
        /// Reports whether both sequences hold the same items with the same multiplicities, in any
        /// order, using T's default equality as the dictionary key. Example: [a, a, b] against [b,
        /// a, a] is true, [a, a] against [a] is false, and two empty sequences are true.
        /// </summary>
        public static bool ScrambledEquals<T>(IEnumerable<T> list1, IEnumerable<T> list2)
        {
            // Occurrence counts come from list1; ContainsKey throws on a null element.
            var cnt = new Dictionary<T, int>();
            foreach (var s in list1)
            {
                if (cnt.ContainsKey(s))
                    cnt[s]++;
                else
                    cnt.Add(s, 1);
            }
            // Each item of list2 consumes one count, and an item never seen in list1 ends the
            // check at once with false.
            foreach (var s in list2)
            {
                if (cnt.ContainsKey(s))
                    cnt[s]--;
                else
                    return false;
            }
            // A count left positive means list1 had an extra occurrence, and a negative count
            // means list2 repeated an item more often; either makes the result false.
            return cnt.Values.All(c => c == 0);
        }
    }
}
