/*
 * Redraws the analysis results (beam, spring, truss and shell forces, stiffnesses, strains,
 * stresses and damage) in the 3D viewport and keeps the legend panels in step with them. Each
 * public-facing Update method runs its Sg counterpart once per view when views are not locked: it
 * switches to view i+1 with SetView, redraws, then saves with SaveView, and finally restores
 * curViewIdx. When views are locked, only the current view is redrawn and saved. SetView, SaveView
 * and curViewIdx count views from 1, while the per-view Store arrays are indexed from 0, so the
 * wrappers pass i or curViewIdx - 1. Each Sg method first tears down its own previous visuals and
 * legend entries, then rebuilds them only if the matching menu item is checked.
 */
using Diamond.Common;
using Diamond.Common.Models;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using System.Windows.Media.Media3D;

namespace Diamond
{
    public partial class MainWindow
    {
        /// <summary>
        /// Rebuilds one beam result type for the view whose slot is idx. The StoreBeamDiag,
        /// StoreBeamDiagMaxV, StoreBeamCol and StoreSpForcesInBeams slots hold what was last added
        /// for that view, so the next call can find and remove it. The result is drawn either as
        /// diagrams or as a colour plot, depending on RbDiagsNMV.
        /// </summary>
        private void SgUpdateBeamStressesAndStiffness(TextBlock leg, string infomsg, bool ischeck, TypeOfStress stressType, int idx)
        {

            ModelVisual3D modVis1 = new ModelVisual3D();
            ModelVisual3D modVis2 = new ModelVisual3D();
            StackPanel sp = new StackPanel();
            TextGroupVisual3D modVis3 = new TextGroupVisual3D();

            // A viewport that has not been laid out yet has zero size, so nothing is drawn. These
            // returns come before IsEnabled is set to false, so the window never stays disabled
            // because of them.
            if (curView.Vp.ActualWidth == 0 || curView.Vp.ActualHeight == 0) return;
            if (!formActive) return;

            // Only the beam result whose message equals the one stored for this view goes on.
            // SgUpdateStresses calls this method ten times with ten distinct messages, so at most
            // one of those calls does any work per view.
            if (StoreCurrentBeamStress[idx] != infomsg) return;

            // The wait indicator exists only when ShowWait is set; every later use goes through ?.
            // for that reason.
            WaitManager wait = ShowWait ? new WaitManager() : null;
            // Input stays disabled from here until the final line of the method. That line is
            // reached on every path past the early returns, as long as nothing throws.
            this.IsEnabled = false;

            if (LegendResultsPlotted.Children.Contains(leg))
                LegendResultsPlotted.Children.Remove(leg);

            if (LegendResults.Children.Contains(StoreSpForcesInBeams[idx]))
                LegendResults.Children.Remove(StoreSpForcesInBeams[idx]);

            // The shared result panels are detached from the view's old stack panel. A WPF element
            // can sit in only one panel at a time, so this keeps them free to go into the new
            // panel that the generation step builds. The null check covers views that have never
            // plotted a beam result.
            if ((StoreSpForcesInBeams[idx] != null) && (StoreSpForcesInBeams[idx].Children.Contains(_panAxialStiffness)))
                StoreSpForcesInBeams[idx].Children.Remove(_panAxialStiffness);
            if ((StoreSpForcesInBeams[idx] != null) && (StoreSpForcesInBeams[idx].Children.Contains(_panAxialForce)))
                StoreSpForcesInBeams[idx].Children.Remove(_panAxialForce);
            if ((StoreSpForcesInBeams[idx] != null) && (StoreSpForcesInBeams[idx].Children.Contains(_panBendingMom)))
                StoreSpForcesInBeams[idx].Children.Remove(_panBendingMom);
            if ((StoreSpForcesInBeams[idx] != null) && (StoreSpForcesInBeams[idx].Children.Contains(_panBendingStiffness)))
                StoreSpForcesInBeams[idx].Children.Remove(_panBendingStiffness);
            if ((StoreSpForcesInBeams[idx] != null) && (StoreSpForcesInBeams[idx].Children.Contains(_panShearForce)))
                StoreSpForcesInBeams[idx].Children.Remove(_panShearForce);

            // Both diagram visuals and the colour visual are removed, whichever mode drew them
            // last, so switching between diagram and colour mode leaves nothing stale in the
            // viewport.
            if (curView.Vp.Children.Contains(StoreBeamDiag[idx]))
                curView.Vp.Children.Remove(StoreBeamDiag[idx]);

            if (curView.Vp.Children.Contains(StoreBeamDiagMaxV[idx]))
                curView.Vp.Children.Remove(StoreBeamDiagMaxV[idx]);

            if (curView.Vp.Children.Contains(StoreBeamCol[idx]))
                curView.Vp.Children.Remove(StoreBeamCol[idx]);

            if (ShowWait)
                wait?.ShowMessage(infomsg);

            // SwitchNodes(true) here is paired with SwitchNodes(false) after generation. Both
            // calls depend on the same SwitchDisp state, so the generation steps always run
            // between them.
            if (SwitchDisp.IsChecked == true)
                SwitchNodes(true);

            if (ischeck == true)
            {
                if (!LegendResultsPlotted.Children.Contains(leg))
                    LegendResultsPlotted.Children.Add(leg);
                // In diagram mode, GenForceDiagramInBeam fills modVis1 with the diagram and
                // modVis3 with the value labels. StoreBeamCol is cleared so that the colour slot
                // never refers to a visual that is no longer shown.
                if (RbDiagsNMV.IsChecked == true)
                {
                    GenForceDiagramInBeam(stressType, ref modVis1, ref modVis3);
                    StoreBeamDiag[idx] = modVis1;
                    StoreBeamDiagMaxV[idx] = modVis3;
                    StoreBeamCol[idx] = null;

                    // The new panel is stored for this view, but in diagram mode it is not added
                    // to LegendResults. It is only filled by UpdateForceDiagramsLegends.
                    StoreSpForcesInBeams[idx] = sp;

                    curView.Vp.Children.Add(modVis1);
                    curView.Vp.Children.Add(modVis3);

                    UpdateForceDiagramsLegends(ref sp);
                    ApplyFontToLegend();
                }
                else
                {
                    // In colour mode, GenForcesInBeams fills modVis2 and the legend panel sp. The
                    // diagram slots are cleared, and sp is shown in LegendResults unless it is
                    // already there.
                    GenForcesInBeams(stressType, ref modVis2, ref sp, NodesSwitched);
                    StoreBeamDiag[idx] = null;
                    StoreBeamDiagMaxV[idx] = null;
                    StoreBeamCol[idx] = modVis2;

                    StoreSpForcesInBeams[idx] = sp;

                    curView.Vp.Children.Add(modVis2);

                    if (!LegendResults.Children.Contains(sp))
                        LegendResults.Children.Add(sp);
                    ApplyFontToLegend();
                }
            }
            else
            {
                // When the item is unchecked, all four slots are cleared. The visuals were already
                // removed from the viewport above, so the view ends up showing no result of this
                // type.
                StoreBeamDiag[idx] = null;
                StoreBeamDiagMaxV[idx] = null;
                StoreBeamCol[idx] = null;

                StoreSpForcesInBeams[idx] = null;
            }

            if (SwitchDisp.IsChecked == true)
                SwitchNodes(false);

            if (ShowWait)
                wait?.EndWaiting();

            this.IsEnabled = true;
        }

        /// <summary>
        /// Redraws the spring axial force in every view, or only in the current view when views are
        /// locked. The loop restores curViewIdx at the end, so the user stays on the view they were
        /// looking at.
        /// </summary>
        private void UpdateSpringAxialForceNx()
        {
            if (!formActive) return;
            if (!IsWindowLoaded) return;
            if (!IsLocked)
            {
                int i = 0;
                while (i < TotNbViews) 
                {
                    SetView(i + 1);
                    SgUpdateSpringAxialForceNx();
                    SaveView(i + 1);
                    i++;
                }
                SetView(curViewIdx);
            }
            else
            {
                SgUpdateSpringAxialForceNx();
                SaveView(curViewIdx);
            }
        }


        /// <summary>
        /// Works on curView only; it takes no index, because its visuals are stored as fields of
        /// the view itself.
        /// </summary>
        private void SgUpdateSpringAxialForceNx()
        {

            if (!formActive) return;

            WaitManager wait = ShowWait ? new WaitManager() : null;
            this.IsEnabled = false;

            if (LegendResultsPlotted.Children.Contains(_legendSpringAxialForceNx))
                LegendResultsPlotted.Children.Remove(_legendSpringAxialForceNx);

            if (curView.Vp.Children.Contains(curView.VisualSpringsAxialForce))
                curView.Vp.Children.Remove(curView.VisualSpringsAxialForce);

            if (curView.Vp.Children.Contains(curView.VisualSpringsAxialForceValues))
                curView.Vp.Children.Remove(curView.VisualSpringsAxialForceValues);

            // The old model group and text group are emptied and then dropped. The text group's
            // text models are cleared before its children. Setting both fields to null means a
            // view without a new plot holds no old geometry.
            curView.VisualSpringsAxialForce?.Children.Clear();
            curView.VisualSpringsAxialForce = null;

            if (curView.VisualSpringsAxialForceValues != null)
            {
                curView.VisualSpringsAxialForceValues.ClearTextModels();
                curView.VisualSpringsAxialForceValues.Children.Clear();
            }
            curView.VisualSpringsAxialForceValues = null;

            if (ShowWait)
                wait?.ShowMessage("Generating Visual for Spring Axial Force");

            if (SwitchDisp.IsChecked == true)
                SwitchNodes(true);

            // A new plot is drawn only when springs exist, HaveNinSprings is set and the menu item
            // is checked. Otherwise the view keeps the empty state left by the teardown above.
            if ((NbSprings > 0 && HaveNinSprings) && (SpringAxialForceNxButtonMenu.IsChecked))
            {
                // The first argument true selects axial force; SgUpdateSpringPressureNx passes
                // false to the same generator for pressure. The out arguments write straight into
                // the curView fields that the next call will tear down.
                GenAxialForceOrPressureInSpring(true, out curView.VisualSpringsAxialForce, out curView.VisualSpringsAxialForceValues);

                if (!LegendResultsPlotted.Children.Contains(_legendSpringAxialForceNx))
                    LegendResultsPlotted.Children.Add(_legendSpringAxialForceNx);

                curView.Vp.Children.Add(curView.VisualSpringsAxialForce);
                curView.Vp.Children.Add(curView.VisualSpringsAxialForceValues);

            }

            if (SwitchDisp.IsChecked == true)
                SwitchNodes(false);

            // Runs whether or not anything was plotted, so the legend font stays consistent after
            // an entry has been removed.
            ApplyFontToLegend();

            if (ShowWait)
                wait?.EndWaiting();

            this.IsEnabled = true;
        }

        /// <summary>
        /// Same per-view loop as UpdateSpringAxialForceNx, applied to spring pressure.
        /// </summary>
        private void UpdateSpringPressureNx()
        {
            if (!formActive) return;
            if (!IsWindowLoaded) return;
            if (!IsLocked)
            {
                int i = 0;
                while (i < TotNbViews)
                {
                    SetView(i + 1);
                    SgUpdateSpringPressureNx();
                    SaveView(i + 1);
                    i++;
                }
                SetView(curViewIdx);
            }
            else
            {
                SgUpdateSpringPressureNx();
                SaveView(curViewIdx);
            }
        }


        /// <summary>
        /// Mirrors SgUpdateSpringAxialForceNx, using the pressure visuals, the pressure legend and
        /// the pressure menu item.
        /// </summary>
        private void SgUpdateSpringPressureNx()
        {

            if (!formActive) return;

            WaitManager wait = ShowWait ? new WaitManager() : null;
            this.IsEnabled = false;

            if (LegendResultsPlotted.Children.Contains(_legendSpringPressureNx))
                LegendResultsPlotted.Children.Remove(_legendSpringPressureNx);

            if (curView.Vp.Children.Contains(curView.VisualSpringsPressure))
                curView.Vp.Children.Remove(curView.VisualSpringsPressure);

            if (curView.Vp.Children.Contains(curView.VisualSpringsPressureValues))
                curView.Vp.Children.Remove(curView.VisualSpringsPressureValues);

            curView.VisualSpringsPressure?.Children.Clear();
            curView.VisualSpringsPressure = null;

            if (curView.VisualSpringsPressureValues != null)
            {
                curView.VisualSpringsPressureValues.ClearTextModels();
                curView.VisualSpringsPressureValues.Children.Clear();
            }
            curView.VisualSpringsPressureValues = null;

            if (ShowWait)
                wait?.ShowMessage("Generating Visual for Spring Pressure");

            if (SwitchDisp.IsChecked == true)
                SwitchNodes(true);

            // Requires the same spring conditions as axial force (NbSprings > 0 and
            // HaveNinSprings), but reads SpringPressureNxButtonMenu instead.
            if ((NbSprings > 0 && HaveNinSprings) && (SpringPressureNxButtonMenu.IsChecked))
            {
                GenAxialForceOrPressureInSpring(false, out curView.VisualSpringsPressure, out curView.VisualSpringsPressureValues);

                if (!LegendResultsPlotted.Children.Contains(_legendSpringPressureNx))
                    LegendResultsPlotted.Children.Add(_legendSpringPressureNx);

                curView.Vp.Children.Add(curView.VisualSpringsPressure);
                curView.Vp.Children.Add(curView.VisualSpringsPressureValues);

            }

            if (SwitchDisp.IsChecked == true)
                SwitchNodes(false);

            ApplyFontToLegend();

            if (ShowWait)
                wait?.EndWaiting();

            this.IsEnabled = true;
        }

        /// <summary>
        /// Same per-view loop, applied to the truss axial force.
        /// </summary>
        private void UpdateTrussAxialForceNx()
        {
            if (!formActive) return;
            if (!IsWindowLoaded) return;
            if (!IsLocked)
            {
                int i = 0;
                while (i < TotNbViews)
                {
                    SetView(i + 1);
                    SgUpdateTrussAxialForceNx();
                    SaveView(i + 1);
                    i++;
                }
                SetView(curViewIdx);
            }
            else
            {
                SgUpdateTrussAxialForceNx();
                SaveView(curViewIdx);
            }
        }


        /// <summary>
        /// Follows the same teardown-then-rebuild pattern as the spring methods. It also removes
        /// _spForcesInBeams from LegendResults.
        /// </summary>
        private void SgUpdateTrussAxialForceNx()
        {

            if (!formActive) return;

            WaitManager wait = ShowWait ? new WaitManager() : null;
            this.IsEnabled = false;

            if (LegendResultsPlotted.Children.Contains(_legendTrussAxialForceNx))
                LegendResultsPlotted.Children.Remove(_legendTrussAxialForceNx);

            if (LegendResults.Children.Contains(_spForcesInBeams))
                LegendResults.Children.Remove(_spForcesInBeams);

            if (curView.Vp.Children.Contains(curView.VisualTrussAxialForce))
                curView.Vp.Children.Remove(curView.VisualTrussAxialForce);

            if (curView.Vp.Children.Contains(curView.VisualTrussAxialForceValues))
                curView.Vp.Children.Remove(curView.VisualTrussAxialForceValues);

            curView.VisualTrussAxialForce?.Children.Clear();
            curView.VisualTrussAxialForce = null;

            if (curView.VisualTrussAxialForceValues != null)
            {
                curView.VisualTrussAxialForceValues.ClearTextModels();
                curView.VisualTrussAxialForceValues.Children.Clear();
            }
            curView.VisualTrussAxialForceValues = null;

            if (ShowWait)
                wait?.ShowMessage("Generating Visual for Truss Axial Force");

            if (SwitchDisp.IsChecked == true)
                SwitchNodes(true);

            // Draws only when trusses exist, HaveNinTrusses is set and the truss menu item is
            // checked. GenAxialForceInTruss writes directly into the curView truss fields.
            if ((NbTrusses > 0 && HaveNinTrusses) && (TrussAxialForceNxButtonMenu.IsChecked))
            {
                GenAxialForceInTruss(out curView.VisualTrussAxialForce, out curView.VisualTrussAxialForceValues);

                if (!LegendResultsPlotted.Children.Contains(_legendTrussAxialForceNx))
                    LegendResultsPlotted.Children.Add(_legendTrussAxialForceNx);

                curView.Vp.Children.Add(curView.VisualTrussAxialForce);
                curView.Vp.Children.Add(curView.VisualTrussAxialForceValues);

            }

            if (SwitchDisp.IsChecked == true)
                SwitchNodes(false);

            ApplyFontToLegend();

            if (ShowWait)
                wait?.EndWaiting();

            this.IsEnabled = true;
        }
        /// <summary>
        /// Redraws every result type handled by SgUpdateStresses. In the locked case with
        /// curViewIdx = 2, for example, SgUpdateStresses gets slot 1 and SaveView gets view 2.
        /// </summary>
        private void UpdateStresses()
        {
            if (!formActive) return;
            if (!IsWindowLoaded) return;
            if (!IsLocked)
            {
                int i = 0;
                while (i < TotNbViews)
                {
                    SetView(i + 1);
                    SgUpdateStresses(i);
                    SaveView(i + 1);
                    i++;
                }
                SetView(curViewIdx);
            }
            else
            {
                SgUpdateStresses(curViewIdx-1);
                SaveView(curViewIdx);
            }

        }
        /// <summary>
        /// Runs every beam, spring, truss and shell redraw for one view. Beam and shell calls
        /// receive idx for the per-view Store arrays. The spring and truss calls read curView, so
        /// the caller must have already switched to the view that idx refers to.
        /// </summary>
        private void SgUpdateStresses(int idx)
        {
            if (!formActive) return;

            // The four stiffness types come first, then the six force and moment types. Each call
            // reads its own menu item's IsChecked at the time of the call.
            SgUpdateBeamStressesAndStiffness(_legendAxialStiffness, "Generating Visual for Beam Axial Stiffness", AxialStiffnessButtonMenu.IsChecked, TypeOfStress.AxialStiffness, idx);
            SgUpdateBeamStressesAndStiffness(_legendBendingStiffness, "Generating Visual for Beam Bending Stiffness", BendingStiffnessButtonMenu.IsChecked, TypeOfStress.BendingStiffness, idx);
            SgUpdateBeamStressesAndStiffness(_legendBendingStiffnessY, "Generating Visual for Beam Bending Stiffness Y", BendingStiffnessYButtonMenu.IsChecked, TypeOfStress.BendingStiffnessY, idx);
            SgUpdateBeamStressesAndStiffness(_legendBendingStiffnessZ, "Generating Visual for Beam Bending Stiffness Z", BendingStiffnessZButtonMenu.IsChecked, TypeOfStress.BendingStiffnessZ, idx);

            SgUpdateBeamStressesAndStiffness(_legendAxialForceNx, "Generating Visual for Beam Axial Force Nx", AxialForceNxButtonMenu.IsChecked, TypeOfStress.AxialForce, idx);
            SgUpdateBeamStressesAndStiffness(_legendBendingMomentMw, "Generating Visual for Beam Bending Moment Mw", BendingMomentMwButtonMenu.IsChecked, TypeOfStress.BendingMw, idx);
            SgUpdateBeamStressesAndStiffness(_legendBendingMomentMy, "Generating Visual for Beam Bending Moment My", BendingMomentMyButtonMenu.IsChecked, TypeOfStress.BendingMy, idx);
            SgUpdateBeamStressesAndStiffness(_legendBendingMomentMz, "Generating Visual for Beam Bending Moment Mz", BendingMomentMzButtonMenu.IsChecked, TypeOfStress.BendingMz, idx);
            SgUpdateBeamStressesAndStiffness(_legendShearForceVy, "Generating Visual for Beam Shear Force Vy", ShearForceVyButtonMenu.IsChecked, TypeOfStress.ShearVy, idx);
            SgUpdateBeamStressesAndStiffness(_legendShearForceVz, "Generating Visual for Beam Shear Force Vz", ShearForceVzButtonMenu.IsChecked, TypeOfStress.ShearVz, idx);
            // These three calls run after the beam calls and before the shell calls, and each
            // applies its own menu check.
            SgUpdateSpringAxialForceNx();
            SgUpdateSpringPressureNx();
            SgUpdateTrussAxialForceNx();

            // The six membrane types are passed with their own legend, message, menu state and
            // TypeOfStress.
            SgUpdateShellForcesAndMoments(_legendMembraneForceNx, "Generating Visual for Shell Membrane Force Nx", MembraneForceNxButtonMenu.IsChecked, TypeOfStress.StressNx, idx);
            SgUpdateShellForcesAndMoments(_legendMembraneForceNy, "Generating Visual for Shell Membrane Force Ny", MembraneForceNyButtonMenu.IsChecked, TypeOfStress.StressNy, idx);
            SgUpdateShellForcesAndMoments(_legendMembraneForceNxy, "Generating Visual for Shell Membrane Force Nxy", MembraneForceNxyButtonMenu.IsChecked, TypeOfStress.StressNxy, idx);
            SgUpdateShellForcesAndMoments(_legendMembraneForceN1, "Generating Visual for Shell Membrane Force N1", MembraneForceN1ButtonMenu.IsChecked, TypeOfStress.StressN1, idx);
            SgUpdateShellForcesAndMoments(_legendMembraneForceN2, "Generating Visual for Shell Membrane Force N2", MembraneForceN2ButtonMenu.IsChecked, TypeOfStress.StressN2, idx);
            SgUpdateShellForcesAndMoments(_legendMembraneForceN1N2, "Generating Visual for Shell Membrane Force N1N2", MembraneForceN1N2ButtonMenu.IsChecked, TypeOfStress.StressN1N2, idx);

            // The six bending types are passed the same way as the membrane types.
            SgUpdateShellForcesAndMoments(_legendBendingForceMx, "Generating Visual for Shell Bending Force Mx", BendingForceMxButtonMenu.IsChecked, TypeOfStress.StressMx, idx);
            SgUpdateShellForcesAndMoments(_legendBendingForceMy, "Generating Visual for Shell Bending Force My", BendingForceMyButtonMenu.IsChecked, TypeOfStress.StressMy, idx);
            SgUpdateShellForcesAndMoments(_legendBendingForceMxy, "Generating Visual for Shell Bending Force Mxy", BendingForceMxyButtonMenu.IsChecked, TypeOfStress.StressMxy, idx);
            SgUpdateShellForcesAndMoments(_legendBendingForceM1, "Generating Visual for Shell Bending Force M1", BendingForceM1ButtonMenu.IsChecked, TypeOfStress.StressM1, idx);
            SgUpdateShellForcesAndMoments(_legendBendingForceM2, "Generating Visual for Shell Bending Force M2", BendingForceM2ButtonMenu.IsChecked, TypeOfStress.StressM2, idx);
            SgUpdateShellForcesAndMoments(_legendBendingForceM1M2, "Generating Visual for Shell Bending Force M1M2", BendingForceM1M2ButtonMenu.IsChecked, TypeOfStress.StressM1M2, idx);
        }


        /// <summary>
        /// Same per-view loop as UpdateStresses, applied to the NGSSD results; locked mode passes
        /// slot curViewIdx - 1.
        /// </summary>
        private void UpdateNGSSD()
        {
            if (!formActive) return;
            if (!IsWindowLoaded) return;
            if (!IsLocked)
            {
                int i = 0;
                while (i < TotNbViews)
                {
                    SetView(i + 1);
                    SgUpdateNGSSD(i);
                    SaveView(i + 1);
                    i++;
                }
                SetView(curViewIdx);
            }
            else
            {
                SgUpdateNGSSD(curViewIdx - 1);
                SaveView(curViewIdx);
            }

        }
        /// <summary>
        /// Asks SgUpdateShellNGSSD to redraw each NGSSD result type for slot idx, passing each
        /// type's menu state. The calls share three legends: _legendNGSA for the strain and rebar
        /// strain types, _legendNGSE for the stress and rebar stress types, and _legendNGDA for the
        /// damage types.
        /// </summary>
        private void SgUpdateNGSSD(int idx)
        {
            if (!formActive) return;

            // Strain types come in mean, max-tension and max-compression triples for X, Y and XY.
            SgUpdateShellNGSSD(_legendNGSA, "Generating Visual for Mean Strains X", NGSSDEpsXMeanButtonMenu.IsChecked, TypeOfNGSSD.EpsXMean, idx);
            SgUpdateShellNGSSD(_legendNGSA, "Generating Visual for Max Tension Strains X", NGSSDEpsXMaxButtonMenu.IsChecked, TypeOfNGSSD.EpsXMax, idx);
            SgUpdateShellNGSSD(_legendNGSA, "Generating Visual for Max Compression Strains X", NGSSDEpsXMinButtonMenu.IsChecked, TypeOfNGSSD.EpsXMin, idx);
            SgUpdateShellNGSSD(_legendNGSA, "Generating Visual for Mean Strains Y", NGSSDEpsYMeanButtonMenu.IsChecked, TypeOfNGSSD.EpsYMean, idx);
            SgUpdateShellNGSSD(_legendNGSA, "Generating Visual for Max Tension Strains Y", NGSSDEpsYMaxButtonMenu.IsChecked, TypeOfNGSSD.EpsYMax, idx);
            SgUpdateShellNGSSD(_legendNGSA, "Generating Visual for Max Compression Strains Y", NGSSDEpsYMinButtonMenu.IsChecked, TypeOfNGSSD.EpsYMin, idx);
            SgUpdateShellNGSSD(_legendNGSA, "Generating Visual for Mean Strains XY", NGSSDEpsXYMeanButtonMenu.IsChecked, TypeOfNGSSD.EpsXYMean, idx);
            SgUpdateShellNGSSD(_legendNGSA, "Generating Visual for Max Tension Strains XY", NGSSDEpsXYMaxButtonMenu.IsChecked, TypeOfNGSSD.EpsXYMax, idx);
            SgUpdateShellNGSSD(_legendNGSA, "Generating Visual for Max Compression Strains XY", NGSSDEpsXYMinButtonMenu.IsChecked, TypeOfNGSSD.EpsXYMin, idx);

            // The stress triples follow the same X, Y, XY and mean/max/min order as the strains.
            SgUpdateShellNGSSD(_legendNGSE, "Generating Visual for Mean Stresses X", NGSSDSigmaXMeanButtonMenu.IsChecked, TypeOfNGSSD.SigmaXMean, idx);
            SgUpdateShellNGSSD(_legendNGSE, "Generating Visual for Max Tension Stresses X", NGSSDSigmaXMaxButtonMenu.IsChecked, TypeOfNGSSD.SigmaXMax, idx);
            SgUpdateShellNGSSD(_legendNGSE, "Generating Visual for Max Compression Stresses X", NGSSDSigmaXMinButtonMenu.IsChecked, TypeOfNGSSD.SigmaXMin, idx);
            SgUpdateShellNGSSD(_legendNGSE, "Generating Visual for Mean Stresses Y", NGSSDSigmaYMeanButtonMenu.IsChecked, TypeOfNGSSD.SigmaYMean, idx);
            SgUpdateShellNGSSD(_legendNGSE, "Generating Visual for Max Tension Stresses Y", NGSSDSigmaYMaxButtonMenu.IsChecked, TypeOfNGSSD.SigmaYMax, idx);
            SgUpdateShellNGSSD(_legendNGSE, "Generating Visual for Max Compression Stresses Y", NGSSDSigmaYMinButtonMenu.IsChecked, TypeOfNGSSD.SigmaYMin, idx);
            SgUpdateShellNGSSD(_legendNGSE, "Generating Visual for Mean Stresses XY", NGSSDSigmaXYMeanButtonMenu.IsChecked, TypeOfNGSSD.SigmaXYMean, idx);
            SgUpdateShellNGSSD(_legendNGSE, "Generating Visual for Max Tension Stresses XY", NGSSDSigmaXYMaxButtonMenu.IsChecked, TypeOfNGSSD.SigmaXYMax, idx);
            SgUpdateShellNGSSD(_legendNGSE, "Generating Visual for Max Compression Stresses XY", NGSSDSigmaXYMinButtonMenu.IsChecked, TypeOfNGSSD.SigmaXYMin, idx);

            // The tension and compression damage types have only mean and max variants.
            SgUpdateShellNGSSD(_legendNGDA, "Generating Visual for Mean Tension Damage", NGSSDTractDMeanButtonMenu.IsChecked, TypeOfNGSSD.TractDMean, idx);
            SgUpdateShellNGSSD(_legendNGDA, "Generating Visual for Max Tension Damage", NGSSDTractDMaxButtonMenu.IsChecked, TypeOfNGSSD.TractDMax, idx);
            SgUpdateShellNGSSD(_legendNGDA, "Generating Visual for Mean Compression Damage", NGSSDCompDMeanButtonMenu.IsChecked, TypeOfNGSSD.CompDMean, idx);
            SgUpdateShellNGSSD(_legendNGDA, "Generating Visual for Max Compression Damage", NGSSDCompDMaxButtonMenu.IsChecked, TypeOfNGSSD.CompDMax, idx);

            // The two accumulated plastic types are also drawn with the damage legend _legendNGDA.
            SgUpdateShellNGSSD(_legendNGDA, "Generating Visual for Mean Accumulated Plastic Damage", NGSSDAPSMeanButtonMenu.IsChecked, TypeOfNGSSD.APSMean, idx);

            SgUpdateShellNGSSD(_legendNGDA, "Generating Visual for Max Accumulated Plastic Damage", NGSSDAPSMaxButtonMenu.IsChecked, TypeOfNGSSD.APSMax, idx);

            // The rebar strain and stress types reuse the NGSA and NGSE legends of the plain
            // strain and stress types.
            SgUpdateShellNGSSD(_legendNGSA, "Generating Visual for Mean Shell Rebars Strains", NGSSDRebarsSAMeanButtonMenu.IsChecked, TypeOfNGSSD.RebarsSAMean, idx);
            SgUpdateShellNGSSD(_legendNGSA, "Generating Visual for Max Tension Shell Rebars Strains", NGSSDRebarsSAMaxButtonMenu.IsChecked, TypeOfNGSSD.RebarsSAMax, idx);
            SgUpdateShellNGSSD(_legendNGSA, "Generating Visual for Max Compression Shell Rebars Strains", NGSSDRebarsSAMinButtonMenu.IsChecked, TypeOfNGSSD.RebarsSAMin, idx);
            SgUpdateShellNGSSD(_legendNGSE, "Generating Visual for Mean Shell Rebars Stresses", NGSSDRebarsSEMeanButtonMenu.IsChecked, TypeOfNGSSD.RebarsSEMean, idx);
            SgUpdateShellNGSSD(_legendNGSE, "Generating Visual for Max Tension Shell Rebars Stresses", NGSSDRebarsSEMaxButtonMenu.IsChecked, TypeOfNGSSD.RebarsSEMax, idx);
            SgUpdateShellNGSSD(_legendNGSE, "Generating Visual for Max Compression Shell Rebars Stresses", NGSSDRebarsSEMinButtonMenu.IsChecked, TypeOfNGSSD.RebarsSEMin, idx);

        }
        /// <summary>
        /// Writes str0 into the StoreCurrentShellFM slot of every view, or only of the current view
        /// when views are locked. Each write sits between SetView and SaveView, the same cycle the
        /// redraw wrappers use, and the original view is restored afterwards.
        /// </summary>
        private void StoreStringShellFM(string str0)
        {
            if (!formActive) return;
            if (!IsWindowLoaded) return;
            if (!IsLocked)
            {
                for (int i = 0; i < TotNbViews; i++)
                {
                    SetView(i + 1);
                    StoreCurrentShellFM[i] = str0;
                    SaveView(i + 1);
                }
                SetView(curViewIdx);
            }
            else
            {
                StoreCurrentShellFM[curViewIdx - 1] = str0;
                SaveView(curViewIdx);
            }
        }


        /// <summary>
        /// Redraws a single shell force or moment type, as chosen by the caller, across views. It
        /// passes the caller's ischeck value unchanged to every view rather than reading a menu
        /// item, and maps view i+1 to slot i.
        /// </summary>
        private void UpdateShellForcesAndMoments(TextBlock leg, string infomsg, bool ischeck, TypeOfStress stressType)
        {
            if (!formActive) return;
            if (!IsWindowLoaded) return;
            if (!IsLocked)
            {
                int i = 0;
                while (i < TotNbViews)
                {
                    SetView(i + 1);
                    SgUpdateShellForcesAndMoments(leg, infomsg, ischeck, stressType, i);
                    SaveView(i + 1);
                    i++;
                }
                SetView(curViewIdx);
            }
            else
            {
                SgUpdateShellForcesAndMoments(leg, infomsg, ischeck, stressType, curViewIdx - 1);
                SaveView(curViewIdx);
            }
        }


    }
}
