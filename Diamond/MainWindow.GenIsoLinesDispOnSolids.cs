/*
 * Builds a WPF 3D model of contour lines over the visible solid elements of the mesh, coloured by
 * one displacement quantity per node and optionally drawn on the deformed shape. For each visible
 * solid it reads the node displacement vectors, turns them into one scalar per node (vector length
 * or one axis), and breaks every element face into triangles, each passed with its three corner
 * positions and values to SolidLineTemperature3D. All those calls share pointList, one point
 * bucket per contour level, and after every solid is processed each non-empty bucket becomes one
 * LineGroupVisual3D child of the returned model. Quadrilateral faces are fanned into four
 * triangles around their centroid, whose value is the average of the four corners.
 */
using Diamond.Common;
using Diamond.Common.Models;
using Diamond.Common.Entities;
using Diamond.Library;
using System;
using System.Collections.Generic;
using System.Windows.Media.Media3D;
namespace Diamond {

    public partial class MainWindow {

        /// <summary>
        /// Returns a new ModelVisual3D each call; the work lies in filling pointList. displacements
        /// is indexed by the same node numbers as ListNodes, so it needs an entry for every node
        /// any visible solid refers to. componentsType selects the scalar: 0 uses vector length,
        /// and 1, 2 and 3 use X, Y and Z. nbCurves, minTemp, stepTemp, automatic and minUserTemp
        /// are forwarded to SolidLineTemperature3D, while automatic, oneColor and nbCurves also
        /// steer the colour given to each bucket.
        /// </summary>
        private ModelVisual3D GenIsoLinesDispOnSolids
        (Displacement[] displacements, int nbCurves, int componentsType, double minTemp, double minUserTemp, double stepTemp, bool automatic, bool oneColor, bool withDisplacement) {
            // UadScale.Value is nullable; when it has no value a factor of 1 is used, so the
            // deformed shape is drawn with the raw displacements. The factor only moves the drawn
            // points; the contour values always come from the unscaled vectors.
            double scale = UadScale.Value ?? 1;
            // Held in a local so every lookup in the loops goes through one reference to the node
            // position list.
            List<Point3D> localListNodes = ListNodes;
            // Starts empty; children are added only in the last loop, after every solid has been
            // processed.
            ModelVisual3D model = new ModelVisual3D();
            int node1, node2, node3, node4, node5, node6, node7, node8;
            // Declared outside the loops, so these carry over between solids; a componentsType
            // outside 0 to 3 matches no case and leaves them at the previous solid's values, or 0
            // before the first.
            double disp1 = 0, disp2 = 0, disp3 = 0, disp4 = 0, disp5 = 0, disp6 = 0, disp7 = 0, disp8 = 0;
            double temperature;
            // Point3D is a struct, so center is passed by value; overwriting its fields for the
            // next face after a call does not change what an earlier call received.
            Point3D center = new Point3D(0, 0, 0);
            Vector3D vect1, vect2, vect3, vect4;
            // Only an initial capacity for each bucket; the lists still grow past it if more
            // points are added.
            int estimatedLinesCount = 144 * NbSolids;
            Point3D point1List, 
                    point2List, 
                    point3List, 
                    point4List;
            // One bucket per contour level, indexed 0 to nbCurves, so there are nbCurves + 1 of
            // them; every SolidLineTemperature3D call receives the whole array and the final loop
            // reads it back.
            List<Point3D>[] pointList = new List<Point3D>[nbCurves + 1];
            int i;
            for (i = 0; i <= nbCurves; i++) pointList[i] = new List<Point3D>(estimatedLinesCount);
            // NDim chooses how Solids are read: with 2, each solid is a triangle or quadrangle
            // whose own area is contoured; any other value takes the branch below, which treats
            // each solid as a volume and contours only its faces.
            if (NDim == 2) {
                for (i = 0; i < NbSolids; i++) {
                    // Hidden solids contribute nothing, so their nodes need no displacement entry
                    // unless a visible solid shares them.
                    if (Solids[i].Visible) {
                        node1 = Solids[i].Node1;
                        node2 = Solids[i].Node2;
                        node3 = Solids[i].Node3;
                        // Displacement1 to Displacement3 become X, Y and Z of one vector, used
                        // both to shift the node and to derive its scalar.
                        vect1 = new Vector3D(displacements[node1].Displacement1, displacements[node1].Displacement2, displacements[node1].Displacement3);
                        vect2 = new Vector3D(displacements[node2].Displacement1, displacements[node2].Displacement2, displacements[node2].Displacement3);
                        vect3 = new Vector3D(displacements[node3].Displacement1, displacements[node3].Displacement2, displacements[node3].Displacement3);
                        // Example: a node at (1, 0, 0) with displacement (0.01, 0, 0) and scale
                        // 100 is drawn at (2, 0, 0), while componentsType 1 still gives it the
                        // value 0.01.
                        if (withDisplacement) {
                            point1List = localListNodes[node1] + (vect1 * scale);
                            point2List = localListNodes[node2] + (vect2 * scale);
                            point3List = localListNodes[node3] + (vect3 * scale);
                        }
                        else {
                            point1List = localListNodes[node1];
                            point2List = localListNodes[node2];
                            point3List = localListNodes[node3];
                        }
                        // For componentsType 0 the value is the magnitude and never negative; for
                        // example (3, 4, 0) gives 5, whereas 1, 2 and 3 give 3, 4 and 0 and may be
                        // negative.
                        switch (componentsType) {
                            case 0:
                                disp1 = vect1.Length;
                                disp2 = vect2.Length;
                                disp3 = vect3.Length;
                                break;
                            case 1:
                                disp1 = vect1.X;
                                disp2 = vect2.X;
                                disp3 = vect3.X;
                                break;
                            case 2:
                                disp1 = vect1.Y;
                                disp2 = vect2.Y;
                                disp3 = vect3.Y;
                                break;
                            case 3:
                                disp1 = vect1.Z;
                                disp2 = vect2.Z;
                                disp3 = vect3.Z;
                                break;
                        }
                        // Node4 of -1 marks a three-node element; any other value is taken as a
                        // fourth node index and read from displacements and the node list.
                        switch (node4 = Solids[i].Node4) {
                            case -1: //triangle
                                // A triangle needs no splitting and goes straight through with its
                                // three corner values.
                                SolidLineTemperature3D(point1List, point2List, point3List, disp1, disp2, disp3, nbCurves, minTemp, stepTemp, automatic, minUserTemp, pointList);
                                break;
                            default:  //quadrangle
                                // The fourth node's position and value follow the same
                                // withDisplacement and componentsType rules as the first three.
                                vect4 = new Vector3D(displacements[node4].Displacement1, displacements[node4].Displacement2, displacements[node4].Displacement3);
                                if (withDisplacement) point4List = localListNodes[node4] + (vect4 * scale);
                                else point4List = localListNodes[node4];
                                switch (componentsType) {
                                    case 0:
                                        disp4 = vect4.Length;
                                        break;
                                    case 1:
                                        disp4 = vect4.X;
                                        break;
                                    case 2:
                                        disp4 = vect4.Y;
                                        break;
                                    case 3:
                                        disp4 = vect4.Z;
                                        break;
                                }
                                // The quadrangle is not split along a diagonal but fanned around
                                // the average of its four drawn corners, which are the displaced
                                // ones when withDisplacement is set.
                                center.X = (point1List.X + point2List.X + point3List.X + point4List.X) / 4;
                                center.Y = (point1List.Y + point2List.Y + point3List.Y + point4List.Y) / 4;
                                center.Z = (point1List.Z + point2List.Z + point3List.Z + point4List.Z) / 4;
                                // The centre value is the plain mean of the four corner values;
                                // corners 1, 2, 3 and 6 give a centre of 3.
                                temperature = (disp1 + disp2 + disp3 + disp4) / 4;

                                // Four triangles, one per edge 1-2, 2-3, 3-4 and 4-1, each closed
                                // by the centre; the corners must follow each other around the
                                // element for these triangles to tile it.
                                SolidLineTemperature3D(point1List, point2List, center, disp1, disp2, temperature, nbCurves, minTemp, stepTemp, automatic, minUserTemp, pointList);
                                SolidLineTemperature3D(point2List, point3List, center, disp2, disp3, temperature, nbCurves, minTemp, stepTemp, automatic, minUserTemp, pointList);
                                SolidLineTemperature3D(point3List, point4List, center, disp3, disp4, temperature, nbCurves, minTemp, stepTemp, automatic, minUserTemp, pointList);
                                SolidLineTemperature3D(point4List, point1List, center, disp4, disp1, temperature, nbCurves, minTemp, stepTemp, automatic, minUserTemp, pointList);
                                break;
                        }
                    }
                }
            }
            else { //nDim==3
                // Each visible solid is handled as a volume: only its faces are turned into
                // triangles, and each solid processes all its faces by itself, so a face shared by
                // two visible solids is passed through twice.
                for (i = 0; i < NbSolids; i++) {
                    if (Solids[i].Visible) {
                        node1 = Solids[i].Node1;
                        node2 = Solids[i].Node2;
                        node3 = Solids[i].Node3;
                        // In this branch every solid is read as having at least four nodes; Node5
                        // then tells the kinds apart.
                        node4 = Solids[i].Node4;
                        vect1 = new Vector3D(displacements[node1].Displacement1, displacements[node1].Displacement2, displacements[node1].Displacement3);
                        vect2 = new Vector3D(displacements[node2].Displacement1, displacements[node2].Displacement2, displacements[node2].Displacement3);
                        vect3 = new Vector3D(displacements[node3].Displacement1, displacements[node3].Displacement2, displacements[node3].Displacement3);
                        // All four vectors are built before the shape is known, since every
                        // element kind in this branch uses nodes 1 to 4.
                        vect4 = new Vector3D(displacements[node4].Displacement1, displacements[node4].Displacement2, displacements[node4].Displacement3);
                        if (withDisplacement) {
                            point1List = localListNodes[node1] + (vect1 * scale);
                            point2List = localListNodes[node2] + (vect2 * scale);
                            point3List = localListNodes[node3] + (vect3 * scale);
                            point4List = localListNodes[node4] + (vect4 * scale);
                        }
                        else {
                            point1List = localListNodes[node1];
                            point2List = localListNodes[node2];
                            point3List = localListNodes[node3];
                            point4List = localListNodes[node4];
                        }
                        // Values for nodes 1 to 4 are chosen together here; nodes 5 to 8 repeat
                        // the same switch once their shape is known.
                        switch (componentsType) {
                            case 0:
                                disp1 = vect1.Length;
                                disp2 = vect2.Length;
                                disp3 = vect3.Length;
                                disp4 = vect4.Length;
                                break;
                            case 1:
                                disp1 = vect1.X;
                                disp2 = vect2.X;
                                disp3 = vect3.X;
                                disp4 = vect4.X;
                                break;
                            case 2:
                                disp1 = vect1.Y;
                                disp2 = vect2.Y;
                                disp3 = vect3.Y;
                                disp4 = vect4.Y;
                                break;
                            case 3:
                                disp1 = vect1.Z;
                                disp2 = vect2.Z;
                                disp3 = vect3.Z;
                                disp4 = vect4.Z;
                                break;
                        }
                        // Node5 of -1 marks a four-node tetrahedron; otherwise Node6 is read as
                        // well and Node7 decides between prism and hexahedron.
                        switch (node5 = Solids[i].Node5) {
                            case -1: //tetrahedron, poly4
                                // The four faces are the triangles 1-2-3, 1-3-4, 1-2-4 and 2-3-4,
                                // each sent as is.
                                SolidLineTemperature3D(point1List, point2List, point3List, disp1, disp2, disp3, nbCurves, minTemp, stepTemp, automatic, minUserTemp, pointList);
                                SolidLineTemperature3D(point1List, point3List, point4List, disp1, disp3, disp4, nbCurves, minTemp, stepTemp, automatic, minUserTemp, pointList);
                                SolidLineTemperature3D(point1List, point2List, point4List, disp1, disp2, disp4, nbCurves, minTemp, stepTemp, automatic, minUserTemp, pointList);
                                SolidLineTemperature3D(point2List, point3List, point4List, disp2, disp3, disp4, nbCurves, minTemp, stepTemp, automatic, minUserTemp, pointList);
                                break;
                            default:
                                node6 = Solids[i].Node6;
                                // vect5 and vect6 are declared here because only solids with a
                                // Node5 reach this branch.
                                Vector3D vect5 = new Vector3D(displacements[node5].Displacement1, displacements[node5].Displacement2, displacements[node5].Displacement3);
                                Vector3D vect6 = new Vector3D(displacements[node6].Displacement1, displacements[node6].Displacement2, displacements[node6].Displacement3);
                                Point3D point5List,
                                        point6List;
                                if (withDisplacement) {
                                    point5List = localListNodes[node5] + (vect5 * scale);
                                    point6List = localListNodes[node6] + (vect6 * scale);
                                }
                                else {
                                    point5List = localListNodes[node5];
                                    point6List = localListNodes[node6];
                                }
                                // Same component choice as above, repeated for the two extra nodes
                                // so all six values share one meaning.
                                switch (componentsType) {
                                    case 0:
                                        disp5 = vect5.Length;
                                        disp6 = vect6.Length;
                                        break;
                                    case 1:
                                        disp5 = vect5.X;
                                        disp6 = vect6.X;
                                        break;
                                    case 2:
                                        disp5 = vect5.Y;
                                        disp6 = vect6.Y;
                                        break;
                                    case 3:
                                        disp5 = vect5.Z;
                                        disp6 = vect6.Z;
                                        break;
                                }
                                // Node7 of -1 marks a six-node prism; any other value is read with
                                // Node8 as an eight-node hexahedron.
                                switch (node7 = Solids[i].Node7) {
                                    case -1: //prism
                                        // Triangles 1-2-3 and 4-5-6 are the prism's two end faces;
                                        // the three side faces follow as quadrangles pairing node
                                        // k with node k+3.
                                        SolidLineTemperature3D(point1List, point2List, point3List, disp1, disp2, disp3, nbCurves, minTemp, stepTemp, automatic, minUserTemp, pointList);
                                        SolidLineTemperature3D(point4List, point5List, point6List, disp4, disp5, disp6, nbCurves, minTemp, stepTemp, automatic, minUserTemp, pointList);

                                        // Side face 2-5-6-3: its centre and mean value are built
                                        // the same way as for the 2D quadrangle, then it is fanned
                                        // into four triangles.
                                        center.X = (point2List.X + point5List.X + point6List.X + point3List.X) / 4;
                                        center.Y = (point2List.Y + point5List.Y + point6List.Y + point3List.Y) / 4;
                                        center.Z = (point2List.Z + point5List.Z + point6List.Z + point3List.Z) / 4;
                                        temperature = (disp2 + disp5 + disp6 + disp3) / 4;

                                        SolidLineTemperature3D(point2List, point5List, center, disp2, disp5, temperature, nbCurves, minTemp, stepTemp, automatic, minUserTemp, pointList);
                                        SolidLineTemperature3D(point5List, point6List, center, disp5, disp6, temperature, nbCurves, minTemp, stepTemp, automatic, minUserTemp, pointList);
                                        SolidLineTemperature3D(point6List, point3List, center, disp6, disp3, temperature, nbCurves, minTemp, stepTemp, automatic, minUserTemp, pointList);
                                        SolidLineTemperature3D(point3List, point2List, center, disp3, disp2, temperature, nbCurves, minTemp, stepTemp, automatic, minUserTemp, pointList);

                                        // Side face 1-4-6-3, joining edge 1-3 with edge 4-6;
                                        // center and temperature are overwritten here, which
                                        // leaves the previous face's calls unaffected since they
                                        // already received their copies.
                                        center.X = (point1List.X + point4List.X + point6List.X + point3List.X) / 4;
                                        center.Y = (point1List.Y + point4List.Y + point6List.Y + point3List.Y) / 4;
                                        center.Z = (point1List.Z + point4List.Z + point6List.Z + point3List.Z) / 4;
                                        temperature = (disp1 + disp4 + disp6 + disp3) / 4;

                                        SolidLineTemperature3D(point1List, point4List, center, disp1, disp4, temperature, nbCurves, minTemp, stepTemp, automatic, minUserTemp, pointList);
                                        SolidLineTemperature3D(point4List, point6List, center, disp4, disp6, temperature, nbCurves, minTemp, stepTemp, automatic, minUserTemp, pointList);
                                        SolidLineTemperature3D(point6List, point3List, center, disp6, disp3, temperature, nbCurves, minTemp, stepTemp, automatic, minUserTemp, pointList);
                                        SolidLineTemperature3D(point3List, point1List, center, disp3, disp1, temperature, nbCurves, minTemp, stepTemp, automatic, minUserTemp, pointList);

                                        // Side face 1-2-5-4; after it all five prism faces, two
                                        // triangles plus twelve fan triangles, have been passed
                                        // on.
                                        center.X = (point1List.X + point2List.X + point5List.X + point4List.X) / 4;
                                        center.Y = (point1List.Y + point2List.Y + point5List.Y + point4List.Y) / 4;
                                        center.Z = (point1List.Z + point2List.Z + point5List.Z + point4List.Z) / 4;
                                        temperature = (disp1 + disp2 + disp5 + disp4) / 4;

                                        SolidLineTemperature3D(point1List, point2List, center, disp1, disp2, temperature, nbCurves, minTemp, stepTemp, automatic, minUserTemp, pointList);
                                        SolidLineTemperature3D(point2List, point5List, center, disp2, disp5, temperature, nbCurves, minTemp, stepTemp, automatic, minUserTemp, pointList);
                                        SolidLineTemperature3D(point5List, point4List, center, disp5, disp4, temperature, nbCurves, minTemp, stepTemp, automatic, minUserTemp, pointList);
                                        SolidLineTemperature3D(point4List, point1List, center, disp4, disp1, temperature, nbCurves, minTemp, stepTemp, automatic, minUserTemp, pointList);
                                        break;
                                    default: //hexahedron
                                        // Node8 is read without a -1 check, so a solid reaching
                                        // here must have eight valid node indices.
                                        node8 = Solids[i].Node8;
                                        Vector3D vect7 = new Vector3D(displacements[node7].Displacement1, displacements[node7].Displacement2, displacements[node7].Displacement3),
                                                 vect8 = new Vector3D(displacements[node8].Displacement1, displacements[node8].Displacement2, displacements[node8].Displacement3);
                                        Point3D point7List,
                                                point8List;
                                        if (withDisplacement) {
                                            point7List = localListNodes[node7] + (vect7 * scale);
                                            point8List = localListNodes[node8] + (vect8 * scale);
                                        }
                                        else {
                                            point7List = localListNodes[node7];
                                            point8List = localListNodes[node8];
                                        }
                                        // Component choice for the last two nodes, completing the
                                        // eight values used by the faces below.
                                        switch (componentsType) {
                                            case 0:
                                                disp7 = vect7.Length;
                                                disp8 = vect8.Length;
                                                break;
                                            case 1:
                                                disp7 = vect7.X;
                                                disp8 = vect8.X;
                                                break;
                                            case 2:
                                                disp7 = vect7.Y;
                                                disp8 = vect8.Y;
                                                break;
                                            case 3:
                                                disp7 = vect7.Z;
                                                disp8 = vect8.Z;
                                                break;
                                        }

                                        // Face 1-2-3-4, the first of six quadrangle faces; each
                                        // gets its centre and mean value and four fan triangles,
                                        // 24 calls per hexahedron.
                                        center.X = (point1List.X + point2List.X + point3List.X + point4List.X) / 4;
                                        center.Y = (point1List.Y + point2List.Y + point3List.Y + point4List.Y) / 4;
                                        center.Z = (point1List.Z + point2List.Z + point3List.Z + point4List.Z) / 4;
                                        temperature = (disp1 + disp2 + disp3 + disp4) / 4;

                                        SolidLineTemperature3D(point1List, point2List, center, disp1, disp2, temperature, nbCurves, minTemp, stepTemp, automatic, minUserTemp, pointList);
                                        SolidLineTemperature3D(point2List, point3List, center, disp2, disp3, temperature, nbCurves, minTemp, stepTemp, automatic, minUserTemp, pointList);
                                        SolidLineTemperature3D(point3List, point4List, center, disp3, disp4, temperature, nbCurves, minTemp, stepTemp, automatic, minUserTemp, pointList);
                                        SolidLineTemperature3D(point4List, point1List, center, disp4, disp1, temperature, nbCurves, minTemp, stepTemp, automatic, minUserTemp, pointList);

                                        // Face 1-2-6-5, joining edge 1-2 with edge 5-6.
                                        center.X = (point1List.X + point2List.X + point6List.X + point5List.X) / 4;
                                        center.Y = (point1List.Y + point2List.Y + point6List.Y + point5List.Y) / 4;
                                        center.Z = (point1List.Z + point2List.Z + point6List.Z + point5List.Z) / 4;
                                        temperature = (disp1 + disp2 + disp6 + disp5) / 4;

                                        SolidLineTemperature3D(point1List, point2List, center, disp1, disp2, temperature, nbCurves, minTemp, stepTemp, automatic, minUserTemp, pointList);
                                        SolidLineTemperature3D(point2List, point6List, center, disp2, disp6, temperature, nbCurves, minTemp, stepTemp, automatic, minUserTemp, pointList);
                                        SolidLineTemperature3D(point6List, point5List, center, disp6, disp5, temperature, nbCurves, minTemp, stepTemp, automatic, minUserTemp, pointList);
                                        SolidLineTemperature3D(point5List, point1List, center, disp5, disp1, temperature, nbCurves, minTemp, stepTemp, automatic, minUserTemp, pointList);

                                        // Face 4-3-7-8, opposite 1-2-6-5 across the element.
                                        center.X = (point4List.X + point3List.X + point7List.X + point8List.X) / 4;
                                        center.Y = (point4List.Y + point3List.Y + point7List.Y + point8List.Y) / 4;
                                        center.Z = (point4List.Z + point3List.Z + point7List.Z + point8List.Z) / 4;
                                        temperature = (disp4 + disp3 + disp7 + disp8) / 4;

                                        SolidLineTemperature3D(point4List, point3List, center, disp4, disp3, temperature, nbCurves, minTemp, stepTemp, automatic, minUserTemp, pointList);
                                        SolidLineTemperature3D(point3List, point7List, center, disp3, disp7, temperature, nbCurves, minTemp, stepTemp, automatic, minUserTemp, pointList);
                                        SolidLineTemperature3D(point7List, point8List, center, disp7, disp8, temperature, nbCurves, minTemp, stepTemp, automatic, minUserTemp, pointList);
                                        SolidLineTemperature3D(point8List, point4List, center, disp8, disp4, temperature, nbCurves, minTemp, stepTemp, automatic, minUserTemp, pointList);

                                        // Face 2-6-7-3, joining edge 2-3 with edge 6-7.
                                        center.X = (point2List.X + point6List.X + point7List.X + point3List.X) / 4;
                                        center.Y = (point2List.Y + point6List.Y + point7List.Y + point3List.Y) / 4;
                                        center.Z = (point2List.Z + point6List.Z + point7List.Z + point3List.Z) / 4;
                                        temperature = (disp2 + disp6 + disp7 + disp3) / 4;

                                        SolidLineTemperature3D(point2List, point6List, center, disp2, disp6, temperature, nbCurves, minTemp, stepTemp, automatic, minUserTemp, pointList);
                                        SolidLineTemperature3D(point6List, point7List, center, disp6, disp7, temperature, nbCurves, minTemp, stepTemp, automatic, minUserTemp, pointList);
                                        SolidLineTemperature3D(point7List, point3List, center, disp7, disp3, temperature, nbCurves, minTemp, stepTemp, automatic, minUserTemp, pointList);
                                        SolidLineTemperature3D(point3List, point2List, center, disp3, disp2, temperature, nbCurves, minTemp, stepTemp, automatic, minUserTemp, pointList);

                                        // Face 5-6-7-8, opposite 1-2-3-4.
                                        center.X = (point5List.X + point6List.X + point7List.X + point8List.X) / 4;
                                        center.Y = (point5List.Y + point6List.Y + point7List.Y + point8List.Y) / 4;
                                        center.Z = (point5List.Z + point6List.Z + point7List.Z + point8List.Z) / 4;
                                        temperature = (disp5 + disp6 + disp7 + disp8) / 4;

                                        SolidLineTemperature3D(point5List, point6List, center, disp5, disp6, temperature, nbCurves, minTemp, stepTemp, automatic, minUserTemp, pointList);
                                        SolidLineTemperature3D(point6List, point7List, center, disp6, disp7, temperature, nbCurves, minTemp, stepTemp, automatic, minUserTemp, pointList);
                                        SolidLineTemperature3D(point7List, point8List, center, disp7, disp8, temperature, nbCurves, minTemp, stepTemp, automatic, minUserTemp, pointList);
                                        SolidLineTemperature3D(point8List, point5List, center, disp8, disp5, temperature, nbCurves, minTemp, stepTemp, automatic, minUserTemp, pointList);

                                        // Face 1-5-8-4, opposite 2-6-7-3; the corners in each face
                                        // are listed in order around it so the fan triangles tile
                                        // the face.
                                        center.X = (point1List.X + point5List.X + point8List.X + point4List.X) / 4;
                                        center.Y = (point1List.Y + point5List.Y + point8List.Y + point4List.Y) / 4;
                                        center.Z = (point1List.Z + point5List.Z + point8List.Z + point4List.Z) / 4;
                                        temperature = (disp1 + disp5 + disp8 + disp4) / 4;

                                        SolidLineTemperature3D(point1List, point5List, center, disp1, disp5, temperature, nbCurves, minTemp, stepTemp, automatic, minUserTemp, pointList);
                                        SolidLineTemperature3D(point5List, point8List, center, disp5, disp8, temperature, nbCurves, minTemp, stepTemp, automatic, minUserTemp, pointList);
                                        SolidLineTemperature3D(point8List, point4List, center, disp8, disp4, temperature, nbCurves, minTemp, stepTemp, automatic, minUserTemp, pointList);
                                        SolidLineTemperature3D(point4List, point1List, center, disp4, disp1, temperature, nbCurves, minTemp, stepTemp, automatic, minUserTemp, pointList);
                                        break;
                                }
                                break;
                        }
                    }
                }
            }
            // Buckets are turned into visuals in level order; an empty bucket is skipped, so a
            // level that no triangle produced adds no child and the model may end with none at
            // all.
            for (i = 0; i <= nbCurves; i++) {
                // The colour index and count depend on automatic: with nbCurves 4 and automatic
                // set, buckets 0 to 4 get indices 1 to 5 with count 5, otherwise indices 0 to 4
                // with count 3. The value after the 1 is the reciprocal of the viewport diagonal,
                // e.g. 800 by 600 gives 1/1000; Scale, Rot and the camera direction pass the
                // current view state.
                if (pointList[i].Count != 0) model.Children.Add(new LineGroupVisual3D(pointList[i], Convertor.GenerateColor(oneColor, automatic ? i + 1 : i, automatic ? nbCurves + 1 : nbCurves - 1, isnormalpalette), 1, 1 / Math.Sqrt(curView.Vp.ActualWidth * curView.Vp.ActualWidth + curView.Vp.ActualHeight * curView.Vp.ActualHeight), Scale, Rot, Camera.LookDirection, null, TypeOfElement.None));
            }
            // The caller receives the model; nothing here adds it to a viewport.
            return model;
        }
    }
}
