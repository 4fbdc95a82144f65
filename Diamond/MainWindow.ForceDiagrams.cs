/*
 * Builds the 3D result overlays for the time step selected in Times: arrows with value labels for
 * springs, filled axial-force diagrams for trusses, and per-beam diagram geometry for forces,
 * moments and stiffnesses. The builders read results from StepsDisp[Times.SelectedIndex], skip
 * hidden elements, and multiply values by user scale factors from ForcesOptions, using 1 when a
 * factor is unset. The two Plot...Diagram helpers work in an element's local frame and map points
 * to global coordinates with MathLib.LocalToGlobal. Each returns an outline polygon, two triangle
 * lists sorted by sign, and a label point with its value. GenAxialForceInTruss merges those
 * triangles into two frozen meshes, one per colour, and sizes lines and text by the reciprocal of
 * the viewport diagonal, with text laid out facing the camera.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using Diamond.Common;
using Diamond.Common.Entities;
using Diamond.Common.Models;
using Diamond.Library;
using HelixToolkit.Wpf;
using OxyPlot;
using OxyPlot.Annotations;
using OxyPlot.Axes;
using OxyPlot.Series;
using Xceed.Wpf.Toolkit;

namespace Diamond
{
    /// <summary>
    /// Logique d'interaction pour MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        #region Plot Forces

        /// <summary>
        /// Produces one arrow per visible spring, with length proportional to the spring's soil
        /// force (axialForce true) or pressure (false), and a text label of its magnitude in N
        /// where labels are enabled for that spring. Both outputs start as empty visuals and are
        /// replaced only when at least one arrow pair was collected, so callers never receive null.
        /// </summary>
        private void GenAxialForceOrPressureInSpring(bool axialForce, out ModelVisual3D springs, out TextGroupVisual3D txtSprings)
        {
            #region Initialization

            springs = new ModelVisual3D();
            txtSprings = new TextGroupVisual3D();
            var liste = new List<TextModel3D>();
            var listeArrow = new List<Point3D>();
            // Length factor per newton, taken from the pressure or force option that matches the
            // mode; an unset option falls back to 1.
            double scale;

            if (!axialForce) // pressure
            {
                var tmp = ForcesOptions.SpringPress_Nmsquare.Value;
                scale = tmp == null ? 1 : ((double)tmp);
            }
            else
            {
                var tmp = ForcesOptions.SpringForce_kN.Value;
                scale = tmp == null ? 1 : ((double)tmp);
            }

            #endregion Initialization
            #region update

            // Index i addresses Springs, LabelsActivatedInSprings and the step's SoilNx/PressNx
            // arrays in parallel, so all of them must hold at least NbSprings entries.
            for (var i = 0; i < NbSprings; i++)
            {
                if (!Springs[i].Visible)
                    continue;

                // SoilNx is used in force mode and PressNx in pressure mode, both from the step
                // chosen in the Times list.
                var force = axialForce == true ? StepsDisp[Times.SelectedIndex].SoilNx[i] : StepsDisp[Times.SelectedIndex].PressNx[i];
                // Conversion comes before scaling, so the ForcesOptions factor applies per newton
                // and the label shows newtons.
                force *= 1000; // from kN to N
                var p1 = ListNodes[Springs[i].Node1];
                var offset = (double)LabelsOffset;

                // Compression and traction arrows lie on the same segment from the node along
                // DirVector; only the order of the point pair differs, which reverses the arrow's
                // direction.
                if (force < 0) // compression
                {
                    // Example: a value of -2.5 kN becomes -2500 N, and with scale 0.001 the far
                    // end sits at 2.5 times DirVector from the node.
                    var p2 = p1 + Springs[i].DirVector * Math.Abs(force) * scale;
                    listeArrow.Add(p2);
                    listeArrow.Add(p1);

                    var v = MathLib.GetVector(p2, p1);
                    v.Normalize();
                    // The label is moved by LabelsOffset along the unit vector between the two
                    // ends, measured from the far end p2, so it stays clear of that end.
                    var Poffset = p2 - new Vector3D(v.X * offset, v.Y * offset, v.Z * offset);
                    // The "##0" format rounds the magnitude to an integer; the sign is shown only
                    // by the arrow direction.
                    if (LabelsActivatedInSprings[i])
                        liste.Add(new TextModel3D(((float)Math.Abs(force)).ToString("##0"), Poffset));
                }
                else if (force > 0) // traction
                {
                    var p2 = p1 + Springs[i].DirVector * Math.Abs(force) * scale;
                    listeArrow.Add(p1);
                    listeArrow.Add(p2);

                    var v = MathLib.GetVector(p1, p2);
                    v.Normalize();
                    // Here the label starts at the node p1 and moves LabelsOffset along the unit
                    // vector from p1 towards p2.
                    var Poffset = p1 + new Vector3D(v.X * offset, v.Y * offset, v.Z * offset);
                    if (LabelsActivatedInSprings[i])
                        liste.Add(new TextModel3D(((float)Math.Abs(force)).ToString("##0"), Poffset));
                }
                else
                {
                    // A zero value still adds a degenerate pair at the node, so the list keeps two
                    // points per shown spring, and its label reads 0 at the node itself.
                    listeArrow.Add(p1);
                    listeArrow.Add(p1);
                    if (LabelsActivatedInSprings[i])
                        liste.Add(new TextModel3D(((float)Math.Abs(force)).ToString("##0"), p1));
                }
            }

            // With no visible spring, the empty visuals created at the top are returned unchanged.
            if (listeArrow.Count > 0)
            {
                // The size argument is 1 over the viewport's pixel diagonal; for an 800 by 600
                // viewport this is 1/1000.
                springs = new ArrowGroupVisual3D(listeArrow, Colors.Black, 1 / Math.Sqrt(curView.Vp.ActualWidth * curView.Vp.ActualWidth + curView.Vp.ActualHeight * curView.Vp.ActualHeight), false, Scale);
                // Text lies in the screen plane: the cross product of the camera up direction and
                // the reversed look direction gives the horizontal text axis, for example +X for a
                // camera looking down -Z with Y up.
                txtSprings = new TextGroupVisual3D(liste, PlotFont.Name, PlotFont.Size, Colors.Black, Vector3D.CrossProduct(Camera.UpDirection, -Camera.LookDirection), Camera.UpDirection,
    1 / Math.Sqrt(curView.Vp.ActualWidth * curView.Vp.ActualWidth + curView.Vp.ActualHeight * curView.Vp.ActualHeight),
    System.Windows.HorizontalAlignment.Center, System.Windows.VerticalAlignment.Center, Rot, Scale);
            }

            #endregion update
        }

        /// <summary>
        /// Builds filled axial-force diagrams for every visible truss. The outline edges become one
        /// gray line group. Triangles from the first list of PlotAxialForceDiagramInTruss go into a
        /// mesh drawn in PositiveAxialForceColor, and those from the second list into a mesh drawn
        /// in NegativeAxialForceColor. Labels, where enabled, show the unsigned force.
        /// </summary>
        private void GenAxialForceInTruss(out ModelVisual3D axialForceInTruss, out TextGroupVisual3D txtAxialForceInTruss)
        {
            #region Initialization

            axialForceInTruss = new ModelVisual3D();
            txtAxialForceInTruss = new TextGroupVisual3D();

            var group = new Model3DGroup();
            // Capacities reserve ten outline points per truss, the most the six-point case adds,
            // and twelve mesh entries per truss, enough for four triangles.
            var lstFaceLine = new List<Point3D>(NbTrusses * 10);
            var mshPos = new Point3DCollection(NbTrusses * 4 * 3);
            var mshNeg = new Point3DCollection(NbTrusses * 4 * 3);
            var idxPos = new Int32Collection(NbTrusses * 4 * 3);
            var idxNeg = new Int32Collection(NbTrusses * 4 * 3);
            var txtPos = new List<TextModel3D>(NbTrusses);
            // This is set once any truss is visible; the final check also needs at least one
            // triangle before anything is built.
            var formPlotted = false;

            // Brushes and materials are frozen, which makes them read-only so they can be shared
            // by the front and back faces of both meshes.
            var bhPos = new SolidColorBrush(PositiveAxialForceColor);
            bhPos.Freeze();

            var bhNeg = new SolidColorBrush(NegativeAxialForceColor);
            bhNeg.Freeze();

            Material matPos = new DiffuseMaterial(bhPos);
            Material matNeg = new DiffuseMaterial(bhNeg);
            matPos.Freeze();
            matNeg.Freeze();

            #endregion Initialization
            #region update

            // Index i addresses Trusses and LabelsActivatedInTrusses in parallel.
            for (var i = 0; i < NbTrusses; i++)
            {
                // Conditions à remplir pour tracer le diag
                if (!Trusses[i].Visible)
                    continue;
                formPlotted = true;

                // Calcul effort norm
                PlotAxialForceDiagramInTruss(i, StepsDisp[Times.SelectedIndex], out var polyUn, out var list_1,
                    out var list_2, out var pStar, out var valStar);

                // Trac des diagrammes dans les elements
                if (polyUn != null)
                {
                    // A six-point polygon is outlined in the order 0, 1, 4, 2, 3, 0. Each edge is
                    // added as its two end points, which is why the inner points appear twice.
                    if (polyUn.Length == 6)
                    {
                        lstFaceLine.Add(polyUn[0]);
                        lstFaceLine.Add(polyUn[1]);
                        lstFaceLine.Add(polyUn[1]);
                        lstFaceLine.Add(polyUn[4]);
                        lstFaceLine.Add(polyUn[4]);
                        lstFaceLine.Add(polyUn[2]);
                        lstFaceLine.Add(polyUn[2]);
                        lstFaceLine.Add(polyUn[3]);
                        lstFaceLine.Add(polyUn[3]);
                        lstFaceLine.Add(polyUn[0]);
                    }
                    else
                    {
                        // The four-point polygon is closed as 0-1-2-3-0, giving eight points.
                        lstFaceLine.Add(polyUn[0]);
                        lstFaceLine.Add(polyUn[1]);
                        lstFaceLine.Add(polyUn[1]);
                        lstFaceLine.Add(polyUn[2]);
                        lstFaceLine.Add(polyUn[2]);
                        lstFaceLine.Add(polyUn[3]);
                        lstFaceLine.Add(polyUn[3]);
                        lstFaceLine.Add(polyUn[0]);
                    }

                    int idx;
                    // Each triangle appends three fresh vertices, with indices starting at the
                    // mesh's previous count, so no vertices are shared; for example, the third
                    // triangle uses indices 6, 7 and 8.
                    foreach (var poly in list_1)
                    {
                        idx = mshPos.Count;
                        mshPos.Add(poly[0]);
                        mshPos.Add(poly[1]);
                        mshPos.Add(poly[2]);
                        idxPos.Add(idx);
                        idxPos.Add(idx + 1);
                        idxPos.Add(idx + 2);
                    }

                    // The second list follows the same scheme in its own mesh and index
                    // collection.
                    foreach (var poly in list_2)
                    {
                        idx = mshNeg.Count;
                        mshNeg.Add(poly[0]);
                        mshNeg.Add(poly[1]);
                        mshNeg.Add(poly[2]);
                        idxNeg.Add(idx);
                        idxNeg.Add(idx + 1);
                        idxNeg.Add(idx + 2);
                    }

                    // The label shows the unsigned force at the helper's label point, so only the
                    // fill colour distinguishes the two sign groups.
                    if (LabelsActivatedInTrusses[i])
                        txtPos.Add(new TextModel3D(Math.Abs(valStar).ToString("##0"), pStar));
                }
            }

            // Nothing is assigned unless at least one triangle exists, so in that case the outputs
            // stay the empty visuals created at the top.
            if (formPlotted && ((idxPos.Count > 0) || (idxNeg.Count > 0)))
            {
                // The outline is added as a child visual, while the meshes become the Content of
                // the same visual below.
                axialForceInTruss.Children.Add(new LineGroupVisual3D(lstFaceLine, Colors.Gray, 1, 1 / Math.Sqrt(curView.Vp.ActualWidth * curView.Vp.ActualWidth + curView.Vp.ActualHeight * curView.Vp.ActualHeight), Scale, Rot, Camera.LookDirection));

                if (idxPos.Count > 0)
                {
                    // Each collection is frozen only when it is used, just before being wrapped in
                    // a mesh; after freezing it can no longer be changed.
                    idxPos.Freeze();
                    mshPos.Freeze();
                    group.Children.Add(new GeometryModel3D
                    {
                        Geometry = new MeshGeometry3D { Positions = mshPos, TriangleIndices = idxPos },
                        Material = matPos,
                        BackMaterial = matPos
                    });
                }

                if (idxNeg.Count > 0)
                {
                    idxNeg.Freeze();
                    mshNeg.Freeze();
                    group.Children.Add(new GeometryModel3D
                    {
                        Geometry = new MeshGeometry3D { Positions = mshNeg, TriangleIndices = idxNeg },
                        Material = matNeg,
                        BackMaterial = matNeg
                    });
                }

                // The group is frozen last, after both children are added, because a frozen group
                // can no longer take children.
                group.Freeze();

                axialForceInTruss.Content = group;

                // Uses the same screen-facing layout and 1/diagonal size as the spring labels.
                txtAxialForceInTruss = new TextGroupVisual3D(txtPos, PlotFont.Name, PlotFont.Size, Colors.Black, Vector3D.CrossProduct(Camera.UpDirection, -Camera.LookDirection), Camera.UpDirection, 
                    1 / Math.Sqrt(curView.Vp.ActualWidth * curView.Vp.ActualWidth + curView.Vp.ActualHeight * curView.Vp.ActualHeight),
                    System.Windows.HorizontalAlignment.Center, System.Windows.VerticalAlignment.Center, Rot, Scale);

            }

            #endregion update
        }

        /// <summary>
        /// Computes one truss diagram as a rectangle along the bar whose height is N times the
        /// ForceDiag_N factor, split into two triangles. Both triangles go to the first list when N
        /// is zero or negative and to the second list otherwise. maxValue is the unscaled N, and
        /// maxValuePoint sits at mid-length just beyond the rectangle.
        /// </summary>
        private void PlotAxialForceDiagramInTruss(int element, StepDisp step, out Point3D[] poly, out List<Point3D[]> listOfDrawTriangPos, out List<Point3D[]> listOfDrawTriangNeg, out Point3D maxValuePoint, out double maxValue)
        {
            #region init

            var list1 = new List<Point3D[]>();
            var list2 = new List<Point3D[]>();

            // An unset factor gives 1.
            double posFactor = ((double?)ForcesOptions.ForceDiag_N.Value) ?? 1;

            var offset = (double)LabelsOffset;

            var p1 = ListNodes[Trusses[element].Node1];
            var p2 = ListNodes[Trusses[element].Node2];
            // The bar length l is the local x extent of the diagram.
            var l = Math.Sqrt((p2.X - p1.X) * (p2.X - p1.X) + (p2.Y - p1.Y) * (p2.Y - p1.Y) + (p2.Z - p1.Z) * (p2.Z - p1.Z));
            // p0 is node 1 raised by 5% of the length in global Y and is passed to LocalToGlobal
            // as the third reference point; for l = 4 it sits 0.2 above node 1.
            var p0 = p1; p0.Y = p0.Y + 0.05 * l;

            #endregion init
            #region Geometry

            // A truss carries one constant axial force, so every value starts as the same N and
            // the diagram is a rectangle.
            var val1 = step.NInTrusses[element];
            double val;
            var val2 = val1;
            var val3 = val1;
            var val4 = val1;
            // Zero is grouped with the negative values.
            var bpos = val1 <= 0;

            val4 *= posFactor;
            val2 *= posFactor;
            // Because val3 equals val1, val is simply N times the factor.
            val = (val1 + val3) * posFactor * 0.5;

            // The corners are, in order: node 1, the offset point at node 1, the offset point at
            // node 2, and node 2. The two offset points are given in local coordinates (x along
            // the bar, y as height) and converted in place by LocalToGlobal.
            var poly2 = new Point3D[4];
            poly2[0] = p1;
            poly2[3] = p2;
            var pt = new Point3D(0, val4, 0);
            MathLib.LocalToGlobal(NDim, ref pt, ref p1, ref p2, ref p0);
            poly2[1] = pt;
            pt = new Point3D(l, val2, 0);
            MathLib.LocalToGlobal(NDim, ref pt, ref p1, ref p2, ref p0);
            poly2[2] = pt;

            var axisValue = val > 0 ? 1 : -1;
            // The label point is at mid-length, at height val times (1 + LabelsOffset), so the gap
            // grows with the value; for example, N = -50, factor 0.01 and offset 0.2 give local y
            // = -0.6.
            var max = new Point3D(0.5 * l, val + val * offset, 0);
            MathLib.LocalToGlobal(NDim, ref max, ref p1, ref p2, ref p0);

            // The rectangle is cut along the diagonal from corner 0 to corner 2 into triangles
            // 0-1-2 and 2-3-0.
            var poly2_1 = new Point3D[3];
            var poly2_2 = new Point3D[3];
            poly2_1[0] = poly2[0];
            poly2_1[1] = poly2[1];
            poly2_1[2] = poly2[2];
            poly2_2[0] = poly2[2];
            poly2_2[1] = poly2[3];
            poly2_2[2] = poly2[0];
            if (bpos)
            {
                list1.Add(poly2_1);
                list1.Add(poly2_2);
            }
            else
            {
                list2.Add(poly2_1);
                list2.Add(poly2_2);
            }


            // The returned value is unscaled, so the label shows the force rather than its drawn
            // height.
            maxValue = val1;
            maxValuePoint = max;

            poly = poly2;
            listOfDrawTriangPos = list1;
            listOfDrawTriangNeg = list2;

            #endregion Geometry
        }

        /// <summary>
        /// Builds a beam diagram for the chosen quantity as two half-spans, node 1 to the midpoint
        /// and the midpoint to node 2. The first end value is drawn at node 1, the midspan value at
        /// the midpoint and the second end value at node 2, giving an eight-point outline. Each
        /// half is drawn as one quadrilateral, or as two triangles meeting at the zero crossing
        /// when its two values differ in sign. Triangles with a positive value go to the first list
        /// and zero or negative ones to the second.
        /// </summary>
        private void PlotForceDiagramInBeam(int element, TypeOfStress stressCase, StepDisp step, out Point3D[] poly,
            out List<Point3D[]> listOfDrawTriangPos, out List<Point3D[]> listOfDrawTriangNeg,
            out Point3D maxValuePoint, out double maxValue)
        {
            #region init

            var list1 = new List<Point3D[]>();
            var list2 = new List<Point3D[]>();

            // Sets the local axis that carries the value height: Yaxis uses local y and Zaxis uses
            // local z.
            var plotDir = PlotDirection.Yaxis;

            var offset = (double)LabelsOffset;

            double val1 = 0;
            double val2 = 0;
            double val3 = 0;
            double valMin = default, valMax = default;
            double valDiff = 0;
            // Scale factors are each 1 when unset; the switch picks one of them according to the
            // quantity.
            var posFactor = ((double?)ForcesOptions.ForceDiag_N.Value) ?? 1;
            var bmFactor = ((double?)ForcesOptions.BendMomDiag_Nm.Value) ?? 1;
            var rigiFactor = ((double?)ForcesOptions.StiffDiag_N.Value) ?? 1;
            var rigmFactor = ((double?)ForcesOptions.StiffMomDiag_Nm2.Value) ?? 1;


            // Points 0-3 belong to the first half-span and points 4-7 to the second.
            var poly2 = new Point3D[8];
            double factor = 0;

            var p1Id = Beams[element].Node1;
            var p2Id = Beams[element].Node2;
            // Node4 is the orientation reference in 3D; in 2D the origin is used instead.
            var p0Id = Beams[element].Node4;
            // Each case picks the plot axis, the factor and the values at the integration points.
            // val2 is read only with 2 or 3 points and val3 only with 3; otherwise they stay 0.
            switch (stressCase)
            {
                case TypeOfStress.AxialForce:
                    plotDir = PlotDirection.Yaxis;
                    factor = posFactor;
                    val1 = step.MNVForcesInBeams[element, 0].AxialForce;
                    if (NIntegrationPoints == 2 || NIntegrationPoints == 3)
                    {
                        val2 = step.MNVForcesInBeams[element, 1].AxialForce;
                    }
                    if (NIntegrationPoints == 3)
                    {
                        val3 = step.MNVForcesInBeams[element, 2].AxialForce;
                    }

                    break;
                case TypeOfStress.AxialStiffness:
                    plotDir = PlotDirection.Yaxis;
                    factor = rigiFactor;
                    val1 = step.EIinBeams[element, 0].AxialStiffness;
                    if (NIntegrationPoints == 2 || NIntegrationPoints == 3)
                    {
                        val2 = step.EIinBeams[element, 1].AxialStiffness;
                    }
                    if (NIntegrationPoints == 3)
                    {
                        val3 = step.EIinBeams[element, 2].AxialStiffness;
                    }

                    break;
                case TypeOfStress.BendingStiffness:
                    plotDir = PlotDirection.Yaxis;
                    factor = rigmFactor;
                    val1 = step.EIinBeams[element, 0].BendingStiffness;
                    if (NIntegrationPoints == 2 || NIntegrationPoints == 3)
                    {
                        val2 = step.EIinBeams[element, 1].BendingStiffness;
                    }
                    if (NIntegrationPoints == 3)
                    {
                        val3 = step.EIinBeams[element, 2].BendingStiffness;
                    }

                    break;
                case TypeOfStress.BendingStiffnessY:
                    plotDir = PlotDirection.Yaxis;
                    factor = rigmFactor;
                    val1 = step.EIinBeams[element, 0].BendingStiffnessY;
                    if (NIntegrationPoints == 2 || NIntegrationPoints == 3)
                    {
                        val2 = step.EIinBeams[element, 1].BendingStiffnessY;
                    }
                    if (NIntegrationPoints == 3)
                    {
                        val3 = step.EIinBeams[element, 2].BendingStiffnessY;
                    }

                    break;
                case TypeOfStress.BendingStiffnessZ:
                    plotDir = PlotDirection.Yaxis;
                    factor = rigmFactor;
                    val1 = step.EIinBeams[element, 0].BendingStiffnessZ;
                    if (NIntegrationPoints == 2 || NIntegrationPoints == 3)
                    {
                        val2 = step.EIinBeams[element, 1].BendingStiffnessZ;
                    }
                    if (NIntegrationPoints == 3)
                    {
                        val3 = step.EIinBeams[element, 2].BendingStiffnessZ;
                    }

                    break;
                case TypeOfStress.ShearVy:
                    plotDir = PlotDirection.Zaxis;
                    factor = posFactor;
                    val1 = step.MNVForcesInBeams[element, 0].ShearForceVy;
                    if (NIntegrationPoints == 2 || NIntegrationPoints == 3)
                    {
                        val2 = step.MNVForcesInBeams[element, 1].ShearForceVy;
                    }

                    if (NIntegrationPoints == 3)
                    {
                        val3 = step.MNVForcesInBeams[element, 2].ShearForceVy;
                    }

                    break;
                case TypeOfStress.BendingMy:
                    plotDir = PlotDirection.Zaxis;
                    factor = bmFactor;
                    val1 = step.MNVForcesInBeams[element, 0].BendingMomentMy;
                    if (NIntegrationPoints == 2 || NIntegrationPoints == 3)
                    {
                        val2 = step.MNVForcesInBeams[element, 1].BendingMomentMy;
                    }

                    if (NIntegrationPoints == 3)
                    {
                        val3 = step.MNVForcesInBeams[element, 2].BendingMomentMy;
                    }

                    break;
                case TypeOfStress.ShearVz:
                    plotDir = PlotDirection.Yaxis;
                    factor = posFactor;
                    val1 = step.MNVForcesInBeams[element, 0].ShearForceVz;
                    if (NIntegrationPoints == 2 || NIntegrationPoints == 3)
                    {
                        val2 = step.MNVForcesInBeams[element, 1].ShearForceVz;
                    }

                    if (NIntegrationPoints == 3)
                    {
                        val3 = step.MNVForcesInBeams[element, 2].ShearForceVz;
                    }

                    break;
                case TypeOfStress.BendingMz:
                    plotDir = PlotDirection.Yaxis;
                    factor = bmFactor;
                    val1 = step.MNVForcesInBeams[element, 0].BendingMomentMz;
                    if (NIntegrationPoints == 2 || NIntegrationPoints == 3)
                    {
                        val2 = step.MNVForcesInBeams[element, 1].BendingMomentMz;
                    }

                    if (NIntegrationPoints == 3)
                    {
                        val3 = step.MNVForcesInBeams[element, 2].BendingMomentMz;
                    }

                    break;
                // The warping case reads the second integration point whatever NIntegrationPoints
                // is, so MNVForcesInBeams must hold at least two points per beam for it.
                case TypeOfStress.BendingMw:
                    plotDir = PlotDirection.Zaxis;
                    factor = bmFactor;
                    val1 = step.MNVForcesInBeams[element, 0].WarpingMomentMw;
                    val2 = step.MNVForcesInBeams[element, 1].WarpingMomentMw;
                    if (NIntegrationPoints == 3)
                        val3 = step.MNVForcesInBeams[element, 2].WarpingMomentMw;

                    break;
                // None leaves every value and the factor at 0, giving a flat diagram on the beam
                // axis.
                case TypeOfStress.None:
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(stressCase), stressCase, null);
            }

            // MathLib.ExtremityForce turns the integration-point values into the two end values,
            // valMin and valMax, that are drawn at node 1 and node 2.
            MathLib.ExtremityForce(NIntegrationPoints, val1, val2, val3, out valMin, out valMax);
            // The midspan value is the mean of both points with two points, the middle point with
            // three, and 0 otherwise; for example, values 4 and 8 give 6.
            switch (NIntegrationPoints)
            {
                case 2:
                    valDiff = (val1 + val2) * 0.5;
                    break;
                case 3:
                    valDiff = val2;
                    break;
            }

            // From here on, scaled values set the drawn heights, while the unscaled ones are kept
            // for the label.
            var minVal = valMin * factor;
            var maxVal = valMax * factor;
            var diffVal = valDiff * factor;

            // These sign flags count zero as negative; a half whose two end flags differ is split
            // at its zero crossing.
            var pos = minVal <= 0;
            var pos2 = maxVal <= 0;
            var pos3 = diffVal <= 0;

            var p0 = NDim == 2 ? new Point3D(0, 0, 0) : ListNodes[p0Id];

            #endregion init
            #region Geometry

            // First half: p2 is node 1, p1 is the beam midpoint and l is half the beam length, so
            // local x runs from node 1 (0) to the midpoint (l).
            var p2 = ListNodes[p1Id];
            var p1 = MathLib.Center(ListNodes[p1Id], ListNodes[p2Id]);
            var l = Math.Sqrt((p1.X - p2.X) * (p1.X - p2.X) + (p1.Y - p2.Y) * (p1.Y - p2.Y) + (p1.Z - p2.Z) * (p1.Z - p2.Z));

            poly2[0] = p2;
            poly2[3] = p1;

            // Local point at node 1, raised by minVal along the plot axis.
            var pt = plotDir == PlotDirection.Yaxis ? new Point3D(0, minVal, 0) : new Point3D(0, 0, minVal);
            // The label sits LabelsOffset further out on the side of the value's sign, a fixed gap
            // unlike the truss label, whose gap scales with the value.
            var axisValue = minVal > 0 ? 1 : -1;
            Point3D minOffset;
            if (plotDir == PlotDirection.Yaxis)
                minOffset = pt + new Vector3D(0, axisValue * offset, 0);
            else
                minOffset = pt + new Vector3D(0, 0, axisValue * offset);
            // minOffset is built from the local pt before pt is converted in place by the next
            // call, so both points are transformed from local coordinates.
            MathLib.LocalToGlobal(NDim, ref minOffset, ref p2, ref p1, ref p0);
            MathLib.LocalToGlobal(NDim, ref pt, ref p2, ref p1, ref p0);
            poly2[1] = pt;

            // Midpoint of the first half; the midspan label uses the same offset rule.
            pt = plotDir == PlotDirection.Yaxis ? new Point3D(l, diffVal, 0) : new Point3D(l, 0, diffVal);
            axisValue = diffVal > 0 ? 1 : -1;
            Point3D diffOffset;
            if (plotDir == PlotDirection.Yaxis)
                diffOffset = pt + new Vector3D(0, axisValue * offset, 0);
            else
                diffOffset = pt + new Vector3D(0, 0, axisValue * offset);
            MathLib.LocalToGlobal(NDim, ref diffOffset, ref p2, ref p1, ref p0);
            MathLib.LocalToGlobal(NDim, ref pt, ref p2, ref p1, ref p0);
            poly2[2] = pt;

            // When both ends of this half share a sign, the quadrilateral 0-1-2-3 is split along
            // 0-2 into two triangles in the same list.
            if (pos == pos3)
            {
                var poly2_1 = new Point3D[3];
                var poly2_2 = new Point3D[3];
                poly2_1[0] = poly2[0];
                poly2_1[1] = poly2[1];
                poly2_1[2] = poly2[2];
                poly2_2[0] = poly2[2];
                poly2_2[1] = poly2[3];
                poly2_2[2] = poly2[0];
                if (pos)
                {
                    list2.Add(poly2_1);
                    list2.Add(poly2_2);
                }
                else
                {
                    list1.Add(poly2_1);
                    list1.Add(poly2_2);
                }
            }
            else
            {
                var poly2_1 = new Point3D[3];
                var poly2_2 = new Point3D[3];

                // The zero crossing is found by linear interpolation along local x; with minVal =
                // -2, diffVal = 6 and l = 4 it lies 2 * 4 / 8 = 1 from node 1. The flags differ
                // only when one value is above 0 and the other is at or below it, so diffVal -
                // minVal is never zero here.
                var offset2 = -minVal * (l / (diffVal - minVal));
                var pt2 = new Point3D(offset2, 0, 0);
                MathLib.LocalToGlobal(NDim, ref pt2, ref p2, ref p1, ref p0);
                poly2_1[0] = poly2[0];
                poly2_1[1] = poly2[1];
                poly2_1[2] = pt2;

                poly2_2[0] = poly2[2];
                poly2_2[1] = poly2[3];
                poly2_2[2] = pt2;

                // Each triangle joins one end's offset point to the crossing and is placed in a
                // list by that end's own sign.
                if (pos)
                    list2.Add(poly2_1);
                else
                    list1.Add(poly2_1);
                if (pos3)
                    list2.Add(poly2_2);
                else
                    list1.Add(poly2_2);
            }

            // Second half: the frame is rebuilt with p2 as the midpoint and p1 as node 2, so local
            // x now runs from the midpoint (0) to node 2 (l).
            p1 = ListNodes[p2Id];
            p2 = MathLib.Center(ListNodes[p1Id], ListNodes[p2Id]);
            l = Math.Sqrt((p1.X - p2.X) * (p1.X - p2.X) + (p1.Y - p2.Y) * (p1.Y - p2.Y) + (p1.Z - p2.Z) * (p1.Z - p2.Z));

            poly2[4] = p2;
            poly2[7] = p1;

            // No label offset is computed here; the midspan label point comes from the first half.
            pt = plotDir == PlotDirection.Yaxis ? new Point3D(0, diffVal, 0) : new Point3D(0, 0, diffVal);
            MathLib.LocalToGlobal(NDim, ref pt, ref p2, ref p1, ref p0);
            poly2[5] = pt;

            // Node 2, raised by maxVal, together with its label offset.
            pt = plotDir == PlotDirection.Yaxis ? new Point3D(l, maxVal, 0) : new Point3D(l, 0, maxVal);
            axisValue = maxVal > 0 ? 1 : -1;
            Point3D maxOffset;
            if (plotDir == PlotDirection.Yaxis)
                maxOffset = pt + new Vector3D(0, axisValue * offset, 0);
            else
                maxOffset = pt + new Vector3D(0, 0, axisValue * offset);
            MathLib.LocalToGlobal(NDim, ref maxOffset, ref p2, ref p1, ref p0);
            MathLib.LocalToGlobal(NDim, ref pt, ref p2, ref p1, ref p0);
            poly2[6] = pt;

            // Applies the same split rule as the first half, using the midspan and node-2 flags.
            if (pos2 == pos3)
            {
                var poly2_1 = new Point3D[3];
                var poly2_2 = new Point3D[3];
                poly2_1[0] = poly2[4];
                poly2_1[1] = poly2[5];
                poly2_1[2] = poly2[6];
                poly2_2[0] = poly2[6];
                poly2_2[1] = poly2[7];
                poly2_2[2] = poly2[4];
                if (pos2)
                {
                    list2.Add(poly2_1);
                    list2.Add(poly2_2);
                }
                else
                {
                    list1.Add(poly2_1);
                    list1.Add(poly2_2);
                }
            }
            else
            {
                var poly2_1 = new Point3D[3];
                var poly2_2 = new Point3D[3];

                // Here the crossing is measured from the midpoint; for example, diffVal = 3,
                // maxVal = -1 and l = 4 give -3 * 4 / -4 = 3.
                var offset2 = -diffVal * (l / (maxVal - diffVal));
                var pt2 = new Point3D(offset2, 0, 0);

                MathLib.LocalToGlobal(NDim, ref pt2, ref p2, ref p1, ref p0);
                poly2_1[0] = poly2[4];
                poly2_1[1] = poly2[5];
                poly2_1[2] = pt2;

                poly2_2[0] = poly2[6];
                poly2_2[1] = poly2[7];
                poly2_2[2] = pt2;

                if (pos3)
                    list2.Add(poly2_1);
                else
                    list1.Add(poly2_1);
                if (pos2)
                    list2.Add(poly2_2);
                else
                    list1.Add(poly2_2);
            }


            #endregion Geometry
            #region end values

            // Label selection starts at the node-1 value and switches only on a strictly larger
            // magnitude, so ties keep the earlier point; for example, values -5, 3 and 5 give a
            // label of -5 at node 1.
            maxValue = valMin;
            maxValuePoint = minOffset;
            if (Math.Abs(valDiff) > Math.Abs(maxValue))
            {
                maxValue = valDiff;
                maxValuePoint = diffOffset;
            }


            if (Math.Abs(valMax) > Math.Abs(maxValue))
            {
                maxValue = valMax;
                maxValuePoint = maxOffset;
            }

            // When all three values are equal within Double.Epsilon, as with a constant axial
            // force, the label moves to midspan.
            if (MathLib.DoublesAreEquals(valMin, valDiff, Double.Epsilon) && MathLib.DoublesAreEquals(valDiff, valMax, Double.Epsilon))
            {
                maxValue = valMin;
                maxValuePoint = diffOffset;
            }

            #endregion end values

            // Unlike the truss helper, which fills its first list when N <= 0, this method puts
            // positive-valued triangles in the first list.
            listOfDrawTriangPos = list1;
            listOfDrawTriangNeg = list2;
            poly = poly2;
        }

        #endregion Plot Forces
    }
}
