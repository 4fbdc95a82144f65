/*
 * Builds the line, arrow and text visuals for the model view: feature contours, element
 * wireframes, support symbols and reaction arrows. Each generator takes either the plain node
 * coordinates or the displaced ones from GetDispNodes and collects point pairs, each pair being
 * one segment or arrow. It passes them to LineGroupVisual3D, ArrowGroupVisual3D or
 * TextGroupVisual3D, together with the current Scale and Rot and a size factor equal to one over
 * the viewport diagonal in pixels. GenContour depends on GenContourBase, which groups faces by
 * shared edge and keeps only boundary edges, property borders and, in 3D, creases between
 * non-coplanar faces. When blackColoured is set, colours become black and line width 1, and
 * percentage opacity settings become alpha bytes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using Color = System.Windows.Media.Color;
using Diamond.Common;
using Diamond.Common.Models;
using Diamond.Library;
using Diamond.Viewport3DExt;

namespace Diamond
{
    /// <summary>
    /// Logique d'interaction pour MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        #region Globals

        /// <summary>
        /// Fills pointsEdges with two points per kept edge, in ascending key order because
        /// SortedDictionary enumerates by key. The first pass files every face edge under an
        /// undirected key, so all faces touching that edge share one list. The second pass decides
        /// for each edge whether it belongs to the outline. doSkipInvisible drops faces of hidden
        /// elements before bucketing, so their edges are neither drawn nor counted as neighbours.
        /// </summary>
        private void GenContourBase(bool doSkipInvisible, bool withDisplacement, List<Point3D> pointsEdges)
        {
            // Both sources are indexed by node number, and the node indices decoded from the edge
            // keys below index this list directly.
            var pNodes = withDisplacement ? GetDispNodes() : ListNodes;

            //Liste de faces uniques... base
            var edges = new SortedDictionary<ulong, List<Face>>();

            // Reused throughout: while bucketing they hold two node indices of a face edge, and
            // while emitting they hold the decoded smaller and larger index.
            ulong low, high;
            foreach (var e in Faces)
            {
                var invisible = false;

                // Reads the Visible flag from the element collection that matches the face type.
                // Faces of type None count as visible, and any enum value outside the listed cases
                // throws.
                switch (e.Type)
                {
                    case TypeOfElement.Beam:
                        invisible = !Beams[e.Element].Visible;
                        break;
                    case TypeOfElement.Shell:
                        invisible = !Shells[e.Element].Visible;
                        break;
                    case TypeOfElement.Solid:
                        invisible = !Solids[e.Element].Visible;
                        break;
                    case TypeOfElement.Spring:
                        invisible = !Springs[e.Element].Visible;
                        break;
                    case TypeOfElement.Truss:
                        invisible = !Trusses[e.Element].Visible;
                        break;
                    case TypeOfElement.None:
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
                // GenContour passes false here, so on that path hidden elements still contribute
                // their edges.
                if (invisible && doSkipInvisible)
                    continue;

                // Three nodes give edges 0-1, 1-2 and 2-0. Any other count is handled as four
                // nodes, giving 0-1, 1-2, 2-3 and 3-0, so every face must have three or four
                // nodes.
                if (e.Node.Count == 3) //Triangle
                {
                    low = (ulong)e.Node.ElementAt(0);
                    high = (ulong)e.Node.ElementAt(1);
                    // Orders the pair so the key does not depend on direction: the smaller index
                    // goes into the upper 32 bits and the larger into the lower 32. For nodes 7
                    // then 3, low=7 > high=3 gives (3 << 32) + 7. Listing them as 3 then 7 gives
                    // the same key, so the two faces on either side of an edge land in one bucket.
                    // Node indices must fit in 32 bits.
                    var key = low > high ? (high << 32) + low : (low << 32) + high; //Premier noeud dans le mot de 64 bits de poid le plus faible
                    if (edges.ContainsKey(key))
                        edges[key].Add(e);
                    else
                        edges.Add(key, new List<Face> { e });

                    low = (ulong)e.Node.ElementAt(1);
                    high = (ulong)e.Node.ElementAt(2);
                    key = low > high ? (high << 32) + low : (low << 32) + high; //Premier noeud dans le mot de 64 bits de poid le plus faible
                    if (edges.ContainsKey(key))
                        edges[key].Add(e);
                    else
                        edges.Add(key, new List<Face> { e });

                    low = (ulong)e.Node.ElementAt(2);
                    high = (ulong)e.Node.ElementAt(0);
                    key = low > high ? (high << 32) + low : (low << 32) + high; //Premier noeud dans le mot de 64 bits de poid le plus faible
                    if (edges.ContainsKey(key))
                        edges[key].Add(e);
                    else
                        edges.Add(key, new List<Face> { e });
                }
                else //Quadangle
                {
                    low = (ulong)e.Node.ElementAt(0);
                    high = (ulong)e.Node.ElementAt(1);
                    var key = low > high ? (high << 32) + low : (low << 32) + high; //Premier noeud dans le mot de 64 bits de poid le plus faible
                    if (edges.ContainsKey(key))
                        edges[key].Add(e);
                    else
                        edges.Add(key, new List<Face> { e });

                    low = (ulong)e.Node.ElementAt(1);
                    high = (ulong)e.Node.ElementAt(2);
                    key = low > high ? (high << 32) + low : (low << 32) + high; //Premier noeud dans le mot de 64 bits de poid le plus faible
                    if (edges.ContainsKey(key))
                        edges[key].Add(e);
                    else
                        edges.Add(key, new List<Face> { e });

                    low = (ulong)e.Node.ElementAt(2);
                    high = (ulong)e.Node.ElementAt(3);
                    key = low > high ? (high << 32) + low : (low << 32) + high; //Premier noeud dans le mot de 64 bits de poid le plus faible
                    if (edges.ContainsKey(key))
                        edges[key].Add(e);
                    else
                        edges.Add(key, new List<Face> { e });

                    low = (ulong)e.Node.ElementAt(3);
                    high = (ulong)e.Node.ElementAt(0);
                    key = low > high ? (high << 32) + low : (low << 32) + high; //Premier noeud dans le mot de 64 bits de poid le plus faible
                    if (edges.ContainsKey(key))
                        edges[key].Add(e);
                    else
                        edges.Add(key, new List<Face> { e });
                }
            }

            // The 2D rule looks only at how many faces share an edge and at their section or
            // material; it does no normal test.
            if (NDim == 2)
                foreach (var e in edges)
                {
                    // Shared edge: shell faces contribute their shell Section, and all other faces
                    // contribute their face Material.
                    if (e.Value.Count > 1)
                    {
                        var hshSection = new HashSet<int>();
                        var hshMaterial = new HashSet<int>();
                        foreach (var f in e.Value)
                        {
                            if (f.Type == TypeOfElement.Shell)
                                hshSection.Add(Shells[f.Element].Section);
                            else
                                hshMaterial.Add(f.Material);
                        }

                        // Skips the edge when all shells on it share one section and all non-shell
                        // faces share one material. Example: two shells with sections 1 and 2 give
                        // hshSection.Count 2, so the edge is drawn as a section border.
                        if (hshSection.Count <= 1 && hshMaterial.Count <= 1)
                            continue;

                        // Decodes the key. Shifting right by 32 gives the smaller node index;
                        // shifting left then right by 32 clears the upper half and leaves the
                        // larger one. Key (3 << 32) + 7 gives 3 and 7.
                        low = (uint)(e.Key >> 32);
                        high = (uint)(e.Key << 32 >> 32);
                        pointsEdges.Add(pNodes[(int)low]);
                        pointsEdges.Add(pNodes[(int)high]);
                    }
                    else
                    {
                        // An edge owned by a single face is a free boundary and is always drawn in
                        // 2D.
                        low = (uint)(e.Key >> 32);
                        high = (uint)(e.Key << 32 >> 32);
                        pointsEdges.Add(pNodes[(int)low]);
                        pointsEdges.Add(pNodes[(int)high]);
                    }
                }
            else
            {
                int i = 0;
                foreach (var edge in edges)
                {
                    var invisible = false;
                    i++;

                    // Collects the faces on this edge whose node set does not repeat another
                    // face's node set on the same edge.
                    var list = new List<Face>();

                    // Pairwise test over the edge's faces, quadratic in their number. A face is
                    // dropped when ScrambledEquals matches its node list with any other face's
                    // list. When a node set appears twice on an edge, both copies are removed and
                    // neither survives.
                    for (var j = 0; j < edge.Value.Count; j++)
                    {
                        var test1 = false;
                        var nodes = edge.Value[j].Node;
                        for (var k = 0; k < edge.Value.Count; k++)
                        {
                            if (k != j)
                            {
                                var nodes2 = edge.Value[k].Node;

                                test1 = (test1 || ScrambledEquals(nodes, nodes2));
                            }
                        }
                        if (!test1) list.Add(edge.Value[j]);
                    }

                    // Exactly two distinct faces meet at the edge. It is hidden only when their
                    // normals agree within tolerance and they share a section (for shells) or a
                    // material (for other faces); a fold or a change of property keeps it.
                    if(list.Count == 2)
                    {
                        var e0 = list[0];
                        var e1 = list[1];
                        var n0 = e0.Global;
                        var n1 = e1.Global;
                        // Vector3D is a struct, so n0 and n1 are copies, and normalizing them
                        // leaves the faces' Global vectors unchanged.
                        n0.Normalize();
                        n1.Normalize();
                        var s0 = e0.Type == TypeOfElement.Shell ? Shells[e0.Element].Section : e0.Material;
                        var s1 = e1.Type == TypeOfElement.Shell ? Shells[e1.Element].Section : e1.Material;

                        // ContourError is a percentage converted into the tolerance for the normal
                        // test: a value of 2 gives 0.02.
                        float offset = (float)ContourError.Value.Value / 100f;

                        // Compares the dot product of the unit normals with 1, passing offset to
                        // MathLib.DoublesAreEquals as the tolerance. Faces with opposite normals
                        // give a dot product near -1, so they never count as coplanar here and
                        // their edge is drawn.
                        if (MathLib.DoublesAreEquals(Vector3D.DotProduct(n0, n1), 1, offset) && s0 == s1) //Coplanaires
                            invisible = true;

                    }
                    else if (list.Count == 0)
                    {
                        // Every face on this edge was removed as a repeated node set, so nothing
                        // is left to make it an outline edge.
                        invisible = true;
                    }

                    // Reached when one face remains, when three or more remain, and when a pair
                    // fails the coplanar test. The key is decoded as in the 2D branch.
                    if (!invisible)
                    {
                        low = (uint)(edge.Key >> 32);
                        high = (uint)(edge.Key << 32 >> 32);
                        pointsEdges.Add(pNodes[(int)low]);
                        pointsEdges.Add(pNodes[(int)high]);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the contour visual from GenContourBase with visibility filtering off. It uses
        /// ColorContour and ContourLineThick, or black at width 1 in black mode. The final size
        /// argument is one over the viewport diagonal in pixels: an 800 by 600 viewport gives
        /// 1/1000.
        /// </summary>
        private ModelVisual3D GenContour(bool withDisplacement, bool blackColoured)
        {
            var cContour = !blackColoured ? ColorContour : Colors.Black;
            var cThick = blackColoured ? 1 : Convert.ToDouble(ContourLineThick);
            var doSkipInvisibles = false;
            List<Point3D> pointsEdges = new List<Point3D>();
            GenContourBase(doSkipInvisibles, withDisplacement, pointsEdges);

            // Only a starting value; all four channels are overwritten below.
            Color color = Color.FromArgb(50, 255, 255, 255);
            color.R = cContour.R;
            color.G = cContour.G;
            color.B = cContour.B;
            // ContourLineOpacity is a percentage: 100 gives 255, and 50 gives 127.5, which the
            // byte cast truncates to 127.
            color.A = (byte)(Convert.ToDouble(ContourLineOpacity) / 100 * 255);

            //=================
            return new LineGroupVisual3D(pointsEdges, color, cThick, 1 / Math.Sqrt(curView.Vp.ActualWidth * curView.Vp.ActualWidth + curView.Vp.ActualHeight * curView.Vp.ActualHeight), Scale, Rot, Camera.LookDirection);
        }

        /// <summary>
        /// Builds the wireframe of visible shells and solids as a flat list of segment endpoints,
        /// two points per edge. Each shape draws its own edges, so an edge shared by neighbouring
        /// elements is emitted once per element.
        /// </summary>
        private ModelVisual3D GenMesh(bool withDisplacement, bool blackColoured)
        {
            var pNodes = withDisplacement ? GetDispNodes() : ListNodes;
            var cMesh = !blackColoured ? ColorMesh : Colors.Black;
            var cThick = blackColoured ? 1 : Convert.ToDouble(MeshLineThick);

            // Counts endpoints to preallocate the list. In 2D, Node4 of -1 means a triangle (3
            // edges) and anything else a quad (4 edges). In 3D, Node5 of -1 means a tetrahedron (6
            // edges), Node7 of -1 a prism (9 edges) and anything else a brick (12 edges). Each
            // edge costs 2 points, and hidden elements are counted too.
            var nbPointsSolid = 0;
            int i;
            if (NDim == 2)
                for (i = 0; i < NbSolids; i++)
                    nbPointsSolid += Solids[i].Node4 == -1 ? 2 * 3 : 2 * 4;
            else
                for (i = 0; i < NbSolids; i++)
                    nbPointsSolid += Solids[i].Node5 == -1 ? 2 * 6 : Solids[i].Node7 == -1 ? 2 * 9 : 2 * 12;

            // Reserves 4 edges, or 8 points, for every shell, visible or not.
            List<Point3D> linePoints = new List<Point3D>(2 * 4 * NbShells + nbPointsSolid);

            // Shells are always drawn as the closed loop Node1-Node2-Node3-Node4-Node1.
            for (i = 0; i < NbShells; i++)
            {
                if (!Shells[i].Visible) continue;

                //  Paire de points
                linePoints.Add(pNodes[Shells[i].Node1]);
                linePoints.Add(pNodes[Shells[i].Node2]);
                linePoints.Add(pNodes[Shells[i].Node2]);
                linePoints.Add(pNodes[Shells[i].Node3]);
                linePoints.Add(pNodes[Shells[i].Node3]);
                linePoints.Add(pNodes[Shells[i].Node4]);
                linePoints.Add(pNodes[Shells[i].Node4]);
                linePoints.Add(pNodes[Shells[i].Node1]);

            }

            // The -1 tests here must match those in the counting loop above, so that the same
            // shapes are recognised in both places.
            if (NDim == 2)
                for (i = 0; i < NbSolids; i++)
                {
                    if (!Solids[i].Visible) continue;
                    // Node4 of -1 marks a three-node element, drawn as a closed triangle.
                    if (Solids[i].Node4 == -1)
                    {
                        linePoints.Add(pNodes[Solids[i].Node1]);
                        linePoints.Add(pNodes[Solids[i].Node2]);
                        linePoints.Add(pNodes[Solids[i].Node2]);
                        linePoints.Add(pNodes[Solids[i].Node3]);
                        linePoints.Add(pNodes[Solids[i].Node3]);
                        linePoints.Add(pNodes[Solids[i].Node1]);
                        continue;
                    }

                    linePoints.Add(pNodes[Solids[i].Node1]);
                    linePoints.Add(pNodes[Solids[i].Node2]);
                    linePoints.Add(pNodes[Solids[i].Node2]);
                    linePoints.Add(pNodes[Solids[i].Node3]);
                    linePoints.Add(pNodes[Solids[i].Node3]);
                    linePoints.Add(pNodes[Solids[i].Node4]);
                    linePoints.Add(pNodes[Solids[i].Node4]);
                    linePoints.Add(pNodes[Solids[i].Node1]);
                }
            else
                for (i = 0; i < NbSolids; i++)
                {
                    if (!Solids[i].Visible) continue;
                    //  Tetra
                    if (Solids[i].Node5 == -1)
                    {
                        // Tetrahedron: the base triangle 1-2-3, then the three edges joining
                        // Node1, Node2 and Node3 to Node4.
                        linePoints.Add(pNodes[Solids[i].Node1]);
                        linePoints.Add(pNodes[Solids[i].Node2]);
                        linePoints.Add(pNodes[Solids[i].Node2]);
                        linePoints.Add(pNodes[Solids[i].Node3]);
                        linePoints.Add(pNodes[Solids[i].Node3]);
                        linePoints.Add(pNodes[Solids[i].Node1]);

                        linePoints.Add(pNodes[Solids[i].Node1]);
                        linePoints.Add(pNodes[Solids[i].Node4]);
                        linePoints.Add(pNodes[Solids[i].Node2]);
                        linePoints.Add(pNodes[Solids[i].Node4]);
                        linePoints.Add(pNodes[Solids[i].Node3]);
                        linePoints.Add(pNodes[Solids[i].Node4]);

                        continue;
                    }

                    //  Prisme
                    if (Solids[i].Node7 == -1)
                    {
                        // Prism: nine edges with none repeated, namely 1-2, 1-3, 1-4, 6-3, 6-4,
                        // 6-5, 2-5, 2-3 and 4-5.
                        linePoints.Add(pNodes[Solids[i].Node1]);
                        linePoints.Add(pNodes[Solids[i].Node2]);
                        linePoints.Add(pNodes[Solids[i].Node1]);
                        linePoints.Add(pNodes[Solids[i].Node3]);
                        linePoints.Add(pNodes[Solids[i].Node1]);
                        linePoints.Add(pNodes[Solids[i].Node4]);

                        linePoints.Add(pNodes[Solids[i].Node6]);
                        linePoints.Add(pNodes[Solids[i].Node3]);
                        linePoints.Add(pNodes[Solids[i].Node6]);
                        linePoints.Add(pNodes[Solids[i].Node4]);
                        linePoints.Add(pNodes[Solids[i].Node6]);
                        linePoints.Add(pNodes[Solids[i].Node5]);

                        linePoints.Add(pNodes[Solids[i].Node2]);
                        linePoints.Add(pNodes[Solids[i].Node5]);
                        linePoints.Add(pNodes[Solids[i].Node2]);
                        linePoints.Add(pNodes[Solids[i].Node3]);
                        linePoints.Add(pNodes[Solids[i].Node4]);
                        linePoints.Add(pNodes[Solids[i].Node5]);

                        continue;
                    }

                    //  Brick
                    linePoints.Add(pNodes[Solids[i].Node1]);
                    // Brick: corners Node1, Node8, Node3 and Node6 each emit their three edges. No
                    // two of these corners share an edge, so the twelve edges 1-2, 1-4, 1-5, 8-4,
                    // 8-5, 8-7, 3-4, 3-2, 3-7, 6-2, 6-7 and 6-5 each appear exactly once.
                    linePoints.Add(pNodes[Solids[i].Node2]);
                    linePoints.Add(pNodes[Solids[i].Node1]);
                    linePoints.Add(pNodes[Solids[i].Node4]);
                    linePoints.Add(pNodes[Solids[i].Node1]);
                    linePoints.Add(pNodes[Solids[i].Node5]);

                    linePoints.Add(pNodes[Solids[i].Node8]);
                    linePoints.Add(pNodes[Solids[i].Node4]);
                    linePoints.Add(pNodes[Solids[i].Node8]);
                    linePoints.Add(pNodes[Solids[i].Node5]);
                    linePoints.Add(pNodes[Solids[i].Node8]);
                    linePoints.Add(pNodes[Solids[i].Node7]);

                    linePoints.Add(pNodes[Solids[i].Node3]);
                    linePoints.Add(pNodes[Solids[i].Node4]);
                    linePoints.Add(pNodes[Solids[i].Node3]);
                    linePoints.Add(pNodes[Solids[i].Node2]);
                    linePoints.Add(pNodes[Solids[i].Node3]);
                    linePoints.Add(pNodes[Solids[i].Node7]);

                    linePoints.Add(pNodes[Solids[i].Node6]);
                    linePoints.Add(pNodes[Solids[i].Node2]);
                    linePoints.Add(pNodes[Solids[i].Node6]);
                    linePoints.Add(pNodes[Solids[i].Node7]);
                    linePoints.Add(pNodes[Solids[i].Node6]);
                    linePoints.Add(pNodes[Solids[i].Node5]);
                }

            // Same colour build as in GenContour, with MeshLineOpacity as the percentage.
            Color color = Color.FromArgb(50, 255, 255, 255);
            color.R = cMesh.R;
            color.G = cMesh.G;
            color.B = cMesh.B;
            color.A = (byte)(Convert.ToDouble(MeshLineOpacity) / 100 * 255);

            return new LineGroupVisual3D(linePoints, color, cThick, 1 / Math.Sqrt(curView.Vp.ActualWidth * curView.Vp.ActualWidth + curView.Vp.ActualHeight * curView.Vp.ActualHeight), Scale, Rot, Camera.LookDirection);
        }
        /// <summary>
        /// Builds support symbols for each fixation on a visible node. Arrows are appended to the
        /// children of supArrows, which must already be an instance, and labels are returned in two
        /// text groups. Which DOF numbers produce arrows or labels depends on TypeScenario and
        /// NDim.
        /// </summary>
        private void GenSupports(ref ModelVisual3D supArrows, out TextGroupVisual3D supBlockRotText, out TextGroupVisual3D supBlockDispText, bool withDisplacement, bool blackColoured)
        {
            var pNodes = withDisplacement ? GetDispNodes() : ListNodes;
            //  Calcul de position des fleches...
            Matrix3D invTmp = curView.Vp.GetTotalTransform2();
            // Inverting the total viewport transform maps screen positions back to world space.
            // The world distance between screen points (0,0) and (40,0) becomes the arrow length,
            // so support arrows stay about 40 pixels long at any zoom. Example: if those points
            // map 0.5 apart, each arrow is 0.5 units long.
            invTmp.Invert();
            Point3D p0 = invTmp.Transform(new Point3D(0, 0, 0));
            Point3D p1 = invTmp.Transform(new Point3D(40, 0, 0));
            double offset = (p1 - p0).Length;

            var invTmp2 = curView.Vp.GetTotalTransform2();
            invTmp2.Invert();
            // Up crossed with the reversed look direction gives the camera's horizontal screen
            // axis; together with UpDirection it orients the text labels toward the viewer.
            var leftMouse = Vector3D.CrossProduct(Camera.UpDirection, -Camera.LookDirection);
            var upMouse = Camera.UpDirection;

            //  Creation des modeles
            int ndl;

            // Each fixation yields at most NDofMax labels and, for arrows, two points per DOF.
            var txtRot = new List<TextModel3D>(Fixations.Count * NDofMax);
            var txtDisp = new List<TextModel3D>(Fixations.Count * NDofMax);
            var dispsDirts = new List<Point3D>(Fixations.Count * NDofMax * 2);
            var rotsDirts = new List<Point3D>(Fixations.Count * NDofMax * 2);

            // Scenarios not listed add nothing, so all lists stay empty and the returned visuals
            // are empty.
            switch (TypeScenario)
            {
                case Scenario.Mechanical:
                    if (NDim == 2)
                    {
                        foreach (Fixation fix in Fixations)
                        {
                            // Fixations on hidden nodes are skipped.
                            if (!NodesVisible[fix.Node]) continue;
                            Point3D p = pNodes[fix.Node];
                            for (int i = 1; i <= NDofMax; i++)
                            {
                                // NdlCddl maps a DOF number to an index into Cddls, whose entry is
                                // the label text. A DOF with no entry produces nothing.
                                if (!fix.NdlCddl.TryGetValue(i, out ndl))
                                    continue;
                                Point3D x;
                                // 2D: DOFs 1 and 2 add an arrow that starts offset away on the -x
                                // or -y side and ends at the node, labelled at its start. DOF 3
                                // adds only a '#'-prefixed label at the node. Other DOF numbers
                                // are ignored.
                                switch (i)
                                {
                                    case 1:
                                        x = p - offset * new Vector3D(1, 0, 0);
                                        rotsDirts.Add(x);
                                        rotsDirts.Add(p);
                                        txtDisp.Add(new TextModel3D(Cddls[ndl], x));
                                        break;
                                    case 2:
                                        x = p - offset * new Vector3D(0, 1, 0);
                                        rotsDirts.Add(x);
                                        rotsDirts.Add(p);
                                        txtDisp.Add(new TextModel3D(Cddls[ndl], x));
                                        break;
                                    case 3:
                                        txtRot.Add(new TextModel3D("#" + Cddls[ndl], p));
                                        break;
                                }
                            }
                        }
                    }
                    else
                    {
                        foreach (Fixation fix in Fixations)
                        {
                            if (!NodesVisible[fix.Node]) continue;
                            Point3D p = pNodes[fix.Node];
                            for (int i = 1; i <= NDofMax; i++)
                            {
                                if (!fix.NdlCddl.TryGetValue(i, out ndl))
                                    continue;
                                Point3D x;
                                // 3D: DOFs 1-3 add an arrow from the negative x, y or z side into
                                // rotsDirts, with its label in txtDisp. DOFs 4-6 add one from the
                                // positive side into dispsDirts, with its label in txtRot. DOF 7
                                // adds a '*' at the node.
                                switch (i)
                                {
                                    case 1:
                                        x = p - offset * new Vector3D(1, 0, 0);
                                        rotsDirts.Add(x);
                                        rotsDirts.Add(p);
                                        txtDisp.Add(new TextModel3D(Cddls[ndl], x));
                                        break;
                                    case 2:
                                        x = p - offset * new Vector3D(0, 1, 0);
                                        rotsDirts.Add(x);
                                        rotsDirts.Add(p);
                                        txtDisp.Add(new TextModel3D(Cddls[ndl], x));
                                        break;
                                    case 3:
                                        x = p - offset * new Vector3D(0, 0, 1);
                                        rotsDirts.Add(x);
                                        rotsDirts.Add(p);
                                        txtDisp.Add(new TextModel3D(Cddls[ndl], x));
                                        break;
                                    case 4:
                                        // Starting on the positive side places these arrows
                                        // opposite the DOF 1-3 arrows on the same axis, so the two
                                        // do not overlap.
                                        x = p + offset * new Vector3D(1, 0, 0);
                                        dispsDirts.Add(x);
                                        dispsDirts.Add(p);
                                        txtRot.Add(new TextModel3D(Cddls[ndl], x));
                                        break;
                                    case 5:
                                        x = p + offset * new Vector3D(0, 1, 0);
                                        dispsDirts.Add(x);
                                        dispsDirts.Add(p);
                                        txtRot.Add(new TextModel3D(Cddls[ndl], x));
                                        break;
                                    case 6:
                                        x = p + offset * new Vector3D(0, 0, 1);
                                        dispsDirts.Add(x);
                                        dispsDirts.Add(p);
                                        txtRot.Add(new TextModel3D(Cddls[ndl], x));
                                        break;
                                    case 7:
                                        txtRot.Add(new TextModel3D("*", p));
                                        break;
                                }
                            }
                        }
                    }
                    break;
                case Scenario.Torsion:
                case Scenario.OldTemperat:
                case Scenario.Temperature:
                case Scenario.StressesStrainsOrModulusInFibers:
                    // These scenarios draw no arrows. Each constrained DOF adds a '#'-prefixed
                    // label at the node, so a node with several DOFs gets several labels at the
                    // same point.
                    foreach (Fixation fix in Fixations)
                    {
                        if (!NodesVisible[fix.Node]) continue;
                        Point3D p = pNodes[fix.Node];
                        for (int i = 1; i <= NDofMax; i++)
                            if (fix.NdlCddl.TryGetValue(i, out ndl))
                                txtRot.Add(new TextModel3D("#" + Cddls[ndl], p));
                    }

                    break;
            }

            Color colorDisp;
            Color colorRot;
            // Red is used for the rotsDirts arrows and txtDisp labels, blue for the dispsDirts
            // arrows and txtRot labels; in black mode both are black.
            if (!blackColoured)
            {
                colorDisp = Colors.Red;
                colorRot = Colors.Blue;
            }
            else
                colorDisp = colorRot = Colors.Black;

            // The two arrow sets differ only in colour and in the boolean passed to
            // ArrowGroupVisual3D. Both take points in pairs, listed as the far point followed by
            // the node.
            supArrows.Children.Add(new ArrowGroupVisual3D(rotsDirts, colorDisp, 1 / Math.Sqrt(curView.Vp.ActualWidth * curView.Vp.ActualWidth + curView.Vp.ActualHeight * curView.Vp.ActualHeight), false, Scale));
            supArrows.Children.Add(new ArrowGroupVisual3D(dispsDirts, colorRot, 1 / Math.Sqrt(curView.Vp.ActualWidth * curView.Vp.ActualWidth + curView.Vp.ActualHeight * curView.Vp.ActualHeight), true, Scale));

            // Both label groups use right and bottom alignment relative to their anchors, the same
            // font settings and the camera-derived axes computed above.
            supBlockRotText = new TextGroupVisual3D(txtRot, PlotFont.FontFamily.Name, PlotFont.Size, colorRot, leftMouse, upMouse, 1 / Math.Sqrt(curView.Vp.ActualWidth * curView.Vp.ActualWidth + curView.Vp.ActualHeight * curView.Vp.ActualHeight), System.Windows.HorizontalAlignment.Right, System.Windows.VerticalAlignment.Bottom, Rot, Scale);
            supBlockDispText = new TextGroupVisual3D(txtDisp, PlotFont.FontFamily.Name, PlotFont.Size, colorDisp, leftMouse, upMouse, 1 / Math.Sqrt(curView.Vp.ActualWidth * curView.Vp.ActualWidth + curView.Vp.ActualHeight * curView.Vp.ActualHeight), System.Windows.HorizontalAlignment.Right, System.Windows.VerticalAlignment.Bottom, Rot, Scale);
        }
        /// <summary>
        /// Draws reaction forces at visible nodes for the selected time step. It adds one arrow per
        /// requested component (Fx, Fy, Fz) and optionally the resultant, each ending at the node,
        /// and labels magnitudes on nodes with labels activated. reactions and txtReactions are
        /// always assigned, as empty visuals when there is nothing to draw.
        /// </summary>
        private void GenReactions(bool drawFx, bool drawFy, bool drawFz, bool drawNet, bool withDisplacement, out ModelVisual3D reactions, out TextGroupVisual3D txtReactions, ref bool someLabelActive)
        {
            reactions = new ModelVisual3D();
            txtReactions = new TextGroupVisual3D();
            List<TextModel3D> txtParts = new List<TextModel3D>();
            var pNodes = withDisplacement ? GetDispNodes() : ListNodes;

            // Without reaction results, the empty visuals created above are returned and
            // someLabelActive is left unchanged.
            if (!HaveReactions)
                return;

            #region Création 3D

            var rotsDirts = new List<Point3D> { };
            // Reserves two points per enabled component per node: Fx plus Net on 100 nodes
            // reserves 400.
            rotsDirts.Capacity = ((drawFx ? 2 : 0) + (drawFy ? 2 : 0) + (drawFz ? 2 : 0) + (drawNet ? 2 : 0)) * NbNodes;
            var scaleFactor = Convert.ToDouble(ForcesOptions.React_N.Text);
            // Indexed by Times.SelectedIndex, so a time step must be selected.
            StepDisp s = StepsDisp[Times.SelectedIndex];
            for (int i = 0; i < NbNodes; i++)
            {
                if (!NodesVisible[i])
                    continue;
                // Set for every visible node, whether or not that node has a reaction entry.
                someLabelActive = true;
                List<double> vals;
                // vals holds the components in the order x, y, z; Fz and the 3D resultant read
                // vals[2].
                if (s.ReactionsFromNode.TryGetValue(i, out vals))
                {
                    if (drawFx)
                    {
                        // The tail sits at the node minus the scaled force, so the arrow runs from
                        // the tail into the node along the force. Example: Fx = 200 with scale
                        // 0.01 puts the tail 2 units toward -x from the node.
                        Point3D x = new Point3D(pNodes[i].X - vals[0] * scaleFactor, pNodes[i].Y, pNodes[i].Z);
                        rotsDirts.Add(x);
                        rotsDirts.Add(pNodes[i]);
                        double offset = (double)LabelsOffset;
                        // The label is moved LabelsOffset further along the normalised vector from
                        // MathLib.GetVector(node, tail). Only its x component is used, so the
                        // label stays on the arrow's axis.
                        Vector3D dirnorm = MathLib.GetVector(pNodes[i], x);
                        dirnorm.Normalize();
                        Point3D xn = x + new Vector3D(dirnorm.X * offset, 0, 0);
                        // "##0" prints the absolute value rounded to a whole number: -1234.6 shows
                        // as 1235.
                        if (LabelsActivatedInNodes[i])
                            txtParts.Add(new TextModel3D(Math.Abs(vals[0]).ToString("##0"), xn));
                    }
                    if (drawFy)
                    {
                        Point3D x = new Point3D(pNodes[i].X, pNodes[i].Y - vals[1] * scaleFactor, pNodes[i].Z);
                        rotsDirts.Add(x);
                        rotsDirts.Add(pNodes[i]);
                        double offset = (double)LabelsOffset;
                        Vector3D dirnorm = MathLib.GetVector(pNodes[i], x);
                        dirnorm.Normalize();
                        Point3D xn = x + new Vector3D(0, dirnorm.Y * offset, 0);
                        if (LabelsActivatedInNodes[i])
                            txtParts.Add(new TextModel3D(Math.Abs(vals[1]).ToString("##0"), xn));
                    }
                    if (drawFz)
                    {
                        Point3D x = new Point3D(pNodes[i].X, pNodes[i].Y, pNodes[i].Z - vals[2] * scaleFactor);
                        rotsDirts.Add(x);
                        rotsDirts.Add(pNodes[i]);
                        double offset = (double)LabelsOffset;
                        Vector3D dirnorm = MathLib.GetVector(pNodes[i], x);
                        dirnorm.Normalize();
                        Point3D xn = x + new Vector3D(0, 0, dirnorm.Z * offset);
                        if (LabelsActivatedInNodes[i])
                            txtParts.Add(new TextModel3D(Math.Abs(vals[2]).ToString("##0"), xn));
                    }
                    if (drawNet)
                    {
                        // Resultant arrow. In 2D the tail's Z is set to 0 rather than to the
                        // node's Z.
                        Point3D x = NDim == 2
                            ? new Point3D(pNodes[i].X - vals[0] * scaleFactor, pNodes[i].Y - vals[1] * scaleFactor, 0)
                            : new Point3D(pNodes[i].X - vals[0] * scaleFactor, pNodes[i].Y - vals[1] * scaleFactor,
                                pNodes[i].Z - vals[2] * scaleFactor);
                        rotsDirts.Add(x);
                        rotsDirts.Add(pNodes[i]);
                        // The label shows the length of the force vector over the components in
                        // use: Fx 3 and Fy 4 in 2D give 5.
                        double xyNorm = NDim == 2
                            ? Math.Sqrt(Math.Pow(vals[0], 2) + Math.Pow(vals[1], 2))
                            : Math.Sqrt(Math.Pow(vals[0], 2) + Math.Pow(vals[1], 2) + Math.Pow(vals[2], 2));
                        double offset = (double)LabelsOffset;
                        Vector3D dirnorm = MathLib.GetVector(pNodes[i], x);
                        dirnorm.Normalize();
                        // Unlike the single-component labels, the resultant label moves along all
                        // three components of the direction.
                        Point3D xn = x + new Vector3D(dirnorm.X * offset, dirnorm.Y * offset, dirnorm.Z * offset);
                        if (LabelsActivatedInNodes[i])
                            txtParts.Add(new TextModel3D(Math.Abs(xyNorm).ToString("##0"), xn));
                    }
                }
            }

            Color color = Colors.Black;
            // The visuals are replaced only when at least one arrow was produced. Arrows and
            // labels are black, and labels are centred on their anchor.
            if (rotsDirts.Count > 0)
            {
                reactions = new ArrowGroupVisual3D(rotsDirts, color, 1 / Math.Sqrt(curView.Vp.ActualWidth * curView.Vp.ActualWidth + curView.Vp.ActualHeight * curView.Vp.ActualHeight), false, Scale);
                txtReactions = new TextGroupVisual3D(txtParts, PlotFont.FontFamily.Name, PlotFont.Size, Colors.Black, Vector3D.CrossProduct(Camera.UpDirection, -Camera.LookDirection), Camera.UpDirection, 1 / Math.Sqrt(curView.Vp.ActualWidth * curView.Vp.ActualWidth + curView.Vp.ActualHeight * curView.Vp.ActualHeight), System.Windows.HorizontalAlignment.Center, System.Windows.VerticalAlignment.Center, Rot, Scale);
            }
            #endregion

        }
        #endregion
    }
}
