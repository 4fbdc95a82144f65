/*
 * Rebuilds the 3D viewport content and legend entries for each kind of element and overlay when a
 * display option changes. Each public-facing Update method either walks every view or, when
 * IsLocked is set, only the current one, and runs a per-view Sg method between SetView and
 * SaveView. The Sg methods all work on curView in the same order: detach the old visuals from
 * curView.Vp, empty them, regenerate them through a Gen method, then re-attach only what the
 * toggles allow. Along the way they share the legend panels, the window's IsEnabled flag and an
 * optional WaitManager progress message, and most of them finish with ApplyFontToLegend.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using Diamond.Common.Models;
using Diamond.Library;

namespace Diamond
{
    /// <summary>
    /// MainWindow.xaml.Update partial
    /// </summary>
    public partial class MainWindow
    {

        #region Update Functions

        #region Beams

        /// <summary>
        /// Rebuilds the beam visuals of curView. idx is the 0-based view index passed on to
        /// GenBeams, one less than the view number used with SetView and SaveView. The old visuals
        /// are detached from Vp before the fields are reassigned from GenBeams. Otherwise an
        /// instance still held by Vp would no longer be reachable through curView, and the next
        /// Contains/Remove pair could not take it out.
        /// </summary>
        private void SgUpdateBeams(int idx)
        {
            // While formActive is false nothing is rebuilt, the window is not disabled and no wait
            // message appears.
            if (!formActive) return;

            // The WaitManager exists only when ShowWait is set. Every later use is both guarded by
            // ShowWait and null-conditional.
            WaitManager ewp = null;
            if (ShowWait)
                ewp = new WaitManager();

            // The window stays disabled for the whole rebuild and is re-enabled as the very last
            // step.
            IsEnabled = false;

            // Material legend entries are taken off here and put back by AddLegendMaterials near
            // the end, so the two calls bracket the regeneration.
            RemoveLegendMaterials();

            // The beams legend entry is always removed first and added back below only when the
            // beams menu item is checked.
            if (LegendElementsPlotted.Children.Contains(_legendBeamsPlot))
                LegendElementsPlotted.Children.Remove(_legendBeamsPlot);

            if (curView.Vp.Children.Contains(curView.VisualBeams))
                curView.Vp.Children.Remove(curView.VisualBeams);
            if (curView.Vp.Children.Contains(curView.VisualBeamsDisplaced))
                curView.Vp.Children.Remove(curView.VisualBeamsDisplaced);
            // The null-conditional clears cover the first rebuild, when the fields have not been
            // assigned yet. They also empty any instance that is kept because no beams exist.
            curView.VisualBeams?.Children.Clear();
            curView.VisualBeamsDisplaced?.Children.Clear();

            // With NbBeams at 0 the fields are not reassigned and keep the emptied instances from
            // above. If the menu item is checked, those empty visuals are still added to Vp and
            // the legend entry still appears.
            if (NbBeams > 0)
            {
                if (ShowWait) ewp?.ShowMessage("Generating Visual for Beams");
                // GenBeams receives DrawDisp for the undeformed visual and false for the displaced
                // one. The displaced visual is generated only when the model has results with
                // displacements.
                curView.VisualBeams = GenBeams(GeomOrMatProperties, false, DrawDisp, idx);

                // Without results or displacements, VisualBeamsDisplaced keeps its previous, now
                // empty, instance. The add below applies the same test, so it is not attached.
                if (modelWithResults && HasDisplacements)
                    curView.VisualBeamsDisplaced = GenBeams(GeomOrMatProperties, true, false, idx);
            }

            // Attaching is gated separately from generating. Example: with NbBeams 5 and the menu
            // item unchecked, GenBeams still runs once or twice, but nothing is added to Vp and
            // the legend entry stays removed.
            if (ElementsButtonMenuBeams.IsChecked)
            {
                // DrawInit controls the undeformed shape and DrawDisp the displaced one, so both
                // can be shown at the same time.
                if (DrawInit && curView.VisualBeams != null)
                    curView.Vp.Children.Add(curView.VisualBeams);
                if (modelWithResults && HasDisplacements && DrawDisp && curView.VisualBeamsDisplaced != null)
                    curView.Vp.Children.Add(curView.VisualBeamsDisplaced);

                // The Contains check keeps the legend entry from being added twice.
                if (!LegendElementsPlotted.Children.Contains(_legendBeamsPlot))
                    LegendElementsPlotted.Children.Add(_legendBeamsPlot);
            }

            AddLegendMaterials();

            ApplyFontToLegend();
            

            if (ShowWait) ewp?.EndWaiting();
            IsEnabled = true;
        }

        #endregion

        #region Trusses

        /// <summary>
        /// Applies the truss rebuild to every view unless IsLocked is set, and does nothing before
        /// IsWindowLoaded. Views are numbered from 1 for SetView and SaveView but from 0 for
        /// SgUpdateTrusses. With TotNbViews 3 the loop runs SetView(1)/Sg(0)/SaveView(1) through
        /// SetView(3)/Sg(2)/SaveView(3), then calls SetView(curViewIdx) so that view is selected
        /// again.
        /// </summary>
        private void UpdateTrusses()
        {
            if (!formActive || !IsWindowLoaded) return;

            if (!IsLocked)
            {
                for (var i = 0; i < TotNbViews; i++)
                {
                    SetView(i + 1);
                    SgUpdateTrusses(i);
                    SaveView(i + 1);
                }

                SetView(curViewIdx);
            }
            else
            {
                // When locked, no SetView call precedes the rebuild. Only the current view is
                // rebuilt, using curViewIdx - 1 as its 0-based index, and it is saved under
                // curViewIdx.
                SgUpdateTrusses(curViewIdx - 1);
                SaveView(curViewIdx);
            }
        }

        /// <summary>
        /// Uses the same detach, clear, regenerate and reattach sequence as the beams, with one
        /// difference at the generation step.
        /// </summary>
        private void SgUpdateTrusses(int idx)
        {
            if (!formActive) return;

            WaitManager ewp = null;
            if (ShowWait)
                ewp = new WaitManager();

            IsEnabled = false;

            RemoveLegendMaterials();

            if (LegendElementsPlotted.Children.Contains(_legendTrussesPlot))
                LegendElementsPlotted.Children.Remove(_legendTrussesPlot);

            if (curView.Vp.Children.Contains(curView.VisualTrusses))
                curView.Vp.Children.Remove(curView.VisualTrusses);
            if (curView.Vp.Children.Contains(curView.VisualTrussesDisplaced))
                curView.Vp.Children.Remove(curView.VisualTrussesDisplaced);
            curView.VisualTrusses?.Children.Clear();
            curView.VisualTrussesDisplaced?.Children.Clear();

            // Unlike the beams, trusses are regenerated only when their menu item is checked. With
            // it unchecked, the fields keep the emptied instances and GenTrusses is not called at
            // all.
            if (NbTrusses > 0 && ElementsButtonMenuTrusses.IsChecked)
            {
                if (ShowWait) ewp?.ShowMessage("Generating Visual for Trusses");
                // The undeformed trusses get DrawDisp as their third argument; the displaced ones
                // below get false.
                curView.VisualTrusses = GenTrusses(GeomOrMatProperties, false, DrawDisp, idx);

                if (modelWithResults && HasDisplacements)
                    curView.VisualTrussesDisplaced = GenTrusses(GeomOrMatProperties, true, false, idx);
            }

            // This repeats the menu test of the generation step, so an unchecked item leaves Vp
            // and the legend without trusses.
            if (ElementsButtonMenuTrusses.IsChecked)
            {
                if (DrawInit && curView.VisualTrusses != null)
                    curView.Vp.Children.Add(curView.VisualTrusses);
                if (modelWithResults && HasDisplacements && DrawDisp && curView.VisualTrussesDisplaced != null)
                    curView.Vp.Children.Add(curView.VisualTrussesDisplaced);

                if (!LegendElementsPlotted.Children.Contains(_legendTrussesPlot))
                    LegendElementsPlotted.Children.Add(_legendTrussesPlot);
            }

            AddLegendMaterials();

            ApplyFontToLegend();

            if (ShowWait) ewp?.EndWaiting();
            IsEnabled = true;
        }

        #endregion

        #region Springs

        /// <summary>
        /// Walks the views for springs exactly as UpdateTrusses does, passing the 0-based index to
        /// SgUpdateSprings and the 1-based number to SetView and SaveView.
        /// </summary>
        private void UpdateSprings()
        {
            if (!formActive || !IsWindowLoaded) return;

            if (!IsLocked)
            {
                for (var i = 0; i < TotNbViews; i++)
                {
                    SetView(i + 1);
                    SgUpdateSprings(i);
                    SaveView(i + 1);
                }

                SetView(curViewIdx);
            }
            else
            {
                SgUpdateSprings(curViewIdx - 1);
                SaveView(curViewIdx);
            }
        }

        /// <summary>
        /// Follows the beams pattern, but GenSprings takes no GeomOrMatProperties argument. As with
        /// beams, springs are regenerated even when their menu item is unchecked.
        /// </summary>
        private void SgUpdateSprings(int idx)
        {
            if (!formActive) return;

            WaitManager ewp = null;
            if (ShowWait)
                ewp = new WaitManager();

            IsEnabled = false;

            RemoveLegendMaterials();

            if (LegendElementsPlotted.Children.Contains(_legendSpringsPlot))
                LegendElementsPlotted.Children.Remove(_legendSpringsPlot);

            if (curView.Vp.Children.Contains(curView.VisualSprings))
                curView.Vp.Children.Remove(curView.VisualSprings);
            if (curView.Vp.Children.Contains(curView.VisualSpringsDisplaced))
                curView.Vp.Children.Remove(curView.VisualSpringsDisplaced);
            curView.VisualSprings?.Children.Clear();
            curView.VisualSpringsDisplaced?.Children.Clear();

            // Example: with NbSprings 3 and a model that has results with displacements,
            // GenSprings runs twice, first (false, DrawDisp, idx) and then (true, false, idx).
            if (NbSprings > 0)
            {
                if (ShowWait) ewp?.ShowMessage("Generating Visual for Springs");
                curView.VisualSprings = GenSprings(false, DrawDisp, idx);

                if (modelWithResults && HasDisplacements)
                    curView.VisualSpringsDisplaced = GenSprings(true, false, idx);
            }

            // Only the menu item decides whether the springs and their legend entry are shown; the
            // generated visuals stay on curView either way.
            if (ElementsButtonMenuSprings.IsChecked)
            {
                if (DrawInit && curView.VisualSprings != null)
                    curView.Vp.Children.Add(curView.VisualSprings);
                if (modelWithResults && HasDisplacements && DrawDisp && curView.VisualSpringsDisplaced != null)
                    curView.Vp.Children.Add(curView.VisualSpringsDisplaced);

                if (!LegendElementsPlotted.Children.Contains(_legendSpringsPlot))
                    LegendElementsPlotted.Children.Add(_legendSpringsPlot);
            }

            AddLegendMaterials();

            ApplyFontToLegend();

            if (ShowWait) ewp?.EndWaiting();
            IsEnabled = true;
        }

        #endregion

        #region Shells

        /// <summary>
        /// Walks the views for shells; the locked branch rebuilds just the current view under
        /// curViewIdx.
        /// </summary>
        private void UpdateShells()
        {
            if (!formActive || !IsWindowLoaded) return;

            if (!IsLocked)
            {
                for (var i = 0; i < TotNbViews; i++)
                {
                    SetView(i + 1);
                    SgUpdateShells(i);
                    SaveView(i + 1);
                }

                SetView(curViewIdx);
            }
            else
            {
                SgUpdateShells(curViewIdx - 1);
                SaveView(curViewIdx);
            }
        }

        /// <summary>
        /// Rebuilds shell visuals with the beams pattern: generation depends only on NbShells and
        /// results, and attaching depends on the shells menu item.
        /// </summary>
        private void SgUpdateShells(int idx)
        {
            if (!formActive) return;
            WaitManager ewp = null;
            if (ShowWait)
                ewp = new WaitManager();

            IsEnabled = false;

            RemoveLegendMaterials();

            if (LegendElementsPlotted.Children.Contains(_legendShellsPlot))
                LegendElementsPlotted.Children.Remove(_legendShellsPlot);

            if (curView.Vp.Children.Contains(curView.VisualShells))
                curView.Vp.Children.Remove(curView.VisualShells);
            if (curView.Vp.Children.Contains(curView.VisualShellsDisplaced))
                curView.Vp.Children.Remove(curView.VisualShellsDisplaced);
            curView.VisualShells?.Children.Clear();
            curView.VisualShellsDisplaced?.Children.Clear();

            // With NbShells at 0 the emptied instances remain and can still be attached, so
            // turning shells on for a model without shells adds empty visuals and the legend
            // entry.
            if (NbShells > 0)
            {
                if (ShowWait) ewp?.ShowMessage("Generating Visual for Shells");
                curView.VisualShells = GenShells(GeomOrMatProperties, false, DrawDisp, idx);

                if (modelWithResults && HasDisplacements)
                    curView.VisualShellsDisplaced = GenShells(GeomOrMatProperties, true, false, idx);
            }

            // Undeformed and displaced shells are attached independently through DrawInit and
            // DrawDisp.
            if (ElementsButtonMenuShells.IsChecked)
            {
                if (DrawInit && curView.VisualShells != null)
                    curView.Vp.Children.Add(curView.VisualShells);
                if (modelWithResults && HasDisplacements && DrawDisp && curView.VisualShellsDisplaced != null)
                    curView.Vp.Children.Add(curView.VisualShellsDisplaced);

                if (!LegendElementsPlotted.Children.Contains(_legendShellsPlot))
                    LegendElementsPlotted.Children.Add(_legendShellsPlot);
            }

            AddLegendMaterials();
            ApplyFontToLegend();

            if (ShowWait) ewp?.EndWaiting();
            IsEnabled = true;
        }

        #endregion

        #region Solids

        /// <summary>
        /// Walks the views for solids in the same way as the other element kinds.
        /// </summary>
        private void UpdateSolids()
        {
            if (!formActive || !IsWindowLoaded) return;

            if (!IsLocked)
            {
                for (var i = 0; i < TotNbViews; i++)
                {
                    SetView(i + 1);
                    SgUpdateSolids(i);
                    SaveView(i + 1);
                }

                SetView(curViewIdx);
            }
            else
            {
                SgUpdateSolids(curViewIdx - 1);
                SaveView(curViewIdx);
            }
        }

        /// <summary>
        /// Solids count as visible when either ElementsButtonMenuSolids or SolidsButton is checked.
        /// SolidsButton.IsChecked is a nullable bool, and null is treated as unchecked.
        /// </summary>
        private void SgUpdateSolids(int idx)
        {
            if (!formActive) return;
            WaitManager ewp = null;
            if (ShowWait)
                ewp = new WaitManager();

            IsEnabled = false;

            RemoveLegendMaterials();

            if (LegendElementsPlotted.Children.Contains(_legendSolidPlot))
                LegendElementsPlotted.Children.Remove(_legendSolidPlot);

            if (curView.Vp.Children.Contains(curView.VisualSolids))
                curView.Vp.Children.Remove(curView.VisualSolids);
            if (curView.Vp.Children.Contains(curView.VisualSolidsDisplaced))
                curView.Vp.Children.Remove(curView.VisualSolidsDisplaced);
            curView.VisualSolids?.Children.Clear();
            curView.VisualSolidsDisplaced?.Children.Clear();

            // Like the trusses, solids are generated only when visible, so a hidden solids layer
            // causes no GenSolids calls.
            if (NbSolids > 0 && (ElementsButtonMenuSolids.IsChecked || (SolidsButton.IsChecked.HasValue && SolidsButton.IsChecked.Value)))
            {
                if (ShowWait) ewp?.ShowMessage("Generating Visual for Solids");

                // Without results, the undeformed visual gets false instead of DrawDisp and no
                // displaced visual is built. Example: modelWithResults true, HasDisplacements
                // false, DrawDisp true gives a single GenSolids(..., false, false, idx) call.
                if (modelWithResults && HasDisplacements)
                {
                    curView.VisualSolids = GenSolids(GeomOrMatProperties, false, DrawDisp, idx);
                    curView.VisualSolidsDisplaced = GenSolids(GeomOrMatProperties, true, false, idx);
                }
                else
                    curView.VisualSolids = GenSolids(GeomOrMatProperties, false, false, idx);
            }

            // This uses the same visibility test as generation. Anything attached here was either
            // just regenerated or, when NbSolids is 0, is an emptied earlier instance.
            if (ElementsButtonMenuSolids.IsChecked || (SolidsButton.IsChecked.HasValue && SolidsButton.IsChecked.Value))
            {
                if (DrawInit && curView.VisualSolids != null)
                    curView.Vp.Children.Add(curView.VisualSolids);
                if (modelWithResults && HasDisplacements && DrawDisp && curView.VisualSolidsDisplaced != null)
                    curView.Vp.Children.Add(curView.VisualSolidsDisplaced);

                if (!LegendElementsPlotted.Children.Contains(_legendSolidPlot))
                    LegendElementsPlotted.Children.Add(_legendSolidPlot);
            }

            AddLegendMaterials();
            ApplyFontToLegend();

            if (ShowWait) ewp?.EndWaiting();
            IsEnabled = true;
        }

        #endregion
       
        #region LocalAxes

        /// <summary>
        /// SgUpdateLocalAxes takes no view index, so the loop uses its counter only for SetView and
        /// SaveView.
        /// </summary>
        private void UpdateLocalAxes()
        {
            if (!formActive || !IsWindowLoaded) return;

            if (!IsLocked)
            {
                for (var i = 0; i < TotNbViews; i++)
                {
                    SetView(i + 1);
                    SgUpdateLocalAxes();
                    SaveView(i + 1);
                }

                SetView(curViewIdx);
            }
            else
            {
                SgUpdateLocalAxes();
                SaveView(curViewIdx);
            }
        }

        /// <summary>
        /// Rebuilds the local-axis lines and their text labels, for both the undeformed and the
        /// displaced shape.
        /// </summary>
        private void SgUpdateLocalAxes()
        {
            if (!formActive) return;
            // A viewport with zero ActualWidth or ActualHeight is skipped before the window is
            // disabled, which leaves its old visuals attached.
            if (curView.Vp.ActualWidth == 0 || curView.Vp.ActualHeight == 0) return;

            WaitManager ewp = null;
            if (ShowWait)
                ewp = new WaitManager();

            IsEnabled = false;

            // The local-axes legend entry belongs to LegendModelItemsPlotted, not the element
            // legend. It is removed here and re-added only when local axes are drawn.
            if (LegendModelItemsPlotted.Children.Contains(_legendLocalAxesPlot))
                LegendModelItemsPlotted.Children.Remove(_legendLocalAxesPlot);

            // Four visuals are detached here: the line geometry and its labels for the undeformed
            // shape, and the same pair for the displaced shape.
            if (curView.Vp.Children.Contains(curView.VisualLocalAxes))
                curView.Vp.Children.Remove(curView.VisualLocalAxes);
            if (curView.Vp.Children.Contains(curView.VisualLocalAxesText))
                curView.Vp.Children.Remove(curView.VisualLocalAxesText);
            if (curView.Vp.Children.Contains(curView.VisualLocalAxesDisplacements))
                curView.Vp.Children.Remove(curView.VisualLocalAxesDisplacements);
            if (curView.Vp.Children.Contains(curView.VisualLocalAxesTextDisplacements))
                curView.Vp.Children.Remove(curView.VisualLocalAxesTextDisplacements);

            curView.VisualLocalAxes?.Children.Clear();
            if (curView.VisualLocalAxesText != null && curView.VisualLocalAxes?.Children != null)
            {
                curView.VisualLocalAxesText.ClearTextModels();
                curView.VisualLocalAxes.Children.Clear();
            }

            curView.VisualLocalAxesDisplacements?.Children.Clear();
            if (curView.VisualLocalAxesTextDisplacements != null && curView.VisualLocalAxesDisplacements != null)
            {
                curView.VisualLocalAxesTextDisplacements.ClearTextModels();
                curView.VisualLocalAxesDisplacements.Children.Clear();
            }

            // Local axes are drawn only when LocalAxes is on and the model has beams or shells.
            // Example: NbBeams 0 and NbShells 4 still draws them. The legend entry is then added
            // whatever DrawInit and DrawDisp are.
            if (LocalAxes)
            {

                if (NbBeams > 0 || NbShells > 0)
                {
                    if (!LegendModelItemsPlotted.Children.Contains(_legendLocalAxesPlot))
                        LegendModelItemsPlotted.Children.Add(_legendLocalAxesPlot);

                    if (ShowWait) ewp?.ShowMessage("Generating Visual for Local Axes");

                    if (DrawInit)
                    {
                        curView.VisualLocalAxes = new ModelVisual3D();
                        curView.VisualLocalAxesText = new TextGroupVisual3D();
                        // GenLocalAxes assigns both fields through out parameters, and those
                        // results are what get added to Vp. Its last two arguments are false and
                        // DrawDisp here, and true and false for the displaced pair.
                        GenLocalAxes(out curView.VisualLocalAxes, out curView.VisualLocalAxesText, false, DrawDisp);
                        curView.Vp.Children.Add(curView.VisualLocalAxes);
                        curView.Vp.Children.Add(curView.VisualLocalAxesText);

                    }

                    // Unlike the element methods, the displaced local axes need only
                    // modelWithResults and DrawDisp, not HasDisplacements.
                    if (modelWithResults && DrawDisp)
                    {
                        curView.VisualLocalAxesDisplacements = new ModelVisual3D();
                        curView.VisualLocalAxesTextDisplacements = new TextGroupVisual3D();
                        GenLocalAxes(out curView.VisualLocalAxesDisplacements, out curView.VisualLocalAxesTextDisplacements, true, false);
                        curView.Vp.Children.Add(curView.VisualLocalAxesDisplacements);
                        curView.Vp.Children.Add(curView.VisualLocalAxesTextDisplacements);
                    }
                }
            }

            ApplyFontToLegend();

            if (ShowWait) ewp?.EndWaiting();
            IsEnabled = true;
        }

        #endregion

        #region SAME

        /// <summary>
        /// Walks the views for SAME; SgUpdateSAME takes no index.
        /// </summary>
        private void UpdateSAME()
        {
            if (!formActive || !IsWindowLoaded) return;

            if (!IsLocked)
            {
                for (var i = 0; i < TotNbViews; i++)
                {
                    SetView(i + 1);
                    SgUpdateSAME();
                    SaveView(i + 1);
                }

                SetView(curViewIdx);
            }
            else
            {
                SgUpdateSAME();
                SaveView(curViewIdx);
            }
        }

        /// <summary>
        /// Rebuilds the SAME visuals without touching any legend entry, although the legend font is
        /// reapplied at the end.
        /// </summary>
        private void SgUpdateSAME()
        {
            // A viewport with zero size is skipped before the window is disabled or any wait
            // message appears.
            if (curView.Vp.ActualWidth == 0 || curView.Vp.ActualHeight == 0) return;

            WaitManager ewp = null;
            if (ShowWait)
                ewp = new WaitManager();

            IsEnabled = false;

            if (curView.Vp.Children.Contains(curView.VisualSAME))
                curView.Vp.Children.Remove(curView.VisualSAME);
            if (curView.Vp.Children.Contains(curView.VisualDispSAME))
                curView.Vp.Children.Remove(curView.VisualDispSAME);

            curView.VisualSAME?.Children.Clear();
            curView.VisualDispSAME?.Children.Clear();

            // Visuals are built only when the SAME toggle is on and NbSAME is above 0. Otherwise
            // the fields keep their emptied instances, detached from Vp.
            if (SAME)
            {
                if (NbSAME > 0)
                {
                    if (ShowWait) ewp?.ShowMessage("Generating Visual for SAME");

                    if (DrawInit)
                    {
                        // GenSAME(false) gives the undeformed visual and GenSAME(true) the
                        // displaced one. Each is added only under its own DrawInit or
                        // results-plus-DrawDisp condition.
                        curView.VisualSAME = GenSAME(false);
                        curView.Vp.Children.Add(curView.VisualSAME);
                    }

                    if (modelWithResults && DrawDisp)
                    {
                        curView.VisualDispSAME = GenSAME(true);
                        curView.Vp.Children.Add(curView.VisualDispSAME);
                    }

                }
            }

            ApplyFontToLegend();

            if (ShowWait) ewp?.EndWaiting();
            IsEnabled = true;
        }

        #endregion

        #region HASEMI/LOCAFI

        /// <summary>
        /// Walks the views for the HASEMI and LOCAFI visuals in the same way as the other overlays.
        /// </summary>
        private void UpdateLFires()
        {
            if (!formActive || !IsWindowLoaded) return;

            if (!IsLocked)
            {
                for (var i = 0; i < TotNbViews; i++)
                {
                    SetView(i + 1);
                    SgUpdateLFires();
                    SaveView(i + 1);
                }

                SetView(curViewIdx);
            }
            else
            {
                SgUpdateLFires();
                SaveView(curViewIdx);
            }
        }

        /// <summary>
        /// Rebuilds the HASEMI and LOCAFI visuals. This is the only shown rebuild that changes no
        /// legend and does not call ApplyFontToLegend.
        /// </summary>
        private void SgUpdateLFires()
        {
            if (!formActive) return;
            if (curView.Vp.ActualWidth == 0 || curView.Vp.ActualHeight == 0) return;

            WaitManager ewp = null;
            if (ShowWait)
                ewp = new WaitManager();

            IsEnabled = false;

            if (curView.Vp.Children.Contains(curView.VisualHASEMI))
                curView.Vp.Children.Remove(curView.VisualHASEMI);
            if (curView.Vp.Children.Contains(curView.VisualLOCAFI))
                curView.Vp.Children.Remove(curView.VisualLOCAFI);

            curView.VisualHASEMI?.Children.Clear();
            if (curView.VisualHASEMI?.Children != null)
            {
                curView.VisualHASEMI.Children.Clear();
            }

            curView.VisualLOCAFI?.Children.Clear();
            if (curView.VisualLOCAFI?.Children != null)
            {
                curView.VisualLOCAFI.Children.Clear();
            }

            // LFires switches both visuals together, while HasHasemi and HasLocafi decide which of
            // the two is built. Example: LFires on, HasHasemi true, HasLocafi false adds only
            // VisualHASEMI.
            if (LFires)
            {
                if (ShowWait) ewp?.ShowMessage("Generating Visual for HASEMI and LOCAFI");

                if (HasHasemi)
                {
                    curView.VisualHASEMI = new ModelVisual3D();
                    // GenLFires picks its output by the string key "hasemi" or "locafi" and
                    // assigns the field through its out parameter.
                    GenLFires(out curView.VisualHASEMI, "hasemi");
                    curView.Vp.Children.Add(curView.VisualHASEMI);
                }

                if (HasLocafi)
                {
                    curView.VisualLOCAFI = new ModelVisual3D();
                    GenLFires(out curView.VisualLOCAFI, "locafi");
                    curView.Vp.Children.Add(curView.VisualLOCAFI);
                }
            }

            if (ShowWait) ewp?.EndWaiting();
            IsEnabled = true;
        }

        #endregion

        #region Frontiers

        /// <summary>
        /// Walks the views for frontiers; SgUpdateFrontiers takes no index.
        /// </summary>
        private void UpdateFrontiers()
        {
            if (!formActive || !IsWindowLoaded) return;

            if (!IsLocked)
            {
                for (var i = 0; i < TotNbViews; i++)
                {
                    SetView(i + 1);
                    SgUpdateFrontiers();
                    SaveView(i + 1);
                }

                SetView(curViewIdx);
            }
            else
            {
                SgUpdateFrontiers();
                SaveView(curViewIdx);
            }
        }

        /// <summary>
        /// Rebuilds the frontier visual and its legend entries from the current state of
        /// FrontiersButton.
        /// </summary>
        private void SgUpdateFrontiers()
        {
            if (!formActive) return;
            if (curView.Vp.ActualWidth == 0 || curView.Vp.ActualHeight == 0) return;

            WaitManager ewp = null;
            if (ShowWait)
                ewp = new WaitManager();

            IsEnabled = false;

            // The Frontiers flag is refreshed from the button on every call, with null counted as
            // false, so the button state overrides any value set earlier.
            Frontiers = FrontiersButton.IsChecked.GetValueOrDefault();

            // The frontier legend entries are removed here and AddLegendFrontiers runs after the
            // rebuild whether or not frontiers are drawn.
            RemoveLegendFrontiers();

            if (LegendModelItemsPlotted.Children.Contains(_legendFrontiersPlot))
                LegendModelItemsPlotted.Children.Remove(_legendFrontiersPlot);

            if (curView.Vp.Children.Contains(curView.VisualFrontiers))
                curView.Vp.Children.Remove(curView.VisualFrontiers);
            if (curView.Vp.Children.Contains(curView.VisualFrontierText))
                curView.Vp.Children.Remove(curView.VisualFrontierText);

            curView.VisualFrontiers?.Children.Clear();
            // The label visual is emptied and its field set to null; a new instance is created
            // below only when frontiers are on.
            if (curView.VisualFrontierText != null)
            {
                curView.VisualFrontierText.ClearTextModels();
                curView.VisualFrontierText.Children.Clear();
                curView.VisualFrontierText = null;
            }

            // The wait message is shown even when Frontiers is off and nothing is generated.
            if (ShowWait) ewp?.ShowMessage("Generating Visual for Frontiers");

            if (Frontiers)
            {
                curView.VisualFrontiers = new ModelVisual3D();
                curView.VisualFrontierText = new TextGroupVisual3D();
                // GenFrontiers receives the field by ref, so whatever instance it leaves there is
                // the one added to Vp.
                GenFrontiers(ref curView.VisualFrontiers);

                if (!LegendModelItemsPlotted.Children.Contains(_legendFrontiersPlot))
                    LegendModelItemsPlotted.Children.Add(_legendFrontiersPlot);

                curView.Vp.Children.Add(curView.VisualFrontiers);
            }

            AddLegendFrontiers();

            ApplyFontToLegend();

            if (ShowWait) ewp?.EndWaiting();
            IsEnabled = true;
        }

        #endregion

        #region Contour

        /// <summary>
        /// Walks the views for contours; the locked branch rebuilds and saves just curViewIdx.
        /// </summary>
        private void UpdateContour()
        {
            if (!formActive || !IsWindowLoaded) return;

            if (!IsLocked)
            {
                for (var i = 0; i < TotNbViews; i++)
                {
                    SetView(i + 1);
                    SgUpdateContour();
                    SaveView(i + 1);
                }

                SetView(curViewIdx);
            }
            else
            {
                SgUpdateContour();
                SaveView(curViewIdx);
            }
        }

        /// <summary>
        /// Rebuilds the contour visuals. Unlike the other overlays, there is no viewport-size
        /// guard, so this also runs for a viewport that has no rendered size.
        /// </summary>
        private void SgUpdateContour()
        {
            if (!formActive) return;

            WaitManager ewp = null;
            if (ShowWait)
                ewp = new WaitManager();

            IsEnabled = false;

            if (LegendModelItemsPlotted.Children.Contains(_legendContourPlot))
                LegendModelItemsPlotted.Children.Remove(_legendContourPlot);

            if (curView.Vp.Children.Contains(curView.VisualContour))
                curView.Vp.Children.Remove(curView.VisualContour);
            if (curView.Vp.Children.Contains(curView.VisualContourDisplacements))
                curView.Vp.Children.Remove(curView.VisualContourDisplacements);

            curView.VisualContour?.Children.Clear();
            curView.VisualContourDisplacements?.Children.Clear();

            // When Contour is on, the legend entry is added before generation and regardless of
            // DrawInit and DrawDisp.
            if (Contour)
            {
                if (!LegendModelItemsPlotted.Children.Contains(_legendContourPlot))
                    LegendModelItemsPlotted.Children.Add(_legendContourPlot);

                if (ShowWait) ewp?.ShowMessage("Generating Visual for Contours");

                if (DrawInit)
                {
                    // GenContour(false, DrawDisp) gives the undeformed contour and
                    // GenContour(true, false) the displaced one, which needs results and DrawDisp.
                    curView.VisualContour = GenContour(false, DrawDisp);
                    curView.Vp.Children.Add(curView.VisualContour);
                }

                if (modelWithResults && DrawDisp)
                {
                    curView.VisualContourDisplacements = GenContour(true, false);
                    curView.Vp.Children.Add(curView.VisualContourDisplacements);
                }
            }

            ApplyFontToLegend();

            if (ShowWait) ewp?.EndWaiting();

            IsEnabled = true;
        }

        #endregion

        #region Voids

        /// <summary>
        /// Walks the views for voids in the same way as frontiers.
        /// </summary>
        private void UpdateVoids()
        {
            if (!formActive || !IsWindowLoaded) return;

            if (!IsLocked)
            {
                for (var i = 0; i < TotNbViews; i++)
                {
                    SetView(i + 1);
                    SgUpdateVoids();
                    SaveView(i + 1);
                }

                SetView(curViewIdx);
            }
            else
            {
                SgUpdateVoids();
                SaveView(curViewIdx);
            }
        }

        /// <summary>
        /// Rebuilds the void visual for curView.
        /// </summary>
        private void SgUpdateVoids()
        {
            if (!formActive) return;
            if (curView.Vp.ActualWidth == 0 || curView.Vp.ActualHeight == 0) return;

            WaitManager ewp = null;
            if (ShowWait)
                ewp = new WaitManager();

            IsEnabled = false;

            // As with frontiers, the Voids flag is re-read from VoidsButton here, with null
            // treated as false.
            Voids = VoidsButton.IsChecked.GetValueOrDefault();

            if (LegendModelItemsPlotted.Children.Contains(_legendVoidsPlot))
                LegendModelItemsPlotted.Children.Remove(_legendVoidsPlot);

            if (curView.Vp.Children.Contains(curView.VisualVoids))
                curView.Vp.Children.Remove(curView.VisualVoids);

            curView.VisualVoids?.Children.Clear();

            if (ShowWait) ewp?.ShowMessage("Generating Visual for Voids");

            if (Voids)
            {
                curView.VisualVoids = new ModelVisual3D();
                // GenVoids fills the newly created visual through a ref parameter before it is
                // attached and the legend entry is added.
                GenVoids(ref curView.VisualVoids);

                if (!LegendModelItemsPlotted.Children.Contains(_legendVoidsPlot))
                    LegendModelItemsPlotted.Children.Add(_legendVoidsPlot);

                curView.Vp.Children.Add(curView.VisualVoids);
            }

            ApplyFontToLegend();

            if (ShowWait) ewp?.EndWaiting();
            IsEnabled = true;
        }

        #endregion

        #region Mesh

        /// <summary>
        /// Walks the views for the mesh wireframe in the same way as the other overlays.
        /// </summary>
        private void UpdateMesh()
        {
            if (!formActive || !IsWindowLoaded) return;

            if (!IsLocked)
            {
                for (var i = 0; i < TotNbViews; i++)
                {
                    SetView(i + 1);
                    SgUpdateMesh();
                    SaveView(i + 1);
                }

                SetView(curViewIdx);
            }
            else
            {
                SgUpdateMesh();
                SaveView(curViewIdx);
            }
        }

        /// <summary>
        /// Rebuilds the wireframe. Unlike the other rebuilds, it neither shows a wait message nor
        /// disables the window while generating.
        /// </summary>
        private void SgUpdateMesh()
        {
            if (!formActive) return;

            if (LegendModelItemsPlotted.Children.Contains(_legendMesh))
                LegendModelItemsPlotted.Children.Remove(_legendMesh);

            if (curView.Vp.Children.Contains(curView.VisualWireframe))
                curView.Vp.Children.Remove(curView.VisualWireframe);
            if (curView.Vp.Children.Contains(curView.VisualWireframeDisplacements))
                curView.Vp.Children.Remove(curView.VisualWireframeDisplacements);

            curView.VisualWireframe?.Children.Clear();
            curView.VisualWireframeDisplacements?.Children.Clear();

            // Example: Mesh on, DrawInit false, modelWithResults and DrawDisp true gives only
            // GenMesh(true, false). The legend entry is still added.
            if (Mesh)
            {
                if (!LegendModelItemsPlotted.Children.Contains(_legendMesh))
                    LegendModelItemsPlotted.Children.Add(_legendMesh);

                if (DrawInit)
                {
                    curView.VisualWireframe = GenMesh(false, DrawDisp);
                    curView.Vp.Children.Add(curView.VisualWireframe);
                }

                if (modelWithResults && DrawDisp)
                {
                    curView.VisualWireframeDisplacements = GenMesh(true, false);
                    curView.Vp.Children.Add(curView.VisualWireframeDisplacements);
                }
            }

            ApplyFontToLegend();
        }

        #endregion

        #region Support

        /// <summary>
        /// Walks the views for supports, calling SgUpdateSupports without an index between SetView
        /// and SaveView with the same 1-based number.
        /// </summary>
        private void UpdateSupports()
        {
            if (!formActive || !IsWindowLoaded) return;

            if (!IsLocked)
            {
                for (var i = 0; i < TotNbViews; i++)
                {
                    SetView(i + 1);
                    SgUpdateSupports();
                    SaveView(i + 1);
                }

                SetView(curViewIdx);
            }
            else
            {
                SgUpdateSupports();
                SaveView(curViewIdx);
            }
        }

        #endregion
        #endregion
    }
}
