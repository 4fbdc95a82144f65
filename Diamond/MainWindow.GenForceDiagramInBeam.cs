/*
 * Builds WPF 3D visuals for result display: a colour-banded displacement field over solid
 * elements, and a force or stress diagram along beams. GenColorDispOnSolids reads each visible
 * solid's node displacements and can move the nodes by the scaled displacement. It picks one
 * scalar per node, cuts every face into triangles (quadrilaterals around their centre) and hands
 * each triangle to SolidTemperature3D, which fills per-band point and index lists; each filled
 * list then becomes one mesh coloured by Convertor.GenerateColor. GenForceDiagramInBeam asks
 * PlotForceDiagramInBeam for an outline, positive and negative triangles and a label on every
 * visible beam, and merges them into a line visual, two meshes and a text group. Both methods read
 * window state such as Solids, Beams, ListNodes, NDim, the camera and the viewport.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using Diamond.Common;
using Color = System.Windows.Media.Color;
using Point = System.Windows.Point;
using TextBox = System.Windows.Controls.TextBox;
using Diamond.Common.Entities;
using Diamond.Library;
using Diamond.Common.Models;

namespace Diamond
{
    /// <summary>
    ///     Logique d'interaction pour MainWindow.xaml
    /// </summary>
    public partial class MainWindow
    {
        #region Methods

        #region ColorDiagram

        #region Displacement Field

        #region Solid

        /// <summary>
        /// Generate displacement Field
        /// </summary>
        /// <param name="displacements">Displacement list</param>
        /// <param name="nbCurves">Nb Colors</param>
        /// <param name="componentsType">Type of the component</param>
        /// <param name="minTemp">Minimum value</param>
        /// <param name="minUserTemp">User Minimum value</param>
        /// <param name="stepTemp">step between two color</param>
        /// <param name="automatic">Is the color is in automatic mode</param>
        /// <param name="oneColor">if just one color (for modal)</param>
        /// <param name="withDisplacement"> with displacements</param>
        private ModelVisual3D GenColorDispOnSolids(Displacement[] displacements, int nbCurves,int componentsType,double minTemp, double minUserTemp,double stepTemp,bool automatic,bool oneColor,bool withDisplacement) 
        {
            // l is the solid index, and later the colour-band index; i, j, k, m, n, o, p and q
            // hold the node numbers of the current solid. deplt to deplt8 hold the scalar shown at
            // nodes 1 to 8, and depltCenter holds the average at a face centre.
            int i, j, k, l, m, n, o, p, q;
            double deplt, deplt2, deplt3, deplt4, deplt5, deplt6, deplt7, deplt8, depltCenter;
            // UadScale.Value is nullable and falls back to 1. Deformed position = node +
            // displacement * coeff, so node (0,0,0) with displacement (0.01,0,0) and scale 100 is
            // drawn at (1,0,0).
            double coeff = UadScale.Value ??1;
            // Node coordinates are indexed by node number, the same index used in displacements,
            // so both must cover every node a solid refers to.
            List<Point3D> lstNodes = ListNodes;
            Model3DGroup mgdrawing = new Model3DGroup();

            // This visual is the method's only result, and its content is set once all bands are
            // built.
            ModelVisual3D mnvSolid = new ModelVisual3D();
 
            // The switches below have no default branch, so these values need a starting value.
            // For a componentsType outside 0 to 3 they keep the previous solid's values, or 0 for
            // the first solid.
            deplt = 0;
            deplt2 = 0;
            deplt3 = 0;
            deplt4 = 0;
            deplt5 = 0;
            deplt6 = 0;
            deplt7 = 0;
            deplt8 = 0;

            // Point3D is a struct, so every call receives a copy of ptCenter. It can therefore be
            // overwritten for the next face without touching triangles already passed on.
            Point3D ptCenter = new Point3D(0,0,0);
            Point3D point1, point2, point3, point4;
            // One slot per band index 0 to nbCurves. Each slot holds chunks: a dictionary whose
            // keys become mesh positions, and the triangle index list at the same position in
            // triangles. The final loop reads points[l][c] together with triangles[l][c], so both
            // lists must grow in step inside SolidTemperature3D.
            var points = new List<Dictionary<Point3D, int>>[nbCurves + 1];
            var triangles = new List<List<int>>[nbCurves + 1];
            // Every slot gets empty lists up front, so SolidTemperature3D and the final loop never
            // meet a null entry, even for bands that receive no triangle.
            for (int index = 0; index <= nbCurves; index++)
            {
                points[index] = new List<Dictionary<Point3D, int>>();
                triangles[index] = new List<List<int>>();
            }

            // With NDim 2 the solids are surface elements: a triangle, or a quadrilateral when
            // Node4 is not -1. Any other NDim treats them as volume elements with four, six or
            // eight nodes.
            if (NDim == 2)
            {
                for (l = 0; l < NbSolids; l++)
                {
                    // Hidden solids add no triangles at all, so they leave no trace in any band.
                    if(Solids[l].Visible)
                    {  
                        i = Solids[l].Node1;
                        j = Solids[l].Node2;
                        k = Solids[l].Node3;
                        // The same vector serves two purposes: it moves the node when
                        // withDisplacement is set, and it supplies the scalar used to choose the
                        // colour.
                        Vector3D v1 = new Vector3D(displacements[i].Displacement1, displacements[i].Displacement2, displacements[i].Displacement3);
                        Vector3D v2 = new Vector3D(displacements[j].Displacement1, displacements[j].Displacement2, displacements[j].Displacement3);
                        Vector3D v3 = new Vector3D(displacements[k].Displacement1, displacements[k].Displacement2, displacements[k].Displacement3);
                        // Without displacement the mesh stays on the undeformed geometry, but the
                        // colours still come from the displacement values.
                        if (withDisplacement)
                        {
                            point1 = lstNodes[i] + v1 * coeff;
                            point2 = lstNodes[j] + v2 * coeff;
                            point3 = lstNodes[k] + v3 * coeff;
                        }
                        else
                        {
                            point1 = lstNodes[i];
                            point2 = lstNodes[j];
                            point3 = lstNodes[k];
                        }
                        // Case 0 colours by magnitude, which is never negative; cases 1 to 3 use
                        // the signed X, Y or Z component. For v = (3,4,0), case 0 gives 5, case 1
                        // gives 3 and case 2 gives 4.
                        switch (componentsType)
                        {
                            case 0:
                                deplt = v1.Length;
                                deplt2 = v2.Length;
                                deplt3 = v3.Length;
                                break;
                            case 1:
                                deplt = v1.X;
                                deplt2 = v2.X;
                                deplt3 = v3.X;
                                break;
                            case 2:
                                deplt = v1.Y;
                                deplt2 = v2.Y;
                                deplt3 = v3.Y;
                                break;
                            case 3:
                                deplt = v1.Z;
                                deplt2 = v2.Z;
                                deplt3 = v3.Z;
                                break;
                        }

                        // Node4 == -1 marks a three-node element, which is coloured with a single
                        // triangle.
                        if ((m = Solids[l].Node4) == -1)
                        {
                            SolidTemperature3D(point1, point2, point3, deplt, deplt2, deplt3, nbCurves, minTemp, stepTemp, automatic, minUserTemp, points, triangles);
                        }
                        else
                        {
                            // Fourth node of the quadrilateral; it is moved and read in the same
                            // way as the first three.
                            Vector3D v4 = new Vector3D(displacements[m].Displacement1, displacements[m].Displacement2, displacements[m].Displacement3);
                            if (withDisplacement)
                                point4 = lstNodes[m] + v4 * coeff;
                            else
                                point4 = lstNodes[m];
                            switch (componentsType)
                            {
                                case 0:
                                    deplt4 = v4.Length;
                                    break;
                                case 1:
                                    deplt4 = v4.X;
                                    break;
                                case 2:
                                    deplt4 = v4.Y;
                                    break;
                                case 3:
                                    deplt4 = v4.Z;
                                    break;
                            }

                            // The quadrilateral is cut into four triangles meeting at the averaged
                            // centre, so the result does not depend on which diagonal would have
                            // been picked. For corner values 0, 2, 4 and 6 the centre value is 3,
                            // and the triangles are 1-2-C, 2-3-C, 3-4-C and 4-1-C.
                            ptCenter.X = (point1.X + point2.X + point3.X + point4.X) / 4;
                            ptCenter.Y = (point1.Y + point2.Y + point3.Y + point4.Y) / 4;
                            ptCenter.Z = (point1.Z + point2.Z + point3.Z + point4.Z) / 4;
                            depltCenter = (deplt + deplt2 + deplt3 + deplt4) / 4;
                            SolidTemperature3D(point1, point2, ptCenter, deplt, deplt2, depltCenter, nbCurves, minTemp, stepTemp, automatic, minUserTemp, points, triangles);
                            SolidTemperature3D(point2, point3, ptCenter, deplt2, deplt3, depltCenter, nbCurves, minTemp, stepTemp, automatic, minUserTemp, points, triangles);
                            SolidTemperature3D(point3, point4, ptCenter, deplt3, deplt4, depltCenter, nbCurves, minTemp, stepTemp, automatic, minUserTemp, points, triangles);
                            SolidTemperature3D(point4, point1, ptCenter, deplt4, deplt, depltCenter, nbCurves, minTemp, stepTemp, automatic, minUserTemp, points, triangles);
                        }
                    }
                }
            }
            else
            {
                // Volume elements always read Node1 to Node4, so displacements and lstNodes must
                // hold an entry for Node4 here.
                for (l = 0; l < NbSolids; l++)
                {
                    if(Solids[l].Visible)
                    { 
                        
                        i = Solids[l].Node1;
                        j = Solids[l].Node2;
                        k = Solids[l].Node3;
                        m = Solids[l].Node4;
                        // Nodes 1 to 4 are handled identically for every volume type; the node-5
                        // check below decides which faces get built.
                        Vector3D v1 = new Vector3D(displacements[i].Displacement1, displacements[i].Displacement2, displacements[i].Displacement3);
                        Vector3D v2 = new Vector3D(displacements[j].Displacement1, displacements[j].Displacement2, displacements[j].Displacement3);
                        Vector3D v3 = new Vector3D(displacements[k].Displacement1, displacements[k].Displacement2, displacements[k].Displacement3);
                        Vector3D v4 = new Vector3D(displacements[m].Displacement1, displacements[m].Displacement2, displacements[m].Displacement3);
                        if (withDisplacement)
                        {
                            point1 = lstNodes[i] + v1 * coeff;
                            point2 = lstNodes[j] + v2 * coeff;
                            point3 = lstNodes[k] + v3 * coeff;
                            point4 = lstNodes[m] + v4 * coeff;
                        }
                        else
                        {
                            point1 = lstNodes[i];
                            point2 = lstNodes[j];
                            point3 = lstNodes[k];
                            point4 = lstNodes[m];
                        }

                        // The component is picked with the same rule as in the 2D branch, so the
                        // colour scale means the same thing for both kinds of element.
                        switch (componentsType)
                        {
                            case 0:
                                deplt = v1.Length;
                                deplt2 = v2.Length;
                                deplt3 = v3.Length;
                                deplt4 = v4.Length;
                                break;
                            case 1:
                                deplt = v1.X;
                                deplt2 = v2.X;
                                deplt3 = v3.X;
                                deplt4 = v4.X;
                                break;
                            case 2:
                                deplt = v1.Y;
                                deplt2 = v2.Y;
                                deplt3 = v3.Y;
                                deplt4 = v4.Y;
                                break;
                            case 3:
                                deplt = v1.Z;
                                deplt2 = v2.Z;
                                deplt3 = v3.Z;
                                deplt4 = v4.Z;
                                break;
                        }

                        // Node5 == -1 marks a four-node solid. Its four triangular faces, 1-2-3,
                        // 1-3-4, 1-2-4 and 2-3-4, are each coloured once.
                        if ((n = Solids[l].Node5) == -1)
                        {
                            SolidTemperature3D(point1, point2, point3, deplt, deplt2, deplt3, nbCurves, minTemp, stepTemp, automatic, minUserTemp, points, triangles);
                            SolidTemperature3D(point1, point3, point4, deplt, deplt3, deplt4, nbCurves, minTemp, stepTemp, automatic, minUserTemp, points, triangles);
                            SolidTemperature3D(point1, point2, point4, deplt, deplt2, deplt4, nbCurves, minTemp, stepTemp, automatic, minUserTemp, points, triangles);
                            SolidTemperature3D(point2, point3, point4, deplt2, deplt3, deplt4, nbCurves, minTemp, stepTemp, automatic, minUserTemp, points, triangles);
                        }
                        else
                        {
                            // Nodes 5 and 6 exist both for six-node and eight-node solids, so they
                            // are read before Node7 is checked.
                            o = Solids[l].Node6;
                            Vector3D v5 = new Vector3D(displacements[n].Displacement1, displacements[n].Displacement2, displacements[n].Displacement3);
                            Vector3D v6 = new Vector3D(displacements[o].Displacement1, displacements[o].Displacement2, displacements[o].Displacement3);
                            
                            // pt5 and pt6 follow the same deformed-or-undeformed rule as points 1
                            // to 4.
                            Point3D pt5;
                            Point3D pt6;
                            if (withDisplacement)
                            {
                                pt5 = lstNodes[n] + v5 * coeff;
                                pt6 = lstNodes[o] + v6 * coeff;
                            }
                            else
                            {
                                pt5 = lstNodes[n];
                                pt6 = lstNodes[o];
                            }
                            
                            // Nodes 5 and 6 use the same component rule, so their colours stay
                            // consistent with the other corners.
                            switch (componentsType)
                            {
                                case 0:
                                    deplt5 = v5.Length;
                                    deplt6 = v6.Length;
                                    break;
                                case 1:
                                    deplt5 = v5.X;
                                    deplt6 = v6.X;
                                    break;
                                case 2:
                                    deplt5 = v5.Y;
                                    deplt6 = v6.Y;
                                    break;
                                case 3:
                                    deplt5 = v5.Z;
                                    deplt6 = v6.Z;
                                    break;
                            }

                            // Node7 == -1 marks a six-node solid. Its two triangular faces, 1-2-3
                            // and 4-5-6, are drawn directly, and its three quadrilateral faces,
                            // 2-5-6-3, 1-4-6-3 and 1-2-5-4, are each cut into four triangles
                            // around their own centre.
                            if ((p = Solids[l].Node7) == -1)
                            {
                                SolidTemperature3D(point1, point2, point3,
                                    deplt, deplt2, deplt3, nbCurves, minTemp, stepTemp, automatic, minUserTemp, points, triangles);
                                SolidTemperature3D(point4, pt5, pt6, deplt4,
                                    deplt5, deplt6, nbCurves, minTemp, stepTemp, automatic, minUserTemp, points, triangles);
                                // ptCenter and depltCenter are overwritten for every face. Each
                                // group of four calls must therefore follow its own centre
                                // assignment; moving a call above that assignment would place the
                                // triangle on the wrong face's centre.
                                ptCenter.X = (point2.X + pt5.X + pt6.X + point3.X) / 4;
                                ptCenter.Y = (point2.Y + pt5.Y + pt6.Y + point3.Y) / 4;
                                ptCenter.Z = (point2.Z + pt5.Z + pt6.Z + point3.Z) / 4;
                                depltCenter = (deplt2 + deplt5 + deplt6 + deplt3) / 4;
                                SolidTemperature3D(point2, pt5, ptCenter, deplt2, deplt5, depltCenter, nbCurves, minTemp, stepTemp, automatic, minUserTemp, points, triangles);
                                SolidTemperature3D(pt5, pt6, ptCenter, deplt5, deplt6, depltCenter, nbCurves, minTemp, stepTemp, automatic, minUserTemp, points, triangles);
                                SolidTemperature3D(pt6, point3, ptCenter, deplt6, deplt3, depltCenter, nbCurves, minTemp, stepTemp, automatic, minUserTemp, points, triangles);
                                SolidTemperature3D(point3, point2, ptCenter, deplt3, deplt2, depltCenter, nbCurves, minTemp, stepTemp, automatic, minUserTemp, points, triangles);
                                
                                // Second quadrilateral face, 1-4-6-3.
                                ptCenter.X = (point1.X + point4.X + pt6.X + point3.X) / 4;
                                ptCenter.Y = (point1.Y + point4.Y + pt6.Y + point3.Y) / 4;
                                ptCenter.Z = (point1.Z + point4.Z + pt6.Z + point3.Z) / 4;
                                depltCenter = (deplt + deplt4 + deplt6 + deplt3) / 4;
                                SolidTemperature3D(point1, point4, ptCenter, deplt, deplt4, depltCenter, nbCurves, minTemp, stepTemp, automatic, minUserTemp, points, triangles);
                                SolidTemperature3D(point4, pt6, ptCenter, deplt4, deplt6, depltCenter, nbCurves, minTemp, stepTemp, automatic, minUserTemp, points, triangles);
                                SolidTemperature3D(pt6, point3, ptCenter, deplt6, deplt3, depltCenter, nbCurves, minTemp, stepTemp, automatic, minUserTemp, points, triangles);
                                SolidTemperature3D(point3, point1, ptCenter, deplt3, deplt, depltCenter, nbCurves, minTemp, stepTemp, automatic, minUserTemp, points, triangles);

                                // Third quadrilateral face, 1-2-5-4.
                                ptCenter.X = (point1.X + point2.X + pt5.X + point4.X) / 4;
                                ptCenter.Y = (point1.Y + point2.Y + pt5.Y + point4.Y) / 4;
                                ptCenter.Z = (point1.Z + point2.Z + pt5.Z + point4.Z) / 4;
                                depltCenter = (deplt + deplt2 + deplt5 + deplt4) / 4;
                                SolidTemperature3D(point1, point2, ptCenter, deplt, deplt2, depltCenter, nbCurves, minTemp, stepTemp, automatic, minUserTemp, points, triangles);
                                SolidTemperature3D(point2, pt5, ptCenter, deplt2, deplt5, depltCenter, nbCurves, minTemp, stepTemp, automatic, minUserTemp, points, triangles);
                                SolidTemperature3D(pt5, point4, ptCenter, deplt5, deplt4, depltCenter, nbCurves, minTemp, stepTemp, automatic, minUserTemp, points, triangles);
                                SolidTemperature3D(point4, point1, ptCenter, deplt4, deplt, depltCenter, nbCurves, minTemp, stepTemp, automatic, minUserTemp, points, triangles);
                                
                            }
                            else
                            {
                                // Eight-node solid: six quadrilateral faces, 1-2-3-4, 1-2-6-5,
                                // 4-3-7-8, 2-6-7-3, 5-6-7-8 and 1-5-8-4. Each is cut into four
                                // triangles around its centre, which gives 24 calls per element.
                                q = Solids[l].Node8;
                                Vector3D v7 = new Vector3D(displacements[p].Displacement1, displacements[p].Displacement2, displacements[p].Displacement3);
                                Vector3D v8 = new Vector3D(displacements[q].Displacement1, displacements[q].Displacement2, displacements[q].Displacement3);
                                
                                // pt7 and pt8 are only built for eight-node solids and follow the
                                // same deformed-or-undeformed rule.
                                Point3D pt7; 
                                Point3D pt8;
                                if (withDisplacement)
                                {
                                    pt7 = lstNodes[p] + v7 * coeff;
                                    pt8 = lstNodes[q] + v8 * coeff;
                                }
                                else
                                {
                                    pt7 = lstNodes[p];
                                    pt8 = lstNodes[q];
                                }

                                // Nodes 7 and 8 use the same component rule as the other six
                                // corners.
                                switch (componentsType)
                                {
                                    case 0:
                                        deplt7 = v7.Length;
                                        deplt8 = v8.Length;
                                        break;
                                    case 1:
                                        deplt7 = v7.X;
                                        deplt8 = v8.X;
                                        break;
                                    case 2:
                                        deplt7 = v7.Y;
                                        deplt8 = v8.Y;
                                        break;
                                    case 3:
                                        deplt7 = v7.Z;
                                        deplt8 = v8.Z;
                                        break;
                                }


                                // Face 1-2-3-4.
                                ptCenter.X = (point1.X + point2.X + point3.X + point4.X) / 4;
                                ptCenter.Y = (point1.Y + point2.Y + point3.Y + point4.Y) / 4;
                                ptCenter.Z = (point1.Z + point2.Z + point3.Z + point4.Z) / 4;
                                depltCenter = (deplt + deplt2 + deplt3 + deplt4) / 4;
                                SolidTemperature3D(point1, point2, ptCenter, deplt, deplt2, depltCenter, nbCurves, minTemp, stepTemp, automatic, minUserTemp, points, triangles);
                                SolidTemperature3D(point2, point3, ptCenter, deplt2, deplt3, depltCenter, nbCurves, minTemp, stepTemp, automatic, minUserTemp, points, triangles);
                                SolidTemperature3D(point3, point4, ptCenter, deplt3, deplt4, depltCenter, nbCurves, minTemp, stepTemp, automatic, minUserTemp, points, triangles);
                                SolidTemperature3D(point4, point1, ptCenter, deplt4, deplt, depltCenter, nbCurves, minTemp, stepTemp, automatic, minUserTemp, points, triangles);
                                
                                // Face 1-2-6-5.
                                ptCenter.X = (point1.X + point2.X + pt6.X + pt5.X) / 4;
                                ptCenter.Y = (point1.Y + point2.Y + pt6.Y + pt5.Y) / 4;
                                ptCenter.Z = (point1.Z + point2.Z + pt6.Z + pt5.Z) / 4;
                                depltCenter = (deplt + deplt2 + deplt6 + deplt5) / 4;
                                SolidTemperature3D(point1, point2, ptCenter, deplt, deplt2, depltCenter, nbCurves, minTemp, stepTemp, automatic, minUserTemp, points, triangles);
                                SolidTemperature3D(point2, pt6, ptCenter, deplt2, deplt6, depltCenter, nbCurves, minTemp, stepTemp, automatic, minUserTemp, points, triangles);
                                SolidTemperature3D(pt6, pt5, ptCenter, deplt6, deplt5, depltCenter, nbCurves, minTemp, stepTemp, automatic, minUserTemp, points, triangles);
                                SolidTemperature3D(pt5, point1, ptCenter, deplt5, deplt, depltCenter, nbCurves, minTemp, stepTemp, automatic, minUserTemp, points, triangles);
                                
                                // Face 4-3-7-8.
                                ptCenter.X = (point4.X + point3.X + pt7.X + pt8.X) / 4;
                                ptCenter.Y = (point4.Y + point3.Y + pt7.Y + pt8.Y) / 4;
                                ptCenter.Z = (point4.Z + point3.Z + pt7.Z + pt8.Z) / 4;
                                depltCenter = (deplt4 + deplt3 + deplt7 + deplt8) / 4;
                                SolidTemperature3D(point4, point3, ptCenter, deplt4, deplt3, depltCenter, nbCurves, minTemp, stepTemp, automatic, minUserTemp, points, triangles);
                                SolidTemperature3D(point3, pt7, ptCenter, deplt3, deplt7, depltCenter, nbCurves, minTemp, stepTemp, automatic, minUserTemp, points, triangles);
                                SolidTemperature3D(pt7, pt8, ptCenter, deplt7, deplt8, depltCenter, nbCurves, minTemp, stepTemp, automatic, minUserTemp, points, triangles);
                                SolidTemperature3D(pt8, point4, ptCenter, deplt8, deplt4, depltCenter, nbCurves, minTemp, stepTemp, automatic, minUserTemp, points, triangles);
                                
                                // Face 2-6-7-3.
                                ptCenter.X = (point2.X + pt6.X + pt7.X + point3.X) / 4;
                                ptCenter.Y = (point2.Y + pt6.Y + pt7.Y + point3.Y) / 4;
                                ptCenter.Z = (point2.Z + pt6.Z + pt7.Z + point3.Z) / 4;
                                depltCenter = (deplt2 + deplt6 + deplt7 + deplt3) / 4;
                                SolidTemperature3D(point2, pt6, ptCenter, deplt2, deplt6, depltCenter, nbCurves, minTemp, stepTemp, automatic, minUserTemp, points, triangles);
                                SolidTemperature3D(pt6, pt7, ptCenter, deplt6, deplt7, depltCenter, nbCurves, minTemp, stepTemp, automatic, minUserTemp, points, triangles);
                                SolidTemperature3D(pt7, point3, ptCenter, deplt7, deplt3, depltCenter, nbCurves, minTemp, stepTemp, automatic, minUserTemp, points, triangles);
                                SolidTemperature3D(point3, point2, ptCenter, deplt3, deplt2, depltCenter, nbCurves, minTemp, stepTemp, automatic, minUserTemp, points, triangles);
                                
                                // Face 5-6-7-8.
                                ptCenter.X = (pt5.X + pt6.X + pt7.X + pt8.X) / 4;
                                ptCenter.Y = (pt5.Y + pt6.Y + pt7.Y + pt8.Y) / 4;
                                ptCenter.Z = (pt5.Z + pt6.Z + pt7.Z + pt8.Z) / 4;
                                depltCenter = (deplt5 + deplt6 + deplt7 + deplt8) / 4;
                                SolidTemperature3D(pt5, pt6, ptCenter, deplt5, deplt6, depltCenter, nbCurves, minTemp, stepTemp, automatic, minUserTemp, points, triangles);
                                SolidTemperature3D(pt6, pt7, ptCenter, deplt6, deplt7, depltCenter, nbCurves, minTemp, stepTemp, automatic, minUserTemp, points, triangles);
                                SolidTemperature3D(pt7, pt8, ptCenter, deplt7, deplt8, depltCenter, nbCurves, minTemp, stepTemp, automatic, minUserTemp, points, triangles);
                                SolidTemperature3D(pt8, pt5, ptCenter, deplt8, deplt5, depltCenter, nbCurves, minTemp, stepTemp, automatic, minUserTemp, points, triangles);
                                
                                // Face 1-5-8-4.
                                ptCenter.X = (point1.X + pt5.X + pt8.X + point4.X) / 4;
                                ptCenter.Y = (point1.Y + pt5.Y + pt8.Y + point4.Y) / 4;
                                ptCenter.Z = (point1.Z + pt5.Z + pt8.Z + point4.Z) / 4;
                                depltCenter = (deplt + deplt5 + deplt8 + deplt4) / 4;
                                SolidTemperature3D(point1, pt5, ptCenter, deplt, deplt5, depltCenter, nbCurves, minTemp, stepTemp, automatic, minUserTemp, points, triangles);
                                SolidTemperature3D(pt5, pt8, ptCenter, deplt5, deplt8, depltCenter, nbCurves, minTemp, stepTemp, automatic, minUserTemp, points, triangles);
                                SolidTemperature3D(pt8, point4, ptCenter, deplt8, deplt4, depltCenter, nbCurves, minTemp, stepTemp, automatic, minUserTemp, points, triangles);
                                SolidTemperature3D(point4, point1, ptCenter, deplt4, deplt, depltCenter, nbCurves, minTemp, stepTemp, automatic, minUserTemp, points, triangles);
                                
                            }
                        }
                    }
                }
            }

            // l is reused here as the band index. Bands that received no chunk are skipped, and
            // every chunk becomes its own GeometryModel3D.
            for (l = 0; l <= nbCurves; l++)
            {
                var nbP = points[l].Count;
                if (nbP == 0) continue;
                for (int c = 0; c < nbP; c++)
                {
                    // The positions come from the dictionary's Keys in enumeration order, so the
                    // indices in the matching triangle list refer to that order. Freezing makes
                    // the collections read-only, which lets WPF render them without tracking
                    // changes.
                    var myPointCollection = new Point3DCollection(points[l][c].Keys);
                    myPointCollection.Freeze();
                    var triangleIndices = new Int32Collection(triangles[l][c]);
                    triangleIndices.Freeze();
                    // In automatic mode band l is coloured as step l+1 of nbCurves+1; otherwise as
                    // step l of nbCurves-1. With nbCurves = 10, band 0 becomes step 1 of 11 in
                    // automatic mode and step 0 of 9 otherwise. oneColor and isnormalpalette are
                    // passed through to the converter.
                    DiffuseMaterial triangleMaterial = new DiffuseMaterial(new SolidColorBrush(Convertor.GenerateColor(
                        oneColor, automatic ? l+1 : l, automatic ? nbCurves +1: nbCurves - 1,isnormalpalette))) ;
                    triangleMaterial.Freeze();
                    // The same material is used on both sides, so each triangle shows whichever
                    // way its vertices wind.
                    mgdrawing.Children.Add(new GeometryModel3D
                    {
                        Geometry = new MeshGeometry3D() 
                        {
                            Positions = myPointCollection,
                            TriangleIndices = triangleIndices

                        },
                        Material = triangleMaterial,
                        BackMaterial = triangleMaterial
                    });
                }
            }

            // When no solid is visible the group stays empty, and an empty visual is returned.
            mnvSolid.Content = mgdrawing;
            return mnvSolid;

        }

        #endregion Solid

        #endregion DisplacementField

        #region ForceDiagram

        #region forceInBeam

        /// <summary>
        /// Plot Stress diagram on Beam Components
        /// </summary>
        /// <param name="stressType">Stress Type</param>
        /// <param name="mnvDiagram">visual3D for diagram</param>
        /// <param name="txtMnvDiagram">visaul3D for text</param>
        private void GenForceDiagramInBeam(TypeOfStress stressType, ref ModelVisual3D mnvDiagram, ref TextGroupVisual3D txtMnvDiagram) 
        {
            // Both ref arguments are always replaced on entry. The caller therefore gets fresh
            // empty visuals even when the method returns early because no beam is visible.
            mnvDiagram = new ModelVisual3D();
            txtMnvDiagram = new TextGroupVisual3D();
            var mgDiagram = new Model3DGroup();

            // Capacities are sized from the beam count: 16 line endpoints per beam for two
            // four-edge outlines, and room for a few triangles per beam. They are only hints, and
            // the collections grow past them.
            var diagPts = new List<Point3D>(NbBeams * 16);
            var positivePts = new Point3DCollection(NbBeams * 12);
            var negativePts = new Point3DCollection(NbBeams *12);
            var positiveIndexes = new Int32Collection(NbBeams * 4 * 3);
            var negativeIndexes = new Int32Collection(NbBeams * 4 * 3);
            var text = new List<TextModel3D>(NbBeams);

            // Set to true as soon as one visible beam is found, even if that beam later produces
            // no rectangle.
            bool diagram = false;

            // For TypeOfStress.None the default-constructed brushes are kept as they are.
            SolidColorBrush bgPositive = new SolidColorBrush();

            SolidColorBrush bgNegative = new SolidColorBrush();
            // Stiffness and axial force have separate colours for positive and negative parts. The
            // shear and bending cases use one colour for both signs, and BendingMw reuses the My
            // colour. Any value not listed throws ArgumentOutOfRangeException.
            switch (stressType)
            {
                case TypeOfStress.AxialStiffness:
                    bgPositive = new SolidColorBrush(PositiveAxialStiffnessColor);
                    bgNegative = new SolidColorBrush(NegativeAxialStiffnessColor);
                    break;
                case TypeOfStress.BendingStiffness:
                    bgPositive = new SolidColorBrush(PositiveBendingStiffnessColor);
                    bgNegative = new SolidColorBrush(NegativeBendingStiffnessColor);
                    break;
                case TypeOfStress.BendingStiffnessY:
                    bgPositive = new SolidColorBrush(PositiveBendingStiffnessYColor);
                    bgNegative = new SolidColorBrush(NegativeBendingStiffnessYColor);
                    break;
                case TypeOfStress.BendingStiffnessZ:
                    bgPositive = new SolidColorBrush(PositiveBendingStiffnessZColor);
                    bgNegative = new SolidColorBrush(NegativeBendingStiffnessZColor);
                    break;
                case TypeOfStress.AxialForce:
                    bgPositive = new SolidColorBrush(PositiveAxialForceColor);
                    bgNegative = new SolidColorBrush(NegativeAxialForceColor);
                    break;
                case TypeOfStress.ShearVz:
                    bgPositive = new SolidColorBrush(ShearForceVzColor);
                    bgNegative = new SolidColorBrush(ShearForceVzColor);
                    break;
                case TypeOfStress.BendingMz:
                    bgPositive = new SolidColorBrush(BendingMomentMzColor);
                    bgNegative = new SolidColorBrush(BendingMomentMzColor);
                    break;
                case TypeOfStress.ShearVy:
                    bgPositive = new SolidColorBrush(ShearForceVyColor);
                    bgNegative = new SolidColorBrush(ShearForceVyColor);
                    break;
                case TypeOfStress.BendingMy:
                    bgPositive = new SolidColorBrush(BendingMomentMyColor);
                    bgNegative = new SolidColorBrush(BendingMomentMyColor);
                    break;
                case TypeOfStress.BendingMw:
                    bgPositive = new SolidColorBrush(BendingMomentMyColor);
                    bgNegative = new SolidColorBrush(BendingMomentMyColor);
                    break;
                case TypeOfStress.None:
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(stressType), stressType, null);
            }

            // The brushes are frozen before the materials are built, and the materials are frozen
            // in turn, so every mesh below can share the same two materials.
            bgPositive.Freeze();
            bgNegative.Freeze();
            Material positiveStress = new DiffuseMaterial(bgPositive);
            Material negativeStress = new DiffuseMaterial(bgNegative);
            positiveStress.Freeze();
            negativeStress.Freeze();

            // Only visible beams are plotted. Each one is plotted at the result step chosen by
            // Times.SelectedIndex in StepsDisp.
            for(int i = 0; i < NbBeams; i++)
            {
                if (!Beams[i].Visible) continue;
                diagram = true;
                Point3D[] selectionRectangle;
                List<Point3D[]> positiveTriangles, negativeTriangles;
                Point3D pointToDisplayText;
                double valueToDisplay;

                // PlotForceDiagramInBeam returns, through out parameters, the outline, the
                // triangles split by sign, and the label position and value.
                PlotForceDiagramInBeam(i, stressType, StepsDisp[Times.SelectedIndex],out selectionRectangle, out positiveTriangles, out negativeTriangles,
                    out pointToDisplayText, out valueToDisplay);

                // A null rectangle means this beam has nothing to draw, so its triangles and label
                // are skipped as well.
                if (selectionRectangle == null) continue;


                // The rectangle must hold at least eight points. Points 0 to 3 and points 4 to 7
                // each form a closed loop, added as endpoint pairs 0-1, 1-2, 2-3, 3-0 and then
                // 4-5, 5-6, 6-7, 7-4.
                diagPts.Add(selectionRectangle[0]);
                diagPts.Add(selectionRectangle[1]);
                diagPts.Add(selectionRectangle[1]);
                diagPts.Add(selectionRectangle[2]);
                diagPts.Add(selectionRectangle[2]);
                diagPts.Add(selectionRectangle[3]);
                diagPts.Add(selectionRectangle[3]);
                diagPts.Add(selectionRectangle[0]);
                diagPts.Add(selectionRectangle[4]);
                diagPts.Add(selectionRectangle[5]);
                diagPts.Add(selectionRectangle[5]);
                diagPts.Add(selectionRectangle[6]);
                diagPts.Add(selectionRectangle[6]);
                diagPts.Add(selectionRectangle[7]);
                diagPts.Add(selectionRectangle[7]);
                diagPts.Add(selectionRectangle[4]);
                // Every triangle gets three new vertices, and its indices start at the current
                // vertex count. After two triangles the count is 6, so the next triangle uses 6, 7
                // and 8.
                foreach (Point3D[] diagData in positiveTriangles)
                {
                    int index = positivePts.Count;
                    positivePts.Add(diagData[0]);
                    positivePts.Add(diagData[1]);
                    positivePts.Add(diagData[2]);
                    positiveIndexes.Add(index);
                    positiveIndexes.Add(index + 1);
                    positiveIndexes.Add(index + 2);

                }

                // Negative triangles go into their own vertex and index lists, so they can carry
                // the negative material.
                foreach (Point3D[] diagData in negativeTriangles)
                {
                    int index = negativePts.Count;
                    negativePts.Add(diagData[0]);
                    negativePts.Add(diagData[1]);
                    negativePts.Add(diagData[2]);
                    negativeIndexes.Add(index);
                    negativeIndexes.Add(index + 1);
                    negativeIndexes.Add(index + 2);
                }
                // The label shows the absolute value rounded to a whole number, so -1234.6 prints
                // as 1235 and 0.2 as 0; the sign appears only through the fill colour, when the
                // two colours differ.
                if (LabelsActivatedInBeams[i])
                    text.Add(new TextModel3D(Math.Abs(valueToDisplay).ToString("##0"),
                        pointToDisplayText));
            }
            // If no beam is visible the method ends here and leaves the empty visuals created on
            // entry.
            if (!diagram) return;
            if (diagPts.Count > 0 || positiveIndexes.Count > 0 || negativeIndexes.Count > 0)
            {
                // Grey outline segments of thickness 1. The fourth argument is the reciprocal of
                // the viewport's pixel diagonal: an 800 by 600 viewport gives 1/1000.
                mnvDiagram.Children.Add(new LineGroupVisual3D(diagPts, Colors.Gray, 1, 
                    1 / Math.Sqrt(curView.Vp.ActualWidth * curView.Vp.ActualWidth
                                  + curView.Vp.ActualHeight * curView.Vp.ActualHeight), Scale, Rot, Camera.LookDirection, null,TypeOfElement.None));

                // A mesh is added only when it has triangles. Its collections are frozen just
                // before they are attached.
                if (positiveIndexes.Count > 0)
                {
                    positiveIndexes.Freeze();
                    positivePts.Freeze();
                    mgDiagram.Children.Add(new GeometryModel3D
                    {
                        Geometry = new MeshGeometry3D
                        {
                            Positions = positivePts,
                            TriangleIndices = positiveIndexes
                        },
                        Material = positiveStress,
                        BackMaterial = positiveStress
                    });
                }

                // The negative mesh follows the same rule with its own material.
                if (negativeIndexes.Count > 0)
                {
                    negativeIndexes.Freeze();
                    negativePts.Freeze();
                    mgDiagram.Children.Add(new GeometryModel3D
                    {
                        Geometry = new MeshGeometry3D
                        {
                            Positions = negativePts,
                            TriangleIndices = negativeIndexes
                        },
                        Material = negativeStress,
                        BackMaterial = negativeStress
                    });
                        
                }

                // The whole group is frozen before it becomes the diagram's content.
                mgDiagram.Freeze();
                mnvDiagram.Content = mgDiagram;
                // Labels are laid out with a right vector of Up × (−Look) and the camera's up
                // vector, so they face the viewer as the camera stands when this runs. The size
                // factor is the same viewport diagonal reciprocal used for the lines.
                txtMnvDiagram = new TextGroupVisual3D(text, PlotFont.Name, PlotFont.Size, Colors.Black,
                    Vector3D.CrossProduct(Camera.UpDirection,-Camera.LookDirection), Camera.UpDirection, 1 / Math.Sqrt(curView.Vp.ActualWidth * curView.Vp.ActualWidth
                                                                                                                       + curView.Vp.ActualHeight * curView.Vp.ActualHeight),
                    HorizontalAlignment.Center, VerticalAlignment.Center, Rot, Scale);

            }
        }

        #endregion forceInBeam

        #endregion forceDiagram

        #endregion ColorDiagram

        #endregion Methods
    }
}
