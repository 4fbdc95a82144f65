/*
 * Builds the thermal colour views of the 3D model for the selected time step: filled polygons for
 * voids, each coloured by its single temperature, and coloured beam lines and shell surfaces
 * showing min, max or mean section temperatures. Each entry point first rebuilds the _spTemp
 * legend panel through ThermOptions.CalculateValues and only then reads the band settings
 * (minimums, step, curve count, automatic mode, palette) from ThermOptions. GenSectionTemperatures
 * hands those settings to GenBSTemperatures and GenSSTemperatures, which gather geometry per
 * colour band through BeamTemperature3D and SolidTemperature3D. Each band's geometry is then
 * turned into visuals coloured by Convertor.GenerateColor.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Media.Media3D;
using System.Collections.Generic;
using HelixToolkit.Wpf;

using Diamond.Library;
using Diamond.Common;
using Diamond.Common.Models;

namespace Diamond
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow
    {
        // GENERATOR TEMPERATURE VOID
        #region
        private void GenTVoid(out ModelVisual3D temps)
        {
            // Builds one filled polygon per void. The void's outline is assembled from solid edges
            // tagged with that void, chained end to end, triangulated, and painted with the colour
            // of the band holding the void's temperature.
            temps = new ModelVisual3D();

            var texts = new List<TextModel3D>(NbNodes);
            _spTemp.Children.Clear();
            _spTemp.Children.Add(new TextBlock { Text = "TEMPERATURE :", FontWeight = FontWeights.Bold });
            // The header is added before CalculateValues, so the legend rows it adds to the same
            // panel appear below the title.
            ThermOptions.CalculateValues(ref _spTemp);

            var defaultMin = ThermOptions.GetDefaultMin();
            var defaultMax = ThermOptions.GetDefaultMax();
            var selectedMin = ThermOptions.GetSelectedMin();
            var selectedMax = ThermOptions.GetSelectedMax();
            var stepTemp = ThermOptions.GetStepValue();
            var nbCurves = ThermOptions.GetNBCurves();
            var automatic = ThermOptions.IsAutomatic();
            var typePalette = ThermOptions.GetPaintType();

            var nd = new Point3D(0, 0, 0);
            int nds, nd1, nd2, nd3, nd4;
            int n1, n2, n3, n4;
            double t1, t2, t3, t4, tc;
            Point3D pt1, pe1, pt2, pe2, v;
            // For void j, voidpar[j] stores edges as consecutive pairs (start at 2i, end at 2i+1),
            // and voidpari[j] stores their 1-based node numbers at the same positions. voidperi[j]
            // later receives the ordered outline points.
            var voidpar = new List<Point3D>[NbVoids];
            var voidpari = new List<int>[NbVoids];
            var voidperi = new List<Point3D>[NbVoids];
            var voidv = new double[NbVoids];

            // One temperature per void is taken for the selected time. It comes from the
            // old-format steps, the single-section steps, or the steps of the section picked in
            // SectionsSelection.
            if (TypeScenario == Scenario.OldTemperat)
                voidv = StepsTempOld[Times.SelectedIndex].TVoids;
            else
            {
                if (NumberSections == NumberSections.Single)
                    voidv = StepsTemp[Times.SelectedIndex].TVoids;
                else
                    voidv = SecsTemp[SectionsSelection.SelectedIndex].StepTemps[Times.SelectedIndex].TVoids;
            }

            Model3DGroup ltemps = new Model3DGroup();
            int i, k, l, nd5, iminci, imaxci;
            double minci;
            var j = 0;

            for(j = 0; j < NbVoids; j++)
            {
                // Capacity allows for up to four edges of two points per solid. The lists still
                // grow if more are added.
                voidpar[j] = new List<Point3D>(NbSolids * 4 * 2);
                voidpari[j] = new List<int>(NbSolids * 4 * 2);
            }

            // Visible solids contribute every edge whose VoidSurf value is non-zero to that void's
            // edge list. Hidden solids contribute nothing, so their voids may end up with no
            // edges.
            for (i = 0; i < NbSolids; i++) // solids
            {
                var solid = Solids[i];
                var s = solid;
                if (!solid.Visible)
                    continue;

                // Node4 of -1 marks a three-node solid, whose edges are 1-2, 2-3 and 3-1. The
                // four-node branch below uses 1-2, 2-3, 3-4 and 4-1.
                if (s.Node4 == -1) //cas des 3 noeuds
                {
                    if (s.VoidSurf1 != 0) //#1
                    {
                        // VoidSurf values are 1-based void numbers, with 0 meaning the edge
                        // borders no void. A value outside 1..NbVoids makes the array index throw.
                        j = s.VoidSurf1 - 1;
                        nd1 = s.Node1;
                        nd2 = s.Node2;
                        voidpar[j].Add(ListNodes[nd1]);
                        voidpar[j].Add(ListNodes[nd2]);
                        // Node indices are stored 1-based here, while ListNodes is indexed
                        // 0-based.
                        voidpari[j].Add(nd1 + 1);
                        voidpari[j].Add(nd2 + 1);
                    }
                    if (s.VoidSurf2 != 0) //#2
                    {
                        j = s.VoidSurf2 - 1;
                        nd2 = s.Node2;
                        nd3 = s.Node3;
                        voidpar[j].Add(ListNodes[nd2]);
                        voidpar[j].Add(ListNodes[nd3]);
                        voidpari[j].Add(nd2 + 1);
                        voidpari[j].Add(nd3 + 1);
                    }
                    if (s.VoidSurf3 != 0) //#3
                    {
                        j = s.VoidSurf3 - 1;
                        nd3 = s.Node3;
                        nd1 = s.Node1;
                        voidpar[j].Add(ListNodes[nd3]);
                        voidpar[j].Add(ListNodes[nd1]);
                        voidpari[j].Add(nd3 + 1);
                        voidpari[j].Add(nd1 + 1);
                    }
                }
                else // cas des 4 noeuds
                {
                    // Same edge collection as the triangle case, with the fourth edge closing back
                    // to Node1.
                    if (s.VoidSurf1 != 0) //#1
                    {
                        j = s.VoidSurf1 - 1;
                        nd1 = s.Node1;
                        nd2 = s.Node2;
                        voidpar[j].Add(ListNodes[nd1]);
                        voidpar[j].Add(ListNodes[nd2]);
                        voidpari[j].Add(nd1 + 1);
                        voidpari[j].Add(nd2 + 1);
                    }
                    if (s.VoidSurf2 != 0) //#2
                    {
                        j = s.VoidSurf2 - 1;
                        nd2 = s.Node2;
                        nd3 = s.Node3;
                        voidpar[j].Add(ListNodes[nd2]);
                        voidpar[j].Add(ListNodes[nd3]);
                        voidpari[j].Add(nd2 + 1);
                        voidpari[j].Add(nd3 + 1);
                    }
                    if (s.VoidSurf3 != 0) //#3
                    {
                        j = s.VoidSurf3 - 1;
                        nd3 = s.Node3;
                        nd4 = s.Node4;
                        voidpar[j].Add(ListNodes[nd3]);
                        voidpar[j].Add(ListNodes[nd4]);
                        voidpari[j].Add(nd3 + 1);
                        voidpari[j].Add(nd4 + 1);
                    }
                    if (s.VoidSurf4 != 0) //#4
                    {
                        j = s.VoidSurf4 - 1;
                        nd4 = s.Node4;
                        nd1 = s.Node1;
                        voidpar[j].Add(ListNodes[nd4]);
                        voidpar[j].Add(ListNodes[nd1]);
                        voidpari[j].Add(nd4 + 1);
                        voidpari[j].Add(nd1 + 1);
                    }
                }
            }

            n1 = 0;
            n2 = 0;
            n3 = 0;
            n4 = 0;
            nd3 = 0;
            iminci = 0;
            imaxci = 0;
            t1 = 0;
            t2 = 0;
            t3 = 0;
            t4 = 0;
            nd5 = 0;
            // Each void is coloured and meshed on its own. tc is its temperature at the selected
            // time.
            for (j = 0; j < NbVoids; j++)
            {
                bool replace = false;
                tc = voidv[j];
                // Finds the first band whose lower bound exceeds tc. In automatic mode with
                // defaultMin 20, step 100 and tc 250, the bounds are 20, 120, 220 and 320, so the
                // loop stops at k = 3.
                for (k = 0; k <= nbCurves; k++)
                {
                    if (automatic)
                        minci = defaultMin + (k * stepTemp);
                    else
                    {
                        // The first else pairs with the inner if, so band 0 starts at the smaller
                        // of defaultMin and selectedMin. Later bands count up from selectedMin in
                        // steps of stepTemp.
                        if (k == 0) if (defaultMin < selectedMin) minci = defaultMin; else minci = selectedMin;
                        else minci = selectedMin + ((k - 1) * stepTemp);
                    }
                    // If no bound exceeds tc, the loop ends with k = nbCurves + 1, which still
                    // feeds the colour index below.
                    if ((minci > tc))
                        break;
                }

                // Reorders the edges into a chain in which each edge starts where the previous one
                // ends. Edge 0 anchors the chain, and edge positions 0 and the last one are
                // skipped by the test below.
                for (i = 0; i < voidpar[j].Count / 2; i++)
                {
                    if (i == 0 || i == voidpar[j].Count / 2 - 1) //premier et dernier éléments
                    {
                        continue;
                    }
                    // n1/n2 are the start and end slots of the previous edge, and nd4/nd5 those of
                    // the edge at position i. The next edge must begin at the point in slot n2.
                    n1 = 2 * (i - 1);
                    n2 = 2 * (i - 1) + 1;
                    nd4 = 2 * i;
                    nd5 = 2 * i + 1;
                    iminci = 0;
                    var inswapped = false;
                    // Searches from position i onward for an edge touching the previous end point.
                    // l stays below Count/2 only when a match is found.
                    for (l = i; l < (voidpar[j].Count / 2); l++)
                    {
                        n3 = 2 * l;
                        nd3 = 2 * l + 1;
                        // The edge already starts at the previous end, so only its position may
                        // need to change.
                        if (voidpar[j][n2] == voidpar[j][n3]) { inswapped = true; break; }
                        // The edge ends at the previous end, so its two points and node numbers
                        // are swapped in both lists to make it run forward.
                        if (voidpar[j][n2] == voidpar[j][nd3])
                        {
                            var p = voidpar[j][nd3];
                            voidpar[j][nd3] = voidpar[j][n3];
                            voidpar[j][n3] = p;
                            var pl = voidpari[j][nd3];
                            voidpari[j][nd3] = voidpari[j][n3];
                            voidpari[j][n3] = pl;
                            inswapped = true;
                            break;
                        }
                    }
                    // l > i means either that the match sits further along and must be moved to
                    // position i, or that no match exists (l == Count/2).
                    if (l > i)
                    {
                        if (inswapped) { n4 = n3; nd2 = nd3; }
                        else
                        {
                            // On the first dead end, the edge at position i is swapped with edge
                            // 0. i is then reset to 0, so the loop's increment restarts chaining
                            // at position 1 from the new first edge. Later dead ends swap the edge
                            // at position i with the last edge instead.
                            if (!replace)
                            {
                                n4 = 0;
                                nd2 = 1;
                                i = 0;
                                replace = true;
                            }
                            else
                            { n4 = 2 * ((voidpar[j].Count / 2) - 1); nd2 = 2 * ((voidpar[j].Count / 2) - 1) + 1; }
                        }
                        // Swaps the edge at position i with the chosen edge, start with start and
                        // end with end. voidpar and voidpari are kept in step so positions still
                        // match node numbers.
                        var p = voidpar[j][nd4];
                        voidpar[j][nd4] = voidpar[j][n4];
                        voidpar[j][n4] = p;
                        var pl = voidpari[j][nd4];
                        voidpari[j][nd4] = voidpari[j][n4];
                        voidpari[j][n4] = pl;
                        var pm = voidpar[j][nd5];
                        voidpar[j][nd5] = voidpar[j][nd2];
                        voidpar[j][nd2] = pm;
                        var pn = voidpari[j][nd5];
                        voidpari[j][nd5] = voidpari[j][nd2];
                        voidpari[j][nd2] = pn;
                    }
                }
                // A void with no collected edges gets no outline and no mesh.
                nds = voidpar[j].Count;
                if (nds == 0) //éléments vides
                    continue;
                // When the chain's last end meets its first start, the outline is closed and needs
                // one point per edge. Otherwise one extra end point is appended.
                if (voidpar[j][0] == voidpar[j][nds - 1])
                    voidperi[j] = new List<Point3D>((nds / 2));
                else
                    voidperi[j] = new List<Point3D>((nds / 2) + 1);
                // The outline takes the start point of each edge in chain order. With 3 chained
                // edges A-B, B-C, C-A this gives A, B, C.
                for (i = 0; i < nds / 2; i++)
                {
                    voidperi[j].Add(voidpar[j][2 * i]);
                }
                if (voidpar[j][0] != voidpar[j][nds - 1])
                    voidperi[j].Add(voidpar[j][nds - 1]);

                MeshBuilder void3 = new MeshBuilder(false, false, false);
                try
                {
                    for (i = 0; i < voidperi[j].Count; i++)
                        void3.Positions.Add(voidperi[j][i]);
                    // Indices 0..n-1 pass the whole outline, in order, as a single polygon to
                    // triangulate.
                    var allIndicesVoid = void3.Positions.Select((p, index) => index).ToList();
                    void3.AddPolygonByTriangulation(allIndicesVoid);
                }
                catch (ArgumentException)
                {
                    // When triangulation throws ArgumentException, the user is told and the
                    // builder is restarted so that no partial triangles remain. The same outline
                    // is then added with AddPolygon instead.
                    System.Windows.MessageBox.Show("Error - Triangulation of VOID " + (j + 1).ToString() + " Polygon did not suceed - perform it in a coarser way");
                    void3 = new MeshBuilder(false, false, false);
                    void3.AddPolygon(voidperi[j]);
                }
                // ToMesh(true) returns a frozen mesh.
                var v3dl = void3.ToMesh(true);
                // The band index found above picks the colour. In automatic mode it is k out of
                // nbCurves + 1 colours; otherwise it is k - 1 out of nbCurves - 1, matching the
                // extra lower band in manual mode.
                DiffuseMaterial v3m = new DiffuseMaterial(new SolidColorBrush(Convertor.GenerateColor(typePalette == TypeOfPaint.Gray, automatic ? k : k - 1, automatic ? nbCurves + 1 : nbCurves - 1, true)));
                v3m.Freeze();
                // Using the same material on both faces keeps the polygon visible whichever way
                // its outline happens to wind.
                ltemps.Children.Add(new GeometryModel3D { Geometry = v3dl, Material = v3m, BackMaterial = v3m });
            }
            // All void polygons are combined in one group that replaces the visual's content.
            temps.Content = ltemps;
        }

        /// <summary>
        /// Rebuilds the legend for the requested statistic and redraws beam and shell section
        /// temperatures. typstat is expected to be "min", "max" or "mean", lower case, as matched
        /// by the callees.
        /// </summary>
        private void GenSectionTemperatures(ref ModelVisual3D modBeams, ref ModelVisual3D modShells, string typstat)
        {
            _spTemp.Children.Clear();
            _spTemp.Children.Add(new TextBlock { Text = typstat.ToUpper() + " TEMPERATURES :", FontWeight = FontWeights.Bold });
            ThermOptions.CalculateValues(ref _spTemp);

            var defaultMin = ThermOptions.GetDefaultMin();
            var defaultMax = ThermOptions.GetDefaultMax();
            var selectedMin = ThermOptions.GetSelectedMin();
            var selectedMax = ThermOptions.GetSelectedMax();
            var stepTemp = ThermOptions.GetStepValue();
            var nbCurves = ThermOptions.GetNBCurves();
            var automatic = ThermOptions.IsAutomatic();
            var typePalette = ThermOptions.GetPaintType();

            // Nothing is drawn here for beams or shells when the palette is Isolines. Only the
            // legend is rebuilt in that case.
            if (NbBeams > 0) //recharge/crée les éléments des sections des beams linéiques
            {
                if (typePalette != TypeOfPaint.Isolines)
                {
                    GenBSTemperatures(ref modBeams, typstat, nbCurves, defaultMin, defaultMax, selectedMin, selectedMax, stepTemp,
                                 automatic, typePalette == TypeOfPaint.Gray);
                }
            }

            if (NbShells > 0) //recharge/crée les éléments des sections des shells surfaciques de volumes
            {
                if (typePalette != TypeOfPaint.Isolines)
                {
                    // Shells receive only the minimum bounds and step; the maximum values are read
                    // but passed to beams alone.
                    GenSSTemperatures(ref modShells, typstat, nbCurves, defaultMin, selectedMin, stepTemp,
                                      automatic, typePalette == TypeOfPaint.Gray);
                }
            }
        }

        /// <summary>
        /// Draws visible beams as coloured line segments grouped by temperature band. The visuals
        /// are added to the children of outBSTemp, which are not cleared here.
        /// </summary>
        private void GenBSTemperatures(ref ModelVisual3D outBSTemp, string typstat, int nbCurves, double minTemp, double maxTemp, double minUserTemp, double maxUserTemp, double stepTemp, bool automatic, bool oneColor)
        {
            var t2 = 0d;
            var t3 = 0d;
            var lnodes = ListNodes;
            int n1, n2, k;
            Point3D nd1, nd2;
            List<Point3D> ltemps;
            // One point list per band, 0..nbCurves. BeamTemperature3D fills them, and they are
            // read back as point pairs.
            var iltemps = new List<Point3D>[nbCurves + 1];
            Model3DGroup ltemp;

            for (k = 0; k <= nbCurves; k++)
            {
                iltemps[k] = new List<Point3D>();
            }

            ltemp = new Model3DGroup();
            for (var i = 0; i < NbBeams; i++)
            {
                if (!Beams[i].Visible)
                    continue;
                n1 = Beams[i].Node1;
                n2 = Beams[i].Node2;
                nd1 = lnodes[n1];
                nd2 = lnodes[n2];

                // lidx is the position of the beam's section type in the single-section list, or
                // -1 if that type is absent.
                var lidx = BeamSingleSectionNames.IndexOf(BeamSectionTypeNames[Beams[i].Section]);
                // 20 is kept when neither lookup applies or typstat matches no case.
                t2 = 20;
                t3 = 20;
                switch (typstat)
                {
                    case "min":
                        // A section-wide series is used only when the type is listed and the beam
                        // has no own entry. A per-beam series is used only when the type is not
                        // listed and the beam has one. In the other two combinations the fallback
                        // stays.
                        if ((lidx != -1) && (!BeamMSectionTempMin.ContainsKey(i)))
                        {
                            t2 = BeamSectionTempMin[lidx][Times.SelectedIndex];
                            t3 = BeamSectionTempMin[lidx][Times.SelectedIndex];
                        }
                        if ((lidx == -1) && (BeamMSectionTempMin.ContainsKey(i)))
                        {
                            t2 = BeamMSectionTempMin[i][Times.SelectedIndex];
                            t3 = BeamMSectionTempMin[i][Times.SelectedIndex];
                        }
                        break;
                    case "max":
                        if ((lidx != -1) && (!BeamMSectionTempMax.ContainsKey(i)))
                        {
                            t2 = BeamSectionTempMax[lidx][Times.SelectedIndex];
                            t3 = BeamSectionTempMax[lidx][Times.SelectedIndex];
                        }
                        if ((lidx == -1) && (BeamMSectionTempMax.ContainsKey(i)))
                        {
                            t2 = BeamMSectionTempMax[i][Times.SelectedIndex];
                            t3 = BeamMSectionTempMax[i][Times.SelectedIndex];
                        }
                        break;
                    case "mean":
                        if ((lidx != -1) && (!BeamMSectionTempMean.ContainsKey(i)))
                        {
                            t2 = BeamSectionTempMean[lidx][Times.SelectedIndex];
                            t3 = BeamSectionTempMean[lidx][Times.SelectedIndex];
                        }
                        if ((lidx == -1) && (BeamMSectionTempMean.ContainsKey(i)))
                        {
                            t2 = BeamMSectionTempMean[i][Times.SelectedIndex];
                            t3 = BeamMSectionTempMean[i][Times.SelectedIndex];
                        }
                        break;
                }
                // Both end temperatures are equal here, so the whole beam falls in a single band.
                BeamTemperature3D(nd1, nd2, t2, t3, nbCurves, minTemp, maxTemp, stepTemp,
                                  automatic, minUserTemp, maxUserTemp, iltemps);
            }
            // Each non-empty band becomes one line visual.
            for (k = 0; k <= nbCurves; k++)
            {
                var lsave = 1.0;
                ltemps = new List<Point3D>(2);
                var nds = iltemps[k].Count;
                if (nds == 0) //éléments vides
                    continue;

                // Points are copied as pairs; with an odd count, the trailing point is dropped by
                // the Count / 2 limit.
                for (var i = 0; i < (iltemps[k].Count / 2); i++)
                {
                    ltemps.Add(iltemps[k][2 * i]);
                    ltemps.Add(iltemps[k][2 * i + 1]);
                }

                // The colour index is k + 1 out of nbCurves + 1 in automatic mode and k out of
                // nbCurves - 1 otherwise. The fourth argument is the inverse of the viewport
                // diagonal in pixels; for an 800 by 600 viewport this is 1 / 1000 = 0.001.
                outBSTemp.Children.Add(new LineGroupVisual3D(ltemps, Convertor.GenerateColor(oneColor, automatic ? k + 1 : k, automatic ? nbCurves + 1 : nbCurves - 1, true), lsave, 1.0 / Math.Sqrt(curView.Vp.ActualWidth * curView.Vp.ActualWidth + curView.Vp.ActualHeight * curView.Vp.ActualHeight), Scale, Rot, Camera.LookDirection, null, TypeOfElement.Beam));
            }
        }

        /// <summary>
        /// Draws visible shells as coloured surfaces. Each shell is split into triangles and each
        /// triangle is routed into temperature-band meshes. The resulting group replaces
        /// outSSTemp's content.
        /// </summary>
        private void GenSSTemperatures(ref ModelVisual3D outSSTemp, string typstat, int nbCurves, double minTemp, double minUserTemp, double stepTemp, bool automatic, bool oneColor)
        {
            var lnodes = ListNodes;
            var modTemp = new Model3DGroup();
            double t1 = 0d, t2 = 0d, t3 = 0d, t4 = 0d, tcg;
            int n1, n2, n3, n4, k;
            Point3D nd1, nd2, nd3, nd4, ndcg;
            // For each band, iModTemp holds a list of sub-meshes, each mapping points to ints, and
            // minModTemp holds each sub-mesh's triangle indices at the same list position.
            var iModTemp = new List<Dictionary<Point3D, int>>[nbCurves + 1];
            var minModTemp = new List<List<int>>[nbCurves + 1];

            for (k = 0; k <= nbCurves; k++)
            {
                iModTemp[k] = new List<Dictionary<Point3D, int>>();
                minModTemp[k] = new List<List<int>>();
            }

            for (var i = 0; i < NbShells; i++)
            {
                if (!Shells[i].Visible)
                    continue;
                // Four node indices are read for every shell and looked up directly in ListNodes.
                n1 = Shells[i].Node1;
                n2 = Shells[i].Node2;
                n3 = Shells[i].Node3;
                n4 = Shells[i].Node4;
                nd1 = lnodes[n1];
                nd2 = lnodes[n2];
                nd3 = lnodes[n3];
                nd4 = lnodes[n4];

                // Same section lookup rule as for beams: a section-wide series when the type is
                // listed and the shell has no own entry, a per-shell series in the opposite case,
                // otherwise 20.
                var lidx = ShellSingleSectionNames.IndexOf(ShellSectionTypeNames[Shells[i].Section]);
                t1 = 20;
                t2 = 20;
                t3 = 20;
                t4 = 20;
                switch (typstat)
                {
                    case "min":
                        if ((lidx != -1) && (!ShellMSectionTempMin.ContainsKey(i)))
                        {
                            t1 = ShellSectionTempMin[lidx][Times.SelectedIndex];
                            t2 = ShellSectionTempMin[lidx][Times.SelectedIndex];
                            t3 = ShellSectionTempMin[lidx][Times.SelectedIndex];
                            t4 = ShellSectionTempMin[lidx][Times.SelectedIndex];
                        }
                        if ((lidx == -1) && (ShellMSectionTempMin.ContainsKey(i)))
                        {
                            t1 = ShellMSectionTempMin[i][Times.SelectedIndex];
                            t2 = ShellMSectionTempMin[i][Times.SelectedIndex];
                            t3 = ShellMSectionTempMin[i][Times.SelectedIndex];
                            t4 = ShellMSectionTempMin[i][Times.SelectedIndex];
                        }
                        break;
                    case "max":
                        if ((lidx != -1) && (!ShellMSectionTempMax.ContainsKey(i)))
                        {
                            t1 = ShellSectionTempMax[lidx][Times.SelectedIndex];
                            t2 = ShellSectionTempMax[lidx][Times.SelectedIndex];
                            t3 = ShellSectionTempMax[lidx][Times.SelectedIndex];
                            t4 = ShellSectionTempMax[lidx][Times.SelectedIndex];
                        }
                        if ((lidx == -1) && (ShellMSectionTempMax.ContainsKey(i)))
                        {
                            t1 = ShellMSectionTempMax[i][Times.SelectedIndex];
                            t2 = ShellMSectionTempMax[i][Times.SelectedIndex];
                            t3 = ShellMSectionTempMax[i][Times.SelectedIndex];
                            t4 = ShellMSectionTempMax[i][Times.SelectedIndex];
                        }
                        break;
                    case "mean":
                        if ((lidx != -1) && (!ShellMSectionTempMean.ContainsKey(i)))
                        {
                            t1 = ShellSectionTempMean[lidx][Times.SelectedIndex];
                            t2 = ShellSectionTempMean[lidx][Times.SelectedIndex];
                            t3 = ShellSectionTempMean[lidx][Times.SelectedIndex];
                            t4 = ShellSectionTempMean[lidx][Times.SelectedIndex];
                        }
                        if ((lidx == -1) && (ShellMSectionTempMean.ContainsKey(i)))
                        {
                            t1 = ShellMSectionTempMean[i][Times.SelectedIndex];
                            t2 = ShellMSectionTempMean[i][Times.SelectedIndex];
                            t3 = ShellMSectionTempMean[i][Times.SelectedIndex];
                            t4 = ShellMSectionTempMean[i][Times.SelectedIndex];
                        }
                        break;
                }
                // The centre temperature is the average of the four corners. The corners are all
                // equal here, so it equals them.
                tcg = (t1 + t2 + t3 + t4) / 4.0;
                // The centre point is the plain average of the four corners. For corners (0,0,0),
                // (2,0,0), (2,2,0) and (0,2,0), it is (1,1,0).
                ndcg = new Point3D((nd1.X + nd2.X + nd3.X + nd4.X) / 4, (nd1.Y + nd2.Y + nd3.Y + nd4.Y) / 4, (nd1.Z + nd2.Z + nd3.Z + nd4.Z) / 4);
                // The shell is split into four triangles, each joining one edge to the centre, in
                // corner order 1-2, 2-3, 3-4 and 4-1.
                SolidTemperature3D(nd1, nd2, ndcg, t1, t2, tcg, nbCurves, minTemp, stepTemp, automatic, minUserTemp, iModTemp, minModTemp);
                SolidTemperature3D(nd2, nd3, ndcg, t2, t3, tcg, nbCurves, minTemp, stepTemp, automatic, minUserTemp, iModTemp, minModTemp);
                SolidTemperature3D(nd3, nd4, ndcg, t3, t4, tcg, nbCurves, minTemp, stepTemp, automatic, minUserTemp, iModTemp, minModTemp);
                SolidTemperature3D(nd4, nd1, ndcg, t4, t1, tcg, nbCurves, minTemp, stepTemp, automatic, minUserTemp, iModTemp, minModTemp);
            }

            for (k = 0; k <= nbCurves; k++)
            {
                var lgs = iModTemp[k].Count;
                if (lgs == 0) //éléments vides
                    continue;

                for (var j = 0; j < lgs; j++)
                {
                    // Positions come from the dictionary keys and indices from the matching
                    // minModTemp entry, so the indices refer to positions in that key sequence.
                    var pc = new Point3DCollection(iModTemp[k][j].Keys);
                    pc.Freeze();
                    var ic = new Int32Collection(minModTemp[k][j]);
                    ic.Freeze();
                    // Band colour uses the same index scheme as the beam lines. Collections and
                    // material are frozen before use in the model.
                    var dm = new DiffuseMaterial(new SolidColorBrush(Convertor.GenerateColor(oneColor, automatic ? k + 1 : k, automatic ? nbCurves + 1 : nbCurves - 1, true)));
                    dm.Freeze();
                    modTemp.Children.Add(new GeometryModel3D { Geometry = new MeshGeometry3D { Positions = pc, TriangleIndices = ic }, Material = dm, BackMaterial = dm });
                }
            }

            // The shell group replaces outSSTemp's content rather than adding to it.
            outSSTemp.Content = modTemp;
        }
        #endregion
    }
}
