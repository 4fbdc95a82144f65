/*
 * Picks nodes and elements of a finite element model under the mouse in a WPF 3D viewport and
 * either toggles their labels or writes their data to the results panels. ShowLabelsInElem is the
 * click entry point: it ray-casts into the viewport, tries nodes of the displaced view first, then
 * nodes of the initial view, and falls back to element meshes only if no node was picked. Node
 * picking compares each visible node's projected screen position with the mouse position. Element
 * picking walks the beams, trusses, springs, shells and solids visuals in that order and is driven
 * by the shared WasElemHit and CheckingDispSpy flags.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using Diamond.Common;

namespace Diamond
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Handles a left-only drag or click: toggles the labels of nodes near the pointer or, if
        /// none are found, runs the label callback against the element meshes, then refreshes the
        /// view. The tooltip is closed and emptied on every call, even when the button test fails.
        /// </summary>
        private void ShowLabelsInElem(System.Windows.Input.MouseEventArgs e)
        {
            // Cleared first so the element chain below starts from a clean state; only the
            // hit-test callbacks can set it between here and the reset further down.
            WasElemHit = false;
            curView.VpTooltip.IsOpen = false;
            curView.VpTooltip.Content = null;
            // Acts only when the left button is down and the middle and right buttons are up, so
            // left clicks combined with other buttons do nothing.
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed && e.MiddleButton == System.Windows.Input.MouseButtonState.Released && e.RightButton == System.Windows.Input.MouseButtonState.Released)
            {
                Point pos = e.GetPosition(curView.Vp);
                // This first hit test only finds a 3D mesh point under the pointer. If the pointer
                // is over empty space, no label is toggled, but UpdateAll still runs.
                HitTestResult result = System.Windows.Media.VisualTreeHelper.HitTest(curView.Vp, pos);
                if (result is RayMeshGeometry3DHitTestResult hit)
                {
                    // Builds a new ray that starts at the mesh hit point, moved back along the
                    // transformed look direction by the reported hit distance, and points along
                    // that same direction. All the element tests below reuse this ray.
                    RayHitTestParameters parameters = new RayHitTestParameters(hit.PointHit - Transformations.Transform(Camera.LookDirection) * hit.DistanceToRayOrigin, Transformations.Transform(Camera.LookDirection));
                    // Both lists start empty because the Spy methods append to them and then
                    // toggle every index they hold.
                    List<int> listOfNodesHit = new List<int>();

                    List<int> listOfNodesDispHit = new List<int>();

                    if (BtDispConf.IsChecked.HasValue && BtDispConf.IsChecked.Value)
                    {
                        // A tolerance of 20 is a squared pixel distance, so nodes within about
                        // 4.47 pixels of the pointer count. The true flag makes the call only
                        // toggle labels and skip the results panels.
                        SpyOnDispNodes(ref listOfNodesDispHit, pos, hit, 20, true);
                    }
                    // Initial-view nodes are tried only when no displaced node matched, so a
                    // pointer near both toggles only the displaced ones.
                    if (BtInitialConf.IsChecked.HasValue && BtInitialConf.IsChecked.Value && listOfNodesDispHit.Count == 0)
                    {
                        SpyOnInitNodes(ref listOfNodesHit, pos, hit, 20, true);
                    }

                    // Element labels are considered only when no node at all was picked.
                    if (listOfNodesHit.Count == 0 && listOfNodesDispHit.Count == 0)
                    {
                        if (BtDispConf.IsChecked.HasValue && BtDispConf.IsChecked.Value)
                        {
                            // Set before the displaced element tests and left true while the
                            // displaced chain runs; the initial chain below overwrites it with
                            // false.
                            CheckingDispSpy = true;
                            // Each later test runs only while WasElemHit is still false. This
                            // makes the order beams, trusses, springs, shells, solids a priority
                            // by element type rather than by depth: once one test sets the flag,
                            // the remaining types are skipped even if they are closer.
                            if (!WasElemHit)
                            {
                                System.Windows.Media.VisualTreeHelper.HitTest(curView.VisualBeamsDisplaced, null, new HitTestResultCallback(HitResultLabelValue), parameters);
                            }
                            if (!WasElemHit) 
                            {
                                System.Windows.Media.VisualTreeHelper.HitTest(curView.VisualTrussesDisplaced, null, new HitTestResultCallback(HitResultLabelValue), parameters);
                            }
                            if (!WasElemHit) 
                            {
                                System.Windows.Media.VisualTreeHelper.HitTest(curView.VisualSpringsDisplaced, null, new HitTestResultCallback(HitResultLabelValue), parameters);
                            }
                            if (!WasElemHit)
                            {
                                System.Windows.Media.VisualTreeHelper.HitTest(curView.VisualShellsDisplaced, null, new HitTestResultCallback(HitResultLabelValue), parameters);
                            }
                            if (!WasElemHit)
                            {
                                System.Windows.Media.VisualTreeHelper.HitTest(curView.VisualSolidsDisplaced, null, new HitTestResultCallback(HitResultLabelValue), parameters);
                            }
                        }

                        // When both configurations are checked, this chain runs only if the
                        // displaced chain found nothing, because WasElemHit is carried over rather
                        // than reset.
                        if (BtInitialConf.IsChecked.HasValue && BtInitialConf.IsChecked.Value)
                        {
                            CheckingDispSpy = false;
                            if (!WasElemHit) 
                            {
                                System.Windows.Media.VisualTreeHelper.HitTest(curView.VisualBeams, null, new HitTestResultCallback(HitResultLabelValue), parameters);
                            }
                            if (!WasElemHit) 
                            {
                                System.Windows.Media.VisualTreeHelper.HitTest(curView.VisualTrusses, null, new HitTestResultCallback(HitResultLabelValue), parameters);
                            }
                            if (!WasElemHit) 
                            {
                                System.Windows.Media.VisualTreeHelper.HitTest(curView.VisualSprings, null, new HitTestResultCallback(HitResultLabelValue), parameters);
                            }
                            if (!WasElemHit) 
                            {
                                System.Windows.Media.VisualTreeHelper.HitTest(curView.VisualShells, null, new HitTestResultCallback(HitResultLabelValue), parameters);
                            }
                            if (!WasElemHit) 
                            {
                                System.Windows.Media.VisualTreeHelper.HitTest(curView.VisualSolids, null, new HitTestResultCallback(HitResultLabelValue), parameters);
                            }
                        }
                    }
                }
                // Reset so that a hit found on this click does not block the element tests on the
                // next call.
                WasElemHit = false;
                UpdateAll();
            }
        }
        /// <summary>
        /// Collects the indices of visible nodes whose undeformed position projects within
        /// sqrt(mousePrec) pixels of mousePos and appends them to listOfNodesHit. With
        /// onlyGetListofNodes set, it toggles their label flags. Otherwise it adds each node to
        /// GridNodes and writes its loads, reactions, temperature and warping rows to SpRes.
        /// Entries already in the list are processed too, so callers pass an empty list.
        /// </summary>
        private void SpyOnInitNodes(ref List<int> listOfNodesHit, Point mousePos, RayMeshGeometry3DHitTestResult hit, double mousePrec, bool onlyGetListofNodes = false)
        {
            for (int i = 0; i < NbNodes; i++)
            {
                // Hidden nodes can never be picked.
                if (!NodesVisible[i]) continue;
                Point PointOfNode = curView.Point3DtoPoint2D(curView.Vp, ListNodes[i]);
                // Squared distance test with no square root, inclusive at the boundary. With the
                // mouse at (100,100) and mousePrec 20, a node at (103,102) gives 9+4=13 and
                // matches, (104,102) gives 16+4=20 and matches, and (105,100) gives 25 and is
                // rejected.
                if ((PointOfNode.X - mousePos.X) * (PointOfNode.X - mousePos.X) + (PointOfNode.Y - mousePos.Y) * (PointOfNode.Y - mousePos.Y) <= mousePrec)
                {
                    listOfNodesHit.Add(i);
                }
            }
            // Toggling flips each flag, so clicking the same node twice turns its label back off.
            if (onlyGetListofNodes)
            {
                foreach (int i in listOfNodesHit)
                {
                    LabelsActivatedInNodes[i] = !LabelsActivatedInNodes[i];
                }
            }
            else
            {
                foreach (int i in listOfNodesHit)
                {
                    // Node numbers are shown 1-based, while every array here is indexed 0-based by
                    // i.
                    string node = (i + 1).ToString() ?? "";
                    // Every branch below formats the undeformed ListNodes position as X, Y and Z
                    // separated by two spaces.
                    string coordinates = "";
                    if (NDim == 2)
                    {
                        if (TypeScenario == Scenario.Temperature || TypeScenario == Scenario.OldTemperat || TypeScenario == Scenario.Torsion)
                        {
                            coordinates = this.ListNodes[i].X.ToString() + "  " + this.ListNodes[i].Y.ToString() + "  " + this.ListNodes[i].Z.ToString();
                        }
                        else
                        {
                            coordinates = this.ListNodes[i].X.ToString() + "  " + this.ListNodes[i].Y.ToString() + "  " + this.ListNodes[i].Z.ToString();
                        }
                    }
                    else
                    {
                        coordinates = this.ListNodes[i].X.ToString() + "  " + this.ListNodes[i].Y.ToString() + "  " + this.ListNodes[i].Z.ToString();
                    }

                    // Displaced is false because this row describes the initial configuration.
                    NodeFound nodeFound = new NodeFound()
                    {
                        Node = node,
                        Displaced = false,
                        Coordinates = coordinates
                    };
                    GridNodes.Items.Add(nodeFound);

                    // Each entry maps a load name, trimmed for display, to per-node vectors. Only
                    // names that hold a vector for node i produce a row.
                    if (LoadVectorsNodeload.Count > 0)
                    {
                        foreach (var item in LoadVectorsNodeload)
                        {
                            if (!item.Value.ContainsKey(i))
                                continue;

                            List<double> vectors = item.Value[i];

                            // The vector length selects the labels. Lengths 2 and 4 to 7 map to
                            // force and moment components in a fixed order. Any other length adds
                            // no row.
                            switch (vectors.Count)
                            {
                                case 2:
                                    TextBlock txtSpRow2 = new TextBlock();
                                    txtSpRow2.Text = "Loads node " + (i + 1).ToString() + " : " + item.Key.Trim() + ") : Fx = " + vectors[0].ToString() +
                                        ", Fy = " + vectors[1].ToString();
                                    SpRes.Children.Add(txtSpRow2);
                                    break;

                                // Length 3 is ambiguous, so NDim decides it: in 2D it is read as
                                // Fx, Fy and an in-plane moment M, otherwise as three forces.
                                case 3:
                                    if (NDim == 2)
                                    {
                                        TextBlock txtSpRow3 = new TextBlock();
                                        txtSpRow3.Text = "Loads node " + (i + 1).ToString() + " : " + item.Key.Trim() + ") : Fx = " + vectors[0].ToString() +
                                            ", Fy = " + vectors[1].ToString() + ", M = " + vectors[2].ToString();
                                        SpRes.Children.Add(txtSpRow3);
                                    }
                                    else
                                    {
                                        TextBlock txtSpRow3 = new TextBlock();
                                        txtSpRow3.Text = "Loads node " + (i + 1).ToString() + " : " + item.Key.Trim() + ") : Fx = " + vectors[0].ToString() +
                                            ", Fy = " + vectors[1].ToString() + ", Fz = " + vectors[2].ToString();
                                        SpRes.Children.Add(txtSpRow3);
                                    }
                                    break;

                                case 4:
                                    TextBlock txtSpRow4 = new TextBlock();
                                    txtSpRow4.Text = "Loads node " + (i + 1).ToString() + " : " + item.Key.Trim() + ") : Fx = " + vectors[0].ToString() +
                                        ", Fy = " + vectors[1].ToString() + ", Fz = " + vectors[2].ToString() +
                                        ", Mx = " + vectors[3].ToString();
                                    SpRes.Children.Add(txtSpRow4);
                                    break;

                                case 5:
                                    TextBlock txtSpRow5 = new TextBlock();
                                    txtSpRow5.Text = "Loads node " + (i + 1).ToString() + " : " + item.Key.Trim() + ") : Fx = " + vectors[0].ToString() +
                                        ", Fy = " + vectors[1].ToString() + ", Fz = " + vectors[2].ToString() +
                                        ", Mx = " + vectors[3].ToString() + ", My = " + vectors[4].ToString();
                                    SpRes.Children.Add(txtSpRow5);
                                    break;

                                case 6:
                                    TextBlock txtSpRow6 = new TextBlock();
                                    txtSpRow6.Text = "Loads node " + (i + 1).ToString() + " : " + item.Key.Trim() + ") : Fx = " + vectors[0].ToString() +
                                        ", Fy = " + vectors[1].ToString() + ", Fz = " + vectors[2].ToString() +
                                        ", Mx = " + vectors[3].ToString() + ", My = " + vectors[4].ToString() +
                                        ", Mz = " + vectors[5].ToString();
                                    SpRes.Children.Add(txtSpRow6);
                                    break;

                                // Seven components add a seventh value labelled W after the six
                                // force and moment components.
                                case 7:
                                    TextBlock txtSpRow7 = new TextBlock();
                                    txtSpRow7.Text = "Loads node " + (i + 1).ToString() + " : " + item.Key.Trim() + ") : Fx = " + vectors[0].ToString() +
                                        ", Fy = " + vectors[1].ToString() + ", Fz = " + vectors[2].ToString() +
                                        ", Mx = " + vectors[3].ToString() + ", My = " + vectors[4].ToString() +
                                        ", Mz = " + vectors[5].ToString() + ", W = " + vectors[6].ToString();
                                    SpRes.Children.Add(txtSpRow7);
                                    break;
                            }
                        }
                    }

                    // Reactions are read from the time step currently selected in Times, which
                    // must be a valid index into StepsDisp. Nodes with no reaction entry are
                    // skipped.
                    if (HaveReactions)
                    {
                        List<double> vectors;

                        if (StepsDisp[Times.SelectedIndex].ReactionsFromNode.TryGetValue(i, out vectors))
                        {
                            // Uses the same length-to-label mapping as the loads above, with the
                            // same 2D or 3D reading for length 3.
                            switch (vectors.Count)
                            {
                                case 2:
                                    TextBlock txtSpRow2 = new TextBlock();
                                    txtSpRow2.Text = "Reactions node " + (i + 1).ToString() + " :  Fx = " + vectors[0].ToString() +
                                        ", Fy = " + vectors[1].ToString();
                                    SpRes.Children.Add(txtSpRow2);
                                    break;

                                case 3:
                                    if (NDim == 2)
                                    {
                                        TextBlock txtSpRow3 = new TextBlock();
                                        txtSpRow3.Text = "Reactions node " + (i + 1).ToString() + " :  Fx = " + vectors[0].ToString() + ", Fy = " + vectors[1].ToString() +
                                            ", M = " + vectors[2].ToString();
                                        SpRes.Children.Add(txtSpRow3);
                                    }
                                    else
                                    {
                                        TextBlock txtSpRow3 = new TextBlock();
                                        txtSpRow3.Text = "Reactions node " + (i + 1).ToString() + " :  Fx = " + vectors[0].ToString() + ", Fy = " + vectors[1].ToString() +
                                            ", Fz = " + vectors[2].ToString();
                                        SpRes.Children.Add(txtSpRow3);
                                    }
                                    break;

                                case 4:
                                    TextBlock txtSpRow4 = new TextBlock();
                                    txtSpRow4.Text = "Reactions node " + (i + 1).ToString() + " :  Fx = " + vectors[0].ToString() +
                                        ", Fy = " + vectors[1].ToString() + ", Fz = " + vectors[2].ToString() +
                                        ", Mx = " + vectors[3].ToString();
                                    SpRes.Children.Add(txtSpRow4);
                                    break;

                                case 5:
                                    TextBlock txtSpRow5 = new TextBlock();
                                    txtSpRow5.Text = "Reactions node " + (i + 1).ToString() + " :  Fx = " + vectors[0].ToString() +
                                        ", Fy = " + vectors[1].ToString() + ", Fz = " + vectors[2].ToString() +
                                        ", Mx = " + vectors[3].ToString() + ", My = " + vectors[4].ToString();
                                    SpRes.Children.Add(txtSpRow5);
                                    break;

                                case 6:
                                    TextBlock txtSpRow6 = new TextBlock();
                                    txtSpRow6.Text = "Reactions node " + (i + 1).ToString() + " :  Fx = " + vectors[0].ToString() +
                                        ", Fy = " + vectors[1].ToString() + ", Fz = " + vectors[2].ToString() +
                                        ", Mx = " + vectors[3].ToString() +
                                        ", My = " + vectors[4].ToString() + ", Mz = " + vectors[5].ToString();
                                    SpRes.Children.Add(txtSpRow6);
                                    break;

                                case 7:
                                    TextBlock txtSpRow7 = new TextBlock();
                                    txtSpRow7.Text = "Reactions node " + (i + 1).ToString() + " :  Fx = " + vectors[0].ToString() +
                                        ", Fy = " + vectors[1].ToString() + ", Fz = " + vectors[2].ToString() +
                                        ", Mx = " + vectors[3].ToString() +
                                        ", My = " + vectors[4].ToString() + ", Mz = " + vectors[5].ToString() + ", W = " + vectors[6].ToString();
                                    SpRes.Children.Add(txtSpRow7);
                                    break;
                            }
                        }
                    }

                    // A temperature row is written only for the OldTemperat and Temperature
                    // scenarios. Other scenarios add nothing even when the button is checked.
                    if (TemperatureButton.IsChecked.HasValue && TemperatureButton.IsChecked.Value)
                    {
                        if (TypeScenario == Scenario.OldTemperat)
                        {
                            TextBlock txtSpTemp = new TextBlock();
                            txtSpTemp.Text = "Temperature node " + (i + 1).ToString() + " : " + StepsTempOld[Times.SelectedIndex].Temperatures[i].ToString() + "°C";
                            SpRes.Children.Add(txtSpTemp);
                        }
                        else if (TypeScenario == Scenario.Temperature)
                        {
                            // A single-section model reads StepsTemp directly. Otherwise the
                            // temperature comes from the section chosen in SectionsSelection at
                            // the selected time step.
                            if (NumberSections == NumberSections.Single)
                            {
                                TextBlock txtSpTemp = new TextBlock();
                                txtSpTemp.Text = "Temperature node " + (i + 1).ToString() + " : " + StepsTemp[Times.SelectedIndex].Temperatures[i].ToString() + "°C";
                                SpRes.Children.Add(txtSpTemp);
                            }
                            else
                            {
                                TextBlock txtSpTemp = new TextBlock();
                                txtSpTemp.Text = "Temperature node " + (i + 1).ToString() + " : " + SecsTemp[SectionsSelection.SelectedIndex].StepTemps[Times.SelectedIndex].Temperatures[i].ToString() + "°C";
                                SpRes.Children.Add(txtSpTemp);
                            }
                        }
                    }
                    // Warpings is indexed by node, so it must hold an entry for every node that
                    // can be picked.
                    if (WarpingButton.IsChecked.HasValue && WarpingButton.IsChecked.Value)
                    {
                        TextBlock txtSpWarp = new TextBlock();
                        txtSpWarp.Text = "Warping : node " + (i + 1).ToString() + " : " + Warpings[i].ToString();
                        SpRes.Children.Add(txtSpWarp);
                    }
                }
            }
        }
        /// <summary>
        /// Same picking and reporting as SpyOnInitNodes, but it matches each node at its displaced
        /// position for the selected time step and reports displacements instead of loads. The
        /// GridNodes rows are marked Displaced.
        /// </summary>
        private void SpyOnDispNodes(ref List<int> listOfNodesHit, Point mousePos, RayMeshGeometry3DHitTestResult hit, double mousePrec, bool onlyGetListofNodes = false)
        {
            // The step is read once before the loop, so every node is tested against the same time
            // step. Times.SelectedIndex must be a valid index into StepsDisp.
            StepDisp stepDisp = this.StepsDisp[Times.SelectedIndex];
            // An empty scale box falls back to a factor of 1, meaning true-size displacements.
            double scale = UadScale.Value ?? 1;
            for (int i = 0; i < NbNodes; i++)
            {
                if (!NodesVisible[i]) continue;
                Vector3D nodalDispVector = new Vector3D(stepDisp.Displacements[i].Displacement1, stepDisp.Displacements[i].Displacement2, stepDisp.Displacements[i].Displacement3);
                // The node is projected at its undeformed position plus the scaled displacement.
                // For example, a node at (1,0,0) with displacement (0.01,0,0) and scale 100 is
                // tested at (2,0,0).
                Point PointOfNode = curView.Point3DtoPoint2D(curView.Vp, ListNodes[i] + nodalDispVector * scale);
                // Uses the same inclusive squared-pixel tolerance as the initial-node search.
                if ((PointOfNode.X - mousePos.X) * (PointOfNode.X - mousePos.X) + (PointOfNode.Y - mousePos.Y) * (PointOfNode.Y - mousePos.Y) <= mousePrec)
                {
                    listOfNodesHit.Add(i);
                }
            }
            if (onlyGetListofNodes)
            {
                foreach (int i in listOfNodesHit)
                {
                    LabelsActivatedInNodes[i] = !LabelsActivatedInNodes[i];
                }
            }
            else
            {
                // Rows are built from the undeformed ListNodes coordinates, not the displaced
                // position used for picking.
                foreach (int i in listOfNodesHit)
                {
                    string node = (i + 1).ToString() ?? "";
                    string coordinates = "";
                    if (NDim == 2)
                    {
                        if (TypeScenario == Scenario.Temperature || TypeScenario == Scenario.OldTemperat || TypeScenario == Scenario.Torsion)
                        {
                            coordinates = this.ListNodes[i].X.ToString() + "  " + this.ListNodes[i].Y.ToString() + "  " + this.ListNodes[i].Z.ToString();
                        }
                        else
                        {
                            coordinates = this.ListNodes[i].X.ToString() + "  " + this.ListNodes[i].Y.ToString() + "  " + this.ListNodes[i].Z.ToString();
                        }
                    }
                    else
                    {
                        coordinates = this.ListNodes[i].X.ToString() + "  " + this.ListNodes[i].Y.ToString() + "  " + this.ListNodes[i].Z.ToString();
                    }

                    // Displaced is true so the grid row can be told apart from rows added by the
                    // initial-node search.
                    NodeFound nodeFound = new NodeFound()
                    {
                        Node = node,
                        Displaced = true,
                        Coordinates = coordinates
                    };
                    GridNodes.Items.Add(nodeFound);

                    // Displacement types 2, 3, 6 and 7 all print the first three displacement
                    // components. Any other type adds no displacement row.
                    switch (stepDisp.Displacements[i].TypeOfDisplacement)
                    {
                        case 2:
                            TextBlock txtSpRow0 = new TextBlock();
                            txtSpRow0.Text = "Displacements node " + (i + 1).ToString() + " : " + stepDisp.Displacements[i].Displacement1.ToString() + "  " + stepDisp.Displacements[i].Displacement2.ToString() + "  " + stepDisp.Displacements[i].Displacement3.ToString();
                            SpRes.Children.Add(txtSpRow0);
                            break;

                        case 3:
                        case 6:
                        case 7:
                            TextBlock txtSpRow1 = new TextBlock();
                            txtSpRow1.Text = "Displacements node " + (i + 1).ToString() + " : " + stepDisp.Displacements[i].Displacement1.ToString() + "  " + stepDisp.Displacements[i].Displacement2.ToString() + "  " + stepDisp.Displacements[i].Displacement3.ToString();
                            SpRes.Children.Add(txtSpRow1);
                            break;
                    }
                }
            }
        }


        /// <summary>
        /// Ray-casts the initial-configuration element visuals with the HitResult callback,
        /// stopping as soon as WasElemHit is set. It does not reset WasElemHit itself, so if the
        /// flag is already true on entry, no test runs.
        /// </summary>
        private void SpyOnInitElements(RayMeshGeometry3DHitTestResult hit)
        {
            // Same ray as in ShowLabelsInElem: back from the mesh hit point along the transformed
            // look direction by the hit distance, then cast along that direction.
            RayHitTestParameters parameters = new RayHitTestParameters(hit.PointHit - Transformations.Transform(Camera.LookDirection) * hit.DistanceToRayOrigin, Transformations.Transform(Camera.LookDirection));
            // Marks the initial configuration as the one being tested. The flag keeps this value
            // after the method returns.
            CheckingDispSpy = false;
            // Order sets priority by element type: beams first, solids last, each test skipped
            // once a hit has set the flag.
            if (!WasElemHit)
            {
                System.Windows.Media.VisualTreeHelper.HitTest(curView.VisualBeams, null, new HitTestResultCallback(HitResult), parameters);
            }
            if (!WasElemHit)
            {
                System.Windows.Media.VisualTreeHelper.HitTest(curView.VisualTrusses, null, new HitTestResultCallback(HitResult), parameters);
            }
            if (!WasElemHit)
            {
                System.Windows.Media.VisualTreeHelper.HitTest(curView.VisualSprings, null, new HitTestResultCallback(HitResult), parameters);
            }
            if (!WasElemHit)
            {
                System.Windows.Media.VisualTreeHelper.HitTest(curView.VisualShells, null, new HitTestResultCallback(HitResult), parameters);
            }
            if (!WasElemHit)
            {
                System.Windows.Media.VisualTreeHelper.HitTest(curView.VisualSolids, null, new HitTestResultCallback(HitResult), parameters);
            }
        }

        /// <summary>
        /// Counterpart of SpyOnInitElements for the displaced visuals. It leaves CheckingDispSpy
        /// true on return and also relies on the caller to clear WasElemHit beforehand.
        /// </summary>
        private void SpyOnDispElements(RayMeshGeometry3DHitTestResult hit)
        {
            RayHitTestParameters parameters = new RayHitTestParameters(hit.PointHit - Transformations.Transform(Camera.LookDirection) * hit.DistanceToRayOrigin, Transformations.Transform(Camera.LookDirection));
            CheckingDispSpy = true;
            // Tests the displaced element visuals in the same beams-to-solids priority, stopping
            // at the first type whose test sets WasElemHit.
            if (!WasElemHit)
            {
                System.Windows.Media.VisualTreeHelper.HitTest(curView.VisualBeamsDisplaced, null, new HitTestResultCallback(HitResult), parameters);
            }
            if (!WasElemHit)
            {
                System.Windows.Media.VisualTreeHelper.HitTest(curView.VisualTrussesDisplaced, null, new HitTestResultCallback(HitResult), parameters);
            }
            if (!WasElemHit)
            {
                System.Windows.Media.VisualTreeHelper.HitTest(curView.VisualSpringsDisplaced, null, new HitTestResultCallback(HitResult), parameters);
            }
            if (!WasElemHit)
            {
                System.Windows.Media.VisualTreeHelper.HitTest(curView.VisualShellsDisplaced, null, new HitTestResultCallback(HitResult), parameters);
            }
            if (!WasElemHit)
            {
                System.Windows.Media.VisualTreeHelper.HitTest(curView.VisualSolidsDisplaced, null, new HitTestResultCallback(HitResult), parameters);
            }
        }
    }
}
