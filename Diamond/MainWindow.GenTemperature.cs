/*
 * Builds the 3D temperature view for the main window from the node temperatures of the selected
 * time step, and of the selected section when there are several. The method first refills the
 * temperature side panel and reads the band settings from ThermOptions, then walks every visible
 * solid and splits it into triangles. In isoline mode, contour lines are collected per band into
 * lines2D and drawn as line visuals; for NDim 3, each element's face crossings are also turned
 * into surface patches. Otherwise the triangles feed SolidTemperature3D, which fills per-band
 * meshes that become coloured GeometryModel3D children. The triangles and indices arrays hold one
 * slot per band, from 0 to nbSection, and both modes share them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Windows.Shapes;
using System.Windows.Threading;
using Diamond.Common;
using Diamond.Common.Entities;
using Diamond.Common.Models;
using Diamond.Library;
using Fonts = System.Windows.Media.Fonts;
using FontWeights = System.Windows.FontWeights;
using Font = System.Drawing.Font;

namespace Diamond
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow
    {
        #region Méthodes

        #region Méthodes d'affichage - Température

        /// <summary>
        /// génère le modèle de visualisation de la température
        /// </summary>
        private void GenTemperature(out ModelVisual3D temps)
        {
            // The out parameter always gets a fresh visual, so the caller never sees geometry left
            // from an earlier call; every path below writes its content or children into this
            // object.
            temps = new ModelVisual3D();
            var displayTemperatures = new List<TextModel3D>(NbNodes);
            // The panel is emptied before the heading goes in, so repeated calls (for example
            // after a new time step is chosen) do not stack old entries; the heading is added
            // first so it stays at the top.
            _spTemp.Children.Clear();
            _spTemp.Children.Add(new TextBlock { Text = "TEMPERATURE :", FontWeight = FontWeights.Bold });
            // The panel is passed by reference after the heading has been added, so anything
            // ThermOptions writes into it comes after the heading; the band settings are read from
            // ThermOptions only after this call.
            ThermOptions.CalculateValues(ref _spTemp);
            // defaultMin is the base of every band in this method: the helpers receive it, and the
            // 3D isoline code builds its iso values from it.
            var defaultMin = ThermOptions.GetDefaultMin();
            var defaultMax = ThermOptions.GetDefaultMax();
            var min = ThermOptions.GetSelectedMin();
            var max = ThermOptions.GetSelectedMax();
            // stepValue is the width of one band; the 3D isoline code adds multiples of it to
            // defaultMin to get each iso value.
            var stepValue = ThermOptions.GetStepValue();
            // nbSection is not itself a band count: every per-band array below has nbSection + 1
            // slots, indexed 0 through nbSection, so a value of 10 gives 11 buckets.
            var nbSection = ThermOptions.GetNBCurves();
            // The automatic flag goes to every helper and also decides how a band number becomes a
            // colour index when the meshes are built.
            var isAutominlmax = ThermOptions.IsAutomatic();
            // The paint type picks between isolines and filled bands, and its Gray value also
            // switches the generated colours to grey tones.
            var view = ThermOptions.GetPaintType();
            int num, num2, num3, num4, num5, num6, num7, num8, num9;
            double step, step2, step3, step4, step5, step6, step7, step8, step9;
            // A single point is reused as the centroid of each quadrilateral face. Point3D is a
            // struct, so each helper call receives a copy, and moving it to the next face's
            // centroid does not change what an earlier call was given.
            var point3D = new Point3D(0.0, 0.0, 0.0);
            Point3D point3D2, point3D3, point3D4;
            Point3D point3D5;
            Point3D point3D6, point3D7, point3D8;
            // One temperature per node, indexed by node number, so every Node1..Node8 index of a
            // visible solid must be a valid index into this array.
            double[] array;

            // In the old-temperature scenario the values come from StepsTempOld, and the time-list
            // selection picks the step.
            if (TypeScenario == Scenario.OldTemperat)
            {
                // Times.SelectedIndex is used directly as an index, so a selection of -1 (nothing
                // selected) would throw here.
                array = StepsTempOld[Times.SelectedIndex].Temperatures;
            }
            else
            {
                // With a single section the step list is used as is; otherwise the section list is
                // indexed first by the section selection and then by the same time index.
                if (NumberSections == NumberSections.Single)
                    array = StepsTemp[Times.SelectedIndex].Temperatures;
                else
                    array = SecsTemp[SectionsSelection.SelectedIndex].StepTemps[Times.SelectedIndex].Temperatures;
            }

            // Every mesh of both modes is collected into this group, which becomes the visual's
            // content only where it is assigned below.
            var model3DGroup = new Model3DGroup();
            // Isoline mode: lines are always collected per band, and 3D elements also produce
            // iso-surface patches.
            if (view == TypeOfPaint.Isolines)
            {
                // Capacity hint for each band's line list, 144 points per solid; for 100 solids
                // each list starts with room for 14400 points.
                int maxn = 6 * 3 * 2 * 4 * NbSolids;
                // One line list per band, indexed 0 through nbSection, filled by the
                // SolidLineTemperature3D helpers and drawn at the end of this branch.
                var lines2D = new List<Point3D>[nbSection + 1];
                // These two arrays are only created in the 3D branch below, and are read only when
                // NDim is 3; in 2D they stay arrays of null entries.
                var triangles = new List<Dictionary<Point3D, int>>[nbSection + 1];
                var indices = new List<List<int>>[nbSection + 1];

                // Every band slot gets its own list, because the helpers index lines2D by band and
                // an empty slot would be null.
                for (num = 0; num <= nbSection; num++)
                {
                    lines2D[num] = new List<Point3D>(maxn);
                }

                // Plane elements: each visible solid is a triangle, or a quadrilateral split into
                // four triangles, and only contour lines are produced.
                if (NDim == 2)
                {
                    for (num = 0; num < NbSolids; num++)
                    {
                        // Hidden solids add nothing to the lines, so hiding elements removes their
                        // contours from the view.
                        if (!Solids[num].Visible)
                        {
                            continue;
                        }

                        // num2, num3 and num4 keep the node numbers so the same indices read the
                        // matching temperatures just below.
                        point3D2 = ListNodes[num2 = Solids[num].Node1];
                        point3D3 = ListNodes[num3 = Solids[num].Node2];
                        point3D4 = ListNodes[num4 = Solids[num].Node3];
                        step = array[num2];
                        step2 = array[num3];
                        step3 = array[num4];

                        // A Node4 of -1 marks a triangle; num7 keeps Node4 so the quadrilateral
                        // branch can reuse it without reading the solid again.
                        if ((num7 = Solids[num].Node4) == -1)
                        {
                            // The triangle goes to the helper whole, with its three corner
                            // temperatures, and the helper writes its contour segments into
                            // lines2D.
                            SolidLineTemperature3D(point3D2, point3D3, point3D4, step, step2, step3, nbSection,
                                defaultMin, stepValue, isAutominlmax, min, lines2D);
                        }
                        else
                        {
                            // Quadrilateral: the fourth corner and its temperature are needed
                            // before the centroid can be formed.
                            point3D5 = ListNodes[num7];
                            step5 = array[num7];
                            // The centroid is the plain average of the four corners, for example
                            // corners at x = 0, 2, 2, 0 give x = 1.
                            point3D.X = (point3D2.X + point3D3.X + point3D4.X + point3D5.X) / 4.0;
                            point3D.Y = (point3D2.Y + point3D3.Y + point3D4.Y + point3D5.Y) / 4.0;
                            point3D.Z = (point3D2.Z + point3D3.Z + point3D4.Z + point3D5.Z) / 4.0;
                            // The centroid temperature is the mean of the four corners: 10, 20, 30
                            // and 40 give 25, so contours inside the quad are traced through this
                            // interpolated middle value.
                            step6 = (step + step2 + step3 + step5) / 4.0;
                            // The quad is fanned into four triangles around the centroid,
                            // Node1-Node2, Node2-Node3, Node3-Node4 and Node4-Node1, each closed
                            // by the centroid, so every edge of the quad is used once.
                            SolidLineTemperature3D(point3D2, point3D3, point3D, step, step2, step6, nbSection,
                                defaultMin,
                                stepValue, isAutominlmax, min, lines2D);

                            SolidLineTemperature3D(point3D3, point3D4, point3D, step2, step3, step6, nbSection,
                                defaultMin,
                                stepValue, isAutominlmax, min, lines2D);

                            SolidLineTemperature3D(point3D4, point3D5, point3D, step3, step5, step6, nbSection,
                                defaultMin,
                                stepValue, isAutominlmax, min, lines2D);

                            SolidLineTemperature3D(point3D5, point3D2, point3D, step5, step, step6, nbSection,
                                defaultMin,
                                stepValue, isAutominlmax, min, lines2D);
                        }
                    }
                }
                else
                {
                    // 3D branch: the per-band mesh containers are created here because the
                    // iso-surface patches below are added to them through SolidTemperature3D.
                    for (num = 0; num <= nbSection; num++)
                    {
                        triangles[num] = new List<Dictionary<Point3D, int>>();
                        indices[num] = new List<List<int>>();
                    }

                    // Each visible 3D solid is read as a tetrahedron, a six-node element or an
                    // eight-node element, depending on which node slots are -1.
                    for (num = 0; num < NbSolids; num++)
                    {
                        if (!Solids[num].Visible)
                        {
                            continue;
                        }

                        // 3D solids always have at least four nodes, so Node1..Node4 and their
                        // temperatures are read before the element type is tested.
                        point3D2 = ListNodes[num2 = Solids[num].Node1];
                        point3D3 = ListNodes[num3 = Solids[num].Node2];
                        point3D4 = ListNodes[num4 = Solids[num].Node3];
                        point3D5 = ListNodes[num7 = Solids[num].Node4];
                        step = array[num2];
                        step2 = array[num3];
                        step3 = array[num4];
                        step5 = array[num7];
                        // Node5 of -1 marks a four-node solid; its four triangular faces are
                        // Node1-2-3, Node1-3-4, Node1-2-4 and Node2-3-4.
                        if (Solids[num].Node5 == -1)
                        {
                            // Crossing points from all faces of this element are gathered per band
                            // here, so each band's points can be joined into one surface patch.
                            var nodes1 = new List<Point3D>[nbSection + 1];
                            for (int jj = 0; jj <= nbSection; jj++)
                            {
                                nodes1[jj] = new List<Point3D>();
                            }

                            // Each face call returns a collection indexed by band, read below as
                            // bou1[jj], and also receives lines2D.
                            var bou1 = SolidLineTemperature3DOnlyAdds(point3D2, point3D3, point3D4, step, step2,
                                step3, nbSection, defaultMin, stepValue, isAutominlmax, min, lines2D);

                            var bou2 = SolidLineTemperature3DOnlyAdds(point3D2, point3D4, point3D5, step, step3,
                                step5, nbSection, defaultMin,
                                stepValue, isAutominlmax, min, lines2D);

                            var bou3 = SolidLineTemperature3DOnlyAdds(point3D2, point3D3, point3D5, step, step2,
                                step5, nbSection, defaultMin,
                                stepValue, isAutominlmax, min, lines2D);

                            var bou4 = SolidLineTemperature3DOnlyAdds(point3D3, point3D4, point3D5, step2, step3,
                                step5, nbSection, defaultMin,
                                stepValue, isAutominlmax, min, lines2D);


                            // For each band jj the results of all four faces are concatenated; one
                            // band's points can appear on several faces because those faces share
                            // edges.
                            for (int jj = 0; jj <= nbSection; jj++)
                            {
                                nodes1[jj].AddRange(bou1[jj]);
                                nodes1[jj].AddRange(bou2[jj]);
                                nodes1[jj].AddRange(bou3[jj]);
                                nodes1[jj].AddRange(bou4[jj]);



                                // The iso value of band jj is defaultMin + (jj + 1) * stepValue:
                                // with defaultMin 20 and stepValue 5, band 0 gives 25 and band 2
                                // gives 35.
                                var value = defaultMin + (jj + 1) * stepValue;
                                // Duplicate crossing points are removed so each point goes to the
                                // triangulation only once; the first copy is kept and the scan is
                                // quadratic in the point count.
                                var listenode = new List<Point3D>();
                                foreach (var l in nodes1[jj])
                                {
                                    bool res = false;
                                    foreach (var n in listenode)
                                    {
                                        // double.Epsilon is the smallest positive double, so a
                                        // difference below it can only be zero: points count as
                                        // equal only when all three coordinates match exactly.
                                        if (Math.Abs(n.X - l.X) < double.Epsilon && Math.Abs(n.Y - l.Y) < double.Epsilon && Math.Abs(n.Z - l.Z) < double.Epsilon)
                                        {
                                            res = true;
                                            break;
                                        }
                                    }

                                    if (!res)
                                        listenode.Add(l);
                                }

                                // The distinct crossing points of this band are handed to
                                // TriangulerPoints3D, and each returned triangle is read through
                                // its P1, P2 and P3 corners.
                                var trs = TriangulerPoints3D(listenode);
                                foreach (var l in trs)
                                {
                                    // All three corners get the same band value, so each patch
                                    // triangle is coloured as a flat piece of that band rather
                                    // than a gradient.
                                    SolidTemperature3D(l.P1, l.P2, l.P3, value, value, value, nbSection,
                                        defaultMin, stepValue, isAutominlmax, min, triangles, indices);
                                }
                            }
                        }
                        else
                        {
                            // With Node5 and Node6 present, num8 and num9 keep their indices so
                            // the matching temperatures come from the same node numbers.
                            point3D6 = ListNodes[num8 = Solids[num].Node5];
                            point3D7 = ListNodes[num9 = Solids[num].Node6];
                            step8 = array[num8];
                            step9 = array[num9];
                            // Node7 of -1 marks a six-node element: two triangular faces,
                            // Node1-2-3 and Node4-5-6, and three quadrilateral side faces.
                            if (Solids[num].Node7 == -1)
                            {

                                // As in the four-node case, crossing points from every face are
                                // pooled per band before deduplication and triangulation.
                                var nodes1 = new List<Point3D>[nbSection + 1];

                                for (int jj = 0; jj <= nbSection; jj++)
                                {
                                    nodes1[jj] = new List<Point3D>();
                                }

                                // The two triangular faces go to the helper whole; only the
                                // quadrilateral sides below are split around a centroid.
                                var bou1 = SolidLineTemperature3DOnlyAdds(point3D2, point3D3,
                                    point3D4, step,
                                    step2, step3, nbSection, defaultMin, stepValue, isAutominlmax, min, lines2D);

                                var bou2 = SolidLineTemperature3DOnlyAdds(point3D5, point3D6,
                                    point3D7, step5,
                                    step8, step9, nbSection, defaultMin, stepValue, isAutominlmax, min, lines2D);

                                // First side face, Node2-Node5-Node6-Node3: its centroid and mean
                                // temperature are computed so the face can be fanned into four
                                // triangles.
                                point3D.X = (point3D3.X + point3D6.X + point3D7.X + point3D4.X) / 4.0;
                                point3D.Y = (point3D3.Y + point3D6.Y + point3D7.Y + point3D4.Y) / 4.0;
                                point3D.Z = (point3D3.Z + point3D6.Z + point3D7.Z + point3D4.Z) / 4.0;
                                step6 = (step2 + step8 + step9 + step3) / 4.0;

                                // The fan order Node2, Node5, Node6, Node3 and back to Node2
                                // follows the face's perimeter, so every face edge is used exactly
                                // once.
                                var bou3 = SolidLineTemperature3DOnlyAdds(point3D3, point3D6,
                                    point3D, step2,
                                    step8, step6, nbSection, defaultMin, stepValue, isAutominlmax, min, lines2D);

                                var bou4 = SolidLineTemperature3DOnlyAdds(point3D6, point3D7,
                                    point3D, step8,
                                    step9, step6, nbSection, defaultMin, stepValue, isAutominlmax, min, lines2D);

                                var bou5 = SolidLineTemperature3DOnlyAdds(point3D7, point3D4,
                                    point3D, step9,
                                    step3, step6, nbSection, defaultMin, stepValue, isAutominlmax, min, lines2D);

                                var bou6 = SolidLineTemperature3DOnlyAdds(point3D4, point3D3,
                                    point3D, step3,
                                    step2, step6, nbSection, defaultMin, stepValue, isAutominlmax, min, lines2D);

                                // Second side face, Node1-Node4-Node6-Node3, reusing the same
                                // centroid point; its mean temperature goes to step10.
                                point3D.X = (point3D2.X + point3D5.X + point3D7.X + point3D4.X) / 4.0;
                                point3D.Y = (point3D2.Y + point3D5.Y + point3D7.Y + point3D4.Y) / 4.0;
                                point3D.Z = (point3D2.Z + point3D5.Z + point3D7.Z + point3D4.Z) / 4.0;
                                var step10 = (step + step5 + step9 + step3) / 4.0;

                                // The same four-triangle fan around the new centroid, taking the
                                // perimeter in the order Node1, Node4, Node6, Node3.
                                var bou7 = SolidLineTemperature3DOnlyAdds(point3D2, point3D5,
                                    point3D, step,
                                    step5, step10, nbSection, defaultMin, stepValue, isAutominlmax, min, lines2D);

                                var bou8 = SolidLineTemperature3DOnlyAdds(point3D5, point3D7,
                                    point3D, step5,
                                    step9, step10, nbSection, defaultMin, stepValue, isAutominlmax, min, lines2D);

                                var bou9 = SolidLineTemperature3DOnlyAdds(point3D7, point3D4,
                                    point3D, step9,
                                    step3, step10, nbSection, defaultMin, stepValue, isAutominlmax, min, lines2D);

                                var bou10 = SolidLineTemperature3DOnlyAdds(point3D4, point3D2,
                                    point3D, step3,
                                    step, step10, nbSection, defaultMin, stepValue, isAutominlmax, min, lines2D);

                                // Third side face, Node1-Node2-Node5-Node4; after these four calls
                                // the element has produced 2 + 3 × 4 = 14 face results.
                                point3D.X = (point3D2.X + point3D3.X + point3D6.X + point3D5.X) / 4.0;
                                point3D.Y = (point3D2.Y + point3D3.Y + point3D6.Y + point3D5.Y) / 4.0;
                                point3D.Z = (point3D2.Z + point3D3.Z + point3D6.Z + point3D5.Z) / 4.0;
                                var step11 = (step + step2 + step8 + step5) / 4.0;

                                var bou11 = SolidLineTemperature3DOnlyAdds(point3D2, point3D3,
                                    point3D, step,
                                    step2, step11, nbSection, defaultMin, stepValue, isAutominlmax, min, lines2D);

                                var bou12 = SolidLineTemperature3DOnlyAdds(point3D3, point3D6,
                                    point3D, step2,
                                    step8, step11, nbSection, defaultMin, stepValue, isAutominlmax, min, lines2D);

                                var bou13 = SolidLineTemperature3DOnlyAdds(point3D6, point3D5,
                                    point3D, step8,
                                    step5, step11, nbSection, defaultMin, stepValue, isAutominlmax, min, lines2D);

                                var bou14 = SolidLineTemperature3DOnlyAdds(point3D5, point3D2,
                                    point3D, step5,
                                    step, step11, nbSection, defaultMin, stepValue, isAutominlmax, min, lines2D);

                                // All 14 face results are merged per band; the bou variables must
                                // all be listed here, or a face's crossings would be left out of
                                // the patch.
                                for (int jj = 0; jj <= nbSection; jj++)
                                {
                                    nodes1[jj].AddRange(bou1[jj]);
                                    nodes1[jj].AddRange(bou2[jj]);
                                    nodes1[jj].AddRange(bou3[jj]);
                                    nodes1[jj].AddRange(bou4[jj]);
                                    nodes1[jj].AddRange(bou5[jj]);
                                    nodes1[jj].AddRange(bou6[jj]);
                                    nodes1[jj].AddRange(bou7[jj]);
                                    nodes1[jj].AddRange(bou8[jj]);
                                    nodes1[jj].AddRange(bou9[jj]);
                                    nodes1[jj].AddRange(bou10[jj]);
                                    nodes1[jj].AddRange(bou11[jj]);
                                    nodes1[jj].AddRange(bou12[jj]);
                                    nodes1[jj].AddRange(bou13[jj]);
                                    nodes1[jj].AddRange(bou14[jj]);

                                    // Same iso value formula as the four-node case; it depends
                                    // only on the band index, not on the element.
                                    var value = defaultMin + (jj + 1) * stepValue;
                                    var listenode = new List<Point3D>();
                                    foreach (var l in nodes1[jj])
                                    {
                                        bool res = false;
                                        foreach (var n in listenode)
                                        {
                                            if (Math.Abs(n.X - l.X) < double.Epsilon && Math.Abs(n.Y - l.Y) < double.Epsilon && Math.Abs(n.Z - l.Z) < double.Epsilon)
                                            {
                                                res = true;
                                                break;
                                            }
                                        }

                                        if (!res)
                                            listenode.Add(l);
                                    }


                                    // The merged and deduplicated points of this band are
                                    // triangulated and added as one patch of the element.
                                    var trs = TriangulerPoints3D(listenode);

                                    foreach (var l in trs)
                                    {
                                        SolidTemperature3D(l.P1, l.P2, l.P3, value, value, value, nbSection,
                                            defaultMin, stepValue, isAutominlmax, min, triangles, indices);
                                    }
                                }
                            }
                            else
                            {
                                // Eight-node element: num8 and num9 are reused for Node7 and
                                // Node8, since the six-node indices are not needed in this branch.
                                point3D8 = ListNodes[num8 = Solids[num].Node7];
                                var point3D9 = ListNodes[num9 = Solids[num].Node8];
                                step7 = array[num8];
                                var step12 = array[num9];


                                // Crossing points from all six faces, each fanned into four
                                // triangles, are pooled per band here: 24 face results in total.
                                var nodes1 = new List<Point3D>[nbSection + 1];

                                for (int jj = 0; jj <= nbSection; jj++)
                                {
                                    nodes1[jj] = new List<Point3D>();
                                }


                                // Face Node1-Node2-Node3-Node4; step6 is reused as each face's
                                // centroid temperature, so each face recomputes it before its four
                                // calls.
                                point3D.X = (point3D2.X + point3D3.X + point3D4.X + point3D5.X) / 4.0;
                                point3D.Y = (point3D2.Y + point3D3.Y + point3D4.Y + point3D5.Y) / 4.0;
                                point3D.Z = (point3D2.Z + point3D3.Z + point3D4.Z + point3D5.Z) / 4.0;
                                step6 = (step + step2 + step3 + step5) / 4.0;

                                // Each face is fanned as edge plus centroid, in perimeter order,
                                // here Node1-Node2, Node2-Node3, Node3-Node4 and Node4-Node1.
                                var bou1 = SolidLineTemperature3DOnlyAdds(point3D2, point3D3,
                                    point3D, step,
                                    step2, step6, nbSection, defaultMin, stepValue, isAutominlmax, min, lines2D);

                                var bou2 = SolidLineTemperature3DOnlyAdds(point3D3, point3D4,
                                    point3D, step2,
                                    step3, step6, nbSection, defaultMin, stepValue, isAutominlmax, min, lines2D);

                                var bou3 = SolidLineTemperature3DOnlyAdds(point3D4, point3D5,
                                    point3D, step3,
                                    step5, step6, nbSection, defaultMin, stepValue, isAutominlmax, min, lines2D);

                                var bou4 = SolidLineTemperature3DOnlyAdds(point3D5, point3D2,
                                    point3D, step5,
                                    step, step6, nbSection, defaultMin, stepValue, isAutominlmax, min, lines2D);

                                // Face Node1-Node2-Node6-Node5, fanned in the order Node1, Node2,
                                // Node6, Node5; its mean uses the temperatures of exactly those
                                // four nodes.
                                point3D.X = (point3D2.X + point3D3.X + point3D7.X + point3D6.X) / 4.0;
                                point3D.Y = (point3D2.Y + point3D3.Y + point3D7.Y + point3D6.Y) / 4.0;
                                point3D.Z = (point3D2.Z + point3D3.Z + point3D7.Z + point3D6.Z) / 4.0;
                                step6 = (step + step2 + step9 + step8) / 4.0;

                                var bou5 = SolidLineTemperature3DOnlyAdds(point3D2, point3D3,
                                    point3D, step,
                                    step2, step6, nbSection, defaultMin, stepValue, isAutominlmax, min, lines2D);

                                var bou6 = SolidLineTemperature3DOnlyAdds(point3D3, point3D7,
                                    point3D, step2,
                                    step9, step6, nbSection, defaultMin, stepValue, isAutominlmax, min, lines2D);

                                var bou7 = SolidLineTemperature3DOnlyAdds(point3D7, point3D6,
                                    point3D, step9,
                                    step8, step6, nbSection, defaultMin, stepValue, isAutominlmax, min, lines2D);

                                var bou8 = SolidLineTemperature3DOnlyAdds(point3D6, point3D2,
                                    point3D, step8,
                                    step, step6, nbSection, defaultMin, stepValue, isAutominlmax, min, lines2D);

                                // Face Node4-Node3-Node7-Node8, fanned in the order Node4, Node3,
                                // Node7, Node8.
                                point3D.X = (point3D5.X + point3D4.X + point3D8.X + point3D9.X) / 4.0;
                                point3D.Y = (point3D5.Y + point3D4.Y + point3D8.Y + point3D9.Y) / 4.0;
                                point3D.Z = (point3D5.Z + point3D4.Z + point3D8.Z + point3D9.Z) / 4.0;
                                step6 = (step5 + step3 + step7 + step12) / 4.0;

                                var bou9 = SolidLineTemperature3DOnlyAdds(point3D5, point3D4,
                                    point3D, step5,
                                    step3, step6, nbSection, defaultMin, stepValue, isAutominlmax, min, lines2D);

                                var bou10 = SolidLineTemperature3DOnlyAdds(point3D4, point3D8,
                                    point3D, step3,
                                    step7, step6, nbSection, defaultMin, stepValue, isAutominlmax, min, lines2D);

                                var bou11 = SolidLineTemperature3DOnlyAdds(point3D8, point3D9,
                                    point3D, step7,
                                    step12, step6, nbSection, defaultMin, stepValue, isAutominlmax, min, lines2D);

                                var bou12 = SolidLineTemperature3DOnlyAdds(point3D9, point3D5,
                                    point3D, step12,
                                    step5, step6, nbSection, defaultMin, stepValue, isAutominlmax, min, lines2D);

                                // Face Node2-Node6-Node7-Node3, fanned in the order Node2, Node6,
                                // Node7, Node3.
                                point3D.X = (point3D3.X + point3D7.X + point3D8.X + point3D4.X) / 4.0;
                                point3D.Y = (point3D3.Y + point3D7.Y + point3D8.Y + point3D4.Y) / 4.0;
                                point3D.Z = (point3D3.Z + point3D7.Z + point3D8.Z + point3D4.Z) / 4.0;
                                step6 = (step2 + step9 + step7 + step3) / 4.0;

                                var bou13 = SolidLineTemperature3DOnlyAdds(point3D3, point3D7,
                                    point3D, step2,
                                    step9, step6, nbSection, defaultMin, stepValue, isAutominlmax, min, lines2D);

                                var bou14 = SolidLineTemperature3DOnlyAdds(point3D7, point3D8,
                                    point3D, step9,
                                    step7, step6, nbSection, defaultMin, stepValue, isAutominlmax, min, lines2D);

                                var bou15 = SolidLineTemperature3DOnlyAdds(point3D8, point3D4,
                                    point3D, step7,
                                    step3, step6, nbSection, defaultMin, stepValue, isAutominlmax, min, lines2D);

                                var bou16 = SolidLineTemperature3DOnlyAdds(point3D4, point3D3,
                                    point3D, step3,
                                    step2, step6, nbSection, defaultMin, stepValue, isAutominlmax, min, lines2D);

                                // Face Node5-Node6-Node7-Node8, fanned in the order Node5, Node6,
                                // Node7, Node8.
                                point3D.X = (point3D6.X + point3D7.X + point3D8.X + point3D9.X) / 4.0;
                                point3D.Y = (point3D6.Y + point3D7.Y + point3D8.Y + point3D9.Y) / 4.0;
                                point3D.Z = (point3D6.Z + point3D7.Z + point3D8.Z + point3D9.Z) / 4.0;
                                step6 = (step8 + step9 + step7 + step12) / 4.0;

                                var bou17 = SolidLineTemperature3DOnlyAdds(point3D6, point3D7,
                                    point3D, step8,
                                    step9, step6, nbSection, defaultMin, stepValue, isAutominlmax, min, lines2D);

                                var bou18 = SolidLineTemperature3DOnlyAdds(point3D7, point3D8,
                                    point3D, step9,
                                    step7, step6, nbSection, defaultMin, stepValue, isAutominlmax, min, lines2D);

                                var bou19 = SolidLineTemperature3DOnlyAdds(point3D8, point3D9,
                                    point3D, step7,
                                    step12, step6, nbSection, defaultMin, stepValue, isAutominlmax, min, lines2D);

                                var bou20 = SolidLineTemperature3DOnlyAdds(point3D9, point3D6,
                                    point3D, step12,
                                    step8, step6, nbSection, defaultMin, stepValue, isAutominlmax, min, lines2D);

                                // Last face, Node1-Node5-Node8-Node4, fanned in the order Node1,
                                // Node5, Node8, Node4; together the six faces close the element.
                                point3D.X = (point3D2.X + point3D6.X + point3D9.X + point3D5.X) / 4.0;
                                point3D.Y = (point3D2.Y + point3D6.Y + point3D9.Y + point3D5.Y) / 4.0;
                                point3D.Z = (point3D2.Z + point3D6.Z + point3D9.Z + point3D5.Z) / 4.0;
                                step6 = (step + step8 + step12 + step5) / 4.0;

                                var bou21 = SolidLineTemperature3DOnlyAdds(point3D2, point3D6,
                                    point3D, step,
                                    step8, step6, nbSection, defaultMin, stepValue, isAutominlmax, min, lines2D);

                                var bou22 = SolidLineTemperature3DOnlyAdds(point3D6, point3D9,
                                    point3D, step8,
                                    step12, step6, nbSection, defaultMin, stepValue, isAutominlmax, min, lines2D);

                                var bou23 = SolidLineTemperature3DOnlyAdds(point3D9, point3D5,
                                    point3D, step12,
                                    step5, step6, nbSection, defaultMin, stepValue, isAutominlmax, min, lines2D);

                                var bou24 = SolidLineTemperature3DOnlyAdds(point3D5, point3D2,
                                    point3D, step5,
                                    step, step6, nbSection, defaultMin, stepValue, isAutominlmax, min, lines2D);

                                // All 24 face results are merged per band before deduplication; a
                                // face missing from this list would leave a gap in the iso-surface
                                // patch.
                                for (int jj = 0; jj <= nbSection; jj++)
                                {
                                    nodes1[jj].AddRange(bou1[jj]);
                                    nodes1[jj].AddRange(bou2[jj]);
                                    nodes1[jj].AddRange(bou3[jj]);
                                    nodes1[jj].AddRange(bou4[jj]);
                                    nodes1[jj].AddRange(bou5[jj]);
                                    nodes1[jj].AddRange(bou6[jj]);
                                    nodes1[jj].AddRange(bou7[jj]);
                                    nodes1[jj].AddRange(bou8[jj]);
                                    nodes1[jj].AddRange(bou9[jj]);
                                    nodes1[jj].AddRange(bou10[jj]);
                                    nodes1[jj].AddRange(bou11[jj]);
                                    nodes1[jj].AddRange(bou12[jj]);
                                    nodes1[jj].AddRange(bou13[jj]);
                                    nodes1[jj].AddRange(bou14[jj]);
                                    nodes1[jj].AddRange(bou15[jj]);
                                    nodes1[jj].AddRange(bou16[jj]);
                                    nodes1[jj].AddRange(bou17[jj]);
                                    nodes1[jj].AddRange(bou18[jj]);
                                    nodes1[jj].AddRange(bou19[jj]);
                                    nodes1[jj].AddRange(bou20[jj]);
                                    nodes1[jj].AddRange(bou21[jj]);
                                    nodes1[jj].AddRange(bou22[jj]);
                                    nodes1[jj].AddRange(bou23[jj]);
                                    nodes1[jj].AddRange(bou24[jj]);


                                    // The iso value is computed as in the other element types, so
                                    // patches from neighbouring elements in the same band share
                                    // one colour.
                                    var value = defaultMin + (jj + 1) * stepValue;
                                    var listenode = new List<Point3D>();
                                    foreach (var l in nodes1[jj])
                                    {
                                        bool res = false;
                                        foreach (var n in listenode)
                                        {
                                            if (Math.Abs(n.X - l.X) < double.Epsilon && Math.Abs(n.Y - l.Y) < double.Epsilon && Math.Abs(n.Z - l.Z) < double.Epsilon)
                                            {
                                                res = true;
                                                break;
                                            }
                                        }

                                        if (!res)
                                            listenode.Add(l);
                                    }

                                    // As before, the band's unique points are triangulated and
                                    // each triangle is added with a uniform value.
                                    var trs = TriangulerPoints3D(listenode);
                                    foreach (var l in trs)
                                    {
                                        SolidTemperature3D(l.P1, l.P2, l.P3, value, value, value, nbSection,
                                            defaultMin, stepValue, isAutominlmax, min, triangles, indices);
                                    }
                                }
                            }
                        }
                    }
                }

                // The mesh pass only runs when NDim is exactly 3; in 2D isoline mode the group
                // stays empty and the content is never set, so only lines are shown.
                if (NDim == 3)
                {
                    for (num = 0; num <=
                                  nbSection; num++)
                    {
                        // num9 is reused here as the number of triangle groups in band num; bands
                        // without groups are skipped.
                        if ((num9 = triangles[num].Count) == 0)
                        {
                            continue;
                        }

                        for (num7 = 0; num7 < num9; num7++)
                        {
                            // Positions come from the keys of each dictionary and are paired with
                            // the index list at the same position in indices, so the two lists
                            // must stay in step.
                            var point3DCollection =
                                new Point3DCollection(triangles[num][num7].Keys);
                            // Freezing makes the collections unmodifiable, which lets WPF skip
                            // change tracking; nothing may change them after this point.
                            point3DCollection.Freeze();
                            var int32Collection = new Int32Collection(indices[num][num7]);
                            int32Collection.Freeze();
                            // The colour index depends on the automatic flag: with it on and
                            // nbSection 5, band 0 gets index 1 out of 6 and band 5 gets index 6;
                            // with it off, num is passed with nbSection - 1.
                            var v = new DiffuseMaterial(
                                new SolidColorBrush(
                                    Convertor.GenerateColor(
                                        view == TypeOfPaint.Gray, isAutominlmax ? num + 1 : num, isAutominlmax
                                            ? nbSection + 1
                                            : nbSection - 1, true)));
                            // The brush and material are frozen for the same reason as the
                            // collections, and one material instance serves both faces of the
                            // mesh.
                            v.Freeze();

                            // The same material is set as BackMaterial so triangles stay visible
                            // from behind, whatever their winding order.
                            model3DGroup.Children.Add(new GeometryModel3D
                            {
                                Geometry = new MeshGeometry3D
                                {
                                    Positions = point3DCollection,
                                    TriangleIndices =
                                        int32Collection
                                },
                                Material = v,
                                BackMaterial = v
                            });

                        }
                    }

                    // The content is assigned only after every band has been added, so the visual
                    // takes the whole group at once.
                    temps.Content = model3DGroup;
                }

                // Lines are drawn in both dimensions; each band with at least one point gets its
                // own black line visual.
                for (num = 0; num <= nbSection; num++)
                {
                    if (lines2D[num].Count != 0)
                    {
                        // The fourth argument is 1 over the viewport diagonal: an 800 by 600
                        // viewport has a diagonal of 1000, giving 0.001, so the value follows the
                        // current view size.
                        temps.Children.Add(new LineGroupVisual3D(lines2D[num], Colors.Black, 0.2,
                            1.0 / Math.Sqrt(curView.Vp.ActualWidth * curView.Vp.ActualWidth +
                                            curView.Vp.ActualHeight * curView.Vp.ActualHeight),
                            Scale, Rot, Camera.LookDirection, null, TypeOfElement.None));
                    }
                }
            }
            else
            {
                // Filled mode: all triangles go into per-band meshes, and no contour lines are
                // made.
                var triangles = new List<Dictionary<Point3D, int>>[nbSection + 1];
                var indices = new List<List<int>>[nbSection + 1];
                // Every band slot is filled before the element loop, because SolidTemperature3D
                // adds to these lists by band.
                for (num = 0; num <=
                              nbSection; num++)
                {
                    triangles[num] = new List<Dictionary<Point3D, int>>();
                    indices[num] = new List<List<int>>();
                }

                // Plane elements are handled the same way as in isoline mode, but with filled
                // triangles instead of contour lines.
                if (NDim == 2)
                {
                    for (num = 0; num < NbSolids; num++)
                    {
                        if (!Solids[num].Visible)
                        {
                            continue;
                        }

                        point3D2 = ListNodes[num2 = Solids[num].Node1];
                        point3D3 = ListNodes[num3 = Solids[num].Node2];
                        point3D4 = ListNodes[num4 = Solids[num].Node3];
                        step = array[num2];
                        step2 = array[num3];
                        step3 = array[num4];

                        // Node4 of -1 again marks a triangle, which goes to SolidTemperature3D
                        // whole with its three corner temperatures.
                        if ((num7 = Solids[num].Node4) == -1)
                        {
                            SolidTemperature3D(point3D2, point3D3, point3D4, step, step2, step3, nbSection,
                                defaultMin, stepValue, isAutominlmax, min, triangles, indices);
                        }
                        else
                        {
                            // Quadrilateral: the centroid and mean temperature are formed exactly
                            // as in the isoline case, for example corner values 10, 20, 30 and 40
                            // give 25.
                            point3D5 = ListNodes[num7];
                            step5 = array[num7];
                            point3D.X = (point3D2.X + point3D3.X + point3D4.X + point3D5.X) / 4.0;
                            point3D.Y = (point3D2.Y + point3D3.Y + point3D4.Y + point3D5.Y) / 4.0;
                            point3D.Z = (point3D2.Z + point3D3.Z + point3D4.Z + point3D5.Z) / 4.0;
                            step6 = (step + step2 + step3 + step5) / 4.0;
                            // Four triangles fanned around the centroid cover the quad, Node1-2,
                            // Node2-3, Node3-4 and Node4-1, each closed by the centroid.
                            SolidTemperature3D(point3D2, point3D3, point3D, step, step2, step6, nbSection,
                                defaultMin,
                                stepValue, isAutominlmax, min, triangles, indices);

                            SolidTemperature3D(point3D3, point3D4, point3D, step2, step3, step6, nbSection,
                                defaultMin,
                                stepValue, isAutominlmax, min, triangles, indices);

                            SolidTemperature3D(point3D4, point3D5, point3D, step3, step5, step6, nbSection,
                                defaultMin,
                                stepValue, isAutominlmax, min, triangles, indices);

                            SolidTemperature3D(point3D5, point3D2, point3D, step5, step, step6, nbSection,
                                defaultMin,
                                stepValue, isAutominlmax, min, triangles, indices);
                        }
                    }
                }
                else
                {
                    // In 3D only element faces are filled, so the filled view shows temperatures
                    // on element surfaces.
                    for (num = 0; num < NbSolids; num++)
                    {
                        if (!Solids[num].Visible)
                        {
                            continue;
                        }

                        // Node1..Node4 and their temperatures are read for every 3D solid before
                        // testing whether Node5 exists.
                        point3D2 = ListNodes[num2 = Solids[num].Node1];
                        point3D3 = ListNodes[num3 = Solids[num].Node2];
                        point3D4 = ListNodes[num4 = Solids[num].Node3];
                        point3D5 = ListNodes[num7 = Solids[num].Node4];
                        step = array[num2];
                        step2 = array[num3];
                        step3 = array[num4];
                        step5 = array[num7];
                        // Four-node solid: the same four triangular faces as in isoline mode,
                        // filled directly.
                        if (Solids[num].Node5 == -1)
                        {
                            SolidTemperature3D(point3D2, point3D3, point3D4, step, step2, step3, nbSection,
                                defaultMin, stepValue, isAutominlmax, min, triangles, indices);
                            SolidTemperature3D(point3D2, point3D4, point3D5, step, step3, step5, nbSection, defaultMin,
                                stepValue, isAutominlmax, min, triangles, indices);
                            SolidTemperature3D(point3D2, point3D3, point3D5, step, step2, step5, nbSection, defaultMin,
                                stepValue, isAutominlmax, min, triangles, indices);
                            SolidTemperature3D(point3D3, point3D4, point3D5, step2, step3, step5, nbSection, defaultMin,
                                stepValue, isAutominlmax, min, triangles, indices);
                        }
                        else
                        {
                            // Node5 and Node6 are read before testing Node7; num8 and num9 keep
                            // their indices for the temperature reads.
                            point3D6 = ListNodes[num8 = Solids[num].Node5];
                            point3D7 = ListNodes[num9 = Solids[num].Node6];
                            step8 = array[num8];
                            step9 = array[num9];
                            // Six-node element: two triangular faces filled whole and three
                            // quadrilateral sides fanned around centroids, 14 triangles in all.
                            if (Solids[num].Node7 == -1)
                            {
                                SolidTemperature3D(point3D2, point3D3, point3D4, step, step2, step3, nbSection,
                                    defaultMin,
                                    stepValue, isAutominlmax, min, triangles, indices);
                                SolidTemperature3D(point3D5, point3D6, point3D7, step5, step8, step9, nbSection,
                                    defaultMin,
                                    stepValue, isAutominlmax, min, triangles, indices);

                                // First side face Node2-Node5-Node6-Node3, with its centroid
                                // temperature in step6.
                                point3D.X = (point3D3.X + point3D6.X + point3D7.X + point3D4.X) / 4.0;
                                point3D.Y = (point3D3.Y + point3D6.Y + point3D7.Y + point3D4.Y) / 4.0;
                                point3D.Z = (point3D3.Z + point3D6.Z + point3D7.Z + point3D4.Z) / 4.0;
                                step6 = (step2 + step8 + step9 + step3) / 4.0;
                                SolidTemperature3D(point3D3, point3D6, point3D, step2, step8, step6, nbSection,
                                    defaultMin,
                                    stepValue, isAutominlmax, min, triangles, indices);

                                SolidTemperature3D(point3D6, point3D7, point3D, step8, step9, step6, nbSection,
                                    defaultMin,
                                    stepValue, isAutominlmax, min, triangles, indices);

                                SolidTemperature3D(point3D7, point3D4, point3D, step9, step3, step6, nbSection,
                                    defaultMin,
                                    stepValue, isAutominlmax, min, triangles, indices);

                                SolidTemperature3D(point3D4, point3D3, point3D, step3, step2, step6, nbSection,
                                    defaultMin,
                                    stepValue, isAutominlmax, min, triangles, indices);

                                // Second side face Node1-Node4-Node6-Node3; the centroid point is
                                // overwritten, which is possible because the earlier calls got
                                // copies.
                                point3D.X = (point3D2.X + point3D5.X + point3D7.X + point3D4.X) / 4.0;
                                point3D.Y = (point3D2.Y + point3D5.Y + point3D7.Y + point3D4.Y) / 4.0;
                                point3D.Z = (point3D2.Z + point3D5.Z + point3D7.Z + point3D4.Z) / 4.0;
                                var step10 = (step + step5 + step9 + step3) / 4.0;
                                SolidTemperature3D(point3D2, point3D5, point3D, step, step5, step10, nbSection,
                                    defaultMin,
                                    stepValue, isAutominlmax, min, triangles, indices);

                                SolidTemperature3D(point3D5, point3D7, point3D, step5, step9, step10, nbSection,
                                    defaultMin,
                                    stepValue, isAutominlmax, min, triangles, indices);

                                SolidTemperature3D(point3D7, point3D4, point3D, step9, step3, step10, nbSection,
                                    defaultMin,
                                    stepValue, isAutominlmax, min, triangles, indices);

                                SolidTemperature3D(point3D4, point3D2, point3D, step3, step, step10, nbSection,
                                    defaultMin,
                                    stepValue, isAutominlmax, min, triangles, indices);

                                // Third side face Node1-Node2-Node5-Node4 completes the element's
                                // surface.
                                point3D.X = (point3D2.X + point3D3.X + point3D6.X + point3D5.X) / 4.0;
                                point3D.Y = (point3D2.Y + point3D3.Y + point3D6.Y + point3D5.Y) / 4.0;
                                point3D.Z = (point3D2.Z + point3D3.Z + point3D6.Z + point3D5.Z) / 4.0;
                                var step11 = (step + step2 + step8 + step5) / 4.0;
                                SolidTemperature3D(point3D2, point3D3, point3D, step, step2, step11, nbSection,
                                    defaultMin,
                                    stepValue, isAutominlmax, min, triangles, indices);

                                SolidTemperature3D(point3D3, point3D6, point3D, step2, step8, step11, nbSection,
                                    defaultMin,
                                    stepValue, isAutominlmax, min, triangles, indices);

                                SolidTemperature3D(point3D6, point3D5, point3D, step8, step5, step11, nbSection,
                                    defaultMin,
                                    stepValue, isAutominlmax, min, triangles, indices);

                                SolidTemperature3D(point3D5, point3D2, point3D, step5, step, step11, nbSection,
                                    defaultMin,
                                    stepValue, isAutominlmax, min, triangles, indices);
                            }
                            else
                            {
                                // Eight-node element: six quadrilateral faces, each fanned into
                                // four triangles around its centroid, 24 triangles in all.
                                point3D8 = ListNodes[num8 = Solids[num].Node7];
                                var point3D9 = ListNodes[num9 = Solids[num].Node8];
                                step7 = array[num8];
                                var step12 = array[num9];
                                // Face Node1-Node2-Node3-Node4; step6 is recomputed for every
                                // face, so the order of assignment then call must be kept.
                                point3D.X = (point3D2.X + point3D3.X + point3D4.X + point3D5.X) / 4.0;
                                point3D.Y = (point3D2.Y + point3D3.Y + point3D4.Y + point3D5.Y) / 4.0;
                                point3D.Z = (point3D2.Z + point3D3.Z + point3D4.Z + point3D5.Z) / 4.0;
                                step6 = (step + step2 + step3 + step5) / 4.0;
                                SolidTemperature3D(point3D2, point3D3, point3D, step, step2, step6, nbSection,
                                    defaultMin,
                                    stepValue, isAutominlmax, min, triangles, indices);

                                SolidTemperature3D(point3D3, point3D4, point3D, step2, step3, step6, nbSection,
                                    defaultMin,
                                    stepValue, isAutominlmax, min, triangles, indices);

                                SolidTemperature3D(point3D4, point3D5, point3D, step3, step5, step6, nbSection,
                                    defaultMin,
                                    stepValue, isAutominlmax, min, triangles, indices);

                                SolidTemperature3D(point3D5, point3D2, point3D, step5, step, step6, nbSection,
                                    defaultMin,
                                    stepValue, isAutominlmax, min, triangles, indices);

                                // Face Node1-Node2-Node6-Node5, fanned in the order Node1, Node2,
                                // Node6, Node5.
                                point3D.X = (point3D2.X + point3D3.X + point3D7.X + point3D6.X) / 4.0;
                                point3D.Y = (point3D2.Y + point3D3.Y + point3D7.Y + point3D6.Y) / 4.0;
                                point3D.Z = (point3D2.Z + point3D3.Z + point3D7.Z + point3D6.Z) / 4.0;
                                step6 = (step + step2 + step9 + step8) / 4.0;
                                SolidTemperature3D(point3D2, point3D3, point3D, step, step2, step6, nbSection,
                                    defaultMin,
                                    stepValue, isAutominlmax, min, triangles, indices);

                                SolidTemperature3D(point3D3, point3D7, point3D, step2, step9, step6, nbSection,
                                    defaultMin,
                                    stepValue, isAutominlmax, min, triangles, indices);

                                SolidTemperature3D(point3D7, point3D6, point3D, step9, step8, step6, nbSection,
                                    defaultMin,
                                    stepValue, isAutominlmax, min, triangles, indices);

                                SolidTemperature3D(point3D6, point3D2, point3D, step8, step, step6, nbSection,
                                    defaultMin,
                                    stepValue, isAutominlmax, min, triangles, indices);

                                // Face Node4-Node3-Node7-Node8, fanned in the order Node4, Node3,
                                // Node7, Node8.
                                point3D.X = (point3D5.X + point3D4.X + point3D8.X + point3D9.X) / 4.0;
                                point3D.Y = (point3D5.Y + point3D4.Y + point3D8.Y + point3D9.Y) / 4.0;
                                point3D.Z = (point3D5.Z + point3D4.Z + point3D8.Z + point3D9.Z) / 4.0;
                                step6 = (step5 + step3 + step7 + step12) / 4.0;
                                SolidTemperature3D(point3D5, point3D4, point3D, step5, step3, step6, nbSection,
                                    defaultMin,
                                    stepValue, isAutominlmax, min, triangles, indices);

                                SolidTemperature3D(point3D4, point3D8, point3D, step3, step7, step6, nbSection,
                                    defaultMin,
                                    stepValue, isAutominlmax, min, triangles, indices);

                                SolidTemperature3D(point3D8, point3D9, point3D, step7, step12, step6, nbSection,
                                    defaultMin,
                                    stepValue, isAutominlmax, min, triangles, indices);

                                SolidTemperature3D(point3D9, point3D5, point3D, step12, step5, step6, nbSection,
                                    defaultMin,
                                    stepValue, isAutominlmax, min, triangles, indices);

                                // Face Node2-Node6-Node7-Node3, fanned in the order Node2, Node6,
                                // Node7, Node3.
                                point3D.X = (point3D3.X + point3D7.X + point3D8.X + point3D4.X) / 4.0;
                                point3D.Y = (point3D3.Y + point3D7.Y + point3D8.Y + point3D4.Y) / 4.0;
                                point3D.Z = (point3D3.Z + point3D7.Z + point3D8.Z + point3D4.Z) / 4.0;
                                step6 = (step2 + step9 + step7 + step3) / 4.0;
                                SolidTemperature3D(point3D3, point3D7, point3D, step2, step9, step6, nbSection,
                                    defaultMin,
                                    stepValue, isAutominlmax, min, triangles, indices);

                                SolidTemperature3D(point3D7, point3D8, point3D, step9, step7, step6, nbSection,
                                    defaultMin,
                                    stepValue, isAutominlmax, min, triangles, indices);

                                SolidTemperature3D(point3D8, point3D4, point3D, step7, step3, step6, nbSection,
                                    defaultMin,
                                    stepValue, isAutominlmax, min, triangles, indices);

                                SolidTemperature3D(point3D4, point3D3, point3D, step3, step2, step6, nbSection,
                                    defaultMin,
                                    stepValue, isAutominlmax, min, triangles, indices);

                                // Face Node5-Node6-Node7-Node8, fanned in the order Node5, Node6,
                                // Node7, Node8.
                                point3D.X = (point3D6.X + point3D7.X + point3D8.X + point3D9.X) / 4.0;
                                point3D.Y = (point3D6.Y + point3D7.Y + point3D8.Y + point3D9.Y) / 4.0;
                                point3D.Z = (point3D6.Z + point3D7.Z + point3D8.Z + point3D9.Z) / 4.0;
                                step6 = (step8 + step9 + step7 + step12) / 4.0;
                                SolidTemperature3D(point3D6, point3D7, point3D, step8, step9, step6, nbSection,
                                    defaultMin,
                                    stepValue, isAutominlmax, min, triangles, indices);

                                SolidTemperature3D(point3D7, point3D8, point3D, step9, step7, step6, nbSection,
                                    defaultMin,
                                    stepValue, isAutominlmax, min, triangles, indices);

                                SolidTemperature3D(point3D8, point3D9, point3D, step7, step12, step6, nbSection,
                                    defaultMin,
                                    stepValue, isAutominlmax, min, triangles, indices);

                                SolidTemperature3D(point3D9, point3D6, point3D, step12, step8, step6, nbSection,
                                    defaultMin,
                                    stepValue, isAutominlmax, min, triangles, indices);

                                // Face Node1-Node5-Node8-Node4, fanned in the order Node1, Node5,
                                // Node8, Node4; this is the last of the six faces.
                                point3D.X = (point3D2.X + point3D6.X + point3D9.X + point3D5.X) / 4.0;
                                point3D.Y = (point3D2.Y + point3D6.Y + point3D9.Y + point3D5.Y) / 4.0;
                                point3D.Z = (point3D2.Z + point3D6.Z + point3D9.Z + point3D5.Z) / 4.0;
                                step6 = (step + step8 + step12 + step5) / 4.0;
                                SolidTemperature3D(point3D2, point3D6, point3D, step, step8, step6, nbSection,
                                    defaultMin,
                                    stepValue, isAutominlmax, min, triangles, indices);

                                SolidTemperature3D(point3D6, point3D9, point3D, step8, step12, step6, nbSection,
                                    defaultMin,
                                    stepValue, isAutominlmax, min, triangles, indices);

                                SolidTemperature3D(point3D9, point3D5, point3D, step12, step5, step6, nbSection,
                                    defaultMin,
                                    stepValue, isAutominlmax, min, triangles, indices);

                                SolidTemperature3D(point3D5, point3D2, point3D, step5, step, step6, nbSection,
                                    defaultMin,
                                    stepValue, isAutominlmax, min, triangles, indices);
                            }
                        }
                    }
                }
                // Unlike the isoline branch, this mesh pass runs for any dimension, because the
                // filled triangles are the only output of this mode.
                for (num = 0; num <=
                              nbSection; num++)
                {
                    // num9 holds the band's group count here; bands that received no triangles
                    // produce no geometry.
                    if ((num9 = triangles[num].Count) == 0)
                    {
                        continue;
                    }

                    for (num7 = 0; num7 <
                                   num9; num7++)
                    {
                        // Each dictionary's keys become the mesh positions, paired with the index
                        // list at the same slot.
                        var point3DCollection =
                            new Point3DCollection(triangles[num][num7].Keys);
                        point3DCollection.Freeze();
                        var int32Collection = new Int32Collection(indices[num][num7]);
                        int32Collection.Freeze();
                        // The colour index follows the same rule as in isoline mode, so a band
                        // keeps its colour when the paint type changes between the two.
                        var v = new DiffuseMaterial(
                            new SolidColorBrush(
                                Convertor.GenerateColor(
                                    view == TypeOfPaint.Gray, isAutominlmax ? num + 1 : num, isAutominlmax
                                        ? nbSection + 1
                                        : nbSection - 1, true)));
                        v.Freeze();

                        // One GeometryModel3D per triangle group, with the same material on both
                        // sides so the band shows from any viewing angle.
                        model3DGroup.Children.Add(new GeometryModel3D
                        {
                            Geometry = new MeshGeometry3D
                            {
                                Positions = point3DCollection,
                                TriangleIndices =
                                    int32Collection
                            },
                            Material = v,
                            BackMaterial = v
                        });


                    }
                }

                // Filled mode always sets the content, even when no band received triangles, in
                // which case the group is empty.
                temps.Content = model3DGroup;
            }
        }

        #endregion

        #endregion
    }
}
