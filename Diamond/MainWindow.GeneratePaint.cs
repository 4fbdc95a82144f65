/*
 * Turns analysis results into WPF 3D plot data for the main window. PlotForcesInShell reads one
 * force component at the four corners of a quad shell for a step. For principal forces it returns
 * line-segment point pairs split by sign; for component forces it returns sub-quad corner lists
 * grouped by value band. The three GenFiber methods share one pattern: refresh a side panel for
 * the plotted beam and point, let the matching options object fill it, and look up the per-fiber
 * values for the selected time step. They then hand those values to GenPaintOnFibers, which
 * rebuilds the coloured band mesh of a ModelVisual3D from the solids.
 */
using Diamond.Common;
using Diamond.Library;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace Diamond
{
    public partial class MainWindow
    {
        /// <summary>
        /// Fills pointsPositive and pointsNegative only for the principal cases (N1, N2, N1N2, M1,
        /// M2, M1M2), and poly only for the component cases (Nx to Mxy); the unused outputs come
        /// back empty. The element index must address Shells and both force arrays of step, whose
        /// second index runs over corners 0..3.
        /// </summary>
        private void PlotForcesInShell(int element, StepDisp step, TypeOfStress stressCase, int nbCurves, double minStress, double userMinStress, double stressStep, double maxStress, double userMaxStress, bool automatic, out List<Point3D> pointsPositive, out List<Point3D> pointsNegative, out List<Point3D>[] poly)
        {
            // Number of bands: nbCurves 3 gives four band lists, polys[0..3].
            int nb = nbCurves + 1;
            // Slots 0-3 hold the first value per corner; for principal cases, slots 4-7 hold the
            // second value (N2 or M2) for the same corners.
            double[] stress = new double[8];
            // Scale from force value to drawing length; the principal cases overwrite it with
            // factorN or factorM, and the band cases never read it.
            double coef = 0.0001; //points are defined in meters
            double[] alpha = new double[4];
            bool auto = automatic;
            // A null option value falls back to a factor of 1, so each half segment is then half
            // the raw force value long.
            double factorN = ForcesOptions.MembForc_kNm.Value != null ? ForcesOptions.MembForc_kNm.Value.Value : 1; // in N/mm
            double factorM = ForcesOptions.BendForc_kNmm.Value != null ? ForcesOptions.BendForc_kNmm.Value.Value : 1; // in N

            switch (stressCase)
            {
                case TypeOfStress.StressNx:
                    stress[0] = step.MembraneForcesInShells[element, 0].Nx;
                    stress[1] = step.MembraneForcesInShells[element, 1].Nx;
                    stress[2] = step.MembraneForcesInShells[element, 2].Nx;
                    stress[3] = step.MembraneForcesInShells[element, 3].Nx;
                    break;
                case TypeOfStress.StressNy:
                    stress[0] = step.MembraneForcesInShells[element, 0].Ny;
                    stress[1] = step.MembraneForcesInShells[element, 1].Ny;
                    stress[2] = step.MembraneForcesInShells[element, 2].Ny;
                    stress[3] = step.MembraneForcesInShells[element, 3].Ny;
                    break;
                case TypeOfStress.StressNxy:
                    stress[0] = step.MembraneForcesInShells[element, 0].Nxy;
                    stress[1] = step.MembraneForcesInShells[element, 1].Nxy;
                    stress[2] = step.MembraneForcesInShells[element, 2].Nxy;
                    stress[3] = step.MembraneForcesInShells[element, 3].Nxy;
                    break;
                case TypeOfStress.StressMx:
                    stress[0] = step.BendingForcesInShells[element, 0].Mx;
                    stress[1] = step.BendingForcesInShells[element, 1].Mx;
                    stress[2] = step.BendingForcesInShells[element, 2].Mx;
                    stress[3] = step.BendingForcesInShells[element, 3].Mx;
                    break;
                case TypeOfStress.StressMy:
                    stress[0] = step.BendingForcesInShells[element, 0].My;
                    stress[1] = step.BendingForcesInShells[element, 1].My;
                    stress[2] = step.BendingForcesInShells[element, 2].My;
                    stress[3] = step.BendingForcesInShells[element, 3].My;
                    break;
                case TypeOfStress.StressMxy:
                    stress[0] = step.BendingForcesInShells[element, 0].Mxy;
                    stress[1] = step.BendingForcesInShells[element, 1].Mxy;
                    stress[2] = step.BendingForcesInShells[element, 2].Mxy;
                    stress[3] = step.BendingForcesInShells[element, 3].Mxy;
                    break;
                case TypeOfStress.StressN1:
                case TypeOfStress.StressN2:
                // All three principal membrane cases load N1, N2 and the per-corner angle Alpha,
                // so the loop below can choose which directions to draw.
                case TypeOfStress.StressN1N2:
                    stress[0] = step.MembraneForcesInShells[element, 0].N1;
                    stress[1] = step.MembraneForcesInShells[element, 1].N1;
                    stress[2] = step.MembraneForcesInShells[element, 2].N1;
                    stress[3] = step.MembraneForcesInShells[element, 3].N1;
                    stress[4] = step.MembraneForcesInShells[element, 0].N2;
                    stress[5] = step.MembraneForcesInShells[element, 1].N2;
                    stress[6] = step.MembraneForcesInShells[element, 2].N2;
                    stress[7] = step.MembraneForcesInShells[element, 3].N2;
                    alpha[0] = step.MembraneForcesInShells[element, 0].Alpha;
                    alpha[1] = step.MembraneForcesInShells[element, 1].Alpha;
                    alpha[2] = step.MembraneForcesInShells[element, 2].Alpha;
                    alpha[3] = step.MembraneForcesInShells[element, 3].Alpha;
                    coef = factorN;
                    break;
                case TypeOfStress.StressM1:
                case TypeOfStress.StressM2:
                case TypeOfStress.StressM1M2:
                    stress[0] = step.BendingForcesInShells[element, 0].M1;
                    stress[1] = step.BendingForcesInShells[element, 1].M1;
                    stress[2] = step.BendingForcesInShells[element, 2].M1;
                    stress[3] = step.BendingForcesInShells[element, 3].M1;
                    stress[4] = step.BendingForcesInShells[element, 0].M2;
                    stress[5] = step.BendingForcesInShells[element, 1].M2;
                    stress[6] = step.BendingForcesInShells[element, 2].M2;
                    stress[7] = step.BendingForcesInShells[element, 3].M2;
                    alpha[0] = step.BendingForcesInShells[element, 0].Alpha;
                    alpha[1] = step.BendingForcesInShells[element, 1].Alpha;
                    alpha[2] = step.BendingForcesInShells[element, 2].Alpha;
                    alpha[3] = step.BendingForcesInShells[element, 3].Alpha;
                    coef = factorM;
                    break;
                // None leaves every value at zero, and no drawing branch in the loop matches it,
                // so all three outputs stay empty.
                case TypeOfStress.None:
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(stressCase), stressCase, null);
            }

            //ROTATION ALL POINT

            Point3D[] pt = new Point3D[9];
            // Corners are taken in Node1..Node4 order; the nine points and the four sub-quads
            // below are built from this order.
            pt[0] = ListNodes[Shells[element].Node1];
            pt[1] = ListNodes[Shells[element].Node2];
            pt[2] = ListNodes[Shells[element].Node3];
            pt[3] = ListNodes[Shells[element].Node4];

            // pt[4..7] are the Center of consecutive corner pairs (edges 0-1, 1-2, 2-3, 3-0), and
            // pt[8] is the Center of pt[5] and pt[7]; together these nine points split the quad
            // into four sub-quads.
            pt[4] = pt[0].Center(pt[1]);
            pt[5] = pt[1].Center(pt[2]);
            pt[6] = pt[2].Center(pt[3]);
            pt[7] = pt[3].Center(pt[0]);
            pt[8] = pt[5].Center(pt[7]);

            // e1 runs across the element from the edge 3-0 point to the edge 1-2 point, and e2
            // from the edge 0-1 point to the edge 2-3 point; e3 is the normal of the plane they
            // span.
            Vector3D e1 = pt[5] - pt[7];
            e1.Normalize();
            Vector3D e2 = pt[6] - pt[4];
            e2.Normalize();
            Vector3D e3 = Vector3D.CrossProduct(e1, e2);
            e3.Normalize();

            //rotation

            Vector3D v = e1 + Vector3D.CrossProduct(e2, e3);
            // e1 and e2 need not be perpendicular. e2×e3 is an in-plane unit vector perpendicular
            // to e2, so v lies between it and e1. w = e3×v is the in-plane unit vector at 90° to
            // v, giving the orthonormal frame (v, w) in which Alpha is measured. For a rectangle,
            // e2×e3 equals e1 and v is simply e1.
            v.Normalize();
            Vector3D w = Vector3D.CrossProduct(e3, v);

            // Reused buffer for the current sub-quad; AddRange copies the Point3D structs, so
            // later overwrites do not change bands already filled.
            Point3D[] poly4P = new Point3D[4];

            List<Point3D> pointsPos = new List<Point3D>();
            List<Point3D> pointsNeg = new List<Point3D>();
            // Every band list is created up front, so each index 0..nb-1 is non-null even when no
            // sub-quad falls in it.
            List<Point3D>[] polys = new List<Point3D>[nb];
            for (int i = 0; i < nb; i++) polys[i] = new List<Point3D>();

            for (int i = 0; i < 4; i++)
            {
                // Each sub-quad keeps one original corner, the two edge points beside it and the
                // centre pt[8], listed around its perimeter; sub-quad i uses value index i.
                switch (i)
                {
                    case 0:
                        poly4P[0] = pt[0];
                        poly4P[1] = pt[4];
                        poly4P[2] = pt[8];
                        poly4P[3] = pt[7];
                        break;
                    case 1:
                        poly4P[0] = pt[4];
                        poly4P[1] = pt[1];
                        poly4P[2] = pt[5];
                        poly4P[3] = pt[8];
                        break;
                    case 2:
                        poly4P[0] = pt[7];
                        poly4P[1] = pt[8];
                        poly4P[2] = pt[6];
                        poly4P[3] = pt[3];
                        break;
                    case 3:
                        poly4P[0] = pt[8];
                        poly4P[1] = pt[5];
                        poly4P[2] = pt[2];
                        poly4P[3] = pt[6];
                        break;
                }

                // Segments start at the sub-quad centroid from MathLib.PolygonCentroid3D, not at
                // the node itself.
                Point3D cPol = MathLib.PolygonCentroid3D(4, poly4P);

                Point3D move, centerMoved;
                // Each drawn direction yields two segments from the centroid, one each way,
                // forming a line of total length |value|·coef centred on cPol. Each segment is
                // stored as a (start, end) pair in the list for its sign, and zero counts as
                // positive. Example: value 200, Alpha 30°, coef 0.01 gives move (0.866, 0.5) in
                // (v, w), a half-length of 1.
                if (stressCase == TypeOfStress.StressN1 || stressCase == TypeOfStress.StressM1)
                {
                    move = new Point3D(Math.Abs(stress[i] * 0.5) * Math.Cos(alpha[i] * Math.PI / 180) * coef, Math.Abs(stress[i] * 0.5) * Math.Sin(alpha[i] * Math.PI / 180) * coef, 0);
                    // move is expressed in the local (v, w) frame; this maps it to global
                    // coordinates as cPol + move.X·v + move.Y·w.
                    centerMoved = new Point3D(cPol.X + move.X * v.X + move.Y * w.X, cPol.Y + move.X * v.Y + move.Y * w.Y, cPol.Z + move.X * v.Z + move.Y * w.Z);
                    if (stress[i] < 0)
                    {
                        pointsNeg.Add(cPol);
                        pointsNeg.Add(centerMoved);
                    }
                    else
                    {
                        pointsPos.Add(cPol);
                        pointsPos.Add(centerMoved);
                    }
                    // The mirrored end cPol − move completes the symmetric line.
                    centerMoved = new Point3D(cPol.X - move.X * v.X - move.Y * w.X, cPol.Y - move.X * v.Y - move.Y * w.Y, cPol.Z - move.X * v.Z - move.Y * w.Z);
                    if (stress[i] < 0)
                    {
                        pointsNeg.Add(cPol);
                        pointsNeg.Add(centerMoved);
                    }
                    else
                    {
                        pointsPos.Add(cPol);
                        pointsPos.Add(centerMoved);
                    }
                }
                // The second principal direction is the first rotated by +90° in the (v, w) plane,
                // (−sin α, cos α), and is scaled by the slot 4+i value.
                if (stressCase == TypeOfStress.StressN2 || stressCase == TypeOfStress.StressM2)
                {
                    move = new Point3D(-Math.Abs(stress[4 + i] * 0.5) * Math.Sin(alpha[i] * Math.PI / 180) * coef, Math.Abs(stress[4 + i] * 0.5) * Math.Cos(alpha[i] * Math.PI / 180) * coef, 0);
                    centerMoved = new Point3D(cPol.X + move.X * v.X + move.Y * w.X, cPol.Y + move.X * v.Y + move.Y * w.Y, cPol.Z + move.X * v.Z + move.Y * w.Z);
                    if (stress[4 + i] < 0)
                    {
                        pointsNeg.Add(cPol);
                        pointsNeg.Add(centerMoved);
                    }
                    else
                    {
                        pointsPos.Add(cPol);
                        pointsPos.Add(centerMoved);
                    }
                    centerMoved = new Point3D(cPol.X - move.X * v.X - move.Y * w.X, cPol.Y - move.X * v.Y - move.Y * w.Y, cPol.Z - move.X * v.Z - move.Y * w.Z);
                    if (stress[4 + i] < 0)
                    {
                        pointsNeg.Add(cPol);
                        pointsNeg.Add(centerMoved);
                    }
                    else
                    {
                        pointsPos.Add(cPol);
                        pointsPos.Add(centerMoved);
                    }
                }
                // Combined cases draw both directions, giving eight points per sub-quad instead of
                // four.
                if (stressCase == TypeOfStress.StressN1N2 || stressCase == TypeOfStress.StressM1M2)
                {
                    move = new Point3D(Math.Abs(stress[i] * 0.5) * Math.Cos(alpha[i] * Math.PI / 180) * coef, Math.Abs(stress[i] * 0.5) * Math.Sin(alpha[i] * Math.PI / 180) * coef, 0);
                    centerMoved = new Point3D(cPol.X + move.X * v.X + move.Y * w.X, cPol.Y + move.X * v.Y + move.Y * w.Y, cPol.Z + move.X * v.Z + move.Y * w.Z);
                    if (stress[i] < 0)
                    {
                        pointsNeg.Add(cPol);
                        pointsNeg.Add(centerMoved);
                    }
                    else
                    {
                        pointsPos.Add(cPol);
                        pointsPos.Add(centerMoved);
                    }
                    centerMoved = new Point3D(cPol.X - move.X * v.X - move.Y * w.X, cPol.Y - move.X * v.Y - move.Y * w.Y, cPol.Z - move.X * v.Z - move.Y * w.Z);
                    if (stress[i] < 0)
                    {
                        pointsNeg.Add(cPol);
                        pointsNeg.Add(centerMoved);
                    }
                    else
                    {
                        pointsPos.Add(cPol);
                        pointsPos.Add(centerMoved);
                    }


                    move = new Point3D(-Math.Abs(stress[4 + i] * 0.5) * Math.Sin(alpha[i] * Math.PI / 180) * coef, Math.Abs(stress[4 + i] * 0.5) * Math.Cos(alpha[i] * Math.PI / 180) * coef, 0);
                    centerMoved = new Point3D(cPol.X + move.X * v.X + move.Y * w.X, cPol.Y + move.X * v.Y + move.Y * w.Y, cPol.Z + move.X * v.Z + move.Y * w.Z);
                    if (stress[4 + i] < 0)
                    {
                        pointsNeg.Add(cPol);
                        pointsNeg.Add(centerMoved);
                    }
                    else
                    {
                        pointsPos.Add(cPol);
                        pointsPos.Add(centerMoved);
                    }
                    centerMoved = new Point3D(cPol.X - move.X * v.X - move.Y * w.X, cPol.Y - move.X * v.Y - move.Y * w.Y, cPol.Z - move.X * v.Z - move.Y * w.Z);
                    if (stress[4 + i] < 0)
                    {
                        pointsNeg.Add(cPol);
                        pointsNeg.Add(centerMoved);
                    }
                    else
                    {
                        pointsPos.Add(cPol);
                        pointsPos.Add(centerMoved);
                    }
                }

                // Component cases fill bands instead of segments: the four sub-quad points are
                // appended to every band whose closed range contains stress[i]. Because both ends
                // are inclusive, a value exactly on a boundary lands in two adjacent bands.
                if (stressCase == TypeOfStress.StressNx || stressCase == TypeOfStress.StressNy || stressCase == TypeOfStress.StressNxy
                    || stressCase == TypeOfStress.StressMx || stressCase == TypeOfStress.StressMy || stressCase == TypeOfStress.StressMxy)
                {
                    int j;
                    double min, max;
                    // Automatic bands are stressStep wide, counted up from minStress. Example:
                    // minStress 0, stressStep 10, nbCurves 3 (nb 4) and maxStress 40 give [0,10],
                    // [10,20], [20,30] and [30,40]. The last band is anchored to maxStress rather
                    // than counted from minStress.
                    if (auto)
                    {
                        for (j = 0; j < nb; j++)
                        {
                            if (j == 0)
                            {
                                min = minStress;
                                max = minStress + stressStep;
                            }
                            else if (j == nb - 1)
                            {
                                min = maxStress - stressStep;
                                max = maxStress;
                            }
                            else
                            {
                                min = minStress + j * stressStep;
                                max = min + stressStep;
                            }
                            if (stress[i] >= min && stress[i] <= max) polys[j].AddRange(poly4P);
                        }
                    }
                    else
                    {
                        // In user mode, band 0 catches values up to userMinStress, the last band
                        // catches values from userMaxStress up, and bands 1..nb-2 step up from
                        // userMinStress. Example: userMin 0, userMax 30, step 10 and nb 5 give
                        // below-0, [0,10], [10,20], [20,30] and above-30.
                        for (j = 0; j < nb; j++)
                        {
                            if (j == 0)
                            {
                                // When the data minimum is not below userMinStress, the lower band
                                // instead spans a fixed width below userMinStress.
                                if (minStress < userMinStress)

                                {
                                    min = minStress;
                                    max = userMinStress;
                                }

                                else
                                {
                                    min = userMinStress - 10000;
                                    max = userMinStress;
                                }
                            }
                            else if (j == nb - 1)
                            {
                                // When the data maximum is below userMaxStress, the upper band
                                // spans a fixed width above userMaxStress; otherwise it runs up to
                                // the data maximum.
                                if (maxStress < userMaxStress)

                                {
                                    min = userMaxStress;
                                    max = userMaxStress + 100000;
                                }

                                else
                                {
                                    min = userMaxStress;
                                    max = maxStress;
                                }
                            }
                            else
                            {
                                min = userMinStress + (j - 1) * stressStep;
                                max = min + stressStep;
                            }

                            if (stress[i] >= min && stress[i] <= max) polys[j].AddRange(poly4P);
                        }
                    }
                }
            }
            pointsNegative = pointsNeg;
            pointsPositive = pointsPos;
            poly = polys;
        }

        /// <summary>
        /// Shows per-fiber stresses of the plotted beam and point for the selected time step. The
        /// dictionary lookup throws if no values are stored for the (beamPlotted,
        /// gaussPointPlotted) pair, and Times needs a valid selection.
        /// </summary>
        private void GenFiberStresses()
        {
            _spFiberStresses.Children.Clear();
            _spFiberStresses.Children.Add(new TextBlock { Text = "BEAM " + beamPlotted + " POINT " + gaussPointPlotted, FontWeight = FontWeights.Regular });
            _spFiberStresses.Children.Add(new TextBlock { Text = "STRESSES σ:", FontWeight = FontWeights.Bold });

            // Runs after the two heading lines, so anything CalculateValues adds to the panel
            // follows them.
            FiberStressesOptions.CalculateValues(ref _spFiberStresses);

            var current = StepsValuesInFibers[Times.SelectedIndex];

            List<double> listOfValues = current.StressesInBeamElems.ValuesInFibers[Tuple.Create(beamPlotted, gaussPointPlotted)];

            GenPaintOnFibers(FiberStressesOptions, curView.VisualFiberStresses, listOfValues);
        }

        /// <summary>
        /// Same steps as GenFiberStresses, with strain values, FiberStrainsOptions and
        /// VisualFiberStrains.
        /// </summary>
        private void GenFiberStrains()
        {
            _spFiberStrains.Children.Clear();
            _spFiberStrains.Children.Add(new TextBlock { Text = "BEAM " + beamPlotted + " POINT " + gaussPointPlotted, FontWeight = FontWeights.Regular });
            _spFiberStrains.Children.Add(new TextBlock { Text = "STRAINS ε:", FontWeight = FontWeights.Bold });

            FiberStrainsOptions.CalculateValues(ref _spFiberStrains);

            var current = StepsValuesInFibers[Times.SelectedIndex];

            List<double> listOfValues = current.StrainsInBeamElems.ValuesInFibers[Tuple.Create(beamPlotted, gaussPointPlotted)];

            GenPaintOnFibers(FiberStrainsOptions, curView.VisualFiberStrains, listOfValues);
        }

        /// <summary>
        /// Same steps as GenFiberStresses, with tangent modulus values, FiberModulusOptions and
        /// VisualFiberModulus.
        /// </summary>
        private void GenFiberModulus()
        {
            _spFiberModulus.Children.Clear();
            _spFiberModulus.Children.Add(new TextBlock { Text = "BEAM " + beamPlotted + " POINT " + gaussPointPlotted, FontWeight = FontWeights.Regular });
            _spFiberModulus.Children.Add(new TextBlock { Text = "TANGENT MODULUS E:", FontWeight = FontWeights.Bold });

            FiberModulusOptions.CalculateValues(ref _spFiberModulus);

            var current = StepsValuesInFibers[Times.SelectedIndex];

            List<double> listOfValues = current.ModulusInBeamElems.ValuesInFibers[Tuple.Create(beamPlotted, gaussPointPlotted)];

            GenPaintOnFibers(FiberModulusOptions, curView.VisualFiberModulus, listOfValues);
        }

        /// <summary>
        /// Rebuilds visual.Content as one coloured mesh piece per band polygon. Only the filled 2D
        /// path draws: for Isolines, or when NDim is not 2, it returns early and leaves the
        /// previous content in place. listOfValues is indexed by solid number, so it needs an entry
        /// for every visible solid index.
        /// </summary>
        private void GenPaintOnFibers(fiberOptions opts, ModelVisual3D visual, List<double> listOfValues)
        {
            // Determination of interval

            double minStress = opts.GetDefaultMin();
            double maxStress = opts.GetDefaultMax();
            double userMinStress = opts.UserMin;
            double userMaxStress = opts.UserMax;
            double stressStep = opts.GetStepValue();
            // Band lists below are sized nb + 1, indices 0..nb.
            int nb = opts.GetNBCurves();
            bool auto = opts.IsAutomatic();
            TypeOfPaint type = opts.GetPaintType();

            //automatic level curve

            Point3D maxi = new Point3D(0, 0, 0);
            Point3D pt1, pt2, pt3, pt4;

            Model3DGroup group = new Model3DGroup();

            if (type == TypeOfPaint.Isolines)
            {
                return;
            }

            else
            {
                // Per band, each entry is one mesh: polysD supplies its positions as keys and
                // polysI its triangle indices. SolidTemperature3D fills both.
                List<Dictionary<Point3D, int>>[] polysD = new List<Dictionary<Point3D, int>>[nb + 1];
                List<List<int>>[] polysI = new List<List<int>>[nb + 1];

                for (int i = 0; i <= nb; i++)
                {
                    polysD[i] = new List<Dictionary<Point3D, int>>();
                    polysI[i] = new List<List<int>>();
                }

                if (NDim == 2) //DIM = 2
                {
                    for (int i = 0; i < NbSolids; i++)
                    {
                        // Hidden solids add nothing to any band.
                        if (!Solids[i].Visible) continue;
                        int n1, n2, n3, n4;
                        pt1 = ListNodes[n1 = Solids[i].Node1]; pt2 = ListNodes[n2 = Solids[i].Node2];
                        pt3 = ListNodes[n3 = Solids[i].Node3];
                        // Every corner gets the same value, listOfValues[i], so each solid is
                        // painted as one uniform value, and mid for quads equals it too.
                        double stress1 = listOfValues[i];
                        double stress2 = listOfValues[i];
                        double stress3 = listOfValues[i];
                        double stress4, mid;

                        // A Node4 of -1 marks a three-node solid, drawn with one call.
                        if ((n4 = Solids[i].Node4) == -1) //TRIANGLE 3 NODES
                        {
                            SolidTemperature3D(pt1, pt2, pt3, stress1, stress2, stress3, nb, minStress, stressStep, auto, userMinStress, polysD, polysI);
                        }

                        else //QUADRANGLE 4 NODES
                        {
                            pt4 = ListNodes[n4];
                            stress4 = listOfValues[i];
                            // A quad is split into four triangles fanning around the corner
                            // average maxi, with mid (the average of the corner values) at that
                            // shared point.
                            maxi.X = (pt1.X + pt2.X + pt3.X + pt4.X) / 4; maxi.Y = (pt1.Y + pt2.Y + pt3.Y + pt4.Y) / 4; maxi.Z = (pt1.Z + pt2.Z + pt3.Z + pt4.Z) / 4;
                            mid = (stress1 + stress2 + stress3 + stress4) / 4;
                            SolidTemperature3D(pt1, pt2, maxi, stress1, stress2, mid, nb, minStress, stressStep, auto, userMinStress, polysD, polysI);
                            SolidTemperature3D(pt2, pt3, maxi, stress2, stress3, mid, nb, minStress, stressStep, auto, userMinStress, polysD, polysI);
                            SolidTemperature3D(pt3, pt4, maxi, stress3, stress4, mid, nb, minStress, stressStep, auto, userMinStress, polysD, polysI);
                            SolidTemperature3D(pt4, pt1, maxi, stress4, stress1, mid, nb, minStress, stressStep, auto, userMinStress, polysD, polysI);
                        }
                    }
                }

                else //DIM = 3
                {
                    return;
                }

                for (int j = 0; j <= nb; j++)
                {

                    int nbpolys = polysD[j].Count;
                    if (nbpolys == 0) continue;

                    for (int i = 0; i < nbpolys; i++)
                    {
                        // Positions are the dictionary keys in enumeration order, and nIndices
                        // addresses them by position. Freezing makes both read-only so WPF can
                        // skip change tracking.
                        Point3DCollection nPoints = new Point3DCollection(polysD[j][i].Keys);
                        nPoints.Freeze();
                        Int32Collection nIndices = new Int32Collection(polysI[j][i]);
                        nIndices.Freeze();
                        // Gray is chosen when the paint type is Gray. In automatic mode the colour
                        // index and count are j+1 of nb+1 (nb 4, j 0 gives 1 of 5); in user mode
                        // they are j of nb−1.
                        DiffuseMaterial iMaterial = new DiffuseMaterial((new SolidColorBrush(Convertor.GenerateColor(type == TypeOfPaint.Gray, auto ? j + 1 : j, auto ? nb + 1 : nb - 1, true))));
                        iMaterial.Freeze();
                        // BackMaterial matches Material so faces show from both sides.
                        group.Children.Add(new GeometryModel3D { Geometry = new MeshGeometry3D { Positions = nPoints, TriangleIndices = nIndices }, Material = iMaterial, BackMaterial = iMaterial });
                    }
                }
                // Assigned even when no band had polygons, which replaces the previous plot with
                // an empty group.
                visual.Content = group;
            }
        }
    }
}
