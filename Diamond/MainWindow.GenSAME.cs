/*
 * Builds WPF 3D overlays for the main window: markers for the node line and the shear centre,
 * arrows and loop symbols for SAME links, outlines of local fires at the selected time step, and
 * labelled local axes of visible beams and shells. Each method fills plain lists of Point3D from
 * the window's model data and hands them to line, arrow or text group visuals. That data is
 * ListNodes or the displaced nodes from GetDispNodes, plus Sames, Beams, Shells and the fire step
 * tables. Every visual gets the same screen factor, one over the viewport diagonal in pixels,
 * together with the window's Scale, Rot and camera direction, so the result depends on the
 * viewport size and camera at the time of the call. Results leave through out parameters or the
 * return value.
 */
using Diamond.Common;
using Diamond.Common.Entities;
using Diamond.Common.Models; //ArrowVisual3D
using Diamond.Library;
using Diamond.Viewport3DExt;
using HelixToolkit.Wpf;
using SharpAvi;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Windows.Controls;
using SharpAvi.Codecs;
using SharpAvi.Output;

namespace Diamond {
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        #region 3D Display depiction
        
        //***********************************************************************************************
        //                                      Gen3DElems Sub component
        //***********************************************************************************************

        /// <summary>
        /// Generate Visual3D of the Distance between Nodeline and ShearCentre
        /// </summary>
        /// <param name="vndline"></param>
        /// <param name="vshcentre"></param>
        private void GenNdLineShCentre(out ModelVisual3D vndline, out ModelVisual3D vshcentre)
        {

            // Both markers lie in the plane X = 0, with the section's 2D coordinates mapped to Y
            // and Z (Nodeline.X to Y, Nodeline.Y to Z); points are added as start/end pairs, which
            // is why corner points appear twice.
            List<Point3D> ListOfPoints = new List<Point3D>();
            List<Point3D> ListOfPoints2 = new List<Point3D>();
            Point3D oRef = new Point3D(), oRef2 = new Point3D();
            // Passed as the unit conversion argument of both visuals and fixed at 1 here.
            double dUnitConversion = 1;
            oRef.X = 0;
            oRef.Y = Nodeline.X;
            oRef.Z = Nodeline.Y;
            // Marker size is 2% of the smaller bounding-box extent, so both symbols scale with the
            // section: for a Z extent of 10 and a Y extent of 4, delta2 = 0.08. A box with a zero
            // extent collapses every point onto the reference.
            double delta2 = 0.02 * Math.Min((BBZmax-BBZmin),(BBYmax-BBYmin));
            // Node-line symbol: two open triangles with their tips at the point, one opening
            // toward −Z and one toward +Z, plus a short stroke of a third of delta2 each way along
            // the +Y/+Z diagonal.
            ListOfPoints.Add(oRef);
            ListOfPoints.Add(oRef + new Vector3D(0, delta2, -delta2));
            ListOfPoints.Add(oRef + new Vector3D(0, delta2, -delta2));
            ListOfPoints.Add(oRef + new Vector3D(0, -delta2, -delta2));
            ListOfPoints.Add(oRef);
            ListOfPoints.Add(oRef + new Vector3D(0, -delta2, delta2));
            ListOfPoints.Add(oRef + new Vector3D(0, -delta2, delta2));
            ListOfPoints.Add(oRef + new Vector3D(0, delta2, delta2));
            ListOfPoints.Add(oRef);
            ListOfPoints.Add(oRef + new Vector3D(0, 0.33 * delta2, 0.33 * delta2));
            ListOfPoints.Add(oRef);
            ListOfPoints.Add(oRef + new Vector3D(0, -0.33 * delta2, -0.33 * delta2)); //ListOfPoints and ListOfPoints2 are parallele for ShearCentre
            oRef2.X = 0;
            oRef2.Y = ShearCentre.X;
            oRef2.Z = ShearCentre.Y;
            // Shear-centre symbol: an open outline on the +Y side, from (d, −d) out to 1.33d and
            // back to (d, d), and its mirror on the −Y side, each starting at the point, plus four
            // spokes of 0.33·delta2 along ±Y and ±Z; with delta2 = 0.08 the outer edges sit at Y
            // ±0.106.
            ListOfPoints2.Add(oRef2);
            ListOfPoints2.Add(oRef2 + new Vector3D(0, delta2, -delta2));
            ListOfPoints2.Add(oRef2 + new Vector3D(0, delta2, -delta2));
            ListOfPoints2.Add(oRef2 + new Vector3D(0, 1.33 * delta2, -0.66 * delta2));
            ListOfPoints2.Add(oRef2 + new Vector3D(0, 1.33 * delta2, -0.66 * delta2));
            ListOfPoints2.Add(oRef2 + new Vector3D(0, 1.33 * delta2, 0.66 * delta2));
            ListOfPoints2.Add(oRef2 + new Vector3D(0, 1.33 * delta2, 0.66 * delta2));
            ListOfPoints2.Add(oRef2 + new Vector3D(0, delta2, delta2));
            ListOfPoints2.Add(oRef2);
            ListOfPoints2.Add(oRef2 + new Vector3D(0, -delta2, delta2));
            ListOfPoints2.Add(oRef2 + new Vector3D(0, -delta2, delta2));
            ListOfPoints2.Add(oRef2 + new Vector3D(0, -1.33 * delta2, 0.66 * delta2));
            ListOfPoints2.Add(oRef2 + new Vector3D(0, -1.33 * delta2, 0.66 * delta2));
            ListOfPoints2.Add(oRef2 + new Vector3D(0, -1.33 * delta2, -0.66 * delta2));
            ListOfPoints2.Add(oRef2 + new Vector3D(0, -1.33 * delta2, -0.66 * delta2));
            ListOfPoints2.Add(oRef2 + new Vector3D(0, -delta2, -delta2));
            ListOfPoints2.Add(oRef2);
            ListOfPoints2.Add(oRef2 + new Vector3D(0, 0, 0.33 * delta2));
            ListOfPoints2.Add(oRef2);
            ListOfPoints2.Add(oRef2 + new Vector3D(0, 0.33 * delta2, 0));
            ListOfPoints2.Add(oRef2);
            ListOfPoints2.Add(oRef2 + new Vector3D(0, 0, -0.33 * delta2));
            ListOfPoints2.Add(oRef2);
            ListOfPoints2.Add(oRef2 + new Vector3D(0, -0.33 * delta2, 0));

            // Alpha 150 of 255 makes both markers semi-transparent, red for the node line and blue
            // for the shear centre.
            Color colorndline = System.Windows.Media.Color.FromArgb(150,255,0,0);
            // The fourth argument is one over the viewport diagonal in pixels, e.g. an 800 by 600
            // viewport gives 1/1000; every visual in this file gets the same factor.
            vndline = new Common.Models.LineGroupVisual3D(ListOfPoints, colorndline, dUnitConversion, 1.0 / Math.Sqrt(curView.Vp.ActualWidth * curView.Vp.ActualWidth + curView.Vp.ActualHeight * curView.Vp.ActualHeight), Scale, Rot, Camera.LookDirection);
            Color colorshcentre = System.Windows.Media.Color.FromArgb(150, 0, 0, 255);
            vshcentre = new Common.Models.LineGroupVisual3D(ListOfPoints2, colorshcentre, dUnitConversion, 1.0 / Math.Sqrt(curView.Vp.ActualWidth * curView.Vp.ActualWidth + curView.Vp.ActualHeight * curView.Vp.ActualHeight), Scale, Rot, Camera.LookDirection);

        }


        /// <summary>
        /// Generate Visual3D of the SAME
        /// </summary>
        /// <returns></returns>
        private ModelVisual3D GenSAME(bool withDisplacement)
        {

            // Master and slave node numbers of each link index this list, so every index in Sames
            // must lie inside it; with withDisplacement the arrows follow the deformed shape.
            List<Point3D> ListOfPoints = withDisplacement ? GetDispNodes() : ListNodes;
            // Each link adds exactly one start/end pair: an arrow between distinct nodes in the
            // first pass, or the closing arrow of a loop in the second. That makes NbSAME * 2 the
            // final size.
            List<Point3D> ListOfArrows = new List<Point3D>(NbSAME * 2);
            List<Point3D> ListOfSpheres = new List<Point3D>();
            Vector3D v;
            Point3D p0, p1, p2, dp;
            double length = 0;
            
            // First pass: links whose two nodes differ get an arrow from slave to master, and the
            // longest such arrow sets the scale for the loop markers below.
            for (int i = 0; i < NbSAME; i++)
            {
                p1 = ListOfPoints[Sames[i].MasterNode];
                p0 = ListOfPoints[Sames[i].SlaveNode];
                if (p0 != p1)
                {
                    v = p1 - p0;
                    ListOfArrows.Add(p0);
                    ListOfArrows.Add(p1);
                    length = Math.Max(length, v.Length);
                }
            }

            //sphere
            int nbp = 40;
            // Loop step size is a fortieth of the longest arrow, so a longest arrow of 4 gives rsp
            // = 0.1. If every link has coincident nodes, length stays 0 and each loop shrinks to a
            // point.
            double rsp = length / (double)nbp;
            double dx = 0, dz = 0, theta = 0;
            // Second pass: a link whose two nodes coincide has no arrow to show, so a polygonal
            // loop starting at the node is drawn instead.
            for (int i = 0; i < NbSAME; i++)
            {
                p1 = ListOfPoints[Sames[i].MasterNode];
                p0 = ListOfPoints[Sames[i].SlaveNode];
                if (p0 == p1)
                {
                    p2 = p0;
                    // Each step moves rsp along a heading that turns by 2π/40 while Y stays fixed,
                    // so the chain traces 38 sides of a regular 40-sided polygon through the node,
                    // in a plane parallel to X–Z. Its radius is rsp / (2 sin(π/40)), about
                    // 6.37·rsp, or 0.64 for rsp = 0.1.
                    for (int j = 0; j < nbp - 2; j++)
                    {
                        ListOfSpheres.Add(p2);
                        theta = 2 * Math.PI * j / (double)nbp;
                        dx = rsp * Math.Cos(theta);
                        dz = rsp * Math.Sin(theta);
                        dp = new Point3D(p2.X + dx, p2.Y, p2.Z + dz);
                        ListOfSpheres.Add(dp);
                        p2 = dp;
                    }
                    // The angle for j = nbp − 3 equals the heading of the last line step, so the
                    // final arrow continues straight on from the last vertex and gives the loop
                    // its head.
                    theta = 2 * Math.PI * (nbp - 3) / (double)nbp;
                    dx = rsp * Math.Cos(theta);
                    dz = rsp * Math.Sin(theta);
                    dp = new Point3D(p2.X + dx, p2.Y, p2.Z + dz);
                    ListOfArrows.Add(p2);
                    ListOfArrows.Add(dp);
                }
            }

            
            // Arrows and loop lines are both green and grouped in one container, so the caller
            // receives a single visual.
            ModelVisual3D sameSph = new ModelVisual3D();
            sameSph.Children.Add(new ArrowGroupVisual3D(ListOfArrows, Colors.Green, 1.0 / Math.Sqrt(curView.Vp.ActualWidth * curView.Vp.ActualWidth + curView.Vp.ActualHeight * curView.Vp.ActualHeight), false, Scale));
            sameSph.Children.Add(new Common.Models.LineGroupVisual3D(ListOfSpheres, Colors.Green, 1, 1.0 / Math.Sqrt(curView.Vp.ActualWidth * curView.Vp.ActualWidth + curView.Vp.ActualHeight * curView.Vp.ActualHeight), Scale, Rot, Camera.LookDirection));
            return sameSph;
        }


        /// <summary>
        /// Generate Visual3D of the LocalFire
        /// </summary>
        /// <param name="lfire"></param>
        private void GenLFires(out ModelVisual3D lfire,string slocfire)
        {

            // ListOfPoints collects the dashed flame axes and ListOfLinesDiameter the base
            // circles; the two height lists hold the rings at flame top (LOCAFI) or at the ceiling
            // (HASEMI). In this method Z is vertical and the circles lie in the X–Y plane.
            List<Point3D> ListOfPoints = new List<Point3D>();
            List<Point3D> ListOfLinesDiameter = new List<Point3D>();
            List<Point3D> ListOfLinesHeightLocafi = new List<Point3D>();
            List<Point3D> ListOfLinesHeightHasemi = new List<Point3D>();

            Point3D orefFire = new Point3D();
            double ystar;
            Common.Models.LineGroupForElemsVisual3D lineModelForLFire = new Common.Models.LineGroupForElemsVisual3D();
            // Number of chords used for every circle.
            int nbpts = 20;

            int count;
            // Only the exact string "hasemi" selects the HASEMI table; any other value reads
            // LOCAFI data, but the LOCAFI ring further down needs the exact string "locafi".
            if (slocfire == "hasemi") count = StepsLFireHASEMI.Count; else count = StepsLFireLOCAFI.Count;
            for (int i = 0; i < count; i++) //each case
            {
                StepLFire listStepLFire = new StepLFire();
                // Every fire case is read at the step selected in Times, so SelectedIndex must be
                // a valid step index for each case.
                if(slocfire=="hasemi") listStepLFire = StepsLFireHASEMI[i][Times.SelectedIndex]; else listStepLFire = StepsLFireLOCAFI[i][Times.SelectedIndex];
                orefFire.X = listStepLFire.CenterX; orefFire.Y = listStepLFire.CenterY; orefFire.Z = listStepLFire.CenterZ;
                // Flame length from diameter D and release rate RHR, clamped at zero: with D = 2
                // and RHR = 4e6, 0.0148·4e6^0.4 ≈ 6.47, so ystar ≈ 6.47 − 2.04 = 4.43.
                ystar = Math.Max((-1.02 * listStepLFire.D + 0.0148*Math.Pow(listStepLFire.RHR,0.40)), 0);
                // The drawn flame stops at the fire's Height, so with Height = 3 the example above
                // draws 3.
                double flameHeight = Math.Min(ystar,listStepLFire.Height);
                int nbHeight = 10;
                
                // Ten dashes along +Z: each step is a tenth of the flame height and each dash
                // covers its first half, so for a height of 3 the dashes run 0–0.15, 0.3–0.45 and
                // so on. A zero height still adds ten zero-length pairs.
                for (int j = 0; j < nbHeight; j++)
                {
                    double dx = flameHeight / (float)nbHeight;
                    ListOfPoints.Add(orefFire + new Vector3D(0, 0, (float)j * dx));
                    ListOfPoints.Add(orefFire + new Vector3D(0, 0, ((float)j + 0.5) * dx));
                }

                // Circles and rings are drawn only when the flame has a positive length.
                if(ystar>0)
                {
                    // Base circle of radius D/2 at the fire centre, drawn as nbpts chords from
                    // angle step j to j+1; Math.Acos(-1) is π, and the angle fraction is computed
                    // in float.
                    for (int j = 0; j < nbpts; j++)
                    {
                        double diameter = listStepLFire.D;
                        double xF1 = diameter / 2 * Math.Cos((float)j / (float)(nbpts) * (2 * Math.Acos(-1)));
                        double zF1 = diameter / 2 * Math.Sin((float)j / (float)(nbpts) * (2 * Math.Acos(-1)));
                        double xF2 = diameter / 2 * Math.Cos((float)(j + 1) / (nbpts) * (2 * Math.Acos(-1)));
                        double zF2 = diameter / 2 * Math.Sin((float)(j + 1) / (nbpts) * (2 * Math.Acos(-1)));
                        ListOfLinesDiameter.Add(orefFire + new Vector3D(xF1, zF1, 0));
                        ListOfLinesDiameter.Add(orefFire + new Vector3D(xF2, zF2, 0));
                    }
                    // LOCAFI also gets the same circle lifted to the drawn flame height, coloured
                    // yellow below.
                    if (slocfire == "locafi")
                    {
                        for (int j = 0; j < nbpts; j++)
                        {
                            double diameter = listStepLFire.D;
                            double xF1 = diameter / 2 * Math.Cos((float)j / (float)(nbpts) * (2 * Math.Acos(-1)));
                            double zF1 = diameter / 2 * Math.Sin((float)j / (float)(nbpts) * (2 * Math.Acos(-1)));
                            double xF2 = diameter / 2 * Math.Cos((float)(j + 1) / (nbpts) * (2 * Math.Acos(-1)));
                            double zF2 = diameter / 2 * Math.Sin((float)(j + 1) / (nbpts) * (2 * Math.Acos(-1)));
                            ListOfLinesHeightLocafi.Add(orefFire + new Vector3D(xF1, zF1, flameHeight));
                            ListOfLinesHeightLocafi.Add(orefFire + new Vector3D(xF2, zF2, flameHeight));
                        }
                    }
                    // For HASEMI, a flame longer than Height reaches the ceiling, so a ring is
                    // drawn at height H with a radius derived from the release rate and H.
                    if(ystar> listStepLFire.Height && slocfire=="hasemi")
                    {
                        for (int j = 0; j < nbpts; j++)
                        {
                            double D = listStepLFire.RHR;
                            double H = listStepLFire.Height;
                            // Worked case: RHR = 4e6 and H = 3 give QstarF = 4e6 / (1.11e6 ·
                            // 15.59) ≈ 0.231, 0.231^0.33 ≈ 0.617, and ystarF = 2.9 · 3 · 0.617 − 3
                            // ≈ 2.37, the radius of the ring.
                            double QstarF = D / (1.11e6 * Math.Pow(H, 2.5));
                            double ystarF = 2.9 * H * Math.Pow(QstarF, 0.33) - H;
                            double diameter = listStepLFire.D;
                            double ratio = 1.0;
                            double xF1 = ystarF * Math.Cos((float)j / (float)(nbpts) * (2 * Math.Acos(-1)))*ratio;
                            double zF1 = ystarF * Math.Sin((float)j / (float)(nbpts) * (2 * Math.Acos(-1)))*ratio;
                            double xF2 = ystarF * Math.Cos((float)(j + 1) / (nbpts) * (2 * Math.Acos(-1)))*ratio;
                            double zF2 = ystarF * Math.Sin((float)(j + 1) / (nbpts) * (2 * Math.Acos(-1)))*ratio;
                            ListOfLinesHeightHasemi.Add(orefFire + new Vector3D(xF1, zF1, H));
                            ListOfLinesHeightHasemi.Add(orefFire + new Vector3D(xF2, zF2, H));
                        }
                    }
                }
            }
                
            
            ((ModelVisual3D)lineModelForLFire).Children.Add(new Common.Models.LineGroupVisual3D(ListOfPoints, Colors.Black, 1.0, 1.0 / Math.Sqrt(curView.Vp.ActualWidth * curView.Vp.ActualWidth + curView.Vp.ActualHeight * curView.Vp.ActualHeight), Scale, Rot, Camera.LookDirection));
            ((ModelVisual3D)lineModelForLFire).Children.Add(new Common.Models.LineGroupVisual3D(ListOfLinesDiameter, Colors.Red, 1.0, 1.0 / Math.Sqrt(curView.Vp.ActualWidth * curView.Vp.ActualWidth + curView.Vp.ActualHeight * curView.Vp.ActualHeight), Scale, Rot, Camera.LookDirection));
            ((ModelVisual3D)lineModelForLFire).Children.Add(new Common.Models.LineGroupVisual3D(ListOfLinesHeightHasemi, Colors.Red, 1.0, 1.0 / Math.Sqrt(curView.Vp.ActualWidth * curView.Vp.ActualWidth + curView.Vp.ActualHeight * curView.Vp.ActualHeight), Scale, Rot, Camera.LookDirection));
            // The HASEMI ring list is added in every case, staying empty for LOCAFI, while the
            // yellow LOCAFI ring is added only for "locafi".
            if (slocfire == "locafi")
            {
                ((ModelVisual3D)lineModelForLFire).Children.Add(new Common.Models.LineGroupVisual3D(ListOfLinesHeightLocafi, Colors.Yellow, 1.0, 1.0 / Math.Sqrt(curView.Vp.ActualWidth * curView.Vp.ActualWidth + curView.Vp.ActualHeight * curView.Vp.ActualHeight), Scale, Rot, Camera.LookDirection));
            }
            // The line group is wrapped in a new ModelVisual3D returned through the out parameter.
            lfire = new ModelVisual3D();
            lfire.Children.Add(lineModelForLFire);
        }


        //***********************************************************************************************
        //                                  Gen Local Axes Visual3D
        //***********************************************************************************************
        
        /// <summary>
        /// Compute Local Axes Visual 3D of Beams
        /// </summary>
        /// <param name="localAx"></param>
        /// <param name="withDisplacement"></param>
        private void GenLocalAxes(out ModelVisual3D localAx, out Common.Models.TextGroupVisual3D localAxText, bool withDisplacement, bool singleColoured)
        {
            Color cLocalAxes = Colors.Black;
            double thicknessLAxes = singleColoured ? 1 : Convert.ToDouble(LocalAxesLineThick);
            // Element node numbers index this list, so with withDisplacement the axes sit on the
            // deformed shape.
            List<Point3D> ListOfPoints = withDisplacement ? GetDispNodes() : ListNodes;
            Matrix3D m = ViewportExt.GetTotalTransform2(curView.Vp);
            m.Invert();
            double axeSize, dist;
            int i, i1, i2, iref1, iref2;
            Point3D O, oref1, oref2, P;
            Vector3D v, v2, v3;
            // zNormal and zdir orient the X/Y/Z labels: zNormal is perpendicular to the camera up
            // direction and the reversed look direction, and zdir is the camera up.
            Vector3D zNormal = Vector3D.CrossProduct(Camera.UpDirection, -Camera.LookDirection);

            Vector3D zdir = Camera.UpDirection;
            // Initial capacities only; both lists grow as shells add their axes.
            List<Point3D> ListOfPointsLocalAxes = new List<Point3D>(2 * NDim * NbBeams);
            List<TextModel3D> lstOfTextLocalAxes = new List<TextModel3D>(NDim * (NbBeams + NbShells));
            


            // In 2D, beams get only X and Y axes while shells still get all three.
            if (NDim == 2) //2D
            {
                for (i = 0; i < NbBeams; i++)
                {
                    if (!Beams[i].Visible) continue;
                    i1 = Beams[i].Node1;
                    i2 = Beams[i].Node2;
                    // The beam X axis runs from the midpoint O to the quarter point toward Node2,
                    // so its length is a quarter of the beam.
                    O = MathLib.Center(ListOfPoints[i1], ListOfPoints[i2]);
                    oref1 = MathLib.Center(O, ListOfPoints[i2]);
                    // Y is X turned 90° about O in the X–Y plane, where WPF's RotateTransform maps
                    // a relative (1, 0) to (0, 1). A beam from (0,0) to (4,0) gives O = (2,0), an
                    // X end at (3,0) and a Y end at (2,1); the Y end takes its Z from O.
                    Point pTemp = new RotateTransform(90, O.X, O.Y).Transform(new System.Windows.Point(oref1.X, oref1.Y));
                    oref2 = new Point3D(pTemp.X, pTemp.Y, O.Z);

                    ListOfPointsLocalAxes.Add(O); ListOfPointsLocalAxes.Add(oref1);
                    ListOfPointsLocalAxes.Add(O); ListOfPointsLocalAxes.Add(oref2);

                    lstOfTextLocalAxes.Add(new TextModel3D("X", oref1));
                    lstOfTextLocalAxes.Add(new TextModel3D("Y", oref2));

                }

                // Shell axes start at the centroid of the four nodes and are sized from the
                // midpoints of edges 1–2, 2–3, 3–4 and 4–1.
                for (i = 0; i < NbShells; i++)
                {
                    if (!Shells[i].Visible) continue;
                    i1 = Shells[i].Node1;
                    i2 = Shells[i].Node2;
                    iref1 = Shells[i].Node3;
                    iref2 = Shells[i].Node4;
                    O = new Point3D((ListOfPoints[i1].X + ListOfPoints[i2].X + ListOfPoints[iref1].X + ListOfPoints[iref2].X) / 4.0, (ListOfPoints[i1].Y + ListOfPoints[i2].Y + ListOfPoints[iref1].Y + ListOfPoints[iref2].Y) / 4.0, (ListOfPoints[i1].Z + ListOfPoints[i2].Z + ListOfPoints[iref1].Z + ListOfPoints[iref2].Z) / 4.0);
                    Point3D p1 = MathLib.Center(ListOfPoints[i1], ListOfPoints[i2]);
                    Point3D p2 = MathLib.Center(ListOfPoints[i2], ListOfPoints[iref1]);
                    Point3D p3 = MathLib.Center(ListOfPoints[iref1], ListOfPoints[iref2]);
                    Point3D p4 = MathLib.Center(ListOfPoints[iref2], ListOfPoints[i1]);
                    axeSize = Math.Sqrt((p1.X - O.X) * (p1.X - O.X) + (p1.Y - O.Y) * (p1.Y - O.Y) + (p1.Z - O.Z) * (p1.Z - O.Z));
                    if ((dist = Math.Sqrt((p2.X - O.X) * (p2.X - O.X) + (p2.Y - O.Y) * (p2.Y - O.Y) + (p2.Z - O.Z) * (p2.Z - O.Z))) < axeSize) axeSize = dist;
                    if ((dist = Math.Sqrt((p3.X - O.X) * (p3.X - O.X) + (p3.Y - O.Y) * (p3.Y - O.Y) + (p3.Z - O.Z) * (p3.Z - O.Z))) < axeSize) axeSize = dist;
                    if ((dist = Math.Sqrt((p4.X - O.X) * (p4.X - O.X) + (p4.Y - O.Y) * (p4.Y - O.Y) + (p4.Z - O.Z) * (p4.Z - O.Z))) < axeSize) axeSize = dist;

                    // Multiplying by 0.25 * 2 halves the shortest centroid-to-midpoint distance,
                    // giving the length of all three axes.
                    axeSize *= 0.25 * 2;
                    
                    // X points from the midpoint of edge 4–1 to that of edge 2–3, Y from edge 3–4
                    // to edge 1–2, and Z is their cross product; X and Y are not forced to be
                    // perpendicular. For a unit square with nodes (0,0,0), (1,0,0), (1,1,0),
                    // (0,1,0) this gives axis length 0.25, X = (−1,0,0), Y = (0,−1,0) and Z =
                    // (0,0,1).
                    v = Point3D.Subtract(p4, p2); v2 = Point3D.Subtract(p1, p3);
                    v3 = Vector3D.CrossProduct(v, v2);
                    v.Normalize(); v2.Normalize(); v3.Normalize();
                    oref1 = O + axeSize * v; oref2 = O + axeSize * v2;
                    P = O + axeSize * v3;
                    ListOfPointsLocalAxes.Add(O); ListOfPointsLocalAxes.Add(oref1);
                    ListOfPointsLocalAxes.Add(O); ListOfPointsLocalAxes.Add(oref2);
                    ListOfPointsLocalAxes.Add(O); ListOfPointsLocalAxes.Add(P);
                    lstOfTextLocalAxes.Add(new TextModel3D("X", oref1));
                    lstOfTextLocalAxes.Add(new TextModel3D("Y", oref2));
                    lstOfTextLocalAxes.Add(new TextModel3D("Z", P));
                }
            }
            else // 3D
            {
                // 3D beams build X as in 2D. Y follows the vector from O to the point
                // MathLib.ProjectPointAlongSegment returns for the reference node Node4, scaled to
                // the same quarter length, and Z is X × Y at that length.
                for (i = 0; i < NbBeams; i++)
                {
                    if (!Beams[i].Visible) continue;
                    i1 = Beams[i].Node1;
                    i2 = Beams[i].Node2;
                    iref1 = Beams[i].Node4;
                    O = MathLib.Center(ListOfPoints[i1], ListOfPoints[i2]);
                    oref1 = MathLib.Center(O, ListOfPoints[i2]);
                    axeSize = Math.Sqrt((oref1.X - O.X) * (oref1.X - O.X) + (oref1.Y - O.Y) * (oref1.Y - O.Y) + (oref1.Z - O.Z) * (oref1.Z - O.Z));
                    v = Point3D.Subtract(MathLib.ProjectPointAlongSegment(ListOfPoints[iref1], O, ListOfPoints[i2]), O);
                    v.Normalize();
                    oref2 = O + axeSize * v;
                    v = Vector3D.CrossProduct(Point3D.Subtract(oref1, O), Point3D.Subtract(oref2, O));
                    v.Normalize();
                    P = O + axeSize * v;
                    ListOfPointsLocalAxes.Add(O); ListOfPointsLocalAxes.Add(oref1);
                    ListOfPointsLocalAxes.Add(O); ListOfPointsLocalAxes.Add(oref2);
                    ListOfPointsLocalAxes.Add(O); ListOfPointsLocalAxes.Add(P);
                    lstOfTextLocalAxes.Add(new TextModel3D("X", oref1));
                    lstOfTextLocalAxes.Add(new TextModel3D("Y", oref2));
                    lstOfTextLocalAxes.Add(new TextModel3D("Z", P));
                }

                // Shells in 3D use the same construction as in 2D.
                for (i = 0; i < NbShells; i++)
                {

                    if (!Shells[i].Visible) continue;
                    i1 = Shells[i].Node1;
                    i2 = Shells[i].Node2;
                    iref1 = Shells[i].Node3;
                    iref2 = Shells[i].Node4;
                    O = new Point3D((ListOfPoints[i1].X + ListOfPoints[i2].X + ListOfPoints[iref1].X + ListOfPoints[iref2].X) / 4.0, (ListOfPoints[i1].Y + ListOfPoints[i2].Y + ListOfPoints[iref1].Y + ListOfPoints[iref2].Y) / 4.0, (ListOfPoints[i1].Z + ListOfPoints[i2].Z + ListOfPoints[iref1].Z + ListOfPoints[iref2].Z) / 4.0);
                    Point3D p1 = MathLib.Center(ListOfPoints[i1], ListOfPoints[i2]);
                    Point3D p2 = MathLib.Center(ListOfPoints[i2], ListOfPoints[iref1]);
                    Point3D p3 = MathLib.Center(ListOfPoints[iref1], ListOfPoints[iref2]);
                    Point3D p4 = MathLib.Center(ListOfPoints[iref2], ListOfPoints[i1]);
                    axeSize = Math.Sqrt((p1.X - O.X) * (p1.X - O.X) + (p1.Y - O.Y) * (p1.Y - O.Y) + (p1.Z - O.Z) * (p1.Z - O.Z));
                    if ((dist = Math.Sqrt((p2.X - O.X) * (p2.X - O.X) + (p2.Y - O.Y) * (p2.Y - O.Y) + (p2.Z - O.Z) * (p2.Z - O.Z))) < axeSize) axeSize = dist;
                    if ((dist = Math.Sqrt((p3.X - O.X) * (p3.X - O.X) + (p3.Y - O.Y) * (p3.Y - O.Y) + (p3.Z - O.Z) * (p3.Z - O.Z))) < axeSize) axeSize = dist;
                    if ((dist = Math.Sqrt((p4.X - O.X) * (p4.X - O.X) + (p4.Y - O.Y) * (p4.Y - O.Y) + (p4.Z - O.Z) * (p4.Z - O.Z))) < axeSize) axeSize = dist;

                    axeSize *= 0.25 * 2;

                    v = Point3D.Subtract(p4, p2); v2 = Point3D.Subtract(p1, p3);
                    v3 = Vector3D.CrossProduct(v, v2);
                    v.Normalize(); v2.Normalize(); v3.Normalize();
                    oref1 = O + axeSize * v; oref2 = O + axeSize * v2;
                    P = O + axeSize * v3;

                    ListOfPointsLocalAxes.Add(O); ListOfPointsLocalAxes.Add(oref1);
                    ListOfPointsLocalAxes.Add(O); ListOfPointsLocalAxes.Add(oref2);
                    ListOfPointsLocalAxes.Add(O); ListOfPointsLocalAxes.Add(P);
                    lstOfTextLocalAxes.Add(new TextModel3D("X", oref1));
                    lstOfTextLocalAxes.Add(new TextModel3D("Y", oref2));
                    lstOfTextLocalAxes.Add(new TextModel3D("Z", P));

                }
            }

            Color lineC;
           // The opacity setting is a percentage: 40 gives alpha 0.4 · 255 = 102, and values above
           // 100 push the product past the byte range. The initial 50, 255, 255, 255 values are
           // all overwritten.
           lineC = Color.FromArgb(50, 255, 255, 255); //prepare a light color
            lineC.R = Colors.Black.R; lineC.G = Colors.Black.G; lineC.B = Colors.Black.B;  lineC.A = (byte)((Convert.ToDouble(LocalAxesLineOpacity) / 100) * 255);
            // Same alpha, with the RGB of ColorLocalAxes for multi-coloured mode.
            Color lineC2 = Color.FromArgb(50, 255, 255, 255); //prepare a light color
            lineC2.R = ColorLocalAxes.R; lineC2.G = ColorLocalAxes.G; lineC2.B = ColorLocalAxes.B;  lineC2.A = (byte)((Convert.ToDouble(LocalAxesLineOpacity) / 100) * 255);
            // Single-coloured mode draws black lines at thickness 1; otherwise the lines use
            // ColorLocalAxes at the configured thickness.
            localAx = singleColoured ? new Common.Models.LineGroupVisual3D(ListOfPointsLocalAxes, lineC, thicknessLAxes, 1.0 / Math.Sqrt(curView.Vp.ActualWidth * curView.Vp.ActualWidth + curView.Vp.ActualHeight * curView.Vp.ActualHeight), Scale, Rot, Camera.LookDirection) :
                      new Common.Models.LineGroupVisual3D(ListOfPointsLocalAxes, lineC2, thicknessLAxes, 1.0 / Math.Sqrt(curView.Vp.ActualWidth * curView.Vp.ActualWidth + curView.Vp.ActualHeight * curView.Vp.ActualHeight), Scale, Rot, Camera.LookDirection);
            // Labels are always black in the plot font and are anchored at their left-bottom
            // corner on the axis ends.
            localAxText = new Common.Models.TextGroupVisual3D(lstOfTextLocalAxes, PlotFont.Name, PlotFont.Size, Colors.Black, zNormal, zdir, 1.0 / Math.Sqrt(curView.Vp.ActualWidth * curView.Vp.ActualWidth + curView.Vp.ActualHeight * curView.Vp.ActualHeight), HorizontalAlignment.Left, VerticalAlignment.Bottom, Rot, Scale);
         
        }


  
        #endregion
    }
}
