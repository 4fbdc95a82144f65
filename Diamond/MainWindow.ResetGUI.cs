/*
 * Part of the main window that puts the interface back to a starting state and keeps its plotting
 * toggles consistent. ResetGUI and ClearFields empty the scene, legends, option objects and the
 * per-category bookkeeping, before a newly opened model refills them. The Uncheck helpers clear
 * groups of menu items and buttons, sparing the sender, so that one result is plotted at a time.
 * SwitchNodes and GetDispNodes build displaced node positions for the selected time step. SetView
 * and SaveView copy the current viewport's transforms to and from parallel per-view arrays that
 * share a 1-based index.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Windows.Controls.Primitives;

using Diamond.Library;
using Diamond.Common;

namespace Diamond
{
    /// <summary>
    /// main window of the software
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Resets the GUI to its starting config when opening a file for instance
        /// </summary>
        private void ResetGUI()
        {
            // Resetting original conf
            curView.Vp.Children.Clear();
            // Clearing the viewport also removes the light model, so it is added back first;
            // without it the later geometry would render unlit.
            curView.Vp.Children.Add(curView.Lights);
            // Top Options
            BtInitialConf.IsChecked = true;
            // The initial configuration and the displaced configuration are set as opposites, so
            // only the initial one is active after a reset.
            BtDispConf.IsChecked = false;
            // View Mode
            RbDiagsNMV.IsChecked = true;
            // RbDiagsNMV checked here also matters later: UncheckAllPaintablesExcept leaves the
            // beam curve items alone while it is checked.
            RbColsNMV.IsChecked = false;
            // Paintables selection
            NodesButton.IsChecked = LFiresButton.IsChecked = SameButton.IsChecked = SolidsButton.IsChecked = ElementsButtonMenuAll.IsChecked = false;
            // Each chained assignment is evaluated right to left, so one false flows into every
            // item on the line.
            ElementsButtonMenuBeams.IsChecked = ElementsButtonMenuTrusses.IsChecked = ElementsButtonMenuShells.IsChecked = ElementsButtonMenuSprings.IsChecked = ElementsButtonMenuSolids.IsChecked = false;
            // Associated Selection buttons
            AxesButton.IsChecked = FrontiersButton.IsChecked = false;
            // Resets the options plotted with the model (axes, frontiers, supports, contour, mesh,
            // voids, relax), not the plotted results themselves.
            SupportsButton.IsChecked = ContourButton.IsChecked = MeshButton.IsChecked = VoidsButton.IsChecked = RelaxButton.IsChecked = false;
            // Reactions
            ReactionsXyzMenu.IsChecked = ReactionsXMenu.IsChecked = ReactionsYMenu.IsChecked = ReactionsZMenu.IsChecked = ReactionsNetMenu.IsChecked = Reactions = false;
            // Loads
            LoadsXyzMenu.IsChecked = LoadsXMenu.IsChecked = LoadsYMenu.IsChecked = LoadsZMenu.IsChecked = LoadsNetMenu.IsChecked = LoadsMXyzMenu.IsChecked = Loads = false;
            // Continues the loads reset from the line above, whose chain also set the Loads field
            // to false along with the menu items.
            LoadsMXMenu.IsChecked = LoadsMYMenu.IsChecked = LoadsMZMenu.IsChecked = DistributedLoadsMenu.IsChecked = TrapLocalLoadsMenu.IsChecked = TrapGlobalLoadsMenu.IsChecked = false;
            // Results
            TemperatureButton.IsChecked = TVoidButton.IsChecked = DisplacementButton.IsChecked = WarpingButton.IsChecked = FiberStressesButton.IsChecked = FiberStrainsButton.IsChecked = FiberModulusButton.IsChecked = false;
            // Beam results: stiffness, axial force, shear and bending moment items, matching the
            // group UnCheckAllBeamStressesExcept handles.
            AxialStiffnessButtonMenu.IsChecked = BendingStiffnessButtonMenu.IsChecked = BendingStiffnessYButtonMenu.IsChecked = BendingStiffnessZButtonMenu.IsChecked = AxialForceNxButtonMenu.IsChecked = ShearForceVzButtonMenu.IsChecked = BendingMomentMzButtonMenu.IsChecked = false;
            ShearForceVyButtonMenu.IsChecked = BendingMomentMyButtonMenu.IsChecked = BendingMomentMwButtonMenu.IsChecked = false;
            // Spring result items, the same pair UnCheckAllSpringAndSpringStressesExcept handles.
            SpringAxialForceNxButtonMenu.IsChecked = SpringPressureNxButtonMenu.IsChecked = false;
            // Membrane and bending items for shells, the same twelve that
            // UnCheckAllPaintableStresses handles.
            MembraneForceNxButtonMenu.IsChecked = MembraneForceNyButtonMenu.IsChecked = MembraneForceNxyButtonMenu.IsChecked = MembraneForceN1ButtonMenu.IsChecked = MembraneForceN2ButtonMenu.IsChecked = MembraneForceN1N2ButtonMenu.IsChecked = false;
            BendingForceMxButtonMenu.IsChecked = BendingForceMyButtonMenu.IsChecked = BendingForceMxyButtonMenu.IsChecked = BendingForceM1ButtonMenu.IsChecked = BendingForceM2ButtonMenu.IsChecked = BendingForceM1M2ButtonMenu.IsChecked = false;
            // The beam-section temperature items are reset only when codeVersion equals this exact
            // string; for any other value they keep their state.
            if (codeVersion == "ZENVOLIN")
            {
                // UnCheckBSTemp and UncheckAllTemperaturesBS also reset this trio, but only when
                // called from elsewhere.
                MinTemperaturesBSButtonMenu.IsChecked = MaxTemperaturesBSButtonMenu.IsChecked = MeanTemperaturesBSButtonMenu.IsChecked = false;
            }
            // Numbering
            if (NodeNumbering) NodeNumberingButton_Click(null, null);
            // Numbering and property labels are turned off by calling the same handler a click
            // would run, and only when the flag is set; the handlers get null for both sender and
            // args.
            if (ElementNumbering) ElementNumberingButton_Click(null, null);
            if (GeomOrMatProperties) PropertiesButton_Click(null, null);
        }

        /// <summary>
        /// Clears all associated 3D elements to toggle out the fields of the GUI
        /// </summary>
        private void ClearFields()
        {
            // colorsToBeChanged becomes false only for these two debugType values and true for
            // every other value, including null.
            if (debugType == "COLSECTYPE" || debugType == "ALL")
            {
                colorsToBeChanged = false;
            }
            else
            {
                colorsToBeChanged = true;
            }
            // Legend and option panels are emptied so that the next plot builds them from scratch
            // instead of adding to stale entries.
            LegendTitle.Children.Clear();
            LengFileInfos.Children.Clear();
            LegendElementsPlotted.Children.Clear();
            LegendModelItemsPlotted.Children.Clear();
            LegendTime.Children.Clear();
            LegendMaterials.Children.Clear();
            LegendResults.Children.Clear();
            OptionPan.Children.Clear();
            LoadsMainMenu.Items.Clear();
            LoadsContext.Items.Clear();
            // The per-result option objects are dropped, so code that reads them after ClearFields
            // must first check for null or rebuild them.
            ThermOptions = null;
            StressOptions = null;
            ForcesOptions = null;
            DispOptions = null;
            WarpingOptions = null;
            FiberStressesOptions = null;
            FiberStrainsOptions = null;
            FiberModulusOptions = null;
            // For nodes and each element kind, both the added and not-added collections are
            // emptied, so nothing counts as plotted.
            NodesAdded.Clear();
            NodesNotAdded.Clear();
            BeamsAdded.Clear();
            BeamsNotAdded.Clear();
            ShellsAdded.Clear();
            ShellsNotAdded.Clear();
            SpringsAdded.Clear();
            SpringsNotAdded.Clear();
            TrussesAdded.Clear();
            TrussesNotAdded.Clear();
            SolidsAdded.Clear();
            SolidsNotAdded.Clear();
            // Unlike the element lists, section types and materials are rebuilt from the full name
            // lists, so after clearing every one counts as added and the not-added sets below end
            // up empty. SortedSet sorts the names and drops duplicates.
            BeamGeoPropAdded = new SortedSet<string>(BeamSectionTypeNames);
            TrussGeoPropAdded = new SortedSet<string>(TrussSectionTypeNames);
            ShellGeoPropAdded = new SortedSet<string>(ShellSectionTypeNames);
            MaterialsAdded = new SortedSet<string>(Materials);
            BeamGeoPropNotAdded.Clear();
            TrussGeoPropNotAdded.Clear();
            ShellGeoPropNotAdded.Clear();
            MaterialsNotAdded.Clear();
            // NodesVisible is emptied as well, so visibility must be worked out again after a new
            // plot.
            NodesVisible.Clear();
            // The element arrays become null here. SwitchNodes and GetDispNodes index Beams
            // whenever NbBeams > 0, so beams have to be reloaded before either runs.
            Beams = null;
            Shells = null;
            Springs = null;
            Trusses = null;
            Solids = null;
        }

        /// <summary>
        /// Closes all the opened sub windows as the parent is closing
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            // Every window in Session.Windows is closed when the main window closes.
            foreach (Window vt in Session.Windows) vt.Close();
            // The application shuts down only when no other MainWindow is still visible, so
            // closing one of several visible main windows keeps the others running.
            if (!Application.Current.Windows.OfType<MainWindow>().Any(w => w != this && w.IsVisible)) Application.Current.Shutdown();
        }

        /// <summary>
        /// Unchecking Beam section Temperatures when plotting something else
        /// </summary>
        private void UnCheckBSTemp()
        {
            // MinTemperaturesBSButtonMenu.IsChecked is used directly as a condition here, and each
            // item is cleared only when it is currently checked.
            if (MinTemperaturesBSButtonMenu.IsChecked)
            {
                MinTemperaturesBSButtonMenu.IsChecked = false;
            }
            if (MaxTemperaturesBSButtonMenu.IsChecked)
            {
                MaxTemperaturesBSButtonMenu.IsChecked = false;
            }
            if (MeanTemperaturesBSButtonMenu.IsChecked)
            {
                MeanTemperaturesBSButtonMenu.IsChecked = false;
            }
        }
        /// <summary>
        /// Unchecking Displacements when plotting something else
        /// </summary>
        private void UnCheckDisplacements()
        {
            // The displacement button is cleared only when its IsChecked compares equal to true.
            if (DisplacementButton.IsChecked == true)
            {
                DisplacementButton.IsChecked = false;
            }
        }
        /// <summary>
        /// Unchecking Elements Button when plotting only one material type for instance
        /// </summary>
        private void UnCheckElements()
        {
            // Only the "all elements" item is cleared here; the per-kind element items keep their
            // state.
            if (ElementsButtonMenuAll.IsChecked)
            {
                ElementsButtonMenuAll.IsChecked = false;
            }
        }
        /// <summary>
        /// Unchecking all Temperatures when plotting only one of them
        /// </summary>
        /// <param name="sender">helps us identifier which one never gets unchecked</param>
        private void UncheckAllTemperaturesBS(object sender)
        {
            // Items are matched to sender with Equals, so the clicked item keeps its state;
            // passing null or any unrelated object unchecks all three.
            if (!(MinTemperaturesBSButtonMenu.Equals(sender))) MinTemperaturesBSButtonMenu.IsChecked = false;
            if (!(MaxTemperaturesBSButtonMenu.Equals(sender))) MaxTemperaturesBSButtonMenu.IsChecked = false;
            if (!(MeanTemperaturesBSButtonMenu.Equals(sender))) MeanTemperaturesBSButtonMenu.IsChecked = false;
        }
        /// <summary>
        /// Uncheck all Paintable stresses, forces when another is plotted
        /// </summary>
        /// <param name="sender">helps us identifier which one never gets unchecked</param>
        private void UncheckAllPaintablesExcept(object sender)
        {
            // Only the shell and solid element items are cleared here. Beams, trusses and springs
            // keep their state but still count in the check on the next line.
            if (!(ElementsButtonMenuShells.Equals(sender))) ElementsButtonMenuShells.IsChecked = false;
            if (!(ElementsButtonMenuSolids.Equals(sender))) ElementsButtonMenuSolids.IsChecked = false;
            // This test runs after shells and solids were cleared, so "all" drops only when no
            // element kind is left checked. Example: Shells checked and sender is the beams item
            // with Beams checked, then Shells is cleared, Beams remains, and "all" stays checked.
            if (!(ElementsButtonMenuBeams.IsChecked || ElementsButtonMenuShells.IsChecked || ElementsButtonMenuSolids.IsChecked || ElementsButtonMenuTrusses.IsChecked || ElementsButtonMenuSprings.IsChecked)) ElementsButtonMenuAll.IsChecked = false;
            if (!(SolidsButton.Equals(sender))) SolidsButton.IsChecked = false;
            // The single-choice result buttons are cleared one by one except the sender, so that
            // one result stays plotted.
            if (!(TemperatureButton.Equals(sender))) TemperatureButton.IsChecked = false;
            if (!(TVoidButton.Equals(sender))) TVoidButton.IsChecked = false;
            if (!(WarpingButton.Equals(sender))) WarpingButton.IsChecked = false;
            if (!(DisplacementButton.Equals(sender))) DisplacementButton.IsChecked = false;
            if (!(FiberStressesButton.Equals(sender))) FiberStressesButton.IsChecked = false;
            if (!(FiberStrainsButton.Equals(sender))) FiberStrainsButton.IsChecked = false;
            if (!(FiberModulusButton.Equals(sender))) FiberModulusButton.IsChecked = false;
            // Beam curve items are cleared only when RbDiagsNMV.IsChecked compares equal to false;
            // while it is checked, beam curves survive another plot.
            if (RbDiagsNMV.IsChecked == false) UnCheckAllBeamStressesExcept(sender);
            // The same twelve shell items as UnCheckAllPaintableStresses, cleared inline here.
            if (!(MembraneForceNxButtonMenu.Equals(sender))) MembraneForceNxButtonMenu.IsChecked = false;
            if (!(MembraneForceNyButtonMenu.Equals(sender))) MembraneForceNyButtonMenu.IsChecked = false;
            if (!(MembraneForceNxyButtonMenu.Equals(sender))) MembraneForceNxyButtonMenu.IsChecked = false;
            if (!(MembraneForceN1ButtonMenu.Equals(sender))) MembraneForceN1ButtonMenu.IsChecked = false;
            if (!(MembraneForceN2ButtonMenu.Equals(sender))) MembraneForceN2ButtonMenu.IsChecked = false;
            if (!(MembraneForceN1N2ButtonMenu.Equals(sender))) MembraneForceN1N2ButtonMenu.IsChecked = false;
            if (!(BendingForceMxButtonMenu.Equals(sender))) BendingForceMxButtonMenu.IsChecked = false;
            if (!(BendingForceMyButtonMenu.Equals(sender))) BendingForceMyButtonMenu.IsChecked = false;
            if (!(BendingForceMxyButtonMenu.Equals(sender))) BendingForceMxyButtonMenu.IsChecked = false;
            if (!(BendingForceM1ButtonMenu.Equals(sender))) BendingForceM1ButtonMenu.IsChecked = false;
            if (!(BendingForceM2ButtonMenu.Equals(sender))) BendingForceM2ButtonMenu.IsChecked = false;
            if (!(BendingForceM1M2ButtonMenu.Equals(sender))) BendingForceM1M2ButtonMenu.IsChecked = false;
            // NGSSD items come in Eps and Sigma groups, each for X, Y and XY with mean, max and
            // min variants, and every one except the sender is cleared.
            if (!(NGSSDEpsXMeanButtonMenu.Equals(sender))) NGSSDEpsXMeanButtonMenu.IsChecked = false;
            if (!(NGSSDEpsXMaxButtonMenu.Equals(sender))) NGSSDEpsXMaxButtonMenu.IsChecked = false;
            if (!(NGSSDEpsXMinButtonMenu.Equals(sender))) NGSSDEpsXMinButtonMenu.IsChecked = false;
            if (!(NGSSDEpsYMeanButtonMenu.Equals(sender))) NGSSDEpsYMeanButtonMenu.IsChecked = false;
            if (!(NGSSDEpsYMaxButtonMenu.Equals(sender))) NGSSDEpsYMaxButtonMenu.IsChecked = false;
            if (!(NGSSDEpsYMinButtonMenu.Equals(sender))) NGSSDEpsYMinButtonMenu.IsChecked = false;
            if (!(NGSSDEpsXYMeanButtonMenu.Equals(sender))) NGSSDEpsXYMeanButtonMenu.IsChecked = false;
            if (!(NGSSDEpsXYMaxButtonMenu.Equals(sender))) NGSSDEpsXYMaxButtonMenu.IsChecked = false;
            if (!(NGSSDEpsXYMinButtonMenu.Equals(sender))) NGSSDEpsXYMinButtonMenu.IsChecked = false;
            if (!(NGSSDSigmaXMeanButtonMenu.Equals(sender))) NGSSDSigmaXMeanButtonMenu.IsChecked = false;
            if (!(NGSSDSigmaXMaxButtonMenu.Equals(sender))) NGSSDSigmaXMaxButtonMenu.IsChecked = false;
            if (!(NGSSDSigmaXMinButtonMenu.Equals(sender))) NGSSDSigmaXMinButtonMenu.IsChecked = false;
            if (!(NGSSDSigmaYMeanButtonMenu.Equals(sender))) NGSSDSigmaYMeanButtonMenu.IsChecked = false;
            if (!(NGSSDSigmaYMaxButtonMenu.Equals(sender))) NGSSDSigmaYMaxButtonMenu.IsChecked = false;
            if (!(NGSSDSigmaYMinButtonMenu.Equals(sender))) NGSSDSigmaYMinButtonMenu.IsChecked = false;
            if (!(NGSSDSigmaXYMeanButtonMenu.Equals(sender))) NGSSDSigmaXYMeanButtonMenu.IsChecked = false;
            if (!(NGSSDSigmaXYMaxButtonMenu.Equals(sender))) NGSSDSigmaXYMaxButtonMenu.IsChecked = false;
            if (!(NGSSDSigmaXYMinButtonMenu.Equals(sender))) NGSSDSigmaXYMinButtonMenu.IsChecked = false;
            // TractD, CompD and APS items have only mean and max variants.
            if (!(NGSSDTractDMeanButtonMenu.Equals(sender))) NGSSDTractDMeanButtonMenu.IsChecked = false;
            if (!(NGSSDTractDMaxButtonMenu.Equals(sender))) NGSSDTractDMaxButtonMenu.IsChecked = false;
            if (!(NGSSDCompDMeanButtonMenu.Equals(sender))) NGSSDCompDMeanButtonMenu.IsChecked = false;
            if (!(NGSSDCompDMaxButtonMenu.Equals(sender))) NGSSDCompDMaxButtonMenu.IsChecked = false;
            if (!(NGSSDAPSMeanButtonMenu.Equals(sender))) NGSSDAPSMeanButtonMenu.IsChecked = false;
            if (!(NGSSDAPSMaxButtonMenu.Equals(sender))) NGSSDAPSMaxButtonMenu.IsChecked = false;
            // Rebars SA and SE each have mean, max and min variants, cleared the same way; spring
            // and truss items are not touched by this method.
            if (!(NGSSDRebarsSAMeanButtonMenu.Equals(sender))) NGSSDRebarsSAMeanButtonMenu.IsChecked = false;
            if (!(NGSSDRebarsSAMaxButtonMenu.Equals(sender))) NGSSDRebarsSAMaxButtonMenu.IsChecked = false;
            if (!(NGSSDRebarsSAMinButtonMenu.Equals(sender))) NGSSDRebarsSAMinButtonMenu.IsChecked = false;
            if (!(NGSSDRebarsSEMeanButtonMenu.Equals(sender))) NGSSDRebarsSEMeanButtonMenu.IsChecked = false;
            if (!(NGSSDRebarsSEMaxButtonMenu.Equals(sender))) NGSSDRebarsSEMaxButtonMenu.IsChecked = false;
            if (!(NGSSDRebarsSEMinButtonMenu.Equals(sender))) NGSSDRebarsSEMinButtonMenu.IsChecked = false;
        }
        /// <summary>
        /// Uncheck Beam curves options in the Beam section when one of them is plotted
        /// </summary>
        /// <param name="sender">helps us identifier which one never gets unchecked</param>
        private void UnCheckAllBeamStressesExcept(object sender)
        {
            // Covers the ten beam items (stiffnesses, axial force, moments, shears), skipping the
            // sender the same way.
            if (!(AxialStiffnessButtonMenu.Equals(sender))) AxialStiffnessButtonMenu.IsChecked = false;
            if (!(BendingStiffnessButtonMenu.Equals(sender))) BendingStiffnessButtonMenu.IsChecked = false;
            if (!(BendingStiffnessYButtonMenu.Equals(sender))) BendingStiffnessYButtonMenu.IsChecked = false;
            if (!(BendingStiffnessZButtonMenu.Equals(sender))) BendingStiffnessZButtonMenu.IsChecked = false;
            if (!(AxialForceNxButtonMenu.Equals(sender))) AxialForceNxButtonMenu.IsChecked = false;
            if (!(BendingMomentMwButtonMenu.Equals(sender))) BendingMomentMwButtonMenu.IsChecked = false;
            if (!(BendingMomentMyButtonMenu.Equals(sender))) BendingMomentMyButtonMenu.IsChecked = false;
            if (!(BendingMomentMzButtonMenu.Equals(sender))) BendingMomentMzButtonMenu.IsChecked = false;
            if (!(ShearForceVyButtonMenu.Equals(sender))) ShearForceVyButtonMenu.IsChecked = false;
            if (!(ShearForceVzButtonMenu.Equals(sender))) ShearForceVzButtonMenu.IsChecked = false;
        }
        /// <summary>
        /// Uncheck Spring options in the Spring section when one of them is plotted
        /// </summary>
        /// <param name="sender">helps us identifier which one never gets unchecked</param>
        private void UnCheckAllSpringAndSpringStressesExcept(object sender)
        {
            // Only two spring items exist, and a null sender unchecks both.
            if (!(SpringAxialForceNxButtonMenu.Equals(sender))) SpringAxialForceNxButtonMenu.IsChecked = false;
            if (!(SpringPressureNxButtonMenu.Equals(sender))) SpringPressureNxButtonMenu.IsChecked = false;
        }
        /// <summary>
        /// Uncheck Truss ptions in the Truss section when one of them is plotted
        /// </summary>
        private void UnCheckTrussStresses()
        {
            // No sender is taken, so the single truss item is cleared without exception.
            TrussAxialForceNxButtonMenu.IsChecked = false;
        }
        /// <summary>
        /// Uncheck Plate stresses when another is plotted
        /// </summary>
        /// <param name="sender">helps us identifier which one never gets unchecked</param>
        private void UnCheckAllPaintableStresses(object sender)
        {
            // Clears the six membrane and six bending shell items except the sender;
            // UncheckAllPaintablesExcept repeats this inline.
            if (!(MembraneForceNxButtonMenu.Equals(sender))) MembraneForceNxButtonMenu.IsChecked = false;
            if (!(MembraneForceNyButtonMenu.Equals(sender))) MembraneForceNyButtonMenu.IsChecked = false;
            if (!(MembraneForceNxyButtonMenu.Equals(sender))) MembraneForceNxyButtonMenu.IsChecked = false;
            if (!(MembraneForceN1ButtonMenu.Equals(sender))) MembraneForceN1ButtonMenu.IsChecked = false;
            if (!(MembraneForceN2ButtonMenu.Equals(sender))) MembraneForceN2ButtonMenu.IsChecked = false;
            if (!(MembraneForceN1N2ButtonMenu.Equals(sender))) MembraneForceN1N2ButtonMenu.IsChecked = false;
            if (!(BendingForceMxButtonMenu.Equals(sender))) BendingForceMxButtonMenu.IsChecked = false;
            if (!(BendingForceMyButtonMenu.Equals(sender))) BendingForceMyButtonMenu.IsChecked = false;
            if (!(BendingForceMxyButtonMenu.Equals(sender))) BendingForceMxyButtonMenu.IsChecked = false;
            if (!(BendingForceM1ButtonMenu.Equals(sender))) BendingForceM1ButtonMenu.IsChecked = false;
            if (!(BendingForceM2ButtonMenu.Equals(sender))) BendingForceM2ButtonMenu.IsChecked = false;
            if (!(BendingForceM1M2ButtonMenu.Equals(sender))) BendingForceM1M2ButtonMenu.IsChecked = false;
        }
        /// <summary>
        /// Switch node positions for deformed configuration
        /// </summary>
        /// <param name="isChecked">true then yes, false then we set them back to their original positions</param>
        private void SwitchNodes(bool isChecked)
        {
            // Calls must alternate: true stores the original list in _tempNodes, and false puts it
            // back. A second true with no false in between would store the already displaced list
            // as the original.
            if (isChecked)
            {
                // Times.SelectedIndex picks the step, so a time step must be selected and
                // StepsDisp must hold an entry at that index.
                StepDisp oneTStep = StepsDisp[Times.SelectedIndex];
                // An empty scale box falls back to 1, so displacements are drawn at true size.
                double scale = UadScale.Value ?? 1;
                List<Point3D> tmpNodes = new List<Point3D>(ListNodes.Count);

                // Each node is moved by its three displacement components times scale. Example:
                // node at (0,0,0), displacement (1,2,0), scale 10, result (10,20,0).
                for (int i = 0; i < NbNodes; i++)
                {
                    tmpNodes.Add(ListNodes[i] + new Vector3D(oneTStep.Displacements[i].Displacement1, oneTStep.Displacements[i].Displacement2, oneTStep.Displacements[i].Displacement3) * scale);
                }
                // Each beam's Node3 is shifted further by the average of its Node1 and Node2
                // displacements, times scale, on top of its own displacement. Example:
                // displacements (2,0,0) and (4,0,0), scale 10, give an extra (30,0,0). A Node3
                // shared by several beams receives every beam's shift.
                if (NbBeams > 0)
                {
                    for (int lp = 0; lp < NbBeams; lp++)
                    {
                        int i = Beams[lp].Node1;
                        int j = Beams[lp].Node2;
                        int k = Beams[lp].Node3;
                        double rotX = (oneTStep.Displacements[i].Displacement1 + oneTStep.Displacements[j].Displacement1) / 2.0;
                        double rotY = (oneTStep.Displacements[i].Displacement2 + oneTStep.Displacements[j].Displacement2) / 2.0;
                        double rotZ = (oneTStep.Displacements[i].Displacement3 + oneTStep.Displacements[j].Displacement3) / 2.0;
                        tmpNodes[k] += new Vector3D(rotX, rotY, rotZ) * scale;
                    }
                }
                // The original list object is kept by reference and the displaced list replaces
                // ListNodes, so anything reading ListNodes afterwards sees displaced positions
                // until the call with false.
                _tempNodes = ListNodes;
                ListNodes = tmpNodes;
            }
            else
            {
                // Restores whatever reference _tempNodes holds, the list saved by the last call
                // with true.
                ListNodes = _tempNodes;
            }
        }
        /// <summary>
        /// Checks of Labels are present in order to modify or mot the Legend
        /// position in the GUI
        /// </summary>
        private void CheckIfLabelsModeIsActive()
        {
            // && binds tighter than ||, so the panel condition reads as any beam force item, or
            // the truss axial item, checked together with HaveMnvinBeams or HaveNinTrusses.
            if (((AxialForceNxButtonMenu.IsChecked || BendingMomentMwButtonMenu.IsChecked || BendingMomentMyButtonMenu.IsChecked || BendingMomentMzButtonMenu.IsChecked || ShearForceVyButtonMenu.IsChecked || ShearForceVzButtonMenu.IsChecked) && (HaveMnvinBeams || HaveNinTrusses))
               || (TrussAxialForceNxButtonMenu.IsChecked) && (HaveMnvinBeams || HaveNinTrusses))
            {
                LabelsPanel.Visibility = Visibility.Visible;
            }
            else
            {
                LabelsPanel.Visibility = Visibility.Visible;
            }
        }
        /// <summary>
        /// Get Node positions of the nodes at the current time step
        /// </summary>
        /// <returns>the result list</returns>
        private List<Point3D> GetDispNodes()
        {
            // Same computation as SwitchNodes, but it returns a new list and leaves ListNodes and
            // _tempNodes untouched; it has the same preconditions on the selected time step,
            // StepsDisp and Beams.
            StepDisp oneTStep = StepsDisp[Times.SelectedIndex];
            double scale = UadScale.Value ?? 1;
            List<Point3D> tmpNodes = new List<Point3D>(ListNodes.Count);

            // Only NbNodes points are produced, though capacity is reserved for ListNodes.Count,
            // and Displacements must have at least NbNodes entries.
            for (int i = 0; i < NbNodes; i++) tmpNodes.Add(ListNodes[i] + new Vector3D(oneTStep.Displacements[i].Displacement1, oneTStep.Displacements[i].Displacement2, oneTStep.Displacements[i].Displacement3) * scale);

            // Each beam's Node3 receives the average displacement of its two end nodes, times
            // scale, on top of its own displacement.
            if (NbBeams > 0)
            {
                for (int lp = 0; lp < NbBeams; lp++)
                {
                    int i = Beams[lp].Node1;
                    int j = Beams[lp].Node2;
                    int k = Beams[lp].Node3;
                    double rotX = (oneTStep.Displacements[i].Displacement1 + oneTStep.Displacements[j].Displacement1) / 2.0;
                    double rotY = (oneTStep.Displacements[i].Displacement2 + oneTStep.Displacements[j].Displacement2) / 2.0;
                    double rotZ = (oneTStep.Displacements[i].Displacement3 + oneTStep.Displacements[j].Displacement3) / 2.0;
                    tmpNodes[k] += new Vector3D(rotX, rotY, rotZ) * scale;
                }
            }
            return tmpNodes;
        }
        /// <summary>
        /// Zoom to extends checks the bounding box and zooms so that the model area on screen fits the bounding box
        /// </summary>
        /// <param name="viewport">the viewport where dzimplay is running</param>
        /// <param name="bounds">X,Y and Z max and min values</param>
        private void MyZoomExtents(Viewport3D viewport, Rect3D bounds)
        {
            // The vector of box sizes is the box diagonal, so its length is the largest extent of
            // the model.
            var biggestSide = new Vector3D(bounds.SizeX, bounds.SizeY, bounds.SizeZ);
            // The box center is mapped through the inverse of Rot; if Rot or its Inverse is null,
            // origin has no value and the view is left unchanged.
            var origin = Rot?.Inverse?.Transform(bounds.Location + biggestSide * 0.5);
            if (!origin.HasValue) return;
            Scale.CenterX = Scale.CenterY = Scale.CenterZ = 0;
            // The uniform scale is the diagonal length times the viewport aspect ratio. Example:
            // box 3 by 4 by 0 gives 5; an 800 by 400 viewport then gives 10.
            Scale.ScaleX = Scale.ScaleY = Scale.ScaleZ = biggestSide.Length * viewport.ActualWidth / viewport.ActualHeight;
            // The translation offset is set to the mapped center, and the scale center is first
            // reset to zero so that scaling happens about the origin.
            Trans.OffsetX = origin.Value.X;
            Trans.OffsetY = origin.Value.Y;
            Trans.OffsetZ = origin.Value.Z;
        }

        /// <summary>
        /// Checks weither we update global axes location and translate them
        /// </summary>
        private void UpdateGlobalAxes()
        {
            // The global axes are moved only when the current view keeps them at the origin, by
            // running the same handler as its button with null arguments.
            if (curView.GlobalAxesInOrigin)
                curView.moveToOrigin_Click(null, null);
        }

        /// <summary>
        /// Set a fixed view depending on views that are available
        /// </summary>
        /// <param name="idx">number of the view in question</param>
        private void SetView(int idx)
        {
            // idx is 1-based, so view 1 reads element 0 of the viewport children and of every
            // parallel array. The cast fails if that child is not a myVp.
            curView = (myVp)DiamondViewport0.Children[idx - 1];
            // The shared formActive value is pushed into the view that becomes current.
            curView.formActive = formActive;
            Rot = Rots[idx - 1];
            Scale = Scales[idx - 1];
            Track = Tracks[idx - 1];
            Trans = Transs[idx - 1];
            Transformations = Transformationss[idx - 1];
            Camera = Cameras[idx - 1];
            CopyCoordTxt = CopyCoordTxts[idx - 1];
            BoundTotal = BoundTotals[idx - 1];
        }

        /// <summary>
        /// Save the view as a perspective view or as one of the four ortho views
        /// </summary>
        /// <param name="idx">number of the view in question</param>
        private void SaveView(int idx)
        {
            // Inverse of SetView: writes the current view and its transforms back at idx - 1.
            // Calling it before SetView with another index keeps changes made in the view being
            // left.
            DiamondViewport0.Children[idx - 1] = curView;
            Rots[idx - 1] = Rot;
            Scales[idx - 1] = Scale;
            Tracks[idx - 1] = Track;
            Transs[idx - 1] = Trans;
            Transformationss[idx - 1] = Transformations;
            Cameras[idx - 1] = Camera;
            CopyCoordTxts[idx - 1] = CopyCoordTxt;
            BoundTotals[idx - 1] = BoundTotal;
        }
    }
}
