/*
 * Builds the 3D overlays for nodal displacement results: text labels that give the displacement
 * components at chosen nodes, and filled color bands or isolines over shells, beams and trusses.
 * Each generator reads each node's displacement vector, moves the geometry by that vector times
 * UadScale when displaced drawing is on, and picks one scalar per node from componentsType (0
 * magnitude, 1 X, 2 Y, 3 Z). It then passes edges or segments to helper routines that fill arrays
 * with nbCurves + 1 slots, one per level. Every non-empty slot becomes one visual, colored by
 * Convertor.GenerateColor. Line pitch and text pitch come from the viewport diagonal, and all
 * generators share ListNodes, the element arrays, Camera, Rot, Scale and curView.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using Diamond.Library;
using Diamond.Common;
using Diamond.Common.Models;
using System.Collections.Generic;

namespace Diamond
{
    /// <summary>
    /// Logique d'interaction pour MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Returns an empty group when withDisplacement is false. Otherwise it builds one text line
        /// per enabled component at each labelled node, using the displacements of the time step
        /// selected in Times. The ref flag is only ever set to true here, so the caller's earlier
        /// value survives when no node qualifies.
        /// </summary>
        private TextGroupVisual3D GenDisplacementValues(bool withDisplacement, bool drawDispX, bool drawDispY, bool drawDispZ, ref bool someLabelActive)
        {
            if (!withDisplacement) return new TextGroupVisual3D();

            TextGroupVisual3D Text = new TextGroupVisual3D();

            List<TextModel3D> Disp_TextVisual = new List<TextModel3D>();
            // Distance, in model units, by which labels are pushed along the on-screen up
            // direction away from the node.
            double offset = (double)LabelsOffset;
            StepDisp SD_i = StepsDisp[Times.SelectedIndex];
            // A null scale means no magnification, so the factor is 1.
            double u_ad_scale = UadScale.Value ?? 1;

            List<Point3D> Nodes = withDisplacement ? GetDispNodes() : ListNodes;

            List<Point3D> X_points = new List<Point3D>();

            for (int i = 0; i < NbNodes; i++)
            {
                // A node gets labels only if it is visible, has labels switched on, and is not
                // listed in ListOfThirdNodes.
                if (!NodesVisible[i] || !LabelsActivatedInNodes[i] || ListOfThirdNodes.Contains(i))
                    continue;

                someLabelActive = true;

                Vector3D d1 = new Vector3D(SD_i.Displacements[i].Displacement1, SD_i.Displacements[i].Displacement2, SD_i.Displacements[i].Displacement3);

                // Labels sit on the deformed position, so they follow the drawn mesh when the
                // scale factor changes.
                Point3D node = ListNodes[i] + d1 * u_ad_scale;

                // Rotating the camera's up vector by the model rotation and normalizing it makes
                // offset a true length along the screen's up direction.
                Vector3D ndir = Rot.Transform(Camera.UpDirection);
                ndir.Normalize();

                double dpitch = 1 / Math.Sqrt(curView.Vp.ActualWidth * curView.Vp.ActualWidth + curView.Vp.ActualHeight * curView.Vp.ActualHeight);

                Point3D lowpos = node + offset * ndir;

                List<string> DispLabels = new List<string>();

                // Rows stack in the order Δz, Δy, Δx, and only enabled components take a row. With
                // only Y and X on, Δy is row 0 and Δx is row 1; every line shares the anchor
                // lowpos.
                int rowdisp = 0;
                if (drawDispZ)
                { Disp_TextVisual.Add(new TextModel3D("Δz = " + ((d1.Z * 1000).ToString("+#0;-#0")), lowpos, rowdisp)); rowdisp++; }

                if (drawDispY)
                { Disp_TextVisual.Add(new TextModel3D("Δy = " + ((d1.Y * 1000).ToString("+#0;-#0")), lowpos, rowdisp)); rowdisp++; }

                if (drawDispX)
                { Disp_TextVisual.Add(new TextModel3D("Δx = " + ((d1.X * 1000).ToString("+#0;-#0")), lowpos, rowdisp)); }
            }

            // The text's right vector is Up × (−Look), so glyphs face the camera. The pitch is 1
            // over the viewport diagonal: a 1200×900 viewport gives a diagonal of 1500 and a pitch
            // of about 0.000667.
            Text = new TextGroupVisual3D(Disp_TextVisual, PlotFont.Name, (double)PlotFont.Size, System.Windows.Media.Colors.Black, Vector3D.CrossProduct(Camera.UpDirection, -Camera.LookDirection), Camera.UpDirection, 1 / Math.Sqrt((curView.Vp.ActualWidth * curView.Vp.ActualWidth + curView.Vp.ActualHeight * curView.Vp.ActualHeight)), HorizontalAlignment.Center, VerticalAlignment.Center, Rot, Scale);

            return Text;

        }

        /// <summary>
        /// Draws isolines of the chosen displacement component over visible four-node shells and
        /// returns one line visual per level that received points.
        /// </summary>
        private ModelVisual3D GenIsoLinesDispOnShells(Displacement[] displacements, int nbCurves, int componentsType, double minTemp, double minUserTemp, double stepTemp, bool automatic, bool oneColor, bool withDisplacement)
        {
            double u_ad_scale = UadScale.Value ?? 1;
            List<Point3D> Nodes = ListNodes;

            ModelVisual3D IsoLines = new ModelVisual3D();
            double temp1 = 0, temp2 = 0, temp3 = 0, temp4 = 0;
            // Initial capacity per level list, sized at 24 points per shell.
            int numbFacet = 24 * NbShells;
            // One point list per level, with indices 0 to nbCurves, which SolidLineTemperature3D
            // fills.
            List<Point3D>[] IsoPoints = new List<Point3D>[nbCurves + 1];

            for (int i = 0; i <= nbCurves; i++)
                IsoPoints[i] = new List<Point3D>(numbFacet);

            for (int i = 0; i < NbShells; i++)
            {
                if (!Shells[i].Visible) continue;

                int n1 = Shells[i].Node1, n2 = Shells[i].Node2, n3 = Shells[i].Node3, n4 = Shells[i].Node4;

                // Displacement vectors at the four corners, always taken from the array passed in,
                // whatever the value of withDisplacement.
                Vector3D d1 = new Vector3D(displacements[n1].Displacement1, displacements[n1].Displacement2, displacements[n1].Displacement3);
                Vector3D d2 = new Vector3D(displacements[n2].Displacement1, displacements[n2].Displacement2, displacements[n2].Displacement3);
                Vector3D d3 = new Vector3D(displacements[n3].Displacement1, displacements[n3].Displacement2, displacements[n3].Displacement3);
                Vector3D d4 = new Vector3D(displacements[n4].Displacement1, displacements[n4].Displacement2, displacements[n4].Displacement3);


                Point3D A1, A2, A3, A4;
                // Only the drawn positions depend on withDisplacement; the contoured values come
                // from the displacements either way.
                if (withDisplacement)
                {
                    A1 = Nodes[n1] + d1 * u_ad_scale;
                    A2 = Nodes[n2] + d2 * u_ad_scale;
                    A3 = Nodes[n3] + d3 * u_ad_scale;
                    A4 = Nodes[n4] + d4 * u_ad_scale;
                }
                else
                {
                    A1 = Nodes[n1];
                    A2 = Nodes[n2];
                    A3 = Nodes[n3];
                    A4 = Nodes[n4];
                }

                // Values outside 0–3 match no case, so temp1–temp4 keep whatever they held from
                // the previous shell, or 0 for the first.
                switch (componentsType)
                {
                    case 0:
                        temp1 = d1.Length;
                        temp2 = d2.Length;
                        temp3 = d3.Length;
                        temp4 = d4.Length;
                        break;
                    case 1:
                        temp1 = d1.X;
                        temp2 = d2.X;
                        temp3 = d3.X;
                        temp4 = d4.X;
                        break;
                    case 2:
                        temp1 = d1.Y;
                        temp2 = d2.Y;
                        temp3 = d3.Y;
                        temp4 = d4.Y;
                        break;
                    case 3:
                        temp1 = d1.Z;
                        temp2 = d2.Z;
                        temp3 = d3.Z;
                        temp4 = d4.Z;
                        break;
                }

                // The quad is treated as four triangles around its centroid. AV0 is the mean
                // corner value given to the centroid; corner values 1, 2, 3 and 6 give 3.
                double AV0 = (temp1 + temp2 + temp3 + temp4) / 4;
                Point3D moyCoord = new Point3D((A1.X + A2.X + A3.X + A4.X) / 4, (A1.Y + A2.Y + A3.Y + A4.Y) / 4, (A1.Z + A2.Z + A3.Z + A4.Z) / 4);

                // The four calls walk the edges A1→A2→A3→A4→A1, each paired with the centroid, so
                // the whole quad is covered once.
                SolidLineTemperature3D(A1, A2, moyCoord, temp1, temp2, AV0, nbCurves, minTemp, stepTemp, automatic, minUserTemp, IsoPoints);
                SolidLineTemperature3D(A2, A3, moyCoord, temp2, temp3, AV0, nbCurves, minTemp, stepTemp, automatic, minUserTemp, IsoPoints);
                SolidLineTemperature3D(A3, A4, moyCoord, temp3, temp4, AV0, nbCurves, minTemp, stepTemp, automatic, minUserTemp, IsoPoints);
                SolidLineTemperature3D(A4, A1, moyCoord, temp4, temp1, AV0, nbCurves, minTemp, stepTemp, automatic, minUserTemp, IsoPoints);
            }

            for (int i = 0; i <= nbCurves; i++)
            {
                if (IsoPoints[i].Count == 0) continue;

                // In automatic mode level i uses color index i + 1 of nbCurves + 1; otherwise it
                // uses index i of nbCurves − 1. With nbCurves = 10 and automatic mode, levels 0–10
                // map to indices 1–11.
                IsoLines.Children.Add(new LineGroupVisual3D(IsoPoints[i], Convertor.GenerateColor(oneColor, automatic ? i + 1 : i, automatic ? nbCurves + 1 : nbCurves - 1, isnormalpalette), 1, 1 / Math.Sqrt((curView.Vp.ActualWidth * curView.Vp.ActualWidth + curView.Vp.ActualHeight * curView.Vp.ActualHeight)), Scale, Rot, Camera.LookDirection, null, TypeOfElement.None));
            }

            return IsoLines;
        }


        /// <summary>
        /// Fills visible four-node shells with color bands of the chosen displacement component.
        /// SolidTemperature3D fills the mesh pieces for each level, and each piece becomes one
        /// double-sided GeometryModel3D in a single group.
        /// </summary>
        private ModelVisual3D GenColorDispOnShells(Displacement[] displacements, int nbCurves, int componentsType, double minTemp, double minUserTemp, double stepTemp, bool automatic, bool oneColor, bool withDisplacement)
        {
            double u_ad_scale = UadScale.Value ?? 1;
            List<Point3D> Nodes = ListNodes;

            Model3DGroup ShellM3DG = new Model3DGroup();
            ModelVisual3D ShellM3DV = new ModelVisual3D();

            double temp1 = 0, temp2 = 0, temp3 = 0, temp4 = 0;

            // For each level, a list of point-to-int dictionaries. DPoints[i][j] holds the
            // vertices of mesh piece j.
            List<Dictionary<Point3D, int>>[] DPoints = new List<Dictionary<Point3D, int>>[nbCurves + 1];

            // Parallel to DPoints: Indices[i][j] holds the triangle index list for mesh piece j of
            // level i.
            List<List<int>>[] Indices = new List<List<int>>[nbCurves + 1];


            for (int i = 0; i <= nbCurves; i++)
            {
                DPoints[i] = new List<Dictionary<Point3D, int>>();
                Indices[i] = new List<List<int>>();
            }

            for (int i = 0; i < NbShells; i++)
            {
                if (!Shells[i].Visible) continue;

                int n1 = Shells[i].Node1, n2 = Shells[i].Node2, n3 = Shells[i].Node3, n4 = Shells[i].Node4;

                Vector3D d1 = new Vector3D(displacements[n1].Displacement1, displacements[n1].Displacement2, displacements[n1].Displacement3);
                Vector3D d2 = new Vector3D(displacements[n2].Displacement1, displacements[n2].Displacement2, displacements[n2].Displacement3);
                Vector3D d3 = new Vector3D(displacements[n3].Displacement1, displacements[n3].Displacement2, displacements[n3].Displacement3);
                Vector3D d4 = new Vector3D(displacements[n4].Displacement1, displacements[n4].Displacement2, displacements[n4].Displacement3);

                Point3D A1, A2, A3, A4;
                if (withDisplacement)
                {
                    A1 = Nodes[n1] + d1 * u_ad_scale;
                    A2 = Nodes[n2] + d2 * u_ad_scale;
                    A3 = Nodes[n3] + d3 * u_ad_scale;
                    A4 = Nodes[n4] + d4 * u_ad_scale;
                }
                else
                {
                    A1 = Nodes[n1];
                    A2 = Nodes[n2];
                    A3 = Nodes[n3];
                    A4 = Nodes[n4];
                }
                switch (componentsType)
                {
                    case 0:
                        temp1 = d1.Length;
                        temp2 = d2.Length;
                        temp3 = d3.Length;
                        temp4 = d4.Length;
                        break;
                    case 1:
                        temp1 = d1.X;
                        temp2 = d2.X;
                        temp3 = d3.X;
                        temp4 = d4.X;
                        break;
                    case 2:
                        temp1 = d1.Y;
                        temp2 = d2.Y;
                        temp3 = d3.Y;
                        temp4 = d4.Y;
                        break;
                    case 3:
                        temp1 = d1.Z;
                        temp2 = d2.Z;
                        temp3 = d3.Z;
                        temp4 = d4.Z;
                        break;
                }
                // The same centroid fan as the isoline version: AV0 and moyCoord are the center
                // value and position shared by the four triangles.
                double AV0 = (temp1 + temp2 + temp3 + temp4) / 4;
                Point3D moyCoord = new Point3D((A1.X + A2.X + A3.X + A4.X) / 4, (A1.Y + A2.Y + A3.Y + A4.Y) / 4, (A1.Z + A2.Z + A3.Z + A4.Z) / 4);

                SolidTemperature3D(A1, A2, moyCoord, temp1, temp2, AV0, nbCurves, minTemp, stepTemp, automatic, minUserTemp, DPoints, Indices);
                SolidTemperature3D(A2, A3, moyCoord, temp2, temp3, AV0, nbCurves, minTemp, stepTemp, automatic, minUserTemp, DPoints, Indices);
                SolidTemperature3D(A3, A4, moyCoord, temp3, temp4, AV0, nbCurves, minTemp, stepTemp, automatic, minUserTemp, DPoints, Indices);
                SolidTemperature3D(A4, A1, moyCoord, temp4, temp1, AV0, nbCurves, minTemp, stepTemp, automatic, minUserTemp, DPoints, Indices);
            }

            for (int i = 0; i <= nbCurves; i++)
            {
                int count = DPoints[i].Count;
                if (count == 0) continue;


                for (int j = 0; j < count; j++)
                {
                    // Positions come from the dictionary keys and triangle indices from Indices at
                    // the same i and j, so the two lists are paired by those indices.
                    Point3DCollection MeshPoints = new Point3DCollection(DPoints[i][j].Keys);
                    // Freezing makes the collection unmodifiable, which lets WPF skip change
                    // tracking for it.
                    MeshPoints.Freeze();

                    Int32Collection dicosmartindeces = new Int32Collection(Indices[i][j]);
                    dicosmartindeces.Freeze();

                    // Every piece of one level shares one color, computed with the same index
                    // mapping as the isolines.
                    DiffuseMaterial DiffMat = new DiffuseMaterial(new SolidColorBrush(Convertor.GenerateColor(oneColor, automatic ? i + 1 : i, automatic ? nbCurves + 1 : nbCurves - 1, isnormalpalette)));
                    DiffMat.Freeze();

                    // The back face gets the same material, so shells stay visible when seen from
                    // behind.
                    ShellM3DG.Children.Add(new GeometryModel3D { Geometry = new MeshGeometry3D { Positions = MeshPoints, TriangleIndices = dicosmartindeces }, Material = DiffMat, BackMaterial = DiffMat });
                }
            }

            ShellM3DV.Content = ShellM3DG;

            return ShellM3DV;
        }

        /// <summary>
        /// Colors each visible three-node beam by the chosen component. Each beam is drawn as two
        /// segments, end 1 to the middle node and the middle node to end 2, and each level becomes
        /// one line visual using the beam thickness and opacity settings.
        /// </summary>
        private ModelVisual3D GenColorDispOnBeams(Displacement[] displacements, int nbCurves, int componentsType, double minTemp, double maxTemp, double minUserTemp, double maxUserTemp, double stepTemp, bool automatic, bool oneColor, bool withDisplacement)
        {
            double u_ad_scale = UadScale.Value ?? 1;
            List<Point3D> Nodes = ListNodes;

            Model3DGroup ShellM3DG = new Model3DGroup();
            ModelVisual3D ShellM3DV = new ModelVisual3D();

            double temp1 = 0, temp2 = 0, temp3 = 0, temp4 = 0;
            Vector3D moyCoord = new Vector3D();
            List<Point3D> linecoord;

            List<Point3D>[] Points = new List<Point3D>[nbCurves + 1];

            for (int i = 0; i <= nbCurves; i++)
            {
                Points[i] = new List<Point3D>();
            }

            for (int i = 0; i < NbBeams; i++)
            {
                if (!Beams[i].Visible) continue;

                int n1 = Beams[i].Node1, n2 = Beams[i].Node2, n3 = Beams[i].Node3;

                Vector3D d1 = new Vector3D(displacements[n1].Displacement1, displacements[n1].Displacement2, displacements[n1].Displacement3);
                Vector3D d2 = new Vector3D(displacements[n2].Displacement1, displacements[n2].Displacement2, displacements[n2].Displacement3);
                Vector3D d3 = new Vector3D(displacements[n3].Displacement1, displacements[n3].Displacement2, displacements[n3].Displacement3);

                Point3D A1, A2, A3;
                if (withDisplacement)
                {
                    A1 = Nodes[n1] + d1 * u_ad_scale;
                    A2 = Nodes[n2] + d2 * u_ad_scale;
                    // The middle node moves by its own displacement plus the mean of the end
                    // displacements. With d1.X = 0.002, d2.X = 0.004 and d3.X = 0.001, the X shift
                    // before scaling is 0.004.
                    A3 = Nodes[n3] + (d3 + (d1 + d2) / 2) * u_ad_scale;
                }
                else
                {
                    A1 = Nodes[n1];
                    A2 = Nodes[n2];
                    A3 = Nodes[n3];
                }

                switch (componentsType)
                {
                    case 0:
                        temp1 = d1.Length;
                        temp2 = d2.Length;
                        // The middle value uses the same combined vector as its position: its
                        // length for case 0, or one of its components for the other cases.
                        temp3 = Math.Sqrt(Math.Pow(d3.X + (d1.X + d2.X) / 2, 2) + Math.Pow(d3.Y + (d1.Y + d2.Y) / 2, 2) + Math.Pow(d3.Z + (d1.Z + d2.Z) / 2, 2));
                        break;
                    case 1:
                        temp1 = d1.X;
                        temp2 = d2.X;
                        temp3 = d3.X + (d1.X + d2.X) / 2;
                        break;
                    case 2:
                        temp1 = d1.Y;
                        temp2 = d2.Y;
                        temp3 = d3.Y + (d1.Y + d2.Y) / 2;
                        break;
                    case 3:
                        temp1 = d1.Z;
                        temp2 = d2.Z;
                        temp3 = d3.Z + (d1.Z + d2.Z) / 2;
                        break;
                }

                // Splitting at A3 lets the color change at the middle node instead of running
                // straight from end to end.
                BeamTemperature3D(A1, A3, temp1, temp3, nbCurves, minTemp, maxTemp, stepTemp, automatic, minUserTemp, maxUserTemp, Points);
                BeamTemperature3D(A3, A2, temp3, temp2, nbCurves, minTemp, maxTemp, stepTemp, automatic, minUserTemp, maxUserTemp, Points);

            }

            for (int i = 0; i <= nbCurves; i++)
            {
                int count = Points[i].Count;
                if (count == 0) continue;

                double beamThickness = Convert.ToDouble(BeamLineThick);

                linecoord = new List<Point3D>(2);
                // Points holds segments as consecutive pairs; this copies whole pairs, so an odd
                // trailing point would be dropped.
                for (int j = 0; j < Points[i].Count / 2; j++)
                {
                    linecoord.Add(Points[i][2 * j]);
                    linecoord.Add(Points[i][2 * j + 1]);
                }

                Color color = Convertor.GenerateColor(oneColor, automatic ? i + 1 : i, automatic ? nbCurves + 1 : nbCurves - 1, isnormalpalette);
                // Opacity is a percentage mapped to an alpha byte; 50 gives 127.5, which the cast
                // truncates to 127.
                color.A = (byte)((Convert.ToDouble(BeamLineOpacity) / 100) * 255);

                ShellM3DV.Children.Add(new LineGroupVisual3D(linecoord, color, beamThickness, 1 / Math.Sqrt((curView.Vp.ActualWidth * curView.Vp.ActualWidth + curView.Vp.ActualHeight * curView.Vp.ActualHeight)), Scale, Rot, Camera.LookDirection, null, TypeOfElement.Beam));
            }

            return ShellM3DV;
        }

        /// <summary>
        /// Colors each visible two-node truss by the chosen component, giving one segment per
        /// truss. It shares the level arrays, color mapping, thickness and opacity rules of the
        /// beam version and tags its lines as trusses.
        /// </summary>
        private ModelVisual3D GenColorDispOnTrusses(Displacement[] displacements, int nbCurves, int componentsType, double minTemp, double maxTemp, double minUserTemp, double maxUserTemp, double stepTemp, bool automatic, bool oneColor, bool withDisplacement)
        {
            double u_ad_scale = UadScale.Value ?? 1;
            List<Point3D> Nodes = ListNodes;

            Model3DGroup ShellM3DG = new Model3DGroup();
            ModelVisual3D ShellM3DV = new ModelVisual3D();

            double temp1 = 0, temp2 = 0, temp3 = 0, temp4 = 0;
            Vector3D moyCoord = new Vector3D();
            List<Point3D> linecoord;

            List<Point3D>[] Points = new List<Point3D>[nbCurves + 1];

            for (int i = 0; i <= nbCurves; i++)
            {
                Points[i] = new List<Point3D>();
            }

            for (int i = 0; i < NbTrusses; i++)
            {
                if (!Trusses[i].Visible) continue;

                int n1 = Trusses[i].Node1, n2 = Trusses[i].Node2;

                Vector3D d1 = new Vector3D(displacements[n1].Displacement1, displacements[n1].Displacement2, displacements[n1].Displacement3);
                Vector3D d2 = new Vector3D(displacements[n2].Displacement1, displacements[n2].Displacement2, displacements[n2].Displacement3);

                Point3D A1, A2;
                if (withDisplacement)
                {
                    A1 = Nodes[n1] + d1 * u_ad_scale;
                    A2 = Nodes[n2] + d2 * u_ad_scale;
                }
                else
                {
                    A1 = Nodes[n1];
                    A2 = Nodes[n2];
                }

                switch (componentsType)
                {
                    case 0:
                        temp1 = d1.Length;
                        temp2 = d2.Length;
                        break;
                    case 1:
                        temp1 = d1.X;
                        temp2 = d2.X;
                        break;
                    case 2:
                        temp1 = d1.Y;
                        temp2 = d2.Y;
                        break;
                    case 3:
                        temp1 = d1.Z;
                        temp2 = d2.Z;
                        break;
                }
                // There is no middle node, so the value runs straight from one end to the other
                // along a single segment.
                BeamTemperature3D(A1, A2, temp1, temp2, nbCurves, minTemp, maxTemp, stepTemp, automatic, minUserTemp, maxUserTemp, Points);
            }

            for (int i = 0; i <= nbCurves; i++)
            {
                int count = Points[i].Count;
                if (count == 0) continue;

                double beamThickness = Convert.ToDouble(BeamLineThick);

                linecoord = new List<Point3D>(2);
                for (int j = 0; j < Points[i].Count / 2; j++)
                {
                    linecoord.Add(Points[i][2 * j]);
                    linecoord.Add(Points[i][2 * j + 1]);
                }

                Color color = Convertor.GenerateColor(oneColor, automatic ? i + 1 : i, automatic ? nbCurves + 1 : nbCurves - 1, isnormalpalette);
                color.A = (byte)((Convert.ToDouble(BeamLineOpacity) / 100) * 255);

                // TypeOfElement.Truss tags the line group so it is marked apart from the beam
                // groups.
                ShellM3DV.Children.Add(new LineGroupVisual3D(linecoord, color, beamThickness, 1 / Math.Sqrt((curView.Vp.ActualWidth * curView.Vp.ActualWidth + curView.Vp.ActualHeight * curView.Vp.ActualHeight)), Scale, Rot, Camera.LookDirection, null, TypeOfElement.Truss));
            }

            return ShellM3DV;
        }
    }
}
