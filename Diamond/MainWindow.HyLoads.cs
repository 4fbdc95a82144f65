/*
 * Builds the 3D overlays that draw loads and node numbers on the structure. Points come from
 * either the stored node positions or GetDispNodes(). GenHyLoads turns the two end values stored
 * for each visible beam in the time step selected in Times into line points between offset tips
 * and the beam ends. GenSurfLoads does the same for each visible shell, once for each global
 * direction in which that shell has a value. GenNodesNumbering labels the visible nodes. The two
 * load generators set HaveNHyLoads or HaveShellDistributedLoads and only ever raise the shared
 * someLabelActive flag, so a caller can pass one flag through several calls; GenHyLoads also reads
 * HaveShellDistributedLoads, so its visual depends on whether GenSurfLoads ran first.
 */
using Diamond.Common.Models;
using Diamond.Library;
using Diamond.Library.ExtensionMethods;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace Diamond
{
    public partial class MainWindow
    {
        /// <summary>
        /// Beams with no entry in the step's dictionary, hidden beams, and beams whose two end
        /// values are both within double.Epsilon of zero add nothing. hyLoads and txtHyLoads start
        /// as empty visuals and are replaced only when at least one beam added points, so the out
        /// values are never left unassigned.
        /// </summary>
        private void GenHyLoads(bool withDisplacement, bool singleColoured, out ModelVisual3D hyLoads, out TextGroupVisual3D txtHyLoads, ref bool someLabelActive)
        {
            hyLoads = new LoadsBeamVisual3D();
            txtHyLoads = new TextGroupVisual3D();
            List<TextModel3D> loadsText = new List<TextModel3D>();
            // LabelsOffset is added to a tip's local y before transformation, so labels sit that
            // far beyond the tip they describe.
            double delta = (double)LabelsOffset;

            // Choosing the node list here makes every tip, beam end and beam length below follow
            // the displaced shape when withDisplacement is true.
            var listNodesTmp = withDisplacement ? GetDispNodes() : ListNodes;
            var colorHyLoad = singleColoured ? Colors.Black : DistributedLoadColor;

            //Valoar de distribuire
            double distValue = ForcesOptions.LinDistLoads_Nm.Value ?? 1;

            // Both branches below set this true before looping, so its final value does not depend
            // on whether any beam load is found.
            HaveNHyLoads = false;
            List<Point3D> points = new List<Point3D>();

            // Indexing by Times.SelectedIndex needs a selected step; the dictionary is keyed by
            // beam index i.
            var hyLoadInBeams = StepsDisp[Times.SelectedIndex].HyLoadsInBeams;

            // The 2D and 3D branches differ only in the up point passed to MathLib.LocalToGlobal:
            // the point (0,0,0) in 2D and the beam's Node4 position in 3D.
            if (NDim == 2)
            {
                HaveNHyLoads = true;
                points = new List<Point3D>(8 * NbBeams);
                for (int i = 0; i < NbBeams; i++)
                {
                    if (Beams[i].Visible == false) continue;

                    Common.HyLoadsInBeam loads;
                    if (hyLoadInBeams.TryGetValue(i, out loads))
                    {
                        // One nonzero end is enough to draw the whole beam; the zero end then gets
                        // a tip with local y equal to 0.
                        if (Math.Abs(loads.Load1) > double.Epsilon || Math.Abs(loads.Load2) > double.Epsilon)
                        {
                            Point3D pt_1 = listNodesTmp[Beams[i].Node1];
                            Point3D pt_2 = listNodesTmp[Beams[i].Node2];
                            Point3D origin = pt_1;
                            Point3D curEnd = pt_2;
                            Point3D up = new Point3D(0, 0, 0);
                            // Euclidean distance between the two end nodes, used as the local x of
                            // the far-end tip, so the near tip has local x 0 and the far tip local
                            // x length.
                            double length = Math.Sqrt((curEnd.X - origin.X) * (curEnd.X - origin.X) + (curEnd.Y - origin.Y) * (curEnd.Y - origin.Y) + (curEnd.Z - origin.Z) * (curEnd.Z - origin.Z));

                            // Values are negated and scaled by distValue: with Load1 = 2 and
                            // distValue = 0.5 the near tip is at local (0, -1, 0).
                            double value_1 = -loads.Load1 * distValue;
                            Point3D pt2B = new Point3D(0, value_1, 0);
                            // prod repeats the sign of the tip so the label moves further out
                            // along it; with value_1 = -1, prod is -1 and the label sits at local
                            // (0, -1 - delta, 0). A value of exactly 0 also gets -1.
                            double prod = (value_1 > 0) ? 1 : -1;
                            Point3D pt2B_text = pt2B + new Vector3D(0, prod * delta, 0);
                            // Every local point of this beam goes through MathLib.LocalToGlobal
                            // with the same origin, curEnd and up, so tips and labels share one
                            // frame.
                            MathLib.LocalToGlobal(NDim, ref pt2B_text, ref origin, ref curEnd, ref up);
                            MathLib.LocalToGlobal(NDim, ref pt2B, ref origin, ref curEnd, ref up);

                            double value_2 = -loads.Load2 * distValue;
                            Point3D pt3B = new Point3D(length, value_2, 0);
                            prod = (value_2 > 0) ? 1 : -1;
                            Point3D pt3B_text = pt3B + new Vector3D(0, prod * delta, 0);
                            MathLib.LocalToGlobal(NDim, ref pt3B_text, ref origin, ref curEnd, ref up);
                            MathLib.LocalToGlobal(NDim, ref pt3B, ref origin, ref curEnd, ref up);

                            // Four points per beam are appended as tip/node pairs, near end first,
                            // then far end. LoadsBeamVisual3D later receives the whole list in
                            // this order.
                            points.AddToListt(new[]
                            {
                                pt2B, pt_1,
                                pt3B, pt_2
                            });

                            // Labels show absolute end values with format ##0.##, so -12.345 is
                            // written as 12.35 and 0.5 as 0.5.
                            if (LabelsActivatedInBeams[i])
                            {
                                someLabelActive = true;
                                loadsText.Add(new TextModel3D(Math.Abs(loads.Load1).ToString("##0.##"), pt2B_text));
                                loadsText.Add(new TextModel3D(Math.Abs(loads.Load2).ToString("##0.##"), pt3B_text));
                            }
                        }
                    }
                }
            }
            else
            {
                // Same steps as the 2D branch, apart from the up point.
                HaveNHyLoads = true;
                points = new List<Point3D>(12 * NbBeams);
                for (int i = 0; i < NbBeams; i++)
                {
                    if (Beams[i].Visible == false) continue;

                    Common.HyLoadsInBeam loads;
                    if (hyLoadInBeams.TryGetValue(i, out loads))
                    {
                        if (Math.Abs(loads.Load1) > double.Epsilon || Math.Abs(loads.Load2) > double.Epsilon)
                        {
                            Point3D pt_1 = listNodesTmp[Beams[i].Node1];
                            Point3D pt_2 = listNodesTmp[Beams[i].Node2];
                            Point3D origin = pt_1;
                            Point3D curEnd = pt_2;
                            // The up point is read from the same, possibly displaced, node list as
                            // the two ends.
                            Point3D up = listNodesTmp[Beams[i].Node4];
                            double length = Math.Sqrt((curEnd.X - origin.X) * (curEnd.X - origin.X) + (curEnd.Y - origin.Y) * (curEnd.Y - origin.Y) + (curEnd.Z - origin.Z) * (curEnd.Z - origin.Z));

                            double value_1 = -loads.Load1 * distValue;
                            Point3D pt2B = new Point3D(0, value_1, 0);
                            double prod = (value_1 > 0) ? 1 : -1;
                            Point3D pt2B_text = pt2B + new Vector3D(0, prod * delta, 0);
                            MathLib.LocalToGlobal(NDim, ref pt2B_text, ref origin, ref curEnd, ref up);
                            MathLib.LocalToGlobal(NDim, ref pt2B, ref origin, ref curEnd, ref up);

                            double value_2 = -loads.Load2 * distValue;
                            Point3D pt3B = new Point3D(length, value_2, 0);
                            prod = (value_2 > 0) ? 1 : -1;
                            Point3D pt3B_text = pt3B + new Vector3D(0, prod * delta, 0);
                            MathLib.LocalToGlobal(NDim, ref pt3B_text, ref origin, ref curEnd, ref up);
                            MathLib.LocalToGlobal(NDim, ref pt3B, ref origin, ref curEnd, ref up);

                            points.AddToListt(new[]
                            {
                                pt2B, pt_1,
                                pt3B, pt_2
                            });

                            if (LabelsActivatedInBeams[i])
                            {
                                someLabelActive = true;
                                loadsText.Add(new TextModel3D(Math.Abs(loads.Load1).ToString("##0.##"), pt2B_text));
                                loadsText.Add(new TextModel3D(Math.Abs(loads.Load2).ToString("##0.##"), pt3B_text));
                            }
                        }
                    }
                }
            }

            // Visuals are built only when some beam added points; otherwise the empty visuals
            // created at the top are returned.
            if (points.Count > 0)
            {
                // lth is the reciprocal of the diagonal of curView.Vp's actual size: for 800 by
                // 600 it is 1/1000 = 0.001. It is passed to both visuals.
                double lth = 1 / Math.Sqrt(this.curView.Vp.ActualWidth * (this.curView.Vp.ActualWidth) + (this.curView.Vp.ActualHeight) * (this.curView.Vp.ActualHeight));
                // The fourth argument is the negation of HaveShellDistributedLoads as left by the
                // most recent GenSurfLoads call.
                hyLoads = new LoadsBeamVisual3D(points, colorHyLoad, lth, !HaveShellDistributedLoads, Scale);
                // Text is laid out with Camera.UpDirection crossed with the reversed look
                // direction as its horizontal axis and Camera.UpDirection as its vertical axis,
                // and each label is centred on its anchor.
                txtHyLoads = new TextGroupVisual3D(loadsText, PlotFont.Name, (double)PlotFont.Size, colorHyLoad, Vector3D.CrossProduct(Camera.UpDirection, -Camera.LookDirection), Camera.UpDirection, lth, HorizontalAlignment.Center, VerticalAlignment.Center, this.Rot, this.Scale);
            }
        }

        /// <summary>
        /// Shell loads are looked up in LoadVectorsDistrshell under _curDistrFunction, and the
        /// matching per-shell dictionary is written into the ShellLoads field. Each shell's dL list
        /// must hold at least three values, which offset the shell's nodes along global X, Y and Z
        /// respectively.
        /// </summary>
        private void GenSurfLoads(bool withDisplacement, bool singleColoured, out ModelVisual3D distLoads, out TextGroupVisual3D txtDistLoads, ref bool someLabelActive)
        {
            distLoads = new LoadsBeamVisual3D();
            txtDistLoads = new TextGroupVisual3D();
            List<TextModel3D> loadsText = new List<TextModel3D>();
            double delta = (double)LabelsOffset;

            var listNodesTmp = withDisplacement ? GetDispNodes() : ListNodes;
            var colorDistriLoad = singleColoured ? Colors.Black : DistributedLoadColor;

            //Valoar de distribuire
            double distValue = ForcesOptions.SurfDistLoad_Nmsquare.Value ?? 1;

            // Unlike HaveNHyLoads, this flag becomes true only when the lookup for
            // _curDistrFunction succeeds.
            HaveShellDistributedLoads = false;
            List<Point3D> points = new List<Point3D>();

            List<double> dL;
            // If no dictionary exists for the current function, points stays empty and the empty
            // visuals are returned.
            if (LoadVectorsDistrshell.TryGetValue(_curDistrFunction, out ShellLoads))
            {
                HaveShellDistributedLoads = true;
                points = new List<Point3D>(48 * NbShells);
                for (int i = 0; i < NbShells; i++)
                {
                    if (Shells[i].Visible == false) continue;

                    // The three directions are handled independently, so a shell with values in X
                    // and Z adds two outlines and up to two labels.
                    if (ShellLoads.TryGetValue(i, out dL))
                    { 

                        if (Math.Abs(dL[0]) > double.Epsilon)
                        {
                            Point3D pt_1 = listNodesTmp[Shells[i].Node1];
                            // Each offset point is its node moved by -dL[0] * distValue along
                            // global X: with dL[0] = 10 and distValue = 0.01 every corner shifts
                            // 0.1 toward negative X.
                            Point3D pt_1_B = new Point3D(listNodesTmp[Shells[i].Node1].X - dL[0] * distValue, listNodesTmp[Shells[i].Node1].Y, listNodesTmp[Shells[i].Node1].Z);

                            Point3D pt_2 = listNodesTmp[Shells[i].Node2];
                            Point3D pt_2_B = new Point3D(listNodesTmp[Shells[i].Node2].X - dL[0] * distValue, listNodesTmp[Shells[i].Node2].Y, listNodesTmp[Shells[i].Node2].Z);

                            Point3D pt_3 = listNodesTmp[Shells[i].Node3];
                            Point3D pt_3_B = new Point3D(listNodesTmp[Shells[i].Node3].X - dL[0] * distValue, listNodesTmp[Shells[i].Node3].Y, listNodesTmp[Shells[i].Node3].Z);

                            Point3D pt_4 = listNodesTmp[Shells[i].Node4];
                            Point3D pt_4_B = new Point3D(listNodesTmp[Shells[i].Node4].X - dL[0] * distValue, listNodesTmp[Shells[i].Node4].Y, listNodesTmp[Shells[i].Node4].Z);

                            // The four pairs follow the edges 1-2, 2-3, 3-4 and 4-1. Each pair is
                            // an offset point followed by its node, so 16 points are added per
                            // direction and every corner appears twice.
                            points.AddToListt(new[]
                            {
                            pt_1_B, pt_1,
                            pt_2_B, pt_2
                            });
                            points.AddToListt(new[]
                            {
                            pt_2_B, pt_2,
                            pt_3_B, pt_3
                            });
                            points.AddToListt(new[]
                            {
                            pt_3_B, pt_3,
                            pt_4_B, pt_4
                            });
                            points.AddToListt(new[]
                            {
                            pt_4_B, pt_4,
                            pt_1_B, pt_1
                            });

                            // The label anchor is the centroid of the offset points, moved by
                            // delta times only the X component of the normalized vector from
                            // MathLib.GetVector(po_1, po_2), where po_1 is the centroid of the
                            // nodes.
                            if (LabelsActivatedInShells[i])
                            {
                                someLabelActive = true;
                                Point3D po_1 = new Point3D(); po_1.X = (pt_1.X + pt_2.X + pt_3.X + pt_4.X) / 4.0; po_1.Y = (pt_1.Y + pt_2.Y + pt_3.Y + pt_4.Y) / 4.0; po_1.Z = (pt_1.Z + pt_2.Z + pt_3.Z + pt_4.Z) / 4.0;
                                Point3D po_2 = new Point3D(); po_2.X = (pt_1_B.X + pt_2_B.X + pt_3_B.X + pt_4_B.X) / 4; po_2.Y = (pt_1_B.Y + pt_2_B.Y + pt_3_B.Y + pt_4_B.Y) / 4; po_2.Z = (pt_1_B.Z + pt_2_B.Z + pt_3_B.Z + pt_4_B.Z) / 4;
                                Vector3D vx = MathLib.GetVector(po_1, po_2);
                                vx.Normalize();
                                Point3D pt2B_text = po_2 + new Vector3D(vx.X * delta, 0, 0);
                                // Shell labels use format ##0 and are rounded to whole numbers:
                                // 2.6 prints as 3 and 0.4 as 0.
                                loadsText.Add(new TextModel3D(Math.Abs(dL[0]).ToString("##0"), pt2B_text));
                            }
                        }

                        // Same construction along global Y; only the Y component of vx moves the
                        // label.
                        if (Math.Abs(dL[1]) > double.Epsilon)
                        {
                            Point3D pt_1 = listNodesTmp[Shells[i].Node1];
                            Point3D pt_1_B = new Point3D(listNodesTmp[Shells[i].Node1].X, listNodesTmp[Shells[i].Node1].Y - dL[1] * distValue, listNodesTmp[Shells[i].Node1].Z);

                            Point3D pt_2 = listNodesTmp[Shells[i].Node2];
                            Point3D pt_2_B = new Point3D(listNodesTmp[Shells[i].Node2].X, listNodesTmp[Shells[i].Node2].Y - dL[1] * distValue, listNodesTmp[Shells[i].Node2].Z);

                            Point3D pt_3 = listNodesTmp[Shells[i].Node3];
                            Point3D pt_3_B = new Point3D(listNodesTmp[Shells[i].Node3].X, listNodesTmp[Shells[i].Node3].Y - dL[1] * distValue, listNodesTmp[Shells[i].Node3].Z);

                            Point3D pt_4 = listNodesTmp[Shells[i].Node4];
                            Point3D pt_4_B = new Point3D(listNodesTmp[Shells[i].Node4].X, listNodesTmp[Shells[i].Node4].Y - dL[1] * distValue, listNodesTmp[Shells[i].Node4].Z);

                            points.AddToListt(new[]
                            {
                            pt_1_B, pt_1,
                            pt_2_B, pt_2
                            });
                            points.AddToListt(new[]
                            {
                            pt_2_B, pt_2,
                            pt_3_B, pt_3
                            });
                            points.AddToListt(new[]
                            {
                            pt_3_B, pt_3,
                            pt_4_B, pt_4
                            });
                            points.AddToListt(new[]
                            {
                            pt_4_B, pt_4,
                            pt_1_B, pt_1
                            });

                            if (LabelsActivatedInShells[i])
                            {
                                someLabelActive = true;
                                Point3D po_1 = new Point3D(); po_1.X = (pt_1.X + pt_2.X + pt_3.X + pt_4.X) / 4.0; po_1.Y = (pt_1.Y + pt_2.Y + pt_3.Y + pt_4.Y) / 4.0; po_1.Z = (pt_1.Z + pt_2.Z + pt_3.Z + pt_4.Z) / 4.0;
                                Point3D po_2 = new Point3D(); po_2.X = (pt_1_B.X + pt_2_B.X + pt_3_B.X + pt_4_B.X) / 4; po_2.Y = (pt_1_B.Y + pt_2_B.Y + pt_3_B.Y + pt_4_B.Y) / 4; po_2.Z = (pt_1_B.Z + pt_2_B.Z + pt_3_B.Z + pt_4_B.Z) / 4;
                                Vector3D vx = MathLib.GetVector(po_1, po_2);
                                vx.Normalize();
                                Point3D pt2B_text = po_2 + new Vector3D(0, vx.Y * delta, 0);
                                loadsText.Add(new TextModel3D(Math.Abs(dL[1]).ToString("##0"), pt2B_text));
                            }
                        }

                        // Same construction along global Z; here all three components of vx move
                        // the label.
                        if (Math.Abs(dL[2]) > double.Epsilon)
                        {
                            Point3D pt_1 = listNodesTmp[Shells[i].Node1];
                            Point3D pt_1_B = new Point3D(listNodesTmp[Shells[i].Node1].X, listNodesTmp[Shells[i].Node1].Y, listNodesTmp[Shells[i].Node1].Z - dL[2] * distValue);

                            Point3D pt_2 = listNodesTmp[Shells[i].Node2];
                            Point3D pt_2_B = new Point3D(listNodesTmp[Shells[i].Node2].X, listNodesTmp[Shells[i].Node2].Y, listNodesTmp[Shells[i].Node2].Z - dL[2] * distValue);

                            Point3D pt_3 = listNodesTmp[Shells[i].Node3];
                            Point3D pt_3_B = new Point3D(listNodesTmp[Shells[i].Node3].X, listNodesTmp[Shells[i].Node3].Y, listNodesTmp[Shells[i].Node3].Z - dL[2] * distValue);

                            Point3D pt_4 = listNodesTmp[Shells[i].Node4];
                            Point3D pt_4_B = new Point3D(listNodesTmp[Shells[i].Node4].X, listNodesTmp[Shells[i].Node4].Y, listNodesTmp[Shells[i].Node4].Z - dL[2] * distValue);

                            points.AddToListt(new[]
                            {
                            pt_1_B, pt_1,
                            pt_2_B, pt_2
                            });
                            points.AddToListt(new[]
                            {
                            pt_2_B, pt_2,
                            pt_3_B, pt_3
                            });
                            points.AddToListt(new[]
                            {
                            pt_3_B, pt_3,
                            pt_4_B, pt_4
                            });
                            points.AddToListt(new[]
                            {
                            pt_4_B, pt_4,
                            pt_1_B, pt_1
                            });

                            if (LabelsActivatedInShells[i])
                            {
                                someLabelActive = true;
                                Point3D po_1 = new Point3D(); po_1.X = (pt_1.X + pt_2.X + pt_3.X + pt_4.X) / 4.0; po_1.Y = (pt_1.Y + pt_2.Y + pt_3.Y + pt_4.Y) / 4.0; po_1.Z = (pt_1.Z + pt_2.Z + pt_3.Z + pt_4.Z) / 4.0;
                                Point3D po_2 = new Point3D(); po_2.X = (pt_1_B.X + pt_2_B.X + pt_3_B.X + pt_4_B.X) / 4; po_2.Y = (pt_1_B.Y + pt_2_B.Y + pt_3_B.Y + pt_4_B.Y) / 4; po_2.Z = (pt_1_B.Z + pt_2_B.Z + pt_3_B.Z + pt_4_B.Z) / 4;
                                Vector3D vx = MathLib.GetVector(po_1, po_2);
                                vx.Normalize();
                                Point3D pt2B_text = po_2 + new Vector3D(vx.X * delta, vx.Y * delta, vx.Z * delta);
                                loadsText.Add(new TextModel3D(Math.Abs(dL[2]).ToString("##0"), pt2B_text));
                            }
                        }
                    }
                }
            }

            // As in GenHyLoads, the visuals are replaced only when a point was added. When points
            // exist the lookup above succeeded, so the fourth argument of LoadsBeamVisual3D is
            // false here.
            if (points.Count > 0)
            {
                double lth = 1 / Math.Sqrt(this.curView.Vp.ActualWidth * (this.curView.Vp.ActualWidth) + (this.curView.Vp.ActualHeight) * (this.curView.Vp.ActualHeight));
                distLoads = new LoadsBeamVisual3D(points, colorDistriLoad, lth, !HaveShellDistributedLoads, Scale);
                txtDistLoads = new TextGroupVisual3D(loadsText, PlotFont.Name, (double)PlotFont.Size, colorDistriLoad, Vector3D.CrossProduct(Camera.UpDirection, -Camera.LookDirection), Camera.UpDirection, lth, HorizontalAlignment.Center, VerticalAlignment.Center, this.Rot, this.Scale);
            }
        }

        /// <summary>
        /// Returns one black label per visible node, anchored at the chosen node position and
        /// aligned right and bottom of it. NodesVisible and the node list need at least NbNodes
        /// entries.
        /// </summary>
        private TextGroupVisual3D GenNodesNumbering(bool withDisplacement)
        {
            var listNodesTmp = withDisplacement ? GetDispNodes() : ListNodes;
            var t = new List<TextModel3D>(NbNodes);
            // Labels are numbered from 1, so node index 0 shows "1", and numbering keeps gaps
            // where nodes are hidden.
            for (int i = 0; i < NbNodes; i++) if (NodesVisible[i]) t.Add(new TextModel3D((i + 1).ToString(), listNodesTmp[i]));
            return new TextGroupVisual3D(t, PlotFont.Name, (double)PlotFont.Size, Colors.Black, Vector3D.CrossProduct(Camera.UpDirection, -Camera.LookDirection), Camera.UpDirection, 1 / Math.Sqrt(this.curView.Vp.ActualWidth * (this.curView.Vp.ActualWidth) + (this.curView.Vp.ActualHeight) * (this.curView.Vp.ActualHeight)), HorizontalAlignment.Right, VerticalAlignment.Bottom, this.Rot, this.Scale);
        }
    }
}
