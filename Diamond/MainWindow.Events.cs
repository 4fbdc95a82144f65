/*
 * Handles the main window's menu, toolbar and selection-panel events; most handlers return at once
 * unless the form is active and, for result handlers, a scenario is loaded. Result and label
 * handlers change shared state, such as the shell stress plot type, per-item label flags and
 * display switches, and then redraw through UpdateAll or a dedicated update call. View handlers
 * resize the viewport grid between one, two and four panes, set camera rotations on the shared Rot
 * or Track transforms, and zoom to BoundTotal. A pane-count change only raises IsNewNbViews, and
 * the grid's next layout update does the zoom and save for each view. The selection panel fills
 * the Added and NotAdded lists from the collections for each type, and the confirm buttons select
 * entries by the number after the first space.
 */
using Diamond.Common;
using HelixToolkit.Wpf;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Windows.Threading;
using Size = System.Windows.Size;
using MessageBox = System.Windows.MessageBox;
using Quaternion = System.Windows.Media.Media3D.Quaternion;

namespace Diamond
{
    public partial class MainWindow
    {
        #region Events
        /// <summary>
        /// Sets the plot type to None but still passes the max-tension type and the button's
        /// IsChecked, which is false after unchecking, so UpdateShellNGSSD receives both which plot
        /// changed and its new state.
        /// </summary>
        private void NGSSDRebarsSEMaxButtonMenu_Unchecked(object sender, RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None) return;
            TypeNGSSD = TypeOfNGSSD.None;
            StoreStringShellNGSSD("Generating Visual for Max Tension Shell Rebars Stresses");
            UpdateShellNGSSD(_legendNGSE, "Generating Visual for Max Tension Shell Rebars Stresses", NGSSDRebarsSEMaxButtonMenu.IsChecked, TypeOfNGSSD.RebarsSEMax);
        }

        /// <summary>
        /// Turns painted results on and unchecks the other paintable options before recording
        /// RebarsSEMin as the active type; the same message goes to StoreStringShellNGSSD and
        /// UpdateShellNGSSD.
        /// </summary>
        private void NGSSDRebarsSEMinButtonMenu_Checked(object sender, RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None) return;
            PlottingPaintableResults = true;
            UncheckAllPaintablesExcept(sender);
            TypeNGSSD = TypeOfNGSSD.RebarsSEMin;
            StoreStringShellNGSSD("Generating Visual for Max Compression Shell Rebars Stresses");
            UpdateShellNGSSD(_legendNGSE, "Generating Visual for Max Compression Shell Rebars Stresses", NGSSDRebarsSEMinButtonMenu.IsChecked, TypeOfNGSSD.RebarsSEMin);
        }

        /// <summary>
        /// Unchecking the minimum plot resets the type to None and passes RebarsSEMin with the
        /// now-false IsChecked, in the same way as the maximum handler.
        /// </summary>
        private void NGSSDRebarsSEMinButtonMenu_Unchecked(object sender, RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None) return;
            TypeNGSSD = TypeOfNGSSD.None;
            StoreStringShellNGSSD("Generating Visual for Max Compression Shell Rebars Stresses");
            UpdateShellNGSSD(_legendNGSE, "Generating Visual for Max Compression Shell Rebars Stresses", NGSSDRebarsSEMinButtonMenu.IsChecked, TypeOfNGSSD.RebarsSEMin);
        }

        private void AddValues_Click(object sender, RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None) return;
            // A null IsChecked leaves LabelsSelectionMode at its previous value.
            if (AddValues.IsChecked != null)
                LabelsSelectionMode = AddValues.IsChecked.Value;
        }

        private void AddAllNodesValues_Click(object sender, RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None) return;
            // Flags are written for indices 0 to node count minus 1, and one UpdateAll after the
            // loop redraws every label at once.
            for (var i = 0; i < ListNodes.Count(); i++)
            {
                LabelsActivatedInNodes[i] = true;
            }
            UpdateAll();
        }

        private void AddAllElemsValues_Click(object sender, RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None) return;
            // Each element family is flagged by position from 0 to its own count minus 1, for
            // example NbBeams = 3 sets keys 0, 1 and 2 of LabelsActivatedInBeams.
            for (var i = 0; i < NbBeams; i++)
            {
                LabelsActivatedInBeams[i] = true;
            }
            for (var i = 0; i < NbShells; i++)
            {
                LabelsActivatedInShells[i] = true;
            }
            for (var i = 0; i < NbTrusses; i++)
            {
                LabelsActivatedInTrusses[i] = true;
            }
            for (var i = 0; i < NbSprings; i++)
            {
                LabelsActivatedInSprings[i] = true;
            }
            UpdateAll();
        }

        private void RemoveAllValues_Click(object sender, RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None) return;
            // The keys are copied into a list first, so the loop can write to the collection
            // without enumerating its live key set at the same time. Every existing key is
            // cleared, including any beyond the current counts.
            var tempKeys = new List<int>(LabelsActivatedInBeams.Keys);
            foreach (var key in tempKeys)
            {
                LabelsActivatedInBeams[key] = false;
            }
            tempKeys = new List<int>(LabelsActivatedInTrusses.Keys);
            foreach (var key in tempKeys)
            {
                LabelsActivatedInTrusses[key] = false;
            }
            tempKeys = new List<int>(LabelsActivatedInSprings.Keys);
            foreach (var key in tempKeys)
            {
                LabelsActivatedInSprings[key] = false;
            }
            tempKeys = new List<int>(LabelsActivatedInShells.Keys);
            foreach (var key in tempKeys)
            {
                LabelsActivatedInShells[key] = false;
            }
            tempKeys = new List<int>(LabelsActivatedInNodes.Keys);
            foreach (var key in tempKeys)
            {
                LabelsActivatedInNodes[key] = false;
            }
            UpdateAll();
        }

        private void chDisp_CheckedChanged(object sender, RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None) return;
            // Only mechanical results redraw when this box toggles; other scenarios ignore the
            // change.
            if (TypeScenario != Scenario.Mechanical) return;
            UpdateAll();
        }

        private void chartsButton_Click(object sender, RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None) return;
            // Torsion results have no charts, so the button does nothing there.
            if (TypeScenario == Scenario.None || TypeScenario == Scenario.Torsion)
                return;

            // The chart window opens without blocking and receives this window as its owner
            // argument.
            var formChart = new Charts(this);
            formChart.Show();
        }

        private void hyLoadsButton_Click(object sender, RoutedEventArgs e)
        {
            if (TypeScenario == Scenario.None || !formActive) return;
            // A null IsChecked counts as off.
            HyLoads = HyLoadsButton.IsChecked != null && HyLoadsButton.IsChecked.Value;
            UpdateHyLoads();
        }

        private void switchDisp_Click(object sender, RoutedEventArgs e)
        {
            if (!formActive || TypeScenario == Scenario.None) return;
            // Removing both legends first guarantees that exactly one of them is in the panel
            // afterwards, whatever the earlier state was.
            if (LegendModelItemsPlotted.Children.Contains(_legendResultsNotDispPlot))
                LegendModelItemsPlotted.Children.Remove(_legendResultsNotDispPlot);
            if (LegendModelItemsPlotted.Children.Contains(_legendResultstDispPlot))
                LegendModelItemsPlotted.Children.Remove(_legendResultstDispPlot);

            // The switch state chooses which legend is shown and which node positions UpdateAll
            // draws.
            NodesSwitched = SwitchDisp.IsChecked != null && SwitchDisp.IsChecked.Value;

            if (NodesSwitched)
            {
                if (!LegendModelItemsPlotted.Children.Contains(_legendResultstDispPlot))
                    LegendModelItemsPlotted.Children.Add(_legendResultstDispPlot);
            }
            else
            {
                if (!LegendModelItemsPlotted.Children.Contains(_legendResultsNotDispPlot))
                    LegendModelItemsPlotted.Children.Add(_legendResultsNotDispPlot);
            }

            UpdateAll();
        }

        private void optionsMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (!formActive) return;
            var formOptions = new frmOptions(this);
            // ShowDialog blocks until the options form closes, so the UpdateAll that follows
            // applies whatever changed in it.
            formOptions.ShowDialog();

            UpdateAll();
        }

        private void WindowMenu_Click(object sender, RoutedEventArgs e)
        {
            if (!formActive) return;
            var menu = sender as MenuItem;
            if (menu == null) return;
            // This window is hidden before the search; if no session window's title matches the
            // header, no window is left shown.
            Hide();
            var j = 0;
            foreach (var item in Session.Windows)
            {
                // Title.Equals takes the header as an object, so it matches only when the header
                // is a string with the same text.
                if (item.Title.Equals(menu.Header))
                {
                    Session.Windows[j].Show();
                }
                j++;
            }
        }

        private void aboutNewMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (!formActive) return;
            var formAbout = new FrmAbout();
            formAbout.ShowDialog(this);
        }

        private void nbView_Changed(object sender, SelectionChangedEventArgs e)
        {
            if (!IsWindowLoaded) return;
            int lTotNbViews;
            var cbItem = (ComboBoxItem)nbViews.SelectedItem;
            // The new pane count is read from the chosen combo item's text, while TotNbViews still
            // holds the layout that is shown now.
            lTotNbViews = Convert.ToInt32(cbItem.Content.ToString());

            // From four panes, the grid keeps full star sizes only for the cells that the new
            // layout needs; a zero-star row or column takes no space.
            if (TotNbViews == 4)
            {
                IsNewNbViews = true;
                switch (lTotNbViews)
                {
                    case 1:
                        // One pane shows only the current view's cell: view 1 is column 0 row 1,
                        // view 2 column 0 row 0, view 3 column 1 row 1, and view 4 column 1 row 0.
                        switch (curViewIdx)
                        {
                            case 1:
                                DiamondViewport0.ColumnDefinitions[0].Width = new GridLength(1, GridUnitType.Star);
                                DiamondViewport0.ColumnDefinitions[1].Width = new GridLength(0, GridUnitType.Star);
                                DiamondViewport0.RowDefinitions[0].Height = new GridLength(0, GridUnitType.Star);
                                DiamondViewport0.RowDefinitions[1].Height = new GridLength(1, GridUnitType.Star);
                                break;
                            case 2:
                                DiamondViewport0.ColumnDefinitions[0].Width = new GridLength(1, GridUnitType.Star);
                                DiamondViewport0.ColumnDefinitions[1].Width = new GridLength(0, GridUnitType.Star);
                                DiamondViewport0.RowDefinitions[0].Height = new GridLength(1, GridUnitType.Star);
                                DiamondViewport0.RowDefinitions[1].Height = new GridLength(0, GridUnitType.Star);
                                break;
                            case 3:
                                DiamondViewport0.ColumnDefinitions[0].Width = new GridLength(0, GridUnitType.Star);
                                DiamondViewport0.ColumnDefinitions[1].Width = new GridLength(1, GridUnitType.Star);
                                DiamondViewport0.RowDefinitions[0].Height = new GridLength(0, GridUnitType.Star);
                                DiamondViewport0.RowDefinitions[1].Height = new GridLength(1, GridUnitType.Star);
                                break;
                            case 4:
                                DiamondViewport0.ColumnDefinitions[0].Width = new GridLength(0, GridUnitType.Star);
                                DiamondViewport0.ColumnDefinitions[1].Width = new GridLength(1, GridUnitType.Star);
                                DiamondViewport0.RowDefinitions[0].Height = new GridLength(1, GridUnitType.Star);
                                DiamondViewport0.RowDefinitions[1].Height = new GridLength(0, GridUnitType.Star);
                                break;
                        }
                        // Look-direction controls are enabled only when a single pane is left.
                        LookDirs.IsEnabled = true;
                        break;
                    case 2:
                        // Two panes keep both columns and only the row that holds the current
                        // view: views 1 and 3 keep row 1, views 2 and 4 keep row 0.
                        switch (curViewIdx)
                        {
                            case 1:
                            case 3:
                                DiamondViewport0.ColumnDefinitions[0].Width = new GridLength(1, GridUnitType.Star);
                                DiamondViewport0.ColumnDefinitions[1].Width = new GridLength(1, GridUnitType.Star);
                                DiamondViewport0.RowDefinitions[0].Height = new GridLength(0, GridUnitType.Star);
                                DiamondViewport0.RowDefinitions[1].Height = new GridLength(1, GridUnitType.Star);
                                break;
                            case 2:
                            case 4:
                                DiamondViewport0.ColumnDefinitions[0].Width = new GridLength(1, GridUnitType.Star);
                                DiamondViewport0.ColumnDefinitions[1].Width = new GridLength(1, GridUnitType.Star);
                                DiamondViewport0.RowDefinitions[0].Height = new GridLength(1, GridUnitType.Star);
                                DiamondViewport0.RowDefinitions[1].Height = new GridLength(0, GridUnitType.Star);
                                break;
                        }
                        LookDirs.IsEnabled = false;
                        break;
                    case 4:
                        // Four panes give every row and column an equal star share.
                        DiamondViewport0.ColumnDefinitions[0].Width = new GridLength(1, GridUnitType.Star);
                        DiamondViewport0.ColumnDefinitions[1].Width = new GridLength(1, GridUnitType.Star);
                        DiamondViewport0.RowDefinitions[0].Height = new GridLength(1, GridUnitType.Star);
                        DiamondViewport0.RowDefinitions[1].Height = new GridLength(1, GridUnitType.Star);
                        LookDirs.IsEnabled = false;
                        break;
                }
            }
            else if (TotNbViews == 1)
            {
                // From one pane, the grid is reset to the top-left cell only, whatever count was
                // chosen.
                IsNewNbViews = true;
                DiamondViewport0.ColumnDefinitions[0].Width = new GridLength(1, GridUnitType.Star);
                DiamondViewport0.ColumnDefinitions[1].Width = new GridLength(0, GridUnitType.Star);
                DiamondViewport0.RowDefinitions[0].Height = new GridLength(1, GridUnitType.Star);
                DiamondViewport0.RowDefinitions[1].Height = new GridLength(0, GridUnitType.Star);
            }
            var cw = 0.0;
            var ch = 0.0;
            // The coordinate overlay shrinks as panes multiply: 200 for one, 170 for two, 140 for
            // four; any other count leaves both sizes at 0.
            switch (lTotNbViews)
            {
                case 1:
                    cw = 200.0;
                    ch = 200.0;
                    break;
                case 2:
                    cw = 170.0;
                    ch = 170.0;
                    break;
                case 4:
                    cw = 140.0;
                    ch = 140.0;
                    break;
            }
            // Only the first TotNbViews children of the grid are resized, and each is cast to
            // myVp.
            for (var i = 0; i < TotNbViews; i++)
            {
                var vp = (myVp)DiamondViewport0.Children[i];
                vp.CoordBorder.Height = ch;
                vp.CoordBorder.Width = cw;
            }
        }
        
        /// <summary>
        /// This handler fires on every layout pass but works only after a pane-count change, once
        /// the grid has applied its new sizes, so zooming measures each viewport at its final size.
        /// </summary>
        private void grid_LayoutUpdated(object sender, EventArgs e)
        {
            if (!IsNewNbViews) return;
            // The flag is cleared before any work, so the layout passes caused by the following
            // view changes return at once.
            IsNewNbViews = false;
            if (TotNbViews > 1)
            {
                // With several panes, each view in turn is made current, labelled with its
                // coordinate text, zoomed to the model bounds and saved under its 1-based index.
                for (var i = 0; i < TotNbViews; i++)
                {
                    SetView(i + 1);
                    addCoordsText(i);
                    MyZoomExtents(curView.Vp, BoundTotal);
                    SaveView(i + 1);
                }
            }
            // The current view is restored last; addCoordsText takes a 0-based index, hence
            // curViewIdx minus 1.
            SetView(curViewIdx);
            addCoordsText(curViewIdx - 1);
            MyZoomExtents(curView.Vp, BoundTotal);
        }

        /// <summary>
        /// Turns the Track rotation so that the direction from the entered position toward the
        /// origin lines up with the fixed front vector (0, 0, -1).
        /// </summary>
        private void applyViewpoint_Click(object sender, RoutedEventArgs e)
        {
            if (!formActive || !IsInitialized) return;
            var Front = new Vector3D(0, 0, -1);
            Front.Normalize();
            // Unary minus binds before ??, so an empty field becomes 0. For position (1, 0, 0),
            // View is (-1, 0, 0), the axis is (0, -1, 0) and the angle is 90 degrees.
            var View = new Vector3D(-XPos.Value ?? 0, -YPos.Value ?? 0, -ZPos.Value ?? 0);
            View.Normalize();
            var newAxis = Vector3D.CrossProduct(View, Front);
            var newAngle = Vector3D.AngleBetween(View, Front);
            // A zero cross product means View is parallel to Front: an angle over 90 means they
            // point in opposite directions, for example position (0, 0, -5), and needs a half turn
            // about Y; otherwise no rotation is needed.
            if (newAxis == new Vector3D(0, 0, 0))
            {
                Track.Rotation.Quaternion = newAngle > 90 ? new Quaternion(new Vector3D(0, 1, 0), 180) : new Quaternion();
            }
            else
            {
                // The rotation uses the negated angle about View × Front; zoom and axis refresh
                // happen only in this branch.
                Track.Rotation.Quaternion = new Quaternion(newAxis, -newAngle);
                MyZoomExtents(curView.Vp, BoundTotal);
                UpdateGlobalAxes();
            }
        }

        /// <summary>
        /// The front preset sets Rot to a 90-degree turn about Z combined with a 90-degree turn
        /// about X, then refits the model and refreshes the axis marker.
        /// </summary>
        private void frontButton_Click(object sender, RoutedEventArgs e)
        {
            if (!formActive) return;
            ((QuaternionRotation3D)Rot.Rotation).Quaternion = new Quaternion(new Vector3D(0, 0, 1), 90) * new Quaternion(new Vector3D(1, 0, 0), 90);
            MyZoomExtents(curView.Vp, BoundTotal);
            UpdateGlobalAxes();
        }

        /// <summary>
        /// The isometric preset combines 135 degrees about Z with atan(√2), about 54.74 degrees
        /// once converted from radians, about X.
        /// </summary>
        private void isoButton_Click(object sender, RoutedEventArgs e)
        {
            if (!formActive) return;
            ((QuaternionRotation3D)Rot.Rotation).Quaternion = new Quaternion(new Vector3D(0, 0, 1), 135) * new Quaternion(new Vector3D(1, 0, 0), Math.Atan(Math.Sqrt(2)) * 180 / Math.PI);
            MyZoomExtents(curView.Vp, BoundTotal);
            UpdateGlobalAxes();
        }

        /// <summary>
        /// The side preset is a single 90-degree turn about X.
        /// </summary>
        private void sideButton_Click(object sender, RoutedEventArgs e)
        {
            if (!formActive) return;
            ((QuaternionRotation3D)Rot.Rotation).Quaternion = new Quaternion(new Vector3D(1, 0, 0), 90);
            MyZoomExtents(curView.Vp, BoundTotal);
            UpdateGlobalAxes();
        }

        /// <summary>
        /// The top preset is the identity quaternion, so the model is shown in its own coordinates.
        /// </summary>
        private void topButton_Click(object sender, RoutedEventArgs e)
        {
            if (!formActive) return;
            ((QuaternionRotation3D)Rot.Rotation).Quaternion = new Quaternion();
            MyZoomExtents(curView.Vp, BoundTotal);
            UpdateGlobalAxes();
        }

        /// <summary>
        /// The left buttons pass +1 and the right buttons pass -1 to MakeRotation about the same
        /// axis.
        /// </summary>
        private void leftX_Click(object sender, RoutedEventArgs e)
        {
            if (!formActive) return;
            MakeRotation(new Vector3D(1, 0, 0), 1);
        }

        private void leftY_Click(object sender, RoutedEventArgs e)
        {
            if (!formActive) return;
            MakeRotation(new Vector3D(0, 1, 0), 1);
        }

        private void leftZ_Click(object sender, RoutedEventArgs e)
        {
            if (!formActive) return;
            MakeRotation(new Vector3D(0, 0, 1), 1);
        }

        private void rightX_Click(object sender, RoutedEventArgs e)
        {
            if (!formActive) return;
            MakeRotation(new Vector3D(1, 0, 0), -1);
        }

        private void rightY_Click(object sender, RoutedEventArgs e)
        {
            MakeRotation(new Vector3D(0, 1, 0), -1);
        }

        private void rightZ_Click(object sender, RoutedEventArgs e)
        {
            MakeRotation(new Vector3D(0, 0, 1), -1);
        }

        /// <summary>
        /// When checked, Track stops sharing Rot: it gets a new quaternion with the same axis and
        /// angle, and the viewport gets new scale and translate objects, which makes these separate
        /// from Rot, Scale and Trans.
        /// </summary>
        private void delayedRedraw_Checked(object sender, RoutedEventArgs e)
        {
            if (!formActive) return;
            Track.Rotation = new QuaternionRotation3D(new Quaternion(((QuaternionRotation3D)Rot.Rotation).Quaternion.Axis, ((QuaternionRotation3D)Rot.Rotation).Quaternion.Angle));
            Track.Transform = new RotateTransform3D(Track.Rotation);
            // The scale is uniform, with ScaleX used for all three axes.
            curView.DiamondViewport.scale = new ScaleTransform3D(Scale.ScaleX, Scale.ScaleX, Scale.ScaleX);
            curView.DiamondViewport.translate = new TranslateTransform3D(Trans.OffsetX, Trans.OffsetY, Trans.OffsetZ);
            // A new one-second timer drives transDelayed_Tick while delayed redraw stays checked.
            TransDelayedTimer = new DispatcherTimer();
            TransDelayedTimer.Tick += transDelayed_Tick;
            TransDelayedTimer.Interval = new TimeSpan(0, 0, 1);
            TransDelayedTimer.Start();
        }

        /// <summary>
        /// Stops the timer and points Track and the viewport back at the shared Rot, Scale and
        /// Trans objects, so later changes to those apply directly again.
        /// </summary>
        private void delayedRedraw_Unchecked(object sender, RoutedEventArgs e)
        {
            if (!formActive) return;
            TransDelayedTimer?.Stop();
            Track.Rotation = (QuaternionRotation3D)Rot.Rotation;
            Track.Transform = Rot;
            curView.DiamondViewport.scale = Scale;
            curView.DiamondViewport.translate = Trans;
        }

        private void zoom_Click(object sender, RoutedEventArgs e)
        {
            if (!formActive) return;
            // Refits the current viewport to the whole model's bounds, then redraws the axis
            // marker for the new framing.
            MyZoomExtents(curView.Vp, BoundTotal);
            UpdateGlobalAxes();
        }

        // Update Elems Selection Values
        private void typeOfElem_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!formActive) return;
            // Both lists are rebuilt from scratch each time the category changes, so earlier
            // selections are lost.
            Added.Items.Clear();
            NotAdded.Items.Clear();

            // The number-search and advanced-selection controls start visible and are hidden below
            // for categories whose entries are plain names with no number to search.
            SelectAddedByTxt.Visibility = SelectNotAddedByTxt.Visibility = AdvancedSelection.Visibility = Visibility.Visible;

            switch ((string)TypeOfElem.SelectedItem)
            {
                case "Nodes":
                    // Node labels are 1-based, so index 0 is shown as "Node 1".
                    foreach (var idx in NodesAdded) Added.Items.Add("Node " + (idx + 1));
                    foreach (var idx in NodesNotAdded) NotAdded.Items.Add("Node " + (idx + 1));
                    break;
                case "Beam Elements":
                    // Element labels use each element's Etiquette instead of its index.
                    foreach (var idx in BeamsAdded) Added.Items.Add("Beam " + Beams[idx].Etiquette);
                    foreach (var idx in BeamsNotAdded) NotAdded.Items.Add("Beam " + Beams[idx].Etiquette);
                    break;
                case "Shell Elements":
                    foreach (var idx in ShellsAdded) Added.Items.Add("Shell " + Shells[idx].Etiquette);
                    foreach (var idx in ShellsNotAdded) NotAdded.Items.Add("Shell " + Shells[idx].Etiquette);
                    break;
                case "Spring Elements":
                    foreach (var idx in SpringsAdded) Added.Items.Add("Spring " + Springs[idx].Etiquette);
                    foreach (var idx in SpringsNotAdded) NotAdded.Items.Add("Spring " + Springs[idx].Etiquette);
                    break;
                case "Truss Elements":
                    foreach (var idx in TrussesAdded) Added.Items.Add("Truss " + Trusses[idx].Etiquette);
                    foreach (var idx in TrussesNotAdded) NotAdded.Items.Add("Truss " + Trusses[idx].Etiquette);
                    break;
                case "Solid Elements":
                    foreach (var idx in SolidsAdded) Added.Items.Add("Solid " + Solids[idx].Etiquette);
                    foreach (var idx in SolidsNotAdded) NotAdded.Items.Add("Solid " + Solids[idx].Etiquette);
                    break;
                case "Beam Geometric Properties":
                    // Property and material lists hold names alone, not "Prefix number" labels.
                    foreach (var name in BeamGeoPropAdded) Added.Items.Add(name);
                    foreach (var name in BeamGeoPropNotAdded) NotAdded.Items.Add(name);
                    SelectAddedByTxt.Visibility = SelectNotAddedByTxt.Visibility = AdvancedSelection.Visibility = Visibility.Collapsed;
                    break;
                case "Truss Geometric Properties":
                    foreach (var name in TrussGeoPropAdded) Added.Items.Add(name);
                    foreach (var name in TrussGeoPropNotAdded) NotAdded.Items.Add(name);
                    SelectAddedByTxt.Visibility = SelectNotAddedByTxt.Visibility = AdvancedSelection.Visibility = Visibility.Collapsed;
                    break;
                case "Shell Geometric Properties":
                    foreach (var name in ShellGeoPropAdded) Added.Items.Add(name);
                    foreach (var name in ShellGeoPropNotAdded) NotAdded.Items.Add(name);
                    SelectAddedByTxt.Visibility = SelectNotAddedByTxt.Visibility = AdvancedSelection.Visibility = Visibility.Collapsed;
                    break;
                case "Solid Geometric Properties":
                // Solid geometric properties fall through and show the materials lists.
                case "Materials":
                    foreach (var material in MaterialsAdded) Added.Items.Add(material);
                    foreach (var material in MaterialsNotAdded) NotAdded.Items.Add(material);
                    SelectAddedByTxt.Visibility = SelectNotAddedByTxt.Visibility = AdvancedSelection.Visibility = Visibility.Collapsed;
                    break;
                default:
                    // An unknown category returns before the counts update, which leaves both
                    // lists empty and the old counts shown.
                    return;
            }
            StatAdded.Text = "Nb Items = " + Added.Items.Count;
            StatRemoved.Text = "Nb Items = " + NotAdded.Items.Count;
        }

        /// <summary>
        /// Adds to the Added list's selection every entry whose text after the first space equals
        /// the typed number, and scrolls to each; earlier selections are kept.
        /// </summary>
        private void elemSelectAddedConfirm_Click(object sender, RoutedEventArgs e)
        {
            if (int.TryParse(ElemSelectAdded.Text, out var val))
            {
                foreach (string obj in Added.Items)
                {
                    // For "Node 12", IndexOf gives 4, so i = 5, Remove(0, 5) leaves "12", and that
                    // entry matches when 12 was typed.
                    var i = obj.IndexOf(" ", StringComparison.Ordinal) + 1;
                    if (int.Parse(obj.Remove(0, i)) != val) continue;
                    Added.SelectedItems.Add(obj);
                    Added.ScrollIntoView(obj);
                }
            }
            // The box is cleared whether or not the text parsed as a number.
            ElemSelectAdded.Text = "";
        }

        /// <summary>
        /// Same number search as elemSelectAddedConfirm_Click, applied to the NotAdded list.
        /// </summary>
        private void elemSelectNotAddedConfirm_Click(object sender, RoutedEventArgs e)
        {
            if (int.TryParse(ElemSelectNotAdded.Text, out var val))
            {
                foreach (string obj in NotAdded.Items)
                {
                    var i = obj.IndexOf(" ", StringComparison.Ordinal) + 1;
                    if (int.Parse(obj.Remove(0, i)) != val) continue;
                    NotAdded.SelectedItems.Add(obj);
                    NotAdded.ScrollIntoView(obj);
                }
            }
            ElemSelectNotAdded.Text = "";
        }
        #endregion
    }
}
