/*
 * Builds the 3D colour overlays and legend panels for analysis results at the time step selected
 * in Times. GenForcesInBeams turns per-integration-point stiffnesses or internal forces of visible
 * beams into coloured line segments. GenNGSSDInShells turns shell strain, stress or damage results
 * into coloured triangle meshes plus two line groups. Both methods follow the same order: reject
 * unsupported result kinds, prime an options object (StressOptions or NGSSDOptions) with the step
 * and kind, write a bold header into a StackPanel and let the options object add to it, then read
 * back min, max, step, band count, automatic mode and paint type. These settings decide how many
 * colour buckets exist (band count plus one) and which palette index each bucket gets, and each
 * method assigns a new visual to its ref parameter, so callers must use that object rather than
 * the one they passed in.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Windows.Controls;

using Xceed.Wpf.Toolkit;

using Diamond.Common;
using Diamond.Common.Models;
using Diamond.Common.Entities;
using Diamond.Library;

namespace Diamond
{
    /// <summary>
    /// Logique d'interaction pour MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// | function to generate the ModelVisual3D for forces and moments in beams elements |
        /// </summary>
        /// <param name="stressType"></param>
        /// <param name="mnvColors"></param>
        /// <param name="_spForcesInBeams"></param>
        /// <param name="withDisplacement"></param>
        private void GenForcesInBeams(TypeOfStress stressType, ref ModelVisual3D mnvColors, ref StackPanel _spForcesInBeams, bool withDisplacement)
        {
            // scaleForce and scaleMoment are outputs of MathLib.ExtremityForce; further down they
            // are passed as the values at the two beam ends, not used as scale factors.
            double scaleForce = 0;
            double scaleMoment = 0;

            // A fresh visual is created on each call, so any previous beam overlay is dropped; the
            // caller gets the new one back through the ref parameter.
            mnvColors = new ModelVisual3D();

            // Node positions, indexed by the node ids stored on each beam (Node1, Node2, Node3).
            var nodes = ListNodes;

            double scaleDisplacement = UadScale.Value ?? 1;
            // These three samples are declared outside the beam loop and are not reset per beam,
            // so a slot that the current integration count does not fill keeps the value set for
            // an earlier beam.
            double value1 = 0, value2 = 0, value3 = 0;
            // Set only when NIntegrationPoints is 2 or 3; for other counts it keeps its previous
            // value.
            double middleValue = 0;

            Point3D pt_c1 = new Point3D();
            Point3D pt_c2 = new Point3D();
            Point3D pt_c3 = new Point3D();
            Vector3D u = new Vector3D();

            // Only these ten kinds are drawn on beams; any other kind hands the caller a null
            // visual and returns before StressOptions or the legend panel are touched.
            if (stressType != TypeOfStress.AxialStiffness &&
                stressType != TypeOfStress.BendingStiffness &&
                stressType != TypeOfStress.BendingStiffnessY &&
                stressType != TypeOfStress.BendingStiffnessZ &&
                stressType != TypeOfStress.AxialForce &&
                stressType != TypeOfStress.ShearVy &&
                stressType != TypeOfStress.BendingMy &&
                stressType != TypeOfStress.ShearVz &&
                stressType != TypeOfStress.BendingMz &&
                stressType != TypeOfStress.BendingMw
                )
            {
                mnvColors = null;
                return;
            }

            // StressOptions is primed with the selected time step and result kind ahead of every
            // read from it below; keep this call first when adding new reads of the range or band
            // settings.
            StressOptions.setMinMaxFromStepAndStressType(this.Times.SelectedIndex, stressType);

            // The panel is cleared on each call so it shows only the header for the current kind,
            // followed by whatever CalculateValues adds through the ref parameter.
            bool flagToAddTextBlock = false;
            _spForcesInBeams.Children.Clear();
            switch (stressType)
            {
                case TypeOfStress.AxialStiffness:
                    _spForcesInBeams.Children.Add(new TextBlock { Text = "AXIAL STIFFNESS :", FontWeight = FontWeights.Bold });
                    flagToAddTextBlock = true;
                    break;
                case TypeOfStress.BendingStiffness:
                    _spForcesInBeams.Children.Add(new TextBlock { Text = "BENDING STIFFNESS :", FontWeight = FontWeights.Bold });
                    flagToAddTextBlock = true;
                    break;
                case TypeOfStress.BendingStiffnessY:
                    _spForcesInBeams.Children.Add(new TextBlock { Text = "BENDING STIFFNESS Y :", FontWeight = FontWeights.Bold });
                    flagToAddTextBlock = true;
                    break;
                case TypeOfStress.BendingStiffnessZ:
                    _spForcesInBeams.Children.Add(new TextBlock { Text = "BENDING STIFFNESS Z :", FontWeight = FontWeights.Bold });
                    flagToAddTextBlock = true;
                    break;
                case TypeOfStress.AxialForce:
                    _spForcesInBeams.Children.Add(new TextBlock { Text = "AXIAL FORCES :", FontWeight = FontWeights.Bold });
                    flagToAddTextBlock = true;
                    break;
                case TypeOfStress.BendingMy:
                    _spForcesInBeams.Children.Add(new TextBlock { Text = "BENDING MOMENTS MY:", FontWeight = FontWeights.Bold });
                    flagToAddTextBlock = true;
                    break;
                case TypeOfStress.BendingMz:
                    _spForcesInBeams.Children.Add(new TextBlock { Text = "BENDING MOMENTS MZ :", FontWeight = FontWeights.Bold });
                    flagToAddTextBlock = true;
                    break;
                case TypeOfStress.BendingMw:
                    _spForcesInBeams.Children.Add(new TextBlock { Text = "BENDING MOMENTS MW :", FontWeight = FontWeights.Bold });
                    flagToAddTextBlock = true;
                    break;
                case TypeOfStress.ShearVy:
                    _spForcesInBeams.Children.Add(new TextBlock { Text = "SHEAR FORCES VY :", FontWeight = FontWeights.Bold });
                    flagToAddTextBlock = true;
                    break;
                case TypeOfStress.ShearVz:
                    _spForcesInBeams.Children.Add(new TextBlock { Text = "SHEAR FORCES VZ :", FontWeight = FontWeights.Bold });
                    flagToAddTextBlock = true;
                    break;
                default:
                    break;
            }
            // Every kind that passed the guard sets the flag, so CalculateValues runs on each call
            // that gets this far; the default branch above is never reached.
            if (flagToAddTextBlock) StressOptions.CalculateValues(ref _spForcesInBeams);
            double min = StressOptions.GetDefaultMin();
            double max = StressOptions.GetDefaultMax();
            double selectedMin = StressOptions.GetSelectedMin();
            double selectedMax = StressOptions.GetSelectedMax();
            double step = StressOptions.GetStepValue();
            int nbCurveColors = StressOptions.GetNBCurves();
            bool automatic = StressOptions.IsAutomatic();
            TypeOfPaint typePaint = StressOptions.GetPaintType();
            // One point list per colour band: nbCurveColors + 1 buckets, indices 0 to
            // nbCurveColors. BeamTemperature3D receives the whole array and the loop at the end
            // draws each bucket in one colour; for nbCurveColors = 10 there are 11 buckets.
            List<Point3D>[] lpColor = new List<Point3D>[nbCurveColors + 1];
            for (int i = 0; i <= nbCurveColors; i++)
            {
                lpColor[i] = new List<Point3D>();
            }

            // Results come from the step chosen in the Times selector; the same index was given to
            // StressOptions above, so the colour range and the plotted data refer to one step.
            StepDisp stepDisp = StepsDisp[this.Times.SelectedIndex];
            Displacement[] displacements = stepDisp.Displacements;

            // Hidden beams add no points to any bucket.
            for (int i = 0; i < NbBeams; i++)
            {
                if (Beams[i].Visible)
                {
                    int id1 = Beams[i].Node1;
                    int id2 = Beams[i].Node2;
                    int id3 = Beams[i].Node3;

                    switch (stressType)
                    {
                        case TypeOfStress.AxialStiffness:
                            // EIinBeams and MNVForcesInBeams are indexed [beam, integration
                            // point]; point 0 is always read, point 1 only with 2 or 3 integration
                            // points, point 2 only with 3.
                            value1 = stepDisp.EIinBeams[i, 0].AxialStiffness;

                            if (NIntegrationPoints == 2 || NIntegrationPoints == 3)
                            {
                                value2 = stepDisp.EIinBeams[i, 1].AxialStiffness;
                            }
                            if (NIntegrationPoints == 3)
                            {
                                value3 = stepDisp.EIinBeams[i, 2].AxialStiffness;
                            }
                            break;

                        case TypeOfStress.BendingStiffness:
                            value1 = stepDisp.EIinBeams[i, 0].BendingStiffness;

                            if (NIntegrationPoints == 2 || NIntegrationPoints == 3)
                            {
                                value2 = stepDisp.EIinBeams[i, 1].BendingStiffness;
                            }
                            if (NIntegrationPoints == 3)
                            {
                                value3 = stepDisp.EIinBeams[i, 2].BendingStiffness;
                            }
                            break;

                        case TypeOfStress.BendingStiffnessY:
                            value1 = stepDisp.EIinBeams[i, 0].BendingStiffnessY;

                            if (NIntegrationPoints == 2 || NIntegrationPoints == 3)
                            {
                                value2 = stepDisp.EIinBeams[i, 1].BendingStiffnessY;
                            }
                            if (NIntegrationPoints == 3)
                            {
                                value3 = stepDisp.EIinBeams[i, 2].BendingStiffnessY;
                            }
                            break;

                        case TypeOfStress.BendingStiffnessZ:
                            value1 = stepDisp.EIinBeams[i, 0].BendingStiffnessZ;

                            if (NIntegrationPoints == 2 || NIntegrationPoints == 3)
                            {
                                value2 = stepDisp.EIinBeams[i, 1].BendingStiffnessZ;
                            }
                            if (NIntegrationPoints == 3)
                            {
                                value3 = stepDisp.EIinBeams[i, 2].BendingStiffnessZ;
                            }
                            break;

                        case TypeOfStress.AxialForce:
                            value1 = stepDisp.MNVForcesInBeams[i, 0].AxialForce;

                            if (NIntegrationPoints == 2 || NIntegrationPoints == 3)
                            {
                                value2 = stepDisp.MNVForcesInBeams[i, 1].AxialForce;
                            }
                            if (NIntegrationPoints == 3)
                            {
                                value3 = stepDisp.MNVForcesInBeams[i, 2].AxialForce;
                            }
                            break;

                        case TypeOfStress.ShearVy:
                            value1 = stepDisp.MNVForcesInBeams[i, 0].ShearForceVy;

                            if (NIntegrationPoints == 2 || NIntegrationPoints == 3)
                            {
                                value2 = stepDisp.MNVForcesInBeams[i, 1].ShearForceVy;
                            }
                            if (NIntegrationPoints == 3)
                            {
                                value3 = stepDisp.MNVForcesInBeams[i, 2].ShearForceVy;
                            }
                            break;

                        case TypeOfStress.BendingMy:
                            value1 = stepDisp.MNVForcesInBeams[i, 0].BendingMomentMy;

                            if (NIntegrationPoints == 2 || NIntegrationPoints == 3)
                            {
                                value2 = stepDisp.MNVForcesInBeams[i, 1].BendingMomentMy;
                            }
                            if (NIntegrationPoints == 3)
                            {
                                value3 = stepDisp.MNVForcesInBeams[i, 2].BendingMomentMy;
                            }
                            break;

                        case TypeOfStress.ShearVz:
                            value1 = stepDisp.MNVForcesInBeams[i, 0].ShearForceVz;

                            if (NIntegrationPoints == 2 || NIntegrationPoints == 3)
                            {
                                value2 = stepDisp.MNVForcesInBeams[i, 1].ShearForceVz;
                            }
                            if (NIntegrationPoints == 3)
                            {
                                value3 = stepDisp.MNVForcesInBeams[i, 2].ShearForceVz;
                            }
                            break;

                        case TypeOfStress.BendingMz:
                            value1 = stepDisp.MNVForcesInBeams[i, 0].BendingMomentMz;

                            if (NIntegrationPoints == 2 || NIntegrationPoints == 3)
                            {
                                value2 = stepDisp.MNVForcesInBeams[i, 1].BendingMomentMz;
                            }
                            if (NIntegrationPoints == 3)
                            {
                                value3 = stepDisp.MNVForcesInBeams[i, 2].BendingMomentMz;
                            }
                            break;

                        case TypeOfStress.BendingMw:
                            // The warping moment reads points 0 and 1 without checking the count,
                            // and point 2 only with 3 points.
                            value1 = stepDisp.MNVForcesInBeams[i, 0].WarpingMomentMw;
                            value2 = stepDisp.MNVForcesInBeams[i, 1].WarpingMomentMw;
                            if (NIntegrationPoints == 3)
                                value3 = stepDisp.MNVForcesInBeams[i, 2].WarpingMomentMw;
                            break;

                        default:
                            break;
                    }

                    // With two points there is no third sample, so value3 is set to their mean
                    // before ExtremityForce; samples 10 and 20 give 15.
                    if (NIntegrationPoints == 2)
                        value3 = (value1 + value2) * 0.5;

                    // ExtremityForce takes the count and the three samples and returns two values
                    // through its out parameters; they become the start value of the first half
                    // and the end value of the second half of the beam below.
                    MathLib.ExtremityForce(NIntegrationPoints, value1, value2, value3, out scaleForce, out scaleMoment);
                    // The middle value is the mean of the two samples for 2 points (10 and 20 give
                    // 15) and the middle sample for 3 points.
                    switch (NIntegrationPoints)
                    {
                        case 2:
                            middleValue = (value1 + value2) * 0.5;
                            break;
                        case 3:
                            middleValue = value2;
                            break;
                        default:
                            break;
                    }

                    // Node3 is the split point between Node1 and Node2, so each beam is drawn as
                    // two pieces that meet at Node3.
                    pt_c1 = nodes[id1];
                    pt_c2 = nodes[id2];
                    pt_c3 = nodes[id3];

                    // on ajoute au pool de point les lignes qui vont servir à afficher la courbe
                    BeamTemperature3D(pt_c1, pt_c3, scaleForce, middleValue, nbCurveColors, min, max, step, automatic, selectedMin, selectedMax, lpColor);
                    // The second half runs from Node3 to Node2 and starts with middleValue, the
                    // same value the first half ends with, so both pieces carry one value at
                    // Node3.
                    BeamTemperature3D(pt_c3, pt_c2, middleValue, scaleMoment, nbCurveColors, min, max, step, automatic, selectedMin, selectedMax, lpColor);
                }
            }

            // Each non-empty bucket becomes one LineGroupVisual3D in a single colour; empty
            // buckets are skipped so no empty visuals are added.
            for (int i = 0; i <= nbCurveColors; i++)
            {
                int n = lpColor[i].Count;
                if (n == 0)
                    continue;
                double thick = Convert.ToDouble(this.BeamLineThick);
                List<Point3D> lp = new List<Point3D>(2);
                // Points are taken in pairs as segment ends; integer division drops a trailing
                // unpaired point, so 7 points give 3 segments.
                for (int j = 0; j < lpColor[i].Count / 2; j++)
                {
                    lp.Add(lpColor[i][2 * j]);
                    lp.Add(lpColor[i][(2 * j) + 1]);
                }
                // Stiffness kinds pass the window's isnormalpalette setting as the last colour
                // argument, while force and moment kinds pass true; otherwise both branches build
                // the same visual.
                if (stressType == TypeOfStress.AxialStiffness ||
                                stressType == TypeOfStress.BendingStiffness ||
                                stressType == TypeOfStress.BendingStiffnessY ||
                                stressType == TypeOfStress.BendingStiffnessZ)
                {
                    // In automatic mode bucket i maps to palette index i + 1 out of nbCurveColors
                    // + 1, otherwise to i out of nbCurveColors - 1; with 10 bands, automatic
                    // bucket 0 becomes index 1 of 11.
                    Color col = Convertor.GenerateColor(typePaint == TypeOfPaint.Gray ? true : false, automatic ? i + 1 : i, automatic ? nbCurveColors + 1 : nbCurveColors - 1, this.isnormalpalette);
                    // BeamLineOpacity is read as a percentage and scaled to the 0 to 255 alpha
                    // byte; 50 gives 127.5, which the byte cast truncates to 127.
                    col.A = (byte)((Convert.ToDouble(this.BeamLineOpacity) / 100) * 255);
                    // The fourth argument is the reciprocal of the viewport diagonal in pixels; an
                    // 800 by 600 viewport has a 1000 pixel diagonal and gives 0.001.
                    mnvColors.Children.Add(new LineGroupVisual3D(lp, col, thick, 1 / Math.Sqrt(this.curView.Vp.ActualWidth * this.curView.Vp.ActualWidth + this.curView.Vp.ActualHeight * this.curView.Vp.ActualHeight), this.Scale, this.Rot, Camera.LookDirection, null, TypeOfElement.Beam));
                }
                else
                {
                    Color col = Convertor.GenerateColor(typePaint == TypeOfPaint.Gray ? true : false, automatic ? i + 1 : i, automatic ? nbCurveColors + 1 : nbCurveColors - 1, true);
                    col.A = (byte)((Convert.ToDouble(this.BeamLineOpacity) / 100) * 255);
                    mnvColors.Children.Add(new LineGroupVisual3D(lp, col, thick, 1 / Math.Sqrt(this.curView.Vp.ActualWidth * this.curView.Vp.ActualWidth + this.curView.Vp.ActualHeight * this.curView.Vp.ActualHeight), this.Scale, this.Rot, Camera.LookDirection, null, TypeOfElement.Beam));
                }
            }
        }

        /// <summary>
        /// | function to generate the ModelVisual3D for NGSSD in shells elements |
        /// </summary>
        /// <param name="stressType"></param>
        /// <param name="NGSSDforce"></param>
        private void GenNGSSDInShells(TypeOfNGSSD stressType, ref ModelVisual3D NGSSDforce)
        {
            // Created before the guard, so an unsupported kind leaves the caller with an empty
            // visual rather than null, unlike GenForcesInBeams.
            NGSSDforce = new ModelVisual3D();

            // Thirty kinds are accepted: strain, stress and rebar values each come as Mean, Max
            // and Min, while the damage kinds TractD, CompD and APS come only as Mean and Max.
            if (stressType != TypeOfNGSSD.EpsXMean &&
                stressType != TypeOfNGSSD.EpsXMax &&
                stressType != TypeOfNGSSD.EpsXMin &&
                stressType != TypeOfNGSSD.EpsYMean &&
                stressType != TypeOfNGSSD.EpsYMax &&
                stressType != TypeOfNGSSD.EpsYMin &&
                stressType != TypeOfNGSSD.EpsXYMean &&
                stressType != TypeOfNGSSD.EpsXYMax &&
                stressType != TypeOfNGSSD.EpsXYMin &&
                stressType != TypeOfNGSSD.RebarsSAMean &&
                stressType != TypeOfNGSSD.RebarsSAMax &&
                stressType != TypeOfNGSSD.RebarsSAMin &&
                stressType != TypeOfNGSSD.SigmaXMean &&
                stressType != TypeOfNGSSD.SigmaXMax &&
                stressType != TypeOfNGSSD.SigmaXMin &&
                stressType != TypeOfNGSSD.SigmaYMean &&
                stressType != TypeOfNGSSD.SigmaYMax &&
                stressType != TypeOfNGSSD.SigmaYMin &&
                stressType != TypeOfNGSSD.SigmaXYMean &&
                stressType != TypeOfNGSSD.SigmaXYMax &&
                stressType != TypeOfNGSSD.SigmaXYMin &&
                stressType != TypeOfNGSSD.RebarsSEMean &&
                stressType != TypeOfNGSSD.RebarsSEMax &&
                stressType != TypeOfNGSSD.RebarsSEMin &&
                stressType != TypeOfNGSSD.TractDMean &&
                stressType != TypeOfNGSSD.TractDMax &&
                stressType != TypeOfNGSSD.CompDMean &&
                stressType != TypeOfNGSSD.CompDMax &&
                stressType != TypeOfNGSSD.APSMean &&
                stressType != TypeOfNGSSD.APSMax
                )
            {
                // An unsupported kind returns before NGSSDOptions is primed and before the shell
                // legend panel is cleared.
                return;
            }

            // NGSSDOptions is primed with the selected step and kind before the palette flag is
            // set on it and before any of its values are read.
            NGSSDOptions.setMinMaxFromStepAndStressType(this.Times.SelectedIndex, stressType);

            bool flagToAddTextBlock = false;

            // Both line colours are default-constructed and not changed anywhere in this method,
            // so the positive and negative line groups below are drawn with the same colour.
            Color cNoneColor = new Color();
            // nc_adjusted becomes the last argument of GenerateColor for the meshes, and
            // isnormalpalette_shells is stored on NGSSDOptions; each Min kind sets both to false
            // and every other accepted kind sets both to true.
            bool nc_adjusted = true;
            Color cMeshColor = new Color();
            switch (stressType)
            {
                case TypeOfNGSSD.EpsXMean:
                    nc_adjusted = true;
                    NGSSDOptions.isnormalpalette_shells = true;
                    break;
                case TypeOfNGSSD.EpsXMax:
                    nc_adjusted = true;
                    NGSSDOptions.isnormalpalette_shells = true;
                    break;
                case TypeOfNGSSD.EpsXMin:
                    nc_adjusted = false;
                    NGSSDOptions.isnormalpalette_shells = false;
                    break;
                case TypeOfNGSSD.EpsYMean:
                    nc_adjusted = true;
                    NGSSDOptions.isnormalpalette_shells = true;
                    break;
                case TypeOfNGSSD.EpsYMax:
                    nc_adjusted = true;
                    NGSSDOptions.isnormalpalette_shells = true;
                    break;
                case TypeOfNGSSD.EpsYMin:
                    nc_adjusted = false;
                    NGSSDOptions.isnormalpalette_shells = false;
                    break;
                case TypeOfNGSSD.EpsXYMean:
                    nc_adjusted = true;
                    NGSSDOptions.isnormalpalette_shells = true;
                    break;
                case TypeOfNGSSD.EpsXYMax:
                    nc_adjusted = true;
                    NGSSDOptions.isnormalpalette_shells = true;
                    break;
                case TypeOfNGSSD.EpsXYMin:
                    nc_adjusted = false;
                    NGSSDOptions.isnormalpalette_shells = false;
                    break;
                case TypeOfNGSSD.RebarsSAMean:
                    nc_adjusted = true;
                    NGSSDOptions.isnormalpalette_shells = true;
                    break;
                case TypeOfNGSSD.RebarsSAMax:
                    nc_adjusted = true;
                    NGSSDOptions.isnormalpalette_shells = true;
                    break;
                case TypeOfNGSSD.RebarsSAMin:
                    nc_adjusted = false;
                    NGSSDOptions.isnormalpalette_shells = false;
                    break;
                case TypeOfNGSSD.SigmaXMean:
                    nc_adjusted = true;
                    NGSSDOptions.isnormalpalette_shells = true;
                    break;
                case TypeOfNGSSD.SigmaXMax:
                    nc_adjusted = true;
                    NGSSDOptions.isnormalpalette_shells = true;
                    break;
                case TypeOfNGSSD.SigmaXMin:
                    nc_adjusted = false;
                    NGSSDOptions.isnormalpalette_shells = false;
                    break;
                case TypeOfNGSSD.SigmaYMean:
                    nc_adjusted = true;
                    NGSSDOptions.isnormalpalette_shells = true;
                    break;
                case TypeOfNGSSD.SigmaYMax:
                    nc_adjusted = true;
                    NGSSDOptions.isnormalpalette_shells = true;
                    break;
                case TypeOfNGSSD.SigmaYMin:
                    nc_adjusted = false;
                    NGSSDOptions.isnormalpalette_shells = false;
                    break;
                case TypeOfNGSSD.SigmaXYMean:
                    nc_adjusted = true;
                    NGSSDOptions.isnormalpalette_shells = true;
                    break;
                case TypeOfNGSSD.SigmaXYMax:
                    nc_adjusted = true;
                    NGSSDOptions.isnormalpalette_shells = true;
                    break;
                case TypeOfNGSSD.SigmaXYMin:
                    nc_adjusted = false;
                    NGSSDOptions.isnormalpalette_shells = false;
                    break;
                case TypeOfNGSSD.RebarsSEMean:
                    nc_adjusted = true;
                    NGSSDOptions.isnormalpalette_shells = true;
                    break;
                case TypeOfNGSSD.RebarsSEMax:
                    nc_adjusted = true;
                    NGSSDOptions.isnormalpalette_shells = true;
                    break;
                case TypeOfNGSSD.RebarsSEMin:
                    nc_adjusted = false;
                    NGSSDOptions.isnormalpalette_shells = false;
                    break;
                case TypeOfNGSSD.TractDMean:
                    nc_adjusted = true;
                    NGSSDOptions.isnormalpalette_shells = true;
                    break;
                case TypeOfNGSSD.TractDMax:
                    nc_adjusted = true;
                    NGSSDOptions.isnormalpalette_shells = true;
                    break;
                case TypeOfNGSSD.CompDMean:
                    nc_adjusted = true;
                    NGSSDOptions.isnormalpalette_shells = true;
                    break;
                case TypeOfNGSSD.CompDMax:
                    nc_adjusted = true;
                    NGSSDOptions.isnormalpalette_shells = true;
                    break;
                case TypeOfNGSSD.APSMean:
                    nc_adjusted = true;
                    NGSSDOptions.isnormalpalette_shells = true;
                    break;
                case TypeOfNGSSD.APSMax:
                    nc_adjusted = true;
                    NGSSDOptions.isnormalpalette_shells = true;
                    break;
            }

            // _spNGSSDInShells is the window's own panel, not a parameter; it is cleared so only
            // the current header and what CalculateValues adds remain.
            _spNGSSDInShells.Children.Clear();

            // The header depends only on the group the kind belongs to: strains, stresses or
            // damages.
            switch (stressType)
            {
                case TypeOfNGSSD.EpsXMean:
                case TypeOfNGSSD.EpsXMax:
                case TypeOfNGSSD.EpsXMin:
                case TypeOfNGSSD.EpsYMean:
                case TypeOfNGSSD.EpsYMax:
                case TypeOfNGSSD.EpsYMin:
                case TypeOfNGSSD.EpsXYMean:
                case TypeOfNGSSD.EpsXYMax:
                case TypeOfNGSSD.EpsXYMin:
                case TypeOfNGSSD.RebarsSAMean:
                case TypeOfNGSSD.RebarsSAMax:
                case TypeOfNGSSD.RebarsSAMin:
                    _spNGSSDInShells.Children.Add(new TextBlock { Text = "SHELL AND REBARS SHELL STRAINS :", FontWeight = FontWeights.Bold });
                    flagToAddTextBlock = true;
                    break;

                case TypeOfNGSSD.SigmaXMean:
                case TypeOfNGSSD.SigmaXMax:
                case TypeOfNGSSD.SigmaXMin:
                case TypeOfNGSSD.SigmaYMean:
                case TypeOfNGSSD.SigmaYMax:
                case TypeOfNGSSD.SigmaYMin:
                case TypeOfNGSSD.SigmaXYMean:
                case TypeOfNGSSD.SigmaXYMax:
                case TypeOfNGSSD.SigmaXYMin:
                case TypeOfNGSSD.RebarsSEMean:
                case TypeOfNGSSD.RebarsSEMax:
                case TypeOfNGSSD.RebarsSEMin:
                    _spNGSSDInShells.Children.Add(new TextBlock { Text = "SHELL AND REBARS SHELL STRESSES :", FontWeight = FontWeights.Bold });
                    flagToAddTextBlock = true;
                    break;

                case TypeOfNGSSD.TractDMean:
                case TypeOfNGSSD.TractDMax:
                case TypeOfNGSSD.CompDMean:
                case TypeOfNGSSD.CompDMax:
                case TypeOfNGSSD.APSMean:
                case TypeOfNGSSD.APSMax:
                    _spNGSSDInShells.Children.Add(new TextBlock { Text = "SHELL DAMAGES :", FontWeight = FontWeights.Bold });
                    flagToAddTextBlock = true;
                    break;

                default:
                    break;
            }
            // Each accepted kind reaches a header case, so CalculateValues runs on every call that
            // gets this far.
            if (flagToAddTextBlock) NGSSDOptions.CalculateValues(ref _spNGSSDInShells);
            double min = NGSSDOptions.GetDefaultMin();
            double max = NGSSDOptions.GetDefaultMax();
            double selectedMin = NGSSDOptions.GetSelectedMin();
            double selectedMax = NGSSDOptions.GetSelectedMax();
            double step = NGSSDOptions.GetStepValue();
            int nbCurveColors = NGSSDOptions.GetNBCurves();
            bool automatic = NGSSDOptions.IsAutomatic();
            TypeOfPaint typePaint = NGSSDOptions.GetPaintType();
            // Gathers one GeometryModel3D per non-empty colour bucket and becomes the visual's
            // Content at the end.
            Model3DGroup m3dg = new Model3DGroup();

            // Becomes true once any shell is visible; if none is, no meshes or lines are added and
            // Content is not assigned.
            bool flagToSummarize = false;

            // Per bucket, positions and triangle indices accumulate across all shells so each
            // colour ends up as a single mesh.
            Int32Collection[] tabIndicesCurves = new Int32Collection[nbCurveColors + 1];
            Point3DCollection[] tabPositionsCurves = new Point3DCollection[nbCurveColors + 1];
            Material[] tabMaterialCurves = new Material[nbCurveColors + 1];
            // The capacities assume about 16 points per shell and only size the lists up front
            // without limiting them; with 10 shells that is 160 positions and 160 / 4 * 6 = 240
            // indices, since each 4-point quad becomes two triangles of 3 indices.
            List<Point3D> positiveCurves = new List<Point3D>(NbShells * 16);
            List<Point3D> negativeCurves = new List<Point3D>(NbShells * 16);
            for (int i = 0; i <= nbCurveColors; i++)
            {
                tabIndicesCurves[i] = new Int32Collection(NbShells * 16 / 4 * 6);
                tabPositionsCurves[i] = new Point3DCollection(NbShells * 16);
                // Same palette indexing as for beams: bucket i uses i + 1 of nbCurveColors + 1 in
                // automatic mode and i of nbCurveColors - 1 otherwise, with nc_adjusted as the
                // last argument.
                Brush b = new SolidColorBrush(Convertor.GenerateColor(typePaint == TypeOfPaint.Gray ? true : false, automatic ? i + 1 : i, automatic ? nbCurveColors + 1 : nbCurveColors - 1, nc_adjusted));
                tabMaterialCurves[i] = new DiffuseMaterial(b);
                // Freezing makes the material and its brush read-only; it is used as both front
                // and back material of this bucket's mesh.
                tabMaterialCurves[i].Freeze();
            }

            // The same step index given to NGSSDOptions above, so range and data refer to one
            // step.
            StepDisp stepDisp = StepsDisp[this.Times.SelectedIndex];

            for (int iter = 0; iter < NbShells; iter++)
            {
                // Hidden shells contribute neither mesh points nor lines.
                if (!Shells[iter].Visible)
                    continue;

                flagToSummarize = true;

                List<Point3D>[] lp = null;
                List<Point3D> pos = null, neg = null;

                // PlotNGSSDInShells fills, for this shell, the positive and negative line points
                // and one point list per colour bucket in lp; lp[i] is read for every bucket below
                // without a null check, so it must come back with nbCurveColors + 1 lists.
                PlotNGSSDInShells(iter, stepDisp, stressType, nbCurveColors, min, selectedMin, step, max, selectedMax, automatic, out pos, out neg, out lp);
                // Null or empty line lists are accepted and simply add nothing.
                if (pos != null && pos.Count > 0)
                {
                    positiveCurves.AddRange(pos);
                }

                if (neg != null && neg.Count > 0)
                {
                    negativeCurves.AddRange(neg);
                }

                for (int i = 0; i <= nbCurveColors; i++)
                {
                    // This shell's quad indices are offset by the number of positions already in
                    // the bucket, so they point at the points just appended.
                    int oldNumIndex = tabPositionsCurves[i].Count;
                    for (int j = 0; j < lp[i].Count; j++)
                        tabPositionsCurves[i].Add(lp[i][j]);

                    // Each group of 4 points is a quad split into triangles (0,1,2) and (2,3,0);
                    // with oldNumIndex 8 the first quad gives 8,9,10 and 10,11,8. Integer division
                    // drops a trailing group of fewer than 4 points from the indices, though those
                    // points stay in the positions.
                    for (int j = 0; j < lp[i].Count / 4; j++)
                    {
                        tabIndicesCurves[i].Add(oldNumIndex + 4 * j);
                        tabIndicesCurves[i].Add(oldNumIndex + 1 + 4 * j);
                        tabIndicesCurves[i].Add(oldNumIndex + 2 + 4 * j);

                        tabIndicesCurves[i].Add(oldNumIndex + 2 + 4 * j);
                        tabIndicesCurves[i].Add(oldNumIndex + 3 + 4 * j);
                        tabIndicesCurves[i].Add(oldNumIndex + 4 * j);
                    }
                }
            }

            if (flagToSummarize == true)
            {
                //Set the mesh colored
                for (int i = 0; i <= nbCurveColors; i++)
                {
                    // Buckets that received no points get no model.
                    if (tabPositionsCurves[i].Count == 0)
                        continue;
                    // The collections are frozen only after every shell has appended to them,
                    // because Add on a frozen WPF collection throws.
                    tabIndicesCurves[i].Freeze();
                    tabPositionsCurves[i].Freeze();
                    // Using the same material on both faces keeps the mesh visible whichever way
                    // its triangles face the camera.
                    GeometryModel3D gm = new GeometryModel3D
                    {
                        Geometry = new MeshGeometry3D
                        {
                            Positions = tabPositionsCurves[i],
                            TriangleIndices = tabIndicesCurves[i],
                        },
                        Material = tabMaterialCurves[i],
                        BackMaterial = tabMaterialCurves[i]
                    };
                    m3dg.Children.Add(gm);
                }

                // Positive and negative line points go into separate line groups of thickness 1,
                // with the same viewport-diagonal scaling as the beam lines.
                if (positiveCurves.Count > 0)
                    NGSSDforce.Children.Add(new LineGroupVisual3D(positiveCurves, cNoneColor, 1, 1 / Math.Sqrt(this.curView.Vp.ActualWidth * this.curView.Vp.ActualWidth + this.curView.Vp.ActualHeight * this.curView.Vp.ActualHeight), this.Scale, this.Rot, Camera.LookDirection, null, TypeOfElement.Beam));
                if (negativeCurves.Count > 0)
                    NGSSDforce.Children.Add(new LineGroupVisual3D(negativeCurves, cMeshColor, 1, 1 / Math.Sqrt(this.curView.Vp.ActualWidth * this.curView.Vp.ActualWidth + this.curView.Vp.ActualHeight * this.curView.Vp.ActualHeight), this.Scale, this.Rot, Camera.LookDirection, null, TypeOfElement.Beam));

                // The coloured meshes are attached as the visual's own content, while the line
                // groups were added as its children.
                NGSSDforce.Content = m3dg;
            }
        }
    }
}
