/*
 * Builds the 3D shapes and value labels for trapezoidal distributed beam loads of the currently
 * selected global or local load function, with one method for each frame. Each method looks up the
 * beam-load dictionary for the current function key, stores it in a shared field and sets a
 * matching Have flag. It then walks the visible beams and, for every axis component with a
 * non-zero end value, adds four corner points to a flat list and optionally two labels. Global
 * loads are offset along the world axes, while local loads are laid out in beam coordinates and
 * mapped through MathLib.LocalToGlobal. The point list becomes a LoadsBeamVisual3D and the labels
 * a camera-facing TextGroupVisual3D.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using Diamond.Common;
using Diamond.Common.Models;
using Diamond.Library;

namespace Diamond
{
    using Library.ExtensionMethods;

    public partial class MainWindow
    {
        #region Generate Trap Global Loads

        /// <summary>
        /// Both out visuals start empty and are replaced only at the end when at least one corner
        /// was collected, so callers never get null. someLabelActive is only ever set to true here,
        /// so a caller can accumulate it across several generators.
        /// </summary>
        private void GenTrapGlobalLoads(bool withDisplacement, bool singleColoured, out ModelVisual3D trapLoads, out TextGroupVisual3D txtTrapLoads, ref bool someLabelActive)
        {
            trapLoads = new LoadsBeamVisual3D();
            txtTrapLoads = new TextGroupVisual3D();

            var lstTxts = new List<TextModel3D>();

            // LabelsOffset is converted once; it is the distance each label is moved along the
            // load axis from its offset corner.
            var offsetLabels = (double)LabelsOffset;

            //Determine which nodes to use...
            var nodes = withDisplacement ? GetDispNodes() : ListNodes;

            //Define the color...
            var color = singleColoured ? Colors.Black : DistributedLoadColor;

            //Evaluate scale for the traps...
            var oVal = ForcesOptions.LinDistLoads_Nm.Value;
            // A null scale setting falls back to 1.0, drawing load ordinates at their raw
            // magnitude in model units.
            var resize = oVal != null ? oVal.GetValueOrDefault() : 1.0;

            // The flag is cleared first and set again only when the current function has an entry,
            // so it stays true even if every beam under that function is hidden or unloaded.
            HaveTrapGlobalLoads = false;

            var lstTraps = new List<Point3D>();

            if (NDim == 2)
            {
                // The out argument writes straight into the TrapGlobalBeamLoads field, so other
                // code sees the current function's dictionary afterwards; a missing key sets the
                // field to null, leaves lstTraps empty and ends in the early return.
                if (LoadVectorsTrapGlobalBeam.TryGetValue(_currTrapGlobalFunction, out TrapGlobalBeamLoads))
                {
                    HaveTrapGlobalLoads = true;
                    // Capacity is 8 per beam: two components (X and Y), each contributing four
                    // corners.
                    lstTraps = new List<Point3D>(8 * NbBeams);

                    for (var i = 0; i < NbBeams; i++)
                    {
                        // Hidden beams, and beams with no entry for this function, add neither
                        // points nor labels.
                        if (Beams[i].Visible == false) continue;

                        //Get ready...
                        if (!TrapGlobalBeamLoads.TryGetValue(i, out TrapLoad oTrapGlobalLoad)) continue;

                        #region "X" components...

                        // double.Epsilon is the smallest positive double, so this admits any
                        // non-zero value; the component is drawn when either end carries load, so
                        // a load that is zero at one end still produces a shape.
                        if (Math.Abs(oTrapGlobalLoad.Load1x) > double.Epsilon || Math.Abs(oTrapGlobalLoad.Load2x) > double.Epsilon)
                        {
                            var n1 = nodes[Beams[i].Node1];
                            // The offset corner is the node moved against the load along world X
                            // by load times resize: node X = 2, Load1x = 5 and resize = 0.1 give
                            // n2.X = 1.5. Z is forced to 0 in 2D.
                            var n2 = new Point3D(nodes[Beams[i].Node1].X - oTrapGlobalLoad.Load1x * resize, nodes[Beams[i].Node1].Y, 0.0);
                            var n3 = nodes[Beams[i].Node2];
                            // Corners are passed as offset start, start node, offset end, end
                            // node, the same order used by every component in both methods.
                            var n4 = new Point3D(nodes[Beams[i].Node2].X - oTrapGlobalLoad.Load2x * resize, nodes[Beams[i].Node2].Y, 0.0);

                            //Add to the visual model...
                            lstTraps.AddToListt(n2, n1, n4, n3);

                            //Define text labels...
                            if (LabelsActivatedInBeams[i])
                            {
                                // Set whenever any label is produced and never reset inside this
                                // method.
                                someLabelActive = true;

                                //1st...
                                var vs1 = MathLib.GetVector(n1, n2);
                                // Normalising only a non-zero vector avoids dividing by a zero
                                // length; since n1 and n2 differ only in X, the normalised X is ±1
                                // when the start load is non-zero, and with a zero start load the
                                // label sits on the node itself.
                                if (vs1.Length > 0.0) vs1.Normalize();

                                // Only the X component is used, so the label moves exactly
                                // offsetLabels along X, on the side given by the sign of vs1.X.
                                var o1 = n2 + new Vector3D(vs1.X * offsetLabels, 0.0, 0.0);

                                //2nd...
                                var vs2 = MathLib.GetVector(n3, n4);
                                if (vs2.Length > 0.0) vs2.Normalize();

                                var o2 = n4 + new Vector3D(vs2.X * offsetLabels, 0.0, 0.0);

                                //Add the strings to the list...
                                lstTxts.Add(new TextModel3D($"{Math.Abs(oTrapGlobalLoad.Load1x):##0.##}", o1));
                                // Labels show magnitudes formatted with ##0.##, so -2.456 becomes
                                // 2.46; the sign is dropped and direction is left to the geometry.
                                lstTxts.Add(new TextModel3D($"{Math.Abs(oTrapGlobalLoad.Load2x):##0.##}", o2));
                            }
                        }

                        #endregion

                        #region "Y" components...

                        // Unlike the X block this ends the iteration when both Y ends are zero; Y
                        // is the last component in 2D, so only this beam's Y work is skipped.
                        if (!(Math.Abs(oTrapGlobalLoad.Load1y) > double.Epsilon) && !(Math.Abs(oTrapGlobalLoad.Load2y) > double.Epsilon)) continue;

                        {
                            var n1 = nodes[Beams[i].Node1];
                            // Same construction as for X but along world Y: node Y = 3, Load1y =
                            // 10 and resize = 0.2 give n2.Y = 1.
                            var n2 = new Point3D(nodes[Beams[i].Node1].X, nodes[Beams[i].Node1].Y - oTrapGlobalLoad.Load1y * resize, 0.0);
                            var n3 = nodes[Beams[i].Node2];
                            var n4 = new Point3D(nodes[Beams[i].Node2].X, nodes[Beams[i].Node2].Y - oTrapGlobalLoad.Load2y * resize, 0.0);

                            //Add to the visual model...
                            lstTraps.AddToListt(n2, n1, n4, n3);

                            // Nothing follows in this iteration, so continuing here just skips the
                            // label code.
                            if (LabelsActivatedInBeams[i] == false) continue;

                            someLabelActive = true;

                            var vs1 = MathLib.GetVector(n1, n2);
                            if (vs1.Length > 0.0) vs1.Normalize();

                            // The label moves offsetLabels along Y from the offset corner,
                            // mirroring the X case.
                            var o1 = n2 + new Vector3D(0.0, vs1.Y * offsetLabels, 0.0);

                            var vs2 = MathLib.GetVector(n3, n4);
                            if (vs2.Length > 0.0) vs2.Normalize();

                            var o2 = n4 + new Vector3D(0.0, vs2.Y * offsetLabels, 0.0);

                            lstTxts.Add(new TextModel3D($"{Math.Abs(oTrapGlobalLoad.Load1y):##0.##}", o1));
                            lstTxts.Add(new TextModel3D($"{Math.Abs(oTrapGlobalLoad.Load2y):##0.##}", o2));
                        }

                        #endregion
                    }
                }
            }
            else
            {
                // The 3D branch performs the same lookup and field update as in 2D.
                if (LoadVectorsTrapGlobalBeam.TryGetValue(_currTrapGlobalFunction, out TrapGlobalBeamLoads))
                {
                    HaveTrapGlobalLoads = true;
                    // Capacity is 12 per beam: three components, each contributing four corners.
                    lstTraps = new List<Point3D>(12 * NbBeams);

                    for (var i = 0; i < NbBeams; i++)
                    {
                        if (Beams[i].Visible == false) continue;

                        //Get ready...
                        if (!TrapGlobalBeamLoads.TryGetValue(i, out TrapLoad oTrapGlobalLoad)) continue;

                        #region "X" components...

                        if (Math.Abs(oTrapGlobalLoad.Load1x) > double.Epsilon || Math.Abs(oTrapGlobalLoad.Load2x) > double.Epsilon)
                        {
                            var n1 = nodes[Beams[i].Node1];
                            // Unlike 2D, the node's own Z is kept instead of 0.
                            var n2 = new Point3D(nodes[Beams[i].Node1].X - oTrapGlobalLoad.Load1x * resize, nodes[Beams[i].Node1].Y, nodes[Beams[i].Node1].Z);
                            var n3 = nodes[Beams[i].Node2];
                            var n4 = new Point3D(nodes[Beams[i].Node2].X - oTrapGlobalLoad.Load2x * resize, nodes[Beams[i].Node2].Y, nodes[Beams[i].Node2].Z);

                            //Add to the visual model...
                            lstTraps.AddToListt(n2, n1, n4, n3);

                            //Define text labels...
                            if (LabelsActivatedInBeams[i])
                            {
                                someLabelActive = true;

                                //1st...
                                var vs1 = MathLib.GetVector(n1, n2);
                                if (vs1.Length > 0.0) vs1.Normalize();

                                var o1 = n2 + new Vector3D(vs1.X * offsetLabels, 0.0, 0.0);

                                //2nd...
                                var vs2 = MathLib.GetVector(n3, n4);
                                if (vs2.Length > 0.0) vs2.Normalize();

                                var o2 = n4 + new Vector3D(vs2.X * offsetLabels, 0.0, 0.0);

                                //Add the strings to the list...
                                lstTxts.Add(new TextModel3D($"{Math.Abs(oTrapGlobalLoad.Load1x):##0.##}", o1));
                                lstTxts.Add(new TextModel3D($"{Math.Abs(oTrapGlobalLoad.Load2x):##0.##}", o2));
                            }
                        }

                        #endregion

                        #region "Y" components...

                        // Here the Y block is guarded by an if rather than a continue, because the
                        // Z components of the same beam still have to be examined afterwards.
                        if (Math.Abs(oTrapGlobalLoad.Load1y) > double.Epsilon || Math.Abs(oTrapGlobalLoad.Load2y) > double.Epsilon)
                        {
                            var n1 = nodes[Beams[i].Node1];
                            var n2 = new Point3D(nodes[Beams[i].Node1].X, nodes[Beams[i].Node1].Y - oTrapGlobalLoad.Load1y * resize, nodes[Beams[i].Node1].Z);
                            var n3 = nodes[Beams[i].Node2];
                            var n4 = new Point3D(nodes[Beams[i].Node2].X, nodes[Beams[i].Node2].Y - oTrapGlobalLoad.Load2y * resize, nodes[Beams[i].Node2].Z);

                            //Add to the visual model...
                            lstTraps.AddToListt(n2, n1, n4, n3);

                            //Define text labels...
                            if (LabelsActivatedInBeams[i])
                            {
                                someLabelActive = true;

                                //1st...
                                var vs1 = MathLib.GetVector(n1, n2);
                                if (vs1.Length > 0.0) vs1.Normalize();

                                var o1 = n2 + new Vector3D(0.0, vs1.Y * offsetLabels, 0.0);

                                //2nd...
                                var vs2 = MathLib.GetVector(n3, n4);
                                if (vs2.Length > 0.0) vs2.Normalize();

                                var o2 = n4 + new Vector3D(0.0, vs2.Y * offsetLabels, 0.0);

                                //Add the strings to the list...
                                lstTxts.Add(new TextModel3D($"{Math.Abs(oTrapGlobalLoad.Load1y):##0.##}", o1));
                                lstTxts.Add(new TextModel3D($"{Math.Abs(oTrapGlobalLoad.Load2y):##0.##}", o2));
                            }
                        }

                        #endregion

                        #region "Z" components...

                        if (Math.Abs(oTrapGlobalLoad.Load1z) > double.Epsilon || Math.Abs(oTrapGlobalLoad.Load2z) > double.Epsilon)
                        {
                            var n1 = nodes[Beams[i].Node1];
                            // Offset along world Z: node Z = 0, Load1z = -4 and resize = 0.5 give
                            // n2.Z = 2.
                            var n2 = new Point3D(nodes[Beams[i].Node1].X, nodes[Beams[i].Node1].Y, nodes[Beams[i].Node1].Z - oTrapGlobalLoad.Load1z * resize);
                            var n3 = nodes[Beams[i].Node2];
                            var n4 = new Point3D(nodes[Beams[i].Node2].X, nodes[Beams[i].Node2].Y, nodes[Beams[i].Node2].Z - oTrapGlobalLoad.Load2z * resize);

                            //Add to the visual model...
                            lstTraps.AddToListt(n2, n1, n4, n3);

                            //Define text labels...
                            if (LabelsActivatedInBeams[i] == false) continue;

                            // Z is the last component, so the continue above only skips these
                            // labels.
                            someLabelActive = true;

                            //1st...
                            var vs1 = MathLib.GetVector(n1, n2);
                            if (vs1.Length > 0.0) vs1.Normalize();

                            // The shift uses only vs1.Z, keeping the label on the Z line through
                            // the offset corner.
                            var o1 = n2 + new Vector3D(0.0, 0.0, vs1.Z * offsetLabels);

                            //2nd...
                            var vs2 = MathLib.GetVector(n3, n4);
                            if (vs2.Length > 0.0) vs2.Normalize();

                            var o2 = n4 + new Vector3D(0.0, 0.0, vs2.Z * offsetLabels);

                            //Add the strings to the list...
                            lstTxts.Add(new TextModel3D($"{Math.Abs(oTrapGlobalLoad.Load1z):##0.##}", o1));
                            lstTxts.Add(new TextModel3D($"{Math.Abs(oTrapGlobalLoad.Load2z):##0.##}", o2));
                        }

                        #endregion
                    }
                }
            }

            //Generate the graphic model...
            if (lstTraps.Count <= 0) return;

            // Only reached when some beam contributed corners; otherwise the empty visuals from
            // the start are kept. The size is the reciprocal of the viewport diagonal, e.g. 600 ×
            // 800 pixels gives 0.001.
            var arrowSize = 1.0 / Math.Sqrt(curView.Vp.ActualWidth * curView.Vp.ActualWidth + curView.Vp.ActualHeight * curView.Vp.ActualHeight);
            trapLoads = new LoadsBeamVisual3D(lstTraps, color, arrowSize, !HaveShellDistributedLoads, Scale);
            // Text lies in the camera plane: its right direction is Up × (−Look) and its up
            // direction is the camera up, so it faces the viewer; the size factor is the same
            // reciprocal diagonal as arrowSize.
            txtTrapLoads = new TextGroupVisual3D(lstTxts, PlotFont.Name, PlotFont.Size, color, Vector3D.CrossProduct(Camera.UpDirection, -Camera.LookDirection), Camera.UpDirection, 1.0 / Math.Sqrt(curView.Vp.ActualWidth * curView.Vp.ActualWidth + curView.Vp.ActualHeight * curView.Vp.ActualHeight),
                HorizontalAlignment.Center, VerticalAlignment.Center, Rot, Scale);
        }

        #endregion

        #region Generate Trap Local Loads

        /// <summary>
        /// Mirrors GenTrapGlobalLoads, but load ordinates are built in the beam's own axes, where
        /// the beam runs from x = 0 at Node1 to x = beamLength at Node2, and are then mapped to
        /// model space. Label points are built in the same local frame and transformed with the
        /// ordinates.
        /// </summary>
        private void GenTrapLocalLoads(bool withDisplacement, bool singleColoured, out ModelVisual3D trapLoads, out TextGroupVisual3D txtTrapLoads,  ref bool someLabelActive)
        {
            trapLoads = new LoadsBeamVisual3D();
            txtTrapLoads = new TextGroupVisual3D();

            var lstTxts = new List<TextModel3D>();

            var offsetLabels = (double)LabelsOffset;

            //Determine which nodes to use...
            var nodes = withDisplacement ? GetDispNodes() : ListNodes;

            //Define the color...
            var color = singleColoured ? Colors.Black : DistributedLoadColor;

            //Evaluate scale for the traps...
            var oVal = ForcesOptions.LinDistLoads_Nm.Value;
            var resize = oVal != null ? oVal.GetValueOrDefault() : 1.0;

            // Cleared first and set only when the current local function has an entry, just as for
            // global loads.
            HaveTrapLocalLoads = false;

            var lstTraps = new List<Point3D>();

            if (NDim == 2)
            {
                #region Trap Local Loads for 2D

                // Writes the TrapLocalBeamLoads field, which becomes null when the key is absent.
                if (LoadVectorsTrapLocalBeam.TryGetValue(_currTrapLocalFunction, out TrapLocalBeamLoads))
                {
                    HaveTrapLocalLoads = true;
                    // Capacity is 8 per beam, for the X and Y components in 2D.
                    lstTraps = new List<Point3D>(8 * NbBeams);

                    for (var i = 0; i < NbBeams; i++)
                    {
                        if (Beams[i].Visible == false) continue;

                        //Get ready...
                        if (!TrapLocalBeamLoads.TryGetValue(i, out TrapLoad oTrapLocalLoad)) continue;

                        #region "X" components...

                        if (Math.Abs(oTrapLocalLoad.Load1x) > double.Epsilon || Math.Abs(oTrapLocalLoad.Load2x) > double.Epsilon)
                        {
                            var n1 = nodes[Beams[i].Node1];
                            var n2 = nodes[Beams[i].Node2];

                            // a, b and c are copies because Point3D is a struct, so whatever
                            // LocalToGlobal does to its ref arguments cannot change n1, n2 or the
                            // node list. In 2D the third point is the origin.
                            var a = n1;
                            var b = n2;
                            var c = new Point3D(0.0, 0.0, 0.0);

                            //Determine the length of the beam...
                            var beamLength = Math.Sqrt((b.X - a.X) * (b.X - a.X) + (b.Y - a.Y) * (b.Y - a.Y) + (b.Z - a.Z) * (b.Z - a.Z));
                            //Start... 
                            var val = -oTrapLocalLoad.Load1x * resize;
                            // Start ordinate for the axial component lies on local x itself:
                            // Load1x = 3 and resize = 0.5 give val = -1.5 and n3 = (-1.5, 0, 0)
                            // before mapping.
                            var n3 = new Point3D(val, 0.0, 0.0);
                            // s follows the sign of val, so the label is pushed past the ordinate
                            // tip in the same direction; a zero val counts as negative.
                            double s = val > 0.0 ? 1 : -1;
                            var n4 = n3 + new Vector3D(s * offsetLabels, 0.0, 0.0);

                            // Each point is mapped in place from beam-local to model coordinates
                            // using the end points a, b and the third point c; n4 is mapped too so
                            // it stays tied to its ordinate.
                            MathLib.LocalToGlobal(NDim, ref n4, ref a, ref b, ref c);
                            MathLib.LocalToGlobal(NDim, ref n3, ref a, ref b, ref c);
                            //End...
                            var val2 = -oTrapLocalLoad.Load2x * resize;
                            // End ordinate sits at the far end along local x: beamLength = 4 and
                            // val2 = -1 give n5 = (3, 0, 0).
                            var n5 = new Point3D(beamLength + val2, 0.0, 0.0);
                            s = val2 > 0.0 ? 1 : -1;
                            var n6 = n5 + new Vector3D(s * offsetLabels, 0.0, 0.0);

                            MathLib.LocalToGlobal(NDim, ref n6, ref a, ref b, ref c);
                            MathLib.LocalToGlobal(NDim, ref n5, ref a, ref b, ref c);

                            //Add to the visual model...
                            lstTraps.AddToListt(n3, n1, n5, n2);

                            // Labels use the mapped n4 and n6, which already include the offset,
                            // so no direction vector is needed as in the global case.
                            if (LabelsActivatedInBeams[i])
                            {
                                someLabelActive = true;

                                //Add the strings to the list...
                                lstTxts.Add(new TextModel3D($"{Math.Abs(oTrapLocalLoad.Load1x):##0.##}", n4));
                                lstTxts.Add(new TextModel3D($"{Math.Abs(oTrapLocalLoad.Load2x):##0.##}", n6));
                            }
                        }

                        #endregion

                        #region "Y" components...

                        // The transverse component is drawn whenever either end is non-zero,
                        // independently of the X block above.
                        if (Math.Abs(oTrapLocalLoad.Load1y) > double.Epsilon || Math.Abs(oTrapLocalLoad.Load2y) > double.Epsilon)
                        {
                            var n1 = nodes[Beams[i].Node1];
                            var n2 = nodes[Beams[i].Node2];

                            var a = n1;
                            var b = n2;
                            var c = new Point3D(0.0, 0.0, 0.0);

                            //Determine the length of the beam...
                            var beamLength = Math.Sqrt((b.X - a.X) * (b.X - a.X) + (b.Y - a.Y) * (b.Y - a.Y) + (b.Z - a.Z) * (b.Z - a.Z));
                            //Start... 
                            var val = -oTrapLocalLoad.Load1y * resize;
                            // Transverse start ordinate at local x = 0: Load1y = 4 and resize =
                            // 0.5 give val = -2, n3 = (0, -2, 0), s = -1 and n4 = (0, -2 -
                            // offsetLabels, 0).
                            var n3 = new Point3D(0.0, val, 0.0);
                            double s = val > 0.0 ? 1 : -1;
                            var n4 = n3 + new Vector3D(0.0, s * offsetLabels, 0.0);

                            MathLib.LocalToGlobal(NDim, ref n4, ref a, ref b, ref c);
                            MathLib.LocalToGlobal(NDim, ref n3, ref a, ref b, ref c);
                            //End...
                            var val2 = -oTrapLocalLoad.Load2y * resize;
                            // End ordinate at local x = beamLength, displaced by val2 along local
                            // y.
                            var n5 = new Point3D(beamLength, val2, 0.0);
                            s = val2 > 0.0 ? 1 : -1;
                            var n6 = n5 + new Vector3D(0.0, s * offsetLabels, 0.0);

                            MathLib.LocalToGlobal(NDim, ref n6, ref a, ref b, ref c);
                            MathLib.LocalToGlobal(NDim, ref n5, ref a, ref b, ref c);

                            //Add to the visual model...
                            lstTraps.AddToListt(n3, n1, n5, n2);

                            if (LabelsActivatedInBeams[i])
                            {
                                someLabelActive = true;

                                //Add the strings to the list...
                                lstTxts.Add(new TextModel3D($"{Math.Abs(oTrapLocalLoad.Load1y):##0.##}", n4));
                                lstTxts.Add(new TextModel3D($"{Math.Abs(oTrapLocalLoad.Load2y):##0.##}", n6));
                            }
                        }

                        #endregion
                    }
                }

                #endregion
            }
            else
            {
                #region Trap Local Loads for 3D

                // The 3D branch does the same lookup, but each beam supplies its own third point
                // for the local frame.
                if (LoadVectorsTrapLocalBeam.TryGetValue(_currTrapLocalFunction, out TrapLocalBeamLoads))
                {
                    HaveTrapLocalLoads = true;
                    // Capacity is 12 per beam, for the X, Y and Z components in 3D.
                    lstTraps = new List<Point3D>(12 * NbBeams);

                    for (var i = 0; i < NbBeams; i++)
                    {
                        if (Beams[i].Visible == false) continue;

                        //Get ready...
                        if (!TrapLocalBeamLoads.TryGetValue(i, out TrapLoad oTrapLocalLoad)) continue;

                        #region "X" components...

                        if (Math.Abs(oTrapLocalLoad.Load1x) > double.Epsilon || Math.Abs(oTrapLocalLoad.Load2x) > double.Epsilon)
                        {
                            var n1 = nodes[Beams[i].Node1];
                            var n2 = nodes[Beams[i].Node2];

                            var a = n1;
                            var b = n2;
                            // Node4 of the beam is passed as the third point c to LocalToGlobal,
                            // in place of the 2D origin.
                            var c = nodes[Beams[i].Node4];
                            //Determine the length of the beam...
                            var beamLength = Math.Sqrt((b.X - a.X) * (b.X - a.X) + (b.Y - a.Y) * (b.Y - a.Y) + (b.Z - a.Z) * (b.Z - a.Z));
                            //Start...
                            var val = -oTrapLocalLoad.Load1x * resize;
                            // Axial ordinates lie along local x, at val for the start and
                            // beamLength + val2 for the end, as in 2D.
                            var n3 = new Point3D(val, 0.0, 0.0);
                            double s = val > 0.0 ? 1 : -1;
                            var n4 = n3 + new Vector3D(s * offsetLabels, 0.0, 0.0);

                            MathLib.LocalToGlobal(NDim, ref n4, ref a, ref b, ref c);
                            MathLib.LocalToGlobal(NDim, ref n3, ref a, ref b, ref c);
                            //End...
                            var val2 = -oTrapLocalLoad.Load2x * resize;
                            var n5 = new Point3D(beamLength + val2, 0.0, 0.0);
                            s = val2 > 0.0 ? 1 : -1;
                            var n6 = n5 + new Vector3D(s * offsetLabels, 0.0, 0.0);

                            MathLib.LocalToGlobal(NDim, ref n6, ref a, ref b, ref c);
                            MathLib.LocalToGlobal(NDim, ref n5, ref a, ref b, ref c);

                            //Add to the visual model...
                            lstTraps.AddToListt(n3, n1, n5, n2);

                            if (LabelsActivatedInBeams[i])
                            {
                                someLabelActive = true;

                                //Add the strings to the list...
                                lstTxts.Add(new TextModel3D($"{Math.Abs(oTrapLocalLoad.Load1x):##0.##}", n4));
                                lstTxts.Add(new TextModel3D($"{Math.Abs(oTrapLocalLoad.Load2x):##0.##}", n6));
                            }
                        }

                        #endregion

                        #region "Y" components...

                        if (Math.Abs(oTrapLocalLoad.Load1y) > double.Epsilon || Math.Abs(oTrapLocalLoad.Load2y) > double.Epsilon)
                        {
                            var n1 = nodes[Beams[i].Node1];
                            var n2 = nodes[Beams[i].Node2];

                            var a = n1;
                            var b = n2;
                            var c = nodes[Beams[i].Node4];

                            //Determine the length of the beam...
                            var beamLength = Math.Sqrt((b.X - a.X) * (b.X - a.X) + (b.Y - a.Y) * (b.Y - a.Y) + (b.Z - a.Z) * (b.Z - a.Z));
                            //Start...
                            var val = -oTrapLocalLoad.Load1y * resize;
                            // Local y ordinates at both ends, built as in the 2D Y case but mapped
                            // with Node4 as the third point.
                            var n3 = new Point3D(0.0, val, 0.0);
                            double s = val > 0.0 ? 1 : -1;
                            var n4 = n3 + new Vector3D(0.0, s * offsetLabels, 0.0);

                            MathLib.LocalToGlobal(NDim, ref n4, ref a, ref b, ref c);
                            MathLib.LocalToGlobal(NDim, ref n3, ref a, ref b, ref c);
                            //End...
                            var val2 = -oTrapLocalLoad.Load2y * resize;
                            var n5 = new Point3D(beamLength, val2, 0.0);
                            s = val2 > 0.0 ? 1 : -1;
                            var n6 = n5 + new Vector3D(0.0, s * offsetLabels, 0.0);

                            MathLib.LocalToGlobal(NDim, ref n6, ref a, ref b, ref c);
                            MathLib.LocalToGlobal(NDim, ref n5, ref a, ref b, ref c);

                            //Add to the visual model...
                            lstTraps.AddToListt(n3, n1, n5, n2);

                            if (LabelsActivatedInBeams[i])
                            {
                                someLabelActive = true;

                                //Add the strings to the list...
                                lstTxts.Add(new TextModel3D($"{Math.Abs(oTrapLocalLoad.Load1y):##0.##}", n4));
                                lstTxts.Add(new TextModel3D($"{Math.Abs(oTrapLocalLoad.Load2y):##0.##}", n6));
                            }
                        }

                        #endregion

                        #region "Z" components...

                        // The Z component exists only in 3D and repeats the pattern along local z.
                        if (Math.Abs(oTrapLocalLoad.Load1z) > double.Epsilon || Math.Abs(oTrapLocalLoad.Load2z) > double.Epsilon)
                        {
                            var n1 = nodes[Beams[i].Node1];
                            var n2 = nodes[Beams[i].Node2];

                            var a = n1;
                            var b = n2;
                            var c = nodes[Beams[i].Node4];

                            //Determine the length of the beam...
                            var beamLength = Math.Sqrt((b.X - a.X) * (b.X - a.X) + (b.Y - a.Y) * (b.Y - a.Y) + (b.Z - a.Z) * (b.Z - a.Z));
                            //Start...
                            var val = -oTrapLocalLoad.Load1z * resize;
                            // Load1z = -2 and resize = 1 give val = 2, s = 1 and a label point at
                            // (0, 0, 2 + offsetLabels) before mapping.
                            var n3 = new Point3D(0.0, 0.0, val);
                            double s = val > 0.0 ? 1 : -1;
                            var n4 = n3 + new Vector3D(0.0, 0.0, s * offsetLabels);

                            MathLib.LocalToGlobal(NDim, ref n4, ref a, ref b, ref c);
                            MathLib.LocalToGlobal(NDim, ref n3, ref a, ref b, ref c);
                            //End...
                            var val2 = -oTrapLocalLoad.Load2z * resize;
                            // The end ordinate stays at local x = beamLength and is displaced by
                            // val2 along local z.
                            var n5 = new Point3D(beamLength, 0.0, val2);
                            s = val2 > 0.0 ? 1 : -1;
                            var n6 = n5 + new Vector3D(0.0, 0.0, s * offsetLabels);

                            MathLib.LocalToGlobal(NDim, ref n6, ref a, ref b, ref c);
                            MathLib.LocalToGlobal(NDim, ref n5, ref a, ref b, ref c);

                            //Add to the visual model...
                            lstTraps.AddToListt(n3, n1, n5, n2);

                            if (LabelsActivatedInBeams[i])
                            {
                                someLabelActive = true;

                                //Add the strings to the list...
                                lstTxts.Add(new TextModel3D($"{Math.Abs(oTrapLocalLoad.Load1z):##0.##}", n4));
                                lstTxts.Add(new TextModel3D($"{Math.Abs(oTrapLocalLoad.Load2z):##0.##}", n6));
                            }
                        }

                        #endregion
                    }
                }

                #endregion
            }

            //Generate the graphic model...
            if (lstTraps.Count <= 0) return;

            // Final assembly matches the global loads: when no beam contributed a corner, the
            // empty visuals from the start are returned unchanged.
            var arrowSize = 1.0 / Math.Sqrt(curView.Vp.ActualWidth * curView.Vp.ActualWidth + curView.Vp.ActualHeight * curView.Vp.ActualHeight);
            trapLoads = new LoadsBeamVisual3D(lstTraps, color, arrowSize, !HaveShellDistributedLoads, Scale);
            txtTrapLoads = new TextGroupVisual3D(lstTxts, PlotFont.Name, PlotFont.Size, color, Vector3D.CrossProduct(Camera.UpDirection, -Camera.LookDirection), Camera.UpDirection, 1.0 / Math.Sqrt(curView.Vp.ActualWidth * curView.Vp.ActualWidth + curView.Vp.ActualHeight * curView.Vp.ActualHeight),
                HorizontalAlignment.Center, VerticalAlignment.Center, Rot, Scale);
        }

        #endregion
    }
}
