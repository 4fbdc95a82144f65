/*
 * Builds the 3D display of voids and of beam relaxations from the mesh data held by the window:
 * nodes in ListNodes, elements in Solids and Beams, displacements in StepsDisp. GenVoids sorts
 * each visible element's edges (2D) or faces (3D) into one bucket per void, using the element's
 * VoidSurf numbers. It turns each bucket into a translucent line group or a triangle mesh, adds a
 * text label for every tagged edge or face, and writes everything into the ModelVisual3D passed by
 * reference. GenRelax groups visible beams by their relaxation number into coloured line groups,
 * optionally moved by the selected step's displacements, and returns them in a new ModelVisual3D.
 * Both read the viewport's current size and the camera, so their output matches the view at the
 * moment they are called.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Media3D;
using Microsoft.Win32;
using System.Windows.Controls;
using System.Windows.Shapes;
using Xceed.Wpf.Toolkit;
using System.Linq;
using System.Windows.Threading;
using Diamond.Library;
using Diamond.Common;
using Diamond.Viewport3DExt;
using Diamond.Common.Models;
using SharpAvi.Codecs;
using SharpAvi.Output;
using media = System.Windows.Media;
using Diamond.Common.Entities;

namespace Diamond
{
    /// <summary>
    /// Logique d'interaction pour MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        #region Functions

        /// <summary>
        /// Fills modVoids with one line visual per void holding 2D edges, one text group of labels,
        /// and, in 3D, a Model3DGroup of face meshes set as its Content. Element nodes are indices
        /// into ListNodes. Each VoidSurfN field is 0 when that edge or face is not on a void;
        /// otherwise it is the 1-based void number and must lie in 1..ListVoids.Count, because it
        /// indexes the per-void arrays.
        /// </summary>
        private void GenVoids(ref ModelVisual3D modVoids)
        {
            decimal LineThick = VoidsLineThick;
            // The line visual takes its thickness as a double, so the decimal setting is converted
            // once here for all voids.
            double dLineThick = Convert.ToDouble(LineThick);

            // With no solids or no voids nothing is added, and modVoids keeps whatever children
            // and content it already had.
            if (NbSolids > 0 && ListVoids.Count > 0)
            {
                //Materials and matrices
                curView.Vp.GetTotalTransform2().Invert();
                // Gives a vector perpendicular to both the camera's up and view directions. For
                // example, a camera looking along (0,0,-1) with up (0,1,0) gives (0,1,0) × (0,0,1)
                // = (1,0,0). Together with dUp it is handed to the label group at the end.
                Vector3D dLook = Vector3D.CrossProduct(Camera.UpDirection, -Camera.LookDirection);
                Vector3D dUp = Camera.UpDirection;

                //Labels
                List<TextModel3D> Texting = new List<TextModel3D>(6 * NbSolids);

                //Surface mesh
                int m_varrayEnd = ListVoids.Count;
                // Collects the GeometryModel3D of every void that received at least one face; it
                // becomes modVoids.Content only if it is non-empty.
                Model3DGroup MyModel3DGroup = new Model3DGroup();

                // The four arrays below are parallel buckets indexed by void number minus one, so
                // void 1 lives at index 0.
                List<Point3D>[] arrLines = new List<Point3D>[m_varrayEnd];
                Point3DCollection[] Positions = new Point3DCollection[m_varrayEnd];
                Int32Collection[] TriangleIndices = new Int32Collection[m_varrayEnd];
                GeometryModel3D[] GeomModels = new GeometryModel3D[m_varrayEnd];

                // One material built from the void colour is shared by every void's mesh, so all
                // voids are drawn in the same colour.
                media.Color CurrentColor = ColorVoid;

                //Set Material
                Material Mat = new DiffuseMaterial(new SolidColorBrush(CurrentColor));

                // The capacities are only starting sizes and the lists grow past them. They assume
                // up to 4 edges of 2 points each, up to 6 faces of 4 corners, and 6 indices (two
                // triangles) per face.
                for (int i = 0; i < m_varrayEnd; i++)
                {
                    arrLines[i] = new List<Point3D>(NbSolids * 4 * 2);

                    Positions[i] = new Point3DCollection(NbSolids * 6 * 4);
                    TriangleIndices[i] = new Int32Collection(NbSolids * 6 * 6);

                    // BackMaterial is set as well, so each face is drawn from either side. This
                    // means the vertex order chosen for a face below never makes it disappear.
                    GeomModels[i] = new GeometryModel3D() { Material = Mat, BackMaterial = Mat };
                }

                //define initial sets
                if (true)
                {
                    for (int x = 0; x < NbSolids; x++)
                    {
                        Solid element = Solids[x];

                        // Hidden elements contribute neither geometry nor labels.
                        if (!element.Visible) { continue; }

                        // In 2D, void boundaries are element edges drawn as lines. Otherwise they
                        // are element faces drawn as triangles; the 3D branch never touches
                        // arrLines, and the 2D branch never touches Positions.
                        if (NDim == 2)
                        {
                            // A Node4 of -1 marks a three-node element. Edge N runs from node N to
                            // the next node and wraps back to Node1, giving the edges 1-2, 2-3 and
                            // 3-1.
                            if (element.Node4 == -1)
                            {
                                //Tri
                                int val;
                                // Example: VoidSurf2 = 3 gives val = 2, so the edge Node2–Node3
                                // goes into arrLines[2] with the label "V3". Points are appended
                                // in pairs, one pair per edge, and each label is placed at
                                // MathLib.Center of that edge's two nodes.
                                if (element.VoidSurf1 != 0)
                                {
                                    val = element.VoidSurf1 - 1;

                                    arrLines[val].Add(ListNodes[element.Node1]);
                                    arrLines[val].Add(ListNodes[element.Node2]);

                                    Texting.Add(new TextModel3D("V" + (val + 1).ToString(), MathLib.Center(ListNodes[element.Node2], ListNodes[element.Node1])));
                                }
                                if (element.VoidSurf2 != 0)
                                {
                                    val = element.VoidSurf2 - 1;

                                    arrLines[val].Add(ListNodes[element.Node2]);
                                    arrLines[val].Add(ListNodes[element.Node3]);

                                    Texting.Add(new TextModel3D("V" + (val + 1).ToString(), MathLib.Center(ListNodes[element.Node3], ListNodes[element.Node2])));
                                }
                                if (element.VoidSurf3 != 0)
                                {
                                    val = element.VoidSurf3 - 1;

                                    arrLines[val].Add(ListNodes[element.Node3]);
                                    arrLines[val].Add(ListNodes[element.Node1]);

                                    Texting.Add(new TextModel3D("V" + (val + 1).ToString(), MathLib.Center(ListNodes[element.Node1], ListNodes[element.Node3])));
                                }
                            }
                            else
                            {
                                //Lines by element faces
                                int val;
                                // Four-node element: VoidSurf1..4 map to the edges 1-2, 2-3, 3-4
                                // and 4-1, with the same bucket and label rules as the three-node
                                // case.
                                if (element.VoidSurf1 != 0)
                                {
                                    val = element.VoidSurf1 - 1;

                                    arrLines[val].Add(ListNodes[element.Node1]);
                                    arrLines[val].Add(ListNodes[element.Node2]);

                                    Texting.Add(new TextModel3D("V" + (val + 1).ToString(), MathLib.Center(ListNodes[element.Node2], ListNodes[element.Node1])));
                                }
                                if (element.VoidSurf2 != 0)
                                {
                                    val = element.VoidSurf2 - 1;

                                    arrLines[val].Add(ListNodes[element.Node2]);
                                    arrLines[val].Add(ListNodes[element.Node3]);

                                    Texting.Add(new TextModel3D("V" + (val + 1).ToString(), MathLib.Center(ListNodes[element.Node3], ListNodes[element.Node2])));

                                }
                                if (element.VoidSurf3 != 0)
                                {
                                    val = element.VoidSurf3 - 1;

                                    arrLines[val].Add(ListNodes[element.Node3]);
                                    arrLines[val].Add(ListNodes[element.Node4]);

                                    Texting.Add(new TextModel3D("V" + (val + 1).ToString(), MathLib.Center(ListNodes[element.Node4], ListNodes[element.Node3])));
                                }
                                if (element.VoidSurf4 != 0)
                                {
                                    val = element.VoidSurf4 - 1;

                                    arrLines[val].Add(ListNodes[element.Node4]);
                                    arrLines[val].Add(ListNodes[element.Node1]);

                                    Texting.Add(new TextModel3D("V" + (val + 1).ToString(), MathLib.Center(ListNodes[element.Node1], ListNodes[element.Node4])));
                                }

                            }
                        }
                        else
                        {
                            // A Node5 of -1 in 3D marks a four-node element. Its faces 1..4 are
                            // (1,2,3), (1,3,4), (1,4,2) and (2,4,3).
                            if (element.Node5 == -1)
                            {
                                //Tetrahedral
                                int PosCount;

                                int val;

                                // Each face appends its own copies of its corners, so vertices are
                                // never shared between faces or elements. PosCount is read before
                                // the appends and becomes the base index. For example, with 6
                                // positions already in the bucket, the new triangle is 6,7,8.
                                if (element.VoidSurf1 != 0)
                                {
                                    val = element.VoidSurf1 - 1;

                                    PosCount = Positions[val].Count;

                                    Positions[val].Add(ListNodes[element.Node1]);
                                    Positions[val].Add(ListNodes[element.Node2]);
                                    Positions[val].Add(ListNodes[element.Node3]);

                                    TriangleIndices[val].Add((int)PosCount);
                                    TriangleIndices[val].Add((int)PosCount + 1);
                                    TriangleIndices[val].Add((int)PosCount + 2);

                                    // 3D labels carry only the void number, with no "V" prefix.
                                    // They sit at the mean of the face's corners; for example,
                                    // (0,0,0), (3,0,0) and (0,3,0) give (1,1,0).
                                    Texting.Add(new TextModel3D((val + 1).ToString(), (Point3D)(((Vector3D)ListNodes[element.Node1] + (Vector3D)ListNodes[element.Node2] + (Vector3D)ListNodes[element.Node3]) / 3d)));
                                }

                                if (element.VoidSurf2 != 0)
                                {
                                    val = element.VoidSurf2 - 1;

                                    PosCount = Positions[val].Count;

                                    Positions[val].Add(ListNodes[element.Node1]);

                                    Positions[val].Add(ListNodes[element.Node3]);
                                    Positions[val].Add(ListNodes[element.Node4]);

                                    TriangleIndices[val].Add((int)PosCount);
                                    TriangleIndices[val].Add((int)PosCount + 1);
                                    TriangleIndices[val].Add((int)PosCount + 2);

                                    Texting.Add(new TextModel3D((val + 1).ToString(), (Point3D)(((Vector3D)ListNodes[element.Node1] + (Vector3D)ListNodes[element.Node3] + (Vector3D)ListNodes[element.Node4]) / 3d)));
                                }


                                if (element.VoidSurf3 != 0)
                                {
                                    val = element.VoidSurf3 - 1;

                                    PosCount = Positions[val].Count;

                                    Positions[val].Add(ListNodes[element.Node1]);
                                    Positions[val].Add(ListNodes[element.Node4]);
                                    Positions[val].Add(ListNodes[element.Node2]);

                                    TriangleIndices[val].Add(PosCount);
                                    TriangleIndices[val].Add(PosCount + 1);
                                    TriangleIndices[val].Add(PosCount + 2);

                                    Texting.Add(new TextModel3D((val + 1).ToString(), (Point3D)(((Vector3D)ListNodes[element.Node1] + (Vector3D)ListNodes[element.Node4] + (Vector3D)ListNodes[element.Node2]) / 3d)));
                                }

                                if (element.VoidSurf4 != 0)
                                {
                                    val = element.VoidSurf4 - 1;

                                    PosCount = Positions[val].Count;

                                    Positions[val].Add(ListNodes[element.Node2]);
                                    Positions[val].Add(ListNodes[element.Node4]);
                                    Positions[val].Add(ListNodes[element.Node3]);

                                    TriangleIndices[val].Add(PosCount);
                                    TriangleIndices[val].Add(PosCount + 1);
                                    TriangleIndices[val].Add(PosCount + 2);

                                    Texting.Add(new TextModel3D((val + 1).ToString(), (Point3D)(((Vector3D)ListNodes[element.Node2] + (Vector3D)ListNodes[element.Node4] + (Vector3D)ListNodes[element.Node3]) / 3d)));
                                }
                            }
                            else
                            {
                                // With Node5 set but Node7 = -1, the element is handled as a
                                // six-node wedge. Faces 1–3 are the quadrilateral sides 1-4-6-3,
                                // 3-6-5-2 and 2-5-4-1. Faces 4–5 are the triangular ends 1-3-2 and
                                // 4-6-5.
                                if (element.Node7 == -1)
                                {
                                    //Prysm
                                    int PosCount;

                                    int val;

                                    // A quadrilateral face becomes two triangles split along the
                                    // diagonal from its first to its third corner: (p,p+1,p+2) and
                                    // (p+2,p+3,p). For example, with PosCount = 4 the indices are
                                    // 4,5,6 and 6,7,4.
                                    if (element.VoidSurf1 != 0)
                                    {
                                        val = element.VoidSurf1 - 1;

                                        PosCount = Positions[val].Count;

                                        Positions[val].Add(ListNodes[element.Node1]);
                                        Positions[val].Add(ListNodes[element.Node4]);
                                        Positions[val].Add(ListNodes[element.Node6]);
                                        Positions[val].Add(ListNodes[element.Node3]);

                                        TriangleIndices[val].Add((int)PosCount);
                                        TriangleIndices[val].Add((int)PosCount + 1);
                                        TriangleIndices[val].Add((int)PosCount + 2);

                                        TriangleIndices[val].Add((int)PosCount + 2);
                                        TriangleIndices[val].Add((int)PosCount + 3);
                                        TriangleIndices[val].Add((int)PosCount);

                                        // Four-corner faces divide the summed corners by 4, while
                                        // the triangular end faces below divide by 3.
                                        Texting.Add(new TextModel3D((val + 1).ToString(), (Point3D)(((Vector3D)ListNodes[element.Node1] + (Vector3D)ListNodes[element.Node4] + (Vector3D)ListNodes[element.Node6] + (Vector3D)ListNodes[element.Node3]) / 4d)));
                                    }

                                    if (element.VoidSurf2 != 0)
                                    {
                                        val = element.VoidSurf2 - 1;

                                        PosCount = Positions[val].Count;

                                        Positions[val].Add(ListNodes[element.Node3]);
                                        Positions[val].Add(ListNodes[element.Node6]);
                                        Positions[val].Add(ListNodes[element.Node5]);
                                        Positions[val].Add(ListNodes[element.Node2]);

                                        TriangleIndices[val].Add((int)PosCount);
                                        TriangleIndices[val].Add((int)PosCount + 1);
                                        TriangleIndices[val].Add((int)PosCount + 2);

                                        TriangleIndices[val].Add((int)PosCount + 2);
                                        TriangleIndices[val].Add((int)PosCount + 3);
                                        TriangleIndices[val].Add((int)PosCount);

                                        Texting.Add(new TextModel3D((val + 1).ToString(), (Point3D)(((Vector3D)ListNodes[element.Node3] + (Vector3D)ListNodes[element.Node6] + (Vector3D)ListNodes[element.Node5] + (Vector3D)ListNodes[element.Node2]) / 4d)));
                                    }

                                    if (element.VoidSurf3 != 0)
                                    {
                                        val = element.VoidSurf3 - 1;

                                        PosCount = Positions[val].Count;

                                        Positions[val].Add(ListNodes[element.Node2]);
                                        Positions[val].Add(ListNodes[element.Node5]);
                                        Positions[val].Add(ListNodes[element.Node4]);
                                        Positions[val].Add(ListNodes[element.Node1]);

                                        TriangleIndices[val].Add((int)PosCount);
                                        TriangleIndices[val].Add((int)PosCount + 1);
                                        TriangleIndices[val].Add((int)PosCount + 2);

                                        TriangleIndices[val].Add((int)PosCount + 2);
                                        TriangleIndices[val].Add((int)PosCount + 3);
                                        TriangleIndices[val].Add((int)PosCount);

                                        Texting.Add(new TextModel3D((val + 1).ToString(), (Point3D)(((Vector3D)ListNodes[element.Node2] + (Vector3D)ListNodes[element.Node5] + (Vector3D)ListNodes[element.Node4] + (Vector3D)ListNodes[element.Node1]) / 4d)));
                                    }

                                    if (element.VoidSurf4 != 0)
                                    {
                                        val = element.VoidSurf4 - 1;

                                        PosCount = Positions[val].Count;

                                        Positions[val].Add(ListNodes[element.Node1]);
                                        Positions[val].Add(ListNodes[element.Node3]);
                                        Positions[val].Add(ListNodes[element.Node2]);

                                        TriangleIndices[val].Add((int)PosCount);
                                        TriangleIndices[val].Add((int)PosCount + 1);
                                        TriangleIndices[val].Add((int)PosCount + 2);

                                        // A triangular end face adds three positions and one
                                        // triangle, so it uses the single-triangle index pattern
                                        // and a three-point mean.
                                        Texting.Add(new TextModel3D((val + 1).ToString(), (Point3D)(((Vector3D)ListNodes[element.Node1] + (Vector3D)ListNodes[element.Node3] + (Vector3D)ListNodes[element.Node2]) / 3d)));
                                    }

                                    if (element.VoidSurf5 != 0)
                                    {
                                        val = element.VoidSurf5 - 1;

                                        PosCount = Positions[val].Count;

                                        Positions[val].Add(ListNodes[element.Node4]);
                                        Positions[val].Add(ListNodes[element.Node6]);
                                        Positions[val].Add(ListNodes[element.Node5]);

                                        TriangleIndices[val].Add((int)PosCount);
                                        TriangleIndices[val].Add((int)PosCount + 1);
                                        TriangleIndices[val].Add((int)PosCount + 2);

                                        Texting.Add(new TextModel3D((val + 1).ToString(), (Point3D)(((Vector3D)ListNodes[element.Node4] + (Vector3D)ListNodes[element.Node6] + (Vector3D)ListNodes[element.Node5]) / 3d)));
                                    }
                                }
                                else
                                {
                                    //Hexahedral
                                    int PosCount;

                                    // Any 3D element with Node7 set is read as an eight-node
                                    // brick. Faces 1–4 are the side ring 1-5-8-4, 4-8-7-3, 3-7-6-2
                                    // and 2-6-5-1. Face 5 is the end 1-4-3-2 and face 6 is the end
                                    // 8-5-6-7. Every face is split into two triangles in the same
                                    // way as the wedge's quadrilaterals.
                                    int val;

                                    if (element.VoidSurf1 != 0)
                                    {
                                        val = element.VoidSurf1 - 1;

                                        PosCount = Positions[val].Count;

                                        Positions[val].Add(ListNodes[element.Node1]);
                                        Positions[val].Add(ListNodes[element.Node5]);
                                        Positions[val].Add(ListNodes[element.Node8]);
                                        Positions[val].Add(ListNodes[element.Node4]);

                                        TriangleIndices[val].Add((int)PosCount);
                                        TriangleIndices[val].Add((int)PosCount + 1);
                                        TriangleIndices[val].Add((int)PosCount + 2);

                                        TriangleIndices[val].Add((int)PosCount + 2);
                                        TriangleIndices[val].Add((int)PosCount + 3);
                                        TriangleIndices[val].Add((int)PosCount);

                                        Texting.Add(new TextModel3D((val + 1).ToString(), (Point3D)(((Vector3D)ListNodes[element.Node1] + (Vector3D)ListNodes[element.Node5] + (Vector3D)ListNodes[element.Node8] + (Vector3D)ListNodes[element.Node4]) / 4d)));
                                    }

                                    if (element.VoidSurf2 != 0)
                                    {
                                        val = element.VoidSurf2 - 1;

                                        PosCount = Positions[val].Count;

                                        Positions[val].Add(ListNodes[element.Node4]);
                                        Positions[val].Add(ListNodes[element.Node8]);
                                        Positions[val].Add(ListNodes[element.Node7]);
                                        Positions[val].Add(ListNodes[element.Node3]);

                                        TriangleIndices[val].Add((int)PosCount);
                                        TriangleIndices[val].Add((int)PosCount + 1);
                                        TriangleIndices[val].Add((int)PosCount + 2);

                                        TriangleIndices[val].Add((int)PosCount + 2);
                                        TriangleIndices[val].Add((int)PosCount + 3);
                                        TriangleIndices[val].Add((int)PosCount);

                                        Texting.Add(new TextModel3D((val + 1).ToString(), (Point3D)(((Vector3D)ListNodes[element.Node4] + (Vector3D)ListNodes[element.Node8] + (Vector3D)ListNodes[element.Node7] + (Vector3D)ListNodes[element.Node3]) / 4d)));
                                    }

                                    if (element.VoidSurf3 != 0)
                                    {
                                        val = element.VoidSurf3 - 1;

                                        PosCount = Positions[val].Count;

                                        Positions[val].Add(ListNodes[element.Node3]);
                                        Positions[val].Add(ListNodes[element.Node7]);
                                        Positions[val].Add(ListNodes[element.Node6]);
                                        Positions[val].Add(ListNodes[element.Node2]);

                                        TriangleIndices[val].Add((int)PosCount);
                                        TriangleIndices[val].Add((int)PosCount + 1);
                                        TriangleIndices[val].Add((int)PosCount + 2);

                                        TriangleIndices[val].Add((int)PosCount + 2);
                                        TriangleIndices[val].Add((int)PosCount + 3);
                                        TriangleIndices[val].Add((int)PosCount);

                                        Texting.Add(new TextModel3D((val + 1).ToString(), (Point3D)(((Vector3D)ListNodes[element.Node3] + (Vector3D)ListNodes[element.Node7] + (Vector3D)ListNodes[element.Node6] + (Vector3D)ListNodes[element.Node2]) / 4d)));
                                    }

                                    if (element.VoidSurf4 != 0)
                                    {
                                        val = element.VoidSurf4 - 1;

                                        PosCount = Positions[val].Count;

                                        Positions[val].Add(ListNodes[element.Node2]);
                                        Positions[val].Add(ListNodes[element.Node6]);
                                        Positions[val].Add(ListNodes[element.Node5]);
                                        Positions[val].Add(ListNodes[element.Node1]);

                                        TriangleIndices[val].Add((int)PosCount);
                                        TriangleIndices[val].Add((int)PosCount + 1);
                                        TriangleIndices[val].Add((int)PosCount + 2);

                                        TriangleIndices[val].Add((int)PosCount + 2);
                                        TriangleIndices[val].Add((int)PosCount + 3);
                                        TriangleIndices[val].Add((int)PosCount);

                                        Texting.Add(new TextModel3D((val + 1).ToString(), (Point3D)(((Vector3D)ListNodes[element.Node2] + (Vector3D)ListNodes[element.Node6] + (Vector3D)ListNodes[element.Node5] + (Vector3D)ListNodes[element.Node1]) / 4d)));
                                    }

                                    if (element.VoidSurf5 != 0)
                                    {
                                        val = element.VoidSurf5 - 1;

                                        PosCount = Positions[val].Count;

                                        Positions[val].Add(ListNodes[element.Node1]);
                                        Positions[val].Add(ListNodes[element.Node4]);
                                        Positions[val].Add(ListNodes[element.Node3]);
                                        Positions[val].Add(ListNodes[element.Node2]);

                                        TriangleIndices[val].Add((int)PosCount);
                                        TriangleIndices[val].Add((int)PosCount + 1);
                                        TriangleIndices[val].Add((int)PosCount + 2);

                                        TriangleIndices[val].Add((int)PosCount + 2);
                                        TriangleIndices[val].Add((int)PosCount + 3);
                                        TriangleIndices[val].Add((int)PosCount);

                                        Texting.Add(new TextModel3D((val + 1).ToString(), (Point3D)(((Vector3D)ListNodes[element.Node1] + (Vector3D)ListNodes[element.Node4] + (Vector3D)ListNodes[element.Node3] + (Vector3D)ListNodes[element.Node2]) / 4d)));
                                    }

                                    if (element.VoidSurf6 != 0)
                                    {
                                        val = element.VoidSurf6 - 1;

                                        PosCount = Positions[val].Count;

                                        Positions[val].Add(ListNodes[element.Node8]);
                                        Positions[val].Add(ListNodes[element.Node5]);
                                        Positions[val].Add(ListNodes[element.Node6]);
                                        Positions[val].Add(ListNodes[element.Node7]);

                                        TriangleIndices[val].Add((int)PosCount);
                                        TriangleIndices[val].Add((int)PosCount + 1);
                                        TriangleIndices[val].Add((int)PosCount + 2);

                                        TriangleIndices[val].Add((int)PosCount + 2);
                                        TriangleIndices[val].Add((int)PosCount + 3);
                                        TriangleIndices[val].Add((int)PosCount);

                                        Texting.Add(new TextModel3D((val + 1).ToString(), (Point3D)(((Vector3D)ListNodes[element.Node8] + (Vector3D)ListNodes[element.Node5] + (Vector3D)ListNodes[element.Node6] + (Vector3D)ListNodes[element.Node7]) / 4d)));
                                    }
                                }
                            }
                        }
                    }
                }

                // Second pass: once every element is sorted, each void's bucket is turned into
                // visuals. Empty buckets are skipped, so a void that no visible element refers to
                // produces nothing.
                for (int i = 0; i < m_varrayEnd; i++)
                {
                    if (arrLines[i].Count > 0)
                    {
                        //Lines
                        media.Color LinesColor = media.Color.FromArgb(50, 255, 255, 255);
                        // The colour takes the void colour's RGB, and its alpha is replaced just
                        // below, so the initial alpha of 50 never survives.
                        LinesColor.R = ColorVoid.R;
                        LinesColor.G = ColorVoid.G;
                        LinesColor.B = ColorVoid.B;

                        // VoidsLineOpacity is a percentage scaled to 0–255 and truncated by the
                        // byte cast. For example, 40 gives 0.4 × 255 = 102, and 33 gives 84.15,
                        // which becomes 84.
                        LinesColor.A = (byte)((Convert.ToDouble(VoidsLineOpacity) / 100) * 255d);

                        // The fourth argument is the reciprocal of the viewport's diagonal in
                        // pixels; an 800×600 viewport has a diagonal of 1000, giving 0.001. Line
                        // groups are added directly as children of modVoids, not to
                        // MyModel3DGroup.
                        modVoids.Children.Add(new LineGroupVisual3D(arrLines[i], LinesColor, dLineThick, 1d / Math.Sqrt(curView.Vp.ActualWidth * curView.Vp.ActualWidth + curView.Vp.ActualHeight * curView.Vp.ActualHeight), Scale, Rot, Camera.LookDirection, null, TypeOfElement.None));
                    }

                    // Only 3D faces fill Positions, so in 2D this branch never runs and no mesh is
                    // built.
                    if (Positions[i].Count > 0)
                    {
                        // The collections are handed to the mesh as they are. Freeze comes only
                        // after Geometry is assigned, because a frozen Freezable can no longer be
                        // modified.
                        GeomModels[i].Geometry = new MeshGeometry3D() { Positions = Positions[i], TriangleIndices = TriangleIndices[i] };
                        GeomModels[i].Freeze();

                        MyModel3DGroup.Children.Add(GeomModels[i]);
                    }
                }

                //Elements numbering - this may overlap the lines, so it goes in the end
                TextGroupVisual3D title = new TextGroupVisual3D(Texting, PlotFont.Name, PlotFont.Size, Colors.Black, dLook, dUp, 1 / Math.Sqrt(curView.Vp.ActualWidth * curView.Vp.ActualWidth + curView.Vp.ActualHeight * curView.Vp.ActualHeight), HorizontalAlignment.Center, VerticalAlignment.Center, Rot, Scale);
                // The label group is added even when Texting is empty.
                modVoids.Children.Add(title);

                // Content is replaced only when at least one mesh exists; otherwise any earlier
                // content of modVoids is left in place.
                if (MyModel3DGroup.Children.Count > 0)
                    modVoids.Content = MyModel3DGroup;
            }
        }

        /// <summary>
        /// Returns a new ModelVisual3D whose single child holds one line group per relaxation type
        /// that has visible beams. Types are matched by 1-based position in ListOfBeamRelaxTypes,
        /// so a beam whose RelBeamNumber falls outside 1..count is not drawn. With
        /// withDisplacement, beam ends are moved by the selected step's scaled displacements. With
        /// singleColoured, every group is black at thickness 1 instead of using the type colours
        /// and BeamLineThick.
        /// </summary>
        private ModelVisual3D GenRelax(bool withDisplacement, bool singleColoured)
        {
            ModelVisual3D model = new ModelVisual3D();
            // Every type's line group becomes a child of this one container, and the container is
            // the only child added to the returned model.
            LineGroupForElemsVisual3D LinesTrimmed = new LineGroupForElemsVisual3D();

            media.Color BeamColor = Colors.Black;
            // Single-colour mode fixes the thickness at 1 and ignores the user's beam thickness
            // setting.
            double dLineThick = singleColoured ? 1 : Convert.ToDouble(BeamLineThick);

            if (withDisplacement)
            {
                // Uses the time step chosen in the Times list. Its Displacements are indexed by
                // node index, the same index used for ListNodes.
                StepDisp SD = StepsDisp[Times.SelectedIndex];

                // An empty scale box counts as 1, which draws the displacements at their true
                // size.
                double scale = UadScale.Value != null ? (double)UadScale.Value : 1;

                // Type i is drawn for beams whose RelBeamNumber equals i + 1, giving one pass over
                // all beams per type.
                for (int i = 0; i < ListOfBeamRelaxTypes.Count(); i++)
                {
                    int CurrentRelax = i + 1;

                    media.Color CurrentColor;
                    // When there are fewer colours than types, the extra types reuse the last
                    // colour. For example, with 3 colours and 5 types, types 4 and 5 both use
                    // ColorRelax[2].
                    if (i < ColorRelax.Count())
                        CurrentColor = ColorRelax[i];
                    else
                        CurrentColor = ColorRelax[ColorRelax.Count() - 1];

                    // Each matching beam adds exactly two points, its two ends, so the list holds
                    // at most 2 × NbBeams points.
                    List<Point3D> arrLines1 = new List<Point3D>(2 * NbBeams);
                    Vector3D v;
                    for (int j = 0; j < NbBeams; j++)
                    {
                        // Hidden beams and beams of other types are skipped.
                        if (Beams[j].RelBeamNumber.Equals(CurrentRelax) && Beams[j].Visible)
                        {
                            //Line P1
                            v = new Vector3D(SD.Displacements[Beams[j].Node1].Displacement1, SD.Displacements[Beams[j].Node1].Displacement2, SD.Displacements[Beams[j].Node1].Displacement3);
                            // Each end is the node position plus the displacement multiplied by
                            // the scale. For example, node (1,0,0) with displacement (0,0.002,0)
                            // at scale 500 is drawn at (1,1,0).
                            arrLines1.Add(ListNodes[Beams[j].Node1] + (v * scale));

                            //Line P2
                            v = new Vector3D(SD.Displacements[Beams[j].Node2].Displacement1, SD.Displacements[Beams[j].Node2].Displacement2, SD.Displacements[Beams[j].Node2].Displacement3);
                            arrLines1.Add(ListNodes[Beams[j].Node2] + (v * scale));
                        }
                    }

                    // A type with no visible beams adds no group.
                    if (arrLines1.Count > 0)
                    {
                        // Both variants share the points, thickness and viewport factor (the
                        // reciprocal of the viewport diagonal); only the colour differs, black for
                        // single-colour mode or the type's colour otherwise.
                        LinesTrimmed.Children.Add(singleColoured ? new LineGroupVisual3D(arrLines1, BeamColor, dLineThick, 1d / Math.Sqrt(curView.Vp.ActualWidth * curView.Vp.ActualWidth + curView.Vp.ActualHeight * curView.Vp.ActualHeight), Scale, Rot, Camera.LookDirection) :
                            new LineGroupVisual3D(arrLines1, CurrentColor, dLineThick, 1d / Math.Sqrt(curView.Vp.ActualWidth * curView.Vp.ActualWidth + curView.Vp.ActualHeight * curView.Vp.ActualHeight), Scale, Rot, Camera.LookDirection));
                    }
                }
            }
            else
            {
                // Same grouping by type as the branch above, but using the undeformed node
                // positions.
                for (int i = 0; i < ListOfBeamRelaxTypes.Count(); i++)
                {
                    int CurrentRelax = i + 1;

                    media.Color CurrentColor;
                    if (i < ColorRelax.Count())
                        CurrentColor = ColorRelax[i];
                    else
                        CurrentColor = ColorRelax[ColorRelax.Count() - 1];

                    List<Point3D> arrLines1 = new List<Point3D>(2 * NbBeams);
                    for (int j = 0; j < NbBeams; j++)
                    {
                        if (Beams[j].RelBeamNumber.Equals(CurrentRelax) && Beams[j].Visible)
                        {
                            // Beam ends are taken straight from ListNodes, without any
                            // displacement.
                            arrLines1.Add(ListNodes[Beams[j].Node1]);
                            arrLines1.Add(ListNodes[Beams[j].Node2]);
                        }
                    }

                    if (arrLines1.Count > 0)
                    {
                        LinesTrimmed.Children.Add(singleColoured ? new LineGroupVisual3D(arrLines1, BeamColor, dLineThick, 1d / Math.Sqrt(curView.Vp.ActualWidth * curView.Vp.ActualWidth + curView.Vp.ActualHeight * curView.Vp.ActualHeight), Scale, Rot, Camera.LookDirection) :
                            new LineGroupVisual3D(arrLines1, CurrentColor, dLineThick, 1d / Math.Sqrt(curView.Vp.ActualWidth * curView.Vp.ActualWidth + curView.Vp.ActualHeight * curView.Vp.ActualHeight), Scale, Rot, Camera.LookDirection));
                    }
                }
            }

            //Show structure
            model.Children.Add(LinesTrimmed);

            // The model is not attached to any viewport here; the caller decides where it is
            // shown.
            return model;
        }



        #endregion


    }
}
