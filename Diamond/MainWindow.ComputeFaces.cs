/*
 * Builds the list of element faces for the mesh, fills per-face bounds according to the scenario,
 * sorts the faces and flags those shared by two solids. It also builds the per-function loads
 * submenus, composes rotations into the Track transform, pushes a font through the legend and
 * tests a point against the X/Y/Z selection filters. ComputeFaces reads the window's mesh state
 * (Shells, Solids, ListNodes, NDim, TypeScenario) and returns a new list without storing it. The
 * menu builder binds every item it creates to one of the window's existing load menu items, so all
 * copies share one checked state.
 */
using Diamond.Common;
using Diamond.Library;
using Diamond.Viewport3DExt;
using HelixToolkit.Wpf;
using OxyPlot.Wpf;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace Diamond
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Produces one Face per shell and one or more per solid, each with its node list, a normal
        /// in Global and, for solids, the material. Bounds are filled by scenario, the list is
        /// sorted, and adjacent equal faces get Overlapped flags. Shells have no Material assigned
        /// here. Node indices index ListNodes directly, so every node used by a face must exist
        /// there.
        /// </summary>
        private List<Face> ComputeFaces()
        {
            // fcomp orders the whole list; fncomp only decides whether two faces have the same
            // nodes. The overlap pass relies on fcomp putting such faces next to each other.
            FaceComparer fcomp = new FaceComparer();
            FaceNodesComparer fncomp = new FaceNodesComparer();

            // With no scenario the caller gets an empty list and none of the mesh arrays are read.
            if (TypeScenario == Scenario.None)
                return new List<Face>();

            // Capacity is an upper bound on the face count: one face per shell and at most six per
            // solid (the eight-node case). So the list never has to grow.
            List<Face> faces = new List<Face>(NbShells + 6 * NbSolids);

            // Each row lists positions in the eight-entry nodes list below, giving one face of the
            // four-node solid. Only the first three columns become face nodes, for example row 3
            // gives Node2, Node3, Node4.
            short[,] he8pi = new short[4, 4] { { 0, 2, 1, 5 }, { 0, 3, 2, 5 }, { 0, 1, 3, 5 }, { 1, 2, 3, 5 } };
            // Rows give the faces of a six-node solid. Column 3 is position 7, which is Node8 and
            // always -1 in the branch that uses this table. Rows 0 and 4 therefore become
            // triangles (Node3-Node2-Node1 and Node4-Node5-Node6), and rows 1 to 3 become
            // quadrilaterals.
            short[,] pe6i = new short[5, 4] { { 2, 1, 0, 7 }, { 0, 1, 4, 3 }, { 1, 2, 5, 4 }, { 0, 3, 5, 2 }, { 3, 4, 5, 7 } };
            // Six quadrilaterals of the eight-node solid: the face Node3-Node2-Node1-Node4, the
            // face Node5-Node6-Node7-Node8, and four side faces, each joining one edge of the
            // first to the matching edge of the second.
            short[,] he8pa = new short[6, 4] { { 2, 1, 0, 3 }, { 0, 1, 5, 4 }, { 1, 2, 6, 5 }, { 2, 3, 7, 6 }, { 3, 0, 4, 7 }, { 4, 5, 6, 7 } };

            // Loop over all the Shell Elements of the mesh
            for (int i = 0; i < NbShells; i++)
            {
                // Global is the cross product of two vectors: the one from the Center of nodes 2
                // and 3 to the Center of nodes 4 and 1, and the one from the Center of nodes 3 and
                // 4 to the Center of nodes 1 and 2. Reversing the node order flips its sign.
                Shell shell = Shells[i];

                // Add the Shell Face to the Faces Structure
                faces.Add(new Face
                {
                    Element = i,
                    Type = TypeOfElement.Shell,
                    NumFace = 0,
                    Node = new List<int> { shell.Node1, shell.Node2, shell.Node3, shell.Node4, },
                    Global = Vector3D.CrossProduct(Library.MathLib.Center(ListNodes[shell.Node4], ListNodes[shell.Node1])
                        - Library.MathLib.Center(ListNodes[shell.Node2], ListNodes[shell.Node3]),
                        Library.MathLib.Center(ListNodes[shell.Node1], ListNodes[shell.Node2])
                        - Library.MathLib.Center(ListNodes[shell.Node3], ListNodes[shell.Node4])),
                });
            }

            // Loop over all the Solid Elements of the mesh
            for (int i = 0; i < NbSolids; i++)
            {
                // The branch is chosen from the -1 sentinels: Node5 = -1 with NDim = 2 gives a
                // single planar face. Otherwise Node8 = -1 and Node5 = -1 gives four faces, Node8
                // = -1 alone gives five, and a set Node8 gives six.
                Solid s = Solids[i];

                // Is it a Triangle or a Square?
                if (s.Node5 == -1 && NDim == 2)
                {
                    // Is it a Triangle?
                    if (s.Node4 == -1)
                    {
                        // Triangle Face
                        faces.Add(new Face
                        {
                            Element = i,
                            Type = TypeOfElement.Solid,
                            NumFace = 0,
                            Node = new List<int> { s.Node1, s.Node2, s.Node3, },
                            Global = Vector3D.CrossProduct(ListNodes[s.Node2] - ListNodes[s.Node1], ListNodes[s.Node3] - ListNodes[s.Node1]),
                            Material = s.Material,
                        });
                    }
                    else
                    {
                        // Square Face
                        faces.Add(new Face
                        {
                            Element = i,
                            Type = TypeOfElement.Solid,
                            NumFace = 0,
                            Node = new List<int> { s.Node1, s.Node2, s.Node3, s.Node4, },
                            Global = Vector3D.CrossProduct(ListNodes[s.Node2] - ListNodes[s.Node1], ListNodes[s.Node4] - ListNodes[s.Node1]),
                            Material = s.Material,
                        });
                    }
                }
                else
                {
                    // It's a Volume Element: 1 Tetrahedron, 2 Pyramids, 3 Wedges or 4 Hexaedrons
                    List<int> nodes = new List<int>(8) { s.Node1, s.Node2, s.Node3, s.Node4, s.Node5, s.Node6, s.Node7, s.Node8, };

                    // Is it a Tetrahedron or a (Wedge or Hexa)?
                    if (s.Node8 == -1)
                    {
                        // Is it a Tetrahedron or a Pyramid?
                        if (s.Node5 == -1)
                        {
                            // Tetrahedron Faces
                            for (int j = 0; j < 4; j++)
                            {
                                // Global here is (node1 - node2) × (node3 - node2), the normal at
                                // the middle node. Its direction follows the row order in the
                                // table, so reordering a row flips it.
                                int node1 = nodes[he8pi[j, 0]];
                                int node2 = nodes[he8pi[j, 1]];
                                int node3 = nodes[he8pi[j, 2]];
                                int node4 = nodes[he8pi[j, 3]];
                                faces.Add(new Face
                                {
                                    Element = i,
                                    Type = TypeOfElement.Solid,
                                    NumFace = j,
                                    Node = new List<int> { node1, node2, node3, },
                                    Global = Vector3D.CrossProduct(ListNodes[node1] - ListNodes[node2], ListNodes[node3] - ListNodes[node2]),
                                    Material = s.Material,
                                });
                            }
                        }
                        else
                        {
                            // Pyramid Faces
                            for (int j = 0; j < 5; j++)
                            {
                                // node4 is taken from position 7 for every row. The -1 test below
                                // splits triangles from quadrilaterals, and quadrilaterals still
                                // use only the first three nodes for the normal.
                                int node1 = nodes[pe6i[j, 0]];
                                int node2 = nodes[pe6i[j, 1]];
                                int node3 = nodes[pe6i[j, 2]];
                                int node4 = nodes[pe6i[j, 3]];
                                // Triangle rows keep three nodes, so they take the three-node path
                                // in the bounds code further down.
                                if (node4 == -1)
                                {
                                    // A Triangle Face
                                    faces.Add(new Face
                                    {
                                        Element = i,
                                        Type = TypeOfElement.Solid,
                                        NumFace = j,
                                        Node = new List<int> { node1, node2, node3, },
                                        Global = Vector3D.CrossProduct(ListNodes[node1] - ListNodes[node2], ListNodes[node3] - ListNodes[node2]),
                                        Material = s.Material,
                                    });
                                }
                                else
                                {
                                    // A Square Face
                                    faces.Add(new Face
                                    {
                                        Element = i,
                                        Type = TypeOfElement.Solid,
                                        NumFace = j,
                                        Node = new List<int> { node1, node2, node3, node4, },
                                        Global = Vector3D.CrossProduct(ListNodes[node1] - ListNodes[node2], ListNodes[node3] - ListNodes[node2]),
                                        Material = s.Material,
                                    });
                                }
                            }
                        }
                    }
                    else
                    {
                        // It is a Wedge or a Hexaedron
                        for (int j = 0; j < 6; j++)
                        {
                            // The same cross product as for the other solids. A quadrilateral
                            // face's normal depends only on its first three listed nodes.
                            int node1 = nodes[he8pa[j, 0]];
                            int node2 = nodes[he8pa[j, 1]];
                            int node3 = nodes[he8pa[j, 2]];
                            int node4 = nodes[he8pa[j, 3]];
                            faces.Add(new Face
                            {
                                Element = i,
                                Type = TypeOfElement.Solid,
                                NumFace = j,
                                Node = new List<int> { node1, node2, node3, node4, },
                                Global = Vector3D.CrossProduct(ListNodes[node1] - ListNodes[node2], ListNodes[node3] - ListNodes[node2]),
                                Material = s.Material,
                            });
                        }
                    }
                }
            }

            // Functions scenarios
            switch (TypeScenario)
            {
                // These four scenarios share one rule: only Z is bounded, for every face whatever
                // its type.
                case Scenario.Torsion:
                case Scenario.OldTemperat:
                case Scenario.Temperature:
                case Scenario.StressesStrainsOrModulusInFibers:

                    // Each face's Z extent is read from its first three nodes and, for a four-node
                    // face, from the fourth as well.
                    for (int i = 0; i < faces.Count; i++)
                    {
                        Face f = faces[i];
                        double z0 = ListNodes[f.Node.ElementAt(0)].Z;
                        double z1 = ListNodes[f.Node.ElementAt(1)].Z;
                        double z2 = ListNodes[f.Node.ElementAt(2)].Z;

                        f.ZMin = z0;
                        if (z1 < f.ZMin)
                            f.ZMin = z1;
                        if (z2 < f.ZMin)
                            f.ZMin = z2;

                        f.ZMax = z0;
                        if (z1 > f.ZMax)
                            f.ZMax = z1;
                        if (z2 > f.ZMax)
                            f.ZMax = z2;

                        if (f.Node.Count == 4)
                        {
                            double z3 = ListNodes[f.Node.ElementAt(3)].Z;
                            if (z3 < f.ZMin)
                                f.ZMin = z3;
                            if (z3 > f.ZMax)
                                f.ZMax = z3;
                        }

                        // ZMin is overwritten with the middle of the Z range. For example, node Z
                        // values 1, 3 and 2 give ZMin 1 and ZMax 3, then ZMin becomes 2.
                        f.ZMin = (f.ZMin + f.ZMax) * 0.5;

                        // Writing f back keeps the changes if Face is a value type, because
                        // faces[i] then returns a copy.
                        faces[i] = f;
                    }
                    break;

                // Matches the enum's zero value. Any scenario not named in this switch computes no
                // bounds, and its faces keep the values set when they were created.
                case default(Scenario):
                    // Shell faces get full X, Y and Z bounds; solid faces get only Z. Downstream
                    // code that reads XMin to YMax sees them set only for shells.
                    for (int i = 0; i < faces.Count; i++)
                    {
                        double XMax;
                        double XMin;
                        double YMax;
                        double YMin;
                        double ZMax;
                        double ZMin;

                        Face f = faces[i];
                        switch (f.Type)
                        {
                            case TypeOfElement.Shell:
                                // A shell face always has four nodes (Node1 to Node4), so indexes
                                // 0 to 3 are safe here.
                                double x0 = ListNodes[f.Node.ElementAt(0)].X;
                                double x1 = ListNodes[f.Node.ElementAt(1)].X;
                                double x2 = ListNodes[f.Node.ElementAt(2)].X;
                                double x3 = ListNodes[f.Node.ElementAt(3)].X;
                                double y0 = ListNodes[f.Node.ElementAt(0)].Y;
                                double y1 = ListNodes[f.Node.ElementAt(1)].Y;
                                double y2 = ListNodes[f.Node.ElementAt(2)].Y;
                                double y3 = ListNodes[f.Node.ElementAt(3)].Y;
                                double z0 = ListNodes[f.Node.ElementAt(0)].Z;
                                double z1 = ListNodes[f.Node.ElementAt(1)].Z;
                                double z2 = ListNodes[f.Node.ElementAt(2)].Z;
                                double z3 = ListNodes[f.Node.ElementAt(3)].Z;

                                XMin = x0;
                                if (x1 < XMin)
                                    XMin = x1;
                                if (x2 < XMin)
                                    XMin = x2;
                                if (x3 < XMin)
                                    XMin = x3;

                                XMax = x0;
                                if (x1 > XMax)
                                    XMax = x1;
                                if (x2 > XMax)
                                    XMax = x2;
                                if (x3 > XMax)
                                    XMax = x3;

                                YMin = y0;
                                if (y1 < YMin)
                                    YMin = y1;
                                if (y2 < YMin)
                                    YMin = y2;
                                if (y3 < YMin)
                                    YMin = y3;

                                YMax = y0;
                                if (y1 > YMax)
                                    YMax = y1;
                                if (y2 > YMax)
                                    YMax = y2;
                                if (y3 > YMax)
                                    YMax = y3;

                                ZMin = z0;
                                if (z1 < ZMin)
                                    ZMin = z1;
                                if (z2 < ZMin)
                                    ZMin = z2;
                                if (z3 < ZMin)
                                    ZMin = z3;

                                ZMax = z0;
                                if (z1 > ZMax)
                                    ZMax = z1;
                                if (z2 > ZMax)
                                    ZMax = z2;
                                if (z3 > ZMax)
                                    ZMax = z3;

                                f.XMin = XMin;
                                f.XMax = XMax;
                                f.YMin = YMin;
                                f.YMax = YMax;
                                f.ZMax = ZMax;
                                // As in the other branches, ZMin ends up holding the middle of the
                                // Z range, not the minimum.
                                f.ZMin = (ZMin + ZMax) * 0.5;
                                break;

                            // Same Z-only rule as the first scenario group. It covers both
                            // three-node and four-node solid faces.
                            case TypeOfElement.Solid:
                                double z02 = ListNodes[f.Node.ElementAt(0)].Z;
                                double z12 = ListNodes[f.Node.ElementAt(1)].Z;
                                double z22 = ListNodes[f.Node.ElementAt(2)].Z;

                                f.ZMin = z02;
                                if (z12 < f.ZMin)
                                    f.ZMin = z12;
                                if (z22 < f.ZMin)
                                    f.ZMin = z22;

                                f.ZMax = z02;
                                if (z12 > f.ZMax)
                                    f.ZMax = z12;
                                if (z22 > f.ZMax)
                                    f.ZMax = z22;

                                if (f.Node.Count == 4)
                                {
                                    double z32 = ListNodes[f.Node.ElementAt(3)].Z;
                                    if (z32 < f.ZMin)
                                        f.ZMin = z32;
                                    if (z32 > f.ZMax)
                                        f.ZMax = z32;
                                }

                                f.ZMin = (f.ZMin + f.ZMax) * 0.5;
                                break;
                        }
                        // Stores the updated copy, so the bounds are not lost if Face is a value
                        // type.
                        faces[i] = f;
                    }
                    break;
            }

            // Sort the faces
            faces.Sort(fcomp);

            // Determine faces overlapped
            for (int i = 0; i < faces.Count - 1; i++)
            {
                // Only neighbours are compared, so equal faces are found only when the sort has
                // made them adjacent. Shell faces never take part.
                Face f1 = faces[i];
                Face f2 = faces[i + 1];
                // Because faces[i + 1] is written back at the end of this pass, the next pass
                // reads f1 with any flag it just got. Flags therefore add up across a run of equal
                // faces.
                if (f1.Type == TypeOfElement.Solid && f2.Type == TypeOfElement.Solid && fncomp.Compare(f1, f2) == 0) // same faces
                {
                    // Two solids of the same material sharing a face both have that face flagged.
                    if (f1.Material == f2.Material) // same mats
                    {
                        f1.Overlapped = f2.Overlapped = true;
                    }
                    else
                    {
                        // With different materials, only the face from the higher material number
                        // is flagged. For example, materials 2 and 5 flag the face of material 5
                        // and leave the face of material 2 unflagged.
                        if (f1.Material < f2.Material) // f1.Mat less than f2.Mat opaque
                        {
                            f2.Overlapped = true;
                        }
                        else
                        {
                            f1.Overlapped = true;
                        }
                    }
                }

                // Both faces are written back even when nothing changed. This keeps the faces[i +
                // 1] write-back that the next pass depends on.
                faces[i] = f1;
                faces[i + 1] = f2;
            }

            return faces;
        }

        /// <summary>
        /// Add MenuItems of the Structural Loads
        /// </summary>
        private void AddMenusLoads(ItemsControl m)
        {
            // When there are no functions, the existing items of m are left in place instead of
            // being cleared.
            if (Functions.Count > 0)
            {
                // Clearing first lets this be called again without doubling the submenus.
                m.Items.Clear();

                // One submenu per function, headed by its name. Each group of entries appears only
                // when the matching load dictionary has that name as a key.
                foreach (string function in Functions)
                {
                    // A function with none of those keys still gets a submenu, with no children.
                    MenuItem numFunction = new MenuItem { Header = function };

                    // Every entry binds IsChecked to one of the window's own load menu items.
                    // Toggling an entry in one function's submenu therefore shows in the same
                    // entry of every other function. The shared Click handlers deal with the
                    // action.
                    if (LoadVectorsNodeload.ContainsKey(function)) // Structural Loads
                    {
                        // In 2D the headers change to name only X/Y loads and the X moment, and
                        // the Z load, Y moment and Z moment entries below are skipped.
                        MenuItem menu1 = new MenuItem { Header = NDim == 2 ? "Point Loads XY" : "Point Loads XYZ", IsCheckable = true, StaysOpenOnClick = true, };
                        menu1.SetBinding(MenuItem.IsCheckedProperty, new Binding { Source = LoadsXyzMenu, Path = new PropertyPath("IsChecked") });
                        menu1.Click += LoadsMenu_Click;
                        numFunction.Items.Add(menu1);

                        MenuItem menu2 = new MenuItem { Header = NDim == 2 ? "Point Moments X" : "Point Moments XYZ", IsCheckable = true, StaysOpenOnClick = true, };
                        menu2.SetBinding(MenuItem.IsCheckedProperty, new Binding { Source = LoadsMXyzMenu, Path = new PropertyPath("IsChecked") });
                        menu2.Click += LoadsMenu_Click;
                        numFunction.Items.Add(menu2);

                        MenuItem menu1x = new MenuItem { Header = "Point Loads X", IsCheckable = true, StaysOpenOnClick = true, };
                        menu1x.SetBinding(MenuItem.IsCheckedProperty, new Binding { Source = LoadsXMenu, Path = new PropertyPath("IsChecked") });
                        menu1x.Click += LoadsMenu_Click;
                        numFunction.Items.Add(menu1x);

                        MenuItem menu1y = new MenuItem { Header = "Point Loads Y", IsCheckable = true, StaysOpenOnClick = true, };
                        menu1y.SetBinding(MenuItem.IsCheckedProperty, new Binding { Source = LoadsYMenu, Path = new PropertyPath("IsChecked") });
                        menu1y.Click += LoadsMenu_Click;
                        numFunction.Items.Add(menu1y);

                        if (NDim == 3)
                        {
                            MenuItem menu1z = new MenuItem { Header = "Point Loads Z", IsCheckable = true, StaysOpenOnClick = true, };
                            menu1z.SetBinding(MenuItem.IsCheckedProperty, new Binding { Source = LoadsZMenu, Path = new PropertyPath("IsChecked") });
                            menu1z.Click += LoadsMenu_Click;
                            numFunction.Items.Add(menu1z);
                        }

                        MenuItem menu2x = new MenuItem { Header = "Point Moments X", IsCheckable = true, StaysOpenOnClick = true, };
                        menu2x.SetBinding(MenuItem.IsCheckedProperty, new Binding { Source = LoadsMXMenu, Path = new PropertyPath("IsChecked") });
                        menu2x.Click += LoadsMenu_Click;
                        numFunction.Items.Add(menu2x);

                        if (NDim == 3)
                        {
                            MenuItem menu2y = new MenuItem { Header = "Point Moments Y", IsCheckable = true, StaysOpenOnClick = true, };
                            menu2y.SetBinding(MenuItem.IsCheckedProperty, new Binding { Source = LoadsMYMenu, Path = new PropertyPath("IsChecked") });
                            menu2y.Click += LoadsMenu_Click;
                            numFunction.Items.Add(menu2y);

                            MenuItem menu2z = new MenuItem { Header = "Point Moments Z", IsCheckable = true, StaysOpenOnClick = true, };
                            menu2z.SetBinding(MenuItem.IsCheckedProperty, new Binding { Source = LoadsMZMenu, Path = new PropertyPath("IsChecked") });
                            menu2z.Click += LoadsMenu_Click;
                            numFunction.Items.Add(menu2z);
                        }

                        MenuItem menu4 = new MenuItem { Header = "Point Loads Net", IsCheckable = true, StaysOpenOnClick = true, };
                        menu4.SetBinding(MenuItem.IsCheckedProperty, new Binding { Source = LoadsNetMenu, Path = new PropertyPath("IsChecked") });
                        menu4.Click += LoadsMenu_Click;
                        numFunction.Items.Add(menu4);

                        // The separator follows the point-load group only, so it appears even when
                        // no distributed or trapezoidal entries come after it.
                        numFunction.Items.Add(new Separator());
                    }

                    // Beam and shell distributed loads share one entry bound to
                    // DistributedLoadsMenu.
                    if (LoadVectorsDistrbeam.ContainsKey(function) || LoadVectorsDistrshell.ContainsKey(function))
                    {
                        MenuItem menu5 = new MenuItem { Header = "Distributed Loads", IsCheckable = true, StaysOpenOnClick = true, };
                        menu5.SetBinding(MenuItem.IsCheckedProperty, new Binding { Source = DistributedLoadsMenu, Path = new PropertyPath("IsChecked") });
                        menu5.Click += DistributedLoads_Click;
                        numFunction.Items.Add(menu5);
                    }

                    // Global-axis and local-axis trapezoidal loads come from separate
                    // dictionaries, so a function may show either, both or neither.
                    if (LoadVectorsTrapGlobalBeam.ContainsKey(function))
                    {
                        MenuItem menu6 = new MenuItem { Header = "Trapezoidal Loads (Global axes)", IsCheckable = true, StaysOpenOnClick = true, };
                        menu6.SetBinding(MenuItem.IsCheckedProperty, new Binding { Source = TrapGlobalLoadsMenu, Path = new PropertyPath("IsChecked") });
                        menu6.Click += TrapGlobalLoads_Click;
                        numFunction.Items.Add(menu6);
                    }

                    if (LoadVectorsTrapLocalBeam.ContainsKey(function))
                    {
                        MenuItem menu7 = new MenuItem { Header = "Trapezoidal Loads (Local Axes)", IsCheckable = true, StaysOpenOnClick = true, };
                        menu7.SetBinding(MenuItem.IsCheckedProperty, new Binding { Source = TrapLocalLoadsMenu, Path = new PropertyPath("IsChecked") });
                        menu7.Click += TrapLocalLoads_Click;
                        numFunction.Items.Add(menu7);
                    }

                    // Added after its children are filled, so the submenu is complete when it
                    // enters m.
                    m.Items.Add(numFunction);
                }
            }
        }

        /// <summary>
        /// Builds a rotation of angleRot degrees about vRot and multiplies it on the left of the
        /// current quaternion. Quaternion multiplication is not commutative, so swapping the
        /// operands would give a different orientation whenever the axes differ.
        /// </summary>
        private void MakeRotation(Vector3D vRot, double angleRot)
        {
            Track.Rotation.Quaternion = new Quaternion(vRot, angleRot) * Track.Rotation.Quaternion;
        }

        /// <summary>
        /// Legend may be a single TextBlock or a panel holding them. ApplyNewFont handles both.
        /// </summary>
        private void ApplyFontToLegend()
        {
            ApplyNewFont(Legend, LegendFont.Name, LegendFont.Size);
        }

        /// <summary>
        /// Recursive: a TextBlock gets the new family and size. A Panel passes the call to each
        /// child. Any other element, and everything inside it, is skipped, so text wrapped in a
        /// non-panel container such as a Border keeps its font.
        /// </summary>
        private void ApplyNewFont(object o, string newFontName, double newFontSize)
        {
            TextBlock tb = o as TextBlock;
            if (tb != null)
            {
                // A FontFamily is created for each TextBlock from the name alone.
                tb.FontFamily = new FontFamily(newFontName);
                tb.FontSize = newFontSize;
                return;
            }
            Panel p = o as Panel;
            if (p != null)
            {
                foreach (object o1 in p.Children)
                    ApplyNewFont(o1, newFontName, newFontSize);
            }
        }

        /// <summary>
        /// Each axis filter is active when its combo box index is above 0. The result is the AND of
        /// the active axes' CheckCondition results, and false when no axis is active. For example,
        /// with X and Z active and Y at index 0, only the x and z tests run.
        /// </summary>
        private bool ValidateSelectionCondition(Point3D p)
        {
            // Coordinates are copied once so every branch below uses the same values.
            double x = p.X;
            double y = p.Y;
            double z = p.Z;

            // The eight branches spell out every on/off mix of the three filters. A new axis would
            // double them.
            if (Opx.SelectedIndex > 0)
            {
                if (Opy.SelectedIndex > 0)
                {
                    // The non-short-circuit & evaluates every CheckCondition call even after one
                    // returns false. The result is the same as with &&.
                    if (Opz.SelectedIndex > 0)
                        return Validator.CheckCondition((string)Opx.SelectedItem, x, XVal.Value.GetValueOrDefault()) &
                               Validator.CheckCondition((string)Opy.SelectedItem, y, YVal.Value.GetValueOrDefault()) &
                               Validator.CheckCondition((string)Opz.SelectedItem, z, ZVal.Value.GetValueOrDefault());
                    else
                        return Validator.CheckCondition((string)Opx.SelectedItem, x, XVal.Value.GetValueOrDefault()) &
                               Validator.CheckCondition((string)Opy.SelectedItem, y, YVal.Value.GetValueOrDefault());
                }
                else
                {
                    // An empty value box counts as 0 through GetValueOrDefault, so an active
                    // operator with no value compares the coordinate against 0.
                    if (Opz.SelectedIndex > 0)
                        return Validator.CheckCondition((string)Opx.SelectedItem, x, XVal.Value.GetValueOrDefault()) &
                               Validator.CheckCondition((string)Opz.SelectedItem, z, ZVal.Value.GetValueOrDefault());
                    else
                        return Validator.CheckCondition((string)Opx.SelectedItem, x, XVal.Value.GetValueOrDefault());
                }
            }
            else
            {
                // From here X is inactive, and the selected X operator is never read.
                if (Opy.SelectedIndex > 0)
                {
                    if (Opz.SelectedIndex > 0)
                        return Validator.CheckCondition((string)Opy.SelectedItem, y, YVal.Value.GetValueOrDefault()) &
                               Validator.CheckCondition((string)Opz.SelectedItem, z, ZVal.Value.GetValueOrDefault());
                    else
                        return Validator.CheckCondition((string)Opy.SelectedItem, y, YVal.Value.GetValueOrDefault());
                }
                else
                {
                    // With every filter at index 0 no point passes, so an empty filter selects
                    // nothing rather than everything.
                    if (Opz.SelectedIndex > 0)
                        return Validator.CheckCondition((string)Opz.SelectedItem, z, ZVal.Value.GetValueOrDefault());
                    else
                        return false;
                }
            }
        }
    }
}
