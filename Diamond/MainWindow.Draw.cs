/*
 * Rebuilds the result overlays drawn in the window's 3D viewports and their legend entries, and
 * builds the point cloud used for nodes. Each Update* entry point does nothing until the form is
 * active and the window is loaded. When views are not locked, it visits every view in turn with
 * SetView, the matching Sg* rebuild and SaveView. When views are locked, it touches only the
 * current one. Each Sg* rebuild follows the same sequence: optionally show a wait message, disable
 * the window, and detach the old legend and visual. It then regenerates the overlay only if its
 * option is on, re-adds the legend, reapplies the legend font and re-enables the window.
 * SgUpdateAll chains the per-element rebuilds and then picks result overlays by scenario.
 */
using Diamond.Common;
using Diamond.Common.Models;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace Diamond;

public partial class MainWindow : Window
{
    /// <summary>
    /// Rebuilds at most one shell force or moment overlay for the current view, stored in slot idx.
    /// It is called once per quantity with a different infomsg, and only the call whose infomsg
    /// equals StoreCurrentShellFM[idx] goes past the guards. For example, if that slot holds the Ny
    /// message, the Nx call returns at the third guard and the Ny call redraws.
    /// StoreShellFMCol[idx] keeps the one visual so it can be removed on the next pass.
    /// </summary>
    private void SgUpdateShellForcesAndMoments(TextBlock leg, string infomsg, bool ischeck, TypeOfStress stressType, int idx)
    {
        // Created before the guards because GenForcesInShells receives it by ref and may fill or
        // replace it; whatever it holds afterwards is what gets stored and shown.
        ModelVisual3D modelVisual = new ModelVisual3D();
        // With a zero-width or zero-height viewport there is nothing to render into, so the method
        // returns before any legend or viewport state is touched.
        if (curView.Vp.ActualWidth == 0.0 || curView.Vp.ActualHeight == 0.0)
        {
            return;
        }
        if (!formActive)
        {
            return;
        }
        // Skips every quantity except the one recorded for this slot, so one pass through all the
        // shell calls redraws a single overlay.
        if (StoreCurrentShellFM[idx] != infomsg)
        {
            return;
        }
        // The dialog exists only when ShowWait is set; the later ShowMessage and EndWaiting calls
        // use ?. so a null dialog is harmless.
        WaitManager dlg = ((!ShowWait) ? null : new WaitManager());
        // Blocks user input while the overlay is rebuilt; the matching IsEnabled = true is the
        // last statement, so any early return added after this point must also re-enable the
        // window.
        IsEnabled = false;
        // The old legend, the shared shell-stress panel and the old visual are always detached
        // first. Turning the option off therefore leaves nothing on screen, and turning it on
        // cannot add a second copy.
        if (LegendResultsPlotted.Children.Contains(leg))
        {
            LegendResultsPlotted.Children.Remove(leg);
        }
        // _spStressesInShells is one panel shared by all shell quantities, so it is removed and
        // re-added together with whichever legend is active.
        if (LegendResults.Children.Contains(_spStressesInShells))
        {
            LegendResults.Children.Remove(_spStressesInShells);
        }
        if (curView.Vp.Children.Contains(StoreShellFMCol[idx]))
        {
            curView.Vp.Children.Remove(StoreShellFMCol[idx]);
        }
        if (ShowWait)
        {
            dlg?.ShowMessage(infomsg);
        }
        // SwitchNodes(true) here and SwitchNodes(false) after generation are both conditioned on
        // the same SwitchDisp check and must stay paired around the generation step.
        if (SwitchDisp.IsChecked == true)
        {
            SwitchNodes(isChecked: true);
        }
        if (ischeck)
        {
            // The stress type selects which shell quantity GenForcesInShells builds. The resulting
            // visual is stored in the slot before it is added, so the next call can find it and
            // remove it.
            GenForcesInShells(stressType, ref modelVisual);
            StoreShellFMCol[idx] = modelVisual;
            curView.Vp.Children.Add(modelVisual);
            // The Contains checks keep repeated calls from inserting the same legend element twice
            // into the panel.
            if (!LegendResultsPlotted.Children.Contains(leg))
            {
                LegendResultsPlotted.Children.Add(leg);
            }
            if (!LegendResults.Children.Contains(_spStressesInShells))
            {
                LegendResults.Children.Add(_spStressesInShells);
            }
        }
        else
        {
            // Clearing the slot records that this view no longer shows a shell overlay; the visual
            // itself was already removed from the viewport above.
            StoreShellFMCol[idx] = null;
        }
        // Runs whether the overlay was turned on or off, so the shell legends follow the current
        // state in both cases.
        UpdateShellStressesLegends();
        if (SwitchDisp.IsChecked == true)
        {
            SwitchNodes(isChecked: false);
        }
        ApplyFontToLegend();
        if (ShowWait)
        {
            dlg?.EndWaiting();
        }
        IsEnabled = true;
    }
    /// <summary>
    /// SetView and SaveView take 1-based view numbers, while the Sg* method takes a 0-based index.
    /// For example, with TotNbViews = 3 the loop runs SetView(1)/Sg(0)/SaveView(1) through
    /// SetView(3)/Sg(2)/SaveView(3).
    /// </summary>
    private void UpdateFiberStresses()
    {
        if (!formActive || !IsWindowLoaded)
        {
            return;
        }
        if (!IsLocked)
        {
            for (int i = 0; i < TotNbViews; i++)
            {
                SetView(i + 1);
                SgUpdateFiberStresses(i);
                SaveView(i + 1);
            }
            // The loop leaves the last view active, so the view the user was on is restored
            // afterwards.
            SetView(curViewIdx);
        }
        else
        {
            // When locked, curView is already the current view, so no SetView is needed; only the
            // index conversion to 0-based is applied.
            SgUpdateFiberStresses(curViewIdx - 1);
            SaveView(curViewIdx);
        }
    }
    /// <summary>
    /// Rebuilds the fiber-stress overlay of the current view; idx is the 0-based view index passed
    /// on to GenSolids.
    /// </summary>
    private void SgUpdateFiberStresses(int idx)
    {
        if (!formActive)
        {
            return;
        }
        WaitManager dlg = ((!ShowWait) ? null : new WaitManager());
        IsEnabled = false;
        if (LegendResultsPlotted.Children.Contains(_legendFiberStressesPlot))
        {
            LegendResultsPlotted.Children.Remove(_legendFiberStressesPlot);
        }
        if (LegendResults.Children.Contains(_spFiberStresses))
        {
            LegendResults.Children.Remove(_spFiberStresses);
        }
        // The solids visual is emptied and regenerated for this view. When NbSolids is 0 the
        // emptied visual stays assigned and no new one is generated.
        curView.VisualSolids?.Children.Clear();
        if (NbSolids > 0)
        {
            curView.VisualSolids = GenSolids(GeomOrMatProperties, false, false, idx);
        }
        // The fiber visual is detached from the viewport before it is cleared, so the viewport
        // never holds a half-cleared model.
        if (curView.Vp.Children.Contains(curView.VisualFiberStresses))
        {
            curView.Vp.Children.Remove(curView.VisualFiberStresses);
        }
        curView.VisualFiberStresses?.Children.Clear();
        // Besides its children, the Content is also set to null, so the reused visual holds no
        // geometry before GenFiberStresses runs.
        if (curView.VisualFiberStresses != null)
        {
            curView.VisualFiberStresses.Children.Clear();
            curView.VisualFiberStresses.Content = null;
        }
        if (ShowWait)
        {
            dlg?.ShowMessage("Generating Visual for Fiber Stresses");
        }
        if (SwitchDisp.IsChecked == true)
        {
            SwitchNodes(isChecked: true);
        }
        // FiberStresses is the on/off option; when it is false the overlay and both legend entries
        // stay removed after the steps above.
        if (FiberStresses)
        {
            GenFiberStresses();
            if (!LegendResultsPlotted.Children.Contains(_legendFiberStressesPlot))
            {
                LegendResultsPlotted.Children.Add(_legendFiberStressesPlot);
            }
            if (!LegendResults.Children.Contains(_spFiberStresses))
            {
                LegendResults.Children.Add(_spFiberStresses);
            }
            // The visual was detached above, so adding it here cannot produce a duplicate child in
            // the viewport.
            curView.Vp.Children.Add(curView.VisualFiberStresses);
        }
        if (SwitchDisp.IsChecked == true)
        {
            SwitchNodes(isChecked: false);
        }
        ApplyFontToLegend();
        if (ShowWait)
        {
            dlg?.EndWaiting();
        }
        IsEnabled = true;
    }

    /// <summary>
    /// Same all-views or current-view dispatch as for fiber stresses, applied to the fiber-strain
    /// overlay.
    /// </summary>
    private void UpdateFiberStrains()
    {
        if (!formActive || !IsWindowLoaded)
        {
            return;
        }
        if (!IsLocked)
        {
            for (int i = 0; i < TotNbViews; i++)
            {
                SetView(i + 1);
                SgUpdateFiberStrains(i);
                SaveView(i + 1);
            }
            SetView(curViewIdx);
        }
        else
        {
            SgUpdateFiberStrains(curViewIdx - 1);
            SaveView(curViewIdx);
        }
    }
    /// <summary>
    /// Mirrors SgUpdateFiberStresses step for step, using the strain visual, the strain legends and
    /// the FiberStrains option.
    /// </summary>
    private void SgUpdateFiberStrains(int idx)
    {
        if (!formActive)
        {
            return;
        }
        WaitManager dlg = ((!ShowWait) ? null : new WaitManager());
        IsEnabled = false;
        if (LegendResultsPlotted.Children.Contains(_legendFiberStrainsPlot))
        {
            LegendResultsPlotted.Children.Remove(_legendFiberStrainsPlot);
        }
        if (LegendResults.Children.Contains(_spFiberStrains))
        {
            LegendResults.Children.Remove(_spFiberStrains);
        }
        // Solids are regenerated here as well, so each of the three fiber rebuilds leaves the
        // solids visual freshly built for view idx.
        curView.VisualSolids?.Children.Clear();
        if (NbSolids > 0)
        {
            curView.VisualSolids = GenSolids(GeomOrMatProperties, false, false, idx);
        }
        if (curView.Vp.Children.Contains(curView.VisualFiberStrains))
        {
            curView.Vp.Children.Remove(curView.VisualFiberStrains);
        }
        // Children and Content are both cleared so nothing from the previous strain plot remains
        // in the reused visual.
        curView.VisualFiberStrains?.Children.Clear();
        if (curView.VisualFiberStrains != null)
        {
            curView.VisualFiberStrains.Children.Clear();
            curView.VisualFiberStrains.Content = null;
        }
        if (ShowWait)
        {
            dlg?.ShowMessage("Generating Visual for Fiber Strains");
        }
        if (SwitchDisp.IsChecked == true)
        {
            SwitchNodes(isChecked: true);
        }
        // Only when FiberStrains is set are the strain visual generated, its legends re-added and
        // the visual attached to the viewport.
        if (FiberStrains)
        {
            GenFiberStrains();
            if (!LegendResultsPlotted.Children.Contains(_legendFiberStrainsPlot))
            {
                LegendResultsPlotted.Children.Add(_legendFiberStrainsPlot);
            }
            if (!LegendResults.Children.Contains(_spFiberStrains))
            {
                LegendResults.Children.Add(_spFiberStrains);
            }
            curView.Vp.Children.Add(curView.VisualFiberStrains);
        }
        if (SwitchDisp.IsChecked == true)
        {
            SwitchNodes(isChecked: false);
        }
        ApplyFontToLegend();
        if (ShowWait)
        {
            dlg?.EndWaiting();
        }
        IsEnabled = true;
    }

    /// <summary>
    /// Same dispatch again, applied to the fiber-modulus overlay.
    /// </summary>
    private void UpdateFiberModulus()
    {
        if (!formActive || !IsWindowLoaded)
        {
            return;
        }
        if (!IsLocked)
        {
            for (int i = 0; i < TotNbViews; i++)
            {
                SetView(i + 1);
                SgUpdateFiberModulus(i);
                SaveView(i + 1);
            }
            SetView(curViewIdx);
        }
        else
        {
            SgUpdateFiberModulus(curViewIdx - 1);
            SaveView(curViewIdx);
        }
    }
    /// <summary>
    /// Mirrors the stress and strain rebuilds, using the modulus visual, its legends and the
    /// FiberModulus option.
    /// </summary>
    private void SgUpdateFiberModulus(int idx)
    {
        if (!formActive)
        {
            return;
        }
        WaitManager dlg = ((!ShowWait) ? null : new WaitManager());
        IsEnabled = false;
        if (LegendResultsPlotted.Children.Contains(_legendFiberModulusPlot))
        {
            LegendResultsPlotted.Children.Remove(_legendFiberModulusPlot);
        }
        if (LegendResults.Children.Contains(_spFiberModulus))
        {
            LegendResults.Children.Remove(_spFiberModulus);
        }
        // Solids visual emptied and regenerated for view idx when any solids exist, as in the
        // other fiber rebuilds.
        curView.VisualSolids?.Children.Clear();
        if (NbSolids > 0)
        {
            curView.VisualSolids = GenSolids(GeomOrMatProperties, false, false, idx);
        }
        if (curView.Vp.Children.Contains(curView.VisualFiberModulus))
        {
            curView.Vp.Children.Remove(curView.VisualFiberModulus);
        }
        // Children and Content are both cleared before regeneration so the reused visual starts
        // empty.
        curView.VisualFiberModulus?.Children.Clear();
        if (curView.VisualFiberModulus != null)
        {
            curView.VisualFiberModulus.Children.Clear();
            curView.VisualFiberModulus.Content = null;
        }
        if (ShowWait)
        {
            dlg?.ShowMessage("Generating Visual for Fiber Modulus");
        }
        if (SwitchDisp.IsChecked == true)
        {
            SwitchNodes(isChecked: true);
        }
        // When FiberModulus is false the method still ends by reapplying the legend font and
        // re-enabling the window.
        if (FiberModulus)
        {
            GenFiberModulus();
            if (!LegendResultsPlotted.Children.Contains(_legendFiberModulusPlot))
            {
                LegendResultsPlotted.Children.Add(_legendFiberModulusPlot);
            }
            if (!LegendResults.Children.Contains(_spFiberModulus))
            {
                LegendResults.Children.Add(_spFiberModulus);
            }
            curView.Vp.Children.Add(curView.VisualFiberModulus);
        }
        if (SwitchDisp.IsChecked == true)
        {
            SwitchNodes(isChecked: false);
        }
        ApplyFontToLegend();
        if (ShowWait)
        {
            dlg?.EndWaiting();
        }
        IsEnabled = true;
    }
    /// <summary>
    /// Full refresh: applies SgUpdateAll to every view when unlocked, or only to the current view
    /// when locked, saving each view afterwards.
    /// </summary>
    private void UpdateAll()
    {
        if (!formActive || !IsWindowLoaded)
        {
            return;
        }
        if (!IsLocked)
        {
            for (int i = 0; i < TotNbViews; i++)
            {
                SetView(i + 1);
                SgUpdateAll(i);
                SaveView(i + 1);
            }
            SetView(curViewIdx);
        }
        else
        {
            SgUpdateAll(curViewIdx - 1);
            SaveView(curViewIdx);
        }
    }
    /// <summary>
    /// Refreshes element geometry first, then overlays and numbering, then the results for the
    /// active scenario; idx is the 0-based view index.
    /// </summary>
    private void SgUpdateAll(int idx)
    {
        SgUpdateNodes();
        SgUpdateBeams(idx);
        SgUpdateTrusses(idx);
        SgUpdateSprings(idx);
        SgUpdateShells(idx);
        SgUpdateSolids(idx);
        SgUpdateLocalAxes();
        // Section contours, fire overlays and the SAME overlay are refreshed only when
        // compaVersion is non-negative; the last two also need their presence flags.
        if (compaVersion >= 0)
        {
            SgUpdateSectionContours();
        }
        if (compaVersion >= 0 && (HasHasemi || HasLocafi))
        {
            SgUpdateLFires();
        }
        if (compaVersion >= 0 && HasSAME)
        {
            SgUpdateSAME();
        }
        SgUpdateFrontiers();
        SgUpdateContour();
        SgUpdateMesh();
        SgUpdateVoids();
        SgUpdateSupports();
        SgUpdateNodeNumbering();
        SgUpdateElementNumbering();
        // Result overlays depend on the scenario, and a scenario not listed here gets no result
        // refresh. OldTemperat and Temperature run the same steps.
        switch (TypeScenario)
        {
            case Scenario.OldTemperat:
                SgUpdateTemperature();
                SgUpdateTempValues();
                if (HasTVoids)
                {
                    SgUpdateTVoid();
                }
                break;
            case Scenario.Temperature:
                SgUpdateTemperature();
                SgUpdateTempValues();
                if (HasTVoids)
                {
                    SgUpdateTVoid();
                }
                break;
            case Scenario.Torsion:
                SgUpdateWarping();
                break;
            case Scenario.Mechanical:
                SgUpdateReactions();
                SgUpdateRelax();
                SgUpdatePonctualLoads();
                SgUpdateDistributedLoads();
                SgUpdateTrapGlobalLoads();
                SgUpdateTrapLocalLoads();
                SgUpdateHyLoads();
                SgUpdateDisplacements();
                if (HasDefVectors)
                {
                    SgUpdateDefVects();
                }
                // One call per beam quantity; each call receives its own legend, wait message,
                // menu check state and stress type.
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
                SgUpdateSpringAxialForceNx();
                SgUpdateSpringPressureNx();
                SgUpdateTrussAxialForceNx();
                // All twelve shell calls share slot idx, so only the quantity whose message is
                // stored in StoreCurrentShellFM[idx] is redrawn in this view.
                SgUpdateShellForcesAndMoments(_legendMembraneForceNx, "Generating Visual for Shell Membrane Force Nx", MembraneForceNxButtonMenu.IsChecked, TypeOfStress.StressNx, idx);
                SgUpdateShellForcesAndMoments(_legendMembraneForceNy, "Generating Visual for Shell Membrane Force Ny", MembraneForceNyButtonMenu.IsChecked, TypeOfStress.StressNy, idx);
                SgUpdateShellForcesAndMoments(_legendMembraneForceNxy, "Generating Visual for Shell Membrane Force Nxy", MembraneForceNxyButtonMenu.IsChecked, TypeOfStress.StressNxy, idx);
                SgUpdateShellForcesAndMoments(_legendMembraneForceN1, "Generating Visual for Shell Membrane Force N1", MembraneForceN1ButtonMenu.IsChecked, TypeOfStress.StressN1, idx);
                SgUpdateShellForcesAndMoments(_legendMembraneForceN2, "Generating Visual for Shell Membrane Force N2", MembraneForceN2ButtonMenu.IsChecked, TypeOfStress.StressN2, idx);
                SgUpdateShellForcesAndMoments(_legendMembraneForceN1N2, "Generating Visual for Shell Membrane Force N1N2", MembraneForceN1N2ButtonMenu.IsChecked, TypeOfStress.StressN1N2, idx);
                SgUpdateShellForcesAndMoments(_legendBendingForceMx, "Generating Visual for Shell Bending Force Mx", BendingForceMxButtonMenu.IsChecked, TypeOfStress.StressMx, idx);
                SgUpdateShellForcesAndMoments(_legendBendingForceMy, "Generating Visual for Shell Bending Force My", BendingForceMyButtonMenu.IsChecked, TypeOfStress.StressMy, idx);
                SgUpdateShellForcesAndMoments(_legendBendingForceMxy, "Generating Visual for Shell Bending Force Mxy", BendingForceMxyButtonMenu.IsChecked, TypeOfStress.StressMxy, idx);
                SgUpdateShellForcesAndMoments(_legendBendingForceM1, "Generating Visual for Shell Bending Force M1", BendingForceM1ButtonMenu.IsChecked, TypeOfStress.StressM1, idx);
                SgUpdateShellForcesAndMoments(_legendBendingForceM2, "Generating Visual for Shell Bending Force M2", BendingForceM2ButtonMenu.IsChecked, TypeOfStress.StressM2, idx);
                SgUpdateShellForcesAndMoments(_legendBendingForceM1M2, "Generating Visual for Shell Bending Force M1M2", BendingForceM1M2ButtonMenu.IsChecked, TypeOfStress.StressM1M2, idx);
                // The three beam-shell temperature overlays are refreshed only when codeVersion
                // equals this literal and element temperatures are present.
                if (codeVersion == "ZENVOLIN" && HasElemTemp)
                {
                    SgUpdateBSTemperatures("Generating Min Beam-Shell Temperatures", MinTemperaturesBSButtonMenu.IsChecked, idx, "min");
                    SgUpdateBSTemperatures("Generating Max Beam-Shell Temperatures", MaxTemperaturesBSButtonMenu.IsChecked, idx, "max");
                    SgUpdateBSTemperatures("Generating Mean Beam-Shell Temperatures", MeanTemperaturesBSButtonMenu.IsChecked, idx, "mean");
                }
                // The NGSSD quantities share three legends: _legendNGSA for the strain quantities,
                // _legendNGSE for the stresses and _legendNGDA for the damage quantities, each
                // with its own menu check state.
                SgUpdateShellNGSSD(_legendNGSA, "Generating Visual for Mean Strains X", NGSSDEpsXMeanButtonMenu.IsChecked, TypeOfNGSSD.EpsXMean, idx);
                SgUpdateShellNGSSD(_legendNGSA, "Generating Visual for Max Tension Strains X", NGSSDEpsXMaxButtonMenu.IsChecked, TypeOfNGSSD.EpsXMax, idx);
                SgUpdateShellNGSSD(_legendNGSA, "Generating Visual for Max Compression Strains X", NGSSDEpsXMinButtonMenu.IsChecked, TypeOfNGSSD.EpsXMin, idx);
                SgUpdateShellNGSSD(_legendNGSA, "Generating Visual for Mean Strains Y", NGSSDEpsYMeanButtonMenu.IsChecked, TypeOfNGSSD.EpsYMean, idx);
                SgUpdateShellNGSSD(_legendNGSA, "Generating Visual for Max Tension Strains Y", NGSSDEpsYMaxButtonMenu.IsChecked, TypeOfNGSSD.EpsYMax, idx);
                SgUpdateShellNGSSD(_legendNGSA, "Generating Visual for Max Compression Strains Y", NGSSDEpsYMinButtonMenu.IsChecked, TypeOfNGSSD.EpsYMin, idx);
                SgUpdateShellNGSSD(_legendNGSA, "Generating Visual for Mean Strains XY", NGSSDEpsXYMeanButtonMenu.IsChecked, TypeOfNGSSD.EpsXYMean, idx);
                SgUpdateShellNGSSD(_legendNGSA, "Generating Visual for Max Tension Strains XY", NGSSDEpsXYMaxButtonMenu.IsChecked, TypeOfNGSSD.EpsXYMax, idx);
                SgUpdateShellNGSSD(_legendNGSA, "Generating Visual for Max Compression Strains XY", NGSSDEpsXYMinButtonMenu.IsChecked, TypeOfNGSSD.EpsXYMin, idx);
                SgUpdateShellNGSSD(_legendNGSE, "Generating Visual for Mean Stresses X", NGSSDSigmaXMeanButtonMenu.IsChecked, TypeOfNGSSD.SigmaXMean, idx);
                SgUpdateShellNGSSD(_legendNGSE, "Generating Visual for Max Tension Stresses X", NGSSDSigmaXMaxButtonMenu.IsChecked, TypeOfNGSSD.SigmaXMax, idx);
                SgUpdateShellNGSSD(_legendNGSE, "Generating Visual for Max Compression Stresses X", NGSSDSigmaXMinButtonMenu.IsChecked, TypeOfNGSSD.SigmaXMin, idx);
                SgUpdateShellNGSSD(_legendNGSE, "Generating Visual for Mean Stresses Y", NGSSDSigmaYMeanButtonMenu.IsChecked, TypeOfNGSSD.SigmaYMean, idx);
                SgUpdateShellNGSSD(_legendNGSE, "Generating Visual for Max Tension Stresses Y", NGSSDSigmaYMaxButtonMenu.IsChecked, TypeOfNGSSD.SigmaYMax, idx);
                SgUpdateShellNGSSD(_legendNGSE, "Generating Visual for Max Compression Stresses Y", NGSSDSigmaYMinButtonMenu.IsChecked, TypeOfNGSSD.SigmaYMin, idx);
                SgUpdateShellNGSSD(_legendNGSE, "Generating Visual for Mean Stresses XY", NGSSDSigmaXYMeanButtonMenu.IsChecked, TypeOfNGSSD.SigmaXYMean, idx);
                SgUpdateShellNGSSD(_legendNGSE, "Generating Visual for Max Tension Stresses XY", NGSSDSigmaXYMaxButtonMenu.IsChecked, TypeOfNGSSD.SigmaXYMax, idx);
                SgUpdateShellNGSSD(_legendNGSE, "Generating Visual for Max Compression Stresses XY", NGSSDSigmaXYMinButtonMenu.IsChecked, TypeOfNGSSD.SigmaXYMin, idx);
                SgUpdateShellNGSSD(_legendNGDA, "Generating Visual for Mean Tension Damage", NGSSDTractDMeanButtonMenu.IsChecked, TypeOfNGSSD.TractDMean, idx);
                SgUpdateShellNGSSD(_legendNGDA, "Generating Visual for Max Tension Damage", NGSSDTractDMaxButtonMenu.IsChecked, TypeOfNGSSD.TractDMax, idx);
                SgUpdateShellNGSSD(_legendNGDA, "Generating Visual for Mean Compression Damage", NGSSDCompDMeanButtonMenu.IsChecked, TypeOfNGSSD.CompDMean, idx);
                SgUpdateShellNGSSD(_legendNGDA, "Generating Visual for Max Compression Damage", NGSSDCompDMaxButtonMenu.IsChecked, TypeOfNGSSD.CompDMax, idx);
                SgUpdateShellNGSSD(_legendNGDA, "Generating Visual for Mean Accumulated Plastic Damage", NGSSDAPSMeanButtonMenu.IsChecked, TypeOfNGSSD.APSMean, idx);
                SgUpdateShellNGSSD(_legendNGDA, "Generating Visual for Max Accumulated Plastic Damage", NGSSDAPSMaxButtonMenu.IsChecked, TypeOfNGSSD.APSMax, idx);
                SgUpdateShellNGSSD(_legendNGSA, "Generating Visual for Mean Shell Rebars Strains", NGSSDRebarsSAMeanButtonMenu.IsChecked, TypeOfNGSSD.RebarsSAMean, idx);
                SgUpdateShellNGSSD(_legendNGSA, "Generating Visual for Max Tension Shell Rebars Strains", NGSSDRebarsSAMaxButtonMenu.IsChecked, TypeOfNGSSD.RebarsSAMax, idx);
                SgUpdateShellNGSSD(_legendNGSA, "Generating Visual for Max Compression Shell Rebars Strains", NGSSDRebarsSAMinButtonMenu.IsChecked, TypeOfNGSSD.RebarsSAMin, idx);
                SgUpdateShellNGSSD(_legendNGSE, "Generating Visual for Mean Shell Rebars Stresses", NGSSDRebarsSEMeanButtonMenu.IsChecked, TypeOfNGSSD.RebarsSEMean, idx);
                SgUpdateShellNGSSD(_legendNGSE, "Generating Visual for Max Tension Shell Rebars Stresses", NGSSDRebarsSEMaxButtonMenu.IsChecked, TypeOfNGSSD.RebarsSEMax, idx);
                SgUpdateShellNGSSD(_legendNGSE, "Generating Visual for Max Compression Shell Rebars Stresses", NGSSDRebarsSEMinButtonMenu.IsChecked, TypeOfNGSSD.RebarsSEMin, idx);
                SgUpdateDispValues();
                break;
            // All three fiber rebuilds run for this view, and each one checks its own option flag
            // to decide whether to draw.
            case Scenario.StressesStrainsOrModulusInFibers:
                SgUpdateFiberStresses(idx);
                SgUpdateFiberStrains(idx);
                SgUpdateFiberModulus(idx);
                break;
        }
    }
    /// <summary>
    /// Builds a point cloud of visible nodes, from displaced coordinates when withDisplacement is
    /// true and from ListNodes otherwise. Both the point list and NodesVisible must hold at least
    /// NbNodes entries.
    /// </summary>
    private ModelVisual3D GenNodes(bool withDisplacement)
    {
        List<Point3D> pts = (withDisplacement ? GetDispNodes() : ListNodes);
        List<Point3D> pts2 = new List<Point3D>(NbNodes);
        // Keeps only nodes whose NodesVisible flag is set, preserving their order; with every flag
        // false the point list is empty.
        for (int i = 0; i < NbNodes; i++)
        {
            if (NodesVisible[i])
            {
                pts2.Add(pts[i]);
            }
        }
        // While IsOpenFile is set, each call enlarges the shared Scale transform by 1.2 on every
        // axis, and repeated calls compound: two calls give 1.44.
        if (IsOpenFile)
        {
            Scale.ScaleX *= 1.2;
            Scale.ScaleY *= 1.2;
            Scale.ScaleZ *= 1.2;
        }
        // Points are black with size 3.0. The next argument is the reciprocal of the viewport
        // diagonal: an 800 by 600 viewport gives a diagonal of 1000 and a value of 0.001. A
        // zero-size viewport gives positive infinity.
        return new PointsVisual3D(pts2, Colors.Black, 3.0, 1.0 / Math.Sqrt(curView.Vp.ActualWidth * curView.Vp.ActualWidth + curView.Vp.ActualHeight * curView.Vp.ActualHeight), Scale);
    }
}
