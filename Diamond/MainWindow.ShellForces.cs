/*
 * Builds WPF 3D colour-band contour meshes for quadrilateral shell elements, as one part of
 * MainWindow. PlotNGSSDInShells splits a shell into four sub-quads around its centre and adds each
 * sub-quad's corners to the value band that its per-node quantity falls in. GenForcesInShells
 * walks every visible shell for the selected time step and takes per-band point lists from
 * PlotForcesInShell. It turns each band into one triangle mesh with its own frozen material and
 * adds the positive and negative point sets as LineGroupVisual3D children. StressOptions must be
 * primed for the step and stress type before its band limits are read, and both methods read the
 * window's Shells, ListNodes and StepsDisp.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using Diamond.Common;
using Diamond.Common.Entities;
using Diamond.Common.Models;
using Diamond.Library;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Legends;
using OxyPlot.Series;
using OxyPlot.Wpf;
using SharpAvi;
using SharpAvi.Codecs;
using SharpAvi.Output;
using Colors = System.Windows.Media.Colors;
using Facet = Diamond.Common.Entities.Facet;
using Path = System.IO.Path;
using Point = System.Windows.Point;
using Rectangle = System.Windows.Shapes.Rectangle;
using SearchOption = System.IO.SearchOption;
using FontWeights = System.Windows.FontWeights;

namespace Diamond
{
    /// <summary>
    /// Logique d'interaction pour MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        #region PlotNGSSD

        /// <summary>
        /// Sorts the four sub-quads of one shell into colour bands for one NGSSD quantity. element
        /// must be a valid index into both Shells and the first dimension of step.NGSSDInShells,
        /// whose second dimension must reach 3. poly gets nbCurves + 1 lists of points, four per
        /// sub-quad. pointsPositive and pointsNegative are returned as new, empty lists.
        /// </summary>
        private void PlotNGSSDInShells(int element, StepDisp step, TypeOfNGSSD stressCase, int nbCurves, double minStress, double userMinStress,
                                  double stressStep, double maxStress, double userMaxStress, bool automatic,
                                  out List<Point3D> pointsPositive, out List<Point3D> pointsNegative, out List<Point3D>[] poly)
        {
            // One band more than nbCurves. For example, nbCurves = 4 gives bands 0 to 4.
            int nbFaces = nbCurves + 1;
            // Only slots 0 to 3 are written and read, one value per sub-quad j.
            double[] stress = new double[8];

            bool autom = automatic;
            // Each case copies the same field from the four entries [element, 0..3]. An enum value
            // with no case throws before any geometry is built.
            switch (stressCase)
            {
                case TypeOfNGSSD.EpsXMean:
                    stress[0] = step.NGSSDInShells[element, 0].EpsXMean;
                    stress[1] = step.NGSSDInShells[element, 1].EpsXMean;
                    stress[2] = step.NGSSDInShells[element, 2].EpsXMean;
                    stress[3] = step.NGSSDInShells[element, 3].EpsXMean;
                    break;
                case TypeOfNGSSD.EpsXMax:
                    stress[0] = step.NGSSDInShells[element, 0].EpsXMax;
                    stress[1] = step.NGSSDInShells[element, 1].EpsXMax;
                    stress[2] = step.NGSSDInShells[element, 2].EpsXMax;
                    stress[3] = step.NGSSDInShells[element, 3].EpsXMax;
                    break;
                case TypeOfNGSSD.EpsXMin:                  
                    stress[0] = step.NGSSDInShells[element, 0].EpsXMin;
                    stress[1] = step.NGSSDInShells[element, 1].EpsXMin;
                    stress[2] = step.NGSSDInShells[element, 2].EpsXMin;
                    stress[3] = step.NGSSDInShells[element, 3].EpsXMin;
                    break;
                case TypeOfNGSSD.EpsYMean:                 
                    stress[0] = step.NGSSDInShells[element, 0].EpsYMean;
                    stress[1] = step.NGSSDInShells[element, 1].EpsYMean;
                    stress[2] = step.NGSSDInShells[element, 2].EpsYMean;
                    stress[3] = step.NGSSDInShells[element, 3].EpsYMean;
                    break;
                case TypeOfNGSSD.EpsYMax:                     
                    stress[0] = step.NGSSDInShells[element, 0].EpsYMax;
                    stress[1] = step.NGSSDInShells[element, 1].EpsYMax;
                    stress[2] = step.NGSSDInShells[element, 2].EpsYMax;
                    stress[3] = step.NGSSDInShells[element, 3].EpsYMax;
                    break;
                case TypeOfNGSSD.EpsYMin:                     
                    stress[0] = step.NGSSDInShells[element, 0].EpsYMin;
                    stress[1] = step.NGSSDInShells[element, 1].EpsYMin;
                    stress[2] = step.NGSSDInShells[element, 2].EpsYMin;
                    stress[3] = step.NGSSDInShells[element, 3].EpsYMin;
                    break;
                case TypeOfNGSSD.EpsXYMean:                 
                    stress[0] = step.NGSSDInShells[element, 0].EpsXYMean;
                    stress[1] = step.NGSSDInShells[element, 1].EpsXYMean;
                    stress[2] = step.NGSSDInShells[element, 2].EpsXYMean;
                    stress[3] = step.NGSSDInShells[element, 3].EpsXYMean;
                    break;
                case TypeOfNGSSD.EpsXYMax:                   
                    stress[0] = step.NGSSDInShells[element, 0].EpsXYMax;
                    stress[1] = step.NGSSDInShells[element, 1].EpsXYMax;
                    stress[2] = step.NGSSDInShells[element, 2].EpsXYMax;
                    stress[3] = step.NGSSDInShells[element, 3].EpsXYMax;
                    break;
                case TypeOfNGSSD.EpsXYMin:                   
                    stress[0] = step.NGSSDInShells[element, 0].EpsXYMin;
                    stress[1] = step.NGSSDInShells[element, 1].EpsXYMin;
                    stress[2] = step.NGSSDInShells[element, 2].EpsXYMin;
                    stress[3] = step.NGSSDInShells[element, 3].EpsXYMin;
                    break;
                case TypeOfNGSSD.SigmaXMean:                   
                    stress[0] = step.NGSSDInShells[element, 0].SigmaXMean;
                    stress[1] = step.NGSSDInShells[element, 1].SigmaXMean;
                    stress[2] = step.NGSSDInShells[element, 2].SigmaXMean;
                    stress[3] = step.NGSSDInShells[element, 3].SigmaXMean;
                    break;
                case TypeOfNGSSD.SigmaXMax:                    
                    stress[0] = step.NGSSDInShells[element, 0].SigmaXMax;
                    stress[1] = step.NGSSDInShells[element, 1].SigmaXMax;
                    stress[2] = step.NGSSDInShells[element, 2].SigmaXMax;
                    stress[3] = step.NGSSDInShells[element, 3].SigmaXMax;
                    break;
                case TypeOfNGSSD.SigmaXMin:                    
                    stress[0] = step.NGSSDInShells[element, 0].SigmaXMin;
                    stress[1] = step.NGSSDInShells[element, 1].SigmaXMin;
                    stress[2] = step.NGSSDInShells[element, 2].SigmaXMin;
                    stress[3] = step.NGSSDInShells[element, 3].SigmaXMin;
                    break;
                case TypeOfNGSSD.SigmaYMean:                   
                    stress[0] = step.NGSSDInShells[element, 0].SigmaYMean;
                    stress[1] = step.NGSSDInShells[element, 1].SigmaYMean;
                    stress[2] = step.NGSSDInShells[element, 2].SigmaYMean;
                    stress[3] = step.NGSSDInShells[element, 3].SigmaYMean;
                    break;
                case TypeOfNGSSD.SigmaYMax:                   
                    stress[0] = step.NGSSDInShells[element, 0].SigmaYMax;
                    stress[1] = step.NGSSDInShells[element, 1].SigmaYMax;
                    stress[2] = step.NGSSDInShells[element, 2].SigmaYMax;
                    stress[3] = step.NGSSDInShells[element, 3].SigmaYMax;
                    break;
                case TypeOfNGSSD.SigmaYMin:                    
                    stress[0] = step.NGSSDInShells[element, 0].SigmaYMin;
                    stress[1] = step.NGSSDInShells[element, 1].SigmaYMin;
                    stress[2] = step.NGSSDInShells[element, 2].SigmaYMin;
                    stress[3] = step.NGSSDInShells[element, 3].SigmaYMin;
                    break;
                case TypeOfNGSSD.SigmaXYMean:                 
                    stress[0] = step.NGSSDInShells[element, 0].SigmaXYMean;
                    stress[1] = step.NGSSDInShells[element, 1].SigmaXYMean;
                    stress[2] = step.NGSSDInShells[element, 2].SigmaXYMean;
                    stress[3] = step.NGSSDInShells[element, 3].SigmaXYMean;
                    break;
                case TypeOfNGSSD.SigmaXYMax:                   
                    stress[0] = step.NGSSDInShells[element, 0].SigmaXYMax;
                    stress[1] = step.NGSSDInShells[element, 1].SigmaXYMax;
                    stress[2] = step.NGSSDInShells[element, 2].SigmaXYMax;
                    stress[3] = step.NGSSDInShells[element, 3].SigmaXYMax;
                    break;
                case TypeOfNGSSD.SigmaXYMin:                   
                    stress[0] = step.NGSSDInShells[element, 0].SigmaXYMin;
                    stress[1] = step.NGSSDInShells[element, 1].SigmaXYMin;
                    stress[2] = step.NGSSDInShells[element, 2].SigmaXYMin;
                    stress[3] = step.NGSSDInShells[element, 3].SigmaXYMin;
                    break;
                case TypeOfNGSSD.TractDMean:                 
                    stress[0] = step.NGSSDInShells[element, 0].TractDMean;
                    stress[1] = step.NGSSDInShells[element, 1].TractDMean;
                    stress[2] = step.NGSSDInShells[element, 2].TractDMean;
                    stress[3] = step.NGSSDInShells[element, 3].TractDMean;
                    break;
                case TypeOfNGSSD.TractDMax:                  
                    stress[0] = step.NGSSDInShells[element, 0].TractDMax;
                    stress[1] = step.NGSSDInShells[element, 1].TractDMax;
                    stress[2] = step.NGSSDInShells[element, 2].TractDMax;
                    stress[3] = step.NGSSDInShells[element, 3].TractDMax;
                    break;
                case TypeOfNGSSD.CompDMean:                  
                    stress[0] = step.NGSSDInShells[element, 0].CompDMean;
                    stress[1] = step.NGSSDInShells[element, 1].CompDMean;
                    stress[2] = step.NGSSDInShells[element, 2].CompDMean;
                    stress[3] = step.NGSSDInShells[element, 3].CompDMean;
                    break;
                case TypeOfNGSSD.CompDMax:                   
                    stress[0] = step.NGSSDInShells[element, 0].CompDMax;
                    stress[1] = step.NGSSDInShells[element, 1].CompDMax;
                    stress[2] = step.NGSSDInShells[element, 2].CompDMax;
                    stress[3] = step.NGSSDInShells[element, 3].CompDMax;
                    break;
                case TypeOfNGSSD.APSMean:                  
                    stress[0] = step.NGSSDInShells[element, 0].APSMean;
                    stress[1] = step.NGSSDInShells[element, 1].APSMean;
                    stress[2] = step.NGSSDInShells[element, 2].APSMean;
                    stress[3] = step.NGSSDInShells[element, 3].APSMean;
                    break;
                case TypeOfNGSSD.APSMax:                  
                    stress[0] = step.NGSSDInShells[element, 0].APSMax;
                    stress[1] = step.NGSSDInShells[element, 1].APSMax;
                    stress[2] = step.NGSSDInShells[element, 2].APSMax;
                    stress[3] = step.NGSSDInShells[element, 3].APSMax;
                    break;
                case TypeOfNGSSD.RebarsSAMean:                  
                    stress[0] = step.NGSSDInShells[element, 0].RebarsSAMean;
                    stress[1] = step.NGSSDInShells[element, 1].RebarsSAMean;
                    stress[2] = step.NGSSDInShells[element, 2].RebarsSAMean;
                    stress[3] = step.NGSSDInShells[element, 3].RebarsSAMean;
                    break;
                case TypeOfNGSSD.RebarsSAMax:                  
                    stress[0] = step.NGSSDInShells[element, 0].RebarsSAMax;
                    stress[1] = step.NGSSDInShells[element, 1].RebarsSAMax;
                    stress[2] = step.NGSSDInShells[element, 2].RebarsSAMax;
                    stress[3] = step.NGSSDInShells[element, 3].RebarsSAMax;
                    break;
                case TypeOfNGSSD.RebarsSAMin:                  
                    stress[0] = step.NGSSDInShells[element, 0].RebarsSAMin;
                    stress[1] = step.NGSSDInShells[element, 1].RebarsSAMin;
                    stress[2] = step.NGSSDInShells[element, 2].RebarsSAMin;
                    stress[3] = step.NGSSDInShells[element, 3].RebarsSAMin;
                    break;
                case TypeOfNGSSD.RebarsSEMean:                   
                    stress[0] = step.NGSSDInShells[element, 0].RebarsSEMean;
                    stress[1] = step.NGSSDInShells[element, 1].RebarsSEMean;
                    stress[2] = step.NGSSDInShells[element, 2].RebarsSEMean;
                    stress[3] = step.NGSSDInShells[element, 3].RebarsSEMean;
                    break;
                case TypeOfNGSSD.RebarsSEMax:                 
                    stress[0] = step.NGSSDInShells[element, 0].RebarsSEMax;
                    stress[1] = step.NGSSDInShells[element, 1].RebarsSEMax;
                    stress[2] = step.NGSSDInShells[element, 2].RebarsSEMax;
                    stress[3] = step.NGSSDInShells[element, 3].RebarsSEMax;
                    break;
                case TypeOfNGSSD.RebarsSEMin:                   
                    stress[0] = step.NGSSDInShells[element, 0].RebarsSEMin;
                    stress[1] = step.NGSSDInShells[element, 1].RebarsSEMin;
                    stress[2] = step.NGSSDInShells[element, 2].RebarsSEMin;
                    stress[3] = step.NGSSDInShells[element, 3].RebarsSEMin;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(stressCase), stressCase, null);
            }

            // Slots 0–3 hold the shell's nodes in Node1..Node4 order. Slots 4–7 hold the midpoints
            // of edges 1-2, 2-3, 3-4 and 4-1.
            Point3D[] center = new Point3D[9];
            center[0] = ListNodes[Shells[element].Node1];
            center[1] = ListNodes[Shells[element].Node2];
            center[2] = ListNodes[Shells[element].Node3];
            center[3] = ListNodes[Shells[element].Node4];
            center[4] = MathLib.Center(center[0], center[1]);
            center[5] = MathLib.Center(center[1], center[2]);
            center[6] = MathLib.Center(center[2], center[3]);
            center[7] = MathLib.Center(center[3], center[0]);
            // The midpoint of the 2-3 and 4-1 edge midpoints equals the average of the four nodes.
            // For example, square nodes (0,0), (2,0), (2,2), (0,2) give midpoints (2,1) and (0,1),
            // and so the centre (1,1).
            center[8] = MathLib.Center(center[5], center[7]);

            // Reused for every sub-quad. Point3D is a struct, so AddRange stores copies and later
            // overwrites do not change points already added.
            Point3D[] pt = new Point3D[4];
            List<Point3D> pointsNeg = new List<Point3D>();
            List<Point3D> pointsPos = new List<Point3D>();
            // One list per band. A sub-quad that matches band f appends its four corners, so every
            // list's count is a multiple of four and can be read as consecutive quads.
            List<Point3D>[] pointByFacette = new List<Point3D>[nbFaces];

            for (int f = 0; f < nbFaces; f++)
                pointByFacette[f] = new List<Point3D>();

            // j picks both the sub-quad and its value stress[j].
            for (int j = 0; j < 4; j++)
            {
                // Each sub-quad lists corner, edge midpoint, centre and edge midpoint in order
                // around its outline, all with the same winding. On the square above, j = 0 runs
                // (0,0), (1,0), (1,1), (0,1). j = 0 touches Node1, j = 1 Node2, j = 2 Node4 and j
                // = 3 Node3.
                switch (j)
                {
                    case 0:
                        pt[0] = center[0];
                        pt[1] = center[4];
                        pt[2] = center[8];
                        pt[3] = center[7];
                        break;
                    case 1:
                        pt[0] = center[4];
                        pt[1] = center[1];
                        pt[2] = center[5];
                        pt[3] = center[8];
                        break;
                    case 2:
                        pt[0] = center[7];
                        pt[1] = center[8];
                        pt[2] = center[6];
                        pt[3] = center[3];
                        break;
                    default:
                        pt[0] = center[8];
                        pt[1] = center[5];
                        pt[2] = center[2];
                        pt[3] = center[6];
                        break;
                }

                // Automatic mode spaces the bands evenly from minStress in steps of stressStep.
                if (autom)
                {
                    for (int f = 0; f < nbFaces; f++)
                    {
                        double stepMin;
                        double stepMax;
                        // The first band starts exactly at minStress.
                        if (f == 0)
                        {
                            stepMin = minStress;
                            stepMax = minStress + stressStep;
                        }
                        else if (f == nbFaces - 1)
                        {
                            // The last band is anchored at maxStress and counts one step down, so
                            // the top value is covered even when max - min is not a whole number
                            // of steps.
                            stepMin = maxStress - stressStep;
                            stepMax = maxStress;
                        }
                        else
                        {
                            // Example: minStress 0 and stressStep 10 give band 2 the range [20,
                            // 30].
                            stepMin = minStress + f * stressStep;
                            stepMax = stepMin + stressStep;
                        }

                        // Both limits are inclusive, so a value on a boundary such as 10 adds the
                        // sub-quad to bands 0 and 1 alike. A value outside every band is not
                        // drawn.
                        if (stress[j] >= stepMin && stress[j] <= stepMax)
                            pointByFacette[f].AddRange(pt);
                    }
                }
                else
                {
                    // In manual mode the outer bands catch what lies outside the user's range, and
                    // the inner bands divide that range.
                    for (int f = 0; f < nbFaces; f++)
                    {
                        double stepMin;
                        double stepMax;

                        // Band 0 holds values below userMinStress and reaches down to the data
                        // minimum when that is lower.
                        if (f == 0)
                        {
                            if (minStress < userMinStress)
                            {
                                stepMin = minStress;
                                stepMax = userMinStress;
                            }
                            else
                            {
                                // When the data minimum is not below userMinStress, the lower
                                // limit is a fixed 10000 under it.
                                stepMin = userMinStress - 10000;
                                stepMax = userMinStress;
                            }
                        }
                        else if (f == nbFaces - 1)
                        {
                            // The last band holds values above userMaxStress.
                            if (maxStress < userMaxStress)
                            {
                                stepMin = userMaxStress;
                                // With no data above the user maximum, the upper limit is a fixed
                                // 100000 above it.
                                stepMax = userMaxStress + 100000;
                            }
                            else
                            {
                                stepMin = userMaxStress;
                                stepMax = maxStress;
                            }
                        }
                        else
                        {
                            // f - 1 because band 0 lies below userMinStress. Example:
                            // userMinStress 0 and step 10 give band 1 [0, 10] and band 3 [20, 30].
                            // Inner bands cover up to userMinStress + (nbFaces - 2) * stressStep.
                            stepMin = userMinStress + (f - 1) * stressStep;
                            stepMax = stepMin + stressStep;
                        }
                        // Same inclusive test as in automatic mode, so boundary values can land in
                        // two bands.
                        if (stress[j] >= stepMin && stress[j] <= stepMax)
                            pointByFacette[f].AddRange(pt);
                    }
                }
            }

            // Neither list is filled above, so callers always get empty positive and negative
            // lists from this method.
            pointsNegative = pointsNeg;
            pointsPositive = pointsPos;
            poly = pointByFacette;
        }

        #endregion

        #region ForcesInShells

        /// <summary>
        /// Rebuilds the shell force visual for the selected step. The caller's reference is
        /// replaced at once, so it ends up with an empty visual when the type is rejected or no
        /// shell is visible.
        /// </summary>
        private void GenForcesInShells(TypeOfStress stressType, ref ModelVisual3D BendOrMembforce )
        {
            BendOrMembforce = new ModelVisual3D();

            // Only the twelve shell membrane and bending force types are drawn here. Any other
            // type leaves the new empty visual and touches neither the panel nor StressOptions.
            if (!(stressType == TypeOfStress.StressNx || stressType == TypeOfStress.StressNy || stressType == TypeOfStress.StressNxy ||
                stressType == TypeOfStress.StressMx || stressType == TypeOfStress.StressMy || stressType == TypeOfStress.StressMxy ||
                stressType == TypeOfStress.StressN1 || stressType == TypeOfStress.StressN2 || stressType == TypeOfStress.StressN1N2 ||
                stressType == TypeOfStress.StressM1 || stressType == TypeOfStress.StressM2 || stressType == TypeOfStress.StressM1M2))
                return;

            // Must run before the getters below, which return limits for the step and type set
            // here. It uses the same Times index as stepCur further down.
            StressOptions.setMinMaxFromStepAndStressType(Times.SelectedIndex, stressType);

            var legend = false;
            
            // Set only for the N1/N2/N1N2 and M1/M2/M1M2 cases. For the other six types they keep
            // their default value.
            Color col1 = new Color();
            Color col2 = new Color();
            // Cleared first so the panel shows only the heading and legend of this call.
            _spStressesInShells.Children.Clear();
            // Component types (x, y, xy) get a computed legend, while principal types (1, 2) get a
            // fixed panel and a pair of line colours.
            switch (stressType)
            {
                case TypeOfStress.StressNx:
                case TypeOfStress.StressNy:
                case TypeOfStress.StressNxy:

                    _spStressesInShells.Children.Add(new TextBlock() { Text = "MEMBRANE FORCES :", FontWeight = FontWeights.Bold });
                    legend = true;
                    break;
                case TypeOfStress.StressMx:
                case TypeOfStress.StressMy:
                case TypeOfStress.StressMxy:
                    _spStressesInShells.Children.Add(new TextBlock() { Text = "BENDING FORCES :", FontWeight = FontWeights.Bold });
                    legend = true;
                    break;
                case TypeOfStress.StressN1:
                case TypeOfStress.StressN2:
                case TypeOfStress.StressN1N2:
                    _spStressesInShells.Children.Add(new TextBlock() { Text = "MEMBRANE FORCES :", FontWeight = FontWeights.Bold });
                    legend = false;
                    // Reuses a panel held by the window instead of computing legend values.
                    _spStressesInShells.Children.Add(_panMembraneForce);            
                    
                    col1 = PositiveMembraneForceColor;
                    col2 = NegativeMembraneForceColor;

                    break;
                case TypeOfStress.StressM1:
                case TypeOfStress.StressM2:
                case TypeOfStress.StressM1M2:
                    _spStressesInShells.Children.Add(new TextBlock() { Text = "BENDING FORCES :", FontWeight = FontWeights.Bold });
                    legend = false;
                    _spStressesInShells.Children.Add(_panBendingForce);
                    col1 = PositiveBendingForceColor;
                    col2 = NegativeBendingForceColor;
                    break;
            }

            // CalculateValues takes the panel by ref and fills the legend only for component
            // types.
            if (legend) StressOptions.CalculateValues(ref _spStressesInShells);
            
            double defaultMin = StressOptions.GetDefaultMin();
            double defaultMax = StressOptions.GetDefaultMax();
            double selectedMin = StressOptions.GetSelectedMin();
            double selectedMax = StressOptions.GetSelectedMax();
            double step = StressOptions.GetStepValue();
            // Band count read from the options. The arrays below reserve nbFaces + 1 slots, and
            // the loops run f from 0 to nbFaces inclusive.
            int nbFaces = StressOptions.GetNBCurves();
            bool automatic = StressOptions.IsAutomatic();
            var typepaint = StressOptions.GetPaintType();

            Model3DGroup myModel3DGroup = new Model3DGroup();

            bool bModelOk = false;

            Int32Collection[] Facettes = new Int32Collection[nbFaces + 1];
            Point3DCollection[] Geometry = new Point3DCollection[nbFaces + 1];
            Material[] Materials = new Material[nbFaces + 1];

            // Sixteen points per shell, four for each of its four sub-quads.
            List<Point3D> allPointsNegative = new List<Point3D>(NbShells * 16);
            List<Point3D> allPointsPositive = new List<Point3D>(NbShells * 16);

            for (int f = 0; f <= nbFaces; f++)
            {
                // Capacity assumes four points per quad and six indices for its two triangles. For
                // example, NbShells = 100 reserves 1600 positions and 2400 indices per band.
                Facettes[f] = new Int32Collection((int)NbShells * 16 / 4 * 6);
                Geometry[f] = new Point3DCollection((int)NbShells * 16);
                // The colour index is shifted by the mode. In automatic mode band f gets index f +
                // 1 out of nbFaces + 1; for example, nbFaces = 5 uses indices 1 to 6 of 6. In
                // manual mode the index is f out of nbFaces - 1.
                Materials[f] =
                    new DiffuseMaterial(
                        new SolidColorBrush(Convertor.GenerateColor(typepaint == TypeOfPaint.Gray ? true : false,
                           (automatic) ? f + 1 : f, (automatic) ? nbFaces + 1 : nbFaces - 1, true)));
                // A frozen WPF Freezable can no longer be changed and can be shared by both faces
                // of a mesh.
                Materials[f].Freeze();
            }

            // Same selected index as the StressOptions setup, so geometry and band limits describe
            // the same step.
            StepDisp stepCur = StepsDisp[Times.SelectedIndex];

            for (int i = 0; i < NbShells; i++)
            {
                
                // Hidden shells add nothing. bModelOk records that at least one shell was visible,
                // even if it produced no points.
                if (!Shells[i].Visible) continue;
                bModelOk = true;
                
                List<Point3D>[] ptByFacette;
                List<Point3D> pointPositifTmp;
                List<Point3D> pointNegatifTmp;

                // Fills one shell's per-band quads and its positive and negative point sets. Each
                // call returns new out lists.
                PlotForcesInShell(i, stepCur, stressType, nbFaces
                    , defaultMin, selectedMin, step, defaultMax, selectedMax, automatic,
                    out pointPositifTmp, out pointNegatifTmp, out ptByFacette);

                // Guards against null as well as empty lists before merging into the totals.
                if (pointNegatifTmp != null && pointNegatifTmp.Count > 0)
                {
                    allPointsNegative.AddRange(pointNegatifTmp);
                }

                if (pointPositifTmp != null && pointPositifTmp.Count > 0)
                {
                    allPointsPositive.AddRange(pointPositifTmp);
                }
                

                // ptByFacette must hold at least nbFaces + 1 lists, or the index below throws.
                for (int f = 0; f <= nbFaces; f++)
                {
                    // Positions already in this band. New triangle indices are offset by it so
                    // they point at the points appended next.
                    int count = Geometry[f].Count;

                    for (int pp = 0; pp < ptByFacette[f].Count; pp++)
                        Geometry[f].Add(ptByFacette[f][pp]);

                    // Integer division, so only complete groups of four points become quads. Any
                    // leftover points are added as positions but get no triangles.
                    for (int j = 0; j < ptByFacette[f].Count / 4; j++)
                    {
                        // Two triangles per quad, (0,1,2) and (2,3,0). With count = 8 and j = 0
                        // they are 8, 9, 10 and 10, 11, 8.
                        Facettes[f].Add(count + 4 * j + 0);
                        Facettes[f].Add(count + 1 + 4 * j);
                        Facettes[f].Add(count + 2 + 4 * j);
                        Facettes[f].Add(count + 2 + 4 * j);
                        Facettes[f].Add(count + 3 + 4 * j);
                        Facettes[f].Add(count + 4 * j + 0);
                    }
                }
            }

            // Nothing is attached unless some shell was visible.
            if (bModelOk)
            {
                for (int f = 0; f <= nbFaces; f++)
                {
                    // Empty bands get no GeometryModel3D. Only the collections that are used are
                    // frozen.
                    if (Geometry[f].Count == 0) continue;
                    Facettes[f].Freeze();
                    Geometry[f].Freeze();

                    // Using the same material on the back face keeps each band visible from either
                    // side of the shell plane.
                    myModel3DGroup.Children.Add(new GeometryModel3D(
                        new MeshGeometry3D { Positions = Geometry[f], TriangleIndices = Facettes[f] },
                        Materials[f]) { BackMaterial = Materials[f] });
                }

                // The fourth argument is the reciprocal of the viewport diagonal. For example, an
                // 800 by 600 view gives 1 / 1000 = 0.001. Scale, Rot and Camera.LookDirection pass
                // in the current view state.
                if (allPointsPositive.Count > 0)
                    BendOrMembforce.Children.Add(new LineGroupVisual3D(allPointsPositive, col1, 1,
                        1 /
                        Math.Sqrt(curView.Vp.ActualWidth *
                                  curView.Vp.ActualWidth +
                                  curView.Vp.ActualHeight *
                                  curView.Vp.ActualHeight),
                        Scale, Rot, Camera.LookDirection));

                // Negative points use col2, with the same width and view arguments as the positive
                // set.
                if (allPointsNegative.Count > 0)
                    BendOrMembforce.Children.Add(new LineGroupVisual3D(allPointsNegative, col2, 1,
                        1 /
                        Math.Sqrt(curView.Vp.ActualWidth *
                                  curView.Vp.ActualWidth +
                                  curView.Vp.ActualHeight *
                                  curView.Vp.ActualHeight),
                        Scale, Rot, Camera.LookDirection));
                // The band meshes become the visual's content only after all shells are merged.
                // With no visible shell it stays an empty visual.
                BendOrMembforce.Content = myModel3DGroup;

            }
        }              

        #endregion
    }
}
